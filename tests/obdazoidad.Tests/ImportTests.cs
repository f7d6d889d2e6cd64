// Import of entries from an Excel workbook in 005_obdazoidad (importar_asientos over NPOI), through its menu method.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class ImportTests
    {
        readonly Stand s;
        public ImportTests(Stand stand) { s = stand; EntryTests.Company(); }

        /// <summary>An .xlsx whose rows are date yyyyMMdd, account, description, debit, credit (no heading row).</summary>
        static string Workbook(params string[][] rows) => Workbook(".xlsx", rows);

        static string Workbook(string extension, params string[][] rows)
        {
            var path = Path.Combine(Path.GetTempPath(), "obdazoidad-import-" + Guid.NewGuid().ToString("N") + extension);
            NPOI.SS.UserModel.IWorkbook book = extension == ".xls" ? (NPOI.SS.UserModel.IWorkbook)new NPOI.HSSF.UserModel.HSSFWorkbook() : new XSSFWorkbook();
            var sheet = book.CreateSheet("asientos");
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    if (c >= 3) row.CreateCell(c).SetCellValue(double.Parse(rows[r][c], System.Globalization.CultureInfo.InvariantCulture));
                    else row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            using (var f = File.Create(path)) book.Write(f);
            return path;
        }

        /// <summary>Answers the open-file dialog (Mono's own dialog form) with the given path.</summary>
        internal static void Choose(string path) => Ui.When<Form>(d =>
        {
            var all = Flatten(d).ToList();
            all.First(c => c.GetType() == typeof(ComboBox) && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
        }, d => d.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm");

        static System.Collections.Generic.IEnumerable<Control> Flatten(Control c) =>
            new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(Flatten));

        static importar_asientos Open(Stand s)
        {
            new ejecucion_menu().importacion_asientos(s.Main);
            return EntryTests.Child<importar_asientos>(s);
        }

        [Fact]
        public void WorkbookOfEntriesIsImportedAndSavedAsOneEntry()
        {
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            var f = Open(s);
            Choose(Workbook(new[] { "20260715", "11111", "Cobranza julio", "2500.50", "0" },
                            new[] { "20260715", "41111", "Ventas julio mostrador", "0", "2000" },
                            new[] { "20260715", "41112", "Ventas julio mayoristas", "0", "500.50" }));
            Ui.Click(f, "cmd_importar");
            Assert.Equal(3, Ui.Find<RadGridView>(f, "grd_asientos").RowCount);
            Assert.Equal(new DateTime(2026, 7, 15), Ui.Find<RadDateTimePicker>(f, "txt_fecha_asiento").Value.Date);
            EntryTests.Pick(Ui.Find<RadDropDownList>(f, "drop_tipo_asiento"), "DIARIO");
            Ui.Click(f, "cmd_aceptar");
            f.Close();
            Assert.Contains("El asiento ha sido dado de galtenix con éxito", Ui.Messages);
            var lines = s.Query("use obdazoidad_empresa_1 select numero_cuenta, descripcion, debito, credito from asientos where fecha_asiento = '2026-07-15' order by id")
                .Rows.Cast<System.Data.DataRow>().Select(r => r[0] + " " + r[1] + " " + ((decimal)r[2]).ToString("0.00") + " " + ((decimal)r[3]).ToString("0.00"));
            Assert.Equal(new[] { "11111 Cobranza julio 2500.50 0.00", "41111 Ventas julio mostrador 0.00 2000.00", "41112 Ventas julio mayoristas 0.00 500.50" }, lines);
        }

        [Fact]
        public void RowsAreCheckedAndAFaultyWorkbookImportsNothing()
        {
            Ui.Messages.Clear();
            var f = Open(s);
            var faults = new[]
            {
                (Workbook(new[] { "20250715", "11111", "Cobranza", "10", "0" }, new[] { "20250715", "41111", "Venta", "0", "10" }),
                    "La columna fecha del archivo excel que desea importar no corresponde con el ejercicio en curso"),
                (Workbook(".xls", new[] { "20260715", "11119", "Cobranza", "10", "0" }, new[] { "20260715", "41111", "Venta", "0", "10" }),
                    "El número de cuenta 11119 no se encuentra cargado en el plan de cuentas"),
                (Workbook(new[] { "20260715", "11111", "Cobranza", "10", "5" }, new[] { "20260715", "41111", "Venta", "0", "5" }),
                    "No pueden contener datos al mismo tiempo la columna numero CUATRO y la columna numero CINCO"),
                (Workbook(new[] { "20260715", "11111", "Cobranza", "10", "0" }, new[] { "20260715", "41111", "Venta", "0", "9.99" }),
                    "La sumatoria de los créditos y débitos de la importacion debe ser igual que cero"),
                (Workbook(new[] { "20260715", "11111", "Cobranza", "10", "0" }, new[] { "20260716", "41111", "Venta", "0", "10" }),
                    "La columna numero UNO no puede contener fechas distintas"),
            };
            foreach (var (file, message) in faults)
            {
                Choose(file);
                Ui.Click(f, "cmd_importar");
                Assert.Equal(message, Ui.Messages.Last());
                Assert.Null(Ui.Find<RadGridView>(f, "grd_asientos").DataSource);
            }
            EntryTests.Pick(Ui.Find<RadDropDownList>(f, "drop_tipo_asiento"), "DIARIO");
            Ui.Click(f, "cmd_aceptar");                                          // the refused rows are not saved
            f.Close();
            Assert.Equal("No hay datos importados para poder dar del galtenix el asiento", Ui.Messages.Last());
        }
    }
}
