// Replacement for Mindscape.Raygun4Net's RaygunClient: appends each report to RaygunReports.txt beside the program; no network.
using System;
using System.IO;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        private readonly string apiKey;

        public RaygunClient(string apiKey)
        {
            this.apiKey = apiKey;
        }

        /// <summary>Where the reports go: RaygunReports.txt in the program's folder.</summary>
        public static string ReportFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RaygunReports.txt");

        /// <summary>Keeps the report (time, type, message, stack trace); a null exception has nothing to report.</summary>
        public void Send(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            File.AppendAllText(ReportFile, DateTime.UtcNow.ToString("o") + " " + exception.GetType().FullName + ": " + exception.Message
                + Environment.NewLine + exception.StackTrace + Environment.NewLine + Environment.NewLine);
        }
    }
}
