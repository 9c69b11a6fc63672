/*
 * Fetches a support zip from a remote screen client through the HMI client classes and copies it
 * into the local support temp folder. CollectFile checks the remote version and whether
 * diagnostics are available. It then asks the remote side to save a support file, polls until that
 * is no longer processing, and downloads the file through a second connection. The latestFile,
 * dtLatestFile and generatedFiles members inherited from BaseCollector hold the result. A result
 * younger than five minutes is returned again without contacting the remote side.
 */
using System;
using System.Collections.Generic;
using qualelia.CaptureCAM.HMI;
using qualelia.CaptureCAM.Utility;
using qualelia.evriZa.Properties;
using System.IO;

namespace qualelia.evriZa
{
    internal class ScreenCamCollector : BaseCollector
    {
        private string address;
        private int port;

        /// <summary>
        /// Builds the identity string passed to the base constructor; for example, host with port
        /// 5000 gives SC:addr=host|port=5000.
        /// </summary>
        public static string CreateID (string address, int port)
        {
            return string.Format ("SC:addr={0}|port={1}", address, port);
        }

        public ScreenCamCollector (string address, int port)
            : base (CreateID(address, port))
        {
            this.address = address;
            this.port = port;
        }

        /// <summary>
        /// Returns the local path of the support zip, or an empty string with errorMessage set when
        /// any step fails.
        /// </summary>
        public override string CollectFile(out bool bSuccess, out string errorMessage)
        {
            bSuccess = false;
            errorMessage = string.Empty;

            // A file collected less than five minutes ago is returned again without contacting the
            // remote side.
            if (dtLatestFile.AddMinutes (5) >= DateTime.Now)
            {
                bSuccess = true;
                return latestFile;
            }

            string serverFileName = string.Empty;

            using (CCHMIClient hmiClient = new CCHMIClient(address, port))
            {
                DesktopInfo info = hmiClient.GetDesktopInfo();
                // Version text such as v4.1.0 with a trailing space, or empty when no info came
                // back; it is used only in the error messages.
                string version = (info != null) ? string.Format("v{0}.{1}.{2} ", info.Version.Major, info.Version.Minor, info.Version.Build) : string.Empty;
                // Remote versions below 4.1.1, or no info at all, are rejected; for example, 4.1.0
                // fails and 4.1.1 passes.
                if (info == null || info.Version < new Version (4, 1, 1))
                {
                    errorMessage = string.Format(Resources.ScreenCam_Err_Unsupported, this.id, version);
                    return string.Empty;
                }

                byte[] msg = hmiClient.DoDiagCommand(new HMIDiagCommand { CommandType = HMICommandType.GetDiagInfo });
                // The reply is a serialized bool array, and its first element tells whether the
                // remote side can produce diagnostics.
                bool[] results = ObjectSerializer.ByteArrayToObject(msg) as bool[];

                if (results == null || results.Length == 0)
                {
                    errorMessage = string.Format(Resources.ScreenCam_Err_Unknown, this.id);
                    return string.Empty;
                }

                if (!results[0])
                {
                    errorMessage = string.Format(Resources.ScreenCam_Err_Unsupported, this.id, version);
                    return string.Empty;
                }

                HMISupportFileResult res = null;
                // Repeats SaveSupportFile with no delay until the status is no longer Processing
                // or the reply cannot be read as a result.
                do
                {
                    msg = hmiClient.DoDiagCommand(new HMIDiagCommand { CommandType = HMICommandType.SaveSupportFile });
                    res = ObjectSerializer.ByteArrayToObject(msg) as HMISupportFileResult;
                }
                while (res != null && res.Status == HMISupportFileStatus.Processing);

                if (res == null || (res.Status == HMISupportFileStatus.Error))
                {
                    errorMessage = (res == null)? string.Format(Resources.ScreenCam_Err_Unknown, this.id) : string.Format(Resources.ScreenCam_Err_General, this.id, res.ErrorMessage);
                    return string.Empty;
                }
                // This path is on the remote machine; the file is fetched next over a separate
                // file connection.
                serverFileName = res.File;
            }
            
            if (string.IsNullOrWhiteSpace (serverFileName))
            {
                errorMessage = string.Format (Resources.ScreenCam_Err_Unknown, this.id);
                return string.Empty;
            }

            using (CCHMIFileClient fileClient = new CCHMIFileClient(address, port))
            {
                // Only the file name is kept, placed in the local support temp folder.
                string localFilePath = Path.Combine(SupportPath.GetTempPath(), Path.GetFileName(serverFileName));

                FileStream file = null;
                try
                {
                    if (!Directory.Exists (SupportPath.GetTempPath ()))
                        Directory.CreateDirectory (SupportPath.GetTempPath ());

                    file = File.OpenWrite (localFilePath);
                    Stream fileStream = fileClient.GetFile (serverFileName);
                    if (fileStream == null)
                    {
                        errorMessage = string.Format(Resources.ScreenCam_Err_Unknown, this.id);
                        return string.Empty;
                    }

                    // Copies the whole remote stream into the local file. Any exception here
                    // yields a general error with the exception text.
                    fileStream.CopyTo(file);
                }
                catch (Exception ex)
                {
                    errorMessage = string.Format(Resources.ScreenCam_Err_General, this.id, ex.Message);
                    return string.Empty;
                }
                finally
                {
                    if (file != null)
                    {
                        file.Close();
                        file.Dispose();
                    }
                }

                // On success the path is recorded as the latest file and added to generatedFiles,
                // and the time is stamped for the five-minute reuse check.
                bSuccess = true;
                this.latestFile = localFilePath;
                this.generatedFiles.Add(localFilePath);
                this.dtLatestFile = DateTime.Now;
                return localFilePath;
            }
        }
    }
}
