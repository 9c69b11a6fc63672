/*
 * Stores and restores a grid view's column widths and positions in two forms. One is an XML
 * fragment holding a Version element and a Columns list of FieldName/Width/VisibleIndex entries.
 * The other is a multi-string profile value under the GridLayout section, keyed by grid name.
 * Either way, the parsed entries are matched to the view's columns by field name and handed to the
 * base LoadFinished, which merges them with the constructor snapshot and applies them. A stored
 * version that differs from this instance's version is ignored. LoadLayoutFromRegistry remembers
 * the grid name, so later resets restore the stored profile layout rather than the original one.
 */
using System.Collections.Generic;
using System.Xml;
using qualelia.Utility;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace qualelia.View.Utility
{
    public class GridLayoutSerializer : GridLayoutSerializerBase
    {
        #region Private Fields

        /// <summary>
        /// Set only by LoadLayoutFromRegistry; while it is null or empty, GetColumnsForReset falls
        /// back to originalColumns.
        /// </summary>
        private string gridName;

        #endregion

        #region Constructors

        public GridLayoutSerializer(GridView view, int version, List<string> blockedColumns = null) : base(view, version, blockedColumns)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// All or nothing: a null node, a version mismatch, a missing Columns element, an invalid
        /// entry or an unknown field name each return without touching the grid.
        /// </summary>
        public void LoadLayout(XmlNode xmlIn)
        {
            if (xmlIn == null)
                return;

            //Version
            if (XmlHelper.LoadElementInt(xmlIn, "Version", -1) != version)
                return;

            //Columns
            XmlNode nodeColumns = xmlIn["Columns"];
            if (nodeColumns == null)
                return;

            var cols = new List<ColumnInfo>(nodeColumns.ChildNodes.Count);

            //single column
            foreach (XmlNode col in nodeColumns.ChildNodes)
            {
                ColumnInfo column = new ColumnInfo();
                if (!column.Load(col))
                    return;

                // The entry is bound to the live column here; ApplySettings later writes through
                // this reference.
                column.Column = view.Columns[column.FieldName];
                if (column.Column == null)
                    return;

                cols.Add(column);
            }

            // Columns not present in the XML keep their original settings, because Apply unions
            // this list with originalColumns.
            LoadFinished(cols);
        }

        /// <summary>
        /// Writes one Column element per allowed column in collection order; position is carried by
        /// VisibleIndex, not by element order. The caller supplies the enclosing element.
        /// </summary>
        public void SaveLayout(XmlWriter xmlOut)
        {
            //version
            XmlHelper.AddElement(xmlOut, "Version", version);

            //columns
            xmlOut.WriteStartElement("Columns");

            foreach (GridColumn col in view.Columns)
            {
                if (IsColumnAllowed(col))
                {
                    xmlOut.WriteStartElement("Column");

                    var column = new ColumnInfo(col);
                    column.Save(xmlOut);
                    
                    //column
                    xmlOut.WriteEndElement();
                }
            }

            //column
            xmlOut.WriteEndElement();
        }

        /// <summary>
        /// The stored value is the version string followed by one "FieldName;Width;VisibleIndex"
        /// entry per column, e.g. with version 2: ["2", "Name;120;0", "Qty;60;1"] yields two
        /// entries. A missing value, a version mismatch, any malformed entry or an unknown field
        /// name returns null.
        /// </summary>
        protected List<ColumnInfo> GetDefaultColumns(string gridName)
        {
            if (string.IsNullOrEmpty(gridName))
                return null;

            string[] names = AppProfiler.Instance.ReadProfileMultiString("GridLayout", gridName);
            if (names == null || names.Length == 0 || names[0] != version.ToString())
                return null;

            // The capacity leaves out the leading version entry.
            var cols = new List<ColumnInfo>(names.Length-1);

            for (int i=1; i<names.Length; ++i)
            {
                var col = new ColumnInfo();
                if (!col.Load(names[i]))
                    return null;

                col.Column = view.Columns[col.FieldName];
                if (col.Column == null)
                    return null;

                cols.Add(col);
            }

            return cols;
        }

        protected override List<ColumnInfo> GetColumnsForReset()
        {
            // A stored profile layout takes precedence over the constructor snapshot.
            return GetDefaultColumns(gridName) ?? originalColumns;
        }

        /// <summary>
        /// The name is remembered even when nothing is stored, so a layout saved later under it is
        /// used by Reset.
        /// </summary>
        public void LoadLayoutFromRegistry(string gridName)
        {
            this.gridName = gridName;

            var cols = GetDefaultColumns(gridName);
            if (cols != null)
                LoadFinished(cols);
        }

        /// <summary>
        /// Only caption-less columns are skipped here; blockedColumns is not consulted, unlike
        /// SaveLayout.
        /// </summary>
        public void SaveLayoutToRegistry(string gridName)
        {
            var response = new List<string>(view.Columns.Count + 1);
            response.Add(version.ToString());

            //single column
            foreach (GridColumn col in view.Columns)
            {
                if (col.Caption.Length == 0)
                    continue;

                var column = new ColumnInfo(col);
                response.Add(column.Save());
            }

            AppProfiler.Instance.WriteProfileMultiString("GridLayout", gridName, response.ToArray());
        }

        /// <summary>
        /// The stored value is deleted first, and Reset then re-applies whatever GetColumnsForReset
        /// returns.
        /// </summary>
        public void RemoveLayoutFromRegistry(string gridName)
        {
            AppProfiler.Instance.DeleteValue("GridLayout", gridName);
            Reset();
        }

        #endregion
    }
}
