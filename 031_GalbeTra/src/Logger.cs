using System;
using System.IO;
using System.Reflection;
namespace GalbeTra
{
    /// <summary>
    /// Process-wide log. Each line goes to the file, if one is open, and to the console, and the
    /// file is flushed after every line.
    /// </summary>
    public class Logger : IDisposable
    {
        private StreamWriter logfile;
        private string logFilename;

        private static Logger inst;

        #region Init
        private Logger()
        {
        }

        private Logger(string filename)
        {
            setFile(filename);
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Created on first use with "LibWall.log"; this lazy creation is not guarded against two
        /// threads racing.
        /// </summary>
        public static Logger Instance
        {
            get {
                if (inst == null)
                    inst = new Logger("LibWall.log");
                return inst;
            }
        }

        public static string Filename {
            get { return Instance.filename; }
        }

        public static void SetFile(string filename)
        {
            if (inst == null)
                inst = new Logger(filename);
            else
                Instance.setFile(filename);
        }

        public static void RenameFile(string filename)
        {
            Instance.renameFile(filename);
        }

        public static void Off()
        {
            Instance.off();
        }

        public static void WriteLine(string message)
        {
            Instance.writeLine(message);
        }

        public static void Flush()
        {
            Instance.flush();
        }
        #endregion

        #region Public methods
        private string filename {
            get { return logFilename; }
        }

        /// <summary>
        /// An empty name means console-only logging. The stored name is the path of the open file
        /// (the name moved into "log"), so later renames and Filename use that file.
        /// </summary>
        private void setFile(string filename)
        {
            if (logfile != null)
                logfile.Close();
            logFilename = filename;
            if (filename.Length > 0)
            {
                filename = logFilename = Utils.MigrateFile(filename, "log");
                try
                {
                    logfile = new StreamWriter(filename, false);
                }
                catch (System.Exception ex)
                {
                    // don't ever throw an exception. if it doesn't happen that's great,
                    // if it does happen, turn off logging and let the user know
                    try
                    {
                        // Falls back to a sibling file ending ".01"; if that also fails, logging
                        // goes to the console only.
                        logfile = new StreamWriter(logFilename = filename + ".01", false);
                        writeLine("Exception caught while trying to open " + filename + ": " + ex.Message);
                    }
                    catch
                    {
                        logfile = null;
                    }
                }
            }
            else
                logfile = null;
            // Print a version string at the top of the log file.
            writeLine("MiviTia version " + Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        private void renameFile(string filename)
        {
            // Does nothing when no file is open, for example after Off or with an empty name.
            if (logfile == null)
                return;
            flush();
            logfile.Close();
            try
            {
                if (File.Exists(filename))
                    File.Delete(filename);
                System.IO.File.Move(logFilename, filename);
                logFilename = filename;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Moving log file failed: " + ex.Message);
            }
            // Reopens for appending, at the new name on success or the old one on failure, so
            // lines keep being added after a move.
            logfile = new StreamWriter(logFilename, true);
        }

        private void writeLine(string message)
        {
            if (logfile != null)
                logfile.WriteLine("[" + System.DateTime.Now.ToString() + "] " + message);
            Console.WriteLine(message);
            flush(); // keep it updated
        }

        private void flush()
        {
            if (logfile != null)
                logfile.Flush();
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Dispose()
        {
            Flush();
            if (logfile != null)
                logfile.Dispose();
        }

        /// <summary>
        /// Closes the writer, so later lines go only to the console.
        /// </summary>
        private void off()
        {
            if (logfile != null)
                logfile.Close();
            logfile = null;
        }
        #endregion
    }
}
