/*
 * Lets the user edit a list of colours kept in a profile store under a Colors preferences key, and
 * lets other code read that list back by index. ColorProvider reads the stored count and colours
 * once, when it is constructed, and falls back to a built-in palette. ColorProviderControl shows
 * one colour button per entry in a three-column grid, adds and removes entries at the end, and
 * writes the count and every colour back when saved. ColorProviderPreferences exposes that control
 * as its only preferences node and forwards load, save and dispose to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using qualelia.Utility;
using qualelia.Client.View;
using qualelia.Utilities.Interfaces;
using DevExpress.XtraEditors;


namespace qualelia.View.Utility
{
    /// <summary>
    /// A preferences page whose name and icon come from resources; the page itself is the editing
    /// control it returns.
    /// </summary>
    public class ColorProviderControl : System.Windows.Forms.UserControl, qualelia.Client.View.IViewPreferencesNode
    {
        /// <summary>
        /// Empty with zero capacity, because this node has no child nodes.
        /// </summary>
        public List<IViewPreferencesNode> Nodes { get; } =  new List<IViewPreferencesNode>(0);

        public ColorProviderControl()
        {
            this.InitializeComponent();
            InitializeControlIcons();
            
            colorProvider = new ColorProvider();
            // The list starts empty and the capacity is only a hint; no colour edits appear until
            // LoadPreferences runs.
            colorEdits = new List<ButtonColorEdit>(colorProvider.ColorCount+2);                       
        }

        private readonly ColorProvider colorProvider;
        private readonly List<ButtonColorEdit> colorEdits;

        /// <summary>
        /// Creates one colour edit per colour the provider read at construction, so with nothing
        /// stored it shows all 20 palette colours.
        /// </summary>
        public void LoadPreferences()
        {
            for (int i = 0; i < colorProvider.ColorCount; i++)
            {
                this.AddColorEdit();
            }
        }

        private void InitializeControlIcons()
        {
            this.btnRemove.Image = Icons.Gui.Standard.Images.Delete(16);
            this.btnAdd.Image = Icons.Gui.Standard.Images.Plus(16);            
        }
        private void AddColorEdit()
        {
            ButtonColorEdit colorEdit = new ButtonColorEdit();            
            // colorEdits.Count is the index the new edit will have. An index the provider already
            // holds gets its colour, a later one gets the palette entry at the same index, and any
            // index past the palette gets plain blue.
            if (colorEdits.Count < colorProvider.ColorCount)                            
                colorEdit.SelectedColor = colorProvider.GetColor(colorEdits.Count);                            
            else if (colorEdits.Count < ColorProvider.DefaultColors.Length)            
                colorEdit.SelectedColor = ColorProvider.DefaultColors[colorEdits.Count];
            else            
                colorEdit.SelectedColor = Color.Blue; //default
            
            // Lays the edits out three per row, 75 px apart across and 55 px between rows; the
            // fifth edit (index 4) lands at x = 25 + 1*75 = 100, y = 25 + 1*55 = 80.
            colorEdit.Location = new Point(25 + (colorEdits.Count % 3) * 75, 25 + (colorEdits.Count / 3) * 55);
            colorEdit.Size = new Size(50, 30);

            this.pnlColors.Controls.Add(colorEdit);
            colorEdits.Add(colorEdit);
        }

        private void RemoveColorEdit()
        {
            if (colorEdits.Count > 0)
            {
                // Removes the panel's last child, which is the last colour edit only because the
                // panel holds nothing but these edits, added in the same order. Nothing happens
                // when the list is already empty.
                this.pnlColors.Controls.RemoveAt(this.pnlColors.Controls.Count-1);
                colorEdits.RemoveAt(colorEdits.Count - 1);
            }
        }

        internal void SavePreferences()
        {
            // Save Data To Registry
            ColorProvider.profiler.WriteProfileInt("", "count", colorEdits.Count);

            for (int i = 0; i < colorEdits.Count; i++)
            {
                ColorProvider.profiler.WriteProfileColor("", "color_" + i.ToString(), colorEdits[i].SelectedColor);
            }
            
        }

        #region IViewPreferencesNode Members

        public string NodeName
        {
            get { return qualelia.View.Utility.Properties.Resources.Colors; }
        }

        public Image NodeImage
        {
            get { return qualelia.View.Utility.Properties.Resources.colors_16; }
        }

        public Control PreferencesControl
        {
            get { return this; }
        }
        #endregion

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColorProviderControl));
            this.gbColors = new System.Windows.Forms.GroupBox();
            this.pnlColors = new System.Windows.Forms.Panel();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.gbColors.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbColors
            // 
            resources.ApplyResources(this.gbColors, "gbColors");
            this.gbColors.Controls.Add(this.pnlColors);
            this.gbColors.Controls.Add(this.btnRemove);
            this.gbColors.Controls.Add(this.btnAdd);
            this.gbColors.Name = "gbColors";
            this.gbColors.TabStop = false;
            // 
            // pnlColors
            // 
            resources.ApplyResources(this.pnlColors, "pnlColors");
            this.pnlColors.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlColors.Name = "pnlColors";
            // 
            // btnRemove
            // 
            resources.ApplyResources(this.btnRemove, "btnRemove");
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnAdd_MouseUp);
            // 
            // ColorProviderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbColors);
            this.Name = "ColorProviderControl";
            this.gbColors.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gbColors;
        private System.Windows.Forms.Panel pnlColors;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;

        private void btnAdd_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.AddColorEdit();
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            this.RemoveColorEdit();
        }
    }

    /// <summary>
    /// Wraps one ColorProviderControl as the only preferences node; load, save and dispose pass
    /// straight through to it.
    /// </summary>
    public class ColorProviderPreferences : qualelia.Client.View.IViewPreferences, IDisposable
    {
        private readonly ColorProviderControl colorControl;
       

        public ColorProviderPreferences() 
        {
            colorControl = new ColorProviderControl();
            Nodes = new List<IViewPreferencesNode>(1);
            Nodes.Add(colorControl);
        }

       #region IViewPreferences Members

        public List<IViewPreferencesNode> Nodes { get; }

        public void LoadPreferences()
        {
            colorControl.LoadPreferences();
        }

        public void SavePreferences()
        {
            colorControl.SavePreferences();            
        }

        public void Dispose()
        {
            colorControl.Dispose();
        }

        #endregion
    }

    // this class manages a simple list of colors
    // its possible to get a color with an index
    // the index wraps so it returns the same colors multiple times
    public class ColorProvider
    {
        /// <summary>
        /// Filled only by LoadFromRegistry, and never empty after construction, because a stored
        /// count of zero or less falls back to the full palette.
        /// </summary>
        private List<Color> colorList;

        /// <summary>
        /// Shared by every instance and by ColorProviderControl.SavePreferences, so reading and
        /// writing go through the same profile section.
        /// </summary>
        static public IProfiler profiler = AppProfiler.CreateProfiler(@"Preferences\Colors");

        // default colors to start with if nothing is stored in the registry
        static public Color[] DefaultColors = {
            Color.Blue,
            Color.Red,
            Color.Green,
            Color.Purple,
            Color.SaddleBrown,
            Color.Orange,
            
            Color.Cyan,
            Color.Yellow,
            Color.Firebrick,
            Color.YellowGreen,
            Color.Violet,
            Color.DodgerBlue,
                   
            Color.Gold,
            Color.Crimson,
            Color.MediumSpringGreen,
            Color.Salmon,
            Color.DarkCyan,
            Color.Pink,            
            Color.LightSteelBlue,
            Color.Khaki
        };

        public ColorProvider()
            
        {
            LoadFromRegistry();
        }

        private void LoadFromRegistry()
        {
            // A missing count reads as 0 and takes the palette branch.
            int count = profiler.ReadProfileInt("", "count", 0);
            if (count <= 0)
            {
                colorList = new List<Color>(DefaultColors.Length);
                for (int i = 0; i < DefaultColors.Length; i++)
                {
                    colorList.Add(DefaultColors[i]);
                }
            }
            else
            {
                colorList = new List<Color>(count);
                int i = 0;
                // Each stored colour falls back to the palette entry at the same index when it is
                // missing; past the palette the fallback is blue. With a count of 22, entries 0 to
                // 19 default to the palette and entries 20 and 21 to blue.
                for (; i < count && i < DefaultColors.Length; i++)
                {
                    colorList.Add(profiler.ReadProfileColor("", "color_" + i.ToString(), DefaultColors[i]));
                }

                if (i < count)
                {
                    for (; i < count; i++)
                        colorList.Add(profiler.ReadProfileColor("", "color_" + i.ToString(), Color.Blue)); //Color.Blue is the default color 
                }
            }
        }

        public int ColorCount
        {
            get { return colorList.Count; }
        }

        public Color GetColor(int index)
        {
            // Wraps the index: with 20 colours, index 23 returns entry 3. A negative index gives a
            // negative remainder, which the list indexer rejects.
            return colorList[index % colorList.Count];
        }

        public IEnumerator<Color> GetColorEnumerator()
        {
            // Yields the colours in the order they were loaded.
            return colorList.GetEnumerator();
        }

    }


}
