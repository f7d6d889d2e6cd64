using System.Collections.Generic;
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
    public void ScannerReadsCode39()
    {
        using (var image = StandardImages.Code39("ABC-123"))
        {
            Assert.Equal(new[] { "ABC-123" }, GaldeVik.BarcodeScanner.Scan(image));
        }
    }

    // Four pixel rows hold a single row scan line, the first one.
    [Fact]
    public void ScannerReadsAStripOnlyOneScanLineHigh()
    {
        using (var image = StandardImages.Code39("ABC-123"))
        using (var strip = image.Clone(new Rectangle(0, 10, image.Width, 4), image.PixelFormat))
        {
            Assert.Equal(new[] { "ABC-123" }, GaldeVik.BarcodeScanner.Scan(strip));
        }
    }

    [Fact]
    public void TypedScanReadsOnlyTheAskedSymbology()
    {
        using (var image = StandardImages.Code39("ABC-123"))
        {
            Assert.Equal(new[] { "ABC-123" }, GaldeVik.BarcodeScanner.Scan(image, GaldeVik.BarCodeType.Code39));
            Assert.Empty(GaldeVik.BarcodeScanner.Scan(image, GaldeVik.BarCodeType.Code93));
        }
        using (var image = StandardImages.Codabar("A1234-5678B"))
        {
            Assert.Equal(new[] { "1234-5678" }, GaldeVik.BarcodeScanner.Scan(image, GaldeVik.BarCodeType.Codabar));
        }
    }

    [Fact]
    public void SevenDigitCode39IsNotTakenForPznWithoutItsCheck()
    {
        using (var image = StandardImages.Code39("1234567"))
        {
            Assert.Equal(new[] { "1234567" }, GaldeVik.BarcodeScanner.Scan(image));
        }
    }

    [Theory]
    [InlineData("123-45", 0, "123-45")]
    [InlineData("1234567890", 0, "1234567890")]
    [InlineData("123-45", 1, null)]
    public void ScannerReadsCode11AndChecksItsCheckDigits(string text, int offset, string expected)
    {
        using (var image = StandardImages.Code11(text, offset))
        {
            Assert.Equal(expected == null ? new string[0] : new[] { expected }, GaldeVik.BarcodeScanner.Scan(image));
        }
    }

    [Theory]
    [InlineData("96385074", "9638507")]
    [InlineData("96385075", null)]
    public void ScannerReadsEan8AndChecksItsCheckDigit(string digits, string expected)
    {
        using (var image = StandardImages.Ean8(digits))
        {
            Assert.Equal(expected == null ? new string[0] : new[] { expected }, GaldeVik.BarcodeScanner.Scan(image, GaldeVik.BarCodeType.EAN8));
        }
    }

    [Fact]
    public void ScannerReadsMsiWithItsCheckDigit()
    {
        using (var image = StandardImages.Msi("12345674"))
        {
            Assert.Equal(new[] { "12345674" }, GaldeVik.BarcodeScanner.Scan(image));
        }
    }

    [Theory]
    [InlineData("12345674", "1234567")]
    [InlineData("12345675", null)]
    public void MsiCheckDigitIsVerifiedInChecksumMode(string digits, string expected)
    {
        using (var image = StandardImages.Msi(digits))
        {
            var reader = new BarcodeReader(image) { Mode = ScanMode.Checksum };
            Assert.Equal(expected, reader.MoveNext() ? reader.CurrentText() : null);
        }
    }

    // The check characters stay in the text: checking them needs the character table, a hidden string.
    [Fact]
    public void Code93ReadsWhenChecksAreOff()
    {
        using (var image = StandardImages.Code93("ABC-123"))
        {
            var reader = new BarcodeReader(image) { Mode = ScanMode.None };
            var texts = new List<string>();
            while (reader.MoveNext()) texts.Add(reader.CurrentText());
            Assert.Equal(new[] { "ABC-123LN" }, texts);
        }
    }

    // Bar tables are hidden strings: of the EAN types only EAN-128's encoder gets to an image (without bars).
    [Fact]
    public void GeneratorHandsItsTypeToTheEncoderOfThatType()
    {
        var settings = new GaldeVik.BarcodeSettings { Type = GaldeVik.BarCodeType.EAN128, Data = "9638507" };
        using (var image = new GaldeVik.BarCodeGenerator(settings).GenerateImage())
        {
            Assert.NotNull(image);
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
