using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using TalvaZa;
using Xunit;

public class RecognizerTests
{
    static string SavePng(string text)
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
        using (var image = Code128Image.Draw(text)) image.Save(path, ImageFormat.Png);
        return path;
    }

    [Fact]
    public void DecodesSavedPngAndWritesResultFile()
    {
        string path = SavePng("TZ-2024");
        string result = Recognizer.Decode(0, path, 0, 0, 0, 0, 0, 0, true);
        Assert.Equal("OK : 0\r\nTZ-2024", result);
        Assert.Equal(result, File.ReadAllText(path + "-0.bc"));
    }

    [Fact]
    public void DecodesCode39Png()
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
        using (var image = StandardImages.Code39("TZ-39")) image.Save(path, ImageFormat.Png);
        Assert.Equal("OK : 0\r\nTZ-39", Recognizer.Decode(0, path, 0, 0, 0, 0));
    }

    [Fact]
    public void ExternalDecodeReadsTheRegionAtItsLeftAndTop()
    {
        string folder = Recognizer.DecoderPath();
        Directory.CreateDirectory(folder);
        using (var code = Code128Image.Draw("Abc-987/xyz"))
        using (var page = new Bitmap(code.Width, 180))
        {
            using (var g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                g.DrawImage(code, 0, 120, code.Width, code.Height);
            }
            page.Save(Path.Combine(folder, "7.png"), ImageFormat.Png);
            Assert.Equal("OK : 0\r\nAbc-987/xyz", Recognizer.ExternalDecode(0, 7, 1, 120, 0, code.Width, code.Height, 0));
        }
    }

    [Fact]
    public void MissingFileAndRegionPastEdgeAreReported()
    {
        Assert.StartsWith("ERR: FileNotFound", Recognizer.Decode(0, "/no/such.png", 0, 0, 0, 0));
        Assert.StartsWith("ERR: NoBarcodesFound", Recognizer.Decode(0, SavePng("1"), 0, 0, 100000, 10));
    }
}
