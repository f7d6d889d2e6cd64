// Tests of 005's update check (actualizaciones database, update.zip from a web server on 127.0.0.1, the updater
// started with its argument), the new-version alert and e-mail to the local SMTP server.
using System;
using System.CodeDom.Compiler;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class UpdateTests
    {
        readonly Stand s;
        readonly funciones_publicas f = new funciones_publicas();
        readonly string work = Path.Combine(Path.GetTempPath(), "obdazoidad-update-" + Guid.NewGuid().ToString("N"));

        public UpdateTests(Stand stand)
        {
            s = stand;
            Directory.CreateDirectory(work);
            f.escribe_registro("base_sql_actualizaciones", "actualizaciones", true);
            f.escribe_registro("ruta_descarga_actualizaciones_contenedora", Path.Combine(work, "descargas"), true);
        }

        /// <summary>The program's file version with its last part raised by one ("1.0.0.0" gives "1.0.0.1").</summary>
        static string NewerVersion()
        {
            var parts = FileVersionInfo.GetVersionInfo(typeof(actualizacion_sistema).Assembly.Location).FileVersion.Split('.');
            parts[parts.Length - 1] = (int.Parse(parts[parts.Length - 1]) + 1).ToString();
            return string.Join(".", parts);
        }

        void PublishVersion(string version)
        {
            using (var cn = new SqlConnection($"Server={s.Server};User Id=obdazoidad;Password=obdazoidad;"))
            using (var cmd = new SqlCommand("use actualizaciones update datos_sistemas set version = @v where id_sistema = @id", cn))
            {
                cmd.Parameters.AddWithValue("@v", version);
                cmd.Parameters.AddWithValue("@id", 2);                            // obdazoidad (Globales.var_id_sistema)
                cn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        [Fact]
        public void CheckComparesTheInstalledVersionWithTheActualizacionesDatabase()
        {
            var check = new actualizacion_sistema();
            Assert.Equal(0, check.verifica_actualizacion_sistema("obdazoidad"));      // seeded 1.0.0.0: up to date
            PublishVersion(NewerVersion());
            try { Assert.Equal(1, check.verifica_actualizacion_sistema("obdazoidad")); }
            finally { PublishVersion("1.0.0.0"); }

            var system = Globales.var_id_sistema;
            Globales.var_id_sistema = "9";                                           // no row for the system
            Ui.Messages.Clear();
            try { Assert.Equal(-1, check.verifica_actualizacion_sistema("obdazoidad")); }
            finally { Globales.var_id_sistema = system; }
            Assert.Contains("No hay datos en la tabla de actualizaciones de sistemas", Ui.Messages);
        }

        /// <summary>An updater that writes its arguments into started.txt.</summary>
        byte[] Updater()
        {
            var exe = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".exe");
            var source = "class U { static void Main(string[] a) { System.IO.File.WriteAllText(@\"" + Path.Combine(work, "started.txt") +
                         "\", string.Join(\" \", a)); } }";
            var result = CodeDomProvider.CreateProvider("CSharp").CompileAssemblyFromSource(
                new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe }, source);
            Assert.Empty(result.Errors);
            var bytes = File.ReadAllBytes(exe);
            File.Delete(exe);
            return bytes;
        }

        [Fact]
        public void NewerVersionIsDownloadedUnpackedAndTheUpdaterStartedWithItsArgument()
        {
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                using (var e = archive.CreateEntry("complemento_actualizaciones.exe").Open()) { var b = Updater(); e.Write(b, 0, b.Length); }
                using (var w = new StreamWriter(archive.CreateEntry("LEEME.txt").Open())) w.Write("version nueva");
            }
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            var requested = new System.Collections.Concurrent.ConcurrentQueue<string>();
            var web = new HttpListener();
            web.Prefixes.Add($"http://127.0.0.1:{port}/");
            web.Start();
            new Thread(() =>
            {
                while (web.IsListening)
                {
                    HttpListenerContext c;
                    try { c = web.GetContext(); } catch (Exception) { return; }
                    requested.Enqueue(c.Request.Url.AbsolutePath);
                    if (c.Request.Url.AbsolutePath == "/obdazoidad/update.zip") c.Response.OutputStream.Write(zip.ToArray(), 0, (int)zip.Length);
                    else c.Response.StatusCode = 404;
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
            f.escribe_registro("url_servidor_web_actualizaciones", $"http://127.0.0.1:{port}", true);
            PublishVersion(NewerVersion());
            var title = s.Main.Text;
            var context = SynchronizationContext.Current;
            try
            {
                // The check runs as main() runs it: on the thread of the windows, under the Windows Forms synchronization
                // context. A download that never ends has its wait interrupted after 30 s.
                var ui = Thread.CurrentThread;
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                using (new System.Threading.Timer(_ => ui.Interrupt(), null, 30000, Timeout.Infinite))
                    Assert.False(new actualizacion_sistema().procesa());               // the program ends so the updater can run
                var started = Path.Combine(work, "started.txt");
                for (int i = 0; i < 100 && !File.Exists(started); i++) Thread.Sleep(100);
                Assert.Equal(new[] { "/obdazoidad/update.zip" }, requested.ToArray());
                var folder = Path.Combine(work, "descargas", "obdazoidad");
                Assert.Equal("version nueva", File.ReadAllText(Path.Combine(folder, "LEEME.txt")));
                Assert.False(File.Exists(Path.Combine(folder, "update.zip")));
                Assert.Equal("holachau123456", File.ReadAllText(started));
                var parameters = File.ReadAllText(Path.Combine(folder, "parameters.dat")).Split('|');   // exe | folder | update all
                Assert.Equal(Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName), parameters[0]);
                Assert.Equal("0", parameters[2]);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                PublishVersion("1.0.0.0");
                web.Stop();
                s.Main.Text = title;
                s.Main.ControlBox = true;
            }
        }

        [Fact]
        public void AlertTellsOfANewVersion()
        {
            var alerta = new mensaje_actualizacion();
            PublishVersion(NewerVersion());
            try
            {
                alerta.inicia_proceso(s.Main, 50, 1080, null);
                Form shown = null;
                for (int i = 0; i < 200 && shown == null; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(20);
                    shown = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && x.Controls.OfType<Label>().Any(l => l.Text.Contains("esta aplicación debe actualizarse")));
                }
                Assert.NotNull(shown);
                shown.Close();
            }
            finally
            {
                PublishVersion("1.0.0.0");
                // The check goes on every 50 ms for the program's life: stop it for the other tests.
                var timer = typeof(mensaje_actualizacion).GetField("obj_timer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                for (int i = 0; i < 3; i++) { ((IDisposable)timer.GetValue(alerta)).Dispose(); Thread.Sleep(100); }
            }
        }

        [Fact]
        public void EmailWithAttachmentGoesToTheLocalSmtpServer()
        {
            var attachment = Path.Combine(work, "balance.txt");
            File.WriteAllText(attachment, "sumas y saldos");
            var subject = "Balance " + Guid.NewGuid().ToString("N");
            Assert.True(f.envia_email(new[] { attachment }, "127.0.0.1", "contador", "conta1", false, 2525,
                                      "contador@norte.example", "auditor@norte.example", subject, "<b>Adjunto el balance</b>"));
            string mail = null;
            for (int i = 0; i < 50 && mail == null; i++, Thread.Sleep(100))
                mail = Directory.GetFiles("/tmp/mellator-mail/new").Select(File.ReadAllText).FirstOrDefault(m => m.Contains(subject));
            Assert.NotNull(mail);
            Assert.Contains("auditor@norte.example", mail);
            Assert.Contains("balance.txt", mail);
        }
    }
}
