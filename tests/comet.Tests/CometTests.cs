// Tests of comet's jobs that run under Mono without WPF: capture file naming, card data export to CSV and xlsx.
using System;
using System.Collections.Generic;
using System.IO;
using comet;
using NPOI.XSSF.UserModel;
using Xunit;

namespace comet.Tests
{
    public class CometTests
    {
        [Fact]
        public void CaptureNamesArePrefixWithoutSeparatorsAndAFourDigitCounter()
        {
            string prefix = CfgHandle.SpecialCode("Scan\\A\r\n");
            Assert.Equal("ScanA0037", prefix + CfgHandle.SuffixSupplyZero(37, 4));
            Assert.Equal("12345", CfgHandle.SuffixSupplyZero(12345, 4));
        }

        [Fact]
        public void RenamedCaptureNamesGetUnderscoresForSpecialCharacters()
        {
            Assert.Equal("Doc_01_x_y_z", CfgHandle.ReplaceSpecialCode("Doc:01?x]y-z"));
        }

        [Fact]
        public void CardRowsExportedToCsvAreReadBackWithTheLastRowLast()
        {
            string file = Path.GetTempFileName();
            File.Delete(file);
            CSVHelper.WriteCSV(file, new List<string[]> { new[] { "Li, Ming", "M", "1990/01/02" } });
            CSVHelper.WriteCSV(file, new List<string[]> { new[] { "Wang \"Jr\"", "F", "110101_" } });

            var rows = new List<string[]>();
            int ret = CSVHelper.ReadCSV(file, rows);
            File.Delete(file);

            Assert.Equal(0, ret);
            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "Li, Ming", "M", "1990/01/02" }, rows[0]);
            Assert.Equal(new[] { "Wang \"Jr\"", "F", "110101_" }, rows[1]);
        }

        [Fact]
        public void CardRowsExportedToTheExcelTemplateGoBelowItsHeader()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Model", "证件信息模板.xlsx"), file);

            Assert.True(CSVHelper.WriteIdCardInfoToExcel(file, new List<string> { "Li Ming", "M" }));
            Assert.True(CSVHelper.WriteIdCardInfoToExcel(file, new List<string> { "Wang Fang", "F" }));

            XSSFWorkbook written;
            using (var input = File.OpenRead(file)) written = new XSSFWorkbook(input);
            File.Delete(file);
            var sheet = written.GetSheetAt(0);
            Assert.Equal("姓名", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal("Li Ming", sheet.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal("F", sheet.GetRow(2).GetCell(1).StringCellValue);
        }
    }
}
