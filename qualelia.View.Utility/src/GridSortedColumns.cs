/*
 * Holds an ordered list of field-name/sort-order pairs describing a grid view's multi-column sort,
 * with the first pair as the primary sort. The list can be captured from a view's SortInfo, saved
 * to and loaded from XML, compared with another list or with a view's current sort, and written
 * back to a view. Columns are referred to by field name only, so a list outlives the view it came
 * from and is resolved when applied.
 */
using System.Collections.Generic;
using System.Xml;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace qualelia.View.Utility
{
    public class GridSortedColumns : List<KeyValuePair<string, ColumnSortOrder>>
    {
        #region Constructors

        public GridSortedColumns()
        {
        }

        /// <summary>
        /// Captures the pairs in SortInfo order, which preserves sort priority.
        /// </summary>
        public GridSortedColumns(GridColumnSortInfoCollection sortInfoCollection)
        {
            foreach (GridColumnSortInfo sortInfo in sortInfoCollection)
            {
                Add(sortInfo.Column.FieldName, sortInfo.SortOrder);
            }
        }

        public GridSortedColumns(GridSortedColumns other)
        {
            foreach (var sortColumn in other)
            {
                Add(sortColumn.Key, sortColumn.Value);
            }
        }

        #endregion

        #region Public Methods

        public void Add(string columnFieldName, ColumnSortOrder sortOrder)
        {
            Add(new KeyValuePair<string, ColumnSortOrder>(columnFieldName, sortOrder));
        }

        /// <summary>
        /// Clears first, so a missing element leaves the list empty. Child nodes without attributes
        /// (text or comments) and entries without a Name are skipped. Descending is the default
        /// passed for SortOrder.
        /// </summary>
        public void LoadFromXml(XmlNode xmlIn, string elementName)
        {
            Clear();

            XmlNode nodeColumns = xmlIn[elementName];

            if (nodeColumns == null)
                return;

            foreach (XmlNode columnNode in nodeColumns.ChildNodes)
            {
                if (columnNode.Attributes == null)
                    continue;
                string fieldName = XmlHelper.LoadAttributeString(columnNode, "Name", null);
                if (string.IsNullOrEmpty(fieldName))
                    continue;

                var sortOrder = XmlHelper.LoadAttributeEnum(columnNode, "SortOrder", ColumnSortOrder.Descending);
                Add(fieldName, sortOrder);
            }
        }

        /// <summary>
        /// Writes the same shape LoadFromXml reads: elementName containing Column elements with
        /// Name and SortOrder attributes.
        /// </summary>
        public void SaveToXml(XmlWriter xmlOut, string elementName)
        {
            xmlOut.WriteStartElement(elementName);

            foreach (KeyValuePair<string, ColumnSortOrder> sortColumn in this)
            {
                xmlOut.WriteStartElement("Column");

                XmlHelper.WriteAttribute(xmlOut, "Name", sortColumn.Key);
                XmlHelper.WriteAttributeEnum(xmlOut, "SortOrder", sortColumn.Value);

                xmlOut.WriteEndElement();
            }

            xmlOut.WriteEndElement();
        }

        public GridSortedColumns Clone()
        {
            return new GridSortedColumns(this);
        }

        /// <summary>
        /// Order-sensitive, because position is sort priority: the same pairs in a different order
        /// are not the same.
        /// </summary>
        public bool IsSame(GridSortedColumns other)
        {
            if (other == null)
                return false;

            if (Count != other.Count)
                return false;

            for (int i = 0; i < Count; ++i)
            {
                if (this[i].Key != other[i].Key)
                    return false;
                if (this[i].Value != other[i].Value)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true on null or a count mismatch. Each pair's order is compared with the
        /// SortOrder property of the column behind each sort-info entry.
        /// </summary>
        public bool IsDifferentFrom(GridColumnSortInfoCollection sortInfoCollection)
        {
            if (sortInfoCollection == null)
                return true;

            if (Count != sortInfoCollection.Count)
                return true;

            for (int i = 0; i < Count; ++i)
            {
                if (this[i].Key != sortInfoCollection[i].Column.FieldName)
                    return true;

                if (this[i].Value != sortInfoCollection[i].Column.SortOrder)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the existing sort first. Field names missing from gridView are dropped, so the
        /// applied sort can have fewer columns than this list.
        /// </summary>
        public void ApplyToGridView(GridView gridView)
        {
            gridView.SortInfo.Clear();

            foreach (var sortColumn in this)
            {
                GridColumn column = gridView.Columns[sortColumn.Key];
                if (column != null)
                    gridView.SortInfo.Add(column, sortColumn.Value);
            }
        }
        #endregion
    }
}
