using System;
using System.Xml.Serialization;

namespace qualelia.View.Utility.Enums
{
    public enum CLDefaultType
    {
        Default,
        Grey,
        JetWhite,
        Jet,
        Heat
    }

    public enum DisplayStyle
    {
        None,
        Normal,
        FullClient,
        FullScreen,
        FullClientTop,
        FullScreenAll,
        FixedSize
    }

    /// <summary>
    /// The different states of the Visual Styles Splitter
    /// </summary>
    public enum SplitterState
    {
        /// <summary>
        /// Nested control is collapsed
        /// </summary>
        Collapsed = 0,
        /// <summary>
        /// Nested control is expanding
        /// </summary>
        Expanding = 1,
        /// <summary>
        /// Nested control is expanded
        /// </summary>
        Expanded = 2,
        /// <summary>
        /// Nested control is collapsing
        /// </summary>
        Collapsing = 3
    }
    public enum VisualStyles
    {
        Mozilla,
        XP,
        Win9x,
        DoubleDots,
        Lines,
    }
    /// <summary>
    /// Middle equals End and Start combined; Path and Word are separate bits that can be combined
    /// with a position.
    /// </summary>
    [Flags]
    public enum EllipsisFormat
    {
        None = 0,
        End = 1,
        Start = 2,
        Middle = 3,
        Path = 4,
        Word = 8
    }
}
