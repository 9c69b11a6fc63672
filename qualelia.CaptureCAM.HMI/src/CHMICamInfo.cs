using System;
using System.IO;

namespace qualelia.CaptureCAM.HMI
{
    public class CHMICamInfo
    {
        public static Version GetVersion()
        {
            try
            {
                return typeof(CHMICamInfo).Assembly.GetName().Version;
            }
            catch (Exception)
            {}
            return null;
        }

        public static string GetVersionString()
        {
            return GetVersion().ToString(3);
        }

        public static string GetDirectory()
        {
            try
            {
                return Path.GetDirectoryName(typeof(CHMICamInfo).Assembly.Location);
            }
            catch (Exception)
            {}
            // "?" stands in when the folder cannot be read.
            return "?";
        }

        public static bool IsVistaOrWin7()
        {
            Version os = Environment.OSVersion.Version;
            // Matches only major 6 with minor 0 or 1; 6.2 and later or major 10 return false.
            return (os.Major == 6 && (os.Minor == 0 || os.Minor == 1));
        }
    }
}
