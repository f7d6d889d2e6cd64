// Tests of 037_OfficePreView's start: bad arguments, and requests through the pipe that get the zero-length answer.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using Xunit;

namespace OfficePreView.Tests
{
    public class OfficePreViewTests
    {
        /// <summary>Starts OfficePreView.exe (Program.Main) in its own mono process, stdin closed.</summary>
        static Process Start(string args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OfficePreView.exe");
            var process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            process.StandardInput.Close();
            return process;
        }

        static int Finish(Process process)
        {
            var output = process.StandardOutput.ReadToEndAsync();
            process.StandardError.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            output.Wait();
            return process.ExitCode;
        }

        static void Send(Stream pipe, int length, int type, byte[] file)
        {
            pipe.Write(BitConverter.GetBytes(length), 0, 4);
            pipe.Write(BitConverter.GetBytes(type), 0, 4);
            pipe.Write(file, 0, file.Length);
            pipe.Flush();
        }

        static int ReadAnswerLength(Stream pipe)
        {
            var size = new byte[4];
            for (int read = 0; read < 4;)
            {
                int n = pipe.Read(size, read, 4 - read);
                Assert.True(n > 0, "pipe closed before the answer");
                read += n;
            }
            return BitConverter.ToInt32(size, 0);
        }

        [Fact]
        public void WithoutInputOptionExitsWithMinusOne()
        {
            Assert.Equal(-1 & 0xFF, Finish(Start("-x")) & 0xFF);
        }

        [Fact]
        public void RequestsThatCannotBeConvertedAreAnsweredWithZeroAndClosingThePipeEndsWithZero()
        {
            var name = "officepreview-tests-" + Guid.NewGuid().ToString("N");
            using (var server = new NamedPipeServerStream(name, PipeDirection.InOut))
            {
                var process = Start("-i " + name);
                server.WaitForConnection();

                // An OfficeType outside the enum matches no case.
                Send(server, 4 + 3, 9, new byte[] { 1, 2, 3 });
                Assert.Equal(0, ReadAnswerLength(server));

                // A .pptx that cannot be read: the conversion throws and the loop answers 0.
                var pptx = new byte[] { 0x50, 0x4B, 3, 4 };
                Send(server, 4 + pptx.Length, 5, pptx);
                Assert.Equal(0, ReadAnswerLength(server));

                server.Disconnect();
                Assert.Equal(0, Finish(process));
            }
        }

        [Fact]
        public void LengthTooShortForTheTypeEndsTheLoopWithZero()
        {
            var name = "officepreview-tests-" + Guid.NewGuid().ToString("N");
            using (var server = new NamedPipeServerStream(name, PipeDirection.InOut))
            {
                var process = Start("-i " + name);
                server.WaitForConnection();
                server.Write(BitConverter.GetBytes(3), 0, 4);
                server.Flush();
                Assert.Equal(0, Finish(process));
            }
        }
    }
}
