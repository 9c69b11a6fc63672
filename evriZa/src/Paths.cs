/*
 * Builds the install, log and config locations used by the rest of the tool. CCamInstallDir reads
 * the same uninstall InstallDir value from the 32-bit and 64-bit registry views, where the
 * platform has both, and packs the results into an InstallDirData. Every per-user path derives
 * from AppDataDir, which picks local or roaming application data by OS major version, so changing
 * it moves every log, config and layout path below it. InstallDirData then turns the stored
 * install dirs into a Server folder path and an InstallHistory.txt path one level up.
 */
using System;
using System.IO;
using Microsoft.Win32;
using qualelia.CaptureCAM.Utility;

namespace qualelia.evriZa
{
    internal static class Paths
    {
        
        #region CCam

        /// <summary>
        /// On a platform the checker reports as not 64-bit, only InstallDir32 is filled and
        /// InstallDir64 stays null. Otherwise the default Registry.LocalMachine view fills the
        /// field chosen by the is64Bit out flag. The opposite view is opened explicitly with
        /// OpenBaseKey and disposed right after its value is read.
        /// </summary>
        internal static InstallDirData CCamInstallDir
        {
            get 
            {
                bool is64Bit;

                bool is64BitPlatform = EnvironmentChecker.Is64BitPlatform(out is64Bit);

                string keyName = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM";
                string valueName = @"InstallDir";

                if (!is64BitPlatform)
                    return new
                    InstallDirData
                    {
                        InstallDir64 = null,
                        InstallDir32 = (string)Helpers.GetRegValue(Registry.LocalMachine, keyName, valueName)
                    };
                else if (is64Bit)
                {
                    var installDir = new InstallDirData
                    {
                        InstallDir64 = (string)Helpers.GetRegValue(Registry.LocalMachine, keyName, valueName)
                    };

                    using (RegistryKey hklm32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                    {
                        installDir.InstallDir32 = (string)Helpers.GetRegValue(hklm32, keyName, valueName);
                    }
                    return installDir;
                }
                else
                {
                    var installDir =
                    new InstallDirData
                    {
                        InstallDir32 = (string)Helpers.GetRegValue(Registry.LocalMachine, keyName, valueName)
                    };

                    using (RegistryKey hklm64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                    {
                        installDir.InstallDir64 = (string)Helpers.GetRegValue(hklm64, keyName, valueName);
                    }
                    return installDir;
                }
            }
        }

        private static string AppDataDir
        {
            get 
            {
                // Major version 6 and later use the local, non-roaming application data folder;
                // earlier versions fall back to the roaming ApplicationData folder.
                if (Environment.OSVersion.Version.Major >= 6)
                    return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                else
                    return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }

        #region ScreenCam
        private static string ScreenCamAppDataDir
        {
            get
            {
                // Any exception while building the path gives an empty string, and ScreenCamLogDir
                // then becomes just "\Log".
                try
                {
                    return AppDataDir + "\\qualelia\\qualeliaCapture-ScreenCam";
                }
                catch (System.Exception)
                {
                }
                return string.Empty;
            }
        }

        internal static string ScreenCamLogDir
        {
            get
            {
                return ScreenCamAppDataDir + "\\Log";
            }
        }
        #endregion

        internal static string CCamAppDataDir
        {
            get
            {
                // This has the same fallback as ScreenCamAppDataDir: an exception yields an empty
                // string, so every Manager, Player, Server and Encoder path below becomes a bare
                // suffix such as "\Manager\Log".
                try
                {
                    return AppDataDir + "\\qualelia\\qualeliaCapture";
                }
                catch (System.Exception)
                {
                }
                return string.Empty;
            }
        }

        #region Manager
        
        internal static string CCamMgrLogDir
        {
            get
            {
                return CCamAppDataDir + @"\Manager\Log";
            }
        }

        internal static string CCamMgrMemDiagDir
        {
            get
            {
                return CCamAppDataDir + @"\Manager\MEMDIAG";
            }
        }

        internal static string CCamMgrLiveConfig
        {
            get
            {
                return CCamAppDataDir + @"\Manager\liveconfig.xml";
            }
        }

        internal static string CCamMgrConfig
        {
            get
            {
                return CCamAppDataDir + @"\Manager\ManagerConfig.xml";
            }
        }

        internal static string CCamMgrCurrentLayout
        {
            get
            {
                return CCamAppDataDir + @"\Manager\CurrentLayout.ccl";
            }
        }
        #endregion

        #region PLAYER

        internal static string CCamPlayerLogDir
        {
            get
            {
                return CCamAppDataDir + @"\Log";
            }
        }

        /// <summary>
        /// This is the Log folder under the SYSTEM account profile. On a 64-bit OS it is taken from
        /// SystemX86, e.g.
        /// C:\Windows\SysWOW64\config\systemprofile\AppData\Local\qualelia\qualeliaCapture\Log.
        /// </summary>
        internal static string CCam32BitSystemPlayerLogDir
        {
            get
            {
                string systemAppDataFolder = Environment.GetFolderPath(Environment.Is64BitOperatingSystem ? Environment.SpecialFolder.SystemX86 : Environment.SpecialFolder.System);
                systemAppDataFolder += @"\config\systemprofile\AppData";

                // Only version 6 and later add the Local segment, matching AppDataDir; on older
                // versions the result is ...\systemprofile\AppData\qualelia\qualeliaCapture\Log.
                if (Environment.OSVersion.Version.Major >= 6)
                    systemAppDataFolder += @"\Local";

                return systemAppDataFolder + @"\qualelia\qualeliaCapture\Log";
            }
        }

        #endregion

        #region Server

        internal static string CCamServerStatusLogDir
        {
            get
            {
                return CCamAppDataDir + "\\Server\\Log";
            }
        }
        #endregion

        #region Encoder
        internal static string CCamEncoderLogDir
        {
            get
            {
                return CCamAppDataDir + "\\Encoder\\Log";
            }
        }
        #endregion

        #endregion    
       
    }

    /// <summary>
    /// Holds the install dirs found in each registry view, either of which may be null; the Server
    /// location is derived lazily from whichever one is set.
    /// </summary>
    internal class InstallDirData
    {
        public string InstallDir64 { get; set; }
        public string InstallDir32 { get; set; }

        private string _serverLocation;

        private string ServerLocation
        {
            get
            {
                // Once a non-empty value is cached it is returned, even if InstallDir64 or
                // InstallDir32 is changed afterwards.
                if (!string.IsNullOrEmpty(_serverLocation))
                {
                    return _serverLocation;
                }
                else
                {
                    // The 64-bit dir wins when set. Example: InstallDir64 null and InstallDir32
                    // "C:\App" give "C:\App\Server". When both are empty the result is "\Server",
                    // which is non-empty and is cached too.
                    string baseLocation = string.IsNullOrEmpty(InstallDir64) ? InstallDir32 : InstallDir64;
                    return _serverLocation = baseLocation + @"\Server";
                }
            }
        }

        /// <summary>
        /// Appends path under the Server folder with one backslash, so "bin" gives
        /// "C:\App\Server\bin". A null or empty path returns the Server folder itself with no
        /// trailing separator.
        /// </summary>
        public string GetServerPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return ServerLocation;
            }
            return ServerLocation + "\\" + path;
        }

        /// <summary>
        /// InstallHistory.txt is looked up in the parent of the selected install dir. Example:
        /// "C:\Program Files\qualelia\Capture" gives "C:\Program
        /// Files\qualelia\InstallHistory.txt". The check against index 0 means a separator at
        /// position 0 alone yields no parent.
        /// </summary>
        public bool TryGetInstallHistory(bool for32bit, out string installHistoryPath)
        {
            // for32bit picks which view's dir is used, with no fallback to the other one when it
            // is empty.
            string installDirName = for32bit ? InstallDir32 : InstallDir64;
            try
            {
                if (!string.IsNullOrEmpty(installDirName))
                {
                    int lastIndexofBackSlashChar = installDirName.LastIndexOf(Path.DirectorySeparatorChar);
                    if (lastIndexofBackSlashChar > 0)
                    {
                        string commonInstallDir = installDirName.Substring(0, lastIndexofBackSlashChar);
                        installHistoryPath = Path.Combine(commonInstallDir, "InstallHistory.txt");
                        return true;
                    }
                }
            }
            catch (Exception)
            { }
            // Reached for an empty dir, a dir with no separator or with one only at position 0,
            // and any exception, so the out value is never null.
            installHistoryPath = string.Empty;
            return false;
        }
    }
}
