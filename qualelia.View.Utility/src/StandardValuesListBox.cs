/*
 * Owner-drawn list box for the values of a GenericValueEditor. Each row can carry a preview
 * painted by the editor's type editor and text from GetValueAsText. When previews are supported
 * and ShowPreviewOnly is set, the preview fills the row and no text is drawn. Otherwise a 20-pixel
 * preview sits at the left, followed by the text, or the text is drawn alone when previews are
 * unsupported.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace qualelia.View.Utility
{
    internal class StandardValuesListBox : ListBox
    {
        readonly GenericValueEditor editor;
        public StandardValuesListBox(GenericValueEditor control)
        {
            editor = control;
            BorderStyle = BorderStyle.None;
            IntegralHeight = false;
            // Variable mode makes WinForms call OnMeasureItem for each row.
            DrawMode = DrawMode.OwnerDrawVariable;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            // The index is −1 when the list is empty. Only the background is drawn then.
            if (e.Index < 0 || e.Index >= Items.Count)
                return;

            object item = Items[e.Index];
            Rectangle r = e.Bounds;
            //! Paint the editor as preview
            if (editor.paintValueSupported)
            {
                Pen pen = new Pen(ForeColor);
                try
                {
                    Rectangle paintRect = e.Bounds;
                    // DrawRectangle covers width + 1 by height + 1 pixels, so trimming one pixel
                    // keeps the border inside the row.
                    paintRect.Height -= 1;
                    if (editor.ShowPreviewOnly)
                    {
                        paintRect.X += 2;
                        paintRect.Width -= 5;
                    }
                    else
                    {
                        paintRect.Width = 20;
                        paintRect.X += 2;
                        // Text starts 22 pixels in, past the 2-pixel margin and the 20-pixel
                        // preview.
                        r.X += 22;
                        r.Width -= 22;
                    }
                    editor.Editor.PaintValue(item, e.Graphics, paintRect);
                    e.Graphics.DrawRectangle(pen, paintRect);
                }
                finally
                {
                    pen.Dispose();
                }
            }
            //! Paint the text
            if ((!editor.ShowPreviewOnly) || (!editor.paintValueSupported))
            {
                Brush brush = new SolidBrush(e.ForeColor);
                StringFormat format = new StringFormat();
                try
                {
                    e.Graphics.DrawString(editor.GetValueAsText(item), Font, brush, r, format);
                }
                finally
                {
                    brush.Dispose();
                    format.Dispose();
                }
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Adds the one pixel per row that the preview rectangle leaves free beneath its
            // border.
            e.ItemHeight += 1;
        }
    }
}
