// Stand-in for DevExpress (see DevExpress.Stub.csproj): what the capture HMI's status form needs
// beyond the rest of the stand-in.
namespace DevExpress.XtraEditors
{
    public partial class SpinEdit
    {
        /// <summary>A spin editor keeps its own repository item (not the registered ButtonEdit one).</summary>
        public override string EditorTypeName => "SpinEdit";
    }
}
