/*
 * Window message numbers: three custom codes at WM_USER plus 1, 2 and 3, and the standard
 * WM_COPYDATA (0x4A).
 */
namespace qualelia.CaptureCAM.Utility.WinAPI
{
    public static class qualeliaMessages
    {
        private const int WM_USER = 0x0400;

        public static int WM_QUALELIA_SERVICEMGR_ERROR = WM_USER + 1;

        public static int WM_QUALELIA_SERVICEMGR_PROGRESS = WM_USER + 2;

        public static int WM_QUALELIA_SERVICEMGR_FINISH = WM_USER + 3;

        public static int WM_COPYDATA = 0x4A;
    }
}
