using qualelia.Client.View;

namespace qualelia.View.Utility
{
    ///<summary>
    ///Extends the standard IViewPropertyControl2 interface with a <c>CollapseOnCreation </c> property
    ///</summary>
    public interface IViewPropertyControl3
        : IViewPropertyControl2
    {
        /// <summary>
        /// Defines wether expression controls should be collapsed on creation of the editor
        /// </summary>
        bool CollapseOnCreation { get; }
    }
}
