using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using obdazoidad;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    /// <summary>Starts the SQL Server stand-in on a free port, loads 005's schema and seed rows
    /// (005_obdazoidad/db/obdazoidad.sql) and points the program's registry settings at it.</summary>
    public class Stand : IDisposable
    {
        readonly Process process;
        readonly string data = Path.Combine(Path.GetTempPath(), "obdazoidad-tests-" + Guid.NewGuid().ToString("N"));
        public string Server { get; }
        public static string Root { get; private set; }
        /// <summary>Stands in for the main window: an MDI form named "main" with its status bar.</summary>
        public RadForm Main { get; }

        public Stand()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            Root = dir.FullName;
            Ui.AnswerMessages();
            Main = new RadForm { Name = "main", IsMdiContainer = true, Width = 1000, Height = 700 };
            new funciones_publicas().crea_barra_estado(Main);
            Main.Show();
            var dll = Directory.GetFiles(Path.Combine(Root, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" 0 \"{data}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            Server = "127.0.0.1," + process.StandardOutput.ReadLine().Split(':')[1].Split(',')[0];
            var script = File.ReadAllText(Path.Combine(Root, "005_obdazoidad", "db", "obdazoidad.sql"));
            using (var cn = new SqlConnection($"Server={Server};User Id=obdazoidad;Password=obdazoidad;"))
            {
                cn.Open();
                foreach (var batch in Regex.Split(script, @"^GO\s*$", RegexOptions.Multiline).Where(b => b.Trim() != ""))
                    using (var cmd = new SqlCommand(batch, cn)) cmd.ExecuteNonQuery();
            }
            var f = new funciones_publicas();
            f.escribe_registro("tipo_coneccion", "L", true);
            f.escribe_registro("servidor_sql_local", Server, true);
            f.escribe_registro("base_configuracion", "obdazoidad_configuracion", true);
            f.escribe_registro("url_servidor_sql_actualizaciones", Server, true);
            f.escribe_registro("sitio_web_verificar", "localhost", true);
            f.escribe_registro("necesita_internet_para_iniciar", "0", true);
            Globales.var_servidor_sql = Server;
            Globales.var_id_empresa = 1;
            if (Globales.obj_datatable_configuracion.Columns.Count == 0) f.asigna_configuracion_sistema_a_datatable_global("");
        }

        public DataTable Query(string sql)
        {
            var dt = new DataTable();
            using (var da = new SqlDataAdapter(sql, $"Server={Server};User Id=obdazoidad;Password=obdazoidad;")) da.Fill(dt);
            return dt;
        }

        public void Dispose()
        {
            Main.Dispose();
            SqlConnection.ClearAllPools();
            try { process.Kill(); process.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(data, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("stand")]
    public class StandCollection : ICollectionFixture<Stand> { }

    /// <summary>Answers the program's dialogs the way a user would.</summary>
    public static class Ui
    {
        public static readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();
        public static DialogResult Answer = DialogResult.Yes;

        /// <summary>Every message box records its text and is answered with <see cref="Answer"/> (or OK).</summary>
        public static void AnswerMessages()
        {
            RadMessageBox.Instance.Shown += (s, e) =>
            {
                var form = (Form)s;
                Messages.Add(form.Controls.OfType<Label>().First().Text);
                var button = form.Controls.OfType<FlowLayoutPanel>().First().Controls.OfType<Button>()
                    .FirstOrDefault(b => b.DialogResult == Answer) ?? form.Controls.OfType<FlowLayoutPanel>().First().Controls.OfType<Button>().First();
                form.BeginInvoke((Action)button.PerformClick);
            };
        }

        /// <summary>Runs the action on the first form of type T that opens (a modal dialog of the job).</summary>
        public static void When<T>(Action<T> action, Func<T, bool> which = null) where T : Form
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (which == null || which(f)));
                if (form == null) return;
                Application.Idle -= idle;
                action(form);
            };
            Application.Idle += idle;
        }

        /// <summary>Shows the form (buttons only click on a shown form) and clicks the named button.</summary>
        public static void Click(Form form, string button)
        {
            if (!form.Visible) form.Show();
            Find<Button>(form, button).PerformClick();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).First();
        }
    }
}
