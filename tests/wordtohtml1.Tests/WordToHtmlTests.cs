// Tests of 041_wordtohtml1's start: a .txt file becomes <name>.html; a name of no known extension is reported.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace wordtohtml1.Tests
{
    public class WordToHtmlTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "wordtohtml1-tests-" + Guid.NewGuid().ToString("N"));

        public WordToHtmlTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>Runs wordtohtml1.exe (Program.Main) in its own mono process, answers its closing ReadLine, returns what it printed.</summary>
        static string Run(params string[] files)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "wordtohtml1.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", Array.ConvertAll(files, a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                process.StandardInput.WriteLine();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        [Fact]
        public void TextFileBecomesHtml_AndAnUnknownExtensionIsReported()
        {
            var text = Path.Combine(dir, "notes.txt");
            File.WriteAllLines(text, new[] { "Total <5> & more", "second line" });

            var output = Run(text, Path.Combine(dir, "notes.abc"));

            var html = File.ReadAllText(Path.Combine(dir, "notes.html"));
            Assert.Contains("<p>Total &lt;5&gt; &amp; more</p>", html);
            Assert.Contains("<p>second line</p>", html);
            Assert.Contains("outfile : " + Path.Combine(dir, "notes.html"), output);
            Assert.Contains("filename err", output);
        }
    }
}
