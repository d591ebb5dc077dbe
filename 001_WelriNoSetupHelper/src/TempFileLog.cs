/*
 * Process-wide single log that appends time-stamped lines to a file in the temp folder.
 */
using System.IO;

namespace WelriNoSetupHelper
{
    class TempFileLog
    {
        public static readonly TempFileLog Instance = new TempFileLog();

        private string logFileName;
        private bool wasLog = false;

        /// <summary>
        /// GetTempFileName creates a unique empty file. Its name with a WelriNo prefix becomes the
        /// log path, and the placeholder file is deleted.
        /// </summary>
        private TempFileLog()
        {
            FileInfo tmpFile = new FileInfo(Path.GetTempFileName());
            this.logFileName = Path.Combine(tmpFile.DirectoryName, "WelriNo" + tmpFile.Name);
            tmpFile.Delete();
        }

        public void Log(string tekst)
        {
            wasLog = true;
            using (StreamWriter w = new StreamWriter(logFileName, true))
            {
                w.WriteLine(string.Format("{0}: {1}", System.DateTime.Now, tekst));
            }
        }

        /// <summary>
        /// The log file is removed only if nothing was ever logged.
        /// </summary>
        ~TempFileLog()
        {
            if (!wasLog) 
            {
                if (File.Exists(logFileName)) File.Delete(logFileName);
            };
        }
    }
}
