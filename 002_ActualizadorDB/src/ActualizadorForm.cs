/*
 * A Windows Forms tool whose tabs run maintenance over the company databases of a contract. A
 * login tab obtains a bearer token; one tab sends a version update for a contract through the
 * token client; one sends a delete request for each marked inactive company; one runs numbered
 * local SQL script files against every company database; and one uploads stored PDF417 images to
 * S3 and writes the resulting links back. Login must succeed first, because it enables the other
 * tabs, stores the token that the update and delete calls pass on, and fills both contract combos.
 * Picking a contract in a combo loads its companies into form fields, which the matching Iniciar
 * handler then walks one by one. Each company's connection string comes from an instance lookup
 * keyed by contract, with the database name built from the company's legal number, and each tab
 * writes its progress to a rich text box that can be exported to an .xlsx sheet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;
using Newtonsoft.Json;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;   // Needed for ISheet / IRow / ICell / SetCellValue
using RestSharp;
using System.Threading.Tasks;
using Peldarex.Aws;

namespace ActualizadorDB
{
    /// <summary>
    /// The single form that holds the state for all five tabs in its fields. Every handler runs on
    /// the UI thread, and the async ones resume there after each await, so the log boxes and
    /// progress bars are updated directly without marshalling.
    /// </summary>
    public class ActualizadorForm : Form
    {
        /// <summary>
        /// Gets a fresh GUID at login and again before each remote update; it is also the fallback
        /// user id when the login response has no user_id.
        /// </summary>
        private string _sessionUuid;
        /// <summary>
        /// Empty until a login succeeds; BtnIniciar and btnEliminar pass it unchanged to the
        /// Updater and DeleteDB calls.
        /// </summary>
        private string _token = string.Empty;
        /// <summary>
        /// Holds user_id from the login response, or the session GUID when the response lacks that
        /// field.
        /// </summary>
        private string _userId = string.Empty;
        /// <summary>
        /// Current database version of the contract typed on the Actualizador tab, set by
        /// CargarTextVersion and used by CargarComboVersion as the lower bound of the offered
        /// versions. It is not reset when a lookup finds nothing, so it then keeps the previous
        /// contract's value (0 before any lookup).
        /// </summary>
        private int versionContrato;
        /// <summary>
        /// Read from application settings on every access. It points at the administrative database
        /// that holds Contratos, ContratosEmpresas, SISTEMAVERSIONES and the script error log.
        /// </summary>
        private static string MainConn => Properties.Settings.Default.MainConn;

        /// <summary>
        /// Designer container; toolTip1 is created with it, and Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        // ================== LOGS / CONTROLES DESIGNER ==================
        private System.Windows.Forms.Button BtnIniciar;
        private System.Windows.Forms.Button BtnExportar;
        private System.Windows.Forms.ComboBox CmbVersion;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button BtnAyuda;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RichTextBox RichBoxText;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button BtnEntrar;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TabControl ActualizadorTab;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtContraseña;
        private System.Windows.Forms.Label LblToken;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtContrato;
        private System.Windows.Forms.TextBox txtVersion;
        private System.Windows.Forms.Button BtnLimpiar;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtContratoDel;
        private System.Windows.Forms.TextBox txtDescripcionDel;
        private System.Windows.Forms.Button btnLimpiarBDdel;
        private System.Windows.Forms.Button btnEliminar;
        private System.Windows.Forms.DataGridView dgvcontratos;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RichTextBox RichBoxTextEliminaDB;
        private System.Windows.Forms.Button btnExportarDelBD;

        // NUEVO: Actualizador con SPs
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabControl tabControlSp;
        private System.Windows.Forms.TabPage tabSpOk;
        private System.Windows.Forms.RichTextBox richBoxSpOk;
        private System.Windows.Forms.TabPage tabSpErrores;
        private System.Windows.Forms.RichTextBox richBoxSpErrores;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button3; // agregar archivos sql
        private System.Windows.Forms.Button btnIniciarActLocal;
        /// <summary>
        /// Full paths of the picked script files, de-duplicated case-insensitively and re-sorted by
        /// file name after each pick. btnIniciarActLocal runs them in this order against every
        /// company database.
        /// </summary>
        private readonly List<string> _sqlFiles = new List<string>();
        private System.Windows.Forms.ComboBox cmbContratosSp;
        private System.Windows.Forms.Label labelContratoSp;
        private System.Windows.Forms.Button btnExportarSpsResultados;

        // NUEVO: Actualizar AWS
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.RichTextBox richBoxEmpresas;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbContratosAws;
        private System.Windows.Forms.Button btnIniciarAws;
        private System.Windows.Forms.Button btnLimpiarAws;
        private System.Windows.Forms.Button btnExportarAws;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.DateTimePicker dtpFechaDesde;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.DateTimePicker dtpFechaHasta;
        private System.Windows.Forms.CheckBox chkTop10;
        private System.Windows.Forms.ProgressBar progressBarEmpresas;
        private System.Windows.Forms.ProgressBar progressBarRegistros;
        private System.Windows.Forms.Label lblProgreso;
        /// <summary>
        /// Pairs of legal number and company name for the scripts tab. The list is cleared and
        /// refilled on every contract selection, and unlike the AWS tab it includes companies
        /// regardless of their activo flag.
        /// </summary>
        private List<Tuple<int,string>> _empresasContrato = new List<Tuple<int,string>>();
        private RichTextBox RichBoxAws;
        private System.Windows.Forms.RichTextBox richBoxArchivosCargados;
        private System.Windows.Forms.Button btnLimpiarArchivos;
        private System.Windows.Forms.Label labelArchivos;

        /// <summary>
        /// Probes a server by connecting to master with a 5-second timeout and counting
        /// sys.databases rows with the given name. Any exception, whether an unreachable server, a
        /// rejected login or a permission error, also yields false, so a false result does not say
        /// which of these happened.
        /// </summary>
        private bool DatabaseExists(string server, string user, string pass, string dbName)
        {
            try
            {
                var csb = new System.Data.SqlClient.SqlConnectionStringBuilder
                {
                    DataSource = server,
                    InitialCatalog = "master",
                    UserID = user,
                    Password = pass,
                    PersistSecurityInfo = false,
                    TrustServerCertificate = false,
                    Encrypt = false,
                    ConnectTimeout = 5
                };
                using (var cn = new System.Data.SqlClient.SqlConnection(csb.ConnectionString))
                using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name=@n", cn))
                {
                    cmd.Parameters.AddWithValue("@n", dbName);
                    cn.Open();
                    // COUNT(*) comes back as an int, so the cast holds; more than zero means the
                    // name exists.
                    var c = (int)cmd.ExecuteScalar();
                    return c > 0;
                }
            }
            catch { return false; }
        }

        // ================== AGREGADO: Conexión por servicio PeldarexInstance ==================
        private string GetStringConnectionFromPeldarexInstance(string adminConn, int idContrato, int numlegal)
        {
            // Usar el handler existente para obtener la cadena de conexión
            var tuple = PeldarexInstanceHandler.Read(adminConn, idContrato.ToString());
            // Read returns a pair: the instance entity, and an error message that is non-empty
            // when the lookup failed.
            var instanceEntity = tuple.Item1;
            var errorMsg = tuple.Item2;

            // An error message wins even if an entity came back, and both exceptions propagate to
            // the caller's per-company catch, which logs them and moves on to the next company.
            if (!string.IsNullOrEmpty(errorMsg))
                throw new Exception(errorMsg);

            if (instanceEntity == null)
                throw new Exception("Instancia no encontrada para el contrato");

            // The database name comes from the legal number alone: numlegal 123 gives PELDAREX_123.
            var database = "PELDAREX_" + numlegal;

            // Prueba breve de acceso; si falla, logeamos pero seguimos para que el SqlConnection emita su error claro
            if (!this.DatabaseExists(instanceEntity.DataSource, instanceEntity.User, instanceEntity.Password, database))
            {
                // This probe only warns. The connection string is still returned, so the caller's
                // own probe or the open call reports the real failure.
                richBoxSpErrores.AppendText("[WARN] Base " + database + " no existe o credenciales inválidas para servidor " + instanceEntity.DataSource + " / usuario " + instanceEntity.User + ". Se intentará abrir igual.\n");
            }

            // Same server and credentials as the probe, but aimed at the company database with a
            // 15-second timeout. MultipleActiveResultSets lets one connection keep several
            // commands or readers open at once.
            var conn = new System.Data.SqlClient.SqlConnectionStringBuilder
            {
                DataSource = instanceEntity.DataSource,
                InitialCatalog = database,
                UserID = instanceEntity.User,
                Password = instanceEntity.Password,
                PersistSecurityInfo = false,
                MultipleActiveResultSets = true,
                TrustServerCertificate = false,
                Encrypt = false,
                ConnectTimeout = 15
            };

            // The string carries the password in clear form, because the builder was given it
            // directly; PersistSecurityInfo only affects what an opened connection exposes
            // afterwards.
            return conn.ConnectionString;
        }

        // ================== CONSTRUCTOR ==================
        public ActualizadorForm()
        {
            // Creates the controls and wires every event handler, including Load, which disables
            // the working tabs until login.
            InitializeComponent();
        }

        // ================== LOAD / LOGIN / ACTUALIZAR ==================
        private void Actualizador_Load(object sender, EventArgs e)
        {
            // Tab indices follow the order of Controls.Add in InitializeComponent: 0 Login, 1
            // Actualizador, 2 Eliminar DB, 3 scripts, 4 AWS. Only the login tab stays usable here.
            ActualizadorTab.TabPages[1].Enabled = false;
            ActualizadorTab.TabPages[2].Enabled = false;
            ActualizadorTab.TabPages[3].Enabled = false;
            ActualizadorTab.TabPages[4].Enabled = false;
        }

        /// <summary>
        /// Asks the token client for a login response, treats a missing bearer_token as bad
        /// credentials, and on success stores the token, unlocks the tabs and loads both contract
        /// combos.
        /// </summary>
        private async void BtnEntrar_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtEmail.Text) || string.IsNullOrWhiteSpace(txtContraseña.Text))
            {
                MessageBox.Show("Usuario y/o contraseña vacío", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The button is disabled during the await so a second click cannot start a parallel
            // login; the finally block re-enables it on every path, including the early return for
            // bad credentials.
            BtnEntrar.Enabled = false;
            this.Cursor = Cursors.WaitCursor;

            try
            {
                var obus = new ObusToken();
                string raw = await obus.ObtenerTokenAsync(txtEmail.Text, txtContraseña.Text);

                // Parsed as dynamic JSON, so a field that is absent reads as null instead of
                // throwing. A body that is not JSON throws, and the catch shows that error.
                dynamic jr = JsonConvert.DeserializeObject(raw);
                if (jr == null ||
                    jr.bearer_token == null)
                {
                    MessageBox.Show("Email y/o contraseña incorrectos", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // From here on, every remote call on the other tabs sends this token.
                _token = (string)jr.bearer_token;

                // UUID de sesión / usuario (si existe en la respuesta)
                _sessionUuid = Guid.NewGuid().ToString();
                // Example: a response without user_id leaves _userId equal to the session GUID
                // generated on the previous line.
                _userId = (jr.user_id != null) ? (string)jr.user_id : _sessionUuid;

                // Habilitar pestañas
                ActualizadorTab.TabPages[1].Enabled = true; // Actualizador
                // Enabled is set page by page; the indices match the designer order described in
                // Actualizador_Load.
                ActualizadorTab.TabPages[2].Enabled = true; // Eliminar DB
                ActualizadorTab.TabPages[3].Enabled = true; // SPs
                ActualizadorTab.TabPages[4].Enabled = true; // AWS

                // Carga inicial combos
                CargarContratosSp();
                // Binding each combo's DataSource selects its first row, which raises
                // SelectedIndexChanged and loads that contract's companies into the matching tab
                // right away.
                CargarContratosAws();

                // Ir directamente a la pestaña de Actualizador (índice 1)
                ActualizadorTab.SelectedIndex = 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al conectar: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
                BtnEntrar.Enabled = true;
            }
        }

        /// <summary>
        /// Checks that both boxes have text, then sends the contract number and the version chosen
        /// in CmbVersion. txtVersion only displays the current version; its value is not sent.
        /// </summary>
        private async void BtnIniciar_ClickAsync(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtContrato.Text))
            {
                // Only emptiness is checked here. A non-numeric contract makes Convert.ToInt32
                // throw inside the try, and the catch reports it.
                MessageBox.Show("Debe ingresar un contrato", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (string.IsNullOrWhiteSpace(txtVersion.Text))
            {
                MessageBox.Show("Debe ingresar una versión", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The button is re-enabled in finally, so a failed call still leaves it usable.
            BtnIniciar.Enabled = false;
            this.Cursor = Cursors.WaitCursor;

            try
            {
                // Nuevo UUID de sesión
                _sessionUuid = Guid.NewGuid().ToString();
                RichBoxText.Text = string.Empty;

                var obus = new ObusToken();
                // Convert.ToInt32 on a null SelectedValue returns 0, so with no version picked the
                // call is sent with version 0.
                string json = await obus.Updater(
                    Convert.ToInt32(txtContrato.Text),
                    Convert.ToInt32(CmbVersion.SelectedValue),
                    _token);

                // The JSON is parsed and then re-serialised through ToString, which indents it;
                // button2_Click later parses this same text back when exporting.
                dynamic resp = JsonConvert.DeserializeObject(json);
                RichBoxText.Text = resp.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error al actualizar: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // After a failure the box holds plain text rather than JSON, which the export
                // cannot parse.
                RichBoxText.Text = "Error: " + ex.Message;
            }
            finally
            {
                this.Cursor = Cursors.Default;
                BtnIniciar.Enabled = true;
            }
        }

        // ================== EXPORTAR LOGS ==================
        private void button2_Click(object sender, EventArgs e)
        {
            // Exports the Actualizador result box. It expects the text to be a JSON array whose
            // elements carry db, estado and respuesta, and writes one sheet row per element below
            // a header row.
            this.Cursor = Cursors.WaitCursor;

            string raw = RichBoxText.Text;
            dynamic data = JsonConvert.DeserializeObject(raw);

            var wb = new XSSFWorkbook();
            ISheet sheet = wb.CreateSheet("Resultado");
            IRow h = sheet.CreateRow(0);
            h.CreateCell(0).SetCellValue("Db");
            h.CreateCell(1).SetCellValue("Estado");
            h.CreateCell(2).SetCellValue("Respuesta");

            int i = 1;
            // Row 0 is the header, so the first element goes to row 1; for example, three elements
            // fill rows 1 to 3.
            foreach (var item in data)
            {
                IRow r = sheet.CreateRow(i++);
                r.CreateCell(0).SetCellValue((string)item.db);
                r.CreateCell(1).SetCellValue((string)item.estado);
                r.CreateCell(2).SetCellValue((string)item.respuesta);
            }

            // Columns are auto-sized after all rows exist, so widths fit the longest value in
            // each.
            for (int c = 0; c < 3; c++) sheet.AutoSizeColumn(c);

            // The workbook is built before the dialog opens; cancelling the dialog discards it
            // without writing anything.
            var sfd = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" };
            using (sfd)
            if (sfd.ShowDialog() == DialogResult.OK)
            using (var fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write))
                wb.Write(fs);

            // Restored only after the dialog closes, so the wait cursor spans the dialog as well.
            this.Cursor = Cursors.Default;
        }

        // ================== HELPERS ==================
        public void CargarComboVersion()
        {
            // Lists versions not older than the contract's current one, newest first, as "Version
            // DB: n / Sistema: name" with versionDB as the value. Example: with versionContrato
            // 40, the rows for 40 and above are offered, the highest at the top.
            string sql2 =
                "SELECT versionDB,'Version DB: '+CONVERT(VARCHAR,versionDB)+' / Sistema: '+SISTEMA AS DESCRIPCION " +
                "FROM SISTEMAVERSIONES WHERE VERSIONDB >=" + versionContrato + " ORDER BY versionDB DESC";

            // The adapter opens and closes the connection itself during Fill.
            using (var cn = new SqlConnection(MainConn))
            using (var da = new SqlDataAdapter(sql2, cn))
            {
                var t = new DataTable();
                da.Fill(t);
                CmbVersion.DisplayMember = "DESCRIPCION";
                CmbVersion.ValueMember = "versionDB";
                // DisplayMember and ValueMember are set before DataSource, so SelectedValue is the
                // versionDB value rather than a DataRowView.
                CmbVersion.DataSource = t;
            }
        }

        /// <summary>
        /// Runs two lookups for the contract in txtContrato. The first fills the read-only version
        /// box with "version- n description"; the second stores the numeric version in
        /// versionContrato, which CargarComboVersion needs, so it must run first.
        /// </summary>
        public void CargarTextVersion()
        {
            txtVersion.Text = "";
            string sqlDesc =
                "SELECT 'version- '+CONVERT(VARCHAR,vd.versionDB)+' '+c.descripcionContrato " +
                "FROM Contratos c JOIN ContratosDetallesErp vd ON c.idContrato=vd.idContrato " +
                "WHERE vd.idContrato=@idContrato";
            using (var cn = new SqlConnection(MainConn))
            using (var cmd = new SqlCommand(sqlDesc, cn))
            {
                // The parameter is sent as the raw text; SQL Server converts it when comparing it
                // to idContrato.
                cmd.Parameters.AddWithValue("@idContrato", txtContrato.Text);
                cn.Open();
                object v = cmd.ExecuteScalar();
                // With no matching row, ExecuteScalar returns null and the box stays empty.
                if (v != null) txtVersion.Text = v.ToString();
            }

            string sqlVer = "SELECT versionDB FROM ContratosDetallesErp WHERE idContrato=@idContrato";
            using (var cn = new SqlConnection(MainConn))
            using (var cmd = new SqlCommand(sqlVer, cn))
            {
                cmd.Parameters.AddWithValue("@idContrato", txtContrato.Text);
                cn.Open();
                object v = cmd.ExecuteScalar();
                // Only overwritten when a row exists; see versionContrato.
                if (v != null) versionContrato = Convert.ToInt32(v);
            }
        }

        /// <summary>
        /// Runs whenever the contract box loses focus with text in it, which includes the Enter and
        /// F4 paths that move focus to the combo. The description loads first because it sets the
        /// version used to filter the combo.
        /// </summary>
        private void textBox2_Leave(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(txtContrato.Text))
            {
                CargarTextVersion();
                CargarComboVersion();
            }
        }

        private void BtnLimpiar_Click(object sender, EventArgs e)
        {
            txtContrato.Text = "";
            txtVersion.Text = "";
            // -1 clears the selection but leaves the bound version list in place.
            CmbVersion.SelectedIndex = -1;
            RichBoxText.Text = "";
        }

        private void txtContrato_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Char 13 is Enter. Marking it handled stops the text box from processing the key, and
            // the focus change that follows triggers the Leave handler that loads the version
            // data.
            if (e.KeyChar == 13)
            {
                e.Handled = true;
                CmbVersion.Focus();
            }
        }

        private void CmbVersion_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the version combo only moves focus to Iniciar; the update still needs a
            // click.
            if (e.KeyChar == 13)
            {
                e.Handled = true;
                BtnIniciar.Focus();
            }
        }

        private void txtContrato_KeyDown(object sender, KeyEventArgs e)
        {
            // F4 opens the lookup form modally and reads its contratos value after it closes; a
            // value above zero counts as a pick.
            if (e.KeyCode == Keys.F4)
            {
                var frm = new LookUp();
                frm.ShowDialog();
                if (frm.contratos > 0)
                {
                    txtContrato.Text = frm.contratos.ToString();
                    // Moving focus away from txtContrato fires its Leave handler, which loads the
                    // version data for the chosen contract.
                    CmbVersion.Focus();
                }
            }
        }

        private void BtnAyuda_MouseHover(object sender, EventArgs e)
        {
            // Same text as the click handler, shown when the pointer rests on the button.
            toolTip1.Show("Para actualizar: ingresa contrato y presiona Enter.\nSelecciona versión y clic en Iniciar.", BtnAyuda);
        }

        // ================== ELIMINAR DB ==================
        private void txtContratoDel_KeyDown(object sender, KeyEventArgs e)
        {
            // Same lookup flow as the Actualizador tab; focusing the grid fires this box's Leave
            // handler, which loads the description and the company grid.
            if (e.KeyCode == Keys.F4)
            {
                var frm = new LookUp();
                frm.ShowDialog();
                if (frm.contratos > 0)
                {
                    txtContratoDel.Text = frm.contratos.ToString();
                    dgvcontratos.Focus();
                }
            }
        }

        private void txtContratoDel_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter only moves focus; the Leave handler does the loading.
            if (e.KeyChar == 13)
            {
                e.Handled = true;
                dgvcontratos.Focus();
            }
        }

        private void txtContratoDel_Leave(object sender, EventArgs e)
        {
            // Description first, then the grid; both read the contract from txtContratoDel.
            if (!string.IsNullOrWhiteSpace(txtContratoDel.Text))
            {
                CargarTextDescripcionDel();
                cargaGrilla();
            }
        }

        public void CargarTextDescripcionDel()
        {
            // Cleared first, so a contract with no row leaves the box empty instead of showing the
            // previous one.
            txtDescripcionDel.Text = "";
            string sql =
                "SELECT descripcionContrato FROM Contratos WHERE idContrato=@idContrato";
            using (var cn = new SqlConnection(MainConn))
            using (var cmd = new SqlCommand(sql, cn))
            {
                cmd.Parameters.AddWithValue("@idContrato", txtContratoDel.Text);
                cn.Open();
                object v = cmd.ExecuteScalar();
                if (v != null) txtDescripcionDel.Text = v.ToString();
            }
        }

        /// <summary>
        /// Fills the grid only with companies of the contract whose activo flag is 0, ordered by
        /// legal number; these are the rows the delete tab can mark.
        /// </summary>
        public void cargaGrilla()
        {
            string sql =
                "SELECT numeroLegal, razonSocial FROM ContratosEmpresas " +
                "WHERE idContrato=@idContrato AND activo=0 ORDER BY numeroLegal";
            using (var cn = new SqlConnection(MainConn))
            using (var da = new SqlDataAdapter(sql, cn))
            {
                // The adapter opens and closes the connection itself during Fill.
                da.SelectCommand.Parameters.AddWithValue("@idContrato", txtContratoDel.Text);
                var ds = new DataSet();
                da.Fill(ds);
                // Rebinding replaces the data columns, but the unbound check column added by
                // FormatGrid stays in place.
                dgvcontratos.DataSource = ds.Tables[0];
                FormatGrid();
            }
        }

        private void FormatGrid()
        {
            // The check column is added once, as column 0, and found by name on later reloads, so
            // repeated loads do not duplicate it.
            if (dgvcontratos.Columns["check"] == null)
            {
                var chk = new DataGridViewCheckBoxColumn
                {
                    Name = "check",
                    HeaderText = "Marcar",
                    Width = 50
                };
                dgvcontratos.Columns.Insert(0, chk);
            }
            // Fill mode spreads the columns over the grid's width.
            dgvcontratos.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        }

        /// <summary>
        /// Counts marked rows first and refuses to continue with none. It then awaits one DeleteDB
        /// call per marked row in grid order, joins the responses into one JSON array for display,
        /// and reloads the grid.
        /// </summary>
        private async void btnEliminar_ClickAsync(object sender, EventArgs e)
        {
            RichBoxTextEliminaDB.Text = "";
            this.Cursor = Cursors.WaitCursor;

            int marked = 0;
            foreach (DataGridViewRow r in dgvcontratos.Rows)
                if (Convert.ToBoolean(r.Cells["check"].Value)) marked++;

            if (marked == 0)
            {
                MessageBox.Show("Selecciona al menos una empresa", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.Cursor = Cursors.Default;
                return;
            }

            var obus = new ObusToken();
            var results = new List<string>();
            // The calls run one after another, so each company's response arrives before the next
            // request is sent.
            foreach (DataGridViewRow r in dgvcontratos.Rows)
            {
                if (Convert.ToBoolean(r.Cells["check"].Value))
                {
                    // The legal number comes from the bound numeroLegal column of the same row.
                    int num = Convert.ToInt32(r.Cells["numeroLegal"].Value);
                    string one = await obus.DeleteDB(Convert.ToInt32(txtContratoDel.Text), num, _token);
                    results.Add(one);
                }
            }

            // Each response is placed inside an outer array. Example: responses [a] and [b] become
            // [[a],[b]], which is the nested shape btnExportarDelBD_Click loops over.
            var arr = JsonConvert.DeserializeObject("[" + string.Join(",", results) + "]");
            RichBoxTextEliminaDB.Text = arr.ToString();

            // Dropping the check column before reloading makes FormatGrid insert a fresh one, so
            // every mark is cleared.
            dgvcontratos.Columns.Remove("check");
            cargaGrilla();

            this.Cursor = Cursors.Default;
        }

        private void btnLimpiarBDdel_Click(object sender, EventArgs e)
        {
            // Clears both text boxes in one chained assignment; unbinding the grid removes its
            // data rows.
            txtContratoDel.Text = txtDescripcionDel.Text = "";
            dgvcontratos.DataSource = null;
            RichBoxTextEliminaDB.Text = "";
        }

        private void btnExportarDelBD_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;

            // Expects the nested array built by btnEliminar: an outer array of responses, each an
            // array of objects with db, estado and respuesta.
            string raw = RichBoxTextEliminaDB.Text;
            dynamic data = JsonConvert.DeserializeObject(raw);

            var wb = new XSSFWorkbook();
            ISheet sheet = wb.CreateSheet("Resultado");
            IRow h = sheet.CreateRow(0);
            h.CreateCell(0).SetCellValue("Db");
            h.CreateCell(1).SetCellValue("Estado");
            h.CreateCell(2).SetCellValue("Respuesta");

            // Rows are numbered across all responses. Example: responses with 2 and 3 items fill
            // rows 1 to 5.
            int i = 1;
            foreach (var top in data)
                foreach (var item in top)
                {
                    IRow r = sheet.CreateRow(i++);
                    r.CreateCell(0).SetCellValue((string)item.db);
                    r.CreateCell(1).SetCellValue((string)item.estado);
                    r.CreateCell(2).SetCellValue((string)item.respuesta);
                }

            // Widths are fitted after every row is written.
            for (int c = 0; c < 3; c++) sheet.AutoSizeColumn(c);

            // As with the other exports, cancelling the dialog writes nothing.
            var sfd = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" };
            using (sfd)
            if (sfd.ShowDialog() == DialogResult.OK)
            using (var fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write))
                wb.Write(fs);

            this.Cursor = Cursors.Default;
        }

        private void BtnAyuda_Click(object sender, EventArgs e)
        {
            // Same help text as the hover handler.
            toolTip1.Show("Para actualizar: ingresa contrato y presiona Enter.\nSelecciona versión y clic en Iniciar.", BtnAyuda);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            // Lets the user pick several .sql files and appends the ones that pass the filters to
            // _sqlFiles.
            using (var ofd = new OpenFileDialog())
            {
                ofd.Title = "Seleccionar archivos SQL";
                ofd.Filter = "Archivos SQL (*.sql)|*.sql";
                ofd.Multiselect = true;
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                if(ofd.ShowDialog() != DialogResult.OK)
                    return;

                int aggregated = 0;
                foreach (var file in ofd.FileNames)
                {
                    var name = Path.GetFileName(file);
                    // A name is kept only if it ends in .sql and begins with a digit, and a path
                    // already in the list, compared case-insensitively, is skipped. Example:
                    // 3_views.sql is kept, while views.sql is dropped without a message.
                    if (string.IsNullOrWhiteSpace(name)) continue;
                    if (!name.EndsWith(".sql", StringComparison.OrdinalIgnoreCase)) continue;
                    if (!char.IsDigit(name[0])) continue;
                    if (_sqlFiles.Contains(file, StringComparer.OrdinalIgnoreCase)) continue;
                    _sqlFiles.Add(file);
                    aggregated++;
                    // Each accepted file is logged in the OK box.
                    richBoxSpOk.AppendText("Agregado: " + file + Environment.NewLine);
                }
            }

            // Checks the whole list, not this pick, so the message appears only when nothing at
            // all is loaded.
            if (_sqlFiles.Count == 0)
            {
                MessageBox.Show("No se seleccionó ningún archivo .sql cuyo nombre comience con un número.", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Ordenar por nombre de archivo
            _sqlFiles.Sort((a,b)=> string.Compare(Path.GetFileName(a), Path.GetFileName(b), StringComparison.OrdinalIgnoreCase));
            // The sort above compares names character by character, so 10_a.sql runs before
            // 2_b.sql; prefixes padded to equal length keep numeric order.
            richBoxSpOk.AppendText($"Total scripts cargados: {_sqlFiles.Count}\n");
            ActualizarVisorArchivos();
        }

        private void ActualizarVisorArchivos()
        {
            // The viewer is rebuilt from _sqlFiles each time, showing file names only, in run
            // order.
            richBoxArchivosCargados.Clear();
            if (_sqlFiles.Count == 0)
            {
                richBoxArchivosCargados.Text = "(Sin archivos cargados)";
                return;
            }
            foreach (var f in _sqlFiles)
            {
                richBoxArchivosCargados.AppendText(Path.GetFileName(f) + Environment.NewLine);
            }
        }

        private void btnLimpiarArchivos_Click(object sender, EventArgs e)
        {
            // Clears only the file list and its viewer; the selected contract, its companies and
            // the logs stay.
            _sqlFiles.Clear();
            richBoxArchivosCargados.Clear();
            richBoxArchivosCargados.Text = "(Sin archivos cargados)";
            richBoxSpOk.AppendText("Archivos SQL limpiados.\n");
        }

        // ================== NUEVO: Carga de contratos para SPs ==================
        private void CargarContratosSp()
        {
            // Loads active contracts into the scripts combo, displayed as "id - description" with
            // idContrato as the value. Errors are shown in a message box, and the combo keeps its
            // previous contents.
            try
            {
                using (var cn = new SqlConnection(MainConn))
                using (var da = new SqlDataAdapter("SELECT idContrato, CAST(idContrato AS VARCHAR(10)) + ' - ' + descripcionContrato AS descripcionContrato FROM Contratos WHERE activoContrato = 1 ORDER BY idContrato", cn))
                {
                    _dtContratosSp = new DataTable();
                    da.Fill(_dtContratosSp);
                    cmbContratosSp.DisplayMember = "descripcionContrato";
                    cmbContratosSp.ValueMember = "idContrato";
                    cmbContratosSp.DataSource = _dtContratosSp;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error cargando contratos: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The table bound to cmbContratosSp, replaced on each load.
        /// </summary>
        private DataTable _dtContratosSp;

        private void cmbContratosSp_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is null when the selection is cleared to -1, as the clear button does,
            // so that path loads nothing.
            if (cmbContratosSp.SelectedValue == null) return;
            int contrato;
            var val = cmbContratosSp.SelectedValue;
            // Handles both a plain value and a whole DataRowView, pulling idContrato from the row
            // in the latter case; text that does not parse as an int is ignored.
            if (val is DataRowView drv)
            {
                if (!int.TryParse(drv["idContrato"].ToString(), out contrato)) return;
            }
            else if (!int.TryParse(val.ToString(), out contrato)) return;
            CargarEmpresasContrato(contrato);
        }

        private void CargarEmpresasContrato(int contrato)
        {
            // Cleared before the query, so a failure leaves an empty list and a later run on this
            // tab processes no companies.
            _empresasContrato.Clear();
            try
            {
                using (var cn = new SqlConnection(MainConn))
                using (var da = new SqlDataAdapter($"SELECT numeroLegal, razonSocial FROM ContratosEmpresas WHERE idContrato={contrato} ORDER BY numeroLegal", cn))
                {
                    var dt = new DataTable();
                    da.Fill(dt);
                    foreach (DataRow r in dt.Rows)
                    {
                        // Rows whose legal number does not parse as an int are skipped.
                        if (!int.TryParse(r["numeroLegal"].ToString(), out int numeroLegal)) continue;
                        string razonSocial = r["razonSocial"].ToString();
                        _empresasContrato.Add(Tuple.Create(numeroLegal, razonSocial));
                    }
                }
                // Logs the count and each company, so the OK box shows what a run will cover.
                richBoxSpOk.AppendText($"Contrato {contrato} con {_empresasContrato.Count} empresas cargado.\n");
                foreach(var em in _empresasContrato)
                    richBoxSpOk.AppendText($" Empresa: {em.Item1} - {em.Item2}\n");
            }
            catch (Exception ex)
            {
                richBoxSpErrores.AppendText("Error cargando empresas: " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// For each company of the selected contract it builds a connection string, checks that the
        /// database exists, opens one connection and runs every loaded script in order on a shared
        /// command. Failures are logged to the error box and the error table, and the run continues
        /// with the next script or company.
        /// </summary>
        private async void btnIniciarActLocal_Click(object sender, EventArgs e)
        {
            if (cmbContratosSp.SelectedValue == null)
            {
                MessageBox.Show("Selecciona contrato", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Both checks come before parsing the contract, so neither a missing selection nor an
            // empty file list reaches the loop.
            if (_sqlFiles.Count == 0)
            {
                MessageBox.Show("Agrega archivos SQL válidos", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Parsed the same way as in the selection handler; if the value does not parse, the
            // handler returns before any button is disabled.
            var valueSel = cmbContratosSp.SelectedValue;
            int contrato;
            if (valueSel is DataRowView drv)
            {
                if (!int.TryParse(drv["idContrato"].ToString(), out contrato)) return;
            }
            else if (!int.TryParse(valueSel.ToString(), out contrato)) return;
            // Start and clear stay disabled for the whole run, so clearing cannot empty the lists
            // while the awaits are in progress.
            this.Cursor = Cursors.WaitCursor;
            btnIniciarActLocal.Enabled = false;
            button1.Enabled = false;
            richBoxSpOk.AppendText($"\n=== INICIO EJECUCIÓN SCRIPTS - CONTRATO {contrato} ===\n");
            richBoxSpErrores.AppendText($"\n=== ERRORES - CONTRATO {contrato} ===\n");

            // Walks the list filled when the contract was selected; it is not reloaded here.
            foreach (var empresa in _empresasContrato)
            {
                int numeroLegal = empresa.Item1;
                // Built the same way as inside the connection-string helper; used here for logging
                // and for the second existence probe.
                string dbName = $"PELDAREX_{numeroLegal}";
                try
                {
                    // Lookup failures throw and land in the outer catch, where they are logged as
                    // CONEXION.
                    string connString = GetStringConnectionFromPeldarexInstance(MainConn, contrato, numeroLegal);
                    richBoxSpOk.AppendText($"\n-- Contrato {contrato} | Empresa {numeroLegal}: {empresa.Item2} (DB: {dbName}) --\n");
                    // DIAGNÓSTICO ANTES DE ABRIR CONEXIÓN
                    var csb = new SqlConnectionStringBuilder(connString);
                    // Logs the target server, user and timeout before anything is opened.
                    richBoxSpOk.AppendText($" Servidor: {csb.DataSource} Usuario: {csb.UserID} Timeout: {csb.ConnectTimeout}\n");
                    // Validar existencia de la base antes de iterar scripts (diagnóstico)
                    if (!this.DatabaseExists(csb.DataSource, csb.UserID, csb.Password, dbName))
                    {
                        string msg = "BD " + dbName + " no existe o credenciales sin acceso en " + csb.DataSource;
                        richBoxSpErrores.AppendText($"[Contrato {contrato}] Empresa {numeroLegal}: WARN - {msg}\n");
                        RegistrarErrorScript(contrato, numeroLegal, "DB_NOT_FOUND", msg);
                        continue; // no abrir conexión si sabemos que no existe
                    }
                    // One connection per company is shared by all its scripts.
                    using (var cn = new SqlConnection(connString))
                    {
                        await cn.OpenAsync();
                        using (var cmd = cn.CreateCommand())
                        {
                            // Script numbers start at 1 and advance even after a failure, so they
                            // keep matching the file order.
                            int idx = 1;
                            foreach (var file in _sqlFiles)
                            {
                                try
                                {
                                    // Each file is read again for every company. The whole file is
                                    // sent as one batch, so a file that relies on GO separators is
                                    // not split into batches.
                                    string sql = File.ReadAllText(file);
                                    // Pre-script dinámico: crear columna urlAwsPdf417 si falta
                                    if (sql.IndexOf("urlAwsPdf417", StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        // COL_LENGTH returns NULL when the column is missing, so
                                        // the ALTER runs only once per database; this happens
                                        // before any script that mentions urlAwsPdf417.
                                        cmd.CommandText = "IF COL_LENGTH('dbo.CyvEncabezado','urlAwsPdf417') IS NULL ALTER TABLE dbo.CyvEncabezado ADD urlAwsPdf417 NVARCHAR(500);";
                                        await cmd.ExecuteNonQueryAsync();
                                    }
                                    cmd.CommandText = sql;
                                    // CommandTimeout is set after the pre-script, so on the first
                                    // file the pre-script runs under the command's default 30
                                    // seconds; later files keep 300 because the command object is
                                    // reused.
                                    cmd.CommandTimeout = 300;
                                    // The count sums the rows reported by the batch and can be -1
                                    // when the batch reports no row counts.
                                    int affected = await cmd.ExecuteNonQueryAsync();
                                    richBoxSpOk.AppendText($"[Contrato {contrato}][Script {idx}] {Path.GetFileName(file)} -> OK (filas: {affected})\n");
                                }
                                catch(SqlException exSql)
                                {
                                    // SQL errors are tagged SQL ERROR and other failures, such as
                                    // an unreadable file, are tagged ERROR; both are recorded and
                                    // the loop moves to the next script.
                                    richBoxSpErrores.AppendText($"[Contrato {contrato}] Empresa {numeroLegal} | Script {Path.GetFileName(file)}: SQL ERROR - {exSql.Message}\n");
                                    RegistrarErrorScript(contrato, numeroLegal, Path.GetFileName(file), exSql.Message);
                                }
                                catch(Exception exScript)
                                {
                                    richBoxSpErrores.AppendText($"[Contrato {contrato}] Empresa {numeroLegal} | Script {Path.GetFileName(file)}: ERROR - {exScript.Message}\n");
                                    RegistrarErrorScript(contrato, numeroLegal, Path.GetFileName(file), exScript.Message);
                                }
                                // Incremented outside the try so that failed scripts also advance
                                // the number.
                                idx++;
                            }
                        }
                    }
                }
                catch (Exception exEmp)
                {
                    // Failures in the lookup, the probe or the open end that company's run as a
                    // connection error.
                    richBoxSpErrores.AppendText($"[Contrato {contrato}] Empresa {numeroLegal}: ERROR CONEXIÓN - {exEmp.Message}\n");
                    RegistrarErrorScript(contrato, numeroLegal, "CONEXION", exEmp.Message);
                }
            }

            // The buttons and cursor are restored only here, after every company has been
            // processed.
            richBoxSpOk.AppendText($"\n=== FIN EJECUCIÓN - CONTRATO {contrato} ===\n");
            btnIniciarActLocal.Enabled = true;
            button1.Enabled = true;
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Writes one row to dbo.LogErroresScripts in the main database, creating the table first
        /// if it is missing. Example: a failed 3_views.sql for legal number 345 of contract 12 is
        /// stored as (12, 345, "3_views.sql", message). Errors while logging are shown in the error
        /// box and never thrown.
        /// </summary>
        private void RegistrarErrorScript(int contrato, int numeroLegal, string scriptName, string mensaje)
        {
            try
            {
                using (var cn = new SqlConnection(MainConn))
                using (var cmd = cn.CreateCommand())
                {
                    cn.Open();
                    // OBJECT_ID with type 'U' checks for a user table, so the CREATE runs only
                    // when the table is absent; Fecha defaults to the server time.
                    cmd.CommandText = @"IF OBJECT_ID('dbo.LogErroresScripts','U') IS NULL
BEGIN CREATE TABLE dbo.LogErroresScripts (Id INT IDENTITY(1,1) PRIMARY KEY, Fecha DATETIME DEFAULT(GETDATE()), Contrato INT, NumeroLegal INT, Script NVARCHAR(200), Error NVARCHAR(MAX)) END";
                    cmd.ExecuteNonQuery();
                    // The same command is reused after the table check, and its text is replaced
                    // before the insert.
                    cmd.CommandText = "INSERT INTO dbo.LogErroresScripts (Contrato,NumeroLegal,Script,Error) VALUES (@c,@n,@s,@e)";
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@c", contrato);
                    cmd.Parameters.AddWithValue("@n", numeroLegal);
                    cmd.Parameters.AddWithValue("@s", scriptName);
                    cmd.Parameters.AddWithValue("@e", mensaje);
                    // A script name longer than the column's 200 characters raises an error, which
                    // the catch reports instead of storing the row.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                richBoxSpErrores.AppendText("Fallo registrando error: " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// Resets the whole scripts tab. Clearing the combo selection raises SelectedIndexChanged
        /// with a null value, so no company list is reloaded afterwards.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // limpiar
            cmbContratosSp.SelectedIndex = -1;
            _empresasContrato.Clear();
            _sqlFiles.Clear();
            ActualizarVisorArchivos();
            richBoxSpOk.Clear();
            richBoxSpErrores.Clear();
        }

        private void button2_Click_AyudaSp(object sender, EventArgs e)
        {
            // Shows the step list as a balloon tooltip next to the help button.
            toolTip1.Show("Paso a paso:\n1. Selecciona Contrato.\n2. Agrega archivos SQL numerados (1,2,3...).\n3. Presiona Iniciar para ejecutar en cada DB de las empresas del contrato.\n4. Revisa log abajo.\n", button2);
        }

        private void RichBoxText_TextChanged(object sender, EventArgs e)
        {

        }

        private void groupBox2_Enter(object sender, EventArgs e)
        {

        }

        private void dgvcontratos_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Writes the two script logs to two sheets, one line per row below a header. Lines are
        /// split on \n after removing \r, so text ending in a newline yields a final empty row; for
        /// example "a\nb\n" gives rows a, b and an empty row.
        /// </summary>
        private void btnExportarSpsResultados_Click(object sender, EventArgs e)
        {
            try
            {
                var wb = new XSSFWorkbook();
                var sheetOk = wb.CreateSheet("OK");
                var hOk = sheetOk.CreateRow(0);
                hOk.CreateCell(0).SetCellValue("Log OK");
                var lines = richBoxSpOk.Text.Replace("\r", "").Split('\n');
                int r = 1;
                foreach (var line in lines)
                {
                    var row = sheetOk.CreateRow(r++);
                    row.CreateCell(0).SetCellValue(line);
                }
                // A single column, fitted to the longest line.
                sheetOk.AutoSizeColumn(0);

                var sheetErr = wb.CreateSheet("Errores");
                var hErr = sheetErr.CreateRow(0);
                hErr.CreateCell(0).SetCellValue("Log Errores");
                var lines2 = richBoxSpErrores.Text.Replace("\r", "").Split('\n');
                int r2 = 1;
                foreach (var line in lines2)
                {
                    var row = sheetErr.CreateRow(r2++);
                    row.CreateCell(0).SetCellValue(line);
                }
                sheetErr.AutoSizeColumn(0);

                // Cancelling the dialog discards the workbook.
                var sfd = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" };
                using (sfd)
                if (sfd.ShowDialog() == DialogResult.OK)
                using (var fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write))
                    wb.Write(fs);
            }
            catch (Exception ex)
            {
                // Covers workbook building and file writing, such as a file locked by another
                // program.
                MessageBox.Show("Error exportando: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // ================== NUEVO: Carga de contratos para Actualizar AWS ==================
        private void CargarContratosAws()
        {
            // Same query as the scripts combo, bound to the AWS combo with its own table.
            try
            {
                using (var cn = new SqlConnection(MainConn))
                using (var da = new SqlDataAdapter("SELECT idContrato, CAST(idContrato AS VARCHAR(10)) + ' - ' + descripcionContrato AS descripcionContrato FROM Contratos WHERE activoContrato = 1 ORDER BY idContrato", cn))
                {
                    _dtContratosAws = new DataTable();
                    da.Fill(_dtContratosAws);
                    cmbContratosAws.DisplayMember = "descripcionContrato";
                    cmbContratosAws.ValueMember = "idContrato";
                    cmbContratosAws.DataSource = _dtContratosAws;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error cargando contratos AWS: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The table bound to cmbContratosAws.
        /// </summary>
        private DataTable _dtContratosAws;
        /// <summary>
        /// Companies of the selected AWS contract, limited to activo = 1. It is null before any
        /// selection and after the clear button, and btnIniciarAws walks it row by row.
        /// </summary>
        private DataTable empresasAws;

        private void cmbContratosAws_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Null on a cleared selection, so the clear button does not trigger a reload.
            if (cmbContratosAws.SelectedValue == null) return;
            int contrato;
            var val = cmbContratosAws.SelectedValue;
            if (val is DataRowView drv)
            {
                if (!int.TryParse(drv["idContrato"].ToString(), out contrato)) return;
            }
            else if (!int.TryParse(val.ToString(), out contrato)) return;
            CargarEmpresasAws(contrato);
        }

        private void CargarEmpresasAws(int contrato)
        {
            try
            {
                using (var cn = new SqlConnection(MainConn))
                using (var da = new SqlDataAdapter($"SELECT numeroLegal, razonSocial FROM ContratosEmpresas WHERE idContrato={contrato} AND activo=1 ORDER BY numeroLegal", cn))
                {
                    // Assigned before Fill, so a failed query leaves an empty table and a later
                    // run reports that there is nothing to process.
                    empresasAws = new DataTable();
                    da.Fill(empresasAws);
                    
                    richBoxEmpresas.Clear();
                    richBoxEmpresas.AppendText($"Empresas del contrato {contrato}:\n");
                    // A line of 40 dashes under the heading.
                    richBoxEmpresas.AppendText(new string('-', 40) + "\n");
                    
                    foreach (DataRow row in empresasAws.Rows)
                    {
                        var numeroLegal = row["numeroLegal"].ToString();
                        var razonSocial = row["razonSocial"].ToString();
                        richBoxEmpresas.AppendText($"{numeroLegal} - {razonSocial}\n");
                    }
                    
                    // The count goes to the run log, while the list itself goes to the companies
                    // box.
                    RichBoxAws.AppendText($"Cargadas {empresasAws.Rows.Count} empresas del contrato {contrato}.\n");
                }
            }
            catch (Exception ex)
            {
                RichBoxAws.AppendText("Error cargando empresas: " + ex.Message + "\n");
            }
        }

        /// <summary>
        /// Processes each loaded company in order: builds its connection string, then awaits
        /// ProcesarEmpresaAws with the chosen date range and the TOP 10 flag, logging any error and
        /// moving on to the next company.
        /// </summary>
        private async void btnIniciarAws_Click(object sender, EventArgs e)
        {
            if (cmbContratosAws.SelectedValue == null)
            {
                MessageBox.Show("Selecciona un contrato", "Advertencia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            var valueSel = cmbContratosAws.SelectedValue;
            int contrato;
            if (valueSel is DataRowView drv)
            {
                if (!int.TryParse(drv["idContrato"].ToString(), out contrato)) return;
            }
            else if (!int.TryParse(valueSel.ToString(), out contrato)) return;
            this.Cursor = Cursors.WaitCursor;
            btnIniciarAws.Enabled = false;
            RichBoxAws.AppendText($"\n=== INICIO ACTUALIZACION AWS ===\n");

            // Checked after the cursor and button change, so this early return restores both.
            if (empresasAws == null || empresasAws.Rows.Count == 0)
            {
                RichBoxAws.AppendText("No hay empresas para procesar.\n");
                this.Cursor = Cursors.Default;
                btnIniciarAws.Enabled = true;
                return;
            }

            // Configurar barra de progreso para empresas
            progressBarEmpresas.Minimum = 0;
            // One step per company. Example: 4 companies give a bar from 0 to 4 that grows by 1
            // after each one.
            progressBarEmpresas.Maximum = empresasAws.Rows.Count;
            progressBarEmpresas.Value = 0;
            progressBarEmpresas.Visible = true;
            progressBarRegistros.Minimum = 0;
            progressBarRegistros.Value = 0;
            progressBarRegistros.Visible = true;

            // Both bounds are cut to midnight and compared inclusively against fecing in the
            // queries.
            DateTime fechaDesde = dtpFechaDesde.Value.Date;
            DateTime fechaHasta = dtpFechaHasta.Value.Date;
            // The designer starts this box checked, so by default a run handles at most 10 records
            // per company.
            bool usarTop10 = chkTop10.Checked;

            // Appended to the status text only when the TOP 10 mode is on.
            string modoTexto = usarTop10 ? " (modo test TOP 10)" : "";
            lblProgreso.Text = $"Iniciando proceso desde {fechaDesde:dd/MM/yyyy} hasta {fechaHasta:dd/MM/yyyy}{modoTexto}...";

            int empresaIndex = 0;
            foreach (DataRow row in empresasAws.Rows)
            {
                // Convert.ToInt32 accepts the column's numeric type directly.
                int numeroLegal = Convert.ToInt32(row["numeroLegal"]);
                string razonSocial = row["razonSocial"].ToString();

                try
                {
                    // A failed lookup throws to the catch below, so that company is logged and
                    // skipped.
                    string connString = GetStringConnectionFromPeldarexInstance(MainConn, contrato, numeroLegal);
                    RichBoxAws.AppendText($"\n-- Empresa {numeroLegal}: {razonSocial} ({empresaIndex + 1}/{empresasAws.Rows.Count}) --\n");

                    // Actualizar progreso de empresa
                    lblProgreso.Text = $"Procesando empresa {empresaIndex + 1}/{empresasAws.Rows.Count}: {razonSocial}";
                    
                    // Companies are awaited one after another, so only one is processed at a time.
                    await ProcesarEmpresaAws(connString, contrato, numeroLegal, fechaDesde, fechaHasta, usarTop10);
                }
                catch (Exception ex)
                {
                    RichBoxAws.AppendText($"ERROR en empresa {numeroLegal}: {ex.Message}\n");
                }

                // Progress advances even for a failed company, and the record bar resets for the
                // next one.
                empresaIndex++;
                progressBarEmpresas.Value = empresaIndex;
                progressBarRegistros.Value = 0;
                
                // Permitir que la UI se actualice
                Application.DoEvents();
            }

            // Finalizar progreso
            progressBarEmpresas.Value = progressBarEmpresas.Maximum;
            // The company bar is forced to full before the final message, even if a company
            // failed.
            lblProgreso.Text = "Proceso completado!";

            RichBoxAws.AppendText($"\n=== FIN ACTUALIZACION AWS ===\n");
            this.Cursor = Cursors.Default;
            btnIniciarAws.Enabled = true;

            // Shown after every run that reaches the loop, whatever the per-company results.
            MessageBox.Show("Proceso completado", "Información", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Checks which header tables have urlAwsPdf417, fetches the detail rows in range that
        /// still lack a link, uploads each row's PDF417 bytes to S3 and writes the returned URL
        /// into the header table that matches the document type.
        /// </summary>
        private async Task ProcesarEmpresaAws(string connString, int contrato, int numeroLegal, DateTime fechaDesde, DateTime fechaHasta, bool usarTop10)
        {
            // Verificar que existan los campos urlAwsPdf417 en ambas tablas
            bool venEncabezadoTieneUrl = await VerificarCampoExiste(connString, "venencabezado", "urlAwsPdf417");
            // Each check opens its own connection; a missing table or column reads as false.
            bool cyVenEncabezadoTieneUrl = await VerificarCampoExiste(connString, "cyvencabezado", "urlAwsPdf417");
            
            // With neither column present, no query could match, so the company is skipped.
            if (!venEncabezadoTieneUrl && !cyVenEncabezadoTieneUrl)
            {
                RichBoxAws.AppendText(" WARN: Ninguna tabla tiene campo urlAwsPdf417. Se omite empresa.\n");
                return;
            }

            RichBoxAws.AppendText($" Tablas encontradas - venencabezado: {venEncabezadoTieneUrl}, cyvencabezado: {cyVenEncabezadoTieneUrl}\n");

            // Obtener registros de vendte sin URL
            var registros = await ObtenerRegistrosVendte(connString, fechaDesde, fechaHasta, usarTop10);
            // Zero can mean either no pending rows or a read error, which ObtenerRegistrosVendte
            // has already logged.
            RichBoxAws.AppendText($" Encontrados {registros.Count} registros sin URL desde {fechaDesde:dd/MM/yyyy} hasta {fechaHasta:dd/MM/yyyy}.\n");

            // Configurar barra de registros
            progressBarRegistros.Minimum = 0;
            // At least 1, so setting Value to Maximum at the end stays valid when the list is
            // empty.
            progressBarRegistros.Maximum = registros.Count > 0 ? registros.Count : 1;
            progressBarRegistros.Value = 0;

            int procesados = 0;
            int errores = 0;
            int regIndex = 0;

            // Records are processed one at a time; each upload and update is awaited before the
            // next record starts.
            foreach (var reg in registros)
            {
                try
                {
                    // Subir imagen a AWS
                    string url = await SubirImagenAws(contrato, numeroLegal, reg);
                    
                    // A null or empty URL means the upload step failed and already logged why; it
                    // counts as an error.
                    if (!string.IsNullOrEmpty(url))
                    {
                        // Actualizar la tabla correspondiente según el tipo de documento
                        if (reg.CodSii == 46)
                        {
                            // Type 46 goes to cyvencabezado and every other type to venencabezado,
                            // matching the split in the fetch query. The update helpers log their
                            // own failures without throwing, so such a record is still counted
                            // here.
                            if (cyVenEncabezadoTieneUrl)
                            {
                                await ActualizarUrlCyvencabezado(connString, url, reg);
                            }
                        }
                        else
                        {
                            if (venEncabezadoTieneUrl)
                            {
                                await ActualizarUrlVenencabezado(connString, url, reg);
                            }
                        }
                        // The OK line shows the document as CodSii/NumInv along with its link.
                        RichBoxAws.AppendText($" OK doc {reg.CodSii}/{reg.NumInv}: {url}\n");
                        procesados++;
                    }
                    else
                    {
                        // Counted without a log line here, since SubirImagenAws already wrote one.
                        errores++;
                    }
                }
                catch (Exception ex)
                {
                    // Catches anything the upload or update helpers let through, keeping the loop
                    // going.
                    errores++;
                    RichBoxAws.AppendText($" ERROR doc {reg.CodSii}/{reg.NumInv}: {ex.Message}\n");
                }

                // Example: with 10 records, the bar moves from 1 to 10 while the label reads
                // "Procesando registro 1/10" up to "10/10".
                regIndex++;
                // Actualizar barra de progreso de registros
                progressBarRegistros.Value = regIndex;
                lblProgreso.Text = $"Procesando registro {regIndex}/{registros.Count}";
                Application.DoEvents();
            }

            // Finalizar progreso de registros
            progressBarRegistros.Value = progressBarRegistros.Maximum;

            // Summary per company; procesados plus errores equals the number of records fetched.
            RichBoxAws.AppendText($" Procesados: {procesados}, Errores: {errores}\n");
        }

        /// <summary>
        /// Runs SELECT COL_LENGTH(table, column) on a new connection. SQL Server returns NULL when
        /// the table or column does not exist, which arrives as DBNull and gives false; any
        /// exception also gives false. The names are joined into the SQL text, and the callers pass
        /// only literal names.
        /// </summary>
        private async Task<bool> VerificarCampoExiste(string connString, string tabla, string campo)
        {
            try
            {
                using (var cn = new SqlConnection(connString))
                {
                    await cn.OpenAsync();
                    var sql = "SELECT COL_LENGTH('" + tabla + "', '" + campo + "')";
                    using (var cmd = new SqlCommand(sql, cn))
                    {
                        var result = await cmd.ExecuteScalarAsync();
                        // A non-null length means the column exists.
                        return result != null && result != DBNull.Value;
                    }
                }
            }
            catch { return false; }
        }

        /// <summary>
        /// Builds one of four queries, depending on which header tables have urlAwsPdf417, and
        /// reads the detail rows that have non-empty PDF417 data, a fecing inside the range, and no
        /// link yet in their header. Any error is logged and the rows read so far are returned,
        /// which can be none.
        /// </summary>
        private async Task<List<VendteRecord>> ObtenerRegistrosVendte(string connString, DateTime fechaDesde, DateTime fechaHasta, bool usarTop10)
        {
            var lista = new List<VendteRecord>();
            try
            {
                using (var cn = new SqlConnection(connString))
                {
                    await cn.OpenAsync();
                    // Verificar qué tablas tienen el campo y construir query dinámico
                    bool venEncabezadoTieneUrl = await VerificarCampoExiste(connString, "venencabezado", "urlAwsPdf417");
                    bool cyVenEncabezadoTieneUrl = await VerificarCampoExiste(connString, "cyvencabezado", "urlAwsPdf417");

                    // Construir query según qué tablas tienen el campo
                    string query;
                    // With both columns present, the two joins are combined with UNION, which also
                    // drops duplicate rows. TOP 10 is applied to the union as a whole, so the test
                    // mode returns at most 10 rows across both tables together, not 10 from each.
                    if (venEncabezadoTieneUrl && cyVenEncabezadoTieneUrl)
                    {
                        // Ambas tablas tienen el campo - usar UNION para combinar
                        string topClause = usarTop10 ? "TOP 10" : "";
                        // The first part takes non-46 documents joined to venencabezado on codsii
                        // and numinv; the second takes type 46 joined to cyvencabezado on
                        // tipo_documento and num_documento.
                        query = $@"SELECT {topClause} codsii, numinv, pdf417
                                 FROM (
                                     SELECT d.codsii, d.numinv, d.pdf417
                                     FROM vendte d
                                     INNER JOIN venencabezado v ON d.codsii = v.codsii AND d.numinv = v.numinv
                                     WHERE d.pdf417 IS NOT NULL AND LEN(d.pdf417) > 0
                                     AND d.codsii <> 46
                                     AND (v.urlAwsPdf417 IS NULL OR v.urlAwsPdf417 = '')
                                     AND d.fecing >= @fechaDesde AND d.fecing <= @fechaHasta

                                     UNION

                                     SELECT d.codsii, d.numinv, d.pdf417
                                     FROM vendte d
                                     INNER JOIN cyvencabezado c ON d.codsii = c.tipo_documento AND d.numinv = c.num_documento
                                     WHERE d.pdf417 IS NOT NULL AND LEN(d.pdf417) > 0
                                     AND d.codsii = 46
                                     AND (c.urlAwsPdf417 IS NULL OR c.urlAwsPdf417 = '')
                                     AND d.fecing >= @fechaDesde AND d.fecing <= @fechaHasta
                                 ) AS UnionResult";
                    }
                    else if (venEncabezadoTieneUrl)
                    {
                        // Solo venencabezado - query simple con parámetros
                        string topClause = usarTop10 ? "TOP 10 " : "";
                        // Only the venencabezado side: documents other than type 46 whose header
                        // link is NULL or empty.
                        query = $@"SELECT {topClause}d.codsii, d.numinv, d.pdf417
                                 FROM vendte d
                                 INNER JOIN venencabezado v ON d.codsii = v.codsii AND d.numinv = v.numinv
                                 WHERE d.pdf417 IS NOT NULL AND LEN(d.pdf417) > 0
                                 AND d.codsii <> 46
                                 AND (v.urlAwsPdf417 IS NULL OR v.urlAwsPdf417 = '')
                                 AND d.fecing >= @fechaDesde AND d.fecing <= @fechaHasta";
                    }
                    else if (cyVenEncabezadoTieneUrl)
                    {
                        // Solo cyvencabezado - query simple con parámetros
                        string topClause = usarTop10 ? "TOP 10 " : "";
                        // Only the cyvencabezado side: type 46 documents whose header link is NULL
                        // or empty.
                        query = $@"SELECT {topClause}d.codsii, d.numinv, d.pdf417
                                 FROM vendte d
                                 INNER JOIN cyvencabezado c ON d.codsii = c.tipo_documento AND d.numinv = c.num_documento
                                 WHERE d.pdf417 IS NOT NULL AND LEN(d.pdf417) > 0
                                 AND d.codsii = 46
                                 AND (c.urlAwsPdf417 IS NULL OR c.urlAwsPdf417 = '')
                                 AND d.fecing >= @fechaDesde AND d.fecing <= @fechaHasta";
                    }
                    else
                    {
                        // No hay tablas con el campo - retornar vacío
                        query = @"SELECT TOP 0 codsii, numinv, pdf417
                                 FROM vendte WHERE 1=0";
                    }

                    // In the fallback case the query has the right column shape but returns no
                    // rows, and the date parameters are simply left unused.
                    using (var cmd = new SqlCommand(query, cn))
                    {
                        // Bounds are again cut to midnight and compared with >= and <=.
                        cmd.Parameters.AddWithValue("@fechaDesde", fechaDesde.Date);
                        cmd.Parameters.AddWithValue("@fechaHasta", fechaHasta.Date);
                        // The full query text is written to the run log before it executes.
                        RichBoxAws.AppendText("[DEBUG] Query a ejecutar:\n" + query + "\n");
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                // The query does not select CodDoc or GruDoc, so they are set to
                                // 0. GetInt32 and GetInt64 require codsii to be int and numinv to
                                // be bigint; any other type throws, and the catch returns the rows
                                // read so far. A non-binary pdf417 value becomes a null array.
                                lista.Add(new VendteRecord
                                {
                                    CodDoc = 0,
                                    CodSii = reader.GetInt32(0),
                                    GruDoc = 0,
                                    NumInv = reader.GetInt64(1),
                                    Pdf417 = reader["pdf417"] as byte[]
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RichBoxAws.AppendText($" ERROR leyendo vendte: {ex.Message}\n");
            }
            // The list is returned from both the success and the failure paths.
            return lista;
        }

        /// <summary>
        /// Saves the record's PDF417 bytes to a temporary .png file, uploads it under the key
        /// prefix "contrato/numeroLegal/", and builds a link to the object. Example: contract 12,
        /// legal 345, CodSii 33, NumInv 1001 give the key 12/345/33_1001.png. Any failure is logged
        /// and returns null.
        /// </summary>
        private async Task<string> SubirImagenAws(int contrato, int numeroLegal, VendteRecord registro)
        {
            try
            {
                string bucketRegion = "sa-east-1";
                string bucket = "prixusescritorio";
                // The prefix groups objects by contract and then by company.
                string keyPrefix = $"{contrato}/{numeroLegal}/";
                string name = $"{registro.CodSii}_{registro.NumInv}";
                string ext = ".png";

                // Guardar PDF417 en archivo temporal
                string path = TempFileHelper.SaveTempFile(registro.Pdf417, name, ext);
                // Declared outside the inner try so the value survives the finally block that
                // removes the temporary file.
                string url;
                try
                {
                    // Subir a S3
                    bool ok = await Peldarex.Aws.AgregarArchivo.AgregarAsync(bucketRegion, bucket, keyPrefix, path);
                    // A false result from the upload helper becomes null; the finally block still
                    // deletes the temporary file.
                    if (!ok)
                    {
                        RichBoxAws.AppendText($" upload a S3 falló para {name}\n");
                        return null;
                    }

                    // Generar URL
                    string objectKey = keyPrefix + name + ext;
                    // The object key is rebuilt as prefix + name + extension, and the link is
                    // requested with an expiry ten years from the local time now.
                    url = Peldarex.Aws.GenerarLink.Generar(bucketRegion, bucket, objectKey, DateTime.Now.AddYears(10));
                }
                finally
                {
                    // Limpiar archivo temporal
                    if (File.Exists(path))
                        File.Delete(path);
                }

                // An empty link is treated like a failed upload.
                if (string.IsNullOrEmpty(url))
                {
                    RichBoxAws.AppendText($" GenerarLink devolvió vacío para {name}\n");
                    return null;
                }

                return url;
            }
            catch (Exception ex)
            {
                // Catches failures from writing the temporary file or from the AWS helpers, so the
                // caller only sees null.
                RichBoxAws.AppendText($" error ProcesarAws: {ex.Message}\n");
                return null;
            }
        }

        /// <summary>
        /// Writes the link into venencabezado for the header that matches the record's codsii and
        /// numinv, on a new connection per record. Zero rows updated only logs a warning; errors
        /// are logged and not rethrown.
        /// </summary>
        private async Task ActualizarUrlVenencabezado(string connString, string url, VendteRecord registro)
        {
            try
            {
                using (var cn = new SqlConnection(connString))
                {
                    await cn.OpenAsync();
                    var updateQuery = @"UPDATE venencabezado SET urlAwsPdf417 = @url
                                          WHERE codsii = @codsii AND numinv = @numinv";
                    
                    using (var cmd = new SqlCommand(updateQuery, cn))
                    {
                        cmd.Parameters.AddWithValue("@url", url);
                        cmd.Parameters.AddWithValue("@codsii", registro.CodSii);
                        cmd.Parameters.AddWithValue("@numinv", registro.NumInv);
                        var affected = await cmd.ExecuteNonQueryAsync();
                        // Zero means no header row matched the key, since the WHERE uses the same
                        // columns as the fetch join.
                        if (affected == 0)
                        {
                            RichBoxAws.AppendText($" WARN: No se actualizó venencabezado para doc {registro.CodSii}/{registro.NumInv} (no existe registro)\n");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RichBoxAws.AppendText($" ERROR actualizando venencabezado doc {registro.CodSii}/{registro.NumInv}: {ex.Message}\n");
            }
        }

        /// <summary>
        /// Writes the link into cyvencabezado, mapping CodSii to tipo_documento and NumInv to
        /// num_documento, the same keys the fetch join uses. A miss only warns, and errors are
        /// logged and not rethrown.
        /// </summary>
        private async Task ActualizarUrlCyvencabezado(string connString, string url, VendteRecord registro)
        {
            try
            {
                using (var cn = new SqlConnection(connString))
                {
                    await cn.OpenAsync();
                    // Para cyvencabezado, el campo de número de documento es num_documento
                    var updateQuery = @"UPDATE cyvencabezado SET urlAwsPdf417 = @url
                                          WHERE tipo_documento = @tipoDocumento AND num_documento = @numDocumento";
                    
                    using (var cmd = new SqlCommand(updateQuery, cn))
                    {
                        cmd.Parameters.AddWithValue("@url", url);
                        cmd.Parameters.AddWithValue("@tipoDocumento", registro.CodSii);
                        cmd.Parameters.AddWithValue("@numDocumento", registro.NumInv);
                        // Zero rows updated means no header matched the key pair.
                        var affected = await cmd.ExecuteNonQueryAsync();
                        if (affected == 0)
                        {
                            RichBoxAws.AppendText($" WARN: No se actualizó cyvencabezado para doc {registro.CodSii}/{registro.NumInv} (no existe registro)\n");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RichBoxAws.AppendText($" ERROR actualizando cyvencabezado doc {registro.CodSii}/{registro.NumInv}: {ex.Message}\n");
            }
        }

        /// <summary>
        /// Writes the link into vendte, matching on coddoc, codsii, grudoc and numinv together.
        /// Records built by ObtenerRegistrosVendte carry 0 in CodDoc and GruDoc. Errors are logged
        /// and not rethrown.
        /// </summary>
        private async Task ActualizarUrlVendte(string connString, string url, VendteRecord registro)
        {
            try
            {
                using (var cn = new SqlConnection(connString))
                {
                    await cn.OpenAsync();
                    var updateQuery = @"UPDATE vendte SET urlAwsPdf417 = @url
                                          WHERE coddoc = @coddoc AND codsii = @codsii
                                          AND grudoc = @grudoc AND numinv = @numinv";
                    
                    using (var cmd = new SqlCommand(updateQuery, cn))
                    {
                        cmd.Parameters.AddWithValue("@url", url);
                        cmd.Parameters.AddWithValue("@coddoc", registro.CodDoc);
                        cmd.Parameters.AddWithValue("@codsii", registro.CodSii);
                        cmd.Parameters.AddWithValue("@grudoc", registro.GruDoc);
                        cmd.Parameters.AddWithValue("@numinv", registro.NumInv);
                        // The number of rows updated is not checked here.
                        await cmd.ExecuteNonQueryAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                RichBoxAws.AppendText($" ERROR actualizando vendte: {ex.Message}\n");
            }
        }

        /// <summary>
        /// Resets the AWS tab. Clearing the combo raises SelectedIndexChanged with a null value,
        /// which returns early, and setting empresasAws to null makes Iniciar report that there is
        /// nothing to process until a contract is picked again.
        /// </summary>
        private void btnLimpiarAws_Click(object sender, EventArgs e)
        {
            cmbContratosAws.SelectedIndex = -1;
            empresasAws = null;
            richBoxEmpresas.Clear();
            RichBoxAws.Clear();
            // Limpiar barras de progreso
            progressBarEmpresas.Value = 0;
            progressBarEmpresas.Visible = false;
            progressBarRegistros.Value = 0;
            progressBarRegistros.Visible = false;
            lblProgreso.Text = "";
            // Reset fechas a valores por defecto
            dtpFechaDesde.Value = new DateTime(2024, 1, 1);
            // The end date goes back to the current time, as in the designer.
            dtpFechaHasta.Value = DateTime.Now;
        }

        /// <summary>
        /// Writes the AWS run log to one sheet, one line per row below a Log header, and confirms
        /// only after the file has been written.
        /// </summary>
        private void btnExportarAws_Click(object sender, EventArgs e)
        {
            try
            {
                var wb = new XSSFWorkbook();
                var sheet = wb.CreateSheet("Resultados AWS");
                var header = sheet.CreateRow(0);
                header.CreateCell(0).SetCellValue("Log");

                // As in the scripts export, \r is removed before splitting on \n, so a trailing
                // newline adds one empty row.
                var lines = RichBoxAws.Text.Replace("\r", "").Split('\n');
                int row = 1;
                foreach (var line in lines)
                {
                    var dataRow = sheet.CreateRow(row++);
                    dataRow.CreateCell(0).SetCellValue(line);
                }
                sheet.AutoSizeColumn(0);

                var sfd = new SaveFileDialog { Filter = "Excel (*.xlsx)|*.xlsx" };
                using (sfd)
                {
                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        using (var fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write))
                            wb.Write(fs);
                        MessageBox.Show("Exportado correctamente", "Éxito", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers workbook and file errors; a cancelled dialog shows neither message.
                MessageBox.Show("Error exportando: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The components container holds toolTip1, so disposing it releases the tooltip with the
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer code that builds the five tabs. Their order in ActualizadorTab.Controls sets
        /// the indices used by Actualizador_Load and BtnEntrar_Click. BtnExportar is wired to
        /// button2_Click, while the scripts tab's help button, named button2, is wired to
        /// button2_Click_AyudaSp. chkTop10 starts checked, and the form has a fixed size because
        /// its minimum and maximum sizes are equal.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActualizadorForm));
            this.BtnIniciar = new System.Windows.Forms.Button();
            this.BtnExportar = new System.Windows.Forms.Button();
            this.CmbVersion = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.BtnAyuda = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.BtnLimpiar = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtContrato = new System.Windows.Forms.TextBox();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.RichBoxText = new System.Windows.Forms.RichTextBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtContraseña = new System.Windows.Forms.TextBox();
            this.LblToken = new System.Windows.Forms.Label();
            this.BtnEntrar = new System.Windows.Forms.Button();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.ActualizadorTab = new System.Windows.Forms.TabControl();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.RichBoxTextEliminaDB = new System.Windows.Forms.RichTextBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.btnExportarDelBD = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dgvcontratos = new System.Windows.Forms.DataGridView();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.txtContratoDel = new System.Windows.Forms.TextBox();
            this.txtDescripcionDel = new System.Windows.Forms.TextBox();
            this.btnLimpiarBDdel = new System.Windows.Forms.Button();
            this.btnEliminar = new System.Windows.Forms.Button();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabControlSp = new System.Windows.Forms.TabControl();
            this.tabSpOk = new System.Windows.Forms.TabPage();
            this.richBoxSpOk = new System.Windows.Forms.RichTextBox();
            this.tabSpErrores = new System.Windows.Forms.TabPage();
            this.richBoxSpErrores = new System.Windows.Forms.RichTextBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button2 = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.btnIniciarActLocal = new System.Windows.Forms.Button();
            this.labelContratoSp = new System.Windows.Forms.Label();
            this.cmbContratosSp = new System.Windows.Forms.ComboBox();
            this.btnExportarSpsResultados = new System.Windows.Forms.Button();
            this.richBoxArchivosCargados = new System.Windows.Forms.RichTextBox();
            this.btnLimpiarArchivos = new System.Windows.Forms.Button();
            this.labelArchivos = new System.Windows.Forms.Label();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.lblProgreso = new System.Windows.Forms.Label();
            this.progressBarRegistros = new System.Windows.Forms.ProgressBar();
            this.progressBarEmpresas = new System.Windows.Forms.ProgressBar();
            this.RichBoxAws = new System.Windows.Forms.RichTextBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.richBoxEmpresas = new System.Windows.Forms.RichTextBox();
            this.chkTop10 = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.dtpFechaDesde = new System.Windows.Forms.DateTimePicker();
            this.label11 = new System.Windows.Forms.Label();
            this.dtpFechaHasta = new System.Windows.Forms.DateTimePicker();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbContratosAws = new System.Windows.Forms.ComboBox();
            this.btnIniciarAws = new System.Windows.Forms.Button();
            this.btnLimpiarAws = new System.Windows.Forms.Button();
            this.btnExportarAws = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.ActualizadorTab.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvcontratos)).BeginInit();
            this.tabPage4.SuspendLayout();
            this.tabControlSp.SuspendLayout();
            this.tabSpOk.SuspendLayout();
            this.tabSpErrores.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.tabPage5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();
            // 
            // BtnIniciar
            // 
            this.BtnIniciar.Location = new System.Drawing.Point(341, 43);
            this.BtnIniciar.Name = "BtnIniciar";
            this.BtnIniciar.Size = new System.Drawing.Size(83, 22);
            this.BtnIniciar.TabIndex = 2;
            this.BtnIniciar.Text = "Iniciar";
            this.BtnIniciar.UseVisualStyleBackColor = true;
            this.BtnIniciar.Click += new System.EventHandler(this.BtnIniciar_ClickAsync);
            // 
            // BtnExportar
            // 
            this.BtnExportar.Location = new System.Drawing.Point(341, 74);
            this.BtnExportar.Name = "BtnExportar";
            this.BtnExportar.Size = new System.Drawing.Size(83, 21);
            this.BtnExportar.TabIndex = 3;
            this.BtnExportar.Text = "Exportar";
            this.BtnExportar.UseVisualStyleBackColor = true;
            this.BtnExportar.Click += new System.EventHandler(this.button2_Click);
            // 
            // CmbVersion
            // 
            this.CmbVersion.FormattingEnabled = true;
            this.CmbVersion.Location = new System.Drawing.Point(117, 105);
            this.CmbVersion.Name = "CmbVersion";
            this.CmbVersion.Size = new System.Drawing.Size(176, 21);
            this.CmbVersion.TabIndex = 6;
            this.CmbVersion.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CmbVersion_KeyPress);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(28, 113);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(67, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Versión Final";
            // 
            // BtnAyuda
            // 
            this.BtnAyuda.Location = new System.Drawing.Point(340, 105);
            this.BtnAyuda.Name = "BtnAyuda";
            this.BtnAyuda.Size = new System.Drawing.Size(83, 21);
            this.BtnAyuda.TabIndex = 8;
            this.BtnAyuda.Text = "Ayuda";
            this.BtnAyuda.UseVisualStyleBackColor = true;
            this.BtnAyuda.Click += new System.EventHandler(this.BtnAyuda_Click);
            this.BtnAyuda.MouseHover += new System.EventHandler(this.BtnAyuda_MouseHover);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.BtnLimpiar);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.txtContrato);
            this.groupBox1.Controls.Add(this.txtVersion);
            this.groupBox1.Controls.Add(this.BtnAyuda);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.CmbVersion);
            this.groupBox1.Controls.Add(this.BtnExportar);
            this.groupBox1.Controls.Add(this.BtnIniciar);
            this.groupBox1.Location = new System.Drawing.Point(16, 22);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(441, 190);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // BtnLimpiar
            // 
            this.BtnLimpiar.Location = new System.Drawing.Point(340, 132);
            this.BtnLimpiar.Name = "BtnLimpiar";
            this.BtnLimpiar.Size = new System.Drawing.Size(83, 21);
            this.BtnLimpiar.TabIndex = 14;
            this.BtnLimpiar.Text = "Limpiar";
            this.BtnLimpiar.UseVisualStyleBackColor = true;
            this.BtnLimpiar.Click += new System.EventHandler(this.BtnLimpiar_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(28, 79);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(42, 13);
            this.label5.TabIndex = 13;
            this.label5.Text = "Versión";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(28, 45);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(47, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Contrato";
            // 
            // txtContrato
            // 
            this.txtContrato.Location = new System.Drawing.Point(117, 40);
            this.txtContrato.Name = "txtContrato";
            this.txtContrato.Size = new System.Drawing.Size(176, 20);
            this.txtContrato.TabIndex = 10;
            this.txtContrato.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtContrato_KeyDown);
            this.txtContrato.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtContrato_KeyPress);
            this.txtContrato.Leave += new System.EventHandler(this.textBox2_Leave);
            // 
            // txtVersion
            // 
            this.txtVersion.Enabled = false;
            this.txtVersion.Location = new System.Drawing.Point(117, 72);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new System.Drawing.Size(176, 20);
            this.txtVersion.TabIndex = 9;
            // 
            // RichBoxText
            // 
            this.RichBoxText.Location = new System.Drawing.Point(6, 11);
            this.RichBoxText.Name = "RichBoxText";
            this.RichBoxText.ReadOnly = true;
            this.RichBoxText.Size = new System.Drawing.Size(429, 222);
            this.RichBoxText.TabIndex = 0;
            this.RichBoxText.Text = "";
            this.RichBoxText.TextChanged += new System.EventHandler(this.RichBoxText_TextChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.RichBoxText);
            this.groupBox2.Location = new System.Drawing.Point(14, 218);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(441, 239);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.groupBox1);
            this.tabPage2.Controls.Add(this.groupBox2);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(474, 489);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Actualizador";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(474, 489);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Login";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.txtContraseña);
            this.groupBox3.Controls.Add(this.LblToken);
            this.groupBox3.Controls.Add(this.BtnEntrar);
            this.groupBox3.Controls.Add(this.txtEmail);
            this.groupBox3.Controls.Add(this.pictureBox1);
            this.groupBox3.Location = new System.Drawing.Point(7, 6);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(462, 477);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(53, 302);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Contraseña:";
            // 
            // txtContraseña
            // 
            this.txtContraseña.Location = new System.Drawing.Point(53, 319);
            this.txtContraseña.Name = "txtContraseña";
            this.txtContraseña.PasswordChar = '*';
            this.txtContraseña.Size = new System.Drawing.Size(355, 20);
            this.txtContraseña.TabIndex = 2;
            // 
            // LblToken
            // 
            this.LblToken.AutoSize = true;
            this.LblToken.Location = new System.Drawing.Point(53, 256);
            this.LblToken.Name = "LblToken";
            this.LblToken.Size = new System.Drawing.Size(35, 13);
            this.LblToken.TabIndex = 3;
            this.LblToken.Text = "Email:";
            // 
            // BtnEntrar
            // 
            this.BtnEntrar.Location = new System.Drawing.Point(152, 354);
            this.BtnEntrar.Name = "BtnEntrar";
            this.BtnEntrar.Size = new System.Drawing.Size(157, 23);
            this.BtnEntrar.TabIndex = 3;
            this.BtnEntrar.Text = "Entrar";
            this.BtnEntrar.UseVisualStyleBackColor = true;
            this.BtnEntrar.Click += new System.EventHandler(this.BtnEntrar_Click);
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(53, 276);
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(355, 20);
            this.txtEmail.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.ErrorImage = null;
            this.pictureBox1.Image = global::ActualizadorDB.Properties.Resources.LOGO_POSITIVO_PNG_1_;
            this.pictureBox1.Location = new System.Drawing.Point(91, 72);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(279, 104);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // ActualizadorTab
            // 
            this.ActualizadorTab.Controls.Add(this.tabPage1);
            this.ActualizadorTab.Controls.Add(this.tabPage2);
            this.ActualizadorTab.Controls.Add(this.tabPage3);
            this.ActualizadorTab.Controls.Add(this.tabPage4);
            this.ActualizadorTab.Controls.Add(this.tabPage5);
            this.ActualizadorTab.Location = new System.Drawing.Point(2, 2);
            this.ActualizadorTab.Name = "ActualizadorTab";
            this.ActualizadorTab.SelectedIndex = 0;
            this.ActualizadorTab.Size = new System.Drawing.Size(482, 515);
            this.ActualizadorTab.TabIndex = 2;
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.groupBox5);
            this.tabPage3.Controls.Add(this.groupBox4);
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage3.Size = new System.Drawing.Size(474, 489);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "Eliminar DB";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.RichBoxTextEliminaDB);
            this.groupBox5.Location = new System.Drawing.Point(18, 345);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(441, 138);
            this.groupBox5.TabIndex = 2;
            this.groupBox5.TabStop = false;
            // 
            // RichBoxTextEliminaDB
            // 
            this.RichBoxTextEliminaDB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RichBoxTextEliminaDB.Location = new System.Drawing.Point(3, 16);
            this.RichBoxTextEliminaDB.Name = "RichBoxTextEliminaDB";
            this.RichBoxTextEliminaDB.ReadOnly = true;
            this.RichBoxTextEliminaDB.Size = new System.Drawing.Size(435, 119);
            this.RichBoxTextEliminaDB.TabIndex = 0;
            this.RichBoxTextEliminaDB.Text = "";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.btnExportarDelBD);
            this.groupBox4.Controls.Add(this.panel1);
            this.groupBox4.Controls.Add(this.label2);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.txtContratoDel);
            this.groupBox4.Controls.Add(this.txtDescripcionDel);
            this.groupBox4.Controls.Add(this.btnLimpiarBDdel);
            this.groupBox4.Controls.Add(this.btnEliminar);
            this.groupBox4.Location = new System.Drawing.Point(18, 6);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(441, 333);
            this.groupBox4.TabIndex = 1;
            this.groupBox4.TabStop = false;
            // 
            // btnExportarDelBD
            // 
            this.btnExportarDelBD.Location = new System.Drawing.Point(341, 101);
            this.btnExportarDelBD.Name = "btnExportarDelBD";
            this.btnExportarDelBD.Size = new System.Drawing.Size(83, 21);
            this.btnExportarDelBD.TabIndex = 15;
            this.btnExportarDelBD.Text = "Exportar";
            this.btnExportarDelBD.UseVisualStyleBackColor = true;
            this.btnExportarDelBD.Click += new System.EventHandler(this.btnExportarDelBD_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dgvcontratos);
            this.panel1.Location = new System.Drawing.Point(31, 142);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(393, 176);
            this.panel1.TabIndex = 14;
            // 
            // dgvcontratos
            // 
            this.dgvcontratos.BackgroundColor = System.Drawing.Color.White;
            this.dgvcontratos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvcontratos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvcontratos.Location = new System.Drawing.Point(0, 0);
            this.dgvcontratos.Name = "dgvcontratos";
            this.dgvcontratos.Size = new System.Drawing.Size(393, 176);
            this.dgvcontratos.TabIndex = 14;
            this.dgvcontratos.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvcontratos_CellContentClick);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(28, 79);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Descipción";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(28, 45);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(47, 13);
            this.label6.TabIndex = 12;
            this.label6.Text = "Contrato";
            // 
            // txtContratoDel
            // 
            this.txtContratoDel.Location = new System.Drawing.Point(117, 41);
            this.txtContratoDel.Name = "txtContratoDel";
            this.txtContratoDel.Size = new System.Drawing.Size(176, 20);
            this.txtContratoDel.TabIndex = 10;
            this.txtContratoDel.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtContratoDel_KeyDown);
            this.txtContratoDel.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtContratoDel_KeyPress);
            this.txtContratoDel.Leave += new System.EventHandler(this.txtContratoDel_Leave);
            // 
            // txtDescripcionDel
            // 
            this.txtDescripcionDel.Enabled = false;
            this.txtDescripcionDel.Location = new System.Drawing.Point(117, 75);
            this.txtDescripcionDel.Name = "txtDescripcionDel";
            this.txtDescripcionDel.Size = new System.Drawing.Size(176, 20);
            this.txtDescripcionDel.TabIndex = 9;
            // 
            // btnLimpiarBDdel
            // 
            this.btnLimpiarBDdel.Location = new System.Drawing.Point(341, 74);
            this.btnLimpiarBDdel.Name = "btnLimpiarBDdel";
            this.btnLimpiarBDdel.Size = new System.Drawing.Size(83, 21);
            this.btnLimpiarBDdel.TabIndex = 3;
            this.btnLimpiarBDdel.Text = "Limpiar";
            this.btnLimpiarBDdel.UseVisualStyleBackColor = true;
            this.btnLimpiarBDdel.Click += new System.EventHandler(this.btnLimpiarBDdel_Click);
            // 
            // btnEliminar
            // 
            this.btnEliminar.Location = new System.Drawing.Point(341, 43);
            this.btnEliminar.Name = "btnEliminar";
            this.btnEliminar.Size = new System.Drawing.Size(83, 22);
            this.btnEliminar.TabIndex = 2;
            this.btnEliminar.Text = "Eliminar";
            this.btnEliminar.UseVisualStyleBackColor = true;
            this.btnEliminar.Click += new System.EventHandler(this.btnEliminar_ClickAsync);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.tabControlSp);
            this.tabPage4.Controls.Add(this.groupBox6);
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage4.Size = new System.Drawing.Size(474, 489);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "ActualizadorConSps";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // tabControlSp
            // 
            this.tabControlSp.Controls.Add(this.tabSpOk);
            this.tabControlSp.Controls.Add(this.tabSpErrores);
            this.tabControlSp.Location = new System.Drawing.Point(15, 202);
            this.tabControlSp.Name = "tabControlSp";
            this.tabControlSp.SelectedIndex = 0;
            this.tabControlSp.Size = new System.Drawing.Size(441, 280);
            this.tabControlSp.TabIndex = 3;
            // 
            // tabSpOk
            // 
            this.tabSpOk.Controls.Add(this.richBoxSpOk);
            this.tabSpOk.Location = new System.Drawing.Point(4, 22);
            this.tabSpOk.Name = "tabSpOk";
            this.tabSpOk.Padding = new System.Windows.Forms.Padding(3);
            this.tabSpOk.Size = new System.Drawing.Size(433, 254);
            this.tabSpOk.TabIndex = 0;
            this.tabSpOk.Text = "OK";
            this.tabSpOk.UseVisualStyleBackColor = true;
            // 
            // richBoxSpOk
            // 
            this.richBoxSpOk.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richBoxSpOk.Location = new System.Drawing.Point(3, 3);
            this.richBoxSpOk.Name = "richBoxSpOk";
            this.richBoxSpOk.ReadOnly = true;
            this.richBoxSpOk.Size = new System.Drawing.Size(427, 248);
            this.richBoxSpOk.TabIndex = 0;
            this.richBoxSpOk.Text = "";
            // 
            // tabSpErrores
            // 
            this.tabSpErrores.Controls.Add(this.richBoxSpErrores);
            this.tabSpErrores.Location = new System.Drawing.Point(4, 22);
            this.tabSpErrores.Name = "tabSpErrores";
            this.tabSpErrores.Padding = new System.Windows.Forms.Padding(3);
            this.tabSpErrores.Size = new System.Drawing.Size(433, 254);
            this.tabSpErrores.TabIndex = 1;
            this.tabSpErrores.Text = "Errores";
            this.tabSpErrores.UseVisualStyleBackColor = true;
            // 
            // richBoxSpErrores
            // 
            this.richBoxSpErrores.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richBoxSpErrores.Location = new System.Drawing.Point(3, 3);
            this.richBoxSpErrores.Name = "richBoxSpErrores";
            this.richBoxSpErrores.ReadOnly = true;
            this.richBoxSpErrores.Size = new System.Drawing.Size(427, 248);
            this.richBoxSpErrores.TabIndex = 0;
            this.richBoxSpErrores.Text = "";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.labelArchivos);
            this.groupBox6.Controls.Add(this.btnLimpiarArchivos);
            this.groupBox6.Controls.Add(this.richBoxArchivosCargados);
            this.groupBox6.Controls.Add(this.button1);
            this.groupBox6.Controls.Add(this.label8);
            this.groupBox6.Controls.Add(this.textBox1);
            this.groupBox6.Controls.Add(this.button2);
            this.groupBox6.Controls.Add(this.button3);
            this.groupBox6.Controls.Add(this.btnIniciarActLocal);
            this.groupBox6.Controls.Add(this.labelContratoSp);
            this.groupBox6.Controls.Add(this.cmbContratosSp);
            this.groupBox6.Controls.Add(this.btnExportarSpsResultados);
            this.groupBox6.Location = new System.Drawing.Point(15, 6);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(441, 190);
            this.groupBox6.TabIndex = 1;
            this.groupBox6.TabStop = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(340, 132);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(83, 21);
            this.button1.TabIndex = 14;
            this.button1.Text = "Limpiar";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(28, 45);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(47, 13);
            this.label8.TabIndex = 12;
            this.label8.Text = "Contrato";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(117, 40);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(176, 20);
            this.textBox1.TabIndex = 10;
            this.textBox1.Visible = false;
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(340, 105);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(83, 21);
            this.button2.TabIndex = 8;
            this.button2.Text = "Ayuda";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click_AyudaSp);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(341, 74);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(83, 21);
            this.button3.TabIndex = 3;
            this.button3.Text = "Agregar Files";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // btnIniciarActLocal
            // 
            this.btnIniciarActLocal.Location = new System.Drawing.Point(341, 43);
            this.btnIniciarActLocal.Name = "btnIniciarActLocal";
            this.btnIniciarActLocal.Size = new System.Drawing.Size(83, 22);
            this.btnIniciarActLocal.TabIndex = 2;
            this.btnIniciarActLocal.Text = "Iniciar ";
            this.btnIniciarActLocal.UseVisualStyleBackColor = true;
            this.btnIniciarActLocal.Click += new System.EventHandler(this.btnIniciarActLocal_Click);
            // 
            // labelContratoSp
            // 
            this.labelContratoSp.AutoSize = true;
            this.labelContratoSp.Location = new System.Drawing.Point(28, 45);
            this.labelContratoSp.Name = "labelContratoSp";
            this.labelContratoSp.Size = new System.Drawing.Size(86, 13);
            this.labelContratoSp.TabIndex = 16;
            this.labelContratoSp.Text = "Contrato (Todos)";
            // 
            // cmbContratosSp
            // 
            this.cmbContratosSp.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbContratosSp.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbContratosSp.FormattingEnabled = true;
            this.cmbContratosSp.Location = new System.Drawing.Point(117, 40);
            this.cmbContratosSp.Name = "cmbContratosSp";
            this.cmbContratosSp.Size = new System.Drawing.Size(200, 21);
            this.cmbContratosSp.TabIndex = 15;
            this.cmbContratosSp.SelectedIndexChanged += new System.EventHandler(this.cmbContratosSp_SelectedIndexChanged);
            // 
            // btnExportarSpsResultados
            // 
            this.btnExportarSpsResultados.Location = new System.Drawing.Point(340, 158);
            this.btnExportarSpsResultados.Name = "btnExportarSpsResultados";
            this.btnExportarSpsResultados.Size = new System.Drawing.Size(83, 21);
            this.btnExportarSpsResultados.TabIndex = 17;
            this.btnExportarSpsResultados.Text = "Exportar log";
            this.btnExportarSpsResultados.UseVisualStyleBackColor = true;
            this.btnExportarSpsResultados.Click += new System.EventHandler(this.btnExportarSpsResultados_Click);
            // 
            // labelArchivos
            // 
            this.labelArchivos.AutoSize = true;
            this.labelArchivos.Location = new System.Drawing.Point(28, 70);
            this.labelArchivos.Name = "labelArchivos";
            this.labelArchivos.Size = new System.Drawing.Size(93, 13);
            this.labelArchivos.TabIndex = 18;
            this.labelArchivos.Text = "Archivos cargados:";
            // 
            // richBoxArchivosCargados
            // 
            this.richBoxArchivosCargados.Location = new System.Drawing.Point(31, 86);
            this.richBoxArchivosCargados.Name = "richBoxArchivosCargados";
            this.richBoxArchivosCargados.ReadOnly = true;
            this.richBoxArchivosCargados.Size = new System.Drawing.Size(262, 93);
            this.richBoxArchivosCargados.TabIndex = 19;
            this.richBoxArchivosCargados.Text = "";
            // 
            // btnLimpiarArchivos
            // 
            this.btnLimpiarArchivos.Location = new System.Drawing.Point(299, 86);
            this.btnLimpiarArchivos.Name = "btnLimpiarArchivos";
            this.btnLimpiarArchivos.Size = new System.Drawing.Size(35, 93);
            this.btnLimpiarArchivos.TabIndex = 20;
            this.btnLimpiarArchivos.Text = "X";
            this.btnLimpiarArchivos.UseVisualStyleBackColor = true;
            this.btnLimpiarArchivos.Click += new System.EventHandler(this.btnLimpiarArchivos_Click);
            // 
            // tabPage5
            // 
            this.tabPage5.Controls.Add(this.lblProgreso);
            this.tabPage5.Controls.Add(this.progressBarRegistros);
            this.tabPage5.Controls.Add(this.progressBarEmpresas);
            this.tabPage5.Controls.Add(this.RichBoxAws);
            this.tabPage5.Controls.Add(this.groupBox7);
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage5.Size = new System.Drawing.Size(474, 489);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Actualizar AWS";
            this.tabPage5.UseVisualStyleBackColor = true;
            // 
            // lblProgreso
            // 
            this.lblProgreso.AutoSize = true;
            this.lblProgreso.Location = new System.Drawing.Point(15, 331);
            this.lblProgreso.Name = "lblProgreso";
            this.lblProgreso.Size = new System.Drawing.Size(0, 13);
            this.lblProgreso.TabIndex = 5;
            // 
            // progressBarRegistros
            // 
            this.progressBarRegistros.Location = new System.Drawing.Point(15, 308);
            this.progressBarRegistros.Name = "progressBarRegistros";
            this.progressBarRegistros.Size = new System.Drawing.Size(441, 20);
            this.progressBarRegistros.TabIndex = 4;
            // 
            // progressBarEmpresas
            // 
            this.progressBarEmpresas.Location = new System.Drawing.Point(15, 282);
            this.progressBarEmpresas.Name = "progressBarEmpresas";
            this.progressBarEmpresas.Size = new System.Drawing.Size(441, 20);
            this.progressBarEmpresas.TabIndex = 3;
            // 
            // RichBoxAws
            // 
            this.RichBoxAws.Location = new System.Drawing.Point(15, 347);
            this.RichBoxAws.Name = "RichBoxAws";
            this.RichBoxAws.ReadOnly = true;
            this.RichBoxAws.Size = new System.Drawing.Size(441, 125);
            this.RichBoxAws.TabIndex = 2;
            this.RichBoxAws.Text = "";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.richBoxEmpresas);
            this.groupBox7.Controls.Add(this.chkTop10);
            this.groupBox7.Controls.Add(this.label10);
            this.groupBox7.Controls.Add(this.dtpFechaDesde);
            this.groupBox7.Controls.Add(this.label11);
            this.groupBox7.Controls.Add(this.dtpFechaHasta);
            this.groupBox7.Controls.Add(this.label9);
            this.groupBox7.Controls.Add(this.cmbContratosAws);
            this.groupBox7.Controls.Add(this.btnIniciarAws);
            this.groupBox7.Controls.Add(this.btnLimpiarAws);
            this.groupBox7.Controls.Add(this.btnExportarAws);
            this.groupBox7.Location = new System.Drawing.Point(15, 6);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(441, 270);
            this.groupBox7.TabIndex = 1;
            this.groupBox7.TabStop = false;
            // 
            // richBoxEmpresas
            // 
            this.richBoxEmpresas.Location = new System.Drawing.Point(31, 80);
            this.richBoxEmpresas.Name = "richBoxEmpresas";
            this.richBoxEmpresas.ReadOnly = true;
            this.richBoxEmpresas.Size = new System.Drawing.Size(262, 175);
            this.richBoxEmpresas.TabIndex = 22;
            this.richBoxEmpresas.Text = "";
            // 
            // chkTop10
            // 
            this.chkTop10.AutoSize = true;
            this.chkTop10.Checked = true;
            this.chkTop10.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTop10.Location = new System.Drawing.Point(341, 22);
            this.chkTop10.Name = "chkTop10";
            this.chkTop10.Size = new System.Drawing.Size(89, 17);
            this.chkTop10.TabIndex = 23;
            this.chkTop10.Text = "TOP 10 (test)";
            this.chkTop10.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(28, 52);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(74, 13);
            this.label10.TabIndex = 21;
            this.label10.Text = "Fecha Desde:";
            // 
            // dtpFechaDesde
            // 
            this.dtpFechaDesde.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFechaDesde.Location = new System.Drawing.Point(105, 49);
            this.dtpFechaDesde.Name = "dtpFechaDesde";
            this.dtpFechaDesde.Size = new System.Drawing.Size(100, 20);
            this.dtpFechaDesde.TabIndex = 20;
            this.dtpFechaDesde.Value = new System.DateTime(2024, 1, 1, 0, 0, 0, 0);
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(215, 52);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(38, 13);
            this.label11.TabIndex = 24;
            this.label11.Text = "Hasta:";
            // 
            // dtpFechaHasta
            // 
            this.dtpFechaHasta.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFechaHasta.Location = new System.Drawing.Point(255, 49);
            this.dtpFechaHasta.Name = "dtpFechaHasta";
            this.dtpFechaHasta.Size = new System.Drawing.Size(100, 20);
            this.dtpFechaHasta.TabIndex = 25;
            this.dtpFechaHasta.Value = System.DateTime.Now;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(28, 25);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(50, 13);
            this.label9.TabIndex = 19;
            this.label9.Text = "Contrato:";
            // 
            // cmbContratosAws
            // 
            this.cmbContratosAws.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbContratosAws.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbContratosAws.FormattingEnabled = true;
            this.cmbContratosAws.Location = new System.Drawing.Point(105, 22);
            this.cmbContratosAws.Name = "cmbContratosAws";
            this.cmbContratosAws.Size = new System.Drawing.Size(225, 21);
            this.cmbContratosAws.TabIndex = 18;
            this.cmbContratosAws.SelectedIndexChanged += new System.EventHandler(this.cmbContratosAws_SelectedIndexChanged);
            // 
            // btnIniciarAws
            // 
            this.btnIniciarAws.Location = new System.Drawing.Point(341, 43);
            this.btnIniciarAws.Name = "btnIniciarAws";
            this.btnIniciarAws.Size = new System.Drawing.Size(83, 22);
            this.btnIniciarAws.TabIndex = 2;
            this.btnIniciarAws.Text = "Iniciar";
            this.btnIniciarAws.UseVisualStyleBackColor = true;
            this.btnIniciarAws.Click += new System.EventHandler(this.btnIniciarAws_Click);
            // 
            // btnLimpiarAws
            // 
            this.btnLimpiarAws.Location = new System.Drawing.Point(341, 74);
            this.btnLimpiarAws.Name = "btnLimpiarAws";
            this.btnLimpiarAws.Size = new System.Drawing.Size(83, 21);
            this.btnLimpiarAws.TabIndex = 14;
            this.btnLimpiarAws.Text = "Limpiar";
            this.btnLimpiarAws.UseVisualStyleBackColor = true;
            this.btnLimpiarAws.Click += new System.EventHandler(this.btnLimpiarAws_Click);
            // 
            // btnExportarAws
            // 
            this.btnExportarAws.Location = new System.Drawing.Point(341, 105);
            this.btnExportarAws.Name = "btnExportarAws";
            this.btnExportarAws.Size = new System.Drawing.Size(83, 21);
            this.btnExportarAws.TabIndex = 17;
            this.btnExportarAws.Text = "Exportar log";
            this.btnExportarAws.UseVisualStyleBackColor = true;
            this.btnExportarAws.Click += new System.EventHandler(this.btnExportarAws_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.IsBalloon = true;
            // 
            // ActualizadorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 529);
            this.Controls.Add(this.ActualizadorTab);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(508, 568);
            this.MinimumSize = new System.Drawing.Size(508, 568);
            this.Name = "ActualizadorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Updater";
            this.Load += new System.EventHandler(this.Actualizador_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ActualizadorTab.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvcontratos)).EndInit();
            this.tabPage4.ResumeLayout(false);
            this.tabControlSp.ResumeLayout(false);
            this.tabSpOk.ResumeLayout(false);
            this.tabSpErrores.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.tabPage5.ResumeLayout(false);
            this.tabPage5.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One detail row picked for upload: the document type and number that key the header
        /// update, plus the raw PDF417 bytes that are saved as the .png file.
        /// </summary>
        private class VendteRecord
        {
            public int CodDoc { get; set; }
            /// <summary>
            /// Document type; 46 routes the link to cyvencabezado, and any other value routes it to
            /// venencabezado.
            /// </summary>
            public int CodSii { get; set; }
            public int GruDoc { get; set; }
            /// <summary>
            /// Read with GetInt64, so the column must be bigint; it is matched against numinv or
            /// num_documento.
            /// </summary>
            public long NumInv { get; set; }
            /// <summary>
            /// Null when the column value is not binary; the bytes are written unchanged to the
            /// temporary file.
            /// </summary>
            public byte[] Pdf417 { get; set; }
        }
    }
}
