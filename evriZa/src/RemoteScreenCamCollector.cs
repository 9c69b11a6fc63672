/*
 * Packs diagnostics for this machine into a zip in the support temp folder and reports the outcome
 * through an anonymous pipe opened from a handle string supplied by the caller. Collect first
 * builds the whole archive through CreateSupportFile, then writes a single message: FILE: followed
 * by the zip path, or ERROR: followed by a formatted message. The archive holds system information
 * as XML, the screen-cam log directory and a generation report from the support logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using qualelia.CaptureCAM.Utility;
using Ionic.Zip;
using System.Xml;
using Microsoft.Win32;

namespace qualelia.evriZa
{
    internal static class RemoteScreenCamCollector
    {
        public static void Collect (string writeHandle)
        {
            string error = string.Empty;
            string serverFileName = string.Empty;
            string errorMessage = string.Empty;

            // The archive is finished before the pipe is opened, so only the final outcome is
            // sent.
            bool bOK = CreateSupportFile(out serverFileName, out errorMessage);

            using (AnonymousPipeClientStream pipe = new AnonymousPipeClientStream(System.IO.Pipes.PipeDirection.Out, writeHandle))
            {
                using (StreamWriter output = new StreamWriter(pipe))
                {
                    if (bOK)
                        output.Write("FILE:" + serverFileName);
                    else
                        output.Write("ERROR:" + errorMessage);

                    // Where WaitForPipeDrain is not supported, the exception is ignored and the
                    // writer is disposed anyway.
                    try { pipe.WaitForPipeDrain(); } catch (PlatformNotSupportedException) { }
                }
            }
        }

        /// <summary>
        /// Returns true with the zip path, or false with a formatted message. Streams, zip, logger
        /// and factory are released in finally on both paths.
        /// </summary>
        private static bool CreateSupportFile(out string fileName, out string errorMessage)
        {
            fileName = string.Empty;
            errorMessage = string.Empty;

            CollectorFactory factory = new CollectorFactory();

            DateTime dt = DateTime.Now;
            // The name is the prefix and machine name, then _ with the year and two-digit month
            // and day, then _ with two-digit hour, minute and second. D2 turns a month of 3 into
            // 03.
            string fileNameTemp = Path.Combine(SupportPath.GetTempPath(), "qualeliaScreenCamSupport_" + System.Environment.MachineName + string.Format("_{0}{1:D2}{2:D2}_{3:D2}{4:D2}{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second) + ".zip");

            ZipFile zip = null;
            MemoryStream twinCATReadStream = null;

            SupportLogger reporter = new SupportLogger();
            Stream reportStream = null;

            try
            {
                reporter.Open();

                if (!Directory.Exists(SupportPath.GetTempPath()))
                    Directory.CreateDirectory(SupportPath.GetTempPath());

                zip = new ZipFile(fileNameTemp);
                zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                zip.UseZip64WhenSaving = Zip64Option.Never;

                if (zip.Count > 0)
                {
                    // Entries are copied to an array first, because removing them while
                    // enumerating Entries would change the collection being walked. This clears
                    // anything the archive starts with.
                    ZipEntry[] entries = new ZipEntry[zip.Count];
                    zip.Entries.CopyTo(entries, 0);
                    zip.RemoveEntries(entries);
                }

                twinCATReadStream = new MemoryStream();
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = "    ";
                // Keeps the memory stream open when the XML writer is closed, so the zip can still
                // read it.
                settings.CloseOutput = false;
                using (XmlWriter xmlWriter = XmlWriter.Create(twinCATReadStream, settings))
                {
                    Helpers.GetSystemInformation(xmlWriter);
                    xmlWriter.Flush();
                    xmlWriter.Close();
                }

                twinCATReadStream.Flush();
                // Rewound so AddEntry reads the XML from its start.
                twinCATReadStream.Seek(0, SeekOrigin.Begin);
                zip.AddEntry("SystemInformation.xml", twinCATReadStream);
                
                string baseDir = Paths.ScreenCamLogDir;
                string zipDir = "ScreenCam";

                // The whole log directory goes under ScreenCam\Log inside the archive.
                zip.AddDirectory(baseDir, zipDir + "\\" + "Log");

                reportStream = reporter.GenerateStream();
                reportStream.Seek(0, SeekOrigin.Begin);
                zip.AddEntry("GenerationReport.txt", reportStream);

                // Save reads the added streams, which is why they are disposed only in finally.
                zip.Save();

                fileName = fileNameTemp;
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Properties.Resources.Server_Err_General, System.Environment.MachineName, ex.Message);
                return false;
            }
            finally
            {
                if (twinCATReadStream != null)
                {
                    twinCATReadStream.Close();
                    twinCATReadStream.Dispose();
                }

                if (reportStream != null)
                {
                    reportStream.Close();
                    reportStream.Dispose();
                }

                if (zip != null)
                    zip.Dispose();

                reporter.Close();
                factory.Dispose();
            }
        }
    }
}
