/*
 * Checks an updates SQL database for a newer release of the running program. If one exists, it
 * downloads and unpacks an update archive and hands control to a separate updater executable. A
 * second path runs database scripts when their recorded version is newer. procesa calls
 * verifica_actualizacion_sistema first, which sets the folder paths and the actualizar_todo flag
 * in fields that the download, extraction and parameter-file steps read later. The download runs
 * as a task that procesa polls while pumping the message loop, and the progress and completion
 * handlers update the status bar and finalizo_descarga.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Security.Cryptography;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using System.Data.SqlClient;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.WinControls.UI.Export;
using Telerik.ReportViewer.WinForms;

namespace obdazoidad
{
    class actualizacion_sistema
    {
        funciones_publicas funciones_publicas = new funciones_publicas();
        /// <summary>
        /// Set from the actualizar_todo column during the version check, even when no update is
        /// needed, and passed to the updater as "1" or "0" in parameters.dat.
        /// </summary>
        bool var_actualizar_todo = false;
        /// <summary>
        /// Download outcome: -1 after an exception or cancellation, 1 after a completed,
        /// non-cancelled download, otherwise 0; procesa only tests for -1.
        /// </summary>
        Int32 finalizo_descarga = 0;
        string var_url_servidor_web_actualizaciones = "";
        string var_ruta_descarga_actualizaciones_contenedora = "";
        /// <summary>
        /// The container folder plus the system detail name; it receives update.zip, the extracted
        /// files and parameters.dat.
        /// </summary>
        string var_ruta_actualizacion_sistema = "";
        /// <summary>
        /// Last percentage shown, so the status bar is rewritten only when the percentage changes;
        /// the completion handler resets it to 0.
        /// </summary>
        Int32 var_porcentaje_ingresado = 0;
        /// <summary>
        /// Returns true when the program may keep running (no newer version, or the update server
        /// could not be opened). Returns false when it should stop: check failure, download or
        /// unzip failure, or after the updater has been launched.
        /// </summary>
        public bool procesa()
        {
            var_url_servidor_web_actualizaciones = funciones_publicas.lee_registro("url_servidor_web_actualizaciones").ToString().Trim();
            string busca_path_sistema_actual = Process.GetCurrentProcess().MainModule.FileName.Trim();
            string busca_directorio = Path.GetDirectoryName(busca_path_sistema_actual).Trim();
            string busca_nombre_archivo_exe = Path.GetFileName(busca_path_sistema_actual).Trim();
            Int32 ret_verifica_version;
            // Return codes: -1 for an error or no data row, 0 when no update is needed, 1 when a
            // newer version exists.
            ret_verifica_version = verifica_actualizacion_sistema(Globales.var_detalle_sistema.Trim());
            if (ret_verifica_version == -1)
            {
                return false;
            }
            if (ret_verifica_version == 0)
            {
                return true;
            }
            if (ret_verifica_version == 1)
            {
                // Finds the form named "main" and, if it is a RadForm, turns its title bar into a
                // large centred notice and removes the window buttons while the update runs.
                for (Int32 vease = 0; vease < Application.OpenForms.Count; vease++)
                {
                    if (Application.OpenForms[vease].Name.Trim() == "main")
                    {
                        if (Application.OpenForms[vease] is RadForm)
                        {
                            RadForm accede_formulario = (RadForm)Application.OpenForms[vease];
                            accede_formulario.FormElement.TitleBar.MinSize = new System.Drawing.Size(accede_formulario.Width, 100);
                            accede_formulario.FormElement.TitleBar.Font = new Font("Arial", 14, FontStyle.Bold);
                            accede_formulario.MaximizeBox = false;
                            accede_formulario.MinimizeBox = false;
                            accede_formulario.ControlBox = false;
                            accede_formulario.FormElement.TitleBar.TitlePrimitive.StretchHorizontally = true;
                            accede_formulario.FormElement.TitleBar.TitlePrimitive.TextAlignment = ContentAlignment.MiddleCenter;
                            accede_formulario.Text = "ACTUALIZANDO EL SISTEMA, ESTE PROCESO PUEDE TARDAR UN TIEMPO PROLONGADO, AGUARDE Y NO APAGUE LA MAQUINA...";
                        }
                    }
                }
                Application.DoEvents();
                // The await inside descarga_nueva_version resumes through the WinForms message
                // loop, so the task is polled every 100 ms with DoEvents in between instead of
                // being blocked on. This also lets progress events repaint the status bar.
                Task regresa33 = descarga_nueva_version(Globales.var_detalle_sistema.Trim());
                while (regresa33.Wait(100) == false) Application.DoEvents();
                Application.DoEvents();
                // Download exceptions are caught inside the task, so failure is signalled only
                // through this field and not through the task.
                if (finalizo_descarga == -1)
                {
                    return false;
                }
                bool regresa34 = descomprime_nueva_version();
                if (regresa34 == false)
                {
                    return false;
                }
                try
                {
                    // The archive is removed after extraction, leaving only the unpacked files
                    // next to the updater.
                    File.Delete(var_ruta_actualizacion_sistema + @"\update.zip");
                    string acumula_parametros;
                    if (var_actualizar_todo == true)
                    {
                        acumula_parametros = "1";
                    }
                    else
                    {
                        acumula_parametros = "0";
                    }
                    // Example: for executable sistema.exe in folder D with actualizar_todo true,
                    // the line is "sistema.exe|D|1".
                    string busca_parametros = busca_nombre_archivo_exe + "|" + busca_directorio + "|" + acumula_parametros;

                    // An old file is deleted first because AppendAllText would otherwise add to
                    // its existing content.
                    if (System.IO.File.Exists(var_ruta_actualizacion_sistema + @"\" + "parameters.dat") == true)
                    {
                        System.IO.File.Delete(var_ruta_actualizacion_sistema + @"\" + "parameters.dat");
                    }
                    System.IO.File.AppendAllText(var_ruta_actualizacion_sistema + @"\" + "parameters.dat", busca_parametros);
                    // Starts the extracted updater with a fixed argument, then returns false so
                    // the caller stops the current program.
                    Process.Start(var_ruta_actualizacion_sistema + @"\complemento_actualizaciones.exe", "holachau123456");
                    return false;
                }
                catch (Exception ex)
                {
                    funciones_publicas.mensaje_error(ex.Message, "");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Deletes the whole download container first, so leftovers from earlier runs are cleared
        /// on every check. An unopened connection returns 0, so an unreachable update server does
        /// not block startup.
        /// </summary>
        public Int32 verifica_actualizacion_sistema(string par_detalle_sistema)
        {
            try
            {
                string busca_version = funciones_publicas.obtiene_version_aplicacion();
                var_ruta_descarga_actualizaciones_contenedora = funciones_publicas.lee_registro("ruta_descarga_actualizaciones_contenedora").Trim();
                var_ruta_actualizacion_sistema = var_ruta_descarga_actualizaciones_contenedora + @"\" + par_detalle_sistema.Trim();
                if (Directory.Exists(var_ruta_descarga_actualizaciones_contenedora) == true)
                {
                    Directory.Delete(var_ruta_descarga_actualizaciones_contenedora, true);
                }
                Int64 busca_id_sistema;
                // If parsing fails, TryParse leaves the value at 0, so the query then looks for
                // id_sistema = 0.
                Int64.TryParse(Globales.var_id_sistema.Trim(), out busca_id_sistema);
                // Switches to the updates database named in the registry. Closing brackets are
                // doubled so the name stays inside the bracketed identifier.
                string ordena_sql = ""
                + "SET DATEFORMAT dmy "
                + "use [" + funciones_publicas.lee_registro("base_sql_actualizaciones").Replace("]", "]]") + "] "
                + "select datos_sistemas.* "
                + "from "
                + "datos_sistemas "
                + "where "
                + "datos_sistemas.id_sistema = " + busca_id_sistema.ToString();
                System.Data.SqlClient.SqlConnection conexion1 = funciones_publicas.abre_sql(true, funciones_publicas.lee_registro("url_servidor_sql_actualizaciones"), "");
                if (conexion1 == null)
                {
                    return 0;
                }
                if (conexion1.State != System.Data.ConnectionState.Open)
                {
                    return 0;
                }
                DataTable regresa0 = funciones_publicas.libcon1_a_datatable(conexion1, ordena_sql, true);
                conexion1.Close();
                if (regresa0.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay datos en la tabla de actualizaciones de sistemas", "");
                    return -1;
                }
                #region comparacion
                // Versions are compared as integers after the dots are removed. For example,
                // installed "1.2.10" becomes 1210 and a server value of "1.3.1" becomes 131, so
                // 1210 >= 131 returns 0. Non-numeric text throws and ends in the catch, which
                // returns -1.
                Int32 numeroEntero_actual = Convert.ToInt32(busca_version.Trim().Replace(".", ""));
                Int32 numberEntero_nuevo = Convert.ToInt32(regresa0.Rows[0]["version"].ToString().Trim().Replace(".", ""));
                var_actualizar_todo = Convert.ToBoolean(regresa0.Rows[0]["actualizar_todo"]);
                if (numeroEntero_actual >= numberEntero_nuevo)
                {
                    return 0;
                }
                #endregion
                return 1;
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message.Trim(), "");
                return -1;
            }
        }
        /// <summary>
        /// Builds the URL as server/detail/update.zip and saves the file into
        /// var_ruta_actualizacion_sistema. Any exception sets finalizo_descarga to -1 and shows a
        /// message, and the task still completes normally.
        /// </summary>
        private async Task descarga_nueva_version(string par_detalle_sistema)
        {
            try
            {
                Directory.CreateDirectory(var_ruta_descarga_actualizaciones_contenedora);
                Directory.CreateDirectory(var_ruta_actualizacion_sistema);

                WebClient wc = new WebClient();
                wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(descarga_zip_finalizada);
                wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(cambio_progreso_descargando_zip);
                string busca_url = var_url_servidor_web_actualizaciones + @"/" + par_detalle_sistema + @"/" + "update.zip";
                await wc.DownloadFileTaskAsync(new Uri(busca_url), var_ruta_actualizacion_sistema + @"\update.zip");
                // Reached only when the download did not throw.
                wc.Dispose();
            }
            catch (Exception ex)
            {
                finalizo_descarga = -1;
                funciones_publicas.mensaje_error(ex.Message, "Decarga actualización");
            }
        }
        /// <summary>
        /// Runs for each progress report and sends the bar range 0–100 and the current percentage
        /// to the status bar.
        /// </summary>
        void cambio_progreso_descargando_zip(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                Int32 numero_porcentaje = e.ProgressPercentage;
                if (var_porcentaje_ingresado != numero_porcentaje)
                {
                    var_porcentaje_ingresado = numero_porcentaje;
                    funciones_publicas.accede_barra_de_estado(0, 100, numero_porcentaje, numero_porcentaje, "DESCARGANDO ACTUALIZACIONES " + numero_porcentaje.ToString() + " %");
                }
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "cambio_progreso_descargando_zip");
            }
        }
        /// <summary>
        /// Runs when the download ends. It resets the progress tracking and the status bar, and
        /// records 1 unless the download was cancelled.
        /// </summary>
        void descarga_zip_finalizada(object sender, AsyncCompletedEventArgs e)
        {
            var_porcentaje_ingresado = 0;
            if (e.Cancelled == true)
            {
                MessageBox.Show("la descarga ha sido cancelada");
                finalizo_descarga = -1;
            }
            else
            {
                funciones_publicas.accede_barra_de_estado(0, 100, 0, 0, "DESCARGANDO ACTUALIZACIONES 0%");
                finalizo_descarga = 1;
            }
        }
        /// <summary>
        /// Unpacks update.zip into its own folder. On any failure, such as a damaged archive or an
        /// entry that already exists there, it shows the error and returns false.
        /// </summary>
        bool descomprime_nueva_version()
        {
            try
            {
                ZipFile.ExtractToDirectory(var_ruta_actualizacion_sistema + @"\update.zip", var_ruta_actualizacion_sistema);
                return true;
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "Descomprime actualización");
                return false;
            }
        }
        /// <summary>
        /// Returns true when no script applies or the script text is empty, and false when the
        /// check fails. Otherwise it passes through the result of compiling and running the script.
        /// </summary>
        public bool procesa_scripts()
        {
            DataTable busca_version_actual_script;
            string busca_version_escript;
            Int32 ret_script_existe = verifica_actualizacion_script(Globales.var_detalle_sistema.Trim(), out busca_version_actual_script, out busca_version_escript);
            if (ret_script_existe == -1)
            {
                return false;
            }
            if (ret_script_existe == 0)
            {
                return true;
            }
            if (ret_script_existe == 1)
            {
                // Only the first row returned for this system is used.
                string busca_script = busca_version_actual_script.Rows[0]["script"].ToString().Trim();
                if (busca_script == "")
                {
                    return true;
                }
                // The registry's download container path is passed to the script runner as the
                // script origin.
                string origen_script = funciones_publicas.lee_registro("ruta_descarga_actualizaciones_contenedora").ToString().Trim();
                funciones_privadas funciones_privadas = new funciones_privadas();
                string busca_usuario = funciones_publicas.lee_recursos("usuario_sql").ToString().Trim();
                string busca_pass = funciones_publicas.lee_recursos("key_sql").ToString().Trim();
                string tablas_usadas = funciones_privadas.concatena_base_datos_para_parametros();
                funciones_script funciones_script = new funciones_script();
                bool regresa33 = funciones_script.compila_y_ejecuta_script(busca_version_escript, busca_script, origen_script, busca_usuario, busca_pass, tablas_usadas);
                if (regresa33 == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// For every result other than 1, both out values are null and "". The method returns 0
        /// when the connection is not open or the configured script version is current, and -1 on
        /// no rows or an exception.
        /// </summary>
        public Int32 verifica_actualizacion_script(string par_detalle_sistema, out DataTable ret_datatable_scripts,out string ret_version_escript)
        {
            try
            {
                string busca_version = funciones_publicas.lee_configuracion_sistema("version_script").ToString().Trim();
                Int64 busca_id_sistema;
                Int64.TryParse(Globales.var_id_sistema.Trim(), out busca_id_sistema);
                string ordena_sql = ""
                + "SET DATEFORMAT dmy "
                + "use [" + funciones_publicas.lee_registro("base_sql_actualizaciones").Replace("]", "]]") + "] "
                + "select scripts.* "
                + "from "
                + "scripts "
                + "where "
                + "scripts.id_sistema = " + busca_id_sistema.ToString();
                System.Data.SqlClient.SqlConnection conexion1 = funciones_publicas.abre_sql(true, funciones_publicas.lee_registro("url_servidor_sql_actualizaciones"), "");
                if (conexion1 == null)
                {
                    ret_datatable_scripts = null;
                    ret_version_escript = "";
                    return 0;
                }
                if (conexion1.State != System.Data.ConnectionState.Open)
                {
                    ret_datatable_scripts = null;
                    ret_version_escript = "";
                    return 0;
                }
                DataTable regresa0 = funciones_publicas.libcon1_a_datatable(conexion1, ordena_sql, true);
                conexion1.Close();
                if (regresa0.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay datos en la tabla de scripts", "");
                    ret_datatable_scripts = null;
                    ret_version_escript = "";
                    return -1;
                }
                #region comparacion
                Int32 numeroEntero_actual = Convert.ToInt32(S.I(busca_version.Trim() != "", busca_version.Trim().Replace(".", ""),0));
                // The server's version is turned into an integer the same way, so "2.1" becomes 21
                // for the comparison.
                Int32 numberEntero_nuevo = Convert.ToInt32(regresa0.Rows[0]["version"].ToString().Trim().Replace(".", ""));
                if (numeroEntero_actual >= numberEntero_nuevo)
                {
                    ret_datatable_scripts = null;
                    ret_version_escript = "";
                    return 0;
                }
                #endregion
                ret_datatable_scripts = regresa0;
                // Returns the version with its dots intact, unlike the integer used for the
                // comparison.
                ret_version_escript = regresa0.Rows[0]["version"].ToString().Trim();
                return 1;
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message.Trim(), "");
                ret_datatable_scripts = null;
                ret_version_escript = "";
                return -1;
            }
        }
    }
}
