using System;
using System.Data;
using System.IO;
using ExcelDataReader;
using Spire.DataExport.XLS;
using Xunit;

// The workbook is read back with ExcelDataReader (an .xls reader from NuGet).
public class XlsExportTests
{
    private static IExcelDataReader Save(DataTable table)
    {
        var stream = new MemoryStream();
        new CellExport { DataTable = table, SheetName = "Items" }.SaveToStream(stream);
        // An .xls file is an OLE compound file (its signature first), the workbook stream inside.
        Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, new ArraySegment<byte>(stream.ToArray(), 0, 4));
        stream.Position = 0;
        return ExcelReaderFactory.CreateBinaryReader(stream);
    }

    [Fact]
    public void WorkbookHoldsTheCaptionAndThreeRows()
    {
        using (var reader = Save(ExportTests.Table()))
        {
            Assert.Equal("Items", reader.Name);
            Assert.Equal(4, reader.FieldCount);
            object[][] expected =
            {
                new object[] { "Name", "Qty", "Price", "Ok" },
                new object[] { "Alice", 3.0, 12.5, true },
                new object[] { "Bob", 14.0, 7.25, false },
                new object[] { "Carol <&>", 250.0, 100.0, true },
            };
            foreach (object[] row in expected)
            {
                Assert.True(reader.Read());
                for (int i = 0; i < row.Length; i++)
                {
                    Assert.Equal(row[i], reader.GetValue(i));
                }
            }
            Assert.False(reader.Read());
            Assert.False(reader.NextResult());
        }
    }

    [Fact]
    public void LongStringsGoOnInContinueRecordsAndDatesKeepTheirFormat()
    {
        var table = new DataTable();
        table.Columns.Add("Text", typeof(string));
        table.Columns.Add("When", typeof(DateTime));
        string first = new string('a', 3000), second = new string('b', 5000);
        table.Rows.Add(first, new DateTime(2020, 2, 29));
        table.Rows.Add(second, DBNull.Value);
        using (var reader = Save(table))
        {
            reader.Read();
            reader.Read();
            Assert.Equal(first, reader.GetValue(0));
            Assert.Equal(new DateTime(2020, 2, 29), reader.GetValue(1));
            reader.Read();
            Assert.Equal(second, reader.GetValue(0));
            Assert.Null(reader.GetValue(1));
        }
    }

    [Fact]
    public void TableWiderThanASheetIsRefused()
    {
        var table = new DataTable();
        for (int i = 0; i < 257; i++)
        {
            table.Columns.Add("C" + i);
        }
        Assert.Throws<InvalidOperationException>(() => new CellExport { DataTable = table }.SaveToStream(new MemoryStream()));
    }
}
