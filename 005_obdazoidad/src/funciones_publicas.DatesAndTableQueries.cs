/*
 * Helpers for a WinForms application built on Telerik controls, mixing date arithmetic, input
 * validation, SQL Server queries built as text, and creation or lookup of UI elements. The SQL
 * helpers each prefix their text with SET DATEFORMAT dmy and a use statement, then run it through
 * shared helpers such as libins1, libcon1 and libcon1_a_datatable, or their _transaction variants
 * that reuse a caller's SqlCommand. The status-bar pair works as a unit: crea_barra_estado adds a
 * strip named barra_de_estado whose first item is a progress element, and accede_barra_de_estado
 * later finds that strip on the open form named main to update it. Form-visibility helpers search
 * Application.OpenForms by name or by caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Telerik.WinControls;
using Telerik.WinControls.Data;
using Telerik.WinControls.Keyboard;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.RichTextEditor;
using Telerik.WinControls.RichTextEditor.UI;
using Telerik.WinControls.Styles;
using Telerik.WinControls.Themes;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;
using Telerik.WinControls.UI.Export;
using Telerik.WinControls.UI.Localization;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Data;
using Telerik.WinControls.Localization;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Data.OleDb;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using Report = Telerik.Reporting.Report;
using Telerik.ReportViewer.WinForms;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace obdazoidad
{
public partial class funciones_publicas
{
    /// <summary>
    /// Maps 1 to 12 to lowercase Spanish month names, so 3 gives "marzo"; any other value,
    /// including 0 or 13, falls through to an empty string.
    /// </summary>
    public string meses_numero_a_nombre(int par_mes)
    {
        if (par_mes == 1)
        {
            return "enero";
        }
        if (par_mes == 2)
        {
            return "febrero";
        }
        if (par_mes == 3)
        {
            return "marzo";
        }
        if (par_mes == 4)
        {
            return "abril";
        }
        if (par_mes == 5)
        {
            return "mayo";
        }
        if (par_mes == 6)
        {
            return "junio";
        }
        if (par_mes == 7)
        {
            return "julio";
        }
        if (par_mes == 8)
        {
            return "agosto";
        }
        if (par_mes == 9)
        {
            return "septiembre";
        }
        if (par_mes == 10)
        {
            return "octubre";
        }
        if (par_mes == 11)
        {
            return "noviembre";
        }
        if (par_mes == 12)
        {
            return "diciembre";
        }
        return "";
    }
    /// <summary>
    /// DayOfWeek.ToString() yields the English enum name whatever the current culture, so the
    /// switch can compare against fixed English names and return the capitalized Spanish one; for
    /// example, a Wednesday gives "Miércoles". The default branch is only reached for a value
    /// outside the enum.
    /// </summary>
    public string datetime_a_dia_semana(DateTime par_fecha_hora)
    {
        switch (par_fecha_hora.DayOfWeek.ToString().ToLower().Trim())
        {
            case "sunday":
                {
                    return "Domingo";
                }
            case "monday":
                {
                    return "Lunes";
                }
            case "tuesday":
                {
                    return "Martes";
                }
            case "wednesday":
                {
                    return "Miércoles";
                }
            case "thursday":
                {
                    return "Jueves";
                }
            case "friday":
                {
                    return "Viernes";
                }
            case "saturday":
                {
                    return "Sábado";
                }
            default:
                {
                    return "";
                }
        }
    }
    /// <summary>
    /// Returns the trimmed machine name; if reading it throws, the error is shown through
    /// mensaje_error and an empty string is returned, which bloquea_desbloquea_plan_cuentas would
    /// then store as the PC name.
    /// </summary>
    public string obtiene_nombre_pc()
    {
        try
        {
            return Environment.MachineName.Trim();
        }
        catch (Exception EXC1)
        {
            mensaje_error(EXC1.Message, "");
            return "";
        }

    }
    /// <summary>
    /// Returns the trimmed FileVersion of the file that contains the running assembly, as stamped
    /// in its version resource.
    /// </summary>
    public string obtiene_version_aplicacion()
    {
        // The program's own file: under Mono the process's main module is the runtime, which has no
        // file version.
        string path = System.Reflection.Assembly.GetExecutingAssembly().Location.Trim();
        System.Diagnostics.FileVersionInfo.GetVersionInfo(Path.Combine(Environment.SystemDirectory, path));
        System.Diagnostics.FileVersionInfo myFileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
        string VersionNumber = myFileVersionInfo.FileVersion.Trim();

        return VersionNumber.Trim();
    }
    /// <summary>
    /// true inserts a lock row tagged with the current company, fiscal-year id, user id, user name
    /// and this PC's name; false deletes rows that match the same company, user, year and PC name.
    /// A lock taken on another machine is therefore not removed from here. Text values have single
    /// quotes doubled so they fit inside the SQL literals.
    /// </summary>
    public void bloquea_desbloquea_plan_cuentas(bool par_estado)
    {
        SqlConnection CONSQL1 = abre_sql(false, "", "");
        SqlCommand COMSQL1 = crea_command(CONSQL1);

        if (par_estado == true)
        {
            string CONSQLTXT1 = "";
            CONSQLTXT1 += "SET DATEFORMAT dmy ";
            CONSQLTXT1 += "use " + lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " ";
            CONSQLTXT1 += "insert into bloqueo_plan_cuentas ";
            CONSQLTXT1 += "( empresa, id_ejercicio, id_usuario, det_usuario, det_nombre_pc ) ";
            CONSQLTXT1 += "values ";
            CONSQLTXT1 += "( " + Globales.var_id_empresa.ToString().Trim() + ", " + Globales.var_id_ejercicio.ToString().Trim() + ", " + Globales.var_id_usuario.ToString().Trim() + ", '" + Globales.var_det_usuario.Trim().Replace("'", "''") + "', '" + obtiene_nombre_pc().Replace("'", "''") + "' ) ";
            libins1(COMSQL1, CONSQLTXT1);
        }
        else
        {
            string CONSQLTXT1 = "";
            CONSQLTXT1 += "SET DATEFORMAT dmy ";
            CONSQLTXT1 += "use " + lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " ";
            CONSQLTXT1 += "delete from bloqueo_plan_cuentas ";
            CONSQLTXT1 += "where bloqueo_plan_cuentas.empresa = " + Globales.var_id_empresa.ToString() + " and ";
            CONSQLTXT1 += "bloqueo_plan_cuentas.id_usuario = " + Globales.var_id_usuario.ToString().Trim() + " and ";
            CONSQLTXT1 += "bloqueo_plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and ";
            CONSQLTXT1 += "bloqueo_plan_cuentas.det_nombre_pc = '" + obtiene_nombre_pc().Replace("'", "''") + "'";

            libins1(COMSQL1, CONSQLTXT1);
        }

        // The connection comes from abre_sql in this method, so it is closed here once the single
        // statement has run.
        CONSQL1.Close();
    }
    /// <summary>
    /// When MDI children are open, the user is asked to confirm first, and answering No leaves the
    /// application running. Otherwise the process is killed outright, so form closing events and
    /// unsaved-data handlers do not run.
    /// </summary>
    public void proceso_de_cierre(Telerik.WinControls.UI.RadForm par_rad_form)
    {
        if (par_rad_form.MdiChildren.Length != 0)
        {
            if (mensaje_pregunta("Existen modulos abiertos, si cierra el sistema es posible que pierda los datos que haya cargado sin guardar, ¿desea continuar?", "") == System.Windows.Forms.DialogResult.No)
            {
                return;
            }
        }
        try
        {
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
        catch
        {
            // If the first Kill throws, the same call is tried once more from the catch block.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
    }
    /// <summary>
    /// Multiplies every decimal-typed column by -1 in place and returns the same table instance, so
    /// the caller's table is changed too. Columns named in campos_excluidos are skipped after
    /// trimming both names, with a case-sensitive comparison. A table with no rows is returned
    /// untouched. Each cell must convert with Convert.ToDecimal, so a DBNull value makes the call
    /// throw.
    /// </summary>
    public DataTable reemplaza_campos_decimal_por_valor_negativo(DataTable par_datatable_origen, string[] campos_excluidos)
    {
        if (par_datatable_origen.Rows.Count == 0)
        {
            return par_datatable_origen;
        }

        for (int f = 0; f < par_datatable_origen.Columns.Count; f++)
        {
            if (par_datatable_origen.Columns[f].DataType == typeof(decimal))
            {
                bool excluido = false;
                for (int NN2 = 0; NN2 < campos_excluidos.Length; NN2++)
                {
                    string nombre_dt = par_datatable_origen.Columns[f].ColumnName.Trim();
                    string nombre_ex = campos_excluidos[NN2].ToString().Trim();
                    if (nombre_dt == nombre_ex)
                    {
                        excluido = true;
                    }
                }
                if (!excluido)
                {
                    for (int r = 0; r < par_datatable_origen.Rows.Count; r++)
                    {
                        par_datatable_origen.Rows[r][f] = Convert.ToDecimal(par_datatable_origen.Rows[r][f]) * decimal.MinusOne;
                    }
                }
            }
        }
        return par_datatable_origen;
    }
    /// <summary>
    /// The strip and its progress element get fixed names because accede_barra_de_estado finds them
    /// by name and takes BARRA1.Items[0]; the progress element must stay the first item.
    /// </summary>
    public void crea_barra_estado(Telerik.WinControls.UI.RadForm par_rad_form)
    {
        Telerik.WinControls.UI.RadStatusStrip BARRA1 = new Telerik.WinControls.UI.RadStatusStrip();

        BARRA1.Name = "barra_de_estado";
        BARRA1.Dock = DockStyle.Bottom;
        BARRA1.ThemeName = Globales.var_tema;
        Telerik.WinControls.UI.RadProgressBarElement PROGRESO1 = new Telerik.WinControls.UI.RadProgressBarElement();
        PROGRESO1.Name = "barra_de_progreso";
        PROGRESO1.AutoSize = false;
        PROGRESO1.TextOrientation = System.Windows.Forms.Orientation.Horizontal;
        // Width is fixed from the form width at creation time, 50 pixels narrower; a 1024-wide
        // form gives a 974×20 bar that keeps that size if the form is later resized.
        PROGRESO1.Size = new System.Drawing.Size(par_rad_form.Width - 50, 20);
        PROGRESO1.Text = "";
        PROGRESO1.Font = new Font("Arial", 10, FontStyle.Bold);
        BARRA1.Items.AddRange(new Telerik.WinControls.RadItem[] { PROGRESO1 });
        par_rad_form.Controls.Add(BARRA1);

    }
    /// <summary>
    /// Looks up the status strip on the open form named main and sets the range, text and both
    /// values of its first item. If that form is not open, the indexer returns null and the
    /// resulting exception is reported through mensaje_error rather than thrown.
    /// </summary>
    public void accede_barra_de_estado(int par_minimo, int par_maximo, int par_valor_1, int par_valor_2, string par_texto)
    {
        try
        {
            Telerik.WinControls.UI.RadStatusStrip BARRA1 = Application.OpenForms["main"].Controls["barra_de_estado"] as Telerik.WinControls.UI.RadStatusStrip;
            Telerik.WinControls.UI.RadProgressBarElement PROGRESO1 = new Telerik.WinControls.UI.RadProgressBarElement();
            if (BARRA1 != null)
            {
                PROGRESO1 = (Telerik.WinControls.UI.RadProgressBarElement)BARRA1.Items[0];
                if (PROGRESO1 != null)
                {
                    PROGRESO1.Minimum = par_minimo;
                    PROGRESO1.Maximum = par_maximo;
                    PROGRESO1.Text = par_texto;
                    PROGRESO1.Value1 = par_valor_1;
                    PROGRESO1.Value2 = par_valor_2;
                    // DoEvents lets the bar repaint while the caller keeps the UI thread busy in a
                    // long loop; without it the bar would only redraw when the loop ends.
                    Application.DoEvents();
                }
            }
        }
        catch (Exception EXC)
        {
            mensaje_error(EXC.Message.Trim(), "");
        }
    }
    /// <summary>
    /// Reads a host name from the registry through lee_registro and tries to resolve it with DNS.
    /// Success means only that name resolution worked, not that a connection can be opened; any
    /// exception, including a blank name, yields false.
    /// </summary>
    public bool AccesoInternet()
    {
        try
        {
            string URL1 = lee_registro("sitio_web_verificar");
            IPHostEntry i = Dns.GetHostEntry(URL1);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// Builds a column whose Caption equals its name; with par_unico set, the column refuses
    /// duplicate values once it is added to a table.
    /// </summary>
    public DataColumn crea_datacolumn(Type par_tipo_datos, string par_nombre_columna, bool par_solol_ectura, bool par_unico)
    {
        DataColumn NCOL = new DataColumn();
        NCOL.DataType = par_tipo_datos;
        NCOL.ColumnName = par_nombre_columna;
        NCOL.Caption = par_nombre_columna;
        NCOL.ReadOnly = par_solol_ectura;
        NCOL.Unique = par_unico;
        return NCOL;
    }
    /// <summary>
    /// Returns 0 when the length is not 22, 1 when both check digits match and -1 otherwise.
    /// Characters must be digits, or int.Parse throws. The first 8 characters form the bank block
    /// and the remaining 14 the account block; the last digit of each block is its check digit.
    /// </summary>
    public Int32 Valida_cbu(string par_cbu)
    {
        if (par_cbu.Length != 22)
        {
            return 0;
        }

        int[] valores_ponderadores_bancarios = new int[] { 7, 1, 3, 9, 7, 1, 3 };
        int[] valores_ponderadores_cuenta = new int[] { 3, 9, 7, 1, 3, 9, 7, 1, 3, 9, 7, 1, 3 };
        char[] blocks_banco = par_cbu.Substring(0, 8).ToCharArray();
        char[] blocks_cuenta = par_cbu.Substring(8, 14).ToCharArray();

        int banco_producto = 0;
        int cuenta_producto = 0;
        // The loop stops one short of the block length, so the 7 weights cover the first 7 digits
        // and the 8th digit is left to be compared.
        for (int f = 0; f < blocks_banco.Length - 1; f++)
        {
            banco_producto += int.Parse(blocks_banco[f].ToString()) * valores_ponderadores_bancarios[f];
        }
        for (int f = 0; f < blocks_cuenta.Length - 1; f++)
        {
            cuenta_producto += int.Parse(blocks_cuenta[f].ToString()) * valores_ponderadores_cuenta[f];
        }
        // The check value is 10 minus the last decimal digit of the weighted sum. Bank digits
        // 0110599 with weights 7,1,3,9,7,1,3 sum to 75, so the last digit is 5 and the expected
        // check digit is 5. A sum ending in 0 gives 10, which the next lines turn into 0.
        banco_producto = 10 - (int.Parse(banco_producto.ToString().Substring(banco_producto.ToString().Length - 1, 1)));
        cuenta_producto = 10 - (int.Parse(cuenta_producto.ToString().Substring(cuenta_producto.ToString().Length - 1, 1)));

        if (banco_producto == 10)
        {
            banco_producto = 0;
        }
        if (cuenta_producto == 10)
        {
            cuenta_producto = 0;
        }

        if ((cuenta_producto.ToString() == blocks_cuenta[blocks_cuenta.Length - 1].ToString()) && (banco_producto.ToString() == blocks_banco[blocks_banco.Length - 1].ToString()))
        {
            return 1;
        }
        else
        {
            return -1;
        }

    }
    public bool verifica_sintaxis_direccion_email(string par_direccion_email)
    {
        if (Regex.IsMatch(par_direccion_email, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*"))
        {
            if (Regex.Replace(par_direccion_email, @"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*", string.Empty).Length == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Builds a themed progress bar with a fixed size and position; AutoSize is off so the given
    /// width and height are kept.
    /// </summary>
    public Telerik.WinControls.UI.RadProgressBar crea_rad_progressbar(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte)
    {
        Telerik.WinControls.UI.RadProgressBar barra_progreso1 = new RadProgressBar();
        barra_progreso1.Location = new System.Drawing.Point(par_izquierda, par_arriba);
        barra_progreso1.Size = new System.Drawing.Size(par_ancho, par_alto);
        barra_progreso1.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        barra_progreso1.ThemeName = Globales.var_tema;
        barra_progreso1.Name = par_name;
        barra_progreso1.TabIndex = par_tabindex;
        barra_progreso1.ImeMode = System.Windows.Forms.ImeMode.Off;
        barra_progreso1.AutoSize = false;
        return barra_progreso1;
    }
    /// <summary>
    /// Returns the day count for a month, treating any year divisible by 4 as a leap year. February
    /// 2024 gives 29, and a month outside 1 to 12 gives 0.
    /// </summary>
    public int retorna_cantidad_dias_maximos(int par_mes, int par_año)
    {
        if (par_mes == 1 || par_mes == 3 || par_mes == 5 || par_mes == 7 || par_mes == 8 || par_mes == 10 || par_mes == 12)
        {
            return 31;
        }
        else if (par_mes == 4 || par_mes == 6 || par_mes == 9 || par_mes == 11)
        {
            return 30;
        }
        else if (par_mes == 2)
        {
            if (par_año % 4 == 0)
            {
                return 29;
            }
            else
            {
                return 28;
            }
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// Starts at the last day of the month and steps back while the date falls on a Saturday or
    /// Sunday. A month ending on a Sunday returns the day two earlier, which is a Friday. Holidays
    /// are not considered. A month outside 1 to 12 yields day 0, and the DateTime constructor then
    /// throws.
    /// </summary>
    public int retorna_ultimo_dia_habil_mes(int par_mes, int par_año)
    {
        int dia = retorna_cantidad_dias_maximos(par_mes, par_año);
        DateTime fecha = new DateTime();
        while (true)
        {
            fecha = new DateTime(par_año, par_mes, dia);
            if (fecha.DayOfWeek != DayOfWeek.Sunday && fecha.DayOfWeek != DayOfWeek.Saturday)
            {
                break;
            }
            dia -= 1;
        }
        return dia;
    }
    /// <summary>
    /// Compares the Name property, not the caption, of each open form, so any instance with that
    /// name counts. The first match is focused, and the optional message is shown before returning
    /// true.
    /// </summary>
    public bool verifica_modulo_abierto_por_obj_formulario(Telerik.WinControls.UI.RadForm obj_frm_habilitar, string par_titulo_encontrado)
    {
        FormCollection formCollection = Application.OpenForms;
        foreach (Form f1 in formCollection)
        {
            if (f1.Name == obj_frm_habilitar.Name)
            {
                if (par_titulo_encontrado != string.Empty)
                {
                    mensaje_informacion(par_titulo_encontrado, "");
                }
                f1.Focus();
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Matches on the trimmed caption and returns the first such form after focusing it, or null
    /// when none is open; hab_des_form relies on the null to decide whether to open a new window.
    /// </summary>
    public System.Windows.Forms.Form verifica_modulo_abierto_por_titulo_formulario(string par_titulo, string par_titulo_encontrado)
    {
        FormCollection formCollection = Application.OpenForms;
        foreach (Form f1 in formCollection)
        {
            if (f1.Text.Trim() == par_titulo.Trim())
            {
                f1.Focus();
                if (par_titulo_encontrado != string.Empty)
                {
                    mensaje_informacion(par_titulo_encontrado, "");
                }
                return f1;
            }
        }
        return null;
    }
    /// <summary>
    /// With an MDI parent, opening is refused and null is returned if a form with the given caption
    /// is already open; otherwise the form is attached to the parent and shown without blocking.
    /// Without a parent, ShowDialog blocks until the form closes and no caption check is made.
    /// Hiding returns the same form in either mode.
    /// </summary>
    public object hab_des_form(Telerik.WinControls.UI.RadForm obj_frm_mdi, Telerik.WinControls.UI.RadForm obj_frm_habilitar, bool par_estado, string par_titulo)
    {
        //verificamos el modo, si es uno MDI o un ventana independientes
        if (obj_frm_mdi != null)
        {
            if (par_estado)
            {
                //============================================================================
                //verificamos si existe el modulo abierto
                if (verifica_modulo_abierto_por_titulo_formulario(par_titulo, "") != null)
                {
                    return null;
                }
                //============================================================================
                //generamos el acceso
                obj_frm_habilitar.MdiParent = obj_frm_mdi;
                obj_frm_habilitar.Show();
                return obj_frm_habilitar;
            }
            else
            {
                obj_frm_habilitar.Hide();
                return obj_frm_habilitar;
            }
        }
        else
        {
            if (par_estado)
            {
                obj_frm_habilitar.ShowDialog();
                return obj_frm_habilitar;
            }
            else
            {
                obj_frm_habilitar.Hide();
                return obj_frm_habilitar;
            }
        }


    }
    /// <summary>
    /// A blank or all-space string gives false. When the flag is set, '.', ',' and '-' are allowed
    /// at any position and in any number, so "1-2.3" passes. Char.IsDigit also accepts Unicode
    /// decimal digits, not only 0 to 9.
    /// </summary>
    public static Boolean verifica_si_cadena_contiene_todo_digitos(string par_cadena, bool ignora_punto_decimal_coma_y_negativo)
    {
        int n1 = par_cadena.Trim().Length;
        if (n1 == 0)
        {
            return false;
        }

        for (int n2 = 0; n2 < n1; n2++)
        {
            char vchar1 = Convert.ToChar(par_cadena.Substring(n2, 1));
            if (ignora_punto_decimal_coma_y_negativo == true)
            {
                if (vchar1 != '.' && vchar1 != ',' && vchar1 != '-')
                {
                    if (!Char.IsDigit(vchar1))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (!Char.IsDigit(vchar1))
                {
                    return false;
                }
            }

        }

        return true;

    }
    /// <summary>
    /// Opens the workbook through the ACE OLEDB provider with HDR=NO, so the first row is read as
    /// data and the columns get provider-assigned names. Schema rows whose name contains
    /// FilterDatabase are dropped, since they describe autofilter ranges rather than sheets, and
    /// the first remaining table is read in full. If no table remains, CopyToDataTable throws.
    /// </summary>
    public static DataTable ExcelToDataTable(string FileName)
    {
        DataTable dtexcel = null;
        int sheet = 0;
        string cadena_coenxion_excel = @"Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + FileName + ";" + "Extended Properties=\"Excel 12.0;HDR=NO;\"";

        using (OleDbConnection oledbConn = new OleDbConnection(cadena_coenxion_excel))
        {
            oledbConn.Open();
            OleDbCommand cmd = new OleDbCommand();
            OleDbDataAdapter oleda = new OleDbDataAdapter();
            DataSet ds = new DataSet();

            DataTable dt = oledbConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

            string sheetName = string.Empty;
            if (dt != null)
            {
                var tempDataTable = (from dataRow in dt.AsEnumerable()
                                     where
                                     !dataRow["TABLE_NAME"].ToString().Contains("FilterDatabase")
                                     select dataRow).CopyToDataTable();
                dt = tempDataTable;
                sheet = dt.Rows.Count;
                sheetName = dt.Rows[0]["TABLE_NAME"].ToString();
            }
            cmd.Connection = oledbConn;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = "SELECT * FROM [" + sheetName + "]";
            oleda = new OleDbDataAdapter(cmd);
            oleda.Fill(ds, "excelData");
            dtexcel = ds.Tables["excelData"];
            oledbConn.Close();

            return dtexcel;
        }
    }
    /// <summary>
    /// When par_actualiza is set, adds 1 to the field in every row matching the condition, then
    /// returns the maximum of that field over the same rows. For example, a counter at 41 is
    /// updated to 42 and 42 is returned. No rows or a NULL maximum gives 0. par_base is a
    /// configuration key passed to lee_configuracion_sistema, not a database name.
    /// </summary>
    public int obtiene_ultimo_numero_tabla(SqlConnection par_SqlConnection, string par_base, string par_tabla, string par_campo, string par_condicion, bool par_actualiza)
    {
        string CONDICION1 = "";
        if (par_condicion.Trim() != String.Empty)
        {
            CONDICION1 = "where " + par_condicion.Trim();
        }

        if (par_actualiza == true)
        {
            string SQL2 = "SET DATEFORMAT dmy ";
            SQL2 += "use " + lee_configuracion_sistema(par_base.ToString().Trim()) + " ";
            SQL2 += "update " + par_tabla.Trim() + " ";
            SQL2 += "set " + par_campo.Trim() + " = " + par_campo.Trim() + " + 1 ";
            SQL2 += CONDICION1;
            // The update runs on its own command over the caller's connection before the select is
            // issued; no transaction ties the two statements together.
            SqlCommand SQLCOM1 = crea_command(par_SqlConnection);
            libins1(SQLCOM1, SQL2);
        }

        string SQLTXT1 = "SET DATEFORMAT dmy ";
        SQLTXT1 += "use " + lee_configuracion_sistema(par_base).ToString().Trim() + " ";
        SQLTXT1 += "select max(" + par_tabla.Trim() + "." + par_campo.Trim() + ") as ultimo from " + par_tabla.Trim() + " " + CONDICION1;

        DataTable DT = libcon1_a_datatable(par_SqlConnection, SQLTXT1, true);
        if (DT.Rows.Count == 0)
        {
            return 0;
        }
        else
        {
            if (DT.Rows[0]["ultimo"] is DBNull)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(DT.Rows[0]["ultimo"]);
            }

        }




    }
    /// <summary>
    /// Same increment-then-read sequence as obtiene_ultimo_numero_tabla, but both statements run
    /// through the caller's SqlCommand, so they join whatever transaction that command carries.
    /// </summary>
    public int obtiene_ultimo_numero_tabla_transaction(SqlCommand par_sql_command, string par_base, string par_tabla, string par_campo, string par_condicion, bool par_actualiza)
    {
        string CONDICION1 = "";
        if (par_condicion.Trim() != String.Empty)
        {
            CONDICION1 = "where " + par_condicion.Trim();
        }

        if (par_actualiza == true)
        {
            string SQL2 = "SET DATEFORMAT dmy ";
            SQL2 += "use " + lee_configuracion_sistema(par_base.ToString().Trim()) + " ";
            SQL2 += "update " + par_tabla.Trim() + " ";
            SQL2 += "set " + par_campo.Trim() + " = " + par_campo.Trim() + " + 1 ";
            SQL2 += CONDICION1;
            libins1(par_sql_command, SQL2);
        }

        string SQLTXT1 = "SET DATEFORMAT dmy ";
        SQLTXT1 += "use " + lee_configuracion_sistema(par_base).ToString().Trim() + " ";
        SQLTXT1 += "select max(" + par_tabla.Trim() + "." + par_campo.Trim() + ") as ultimo from " + par_tabla.Trim() + " " + CONDICION1;

        DataTable DT = libcon1_a_datatable_transaction(par_sql_command, SQLTXT1);
        if (DT.Rows.Count == 0)
        {
            return 0;
        }
        else
        {
            if (DT.Rows[0]["ultimo"] is DBNull)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(DT.Rows[0]["ultimo"]);
            }

        }




    }
    /// <summary>
    /// Accepts only the ASCII digits 0 to 9 plus ',' and '.', so a minus sign fails. An empty
    /// string runs no iterations and returns true.
    /// </summary>
    public Boolean contiene_todo_numeros(string par_cadena)
    {

        for (int x = 0; x < par_cadena.Trim().Length; x++)
        {
            string valor1 = par_cadena.Substring(x, 1);
            if (valor1 != "1" && valor1 != "2" && valor1 != "3" && valor1 != "4" && valor1 != "5" && valor1 != "6" && valor1 != "7" && valor1 != "8" && valor1 != "9" && valor1 != "0" && valor1 != "," && valor1 != ".")
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Builds a select list of "0 as column" for each column of the table except the excluded ones,
    /// sorted by column name. campos_exceptuar must already be a quoted, comma-separated list such
    /// as 'id','fecha', because it is placed directly inside NOT IN(...). Unlike the numbering
    /// helpers, par_base here is used directly as the database name.
    /// </summary>
    public string obtiene_campos_para_consulta_en_cero_transaction(SqlCommand par_sql_command, string par_base, string par_tabla, string campos_exceptuar)
    {
        string NOMBRE_CAMPOS2 = "";
        string CONDICION_CAMPOS2 = "";

        if (campos_exceptuar != string.Empty)
        {
            CONDICION_CAMPOS2 = "COLUMN_NAME NOT IN(" + campos_exceptuar.Trim() + ") ";
        }



        string SQLTXT2 = "SET DATEFORMAT dmy ";
        SQLTXT2 += "use " + par_base.Trim() + " ";
        SQLTXT2 += "select ORDINAL_POSITION as id, column_name as detalle from INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + par_tabla + "' and " + CONDICION_CAMPOS2 + "order by column_name";

        DataTable DT = libcon1_a_datatable_transaction(par_sql_command, SQLTXT2);
        if (DT.Rows.Count > 0)
        {
            for (int NN2 = 0; NN2 < DT.Rows.Count; NN2++)
            {
                string NOMBRE_CAMPO_TABLA3 = DT.Rows[NN2]["detalle"].ToString().Trim();
                NOMBRE_CAMPOS2 += "0 as " + NOMBRE_CAMPO_TABLA3 + ", " + Environment.NewLine;
            }
            // Each entry ends with ", " and a newline; Trim removes the trailing newline and space
            // so the last character is the comma, which Substring then drops. "0 as a, \n0 as b,
            // \n" becomes "0 as a, \n0 as b".
            NOMBRE_CAMPOS2 = NOMBRE_CAMPOS2.Trim().Substring(0, NOMBRE_CAMPOS2.Trim().Length - 1);
        }

        return NOMBRE_CAMPOS2;

    }
    /// <summary>
    /// Same column discovery as the zero variant, but each column becomes "sum(col) as col", for
    /// use in aggregate queries over the same table.
    /// </summary>
    public string obtiene_campos_para_consulta_con_suma_transaction(SqlCommand par_sql_command, string par_base, string par_tabla, string campos_exceptuar)
    {
        string NOMBRE_CAMPOS2 = "";
        string CONDICION_CAMPOS2 = "";

        if (campos_exceptuar != string.Empty)
        {
            CONDICION_CAMPOS2 = "COLUMN_NAME NOT IN(" + campos_exceptuar.Trim() + ") ";
        }



        string SQLTXT2 = "SET DATEFORMAT dmy ";
        SQLTXT2 += "use " + par_base.Trim() + " ";
        SQLTXT2 += "select ORDINAL_POSITION as id, column_name as detalle from INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + par_tabla + "' and " + CONDICION_CAMPOS2 + "order by column_name";

        DataTable DT = libcon1_a_datatable_transaction(par_sql_command, SQLTXT2);
        if (DT.Rows.Count > 0)
        {
            for (int NN2 = 0; NN2 < DT.Rows.Count; NN2++)
            {
                string NOMBRE_CAMPO_TABLA3 = DT.Rows[NN2]["detalle"].ToString().Trim();
                NOMBRE_CAMPOS2 += "sum(" + NOMBRE_CAMPO_TABLA3 + ") as " + NOMBRE_CAMPO_TABLA3 + ", " + Environment.NewLine;
            }
            NOMBRE_CAMPOS2 = NOMBRE_CAMPOS2.Trim().Substring(0, NOMBRE_CAMPOS2.Trim().Length - 1);
        }

        return NOMBRE_CAMPOS2;

    }
    /// <summary>
    /// Same column discovery, emitting each column aliased to its own name, so the list can be
    /// placed beside the zero or sum variants in union queries with matching column names.
    /// </summary>
    public string obtiene_campos_para_consulta_transaction(SqlCommand par_sql_command, string par_base, string par_tabla, string campos_exceptuar)
    {
        string NOMBRE_CAMPOS2 = "";
        string CONDICION_CAMPOS2 = "";

        if (campos_exceptuar != string.Empty)
        {
            CONDICION_CAMPOS2 = "COLUMN_NAME NOT IN(" + campos_exceptuar.Trim() + ") ";
        }



        string SQLTXT2 = "SET DATEFORMAT dmy ";
        SQLTXT2 += "use " + par_base.Trim() + " ";
        SQLTXT2 += "select ORDINAL_POSITION as id, column_name as detalle from INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + par_tabla + "' and " + CONDICION_CAMPOS2 + "order by column_name";

        DataTable DT = libcon1_a_datatable_transaction(par_sql_command, SQLTXT2);
        if (DT.Rows.Count > 0)
        {
            for (int NN2 = 0; NN2 < DT.Rows.Count; NN2++)
            {
                string NOMBRE_CAMPO_TABLA3 = DT.Rows[NN2]["detalle"].ToString().Trim();
                NOMBRE_CAMPOS2 += NOMBRE_CAMPO_TABLA3 + " as " + NOMBRE_CAMPO_TABLA3 + ", " + Environment.NewLine;
            }
            NOMBRE_CAMPOS2 = NOMBRE_CAMPOS2.Trim().Substring(0, NOMBRE_CAMPOS2.Trim().Length - 1);
        }

        return NOMBRE_CAMPOS2;

    }
    /// <summary>
    /// Minimum and Maximum are assigned before Value so the value is checked against the requested
    /// range rather than the control's default limits. A shared KeyDown handler is attached to
    /// every spin editor created here.
    /// </summary>
    public RadSpinEditor crea_rad_spineditor(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, decimal par_valor, decimal par_minimo, decimal par_maximo, int par_decimales, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte, bool par_habilita_separador_miles, System.Windows.Forms.HorizontalAlignment par_alineacion_texto, bool par_mostrar_botones_arriba_abajo = false)
    {
        Telerik.WinControls.UI.RadSpinEditor spin1 = new RadSpinEditor();
        spin1.Name = par_name;
        spin1.AutoSize = false;
        spin1.ShowUpDownButtons = par_mostrar_botones_arriba_abajo;
        spin1.Location = new System.Drawing.Point(par_izquierda, par_arriba);
        spin1.Size = new System.Drawing.Size(par_ancho, par_alto);
        spin1.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        spin1.ThemeName = Globales.var_tema;
        spin1.TabIndex = par_tabindex;
        spin1.Minimum = par_minimo;
        spin1.Maximum = par_maximo;
        spin1.Value = par_valor;
        spin1.ImeMode = System.Windows.Forms.ImeMode.Off;
        spin1.DecimalPlaces = par_decimales;
        spin1.ThousandsSeparator = par_habilita_separador_miles;
        spin1.TextAlignment = par_alineacion_texto;
        spin1.KeyDown += new KeyEventHandler(General_KeyDown_RadSpinEditor);
        return spin1;
    }
    /// <summary>
    /// The caller chooses the visibility of each scrollbar; by default both stay hidden, so content
    /// beyond the panel's size cannot be scrolled to.
    /// </summary>
    public RadScrollablePanel crea_radscrollbarpanel(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, ScrollState par_ScrollState_vertical = ScrollState.AlwaysHide, ScrollState par_ScrollState_horizontal = ScrollState.AlwaysHide)
    {
        RadScrollablePanel RADSCROLLPANEL1 = new RadScrollablePanel();
        RADSCROLLPANEL1.AutoSize = false;
        RADSCROLLPANEL1.Location = new System.Drawing.Point(par_izquierda, par_arriba);
        RADSCROLLPANEL1.Size = new System.Drawing.Size(par_ancho, par_alto);
        RADSCROLLPANEL1.ThemeName = Globales.var_tema;
        RADSCROLLPANEL1.Name = par_name;
        RADSCROLLPANEL1.AutoSize = false;
        RADSCROLLPANEL1.TabIndex = par_tabindex;
        RADSCROLLPANEL1.HorizontalScrollBarState = par_ScrollState_horizontal;
        RADSCROLLPANEL1.VerticalScrollBarState = par_ScrollState_vertical;
        return RADSCROLLPANEL1;
    }
    /// <summary>
    /// Gives the whole years and remaining months from the document month to the current month,
    /// borrowing a year when the month difference is negative. From 11/2023 to 3/2024: years 1 and
    /// months -8, which becomes years 0 and months 12 - 8 = 4.
    /// </summary>
    public void años_meses_dif(int año_actual, int mes_actual, int año_doc, int mes_doc, out int año_retornar, out int mes_retornar)
    {

        int AñoDif = año_actual - año_doc;
        int MesDif = mes_actual - mes_doc;

        año_retornar = 0;
        mes_retornar = 0;
        if (MesDif < 0)
        {
            AñoDif -= 1;
            MesDif = 12 - (MesDif * -1);
        }
        año_retornar = AñoDif;
        mes_retornar = MesDif;
    }
    /// <summary>
    /// Reads fixed positions: day from characters 0 to 1, month from 3 to 4, year from 6 to 9, so
    /// "05/03/2024" is 5 March 2024. Separator characters are not checked, and shorter strings or
    /// invalid dates throw.
    /// </summary>
    public DateTime convierte_date_string_a_datetime(string fecha)
    {
        int D1 = Convert.ToInt32(fecha.Substring(0, 2));
        int M1 = Convert.ToInt32(fecha.Substring(3, 2));
        int A1 = Convert.ToInt32(fecha.Substring(6, 4));

        DateTime c = new DateTime(A1, M1, D1);
        return c;
    }
    /// <summary>
    /// Opens its own connection and reports only whether the select returned any row. Errors are
    /// shown through mensaje_error and reported as false, so a failed query cannot be told apart
    /// from an empty result.
    /// </summary>
    public Boolean verifica_existencia_datos(string par_base, string par_tabla, string par_condicion)
    {
        try
        {
            string CONDICION1 = "";
            if (par_condicion.Trim() != String.Empty)
            {
                CONDICION1 = "where " + par_condicion.Trim();
            }
            string SQL2 = "SET DATEFORMAT dmy ";
            SQL2 += "use " + par_base.Trim() + " ";
            SQL2 += "select * from " + par_tabla.Trim() + " " + CONDICION1;
            SqlConnection SQLCON1 = abre_sql(false, "", "");
            SqlDataReader LEC1 = libcon1(SQLCON1, SQL2);
            Boolean IhaveData = LEC1.HasRows;
            // The reader is closed before its connection so the connection is released for reuse.
            LEC1.Close();
            SQLCON1.Close();
            return IhaveData;
        }
        catch (Exception EXC1)
        {
            mensaje_error(EXC1.Message.Trim(), "");
            return false;
        }

    }
    /// <summary>
    /// Always appends "where", so par_condicion must not be empty here, unlike the non-transaction
    /// version. Errors are not caught and reach the caller, which can then roll back its
    /// transaction.
    /// </summary>
    public Boolean verifica_existencia_datos_transaction(SqlCommand par_sql_command, string par_base, string par_tabla, string par_condicion)
    {
        string SQL2 = "SET DATEFORMAT dmy ";
        SQL2 += "use " + par_base.Trim() + " ";
        SQL2 += "select * from " + par_tabla.Trim() + " where " + par_condicion.Trim();

        SqlDataReader LEC1 = libcon1_transaction(par_sql_command, SQL2);
        Boolean IhaveData = LEC1.HasRows;
        // A SqlCommand's connection cannot serve a second query while this reader is open, so it
        // must be closed before the caller runs the next statement on the same command.
        LEC1.Close();

        return IhaveData;


    }

}
}
