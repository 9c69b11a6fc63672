/*
 * Supplies a DevExpress bar manager whose context menus show the application's own 16-pixel
 * bitmaps for the text-edit Undo, Cut, Copy, Paste and Delete entries in place of the library's
 * vector icons. The constructor gives the manager a controller of its own and subscribes to the
 * popup event. Each time a menu is about to open, the handler rewrites the images of the matching
 * items, and Dispose removes the handler again.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Svg;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraEditors.Controls;
using Icons.Gui.Standard;
using System.ComponentModel;
using System.Drawing;
using System.Resources;

namespace qualelia.View.Utility {
    [ToolboxItem(false)]
    public sealed class CustomIconBarManager : BarManager {
        public CustomIconBarManager() {
            // A controller created for this manager alone means the settings below apply only to
            // its own bars and menus.
            BarAndDockingController controller = new BarAndDockingController();
            controller.LookAndFeel.UseDefaultLookAndFeel = false;
            controller.PropertiesBar.AllowLinkLighting = false;
            this.Controller = controller;
            this.DockingEnabled = false;
            this.BeforePopup += OnBeforePopup;
        }

        protected override void Dispose(bool disposing) {
            this.BeforePopup -= OnBeforePopup;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reacts to the host form's disposal only by dropping the Form reference, replacing the
        /// base handling entirely.
        /// </summary>
        protected override void OnFormDisposed(object sender, System.EventArgs e) {
            this.Form = null;
        }

        /// <summary>
        /// Runs before each popup of this manager. Items are matched by the StringId held in their
        /// Tag, and links whose Tag is anything else are left unchanged.
        /// </summary>
        static void OnBeforePopup(object sender, PopupCancelEventArgs e) {
            foreach (BarItemLink link in e.Menu.ItemLinks) {
                BarItem item = link.Item;
                
                object toolId = item.Tag;
                if (toolId is StringId stringId) {
                    switch (stringId) {
                        case StringId.TextEditMenuUndo:
                            // The SVG image is cleared first so the item ends up carrying only the
                            // raster icon set on the next line.
                            item.ImageOptions.SvgImage = null;
                            item.ImageOptions.Image = Images.Undo(16);
                            break;
                        case StringId.TextEditMenuCopy:
                            item.ImageOptions.SvgImage = null;
                            item.ImageOptions.Image = Images.Copy(16);
                            break;
                        case StringId.TextEditMenuPaste:
                            item.ImageOptions.SvgImage = null;
                            item.ImageOptions.Image = Images.Paste(16);
                            break;
                        case StringId.TextEditMenuCut:
                            item.ImageOptions.SvgImage = null;
                            item.ImageOptions.Image = Images.Cut(16);
                            break;
                        case StringId.TextEditMenuDelete:
                            item.ImageOptions.SvgImage = null;
                            item.ImageOptions.Image = Images.Delete(16);
                            break;
                    }
                }
            }
        }
    }
}
