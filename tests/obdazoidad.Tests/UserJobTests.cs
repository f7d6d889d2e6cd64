using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class UserJobTests
    {
        readonly Stand s;
        public UserJobTests(Stand stand) { s = stand; }

        string Stored(string column, int user) =>
            s.Query("use obdazoidad_configuracion select " + column + " from usuarios where id = " + user).Rows[0][0].ToString().Trim();

        [Fact]
        public void PasswordChangeChecksTheCurrentOneAndSavesTheNewOne()
        {
            Globales.var_id_usuario = 3;
            Ui.Answer = DialogResult.Yes;
            Ui.Messages.Clear();
            var form = new cambio_clave("obdazoidad_configuracion");
            Ui.Find<RadTextBox>(form, "txt_clave_actual").Text = "wrong";
            Ui.Find<RadTextBox>(form, "txt_clave_nueva").Text = "audit2";
            Ui.Find<RadTextBox>(form, "txt_clave_verifica").Text = "audit2";
            Ui.Click(form, "cmd_aceptar");
            Assert.Contains("Clave actual incorrecta", Ui.Messages);
            Assert.Equal("audit1", Stored("clave", 3));

            Ui.Find<RadTextBox>(form, "txt_clave_actual").Text = "audit1";
            Ui.Click(form, "cmd_aceptar");
            Assert.Equal("audit2", Stored("clave", 3));
        }

        [Fact]
        public void ChosenThemeIsAppliedAndSavedToTheUser()
        {
            Globales.var_id_usuario = 2;
            Ui.Answer = DialogResult.Yes;
            var form = new seleccionar_tema(s.Main, "obdazoidad_configuracion");
            form.Show();
            Application.DoEvents();
            var themes = Ui.Find<RadDropDownList>(form, "drop_temas");
            themes.SelectedIndex = themes.Items.ToList().FindIndex(i => i.Text == "TelerikMetro");
            Assert.Equal("TelerikMetro", ThemeResolutionService.ApplicationThemeName);
            Ui.Click(form, "cmd_aceptar");
            Assert.Equal("3", Stored("id_tema", 2));
        }

        [Fact]
        public void MenuEditorSavesTheTreeIntoTheMenuResource()
        {
            // genera_menu writes "<grandparent of the working directory>\data.resx".
            var work = Path.Combine(Path.GetTempPath(), "obdazoidad-menu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(work, "a", "b"));
            var resx = work + "\\data.resx";
            File.Copy(Path.Combine(Stand.Root, "005_obdazoidad", "data.resx"), resx);
            var cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(Path.Combine(work, "a", "b"));
            try
            {
                Ui.Answer = DialogResult.Yes;
                var form = new genera_menu();
                form.Show();
                Application.DoEvents();
                var tree = Ui.Find<RadTreeView>(form, "tree_menu");
                tree.SelectedNode = tree.Nodes[0].Nodes[3];                      // Informes
                Ui.When<ingresa_texto_menu>(d =>
                {
                    Ui.Find<TextBox>(d, "txt_texto_mostrar").Text = "Balance de prueba";
                    Ui.Find<TextBox>(d, "txt_modulo_ejecutar").Text = "imprimir_sumas_y_saldos";
                    Ui.Click(d, "btn_aceptar");
                });
                Ui.Click(form, "cmd_agregar");
                Ui.When<Form>(d => d.DialogResult = DialogResult.OK, d => d.GetType().Name == "MessageBoxForm");
                Ui.Click(form, "cmd_guardar");

                GC.Collect();                      // the program leaves its writer open; its finalizer lets go of the file
                GC.WaitForPendingFinalizers();
                string xml;
                using (var reader = new ResXResourceReader(resx))
                    xml = (string)reader.Cast<System.Collections.DictionaryEntry>().First(e => (string)e.Key == "xmenu").Value;
                var saved = new System.Data.DataSet();
                saved.ReadXml(new StringReader(xml));
                var row = saved.Tables[0].Select("texto = 'Balance de prueba'").Single();
                Assert.Equal("0 3 11 2 imprimir_sumas_y_saldos", string.Join(" ", row["indice_0"], row["indice_1"], row["indice_2"], row["nivel"], row["ejecutar"]));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
            }
        }
    }
}
