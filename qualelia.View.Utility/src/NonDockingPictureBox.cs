/*
 * A PictureBox whose Docking attribute tells the designer never to dock it.
 */
namespace qualelia.View.Utility
{
    using System.Windows.Forms;

    [Docking(DockingBehavior.Never)]
    public class NonDockingPictureBox : PictureBox
    {
    }
}
