using System;
using System.Globalization;
using System.Threading;

namespace qualelia.CaptureCAM.Utility
{
    /// <summary>
    /// Helper class to set the application language according to command line arguments.
    /// </summary>
    public static class LanguageHelper
    {
        /// <summary>
        /// Sets the application language to the one specified by the command line arguments.
        /// The command line argument is exactly "/lang:" followed by the culture name (upper or lower case).
        /// When parsing an unsupported language, no action is taken.
        /// </summary>
        /// <param name="args">The command line arguments.</param>
        public static void SetupLanguage(string[] args)
        {
            // We will assume there is only one language argument and that it has the form
            // "/lang:cu-LT".
            for (int i = 0; i < args.Length; i++)
            {
                // The upper-cased copy is used only for matching. The culture name is cut from the
                // original argument.
                string langArg = args[i].ToUpper();

                if (langArg.StartsWith("/LANG:"))
                {
                    // 6 is the length of "/LANG:".
                    string cultureName = args[i].Substring(6, langArg.Length - 6);

                    // Make "cultureInfo"-qualified.
                    if (cultureName.IndexOf('-') < 0)
                    {
                        // A neutral name is doubled ("fr" becomes "fr-fr"). "en" maps to "en-us"
                        // instead.
                        if (string.Equals(cultureName, "en", StringComparison.OrdinalIgnoreCase))
                            cultureName = "en-us";
                        else
                            cultureName = cultureName + "-" + cultureName;
                    }

                    // Switch the culture for the current thread.
                    try
                    {
                        // An unknown name throws and is ignored. Only the current thread's UI
                        // culture changes, not its formatting culture.
                        CultureInfo newCulture = new CultureInfo(cultureName);
                        Thread.CurrentThread.CurrentUICulture = newCulture;
                    }
                    catch (Exception)
                    {
                        // unsupported UI culture
                    }

                    // Only the first /lang: argument is used, even if its culture was rejected.
                    break;
                }
            }
        }
    }
}
