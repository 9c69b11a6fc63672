/*
 * Extends the DevExpress check box so it can show an image: it owns one CheckEditPainterEx,
 * returns it as its painter, and forwards each assigned Image to it.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using System.Drawing;

namespace qualelia.CaptureCAM.Utility.Controls
{
    public class CheckEditEx : DevExpress.XtraEditors.CheckEdit
    {
        CheckEditPainterEx painter;
        
        public CheckEditEx()
        {
            painter = new CheckEditPainterEx();
        }
        
        protected override DevExpress.XtraEditors.Drawing.BaseControlPainter Painter
        {
            get { return painter; }
        }

        private Image _image;

        public Image Image
        {
            get { return _image; }
            set
            {
                // The image is also kept here because the painter's Image getter is private.
                _image = value;
                if (painter != null)
                    painter.Image = _image;
            }
        }
    }
}
