/*
 * Converts between absolute paths and paths relative to a shared root directory, and replaces
 * characters that are invalid in paths or file names with underscores. The root starts as the
 * assembly's folder, always ends in a backslash, and is static, so SetRootPath changes the results
 * of every other method. Relative paths may start with ".\" and "..\" segments, which are resolved
 * against the root by splitting it on backslashes. Paths with a drive colon or a leading backslash
 * are returned as given. Errors inside the helpers are caught and the input, or a root-based
 * fallback, is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using qualelia.Logging;

namespace qualelia.CaptureCAM.Utility
{
    public class CPath
    {
        private static string rootPath;
        
        private static Regex invalidPathChars;
        private static Regex invalidFilenameChars;

        static CPath()
        {
            rootPath = Path.GetDirectoryName(typeof(CPath).Assembly.Location);
            // The trailing backslash lets relative parts be appended by plain concatenation.
            rootPath += "\\";
            
            try
            {
                // Escaping the invalid characters inside [] builds one character class; Compiled
                // because it is reused on every call.
                invalidPathChars = new Regex(String.Format("[{0}]", Regex.Escape(new String(Path.GetInvalidPathChars()))), RegexOptions.Compiled);
                invalidFilenameChars = new Regex(String.Format("[{0}]", Regex.Escape(new String(Path.GetInvalidFileNameChars()))), RegexOptions.Compiled);
            }
            catch (Exception)
            {
                // should not normally occur;
                invalidPathChars = new Regex(@"[\\~#%&*{}/:<>?|""-]");
                invalidFilenameChars = new Regex(@"[\\/:*?""<>|]");
            }
        }

        public static void SetRootPath(string newRoot)
        {            
            // A null newRoot throws here.
            if (!newRoot.EndsWith("\\"))            
                newRoot += "\\";
            rootPath = newRoot;
        }

        public static string GetRelativePath(string absPath)
        {
            if (absPath == null)
                return null;
            int i = absPath.IndexOf(rootPath);
            // Removes the first occurrence of the root anywhere in the string, not only at its
            // start: root C:\app\ turns C:\app\logs\a.txt into logs\a.txt. Without a match the
            // input is returned unchanged.
            return i > -1 ? absPath.Remove(i, rootPath.Length) : absPath;
        }

        public static string GetAbsolutePath(string relPath)
        {
            if (relPath == null)
                return null;
            if (relPath.Length == 0)
                return rootPath;

            // 1) path contains colon ( for example : "c:\directory\file.ext", return file exactly as is )
            // 2) path is unc                         ( for example : "\\machine\directory\file.ext", return file exactly as is )
            if (relPath.IndexOf(':') != -1 || relPath[0] == '\\')
                return relPath;

            string org = relPath;
            try
            {
                int i = -1;
                string[] dirs = null;
                bool bScoped = false;
                int length = 0;

                // Only leading segments are consumed: for "logs\.\a" the text up to the first ".\"
                // is "logs\.\", which matches neither case, so the loop stops.
                while ((i = relPath.IndexOf(".\\")) > -1)
                {
                    int next = relPath.IndexOf('\\', i);
                    if (next < 0)
                        break;
                    string dir = relPath.Substring(0, next + 1);
                    if (dir == "..\\")
                    {                        
                        if( relPath.Length > dir.Length )
                            relPath = relPath.Substring(dir.Length);
                        else
                            relPath = String.Empty;
                        if (dirs == null)
                        {
                            // Split lazily on the first "..\". RemoveEmptyEntries drops the empty
                            // piece after the trailing backslash, so root C:\app\bin\ gives C:,
                            // app, bin.
                            dirs = rootPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                            length = dirs.Length;
                        }
                        // Each "..\" nulls the last kept folder, but the first element always
                        // stays: "..\..\data\x.txt" under C:\app\bin\ resolves to C:\data\x.txt,
                        // and further "..\" segments are dropped.
                        if (length > 1)
                        {
                            dirs[length - 1] = null;
                            length--;
                            bScoped = true;
                        }
                    }
                    else if (dir == ".\\")
                    {
                        if (relPath.Length > dir.Length)
                            relPath = relPath.Substring(dir.Length);
                        else
                            relPath = String.Empty;
                    }    
                    else
                        break;                    
                }

                String disk = null;
                if (bScoped)
                {
                    // Rebuilds the root from the kept folders, stopping at the first null, each
                    // followed by a backslash.
                    StringBuilder sb = new StringBuilder(dirs[0] + "\\");
                    for (int count = 1; count < dirs.Length; count++)
                    {
                        if (dirs[count] == null)
                            break;
                        sb.Append(dirs[count] + "\\");
                    }
                    disk = sb.ToString();
                }
                else
                {
                    disk = rootPath;
                }

                return disk + relPath;
            }
            catch (Exception)
            {
                // Any exception falls back to the root joined with the unmodified input.
                return rootPath + org;
            }
        }

        public static String RemoveInvalidPathChars(String input)
        {
            if (String.IsNullOrEmpty(input))
                return input;
            try
            {
                // Every invalid character becomes "_"; on an exception the error is logged and the
                // input returned unchanged.
                return invalidPathChars.Replace(input, "_");
            }
            catch (Exception x)
            {
                qualeliaLogger.Log(x, "CPath.RemoveInvalidPathChars", input);
                return input;
            }
        }

        public static String RemoveInvalidFilenameChars(String input)
        {
            if (String.IsNullOrEmpty(input))
                return input;
            try
            {
                return invalidFilenameChars.Replace(input, "_");
            }
            catch (Exception x)
            {
                qualeliaLogger.Log(x, "CPath.RemoveInvalidFilenameChars", input);
                return input;
            }
        }

        public static String RelativeToExecutable(String path)
        {
            try
            {
                String fileName = Path.GetFileName(path);
                String dir = Path.GetDirectoryName(path);

                // GetDirectoryName gives null for a root path or null input, and the path is then
                // returned as given.
                if (dir == null)
                    return path; 

                // It a UNC path,  do nothing
                if (!dir.StartsWith("\\\\"))
                {
                    // If path is not short format and not full path, assume it is relative to exe
                    String root = Path.GetPathRoot(dir);
                    // A folder with no drive, or rooted only by a single backslash, is rebased
                    // under the root after its leading backslashes are trimmed: "\logs\a.txt"
                    // becomes root + "logs\a.txt". UNC folders beginning with two backslashes are
                    // left as they are.
                    if (String.IsNullOrEmpty(root) || root.StartsWith("\\"))
                    {
                        dir = dir.TrimStart('\\');
                        dir = Path.Combine(rootPath, dir);
                    }
                }
                return Path.Combine(dir, fileName);
            }
            catch (Exception x)
            {                
                qualeliaLogger.Log(x, "CPath.RelativeToExecutable");
            }
            return path;
        }

        public static bool TrySplitRelativeToExecutable(String path, out String dir, out String filename)
        {
            try
            {
                filename = Path.GetFileName(path);
                dir = Path.GetDirectoryName(path);

                if (dir == null)
                {
                    // When there is no folder part, the whole path is returned in dir and filename
                    // is null; a null path then fails on dir.StartsWith and returns false.
                    dir = path;
                    filename = null;
                }
                

                // It a UNC path,  do nothing
                if (!dir.StartsWith("\\\\"))
                {
                    // If path is not short format and not full path, assume it is relative to exe
                    String root = Path.GetPathRoot(dir);
                    if (String.IsNullOrEmpty(root) || root.StartsWith("\\"))
                    {
                        dir = dir.TrimStart('\\');
                        dir = Path.Combine(rootPath, dir);
                    }
                }
                return true;
            }
            catch (Exception x)
            {
                dir = null;
                filename = null;

                qualeliaLogger.Log(x, "CPath.RelativeToExecutable");
                return false;
            }
        }

        public static bool ContainsInvalidPathChars(String path)
        {
            if (String.IsNullOrEmpty(path))
                return false;

            // Null or empty input gives false; otherwise each invalid path character is searched
            // for in turn.
            foreach (char c in Path.GetInvalidPathChars())
                if (path.Contains(c))
                    return true;
            return false;
        }
    }

    
}
