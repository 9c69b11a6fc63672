/*
 * Shows modal info, question, warning and error dialogs, with an optional expandable panel holding
 * exception details. The static Show* methods first re-invoke themselves on the UI thread when
 * needed, then build a DialogForm through the chained private constructors, show it modally, and
 * turn the button pressed plus the "persist" checkbox into their return value. If building or
 * showing the dialog throws, they fall back to a standard MessageBox or a ThreadExceptionDialog.
 * The form's height is worked out on Load and changed again by DoLayout whenever the details panel
 * expands or collapses.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using DevExpress.XtraBars.Navigation;
using DevExpress.XtraEditors;

using qualelia.Controls;
using qualelia.CaptureCAM.Utility.Threads;
using qualelia.Logging;
using qualelia.Utility;
using System.Threading;

namespace qualelia.CaptureCAM.Utility.Forms
{
    public partial class DialogForm : BaseQualeliaDxForm
    {
        /// <summary>
        /// Counts DialogForm instances that have been constructed and not yet closed; it is changed
        /// only through Interlocked, in the constructor and in DialogForm_FormClosed.
        /// </summary>
        public static int RefCount = 0;
        /// <summary>
        /// GetDialogTitle reads this by the numeric value of DialogImages, so entries are matched
        /// to images by position; a value outside 0–3 hits the catch there and gives an empty
        /// title.
        /// </summary>
        private static string[] dialogTitles = new string[]
                                     {
                                         Properties.Resources.InfoForm_Title,
                                         Properties.Resources.QuestionForm_Title,
                                         Properties.Resources.WarningForm_Title,
                                         Properties.Resources.ErrorForm_Title
                                     };

        #region Private Informal Constructor

        /// <summary>
        /// Starts true and is cleared by InitExceptionVisuals when no exception is given; Load and
        /// DoLayout read it to choose between the small height and the details-aware heights.
        /// </summary>
        private bool bHasException = true;

        /// <summary>
        /// Whole-form heights in pixels: with details expanded (iFullHeight), with no details area
        /// at all (iSmallHeight), and with only the collapsed details header (iHeightHeaderOnly).
        /// </summary>
        private int iFullHeight;
        private int iSmallHeight;
        private int iHeightHeaderOnly;

        /// <summary>
        /// Height the details layout item needs: header bottom + scrollable content height + item
        /// padding + 1; set in Load.
        /// </summary>
        private int iDetailsHeight;
        private int iDetailsHeaderHeight;

        /// <summary>
        /// The order matters: InitializeComponent must run before any control is touched, and
        /// InitExceptionVisuals must run before Load so that bHasException is final when heights
        /// are computed.
        /// </summary>
        private DialogForm(
            string message, string logFormat, string OkText, string cancelText, Exception ex,
            DialogImageList.DialogImages imageIndex)
            : base("DialogForm")
        {
            Interlocked.Increment(ref RefCount);
            InitializeComponent();
            exceptionDetailsControl.ExpandAll();

            // Enabling HTML lets the message carry links, whose clicks reach
            // lblMessage_HyperlinkClick.
            lblMessage.AllowHtmlString = true;
            lblMessage.Text = message;

            InitExceptionVisuals(logFormat, ex);
            InitButtons(OkText, cancelText);

            Text = GetDialogTitle(imageIndex);
            pbImage.Image = DialogImageList.GetImage(imageIndex);

            // For any image other than Error the details header is hidden, even if an exception
            // was passed.
            if (imageIndex != DialogImageList.DialogImages.Error)
                DetailsHeader.Visible = false;

            // Hidden by default; the Show* methods that accept a persistence flag turn it back on
            // after construction and before ShowDialog.
            layoutItemPersistMessage.ContentVisible = false;
        }

        /// <summary>
        /// Error dialog with a single default OK; the empty cancel text makes InitButtons hide
        /// Cancel, and logFormat becomes the first line of the details text.
        /// </summary>
        private DialogForm(string errormessage, string logFormat, Exception ex)
            : this(
                errormessage, logFormat, Properties.Resources.DialogForm_OK_Default, string.Empty,
                ex, DialogImageList.DialogImages.Error)
        {
        }

        private DialogForm(string errormessage, Exception ex)
            : this(
                errormessage, string.Empty, Properties.Resources.DialogForm_OK_Default, string.Empty,
                ex, DialogImageList.DialogImages.Error)
        {
        }

        /// <summary>
        /// No exception, so the details panel is hidden and Load settles on the small height.
        /// </summary>
        private DialogForm(string message, DialogImageList.DialogImages imageIndex)
            : this(message, string.Empty, Properties.Resources.DialogForm_OK_Default, string.Empty, null, imageIndex)
        {
        }

        /// <summary>
        /// With isYesNo the OK and Cancel buttons are captioned Yes and No, so Yes yields
        /// DialogResult.OK and No yields Cancel; otherwise only OK is shown.
        /// </summary>
        private DialogForm(string message, bool isYesNo, DialogImageList.DialogImages imageIndex)
            : this(
                message, string.Empty, isYesNo ? Properties.Resources.Yes : Properties.Resources.DialogForm_OK_Default,
                isYesNo ? Properties.Resources.No : string.Empty, null, imageIndex)
        {
        }

        /// <summary>
        /// With every text empty, InitButtons hides both buttons, and with no exception the details
        /// panel is hidden.
        /// </summary>
        private DialogForm()
            : this(
                string.Empty, string.Empty, string.Empty, string.Empty, null, 
                DialogImageList.DialogImages.Error)
        {
        }

        /// <summary>
        /// Heights are measured here rather than in the constructor, because the layout has real
        /// sizes only once the form loads.
        /// </summary>
        private void DialogForm_Load(object sender, EventArgs e)
        {
            iFullHeight = Height;
            // Removes all but one pixel of the details item. With the designer's 283-pixel details
            // item, a form of height H becomes H - 282.
            iSmallHeight = Height - (layoutItemDetails.Height - 1);

            // The nested assignment also stores the header height for DoLayout's first pass.
            iDetailsHeight = (iDetailsHeaderHeight = GetDetailsHeaderHeight()) + detailsContentParent.Height +
                             layoutItemDetails.Padding.Top + layoutItemDetails.Padding.Bottom + 1;

            DoLayout(true);

            if (bHasException)
                SetDetailsHeaderText();
        }

        /// <summary>
        /// Builds the details text: an optional logFormat line, then a separator of 49 asterisks
        /// followed by a space (" " padded left to 50 with '*'), then the exception message and
        /// stack trace separated by CRLF.
        /// </summary>
        private void InitExceptionVisuals(string logFormat, Exception ex)
        {
            if (ex != null)
            {
                var sb = new StringBuilder();
                if (!String.IsNullOrEmpty(logFormat))
                {
                    sb.AppendLine(logFormat);
                    sb.AppendLine(" ".PadLeft(50, '*')); // needed for log parsing !!!
                }
                // A null StackTrace is formatted as an empty string, so the details end just after
                // the message.
                sb.AppendFormat("{0}\r\n{1}", ex.Message, ex.StackTrace);
                lblDetails.Text = sb.ToString();
            }
            else
            {
                // Without an exception the whole accordion is hidden and DoLayout will use the
                // small height.
                bHasException = false;
                exceptionDetailsControl.Visible = false;
            }
        }

        /// <summary>
        /// An empty okText hides OK, and an empty cancelText hides Cancel. In both cases, the width
        /// of the hidden item is added to the empty space before the buttons.
        /// </summary>
        private void InitButtons(string okText, string cancelText)
        {
            if (String.IsNullOrEmpty(okText))
            {
                layoutItemOk.ContentVisible = false;
                // - extra voegen aan breedte naar rechts
                int iSize = layoutItemOk.Width;
                emptySpace.Width += iSize;
            }
            else
            {
                btnOK.Text = okText;
            }

            if (String.IsNullOrEmpty(cancelText))
            {
                // Sets OK's minimum width to its current width, so OK keeps at least that width
                // when the freed Cancel space is redistributed. With the designer sizes (space
                // 186, OK 54, Cancel 53), hiding Cancel makes the space 239, and hiding both makes
                // it 293.
                layoutItemOk.MinSize = new Size(layoutItemOk.Width, 0);
                layoutItemCancel.ContentVisible = false;

                // - extra voegen aan breedte naar rechts
                int iSize = layoutItemCancel.Width;
                emptySpace.Width += iSize;
            }
            else
            {
                btnCancel.Text = cancelText;
            }
        }

        /// <summary>
        /// Forces the accordion to recalculate its view info, then returns the bottom edge of
        /// DetailsHeader's header bounds; it returns 0 if the view info is of another type or has
        /// no entry for the header.
        /// </summary>
        private int GetDetailsHeaderHeight()
        {
            var vis = (exceptionDetailsControl.GetViewInfo()) as AccordionControlViewInfo;
            if (vis != null)
            {
                vis.CalcViewInfo();
                int i = exceptionDetailsControl.Elements.IndexOf(DetailsHeader);
                if (i >= 0 && vis.ElementsInfo.Count > i)
                {
                    return vis.ElementsInfo[i].HeaderBounds.Bottom;
                }
            }
            return 0;
        }

        /// <summary>
        /// When bFirst is true, the full and header-only heights are derived once from the values
        /// measured in Load; later calls only pick a height from the expand state.
        /// </summary>
        private void DoLayout(bool bFirst)
        {
            if (bHasException)
            {
                //bepaal nu de hoogte

                if (bFirst)
                {
                    // Shrinks the form so the details item fits its content exactly; a negative
                    // diff grows it instead. For example, a 283-pixel item needing 150 gives diff
                    // 133, so iFullHeight drops by 133.
                    int diff = layoutItemDetails.Height - iDetailsHeight;
                    iFullHeight -= diff;

                    // Continuing the example with a 30-pixel header and 2+2 padding: iHeaderSize
                    // is 35, diff is 150-35=115, and the collapsed height is iFullHeight-115.
                    int iHeaderSize = iDetailsHeaderHeight + layoutItemDetails.Padding.Top + layoutItemDetails.Padding.Bottom + 1;
                    diff = iDetailsHeight - iHeaderSize;
                    iHeightHeaderOnly = iFullHeight - diff;
                }

                //pas de hoogte aan.
                if (DetailsHeader.Expanded)
                {
                    Height = iFullHeight;
                }
                else
                {
                    Height = iHeightHeaderOnly;
                }
            }
            else
            {
                // Without an exception the expand state is ignored.
                Height = iSmallHeight;
            }
        }

        #endregion

        #region Details Header Visualisation

        /// <summary>
        /// An out-of-range image value throws inside the try and ends in the catch instead of
        /// reaching the caller.
        /// </summary>
        private string GetDialogTitle(DialogImageList.DialogImages imageIndex)
        {
            try
            {
                var iIndex = (int) imageIndex;
                return dialogTitles[iIndex];
            }
            catch (Exception e)
            {
                Logging.HandleSilent(e, "DialogForm GetDialogTitle");
                return string.Empty;
            }
        }

        /// <summary>
        /// An expanded header offers "hide details" and a collapsed one offers "show details".
        /// </summary>
        private void SetDetailsHeaderText()
        {
            DetailsHeader.Text = DetailsHeader.Expanded
                                     ? Properties.Resources.DialogForm_HideDetails
                                     : Properties.Resources.DialogForm_ShowDetails;
        }

        #endregion

        #region Events

        /// <summary>
        /// Resize first, using the heights stored on the first pass, then update the caption to
        /// match the new state.
        /// </summary>
        private void exceptionDetailsControl_ExpandStateChanged(object sender, ExpandStateChangedEventArgs e)
        {
            DoLayout(false);
            SetDetailsHeaderText();
        }

        /// <summary>
        /// Balances the increment made in the constructor.
        /// </summary>
        private void DialogForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            Interlocked.Decrement(ref RefCount);
        }

        #endregion

        #region Static 'Public' Constructors

        /// <summary>
        /// Logs the formatted message, then shows an Error dialog with Continue and Quit. It
        /// returns true unless the result is Cancel, which Quit, Escape (CancelButton) and closing
        /// the window all produce. If the dialog fails, a ThreadExceptionDialog is shown and the
        /// method returns false only on Abort.
        /// </summary>
        public static bool ShowUnhandledException(Form form,
            string errorMessage, Exception ex, string logFormat, params object[] args)
        {
            //Show the DialogForm to the user
            if (!form.IsOnUiThread())
                return (bool) form.ForceOnUiThread(
                    new Func<Form, string, Exception, string, object[], bool>(ShowUnhandledException), false,
                    form, errorMessage, ex, logFormat, args);

            // Logging happens before the dialog is built, so the message is recorded even if
            // showing the dialog fails.
            var logMessage = ParseArgsAndLog(logFormat, args);
            try
            {
                using (var form2 = new DialogForm(
                    errorMessage, logMessage, 
                    Properties.Resources.DialogForm_OK_Continue, 
                    Properties.Resources.DialogForm_Cancel_Quit, ex, 
                    DialogImageList.DialogImages.Error))
                {
                    return form2.ShowDialog() != DialogResult.Cancel;
                }
            }
            catch (Exception ex2)
            {
                qualeliaLogger.Log(ex2, "DialogForm ShowUnhandledException: could not show errorform");
                var errorFrm = new ThreadExceptionDialog(ex);
                return errorFrm.ShowDialog() != DialogResult.Abort;
            }
        }

        public static void ShowException(Form form, string errorMessage)
        {
            ShowException(form, errorMessage, null, string.Empty);
        }

        /// <summary>
        /// detailsHeader is passed on as the text placed above the asterisk separator in the
        /// details.
        /// </summary>
        public static void ShowException(Form form, string errorMessage, Exception ex, string detailsHeader)
        {
            ShowException(form, errorMessage, ex, detailsHeader, false);
        }

        /// <summary>
        /// Skips messages that are null or already accepted. When the user ticks the persist box,
        /// the message is marked accepted and written back, so later calls return straight away.
        /// </summary>
        public static void ShowException(Form form, string message, PersistedMessage msg)
        {
            if (msg == null || msg.IsAccepted)
                return;

            if (ShowException(form, message, null, String.Empty, true))
            {
                msg.IsAccepted = true;
                RegistryHelper.UpdatePersistedMessage(msg);
            }
        }

        /// <summary>
        /// The return value ignores which button closed the dialog: it is true only when
        /// persistency is enabled and the checkbox is ticked. The MessageBox fallback always
        /// returns false.
        /// </summary>
        public static bool ShowException(Form form,
            string errorMessage, Exception ex, string detailsHeader, bool enablePersistency)
        {
            //Show the Form to the user
            if (!form.IsOnUiThread())
                return (bool) form.ForceOnUiThread(
                    new Func<Form, string, Exception, string, bool, bool>(ShowException), false, 
                    form, errorMessage, ex, detailsHeader, enablePersistency);

            try
            {
                using (var form2 = new DialogForm(errorMessage, detailsHeader, ex))
                {
                    if (enablePersistency)
                        form2.layoutItemPersistMessage.ContentVisible = true;

                    form2.ShowDialog();
                    return enablePersistency && form2.ckPersistMessage.Checked;
                }
            }
            catch (Exception ex2)
            {
                qualeliaLogger.Log(ex2, "DialogForm ShowException: could not show errorform");
                MessageBox.Show(errorMessage, Properties.Resources.ErrorForm_Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
        }

        /// <summary>
        /// Logs through the LogFormat overload that matches 1–3 arguments, and logs the raw format
        /// for null, none or more than three. It returns string.Format(logFormat, args), e.g.
        /// "Failed {0}" with "x" gives "Failed x", and returns logFormat unchanged if formatting
        /// throws, including for null args.
        /// </summary>
        private static string ParseArgsAndLog(string logFormat, params object[] args)
        {
            if (args == null || args.Length == 0 || args.Length > 3)
            {
                qualeliaLogger.Log(Level.Exception, logFormat);
            }
            else if (args.Length == 1)
            {
                qualeliaLogger.LogFormat(Level.Exception, logFormat, args[0]);
            }
            else if (args.Length == 2)
            {
                qualeliaLogger.LogFormat(Level.Exception, logFormat, args[0], args[1]);
            }
            else if (args.Length == 3)
            {
                qualeliaLogger.LogFormat(Level.Exception, logFormat, args[0], args[1], args[2]);
            }

            try
            {
                return string.Format(logFormat, args);
            }
            catch (Exception)
            {
                // ignore exception
                return logFormat;
            }
        }

        public static ExtendedDialogResult ShowYesNo(
            Form form, string msg, bool isWarning, bool enablePersistence = false)
        {
            return ShowYesNo(form, msg, isWarning, null, enablePersistence);
        }

        /// <summary>
        /// Yes maps to the OK button. It returns YesPersist only when persistence is enabled and
        /// the box is ticked; any other close gives No. The MessageBox fallback has no persist
        /// option, and its Yes/No result is mapped through ToExtendedDialogResult.
        /// </summary>
        public static ExtendedDialogResult ShowYesNo(
            Form form, string msg, bool isWarning, IWin32Window owner, bool enablePersistence)
        {
            //Show the DialogForm to the user
            if (!form.IsOnUiThread())
                return (ExtendedDialogResult)form.ForceOnUiThread(
                    new Func<Form, string, bool, IWin32Window, bool, ExtendedDialogResult>(ShowYesNo), ExtendedDialogResult.No, 
                    form, msg, isWarning, owner, enablePersistence);

            try
            {
                using (var form2 = new DialogForm(msg, true, isWarning ? DialogImageList.DialogImages.Warning : DialogImageList.DialogImages.Question))
                {
                    if (enablePersistence)
                        form2.layoutItemPersistMessage.ContentVisible = true;

                    bool bYes = (owner != null ? form2.ShowDialog(owner) : form2.ShowDialog()) == DialogResult.OK;
                    if (bYes)
                        return enablePersistence && form2.ckPersistMessage.Checked
                            ? ExtendedDialogResult.YesPersist : ExtendedDialogResult.Yes;
                    return ExtendedDialogResult.No;
                }
            }
            catch (Exception ex2)
            {
                Logging.HandleSilent(ex2, "DialogForm ShowYesNo: could not show DialogForm");
                return ToExtendedDialogResult(MessageBox.Show(msg,
                    isWarning ? Properties.Resources.WarningForm_Title : Properties.Resources.QuestionForm_Title,
                    MessageBoxButtons.YesNo, isWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Question));
            }
        }

        /// <summary>
        /// The OK button gives OK; closing any other way gives Cancel.
        /// </summary>
        public static ExtendedDialogResult ShowMessage(Form form, string msg, bool isWarning)
        {
            //Show the DialogForm to the user
            if (!form.IsOnUiThread())
                return (ExtendedDialogResult)form.ForceOnUiThread(
                    new Func<Form, string, bool, ExtendedDialogResult>(ShowMessage), ExtendedDialogResult.No, form, msg, isWarning);

            try
            {
                using (var form2 = new DialogForm(msg, isWarning ? DialogImageList.DialogImages.Warning : DialogImageList.DialogImages.Information))
                {
                    bool bYes = form2.ShowDialog() == DialogResult.OK;
                    if (bYes)
                        return ExtendedDialogResult.OK;
                    return ExtendedDialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "DialogForm ShowMessage: could not show DialogForm");
                return ToExtendedDialogResult(MessageBox.Show(msg,
                    isWarning ? Properties.Resources.WarningForm_Title : Properties.Resources.InfoForm_Title,
                    MessageBoxButtons.OK, isWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Information));
            }
        }

        /// <summary>
        /// Same as the overload above, except that a ticked persist box turns OK into OkPersist
        /// when persistence is enabled.
        /// </summary>
        public static ExtendedDialogResult ShowMessage(
            Form form, string msg, bool isWarning, bool enablePersistence)
        {
            //Show the DialogForm to the user
            if (!form.IsOnUiThread())
                return (ExtendedDialogResult)form.ForceOnUiThread(
                    new Func<Form, string, bool, bool, ExtendedDialogResult>(ShowMessage), ExtendedDialogResult.No,
                    form, msg, isWarning, enablePersistence);

            try
            {
                using (var form2 = new DialogForm(msg, isWarning ? DialogImageList.DialogImages.Warning : DialogImageList.DialogImages.Information))
                {
                    if (enablePersistence)
                        form2.layoutItemPersistMessage.ContentVisible = true;

                    bool bYes = form2.ShowDialog() == DialogResult.OK;
                    if (bYes)
                        return enablePersistence && form2.ckPersistMessage.Checked 
                            ? ExtendedDialogResult.OkPersist : ExtendedDialogResult.OK;
                    return ExtendedDialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                Logging.HandleSilent(ex, "DialogForm ShowMessage: could not show DialogForm");
                return ToExtendedDialogResult(MessageBox.Show(msg,
                    isWarning ? Properties.Resources.WarningForm_Title : Properties.Resources.InfoForm_Title,
                    MessageBoxButtons.OK, isWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Information));
            }
        }

        /// <summary>
        /// Maps each DialogResult to the same-named ExtendedDialogResult; any unlisted value maps
        /// to None.
        /// </summary>
        private static ExtendedDialogResult ToExtendedDialogResult(DialogResult value)
        {
            switch (value)
            {
                case DialogResult.None:
                    return ExtendedDialogResult.None;
                case DialogResult.OK:
                    return ExtendedDialogResult.OK;
                case DialogResult.Cancel:
                    return ExtendedDialogResult.Cancel;
                case DialogResult.Abort:
                    return ExtendedDialogResult.Abort;
                case DialogResult.Ignore:
                    return ExtendedDialogResult.Ignore;
                case DialogResult.Retry:
                    return ExtendedDialogResult.Retry;
                case DialogResult.Yes:
                    return ExtendedDialogResult.Yes;
                case DialogResult.No:
                    return ExtendedDialogResult.No;
                default:
                    return ExtendedDialogResult.None;
            }
        }
        #endregion

        /// <summary>
        /// Opens the clicked link's target, taken from the HTML in lblMessage, through the shell.
        /// </summary>
        private void lblMessage_HyperlinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e)
        {
            System.Diagnostics.Process.Start(e.Link);
        }
    }
}
