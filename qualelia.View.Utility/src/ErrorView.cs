/*
 * Acts as a view that only shows an error. It paints a short message centered in white on dark
 * gray and swaps to the full message on each double-click. It fulfils IView3 with fixed property
 * values and empty handlers, except that saving writes back the configuration string it was
 * constructed with. An extension method adds a typed GetService lookup on IViewHost3.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using qualelia.Client.View;

namespace qualelia.View.Utility
{
    public class ErrorView : Control, IView3
    {
        private readonly string errorText;
        private readonly string fullErrorText;
        private readonly string originalConfiguration;

        private bool bShowFull;

        public ErrorView(string errorText, string fullErrorText, string viewType, string originalConfiguration)
        {
            this.errorText = errorText;
            this.fullErrorText = fullErrorText;
            ViewType = viewType;
            this.originalConfiguration = originalConfiguration;

            // Opaque with AllPaintingInWmPaint means there is no separate background erase, so
            // OnPaint must cover the area itself; ResizeRedraw repaints on resize so the text
            // stays centered.
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.Opaque
                | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                , true);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            bShowFull = !bShowFull;
            // Toggling the flag alone changes nothing on screen; Invalidate repaints with the
            // other text.
            Invalidate();
            base.OnDoubleClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;

            e.Graphics.FillRectangle(Brushes.DarkGray, e.ClipRectangle);
            e.Graphics.DrawString(bShowFull ? fullErrorText : errorText, Font, Brushes.White, ClientRectangle, sf);
        }

        #region IView3 Members

        public Control MainControl
        {
            get { return this; }
        }

        public string ViewType
        {
            get;
        }

        public string ViewName { get; set; } = "Error view";

        /// <summary>
        /// Locked, Hidden and Realtime return constants, and their setters discard the value.
        /// </summary>
        public bool Locked
        {
            get { return true; }
            set { }
        }

        public bool Hidden
        {
            get { return false; }
            set { }
        }

        public bool Realtime
        {
            get { return true; }
            set { }
        }

        public TimeSpan UpdateTime
        {
            get { return TimeSpan.FromSeconds(1); }
        }

        public void AdvanceTime(Int64 timeRef, bool bTimeResync)
        {
        }

        public void HandleBeginDrag()
        {
        }

        public void HandleEndDrag()
        {
        }

        public void OnChannelsUpdated()
        {
        }

        /// <summary>
        /// The explicit IView member forwards to the XmlWriter overload, which also accepts an
        /// XmlTextWriter.
        /// </summary>
        void IView.SaveToXml(XmlTextWriter xmlOut)
        {
            SaveToXml(xmlOut);
        }

        public void SaveToXml(XmlWriter xmlOut)
        {
            // WriteRaw copies the string unescaped, so originalConfiguration must already be
            // well-formed XML for the output to stay valid.
            xmlOut.WriteRaw(originalConfiguration);
        }

        public void LoadFromXml(System.Xml.XmlNode xmlIn)
        {
        }

        public void AddChannel(string id)
        {
        }

        public void GetChannels(List<string> channels)
        {
        }

        #endregion

        /// <summary>
        /// Starting with empty handlers means invoking these events never meets null.
        /// </summary>
        public event EventHandler BeginDrag = delegate { };
        public event EventHandler EndDrag = delegate { };
    }
    public static class ExtensionMethods
    {
        public static T GetService<T>(this IViewHost3 viewHost3)
            where T : class
        {
            // The as cast returns null when the service found is not a T.
            return viewHost3.GetService(typeof(T)) as T;
        }
    }
}
