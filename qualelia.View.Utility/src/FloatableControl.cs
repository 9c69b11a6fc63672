/*
 * Provides a control that can leave its FloatPanel for a borderless, owned top-level Form, be
 * docked back, and be moved and resized with the mouse. While the control sits in the form,
 * internalFloat is set, and the hidden Location and Bounds act on the form in screen coordinates.
 * Derived classes drive the protected StartMove, DoMove, StopMove and StartResize, DoResize,
 * StopResize sequences. A drag floats the control at half opacity once the mouse moves more than 5
 * pixels and feeds the panel's drop marker. On release the control docks at the marker or stays
 * floating.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;



using System.ComponentModel.Design;

namespace qualelia.View.Utility
{
	public class FloatableControl : Control
	{
		/// <summary>
		/// Constructs a new instance of FloatableControl.
		/// </summary>
		public FloatableControl()
		{
			// default values
			form = null;
			FloatPanel = null;
			floating = false;
			internalFloat = false;
		}

		/// <summary>
		/// A floating control's form is closed along with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (form != null)
			{
				form.Close();
				form = null;
			}

			base.Dispose (disposing);
		}

		public event EventHandler Close;
		public event EventHandler Minimize;

		/// <summary>
		/// Removes the control's view from the panel first, then raises Close.
		/// </summary>
		protected void OnClose(EventArgs e)
		{
			if (FloatPanel != null)
				FloatPanel.Close(this);

			Close?.Invoke(this, e);
        }
		
		protected void OnMinimize(EventArgs e)
		{
			UnFloat();
			Minimize?.Invoke(this, e);
        }

		public FloatPanel FloatPanel { get; set; }


		/// <summary>
		/// Floating records the state after a completed float or unfloat. internalFloat is set as
		/// soon as the form exists, including during a drag. IsFloating reports the former.
		/// </summary>
		protected virtual bool Floating
		{
			get { return floating; }
			set { floating = value; }
		}

		public bool IsFloating()
		{
			return floating;
		}


		/// <summary>
		/// Floating becomes true only if a form was actually created, which needs a FloatPanel.
		/// </summary>
		public void Float()
		{
			InternalFloat();
			this.Floating = internalFloat;
		}

		private void InternalFloat()
		{
			if (FloatPanel != null && internalFloat == false)
			{
				form = new Form();
				form.ControlBox = false;
				form.MaximizeBox = false;
				form.MinimizeBox = false;
				form.ShowInTaskbar = false;
				form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
				form.StartPosition = FormStartPosition.Manual;
				Rectangle rScreen = this.RectangleToScreen(this.ClientRectangle);
				// Adding the control to the form takes it out of the panel's Controls, so the
				// panel lays out the rest again.
				form.Controls.Add(this);

				IntPtr hOwner = FloatPanel.GetOwnerHandle();
				this.SetOwner(hOwner);
				// The screen rectangle was taken while the control was still inside the panel. The
				// offset is reset to the form's origin, and the form takes that screen position.
				base.Location = Point.Empty;
				this.Bounds = rScreen;
				
				// has to be last to show a non active window
				form.Visible = true;
				
				internalFloat = true;
			}
		}


		public void UnFloat()
		{
			InternalUnFloat();
			this.Floating = internalFloat;
		}

		/// <summary>
		/// On a successful close the control is appended at the end of the panel; if Close throws,
		/// the control goes back into the form and stays floating.
		/// </summary>
		private void InternalUnFloat()
		{
			if (FloatPanel != null && internalFloat)
			{
				bool closed = true;
				form.Controls.Remove(this);
				try
				{
					form.Close();
				}
				catch
				{
					// cancelled
					closed = false;
				}

				if (closed)
				{
					FloatPanel.TryUnfloat(this);
					form = null;
					internalFloat = false;
				}
				else
					form.Controls.Add(this);
			}
		}


		/// <summary>
		/// GWL_HWNDPARENT sets the owner of the top-level form, which keeps it above that window.
		/// SetWindowPos with no size or move keeps its bounds, and with zero as insert-after and no
		/// NOZORDER flag it also raises the form to the top of the Z order.
		/// </summary>
		public void SetOwner(IntPtr owner)
		{
			if (form != null)
			{
				SetWindowLong(form.Handle, GWL_HWNDPARENT, owner);
				SetWindowPos(form.Handle, IntPtr.Zero, 0, 0, 0, 0, 
					SWP_NOSIZE | SWP_NOMOVE);
			}
		}


		/// <summary>
		/// Hidden so that, while the control floats, position reads and writes go to the form in
		/// screen coordinates.
		/// </summary>
		public new Point Location
		{
			get 
			{
				if (form == null)
					return base.Location;
				else
					return form.Location;
			}
			set 
			{ 
				if (form != null)
					form.Location = value;
				else
					base.Location = value;
			}
		}


		public new Rectangle Bounds
		{
			get 
			{
				if (form == null)
					return base.Bounds;
				else
					return form.Bounds;
			}
			set 
			{ 
				if (form != null)
				{
					// The control's size is set first, which also sizes the form through OnResize;
					// the form's bounds are then applied with that same size.
					this.Size = value.Size;
					form.Bounds = new Rectangle(value.Location, this.Size);
				}
				else
					base.Bounds = value;
			}
		}


		/// <summary>
		/// Recomputes the four 3-pixel edge strips used for resize hit-testing, and keeps a
		/// floating form the same size as the control.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			rTop = new Rectangle(0, 0, this.Width, 3);
			rLeft = new Rectangle(0, 0, 3, this.Height);
			rRight = new Rectangle(this.Width - 3, 0, 3, this.Height);
			rBottom = new Rectangle(0, this.Height - 3, this.Width, 3);

			if (form != null)
				form.Size = this.Size;

			base.OnResize(e);
		}


		/// <summary>
		/// Returns the edges under a point given in the coordinates of the control passed in. Top
		/// and left count only while floating, so a docked control resizes only at its right and
		/// bottom. Corner points combine two edges.
		/// </summary>
		protected AnchorStyles GetResizeAnchor(Control control, Point location)
		{
			// convert location to client coordinates
			if (control != this)
				location = this.PointToClient(control.PointToScreen(location));

			AnchorStyles anchor = AnchorStyles.None;
			if (FloatPanel != null)
			{
				// can only resize the floating window
				if (rTop.Contains(location) && floating)
					anchor |= AnchorStyles.Top;
				if (rLeft.Contains(location) && floating)
					anchor |= AnchorStyles.Left;
				if (rRight.Contains(location))
					anchor |= AnchorStyles.Right;
				if (rBottom.Contains(location))
					anchor |= AnchorStyles.Bottom;
			}
			return anchor;
		}


		/// <summary>
		/// Combinations of three or more edges fall through to the default cursor.
		/// </summary>
		protected Cursor GetResizeCursor(AnchorStyles anchor)
		{
			if (FloatPanel != null)
			{
				if (anchor == AnchorStyles.None)
					return Cursors.Default;
				else if (anchor == AnchorStyles.Left || anchor == AnchorStyles.Right)
					return Cursors.SizeWE;
				else if (anchor == AnchorStyles.Top || anchor == AnchorStyles.Bottom)
					return Cursors.SizeNS;
				else if ((anchor == (AnchorStyles.Top | AnchorStyles.Left)) || (anchor == (AnchorStyles.Bottom | AnchorStyles.Right)))
					return Cursors.SizeNWSE;
				else if ((anchor == (AnchorStyles.Top | AnchorStyles.Right)) || (anchor == (AnchorStyles.Bottom | AnchorStyles.Left)))
					return Cursors.SizeNESW;
			}
			return Cursors.Default;
		}


		/// <summary>
		/// Records the edge set, the starting bounds (as returned by Bounds) and the distances from
		/// the mouse to each edge. Example: a 200-pixel-wide control grabbed at x 195 stores 5 as
		/// the right distance.
		/// </summary>
		protected void StartResize(Point pMouse, AnchorStyles direction)
		{
			if (FloatPanel != null)
			{
				this.direction = direction;
				rResize = this.Bounds;
				oResize = new Padding(pMouse.X, pMouse.Y, this.Width - pMouse.X, this.Height - pMouse.Y);
			}
		}


		protected void DoResize(Point pMouse)
		{
			if (FloatPanel != null)
			{
				Rectangle rNew = this.Bounds;
				Point pNew = Point.Empty;
				if (form != null)
					pNew = this.PointToScreen(new Point(pMouse.X + oResize.Left, pMouse.Y + oResize.Top));
				else if (Parent != null)
					pNew = Parent.PointToClient(this.PointToScreen(new Point(pMouse.X + oResize.Left, pMouse.Y + oResize.Top)));

				if ((direction & AnchorStyles.Top) != 0)
				{
					// Top and left edges move while the opposite edge stays at its starting
					// position, and the size never drops below MinimumSize.
					rNew.Height = Math.Max(MinimumSize.Height, rResize.Bottom - pNew.Y);
					rNew.Y = rResize.Bottom - rNew.Height;
				}

				if ((direction & AnchorStyles.Left) != 0)
				{
					rNew.Width = Math.Max(MinimumSize.Width, rResize.Right - pNew.X);
					rNew.X = rResize.Right - rNew.Width;
				}
					
				if ((direction & AnchorStyles.Right) != 0)
				{
					// Right and bottom use the mouse position inside the control plus the stored
					// distance. Continuing the example, moving the mouse to x 240 gives width 245.
					// No minimum is applied here.
					rNew.Width = pMouse.X + oResize.Right;
				}
			
				if ((direction & AnchorStyles.Bottom) != 0)
				{
					rNew.Height = pMouse.Y + oResize.Bottom;
				}

				this.Bounds = rNew;
			}
		}

		protected void StopResize()
		{
			// Only a docked control needs the panel to reflow its neighbours after a resize.
			if (this.FloatPanel != null && form == null)
				this.FloatPanel.PerformLayout();
		}


		/// <summary>
		/// Stores the press point in the grabbing control's coordinates and that control's cursor,
		/// to restore later. It also stores the mouse's offset from this control's top-left corner
		/// in screen coordinates, so DoMove keeps the grab point under the mouse. DoMove does
		/// nothing until this has run.
		/// </summary>
		protected void StartMove(Control control, Point pMouse)
		{
			if (FloatPanel != null && control != null)
			{
				pMove = pMouse;
				cMove = control;
				curMove = control.Cursor;
				pMouse = control.PointToScreen(pMouse);
				Point pLoc = this.PointToScreen(Point.Empty);
				oMove = new Size(pMouse.X - pLoc.X, pMouse.Y - pLoc.Y);
			}
		}


		protected void DoMove(Point pMouse)
		{
			if (FloatPanel != null && cMove != null)
			{
				if (moving)
				{
					if (cMove.Cursor != Cursors.SizeAll)
						cMove.Cursor = Cursors.SizeAll;
					if (form != null)
						pMouse = cMove.PointToScreen(pMouse);
					else if (Parent != null)
						pMouse = Parent.PointToClient(cMove.PointToScreen(pMouse));
					// Once floated, the point is in screen coordinates, which both the form
					// location and UpdateIndicator expect.
					this.Location = pMouse - oMove;
					FloatPanel.UpdateIndicator(pMouse, this.Height);
				}
				else
				{
					// The drag starts only once the mouse has moved more than 5 pixels on either
					// axis. InternalFloat is used instead of Float, so Floating stays unchanged
					// until the drop.
					moving = Math.Abs(pMouse.X - pMove.X) > 5 || Math.Abs(pMouse.Y - pMove.Y) > 5;
					if (moving)
					{
						cMove.Cursor = Cursors.SizeAll;
						InternalFloat();
						form.Opacity = 0.5;
					}
				}
			}
		}


		protected void StopMove(Point pMouse)
		{
			if (FloatPanel != null && moving)
			{
				// If the panel takes the control at the marker, the control has already left the
				// form, so only the empty form is disposed. Otherwise the form becomes opaque and
				// the control stays floating where it was dropped.
				if (FloatPanel.TryUnfloat(cMove.PointToScreen(pMouse), this))
				{
					form.Dispose();
					form = null;
					Floating = false;
					internalFloat = false;
				}
				else
				{
					form.Opacity = 1;
					Floating = true;
				}

				cMove.Cursor = curMove;
				cMove = null;
				curMove = null;
				moving = false;
			}
		}




		#region DLL Import User32
		// DLL import for user32 must be static

		[DllImport("user32.dll")]
		private static extern IntPtr SetParent(IntPtr hChild, IntPtr hParent);

		[DllImport("user32", EntryPoint="SetWindowLong")]
		private static extern int SetWindowLong(IntPtr hwnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32", EntryPoint="SetWindowPos")]
		private static extern bool SetWindowPos
			(
			IntPtr hWnd,             // window handle
			IntPtr hWndInsertAfter,  // placement-order handle
			int X,                   // horizontal position
			int Y,                   // vertical position
			int Width,               // width
			int Height,              // height
			int flags                // window positioning flags
			);

		private const int GWL_HWNDPARENT = -8;
		private const int SWP_NOSIZE = 0x0001;
		private const int SWP_NOMOVE = 0x0002;

		#endregion DLL Import User32


		#region Variables
		private Form form;
		private bool floating;
		/// <summary>
		/// Set while the control lives in the form.
		/// </summary>
		private bool internalFloat;

		private Rectangle rTop;
		private Rectangle rLeft;
		private Rectangle rRight;
		private Rectangle rBottom;

		/// <summary>
		/// Distances from the mouse to the left, top, right and bottom edges when a resize started.
		/// </summary>
		private Padding oResize;
		private Rectangle rResize;
		private AnchorStyles direction;

		/// <summary>
		/// Offset of the grab point from the control's top-left corner, in screen pixels.
		/// </summary>
		private Size oMove;
		private Point pMove;
		private bool moving;
		private Control cMove;
		private Cursor curMove;
		#endregion Variables
	}
}
