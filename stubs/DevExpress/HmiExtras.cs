// Stand-in for DevExpress (see DevExpress.Stub.csproj): the member the capture HMI's status form
// needs beyond the rest of the stand-in.
using System;

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class ColumnView
    {
        /// <summary>The row handle showing the data source row, or InvalidRowHandle.</summary>
        public int GetRowHandle(int dataSourceIndex)
        {
            int handle = Array.IndexOf(rows, dataSourceIndex);
            return handle >= 0 ? handle : GridControl.InvalidRowHandle;
        }
    }
}
