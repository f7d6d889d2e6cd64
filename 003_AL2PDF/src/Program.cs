/*
 * Adds hyperlinks to a PDF from the command line. It takes three paths: the PDF, a tab-separated
 * links file and an output log. It waits until the PDF can be opened exclusively, then hands both
 * input files to Worker.Add_Links_To_PDF. The result is written as a small XML status file, and a
 * throw from that call is logged as failed. Exceptions that escape StartProgram are sent to
 * Raygun, and an AppDomain handler reports unhandled ones through the same client.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Threading;
using System.Security.AccessControl;
using System.Xml.Serialization;
using Mindscape.Raygun4Net;

namespace AL2PDF
{
    class Program
    {
        /// <summary>
        /// Shared by Main's catch block and the unhandled-exception handler, so both report through
        /// one client.
        /// </summary>
        static RaygunClient m_raygunClient = new RaygunClient("YOUR_RAYGUN_API_KEY");

        static void Main(string[] args)
        {
            // Registered before any work starts, so exceptions raised outside the try block in
            // Main are reported as well.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Set before StartProgram runs, so it is in place before Worker constructs any
            // LanvoDex PDF object.
            LanvoDex.License.LicenseProvider.SetLicenseKey("YOUR_LANVODEX_LICENSE_KEY");
            try
            {
                StartProgram(args);
            }
            catch (Exception ex)
            {
                m_raygunClient.Send(ex);
            }
        }

        static void StartProgram(string[] args)
        {
            AL2PDF.Helper.MyLog("start");
            // Exactly three arguments are needed: PDF path, links file path and log path. Any
            // other count prints usage and returns without writing a log.
            if (args.Count() != 3)
            {
                Console.WriteLine("Usage: AL2PDF paths");
                return;
            }
            AL2PDF.Helper.MyLog("params ok");
            string path_pdf = args[0];
            string path_text = args[1];
            string path_log = args[2];
            // These early returns happen before the try/finally, so a missing input file produces
            // no XML log.
            if (!File.Exists(path_pdf))
            {
                AL2PDF.Helper.MyLog("PDF file not found: " + path_pdf);
                Console.WriteLine("PDF file not found");
                return;
            }
            if (!File.Exists(path_text))
            {
                AL2PDF.Helper.MyLog("Links file not found: " + path_text);
                Console.WriteLine("Links file not found");
                return;
            }
            AL2PDF.Helper.MyLog("files exist");

            WaitForFile(path_pdf);

            // Starts as false, so the catch block and a thrown call both lead to a "failed" status
            // in the log.
            bool ok = false;
            try
            {
                ok = Worker.Add_Links_To_PDF(path_pdf, path_text);
            }
            catch (Exception)
            {
                ok = false;
            }
            finally
            {
                // Runs whether Add_Links_To_PDF returns or throws. That method also returns false
                // when the PDF had to be saved under a different name.
                WriteToLogFileXml(path_log, ok);
            }
            AL2PDF.Helper.MyLog("done");
        }

        private static void WaitForFile(string filePath)
        {
            bool isLocked = false;
            // Retries once per second for as long as opening fails with an IOException. Any other
            // exception prints a message and ends the wait, and processing continues.
            while (!isLocked)
            {
                try
                {
                    // The stream is closed straight away; a successful open only shows that no
                    // other handle was held at that moment.
                    using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        // File is now locked and available for exclusive use
                        isLocked = true;
                    }
                }
                catch (IOException)
                {
                    // File is in use by another process, wait and try again
                    Console.WriteLine("File is in use by another process. Waiting...");
                    Thread.Sleep(1000); // Wait for 1 second
                }
                catch (Exception ex)
                {
                    // Handle other potential exceptions
                    Console.WriteLine("An error occurred: " + ex.Message);
                    break;
                }
            }
        }
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            m_raygunClient.Send(e.ExceptionObject as Exception);
        }

        static void WriteToLogFileXml(string as_path, bool ab_ok)
        {
            XmlWriterSettings settings = new XmlWriterSettings();

            // Overwrites the file at as_path with an XML declaration and one element, for example
            // <msg><status>ok</status></msg>.
            using (XmlWriter writer = XmlWriter.Create(as_path, settings))
            {
                writer.WriteStartElement("msg");
                writer.WriteElementString("status", ab_ok ? "ok" : "failed");
                writer.WriteEndElement();
            }
        }
    }
}
