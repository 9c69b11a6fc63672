using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;

namespace qualelia.CaptureCAM.Utility.Controls
{
    /// <summary>
    /// A full-screen window that hands its ribbon pages to RibbonControlEx and moves itself when
    /// the move button is pressed.
    /// </summary>
    public interface IFullScreen
    {
        RibbonPage[] Pages { get; }
        RibbonPageCategory[] Categories { get; }
        BarButtonItem MoveButton { get; }
        void StartMove();
    }
}
