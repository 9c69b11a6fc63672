/*
 * Supplies a queue-style Dequeue helper for lists and the type converter attached to
 * FolderBrowserControl.SelectedPath. The converter turns a folder path into the names of the files
 * found directly in that folder, optionally filtered by extension. The extension filter is static,
 * so every control that sets or clears it changes it for all converter uses.
 */
using qualelia.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace qualelia.CaptureCAM.Utility
{
    internal static class ListEx
    {
        /// <summary>
        /// Removes and returns the first element, or default(T) for a null or empty list; each call
        /// shifts the remaining items down by one.
        /// </summary>
        public static T Dequeue<T>(this List<T> list)
        {
            if (list == null || list.Count < 1)
                return default(T);
            T t = list[0];
            list.RemoveAt(0);
            return t;
        }
    }

    internal class SelectedPathToFoldersConverter : TypeConverter
    {
        /// <summary>
        /// Null means no filtering. An empty array raises an exception that ConvertTo catches, so
        /// it returns null.
        /// </summary>
        static string[] AllowedExtensions { get; set; }

        public static void SetExtensions(params string[] pars)
        {
            AllowedExtensions = pars;
        }

        public static void ClearExtensions()
        {
            AllowedExtensions = null;
        }

        /// <summary>
        /// Accepts every target type; every non-string target gets the file list.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <summary>
        /// A null value gives null, a string target gives the path text unchanged, and a path that
        /// is not an existing folder gives null.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
                                                              Type destinationType)
        {
            if (value == null)
                return null;
            if (destinationType == typeof(string))
                return value.ToString();

            string path = value.ToString();

            if (!Directory.Exists(path))
            {
                return null;
            }

            try
            {
                // Each extension gets its own top-level search: txt and .csv become *.txt and
                // *.csv. A failing extension is logged and skipped, so the array still holds names
                // from the others. Without a filter, every file name is returned as a lazily
                // projected sequence instead of an array.
                if (AllowedExtensions != null)
                {
                    if (AllowedExtensions.Length == 0)
                        throw new Exception("No extensions allowed");

                    List<string> foundFiles = new List<string>();
                    foreach (var ext in AllowedExtensions)
                    {
                        try
                        {
                            var efilter = $"*{(ext.StartsWith(".") ? ext : $".{ext}")}";
                            foundFiles.AddRange(Directory.GetFiles(path, efilter, SearchOption.TopDirectoryOnly).Select(p => Path.GetFileName(p)));
                        }
                        catch (Exception ex)
                        {
                            qualeliaLogger.Log(ex, $"Get files from path <<{path}>> and extension <<{ext}>>");
                        }
                    }
                    return foundFiles.ToArray();
                }
                return Directory.GetFiles(path).Select(p => Path.GetFileName(p));
            }
            catch (Exception ex)
            {
                qualeliaLogger.Log(ex, $"Get files from path <<{path}>>");
                return null;
            }
        }
    }
}
