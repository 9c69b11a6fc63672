using System;
using System.Runtime.InteropServices;

namespace qualelia.View.Utility
{
    /// <summary>
    /// Class to get the user idle time
    /// </summary>
    public static class IdleTimer
    {
        /// <summary>
        /// Used to determine the last user action
        /// </summary>
        /// <remarks>
        /// User action is a key- or mouse-action.
        /// It is NOT the last event in the software.
        /// All software events are excluded.
        /// </remarks>
        /// <param name="plii"></param>
        /// <returns></returns>
        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// GetTickCount is a 32-bit millisecond counter that wraps after about 49.7 days, the same
        /// unit and width as dwTime.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint GetTickCount();

        // Data structure for GetLastInputInfo containing the tick count of the last input
        private struct LASTINPUTINFO
        {
            /// <summary>
            /// cbSize must hold the struct size before the call, or GetLastInputInfo fails.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public int cbSize;
            [MarshalAs(UnmanagedType.U4)]
            public uint dwTime;

            /// <summary>
            /// Computed once; for two 4-byte fields this is 8.
            /// </summary>
            public static readonly int SizeOf = Marshal.SizeOf(typeof(LASTINPUTINFO));
        }

        /// <summary>
        /// Reset the idle timer
        /// </summary>
        /// <remarks>
        /// <para>Calling this function does not reset the user action time (<see cref="GetIdleSeconds"/>).
        /// This is just a helper to give a reference.</para>
        /// <para>Used to avoid checking it several times in a row.
        /// Every time we enter the software again we <see cref="Reset"/> and use the previous result from <see cref="GetIdleSeconds"/></para>
        /// </remarks>
        /// <returns></returns>
        public static uint Reset()
        {
            return GetTickCount();
        }

        /// <summary>
        /// Calculates the amount of seconds the user is idle based on last action.
        /// </summary>
        /// <remarks>
        /// The Idle Time is based on the plugin change timespan.
        /// When this function is used most part of the time there is still action from the user,
        /// this especially regarding the swap of the plugins based on the layout switching
        /// </remarks>
        /// <returns>Idle time of the user in seconds</returns>
        public static int GetIdleSeconds(uint tickCount = 0)
        {
            // Stays 0 when GetLastInputInfo fails, so a failed query reports the user as active.
            uint idleSeconds = 0;

            var lastInputInfo = new LASTINPUTINFO();
            // The struct is passed by reference, so the callee sees this preset size.
            lastInputInfo.cbSize = LASTINPUTINFO.SizeOf;
            lastInputInfo.dwTime = 0;

            uint currentTickCount = GetTickCount(); // Current tick count of the pc
            if (GetLastInputInfo(ref lastInputInfo)) // Get user action time
            {
                // Calc idle time
                uint relativeTick = Math.Max(tickCount,lastInputInfo.dwTime); // Use the reset time in case the action timer is smaller
                // Guards against unsigned underflow when the reference tick lies ahead of the
                // current tick, for example after the counter wraps.
                if (currentTickCount>relativeTick)
                {
                    // Example: current 125000, last input 120000, reset 0 gives 5000 ms, returned
                    // as 5 seconds.
                    idleSeconds = currentTickCount - relativeTick;
                }
                else
                {
                    idleSeconds = 0;
                }
            }

            // Integer division truncates, so anything under 1000 ms reports 0 seconds.
            return (int) (idleSeconds/1000);
        }
    }
}
