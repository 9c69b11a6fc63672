/*
 * Keeps an editable color palette in a working ColorList and shows it in a grid, last list entry
 * in the top row, so every grid row index goes through ConvertIndex before it touches the list.
 * Button, check and cell-edit handlers change the list directly and then call UpdateItems, which
 * rebuilds the grid rows from the list, marks pending changes and raises MappingsChanged. A
 * snapshot taken at construction lets Undo restore the first palette. Button enabled states are
 * bound to the Can* properties, so any change that affects them must raise the matching property
 * name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using qualelia.CaptureCAM.Utility.Properties;
using qualelia.View.Utility;

namespace qualelia.CaptureCAM.Utility.Controls
{

    public partial class ColorMapControl : BaseQualeliaDxControl
    {
        /// <summary>
        /// Working palette that every edit changes; the grid rows are rebuilt from it and never
        /// read back, except in EndEditing.
        /// </summary>
        ColorList list;
        /// <summary>
        /// Snapshot of the palette as built in the constructor; Undo copies it, and loading a file
        /// does not replace it.
        /// </summary>
        ColorList original;

        /// <summary>
        /// Stays false while the constructor builds the first palette, so that fill does not count
        /// as a pending change.
        /// </summary>
        bool bInitialized;

        const string PaletteFileExtension = "ipt";

        /// <summary>
        /// Returns the working list itself, so callers see later edits to it.
        /// </summary>
        public ColorList ColorList
        {
            get { return list; }
        }

        /// <summary>
        /// Grid data source: row r shows list entry ConvertIndex(r), with its position rounded to
        /// an int code.
        /// </summary>
        public List<ColorItem> ColorItems { get; set; }

        public event EventHandler RangeChanged;
        public event EventHandler MappingsChanged;

        #region Construction

        /// <summary>
        /// Throws if the strings give fewer than two colors. The undo snapshot is taken before
        /// bInitialized is set, so the first UpdateItems does not set HasPendingChanges.
        /// </summary>
        public ColorMapControl(string colors, string positions, int min, int max)
        {
            InitializeComponent();
            ColorItems = new List<ColorItem>();
            grid.DataSource = ColorItems;

            InitPalette(colors, positions, min, max);
            this.original = this.list.Clone();

            ColorList standard = new ColorList();
            standard.SetDefaults();

            // The palette defaults replace the picker's standard colors.
            repColorPicker.StandardColors.Clear();
            for (int i = standard.Colors.Count - 1; i >= 0; --i)
            {
                repColorPicker.StandardColors.InsertColor(Color.FromArgb(standard.Colors[i]));
            }

            bInitialized = true;

            // Bindings are added after the palette exists, because CanAdd and CanRemove read
            // list.Colors.Count.
            InitBinding();

            this.icUpDown.AddImageStrip(Resources.UpDown_16);
            this.icButtons.AddImageStrip(Resources.ColorMapButtons_16);
            
            // Setting these fires the CheckedChanged handlers, which turn ForceEquidistance on and
            // write UseIntermediateColors into the list, whatever the loaded strings gave.
            ckEqualDistance.Checked = true;
            ckUseInter.Checked = true;

            // The intermediate-colors check box stays hidden, so the value set above cannot be
            // changed by the user.
            layoutControlItemIntermediateColors.ContentVisible = false;

        }

        /// <summary>
        /// The new list is checked before it replaces the working list, and at least two entries
        /// are required, the same minimum that CanRemove keeps.
        /// </summary>
        private void InitPalette(string colors, string positions, int min, int max)
        {
            ColorItems.Clear();

            ColorList newList = new ColorList();

            newList.LoadFromStrings(colors, positions, min, max);

            if (newList.Colors == null || newList.Colors.Count < 2)
            {
                throw new Exception("Expected a list with at least a minimum and maximum value to color map");
            }

            list = newList;
            UpdateItems();
        }


        /// <summary>
        /// Each binding reads a property of this control and updates only when that property's name
        /// is raised through RaisePropertyChanged, never writing back.
        /// </summary>
        void InitBinding()
        {

            layout.UseLocalBindingContext = true;

            btUndo.DataBindings.Add("Enabled", this, CanUndoPropName, false, DataSourceUpdateMode.Never);
            btUp.DataBindings.Add("Enabled", this, CanMoveUpPropName, false, DataSourceUpdateMode.Never);
            btUpTop.DataBindings.Add("Enabled", this, CanMoveUpPropName, false, DataSourceUpdateMode.Never);
            btDown.DataBindings.Add("Enabled", this, CanMoveDownPropName, false, DataSourceUpdateMode.Never);
            btDownBottom.DataBindings.Add("Enabled", this, CanMoveDownPropName, false, DataSourceUpdateMode.Never);
            btAdd.DataBindings.Add("Enabled", this, CanAddPropName, true, DataSourceUpdateMode.Never);
            btDelete.DataBindings.Add("Enabled", this, CanRemovePropName, true, DataSourceUpdateMode.Never);
            ckEqualDistance.DataBindings.Add(ReadOnlyPropName, this, ReadOnlyPropName, false,
                DataSourceUpdateMode.Never);
            ckUseInter.DataBindings.Add(ReadOnlyPropName, this, ReadOnlyPropName, false, DataSourceUpdateMode.Never);
        }

        #endregion

        #region Order and Change

        /// <summary>
        /// Changing this makes UpdateItems rebuild the rows, because the list's positions may then
        /// read differently.
        /// </summary>
        public bool UsePositions
        {
            get { return list.UsePositions; }
            set
            {
                if (list.UsePositions != value)
                {
                    list.UsePositions = value;
                    UpdateItems();
                }
            }
        }

        bool _hasPendingChanges;
        /// <summary>
        /// Setting it raises CanUndo, which is what enables or disables the undo button.
        /// </summary>
        public bool HasPendingChanges
        {
            get { return _hasPendingChanges; }
            set
            {
                if (_hasPendingChanges != value)
                {
                    _hasPendingChanges = value;
                    RaisePropertyChanged(ColorMapControl.CanUndoPropName);
                }
            }
        }

        public const string CanUndoPropName = "CanUndo";
        public bool CanUndo
        {
            get { return _hasPendingChanges && !ReadOnly; }
        }

        bool _canMoveUp;

        public const string CanMoveUpPropName = "CanMoveUp";
        /// <summary>
        /// Set from gridview_FocusedRowChanged. The getter also folds in ReadOnly, so the bound
        /// buttons follow both values.
        /// </summary>
        public bool CanMoveUp
        {
            get { return !ReadOnly && _canMoveUp; }
            set
            {
                if (_canMoveUp != value)
                {
                    _canMoveUp = value;
                    RaisePropertyChanged(ColorMapControl.CanMoveUpPropName);
                }
            }
        }

        bool _canMoveDown;

        public const string CanMoveDownPropName = "CanMoveDown";
        public bool CanMoveDown
        {
            get { return !ReadOnly && _canMoveDown; }
            set
            {
                if (_canMoveDown != value)
                {
                    _canMoveDown = value;
                    RaisePropertyChanged(ColorMapControl.CanMoveDownPropName);
                }
            }
        }

        bool _forceEquidistance;

        /// <summary>
        /// Keeps the check box in step when set from outside. The Checked test avoids setting the
        /// box again from its own CheckedChanged handler.
        /// </summary>
        public bool ForceEquidistance
        {
            get { return _forceEquidistance; }
            set
            {
                if (_forceEquidistance != value)
                {
                    _forceEquidistance = value;
                    if (ckEqualDistance.Checked != value)
                    {
                        ckEqualDistance.Checked = value;
                    }
                }
            }
        }

        public bool _readOnly = false;

        public const string ReadOnlyPropName = "ReadOnly";
        /// <summary>
        /// Bound one-way to the ReadOnly property of both check boxes through the BoolInverter
        /// converter.
        /// </summary>
        [Bindable(true, BindingDirection.OneWay)]
        [TypeConverter(typeof(BoolInverter))]
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                // Every Can* getter depends on ReadOnly, so each of their names is raised again to
                // refresh the bound buttons.
                if (_readOnly != value)
                {
                    _readOnly = value;
                    RaisePropertyChanged(ColorMapControl.CanMoveDownPropName);
                    RaisePropertyChanged(ColorMapControl.CanMoveUpPropName);
                    RaisePropertyChanged(ColorMapControl.ReadOnlyPropName);
                    RaisePropertyChanged(ColorMapControl.CanAddPropName);
                    RaisePropertyChanged(ColorMapControl.CanRemovePropName);
                    RaisePropertyChanged(ColorMapControl.CanUndoPropName);

                    gridview.OptionsBehavior.ReadOnly = value;
                }
            }
        }

        public const string CanAddPropName = "CanAdd";
        public bool CanAdd
        {
            // At most 20 colors: with 19 entries adding is allowed once more, with 20 it is not.
            get { return !ReadOnly && list.Colors.Count < 20; }
        }

        public const string CanRemovePropName = "CanRemove";
        public bool CanRemove
        {
            // At least two colors must remain, matching the minimum InitPalette requires.
            get { return !ReadOnly && list.Colors.Count > 2; }
        }

        #endregion

        #region Update and Edit

        /// <summary>
        /// Syncs rows with the list in place: row i gets list entry Count-1-i, extra rows are
        /// added, surplus rows are cut from the end. Positions round half up by adding 0.5 and
        /// truncating, so 12.5 gives 13 and 12.4 gives 12. Only when a row actually changed does it
        /// refresh the grid, set HasPendingChanges after construction, and raise MappingsChanged.
        /// </summary>
        void UpdateItems()
        {
            bool needsRefresh = false;

            for (int i = 0; i < list.Colors.Count; ++i)
            {
                int j = ConvertIndex(i);
                if (i < ColorItems.Count)
                {
                    needsRefresh |= ColorItems[i].Update(Color.FromArgb(list.Colors[j]), (int)(list.Positions[j] + 0.5));
                }
                else
                {
                    ColorItems.Add(new ColorItem(Color.FromArgb(list.Colors[j]), (int)(list.Positions[j] + 0.5)));
                    needsRefresh = true;
                }
            }
            
            while (ColorItems.Count > list.Colors.Count)
            {
                ColorItems.RemoveAt(ColorItems.Count - 1);
                needsRefresh = true;
            }

            // Setting this fires ckUseInter_CheckedChanged, which writes the same value back into
            // the list.
            ckUseInter.Checked = list.UseIntermediateColors;
            
            RaisePropertyChanged(ColorMapControl.CanAddPropName);
            RaisePropertyChanged(ColorMapControl.CanRemovePropName);
            if (needsRefresh)
            {
                grid.RefreshDataSource();
                if (bInitialized) HasPendingChanges = true;
                if (MappingsChanged != null) MappingsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Maps grid row to list index and back, since the grid shows the list reversed. With 5
        /// colors, row 0 is list index 4 and row 4 is list index 0.
        /// </summary>
        int ConvertIndex(int index)
        {
            return (list.Colors.Count - 1) - index;
        }

        /// <summary>
        /// Moves only the color of the focused row to the target row; the positions stay in their
        /// slots, so the moved color takes the code of its new row. With 4 colors, moving row 3 to
        /// row 0 removes list index 0 and inserts at list index 3.
        /// </summary>
        void MoveCurrentItem(int position)
        {
            int editIndex = ConvertIndex(Math.Max(0, gridview.GetVisibleIndex(gridview.FocusedRowHandle)));
            int itemIndex = ConvertIndex(position);

            int col = list.Colors[editIndex];
            list.Colors.RemoveAt(editIndex);
            list.Colors.Insert(itemIndex, col);

            UpdateItems();
            // Focus follows the moved item to its new row.
            gridview.FocusedRowHandle = gridview.GetRowHandle(position);
        }

        /// <summary>
        /// Applies a new range only if min or max differs from the list's, then rebuilds rows;
        /// RangeChanged is not raised here.
        /// </summary>
        public void UpdateRange(int min, int max)
        {
            if (Math.Abs(min - list.Min) > 0.0001 || Math.Abs(max - list.Max) > 0.0001)
            {
                list.UpdateRange(min, max);
                UpdateItems();
            }
        }

        /// <summary>
        /// Commits an edited row to the list. A code outside the range with ForceEquidistance on
        /// widens the range instead: with range 0..100 and a code of 120 the range becomes 0..120,
        /// and the row's values are then taken from the list.
        /// </summary>
        void EndEditing(ColorItem editItem)
        {
            if (editItem == null) return;

            //Get new values
            float newCode = editItem.Code;

            // Codes on either bound, such as exactly list.Max, count as in range.
            bool rangeChanged = newCode > list.Max || newCode < list.Min;
            if (rangeChanged && ForceEquidistance)
            {
                float min, max;
                if (newCode > list.Max)
                {
                    min = list.Min;
                    max = newCode;
                }
                else
                {
                    min = newCode;
                    max = list.Max;
                }
                list.UpdateRange(min, max);
                UpdateItems();

                // MappingsChanged is raised here whether or not UpdateItems already raised it.
                if (RangeChanged != null) RangeChanged(list, EventArgs.Empty);
                if (MappingsChanged != null) MappingsChanged(this, EventArgs.Empty);

                return;
            }

            //Update code in list
            int editIndex = ConvertIndex(ColorItems.IndexOf(editItem));
            // The color is written first so that the value removed and reinserted below is the
            // edited one.
            list.Colors[editIndex] = editItem.Color.ToArgb();

            //Since this may cause a reordering of the item, get the new index
            int newColor = list.Colors[editIndex];

            // Color and position are removed together so the two lists stay aligned by index.
            list.Colors.RemoveAt(editIndex);
            list.Positions.RemoveAt(editIndex);

            // Finds the first position greater than the new code, keeping positions ascending.
            // With [0,100] left and code 80 it stops at 1, giving [0,80,100]. A code equal to an
            // existing one goes after it, and a code above all goes at the end.
            int newIndex = 0;
            for (; newIndex < list.Positions.Count; ++newIndex)
            {
                if (newCode < list.Positions[newIndex])
                    break;
            }

            list.Colors.Insert(newIndex, newColor);
            list.Positions.Insert(newIndex, newCode);

            // Here the range is not widened; RangeChanged only reports that the code lies outside
            // the previous min or max.
            if (rangeChanged && RangeChanged != null) RangeChanged(list, EventArgs.Empty);

            UpdateItems();

            if (MappingsChanged != null) MappingsChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Button Events

        /// <summary>
        /// Inserts the average of the focused row and the row above it, or row 1 when row 0 is
        /// focused. With 4 colors and row 2 focused, the new entry goes to list index 2, between
        /// rows 2 and 1. Codes 40 and 20 give position 30. The index is computed before either
        /// insert, and colors and positions use the same index.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            int editIndex = Math.Max(0, gridview.GetVisibleIndex(gridview.FocusedRowHandle));

            Color a = ColorItems[editIndex].Color;
            Color b = ColorItems[editIndex > 0 ? editIndex - 1 : 1].Color;

            Color add = Color.FromArgb((a.R + b.R) / 2, (a.G + b.G) / 2, (a.B + b.B) / 2);

            int index = ConvertIndex(editIndex > 0 ? editIndex - 1 : 0);
            list.Colors.Insert(index, add.ToArgb());


            float c = ColorItems[editIndex].Code;
            float d = ColorItems[editIndex > 0 ? editIndex - 1 : 1].Code;
            float pos = (c + d) / 2.0f;
            list.Positions.Insert(index, pos);
            UpdateItems();
        }

        /// <summary>
        /// After removal focus stays on the same row number, clamped to the new last row when the
        /// last row was deleted.
        /// </summary>
        private void btDelete_Click(object sender, EventArgs e)
        {
            int editIndex = Math.Max(0, gridview.GetVisibleIndex(gridview.FocusedRowHandle));

            int deleteIndex = ConvertIndex(editIndex);
            list.Colors.RemoveAt(deleteIndex);
            list.Positions.RemoveAt(deleteIndex);
            UpdateItems();

            gridview.FocusedRowHandle = gridview.GetRowHandle(Math.Min(ColorItems.Count - 1, editIndex));
        }

        /// <summary>
        /// Clearing the rows first forces UpdateItems to re-add every row, which sets
        /// HasPendingChanges; it is reset afterwards, so the order matters.
        /// </summary>
        private void btUndo_Click(object sender, EventArgs e)
        {
            ColorItems.Clear();

            // A fresh copy is built so later edits do not alter the snapshot.
            list = new ColorList(original);
            UpdateItems();

            HasPendingChanges = false;
        }

        private void ckUseInter_CheckedChanged(object sender, EventArgs e)
        {
            list.UseIntermediateColors = ckUseInter.Checked;
        }

        private void ckEqualDistance_CheckedChanged(object sender, EventArgs e)
        {
            ForceEquidistance = ckEqualDistance.Checked;
        }

        private void btUpTop_Click(object sender, EventArgs e)
        {
            MoveCurrentItem(0);
        }

        /// <summary>
        /// Targets the row above, clamped at row 0.
        /// </summary>
        private void btUp_Click(object sender, EventArgs e)
        {
            MoveCurrentItem(Math.Max(0, gridview.GetVisibleIndex(gridview.FocusedRowHandle) - 1));
        }

        private void btDown_Click(object sender, EventArgs e)
        {
            // Targets the row below, clamped at the last row.
            MoveCurrentItem(Math.Min(ColorItems.Count - 1, gridview.GetVisibleIndex(gridview.FocusedRowHandle) + 1));
        }

        private void btDownBottom_Click(object sender, EventArgs e)
        {
            MoveCurrentItem(ColorItems.Count - 1);
        }

        /// <summary>
        /// Writes three lines: the color string, the position string, and "min;max", which is the
        /// layout btLoad_Click reads back.
        /// </summary>
        private void btSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = string.Format("{0} (*.{1})|*.{1}", Resources.PaletteInfoFile, PaletteFileExtension);
                dialog.AddExtension = true;
                dialog.DefaultExt = PaletteFileExtension;

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        string colors, positions;
                        list.SaveToStrings(out colors, out positions);
                        File.WriteAllLines(dialog.FileName,
                            new string[] { colors, positions, string.Format("{0};{1}", list.Min, list.Max) });

                    }
                    catch (Exception ex)
                    {
                        // Failures are logged and reported in a message box; the palette is left
                        // unchanged.
                        Logging.HandleSilent(ex, "ColorMapControl btSave_Click");
                        MessageBox.Show(
                            string.Format(Resources.SavePaletteInfoFailed, ex.Message), Resources.Error,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the three-line layout written by btSave_Click. The third line is split at its
        /// first ';' and an empty half reads as 0, so ";50" gives min 0 and max 50. Any error is
        /// logged and shown instead of thrown.
        /// </summary>
        private void btLoad_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.DefaultExt = PaletteFileExtension;
                dialog.Multiselect = false;
                dialog.Filter = string.Format("{0} (*.{1})|*.{1}", Resources.PaletteInfoFile, PaletteFileExtension);

                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Lines after the third are ignored.
                        string[] lines = File.ReadAllLines(dialog.FileName);

                        if (lines.Length < 3)
                        {
                            throw new Exception("Invalid palette file, content is corrupt (missing data)");
                        }

                        int loc = lines[2].IndexOf(";");
                        if (loc < 0)
                        {
                            throw new Exception("Invalid palette file, content is corrupt (no minimum/maximum data)");
                        }

                        string strMin = lines[2].Substring(0, loc);
                        string strMax = (loc + 1 < lines[2].Length) ? lines[2].Substring(loc + 1) : string.Empty;

                        int min, max;
                        if (string.IsNullOrEmpty(strMin))
                        {
                            min = 0;
                        }
                        else if (!int.TryParse(strMin, out min))
                        {
                            throw new Exception("Invalid palette file, content is corrupt (invalid minimum data)");
                        }

                        if (string.IsNullOrEmpty(strMax))
                        {
                            max = 0;
                        }
                        else if (!int.TryParse(strMax, out max))
                        {
                            throw new Exception("Invalid palette file, content is corrupt (invalid maximum data)");
                        }

                        // Replaces the working palette only; the undo snapshot still holds the
                        // constructor's palette.
                        InitPalette(lines[0], lines[1], min, max);

                        // The handler is copied to a local before the null check, so it cannot
                        // become null between the check and the call.
                        EventHandler handle = MappingsChanged;
                        if (handle != null) handle(this, EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        Logging.HandleSilent(ex, "ColorMapControl btLoad_Click");
                        MessageBox.Show(
                            string.Format(Resources.LoadPaletteInfoFailed, ex.Message), Resources.Error,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void repColorPicker_ColorChanged(object sender, EventArgs e)
        {
            // Posting pushes the picked color into the row object before HandleValueChange reads
            // it.
            gridview.PostEditor();
            HandleValueChange();
        }

        
        private void gridview_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            // Only code edits go through here; color edits arrive through
            // repColorPicker_ColorChanged.
            if (e.Column == colCode)
            {
                HandleValueChange();
            }
        }

        /// <summary>
        /// Uses the data source index of the focused row, which matches the visible index because
        /// sorting and filtering are turned off in the grid.
        /// </summary>
        private void HandleValueChange()
        {
            int editIndex = gridview.GetDataSourceRowIndex(gridview.FocusedRowHandle);
            if (ColorItems.Count > editIndex)
            {
                EndEditing(ColorItems[editIndex]);
            }
        }

        #endregion

        /// <summary>
        /// Keeps CanMoveUp and CanMoveDown, and so the four move buttons, in step with the focus.
        /// With 5 rows, row 0 disables up and row 4 disables down.
        /// </summary>
        private void gridview_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            int visIndex = Math.Max(0, gridview.GetVisibleIndex(gridview.FocusedRowHandle));

            CanMoveUp = visIndex > 0;
            CanMoveDown = visIndex < (ColorItems.Count - 1);
        }

        #region Subclass

        /// <summary>
        /// One grid row: a display color and a position rounded to an int code.
        /// </summary>
        public class ColorItem
        {
            public ColorItem(Color color, int code)
            {
                Color = color;
                Code = code;
            }

            public Color Color { get; set; }
            public int Code { get; set; }

            public override string ToString()
            {
                // Shows the code followed by the temperature unit from resources.
                return string.Format("{0} {1}", Code, Resources.TempUOM);
            }

            /// <summary>
            /// Returns whether either value differed, which UpdateItems uses to decide whether the
            /// grid needs a refresh.
            /// </summary>
            public bool Update(Color color, int code)
            {
                bool changed = Color != color || Code != code;
                Color = color;
                Code = code;
                return changed;
            }
        }
        #endregion

    }
}
