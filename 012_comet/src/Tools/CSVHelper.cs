// Written from its callers: CSVHelper, card and barcode data to CSV files and to copied xlsx templates (NPOI).
using System.Collections.Generic;
using System.IO;
using System.Text;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace comet
{
    /// <summary>
    /// Card and barcode data files: CSV rows (comma separated, fields with commas or quotes
    /// quoted) and rows added to a copied xlsx template. Results: 0 / true for success.
    /// </summary>
    public static class CSVHelper
    {
        public static int ReadCSV(string filePath, List<string[]> rows)
        {
            try
            {
                foreach (string line in File.ReadAllLines(filePath, Encoding.Default))
                {
                    rows.Add(SplitLine(line));
                }
                return 0;
            }
            catch (IOException)
            {
                return -1;
            }
        }

        public static int WriteCSV(string filePath, List<string[]> rows)
        {
            try
            {
                var text = new StringBuilder();
                foreach (string[] row in rows)
                {
                    for (int i = 0; i < row.Length; i++)
                    {
                        string field = row[i] ?? "";
                        if (field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
                        {
                            field = "\"" + field.Replace("\"", "\"\"") + "\"";
                        }
                        text.Append(i == 0 ? "" : ",").Append(field);
                    }
                    text.AppendLine();
                }
                File.AppendAllText(filePath, text.ToString(), Encoding.Default);
                return 0;
            }
            catch (IOException)
            {
                return -1;
            }
        }

        private static string[] SplitLine(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ',' && !quoted)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }

        public static bool WriteIdCardInfoToExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }
        public static bool WriteResumeExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }
        public static bool WriteDriverExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }
        public static bool WriteEmployeeExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }
        public static bool WriteBooksExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }
        public static bool WriteCompanyExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }
        public static bool WriteMedicineExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }
        public static bool WriteApplyExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }
        public static bool WriteSchoolExcel(string excelPath, List<string> items) { return AppendRow(excelPath, items); }

        /// <summary>
        /// Adds the card fields, in their fixed order, as a new row under the template's rows on
        /// its first sheet.
        /// </summary>
        private static bool AppendRow(string excelPath, List<string> items)
        {
            try
            {
                IWorkbook workbook;
                using (var input = File.OpenRead(excelPath))
                {
                    workbook = new XSSFWorkbook(input);
                }
                ISheet sheet = workbook.GetSheetAt(0);
                IRow row = sheet.CreateRow(sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.LastRowNum + 1);
                for (int i = 0; i < items.Count; i++)
                {
                    row.CreateCell(i).SetCellValue(items[i]);
                }
                using (var output = File.Create(excelPath))
                {
                    workbook.Write(output);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}
