// Journal entries of 005_obdazoidad: new, modify, annul, look-up, numbering, through the menu methods and their forms.
using System;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class EntryTests
    {
        readonly Stand s;
        public EntryTests(Stand stand) { s = stand; Company(); }

        /// <summary>Company 1, fiscal year 2 (2026), as the login leaves them.</summary>
        internal static void Company()
        {
            Globales.var_id_empresa = 1;
            Globales.var_id_ejercicio = 2;
            Globales.var_fecha_inicio_ejercicio = new DateTime(2026, 1, 1);
            Globales.var_fecha_fin_ejercicio = new DateTime(2026, 12, 31);
            Globales.var_id_usuario = 1;
        }

        internal static T Child<T>(Stand s) where T : Form
        {
            Application.DoEvents();
            return s.Main.MdiChildren.OfType<T>().Last();
        }

        internal static void Pick(RadDropDownList list, string text) =>
            list.SelectedIndex = list.Items.ToList().FindIndex(i => i.Text.Trim() == text);

        internal static void Line(Form f, int account, string text, decimal debit, decimal credit)
        {
            Ui.Find<RadSpinEditor>(f, "txt_numero_cuenta").Value = account;
            Ui.Click(f, "cmd_buscar_cuenta");
            Ui.Find<RadTextBox>(f, "txt_descripcion").Text = text;
            Ui.Find<RadSpinEditor>(f, "txt_debito").Value = debit;
            Ui.Find<RadSpinEditor>(f, "txt_credito").Value = credit;
            Ui.Click(f, "cmd_agregar");
        }

        internal static galtenix_modificacion_asientos_contables NewEntry(Stand s, DateTime date, string type)
        {
            new ejecucion_menu().galtenix_asientos_contables(s.Main);
            var f = Child<galtenix_modificacion_asientos_contables>(s);
            Ui.Find<RadDateTimePicker>(f, "txt_fecha_asiento").Value = date;
            Pick(Ui.Find<RadDropDownList>(f, "drop_tipo_asiento"), type);
            return f;
        }

        string Lines(int number, int type) => string.Join("; ", s.Query(
            "use obdazoidad_empresa_1 select numero_cuenta, debito, credito, anulado, local from asientos where empresa = 1 and numero_asiento = " + number +
            " and tipo_asiento = " + type + " order by local, id_movimiento").Rows.Cast<System.Data.DataRow>()
            .Select(r => string.Join(" ", r.ItemArray.Select(v => v is decimal d ? d.ToString("0.00") : v.ToString()))));

        /// <summary>Opens the entry look-up of a menu method, picks type and number, presses its button when shown;
        /// returns the lines the look-up grid shows.</summary>
        static int LookUp(Stand s, Action<RadForm> menu, string type, int number, int month = 0)
        {
            menu(s.Main);
            var q = Child<consulta_asientos_contables>(s);
            Pick(Ui.Find<RadDropDownList>(q, "drop_tipo_asiento"), type);
            if (month > 0) Ui.Find<RadDropDownList>(q, "drop_mes_asiento").SelectedIndex = month;
            var numbers = Ui.Find<RadDropDownList>(q, "drop_numero_asiento");
            numbers.SelectedIndex = numbers.Items.ToList().FindIndex(i => i.Value != null && i.Value.ToString() == number.ToString());
            int shown = Ui.Find<RadGridView>(q, "grd_asientos").RowCount;
            if (Ui.Find<RadButton>(q, "cmd_aceptar").Visible) Ui.Click(q, "cmd_aceptar");
            q.Close();
            return shown;
        }

        [Fact]
        public void EntryOfThreeLinesIsSavedModifiedAnnulledAndFoundAgain()
        {
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            var f = NewEntry(s, new DateTime(2026, 3, 15), "DIARIO");
            Line(f, 11111, "Cobro mostrador", 1000m, 0m);
            Line(f, 41111, "Venta mostrador", 0m, 600m);
            Line(f, 41112, "Venta mayorista", 0m, 400m);
            Ui.Click(f, "cmd_aceptar");
            f.Close();
            var saved = Ui.Messages.Single(m => m.StartsWith("El asiento ha sido guardado"));
            int number = int.Parse(saved.Split(' ').Last());
            Assert.Equal("11111 1000.00 0.00 False False; 41111 0.00 600.00 False False; 41112 0.00 400.00 False False", Lines(number, 1));

            // Modify: the look-up hands the entry to modificaciones.modificacion_asientos_contables, which opens the form in mode 3.
            LookUp(s, new ejecucion_menu().modificacion_asientos_contables, "DIARIO", number);
            var m3 = Child<galtenix_modificacion_asientos_contables>(s);
            var grid = Ui.Find<RadGridView>(m3, "grd_asientos_principal");
            foreach (var (row, debit, credit) in new[] { (0, 1100m, 0m), (1, 0m, 700m) })
            {
                grid.Rows[row].IsSelected = true;
                Ui.Click(m3, "cmd_modificar");
                Ui.Find<RadSpinEditor>(m3, "txt_debito").Value = debit;
                Ui.Find<RadSpinEditor>(m3, "txt_credito").Value = credit;
                Ui.Click(m3, "cmd_acepta_modif");
                grid.ClearSelection();
            }
            Ui.Click(m3, "cmd_aceptar");
            Assert.Contains("El asiento ha sido modificado con éxito", Ui.Messages);
            Assert.Equal("11111 1100.00 0.00 False False; 41111 0.00 700.00 False False; 41112 0.00 400.00 False False", Lines(number, 1));

            // Annul through its look-up, then the consultation refuses it as annulled.
            LookUp(s, new ejecucion_menu().anulacion_asientos_contables, "DIARIO", number);
            Assert.Contains("El asiento seleccionado fue anulado con éxito", Ui.Messages);
            Assert.Equal("11111 1100.00 0.00 True False; 41111 0.00 700.00 True False; 41112 0.00 400.00 True False", Lines(number, 1));
            Assert.Equal(3, LookUp(s, new ejecucion_menu().consulta_asientos_contables, "DIARIO", number));
            LookUp(s, new ejecucion_menu().modificacion_asientos_contables, "DIARIO", number);
            Assert.Contains("El asiento seleccionado se encuentra anulado", Ui.Messages);
        }

        [Fact]
        public void UnbalancedEntryIsRefusedAndTakesNoNumber()
        {
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            const string count = "use obdazoidad_empresa_1 select count(*) from asientos";
            var before = s.Query(count).Rows[0][0];
            var f = NewEntry(s, new DateTime(2026, 4, 2), "DIARIO");
            Line(f, 11111, "Cobro", 150m, 0m);
            Line(f, 41111, "Venta", 0m, 149.99m);
            Ui.Click(f, "cmd_aceptar");
            f.Close();
            Assert.Contains("La sumatoria de los créditos y débitos del asiento principal debe ser igual que cero", Ui.Messages);
            Assert.DoesNotContain(Ui.Messages, m => m.StartsWith("¿Está seguro"));
            Assert.Equal(before, s.Query(count).Rows[0][0]);
        }

        [Fact]
        public void AccountWithLocalParallelEntrySavesBothEntriesAndTheAnnulmentReachesBoth()
        {
            // 11112 BANCO NACION asks for a local parallel entry for types 1 and 3: its line is copied, debit and credit
            // swapped, onto the parallel page, which must balance on its own. Type 3 (MENSUAL) is looked up by month.
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            var f = NewEntry(s, new DateTime(2026, 5, 20), "MENSUAL");
            Line(f, 11112, "Deposito", 500m, 0m);
            Line(f, 41111, "Venta", 0m, 500m);
            var pages = Ui.Find<RadPageView>(f, "page_asientos");
            pages.SelectedPage = pages.Pages["subpagina_asiento_paralelo_local"];
            Application.DoEvents();
            Ui.Find<RadDateTimePicker>(f, "txt_fecha_asiento_local").Value = new DateTime(2026, 5, 20);
            Ui.Find<RadSpinEditor>(f, "txt_numero_cuenta_local").Value = 41112;
            Ui.Click(f, "cmd_buscar_cuenta_local");
            Ui.Find<RadTextBox>(f, "txt_descripcion_local").Text = "Contrapartida";
            Ui.Find<RadSpinEditor>(f, "txt_debito_local").Value = 500m;
            Ui.Click(f, "cmd_agregar_local");
            pages.SelectedPage = pages.Pages["subpagina_asiento_principal"];   // (Mono keeps a closed MDI child whose selected tab was removed)
            Ui.Click(f, "cmd_aceptar");
            f.Close();
            var saved = System.Text.RegularExpressions.Regex.Matches(Ui.Messages.Single(m => m.StartsWith("Los asientos han sido guardados")), @"\d+");
            int principal = int.Parse(saved[0].Value), local = int.Parse(saved[1].Value);
            Assert.Equal("11112 500.00 0.00 False False; 41111 0.00 500.00 False False", Lines(principal, 3));
            Assert.Equal("11112 0.00 500.00 False True; 41112 500.00 0.00 False True", Lines(local, 3));
            Assert.Equal(1, s.Query("use obdazoidad_empresa_1 select count(*) from relacion_asiento_principal_paralelos where tipo_asiento = 3 and numero_asiento_principal = " + principal +
                " and numero_asiento_paralelo_local = " + local + " and month(fecha_asiento_principal) = 5").Rows[0][0]);

            LookUp(s, new ejecucion_menu().anulacion_asientos_contables, "MENSUAL", principal, 5);
            Assert.Equal("11112 500.00 0.00 True False; 41111 0.00 500.00 True False", Lines(principal, 3));
            Assert.Equal("11112 0.00 500.00 True True; 41112 500.00 0.00 True True", Lines(local, 3));
        }

        [Fact]
        public void AccountWithRemoteParallelEntrySavesTheCopyUnderTheOtherCompany()
        {
            // 11113 sends a parallel entry of type 1 to company 2, whose chart (a copy of company 1's) holds the other side.
            s.Query("use obdazoidad_empresa_1 insert into plan_cuentas (empresa, id_ejercicio, codigo_0, codigo_1, codigo_2, codigo_3, codigo_4, index_0, index_1, index_2, index_3, index_4, nivel, descripcion, moneda, ajustable, empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo, procesando) " +
                "select 2, id_ejercicio, codigo_0, codigo_1, codigo_2, codigo_3, codigo_4, index_0, index_1, index_2, index_3, index_4, nivel, descripcion, moneda, ajustable, 0, 0, '', 0 from plan_cuentas where empresa = 1 and empresa_destino_asiento_paralelo = 0; " +
                "insert into plan_cuentas (empresa, id_ejercicio, codigo_0, codigo_1, codigo_2, codigo_3, codigo_4, index_0, index_1, index_2, index_3, index_4, nivel, descripcion, moneda, ajustable, empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo, procesando) " +
                "values (1, 2, 1, 1, 1, 1, 3, 0, 0, 0, 0, 2, 4, 'CUENTA SUCURSAL', 1, 0, 0, 2, '1', 0)");
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            var f = NewEntry(s, new DateTime(2026, 6, 10), "DIARIO");
            Line(f, 11113, "Envio a sucursal", 300m, 0m);
            Line(f, 41111, "Venta", 0m, 300m);
            var pages = Ui.Find<RadPageView>(f, "page_asientos");
            pages.SelectedPage = pages.Pages["subpagina_asiento_paralelo_remoto"];
            Application.DoEvents();
            Ui.Find<RadSpinEditor>(f, "txt_numero_cuenta_remoto").Value = 11111;
            Ui.Click(f, "cmd_buscar_cuenta_remoto");
            Ui.Find<RadTextBox>(f, "txt_descripcion_remoto").Text = "Recibido de casa central";
            Ui.Find<RadSpinEditor>(f, "txt_debito_remoto").Value = 300m;
            Ui.Click(f, "cmd_agregar_remoto");
            pages.SelectedPage = pages.Pages["subpagina_asiento_principal"];
            Ui.Click(f, "cmd_aceptar");
            f.Close();
            var saved = System.Text.RegularExpressions.Regex.Matches(Ui.Messages.Single(m => m.StartsWith("Los asientos han sido guardados")), @"\d+");
            Assert.Contains("paralelo remoto", Ui.Messages.Last(m => m.StartsWith("Los asientos")));
            var remote = s.Query("use obdazoidad_empresa_1 select numero_cuenta, debito, credito, remoto from asientos where empresa = 2 and numero_asiento = " + saved[1].Value + " order by id_movimiento")
                .Rows.Cast<System.Data.DataRow>().Select(r => r[0] + " " + ((decimal)r[1]).ToString("0.00") + " " + ((decimal)r[2]).ToString("0.00") + " " + r[3]);
            Assert.Equal(new[] { "11113 0.00 300.00 True", "11111 300.00 0.00 True" }, remote);
            Assert.Equal(1, s.Query("use obdazoidad_empresa_1 select count(*) from relacion_asiento_principal_paralelos where empresa_asiento_paralelo_remoto = 2 and numero_asiento_principal = " + saved[0].Value).Rows[0][0]);
        }

        [Fact]
        public void NumberingRunsPerFiscalYearOrRestartsEachMonthByEntryType()
        {
            var n = new numeracion_asientos();
            using (var cn = new funciones_publicas().abre_sql(false, "", ""))
            {
                var cmd = cn.CreateCommand();
                int Next(int type, int month) => n.consulta_numero(cmd, "7", 2, type, month, true);
                // Type 3 (MENSUAL) restarts each month; type 1 (DIARIO) runs through the year; an unknown type gives 0.
                Assert.Equal(new[] { 1, 2, 1, 1, 2, 0 }, new[] { Next(3, 3), Next(3, 3), Next(3, 4), Next(1, 3), Next(1, 4), Next(99, 3) });
                Assert.Equal(2, n.consulta_numero(cmd, "7", 2, 3, 3, false));   // query only: the current number
                Assert.Equal(0, n.consulta_numero(cmd, "7", 2, 3, 5, false));   // none yet for May
                Assert.Equal(0, n.consulta_numero(cmd, "7; drop table x", 2, 1, 3, true));   // a company that is no number
            }
        }

        /// <summary>A one-page PDF written by hand.</summary>
        static string Pdf()
        {
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "obdazoidad-voucher-" + Guid.NewGuid().ToString("N") + ".pdf");
            System.IO.File.WriteAllText(path, "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n" +
                "3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 200 200]>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF\n");
            return path;
        }

        [Fact]
        public void VoucherPdfIsAttachedToAnEntryAndStoredThenRemoved()
        {
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            var pdf = Pdf();
            // Attached while the entry is made (types in tipos_asientos_permitidos_adjuntar_comp): stored under the entry's month.
            var f = NewEntry(s, new DateTime(2026, 8, 20), "DIARIO");
            Line(f, 11111, "Pago con comprobante", 0m, 80m);
            Line(f, 41111, "Ajuste", 80m, 0m);
            ImportTests.Choose(pdf);
            Ui.Click(f, "cmd_adjuntar_comprobante");
            Assert.Equal(pdf, Ui.Find<RadTextBox>(f, "txt_archivo_adjuntar").Text);
            Ui.Click(f, "cmd_aceptar");
            f.Close();
            int number = int.Parse(System.Text.RegularExpressions.Regex.Match(Ui.Messages.Single(m => m.StartsWith("El asiento ha sido guardado")), @"\d+$").Value);
            string Stored(int month) => string.Join(",", s.Query("use obdazoidad_empresa_1 select digitalizado from comprobantes_digitalizados where id_empresa = 1 and id_ejercicio = 2 " +
                "and tipo_asiento = 1 and numero_asiento = " + number + " and mes_asiento = " + month).Rows.Cast<System.Data.DataRow>().Select(r => ((byte[])r[0]).Length));
            var size = new System.IO.FileInfo(pdf).Length.ToString();
            Assert.Equal(size, Stored(8));

            // The digitisation screen (modal) attaches to the entry chosen by type and number; a yearly type files it under month 0.
            Ui.When<digitalizacion_comprobantes>(d =>
            {
                Pick(Ui.Find<RadDropDownList>(d, "drop_tipo_asiento"), "DIARIO");
                var numbers = Ui.Find<RadDropDownList>(d, "drop_numero_asiento");
                numbers.SelectedIndex = numbers.Items.ToList().FindIndex(i => i.Value != null && i.Value.ToString() == number.ToString());
                ImportTests.Choose(pdf);
                Ui.Click(d, "cmd_agregar_comprobante_digitalizado");
                Assert.Equal(size, Stored(0));
                Ui.Click(d, "cmd_borrar_comprobante_digitalizado");
                d.Close();
            });
            new ejecucion_menu().digitalizacion(s.Main);
            Assert.Contains("El comprobante seleccionado ha sido adjuntado con éxito", Ui.Messages);
            Assert.Contains("La digitalización del comprobante seleccionado ha sido borrada con éxito", Ui.Messages);
            Assert.Equal("", Stored(0));
        }
    }
}
