using System.Data.SqlClient;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class LoginTests
    {
        readonly Stand s;
        public LoginTests(Stand stand) { s = stand; }

        login Login(string user, string password)
        {
            var cn = new funciones_publicas().abre_sql(false, "", "");
            var form = new login(cn, "obdazoidad_configuracion");
            Ui.Find<RadTextBox>(form, "txt_usuario").Text = user;
            Ui.Find<RadTextBox>(form, "txt_clave").Text = password;
            Ui.Click(form, "btn_ingresar");
            cn.Close();
            return form;
        }

        [Fact]
        public void SeededUserLogsInWithCompanyAndFiscalYearAndWrongPasswordIsRefused()
        {
            var ok = Login("admin", "admin123");
            Assert.Equal("admin", ok._DataTable_Usuarios_Return.Rows[0]["usuario"].ToString().Trim());
            Assert.Equal("ControlDefault", ok._DataTable_Usuarios_Return.Rows[0]["det_tema"].ToString().Trim());
            Assert.Equal("Norte Contable", ok._DataTable_Empresas_Return.Rows[0]["nombre_fantasia"].ToString().Trim());
            Assert.Equal("Ejercicio 2026", ok._DataTable_Ejercicios_Return.Rows[0]["detalle"].ToString().Trim());

            Ui.Messages.Clear();
            var bad = Login("admin", "Admin123");
            Assert.Equal(0, bad._DataTable_Usuarios_Return.Rows.Count);
            Assert.Contains("El usuario o la clave son erroneas", Ui.Messages);
        }
    }
}
