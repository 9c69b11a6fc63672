/*
 * Shows a bitmap that follows the mouse during a drag, using the comctl32 ImageList drag functions
 * with the desktop as the lock window. Construction puts the bitmap in a one-image ImageList and
 * starts the drag at once. A low-level mouse hook installed at that point calls DragMove on every
 * mouse event, so the image tracks the cursor without help from the caller. SetNewImage swaps the
 * picture mid-drag, and Dispose or the finalizer ends the drag and removes the hook.
 * CreateDragImage builds a label image for a channel id and returns an instance that is already
 * dragging.
 */
using qualelia.Client.Data;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace qualelia.View.Utility {
    public class DragImage : IDisposable {
        //---------------------------------------------------
        // DLL Imports
        //---------------------------------------------------
        [DllImport("comctl32", EntryPoint = "ImageList_BeginDrag")]
        static extern int ImageList_BeginDrag(IntPtr himlTrack,
           int iTrack, int dxHotspot, int dyHotspot);
        [DllImport("comctl32", EntryPoint = "ImageList_EndDrag")]
        static extern void ImageList_EndDrag();
        [DllImport("comctl32", EntryPoint = "ImageList_DragEnter")]
        static extern int ImageList_DragEnter(IntPtr hwndLock,
           int X, int Y);
        [DllImport("comctl32", EntryPoint = "ImageList_DragLeave")]
        static extern int ImageList_DragLeave(IntPtr hwndLock);
        [DllImport("comctl32", EntryPoint = "ImageList_DragMove")]
        static extern int ImageList_DragMove(int X, int Y);
        [DllImport("comctl32", EntryPoint = "ImageList_DragShowNolock")]
        static extern bool ImageList_DragShowNolock(bool fShow);

        //--------------------------------------------------
        // Hooking
        //--------------------------------------------------
        [StructLayout(LayoutKind.Sequential)]
        class POINT {
            public int x;
            public int y;
        }
        [StructLayout(LayoutKind.Sequential)]
        class MouseHookStruct {
            public POINT pt;
            public int hwnd;
            public int wHitTestCode;
            public int dwExtraInfo;
        }
        [StructLayout(LayoutKind.Sequential)]
        class MouseLLHookStruct {
            public POINT pt;
            public int mouseData;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }
        [StructLayout(LayoutKind.Sequential)]
        class KeyboardHookStruct {
            public int vkCode;
            public int scanCode;
            public int flags;
            public int time;
            public int dwExtraInfo;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall,
              SetLastError = true)]
        private static extern int SetWindowsHookEx(
            int idHook,
            HookProc lpfn,
            IntPtr hMod,
            int dwThreadId
            );

        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall,
              SetLastError = true)]
        private static extern int UnhookWindowsHookEx(
            int idHook
            );

        [DllImport("user32.dll", CharSet = CharSet.Auto,
              CallingConvention = CallingConvention.StdCall)]
        private static extern int CallNextHookEx(
            int idHook,
            int nCode,
            int wParam,
            IntPtr lParam
            );

        delegate int HookProc(int nCode, int wParam, IntPtr lParam);

        [DllImport("user32", EntryPoint = "ToAscii")]
        private static extern int ToAscii(
          int uVirtKey, //[in] Specifies the virtual-key code to be translated.
          int uScanCode, // [in] Specifies the hardware scan code of the key to be translated.
                         // The high-order bit of this value is set if the key is up (not pressed).
          byte[] lpbKeyState, // [in] Pointer to a 256-byte array that contains the current 
                              // keyboard state. Each element (byte) in the array contains the state 
                              // of one key. If the high-order bit of a byte is set, the key is down
                              // (pressed). The low bit, if set, indicates that the key is toggled on.
          byte[] lpwTransKey, // [out] Pointer to the buffer that receives the translated key value.
          int fuState // [in] Specifies whether a menu is active. This parameter must be 1 if 
                      //a menu is active, or 0 otherwise.
       );

        [DllImport("user32", EntryPoint = "GetKeyboardState")]
        private static extern int GetKeyboardState(byte[] pbKeyState);

        [DllImport("user32.dll", CharSet = CharSet.Auto,
              CallingConvention = CallingConvention.StdCall)]
        private static extern short GetKeyState(int vKey);


        private const int WH_MOUSE_LL = 14;
        private const int WH_KEYBOARD_LL = 13;
        //--------------------------------------------------    
        private const int WH_MOUSE = 7;
        private const int WH_KEYBOARD = 2;
        private const int WM_MOUSEMOVE = 0x200;
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_RBUTTONDOWN = 0x204;
        private const int WM_MBUTTONDOWN = 0x207;
        private const int WM_LBUTTONUP = 0x202;
        private const int WM_RBUTTONUP = 0x205;
        private const int WM_MBUTTONUP = 0x208;
        private const int WM_LBUTTONDBLCLK = 0x203;
        private const int WM_RBUTTONDBLCLK = 0x206;
        private const int WM_MBUTTONDBLCLK = 0x209;
        private const int WM_MOUSEWHEEL = 0x20A;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_SYSKEYUP = 0x105;
        private const byte VK_SHIFT = 0x10;
        private const byte VK_CAPITAL = 0x14;
        private const byte VK_NUMLOCK = 0x90;

        //--------------------------------------------------
        // Variables
        //--------------------------------------------------
        private readonly ImageList dragList;
        /// <summary>
        /// The offset within the image that sits under the cursor; the constructor's value is
        /// reused by SetNewImage(Image).
        /// </summary>
        private Point hotspot;

        /// <summary>
        /// True while an ImageList drag begun by this instance is active, which keeps a drag from
        /// being ended twice.
        /// </summary>
        private bool inDrag;
        /// <summary>
        /// Set when a drag begins so that the next DragMove first enters the drag at the cursor
        /// before moving it.
        /// </summary>
        private bool startDrag;
        /// <summary>
        /// The handle returned by SetWindowsHookEx; 0 means no hook is installed.
        /// </summary>
        private int hMouseHook;
        /// <summary>
        /// The hook delegate is kept in a field so the garbage collector cannot collect it while
        /// native code still calls it. Each instance keeps its own delegate.
        /// </summary>
        private HookProc MouseHookProcedure;
        //--------------------------------------------------

        //---------------------------------------------------
        // Public Constructor/Destructor
        //---------------------------------------------------
        public DragImage(Bitmap bmp, Color transparentColor)
           : this(bmp, transparentColor, new Point(0, 0)) {
        }

        /// <summary>
        /// The ImageList size is set to the bitmap's own size so the single image is stored
        /// unscaled, and pixels of transparentColor are drawn see-through.
        /// </summary>
        public DragImage(Bitmap bmp, Color transparentColor, Point hotSpot) {
            hotspot = hotSpot;
            dragList = new ImageList();
            dragList.ImageSize = new Size(bmp.Size.Width, bmp.Size.Height);
            dragList.TransparentColor = transparentColor;
            dragList.Images.Add(bmp);
            // Start the drag automatically
            StartDrag();
        }

        //destructor
        ~DragImage() {
            Dispose(false);
        }
        //---------------------------------------------------
        // Public Methods
        //---------------------------------------------------
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The Dispose and finalizer paths both just end the drag and remove the hook; bDisposing
        /// does not change the work.
        /// </summary>
        private void Dispose(bool bDisposing) {
            CompleteDrag();
        }

        private void StartDrag() {
            // Clear any previous drag
            CompleteDrag();

            // ImageList_BeginDrag returns nonzero on success. On failure no flags are set and no
            // hook is installed, so DragMove and CompleteDrag then do nothing.
            if (0 != ImageList_BeginDrag(dragList.Handle, 0, hotspot.X, hotspot.Y)) {
                inDrag = true;
                startDrag = true;
                InstallMouseHook();
            }
        }

        private void CompleteDrag() {
            if (inDrag) {
                // Leaving with IntPtr.Zero matches the desktop lock used by DragEnter, so the
                // image is removed from the screen before the drag ends.
                ImageList_DragLeave(IntPtr.Zero);
                ImageList_EndDrag();
                UninstallMouseHook(false);
                inDrag = false;
            }
        }

        /// <summary>
        /// Places the image at Cursor.Position in screen coordinates, so it can be called from any
        /// mouse handler as well as from the hook. The first call after a drag begins uses
        /// DragEnter to show the image there.
        /// </summary>
        public void DragMove() {
            if (inDrag) {
                Point pos = Cursor.Position;
                if (startDrag) {
                    ImageList_DragEnter(IntPtr.Zero, pos.X, pos.Y);
                    startDrag = false;
                }
                ImageList_DragMove(pos.X, pos.Y);
            }
        }
        /// <summary>
        /// After BeginDrag the comctl32 drag functions take no image-list handle, so this method
        /// and ShowImage act on whichever drag image is current rather than on one instance.
        /// HideDragImage neither ends the drag nor changes any inDrag flag.
        /// </summary>
        public static void HideDragImage() {
            ImageList_DragLeave(IntPtr.Zero);
        }

        private void InstallMouseHook() {
            if (0 == hMouseHook) {
                // The delegate is stored before SetWindowsHookEx receives it. WH_MOUSE_LL with
                // thread id 0 hooks mouse input for the whole desktop, not just this process's
                // windows.
                MouseHookProcedure = new HookProc(MouseHookProc);
                hMouseHook = SetWindowsHookEx(
                    WH_MOUSE_LL,
                    MouseHookProcedure,
                    Process.GetCurrentProcess().MainModule.BaseAddress,
                    0);

                // On failure hMouseHook stays 0, so the image moves only when DragMove is called
                // directly, and a later InstallMouseHook can try again.
                if (0 == hMouseHook) {
                    Marshal.GetLastWin32Error();
                    // win32 error
                }
            }

        }

        private void UninstallMouseHook(bool ThrowExceptions) {
            // The handle is reset to 0 whatever UnhookWindowsHookEx returns, so later installs
            // start afresh.
            if (hMouseHook.CompareTo(0) != 0) {
                int intRet = UnhookWindowsHookEx(hMouseHook);
                hMouseHook = 0;
                if ((intRet == 0) && ThrowExceptions) {
                    Marshal.GetLastWin32Error();
                    // win32 error
                }
            }
        }

        private int MouseHookProc(
            int nCode,
            int wParam,
            IntPtr lParam
        ) {
            // A negative nCode means the hook must not handle the event. Every event, including
            // clicks and wheel turns, is still passed on through CallNextHookEx so the other hooks
            // in the chain see it.
            if (nCode >= 0) {
                DragMove();
            }

            return CallNextHookEx(hMouseHook, nCode, wParam, lParam);
        }

        public static void ShowImage(bool bShow) {
            ImageList_DragShowNolock(bShow);
        }

        /// <summary>
        /// Index 0 is the only image the list ever holds.
        /// </summary>
        public Image CurrentImage {
            get {
                return dragList.Images[0];
            }
        }
        public void SetNewImage(Image img) {
            SetNewImage(img, hotspot.X, hotspot.Y);
        }
        /// <summary>
        /// Ends the native drag without removing the mouse hook, rebuilds the list at the new
        /// image's size and begins again. It then moves the image at once so the new picture
        /// appears at the cursor. hotX and hotY are not stored in hotspot.
        /// </summary>
        public void SetNewImage(Image img, int hotX, int hotY) {
            if (inDrag) {
                ImageList_DragLeave(IntPtr.Zero);
                ImageList_EndDrag();
                inDrag = false;
            }
            dragList.Images.Clear();
            dragList.ImageSize = new Size(img.Size.Width, img.Size.Height);
            dragList.Images.Add(img);
            if (0 != ImageList_BeginDrag(dragList.Handle, 0, hotX, hotY)) {
                inDrag = true;
                startDrag = true;
            }
            DragMove();
        }

        /// <summary>
        /// Renders the parser's display name, or the raw id when no parser is given, beside the
        /// parser's optional icon on a magenta background. The result is wrapped in a DragImage
        /// whose hotspot is the left edge at half height.
        /// </summary>
        public static DragImage CreateDragImage(IChannelIdParser idParser, string id) {
            string str = id;
            Image img = null;
            if (idParser != null) {
                str = idParser.GetDisplayName(id);
                img = idParser.GetImage(id);
            }

            Graphics g = Graphics.FromHwnd(IntPtr.Zero);
            var size = g.MeasureString(str, SystemFonts.DefaultFont);
            // Worked sizes: text measuring 80.3 by 13.2 becomes 81 by 14. With a 16 by 16 icon the
            // width grows to 81 + 16 + 2 = 99 and the height to 16, and the text rectangle starts
            // at x = 18 with the full height.
            float width = (float)Math.Ceiling(size.Width);
            float height = (float)Math.Ceiling(size.Height);
            var textRect = new RectangleF(0f, 0, width, height);
            if (img != null) {
                width += img.Width + 2;
                height = Math.Max(height, img.Height);
                textRect.X += img.Width + 2;
                textRect.Height = height;
            }
            // Each side is capped at 255 pixels, so longer labels are clipped; the screen Graphics
            // passed in sets the bitmap's resolution.
            Bitmap bmp = new Bitmap((int)Math.Min(255, width), (int)Math.Min(255, height), g);
            g.Dispose();
            Graphics g2 = Graphics.FromImage(bmp);
            // Antialiased text would blend with the magenta fill into edge pixels that are not
            // exactly magenta and so would not be transparent. One-bit rendering keeps every pixel
            // either text or background.
            g2.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            g2.FillRectangle(Brushes.Magenta, 0, 0, bmp.Width, bmp.Height);
            if (img != null)
                g2.DrawImageUnscaled(img, 0, 0);
            var fmt = new StringFormat();
            // Centers the text horizontally within textRect only; vertical alignment stays at the
            // top.
            fmt.Alignment = StringAlignment.Center;
            g2.DrawString(str, SystemFonts.DefaultFont, SystemBrushes.WindowText, textRect, fmt);
            g2.Dispose();
            // Magenta here must match the fill above, since it marks the transparent pixels.
            return new DragImage(bmp, Color.Magenta, new Point(0, bmp.Height / 2));
        }
    }
}
