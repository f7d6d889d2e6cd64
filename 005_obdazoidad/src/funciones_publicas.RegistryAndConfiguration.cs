/*
 * Builds preconfigured Telerik grid columns and menus, keeps per-system settings under the current
 * user's registry, creates SQL Server databases and adds missing configuration columns, and keeps
 * an in-memory configuration row in step with the database. Every registry helper roots its path
 * at a subkey built from Globales.var_detalle_sistema, and actualiza_configuracion_sistema reads
 * the target database name from the registry value "base_configuracion" before it writes.
 * lee_configuracion_sistema looks in row 0 of Globales.obj_datatable_configuracion first and only
 * then falls back to a reflective call into funciones_privadas. Smaller helpers split text into
 * lines, turn Enter into Tab, fetch NTP time, convert between DataTable and XML, ping hosts and
 * find the entry assembly's folder. Most methods catch their own exceptions and return sentinel
 * values such as "", -1, false, null or 1900-01-01 instead of throwing.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Net.Sockets;

namespace obdazoidad
{
public partial class funciones_publicas
{

    //************************************************ DATOS SISTEMA VARIOS ********************************

    public GridViewMaskBoxColumn crea_gridviewmaskboxcolumn(string par_name, ContentAlignment text_alignment, string par_header_text, string par_fieldname, ContentAlignment par_header_alignment, int par_ancho, Telerik.WinControls.UI.MaskType par_mask_type, string par_Mask, string par_format_string)
    {
        // ReadOnly and AllowResize are forced to true and false at the end, so a caller that needs
        // an editable or resizable column must change them after this returns; Mask and MaskType
        // govern editing input while FormatString governs how the stored value is shown.
        GridViewMaskBoxColumn masked_box_column_crea = new GridViewMaskBoxColumn();
        masked_box_column_crea.Name = par_name;
        masked_box_column_crea.HeaderText = par_header_text;
        masked_box_column_crea.FieldName = par_fieldname;
        masked_box_column_crea.HeaderTextAlignment = par_header_alignment;
        masked_box_column_crea.Width = par_ancho;
        masked_box_column_crea.TextAlignment = text_alignment;
        masked_box_column_crea.MaskType = par_mask_type;
        masked_box_column_crea.Mask = par_Mask;
        masked_box_column_crea.FormatString = par_format_string;
        masked_box_column_crea.AllowResize = false;
        masked_box_column_crea.ReadOnly = true;
        return masked_box_column_crea;
    }

    /// <summary>
    /// Same property pattern as the masked column minus the mask settings: a fixed-width, read-only
    /// check box bound to par_fieldname.
    /// </summary>
    public GridViewCheckBoxColumn crea_gridviewcheboxboxcolumn(string par_name, ContentAlignment text_alignment, string par_header_text, string par_fieldname, ContentAlignment par_header_alignment, int par_ancho)
    {
        GridViewCheckBoxColumn masked_box_column_crea = new GridViewCheckBoxColumn();

        masked_box_column_crea.Name = par_name;
        masked_box_column_crea.HeaderText = par_header_text;
        masked_box_column_crea.FieldName = par_fieldname;
        masked_box_column_crea.HeaderTextAlignment = par_header_alignment;
        masked_box_column_crea.Width = par_ancho;
        masked_box_column_crea.TextAlignment = text_alignment;
        masked_box_column_crea.AllowResize = false;
        masked_box_column_crea.ReadOnly = true;
        return masked_box_column_crea;
    }

    /// <summary>
    /// Binds a lookup DataTable so the grid field stores the var_campo_codigo value while the cell
    /// shows the matching var_campo_detalle text; nearly every user interaction on the column
    /// (filter, group, sort, reorder, resize, search) is switched off.
    /// </summary>
    public GridViewComboBoxColumn crea_GridViewComboBoxColumn(string par_name, ContentAlignment par_text_alignment, string par_header_text, string par_fieldname, ContentAlignment par_header_alignment, int par_ancho, DataTable par_datatable, string var_campo_codigo, string var_campo_detalle, string par_texto_vacio)
    {
        GridViewComboBoxColumn cb = new GridViewComboBoxColumn();
        cb.Name = par_name;
        cb.AllowFiltering = false;
        cb.AllowGroup = false;
        cb.AllowHide = false;
        cb.AllowNaturalSort = false;
        cb.AllowReorder = false;
        cb.AllowResize = false;
        cb.AllowSearching = false;
        cb.AllowSort = false;
        cb.AutoCompleteMode = AutoCompleteMode.None;
        cb.AutoEllipsis = false;
        cb.AutoFilterDelay = 0;
        cb.AutoSizeMode = Telerik.WinControls.UI.BestFitColumnMode.DisplayedCells;
        cb.WrapText = false;
        cb.HeaderText = par_header_text;
        cb.FieldName = par_fieldname;
        cb.HeaderTextAlignment = par_header_alignment;
        cb.TextAlignment = par_text_alignment;
        cb.Width = par_ancho;
        cb.AllowResize = false;
        cb.DataSource = par_datatable;
        cb.ValueMember = var_campo_codigo;
        cb.DisplayMember = var_campo_detalle;
        // DropDownList restricts the cell to items in par_datatable; free text cannot be typed.
        cb.DropDownStyle = RadDropDownStyle.DropDownList;
        // Trim is called on par_texto_vacio, so a null argument throws NullReferenceException;
        // callers must pass at least an empty string.
        cb.NullValue = par_texto_vacio.Trim(); //-----> aqui cambie para que no me recargue la fila cuando el id es = a NULL
        cb.SyncSelectionWithText = true;
        cb.WrapText = false;
        return cb;
    }

    /// <summary>
    /// Format and CustomFormat drive the picker editor, while FormatString drives the text shown in
    /// the cell; unlike the other column builders this one leaves ReadOnly untouched.
    /// </summary>
    public GridViewDateTimeColumn crea_GridViewDateTimeColumn(string par_name, ContentAlignment text_alignment, string par_header_text, string par_fieldname, ContentAlignment par_header_alignment, int par_ancho, System.Windows.Forms.DateTimePickerFormat par_formato_fecha, string par_custom_format, string par_format_string)
    {
        GridViewDateTimeColumn grid_view_date_time = new GridViewDateTimeColumn();
        grid_view_date_time.Name = par_name;
        grid_view_date_time.HeaderText = par_header_text;
        grid_view_date_time.FieldName = par_fieldname;
        grid_view_date_time.HeaderTextAlignment = par_header_alignment;
        grid_view_date_time.Width = par_ancho;
        grid_view_date_time.TextAlignment = text_alignment;
        grid_view_date_time.AllowResize = false;
        grid_view_date_time.Format = par_formato_fecha;
        grid_view_date_time.CustomFormat = par_custom_format;
        grid_view_date_time.FormatString = par_format_string;
        return grid_view_date_time;
    }

    //lee_registro(tipo llave)
    public string lee_registro(string par_key)
    {
        // Starts as "" so a missing subkey returns an empty string rather than null; each system
        // name in Globales.var_detalle_sistema gets its own subkey under SOFTWARE.
        string key = "";

        try
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\norvetro\\" + Globales.var_detalle_sistema.Trim());

            if (rk != null)
            {
                // The "" default means a missing value also yields ""; non-string values such as
                // DWORDs are turned into text by ToString.
                key = rk.GetValue(par_key, "", RegistryValueOptions.None).ToString().Trim();
                rk.Close();
            }

            return key;
        }
        catch (Exception e)
        {
            mensaje_error(e.Message, "");
            return "";
        }
    }

    public string[] lee_registro_matriz(string par_key)
    {
        // Stays null when the subkey or the value is missing; callers must test for null before
        // using the array.
        string[] key = null;

        try
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\norvetro\\" + Globales.var_detalle_sistema.Trim());

            if (rk != null)
            {
                // GetValue gives null for a missing name, and the cast of null yields null; a
                // value of another kind (for example a plain string) makes the cast throw
                // InvalidCastException, which is reported and null is returned.
                key = (string[])rk.GetValue(par_key.Trim());
                rk.Close();
            }

            return key;
        }
        catch (Exception e)
        {
            mensaje_error(e.Message, "");
            return key;
        }
    }

    //escribe_registro(tipo llave, valor llave)
    public void escribe_registro(string key, string valor, bool par_sobre_escribe = false)
    {
        // Without par_sobre_escribe, a value is only written when the stored one is missing or
        // blank, so an existing "abc" stays "abc"; with par_sobre_escribe true it is always
        // replaced.
        String key_busqueda = "SOFTWARE\\norvetro\\" + Globales.var_detalle_sistema.Trim();

        try
        {
            // The first open is read-only and only used to read the current value; CreateSubKey
            // makes sure the subkey exists so the later writable open does not return null.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(key_busqueda);
            if (rk == null)
            {
                rk = Registry.CurrentUser.CreateSubKey(key_busqueda);
            }

            // The stored value is trimmed, so a value of only spaces counts as empty and will be
            // overwritten.
            string dato = rk.GetValue(key, "", RegistryValueOptions.None).ToString().Trim();
            rk.Close();

            if (par_sobre_escribe == false)
            {
                if (dato.Trim() == string.Empty)
                {
                    // The key is reopened with writable true because SetValue on the read-only
                    // handle would fail.
                    RegistryKey obj_rk = Registry.CurrentUser.OpenSubKey(key_busqueda, true);
                    obj_rk.SetValue(key, valor, RegistryValueKind.String);
                    obj_rk.Close();
                }
            }
            else
            {
                RegistryKey obj_rk = Registry.CurrentUser.OpenSubKey(key_busqueda, true);
                obj_rk.SetValue(key, valor, RegistryValueKind.String);
                obj_rk.Close();
            }
        }
        catch (Exception e)
        {
            mensaje_error(e.Message, "");
        }
    }

    public void escribe_registro_matriz(string key, string[] valor)
    {
        // There is no overwrite option: the array is written only when no array is stored yet or
        // the stored one has zero entries.
        string key_busqueda = "SOFTWARE\\norvetro\\" + Globales.var_detalle_sistema.Trim();

        try
        {

            RegistryKey rk = Registry.CurrentUser.OpenSubKey(key_busqueda);
            if (rk == null)
            {
                rk = Registry.CurrentUser.CreateSubKey(key_busqueda);
            }

            // The handle is closed before lee_registro_matriz opens its own; if the existing value
            // is not a multi-string, that read reports the cast error and returns null, so the new
            // array is written over it.
            rk.Close();
            String[] dato = lee_registro_matriz(key);

            if (dato == null)
            {
                RegistryKey obj_rk = Registry.CurrentUser.OpenSubKey(key_busqueda, true);
                obj_rk.SetValue(key, valor, RegistryValueKind.MultiString);
                obj_rk.Close();
            }
            else
            {
                if (dato.Length == 0)
                {
                    RegistryKey obj_rk = Registry.CurrentUser.OpenSubKey(key_busqueda, true);
                    obj_rk.SetValue(key, valor, RegistryValueKind.MultiString);
                    obj_rk.Close();
                }
            }
        }

        catch (Exception e)

        {
            mensaje_error(e.Message, "");
        }
    }

    //-----------------------------------------------------MENU--------------------------------

    public RadMenu crea_rad_menu(string par_name, Orientation par_orientacion, bool par_menu_principal)
    {
        // Only sets identity, layout and main-menu flag; items and hosting on a form are left to
        // the caller.
        RadMenu menu = new RadMenu();
        menu.Name = par_name;
        menu.AutoSize = true;
        menu.Orientation = par_orientacion;
        menu.IsMainMenu = par_menu_principal;

        return menu;
    }

    public RadMenuItem crea_rad_menu_item(string par_name, string par_titulo, bool par_checkonclick, Font par_fuente, Orientation par_orientacion)
    {

        // TextOrientation takes the same Orientation enum as the menu itself, so vertical text is
        // chosen per item.
        RadMenuItem menu_item = new RadMenuItem();
        menu_item.Name = par_name;
        menu_item.Text = par_titulo;
        menu_item.CheckOnClick = par_checkonclick;
        menu_item.Font = par_fuente;
        menu_item.TextOrientation = par_orientacion;

        return menu_item;
    }
    //-----------------------------------------------------------------
    public string[] separa_cadena_en_dos_lineas(string par_cadena_sep, int par_largo)
    {
        // Packs space-separated words into up to three slots, each kept shorter than par_largo
        // counting one trailing space per word. Example with par_largo 10 and "uno dos tres
        // cuatro": "uno " (4), "uno dos " (8), then "tres" would reach 13 so it opens slot 1 as
        // "tres " (5), and "cuatro" would reach 12 so slot 2 gets "cuatro ".
        char[] caracter_separador = { ' ' };
        string cadena_sep = par_cadena_sep.Trim();
        string[] retorno = new string[3];
        string[] cadena_dividida;

        retorno[0] = "";
        retorno[1] = "";
        retorno[2] = "";

        // Empty or all-blank input returns three empty strings, never null.
        if (cadena_sep == string.Empty) { return retorno; }   // si la cadena a dividir es vacia salgo!

        // Splitting on a single space leaves empty entries for runs of spaces; each one still adds
        // 1 to the running length and an extra space to the slot.
        cadena_dividida = cadena_sep.Split(caracter_separador);

        int acum_largo = 0;
        int i = 0;    // indice para recorrer el array de la cadena a seccionar
        int j = 0;   // indice par apuntar al array de retorno

        while (i < cadena_dividida.Length)
        {
            // Strict less-than keeps each slot below par_largo; if the very first word is too
            // long, slot 0 stays empty and the word lands in slot 1 on its own.
            if ((acum_largo + (cadena_dividida[i].Trim()).Length + 1) < par_largo)   // aqui saco el + 1 ya que el largo de cada campo a imprimir es mas 1 que la cantidad de caracteres que lo conforman (por el espacio entre cada palabra)
            {
                acum_largo = acum_largo + ((cadena_dividida[i].Trim()).Length + 1);
                retorno[j] = retorno[j] + (cadena_dividida[i].Trim()) + " ";
            }
            else
            {
                j = j + 1;
                // Once a fourth slot would be needed, the loop stops and all remaining words are
                // dropped.
                if (j >= 3) { break; }
                acum_largo = (cadena_dividida[i].Trim()).Length + 1;
                retorno[j] = retorno[j] + (cadena_dividida[i].Trim()) + " ";
            }
            i = i + 1;
        }

        // validaciones finales
        if (retorno[1].Length > par_largo)
        {
            // Only slot 1 is cut to par_largo; a single long word in slot 0 or slot 2 is returned
            // whole.
            retorno[1] = retorno[1].Substring(0, par_largo);
        }

        return retorno;
    }
    //------------------------------------------------------

    //********************************************** VALIDACIONES EN CONTROLES *****************************

    public void General_KeyDown(object sender, KeyEventArgs e)
    {
        // Simulating Tab moves focus to the next control in tab order; the Enter key itself is not
        // suppressed here, so the control still receives it.
        if (e.KeyCode == Keys.Enter)
        {
            SendKeys.Send("{TAB}");
        }
    }

    public void General_KeyDown_RadSpinEditor(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            // Suppressing the key press keeps the spin editor from handling Enter, so only the
            // simulated Tab takes effect.
            e.SuppressKeyPress = true;
            SendKeys.Send("{TAB}");
        }
    }

    public void General_KeyDown_RadDateTimePicker(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Enter)
        {
            e.SuppressKeyPress = true;
            RadDateTimePicker _this = (RadDateTimePicker)sender;
            SendKeys.Send("{TAB}");
        }
    }

    public string GetMacAddress()
    {
        // Returns hex digits with no separators for the first interface whose status is Up, in
        // enumeration order; if none is Up the result is empty.
        string macAddresses = string.Empty;
        foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
        {
            if (nic.OperationalStatus == OperationalStatus.Up)
            {
                macAddresses += nic.GetPhysicalAddress().ToString().Trim();
                break;
            }
        }
        return macAddresses;
    }

    public void agrega_datos_datatable_configuracion(DataTable par_datatable, string par_valor_campo_1, string par_valor_campo_2, string par_valor_campo_3, string par_valor_campo_4, string par_valor_campo_5)
    {

        // Values are placed by position, so the table needs five columns in this order; more
        // values than columns makes Rows.Add throw ArgumentException.
        par_datatable.Rows.Add(new Object[] { par_valor_campo_1, par_valor_campo_2, par_valor_campo_3, par_valor_campo_4, par_valor_campo_5 });

    }

    public Int32 crea_base(SqlConnection coneccion_sql, string nombre_bases_datos, string ruta_base)
    {
        // Returns 2 when the database already exists, 1 after the CREATE runs, and -1 on any
        // exception; because verifica_existe_base answers false on its own errors, a failed check
        // leads to a creation attempt.
        if (verifica_existe_base(coneccion_sql, nombre_bases_datos)) { return 2; }

        try
        {
            SqlCommand command_sql = crea_command(coneccion_sql);
            // File paths are ruta_base glued directly to the name, so ruta_base needs a trailing
            // separator: "C:\data\" and "ventas" give "C:\data\ventas.mdf" and
            // "C:\data\ventas_log.ldf"; data starts at 5MB, log at 1MB, both capped at 100MB and
            // growing 10%.
            string cadena_sql = "CREATE DATABASE " + nombre_bases_datos.Trim() + " ON PRIMARY (NAME = " + nombre_bases_datos.Trim() + ", FILENAME = '" + ruta_base.Trim().Replace("'", "''") + nombre_bases_datos.Trim() + ".mdf', SIZE = 5MB, MAXSIZE = 100MB, FILEGROWTH = 10%) LOG ON (NAME = " + nombre_bases_datos.Trim() + "_log, FILENAME = '" + ruta_base.Trim().Replace("'", "''") + nombre_bases_datos.Trim() + "_log.ldf', SIZE = 1MB, MAXSIZE = 100MB, FILEGROWTH = 10%)";
            libins1(command_sql, cadena_sql);

            return 1;
        }

        catch
        {
            return -1;

        }
    }

    private bool verifica_existe_base(SqlConnection coneccion_sql, string nombre_base)
    {
        try
        {
            // Any returned row means a database with that exact name exists, so HasRows alone
            // decides the answer.
            string cadena = "select name from dbo.sysdatabases where name = '" + nombre_base.Trim().Replace("'", "''") + "'";

            SqlDataReader dr_dr_sql = libcon1(coneccion_sql, cadena);

            if (dr_dr_sql.HasRows == true)
            {
                dr_dr_sql.Close();
                return true;
            }
            else
            {
                dr_dr_sql.Close();
                return false;
            }
        }
        catch
        {
            return false;
        }
    }

    public bool verifica_existe_tabla(SqlConnection coneccion_sql, string nombre_base, string nombre_tabla)
    {
        try
        {
            // Each batch here begins with its own use, because a use inside a batch leaves the
            // connection in that database for later commands; the count covers base tables only,
            // so a view with that name does not count.
            string cadena = "SET DATEFORMAT dmy "
                          + "use " + nombre_base.Trim() + " "
                          + "select count(*) as cantidad from information_schema.tables "
                          + "where table_type = 'BASE TABLE' "
                          + "and table_name = '" + nombre_tabla.Trim().Replace("'", "''") + "'";

            SqlDataReader dr_dr_sql = libcon1(coneccion_sql, cadena);

            if (dr_dr_sql.HasRows == true)
            {
                // A count query always returns one row, so the value of cantidad, not HasRows,
                // decides the answer.
                dr_dr_sql.Read();
                if (Convert.ToInt32(dr_dr_sql["cantidad"]) > 0)
                {
                    dr_dr_sql.Close();
                    return true;
                }
                else
                {
                    dr_dr_sql.Close();
                    return false;
                }
            }
        }
        catch
        {
            return false;
        }

        return false;
    }

    private bool verifica_existe_campo(SqlConnection coneccion_sql, string nombre_base, string nombre_tabla, string nombre_campo)
    {
        try
        {
            // Matches by table and column name only, so a table with that name in any schema of
            // the database counts.
            string cadena = "SET DATEFORMAT dmy "
                          + "use " + nombre_base.Trim() + " "
                          + "SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = '" + nombre_tabla.Trim().Replace("'", "''") + "' AND COLUMN_NAME = '" + nombre_campo.Trim().Replace("'", "''") + "'";

            SqlDataReader dr_dr_sql = libcon1(coneccion_sql, cadena);

            if (dr_dr_sql.HasRows == true)
            {
                dr_dr_sql.Close();
                return true;
            }
            else
            {
                dr_dr_sql.Close();
                return false;
            }
        }
        catch
        {
            return false;
        }

    }

    //---------------------------------------------
    // VERIFICA Y CREA SI EXISTEN LOS CAMPOS EN LA BASE DE CONFIGURACION DEL SISTEMA
    public void verifica_y_crea_campos_configuracion_sistema(SqlConnection par_coneccion_sql, string par_base_config, string par_tabla_config, DataTable par_datatable_config)
    {
        // Each row of par_datatable_config must carry nombre_campo, tipo_datos, longitud, escala
        // and valor; only columns missing from the table are touched, so rerunning with the same
        // rows does nothing.
        for (int x = 0; x < par_datatable_config.Rows.Count; x++)
        {
            string var_nombre_campo = par_datatable_config.Rows[x]["nombre_campo"].ToString();
            if (verifica_existe_campo(par_coneccion_sql, par_base_config, par_tabla_config, var_nombre_campo) == false)
            {
                // A missing column is added as NULL, every existing row is then filled with valor,
                // and only then is it altered to not null; altering first would fail on rows still
                // holding NULL.
                string var_alter_crear = ""; // no puedo declarar los 5 alter juntos en una sola linea ya no es compatible con las versiones viejas de sql 2005
                string var_alter_actualizar = "";

                string var_tipo_datos = par_datatable_config.Rows[x]["tipo_datos"].ToString();
                string var_longitud = par_datatable_config.Rows[x]["longitud"].ToString();
                string var_escala = par_datatable_config.Rows[x]["escala"].ToString();
                string par_valor = par_datatable_config.Rows[x]["valor"].ToString();
                string var_alter_not_null = "";

                // Type names are compared exactly after trimming, so "BIT" or "Int" match no
                // branch; bit, text and char values are quoted with apostrophes doubled, while
                // bigint, int and numeric values go in unquoted and must be valid numeric
                // literals.
                if (var_tipo_datos.Trim() == "bit")
                {
                    var_alter_crear = var_nombre_campo.Trim() + " bit NULL ";  // ej cierre es int not null
                    var_alter_actualizar = "SET DATEFORMAT dmy "
                                         + "use " + par_base_config.Trim() + " "
                                         + "update " + par_tabla_config.Trim() + " "
                                         + "set " + var_nombre_campo.Trim() + " = '" + par_valor.Trim().Replace("'", "''") + "'";
                    var_alter_not_null = "SET DATEFORMAT dmy "
                                       + "use " + par_base_config.Trim() + " "
                                       + "alter table " + par_tabla_config.Trim() + " "
                                       + "alter column " + var_nombre_campo.Trim() + " " + var_tipo_datos.Trim() + " not null ";
                }

                if (var_tipo_datos.Trim() == "bigint")
                {
                    var_alter_crear = var_nombre_campo.Trim() + " bigint NULL ";  // ej cierre es int not null
                    var_alter_actualizar = "SET DATEFORMAT dmy "
                                         + "use " + par_base_config.Trim() + " "
                                         + "update " + par_tabla_config.Trim() + " "
                                         + "set " + var_nombre_campo.Trim() + " = " + par_valor.Trim();
                    var_alter_not_null = "SET DATEFORMAT dmy "
                                       + "use " + par_base_config.Trim() + " "
                                       + "alter table " + par_tabla_config.Trim() + " "
                                       + "alter column " + var_nombre_campo.Trim() + " " + var_tipo_datos.Trim() + " not null ";
                }

                if (var_tipo_datos.Trim() == "int")
                {
                    var_alter_crear = var_nombre_campo.Trim() + " int NULL ";  // ej cierre es int not null
                    var_alter_actualizar = "SET DATEFORMAT dmy "
                                        + "use " + par_base_config.Trim() + " "
                                        + "update " + par_tabla_config.Trim() + " "
                                        + "set " + var_nombre_campo.Trim() + " = " + par_valor.Trim();
                    var_alter_not_null = "SET DATEFORMAT dmy "
                                       + "use " + par_base_config.Trim() + " "
                                       + "alter table " + par_tabla_config.Trim() + " "
                                       + "alter column " + var_nombre_campo.Trim() + " " + var_tipo_datos.Trim() + " not null ";
                }

                if (var_tipo_datos.Trim() == "text")
                {
                    var_alter_crear = var_nombre_campo.Trim() + " text NULL ";  // ej cierre es text not null
                    var_alter_actualizar = "SET DATEFORMAT dmy "
                                        + "use " + par_base_config.Trim() + " "
                                        + "update " + par_tabla_config.Trim() + " "
                                        + "set " + var_nombre_campo.Trim() + " = '" + par_valor.Trim().Replace("'", "''") + "'";
                    var_alter_not_null = "SET DATEFORMAT dmy "
                                       + "use " + par_base_config.Trim() + " "
                                       + "alter table " + par_tabla_config.Trim() + " "
                                       + "alter column " + var_nombre_campo.Trim() + " " + var_tipo_datos.Trim() + " not null ";
                }

                if (var_tipo_datos.Trim() == "char")
                {
                    // Width comes from longitud, so longitud "20" gives char(20) both when adding
                    // and when altering to not null.
                    var_alter_crear = var_nombre_campo.Trim() + " char(" + var_longitud.Trim() + ") NULL ";  // ej cierre es char(20) not null
                    var_alter_actualizar = "SET DATEFORMAT dmy "
                                        + "use " + par_base_config.Trim() + " "
                                        + "update " + par_tabla_config.Trim() + " "
                                        + "set " + var_nombre_campo.Trim() + " = '" + par_valor.Trim().Replace("'", "''") + "'";
                    var_alter_not_null = "SET DATEFORMAT dmy "
                                       + "use " + par_base_config.Trim() + " "
                                       + "alter table " + par_tabla_config.Trim() + " "
                                       + "alter column " + var_nombre_campo.Trim() + " " + var_tipo_datos.Trim() + "(" + var_longitud.Trim() + ") not null ";
                }

                if (var_tipo_datos.Trim() == "numeric")
                {
                    // Precision and scale come from longitud and escala, so "10" and "2" give
                    // numeric(10, 2).
                    var_alter_crear = var_nombre_campo.Trim() + " numeric(" + var_longitud.Trim() + ", " + var_escala.Trim() + ") NULL ";  //ej numeric(3,1) :: se referencia a (longitud,escala)
                    var_alter_actualizar = "SET DATEFORMAT dmy "
                                         + "use " + par_base_config.Trim() + " "
                                         + "update " + par_tabla_config.Trim() + " "
                                         + "set " + var_nombre_campo.Trim() + " = " + par_valor.Trim();
                    var_alter_not_null = "SET DATEFORMAT dmy "
                                        + "use " + par_base_config.Trim() + " "
                                        + "alter table " + par_tabla_config.Trim() + " "
                                        + "alter column " + var_nombre_campo.Trim() + " " + var_tipo_datos.Trim() + "(" + var_longitud.Trim() + ", " + var_escala.Trim() + ") not null ";
                }

                // Binary columns are added nullable with no fill step and no not-null step, since
                // both strings are left empty.
                if (var_tipo_datos.Trim() == "varbinary(MAX)")
                {
                    var_alter_crear = var_nombre_campo.Trim() + " varbinary(MAX) NULL ";  //ej varbinary(MAX)
                    var_alter_actualizar = "";
                    var_alter_not_null = "";
                }

                //-------------------
                string var_alter_add = "SET DATEFORMAT dmy "
                                     + "use " + par_base_config.Trim() + " "
                                     + "alter table " + par_tabla_config.Trim() + " "
                                     + "add " + var_alter_crear;
                // For a tipo_datos other than the seven handled, var_alter_crear stays empty and
                // the ADD batch carries no column definition.
                SqlCommand command_sql = crea_command(par_coneccion_sql);
                libins1(command_sql, var_alter_add);
                // The fill and not-null steps run only when a branch set them, which skips both
                // for varbinary(MAX).
                if (var_alter_actualizar != string.Empty)
                {
                    libins1(command_sql, var_alter_actualizar);
                }
                if (var_alter_not_null != string.Empty)
                {
                    libins1(command_sql, var_alter_not_null);
                }

            }
        }
    }

    //------------------------
    //------------------------
    public string consulta_ruta_base_datos(SqlConnection coneccion_sql)
    {
        try
        {
            // Reads master's row data file path (type 0) to learn the folder where the server
            // keeps its data files.
            string cadena = "use master select physical_name as ruta from sys.database_files where type = 0";

            DataTable datatable_rutas = libcon1_a_datatable(coneccion_sql, cadena, true);

            if (datatable_rutas.Rows.Count > 0)
            {
                string var_ruta_archivo = datatable_rutas.Rows[0]["ruta"].ToString().Trim();
                string var_nombre_archivo = Path.GetFileName(var_ruta_archivo);
                // Removing the file name leaves the folder with its trailing separator, matching
                // what crea_base expects: "C:\SQL\DATA\master.mdf" gives "C:\SQL\DATA\"; Replace
                // removes every occurrence of that text, not just the last segment.
                string var_ruta = var_ruta_archivo.Replace(var_nombre_archivo, "");
                return var_ruta;
            }
        }
        catch
        {
            return "";
        }

        return "";
    }

    //-----------------------
    public dynamic lee_configuracion_sistema(string par_campo)
    {
        // Column names are compared after trimming with exact case; a value found is returned as
        // stored, so a NULL column comes back as DBNull.Value, not null.
        try
        {
            //veo si existe en el data table de configuracion
            for (Int32 j = 0; j < Globales.obj_datatable_configuracion.Columns.Count; j++)
            {
                if (Globales.obj_datatable_configuracion.Columns[j].ColumnName.Trim() == par_campo.Trim())
                {
                    // Row 0 is the only row read; an empty configuration table throws here, which
                    // is caught, shown as an error, and returns null.
                    object var_valor_campo = Globales.obj_datatable_configuracion.Rows[0][par_campo];
                    return var_valor_campo;
                }
            }

            //si llego aqui es que no encontro el campo en el data table de config y busco en la base de datos las cosas especiales
            object[] retorno = ejecuta_clase_y_funcion("funciones_privadas." + par_campo.Trim(), null, true);

            // Names absent from the configuration table are treated as a method in
            // funciones_privadas and the first element of its result array is returned.
            return retorno[0];

        }
        catch (Exception e)
        {
            mensaje_error(e.Message.Trim(), "No existe el campo a leer en la tabla config de la base de configuracion del sistema");
            return null;
        }
    }

    //---------------------
    public Int32 actualiza_configuracion_sistema(string par_det_sistema, string par_campo, string par_valor)
    {
        SqlConnection coneccion_sql = null;
        try
        {
            coneccion_sql = abre_sql(false, "", "");
            SqlCommand command_sql = crea_command(coneccion_sql);

            // The target database name comes from the registry value "base_configuracion", so
            // escribe_registro must have stored it for this update to reach the right database.
            string nombre_base = lee_registro("base_configuracion");

            //grabo en la base datos
            string cadena = "SET DATEFORMAT dmy "
                          + "use " + nombre_base.Trim() + " "
                          + "update " + par_det_sistema.Trim() + " "
                          + "set " + par_campo.Trim() + " = " + par_valor + " "
                          + "where " + par_det_sistema.Trim() + ".id_empresa = " + Globales.var_id_empresa.ToString();

            libins1(command_sql, cadena);


            //Ahora actualizo la memoria (array) para evitar releer otra vez de la base 
            string cadena_lec = "SET DATEFORMAT dmy "
                              + "use " + nombre_base.Trim() + " "
                              + "select * from " + par_det_sistema.Trim() + " "
                              + "where id_empresa = " + Globales.var_id_empresa.ToString().Trim();

            // The row is read back so Globales.obj_datatable_configuracion matches the database
            // without a full reload.
            SqlDataReader dr_dr_sql_lec = libcon1(coneccion_sql, cadena_lec);

            if (dr_dr_sql_lec.HasRows == true)
            {

                dr_dr_sql_lec.Read();

                for (Int32 j = 0; j < dr_dr_sql_lec.FieldCount; j++)
                {
                    string var_dato = dr_dr_sql_lec.GetFieldType(j).ToString().Trim(); // veo que tipo de dato es el campo para asignar luego
                    string var_nombre_campo = dr_dr_sql_lec.GetName(j).ToString().Trim();

                    // The in-memory row is refreshed only when par_det_sistema names the current
                    // system; the right side is not trimmed, so an argument with extra spaces
                    // skips the refresh.
                    if (var_nombre_campo != "id_empresa" && par_det_sistema.Trim() == Globales.var_detalle_sistema)
                    {
                        // Every database column except id_empresa must also exist in the in-memory
                        // table; if one is missing this throws after the update has already been
                        // committed, and -1 is returned.
                        Globales.obj_datatable_configuracion.Rows[0][var_nombre_campo] = dr_dr_sql_lec[j];
                    }

                }
            }

            dr_dr_sql_lec.Close();
            coneccion_sql.Close();
            return 1;
        }
        catch
        {
            if (coneccion_sql != null) { coneccion_sql.Close(); }
            return -1;
        }
    }

    //----------------
    public string determina_tipos_comprobantes_compras_proveedores(int par_tipo_iva_proveedor)
    {

        // Convert.ToInt32 turns a null from lee_configuracion_sistema into 0, which matches no
        // branch and yields "". Traced: receptor 1 with proveedor 1 gives "1, 2, 3, 4, 51, 52, 53,
        // 54"; receptor 6 with proveedor 7 gives "11, 12, 13, 15"; receptor 1 with proveedor 5
        // gives "".
        var var_codigo_tipo_iva_receptor = Convert.ToInt32(lee_configuracion_sistema("codigo_tipo_iva_receptor"));

        if (var_codigo_tipo_iva_receptor == 1)
        {

            if (par_tipo_iva_proveedor == 1)
            {
                return "1, 2, 3, 4, 51, 52, 53, 54";

            }

            if (par_tipo_iva_proveedor == 4 || par_tipo_iva_proveedor == 6 || par_tipo_iva_proveedor == 7 || par_tipo_iva_proveedor == 13)
            {
                return "11, 12, 13, 15";
            }
        }

        if (var_codigo_tipo_iva_receptor == 4 || var_codigo_tipo_iva_receptor == 6 || var_codigo_tipo_iva_receptor == 13)
        {

            if (par_tipo_iva_proveedor == 1)
            {
                return "6, 7, 8, 9";

            }

            if (par_tipo_iva_proveedor == 4 || par_tipo_iva_proveedor == 6 || par_tipo_iva_proveedor == 7 || par_tipo_iva_proveedor == 13)
            {
                return "11, 12, 13, 15";
            }
        }

        return "";
    }

    //--------------------
    public bool determina_habilitar_segun_tipo_iva_receptor_proveedor()
    {
        // True only for receptor codes 4, 6 and 13; code 1 and every other value give false.
        var var_codigo_tipo_iva_receptor = Convert.ToInt32(lee_configuracion_sistema("codigo_tipo_iva_receptor"));

        if (var_codigo_tipo_iva_receptor == 1)
        {
            return false;
        }
        if (var_codigo_tipo_iva_receptor == 4 || var_codigo_tipo_iva_receptor == 6 || var_codigo_tipo_iva_receptor == 13)
        {
            return true;
        }

        return false;

    }

    //--------------------
    public bool determina_habilitar_segun_tipo_comprobante(int par_tipo_comprobante)
    {

        // Only the codes in this first list return true; the second list and the fallback both
        // return false, so any unlisted code is treated like the second list.
        if (par_tipo_comprobante == 1 || par_tipo_comprobante == 2 || par_tipo_comprobante == 3 || par_tipo_comprobante == 4 || par_tipo_comprobante == 51 || par_tipo_comprobante == 52 || par_tipo_comprobante == 53 || par_tipo_comprobante == 63)
        {
            return true;
        }

        if (par_tipo_comprobante == 6 || par_tipo_comprobante == 7 || par_tipo_comprobante == 8 || par_tipo_comprobante == 9 || par_tipo_comprobante == 11 || par_tipo_comprobante == 12 || par_tipo_comprobante == 13 || par_tipo_comprobante == 15)
        {
            return false;
        }

        return false;

    }

    //**************************  FECHA NTP  *********************************************************************************************
    public DateTime obtiene_fecha_hora_servidor_ntp()
    {
        Socket socket = null;
        try
        {
            // The same 48-byte buffer serves as request and reply, so after Receive it holds the
            // server's answer.
            var ntpData = new byte[48];
            ntpData[0] = 0x1B; // LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode) :: Define el paquete para el servidor NTP

            IPAddress[] addresses = Dns.GetHostEntry("1.ar.pool.ntp.org").AddressList; //todos los ip del servidor pool
            // Only the first resolved address is tried; with an InterNetwork socket, an IPv6 first
            // address makes Connect throw and the sentinel date is returned.
            var ipEndPoint = new IPEndPoint(addresses[0], 123); // se conecta al primero y usa el puerto 123 UDP para NTP
            socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            // Both timeouts are 10 seconds, so a silent server makes Receive throw after about 10
            // seconds, which lands in the catch.
            socket.ReceiveTimeout = 10000;
            socket.SendTimeout = 10000;

            socket.Connect(ipEndPoint);  //UDP no requiere de conexion, pero si sirve para no tener que especificar la ip cada vez (queda almacenado el connect), pude haber usado SendTo()

            socket.Send(ntpData); // le mando el paquete
            socket.Receive(ntpData);
            socket.Close();

            // SE BUSCA: Offset to get to the "Transmit Timestamp" field (time at which the reply 
            // departed the server for the client, in 64-bit timestamp format."
            const byte serverReplyTime = 40; // byte 40 es donde esta la fecha que se recibe del servidor NTP                

            // Get the seconds part (big-endian)
            ulong intPart = (ulong)ntpData[serverReplyTime] << 24 | (ulong)ntpData[serverReplyTime + 1] << 16 | (ulong)ntpData[serverReplyTime + 2] << 8 | ntpData[serverReplyTime + 3];

            // Get the seconds fraction (big-endian)
            ulong fractPart = (ulong)ntpData[serverReplyTime + 4] << 24 | (ulong)ntpData[serverReplyTime + 5] << 16 | (ulong)ntpData[serverReplyTime + 6] << 8 | ntpData[serverReplyTime + 7];

            // The 32-bit fraction counts 1/2^32 of a second, so fractPart 0x80000000 adds 500 ms;
            // intPart 3 with that fraction gives 3500 ms.
            var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

            DateTime dt;
            // NTP timestamps count from 1900-01-01, so adding the milliseconds to that date gives
            // the UTC instant.
            var var_fecha_inicial = new DateTime(1900, 1, 1);
            var_fecha_inicial = var_fecha_inicial.AddMilliseconds((long)milliseconds);  //la hora tiene uno UTC ajustar en mi caso -3
            // The shift is a fixed number of hours regardless of the machine's time zone or
            // daylight rules, and the DateTime Kind stays Unspecified.
            dt = var_fecha_inicial.AddHours(-3);
            return dt;

        }
        catch (Exception)
        {
            if (socket != null) { socket.Close(); }
            // The failure value equals the NTP epoch, so callers detect failure by comparing
            // against new DateTime(1900, 1, 1).
            return new DateTime(1900, 1, 1, 0, 0, 0);
        }

    }
    /// <summary>
    /// Convierte un string conteniendo xml a datatable.
    /// 
    /// </summary>
    /// <param name="par_xml">
    /// string conteniendo xml
    /// </param>
    /// <returns>
    /// datatable con el xml convertido o null si no se pudo convertir
    /// </returns>
    public DataTable convierte_xml_a_datatable(string par_xml)
    {
        try
        {
            DataTable dataTable = new DataTable("tabla");
            // DataTable.ReadXml needs an inline schema and will not infer one, so this pairs with
            // convierte_datatable_a_xml in its default WriteSchema mode; any failure returns null.
            dataTable.ReadXml(new StringReader(par_xml));
            return dataTable;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Convierte un datatable en un string con xml
    /// </summary>
    /// <param name="par_datatable">Datable a convertir</param>
    /// <param name="par_XmlWriteMode">
    ///     XmlWriteMode.IgnoreSchema:           Escribe sólo los datos en un documento XML sin ningún esquema
    ///     XmlWriteMode.WriteSchema:            Crear un documento XML que contenga los datos junto con un esquema XSD.
    ///     XmlWriteMode.DiffGram:             Escritura del conjunto de datos como un documento XML Diffgram
    ///     del XmlWriteMode.   WriteSchema se usa por defecto
    ///     
    /// </param>
    /// <param name="par_writeHierarchi">
    ///     TRUE: El DataSet podra ser cargado de forma exacta con las mismas relaciones y constraints de cuando fue escrito. el nombre 
    ///           de las tablas debe ser distinto para poder construir la relacion 
    ///     FALSE: Se escribiran todas las filas de todas las tablas como si fuese una sola
    /// </param>
    /// <returns>texto con el xml</returns>
    public string convierte_datatable_a_xml(DataTable par_datatable,
                                            XmlWriteMode par_XmlWriteMode = XmlWriteMode.WriteSchema,
                                            bool par_writeHierarchi = true)
    {
        try
        {
            // The caller's table is renamed to "tabla" as a lasting side effect, so its XML
            // element names match what convierte_xml_a_datatable creates.
            par_datatable.TableName = "tabla";

            MemoryStream memoryStream = new MemoryStream();
            par_datatable.WriteXml(memoryStream, par_XmlWriteMode, par_writeHierarchi);

            // The stream must be rewound after writing; reading from the end position would give
            // an empty string.
            memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

            StreamReader sr = new StreamReader(memoryStream);
            string myxml = "";
            myxml = sr.ReadToEnd();

            return myxml;
        }
        catch (Exception)
        {
            return "";
        }
    }
    //----------------
    // borra todos los archivos dentro de la ruta especificada
    public Boolean borrar_todos_archivos_en_carpeta(string par_carpeta)
    {
        try
        {
            // Deletes files only at the top level, leaving subfolders and their contents; a
            // missing folder or a file that cannot be deleted stops the loop, reports the error
            // and returns false, with files already deleted staying gone.
            DirectoryInfo directoryInfo = new DirectoryInfo(par_carpeta);
            FileInfo[] fileInfo = directoryInfo.GetFiles();
            foreach (FileInfo File in fileInfo)
                File.Delete();

            return true;
        }
        catch (Exception e)
        {
            mensaje_error(e.Message.Trim(), "");
            return false;
        }
    }

    //-----------
    public Boolean ping(string destino)
    {

        // Up to three echo attempts of 3 seconds each, returning true on the first success; an
        // exception such as an unresolvable host returns false at once without retrying.
        Ping pingSender = new Ping();
        PingReply reply = null;

        try
        {
            for (int i = 0; i < 3; i++) // hago 3 intentos
            {
                reply = pingSender.Send(destino, 3000);  //3 segundos de espera

                if (reply.Status == IPStatus.Success)
                {
                    return true;
                }
            }

            return false;

        }
        catch
        {
            return false;
        }

    }
    //----------------

    public string obtiene_ruta_ejecucion()
    {
        //ruta donde ejecuta la carpeta bin del proyecto 
        var codeBase = Assembly.GetEntryAssembly().GetName().CodeBase;
        // CodeBase is a file URI; unescaping its path turns sequences like %20 back into spaces
        // before the folder is taken.
        var uri = new Uri(codeBase);
        string path = Uri.UnescapeDataString(uri.AbsolutePath);

        string ruta_ejecucion = new FileInfo(path).Directory.FullName;

        return ruta_ejecucion;
    }


    //--------------
    public class WindowWrapper : IWin32Window
    {
        /// <summary>
        /// Wraps a raw window handle so it can be passed wherever an IWin32Window owner is
        /// expected, such as dialog Show calls.
        /// </summary>
        private IntPtr _hwnd;
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }
        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
    //--------------
    public int retorna_numero_indice_maximo_array_no_null(object[] par_array)
    {
        // Returns the index just before the first null, ignoring any entries after it: [a, b,
        // null, c] gives 1, [null, ...] gives -1, an array with no nulls gives Length - 1, and an
        // empty array gives -1.
        for (int i = 0; i < par_array.Length; i++)
        {
            if (par_array[i] == null)
            {
                return i - 1;
            }
        }

        return (par_array.Length - 1);
    }


}
}
