using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace pdfCreator.Tests
{
    public class PdfCreatorTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "pdfcreator-tests-" + Guid.NewGuid().ToString("N"));

        public PdfCreatorTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>Runs pdfCreator.exe (Program.Main) in its own mono process and returns its exit code.</summary>
        static int Run(params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pdfCreator.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = Process.Start(start))
            {
                process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        [Fact]
        public void PdfSpoolFileIsRenamedToPdf()
        {
            var spool = Path.Combine(dir, "job.spl");
            File.WriteAllText(spool, "%PDF-1.4\n%%EOF\n");

            Assert.Equal(0, Run(spool));

            Assert.False(File.Exists(spool));
            Assert.Equal("%PDF-1.4\n%%EOF\n", File.ReadAllText(Path.Combine(dir, "job.pdf")));
        }

        [Fact]
        public void MissingArgumentOrFileEndsWithItsExitCode()
        {
            Assert.Equal(1, Run());
            Assert.Equal(2, Run(Path.Combine(dir, "none.spl")));
        }

        [Fact]
        public void EmptySpoolFileGoesToThePostScriptBranch()
        {
            var spool = Path.Combine(dir, "job.spl");
            File.WriteAllText(spool, "");

            Assert.Equal(IntPtr.Size == 8 ? 18 : 19, Run(spool));
        }

        [Fact]
        public void PostScriptInA64BitProcessNeedsThe32BitCopy()
        {
            // Neither ZIP nor %PDF: the PS-to-PDF branch; a 64-bit process hands it to pdfCreator32.exe, absent here.
            var spool = Path.Combine(dir, "job.spl");
            File.WriteAllText(spool, "%!PS-Adobe-3.0\nshowpage\n");

            Assert.Equal(IntPtr.Size == 8 ? 18 : 19, Run(spool));
            Assert.True(File.Exists(spool));
        }
    }
}
