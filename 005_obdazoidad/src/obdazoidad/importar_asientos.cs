/*
 * Imports accounting entry lines from an Excel workbook into a form, checks every row, and saves
 * them as one numbered entry. The Importar button reads an .xls or .xlsx file into
 * obj_datatable_import. verifica_importacion then checks each row against the chart of accounts
 * and fills derived columns, and only a table that passed is bound to the grid. The Aceptar button
 * needs a date, an entry type from the list built by consulta_tipos_de_asientos, and a
 * confirmation. It then inserts all rows in one transaction under one number from
 * numeracion_asientos. obj_datatable_import is the state these steps share, so an import must come
 * before a save.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace obdazoidad
{
    /// <summary>
    /// Form whose visible controls are all built in code by crea_objetos; InitializeComponent only
    /// sets the name, title and scaling.
    /// </summary>
    public class importar_asientos : Telerik.WinControls.UI.RadForm
    {
        /// <summary>
        /// Helper objects created once in the constructor and reused. funciones_publicas builds
        /// controls, opens connections and shows messages; npoi_excel reads workbooks; the account
        /// query gives detail, currency and rate for each imported account; numeracion_asientos
        /// supplies the entry number at save time.
        /// </summary>
        private funciones_publicas funciones_publicas;
        private npoi_excel npoi_excel;
        private consulta_cuenta_contable_por_codigo consulta_cuenta_contable_por_codigo;
        private numeracion_asientos numeracion_asientos;

        /// <summary>
        /// Each control field starts with a new instance that crea_objetos replaces with the one
        /// returned by a funciones_publicas factory method, so event handlers and later reads use
        /// the replaced instances.
        /// </summary>
        private Telerik.WinControls.UI.RadDateTimePicker txt_fecha_asiento = new Telerik.WinControls.UI.RadDateTimePicker();
        private Telerik.WinControls.UI.RadDropDownList drop_tipo_asiento = new Telerik.WinControls.UI.RadDropDownList();
        private Telerik.WinControls.UI.RadButton cmd_importar = new Telerik.WinControls.UI.RadButton();
        private Telerik.WinControls.UI.RadGridView grd_asientos = new Telerik.WinControls.UI.RadGridView();
        /// <summary>
        /// Holds the rows read from the workbook. verifica_importacion adds the derived columns,
        /// the grid binds to it, and guarda_informacion reads it to build the inserts. A refused
        /// import replaces it with an empty table, which makes guarda_informacion refuse to save.
        /// </summary>
        private DataTable obj_datatable_import = new DataTable();

        private Telerik.WinControls.UI.RadButton cmd_aceptar = new Telerik.WinControls.UI.RadButton();

        private Telerik.WinControls.UI.RadProgressBar obj_barra_progreso = new Telerik.WinControls.UI.RadProgressBar();
        /// <summary>
        /// Layout counters used by crea_objetos: var_tab_index gives each control the next tab
        /// position, and var_arriba is the running top coordinate in pixels.
        /// </summary>
        private int var_tab_index;
        private int var_arriba;

        private System.ComponentModel.IContainer components = null;

        public importar_asientos()
        {
            // InitializeComponent runs first so the base form settings exist before the title,
            // size and controls below are applied.
            InitializeComponent();

            // The helpers must exist before crea_objetos runs, because it calls funciones_publicas
            // for every control and runs consulta_tipos_de_asientos to fill the type list.
            funciones_publicas = new funciones_publicas();
            npoi_excel = new npoi_excel();
            consulta_cuenta_contable_por_codigo = new consulta_cuenta_contable_por_codigo();
            numeracion_asientos = new numeracion_asientos();

            // Tab order starts at 0, and the first row of controls sits 10 pixels from the top.
            var_tab_index = 0;
            var_arriba = 10;

            this.Text = "Importación de asientos";

            funciones_publicas.propiedades_generales_formulario(this, Properties.Resources.icono);

            // The size is set before CenterToScreen so centering uses the final 1000 by 695 size.
            this.Size = new System.Drawing.Size(1000, 695);

            crea_objetos();

            this.CenterToScreen();
        }

        /// <summary>
        /// Lays out the controls top to bottom, advancing var_arriba after each row and
        /// var_tab_index after each control. The order is date, type, a divider, Importar, the
        /// grid, a second divider, then Aceptar with the progress bar beside it.
        /// </summary>
        private void crea_objetos()
        {
            Telerik.WinControls.UI.RadLabel lbl_fecha_asiento = funciones_publicas.crea_rad_label("lbl_fecha_asiento", var_tab_index++,
                                                                                                150, 24, var_arriba, 10, "Fecha asiento: ",
                                                                                                "Arial", 10, System.Drawing.FontStyle.Bold,
                                                                                                System.Drawing.ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_fecha_asiento);

            txt_fecha_asiento = funciones_publicas.crea_Rad_DateTime_Picker("txt_fecha_asiento", var_tab_index++,
                                                                            90, 24, var_arriba, 160, "", "Arial",
                                                                            10, System.Drawing.FontStyle.Regular,
                                                                            true);
            // The picker is limited to the current exercise's start and end dates from Globales
            // and starts with no value; verifica_importacion later fills it from the imported
            // date.
            DateTime fecha_inicio_ejercicio = Globales.var_fecha_inicio_ejercicio;
            DateTime fecha_fin_ejercicio = Globales.var_fecha_fin_ejercicio;
            txt_fecha_asiento.MinDate = fecha_inicio_ejercicio;
            txt_fecha_asiento.MaxDate = fecha_fin_ejercicio;
            txt_fecha_asiento.NullableValue = null;

            this.Controls.Add(txt_fecha_asiento);

            var_arriba = var_arriba + 30;

            Telerik.WinControls.UI.RadLabel lbl_tipo_asiento = funciones_publicas.crea_rad_label("lbl_tipo_asiento", 
                                                                                                var_tab_index++,
                                                                                                150, 24, var_arriba, 
                                                                                                10, "Tipo asiento: ",
                                                                                                "Arial", 10, 
                                                                                                System.Drawing.FontStyle.Bold,
                                                                                                System.Drawing.ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_tipo_asiento);

            drop_tipo_asiento = funciones_publicas.crea_rad_dropdownlist("drop_tipo_asiento", var_tab_index++, 
                                                                        455, 24, var_arriba, 160, "Arial", 
                                                                        10, System.Drawing.FontStyle.Regular);
            // The list is filled with codigo as the value and detalle as the text.
            // guarda_informacion treats SelectedIndex 0 or below as no type chosen, and
            // limpia_objetos resets the list to index 0.
            funciones_publicas.arma_datos_drop_downlist(drop_tipo_asiento, "codigo", "detalle", 
                                                        "Seleccione un tipo de asiento", "", 
                                                        consulta_tipos_de_asientos(), null, "");
            this.Controls.Add(drop_tipo_asiento);

            var_arriba = var_arriba + 30;

            Telerik.WinControls.UI.RadPanel panel_00 = funciones_publicas.crea_radpanel("panel_divisor_00", var_tab_index++,
                                                                                        1000, 3, var_arriba, 0,
                                                                                        Telerik.WinControls.ElementVisibility.Visible);
            this.Controls.Add(panel_00);

            var_arriba = var_arriba + 10;
            cmd_importar = funciones_publicas.crea_rad_button("cmd_importar", var_tab_index++,
                                                                110, 24, var_arriba, 10, "&Importar", "Arial",
                                                                9, System.Drawing.FontStyle.Bold,
                                                                System.Drawing.ContentAlignment.MiddleCenter, null);
            cmd_importar.Click += new EventHandler(this.click_cmd_importar);
            this.Controls.Add(cmd_importar);

            var_arriba = var_arriba + 30;

            grd_asientos = funciones_publicas.crea_radgridview("grd_asientos", var_tab_index++,
                                                                970, 500, var_arriba, 10);
            // The tooltip handler shows the full text of the detail and description cells.
            grd_asientos.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(this.grd_asientos_ToolTipTextNeeded);
            grd_asientos.ShowItemToolTips = true;
            grd_asientos.AutoGenerateColumns = true;
            grd_asientos.MasterTemplate.VerticalScrollState = Telerik.WinControls.UI.ScrollState.AlwaysShow;
            this.Controls.Add(grd_asientos);

            // The grid columns bind to fields of the imported table. "b" is the raw column-two
            // account text, det_cuenta is the detail filled by verifica_importacion, "c" is the
            // description, and "d" and "e" are the raw debit and credit cells. The Cod. cuenta
            // column therefore shows the account as typed, not the rebuilt nro_cuenta stored for
            // saving.
            Telerik.WinControls.UI.GridViewDecimalColumn col_nro_cuenta = funciones_publicas.crea_gridviewdecimalcolumn("col_numero_cuenta",
                                                                                                                       ContentAlignment.MiddleRight,
                                                                                                                       "Cod. cuenta", "b",
                                                                                                                       ContentAlignment.MiddleCenter,
                                                                                                                       70, 0, false, "", false);
            grd_asientos.Columns.Add(col_nro_cuenta);

            Telerik.WinControls.UI.GridViewTextBoxColumn col_det_cuenta = funciones_publicas.crea_gridviewtextboxcolumn("col_detalle_cuenta",
                                                                                                                        ContentAlignment.MiddleLeft,
                                                                                                                        "Detalle cuenta", "det_cuenta",
                                                                                                                        ContentAlignment.MiddleCenter,
                                                                                                                        324);
            grd_asientos.Columns.Add(col_det_cuenta);

            Telerik.WinControls.UI.GridViewTextBoxColumn col_desc_asiento = funciones_publicas.crea_gridviewtextboxcolumn("col_descripcion_asiento",
                                                                                                                            ContentAlignment.MiddleLeft,
                                                                                                                            "Descripción", "c",
                                                                                                                            ContentAlignment.MiddleCenter,
                                                                                                                            324);
            grd_asientos.Columns.Add(col_desc_asiento);

            // Debit and credit show two decimal places using the "{0:n}" number format.
            Telerik.WinControls.UI.GridViewDecimalColumn col_deb_asiento = funciones_publicas.crea_gridviewdecimalcolumn("col_debito_asiento",
                                                                                                                         ContentAlignment.MiddleRight,
                                                                                                                         "Débito", "d",
                                                                                                                         ContentAlignment.MiddleCenter,
                                                                                                                         105, 2, true, "{0:n}",
                                                                                                                         false);
            grd_asientos.Columns.Add(col_deb_asiento);

            Telerik.WinControls.UI.GridViewDecimalColumn col_cre_asiento = funciones_publicas.crea_gridviewdecimalcolumn("col_credito_asiento",
                                                                                                                          ContentAlignment.MiddleRight,
                                                                                                                          "Crédito", "e",
                                                                                                                          ContentAlignment.MiddleCenter,
                                                                                                                          105, 2, true, "{0:n}",
                                                                                                                          false);
            grd_asientos.Columns.Add(col_cre_asiento);

            // Moves below the 500-pixel grid plus a 10-pixel gap.
            var_arriba = var_arriba + 510;

            Telerik.WinControls.UI.RadPanel panel_01 = funciones_publicas.crea_radpanel("panel_divisor_01", var_tab_index++,
                                                                                        1000, 3, var_arriba, 0,
                                                                                        Telerik.WinControls.ElementVisibility.Visible);
            this.Controls.Add(panel_01);

            var_arriba = var_arriba + 10;
            cmd_aceptar = funciones_publicas.crea_rad_button("cmd_aceptar", var_tab_index++,
                                                                110, 24, var_arriba, 10, "&Aceptar", "Arial",
                                                                9, System.Drawing.FontStyle.Bold,
                                                                System.Drawing.ContentAlignment.MiddleCenter, null);
            cmd_aceptar.Click += new EventHandler(this.click_cmd_aceptar);
            this.Controls.Add(cmd_aceptar);

            // The bar sits on the same row as Aceptar, 130 pixels from the left;
            // verifica_importacion moves it one step per row.
            obj_barra_progreso = funciones_publicas.crea_rad_progressbar("obj_barra_progreso", var_tab_index++,
                                                                        850, 24, var_arriba, 130, "Arial", 10,
                                                                        System.Drawing.FontStyle.Regular);
            obj_barra_progreso.ShowProgressIndicators = true;
            this.Controls.Add(obj_barra_progreso);
        }
        /// <summary>
        /// Builds the list of entry types the user may choose. Types with solo_uno_por_ejercicio
        /// false are always offered. Types with it true are offered only when no non-cancelled
        /// entry of that type exists in asientos for the current exercise and company. Both results
        /// are merged into one table, sorted by detalle and returned. Database names come from the
        /// system configuration keys base_complementos and base_obdazoidad.
        /// </summary>
        private DataTable consulta_tipos_de_asientos()
        {
            SqlConnection coneccion_sql = funciones_publicas.abre_sql(false, "", "");
            // The "use" prefix switches to the complementos database, so its table needs no
            // prefix. The subquery names the obdazoidad database explicitly with the
            // database..table form.
            string sql = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() +
                        " select tipos_asientos_contables.* " +
                        " from tipos_asientos_contables " +
                        " where tipos_asientos_contables.solo_uno_por_ejercicio = 'false' ";
            string sql_1 = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() +
                        " select tipos_asientos_contables.* " +
                        " from tipos_asientos_contables " +
                        " where tipos_asientos_contables.solo_uno_por_ejercicio = 'true' " +
                        " and tipos_asientos_contables.codigo not in (select " +
                        funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                        "..asientos.tipo_asiento from " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                        "..asientos where " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                        "..asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() +
                        " and " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                        "..asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() +
                        " and " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                        "..asientos.anulado = 'false') ";
            // Both queries run on one connection, which is closed after the merge and sort.
            DataTable datatable = funciones_publicas.libcon1_a_datatable(coneccion_sql, sql, true);
            DataTable datatable_1 = funciones_publicas.libcon1_a_datatable(coneccion_sql, sql_1, true);
            DataTable datatable_2 = new DataTable();
            // Merging into the empty datatable_2 takes its schema from the first table merged; a
            // result with no rows is skipped.
            if (datatable.Rows.Count > 0)
            {
                datatable_2.Merge(datatable);
            }
            if (datatable_1.Rows.Count > 0)
            {
                datatable_2.Merge(datatable_1);
            }
            // Sorting through DefaultView and ToTable gives a new table in detalle order, so the
            // list shows types alphabetically whichever query they came from.
            datatable_2.DefaultView.Sort = "detalle";
            datatable_2 = datatable_2.DefaultView.ToTable();
            coneccion_sql.Close();
            return datatable_2;
        }
        /// <summary>
        /// Runs the whole import: choose a file, read it into obj_datatable_import, validate it,
        /// and bind it to the grid. The title bar close button is disabled while this runs. It is
        /// enabled again on the success, refused-validation and exception paths.
        /// </summary>
        private void click_cmd_importar(object sender, EventArgs e)
        {
            string var_archivo_origen = string.Empty;
            OpenFileDialog openfile = new OpenFileDialog();
            openfile.Filter = "Excel Files|*.xls;*.xlsx";
            openfile.FilterIndex = 2;
            openfile.RestoreDirectory = false;
            DialogResult var_resultado = openfile.ShowDialog();
            // Cancelling the dialog leaves the current import and grid untouched.
            if (var_resultado != DialogResult.OK)
            {
                return;
            }
            this.FormElement.TitleBar.CloseButton.Enabled = false;
            var_archivo_origen = openfile.FileName;
            try
            {
                // DoEvents lets the form repaint so the disabled button shows before the file is
                // read.
                cmd_importar.Enabled = false;
                Application.DoEvents();
                // The old rows and the grid binding are cleared before reading, so a failed read
                // does not leave the previous import on screen.
                obj_datatable_import.Clear();
                grd_asientos.DataSource = null;
                // The extension picks the reader: .xls goes through HSSF and .xlsx through XSSF.
                // When the reader returns null, the method stops there.
                if (Path.GetExtension(var_archivo_origen).Trim() == ".xls")
                {
                    NPOI.HSSF.UserModel.HSSFWorkbook var_libro_excel_xls = npoi_excel.lee_xls_npoi(var_archivo_origen);
                    if (var_libro_excel_xls == null)
                    {
                        this.FormElement.TitleBar.CloseButton.Enabled = true;
                        return;
                    }
                    obj_datatable_import = npoi_excel.Convert_npoi_xls_to_DataTable(var_libro_excel_xls);
                }
                if (Path.GetExtension(var_archivo_origen).Trim() == ".xlsx")
                {
                    NPOI.XSSF.UserModel.XSSFWorkbook var_libro_excel_xlsx = npoi_excel.lee_xlsx_npoi(var_archivo_origen);
                    if (var_libro_excel_xlsx == null)
                    {
                        this.FormElement.TitleBar.CloseButton.Enabled = true;
                        return;
                    }
                    obj_datatable_import = npoi_excel.Convert_npoi_xlsx_to_DataTable(var_libro_excel_xlsx);
                    // A null table from the .xlsx converter means no data or a read error; an
                    // empty table is put back so Aceptar finds no rows.
                    if (obj_datatable_import == null)
                    {
                        MessageBox.Show("El archivo de excel no tiene datos o se prudujo un error", "");
                        obj_datatable_import = new DataTable();
                        cmd_importar.Enabled = true;
                        return;
                    }
                }

                // Validation gets its own connection for the account lookups; it is closed after
                // verifica_importacion returns true or false.
                SqlConnection coneccion_sql = funciones_publicas.abre_sql(false, "", "");

                // A false result means the failing check has already shown its message.
                bool var_continua = verifica_importacion(coneccion_sql);
                if (var_continua == false)
                {
                    coneccion_sql.Close();
                    // The refused rows are dropped, as on the empty-workbook path, so Aceptar cannot save them.
                    obj_datatable_import = new DataTable();
                    cmd_importar.Enabled = true;
                    obj_barra_progreso.Value1 = 0;
                    this.FormElement.TitleBar.CloseButton.Enabled = true;
                    return;
                }
                coneccion_sql.Close();

                // Only a table that passed every check is bound, so the grid shows the filled
                // det_cuenta values.
                grd_asientos.DataSource = obj_datatable_import;

                cmd_importar.Enabled = true;

                this.FormElement.TitleBar.CloseButton.Enabled = true;
            }
            catch (Exception ex)
            {
                // An exception, for example from a conversion in verifica_importacion, shows its
                // message and enables the Importar button and the close button again.
                funciones_publicas.mensaje_error(ex.Message, "");
                cmd_importar.Enabled = true;
                this.FormElement.TitleBar.CloseButton.Enabled = true;
            }
        }
        /// <summary>
        /// Checks every row of obj_datatable_import in order and stops at the first failure. It
        /// shows a message with the 1-based row number, plus the 1-based character position for
        /// character errors, and returns false. While checking, it fills six added columns used by
        /// the grid and guarda_informacion. After the rows, it requires credits to equal debits and
        /// a single date in column one, then writes that date into the picker and returns true. It
        /// must run only once per newly read table, because it adds the columns each time.
        /// </summary>
        private bool verifica_importacion(SqlConnection par_coneccion_sql)
        {
            // These columns are filled row by row below; nro_cuenta, tipo_cambio, cod_moneda,
            // debito and credito are the values guarda_informacion inserts.
            obj_datatable_import.Columns.Add("nro_cuenta", typeof(int));
            obj_datatable_import.Columns.Add("det_cuenta", typeof(string));
            obj_datatable_import.Columns.Add("tipo_cambio", typeof(decimal));
            obj_datatable_import.Columns.Add("cod_moneda", typeof(decimal));
            obj_datatable_import.Columns.Add("credito", typeof(decimal));
            obj_datatable_import.Columns.Add("debito", typeof(decimal));
            int var_ano = 0;
            int var_mes = 0;
            int var_dia = 0;
            // The bar runs from 0 to the row count and shows the index of the row being checked;
            // DoEvents keeps the form painting during long files.
            obj_barra_progreso.Minimum = 0;
            obj_barra_progreso.Maximum = obj_datatable_import.Rows.Count;
            for (int i = 0; i < obj_datatable_import.Rows.Count; i++)
            {
                obj_barra_progreso.Value1 = i;
                Application.DoEvents();
                // Column one holds the entry date as eight digits in yyyyMMdd order, checked first
                // for digits only and then for length.
                string var_campo_a = obj_datatable_import.Rows[i][0].ToString().Trim();
                for (int j = 0; j < var_campo_a.Length; j++)
                {
                    if (char.IsDigit(var_campo_a, j) == false)
                    {
                        funciones_publicas.mensaje_informacion("La columna numero UNO solo puede contener numeros",
                            "Error en fila numero " + (i + 1).ToString().Trim() +
                            " caracter numero " + (j + 1).ToString().Trim());
                        return false;
                    }
                }
                // Exactly eight digits are required because the date is cut at the fixed positions
                // 0-3, 4-5 and 6-7.
                if (var_campo_a.Length != 8)
                {
                    funciones_publicas.mensaje_informacion("La cantidad de digitos de la columna numero UNO debe ser de ocho caracteres",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }
                // The first four digits are the year, which must equal both the start year and the
                // end year of the current exercise.
                var_ano = Convert.ToInt32(var_campo_a.Substring(0, 4));
                if (var_ano != Globales.var_fecha_inicio_ejercicio.Year || var_ano != Globales.var_fecha_fin_ejercicio.Year)
                {
                    funciones_publicas.mensaje_informacion("La columna fecha del archivo excel que desea importar no corresponde con el ejercicio en curso",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }
                // Characters 5-6 give the month, which must be 1 to 12. Characters 7-8 give the
                // day, which must run from 1 to the count retorna_cantidad_dias_maximos returns
                // for that month and year. For a value ending in 0315, the month is 3 and the day
                // 15.
                var_mes = Convert.ToInt32(var_campo_a.Substring(4, 2));
                if (var_mes < 1 || var_mes > 12)
                {
                    funciones_publicas.mensaje_informacion("La columna fecha del archivo excel que desea importar tiene un error en el MES",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }
                var_dia = Convert.ToInt32(var_campo_a.Substring(6, 2));
                int var_cantidad_dias = funciones_publicas.retorna_cantidad_dias_maximos(var_mes, var_ano);
                if (var_dia < 1 || var_dia > var_cantidad_dias)
                {
                    funciones_publicas.mensaje_informacion("La columna fecha del archivo excel que desea importar tiene un error en el DÍA",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }
                // Column two is the account number: digits only, and at least five of them.
                string var_campo_b = obj_datatable_import.Rows[i][1].ToString().Trim();
                for (int j = 0; j < var_campo_b.Length; j++)
                {
                    if (char.IsDigit(var_campo_b, j) == false)
                    {
                        funciones_publicas.mensaje_informacion("La columna numero DOS solo puede contener numeros",
                            "Error en fila numero " + (i + 1).ToString().Trim() +
                            " caracter numero " + (j + 1).ToString().Trim());
                        return false;
                    }
                }
                // At least five digits are needed because the code is split into four leading
                // digits and a remainder of at least one digit.
                if (var_campo_b.Length < 5)
                {
                    funciones_publicas.mensaje_informacion("La cantidad de digitos de la columna numero DOS no puede ser menor que cinco caracteres",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }

                // The account code is rebuilt from the first four digits and the rest, each parsed
                // as a number, which drops leading zeros in each part. For "10100005" the parts
                // are 1010 and 5, giving "10105". For "1010123" they are 1010 and 123, giving
                // "1010123". This rebuilt code is what is looked up and saved.
                int var_primeros_cuatro_digitos = Convert.ToInt32(var_campo_b.Substring(0, 4));
                int var_resto_digitos = Convert.ToInt32(var_campo_b.Substring(4, var_campo_b.Length - 4));
                string var_nro_cuenta = var_primeros_cuatro_digitos.ToString() + var_resto_digitos.ToString();
                // The lookup fills Detalle_ultimo_nivel, Cod_moneda and Cotizacion on the shared
                // query object; an empty detail is treated as an account missing from the chart of
                // accounts.
                consulta_cuenta_contable_por_codigo.consultar(var_nro_cuenta, Globales.var_id_empresa.ToString().Trim(),
                                                                par_coneccion_sql);
                string var_det_cuenta = consulta_cuenta_contable_por_codigo.Detalle_ultimo_nivel.Trim();
                int var_cod_moneda = consulta_cuenta_contable_por_codigo.Cod_moneda;
                decimal var_cotizacion = consulta_cuenta_contable_por_codigo.Cotizacion;
                if (var_det_cuenta == string.Empty)
                {
                    funciones_publicas.mensaje_informacion("El número de cuenta " + var_campo_b + " no se encuentra cargado en el plan de cuentas",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }
                // The derived account values are stored on the row before the remaining checks, so
                // they are in place for the grid and for saving once all rows pass.
                obj_datatable_import.Rows[i]["nro_cuenta"] = Convert.ToInt32(var_nro_cuenta);
                obj_datatable_import.Rows[i]["det_cuenta"] = var_det_cuenta;
                obj_datatable_import.Rows[i]["tipo_cambio"] = var_cotizacion;
                obj_datatable_import.Rows[i]["cod_moneda"] = var_cod_moneda;

                // Column three is the line description. It is required and may hold at most 200
                // characters after trimming; it is saved through the @descripcion parameter.
                string var_campo_c = obj_datatable_import.Rows[i][2].ToString().Trim();
                if (var_campo_c.Length == 0)
                {
                    funciones_publicas.mensaje_informacion("La columna numero TRES no puede estar vacía",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }
                if (var_campo_c.Length > 200)
                {
                    funciones_publicas.mensaje_informacion("La columna numero TRES no puede superar los doscientos caracteres",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }

                // Column four is the debit. Each character must be a digit or a dot, with at most
                // one dot in the whole value. The dot count and the sign check sit inside the
                // character loop, so they repeat for every character.
                string var_campo_d = obj_datatable_import.Rows[i][3].ToString().Trim();
                for (int j = 0; j < var_campo_d.Length; j++)
                {
                    if (char.IsDigit(var_campo_d, j) == false && (var_campo_d.Substring(j, 1) != "."))
                    {
                        funciones_publicas.mensaje_informacion("La columna numero CUATRO solo puede contener numeros y un punto decimal",
                            "Error en fila numero " + (i + 1).ToString().Trim() +
                            " caracter numero " + (j + 1).ToString().Trim());
                        return false;
                    }
                    int var_cantidad_puntos_campo_d = funciones_publicas.occurs(var_campo_d, ".");
                    if (var_cantidad_puntos_campo_d > 1)
                    {
                        funciones_publicas.mensaje_informacion("La columna numero CUATRO solo puede contener un punto decimal",
                            "Error en fila numero " + (i + 1).ToString().Trim() +
                            " caracter numero " + (j + 1).ToString().Trim());
                        return false;
                    }
                    if (Convert.ToDecimal(var_campo_d) < 0)
                    {
                        funciones_publicas.mensaje_informacion("El valor de la columna numero CUATRO no puede ser menor que cero",
                            "Error en fila numero " + (i + 1).ToString().Trim() +
                            " caracter numero " + (j + 1).ToString().Trim());
                        return false;
                    }
                }

                // Column five is the credit, checked by the same rules as column four.
                string var_campo_e = obj_datatable_import.Rows[i][4].ToString().Trim();
                for (int j = 0; j < var_campo_e.Length; j++)
                {
                    if (char.IsDigit(var_campo_e, j) == false && (var_campo_e.Substring(j, 1) != "."))
                    {
                        funciones_publicas.mensaje_informacion("La columna numero CINCO solo puede contener numeros y un punto decimal",
                            "Error en fila numero " + (i + 1).ToString().Trim() +
                            " caracter numero " + (j + 1).ToString().Trim());
                        return false;
                    }
                    int var_cantidad_puntos_campo_e = funciones_publicas.occurs(var_campo_e, ".");
                    if (var_cantidad_puntos_campo_e > 1)
                    {
                        funciones_publicas.mensaje_informacion("La columna numero CINCO solo puede contener un punto decimal",
                            "Error en fila numero " + (i + 1).ToString().Trim() +
                            " caracter numero " + (j + 1).ToString().Trim());
                        return false;
                    }
                    if (Convert.ToDecimal(var_campo_e) < 0)
                    {
                        funciones_publicas.mensaje_informacion("El valor de la columna numero CINCO no puede ser menor que cero",
                            "Error en fila numero " + (i + 1).ToString().Trim() +
                            " caracter numero " + (j + 1).ToString().Trim());
                        return false;
                    }
                }

                // A row can carry a debit or a credit but not both above zero; for example, 100
                // and 0 passes, while 100 and 50 is refused.
                if (Convert.ToDecimal(var_campo_d) > 0 && Convert.ToDecimal(var_campo_e) > 0)
                {
                    funciones_publicas.mensaje_informacion("No pueden contener datos al mismo tiempo la columna numero CUATRO" +
                                                            " y la columna numero CINCO",
                            "Error en fila numero " + (i + 1).ToString().Trim());
                    return false;
                }

                // A DBNull debit cell or an empty debit string stores 0 in debito; otherwise the
                // parsed value is stored.
                if (obj_datatable_import.Rows[i][3] is DBNull)
                {
                    obj_datatable_import.Rows[i]["debito"] = 0;
                }
                else
                {
                    decimal var_debito = 0;
                    if (var_campo_d != string.Empty)
                    {
                        var_debito = Convert.ToDecimal(var_campo_d);
                    }
                    obj_datatable_import.Rows[i]["debito"] = var_debito;
                }

                // Same rule for credito, from column five.
                if (obj_datatable_import.Rows[i][4] is DBNull)
                {
                    obj_datatable_import.Rows[i]["credito"] = 0;
                }
                else
                {
                    decimal var_credito = 0;
                    if (var_campo_e != string.Empty)
                    {
                        var_credito = Convert.ToDecimal(var_campo_e);
                    }
                    obj_datatable_import.Rows[i]["credito"] = var_credito;
                }
            }
            // The import must balance: total credits minus total debits must be exactly zero. For
            // example, debits of 150 and 100 against one credit of 250 give 250 - 250 = 0 and
            // pass.
            decimal var_sumatoria_creditos = Convert.ToDecimal(obj_datatable_import.Compute("Sum(credito)", string.Empty));
            decimal var_sumatoria_debitos = Convert.ToDecimal(obj_datatable_import.Compute("Sum(debito)", string.Empty));
            // Any nonzero difference, however small, is refused.
            if (var_sumatoria_creditos - var_sumatoria_debitos != 0)
            {
                funciones_publicas.mensaje_informacion("La sumatoria de los créditos y débitos de la importacion" +
                                                    " debe ser igual que cero", "");
                return false;
            }
            // Si los asientos agrupados por fecha arrojan más de un registro
            // entonces hay fechas distintas y no se puede generar un asiento
            DataTable var_datatable_distinct = obj_datatable_import.AsEnumerable().GroupBy(row => row.Field<string>("a"))
                .Select(g =>
                {
                    // Each group yields one new row built from obj_datatable_import's schema,
                    // holding the group size in column a. These rows are not added to
                    // obj_datatable_import; only how many there are matters.
                    var row = obj_datatable_import.NewRow();
                    row.SetField("a", g.Count());
                    return row;
                }).CopyToDataTable();
            if(var_datatable_distinct.Rows.Count > 1)
            {
                funciones_publicas.mensaje_informacion("La columna numero UNO no puede contener fechas distintas", "");
                return false;
            }
            else
            {
                // The picker text is built from the last row's day, month and year without zero
                // padding. For example, day 5 and month 3 give "5/3/" followed by the year. Since
                // all rows share one date string, this is the date of the whole import.
                txt_fecha_asiento.Text = var_dia.ToString().Trim() + "/" + var_mes.ToString().Trim() + "/" + var_ano.ToString().Trim();
                obj_barra_progreso.Value1 = 0;
                return true;
            }
        }
        /// <summary>
        /// Supplies the full cell text as the tooltip for the detail and description columns, which
        /// are only 324 pixels wide; other cells get no tooltip text from here.
        /// </summary>
        private void grd_asientos_ToolTipTextNeeded(object sender, Telerik.WinControls.ToolTipTextNeededEventArgs e)
        {
            Telerik.WinControls.UI.GridDataCellElement celda = sender as Telerik.WinControls.UI.GridDataCellElement;
            if (celda != null && celda.ColumnInfo.Name == "col_detalle_cuenta")
            {
                e.ToolTipText = celda.Value.ToString();
            }
            if (celda != null && celda.ColumnInfo.Name == "col_descripcion_asiento")
            {
                e.ToolTipText = celda.Value.ToString();
            }
        }
        /// <summary>
        /// Returns the form to its empty state after a save: bar at 0, no date, type list at index
        /// 0, no rows and no grid binding. A second Aceptar therefore finds no data.
        /// </summary>
        private void limpia_objetos()
        {
            obj_barra_progreso.Value1 = 0;
            txt_fecha_asiento.SetToNullValue();
            drop_tipo_asiento.SelectedIndex = 0;
            obj_datatable_import.Clear();
            grd_asientos.DataSource = null;
        }
        /// <summary>
        /// After a successful save, shows the confirmation and clears the form. On a refusal or
        /// error, guarda_informacion has already shown its message and the import stays loaded.
        /// </summary>
        private void click_cmd_aceptar(object sender, EventArgs e)
        {
            bool var_continua = guarda_informacion();
            if (var_continua == false)
            {
                return;
            }
            funciones_publicas.mensaje_informacion("El asiento ha sido dado de galtenix con éxito", "");
            limpia_objetos();
        }
        /// <summary>
        /// Checks that there are rows, a date and a type, asks for confirmation, then inserts one
        /// asientos row per imported line inside one transaction. All lines share the same date,
        /// type and entry number. The number comes from numeracion_asientos for the company,
        /// exercise, type and the picker's month. On success it commits and returns true. On an
        /// exception it shows the message, rolls back and returns false.
        /// </summary>
        private bool guarda_informacion()
        {
            // These three checks run before the confirmation question, so the user is asked only
            // when a save can go ahead.
            if(obj_datatable_import.Rows.Count ==0)
            {
                funciones_publicas.mensaje_informacion("No hay datos importados para poder dar del galtenix el asiento", "");
                return false;
            }
            if (txt_fecha_asiento.Text.Trim() == string.Empty)
            {
                funciones_publicas.mensaje_informacion("No puede estar vacía la fecha del asiento", "");
                return false;
            }
            if (drop_tipo_asiento.SelectedIndex <= 0)
            {
                funciones_publicas.mensaje_informacion("Debe seleccionar un tipo de asiento", "");
                return false;
            }
            DialogResult var_resultado = funciones_publicas.mensaje_pregunta("¿Está seguro en dar de galtenix el asiento con la información importada?", "");
            // Only an explicit No cancels; any other answer from mensaje_pregunta goes on to save.
            if (var_resultado == DialogResult.No)
            {
                return false;
            }
            // The month of the picker value feeds the numbering, while the picker text is inserted
            // as fecha_asiento as it is.
            int var_mes = txt_fecha_asiento.Value.Month;
            string var_fecha_asiento = txt_fecha_asiento.Text.Trim();
            // SelectedValue is the codigo field set when the list was filled, converted to int for
            // the numbering and the insert.
            int var_tipo_asiento = Convert.ToInt32(drop_tipo_asiento.SelectedValue);
            // The processing date is today as dd/MM/yyyy, read day-first because of the SET
            // DATEFORMAT dmy at the start of each insert.
            string var_fecha_procesamiento = DateTime.Now.ToString("dd/MM/yyyy");
            SqlConnection coneccion_sql = funciones_publicas.abre_sql(false, "", "");
            SqlCommand comando_sql = funciones_publicas.crea_command(coneccion_sql);
            // The command and transaction are tied together before the numbering call, so the
            // number lookup and every insert run in the same transaction.
            SqlTransaction transaccion_sql = funciones_publicas.crea_transaccion(coneccion_sql, "numeraciones");
            comando_sql.Transaction = transaccion_sql;
            try
            {
                // One number is taken before the loop and reused for every line, which is what
                // groups the lines into a single entry.
                int var_numero_asiento_por_mes = numeracion_asientos.consulta_numero(comando_sql,
                                                                                    Globales.var_id_empresa.ToString().Trim(),
                                                                                    Globales.var_id_ejercicio,
                                                                                    var_tipo_asiento,
                                                                                    var_mes,
                                                                                    true);
                for (int i = 0; i < obj_datatable_import.Rows.Count; i++)
                {
                    // Values are read from the columns verifica_importacion filled, plus the raw
                    // description column c.
                    string var_nro_cuenta = obj_datatable_import.Rows[i]["nro_cuenta"].ToString().Trim();
                    string var_tipo_cambio = obj_datatable_import.Rows[i]["tipo_cambio"].ToString().Trim();
                    string var_moneda = obj_datatable_import.Rows[i]["cod_moneda"].ToString().Trim();
                    string var_descripcion = obj_datatable_import.Rows[i]["c"].ToString().Trim();
                    string var_cantidad = "1";
                    string var_debito = obj_datatable_import.Rows[i]["debito"].ToString().Trim();
                    string var_credito = obj_datatable_import.Rows[i]["credito"].ToString().Trim();
                    // Numeric values go into the SQL text as the ToString results of the table's
                    // cells; only the description goes in as a parameter. id_movimiento and the
                    // compras fields are fixed at 0, and copia, local, remoto and anulado at
                    // 'false'.
                    string var_sql = "SET DATEFORMAT dmy " +
                                        "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                                        " insert into asientos ( fecha_procesado, empresa, id_ejercicio, id_movimiento, " +
                                        " fecha_asiento, numero_asiento, tipo_cambio, tipo_asiento, " +
                                        " numero_cuenta, moneda, descripcion, " +
                                        " cantidad, debito, credito, id_grupo_comprobantes_compras, " +
                                        " punto_venta_orden_pago_compras, numero_orden_pago_compras, " +
                                        " numero_efectivizacion_compras, copia, local, remoto, anulado ) " +
                                        " values ( '" + var_fecha_procesamiento + "', " + Globales.var_id_empresa.ToString().Trim() + ", " +
                                        " " + Globales.var_id_ejercicio.ToString().Trim() + ", 0, '" + var_fecha_asiento + "', " +
                                        "  " + var_numero_asiento_por_mes.ToString().Trim() + ", " + var_tipo_cambio + ", " + var_tipo_asiento.ToString().Trim() + ", " +
                                        "  " + var_nro_cuenta + ", " + var_moneda + ", @descripcion, " +
                                        "  " + var_cantidad + ", " + var_debito + ", " + var_credito + ", 0, " +
                                        " 0, 0, 0, 'false', 'false', 'false', 'false' ) ";
                    // The same command is reused for every line, so its parameters are cleared
                    // before @descripcion is added again.
                    comando_sql.Parameters.Clear();
                    comando_sql.Parameters.AddWithValue("@descripcion", var_descripcion);
                    funciones_publicas.libins1_transaction(comando_sql, var_sql);
                }
                // The commit happens only after every line is inserted; the connection is closed
                // on both the success and the error path.
                transaccion_sql.Commit();
                coneccion_sql.Close();
                return true;
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
                // A failing rollback is reported as a separate message after the first error, and
                // the connection is still closed afterwards.
                try
                {
                    transaccion_sql.Rollback();
                }
                catch (Exception ex1)
                {
                    funciones_publicas.mensaje_error(ex1.Message, "");
                }
                coneccion_sql.Close();
                return false;
            }
        }
        /// <summary>
        /// Standard form disposal: releases the components container when present, then disposes
        /// the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer setup that sets only scaling, name and a default title; the constructor later
        /// replaces the title and builds all controls.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "importar_asientos";
            this.Text = "importar_asientos";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
