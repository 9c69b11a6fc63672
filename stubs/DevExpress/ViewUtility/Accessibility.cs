// Stand-in for the DevExpress WinForms suite (not served by any registry here): the accessible
// objects named in editor registrations. A registered editor hands out an instance of its
// accessible type from CreateAccessibilityInstance.
using System.Windows.Forms;

namespace DevExpress.Accessibility
{
    public class BaseAccessible : Control.ControlAccessibleObject
    {
        public BaseAccessible(Control owner) : base(owner) { }
    }

    public class ButtonEditAccessible : BaseAccessible
    {
        public ButtonEditAccessible(Control owner) : base(owner) { }

        public override AccessibleRole Role => AccessibleRole.Text;
    }

    public class PopupEditAccessible : BaseAccessible
    {
        public PopupEditAccessible(Control owner) : base(owner) { }

        public override AccessibleRole Role => AccessibleRole.DropList;
    }

    public class ComboBoxEditAccessible : PopupEditAccessible
    {
        public ComboBoxEditAccessible(Control owner) : base(owner) { }

        public override AccessibleRole Role => AccessibleRole.ComboBox;
    }
}
