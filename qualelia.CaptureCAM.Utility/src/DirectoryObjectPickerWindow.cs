/*
 * Shows the Windows Active Directory object picker as a WinForms common dialog and turns the
 * user's choice into ADObject instances. Callers set the scope, object-type and selection
 * properties, then call ShowDialog. RunDialog builds the native init data and the COM picker once,
 * invokes the picker, and hands the returned data object to GetDataObjects, which reads the
 * selection list out of global memory. The COM picker and the init-info wrapper live across runs
 * and are released only by Reset or Dispose, so options changed after the first run are ignored
 * until Reset is called and the options are set again.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace qualelia.CaptureCAM.Utility
{
    public class DirectoryObjectPickerWindow : CommonDialog
    {
        /// <summary>
        /// Owns the DSOP_INIT_INFO handed to the picker; it stays alive as long as the picker does
        /// and is disposed in Reset and Dispose.
        /// </summary>
        private ADInitInfo initInfoWrapper;
        /// <summary>
        /// Set once the picker has been initialized; it keeps InitObjectPickerDialog from building
        /// a second picker.
        /// </summary>
        private bool bInitialized;
        private NativeDSObjectPicker dsObjectPicker;

        /// <summary>
        /// Result of the last run: null when nothing was chosen or the data could not be read.
        /// Entries are filled in order and may be null.
        /// </summary>
        private ADObject[] selectedObjects;

        /// <summary>
        /// Registered clipboard format name under which the picker's data object returns the
        /// selection list.
        /// </summary>
        private const string CFSTR_DSOP_DS_SELECTION_LIST = "CFSTR_DSOP_DS_SELECTION_LIST";

        [DllImport("Kernel32.dll")]
        internal static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("Kernel32.dll")]
        internal static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("Kernel32.dll")]
        internal static extern bool GlobalFree(IntPtr hMem);

        [DllImport("ole32.dll")]
        internal static extern void ReleaseStgMedium(ref STGMEDIUM medium);

        #region public properties

        public ADScope.Scope DefaultScope { get; set; }

        public ADScope.Scope AllowedScope { get; set; }

        public ADScope.ObjectType AllowedObjects { get; set; }

        public string TargetComputerName { get; set; }

        public bool AllowMultiObjectSelection { get; set; }

        public bool TargetComputerIsDC { get; set; }

        /// <summary>
        /// Each get builds a fresh list of only the non-null entries. When the last run produced no
        /// selection, it returns null rather than an empty list.
        /// </summary>
        public List<ADObject> SelectedObjects
        {
            get
            {
                if (this.selectedObjects == null)
                    return null;

                List<ADObject> selObjects = new List<ADObject>();

                foreach (ADObject adobj in this.selectedObjects)
                {
                    if (adobj != null)
                        selObjects.Add(adobj);
                }

                return selObjects;
            }
        }

        #endregion

        #region pre-defined dialog creation

        /// <summary>
        /// Preset for picking one or more users from the default domain; every other option keeps
        /// the value Reset gives it.
        /// </summary>
        public static DirectoryObjectPickerWindow CreateForUsersInDomain()
        {
            DirectoryObjectPickerWindow newDialog = new DirectoryObjectPickerWindow();
            newDialog.AllowedScope = (ADScope.Scope.DefaultDomain);
            newDialog.AllowedObjects = (ADScope.ObjectType.Users);
            newDialog.AllowMultiObjectSelection = true;
            return newDialog;
        }

        /// <summary>
        /// Same preset as above, but for groups instead of users.
        /// </summary>
        public static DirectoryObjectPickerWindow CreateForUserGroupsInDomain()
        {
            DirectoryObjectPickerWindow newDialog = new DirectoryObjectPickerWindow();
            newDialog.AllowedScope = (ADScope.Scope.DefaultDomain);
            newDialog.AllowedObjects = (ADScope.ObjectType.Groups);
            newDialog.AllowMultiObjectSelection = true;
            return newDialog;
        }

        #endregion
        /// <summary>
        /// Reset sets every option to its default, so a new dialog starts in the same state as one
        /// that has been reset.
        /// </summary>
        public DirectoryObjectPickerWindow()
        {
            Reset();
        }

        /// <summary>
        /// FinalReleaseComObject drops every runtime-callable-wrapper reference to the picker at
        /// once, not just one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.initInfoWrapper != null)
                {
                    this.initInfoWrapper.Dispose();
                    this.initInfoWrapper = null;
                }
                if (this.dsObjectPicker != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.dsObjectPicker);
                    this.dsObjectPicker = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true only when the picker reports S_OK. Failures in either initialization or
        /// invocation are logged and give false, leaving selectedObjects null.
        /// </summary>
        protected override bool RunDialog(IntPtr hwndOwner)
        {
            // Cleared first so a cancelled or failed run never exposes the previous selection.
            this.selectedObjects = null;

            if (!this.bInitialized)
            {
                try
                {
                    InitObjectPickerDialog();
                }
                catch (Exception e)
                {
                    Logging.HandleSilent(e, "DirectoryObjectPickerWindow RunDialog InitObjectPickerDialog");
                    return false;
                }
            }

            // Guards against a picker that was never created.
            if (this.dsObjectPicker == null)
                return false;

            try
            {
                IDataObject pdo = null;
                int hr = this.dsObjectPicker.InvokeDialog(hwndOwner, out pdo);
                // The selection is read before hr is checked; GetDataObjects simply returns for a
                // null data object.
                GetDataObjects(pdo);
                return (hr == NativeConstants.S_OK);
            }
            catch (Exception e)
            {
                Logging.HandleSilent(e, "DirectoryObjectPickerWindow RunDialog InvokeDialog");
                return false;
            }
        }

        /// <summary>
        /// Releases the init info and the COM picker and restores every option. This is the only
        /// way, besides Dispose, to make the next RunDialog rebuild the picker with new settings.
        /// </summary>
        public override void Reset()
        {
            this.bInitialized = false;
            if (this.initInfoWrapper != null)
            {
                this.initInfoWrapper.Dispose();
                this.initInfoWrapper = null;
            }
            if (this.dsObjectPicker != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.dsObjectPicker);
                this.dsObjectPicker = null;
            }
            this.selectedObjects = null;
            this.DefaultScope = 0;
            this.AllowedScope = ADScope.AllScopes;
            this.AllowedObjects = ADScope.AllObjectTypes;
            this.TargetComputerName = null;
            this.AllowMultiObjectSelection = true;
            this.TargetComputerIsDC = false;
        }

        private void InitObjectPickerDialog()
        {
            if (this.bInitialized)
                return;

            if (this.dsObjectPicker != null)
                return;

            // The scope array is built from the three option properties. An empty result is
            // rejected because the picker needs at least one scope.
            ADScope.DSOP_SCOPE_INIT_INFO[] scopes = ADScope.CreateScopeInfos(this.DefaultScope,
                                                                             this.AllowedScope,
                                                                             this.AllowedObjects);

            if (scopes == null || scopes.Length == 0)
                throw new Exception("The object picker dialog expects at least one element in the DSOP_SCOPE_INIT_INFO array");

            // Any earlier wrapper is disposed before a new one replaces it.
            if (this.initInfoWrapper != null)
                this.initInfoWrapper.Dispose();
            this.initInfoWrapper = new ADInitInfo();
            ADInitInfo.DSOP_INIT_INFO initInfo = new ADInitInfo.DSOP_INIT_INFO();
            // An empty target computer name is passed as null. The attribute names requested here
            // fix the order of the fetched values GetDataObjects reads: index 0 is sAMAccountName
            // and index 1 is objectSid.
            bool bInitInfoSuccess = this.initInfoWrapper.CreateInitInfo(String.IsNullOrEmpty(this.TargetComputerName) ? null : TargetComputerName,
                                                                   scopes,
                                                                   this.AllowMultiObjectSelection,
                                                                   this.TargetComputerIsDC,
                                                                   new[] { "sAMAccountName", "objectSid" },
                                                                   out initInfo);
            if (!bInitInfoSuccess)
            {
                throw new Exception("Exception occured during memory allocation for the DSOP_INIT_INFO structure");
            }
            // The cast uses as, so if the COM class does not expose the interface the field is
            // null and Initialize throws; RunDialog logs that exception.
            this.dsObjectPicker = new DSObjectPickerRCW() as NativeDSObjectPicker;
            int hr = this.dsObjectPicker.Initialize(ref initInfo);

            // A negative HRESULT means failure; E_INVALIDARG and E_OUTOFMEMORY are turned into
            // exceptions, each with its own message.
            if (hr < 0)
            {
                if (hr == NativeConstants.E_INVALIDARG)
                {
                    throw new Exception("DirectoryObjectPickerWindow InitObjectPickerDialog. The contents of one or more of the members of pInitInfo are invalid.");
                }
                else if (hr == NativeConstants.E_OUTOFMEMORY)
                {
                    throw new Exception("DirectoryObjectPickerWindow InitObjectPickerDialog. A memory allocation error occurred.");
                }
            }

            this.bInitialized = true;
        }

        /// <summary>
        /// Reads a DS_SELECTION_LIST held in an HGLOBAL. The list is a header of two uint counts,
        /// cItems and cFetchedAttributes, followed by cItems DS_SELECTION records laid out back to
        /// back.
        /// </summary>
        private void GetDataObjects(IDataObject dataObject)
        {
            if (dataObject == null)
                return;

            // Asks for the whole content (lindex -1) of the selection-list format, delivered in
            // global memory.
            FORMATETC fmtetc = new FORMATETC();
            fmtetc.cfFormat = DataFormats.GetFormat(CFSTR_DSOP_DS_SELECTION_LIST).Id;
            fmtetc.ptd = IntPtr.Zero;
            fmtetc.dwAspect = (uint)DVASPECT.DVASPECT_CONTENT;
            fmtetc.lindex = -1;
            fmtetc.tymed = (uint)TYMED.TYMED_HGLOBAL;

            STGMEDIUM medium = new STGMEDIUM();
            medium.tymed = (uint)TYMED.TYMED_HGLOBAL;
            medium.hGlobal = IntPtr.Zero;
            medium.pUnkForRelease = null;

            try
            {
                dataObject.GetData(ref fmtetc, ref medium);

                IntPtr pNSL = DirectoryObjectPickerWindow.GlobalLock(medium.hGlobal);

                try
                {
                    DS_SELECTION_LIST NSL = (DS_SELECTION_LIST)Marshal.PtrToStructure(pNSL, typeof(DS_SELECTION_LIST));

                    int itemCnt = (int)NSL.cItems;

                    // With zero items, selectedObjects stays null; the finally blocks still unlock
                    // and free the memory.
                    if (itemCnt <= 0)
                        return;

                    this.selectedObjects = new ADObject[itemCnt];

                    IntPtr pSelPtr = pNSL;
                    // start processing the array of selected data objects after cItems and cFetchedAttributes data fields
                    pSelPtr = IntPtr.Add(pSelPtr, Marshal.SizeOf(typeof(uint)) * 2);

                    for (int i = 0; i < itemCnt; ++i)
                    {
                        // Each record is copied out of native memory and wrapped in an ADObject.
                        DS_SELECTION sel = (DS_SELECTION)Marshal.PtrToStructure(pSelPtr, typeof(DS_SELECTION));
                        this.selectedObjects[i] = new ADObject(sel);

                        // The fetched values are read only when both requested attributes came
                        // back: variants[0] becomes LogonName and variants[1] the SID bytes. If
                        // reading them fails, the error is logged and the item keeps only what
                        // ADObject built from DS_SELECTION.
                        if (NSL.cFetchedAttributes == 2)
                        {
                            try
                            {
                                Object[] variants = Marshal.GetObjectsForNativeVariants(sel.pvarFetchedAttributes, (int)NSL.cFetchedAttributes);
                                this.selectedObjects[i].LogonName = variants[0].ToString();
                                this.selectedObjects[i].SID = (byte[])variants[1];
                            }
                            catch (Exception e)
                            {
                                Logging.HandleSilent(e, "ObjectPickerWindow GetDataObjects - retrieve sAMAccountName value for user {0}",
                                                    this.selectedObjects[i].UserPrincipalName);
                            }
                        }
                        // Moves to the next record. With 3 items, the records start at header end
                        // + 0, + size and + 2 × size.
                        pSelPtr = IntPtr.Add(pSelPtr, Marshal.SizeOf(typeof(DS_SELECTION)));
                    }
                }
                finally
                {
                    // The block is always unlocked. When the medium has no release owner, the
                    // HGLOBAL is freed here and zeroed, so ReleaseStgMedium below is not handed
                    // the freed handle.
                    DirectoryObjectPickerWindow.GlobalUnlock(pNSL);
                    if (medium.pUnkForRelease == null)
                    {
                        DirectoryObjectPickerWindow.GlobalFree(medium.hGlobal);
                        medium.hGlobal = IntPtr.Zero;
                    }
                }
            }
            finally
            {
                // Runs even if GetData throws, releasing whatever the medium still holds.
                DirectoryObjectPickerWindow.ReleaseStgMedium(ref medium);
            }
        }

        /// <summary>
        /// Local copies of the OLE DVASPECT and TYMED values used to fill FORMATETC and STGMEDIUM.
        /// </summary>
        private enum DVASPECT
        {
            DVASPECT_CONTENT = 1,
            DVASPECT_THUMBNAIL = 2,
            DVASPECT_ICON = 4,
            DVASPECT_DOCPRINT = 8,
        }

        [Flags]
        private enum TYMED
        {
            TYMED_HGLOBAL = 1,
            TYMED_FILE = 2,
            TYMED_ISTREAM = 4,
            TYMED_ISTORAGE = 8,
            TYMED_GDI = 16,
            TYMED_MFPICT = 32,
            TYMED_ENHMF = 64,
            TYMED_NULL = 0,
        }
    }
}
