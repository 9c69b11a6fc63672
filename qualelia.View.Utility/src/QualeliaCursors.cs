/*
 * Loads the custom cursors from embedded resource bytes once, in the static constructor, and
 * exposes them, together with three standard Windows Forms cursors, through read-only static
 * properties.
 */
using System;
using System.Windows.Forms;
using qualelia.View.Utility.Properties;

namespace qualelia.View.Utility
{
	public static class QualeliaCursors
	{
        static QualeliaCursors()
        {
            // Any exception here is swallowed, so the failing cursor and every property assigned
            // after it stay null for the life of the process.
            try
            {
                // CAUTION: DO NOT use using statements, otherwise read errors are generated in the MemoryStream!

                AngleCursor = new System.Windows.Forms.Cursor(new System.IO.MemoryStream(Resources.angle));
                BlackCross = new System.Windows.Forms.Cursor(new System.IO.MemoryStream(Resources.BlackCrossCursor));
                DragAnalog = new System.Windows.Forms.Cursor(new System.IO.MemoryStream(Resources.drag_ana));
                DragDigital = new System.Windows.Forms.Cursor(new System.IO.MemoryStream(Resources.drag_dig));
                DragCopy = new System.Windows.Forms.Cursor(new System.IO.MemoryStream(Resources.drag_copy_cursor_32));

                // These standard cursors are set after the resource cursors in the same try block,
                // so a failed resource load leaves them null too.
                Axis = Cursors.Hand;
                DragAxisHorz = Cursors.NoMoveHoriz;
                DragAxisVert = Cursors.NoMoveVert;
            }
            catch (Exception)
            {
            }
        }

		public static Cursor BlackCross { get; }
		public static Cursor AngleCursor { get; }

        public static Cursor DragAnalog { get; }
        public static Cursor DragDigital { get; }
		public static Cursor DragCopy { get; }
        public static Cursor Axis { get; }
        public static Cursor DragAxisHorz { get; }
        public static Cursor DragAxisVert { get; }
	}
}
