// Tests of 005's reports (emision_informes run through the menu's pickers, previewed in previsualiza_informes) on
// entries of fiscal year 1 (2025) seeded here.
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telerik.Reporting;
using Telerik.ReportViewer.WinForms;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class ReportTests
    {
        readonly Stand s;
        static bool seeded;

        public ReportTests(Stand stand)
        {
            s = stand;
            Globales.var_id_empresa = 1;
            Globales.var_id_ejercicio = 1;
            Globales.var_fecha_inicio_ejercicio = new DateTime(2025, 1, 1);
            Globales.var_fecha_fin_ejercicio = new DateTime(2025, 12, 31);
            Globales.var_id_usuario = 1;
            if (seeded) return;
            seeded = true;
            // Accounts of fiscal year 1: 11101 CAJA, 11102 BANCO, 41101 VENTAS (adjusted for inflation), 51101 GASTOS, and their
            // parents (the voucher reads every level of each line's account).
            foreach (var a in new object[][] {
                new object[] { 1, 0, 0, 0, 0, 0, "ACTIVO", false }, new object[] { 1, 1, 0, 0, 0, 1, "ACTIVO CORRIENTE", false },
                new object[] { 1, 1, 1, 0, 0, 2, "CAJA Y BANCOS", false }, new object[] { 1, 1, 1, 0, 1, 4, "CAJA", false },
                new object[] { 1, 1, 1, 0, 2, 4, "BANCO", false }, new object[] { 4, 0, 0, 0, 0, 0, "RESULTADOS", false },
                new object[] { 4, 1, 0, 0, 0, 1, "INGRESOS", false }, new object[] { 4, 1, 1, 0, 1, 4, "VENTAS", true },
                new object[] { 4, 1, 1, 0, 0, 2, "VENTAS PLAZA", false }, new object[] { 5, 0, 0, 0, 0, 0, "EGRESOS", false },
                new object[] { 5, 1, 0, 0, 0, 1, "GASTOS OPERATIVOS", false }, new object[] { 5, 1, 1, 0, 0, 2, "GASTOS GENERALES", false },
                new object[] { 5, 1, 1, 0, 1, 4, "GASTOS", false } })
                Exec("use obdazoidad_empresa_1 insert into plan_cuentas (empresa, id_ejercicio, codigo_0, codigo_1, codigo_2, codigo_3, codigo_4, nivel, descripcion, moneda, ajustable) " +
                     "values (1, 1, @c0, @c1, @c2, @c3, @c4, @n, @d, 1, @a)", "@c0", a[0], "@c1", a[1], "@c2", a[2], "@c3", a[3], "@c4", a[4], "@n", a[5], "@d", a[6], "@a", a[7]);
            // Entries: 1 sale (5/3), 2 expense paid by payment order 1-7 of supplier 3 (20/3), 3 sale into the bank (10/4),
            // 4 an annulled sale (15/4) that no report counts.
            foreach (var e in new object[][] {
                new object[] { new DateTime(2025, 3, 5), 1, 11101, 1000.00m, 0m, 0, false }, new object[] { new DateTime(2025, 3, 5), 1, 41101, 0m, 1000.00m, 0, false },
                new object[] { new DateTime(2025, 3, 20), 2, 51101, 250.50m, 0m, 7, false }, new object[] { new DateTime(2025, 3, 20), 2, 11101, 0m, 250.50m, 7, false },
                new object[] { new DateTime(2025, 4, 10), 3, 11102, 400.25m, 0m, 0, false }, new object[] { new DateTime(2025, 4, 10), 3, 41101, 0m, 400.25m, 0, false },
                new object[] { new DateTime(2025, 4, 15), 4, 11101, 999m, 0m, 0, true }, new object[] { new DateTime(2025, 4, 15), 4, 41101, 0m, 999m, 0, true } })
                Exec("use obdazoidad_empresa_1 insert into asientos (fecha_procesado, empresa, id_ejercicio, id_movimiento, fecha_asiento, numero_asiento, tipo_cambio, tipo_asiento, " +
                     "numero_cuenta, moneda, descripcion, cantidad, debito, credito, id_grupo_comprobantes_compras, punto_venta_orden_pago_compras, numero_orden_pago_compras, " +
                     "numero_efectivizacion_compras, copia, local, remoto, anulado) values (@f, 1, 1, 1, @f, @nro, 1, 1, @cta, 1, @desc, 0, @d, @c, 0, 1, @op, 0, 0, 0, 0, @anul)",
                     "@f", e[0], "@nro", e[1], "@cta", e[2], "@desc", "Asiento " + e[1], "@d", e[3], "@c", e[4], "@op", e[5], "@anul", e[6]);
            Exec("use complementos_empresa_1 insert into proveedores values (@c, @r)", "@c", 3, "@r", "PAPELERA SUR");
            Exec("use compras_empresa_1 insert into ordenes_pago values (1, 1, 1, @n, @p)", "@n", 7, "@p", 3);
            Exec("use obdazoidad_empresa_1 insert into coeficientes_inflacion values (1, 1, 3, @c3), (1, 1, 4, @c4)", "@c3", 1.10m, "@c4", 1.05m);
        }

        void Exec(string sql, params object[] p)
        {
            using (var cn = new SqlConnection($"Server={s.Server};User Id=obdazoidad;Password=obdazoidad;"))
            using (var cmd = new SqlCommand(sql, cn))
            {
                for (int i = 0; i < p.Length; i += 2) cmd.Parameters.AddWithValue((string)p[i], p[i + 1]);
                cn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The previews open with that title: the rows each viewer lays out, and closes them.</summary>
        static DataGridView[] Previews(string title)
        {
            Application.DoEvents();
            var forms = Application.OpenForms.OfType<previsualiza_informes>().Where(f => f.Text == title).ToArray();
            Assert.True(forms.Length > 0, string.Join(" / ", Ui.Messages));
            var grids = forms.Select(f => Ui.Find<ReportViewer>(f, "obj_ReportViewer").Controls.OfType<DataGridView>().Single()).ToArray();
            foreach (var f in forms) f.Hide();
            return grids;
        }

        static decimal Sum(DataGridView grid, string column) =>
            grid.Rows.Cast<DataGridViewRow>().Sum(r => Convert.ToDecimal(r.Cells[column].Value));

        static T Picker<T>() where T : Form
        {
            var form = Application.OpenForms.OfType<T>().Last();
            form.Show();
            Application.DoEvents();
            return form;
        }

        static void Close<T>() where T : Form
        {
            foreach (var f in Application.OpenForms.OfType<T>().ToArray()) f.Close();
        }

        /// <summary>Runs a report from the account, currency and date picker the menu opens.</summary>
        void AccountCurrencyDates(Action<RadForm> menu, DateTime from, DateTime to)
        {
            menu(s.Main);
            var form = Picker<selecciona_cuenta_moneda_fecha>();
            var moneda = Ui.Find<RadDropDownList>(form, "drop_moneda");
            moneda.SelectedIndex = moneda.Items.ToList().FindIndex(i => i.Text.Trim() == "PESOS");
            Ui.Find<RadDateTimePicker>(form, "txt_fecha_desde").Value = from;
            Ui.Find<RadDateTimePicker>(form, "txt_fecha_hasta").Value = to;
            Ui.Click(form, "cmd_aceptar");
            form.Close();
        }

        [Fact]
        public void JournalShowsOnePreviewPerMonthWithItsEntriesAndAnEmptyMonthShowsTheMessage()
        {
            Ui.Messages.Clear();
            new ejecucion_menu().imprimir_libro_diario(s.Main);
            var form = Picker<selecciona_meses>();
            var months = Ui.Find<RadCheckedListBox>(form, "obj_check_meses");
            foreach (var m in new[] { 2, 3, 4 }) ((CheckedListBox)months).SetItemChecked(months.Items.ToList().FindIndex(i => Convert.ToInt32(i.Value) == m), true);
            Ui.Click(form, "cmd_aceptar");
            form.Close();
            Assert.Contains("No hay datos para mostrar en el mes de FEBRERO", Ui.Messages);
            var previews = Previews("Previsualiza libro diario");
            Assert.Equal(2, previews.Length);
            Assert.Equal(new[] { 1250.50m, 1250.50m, 400.25m, 400.25m },
                         new[] { Sum(previews[0], "debito"), Sum(previews[0], "credito"), Sum(previews[1], "debito"), Sum(previews[1], "credito") });
            Assert.Equal("CAJA", previews[0].Rows[0].Cells["det_cuenta"].Value.ToString());
        }

        [Fact]
        public void LedgerWithAndWithoutOpeningBalanceAndWithSupplier()
        {
            var menu = new ejecucion_menu();
            AccountCurrencyDates(menu.imprimir_libro_mayor, new DateTime(2025, 4, 1), new DateTime(2025, 12, 31));
            var with = Previews("Previsualiza libro mayor").Single();
            // Opening rows up to 31/3 (11101: 1000.00 - 250.50; 41101: 1000.00 credit; 51101: 250.50) and April's entry.
            Assert.Equal(new[] { 1650.75m, 1650.75m }, new[] { Sum(with, "debito"), Sum(with, "credito") });
            Assert.Equal(3, with.Rows.Cast<DataGridViewRow>().Count(r => r.Cells["det_tipo_asiento_abr"].Value.ToString() == "SA"));

            AccountCurrencyDates(menu.imprimir_libro_mayor_sin_saldo_anterior, new DateTime(2025, 4, 1), new DateTime(2025, 12, 31));
            var without = Previews("Previsualiza libro mayor sin saldo anterior").Single();
            Assert.Equal(new[] { 400.25m, 400.25m }, new[] { Sum(without, "debito"), Sum(without, "credito") });

            AccountCurrencyDates(menu.imprimir_libro_mayor_con_proveedor, new DateTime(2025, 3, 1), new DateTime(2025, 3, 31));
            var supplier = Previews("Previsualiza libro mayor con columna de proveedor").Single();
            Assert.Equal(new[] { "PAPELERA SUR", "PAPELERA SUR" }, supplier.Rows.Cast<DataGridViewRow>()
                .Where(r => r.Cells["numero_orden_pago_compras"].Value.ToString() == "7").Select(r => r.Cells["det_proveedor"].Value.ToString().Trim()));

            Ui.Messages.Clear();
            AccountCurrencyDates(menu.imprimir_libro_mayor_sin_saldo_anterior, new DateTime(2025, 6, 1), new DateTime(2025, 6, 30));
            Assert.Contains("No hay información para emitir", Ui.Messages);
            Close<selecciona_cuenta_moneda_fecha>();
        }

        [Fact]
        public void TrialBalanceSumsEachAccountAndBalances()
        {
            AccountCurrencyDates(new ejecucion_menu().imprimir_sumas_y_saldos, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31));
            var grid = Previews("Previsualiza sumas y saldos").Single();
            var rows = grid.Rows.Cast<DataGridViewRow>().ToDictionary(r => Convert.ToInt32(r.Cells["numero_cuenta"].Value),
                                                                         r => Convert.ToDecimal(r.Cells["debito"].Value) - Convert.ToDecimal(r.Cells["credito"].Value));
            Assert.Equal(749.50m, rows[11101]);
            Assert.Equal(400.25m, rows[11102]);
            Assert.Equal(-1400.25m, rows[41101]);
            Assert.Equal(250.50m, rows[51101]);
            Assert.Equal(Sum(grid, "debito"), Sum(grid, "credito"));
        }

        [Fact]
        public void InflationAdjustmentScalesTheAdjustableAccountByItsMonthsCoefficient()
        {
            AccountCurrencyDates(new ejecucion_menu().imprimir_ajuste_por_inflacion, new DateTime(2025, 1, 1), new DateTime(2025, 12, 31));
            var grid = Previews("Previsualiza ajuste por inflación").Single();
            var sales = grid.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["numero_cuenta"].Value.ToString() == "41101")
                            .Select(r => Convert.ToDecimal(r.Cells["credito"].Value)).ToArray();
            Assert.Equal(new[] { 1100.00m, 420.2625m }, sales);                       // 1000.00 x 1.10 (March), 400.25 x 1.05 (April)
            Assert.Equal(1650.75m, Sum(grid, "debito"));                              // the other accounts keep their amounts
        }

        /// <summary>Runs a report from the sub-account and date picker the menu opens.</summary>
        void SubAccountDates(Action<RadForm> menu, DateTime to)
        {
            menu(s.Main);
            var form = Picker<selecciona_subcuenta_fecha>();
            Ui.Find<RadDateTimePicker>(form, "txt_fecha_hasta").Value = to;
            Ui.Click(form, "cmd_aceptar");
            form.Close();
        }

        [Fact]
        public void BalanceSheetIncomeStatementAndExpensesByGroup()
        {
            var menu = new ejecucion_menu();
            SubAccountDates(menu.imprimir_balance_patrimonial, new DateTime(2025, 12, 31));
            var balance = Previews("Balance patrimonial").Single();
            Assert.Equal(0m, Sum(balance, "saldo"));
            var caja = balance.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["numero_cuenta"].Value.ToString() == "11101");
            Assert.Equal(new object[] { 749.50m, "ACTIVO", "ACTIVO CORRIENTE", "CAJA Y BANCOS", "CAJA" },
                         new[] { "saldo", "det_cuenta_0", "det_cuenta_1", "det_cuenta_2", "det_cuenta_4" }.Select(c => c == "saldo" ? (object)Convert.ToDecimal(caja.Cells[c].Value) : caja.Cells[c].Value.ToString().Trim()));

            SubAccountDates(menu.imprimir_cuadro_resultados, new DateTime(2025, 12, 31));
            var results = Previews("Previsualiza cuadro resultados").Single();          // the period's lines, then the year's so far
            Assert.Equal(new[] { 1650.75m, 1650.75m, 1650.75m, 1650.75m },
                         new[] { Sum(results, "debito"), Sum(results, "credito"), Sum(results, "debito_anterior"), Sum(results, "credito_anterior") });
            Assert.Equal("GASTOS OPERATIVOS", results.Rows.Cast<DataGridViewRow>().First(r => r.Cells["numero_cuenta"].Value.ToString() == "51101").Cells["det_subcuenta_2"].Value.ToString());

            SubAccountDates(menu.impimir_egresos_por_grupo_gastos, new DateTime(2025, 3, 31));
            var egresos = Previews("Egresos por grupo de gastos").Single();
            Assert.Equal(new[] { 1250.50m, 1250.50m }, new[] { Sum(egresos, "debito"), Sum(egresos, "debito_anterior") });
        }

        [Fact]
        public void AnnualTrialBalanceIsExportedToExcelWithEachMonthsMovement()
        {
            var file = Path.Combine(Path.GetTempPath(), "sumas-y-saldos-" + Guid.NewGuid().ToString("N") + ".xlsx");
            Ui.Messages.Clear();
            new ejecucion_menu().exporta_excel_sumas_y_saldos_anual(s.Main);
            var form = Application.OpenForms.OfType<selecciona_cuenta_moneda>().Last(f => f.GetType() == typeof(selecciona_cuenta_moneda));
            form.Show();
            Application.DoEvents();
            var moneda = Ui.Find<RadDropDownList>(form, "drop_moneda");
            moneda.SelectedIndex = moneda.Items.ToList().FindIndex(i => i.Text.Trim() == "PESOS");
            Ui.When<Form>(d =>                                                        // the save dialog: file name, Save
            {
                d.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = file;
                d.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
            }, d => !(d is RadForm) && d.Modal);
            Ui.Click(form, "cmd_aceptar");
            form.Close();
            Assert.Contains("El archivo .xlsx fue creado con éxito", Ui.Messages);
            using (var stream = File.OpenRead(file))
            {
                var sheet = new NPOI.XSSF.UserModel.XSSFWorkbook(stream).GetSheet("SUMAS Y SALDOS ANUAL");
                var header = Enumerable.Range(0, sheet.GetRow(0).LastCellNum).Select(i => sheet.GetRow(0).GetCell(i).ToString()).ToList();
                var rows = Enumerable.Range(1, sheet.LastRowNum).Select(sheet.GetRow).ToDictionary(r => r.GetCell(0).ToString(), r => r);
                string Cell(string account, string column) => rows[account].GetCell(header.IndexOf(column)).ToString();
                Assert.Equal(new[] { "749.5", "0", "749.5" }, new[] { Cell("11101", "MARZO"), Cell("11101", "ABRIL"), Cell("11101", "TOTALES") });
                Assert.Equal(new[] { "-1000", "-400.25", "-1400.25" }, new[] { Cell("41101", "MARZO"), Cell("41101", "ABRIL"), Cell("41101", "TOTALES") });
            }
        }

        [Fact]
        public void EntryVoucherPreviewsTheChosenEntry()
        {
            new ejecucion_menu().imprimir_comprobante_asientos(s.Main);
            var form = Picker<consulta_asientos_contables>();
            foreach (var pick in new[] { ("drop_tipo_asiento", "DIARIO"), ("drop_mes_asiento", "MARZO"), ("drop_numero_asiento", "2 ") })
            {
                var drop = Ui.Find<RadDropDownList>(form, pick.Item1);
                drop.SelectedIndex = drop.Items.ToList().FindIndex(i => i.Text.Trim().StartsWith(pick.Item2));
            }
            Ui.Click(form, "cmd_aceptar");
            form.Close();
            var voucher = Previews("Previsualiza comprobante asiento").Single();
            Assert.Equal(new[] { 250.50m, 250.50m }, new[] { Sum(voucher, "debito"), Sum(voucher, "credito") });
            Assert.Equal("EGRESOS-GASTOS OPERATIVOS-GASTOS GENERALES-GASTOS GENERALES-GASTOS", voucher.Rows[0].Cells["det_cuenta"].Value.ToString());
        }

        [Fact]
        public void PermissionsReportListsEachUsersMenuEntries()
        {
            Ui.Answer = DialogResult.Yes;
            var form = new permisos(s.Main);
            form.Show();
            Application.DoEvents();
            Ui.Click(form, "cmd_informe_permisos");
            form.Close();
            var grid = Previews("Previsualiza permisos de acceso al sistema").Single();
            var contador = grid.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["detalle_usuario"].Value.ToString() == "contador")
                               .Select(r => r.Cells["detalle_menu"].Value.ToString()).ToArray();
            Assert.Subset(new System.Collections.Generic.HashSet<string>(contador),
                          new System.Collections.Generic.HashSet<string> { "cambio_clave", "seleccionar_tema", "imprimir_libro_diario", "imprimir_libro_mayor" });
            Assert.DoesNotContain("galtenix_asientos_contables", contador);              // the admin's, not granted to contador
        }
    }
}
