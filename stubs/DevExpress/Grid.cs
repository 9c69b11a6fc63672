// Stand-in for the DevExpress WinForms suite (not served by any registry here): the data grid
// (DevExpress.XtraGrid and its Columns/Views namespaces, DevExpress.Data). A GridControl shows the rows of
// its DataSource list in a virtual-mode DataGridView: a column per visible grid column, sorted by the
// view's SortInfo; row handles are the row positions on screen. A cell is edited in the DataGridView's text
// box, or, for a repository item with an editor of its own, in the editor the item makes, laid over the cell.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }
}

namespace DevExpress.XtraGrid
{
    public enum FormatConditionEnum { None, Equal }

    /// <summary>Gives the cells of a row (or of its Column) the Appearance when the Column's value meets the Condition.</summary>
    public partial class StyleFormatCondition
    {
        private readonly AppearanceObject appearance = new AppearanceObject();

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public bool ApplyToRow { get; set; }
        public GridColumn Column { get; set; }
        public FormatConditionEnum Condition { get; set; }
        public object Value1 { get; set; }

        public bool IsFit(object value)
        {
            // Only Equal is matched in this stub, so a condition of any other kind never fits;
            // DevExpress's FormatConditionEnum also has kinds such as NotEqual, Between, Greater
            // and Less, and evaluates them.
            if (Condition != FormatConditionEnum.Equal)
                return false;
            return Equals(value, Value1) || (value != null && Value1 != null && value.ToString() == Value1.ToString());
        }
    }

    public partial class StyleFormatConditionCollection : IEnumerable
    {
        private readonly List<StyleFormatCondition> conditions = new List<StyleFormatCondition>();

        public int Count
        {
            get { return conditions.Count; }
        }

        public void AddRange(StyleFormatCondition[] c)
        {
            conditions.AddRange(c);
        }

        public IEnumerator GetEnumerator()
        {
            return conditions.GetEnumerator();
        }
    }

    public partial class ViewRepositoryCollection : IEnumerable
    {
        private readonly List<BaseView> views = new List<BaseView>();

        public void AddRange(BaseView[] views)
        {
            this.views.AddRange(views);
        }

        public IEnumerator GetEnumerator()
        {
            return views.GetEnumerator();
        }
    }

    /// <summary>Hosts the DataGridView its MainView shows the DataSource in.</summary>
    public partial class GridControl : Control, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;
        private readonly DataGridView grid;
        private readonly ViewRepositoryCollection viewCollection = new ViewRepositoryCollection();
        private readonly RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
        private BaseView mainView;
        private object dataSource;

        public GridControl()
        {
            grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.AutoGenerateColumns = false;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.BackgroundColor = SystemColors.Window;
            grid.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            Controls.Add(grid);
        }

        public event EventHandler DataSourceChanged;

        internal DataGridView Grid
        {
            get { return grid; }
        }

        internal bool Initializing { get; private set; }

        public ViewRepositoryCollection ViewCollection
        {
            get { return viewCollection; }
        }

        public RepositoryItemCollection RepositoryItems
        {
            get { return repositoryItems; }
        }

        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                if (mainView != null)
                    mainView.Detach();
                mainView = value;
                if (mainView != null)
                {
                    mainView.GridControl = this;
                    mainView.Attach();
                    mainView.LayoutChanged();
                }
            }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                IBindingList old = dataSource as IBindingList;
                if (old != null)
                    old.ListChanged -= OnListChanged;
                dataSource = value;
                IBindingList list = dataSource as IBindingList;
                if (list != null)
                    list.ListChanged += OnListChanged;
                if (mainView != null)
                    mainView.LayoutChanged();
                EventHandler handler = DataSourceChanged;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Reads the data source again and shows its current rows.</summary>
        public void RefreshDataSource()
        {
            if (mainView != null)
                mainView.RefreshData();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (!InvokeRequired)
                RefreshDataSource();
            else if (IsHandleCreated)
                BeginInvoke(new MethodInvoker(RefreshDataSource));
        }

        /// <summary>In a cell's repository editor, Enter ends the edit and Escape drops it.</summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            GridView view = mainView as GridView;
            if (view != null && view.ItemEditor != null && (keyData == Keys.Enter || keyData == Keys.Escape))
            {
                view.HideItemEditor(keyData == Keys.Enter);
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        public void BeginInit()
        {
            Initializing = true;
        }

        public void EndInit()
        {
            Initializing = false;
            if (mainView != null)
                mainView.LayoutChanged();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public partial class OptionsColumn
    {
        public OptionsColumn()
        {
            AllowEdit = true;
            AllowFocus = true;
        }

        public bool AllowEdit { get; set; }
        /// <summary>
        /// AllowFocus is stored and never read here, so a column with it off can still take focus;
        /// in DevExpress such a column's cells cannot be focused.
        /// </summary>
        public bool AllowFocus { get; set; }
    }

    /// <summary>A grid column: the FieldName it shows, how, and its place (VisibleIndex; unset ones follow in collection order).</summary>
    public partial class GridColumn : Component
    {
        private readonly AppearanceObject appearanceCell = new AppearanceObject();
        private readonly FormatInfo displayFormat = new FormatInfo();
        private readonly OptionsColumn optionsColumn = new OptionsColumn();
        private string caption;
        private bool visible = true;
        private int visibleIndex = -1, width = 75;
        internal ColumnSortOrder sortOrder;

        public string Name { get; set; }
        public string FieldName { get; set; }
        public RepositoryItem ColumnEdit { get; set; }

        /// <summary>The view whose Columns hold this column.</summary>
        public ColumnView View { get; internal set; }

        public AppearanceObject AppearanceCell
        {
            get { return appearanceCell; }
        }

        public FormatInfo DisplayFormat
        {
            get { return displayFormat; }
        }

        public OptionsColumn OptionsColumn
        {
            get { return optionsColumn; }
        }

        public string Caption
        {
            get { return caption ?? FieldName; }
            set { caption = value; OnChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnChanged(); }
        }

        public int VisibleIndex
        {
            get { return visible ? visibleIndex : -1; }
            set { visibleIndex = value; visible = value >= 0; OnChanged(); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; OnChanged(); }
        }

        public ColumnSortOrder SortOrder
        {
            get { return sortOrder; }
            set
            {
                sortOrder = value;
                if (View != null)
                    View.SortInfo.Set(this, value);
            }
        }

        private void OnChanged()
        {
            if (View != null)
                View.LayoutChanged();
        }
    }

    public partial class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly List<GridColumn> columns = new List<GridColumn>();
        private readonly ColumnView view;

        internal GridColumnCollection(ColumnView view)
        {
            this.view = view;
        }

        public int Count
        {
            get { return columns.Count; }
        }

        public GridColumn this[int index]
        {
            get { return columns[index]; }
        }

        public GridColumn this[string fieldName]
        {
            get { return columns.Find(c => c.FieldName == fieldName); }
        }

        public void Add(GridColumn c)
        {
            columns.Add(c);
            c.View = view;
            if (c.sortOrder != ColumnSortOrder.None)
                view.SortInfo.Set(c, c.sortOrder);
            view.LayoutChanged();
        }

        public void AddRange(GridColumn[] c)
        {
            foreach (GridColumn column in c)
                Add(column);
        }

        public void Remove(GridColumn c)
        {
            columns.Remove(c);
            c.View = null;
            view.LayoutChanged();
        }

        public IEnumerator<GridColumn> GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return columns.GetEnumerator();
        }
    }

    public partial class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }

        public GridColumn Column { get; private set; }
        public ColumnSortOrder SortOrder { get; private set; }
    }

    /// <summary>The columns the rows are sorted by, first one first.</summary>
    public partial class GridColumnSortInfoCollection : IEnumerable
    {
        private readonly List<GridColumnSortInfo> infos = new List<GridColumnSortInfo>();
        private readonly ColumnView view;

        internal GridColumnSortInfoCollection(ColumnView view)
        {
            this.view = view;
        }

        public int Count
        {
            get { return infos.Count; }
        }

        public GridColumnSortInfo this[int index]
        {
            get { return infos[index]; }
        }

        public GridColumnSortInfo Add(GridColumn column, ColumnSortOrder sortOrder)
        {
            Set(column, sortOrder);
            return infos.Find(i => i.Column == column);
        }

        public void AddRange(GridColumnSortInfo[] infos)
        {
            foreach (GridColumnSortInfo info in infos)
                Set(info.Column, info.SortOrder);
        }

        public void Clear()
        {
            foreach (GridColumnSortInfo info in infos)
                info.Column.sortOrder = ColumnSortOrder.None;
            infos.Clear();
            view.RefreshData();
        }

        internal void Set(GridColumn column, ColumnSortOrder sortOrder)
        {
            int index = infos.FindIndex(i => i.Column == column);
            column.sortOrder = sortOrder;
            if (sortOrder == ColumnSortOrder.None)
            {
                if (index >= 0)
                    infos.RemoveAt(index);
            }
            else if (index >= 0)
                infos[index] = new GridColumnSortInfo(column, sortOrder);
            else
                infos.Add(new GridColumnSortInfo(column, sortOrder));
            view.RefreshData();
        }

        public IEnumerator GetEnumerator()
        {
            return infos.GetEnumerator();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public partial class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; private set; }
        public int FocusedRowHandle { get; private set; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>A cell about to be drawn; a handler that draws it itself sets Handled, or calls DefaultDraw.</summary>
    public partial class RowCellCustomDrawEventArgs : EventArgs
    {
        private readonly DataGridViewCellPaintingEventArgs cell;
        private readonly string defaultText;

        internal RowCellCustomDrawEventArgs(DataGridViewCellPaintingEventArgs cell, int rowHandle, GridColumn column, object cellValue)
        {
            this.cell = cell;
            RowHandle = rowHandle;
            Column = column;
            CellValue = cellValue;
            DisplayText = defaultText = Convert.ToString(cell.FormattedValue);
            Appearance = new AppearanceObject();
            Appearance.Font = cell.CellStyle.Font;
            Appearance.ForeColor = cell.CellStyle.ForeColor;
            Appearance.BackColor = cell.CellStyle.BackColor;
        }

        public Graphics Graphics
        {
            get { return cell.Graphics; }
        }

        public Rectangle Bounds
        {
            get { return cell.CellBounds; }
        }

        public AppearanceObject Appearance { get; private set; }
        public object CellValue { get; private set; }
        public GridColumn Column { get; private set; }
        public int RowHandle { get; private set; }
        public string DisplayText { get; set; }
        public bool Handled { get; set; }

        public void DefaultDraw()
        {
            if (DisplayText == defaultText)
                cell.PaintContent(cell.ClipBounds);
            else
                TextRenderer.DrawText(Graphics, DisplayText, Appearance.GetFont(), Bounds, Appearance.GetForeColor(),
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            Handled = true;
        }
    }

    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);

    public partial class BaseView : Component, ISupportInitialize
    {
        private BorderStyles borderStyle;

        public string Name { get; set; }
        public GridControl GridControl { get; set; }

        public object DataSource
        {
            get { return GridControl != null ? GridControl.DataSource : null; }
        }

        public BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; LayoutChanged(); }
        }

        public virtual int RowCount
        {
            get { return 0; }
        }

        internal DataGridView Grid
        {
            get { return GridControl != null && GridControl.MainView == this ? GridControl.Grid : null; }
        }

        internal virtual void Attach()
        {
        }

        internal virtual void Detach()
        {
        }

        /// <summary>Builds the grid's columns and rows again.</summary>
        public virtual void LayoutChanged()
        {
        }

        /// <summary>Reads the rows of the data source again.</summary>
        public virtual void RefreshData()
        {
        }

        /// <summary>Opens the editor of the focused cell.</summary>
        public virtual void ShowEditor()
        {
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            LayoutChanged();
        }
    }

    /// <summary>The rows of the data source in sort order (row handle = position), and the view's columns.</summary>
    public partial class ColumnView : BaseView
    {
        private readonly GridColumnCollection columns;
        private readonly GridColumnSortInfoCollection sortInfo;
        private readonly StyleFormatConditionCollection formatConditions = new StyleFormatConditionCollection();
        private IList list;
        private PropertyDescriptorCollection properties;
        private int[] rows = new int[0];

        public ColumnView()
        {
            columns = new GridColumnCollection(this);
            sortInfo = new GridColumnSortInfoCollection(this);
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler HiddenEditor;

        public GridColumnCollection Columns
        {
            get { return columns; }
        }

        public GridColumnSortInfoCollection SortInfo
        {
            get { return sortInfo; }
        }

        public StyleFormatConditionCollection FormatConditions
        {
            get { return formatConditions; }
        }

        public override int RowCount
        {
            get { return rows.Length; }
        }

        public virtual int FocusedRowHandle { get; set; }
        public virtual GridColumn FocusedColumn { get; set; }

        internal PropertyDescriptorCollection ItemProperties
        {
            get { return properties; }
        }

        public bool IsValidRowHandle(int rowHandle)
        {
            return rowHandle >= 0 && rowHandle < rows.Length && rows[rowHandle] < list.Count;
        }

        public int GetDataSourceRowIndex(int rowHandle)
        {
            return IsValidRowHandle(rowHandle) ? rows[rowHandle] : GridControl.InvalidRowHandle;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            PropertyDescriptor property = Property(column);
            return property != null && IsValidRowHandle(rowHandle) ? property.GetValue(list[rows[rowHandle]]) : null;
        }

        /// <summary>Stores the value in the row's field, converted to the field's type (and kept within a spin editor's limits).</summary>
        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            // This stub raises no CellValueChanged event after storing the value, while
            // DevExpress's SetRowCellValue raises one.
            PropertyDescriptor property = Property(column);
            if (property == null || property.IsReadOnly || !IsValidRowHandle(rowHandle))
                return;
            try
            {
                RepositoryItemSpinEdit spin = column.ColumnEdit as RepositoryItemSpinEdit;
                if (spin != null && value != null)
                    value = spin.CheckValue(Convert.ToDecimal(value));
                if (value != null && !property.PropertyType.IsInstanceOfType(value))
                    value = property.Converter != null && property.Converter.CanConvertFrom(value.GetType())
                        ? property.Converter.ConvertFrom(value) : Convert.ChangeType(value, property.PropertyType);
                property.SetValue(list[rows[rowHandle]], value);
            }
            catch (Exception ex)
            {
                // A value the field cannot take goes to InvalidValueException; it is thrown on only where asked.
                if (!RaiseInvalidValueException(ex, value))
                    throw;
            }
        }

        private PropertyDescriptor Property(GridColumn column)
        {
            return properties != null && column != null && column.FieldName != null ? properties.Find(column.FieldName, true) : null;
        }

        /// <summary>Reads the list and its item properties, and orders the rows by SortInfo.</summary>
        protected void LoadRows()
        {
            object source = DataSource;
            list = source != null ? ListBindingHelper.GetList(source) as IList : null;
            properties = source != null ? ListBindingHelper.GetListItemProperties(source) : null;
            rows = new int[list != null ? list.Count : 0];
            for (int i = 0; i < rows.Length; i++)
                rows[i] = i;
            if (sortInfo.Count == 0)
                return;
            object[][] keys = new object[rows.Length][];
            for (int i = 0; i < rows.Length; i++)
            {
                keys[i] = new object[sortInfo.Count];
                for (int s = 0; s < sortInfo.Count; s++)
                    keys[i][s] = GetRowCellValue(i, sortInfo[s].Column);
            }
            Array.Sort(rows, (a, b) =>
            {
                for (int s = 0; s < sortInfo.Count; s++)
                {
                    int result = Comparer.Default.Compare(keys[a][s], keys[b][s]);
                    if (result != 0)
                        return sortInfo[s].SortOrder == ColumnSortOrder.Descending ? -result : result;
                }
                return a.CompareTo(b);
            });
        }

        protected void RaiseFocusedRowChanged(int prevFocusedRowHandle, int focusedRowHandle)
        {
            FocusedRowChangedEventHandler handler = FocusedRowChanged;
            if (handler != null)
                handler(this, new FocusedRowChangedEventArgs(prevFocusedRowHandle, focusedRowHandle));
        }

        protected bool RaiseShowingEditor()
        {
            CancelEventArgs e = new CancelEventArgs();
            CancelEventHandler handler = ShowingEditor;
            if (handler != null)
                handler(this, e);
            return !e.Cancel;
        }

        protected void RaiseHiddenEditor()
        {
            EventHandler handler = HiddenEditor;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { Default, RowFocus }

    public partial class GridOptionsBehavior
    {
        public GridOptionsBehavior()
        {
            Editable = true;
            AutoPopulateColumns = true;
        }

        /// <summary>
        /// Only Editable and AutoPopulateColumns are read in this stub: EditorShowMode,
        /// AutoSelectAllInEditor and the rest change nothing, and any left click on an editable
        /// cell opens its editor, whereas DevExpress starts and sets up editing by these options.
        /// </summary>
        public bool Editable { get; set; }
        public bool AutoPopulateColumns { get; set; }
        public bool AutoSelectAllInEditor { get; set; }
        public bool AutoUpdateTotalSummary { get; set; }
        public bool SmartVertScrollBar { get; set; }
        public EditorShowMode EditorShowMode { get; set; }
    }

    public partial class GridOptionsCustomization
    {
        public GridOptionsCustomization()
        {
            AllowSort = true;
        }

        /// <summary>
        /// Only AllowSort is read in this stub; column moving, filtering and grouping stay off
        /// whatever these hold, while DevExpress acts on them.
        /// </summary>
        public bool AllowColumnMoving { get; set; }
        public bool AllowFilter { get; set; }
        public bool AllowGroup { get; set; }
        public bool AllowSort { get; set; }
    }

    public partial class GridOptionsDetail
    {
        /// <summary>
        /// Stored and never read; this stub shows no detail views, unlike DevExpress, which acts on
        /// these options.
        /// </summary>
        public bool AllowZoomDetail { get; set; }
        public bool EnableMasterViewMode { get; set; }
        public bool ShowDetailTabs { get; set; }
        public bool SmartDetailExpand { get; set; }
    }

    public partial class GridOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; }
        public bool AllowFilterEditor { get; set; }
        public bool AllowMRUFilterList { get; set; }
    }

    public partial class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; }
        public bool EnableFooterMenu { get; set; }
        public bool EnableGroupPanelMenu { get; set; }
    }

    public partial class GridOptionsSelection
    {
        public GridOptionsSelection()
        {
            EnableAppearanceFocusedCell = true;
            EnableAppearanceFocusedRow = true;
        }

        public bool EnableAppearanceFocusedCell { get; set; }
        public bool EnableAppearanceFocusedRow { get; set; }
        public bool UseIndicatorForSelection { get; set; }
    }

    public partial class GridOptionsView
    {
        public GridOptionsView()
        {
            ShowIndicator = true;
        }

        /// <summary>
        /// Only ShowIndicator, RowAutoHeight, ShowHorizontalLines and ShowVerticalLines reach the
        /// DataGridView. ShowGroupPanel defaults to false and is never read, so no group panel
        /// appears; DevExpress defaults it to true and shows the panel.
        /// </summary>
        public bool RowAutoHeight { get; set; }
        public bool ShowDetailButtons { get; set; }
        public bool ShowGroupPanel { get; set; }
        public bool ShowIndicator { get; set; }
        public DefaultBoolean ShowPreviewRowLines { get; set; }
        public DefaultBoolean ShowHorizontalLines { get; set; }
        public DefaultBoolean ShowVerticalLines { get; set; }
    }

    public partial class RowCellStyleEventArgs : EventArgs
    {
        public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
        {
            RowHandle = rowHandle;
            Column = column;
            Appearance = appearance;
        }

        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public AppearanceObject Appearance { get; private set; }
    }

    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

    public partial class CustomRowCellEditEventArgs : EventArgs
    {
        public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
        {
            RowHandle = rowHandle;
            Column = column;
            RepositoryItem = repositoryItem;
        }

        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
        public RepositoryItem RepositoryItem { get; set; }
    }

    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

    /// <summary>Shows the view's rows in the grid control's DataGridView and raises the view's events from it.</summary>
    public partial class GridView : ColumnView
    {
        private readonly GridOptionsBehavior optionsBehavior = new GridOptionsBehavior();
        private readonly GridOptionsCustomization optionsCustomization = new GridOptionsCustomization();
        private readonly GridOptionsDetail optionsDetail = new GridOptionsDetail();
        private readonly GridOptionsFilter optionsFilter = new GridOptionsFilter();
        private readonly GridOptionsMenu optionsMenu = new GridOptionsMenu();
        private readonly GridOptionsSelection optionsSelection = new GridOptionsSelection();
        private readonly GridOptionsView optionsView = new GridOptionsView();
        private readonly RepositoryItemTextEdit defaultEdit = new RepositoryItemTextEdit();
        private RepositoryItem activeEdit;
        private BaseEdit itemEditor;
        private int itemEditorRow, itemEditorColumn;
        private GridColumn focusedColumn;
        private int focusedRowHandle = GridControl.InvalidRowHandle;

        public event RowCellStyleEventHandler RowCellStyle;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;

        public GridOptionsBehavior OptionsBehavior { get { return optionsBehavior; } }
        public GridOptionsCustomization OptionsCustomization { get { return optionsCustomization; } }
        public GridOptionsDetail OptionsDetail { get { return optionsDetail; } }
        public GridOptionsFilter OptionsFilter { get { return optionsFilter; } }
        public GridOptionsMenu OptionsMenu { get { return optionsMenu; } }
        public GridOptionsSelection OptionsSelection { get { return optionsSelection; } }
        public GridOptionsView OptionsView { get { return optionsView; } }
        public DrawFocusRectStyle FocusRectStyle { get; set; }

        public override int FocusedRowHandle
        {
            get { return focusedRowHandle; }
            set
            {
                DataGridView grid = Grid;
                if (grid == null || !IsValidRowHandle(value) || grid.Columns.Count == 0)
                {
                    if (grid != null && !IsValidRowHandle(value))
                        grid.CurrentCell = null;
                    return;
                }
                int column = focusedColumn != null && grid.Columns.Contains(ColumnKey(focusedColumn)) ? grid.Columns[ColumnKey(focusedColumn)].Index
                    : grid.CurrentCell != null ? grid.CurrentCell.ColumnIndex : 0;
                // Focusing a row from code keeps a multi-row selection (the DataGridView would drop it).
                var selected = new List<DataGridViewRow>();
                if (grid.MultiSelect)
                    foreach (DataGridViewRow row in grid.SelectedRows)
                        selected.Add(row);
                grid.CurrentCell = grid[column, value];
                foreach (DataGridViewRow row in selected)
                    row.Selected = true;
            }
        }

        public override GridColumn FocusedColumn
        {
            get { return focusedColumn; }
            set
            {
                focusedColumn = value;
                if (IsValidRowHandle(focusedRowHandle))
                    FocusedRowHandle = focusedRowHandle;
            }
        }

        public override void ShowEditor()
        {
            DataGridView grid = Grid;
            if (grid != null && grid.CurrentCell != null)
            {
                grid.Focus();
                grid.BeginEdit(true);
            }
        }

        private static string ColumnKey(GridColumn column)
        {
            return column.Name ?? column.FieldName;
        }

        private GridColumn ColumnAt(int index)
        {
            return index >= 0 ? Grid.Columns[index].Tag as GridColumn : null;
        }

        /// <summary>The visible columns in VisibleIndex order, those without one after them in collection order.</summary>
        protected virtual List<GridColumn> GetVisibleColumns()
        {
            List<GridColumn> visible = new List<GridColumn>();
            foreach (GridColumn column in Columns)
                if (column.Visible)
                    visible.Add(column);
            List<GridColumn> ordered = new List<GridColumn>(visible);
            ordered.Sort((a, b) => a.VisibleIndex != b.VisibleIndex && a.VisibleIndex >= 0 && b.VisibleIndex >= 0
                ? a.VisibleIndex.CompareTo(b.VisibleIndex)
                : a.VisibleIndex >= 0 != b.VisibleIndex >= 0 ? (a.VisibleIndex >= 0 ? -1 : 1) : visible.IndexOf(a).CompareTo(visible.IndexOf(b)));
            return ordered;
        }

        public override void LayoutChanged()
        {
            DataGridView grid = Grid;
            if (grid == null || GridControl.Initializing)
                return;
            LoadRows();
            if (Columns.Count == 0 && OptionsBehavior.AutoPopulateColumns && ItemProperties != null)
                foreach (PropertyDescriptor property in ItemProperties)
                    Columns.Add(new GridColumn { FieldName = property.Name, Name = "col" + property.Name });
            grid.RowCount = 0;
            grid.Columns.Clear();
            foreach (GridColumn column in GetVisibleColumns())
            {
                DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn();
                gridColumn.Name = ColumnKey(column);
                gridColumn.Tag = column;
                gridColumn.HeaderText = column.Caption;
                gridColumn.FillWeight = Math.Max(1, column.Width);
                gridColumn.Width = Math.Max(5, column.Width);
                gridColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                gridColumn.ReadOnly = !column.OptionsColumn.AllowEdit;
                PropertyDescriptor property = ItemProperties != null && column.FieldName != null ? ItemProperties.Find(column.FieldName, true) : null;
                if (property != null)
                    gridColumn.ValueType = property.PropertyType;
                if (column.ColumnEdit is RepositoryItemMemoEdit)
                    gridColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                if (column.AppearanceCell.Options.UseTextOptions)
                    gridColumn.DefaultCellStyle.Alignment = ToAlignment(column.AppearanceCell.TextOptions);
                grid.Columns.Add(gridColumn);
            }
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            grid.AutoSizeRowsMode = OptionsView.RowAutoHeight ? DataGridViewAutoSizeRowsMode.DisplayedCells : DataGridViewAutoSizeRowsMode.None;
            grid.CellBorderStyle = OptionsView.ShowHorizontalLines == DefaultBoolean.False
                ? (OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.None : DataGridViewCellBorderStyle.SingleVertical)
                : (OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.SingleHorizontal : DataGridViewCellBorderStyle.Single);
            grid.BorderStyle = BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersHeight = HasBands ? 44 : 23;
            ShowRows();
        }

        public override void RefreshData()
        {
            if (Grid == null || GridControl.Initializing)
                return;
            LoadRows();
            ShowRows();
        }

        private void ShowRows()
        {
            DataGridView grid = Grid;
            if (grid.Columns.Count == 0)
                return;
            if (grid.RowCount != RowCount)
                grid.RowCount = RowCount;
            foreach (DataGridViewColumn gridColumn in grid.Columns)
            {
                ColumnSortOrder order = ((GridColumn)gridColumn.Tag).SortOrder;
                gridColumn.HeaderCell.SortGlyphDirection = order == ColumnSortOrder.Ascending ? SortOrder.Ascending
                    : order == ColumnSortOrder.Descending ? SortOrder.Descending : SortOrder.None;
            }
            grid.Invalidate();
            UpdateFocusedRow();
        }

        private static DataGridViewContentAlignment ToAlignment(TextOptions options)
        {
            int row = options.VAlignment == VertAlignment.Top ? 0 : options.VAlignment == VertAlignment.Bottom ? 2 : 1;
            int column = options.HAlignment == HorzAlignment.Center ? 1 : options.HAlignment == HorzAlignment.Far ? 2 : 0;
            return (DataGridViewContentAlignment)(1 << (row * 4 + column));
        }

        private static void Merge(AppearanceObject from, AppearanceObject to)
        {
            if (from.Options.UseFont)
                to.Font = from.Font;
            if (from.Options.UseForeColor)
                to.ForeColor = from.ForeColor;
            if (from.Options.UseBackColor)
                to.BackColor = from.BackColor;
        }

        internal override void Attach()
        {
            DataGridView grid = Grid;
            grid.CellValueNeeded += OnCellValueNeeded;
            grid.CellValuePushed += OnCellValuePushed;
            grid.CellFormatting += OnCellFormatting;
            grid.CellPainting += OnCellPainting;
            grid.CellBeginEdit += OnCellBeginEdit;
            grid.CellEndEdit += OnCellEndEdit;
            grid.EditingControlShowing += OnEditingControlShowing;
            grid.CurrentCellChanged += OnCurrentCellChanged;
            grid.CellClick += OnCellClick;
            grid.ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
            grid.DataError += OnDataError;
            Hook();
        }

        internal override void Detach()
        {
            DataGridView grid = Grid;
            grid.CellValueNeeded -= OnCellValueNeeded;
            grid.CellValuePushed -= OnCellValuePushed;
            grid.CellFormatting -= OnCellFormatting;
            grid.CellPainting -= OnCellPainting;
            grid.CellBeginEdit -= OnCellBeginEdit;
            grid.CellEndEdit -= OnCellEndEdit;
            grid.EditingControlShowing -= OnEditingControlShowing;
            grid.CurrentCellChanged -= OnCurrentCellChanged;
            grid.CellClick -= OnCellClick;
            grid.ColumnHeaderMouseClick -= OnColumnHeaderMouseClick;
            grid.DataError -= OnDataError;
        }

        private void OnCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            e.Value = GetRowCellValue(e.RowIndex, ColumnAt(e.ColumnIndex));
        }

        private void OnCellValuePushed(object sender, DataGridViewCellValueEventArgs e)
        {
            SetRowCellValue(e.RowIndex, ColumnAt(e.ColumnIndex), e.Value);
        }

        /// <summary>Display format, then the column's cell appearance, the format conditions met and RowCellStyle.</summary>
        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (e.RowIndex < 0 || column == null)
                return;
            FormatInfo format = !column.DisplayFormat.IsEmpty ? column.DisplayFormat : column.ColumnEdit != null ? column.ColumnEdit.DisplayFormat : null;
            if (HasOwnEditor(column.ColumnEdit))
            {
                e.Value = column.ColumnEdit.GetDisplayText(format, e.Value);
                e.FormattingApplied = true;
            }
            else if (format != null && !format.IsEmpty && e.Value != null)
            {
                e.Value = format.GetDisplayText(e.Value);
                e.FormattingApplied = true;
            }
            AppearanceObject appearance = new AppearanceObject();
            Merge(column.AppearanceCell, appearance);
            foreach (StyleFormatCondition condition in FormatConditions)
                if (condition.Column != null && (condition.ApplyToRow || condition.Column == column)
                    && condition.IsFit(GetRowCellValue(e.RowIndex, condition.Column)))
                    Merge(condition.Appearance, appearance);
            RowCellStyleEventHandler handler = RowCellStyle;
            if (handler != null)
                handler(this, new RowCellStyleEventArgs(e.RowIndex, column, appearance));
            if (appearance.Options.UseFont)
                e.CellStyle.Font = appearance.Font;
            if (appearance.Options.UseForeColor)
                e.CellStyle.ForeColor = appearance.ForeColor;
            if (appearance.Options.UseBackColor)
                e.CellStyle.BackColor = appearance.BackColor;
            if (!OptionsSelection.EnableAppearanceFocusedRow)
            {
                e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
            }
        }

        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex == -1 && e.ColumnIndex >= 0 && HasBands)
            {
                PaintBandedHeader(e);
                return;
            }
            RowCellCustomDrawEventHandler handler = CustomDrawCell;
            if (handler == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            RowCellCustomDrawEventArgs args = new RowCellCustomDrawEventArgs(e, e.RowIndex, ColumnAt(e.ColumnIndex), e.Value);
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            using (Brush back = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
                e.Graphics.FillRectangle(back, e.CellBounds);
            e.Paint(e.ClipBounds, DataGridViewPaintParts.Border);
            handler(this, args);
            if (!args.Handled)
                args.DefaultDraw();
            e.Handled = true;
        }

        private bool HasBands
        {
            get
            {
                BandedGridView banded = this as BandedGridView;
                return banded != null && banded.Bands.Count > 0;
            }
        }

        /// <summary>Column caption in the lower half, the caption of the column's band across the band's columns above it.</summary>
        private void PaintBandedHeader(DataGridViewCellPaintingEventArgs e)
        {
            DataGridView grid = Grid;
            BandedGridColumn column = ColumnAt(e.ColumnIndex) as BandedGridColumn;
            e.PaintBackground(e.ClipBounds, false);
            Rectangle cell = e.CellBounds;
            int half = cell.Height / 2;
            TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font,
                new Rectangle(cell.X + 2, cell.Y + half, cell.Width - 4, cell.Height - half), e.CellStyle.ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            e.Graphics.DrawLine(SystemPens.ControlDark, cell.Left, cell.Y + half, cell.Right, cell.Y + half);
            if (column != null && column.OwnerBand != null)
            {
                Rectangle band = cell;
                foreach (DataGridViewColumn other in grid.Columns)
                {
                    BandedGridColumn otherColumn = other.Tag as BandedGridColumn;
                    if (otherColumn != null && otherColumn.OwnerBand == column.OwnerBand && other.Displayed)
                        band = Rectangle.Union(band, grid.GetColumnDisplayRectangle(other.Index, false));
                }
                e.Graphics.SetClip(cell);
                TextRenderer.DrawText(e.Graphics, column.OwnerBand.Caption, e.CellStyle.Font,
                    new Rectangle(band.X, cell.Y, band.Width, half), e.CellStyle.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                e.Graphics.ResetClip();
            }
            e.Handled = true;
        }

        private void OnCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (!OptionsBehavior.Editable)
            {
                e.Cancel = true;
                return;
            }
            GridColumn column = ColumnAt(e.ColumnIndex);
            CustomRowCellEditEventArgs args = new CustomRowCellEditEventArgs(e.RowIndex, column, column.ColumnEdit ?? defaultEdit);
            CustomRowCellEditEventHandler handler = CustomRowCellEdit;
            if (handler != null)
                handler(this, args);
            activeEdit = args.RepositoryItem;
            e.Cancel = !RaiseShowingEditor();
            if (!e.Cancel && HasOwnEditor(activeEdit))
            {
                e.Cancel = true;
                ShowItemEditor(e.RowIndex, e.ColumnIndex);
            }
        }

        /// <summary>
        /// Whether the cells of the item are edited in the editor the item makes: all but the text, memo,
        /// spin and colour items, which the grid's text box and colour picker edit.
        /// </summary>
        private static bool HasOwnEditor(RepositoryItem item)
        {
            return item is RepositoryItemButtonEdit && !(item is RepositoryItemSpinEdit) && !(item is RepositoryItemColorEdit);
        }

        internal BaseEdit ItemEditor
        {
            get { return itemEditor; }
        }

        /// <summary>Lays the item's own editor, holding the cell's value, over the cell in the grid control and focuses it.</summary>
        private void ShowItemEditor(int row, int column)
        {
            DataGridView grid = Grid;
            BaseEdit editor = activeEdit.CreateEditor();
            if (editor == null)
                return;
            Rectangle bounds = grid.GetCellDisplayRectangle(column, row, false);
            bounds.Offset(grid.Location);
            editor.Bounds = bounds;
            editor.EditValue = GetRowCellValue(row, ColumnAt(column));
            editor.Leave += delegate { HideItemEditor(true); };
            itemEditor = editor;
            itemEditorRow = row;
            itemEditorColumn = column;
            GridControl.Controls.Add(editor);
            editor.BringToFront();
            if (!editor.SelectNextControl(null, true, true, true, false))
                editor.Focus();
        }

        /// <summary>Closes the cell's repository editor, first writing its value to the cell when <paramref name="post"/> is set.</summary>
        internal void HideItemEditor(bool post)
        {
            BaseEdit editor = itemEditor;
            if (editor == null)
                return;
            itemEditor = null;
            DataGridView grid = Grid;
            ButtonEdit buttonEdit = editor as ButtonEdit;
            if (post && buttonEdit != null)
                buttonEdit.CommitText();
            if (post && itemEditorRow < grid.RowCount && itemEditorColumn < grid.ColumnCount)
                grid[itemEditorColumn, itemEditorRow].Value = editor.EditValue;
            if (editor.ContainsFocus)
                grid.Focus();
            GridControl.Controls.Remove(editor);
            editor.Dispose();
            activeEdit = null;
            RaiseHiddenEditor();
        }

        private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The text box holds the value, not its display text.
            DataGridViewCell cell = Grid.CurrentCell;
            if (e.Control is TextBox && cell != null)
                e.Control.Text = Convert.ToString(GetRowCellValue(cell.RowIndex, ColumnAt(cell.ColumnIndex)));
            if (activeEdit != null && activeEdit.Appearance.Options.UseFont)
                e.CellStyle.Font = activeEdit.Appearance.Font;
            if (activeEdit != null && activeEdit.Appearance.Options.UseForeColor)
                e.CellStyle.ForeColor = activeEdit.Appearance.ForeColor;
        }

        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            activeEdit = null;
            RaiseHiddenEditor();
        }

        private void OnCellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView grid = Grid;
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && !grid.IsCurrentCellInEditMode && !grid.Columns[e.ColumnIndex].ReadOnly)
                grid.BeginEdit(true);
        }

        private void OnCurrentCellChanged(object sender, EventArgs e)
        {
            UpdateFocusedRow();
        }

        private void UpdateFocusedRow()
        {
            DataGridView grid = Grid;
            int row = grid.CurrentCell != null ? grid.CurrentCell.RowIndex : GridControl.InvalidRowHandle;
            if (grid.CurrentCell != null)
                focusedColumn = ColumnAt(grid.CurrentCell.ColumnIndex);
            if (row == focusedRowHandle)
                return;
            int previous = focusedRowHandle;
            focusedRowHandle = row;
            RaiseFocusedRowChanged(previous, row);
        }

        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (!OptionsCustomization.AllowSort || column == null || e.Button != MouseButtons.Left)
                return;
            // Any left click replaces the whole sort with this one column; DevExpress instead adds
            // the column to the existing sort when Shift is held.
            ColumnSortOrder order = column.SortOrder == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending;
            SortInfo.Clear();
            SortInfo.Add(column, order);
        }

        private void OnDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            RaiseInvalidValueException(e.Exception, Grid.IsCurrentCellInEditMode ? Grid.EditingControl?.Text : null);
        }
    }
}

namespace DevExpress.XtraGrid.Views.BandedGrid
{
    public partial class BandedGridColumn : GridColumn
    {
        public GridBand OwnerBand { get; internal set; }
    }

    public partial class GridBandColumnCollection : IEnumerable
    {
        private readonly List<BandedGridColumn> columns = new List<BandedGridColumn>();
        private readonly GridBand band;

        internal GridBandColumnCollection(GridBand band)
        {
            this.band = band;
        }

        public void Add(BandedGridColumn c)
        {
            columns.Add(c);
            c.OwnerBand = band;
        }

        public IEnumerator GetEnumerator()
        {
            return columns.GetEnumerator();
        }
    }

    /// <summary>A header over a group of columns.</summary>
    public partial class GridBand : Component
    {
        private readonly GridBandColumnCollection columns;

        public GridBand()
        {
            columns = new GridBandColumnCollection(this);
            Visible = true;
        }

        public string Name { get; set; }
        public string Caption { get; set; }
        public int VisibleIndex { get; set; }
        public bool Visible { get; set; }
        public int Width { get; set; }

        public GridBandColumnCollection Columns
        {
            get { return columns; }
        }
    }

    public partial class GridBandCollection : IEnumerable
    {
        private readonly List<GridBand> bands = new List<GridBand>();

        public int Count
        {
            get { return bands.Count; }
        }

        public void AddRange(GridBand[] bands)
        {
            this.bands.AddRange(bands);
        }

        public IEnumerator GetEnumerator()
        {
            return bands.GetEnumerator();
        }
    }

    /// <summary>A grid view whose columns stand under bands: band by band (in VisibleIndex order), then columns without a band.</summary>
    public partial class BandedGridView : GridView
    {
        private readonly GridBandCollection bands = new GridBandCollection();

        public GridBandCollection Bands
        {
            get { return bands; }
        }

        protected override List<GridColumn> GetVisibleColumns()
        {
            List<GridColumn> visible = base.GetVisibleColumns();
            List<GridBand> ordered = new List<GridBand>();
            foreach (GridBand band in bands)
                if (band.Visible)
                    ordered.Add(band);
            ordered.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
            List<GridColumn> result = new List<GridColumn>();
            foreach (GridBand band in ordered)
                foreach (BandedGridColumn column in band.Columns)
                    if (visible.Contains(column))
                        result.Add(column);
            foreach (GridColumn column in visible)
                if (!(column is BandedGridColumn) || ((BandedGridColumn)column).OwnerBand == null)
                    result.Add(column);
            return result;
        }
    }
}
