using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using Xunit;

namespace ActualizadorDB.Tests
{
    public class ActualizadorTests : IDisposable
    {
        readonly Stands s = new Stands();
        public void Dispose() => s.Dispose();

        string Export(string handler)
        {
            s.SaveAs = Path.Combine(s.Data, handler + ".xlsx");
            s.Call(handler, s.Form, EventArgs.Empty);
            s.Until(() => File.Exists(s.SaveAs) && new FileInfo(s.SaveAs).Length > 0);
            return s.SaveAs;
        }

        static string[] Column(string xlsx, int sheet, int col)
        {
            using (var fs = File.OpenRead(xlsx))
            {
                var sh = new XSSFWorkbook(fs).GetSheetAt(sheet);
                return Enumerable.Range(1, sh.LastRowNum).Select(i => sh.GetRow(i)?.GetCell(col)?.StringCellValue).ToArray();
            }
        }

        [Fact]
        public void WrongLoginIsRefusedAndTheRightOneOpensTheTabs()
        {
            s.LogIn("mala");
            Assert.Contains("Advertencia: Email y/o contraseña incorrectos", s.Messages);
            Assert.False(s.Get<TabControl>("ActualizadorTab").TabPages[1].Enabled);

            s.LogIn();
            var tabs = s.Get<TabControl>("ActualizadorTab");
            Assert.All(tabs.TabPages.Cast<TabPage>(), t => Assert.True(t.Enabled));
            Assert.Equal(1, tabs.SelectedIndex);
            Assert.Equal(32, s.Get<string>("_token").Length);
        }

        [Fact]
        public void UpdatesTheContractVersionAndExportsTheAnswer()
        {
            s.LogIn();
            s.Get<TextBox>("txtContrato").Text = "7";
            s.Call("textBox2_Leave", s.Form, EventArgs.Empty);
            Assert.Equal("version- 12 Norte", s.Get<TextBox>("txtVersion").Text);
            var versions = s.Get<ComboBox>("CmbVersion");
            Assert.Equal(new[] { 14, 13, 12 }, ((DataTable)versions.DataSource).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["versionDB"])));
            versions.SelectedValue = 13;

            s.Call("BtnIniciar_ClickAsync", s.Form, EventArgs.Empty);
            s.Until(() => s.Get<Button>("BtnIniciar").Enabled);
            Assert.Contains("actualizada a versión 13", s.Get<RichTextBox>("RichBoxText").Text);
            Assert.Equal(13, s.Scalar("AutoServicio", "SELECT versionDB FROM ContratosDetallesErp WHERE idContrato = 7"));

            var xlsx = Export("button2_Click");
            Assert.Equal(new[] { "PELDAREX_101", "PELDAREX_102" }, Column(xlsx, 0, 0));
            Assert.Equal(new[] { "OK", "OK" }, Column(xlsx, 0, 1));
        }
    
        [Fact]
        public void InstanceRecordIsDecryptedAndACorruptOneIsReported()
        {
            var ok = PeldarexInstanceHandler.Read(s.Conn, "7");
            Assert.Equal("", ok.Item2);
            Assert.Equal(new System.Data.SqlClient.SqlConnectionStringBuilder(s.Conn).DataSource, ok.Item1.DataSource);
            Assert.Equal("Norte", ok.Item1.Descripcion);
            // "dañada" splits into one part: the emptied parts fail to decrypt, and both messages are joined.
            var bad = PeldarexInstanceHandler.Read(s.Conn, "8").Item2;
            Assert.StartsWith("Error instancia: ", bad);
            Assert.EndsWith("Instancia corrupta.", bad);
            Assert.Equal("Respuesta nula.", PeldarexInstanceHandler.Read(s.Conn, "99").Item2);
        }

        [Fact]
        public void LookUpFiltersByTheCurrentColumnAndPicksTheContract()
        {
            var lookUp = new LookUp();
            lookUp.Show();
            var grid = (DataGridView)lookUp.Controls.Find("dgvcontratos", true)[0];
            Assert.Equal(3, grid.Rows.Count);
            grid.CurrentCell = grid.Rows[0].Cells[1];
            Invoke(lookUp, "dgvcontratos_KeyPress", grid, new KeyPressEventArgs('n'));
            lookUp.txtBuscar.AppendText("or");
            Invoke(lookUp, "txtBuscar_KeyPress", lookUp.txtBuscar, new KeyPressEventArgs('\r'));
            Assert.Equal("7", Assert.Single(Rows(grid)).Cells[0].Value.ToString());
            Invoke(lookUp, "dgvcontratos_CellDoubleClick", grid, new DataGridViewCellEventArgs(0, 0));
            Assert.Equal(7, lookUp.contratos);
        }

        [Fact]
        public void ReturnOnARowPicksItsContract()
        {
            var lookUp = new LookUp();
            lookUp.Show();
            var grid = (DataGridView)lookUp.Controls.Find("dgvcontratos", true)[0];
            grid.CurrentCell = grid.Rows[0].Cells[1];
            int id = (int)grid.Rows[0].Cells[0].Value;
            Invoke(lookUp, "dgvcontratos_KeyDown", grid, new KeyEventArgs(Keys.Return));
            Assert.Equal(id, lookUp.contratos);
        }

        [Fact]
        public void TypingInAnEmptyFilteredGridIsIgnored()
        {
            var lookUp = new LookUp();
            lookUp.Show();
            var grid = (DataGridView)lookUp.Controls.Find("dgvcontratos", true)[0];
            grid.CurrentCell = grid.Rows[0].Cells[1];
            Invoke(lookUp, "dgvcontratos_KeyPress", grid, new KeyPressEventArgs('x'));
            Invoke(lookUp, "txtBuscar_KeyPress", lookUp.txtBuscar, new KeyPressEventArgs('\r'));
            Assert.Empty(Rows(grid));
            Invoke(lookUp, "dgvcontratos_KeyPress", grid, new KeyPressEventArgs('n'));
            Assert.False(lookUp.Pn_Buscar.Visible);
        }

        static System.Collections.Generic.IEnumerable<DataGridViewRow> Rows(DataGridView grid) =>
            grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow);

        static void Invoke(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, args);

        [Fact]
        public void DeletesTheTickedInactiveCompanyAndExportsTheResult()
        {
            s.LogIn();
            s.Get<TextBox>("txtContratoDel").Text = "7";
            s.Call("txtContratoDel_Leave", s.Form, EventArgs.Empty);
            Assert.Equal("Norte", s.Get<TextBox>("txtDescripcionDel").Text);
            var grid = s.Get<DataGridView>("dgvcontratos");
            Assert.Equal("103", Assert.Single(Rows(grid)).Cells["numeroLegal"].Value.ToString());
            grid.Rows[0].Cells["check"].Value = true;

            s.Call("btnEliminar_ClickAsync", s.Form, EventArgs.Empty);
            s.Until(() => !Rows(grid).Any());
            Assert.Contains("ELIMINADA", s.Get<RichTextBox>("RichBoxTextEliminaDB").Text);
            Assert.Equal(0, s.Scalar("AutoServicio", "SELECT COUNT(*) FROM ContratosEmpresas WHERE numeroLegal = 103"));

            var xlsx = Export("btnExportarDelBD_Click");
            Assert.Equal(new[] { "PELDAREX_103" }, Column(xlsx, 0, 0));
            Assert.Equal(new[] { "ELIMINADA" }, Column(xlsx, 0, 1));
        }

        [Fact]
        public void RunsTheScriptsOnEveryCompanyDatabaseAndLogsTheFailures()
        {
            s.LogIn();
            string ok = Path.Combine(s.Data, "1_url.sql"), bad = Path.Combine(s.Data, "2_falla.sql");
            File.WriteAllText(ok, "UPDATE cyvencabezado SET urlAwsPdf417 = '' WHERE urlAwsPdf417 IS NULL");
            File.WriteAllText(bad, "UPDATE tabla_inexistente SET x = 1");
            s.Get<System.Collections.Generic.List<string>>("_sqlFiles").AddRange(new[] { ok, bad });

            s.Call("btnIniciarActLocal_Click", s.Form, EventArgs.Empty);
            var log = s.Get<RichTextBox>("richBoxSpOk");
            s.Until(() => log.Text.Contains("=== FIN EJECUCIÓN"));
            // PELDAREX_101 gets the column from the pre-script first; PELDAREX_102 has it already.
            Assert.Equal(2, log.Text.Split('\n').Count(l => l == "[Contrato 7][Script 1] 1_url.sql -> OK (filas: 1)"));
            Assert.Equal("", s.Scalar("PELDAREX_101", "SELECT urlAwsPdf417 FROM cyvencabezado"));
            Assert.Equal("2_falla.sql 2_falla.sql DB_NOT_FOUND", s.Scalar("AutoServicio",
                "SELECT GROUP_CONCAT(Script, ' ') FROM (SELECT Script FROM LogErroresScripts WHERE Contrato = 7 ORDER BY NumeroLegal) AS x"));

            var xlsx = Export("btnExportarSpsResultados_Click");
            Assert.Contains(Column(xlsx, 1, 0), l => l != null && l.Contains("Empresa 102 | Script 2_falla.sql: SQL ERROR - Invalid object name 'tabla_inexistente'."));
        }

        [Fact]
        public void AFailedUploadLeavesNoTemporaryImage()
        {
            s.LogIn();
            s.Get<CheckBox>("chkTop10").Checked = false;
            var temp = new[] { "33_1045.png", "39_5001.png", "46_78.png" }.Select(n => Path.Combine(Path.GetTempPath(), n)).ToArray();
            foreach (var f in temp) File.Delete(f);
            Directory.Delete(Path.Combine(s.Data, "s3", "prixusescritorio"));
            s.Call("btnIniciarAws_Click", s.Form, EventArgs.Empty);
            s.Until(() => s.Get<RichTextBox>("RichBoxAws").Text.Contains("=== FIN ACTUALIZACION AWS"));
            Assert.DoesNotContain(temp, File.Exists);
        }

        [Fact]
        public void UploadsThePdf417ImagesAndWritesTheirLinksBack()
        {
            s.LogIn();
            s.Get<CheckBox>("chkTop10").Checked = false;
            s.Call("btnIniciarAws_Click", s.Form, EventArgs.Empty);
            var log = s.Get<RichTextBox>("RichBoxAws");
            s.Until(() => log.Text.Contains("=== FIN ACTUALIZACION AWS"));
            Assert.Contains("Procesados: 1, Errores: 0", log.Text);   // PELDAREX_101: doc 33/1045 (1046 is older, 46 has no column)
            Assert.Contains("Procesados: 2, Errores: 0", log.Text);   // PELDAREX_102: 39/5001 and 46/78

            var url = (string)s.Scalar("PELDAREX_101", "SELECT urlAwsPdf417 FROM venencabezado WHERE numinv = 1045");
            Assert.StartsWith("http://127.0.0.1:18094/prixusescritorio/7/101/33_1045.png?", url);
            Assert.Equal(DBNull.Value, s.Scalar("PELDAREX_101", "SELECT urlAwsPdf417 FROM venencabezado WHERE numinv = 1046"));
            Assert.Contains("/7/102/46_78.png?", (string)s.Scalar("PELDAREX_102", "SELECT urlAwsPdf417 FROM cyvencabezado WHERE num_documento = 78"));
            using (var http = new System.Net.Http.HttpClient())
                Assert.Equal(File.ReadAllBytes(Path.Combine(Stands.Root, "002_ActualizadorDB", "src", "Resources", "blank.png")),
                    http.GetByteArrayAsync(url).Result);

            var xlsx = Export("btnExportarAws_Click");
            Assert.Contains(Column(xlsx, 0, 0), l => l == " Procesados: 2, Errores: 0");
        }
}
}
