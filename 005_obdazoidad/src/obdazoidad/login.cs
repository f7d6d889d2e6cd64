using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace obdazoidad
{
    /// <summary>
    /// Login window. The user and password are checked against the users table of the
    /// configuration database; on success the user, the user's company and its fiscal year in
    /// course are handed back in the three _Return tables, which stay empty when the window is
    /// closed without logging in.
    /// </summary>
    public class login : RadForm
    {
        private funciones_publicas funciones_publicas = new funciones_publicas();
        private SqlConnection var_coneccion;
        private string var_base_configuracion;
        private int var_cont_intentos;

        public DataTable _DataTable_Usuarios_Return = new DataTable();
        public DataTable _DataTable_Empresas_Return = new DataTable();
        public DataTable _DataTable_Ejercicios_Return = new DataTable();

        private RadTextBox txt_usuario;
        private RadTextBox txt_clave;
        private RadButton btn_ingresar;
        private RadButton btn_salir;

        public login(SqlConnection par_coneccion, string par_base_configuracion)
        {
            var_coneccion = par_coneccion;
            var_base_configuracion = par_base_configuracion.Trim();

            funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
            this.Name = "login";
            this.Text = "Ingreso al sistema";
            this.Size = new Size(530, 220);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.BackgroundImage = Globales.var_fondo_login;

            this.Controls.Add(funciones_publicas.crea_rad_label("lbl_usuario", 1, 100, 33, 28, 9, "Usuario:", "Arial", 16, FontStyle.Bold, ContentAlignment.MiddleRight));
            txt_usuario = funciones_publicas.crea_rad_textbox("txt_usuario", 2, 401, 35, 27, 110, "", 60, "Arial", 16, FontStyle.Bold, HorizontalAlignment.Left, false);
            this.Controls.Add(txt_usuario);

            this.Controls.Add(funciones_publicas.crea_rad_label("lbl_clave", 3, 100, 33, 68, 9, "Clave:", "Arial", 16, FontStyle.Bold, ContentAlignment.MiddleRight));
            txt_clave = funciones_publicas.crea_rad_textbox("txt_clave", 4, 401, 35, 67, 110, "", 20, "Arial", 16, FontStyle.Bold, HorizontalAlignment.Left, false);
            txt_clave.PasswordChar = '*';
            this.Controls.Add(txt_clave);

            btn_ingresar = funciones_publicas.crea_rad_button("btn_ingresar", 5, 134, 51, 128, 12, "&Ingresar", "Arial", 14, FontStyle.Bold, ContentAlignment.MiddleCenter);
            btn_ingresar.Click += btn_ingresar_Click;
            this.Controls.Add(btn_ingresar);
            this.AcceptButton = btn_ingresar;

            btn_salir = funciones_publicas.crea_rad_button("btn_salir", 6, 134, 51, 128, 370, "&Salir", "Arial", 14, FontStyle.Bold, ContentAlignment.MiddleCenter);
            btn_salir.Click += (s, e) => this.Close();
            this.Controls.Add(btn_salir);
        }

        private void btn_ingresar_Click(object sender, EventArgs e)
        {
            if (txt_usuario.Text.Trim() == string.Empty)
            {
                funciones_publicas.mensaje_informacion("No puede estar vacio el Usuario", "");
                return;
            }
            if (txt_clave.Text.Trim() == string.Empty)
            {
                funciones_publicas.mensaje_informacion("No puede estar vacia la clave", "");
                return;
            }
            try
            {
                // Same comparison as the rest of the system: byte by byte over the padded text,
                // so case and accents count.
                SqlCommand cmd = new SqlCommand("use " + var_base_configuracion +
                    " select usuarios.*, isnull(temas.detalle, space(60)) as det_tema from usuarios left join temas on temas.id = usuarios.id_tema where " +
                    "CONVERT(varbinary(60), usuarios.usuario) = CONVERT(varbinary(60), @usuario) and " +
                    "CONVERT(varbinary(20), usuarios.clave) = CONVERT(varbinary(20), @clave) ", var_coneccion);
                cmd.Parameters.Add("@usuario", SqlDbType.VarChar, 60).Value = funciones_publicas.espacios(txt_usuario.Text.Replace(";", ""), 60);
                cmd.Parameters.Add("@clave", SqlDbType.VarChar, 20).Value = funciones_publicas.espacios(txt_clave.Text, 20);
                DataTable dt_usuario = llena(cmd);
                if (dt_usuario.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("El usuario o la clave son erroneas", "");
                    var_cont_intentos++;
                    if (var_cont_intentos >= 3)
                    {
                        funciones_publicas.mensaje_informacion("Ha superado el limite de intentos fallidos", "");
                        this.Close();
                    }
                    return;
                }

                SqlCommand cmd_empresa = new SqlCommand("use " + var_base_configuracion + " select empresas.* from empresas where empresas.id = @id_empresa", var_coneccion);
                cmd_empresa.Parameters.AddWithValue("@id_empresa", dt_usuario.Rows[0]["id_empresa"]);
                DataTable dt_empresa = llena(cmd_empresa);

                // The fiscal year in course: the latest one that has already started.
                SqlCommand cmd_ejercicio = new SqlCommand("use " + var_base_configuracion + " select ejercicios.* from ejercicios where ejercicios.id_empresa = @id_empresa and ejercicios.fecha_inicio <= @hoy order by ejercicios.fecha_inicio desc", var_coneccion);
                cmd_ejercicio.Parameters.AddWithValue("@id_empresa", dt_usuario.Rows[0]["id_empresa"]);
                cmd_ejercicio.Parameters.AddWithValue("@hoy", DateTime.Today);
                DataTable dt_ejercicio = llena(cmd_ejercicio);

                if (dt_empresa.Rows.Count == 0 || dt_ejercicio.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("El usuario no tiene empresa o ejercicio habilitado", "");
                    return;
                }
                _DataTable_Usuarios_Return = dt_usuario;
                _DataTable_Empresas_Return = dt_empresa;
                _DataTable_Ejercicios_Return = dt_ejercicio;
                this.Close();
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        private static DataTable llena(SqlCommand par_command)
        {
            DataTable dt = new DataTable();
            using (SqlDataAdapter da = new SqlDataAdapter(par_command))
            {
                da.Fill(dt);
            }
            return dt;
        }
    }
}
