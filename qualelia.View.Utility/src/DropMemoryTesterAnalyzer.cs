/*
 * Estimates whether adding data of a given size would push the process working set past fixed
 * limits. In the middle band it asks the user whether to continue.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace qualelia.View.Utility
{
    public static class DropMemoryTesterAnalyzer
    {
        public static int MaxProcessMemoryMb = 2048; //max 4GB for 64-BIT OSs, max 2GB for 32-bit OSs
        /// <summary>
        /// Both limits are computed once at type initialization: 0.9 × 2048 gives 1843 and 0.75 ×
        /// 2048 gives 1536. Assigning MaxProcessMemoryMb later does not change them.
        /// </summary>
        public static int ForbiddenLimitMb   = (int) (0.9 * MaxProcessMemoryMb);
        public static int QuestionableLimitMb = (int) (0.75 * MaxProcessMemoryMb);
        public enum DropAcceptibility
        {
            OK,
            QUESTIONABLE,
            FORBIDDEN
        }
        public static DropAcceptibility CheckDrop(long additionalMb)
        {
            Process proc = Process.GetCurrentProcess();
            // The working set is converted from bytes to whole megabytes by integer division. For
            // example, 1500 MB in use plus 100 requested is 1600, which is above 1536 but not
            // above 1843, so the result is QUESTIONABLE.
            if (proc.WorkingSet64 / 1024 / 1024 + additionalMb > ForbiddenLimitMb)
                return DropAcceptibility.FORBIDDEN;
            if (proc.WorkingSet64 / 1024 / 1024 + additionalMb > QuestionableLimitMb)
                return DropAcceptibility.QUESTIONABLE;
            return DropAcceptibility.OK;
        }
        ///<summary>
        /// Tests if the drop (of size memoryDataPerSignalMb * nrOfSignals) is possible
        ///</summary>
        ///<returns>True if it is ok to drop a number of signals</returns>
        public static bool TestDrop(int memoryDataPerSignalMb, int nrSignals)
        {
            switch (CheckDrop(nrSignals * memoryDataPerSignalMb))
            {
                // Only a Yes answer accepts a questionable drop.
                case DropAcceptibility.QUESTIONABLE:
                    return (System.Windows.Forms.MessageBox.Show(Properties.Resources.DropMemoryTesterSoftWarning, "qualeliaAnalyzer",
                                               MessageBoxButtons.YesNo,
                                               MessageBoxIcon.Exclamation) == DialogResult.Yes);
                case DropAcceptibility.FORBIDDEN:
                    return false;
                default:
                    return true;
            }
        }
    }
}
