using System.Diagnostics;
using System.Text;
using Brinotro.Service.CalriRiaor.Domain.PDFs;
using Brinotro.Service.CalriRiaor.Infrastructure.Excels;
using Brinotro.Service.CalriRiaor.Infrastructure.PDFs;
using ClosedXML.Excel;
using Microsoft.Extensions.Logging.Abstractions;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using Xunit;

namespace Brinotro.Service.CalriRiaor.Infrastructure.Tests;

public class ReaderTests
{
    static ReaderTests()
    {
        // As the service does at startup: ExcelDataReader needs the code-page encodings.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }

    private static MemoryStream Workbook()
    {
        using var workbook = new XLWorkbook();
        var sheet = workbook.AddWorksheet("Data");
        sheet.Cell(1, 1).Value = "Name";
        sheet.Cell(1, 2).Value = "Total";
        sheet.Cell(1, 3).Value = "Total";
        sheet.Cell(2, 1).Value = "Pump";
        sheet.Cell(2, 3).Value = 12.5;
        var stream = new MemoryStream();
        workbook.SaveAs(stream);
        stream.Position = 0;
        return stream;
    }

    [Fact]
    public async Task ExcelReader_KeepsEveryRowAsData()
    {
        var table = (await new ExcelReader().ReadAsync(Workbook())).Tables["Data"]!;

        Assert.Equal(2, table.Rows.Count);
        Assert.Equal("Name", table.Rows[0][0]);
        Assert.Equal(DBNull.Value, table.Rows[1][1]);
        Assert.Equal(12.5, table.Rows[1][2]);
    }

    [Fact]
    public async Task ExcelReaderClosedXML_NamesColumnsFromTheFirstRow_AndLeavesBlanksEmpty()
    {
        var table = (await new ExcelReaderClosedXML().ReadAsync(Workbook())).Tables["Data"]!;

        Assert.Equal(["Name", "Total", "Total_1"], table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
        Assert.Equal("Name", table.Rows[0][0]);
        Assert.Equal(DBNull.Value, table.Rows[1][1]);
        Assert.Equal(12.5, table.Rows[1][2]);
    }

    /// <summary>A text page drawn with PdfSharpCore (one Tj per string).</summary>
    private static MemoryStream TextPdf(params string[] pages)
    {
        var document = new PdfDocument();
        foreach (var text in pages)
        {
            using var graphics = XGraphics.FromPdfPage(document.AddPage());
            graphics.DrawString(text, new XFont("DejaVu Sans", 20, XFontStyle.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi)), XBrushes.Black, 50, 100);
        }
        var stream = new MemoryStream();
        document.Save(stream, false);
        stream.Position = 0;
        return stream;
    }

    [Fact]
    public void PDFReader_ReadsTextCountsAndCutsPages()
    {
        var reader = new PDFReader(NullLogger<PDFReader>.Instance);

        Assert.Contains("Operation Date", reader.ReadText(TextPdf("Operation Date")));
        Assert.Equal(3, reader.GetPageCount(TextPdf("one", "two", "three")));
        var part = reader.TakePartialPDF(TextPdf("one", "two", "three"), 1, 2);
        part.Position = 0;
        Assert.Equal(2, reader.GetPageCount(part));
    }

    [Fact]
    public async Task PDFReader_RecognisesTheTextOfAnEmbeddedJpeg()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var source = Path.Combine(folder, "source.pdf");
        await File.WriteAllBytesAsync(source, TextPdf("WELL TEST 4521").ToArray());
        Process.Start("pdftoppm", ["-jpeg", "-r", "150", "-singlefile", source, Path.Combine(folder, "page")])!.WaitForExit();
        var document = new PdfDocument();
        using (var graphics = XGraphics.FromPdfPage(document.AddPage()))
        {
            graphics.DrawImage(XImage.FromFile(Path.Combine(folder, "page.jpg")), 0, 0);
        }
        var scanned = new MemoryStream();
        document.Save(scanned, false);
        scanned.Position = 0;

        var text = await new PDFReader(NullLogger<PDFReader>.Instance).ReadAsync(scanned, 0, "/DCTDecode");

        Assert.Contains("4521", text);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void PDFHelper_SplitsATextArrayIntoBlocksOfOneRow()
    {
        var document = new PdfDocument();
        var page = document.AddPage();
        page.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes("BT /F1 11 Tf 40 800 Td [(Mass t) ( ) (100) ( ) (200)] TJ ET\nBT /F1 11 Tf 40 780 Td (Next) Tj ET\n"));
        var stream = new MemoryStream();
        document.Save(stream, false);
        stream.Position = 0;
        using var read = PdfSharp.Pdf.IO.PdfReader.Open(stream, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import);

        var blocks = new PDFHelper().ExtractTextBlocks(read.Pages[0]).ToList();

        Assert.Equal(["Mass t", "100", "200", "Next"], blocks.Select(b => b.Text));
        Assert.Equal(blocks[0].Y1, blocks[2].Y1);
        Assert.NotEqual(blocks[0].Y1, blocks[3].Y1);
        Assert.True(blocks[1].X1 > blocks[0].X1);
    }

    [Fact]
    public async Task PDFReader_RecognisesTheTextOfAnEmbeddedFaxImage()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        var source = Path.Combine(folder, "source.pdf");
        await File.WriteAllBytesAsync(source, TextPdf("FAX PAGE 7734").ToArray());
        Process.Start("pdftoppm", ["-mono", "-r", "150", "-singlefile", source, Path.Combine(folder, "page")])!.WaitForExit();
        var (width, height, faxData) = EncodeGroup4(await File.ReadAllBytesAsync(Path.Combine(folder, "page.pbm")));
        var document = new PdfDocument();
        var page = document.AddPage();
        var image = new PdfDictionary(document);
        image.Elements["/Type"] = new PdfName("/XObject");
        image.Elements["/Subtype"] = new PdfName("/Image");
        image.Elements["/Width"] = new PdfInteger(width);
        image.Elements["/Height"] = new PdfInteger(height);
        image.Elements["/BitsPerComponent"] = new PdfInteger(1);
        image.Elements["/ColorSpace"] = new PdfName("/DeviceGray");
        image.Elements["/Filter"] = new PdfName("/CCITTFaxDecode");
        var decodeParms = new PdfDictionary(document);
        decodeParms.Elements["/K"] = new PdfInteger(-1);
        decodeParms.Elements["/Columns"] = new PdfInteger(width);
        decodeParms.Elements["/Rows"] = new PdfInteger(height);
        image.Elements["/DecodeParms"] = decodeParms;
        image.CreateStream(faxData);
        document.Internals.AddObject(image);
        var images = new PdfDictionary(document);
        images.Elements["/Im1"] = image.Reference;
        page.Resources.Elements["/XObject"] = images;
        page.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes("q 595 0 0 842 0 0 cm /Im1 Do Q\n"));
        var scanned = new MemoryStream();
        document.Save(scanned, false);
        scanned.Position = 0;

        var text = await new PDFReader(NullLogger<PDFReader>.Instance).ReadAsync(scanned, 0, "/CCITTFaxDecode");

        Assert.Contains("7734", text);
        Directory.Delete(folder, true);
    }

    /// <summary>Group 4 fax data of a binary PBM image (1 = black), as a scanner puts it in a PDF.</summary>
    private static (int Width, int Height, byte[] Data) EncodeGroup4(byte[] pbm)
    {
        var header = Encoding.ASCII.GetString(pbm, 0, 40).Split((char[])['\n', ' '], 4);
        int width = int.Parse(header[1]), height = int.Parse(header[2]);
        var offset = pbm.Length - height * ((width + 7) / 8);
        var file = new MemoryStream();
        using (var tiff = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("fax", "w", file, new BitMiracle.LibTiff.Classic.TiffStream()))
        {
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, width);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, height);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 1);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 1);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, height);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.COMPRESSION, BitMiracle.LibTiff.Classic.Compression.CCITTFAX4);
            tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISWHITE);
            for (var row = 0; row < height; row++)
            {
                tiff.WriteScanline(pbm[(offset + row * ((width + 7) / 8))..(offset + (row + 1) * ((width + 7) / 8))], row);
            }
            tiff.WriteDirectory();
        }
        using var read = BitMiracle.LibTiff.Classic.Tiff.ClientOpen("fax", "r", new MemoryStream(file.ToArray()), new BitMiracle.LibTiff.Classic.TiffStream());
        var data = new byte[read.RawStripSize(0)];
        read.ReadRawStrip(0, data, 0, data.Length);
        return (width, height, data);
    }
}
