// Tests of 038_ZalviTraor's start: the time-based caller token and the missing-input answer.
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace ZalviTraor.Tests
{
    public class ZalviTraorTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "zalvitraor-tests-" + Guid.NewGuid().ToString("N"));

        public ZalviTraorTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>The token a caller sends: the MD5 (hex) of 12476 + hour*7113 + minute*77 at this minute.</summary>
        static string CallerToken()
        {
            var now = DateTime.Now;
            var code = 12476 + now.Hour * 7113 + now.Minute * 77;
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(code.ToString()))).Replace("-", "").ToLower();
            }
        }

        /// <summary>Runs ZalviTraor.exe (Program.Main) in its own mono process and returns the lines it printed.</summary>
        static string[] Run(params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZalviTraor.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(args, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>Runs with the caller token of this minute; runs again if the minute turned during the run.</summary>
        static string[] RunAsCaller(params string[] rest)
        {
            while (true)
            {
                var token = CallerToken();
                var args = new string[rest.Length + 1];
                args[0] = token;
                rest.CopyTo(args, 1);
                var lines = Run(args);
                if (CallerToken() == token)
                {
                    return lines;
                }
            }
        }

        [Fact]
        public void WrongTokenDoesNothingAndPrintsNothing()
        {
            var output = Path.Combine(dir, "out.png");

            var lines = Run("0123456789abcdef0123456789abcdef", Path.Combine(dir, "none.pdf"), "", output, "200", "2", "1", "3", "png", "N");

            Assert.Empty(lines);
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void MissingInputAnswersZero()
        {
            var input = Path.Combine(dir, "none.pdf");

            var lines = RunAsCaller(input, "", Path.Combine(dir, "out.png"), "200", "2", "1", "3", "png", "N");

            // The first line is the path and a note (its text depends on the console's encoding), then the status.
            Assert.Equal(2, lines.Length);
            Assert.StartsWith(input, lines[0]);
            Assert.Equal("0", lines[1]);
        }
    }
}
