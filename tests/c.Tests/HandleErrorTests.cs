using System;
using System.IO;
using Xunit;

namespace c.Tests
{
    public class HandleErrorTests
    {
        [Fact]
        public void BothHandlersAppendTheExceptionToErrorLog()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string old = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = dir;
                ClientState.HandleError(null, new UnhandledExceptionEventArgs(new InvalidOperationException("client boom"), false));
                ServerState.HandleError(null, new UnhandledExceptionEventArgs(new InvalidOperationException("server boom"), true));
                string log = File.ReadAllText(Path.Combine(dir, "error_log.txt"));
                Assert.Contains("Unhandled Exception at ", log);
                Assert.True(log.IndexOf("client boom") < log.IndexOf("server boom"));
            }
            finally
            {
                Environment.CurrentDirectory = old;
            }
        }
    }
}
