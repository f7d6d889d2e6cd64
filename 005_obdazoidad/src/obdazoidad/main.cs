/*
 * Runs the main MDI window's whole startup inside its constructor. The steps are status bar,
 * optional internet check, update check, choice of SQL server from the registry, login, and
 * copying the login's company, exercise and user rows into Globales. Configuration load,
 * single-session check, duplicate-window check and menu creation follow. A failing step either
 * kills the process or calls proceso_de_cierre and returns, and bool_cierre_sistema lets helper
 * methods tell the constructor to stop. Once running, a timer keeps writing the current time into
 * the user's row, and consulta_sesion_usuario compares that stored time with now to refuse a
 * second login.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Data;
using Telerik.Reporting;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.Reporting.Processing;
using Telerik.Reporting.Drawing;
using Telerik.WinControls.UI.Docking;




namespace obdazoidad
{
    public class main : RadForm
    {
        /// <summary>
        /// Win32 FindWindow returns the handle of a top-level window whose title matches exactly,
        /// or 0 when there is none; the constructor uses it to detect a second instance.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        readonly RadMenuItem[] obj_rad_menu_item = new RadMenuItem[10000];

        funciones_publicas funciones_publicas = new funciones_publicas();
        funciones_privadas funciones_privadas = new funciones_privadas();


        control_uso control_uso = new control_uso();
        actualizacion_sistema actualizacion_sistema = new actualizacion_sistema();
        mensaje_actualizacion mensaje_actualizacion = new mensaje_actualizacion();
        menu menu = new menu();

        /// <summary>
        /// Heartbeat timer whose tick rewrites the logged-in user's fecha_hora_sesion; it is only
        /// wired up when Globales.var_controla_sesiones is true.
        /// </summary>
        readonly System.Windows.Forms.Timer obj_timer_sesion = new System.Windows.Forms.Timer();

        /// <summary>
        /// Set by asigna_configuracion_sistemas and consulta_sesion_usuario after they call
        /// proceso_de_cierre, so the constructor checks it and returns instead of continuing with
        /// startup.
        /// </summary>
        private bool bool_cierre_sistema = false;

        private System.ComponentModel.IContainer components = null;

        public main()
        {
            InitializeComponent();

            try
            {
                funciones_publicas.propiedades_generales_formulario_principal(this, obdazoidad.Properties.Resources.icono);

                this.Text = Globales.var_titulo_sistema.Trim();
                this.StartPosition = FormStartPosition.CenterScreen;
                this.WindowState = FormWindowState.Maximized;
                this.FormClosing += new FormClosingEventHandler(cierra_sistema);
                IsMdiContainer = true;
                MaximizeBox = true;
                MinimizeBox = true;

                // The form is made visible before the slow checks below, so the status-bar message
                // written next is on screen while they run.
                this.Visible = true;

                funciones_publicas.crea_barra_estado(this);
                funciones_publicas.accede_barra_de_estado(0, 1, 1, 1, "Aguarde, iniciando sistema....");

                funciones_privadas.escribe_registro_datos_sistema();

                // The registry value is converted with Convert.ToInt32, so only a value of 1
                // enables the check; a non-numeric value throws and lands in the catch at the end.
                if (Convert.ToInt32(funciones_publicas.lee_registro("necesita_internet_para_iniciar")) == 1)
                {
                    bool bool_acceso_web = funciones_publicas.AccesoInternet();
                    if (!bool_acceso_web)
                    {
                        funciones_publicas.mensaje_informacion("Se necesita tener acceso a la Web para poder utilizar este sistema", "");
                        // Killing the process ends it at once, without FormClosing or further
                        // constructor code running.
                        Process.GetCurrentProcess().Kill();
                        return;
                    }
                }


                // When the update step reports false, startup stops through the normal close path
                // instead of a kill.
                if (!actualizacion_sistema.procesa())
                {
                    funciones_publicas.proceso_de_cierre(this);
                    return;
                }


                // The connection type is read again and normalised for each test, so " a" and "A"
                // both select automatic mode. If none of A, L or W matches,
                // Globales.var_servidor_sql keeps whatever value it already held.
                if (funciones_publicas.lee_registro("tipo_coneccion").ToString().ToUpper().Trim() == "A")
                {
                    string str_server = auto_selecciona_servidor();
                    if (str_server == String.Empty)
                    {
                        funciones_publicas.mensaje_informacion("No se puede acceder a la base de datos...", "");
                        Process.GetCurrentProcess().Kill();
                        return;
                    }
                    Globales.var_servidor_sql = str_server;
                }


                if (funciones_publicas.lee_registro("tipo_coneccion").ToString().ToUpper().Trim() == "L")
                {
                    Globales.var_servidor_sql = funciones_publicas.lee_registro("servidor_sql_local").ToString().Trim();
                }
                if (funciones_publicas.lee_registro("tipo_coneccion").ToString().ToUpper().Trim() == "W")
                {
                    Globales.var_servidor_sql = funciones_publicas.lee_registro("servidor_sql_remoto").ToString().Trim();
                }


                // abre_sql signals failure by returning null, which is treated like an unreachable
                // server.
                var sqlcon = funciones_publicas.abre_sql(false, "", "");
                if (sqlcon == null)
                {
                    funciones_publicas.mensaje_informacion("No se puede acceder a la base de datos...", "");
                    Process.GetCurrentProcess().Kill();
                    return;
                }

                funciones_publicas.accede_barra_de_estado(0, 0, 0, 0, "");

                // With ejecuta_modulo the login is shown non-modally, so Show returns at once and
                // the returned tables are read without waiting for user input. Otherwise
                // ShowDialog blocks until the login closes.
                login login = new login(sqlcon, funciones_publicas.lee_registro("base_configuracion"));
                if (Globales.ejecuta_modulo)
                {
                    login.Show();
                }
                else
                {
                    login.ShowDialog();
                }


                // Only row 0 of each returned table is used; an empty table throws here and goes
                // to the catch below.
                Globales.var_id_empresa = Convert.ToInt32(login._DataTable_Empresas_Return.Rows[0]["id"]);
                Globales.var_det_empresa = login._DataTable_Empresas_Return.Rows[0]["detalle"].ToString().Trim();
                Globales.var_det_nombre_fantasia = login._DataTable_Empresas_Return.Rows[0]["nombre_fantasia"].ToString().Trim();
                Globales.var_domicilio_empresa = login._DataTable_Empresas_Return.Rows[0]["domicilio"].ToString().Trim();
                Globales.var_cuit_empresa = login._DataTable_Empresas_Return.Rows[0]["cuit"].ToString().Trim();
                Globales.nombre_apellido_apoderado = login._DataTable_Empresas_Return.Rows[0]["nombre_apellido_apoderado"].ToString().Trim();
                // A direct cast to byte[] throws InvalidCastException when the column holds
                // DBNull, which also ends in the catch and closes the application.
                Globales.firma_apoderado = (byte[])login._DataTable_Empresas_Return.Rows[0]["firma_apoderado"];
                Globales.logo_empresa = (byte[])login._DataTable_Empresas_Return.Rows[0]["logo_empresa"];

                Globales.var_id_ejercicio = Convert.ToInt32(login._DataTable_Ejercicios_Return.Rows[0]["id"]);
                Globales.var_detalle_ejercicio = login._DataTable_Ejercicios_Return.Rows[0]["detalle"].ToString().Trim();
                Globales.var_fecha_inicio_ejercicio = Convert.ToDateTime(login._DataTable_Ejercicios_Return.Rows[0]["fecha_inicio"]);
                Globales.var_fecha_fin_ejercicio = Convert.ToDateTime(login._DataTable_Ejercicios_Return.Rows[0]["fecha_fin"]);

                Globales.var_id_usuario = Convert.ToInt32(login._DataTable_Usuarios_Return.Rows[0]["id"]);
                Globales.var_det_usuario = login._DataTable_Usuarios_Return.Rows[0]["usuario"].ToString().Trim();
                Globales.var_contraseña_usuario = login._DataTable_Usuarios_Return.Rows[0]["clave"].ToString().Trim();
                Globales.var_tema = login._DataTable_Usuarios_Return.Rows[0]["det_tema"].ToString().Trim();
                // The user's theme is applied application-wide, so every form opened afterwards
                // uses it.
                Telerik.WinControls.ThemeResolutionService.ApplicationThemeName = login._DataTable_Usuarios_Return.Rows[0]["det_tema"].ToString();

                asigna_configuracion_sistemas();
                if (bool_cierre_sistema)
                {
                    return;
                }

                
                // The existing session must be checked before the first heartbeat. If
                // obj_timer_Tick_sesion ran first, the check would see this instance's own fresh
                // timestamp and reject the login.
                if (Globales.var_controla_sesiones)
                {
                    consulta_sesion_usuario();
                    if (bool_cierre_sistema)
                    {
                        return;
                    }
                    // Called directly once so this instance records its session time immediately
                    // instead of waiting for the first timer interval.
                    obj_timer_Tick_sesion(null, null);
                }

                // Example: title "Sys", version "1.2", fantasy name "Acme", exercise "2023" and
                // user "ana" give "Sys (1.2) Acme - Ejercicio: 2023 - Usuario Logueado: ana".
                string var_titulo_formulario = Globales.var_titulo_sistema.Trim() + " (" + funciones_publicas.obtiene_version_aplicacion() + ") " +
                                                Globales.var_det_nombre_fantasia.Trim() + " - Ejercicio: " + Globales.var_detalle_ejercicio.Trim() +
                                                " - Usuario Logueado: " + Globales.var_det_usuario.Trim();
                
                int ptr = 0;
                // This form still has the plain system title at this point, so only another
                // running instance that is logged in with the same company, exercise and user can
                // match.
                ptr = FindWindow(null, var_titulo_formulario.Trim());
                if (ptr != 0)
                {
                    funciones_publicas.mensaje_informacion("La aplicacion ya se está ejecutando", "");
                    funciones_publicas.proceso_de_cierre(this);
                    return;
                }
                
                // The full title is set only after the duplicate check, which keeps this window
                // from matching its own search.
                this.Text = var_titulo_formulario.Trim();

                if (!control_uso.verifica_habilitado())
                {
                    Process.GetCurrentProcess().Kill();
                    return;
                }

                funciones_publicas.bloquea_desbloquea_plan_cuentas(false);
                menu.crea_menu(this, funciones_publicas.lee_registro("base_configuracion"), false);

                if (Globales.var_controla_sesiones)
                {
                    // The configured value is used directly as milliseconds for the timer
                    // interval.
                    int var_intervalo_ms = Convert.ToInt32(funciones_publicas.lee_configuracion_sistema("intervalo_actualizacion_ms_sesion"));
                    obj_timer_sesion.Interval = var_intervalo_ms;
                    obj_timer_sesion.Tick += new EventHandler(obj_timer_Tick_sesion);
                    obj_timer_sesion.Start();
                }

                // Checks every five minutes for a newer version and then asks the user to restart.
                mensaje_actualizacion.inicia_proceso(this, 300000, Screen.PrimaryScreen.Bounds.Height, obdazoidad.Properties.Resources.icono.ToBitmap());

                // In module mode the constructor hands control to ejecucion_modulo and skips
                // nothing else, since this is the last step.
                if (Globales.ejecuta_modulo)
                {
                    ejecucion_modulo.ejecutar(this);
                    return;
                }

            }
            catch (Exception e)
            {
                // Any exception anywhere in startup is reported with its message and the
                // application is closed.
                funciones_publicas.mensaje_informacion(e.Message, "Error");
                funciones_publicas.proceso_de_cierre(this);
                return;
            }
        }


        /// <summary>
        /// The confirmation is asked only while MDI children are open; answering No cancels the
        /// close and any other answer lets it proceed.
        /// </summary>
        private void cierra_sistema(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.MdiChildren.Length > 0)
            {
                var response = funciones_publicas.mensaje_pregunta("Existen modulos abiertos, si cierra el sistema es posible que pierda los datos que haya cargado sin guardar, ¿desea continuar?", "");
                if (response == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        
        /// <summary>
        /// Tries the local server first and falls back to the remote one; it returns an empty
        /// string when neither responds, which the constructor treats as fatal.
        /// </summary>
        private string auto_selecciona_servidor()
        {
            string var_x = funciones_publicas.lee_registro("servidor_sql_local").ToString().Trim();

            if (funciones_publicas.testea_servidor_sql(var_x))
            {
                return var_x;
            }
            else
            {
                string var_y = funciones_publicas.lee_registro("servidor_sql_remoto").ToString().Trim();

                if (funciones_publicas.testea_servidor_sql(var_y))
                {
                    return var_y;
                }
                else
                    return "";

            }
        }
        private void asigna_configuracion_sistemas()
        {
            string var_base_configuracion = funciones_publicas.lee_registro("base_configuracion").ToString().Trim();

            int result = funciones_publicas.asigna_configuracion_sistema_a_datatable_global(var_base_configuracion);

            // A result of -1 is the failure signal; the flag is set so the constructor stops after
            // this call returns.
            if (result == -1)
            {
                funciones_publicas.mensaje_informacion("Error en la asignacion de informacion en la configuracion del sistema de obdazoidad", "");
                bool_cierre_sistema = true;
                funciones_publicas.proceso_de_cierre(this);
                return;
            }
        }

        /// <summary>
        /// The timer is stopped during the database write so ticks cannot overlap while the update
        /// runs, then restarted at the end.
        /// </summary>
        private void obj_timer_Tick_sesion(object sender, EventArgs e)
        {
            obj_timer_sesion.Stop();

            DateTime fecha_hora_sesion_nueva = DateTime.Now;

            var baseobdazoidad = funciones_publicas.lee_registro("base_configuracion").ToString().Trim();

            // SET DATEFORMAT dmy makes SQL Server read the dd/MM/yyyy timestamp day-first,
            // matching the format string used to build it.
            string comando = "SET DATEFORMAT dmy " +
                  "use " + baseobdazoidad + " " +
                  "update usuarios set usuarios.fecha_hora_sesion = '" + fecha_hora_sesion_nueva.ToString("dd/MM/yyyy HH:mm:ss").Trim() +
                  "' where usuarios.id_empresa = " + Globales.var_id_empresa.ToString().Trim() + " and usuarios.id = " + Globales.var_id_usuario.ToString().Trim();
            // A fresh connection is opened and closed on every tick; if the update throws, the
            // exception propagates out of the tick handler before Start is reached.
            SqlConnection sqlcon2 = funciones_publicas.abre_sql(false, "", "");
            SqlCommand sqlcomm2 = funciones_publicas.crea_command(sqlcon2);
            funciones_publicas.libins1(sqlcomm2, comando);
            sqlcon2.Close();

            obj_timer_sesion.Start();
        }
        /// <summary>
        /// Treats the user as logged in elsewhere when now lies within the stored session time plus
        /// or minus one heartbeat interval plus four seconds.
        /// </summary>
        private void consulta_sesion_usuario()
        {
            // Integer division truncates to whole seconds. For example, 30000 ms gives 30, and the
            // window becomes ±34 seconds around the stored time.
            int var_intervalo_ms = Convert.ToInt32(funciones_publicas.lee_configuracion_sistema("intervalo_actualizacion_ms_sesion")) / 1000;
            int var_intervalo_update_sql = var_intervalo_ms + 4;

            string comando;

            DateTime limite_inferior;
            DateTime limite_superior;

            var z = funciones_publicas.lee_registro("base_configuracion").ToString().Trim();

            comando = "SET DATEFORMAT dmy " +
                  "use " + z + " " +
                  "select usuarios.* " +
                  "from usuarios where usuarios.id_empresa = " + Globales.var_id_empresa.ToString().Trim() + " and usuarios.id = " + Globales.var_id_usuario.ToString().Trim();
            System.Data.DataTable var_datatable = funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(comando);

            // Assumes the user row exists; an empty result or a null fecha_hora_sesion throws
            // here.
            limite_inferior = Convert.ToDateTime(var_datatable.Rows[0]["fecha_hora_sesion"]).AddSeconds(var_intervalo_update_sql * -1);
            limite_superior = Convert.ToDateTime(var_datatable.Rows[0]["fecha_hora_sesion"]).AddSeconds(var_intervalo_update_sql);

            DateTime fecha_hora_actual = DateTime.Now;

            if (fecha_hora_actual >= limite_inferior && fecha_hora_actual <= limite_superior)
            {
                funciones_publicas.mensaje_informacion("El usuario " + Globales.var_det_usuario.Trim() + " se encuentra logueado en otra terminal", "");
                bool_cierre_sistema = true;
                funciones_publicas.proceso_de_cierre(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "main";
            this.Text = "main";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
