/*
 * Reads and writes the application's settings and camera list in the registry. It swallows
 * registry exceptions, so each getter falls back to a default and each setter fails silently. Most
 * values live under the app key in HKCU through GetRegValue and SetRegValue. Autostart is an HKLM
 * Run value holding the executable path, and the first-run flag is read from the app key under
 * HKLM. Cameras are stored as numbered triples CamName_n, CamPort_n and CamId_n, written by
 * SaveToRegistry and read back by LoadFromRegistry in index order.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace qualelia.CaptureCAM.HMI
{
    public static class RegistryHelper
    {
        static string AutoRunPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
        static string AutoRunValue = "garreNix-HMI";
        static string AppPath =     @"Software\qualelia\garreNix-HMI";
        static string FirstRunValue = "FirstRun";

        public static int GetPortNr()
        {
            // PortNr must be a DWORD: the unboxing cast below runs outside GetRegValue's exception
            // handling, so any other stored type throws to the caller.
            object obj = GetRegValue(AppPath, "PortNr");
            if (obj != null)
                return (int)obj;
            return 9191;
        }

        public static bool GetDisableAero()
        {
            object obj = GetRegValue(AppPath, "DisableAero");
            // Convert.ToBoolean accepts a DWORD, where nonzero means true, or the string
            // "True"/"False". SetDisableAero passes a bool, which RegistryKey.SetValue stores as
            // that string.
            if (obj != null)
                return Convert.ToBoolean(obj);
            return false;
        }

        public static bool GetAutoStart()
        {
            bool bResult = false;
            RegistryKey key = null;
            try
            {
                // Only the presence of the Run value is checked, not whether it points at this
                // executable.
                key = Registry.LocalMachine.OpenSubKey(AutoRunPath);
                if (key == null)
                    return bResult;
                bResult = key.GetValue(AutoRunValue) != null ;
            }
            catch (Exception)
            {
            }
            if (key != null)
                key.Close();
            return bResult;
        }

        public static int GetPdaPortNr()
        {
            object obj = GetRegValue(AppPath, "PdaPortNr");
            if (obj != null)
                return (int)obj;
            return 9892;
        }

        public static bool GetEnablePda()
        {
            object obj = GetRegValue(AppPath, "EnablePda");
            if (obj != null)
                return Convert.ToBoolean(obj);
            return false;
        }

        /// <summary>
        /// Reads camera triples from index 0 upward and stops at the first index whose name is
        /// missing or whose port is not positive. Example: CamName_0 with CamPort_0 = 5000 followed
        /// by no CamName_1 yields one camera. Any exception, such as a non-DWORD port, discards the
        /// cameras read so far and yields an empty list.
        /// </summary>
        public static void LoadFromRegistry(out List<HMICameraInfo> currList)
        {
            RegistryKey rk = null;
            try
            {
                rk = Registry.CurrentUser.OpenSubKey(AppPath);
                if (rk == null)
                {
                    currList = new List<HMICameraInfo>();
                    return;
                }
                int id = 0;
                currList = new List<HMICameraInfo>();
                while (true)
                {
                    String sName = (String)rk.GetValue("CamName_" + id, null);
                    // The default of -1 makes a missing port end the loop. CamId below falls back
                    // to the slot index.
                    int iPort = (int)rk.GetValue("CamPort_" + id, -1);
                    int index = (int)rk.GetValue("CamId_" + id, id);
                    if (sName != null && iPort > 0)
                        currList.Add(new HMICameraInfo(sName, iPort) { CameraIndex = index });
                    else
                        break;
                    id++;
                }
            }
            catch (Exception)
            {
                currList = new List<HMICameraInfo>();
            }
            if (rk != null)
                rk.Close();
        }

        public static bool IsFirstRun()
        {
            bool bFirstRun = false;
            RegistryKey rk = null;
            try
            {
                // The key is opened writable so the flag can be cleared. If it can't be opened for
                // writing, the exception is swallowed and false is returned.
                rk = Registry.LocalMachine.OpenSubKey(AppPath, true);
                if (rk == null)
                    return bFirstRun;
                object obj = rk.GetValue(FirstRunValue);
                // Only a DWORD equal to 1 counts; a string "1" does not. Resetting the value to 0
                // makes this report true at most once.
                bFirstRun = (obj != null && obj is int && Convert.ToInt32(obj) == 1);
                if (bFirstRun)
                    rk.SetValue(FirstRunValue, 0);
            }
            catch (Exception) { }
            if (rk != null)
                rk.Close();
            return bFirstRun;
        }

        /// <summary>
        /// Reads from HKCU only. Returns null when the key or value is missing, or on any error.
        /// </summary>
        public static object GetRegValue(string path, string name)
        {
            object obj = null;
            RegistryKey rk = null;
            try
            {
                rk = Registry.CurrentUser.OpenSubKey(path);
                if (rk == null)
                    return obj;
                obj = rk.GetValue(name);
            }
            catch (Exception) { }
            if (rk != null)
                rk.Close();
            return obj;
        }

        public static void SetPortNr(int portNr)
        {
            SetRegValue(AppPath, "PortNr", portNr);
        }

        public static void SetDisableAero(bool bDisableAero)
        {
            SetRegValue(AppPath, "DisableAero", bDisableAero);
        }

        /// <summary>
        /// Returns false when the write fails (the Run key is created where it is missing, as on Mono). DeleteValue with false
        /// does not throw for an absent value, so disabling twice still returns true.
        /// </summary>
        public static bool SetAutoStart(bool bAutoStart)
        {
            RegistryKey key = null;
            try
            {
                key = Registry.LocalMachine.CreateSubKey(AutoRunPath);
                if (key == null)
                    return false;
                if (bAutoStart)
                    key.SetValue(AutoRunValue, Application.ExecutablePath);
                else
                    key.DeleteValue(AutoRunValue,false);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (key != null)
                    key.Close();
            }        
        }

        public static void SetPdaPortNr(int portNr)
        {
            SetRegValue(AppPath, "PdaPortNr", portNr);
        }

        public static void SetEnablePda(bool bEnablePda)
        {
            SetRegValue(AppPath, "EnablePda", bEnablePda);
        }

        /// <summary>
        /// Writes entries 0 to Count-1, then deletes leftover triples from index Count upward until
        /// a name is missing, so LoadFromRegistry won't pick up stale cameras. Example: 3 stored
        /// cameras saved as a 1-item list writes slot 0, deletes slots 1 and 2, and stops at 3.
        /// </summary>
        public static void SaveToRegistry(List<HMICameraInfo> infoList)
        {
            // A null list leaves the registry untouched, while an empty list removes every stored
            // camera.
            if (infoList == null) return;
            RegistryKey key = null;
            try
            {
                key = Registry.CurrentUser.CreateSubKey(AppPath);
                if (key == null)
                    return;
                int id = 0;
                for (id = 0; id < infoList.Count; id++)
                {
                    key.SetValue("CamName_" + id, infoList[id].CameraName);
                    key.SetValue("CamPort_" + id, infoList[id].DataPort);
                    key.SetValue("CamId_" + id, infoList[id].CameraIndex);
                }
                while (true)
                {
                    if (key.GetValue("CamName_" + id, null) != null)
                    {
                        key.DeleteValue("CamName_" + id, false);
                        key.DeleteValue("CamPort_" + id, false);
                        key.DeleteValue("CamId_" + id, false);
                        id++;
                    }
                    else
                        break;
                }
            }
            catch (Exception)
            {
            }
            if (key != null)
                key.Close();
        }

        /// <summary>
        /// Creates the HKCU key when it is missing. The stored value kind follows the runtime type:
        /// int becomes a DWORD, and other types such as bool are stored as strings.
        /// </summary>
        public static void SetRegValue(string path, string name, object value)
        {
            RegistryKey rk = null;
            try
            {
                rk = Registry.CurrentUser.CreateSubKey(path);
                if (rk == null)
                    return;
                rk.SetValue(name, value);
            }
            catch (Exception){}
            if (rk != null)
                rk.Close();            
        }
    }
}
