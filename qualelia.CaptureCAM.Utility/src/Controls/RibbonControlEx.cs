/*
 * Extends the ribbon so a full-screen handler can supply its pages, categories and a move button.
 * AttachFullScreenHandler merges the handler's pages and categories, selects the first page, and
 * hides the application button, the quick access toolbar and the ribbon itself; a left press on
 * the move button then calls the handler's StartMove. RemoveFullScreenHandler drops the handler
 * and move button and restores the application button and toolbar location.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility.Controls
{
    public class RibbonControlEx : RibbonControl
    {
        private IFullScreen fullScreenHandler;
        private BarButtonItem btnMove;
        
        public RibbonControlEx()
        {
            // Turns off F10 and Alt as menu keys.
            Manager.UseF10KeyForMenu = false;
            Manager.UseAltKeyForMenu = false;
        }

        protected override void OnGroupAdded(RibbonPageGroup group)
        {
            if (group != null)
                group.ShowCaptionButton = false;
            base.OnGroupAdded(group);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Without both a handler and a move button only the default handling runs.
            if (btnMove == null || fullScreenHandler == null)
            {
                base.OnMouseDown(e);
                return;
            }
           

            if (e.Button == MouseButtons.Left)
            {
                var h = CalcHitInfo(e.Location);
                if (h.InItem && h.Item.Item == btnMove)
                {
                    fullScreenHandler.StartMove();
                }
            }

            // The default handling runs after StartMove in every case.
            base.OnMouseDown(e);
        }


        public void AttachFullScreenHandler(IFullScreen handler)
        {
            fullScreenHandler = handler;
            InitFullScreenMode(handler);
        }

    

        public void RemoveFullScreenHandler()
        {
            fullScreenHandler = null;
            ShowApplicationButton = DevExpress.Utils.DefaultBoolean.True;
            ToolbarLocation = RibbonQuickAccessToolbarLocation.Default;
            btnMove = null;
        }



        private void InitFullScreenMode(IFullScreen handler)
        {
            if (handler != null && handler.Pages != null)
            {
                Pages.AddRange(handler.Pages);
                // When Pages is non-null it must hold at least one page, since the first one is
                // selected.
                SelectedPage = handler.Pages[0];
            }

            if (handler != null && handler.Categories != null)
            {
                PageCategories.AddRange(handler.Categories);
            }

            btnMove = handler != null ? handler.MoveButton : null;

            ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;
            Hide();
        }

        protected override void Dispose(bool disposing)
        {
            fullScreenHandler = null;
            btnMove = null;
            base.Dispose(disposing);
        }
    }
}
