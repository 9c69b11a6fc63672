/*
 * Logging helpers around qualeliaLogger. HandleSilent logs an exception with an optional formatted
 * message and never throws; it relies on FormatMessage, which falls back to the raw format string
 * and logs a dump of the arguments when formatting fails. SetMaximumFileSize reads a size in
 * kilobytes from the registry and applies it to a FileLogger only when the loaded qualeliaLogger
 * assembly is new enough. Every public entry point swallows its own exceptions.
 */
using System;
using System.Text;
using System.Security.Principal;
using System.Reflection;

using qualeliaLogger = qualelia.Logging.qualeliaLogger;
using qualelia.Logging.Loggers;
using Microsoft.Win32;

namespace qualelia.CaptureCAM.Utility
{
    public static class Logging
    {
        /// <summary>
        /// Packs 2.10.0 as major&lt;&lt;16 | minor&lt;&lt;8 | revision: 131072 + 2560 + 0 = 133632.
        /// </summary>
        private const uint MinLoggerVersionUseMaxFile = (2 << 16) | (10 << 8) | (0); // 2.10.0

        /// <summary>
        /// Does nothing for a null exception. Formats the message first, and logs the exception
        /// with the message only when the result is non-empty. Any error from logging itself is
        /// swallowed.
        /// </summary>
        public static void HandleSilent(this Exception ex, string messageFormat, params object[] args)
        {
            if (ex == null)
                return;
            try
            {
                string message = FormatMessage(messageFormat, args);
                if (!string.IsNullOrEmpty(message))
                    qualeliaLogger.Log(ex, message);
                else
                    qualeliaLogger.Log(ex);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns null for a null or empty format. Returns the format unchanged when there are no
        /// arguments, so braces in such text are never parsed. On a format error it logs the
        /// arguments at debug level and returns the raw format.
        /// </summary>
        public static string FormatMessage(string messageFormat, params object[] args)
        {
            string message = null;
            if (!string.IsNullOrEmpty(messageFormat))
            {
                try
                {
                    if (args != null && args.Length > 0)
                        message = string.Format(messageFormat, args);
                    else
                        message = messageFormat;
                }
                catch (Exception)
                {
                    qualeliaLogger.DebugFormat("Unable to format <<{0}>> with these arguments;\r\n{1}", messageFormat, DumpArgs(args));
                    message = messageFormat;
                }
            }

            return message;
        }

        /// <summary>
        /// Sets the maximum log file size to what is specified in the registry
        /// </summary>
        /// <param name="fileLogger">original logger</param>
        public static void SetMaximumFileSize(this FileLogger fileLogger)
        {
            try
            {
                // checking logger version to see if there is a hope to call the log file size
                bool isUseMaxFileSupported = false;
                // Finds the loaded qualeliaLogger by simple name, ignoring case. If it is not
                // loaded, support stays false and nothing is changed.
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    AssemblyName asmName = asm.GetName();
                    if (asmName != null && string.Equals(asmName.Name, "qualeliaLogger", StringComparison.OrdinalIgnoreCase))
                    {
                        Version ver = asmName.Version;
                        isUseMaxFileSupported = (((uint)ver.Major << 16) | ((uint)ver.Minor << 8) | ((uint)ver.Revision)) >= MinLoggerVersionUseMaxFile;
                        break;
                    }
                }

                // The registry work runs inside the try, so a failure there is swallowed and the
                // logger keeps its current settings.
                if (isUseMaxFileSupported)
                    SetMaximumFileSizeSafe(fileLogger);
            }
            catch (Exception)
            {                
            }                       
        }

        private static void SetMaximumFileSizeSafe(FileLogger fileLogger)
        {
            using (RegistryKey configKey = Registry.LocalMachine.OpenSubKey("Software\\qualelia\\qualeliaCapture-CAM", false))
            {
                if (configKey != null)
                {
                    // A missing value reads as 0. ToString plus TryParse accept either a DWORD or
                    // a numeric string value, and anything non-positive or unparsable leaves the
                    // logger unchanged.
                    object keyVal = configKey.GetValue("MaxLogFileSize", 0);
                    int maxLogFileSize = 0;
                    if (keyVal != null && int.TryParse(keyVal.ToString(), out maxLogFileSize) && maxLogFileSize > 0)
                    {
                        fileLogger.UseMaximumFileSize = true;
                        // it looks like we do not have much of an option besides KB
                        int conversion = 1024 * maxLogFileSize;
                        // The product is computed in the default unchecked context. For example,
                        // 2048 KB gives 2,097,152 bytes, while 2,097,152 KB wraps to int.MinValue,
                        // which is replaced by int.MaxValue.
                        fileLogger.MaximumFileSize = conversion > 0 ? conversion : int.MaxValue;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a readable list of the arguments for the format-failure log, such as "Index 0
        /// -&gt; value = &lt;&lt;5&gt;&gt;, type = System.Int32". It reports nulls by index and
        /// returns an error text rather than throwing.
        /// </summary>
        private static string DumpArgs(object[] args)
        {
            try
            {
                if (args == null || args.Length == 0)
                    return "No arguments passed";

                StringBuilder message = new StringBuilder("Amount of arguments: " + args.Length.ToString() + "\r\n");
                for (int i = 0; i < args.Length; i++)
                {
                    object arg = args[i];
                    bool valid = arg != null;
                    if (valid)
                        message.AppendFormat("\tIndex {0} -> value = <<{1}>>, type = {2}", i, arg, arg.GetType());
                    else
                        message.AppendFormat("\tIndex {0} -> NULL REFERENCED INSTANCE", i);
                }

                return message.ToString();
            }
            catch (Exception e)
            {
                return "Could not dump arguments: " + e.Message;
            }
        }
    }
}
