using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ActualizadorDB.Properties;

namespace ActualizadorDB.Tests
{
    /// <summary>Per test: the SQL Server stand-in (a process) with the part's schema and seed rows, the web
    /// services and S3 stand-ins on 127.0.0.1, the settings pointed at them, and the form under test.</summary>
    public class Stands : IDisposable
    {
        public static readonly string Root = FindRoot();
        Process sql;
        ActualizadorServices.Service services;
        S3.S3Server s3;
        public readonly string Data = Path.Combine(Path.GetTempPath(), "actualizador-tests-" + Guid.NewGuid().ToString("N"));
        public string Conn;
        public readonly List<string> Messages = new List<string>();
        public string SaveAs;
        readonly System.Windows.Forms.Timer dialogs = new System.Windows.Forms.Timer { Interval = 50 };
        public readonly ActualizadorForm Form;

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return dir.FullName;
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0); l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p;
        }

        public Stands()
        {
            try { Start(); }
            catch { Dispose(); throw; }
            Form = new ActualizadorForm();
            Form.Show();
        }

        void Start()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var dll = Directory.GetFiles(Path.Combine(Root, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            sql = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" 0 \"{Path.Combine(Data, "sql")}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            string server = "127.0.0.1," + sql.StandardOutput.ReadLine().Split(':')[1].Split(',')[0];
            Conn = $"Data Source={server};Initial Catalog=AutoServicio;User ID=sa;Password=CHANGE_ME;";
            foreach (var f in Directory.GetFiles(Path.Combine(Root, "002_ActualizadorDB", "sql"), "*.sql").OrderBy(f => f))
                ActualizadorServices.Program.Load(Conn, f);
            // The seed instance names 127.0.0.1,1433; this run's server is encrypted the way the program decrypts it.
            string instancia = string.Join("&&&", new[] { server, "master", "sa", "CHANGE_ME" }.Select(PeldarexCrypto.Encrypt));
            Exec("UPDATE Contratos SET instancia = @p WHERE idContrato = 7", instancia);

            string api = "http://127.0.0.1:" + FreePort() + "/";
            services = new ActualizadorServices.Service(api, Conn, "YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET");
            services.Users["admin@peldarex.cl"] = "clave";
            services.Start();
            Directory.CreateDirectory(Path.Combine(Data, "s3", "prixusescritorio"));
            s3 = new S3.S3Server("http://127.0.0.1:18094/", Path.Combine(Data, "s3"));
            s3.Start();

            Settings.Default["MainConn"] = Conn;
            Settings.Default["LookUpConn"] = Conn;
            Settings.Default["AuthUrl"] = api.TrimEnd('/');
            Settings.Default["ApiUrl"] = api.TrimEnd('/');

            dialogs.Tick += AnswerDialogs;
            dialogs.Start();
        }

        /// <summary>Message boxes are noted and closed; a save dialog gets the path in SaveAs.</summary>
        void AnswerDialogs(object sender, EventArgs e)
        {
            foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                var combo = All(f).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                if (combo != null && SaveAs != null)
                {
                    combo.Text = SaveAs;
                    All(f).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
                }
                else if (combo == null)
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(f);
                    Messages.Add(f.Text + ": " + text);
                    f.DialogResult = DialogResult.OK;
                }
            }
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        public T Get<T>(string field) =>
            (T)typeof(ActualizadorForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

        public void Call(string method, params object[] args) =>
            typeof(ActualizadorForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Form, args);

        /// <summary>Runs the form's message loop until the handler's work is done.</summary>
        public void Until(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                if (DateTime.Now > end) throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void LogIn(string password = "clave")
        {
            Get<TextBox>("txtEmail").Text = "admin@peldarex.cl";
            Get<TextBox>("txtContraseña").Text = password;
            Call("BtnEntrar_Click", this, EventArgs.Empty);
            Until(() => Get<Button>("BtnEntrar").Enabled);
        }

        public object Scalar(string db, string sqlText)
        {
            using (var cn = new SqlConnection(new SqlConnectionStringBuilder(Conn) { InitialCatalog = db }.ConnectionString))
            using (var cmd = new SqlCommand(sqlText, cn)) { cn.Open(); return cmd.ExecuteScalar(); }
        }

        void Exec(string sqlText, object p)
        {
            using (var cn = new SqlConnection(Conn))
            using (var cmd = new SqlCommand(sqlText, cn)) { cn.Open(); cmd.Parameters.AddWithValue("@p", p); cmd.ExecuteNonQuery(); }
        }

        public void Dispose()
        {
            dialogs.Dispose();
            foreach (var f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            services?.Stop();
            s3?.Stop();
            SqlConnection.ClearAllPools();
            try { sql?.Kill(); sql?.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(Data, true); } catch (IOException) { }
        }
    }
}
