// Stand-in for DevExpress (not served by any registry here): what the capture utility adds to the
// layout control (DevExpress.XtraLayout): item padding, image and separator items, and groups laid
// out as a table of column and row definitions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutMode { Regular, Table }

    /// <summary>Space around an item's content (left, right, top, bottom).</summary>
    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }
}

namespace DevExpress.XtraLayout
{
    public partial class BaseLayoutItem
    {
        private OptionsTableLayoutItem optionsTableLayoutItem;

        public Utils.Padding Padding { get; set; } = new Utils.Padding(2, 2, 2, 2);

        public int ImageIndex { get; set; } = -1;

        public OptionsTableLayoutItem OptionsTableLayoutItem
        {
            get { return optionsTableLayoutItem ?? (optionsTableLayoutItem = new OptionsTableLayoutItem(this)); }
        }
    }

    /// <summary>A thin line between items.</summary>
    public partial class SimpleSeparator : BaseLayoutItem
    {
    }

    public partial class LayoutControl
    {
        private bool useLocalBindingContext;

        /// <summary>Binding context of its own, so the controls inside bind apart from the form's.</summary>
        public bool UseLocalBindingContext
        {
            get { return useLocalBindingContext; }
            set
            {
                useLocalBindingContext = value;
                BindingContext = value ? new BindingContext() : null;
            }
        }

        /// <summary>The image collection the items' ImageIndex points into.</summary>
        public object Images { get; set; }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            FitRootHeight();
        }

        /// <summary>
        /// A change of height goes to the tallest item spanning the whole root (the items below it
        /// move with it), so the layout keeps filling the control.
        /// </summary>
        private void FitRootHeight()
        {
            if (initializing || root == null || root.LayoutMode == LayoutMode.Table || root.Height <= 0 || ClientSize.Height <= 0)
                return;
            int left = int.MaxValue, right = 0;
            foreach (BaseLayoutItem item in root.Items)
            {
                left = Math.Min(left, item.Location.X);
                right = Math.Max(right, item.Location.X + item.Width);
            }
            BaseLayoutItem main = null;
            foreach (BaseLayoutItem item in root.Items)
                if (item.Location.X == left && item.Location.X + item.Width == right && (main == null || item.Height > main.Height))
                    main = item;
            int delta = ClientSize.Height - root.Height;
            if (main == null || delta == 0 || main.Height + delta < 1)
                return;
            int height = Math.Max(1, main.Height + delta);
            root.Size = new Size(root.Width, root.Height + height - main.Height);
            main.Height = height;
        }
    }

    public partial class LayoutGroup
    {
        private LayoutMode layoutMode;
        private OptionsTableLayoutGroup optionsTableLayoutGroup;

        public LayoutMode LayoutMode
        {
            get { return layoutMode; }
            set { layoutMode = value; ArrangeTable(); }
        }

        public OptionsTableLayoutGroup OptionsTableLayoutGroup
        {
            get { return optionsTableLayoutGroup ?? (optionsTableLayoutGroup = new OptionsTableLayoutGroup(this)); }
        }

        /// <summary>
        /// In table mode each item is given the cells of its column/row (and spans): fixed (AutoSize)
        /// columns and rows keep their set size, percent ones share what is left.
        /// </summary>
        internal void ArrangeTable()
        {
            if (layoutMode != LayoutMode.Table)
                return;
            // AutoSize columns and rows take their set Width or Height here, whereas DevExpress
            // fits them to their content.
            var columns = OptionsTableLayoutGroup.ColumnDefinitions.Sizes(Width, d => d.SizeType, d => d.Width);
            var rows = OptionsTableLayoutGroup.RowDefinitions.Sizes(Height, d => d.SizeType, d => d.Height);
            foreach (BaseLayoutItem item in Items)
            {
                OptionsTableLayoutItem cell = item.OptionsTableLayoutItem;
                if (cell.ColumnIndex >= columns.Length || cell.RowIndex >= rows.Length)
                    continue;
                int x = Sum(columns, 0, cell.ColumnIndex), y = Sum(rows, 0, cell.RowIndex);
                int width = Sum(columns, cell.ColumnIndex, Math.Min(columns.Length, cell.ColumnIndex + cell.ColumnSpan));
                item.Location = new Point(x, y);
                // An item always gets exactly one row's height: this stub has no row span, unlike
                // DevExpress, whose OptionsTableLayoutItem also has RowSpan.
                item.Size = new Size(width, rows[cell.RowIndex]);
            }
        }

        private static int Sum(int[] sizes, int from, int to)
        {
            int sum = 0;
            for (int i = from; i < to; i++)
                sum += sizes[i];
            return sum;
        }
    }

    public class OptionsTableLayoutItem
    {
        private readonly BaseLayoutItem item;
        private int columnIndex, columnSpan = 1, rowIndex;

        internal OptionsTableLayoutItem(BaseLayoutItem item)
        {
            this.item = item;
        }

        public int ColumnIndex
        {
            get { return columnIndex; }
            set { columnIndex = value; Arrange(); }
        }

        public int ColumnSpan
        {
            get { return columnSpan; }
            set { columnSpan = value; Arrange(); }
        }

        public int RowIndex
        {
            get { return rowIndex; }
            set { rowIndex = value; Arrange(); }
        }

        private void Arrange()
        {
            if (item.Parent != null)
                item.Parent.ArrangeTable();
        }
    }

    public class ColumnDefinition
    {
        public SizeType SizeType { get; set; }
        public double Width { get; set; }
    }

    public class RowDefinition
    {
        public SizeType SizeType { get; set; }
        public double Height { get; set; }
    }

    public class TableDefinitions<T> : IEnumerable
    {
        private readonly List<T> definitions = new List<T>();
        private readonly LayoutGroup group;

        internal TableDefinitions(LayoutGroup group)
        {
            this.group = group;
        }

        public T this[int index]
        {
            get { return definitions[index]; }
        }

        public void AddRange(T[] items)
        {
            definitions.AddRange(items);
            group.ArrangeTable();
        }

        internal void Add(T item)
        {
            definitions.Add(item);
            group.ArrangeTable();
        }

        internal void Remove(T item)
        {
            definitions.Remove(item);
            group.ArrangeTable();
        }

        /// <summary>Pixel sizes: AutoSize/Absolute ones as set, Percent ones sharing the rest.</summary>
        internal int[] Sizes(int total, Func<T, SizeType> type, Func<T, double> value)
        {
            var sizes = new int[definitions.Count];
            double fixedSum = 0, percentSum = 0;
            foreach (T d in definitions)
            {
                if (type(d) == SizeType.Percent)
                    percentSum += value(d);
                else
                    fixedSum += value(d);
            }
            double rest = Math.Max(0, total - fixedSum);
            for (int i = 0; i < sizes.Length; i++)
                sizes[i] = (int)(type(definitions[i]) == SizeType.Percent ? rest * value(definitions[i]) / Math.Max(1, percentSum) : value(definitions[i]));
            return sizes;
        }

        public IEnumerator GetEnumerator()
        {
            return definitions.GetEnumerator();
        }
    }

    public class ColumnDefinitions : TableDefinitions<ColumnDefinition>
    {
        internal ColumnDefinitions(LayoutGroup group) : base(group)
        {
        }
    }

    public class RowDefinitions : TableDefinitions<RowDefinition>
    {
        internal RowDefinitions(LayoutGroup group) : base(group)
        {
        }
    }

    public class OptionsTableLayoutGroup
    {
        internal OptionsTableLayoutGroup(LayoutGroup group)
        {
            ColumnDefinitions = new ColumnDefinitions(group);
            RowDefinitions = new RowDefinitions(group);
        }

        public ColumnDefinitions ColumnDefinitions { get; private set; }
        public RowDefinitions RowDefinitions { get; private set; }

        public void Add(RowDefinition row)
        {
            RowDefinitions.Add(row);
        }

        public void Remove(RowDefinition row)
        {
            RowDefinitions.Remove(row);
        }
    }
}
