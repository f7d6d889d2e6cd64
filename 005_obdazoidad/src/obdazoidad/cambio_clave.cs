using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace obdazoidad
{
    /// <summary>
    /// Changes the logged user's password: the current one is checked against the users table,
    /// the new one must be typed twice and is saved after confirmation.
    /// </summary>
    public class cambio_clave : RadForm
    {
        private funciones_publicas funciones_publicas = new funciones_publicas();
        private string var_base_configuracion;

        private RadTextBox txt_clave_actual;
        private RadTextBox txt_clave_nueva;
        private RadTextBox txt_clave_verifica;
        private RadButton cmd_aceptar;

        public cambio_clave(string par_base_configuracion)
        {
            var_base_configuracion = par_base_configuracion.Trim();
            funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
            this.Name = "cambio_clave";
            this.Text = "Cambio de clave";
            this.Size = new Size(420, 200);

            int i = 0;
            txt_clave_actual = agrega_campo("clave_actual", "Clave actual:", 10, ref i);
            txt_clave_nueva = agrega_campo("clave_nueva", "Clave nueva:", 45, ref i);
            txt_clave_verifica = agrega_campo("clave_verifica", "Repita la clave:", 80, ref i);

            cmd_aceptar = funciones_publicas.crea_rad_button("cmd_aceptar", i++, 100, 30, 120, 150, "Aceptar", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleCenter);
            cmd_aceptar.Click += click_en_aceptar;
            this.Controls.Add(cmd_aceptar);
        }

        private RadTextBox agrega_campo(string par_nombre, string par_texto, int par_arriba, ref int par_tab)
        {
            this.Controls.Add(funciones_publicas.crea_rad_label("lbl_" + par_nombre, par_tab++, 130, 24, par_arriba, 5, par_texto, "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight));
            RadTextBox txt = funciones_publicas.crea_rad_textbox("txt_" + par_nombre, par_tab++, 230, 24, par_arriba, 140, "", 20, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Left, false);
            txt.PasswordChar = '*';
            this.Controls.Add(txt);
            return txt;
        }

        private void click_en_aceptar(object sender, EventArgs e)
        {
            string var_actual = txt_clave_actual.Text.Trim();
            string var_nueva = txt_clave_nueva.Text.Trim();
            if (var_actual == "" || var_nueva == "")
            {
                return;
            }
            if (var_nueva != txt_clave_verifica.Text.Trim())
            {
                funciones_publicas.mensaje_informacion("La nueva clave y la verificación no coinciden", "");
                return;
            }
            try
            {
                SqlConnection sql_con = funciones_publicas.abre_sql(false, "", "");
                SqlCommand sql_command = funciones_publicas.crea_command(sql_con);
                sql_command.CommandText = "use " + var_base_configuracion + " select usuarios.id from usuarios where usuarios.id = @id_usuario and " +
                                          "CONVERT(varbinary(20), usuarios.clave) = CONVERT(varbinary(20), @clave)";
                sql_command.Parameters.AddWithValue("@id_usuario", Globales.var_id_usuario);
                sql_command.Parameters.Add("@clave", SqlDbType.VarChar, 20).Value = funciones_publicas.espacios(var_actual, 20);
                DataTable dt = new DataTable();
                using (SqlDataAdapter sql_adapter = new SqlDataAdapter(sql_command))
                {
                    sql_adapter.Fill(dt);
                }
                if (dt.Rows.Count == 0)
                {
                    sql_con.Close();
                    funciones_publicas.mensaje_informacion("Clave actual incorrecta", "");
                    return;
                }
                if (funciones_publicas.mensaje_pregunta("¿Está seguro en modificar la clave?", "") == DialogResult.No)
                {
                    sql_con.Close();
                    return;
                }
                sql_command.Parameters.Clear();
                sql_command.Parameters.AddWithValue("@id_usuario", Globales.var_id_usuario);
                sql_command.Parameters.Add("@clave", SqlDbType.VarChar, 20).Value = funciones_publicas.espacios(var_nueva, 20);
                funciones_publicas.libins1(sql_command, "use " + var_base_configuracion + " update usuarios set clave = @clave where usuarios.id = @id_usuario");
                sql_con.Close();
                Globales.var_contraseña_usuario = var_nueva;
                funciones_publicas.mensaje_informacion("La clave fue modificada con éxito", "");
                this.Close();
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }
    }
}
