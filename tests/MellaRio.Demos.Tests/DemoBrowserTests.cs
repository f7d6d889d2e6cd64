// Tests of the 047 demo browser: Form1 driven through its own handlers under Xvfb.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MellaRio.Demos.WinForms;
using Microsoft.Win32;
using Xunit;

namespace MellaRio.Demos.Tests
{
    // Drives Form1 as its links and buttons do.
    public class DemoBrowserTests : IDisposable
    {
        static readonly string Temp = Path.Combine(Path.GetTempPath(), "mellario-demos-tests");
        static readonly string Base = Path.GetDirectoryName(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);

        static DemoBrowserTests()
        {
            if (Directory.Exists(Temp))
                Directory.Delete(Temp, true);
            // Visual Studio 2010 as the code looks for it: a key (Mono keeps HKLM in MONO_REGISTRY_PATH) whose
            // InstallDir + "\devenv.exe" names the devenv stand-in. Without MONO_IOMAP that is a file name with a
            // '\' in it; Mono runs it with '/' for '\'.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Temp, "registry"));
            string ide = Path.Combine(Temp, "IDE");
            Directory.CreateDirectory(ide);
            File.Copy(Path.Combine(Base, "devenv.exe"), Path.Combine(ide, "devenv.exe"), true);
            File.Copy(Path.Combine(Base, "devenv.exe"), ide + "\\devenv.exe", true);
            RegisterDevenv();
        }

        static void RegisterDevenv()
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\VisualStudio\10.0"))
                key.SetValue("InstallDir", Path.Combine(Temp, "IDE"));
        }

        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
        }

        static object Call(Form1 form, string name, params object[] args)
        {
            return typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

        static T Find<T>(Form1 form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        static Form1 ShowForm()
        {
            var form = new Form1();
            form.Show();
            Application.DoEvents();
            return form;
        }

        static Form1 Select(string demo)
        {
            Form1 form = ShowForm();
            TreeView tree = Find<TreeView>(form, "treeView1");
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == demo);
            return form;
        }

        // Answers the next message box with OK; the function returned gives its text (null if none came) and stops.
        static Func<string> AnswerNextMessage()
        {
            string text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (box == null)
                    return;
                timer.Dispose();
                text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                box.DialogResult = DialogResult.OK;
            };
            timer.Start();
            return () =>
            {
                timer.Dispose();
                return text;
            };
        }

        // The host call raised out of a link or button handler (Mono cannot hand a folder or a web address to
        // the desktop here: Process.Start throws).
        static void AssertHostCall(Form1 form, string handler, params object[] args)
        {
            var e = Assert.Throws<TargetInvocationException>(() => Call(form, handler, args));
            Assert.IsType<System.ComponentModel.Win32Exception>(e.InnerException);
            Assert.Contains("System.Diagnostics.Process.Start (System.String fileName)", e.InnerException.StackTrace);
        }

        static string Uri(string tag)
        {
            var uris = (System.Collections.Generic.Dictionary<string, string>)typeof(Form1)
                .GetField("uriConfig", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return uris[tag];
        }

        [Fact]
        public void CategoriesComeFromTheSettings()
        {
            var category = DemoCategory.GetAllDemoCategories().Single();
            Assert.Equal("Spreadsheet", category.Name);
            Assert.Equal(Path.Combine(Base, "./Demos"), category.DemoPath);
            Assert.Equal(Path.Combine(Base, "./Html"), category.HtmlPath);
        }

        [Fact]
        public void NavigatorListsTheDemosAndSelectingOneShowsIt()
        {
            Form1 form = Select("SalesTotals");
            TreeNode root = Find<TreeView>(form, "treeView1").Nodes[0];
            Assert.Equal("MellaRio examples", root.Text);
            Assert.Equal(new[] { "CreateWorkbook", "SalesTotals" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(Path.GetFullPath(Path.Combine(Base, "Demos/02_SalesTotals")), root.Nodes[1].Tag);
            Assert.Equal("SalesTotals", Find<Label>(form, "lblSampleName").Text);
            Assert.True(Find<Panel>(form, "pnlComment").Visible);
        }

        [Fact]
        public void MissingDemoFolderEndsTheStart()
        {
            string demos = Path.Combine(Base, "Demos");
            Directory.Move(demos, demos + ".away");
            try
            {
                Assert.Throws<DirectoryNotFoundException>(() => new Form1());
            }
            finally
            {
                Directory.Move(demos + ".away", demos);
            }
        }

        [Fact]
        public void RunBuildsTheDemoWithDevenvAndStartsIt()
        {
            string demo = Path.Combine(Base, "Demos/01_CreateWorkbook");
            string exe = Path.Combine(demo, "bin/release/CreateWorkbook.exe");
            if (Directory.Exists(Path.Combine(demo, "bin")))
                Directory.Delete(Path.Combine(demo, "bin"), true);
            Form1 form = Select("CreateWorkbook");
            Func<string> message = AnswerNextMessage();
            Call(form, "lklRun_LinkClicked", null, null);
            Assert.True(File.Exists(exe));
            string sheet = Path.Combine(demo, "bin/release/Sample.csv");
            // It then starts "<folder>\bin\release/<name>.exe" in its folder. Mono reads '\' as a separator only under
            // MONO_IOMAP=all (CI, the start command); without it the exe is not found, and the web-server branch cuts
            // the project folder at the last '\' (none here) and ends in this message: the test starts it as the code would.
            if (Environment.GetEnvironmentVariable("MONO_IOMAP") != null)
            {
                Assert.Null(message());
            }
            else
            {
                Assert.StartsWith("Run sample error : ", message());
                Call(form, "StartProcess", exe, Path.Combine(demo, "CreateWorkbook.csproj"), string.Empty);
                Directory.Delete(demo + "\\bin"); // the empty folder BuildSample made by that name
            }
            // The demo creates the file, then writes its lines: wait for a whole first line (a busy machine is slow).
            for (int i = 0; i < 600 && !(File.Exists(sheet) && File.ReadAllText(sheet).Contains("\n")); i++)
                Thread.Sleep(100);
            Assert.Equal("Product,Price", File.ReadLines(sheet).First());
        }

        [Fact]
        public void RunWithoutVisualStudioSaysSo()
        {
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\VisualStudio");
            try
            {
                Form1 form = Select("SalesTotals");
                Func<string> message = AnswerNextMessage();
                Call(form, "lklRun_LinkClicked", null, null);
                Assert.StartsWith("This demo cannot be compiled", message());
            }
            finally
            {
                RegisterDevenv();
            }
        }

        [Fact]
        public void ProjectWithoutExeGoesToTheWebServer()
        {
            Form1 form = ShowForm();
            var e = Assert.Throws<TargetInvocationException>(() =>
                Call(form, "StartProcess", Path.Combine(Temp, "Web.exe"), @"C:\Demos\Web\Web.csproj", string.Empty));
            // It starts WebDev.WebServer40.exe (vsVersion 10.0) under C:\Program Files (x86), which cannot be had here.
            Assert.IsType<System.ComponentModel.Win32Exception>(e.InnerException);
            Assert.Contains("Process.Start (System.String fileName, System.String arguments)", e.InnerException.StackTrace);
        }

        [Fact]
        public void SourceLinksHandTheDemoFolderToTheDesktop()
        {
            Form1 form = Select("CreateWorkbook");
            AssertHostCall(form, "lklview_LinkClicked", null, null);
            AssertHostCall(form, "linkViewVB_LinkClicked", null, null);
        }

        [Fact]
        public void HeaderButtonsOpenTheirPages()
        {
            Form1 form = ShowForm();
            Assert.Equal("http://127.0.0.1/forum/", Uri("Forum"));
            Assert.Equal("http://www.vendor.example/Download/product-list.html", Uri("Purchase"));
            AssertHostCall(form, "pictureBoxButton_Click", Find<PictureBox>(form, "pictureBoxForum"), EventArgs.Empty);
            AssertHostCall(form, "pictureBoxLogo_Click", null, EventArgs.Empty);
            Call(form, "pictureBoxButton_Click", Find<PictureBox>(form, "pictureBoxClose"), EventArgs.Empty);
            Assert.True(form.IsDisposed);
        }
    }
}
