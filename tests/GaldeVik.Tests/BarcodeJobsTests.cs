using System.Drawing;
using Xunit;

public class BarcodeJobsTests
{
    [Fact]
    public void ScannerReadsCode128()
    {
        using (var image = Code128Image.Draw("ABC-123"))
        {
            Assert.Equal(new[] { "ABC-123" }, GaldeVik.BarcodeScanner.Scan(image));
        }
    }

    [Fact]
    public void ScannerFindsNothingOnBlankImage()
    {
        using (var image = new Bitmap(200, 60))
        {
            using (var g = Graphics.FromImage(image)) g.Clear(Color.White);
            Assert.Empty(GaldeVik.BarcodeScanner.Scan(image));
        }
    }
}
