/*
 * Reads and writes Windows registry values for the CAM tools: install flags and directories from
 * the machine-wide uninstall keys, per-user acceptance flags for persisted messages, and general
 * settings under the product key. PersistedMessageFactory loads the messages once through
 * RegistryHelper and caches them, and writes any newly requested code back as not accepted.
 * RegistryHelper's static methods all go through one lazily created instance, which records
 * platform and process bitness so reads can pick the 32- or 64-bit registry view. Failures are
 * logged silently and become null, false or default results instead of exceptions.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using qualelia.Logging;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// A message code paired with whether the user has accepted it; IsAccepted starts false until
    /// set.
    /// </summary>
    public class PersistedMessage
    {
        public string Code { get; set; }
        public bool IsAccepted { get; set; }

        public PersistedMessage(string code)
        {
            Code = code;
        }
    }

    public static class PersistedMessageFactory
    {
        private static List<PersistedMessage> _messages;
        /// <summary>
        /// Loaded from the registry on first access and kept for the life of the process; if the
        /// read fails, an empty list is cached instead, so later accesses do not retry the
        /// registry.
        /// </summary>
        public static List<PersistedMessage> Messages
        {
            get
            {
                if (_messages != null) return _messages;

                        if (!RegistryHelper.GetPersistedMessages(out _messages))
                    _messages = new List<PersistedMessage>();

                return _messages;
            }
        }

        /// <summary>
        /// Returns the cached message with a matching code, or creates one, stores it as not
        /// accepted (DWord 0) under the current user's key, and adds it to the cache so the next
        /// call finds it; _messages is already set because Messages was read first.
        /// </summary>
        public static PersistedMessage GetMessage(string code)
        {
            var message = Messages.Find(m => m.Code == code);
            if (message != null) return message;

            message = new PersistedMessage(code);
            message.IsAccepted = false;

            RegistryHelper.UpdatePersistedMessage(message);
            _messages.Add(message);

            return message;
        }
    }


    public class RegistryHelper
    {
        private const string UninstallRegPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM";
        private const string PersistedMessagesPath = @"Software\qualelia\qualeliaCapture-CAM\Manager\Persisted Messages";

        private const string RegPath = @"Software\qualelia\qualeliaCapture-CAM\";
        private const string EncoderInstalledKey = "Encoder";
        private const string EncoderInstallDirKey = "InstallDirEncoder";
        private const string PlayerInstalledKey = "Player";
        private const string PlayerInstallDirKey = "InstallDir";

        /// <summary>
        /// One instance shared by every static method, created on first use by GetHelper.
        /// </summary>
        private static RegistryHelper _helper;
        private static RegistryHelper GetHelper()
        {
            if (_helper != null) return _helper;

            _helper = new RegistryHelper();
            return _helper;
        }

        /// <summary>
        /// Returns true with the directory only when the Encoder flag in the uninstall key parses
        /// to 1 and InstallDirEncoder is present, both read from the 64-bit view; a flag of "0", a
        /// missing value, or a non-numeric flag (int.Parse throws and the catch below handles it)
        /// all give false and a null directory.
        /// </summary>
        public static bool GetEncoderInstallDir(out string encoderInstallDir)
        {
            var helper = GetHelper();

            try
            {
                var RegInstall = helper.ReadLocalMachine(UninstallRegPath, EncoderInstalledKey, RegView.System64);
                if (RegInstall == null || int.Parse(RegInstall.ToString()) != 1)
                {
                    encoderInstallDir = null;
                    return false;
                }

                RegInstall = helper.ReadLocalMachine(UninstallRegPath, EncoderInstallDirKey, RegView.System64);
                if (RegInstall == null)
                {
                    encoderInstallDir = null;
                    return false;
                }

                encoderInstallDir = RegInstall.ToString();
                return true;
            }
            catch (Exception ex)
            {
                qualelia.Logging.Logging.HandleSilent(ex, "RegistryHelper GetEncoderInstallDir");
            }

            encoderInstallDir = null;
            return false;
        }

        /// <summary>
        /// Same check as for the encoder, but only the flag comes from the main uninstall key; the
        /// directory is read from the Player's own uninstall key.
        /// </summary>
        public static bool GetPlayerInstallDir(out string playerInstallDir)
        {
            var helper = GetHelper();

            try
            {
                var RegInstall = helper.ReadLocalMachine(UninstallRegPath, PlayerInstalledKey, RegView.System64);
                if (RegInstall == null || int.Parse(RegInstall.ToString()) != 1)
                {
                    playerInstallDir = null;
                    return false;
                }

                RegInstall = helper.ReadLocalMachine(
                    @"Software\Microsoft\Windows\CurrentVersion\Uninstall\qualeliaCapture-CAM Player",
                    PlayerInstallDirKey, RegView.System64);

                if (RegInstall == null)
                {
                    playerInstallDir = null;
                    return false;
                }

                playerInstallDir = RegInstall.ToString();
                return true;
            }
            catch (Exception ex)
            {
                qualelia.Logging.Logging.HandleSilent(ex, "RegistryHelper GetPlayerInstallDir");
            }

            playerInstallDir = null;
            return false;
        }

        /// <summary>
        /// Each value under the per-user key becomes one message, with the value name as its code
        /// and its data, turned to text and parsed, counting as accepted when non-zero: a DWord 1
        /// gives true, while a null or non-numeric value leaves 0 and gives false. Returns false
        /// with null when the key cannot be enumerated, which includes a key that does not exist.
        /// </summary>
        public static bool GetPersistedMessages(out List<PersistedMessage> messages)
        {
            var helper = GetHelper();

            var rootKey = Registry.CurrentUser;
            var regValues = helper.EnumerateValues(rootKey, PersistedMessagesPath, false);
            if (regValues == null)
            {
                messages = null;
                return false;
            }

            var result = new List<PersistedMessage>(regValues.Count);
            for (var i = 0; i < regValues.Count; i++)
            {
                var message = new PersistedMessage(regValues[i].ValueName);
                var regVal = regValues[i].Value;
                var isAccepted = 0;
                if (regVal != null) int.TryParse(regVal.ToString(), out isAccepted);
                message.IsAccepted = isAccepted != 0;
                result.Add(message);
            }

            messages = result;
            return true;
        }

        /// <summary>
        /// Writes the flag as a DWord, 1 for accepted and 0 otherwise; a null message writes
        /// nothing.
        /// </summary>
        public static void UpdatePersistedMessage(PersistedMessage message)
        {
            if (message == null) return;

            var helper = GetHelper();
            helper.WriteKey(Registry.CurrentUser, PersistedMessagesPath, message.Code, message.IsAccepted ? 1 : 0, false, RegistryValueKind.DWord);
        }



        /// <summary>
        /// Convert.ToInt32 also accepts a numeric string, so a setting stored as text "5" reads as
        /// 5.
        /// </summary>
        public static int ReadIntRegKey(string name, int defaultVal)
        {
            return Convert.ToInt32(ReadObjectRegKey(name, defaultVal));
        }

        /// <summary>
        /// Reads from the machine-wide product key in the process's own view; defaultVal comes back
        /// when the value is absent or the read fails.
        /// </summary>
        public static object ReadObjectRegKey(string name, object defaultVal)
        {
            var helper = GetHelper();
            return helper.ReadKey(Registry.LocalMachine, RegPath, name, false, defaultVal);
        }

        public static void UpdateIntRegKey(string name, object value)
        {
            UpdateObjectRegKey(name, value, RegistryValueKind.DWord);
        }

        /// <summary>
        /// An empty name or a null value writes nothing.
        /// </summary>
        public static void UpdateObjectRegKey(string name, object value, RegistryValueKind type)
        {
            if ("".Equals(name) || value == null) return;
            var helper = GetHelper();
            helper.WriteKey(Registry.LocalMachine, RegPath, name, value, false, type);
        }

        #region Private Utils

        /// <summary>
        /// Which registry view a read should use; Default means the process's own view.
        /// </summary>
        public enum RegView
        {
            Default,
            System32,
            System64,
        }

        /// <summary>
        /// Bitness is detected once here; ReadLocalMachine uses both flags to tell whether a
        /// requested view differs from the process's own.
        /// </summary>
        private RegistryHelper()
        {
            is64BitPlatform = EnvironmentChecker.Is64BitPlatform(out is64BitProcess);
        }

        private readonly bool is64BitProcess;
        private readonly bool is64BitPlatform;


        private object ReadLocalMachine(string regpath, string regkey)
        {
            return ReadLocalMachine(regpath, regkey, RegView.Default);
        }

        /// <summary>
        /// Opens an explicit base key only when the requested view differs from the process's own:
        /// System32 from a 64-bit process, or System64 from a 32-bit process on a 64-bit OS. Every
        /// other case, including any read on a 32-bit OS, uses Registry.LocalMachine. bClose marks
        /// a base key opened here so ReadKey disposes it, while the shared Registry.LocalMachine
        /// stays open.
        /// </summary>
        private object ReadLocalMachine(string regpath, string regkey, RegView view)
        {
            RegistryKey rootKey = null;
            bool bClose = false;

            if (!is64BitPlatform)
            {
                rootKey = Registry.LocalMachine;
            }
            else
            {
                if (is64BitProcess)
                {
                    if (view == RegView.System32)
                    {
                        rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                        bClose = true;
                    }
                    else
                    {
                        rootKey = Registry.LocalMachine;
                    }
                }
                else
                {
                    if (view == RegView.System64)
                    {
                        rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                        bClose = true;
                    }
                    else
                    {
                        rootKey = Registry.LocalMachine;
                    }

                }
            }

            return ReadKey(rootKey, regpath, regkey, bClose);
        }

        private object ReadKey(RegistryKey rootKey, string regpath, string regkey, bool bCloseRoot, object defaultVal = null)
        {
            object result = defaultVal;
            try
            {
                // A missing subkey is created before reading, so a first read can leave an empty
                // key behind; if neither step yields a key, defaultVal is returned.
                var key = rootKey.OpenSubKey(regpath, false) ??
                          rootKey.CreateSubKey(regpath);
                result = key == null ? defaultVal : key.GetValue(regkey, defaultVal);
            }
            catch (Exception ex)
            {
                qualelia.Logging.Logging.HandleSilent(ex, "RegistryHelper Read");
            }
            finally
            {
                // Runs even when the read throws, so a base key opened by ReadLocalMachine is
                // released in every case.
                if (bCloseRoot) rootKey.Dispose();
            }
            return result;
        }

        /// <summary>
        /// One value name with its data as returned by GetValue.
        /// </summary>
        private class RegValue
        {
            public string ValueName { get; set; }
            public object Value { get; set; }
        }

        /// <summary>
        /// Opens the subkey read-only and collects every value with its data; a missing subkey
        /// leaves key null, so the catch logs the error and null is returned.
        /// </summary>
        private List<RegValue> EnumerateValues(RegistryKey rootKey, string regpath, bool bCloseRoot)
        {
            try
            {
                using (var key = rootKey.OpenSubKey(regpath, false))
                {
                    var result = new List<RegValue>();
                    var valueNames = key.GetValueNames();
                    foreach (var valueName in valueNames)
                    {
                        result.Add(new RegValue
                        {
                            ValueName = valueName,
                            Value = key.GetValue(valueName)
                        });
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                qualelia.Logging.Logging.HandleSilent(ex, "RegistryHelper EnumerateSubkeys");
                return null;
            }
            finally
            {
                if (bCloseRoot) rootKey.Dispose();
            }
        }

        private void WriteKey(RegistryKey rootKey, string regpath, string regkey, object value, bool bCloseRoot, RegistryValueKind valuetype)
        {
            try
            {
                // Registry.SetValue takes a full key path, so rootKey's name (such as
                // HKEY_CURRENT_USER) is joined with regpath, and SetValue creates the key if
                // needed; because the key is found by name, the write uses the process's own
                // registry view.
                Registry.SetValue(string.Format("{0}\\{1}", rootKey, regpath), regkey, value, valuetype);
            }
            catch (Exception ex)
            {
                qualelia.Logging.Logging.HandleSilent(ex, "RegistryHelper WriteKey");
            }
            finally
            {
                if (bCloseRoot) rootKey.Dispose();
            }
        }

        #endregion
    }
}
