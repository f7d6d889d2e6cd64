using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using Mindscape.Raygun4Net;
using Xunit;

namespace AL2PDF.Tests
{
    public class Al2PdfTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "al2pdf-tests-" + Guid.NewGuid().ToString("N"));

        public Al2PdfTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>Runs AL2PDF.exe (Program.Main) in its own mono process and returns what it printed.</summary>
        static string Run(params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AL2PDF.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        string File(string name, string text)
        {
            var path = Path.Combine(dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void ArgumentChecksStopBeforeAnyWork()
        {
            var links = File("links.txt", "3\t\t100\t100\t500\t300\t0\t0\n");
            var pdf = File("doc.pdf", "%PDF-1.4\n");
            var status = Path.Combine(dir, "status.xml");

            Assert.StartsWith("Usage: AL2PDF paths", Run(pdf, links));
            Assert.StartsWith("PDF file not found", Run(Path.Combine(dir, "none.pdf"), links, status));
            Assert.StartsWith("Links file not found", Run(pdf, Path.Combine(dir, "none.txt"), status));
            Assert.False(System.IO.File.Exists(status));
        }

        [Fact]
        public void LinkingFailureWritesFailedStatus()
        {
            var pdf = File("broken.pdf", "not a pdf");
            var links = File("links.txt", "3\t\t100\t100\t500\t300\t0\t0\n");
            var status = Path.Combine(dir, "status.xml");

            Run(pdf, links, status);

            var msg = XDocument.Load(status).Root;
            Assert.Equal("msg", msg.Name.LocalName);
            Assert.Equal("failed", msg.Element("status").Value);
            Assert.Equal("not a pdf", System.IO.File.ReadAllText(pdf));
        }

        [Fact]
        public void ErrorEscapingTheRunIsReportedToTheLocalReportFile()
        {
            var pdf = File("broken.pdf", "not a pdf");
            var links = File("links.txt", "3\t\t100\t100\t500\t300\t0\t0\n");
            var report = RaygunClient.ReportFile;
            var before = System.IO.File.Exists(report) ? System.IO.File.ReadAllText(report).Length : 0;

            // The status file cannot be written into a missing folder: that error leaves StartProgram.
            Run(pdf, links, Path.Combine(dir, "missing", "status.xml"));

            Assert.Contains("System.IO.DirectoryNotFoundException", System.IO.File.ReadAllText(report).Substring(before));
        }
    }
}
