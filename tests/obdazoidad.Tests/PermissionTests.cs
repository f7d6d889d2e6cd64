using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class PermissionTests
    {
        readonly Stand s;
        public PermissionTests(Stand stand) { s = stand; }

        /// <summary>The menu main builds for a user: "Top" and "Top>Entry" texts.</summary>
        internal static string[] MenuOf(int user)
        {
            Globales.var_id_usuario = user;
            using (var form = new RadForm())
            {
                new menu().crea_menu(form, "obdazoidad_configuracion", false);
                var bar = (RadMenu)form.Controls["obj_menu_principal"];
                return bar.Items.Cast<ToolStripMenuItem>()
                    .SelectMany(i => new[] { i.Text }.Concat(i.DropDownItems.Cast<ToolStripItem>().Select(c => i.Text + ">" + c.Text))).ToArray();
            }
        }

        [Fact]
        public void MenuHoldsOnlyTheEntriesTheUserMayUse()
        {
            Assert.Equal(new[] { "Sistema", "Sistema>Cambio de clave", "Sistema>Seleccionar tema", "Sistema>Salir",
                                 "Informes", "Informes>Libro diario", "Informes>Libro mayor" }, MenuOf(2));
            Assert.Equal(4 + 5 + 5 + 7 + 11, MenuOf(1).Length);
        }

        static permisos OpenPermissions(Stand s)
        {
            Globales.var_id_usuario = 1;
            var form = new permisos(s.Main);
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void GrantingAndDenyingInThePermissionsTreeChangesTheMenu()
        {
            Ui.Answer = DialogResult.Yes;
            var form = OpenPermissions(s);
            var tree = Ui.Find<RadTreeView>(form, "tree_menu");
            tree.SelectedNode = tree.Nodes[0].Nodes[2].Nodes[3];               // Asientos > Consulta de asientos contables
            Ui.When<concede_permisos_usuario>(d =>
            {
                var list = Ui.Find<RadListControl>(d, "list_usuarios_disp");
                list.SelectedIndex = list.Items.ToList().FindIndex(i => i.Text == "auditor");
                Ui.Click(d, "cmd_aceptar");
            });
            Ui.Click(form, "cmd_conceder");
            tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[0];               // Sistema > Cambio de clave
            Ui.When<denegar_permisos_usuario>(d =>
            {
                var list = Ui.Find<RadListControl>(d, "list_usuarios_disp");
                list.SelectedIndex = list.Items.ToList().FindIndex(i => i.Text == "auditor");
                Ui.Click(d, "cmd_aceptar");
            });
            Ui.Click(form, "cmd_denegar");
            Ui.When<Form>(d => d.DialogResult = DialogResult.Yes, d => d.GetType().Name == "MessageBoxForm");
            Ui.Click(form, "cmd_guardar");

            Assert.Equal(new[] { "Sistema", "Asientos", "Asientos>Consulta de asientos contables" }, MenuOf(3));
        }

        [Fact]
        public void FailedSaveRollsBackTheClearedPermissions()
        {
            // The save clears the company's permissions and inserts the tree again in one transaction:
            // when the inserts fail (a column they name is missing), the clearing is rolled back.
            const string count = "select count(*) from obdazoidad_configuracion..permisos";
            var before = s.Query(count).Rows[0][0];
            s.Query("use obdazoidad_configuracion alter table permisos rename column nivel to nivel_aparte");
            try
            {
                Ui.Answer = DialogResult.Yes;
                Ui.Messages.Clear();
                var form = OpenPermissions(s);
                Ui.When<Form>(d => d.DialogResult = DialogResult.Yes, d => d.GetType().Name == "MessageBoxForm");
                Ui.Click(form, "cmd_guardar");
            }
            finally { s.Query("use obdazoidad_configuracion alter table permisos rename column nivel_aparte to nivel"); }
            Assert.Equal(before, s.Query(count).Rows[0][0]);
            Assert.Contains(Ui.Messages, m => m.Contains("nivel"));
        }

        [Fact]
        public void PermissionsScreenAsksForTheRootPassword()
        {
            Ui.Messages.Clear();
            Ui.When<ingresa_texto_1>(d => { Ui.Find<RadTextBox>(d, "txt_texto").Text = "root12"; Ui.Click(d, "btn_aceptar"); });
            new ejecucion_menu().permisos(s.Main);
            Assert.Contains("Contraseña incorrecta", Ui.Messages);
        }
    }
}
