using System;
using System.IO;
using Xunit;

namespace GalbeTra.Tests
{
    // One class: the jobs work relative to the current folder, so these run one after another.
    public class GalbeTraTests : IDisposable
    {
        private readonly string old = Environment.CurrentDirectory;
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public GalbeTraTests()
        {
            Directory.CreateDirectory(dir);
            Environment.CurrentDirectory = dir;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = old;
        }

        [Fact]
        public void IniFileReadsSectionsAndTypedValues()
        {
            File.WriteAllLines("game.ini", new[] {
                "; comment", "name=top", "[Video]", "Width=640", "Scale=2", "Full=yes", "Title=a=b" });
            var ini = new IniFile("game.ini");

            Assert.True(File.Exists(Path.Combine("conf", "game.ini")));
            Assert.True(ini.SectionExists("video"));
            Assert.Equal(640, ini.GetInteger("Video", "width"));
            Assert.Equal(2f, ini.GetFloat("video", "scale"));
            Assert.True(ini.GetBool("video", "full", false));
            Assert.Equal("a=b", ini.Get("video", "title"));
            // missing keys fall back to "default", then to the given default
            Assert.Equal("top", ini.Get("video", "name"));
            Assert.Equal("", ini.Get("video", "none"));
            Assert.Equal(0, ini.GetInteger("video", "none"));
            Assert.True(ini.GetBool("video", "none", true));
            Assert.False(ini.IsInteger("video", "title"));
        }

        [Fact]
        public void SettersStoreValuesThatReadBack()
        {
            var ini = new IniFile();
            Assert.True(ini.SetInt("Audio", "Volume", 7).Success);
            ini.SetBool("audio", "mute", false);
            Assert.Equal(7, ini.GetInteger("audio", "volume"));
            Assert.False(ini.GetBool("audio", "mute", true));
        }

        [Fact]
        public void LoggerWritesItsLineToTheFile()
        {
            Logger.SetFile("run.log");
            Logger.WriteLine("hello log");
            Logger.Off();
            string text = File.ReadAllText(Path.Combine("log", "run.log"));
            Assert.Contains("] hello log", text);
        }

        [Fact]
        public void RenameFileMovesTheOpenLogAndKeepsWritingToIt()
        {
            Logger.SetFile("game.log");
            Logger.WriteLine("before");
            Logger.RenameFile("renamed.log");
            Logger.WriteLine("after");
            Logger.Off();
            string text = File.ReadAllText("renamed.log");
            Assert.Contains("] before", text);
            Assert.Contains("] after", text);
            Assert.False(File.Exists(Path.Combine("log", "game.log")));
        }

        [Fact]
        public void RenameFileAfterOffDoesNothing()
        {
            Logger.SetFile("quiet.log");
            Logger.Off();
            Logger.RenameFile("moved.log");
            Assert.False(File.Exists("moved.log"));
        }

        [Fact]
        public void MigrateFileMovesTheFileIntoTheFolder()
        {
            File.WriteAllText("data.txt", "x");
            string moved = Utils.MigrateFile("data.txt", "store");
            Assert.Equal(Path.Combine("store", "data.txt"), moved);
            Assert.False(File.Exists("data.txt"));
            Assert.Equal("x", File.ReadAllText(moved));
        }
    }
}
