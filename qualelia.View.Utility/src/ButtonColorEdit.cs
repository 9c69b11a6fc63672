using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Normal button that looks like a color selector. Opens color dialog when clicked. Setting color when not allowed is being applied results in color disabled hatching.
    /// </summary>
    public class ButtonColorEdit : Button
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ButtonColorEdit()
        {
            // All instances share one dialog from StandardColorDialog.GetInstance unless
            // ColorDialog is replaced.
            ColorDialog = StandardColorDialog.GetInstance();
            SetStyle(ControlStyles.ResizeRedraw, true);
            Text = "";
            // The backing field is set directly so the constructor raises no ColorChanged event.
            selectedColor = Color.White;
            DifferentColors = false;
        }

        /// <summary>
        /// Text is always empty
        /// </summary>
        public override string Text
        {
            // Setting any text stores an empty string, so the button never draws a caption over
            // the colour.
            get { return base.Text; ; }
            set { base.Text = ""; }
        }

        /// <summary>
        /// Decides if the transparant color can be selected
        /// </summary>
        public bool AllowTransparant { get; set; }

        /// <summary>
        /// Event of color changed
        /// </summary>
        public event EventHandler ColorChanged;
        /// <summary>
        /// Fires when the formcolordialog is closed with ok. Useful for autocommit after changed.
        /// </summary>
        public event EventHandler LeaveOk;

        private Color selectedColor;
        /// <summary>
        /// Holds the selected color
        /// </summary>
        public Color SelectedColor
        {
            get
            {
                return selectedColor;
            }
            set
            {
                // Without transparency the alpha is forced to 255; for example, ARGB (128, 10, 20,
                // 30) is stored as (255, 10, 20, 30).
                if (!AllowTransparant)
                    value = Color.FromArgb(255, value);
                // An unchanged colour is ignored unless DifferentColors is set, so choosing the
                // same colour still resolves a mixed selection and raises ColorChanged.
                if (!DifferentColors && selectedColor == value)
                    return;
                selectedColor = value;
                DifferentColors = false;
                Invalidate();
                ColorChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// The standard dialog that is used
        /// </summary>
        public ColorDialog ColorDialog { get; set; }
        /// <summary>
        /// Indicates whether not all the selected objects have this color or not. 
        /// </summary>
        public bool DifferentColors { get; set; }

        /// <summary>
        /// MouseDownHandler.
        /// Right select make it transparant.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A right click only clears the colour when transparency is allowed.
            if (e.Button == MouseButtons.Right && AllowTransparant)
                SelectedColor = Color.Transparent;
        }

        /// <summary>
        /// The button has been clicked -> show the color choose dialog
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(System.EventArgs e)
        {
            if (ColorDialog == null)
                return;
            // The dialog opens on the current colour so that pressing OK without a change keeps
            // it.
            ColorDialog.Color = selectedColor;
            if (ColorDialog.ShowDialog(this) == DialogResult.OK)
            {
                SelectedColor = ColorDialog.Color;
                // LeaveOk is raised on every OK, even when the colour did not change and
                // ColorChanged was not raised.
                LeaveOk?.Invoke(this, System.EventArgs.Empty);
            }
            base.OnClick(e);
        }

        /// <summary>
        /// OnPaintHandler.
        /// Draws the selectedcolor.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A 3-pixel border is left for the button frame; for example, a 40×20 client area
            // fills (3, 3, 34, 14).
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(3, 3, ClientSize.Width - 6, ClientSize.Height - 6);
            // Transparency takes precedence over DifferentColors; any colour with alpha below 255
            // is shown as a grey checkerboard, not as its colour.
            if (selectedColor.A < 255)
            {
                using (HatchBrush hb = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.LightGray))
                {
                    e.Graphics.FillRectangle(hb, rect);
                }
            }
            else if (DifferentColors)
            {
                using (HatchBrush hb = new HatchBrush(HatchStyle.LargeCheckerBoard, Color.White, Color.LightCoral))
                {
                    e.Graphics.FillRectangle(hb, rect);
                }
            }
            else
            {
                using (System.Drawing.Brush brush = new System.Drawing.SolidBrush(selectedColor))
                {
                    e.Graphics.FillRectangle(brush, rect);
                }
            }
        }
    }
}
