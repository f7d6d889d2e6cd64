using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AllegroService;
using Xunit;

namespace Debbuger.Tests
{
    // The client's forms talk to the ServiceAllegro stand-in, started here on 127.0.0.1.
    public class TerminalTests : IDisposable
    {
        static int port = 18085;
        readonly Service service;

        public TerminalTests()
        {
            string prefix = "http://127.0.0.1:" + port++ + "/";
            service = new Service(prefix, "term", "1111");
            service.Start();
            HttpClient.url_str = prefix + "base";
            HttpClient.HTTPLogin = "term";
            HttpClient.HTTPPassword = "1111";
        }

        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
            service.Stop();
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        static main ShowMain()
        {
            var m = new main();
            m.Show();
            return m;
        }

        // Chooses the operation in the list as Enter does, and returns the work form it opens.
        static WorkForm Open(string operation)
        {
            var m = ShowMain();
            var list = Find<ListBox>(m, "listBox1");
            list.SelectedItem = operation;
            typeof(main).GetMethod("GoToWorkForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(m, null);
            return Application.OpenForms.OfType<WorkForm>().Single();
        }

        static DataView Rows(WorkForm wf)
        {
            return (DataView)Find<MyDataGrid>(wf, "Grid1").DataSource;
        }

        // Gives this answer to the next modal dialog.
        static void AnswerNextDialog(DialogResult answer)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal)
                    {
                        timer.Dispose();
                        f.DialogResult = answer;
                        return;
                    }
            };
            timer.Start();
        }

        [Fact]
        public void MainListsTheServiceOperations()
        {
            var m = ShowMain();
            Assert.Equal(Service.Operations, Find<ListBox>(m, "listBox1").Items.Cast<string>());
        }

        [Fact]
        public void ChoosingAnOperationBuildsItsWorkForm()
        {
            service.Documents["Inventory"].Add(new Service.Line { Code = "111", Quantity = 4 });
            var wf = Open("Inventory");
            Assert.Equal("Inventory", wf.Text);
            Assert.IsType<CheckBox>(Find<Control>(wf, "chkMinus"));
            Assert.IsType<TextBox>(Find<Control>(wf, "txtQty"));
            Assert.IsType<Button>(Find<Control>(wf, "REPORT"));
            Assert.Equal("Позиций: 1", Find<Label>(wf, "lblInfo").Text);
            Assert.Equal("4", Rows(wf)[0]["col_2"]);
        }

        [Fact]
        public void ScannedCodeGoesToTheDocumentAndTheGrid()
        {
            var wf = Open("Receiving");
            Find<TextBox>(wf, "txtQty").Text = "3";
            Find<TextBox>(wf, "textBoxWithBarCode").Text = "4600001";
            Find<Button>(wf, "buttonEventScan").PerformClick();
            var line = service.Documents["Receiving"].Single();
            Assert.Equal("4600001", line.Code);
            Assert.Equal(3, line.Quantity);
            Assert.Equal("4600001", Rows(wf)[0]["col_1"]);
            Assert.Equal("1", Find<TextBox>(wf, "txtQty").Text);
        }

        [Fact]
        public void ClearButtonAsksThenEmptiesTheDocument()
        {
            service.Documents["Receiving"].Add(new Service.Line { Code = "111", Quantity = 1 });
            var wf = Open("Receiving");
            AnswerNextDialog(DialogResult.Yes);
            Find<Button>(wf, "btnClear").PerformClick();
            Assert.Empty(service.Documents["Receiving"]);
            Assert.Equal(0, Rows(wf).Count);
        }

        [Fact]
        public void ReportButtonOpensTheReport()
        {
            service.Documents["Receiving"].Add(new Service.Line { Code = "111", Quantity = 2 });
            Find<Button>(Open("Receiving"), "REPORT").PerformClick();
            Assert.Single(Application.OpenForms.OfType<Report>());
            Assert.Equal(new object[] { "111", "2" }, WorkForm.TableTask.Rows[0].ItemArray);
        }

        [Fact]
        public void GridColumnsShareTheSpareLayoutWidth()
        {
            var style = Find<MyDataGrid>(Open("Inventory"), "Grid1").TableStyles[0];
            // Layout width 276, columns "25" and "10" (raised to 15): (276 - (12 + 7)) / 2 = 128 each.
            Assert.Equal(new[] { 50 + 128, 30 + 128 }, style.GridColumnStyles.Cast<DataGridColumnStyle>().Select(c => c.Width));
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            HttpClient.HTTPPassword = "bad";
            string answer = HttpClient.PrepareRequest(HttpClient.Sotrudnik, "GetOperations", "empty", "", null);
            Assert.False(HttpClient.SendGetData(ref answer));
            Assert.Equal("Пользователь не идентифицирован", answer);
        }
    }
}
