using System;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using Spire.DataExport.Clipboard;
using Spire.DataExport.Common;
using Spire.DataExport.DBF;
using Spire.DataExport.HTML;
using Spire.DataExport.PDF;
using Spire.DataExport.RTF;
using Spire.DataExport.TXT;
using Xunit;

public class ExportTests
{
    // Three rows: a text, an integer, a decimal and a flag column.
    internal static DataTable Table()
    {
        var table = new DataTable("Items");
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("Qty", typeof(int));
        table.Columns.Add("Price", typeof(decimal));
        table.Columns.Add("Ok", typeof(bool));
        table.Rows.Add("Alice", 3, 12.5m, true);
        table.Rows.Add("Bob", 14, 7.25m, false);
        table.Rows.Add("Carol <&>", 250, 100m, true);
        return table;
    }

    private static string Save(ExportBase export)
    {
        export.DataTable = Table();
        export.Culture = System.Globalization.CultureInfo.InvariantCulture;
        var stream = new MemoryStream();
        export.SaveToStream(stream);
        return Encoding.ASCII.GetString(stream.ToArray());
    }

    [Fact]
    public void DbfHoldsHeaderFieldsAndThreeRecords()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dbf");
        var export = new DBFExport { DataTable = Table() };
        export.SaveToFile(path);
        byte[] dbf = File.ReadAllBytes(path);
        File.Delete(path);

        Assert.Equal(3, dbf[0]);
        Assert.Equal(3, BitConverter.ToInt32(dbf, 4));
        int headerLength = BitConverter.ToUInt16(dbf, 8);
        int recordLength = BitConverter.ToUInt16(dbf, 10);
        Assert.Equal(5 * 32 + 1, headerLength);
        Assert.Equal(13, dbf[headerLength - 1]);
        // Field descriptors: name, type, length, decimals.
        string[] names = { "Name", "Qty", "Price", "Ok" };
        char[] types = { 'C', 'N', 'N', 'L' };
        int[] lengths = { 9, 3, 6, 1 };
        for (int i = 0; i < 4; i++)
        {
            int at = 32 * (i + 1);
            Assert.Equal(names[i], Encoding.ASCII.GetString(dbf, at, 11).TrimEnd('\0'));
            Assert.Equal(types[i], (char)dbf[at + 11]);
            Assert.Equal(lengths[i], dbf[at + 16]);
        }
        Assert.Equal(2, dbf[32 * 3 + 17]);
        Assert.Equal(1 + 9 + 3 + 6 + 1, recordLength);
        Assert.Equal(headerLength + 3 * recordLength + 1, dbf.Length);
        Assert.Equal(26, dbf[dbf.Length - 1]);
        string records = Encoding.ASCII.GetString(dbf, headerLength, 3 * recordLength);
        Assert.Equal(" Alice      3 12.50T" + " Bob       14  7.25F" + " Carol <&>250100.00T", records);
    }

    [Fact]
    public void TextLinesAreFixedWidthColumns()
    {
        string text = Save(new TXTExport());
        Assert.Equal(new[]
        {
            "Name      Qty Price Ok   ",
            "Alice       3  12.5 True ",
            "Bob        14  7.25 False",
            "Carol <&> 250   100 True ",
            ""
        }, text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
    }

    [Fact]
    public void CsvQuotesValuesHoldingSeparators()
    {
        var table = Table();
        table.Rows[0][0] = "A,\"B\"";
        var export = new TXTExport { ExportType = TextExportType.CSV, DataTable = table, Culture = System.Globalization.CultureInfo.InvariantCulture };
        var stream = new MemoryStream();
        export.SaveToStream(stream);
        string[] lines = Encoding.ASCII.GetString(stream.ToArray()).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        Assert.Equal("Name,Qty,Price,Ok", lines[0]);
        Assert.Equal("\"A,\"\"B\"\"\",3,12.5,True", lines[1]);
    }

    [Fact]
    public void OtherTextTypesAreRefused()
    {
        Assert.Throws<NotSupportedException>(() => Save(new TXTExport { ExportType = TextExportType.SYLK }));
    }

    [Fact]
    public void RtfHoldsOneParagraphPerRow()
    {
        var table = Table();
        table.Rows[2][0] = "C{x}\\";
        var export = new RTFExport { DataTable = table, Culture = System.Globalization.CultureInfo.InvariantCulture };
        var stream = new MemoryStream();
        export.SaveToStream(stream);
        string rtf = Encoding.ASCII.GetString(stream.ToArray());
        // The writer's control words are hidden strings (empty here): the paragraphs carry the cells.
        Assert.Contains("Name\\tab Qty\\tab Price\\tab Ok" + Environment.NewLine, rtf);
        Assert.Contains("Alice\\tab 3\\tab 12.5\\tab True" + Environment.NewLine, rtf);
        Assert.Contains("Bob\\tab 14\\tab 7.25\\tab False" + Environment.NewLine, rtf);
        Assert.Contains("C\\{x\\}\\\\\\tab 250\\tab 100\\tab True" + Environment.NewLine, rtf);
    }

    [Fact]
    public void HtmlTableHoldsEncodedCells()
    {
        string html = Save(new HTMLExport { Title = "Items" });
        Assert.StartsWith("<!DOCTYPE html>", html);
        Assert.Contains("<title>Items</title>", html);
        Assert.Contains("<tr><th>Name</th><th>Qty</th><th>Price</th><th>Ok</th></tr>", html);
        Assert.Contains("<tr><td>Carol &lt;&amp;&gt;</td><td>250</td><td>100</td><td>True</td></tr>", html);
        Assert.EndsWith("</html>" + Environment.NewLine, html);
    }

    [Fact]
    public void PdfPageDrawsEachCellAndXrefPointsAtObjects()
    {
        string pdf = Save(new PDFExport());
        Assert.StartsWith("%PDF-1.4", pdf);
        Assert.Contains("(Alice)Tj", pdf);
        Assert.Contains("(7.25)Tj", pdf);
        Assert.Contains("(Carol <&>)Tj", pdf);
        Assert.EndsWith("%%EOF\n", pdf);
        int xref = int.Parse(pdf.Substring(pdf.LastIndexOf("startxref\n") + 10).Split('\n')[0]);
        string[] entries = pdf.Substring(xref).Split('\n');
        int count = int.Parse(entries[1].Split(' ')[1]);
        for (int i = 1; i < count; i++)
        {
            Assert.Matches("^[0-9]{10} 00000 n $", entries[2 + i]);
            int offset = int.Parse(entries[2 + i].Split(' ')[0]);
            Assert.StartsWith(i + " 0 obj", pdf.Substring(offset));
        }
    }

    [Fact]
    public void PdfPagesBreakBeforeTheBottomMargin()
    {
        var table = Table();
        for (int i = 0; i < 60; i++)
        {
            table.Rows.Add("R" + i, i, 1m, true);
        }
        var export = new PDFExport { DataTable = table };
        var stream = new MemoryStream();
        export.SaveToStream(stream);
        string pdf = Encoding.ASCII.GetString(stream.ToArray());
        Assert.Contains("/Count 2", pdf);
        Assert.Equal(2, pdf.Split(new[] { "(Name)Tj" }, StringSplitOptions.None).Length - 1);
    }

    [Fact]
    public void ClipboardGetsTabSeparatedRows()
    {
        string text = null;
        var thread = new Thread(() =>
        {
            new ClipboardExport { DataTable = Table(), Culture = System.Globalization.CultureInfo.InvariantCulture }.CopyToClipboard();
            text = System.Windows.Forms.Clipboard.GetText();
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        Assert.StartsWith("Name\tQty\tPrice\tOk" + Environment.NewLine + "Alice\t3\t12.5\tTrue", text);
    }

    [Fact]
    public void ExportWithoutTableOrStreamFails()
    {
        Assert.Throws<InvalidOperationException>(() => new TXTExport().SaveToStream(new MemoryStream()));
        Assert.Throws<ArgumentNullException>(() => new TXTExport { DataTable = Table() }.SaveToStream(null));
        Assert.Throws<NotSupportedException>(() => new TXTExport { DataTable = Table(), DataSource = ExportSource.SqlCommand }.SaveToStream(new MemoryStream()));
        Assert.Throws<ArgumentException>(() => new DBFExport { DataTable = Table() }.SaveToFile());
    }

    [Fact]
    public void DbfWriterRefusesAFieldItDoesNotHave()
    {
        var writer = new DbfWriter(new DBFExport(), new MemoryStream(), TextWriter.Null);
        writer.AddDBFRowHeader(new TrailerRecord { Flag = (byte)'C', Depth = 4 });
        writer.WriteHeader();
        Assert.Throws<ArgumentOutOfRangeException>(() => writer.AddRowValue(1, "x"));
        Assert.Throws<ArgumentOutOfRangeException>(() => writer.AddRowValue(-1, "x"));
    }

    [Fact]
    public void PdfWriterRefusesAFontNameTwice()
    {
        var writer = new PdfWriter(new PDFExport(), new MemoryStream());
        writer.AddFont(new PdfFont());
        Assert.Throws<Exception>(() => writer.AddFont(new PdfFont()));
    }
}
