/*
 * Lets the user pick an accounting entry by type, by month when the type restarts its numbering
 * each month, and by number, then shows the entry's lines in a grid. On confirmation, it checks
 * the entry's flags and hands the entry to a method named at construction. The constructor stores
 * the options and builds every control through crea_objetos. Choosing a type runs
 * cambia_tipo_asiento, which either enables the month list or loads the numbers at once. Choosing
 * a number loads the lines through consulta_asientos_contables_clase.principal. click_cmd_aceptar
 * validates that table, optionally adds the parallel local and remote entries, strips the flag
 * columns and invokes the target by reflection, so the selections must be made in the order type,
 * month, number, accept.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls.UI.Data;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using System.Reflection;
using Telerik.WinControls.Layouts;
using Telerik.WinControls.Primitives;

namespace obdazoidad
{
    /// <summary>
    /// Each database step opens its own connection with funciones_publicas.abre_sql and closes it
    /// before the method ends, so no connection is kept between user events; the DataTable fields
    /// carry the results from one event to the next.
    /// </summary>
    public class consulta_asientos_contables : Telerik.WinControls.UI.RadForm
    {
        #region "constructor"

        /// <summary>
        /// par_clase_punto_funcion_ejecutar is read as "clase.metodo"; when it is empty the accept
        /// button only runs the checks. par_consulta_asientos_paralelos decides whether parallel
        /// entries are loaded, and par_solo_consulta skips the checks that reject parallel or
        /// purchase-generated entries.
        /// </summary>
        public consulta_asientos_contables(RadForm par_radform_mdi, 
            Boolean par_mostrar_boton_aceptar, String par_titulo, String par_texto_boton_aceptar,
            String par_clase_punto_funcion_ejecutar,
            Boolean par_consulta_asientos_paralelos, Boolean par_solo_consulta)
        {

            // Fields get placeholder objects before anything else so no handler sees null;
            // crea_objetos later replaces the controls with the ones actually placed on the form.
            funciones_publicas = new obdazoidad.funciones_publicas();
            consulta_asientos_contables_clase = new consulta_asientos_contables_clase();

            datatable_tipo_de_asiento = new DataTable();
            datatable_busqueda_asientos = new DataTable();
            datatable_asiento_principal = new DataTable();
            datatable_asiento_paralelo_local = new DataTable();
            datatable_asiento_paralelo_remoto = new DataTable();

            var_tab_index = 0;
            var_arriba = 10;

            var_radform_mdi = new RadForm();
            drop_tipo_asiento = new RadDropDownList();
            drop_mes_asiento = new RadDropDownList();
            drop_numero_asiento = new RadDropDownList();
            lbl_mes_asiento = new RadLabel();
            grd_asientos = new RadGridView();
            cmd_aceptar = new RadButton();

            var_clase_punto_funcion_ejecutar = "";
            var_consulta_asientos_paralelos = false;
            var_solo_consulta = false;

            // Runs before Text is assigned, because InitializeComponent sets its own Text that
            // would otherwise overwrite par_titulo.
            InitializeComponent();

            funciones_publicas.propiedades_generales_formulario(this, obdazoidad.Properties.Resources.icono);
            Text = par_titulo;

            var_radform_mdi = par_radform_mdi;
            // Trimming makes a blank or whitespace-only value empty, which click_cmd_aceptar
            // treats as having no method to call.
            var_clase_punto_funcion_ejecutar = par_clase_punto_funcion_ejecutar.Trim();
            var_consulta_asientos_paralelos = par_consulta_asientos_paralelos;
            var_solo_consulta = par_solo_consulta;
            
            crea_objetos();

            // The button row sits at top 298 (see crea_objetos), so the shown layout is 40 pixels
            // taller than the hidden one, 362 versus 322.
            if (par_mostrar_boton_aceptar)
            {
                cmd_aceptar.Visible = true;
                cmd_aceptar.Text = par_texto_boton_aceptar;
                Size = new System.Drawing.Size(1000, 362);
            }
            else
            {
                cmd_aceptar.Visible = false;
                Size = new System.Drawing.Size(1000, 322);
            }

            this.CenterToScreen();

        }
        #endregion


        #region "creacion objetos pantalla"
        /// <summary>
        /// var_arriba is the running top coordinate: 10 for the first row, 40 for the number row,
        /// 70 for the first divider, 80 for the grid, 288 for the second divider and 298 for the
        /// button; var_tab_index increases once per control so tab order follows creation order.
        /// </summary>
        private void crea_objetos()
        {

            RadLabel lbl_tipo_asiento = funciones_publicas.crea_rad_label("lbl_tipo_asiento", var_tab_index++, 150, 24, var_arriba, 10, "Tipo asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            Controls.Add(lbl_tipo_asiento);

            // Types come from the base_complementos database chosen with "use"; the table is kept
            // in a field because cambia_tipo_asiento reads reinicia_numeracion_por_mes from it by
            // position.
            String cadena_sql = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + " " +
                                "select tipos_asientos_contables.* from tipos_asientos_contables " +
                                "order by tipos_asientos_contables.detalle ";

            SqlConnection conexion = funciones_publicas.abre_sql(false, "", "");
            datatable_tipo_de_asiento = funciones_publicas.libcon1_a_datatable(conexion, cadena_sql, true);
            conexion.Close();

            drop_tipo_asiento = funciones_publicas.crea_rad_dropdownlist("drop_tipo_asiento", var_tab_index++, 300, 24, var_arriba, 160, "Arial", 10, FontStyle.Regular);
            // The code treats index 0 as the prompt entry, so list index i maps to row i - 1 of
            // datatable_tipo_de_asiento, ordered by detalle as in the query.
            funciones_publicas.arma_datos_drop_downlist(drop_tipo_asiento, "codigo", "detalle", "Seleccione un tipo de asiento", "", datatable_tipo_de_asiento, null, "");
            drop_tipo_asiento.SelectedIndexChanged += cambia_tipo_asiento;
            Controls.Add(drop_tipo_asiento);

            lbl_mes_asiento = funciones_publicas.crea_rad_label("lbl_mes_asiento", var_tab_index++, 150, 24, var_arriba, 450, "Mes asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            lbl_mes_asiento.Enabled = false;
            Controls.Add(lbl_mes_asiento);

            cadena_sql = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + " " +
                                "select meses.* from meses " +
                                "order by meses.codigo ";
            drop_mes_asiento = funciones_publicas.crea_rad_dropdownlist("drop_mes_asiento", var_tab_index++, 300, 24, var_arriba, 600, "Arial", 10, FontStyle.Regular);
            // The month list is filled by the helper from the SQL text rather than from a
            // DataTable, and it stays disabled until a type that restarts numbering by month is
            // chosen.
            funciones_publicas.arma_datos_drop_downlist(drop_mes_asiento, "codigo", "detalle", "", cadena_sql, null, null, "");
            drop_mes_asiento.Enabled = false;
            Controls.Add(drop_mes_asiento);



            var_arriba = var_arriba + 30;

            RadLabel lbl_numero_asiento = funciones_publicas.crea_rad_label("lbl_numero_asiento", var_tab_index++, 150, 24, var_arriba, 10, "Número asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            Controls.Add(lbl_numero_asiento);

            drop_numero_asiento = funciones_publicas.crea_rad_dropdownlist("drop_numero_asiento", var_tab_index++, 740, 24, var_arriba, 160, "Arial", 10, FontStyle.Regular);
            drop_numero_asiento.SelectedIndexChanged += cambia_numero_asiento;
            // The number list starts disabled; it is only enabled after
            // consulta_asientos_para_drop finds at least one entry.
            drop_numero_asiento.Enabled = false;
            Controls.Add(drop_numero_asiento);

            var_arriba = var_arriba + 30;

            RadPanel panel_divisor_00 = funciones_publicas.crea_radpanel("panel_divisor_00", var_tab_index++, 1000, 3, var_arriba, 0, ElementVisibility.Visible);
            Controls.Add(panel_divisor_00);

            var_arriba = var_arriba + 10;

            grd_asientos = funciones_publicas.crea_radgridview("grd_asientos", var_tab_index++, 970, 200, var_arriba, 10);
            grd_asientos.CellFormatting += new CellFormattingEventHandler(grd_asientos_ViewCellFormatting);
            grd_asientos.ToolTipTextNeeded += radGridView1_ToolTipTextNeeded;
            grd_asientos.ShowItemToolTips = true;
            Controls.Add(grd_asientos);

            // The data-member names numero_cuenta, det_cuenta, descripcion, cantidad, debito and
            // credito must match the columns returned by
            // consulta_asientos_contables_clase.principal for the grid to show values.
            GridViewDecimalColumn col_numero_cuenta = funciones_publicas.crea_gridviewdecimalcolumn("col_numero_cuenta", ContentAlignment.MiddleRight, "Nro. cuenta", "numero_cuenta", ContentAlignment.MiddleCenter, 70, 0, false, "", false);
            this.grd_asientos.Columns.Add(col_numero_cuenta);

            GridViewTextBoxColumn col_detalle_cuenta = funciones_publicas.crea_gridviewtextboxcolumn("col_detalle_cuenta", ContentAlignment.MiddleLeft, "Detalle cuenta", "det_cuenta", ContentAlignment.MiddleCenter, 300);
            this.grd_asientos.Columns.Add(col_detalle_cuenta);

            GridViewTextBoxColumn col_descripcion_asiento = funciones_publicas.crea_gridviewtextboxcolumn("col_descripcion_asiento", ContentAlignment.MiddleLeft, "Descripción", "descripcion", ContentAlignment.MiddleCenter, 300);
            this.grd_asientos.Columns.Add(col_descripcion_asiento);

            GridViewDecimalColumn col_cantidad_asiento = funciones_publicas.crea_gridviewdecimalcolumn("col_cantidad_asiento", ContentAlignment.MiddleRight, "Cantidad", "cantidad", ContentAlignment.MiddleCenter, 70, 0, true, "{0:n}", false);
            this.grd_asientos.Columns.Add(col_cantidad_asiento);

            GridViewDecimalColumn col_debito_asiento = funciones_publicas.crea_gridviewdecimalcolumn("col_debito_asiento", ContentAlignment.MiddleRight, "Débito", "debito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}", false);
            this.grd_asientos.Columns.Add(col_debito_asiento);

            GridViewDecimalColumn col_credito_asiento = funciones_publicas.crea_gridviewdecimalcolumn("col_credito_asiento", ContentAlignment.MiddleRight, "Crédito", "credito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}", false);
            this.grd_asientos.Columns.Add(col_credito_asiento);

            // Binds to the still empty table; consulta_asientos_para_grid later rebinds to the
            // table it loads or to null.
            grd_asientos.DataSource = datatable_asiento_principal;

            // 208 is the grid height of 200 plus an 8-pixel gap before the divider.
            var_arriba = var_arriba + 208;

            RadPanel panel_divisor_01 = funciones_publicas.crea_radpanel("panel_divisor_01", var_tab_index++, 1000, 3, var_arriba, 0, ElementVisibility.Visible);
            Controls.Add(panel_divisor_01);

            var_arriba = var_arriba + 10;

            cmd_aceptar = funciones_publicas.crea_rad_button("cmd_aceptar", var_tab_index++, 110, 24, var_arriba, 10, "Aceptar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            cmd_aceptar.Click += click_cmd_aceptar;
            Controls.Add(cmd_aceptar);

        }

        #endregion

        #region "eventos de pantalla"

        /// <summary>
        /// Reacts to a new type by clearing the month and number choices, then either waits for a
        /// month or loads the numbers for the whole exercise.
        /// </summary>
        private void cambia_tipo_asiento(object sender, PositionChangedEventArgs e)
        {

            RadDropDownList drop = (RadDropDownList)sender;

            // The dependent lists are reset before any new choice is made, so a month or number
            // from the previous type never remains selected.
            lbl_mes_asiento.Enabled = false;
            drop_mes_asiento.SelectedIndex = 0;
            drop_mes_asiento.Enabled = false;

            drop_numero_asiento.SelectedIndex = 0;
            drop_numero_asiento.Text = "";
            drop_numero_asiento.Enabled = false;

            // Index 0 or below means the prompt or no selection, so nothing is loaded.
            if (drop.SelectedIndex <= 0)
            {
                drop_mes_asiento.Text = "";
            }
            else
                {
                // Example: SelectedIndex 3 reads row 2 of the type table, because the prompt
                // occupies index 0.
                Boolean reinicio_numeracion_mes = Convert.ToBoolean(datatable_tipo_de_asiento.Rows[drop.SelectedIndex - 1]["reinicia_numeracion_por_mes"]);

                if (reinicio_numeracion_mes == true)
                {
                    lbl_mes_asiento.Enabled = true;
                    drop_mes_asiento.Text = "Seleccione un mes";
                    drop_mes_asiento.Enabled = reinicio_numeracion_mes;
                    // cambia_mes is attached here, so month changes load numbers only once a
                    // month-based type has been chosen.
                    drop_mes_asiento.SelectedIndexChanged += new PositionChangedEventHandler(this.cambia_mes);
                }
                else
                {
                    drop_mes_asiento.Text = "";
                    // Types that number continuously are listed across the whole exercise without
                    // a date range.
                    this.consulta_asientos_para_drop(false);
                }
            }
        }

        /// <summary>
        /// Loads the entry's lines when a real number is chosen and empties the grid when the
        /// prompt or nothing is selected.
        /// </summary>
        private void cambia_numero_asiento(object sender, PositionChangedEventArgs e)
        {

            RadDropDownList drop = (RadDropDownList)sender;

            if (drop.SelectedIndex <= 0)
            {
                grd_asientos.DataSource = null;
            }
            else
            {
                consulta_asientos_para_grid();
            }
        }

        /// <summary>
        /// Choosing the prompt month disables and clears the number list; any other month loads
        /// that month's numbers.
        /// </summary>
        private void cambia_mes(object sender, PositionChangedEventArgs e)
        {

            RadDropDownList drop = (RadDropDownList)sender;

            if (drop.SelectedIndex <= 0)
            {
                drop_numero_asiento.Enabled = false;
                drop_numero_asiento.SelectedIndex = 0;
                drop_numero_asiento.Text = "";

            }
            else
            {
                consulta_asientos_para_drop(true);
            }
        }

        /// <summary>
        /// Builds the list of entry numbers for the current type, exercise and company, limited to
        /// one month when par_con_mes is true, and fills drop_numero_asiento with it.
        /// </summary>
        private void consulta_asientos_para_drop(Boolean par_con_mes)
        {

            String filtro = "";
            String tipo_asiento = drop_tipo_asiento.SelectedValue.ToString().Trim();
            String cadena_sql;

            if (par_con_mes == true)
            {
                // The range covers the whole month in the year of the exercise end date. For month
                // 4, if retorna_cantidad_dias_maximos returns 30, the range is "01/4/<year>
                // 00:00:00" to "30/4/<year> 23:59:59".
                int codigo_mes = Convert.ToInt32(drop_mes_asiento.SelectedValue);
                int cantidad_dias = funciones_publicas.retorna_cantidad_dias_maximos(codigo_mes, Globales.var_fecha_fin_ejercicio.Year);
                String fecha_desde = "01/" + codigo_mes.ToString().Trim() + "/" + Globales.var_fecha_fin_ejercicio.Year.ToString().Trim() + " 00:00:00";
                String fecha_hasta = cantidad_dias.ToString().Trim() + "/" + codigo_mes.ToString().Trim() + "/" + Globales.var_fecha_fin_ejercicio.Year.ToString().Trim() + " 23:59:59";

                filtro = "where asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and " +
                                "asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
                                "asientos.fecha_asiento >= '" + fecha_desde + "' and asientos.fecha_asiento <= '" + fecha_hasta + "' and " +
                                "asientos.tipo_asiento = " + tipo_asiento + " ";
            }
            else
            {
                filtro = "where asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and " +
                                "asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
                                "asientos.tipo_asiento = " + tipo_asiento + " ";
            }


            // SET DATEFORMAT dmy makes SQL Server read the range strings as day/month/year.
            // Grouping by number and date gives one row per number and date pair. Style 103 prints
            // dd/mm/yyyy, and rtrim removes the char(6) padding, so number 15 is shown as "15 -
            // dd/mm/yyyy".
            cadena_sql = "SET DATEFORMAT dmy " +
                         "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                            "select asientos.numero_asiento as numero_asiento, " +
                                   "rtrim(cast(asientos.numero_asiento as char(6))) +  ' - ' + " +
                                         "convert(varchar(10), asientos.fecha_asiento, 103) as numero_fecha from asientos " +
                                filtro +
                            "group by asientos.numero_asiento, asientos.fecha_asiento " +
                            "order by asientos.numero_asiento";

            SqlConnection conexion = funciones_publicas.abre_sql(false, "", "");
            datatable_busqueda_asientos = funciones_publicas.libcon1_a_datatable(conexion, cadena_sql, true);
            conexion.Close();

            // With no rows, the list shows "No hay asientos" and stays disabled, so
            // cambia_numero_asiento cannot load a grid for this type.
            if (datatable_busqueda_asientos.Rows.Count > 0)
            {
                funciones_publicas.arma_datos_drop_downlist(drop_numero_asiento, "numero_asiento", "numero_fecha", "Seleccione un numero", "", datatable_busqueda_asientos, null, "");
                drop_numero_asiento.Enabled = true;                
            }
            else
            {
                drop_numero_asiento.SelectedIndex = 0;
                drop_numero_asiento.Text = "No hay asientos";
                drop_numero_asiento.Enabled = false;
            }
        }

        #endregion

        #region "eventos del grid"

        /// <summary>
        /// Adds 5 pixels of horizontal padding on both sides of every cell.
        /// </summary>
        private void grd_asientos_ViewCellFormatting(object sender, CellFormattingEventArgs e)
        {
            e.CellElement.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
        }

        /// <summary>
        /// Shows the full text of the two 300-pixel text columns as a tooltip, since long account
        /// names and descriptions can be cut off in the cell.
        /// </summary>
        private void radGridView1_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
        {
            GridDataCellElement element = sender as GridDataCellElement;

            if (element != null && element.ColumnInfo.Name == "col_detalle_cuenta")
            {
                e.ToolTipText = element.Value.ToString();
            }

            if (element != null && element.ColumnInfo.Name == "col_descripcion_asiento")
            {
                e.ToolTipText = element.Value.ToString();
            }
        }
        /// <summary>
        /// Loads the chosen entry's lines into datatable_asiento_principal and binds the grid. The
        /// month value is passed even for types that do not use months.
        /// </summary>
        private void consulta_asientos_para_grid()
        {
            String tipo_asiento = drop_tipo_asiento.SelectedValue.ToString().Trim();
            String numero_asiento = drop_numero_asiento.SelectedValue.ToString().Trim();
            String mes_asiento = drop_mes_asiento.SelectedValue.ToString().Trim();

            // A query runs only when a number list was loaded earlier, so a number can only come
            // from datatable_busqueda_asientos.
            if (datatable_busqueda_asientos.Rows.Count > 0)
            {
                SqlConnection conexion = funciones_publicas.abre_sql(false, "", "");
                datatable_asiento_principal = consulta_asientos_contables_clase.principal(conexion, null, numero_asiento, tipo_asiento, mes_asiento);
                conexion.Close();


                // A null result and an empty one both leave the grid unbound.
                if (datatable_asiento_principal == null)
                {
                    grd_asientos.DataSource = null;
                }
                else
                    {
                    if (datatable_asiento_principal.Rows.Count > 0)
                    {
                        grd_asientos.DataSource = datatable_asiento_principal;
                    }
                    else
                    {
                        grd_asientos.DataSource = null;
                    }
                }
            }
        }

        #endregion

        #region "evento botones"

        /// <summary>
        /// Validates the selected entry in a fixed order and, when a target method is configured,
        /// passes the entry and its parallels to it; any exception, including a failed reflection
        /// lookup, is shown to the user as a message.
        /// </summary>
        private void click_cmd_aceptar(object sender, EventArgs e)
        {

            try
            {

                // Each failed check shows a message and returns. The checks run in order: a number
                // must be selected, lines must be loaded, and the entry must not be cancelled.
                if (drop_numero_asiento.SelectedIndex <= 0)
                {
                    funciones_publicas.mensaje_informacion("Debe seleccionar algun asiento para poder continuar", "");
                    return;
                }

                if (datatable_asiento_principal.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("Debe seleccionar algun asiento para poder continuar", "");
                    return;
                }

                // Flags are read from the first line only, so every line is judged by the values
                // in row 0.
                if (Convert.ToBoolean(datatable_asiento_principal.Rows[0]["anulado"]) == true)
                {
                    funciones_publicas.mensaje_informacion("El asiento seleccionado se encuentra anulado", "");
                    return;
                }

                // In query-only mode the checks on parallel entries and purchase origins are
                // skipped, so those entries can still be passed on.
                if (var_solo_consulta == false)
                {
                    if (Convert.ToBoolean(datatable_asiento_principal.Rows[0]["local"]) == true)
                    {
                        funciones_publicas.mensaje_informacion("No se puede procesar el asiento seleccionado porque es un asiento paralelo local, para poder continuar, seleccione el asiento que lo generó", "");
                        return;
                    }

                    if (Convert.ToBoolean(datatable_asiento_principal.Rows[0]["remoto"]) == true)
                    {
                        funciones_publicas.mensaje_informacion("No se puede procesar el asiento seleccionado porque es un asiento paralelo remoto, para poder continuar, seleccione el asiento que lo generó", "");
                        return;
                    }

                    if (Convert.ToInt32(datatable_asiento_principal.Rows[0]["id_grupo_comprobantes_compras"]) > 0)
                    {
                        funciones_publicas.mensaje_informacion("No se puede procesar el asiento seleccionado porque fue generado mediante un comprobante de compras", "");
                        return;
                    }

                    // A payment-order entry only shows a warning and processing continues; its
                    // debit total is computed later and passed to the target.
                    if (Convert.ToInt32(datatable_asiento_principal.Rows[0]["numero_orden_pago_compras"]) > 0)
                    {
                        funciones_publicas.mensaje_informacion("Va a modificar un asiento relacionado con una orden de pago de compras, no se va a permitir modificar el importe total del mismo", "");
                    }

                    if (Convert.ToInt32(datatable_asiento_principal.Rows[0]["numero_efectivizacion_compras"]) > 0)
                    {
                        funciones_publicas.mensaje_informacion("No se puede procesar el asiento seleccionado porque fue generado mediante una efectivizacion de compras", "");
                        return;
                    }
                }

                if (var_clase_punto_funcion_ejecutar != string.Empty)
                {
                    SqlConnection conexion = funciones_publicas.abre_sql(false, "", "");
                    string tipo_asiento = drop_tipo_asiento.SelectedValue.ToString().Trim();
                    string numero_asiento = drop_numero_asiento.SelectedValue.ToString().Trim();
                    string mes_asiento = drop_mes_asiento.SelectedValue.ToString().Trim();

                    // Fresh empty tables ensure that parallels loaded for a previous selection are
                    // never passed with the current one.
                    datatable_asiento_paralelo_local = new DataTable();
                    datatable_asiento_paralelo_remoto = new DataTable();

                    try
                    {
                        // The relation table is always queried, but its first row is used only
                        // when parallel entries were requested; a value of 0 or less in either
                        // column means there is no parallel of that kind.
                        DataTable datatable_relaciones = consulta_asientos_contables_clase.relacion(conexion, null, numero_asiento, tipo_asiento, mes_asiento);

                        if (var_consulta_asientos_paralelos == true)
                        {
                            if (datatable_relaciones.Rows.Count > 0)
                            {
                                if (Convert.ToInt32(datatable_relaciones.Rows[0]["numero_asiento_paralelo_local"]) > 0)
                                {
                                    datatable_asiento_paralelo_local = consulta_asientos_contables_clase.paralelo_local(conexion, null, datatable_relaciones);
                                }

                                if (Convert.ToInt32(datatable_relaciones.Rows[0]["numero_asiento_paralelo_remoto"]) > 0)
                                {
                                    datatable_asiento_paralelo_remoto = consulta_asientos_contables_clase.paralelo_remoto(conexion, null, datatable_relaciones);
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The connection is closed in finally, so a failure while loading
                        // relations or parallels still releases it before the outer catch shows
                        // the error.
                        conexion.Close();
                    }

                    if (var_clase_punto_funcion_ejecutar.Trim() != string.Empty)
                    {

                        decimal importe_suma_debito;

                        importe_suma_debito = 0;
                        // Only for payment-order entries is the debit total computed; for example,
                        // debits of 100.00 and 50.50 give 150.50. Every other entry passes 0.
                        if (Convert.ToInt32(datatable_asiento_principal.Rows[0]["numero_orden_pago_compras"]) > 0)
                        {
                            importe_suma_debito = Convert.ToDecimal(datatable_asiento_principal.Compute("Sum(debito)", ""));
                        }                        

                        // The flag columns are removed from all three tables before they are
                        // handed on, so the target receives the tables without anulado,
                        // numero_efectivizacion_compras, local and remoto.
                        busca_columna_en_datatable_y_borra(datatable_asiento_principal, "anulado");
                        busca_columna_en_datatable_y_borra(datatable_asiento_paralelo_local, "anulado");
                        busca_columna_en_datatable_y_borra(datatable_asiento_paralelo_remoto, "anulado");

                        busca_columna_en_datatable_y_borra(datatable_asiento_principal, "numero_efectivizacion_compras");
                        busca_columna_en_datatable_y_borra(datatable_asiento_paralelo_local, "numero_efectivizacion_compras");
                        busca_columna_en_datatable_y_borra(datatable_asiento_paralelo_remoto, "numero_efectivizacion_compras");

                        busca_columna_en_datatable_y_borra(datatable_asiento_principal, "local");
                        busca_columna_en_datatable_y_borra(datatable_asiento_paralelo_local, "local");
                        busca_columna_en_datatable_y_borra(datatable_asiento_paralelo_remoto, "local");

                        busca_columna_en_datatable_y_borra(datatable_asiento_principal, "remoto");
                        busca_columna_en_datatable_y_borra(datatable_asiento_paralelo_local, "remoto");
                        busca_columna_en_datatable_y_borra(datatable_asiento_paralelo_remoto, "remoto");

                        // Example: "clase.metodo" splits on the dot into clase and metodo; only
                        // the first two words are used.
                        String clase_modificar = funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 0, ".").Trim();
                        String funcion_modificar = funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 1, ".").Trim();

                        Type MyType;
                        // The class is resolved in the running assembly under the namespace held
                        // in Globales.var_detalle_sistema and created with its parameterless
                        // constructor.
                        MyType = Assembly.GetExecutingAssembly().GetType(Globales.var_detalle_sistema.Trim() + "." + clase_modificar);
                        Object MyObject = Activator.CreateInstance(MyType);
                        MethodInfo Method = MyType.GetMethod(funcion_modificar);
                        // The target method must accept exactly these five arguments in this
                        // order: the MDI form, the main table, the local parallel table, the
                        // remote parallel table and the debit total.
                        Method.Invoke(MyObject, new Object[] { var_radform_mdi, datatable_asiento_principal, datatable_asiento_paralelo_local, datatable_asiento_paralelo_remoto, importe_suma_debito });
                        
                        // The selection is cleared only after the call returns normally; if an
                        // exception occurs, the current choices stay on screen.
                        limpia();
                    }
                }
            }
            catch (Exception Ex)
            {
                funciones_publicas.mensaje_informacion(Ex.Message, "");
            }
        }
        #endregion


        #region "funciones varias"
        /// <summary>
        /// Clears all three lists by setting index -1 and unbinds the grid, leaving the form ready
        /// for a new search.
        /// </summary>
        private void limpia()
        {
            drop_tipo_asiento.SelectedIndex = -1;
            drop_mes_asiento.SelectedIndex = -1;
            drop_numero_asiento.SelectedIndex = -1;
            grd_asientos.DataSource = null;
        }

        /// <summary>
        /// Compares trimmed names and removes only the first match. A table without the column,
        /// including a freshly created empty one, is left unchanged.
        /// </summary>
        private void busca_columna_en_datatable_y_borra(DataTable par_datatable, String par_nombre_columna_borrar)
        {
            for (int i = 0; i < par_datatable.Columns.Count; i++)
            {
                if (par_datatable.Columns[i].ColumnName.Trim() == par_nombre_columna_borrar.Trim())
                {
                    par_datatable.Columns.Remove(par_nombre_columna_borrar.Trim());
                    return;
                }
            }
        }
        #endregion

        #region "funciones internas"

        // Clean up any resources being used.

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Sets only font scaling and the form name; every visible control is created in
        /// crea_objetos.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // consulta_asientos_contables
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "consulta_asientos_contables";
            this.Text = "consulta_asientos_contables";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region "var"
        /// <summary>
        /// Next tab index to assign; it increases with each control created in crea_objetos.
        /// </summary>
        private int var_tab_index;
        /// <summary>
        /// Running top coordinate, in pixels, for the next row of controls during layout.
        /// </summary>
        private int var_arriba;

        /// <summary>
        /// Trimmed "clase.metodo" text naming the method to invoke on accept; empty means none.
        /// </summary>
        private String var_clase_punto_funcion_ejecutar;
        /// <summary>
        /// When true, accept loads the local and remote parallel entries that the relation table
        /// points to.
        /// </summary>
        private Boolean var_consulta_asientos_paralelos;

        /// <summary>
        /// When true, accept skips the checks on parallel entries and purchase origins.
        /// </summary>
        private Boolean var_solo_consulta;

        #endregion

        #region "controles"

        /// <summary>
        /// Form passed as the first argument to the invoked method.
        /// </summary>
        private RadForm var_radform_mdi;


        private RadDropDownList drop_tipo_asiento;
        private RadDropDownList drop_mes_asiento;
        private RadDropDownList drop_numero_asiento;
        private RadLabel lbl_mes_asiento;
        private RadGridView grd_asientos;
        private RadButton cmd_aceptar;

        #endregion


        #region "otros"

        private funciones_publicas funciones_publicas;
        private consulta_asientos_contables_clase consulta_asientos_contables_clase;

        /// <summary>
        /// Entry types in list order; cambia_tipo_asiento reads rows from it by list index minus
        /// one.
        /// </summary>
        private DataTable datatable_tipo_de_asiento;
        /// <summary>
        /// Numbers found by the last list query; consulta_asientos_para_grid requires it to have
        /// rows.
        /// </summary>
        private DataTable datatable_busqueda_asientos;
        /// <summary>
        /// Lines of the selected entry, bound to the grid; click_cmd_aceptar reads its flags and
        /// strips its columns.
        /// </summary>
        private DataTable datatable_asiento_principal;
        /// <summary>
        /// Parallel entries for the current accept, recreated empty each time before loading.
        /// </summary>
        private DataTable datatable_asiento_paralelo_local;
        private DataTable datatable_asiento_paralelo_remoto;

        private System.ComponentModel.IContainer components = null;

        #endregion

    }
}
