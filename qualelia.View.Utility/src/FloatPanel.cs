/*
 * Hosts the main controls of external views in a wrapping flow layout, and lets them be dragged
 * out to float and dropped back at a chosen position. Views are created and removed through the
 * IExternalViewManager. The panel keeps its own list of views and admits child controls only
 * through InternalAdd and InternalUnfloat. CalculateLayout places docked controls in rows and
 * records hit rectangles. During a drag, UpdateIndicator turns a screen point into an insertion
 * index and a marker that OnPaint draws, and TryUnfloat inserts the control at that index.
 * SaveToXml and LoadFromXml persist each view's type and size, plus either its docked index or its
 * floating location.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using qualelia.Client.View;
using qualelia.View.Utility.Properties;
using qualelia.Domain.Events;
using qualelia.Domain;
using qualelia.Domain.Groups;

using System.Xml.XPath;
using System.ComponentModel.Design;
using DevExpress.XtraEditors;
using Point = System.Drawing.Point;


namespace qualelia.View.Utility
{
	public class FloatPanel : Panel
	{
		public FloatPanel(IExternalViewManager evManager)
		{
			// OnControlAdded refuses every Controls.Add unless this flag is set, so it starts
			// cleared.
			allowAdd = false;
			views = new List<IView>();
			rowEndIndices = new List<int>();
			rowEndRects = new List<Rectangle>();
			controlRects = new List<Rectangle>();
			
			this.evManager = evManager;

			AllowDrop = true;
			BackColor = SystemColors.Window;
			AutoScroll = true;
			AutoScrollMargin = new Size(0, 3);
		}
		

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Clear hands every view back to the manager before the base class disposes the
				// children.
				Clear();
				if (contextMenu != null)
				{
					contextMenu.Dispose();
					contextMenu = null;
                }
			}
			base.Dispose (disposing);
		}


		/// <summary>
		/// Creates one view of the given type per id and binds it to that id as a channel; ids for
		/// which the manager returns no view are skipped. Nothing happens if either argument is
		/// null. All views are created first and then added under one suspended layout, so the
		/// panel reflows once.
		/// </summary>
		public void AddViews(string type, string[] ids)
		{
			if (type != null && ids != null)
			{
				var list = new List<IView>(ids.Length);
				foreach (var id in ids)
				{
					IView view = evManager.AddExternalView(type);
					if (view != null)
					{
						view.AddChannel(id);
						list.Add(view);
					}
				}
				SuspendLayout();
				foreach (var view in list)
					InternalAdd(view);
				ResumeLayout();
			}
		}


		/// <summary>
		/// This is how a new view's control enters Controls: the flag is raised only around the
		/// Add, so OnControlAdded accepts it.
		/// </summary>
		private void InternalAdd(IView view)
		{
			views.Add(view);
			allowAdd = true;
			Controls.Add(view.MainControl);
			allowAdd = false;
		}


		protected override void OnControlAdded(ControlEventArgs e)
		{
			// Any Add outside InternalAdd or InternalUnfloat throws here, so no other control can
			// be placed in the panel.
			if (!allowAdd)
				throw new NotSupportedException("FloatPanel only supports IView");

			// The first child replaces the empty-panel text, so the whole panel is repainted.
			if (Controls.Count == 1)			// refresh
				Invalidate(false);

			// Telling the control its panel enables floating, moving and resizing in
			// FloatableControl, which all check FloatPanel for null.
			FloatableControl fc = e.Control as FloatableControl;
			if (fc != null)
				fc.FloatPanel = this;
			
			base.OnControlAdded (e);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			if (this.Controls.Count == 0)			// refresh
				Invalidate(false);

			base.OnControlRemoved (e);
			// Reflows the remaining controls so the gap left by the removed one closes.
			PerformLayout();
		}

		public void Clear()
		{
			SuspendLayout();
			// The list is copied and emptied before the manager is called, so views no longer
			// lists any of them while they are removed.
			var list = views.ToArray();
			views.Clear();
			evManager.RemoveExternalViews(list);
			ResumeLayout();
		}


		public void Close(Control control)
		{
			// A control that belongs to no view is ignored.
			IView view = views.Find(v => v.MainControl == control);
			if (view != null)
			{
				views.Remove(view);
				evManager.RemoveExternalViews(new[] {view});
			}
		}


		/// <summary>
		/// Drop handler for a drag. It accepts only a control of one of this panel's views, and
		/// only when the point maps to an insertion index. On success the control is inserted there
		/// and the drop marker is cleared.
		/// </summary>
		public bool TryUnfloat(Point pScreen, FloatableControl fControl)
		{
			if (Visible && views.Find(v => v.MainControl == fControl) != null)
			{
				UpdateIndicator(pScreen, fControl.Height);
				if (iInd != -1)
				{
					InternalUnfloat(fControl, iInd);
					rInd = Rectangle.Empty;
					Invalidate(false);
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Docks the control at the end of the panel without using any point.
		/// </summary>
		public bool TryUnfloat(FloatableControl fControl)
		{
			if (views.Find(v => v.MainControl == fControl) != null)
			{
				// Controls.Count is taken before the Add, so this index is the last position after
				// it.
				InternalUnfloat(fControl, this.Controls.Count);
				return true;
			}
			return false;
		}


		private void InternalUnfloat(FloatableControl fControl, int index)
		{
			SuspendLayout();
			allowAdd = true;
			Controls.Add(fControl);
			allowAdd = false;
			// SetChildIndex sets the order that CalculateLayout walks, so this index decides where
			// in the flow the control appears.
			if (index >= 0 && index <= Controls.Count)
				Controls.SetChildIndex(fControl, index);
			ResumeLayout();
		}
		
		
		/// <summary>
		/// Re-owns the floating form of every view to the current root window of the view manager.
		/// </summary>
		public void UpdateOwner()
		{
			var hOwner = GetOwnerHandle();
			foreach (var view in views)
			{
				FloatableControl fc = view.MainControl as FloatableControl;
				if (fc != null)
				{
					fc.SetOwner(hOwner);
				}
			}
		}


		public IntPtr GetOwnerHandle()
		{
		    // Only a view manager that is itself a Control yields an owner; otherwise zero is
		    // returned.
		    var control = evManager as Control;
                
		    if (control != null)
		        return GetAncestor(control.Handle, GA_ROOT);

		    return IntPtr.Zero;
		}




		protected override void OnLayout(LayoutEventArgs levent)
		{
			CalculateLayout();
			// Placing controls first lets the base layout see their extent and decide whether the
			// vertical scrollbar is needed.
			bool localScrollbarShown = VScroll;
			base.OnLayout (levent);
			if (VScroll != localScrollbarShown) //scrollbar shown in onLayout so we need to recalculate layout once more
				CalculateLayout();
		}

		// calculates control.Location and fills rowEndRects, rowEndIndices and controlRects
		protected void CalculateLayout()
		{
			int x = hSpace;			// next control startpoint
			int h = 0;				// current line height
			int y0 = this.AutoScrollPosition.Y + vSpace;	// current line startpoint			
			int maxWidth = ClientSize.Width - hSpace;
			rowEndRects.Clear();
			controlRects.Clear();
			rowEndIndices.Clear();
			Rectangle rEmpty = Rectangle.Empty;

			// A control wraps to a new row unless it is the first in its row or its right edge
			// stays left of maxWidth, so a first control is placed even if it is wider than the
			// panel. Example: with ClientSize.Width 200 (maxWidth 196) and three 80-pixel
			// controls, they go to x 4 and 88, and the third, which would end at 252, wraps to x 4
			// on the next row.
			foreach (Control control in Controls)
			{
				if (control.Visible)
				{
					if (x == hSpace || x + control.Width < maxWidth)
					{
						control.Location = new Point(x, y0);
						h = Math.Max(h, control.Height);
						x = control.Right + hSpace;
					}
					else
					{
						// Before wrapping, the strip from the end of the finished row to the
						// panel's right edge is recorded with the index of that row's last
						// control, so a drop there inserts after it. The last row gets no such
						// strip.
						rowEndRects.Add(new Rectangle(x - hSpace, y0 - vSpace, this.Width - x + hSpace, h + 2*vSpace));
						rowEndIndices.Add(controlRects.Count - 1);
						y0 += h + vSpace;
						control.Location = new Point(hSpace, y0);
						x = control.Right + hSpace;
						h = control.Height;
					}
					// A control's hit rectangle is widened by the spacing to its left and above
					// (or to zero at the first column or row), so the gaps between controls also
					// count as hits.
					rEmpty.Location = new Point(control.Left == hSpace ? 0 : control.Left - hSpace,
								    rEmpty.Y = control.Top == vSpace ? 0 : control.Top - vSpace);
					rEmpty.Size = new Size(control.Right - rEmpty.Left, control.Bottom - rEmpty.Top);
				}
				else 
				{
					// Hidden controls still get an empty entry, so controlRects indices match
					// Controls indices.
					rEmpty = Rectangle.Empty;
				}
			
				controlRects.Add(rEmpty);
			}
		}


		/// <summary>
		/// Works out the insertion index iInd and the marker rInd for a screen point; iInd stays -1
		/// outside the panel. An empty panel gives index 0 at the top left. A point in a control's
		/// left half marks that control's left edge and keeps its index. Any other point on a
		/// control puts the marker at its right edge and raises the index by one. A point in a
		/// row-end strip, or anywhere else, resolves to that row's or the panel's last control.
		/// </summary>
		public void UpdateIndicator(Point pScreen, int prefHeight)
		{
			iInd = -1;
			// The old marker is kept so the panel repaints only when the marker changes.
			Rectangle rUpdate = rInd;
			rInd = Rectangle.Empty;
			pScreen = this.PointToClient(pScreen);
			if (ClientRectangle.Contains(pScreen))
			{
				if (controlRects.Count == 0)
				{
					iInd = 0;
					rInd = new Rectangle(0, 0, hSpace, prefHeight + vSpace);
				}
				else
				{
					bool right = false;
					iInd = controlRects.FindIndex(rect => rect.Contains(pScreen));
					if (iInd == -1)
					{
						int index = rowEndRects.FindIndex(rect => rect.Contains(pScreen));
						if (index != -1)
							iInd = rowEndIndices[index];
					}
					else
					{
						Rectangle rect = controlRects[iInd];
						right = pScreen.X < (rect.Left + rect.Right)/2;
					}

					if (iInd == -1)
						iInd = controlRects.Count - 1;

					if (right)
					{
						Rectangle rect = controlRects[iInd];
						Rectangle rectPrev = iInd == 0 ? Rectangle.Empty : controlRects[iInd - 1];
						// When the two controls the marker separates share a row, it spans the
						// taller of them.
						int height = rectPrev.Y == rect.Y ? Math.Max(rectPrev.Height, rect.Height) : rect.Height;
						rInd = new Rectangle(rect.X, rect.Y, hSpace, height + vSpace);
					}
					else
					{
						Rectangle rect = controlRects[iInd];
						Rectangle rectNext = iInd == controlRects.Count - 1 ? Rectangle.Empty : controlRects[iInd + 1];
						int height = rect.Y == rectNext.Y ? Math.Max(rect.Height, rectNext.Height) : rect.Height; 
						rInd = new Rectangle(rect.Right, rect.Y, hSpace, height + vSpace);
						iInd++;
					}
				}
			}

			if (rInd != rUpdate)
				Invalidate(false);
		}


		/// <summary>
		/// GetAncestor with GA_ROOT returns the root window of the given window.
		/// </summary>
		[DllImport("user32", EntryPoint="GetAncestor")]
		private static extern IntPtr GetAncestor(IntPtr hWnd, uint gaFlags);
		
		private const uint GA_ROOT = 2;



		/// <summary>
		/// Writes one View element per view, in list order. Each holds the type and size, then
		/// either the floating form's location or the control's index among the panel's children,
		/// followed by the view's own data.
		/// </summary>
		public void SaveToXml(XmlWriter xmlOut)
		{
			xmlOut.WriteStartElement("FloatPanel");
			
			foreach (var view in views)
			{
				xmlOut.WriteStartElement("View");
				xmlOut.WriteAttributeString("Type", view.ViewType);
				XmlHelper.AddElement(xmlOut, "Width", view.MainControl.Width);
				XmlHelper.AddElement(xmlOut, "Height", view.MainControl.Height);

				var fc = view.MainControl as FloatableControl;
				if (fc != null && fc.IsFloating())
					XmlHelper.AddElement(xmlOut, "Location", fc.Location);
				else
					XmlHelper.AddElement(xmlOut, "Index", Controls.IndexOf(view.MainControl));

				view.SaveToXml(xmlOut);
				xmlOut.WriteEndElement();
			}
			xmlOut.WriteEndElement();
		}


		public void LoadFromXml(XmlNode xmlIn)
		{
			Clear();

			SuspendLayout();

			if (xmlIn != null)
			{
				// Docked views are collected by their saved index and added after the loop in
				// ascending order; SortedList.Add throws on a repeated index.
				SortedList list = new SortedList();
				XmlNodeList xmlList = xmlIn.SelectNodes("child::View");
				foreach (XmlNode viewNode in xmlList)
				{
					IView view = evManager.AddExternalView(viewNode.Attributes["Type"].InnerText);
					if (view != null)				// Can't be certain that the viewNode value is valid.
					{
						try
						{
							// A view whose own data fails to load is skipped and not added to the
							// panel.
							view.LoadFromXml(viewNode);
						}
						catch
						{
							continue;
						}

						int width = XmlHelper.LoadElementInt(viewNode, "Width", 0);
						int height = XmlHelper.LoadElementInt(viewNode, "Height", 0);
						view.MainControl.Size = new Size(width, height);

						// A missing Index means the view was saved as floating.
						int ind = XmlHelper.LoadElementInt(viewNode, "Index", -1);
						if (ind == -1)
						{
							// The view must be added before Float, since OnControlAdded sets the
							// FloatPanel that Float requires.
							InternalAdd(view);
							FloatableControl fc = view.MainControl as FloatableControl;
							fc?.Float();
							if (fc != null)
								fc.Location = XmlHelper.LoadElementPoint(viewNode, "Location", Point.Empty);
						}
						else
							list.Add(ind, view);
					}
				}
				foreach (DictionaryEntry de in list)
					InternalAdd((IView)de.Value);
			}

			ResumeLayout();
		}


		/// <summary>
		/// A right click rebuilds the menu each time. Size all is enabled only if some docked view
		/// differs from its minimum size, and Dock all only if some view floats.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				bool sizeAll = false;
				bool dockAll = false;
				foreach (var view in views)
				{
					if (view.MainControl.Parent == this && view.MainControl.Size != view.MainControl.MinimumSize)
						sizeAll = true;
					
					FloatableControl fc = view.MainControl as FloatableControl;
					if (fc != null && fc.IsFloating())
						dockAll = true;
				}

				if (contextMenu == null)
					contextMenu = new ContextMenuStrip();

				contextMenu.Items.Clear();
				ToolStripMenuItem item  = new ToolStripMenuItem(Resources.Clear,
				    Icons.Gui.Standard.Images.Trash(16),
				    OnClear);
				item.Enabled = views.Count > 0;
				contextMenu.Items.Add(item);
				item  = new ToolStripMenuItem(Resources.SizeAll,
				    Icons.Gui.All.Images.Resize(16),
				    OnSizeAll);
				item.Enabled = sizeAll;
				contextMenu.Items.Add(item);
				item  = new ToolStripMenuItem(Resources.DockAll,
				    Icons.Gui.All.Images.DockWindow(16),
				    OnMinimizeAll);
				item.Enabled = dockAll;
				contextMenu.Items.Add(item);

				contextMenu.Show(this, e.Location);
			}
			base.OnMouseUp (e);
		}


		private void OnClear(object sender, EventArgs e)
		{
			Clear();
		}


		/// <summary>
		/// Unfloats every floating view; TryUnfloat appends each at the end of the panel.
		/// </summary>
		private void OnMinimizeAll(object sender, EventArgs e)
		{
			foreach (var view in views)
			{
				(view.MainControl as FloatableControl)?.UnFloat();
			}
		}


		/// <summary>
		/// Only docked views shrink to their minimum size; floating ones keep theirs.
		/// </summary>
		private void OnSizeAll(object sender, EventArgs e)
		{
			foreach (var view in views)
			{
				var fc = view.MainControl as FloatableControl;
				if (fc == null || !fc.IsFloating())
					view.MainControl.Size = view.MainControl.MinimumSize;
			}
		}



		public string EmptyText
		{
			get { return emptyText; }
			set 
			{ 
				emptyText = value;
				Invalidate(false);
			}
		}


		protected override void OnResize(EventArgs eventargs)
		{
			if (Controls.Count == 0)			// refresh
				Invalidate(false);
			
			base.OnResize (eventargs);
		}


		protected override void OnPaint(PaintEventArgs e)
		{
			if (Controls.Count == 0)
				e.Graphics.DrawString(emptyText, Font, Brushes.Gray, Rectangle.Inflate(ClientRectangle, -10, -10));
			if (rInd != Rectangle.Empty)
			{
				// The marker rectangle is in layout coordinates that include the scroll offset.
				// With the identity transform it is drawn in place.
				e.Graphics.ResetTransform();
				// The marker is drawn as an I-shape: a 2-pixel vertical bar at its centre, with a
				// two-line bar hSpace wide at the top and at the bottom.
				int xMid = (rInd.Left + rInd.Right)/2;
				e.Graphics.FillRectangle(Brushes.Black, xMid - 1, rInd.Top, 2, rInd.Height);
				e.Graphics.FillRectangle(Brushes.Black, rInd.Left, rInd.Top + 1, hSpace, 1);
				e.Graphics.FillRectangle(Brushes.Black, rInd.Left - 1, rInd.Top, hSpace + 2, 1);
				e.Graphics.FillRectangle(Brushes.Black, rInd.Left, rInd.Bottom - 2, hSpace, 1);
				e.Graphics.FillRectangle(Brushes.Black, rInd.Left - 1, rInd.Bottom - 1, hSpace + 2, 1);
			}
			base.OnPaint (e);
        }


		private bool allowAdd;
		private readonly List<IView> views;
		private readonly IExternalViewManager evManager;
		/// <summary>
		/// For each row except the last, the controlRects index of the row's last control, paired
		/// by position with rowEndRects.
		/// </summary>
		private readonly List<int> rowEndIndices;
		private readonly List<Rectangle> rowEndRects;
		/// <summary>
		/// One hit rectangle per child control in Controls order, rebuilt by CalculateLayout.
		/// </summary>
		private readonly List<Rectangle> controlRects;

		/// <summary>
		/// Drop marker in client coordinates; empty when no marker is shown.
		/// </summary>
		private Rectangle rInd;
		/// <summary>
		/// Insertion index from UpdateIndicator, or -1 when the last point was outside the panel.
		/// </summary>
		private int iInd = -1;

        private string emptyText = "";
		private ContextMenuStrip contextMenu;

		private const int hSpace = 4;	// horizontal spacing
		private const int vSpace = 3;	// vertical spacing
	}
}
