/*
 * Lets the user pick an accounting entry by type, by month when the type needs one, and by number.
 * It shows the entry's lines in a grid and stores, replaces, previews or deletes the scanned PDF
 * attached to it in the comprobantes_digitalizados table. The constructor builds every control in
 * crea_objetos, stacking rows downward with a running top position. Selection flows as a chain:
 * the type handler decides whether the month list is needed, the month or type step fills the
 * number list, and the number handler loads the grid and the stored PDF into the embedded viewer.
 * Each button re-reads the three selections, opens its own connection and calls
 * consulta_comprobante_digitalizado to find any existing attachment before acting.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Telerik.Reporting;
using Telerik.WinControls.Layouts;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;
using System.Data;
using System.Drawing;
using System.Data.SqlClient;
using Telerik.WinControls;

namespace obdazoidad
{
    /// <summary>
    /// Keeps the three selection lists, the grid, the viewer and the buttons as fields so each
    /// event handler can read and reset the other controls; company and fiscal-year identifiers are
    /// read from Globales on every query.
    /// </summary>
    public class digitalizacion_comprobantes : Telerik.WinControls.UI.RadForm
    {
        //******************************************************** VARIABLES DE FORMULARIO

        int var_tab_index;
        /// <summary>
        /// Running top position in pixels used by crea_objetos. It starts at 10 in the constructor
        /// and grows after each row: 10 and 40 for the two list rows, 70 for the first divider, 80
        /// for the grid, 298 for the viewer and 638 for the buttons.
        /// </summary>
        int var_arriba;
        /// <summary>
        /// Holds the form passed to the constructor; the RadForm created here is replaced there.
        /// </summary>
        private RadForm var_radform_mdi = new RadForm();

        /// <summary>
        /// These initial instances are replaced in crea_objetos by controls built through
        /// funciones_publicas, and every handler is attached to the replacements.
        /// </summary>
        private RadDropDownList drop_tipo_asiento = new RadDropDownList();
        private RadDropDownList drop_mes_asiento = new RadDropDownList();
        private RadDropDownList drop_numero_asiento = new RadDropDownList();
        private RadLabel lbl_mes_asiento = new RadLabel();
        private RadGridView grd_asientos = new RadGridView();
        /// <summary>
        /// Embedded viewer for the stored PDF; its document is unloaded before each new lookup so a
        /// PDF from an earlier entry does not stay visible.
        /// </summary>
        private RadPdfViewer obj_pdf_prev = new RadPdfViewer();

        /// <summary>
        /// The three buttons are disabled together with the lists while an upload, a delete or the
        /// preview window is in progress.
        /// </summary>
        private RadButton cmd_agregar_comprobante_digitalizado = new RadButton();
        private RadButton cmd_borrar_comprobante_digitalizado = new RadButton();
        private RadButton cmd_previsualizar_comprobante_digitalizado = new RadButton();

        //******************************************************** FUNCIONES PUBLICAS

        private funciones_publicas funciones_publicas = new funciones_publicas();
        /// <summary>
        /// Supplies principal, which returns the entry lines shown in the grid.
        /// </summary>
        private consulta_asientos_contables_clase consulta_asientos_contables_clase = new consulta_asientos_contables_clase();

        //******************************************************** DATATABLES

        private DataTable datatable_tipo_de_asiento = new DataTable();
        /// <summary>
        /// Result of the last number lookup; consulta_asientos_para_grid queries the entry only
        /// when this table has rows.
        /// </summary>
        private DataTable datatable_busqueda_asientos = new DataTable();
        /// <summary>
        /// Bound to the grid; replaced by the table returned from principal whenever a number is
        /// chosen.
        /// </summary>
        private DataTable datatable_asiento_principal = new DataTable();

        /// <summary>
        /// Designer container; it stays null here, so Dispose reaches only the base form's
        /// disposal.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        //******************************************************** INICIALIZA

        public digitalizacion_comprobantes(Telerik.WinControls.UI.RadForm par_radform_mdi)
        {
            // InitializeComponent runs first, so the Name and Text assigned just below overwrite
            // the values it sets.
            InitializeComponent();
            funciones_publicas.propiedades_generales_formulario(this, Properties.Resources.icono);
            Name = "digitalizacion_comprobantes";
            Text = "Digitalización de comprobantes"; 

            // Both counters must be set before crea_objetos, which reads and advances them for
            // every control.
            var_tab_index = 0;
            var_arriba = 10;
            var_radform_mdi = par_radform_mdi;

            //******************************************************** CREA OBJETOS

            crea_objetos();

            // ******************************************************* PROPIEDADES DEL FORMULARIO

            Size = new Size(1000, 700);
            // Centering runs after the size is set, so it uses the final 1000 by 700 dimensions.
            CenterToScreen();
        }

        // ********************************************************************** CREA OBJETOS

        private void crea_objetos()
        {
            // Every factory call receives var_tab_index++ and the current var_arriba, so tab order
            // follows creation order and the controls of one row share the same top.
            RadLabel lbl_tipo_asiento = funciones_publicas.crea_rad_label("lbl_tipo_asiento", var_tab_index++, 150, 24, var_arriba, 10, "Tipo asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            Controls.Add(lbl_tipo_asiento);

            // ****************************************************** DROP TIPO ASIENTO CONTABLE

            string tipos_asientos = "";
            // The configured value is pasted in as the contents of an IN (...) list; when it is
            // empty, no where clause is added and every type is listed.
            string par_tipos_asientos = funciones_publicas.lee_configuracion_sistema("tipos_asientos_permitidos_adjuntar_comp").ToString().Trim();

            if (par_tipos_asientos != "")
            {
                tipos_asientos = "where tipos_asientos_contables.codigo in (" + par_tipos_asientos + ")";
            }

            // The use statement switches to the complement database named in configuration.
            // Ordering by detalle fixes the row order that the type handler depends on.
            string consulta_sql = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() 
                + " select tipos_asientos_contables.* from tipos_asientos_contables " 
                + tipos_asientos + " order by tipos_asientos_contables.detalle "; 

            SqlConnection conexion_datos_adicionales = funciones_publicas.abre_sql();
            // The row order of this table must match the list items after the placeholder, because
            // cambia_tipo_asiento reads row SelectedIndex - 1.
            datatable_tipo_de_asiento = funciones_publicas.libcon1_a_datatable(conexion_datos_adicionales, consulta_sql, true);
            // The connection is needed only for this load and is closed straight away.
            conexion_datos_adicionales.Close();

            drop_tipo_asiento = funciones_publicas.crea_rad_dropdownlist("drop_tipo_asiento", var_tab_index++, 300, 24, var_arriba, 160, "Arial", 10, FontStyle.Regular);
            // The list is filled from the loaded table rather than from a query string, with a
            // placeholder at index 0. The handler is attached after filling, so the initial load
            // does not trigger it.
            funciones_publicas.arma_datos_drop_downlist(drop_tipo_asiento, "codigo", "detalle", "Seleccione un tipo de asiento", "", datatable_tipo_de_asiento, null, "");
            drop_tipo_asiento.SelectedIndexChanged += new PositionChangedEventHandler(cambia_tipo_asiento);
            Controls.Add(drop_tipo_asiento);

            lbl_mes_asiento = funciones_publicas.crea_rad_label("lbl_mes_asiento", var_tab_index++, 150, 24, var_arriba, 450, "Mes asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            // The month label and list start disabled; cambia_tipo_asiento enables them only for
            // types whose numbering restarts each month.
            lbl_mes_asiento.Enabled = false;
            Controls.Add(lbl_mes_asiento);

            string consulta_drop_mes = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() 
                + " select meses.* from meses order by meses.codigo "; 

            drop_mes_asiento = funciones_publicas.crea_rad_dropdownlist("drop_mes_asiento", var_tab_index++, 300, 24, var_arriba, 600, "Arial", 10, FontStyle.Regular);
            // This list is filled from the month query instead of a table; its cambia_mes handler
            // is attached later, in cambia_tipo_asiento.
            funciones_publicas.arma_datos_drop_downlist(drop_mes_asiento, "codigo", "detalle", "", consulta_drop_mes, null, null, "");
            drop_mes_asiento.Enabled = false;
            Controls.Add(drop_mes_asiento);

            // Moves to the next row, so the top goes from 10 to 40.
            var_arriba = var_arriba + 30;

            // ****************************************************** DROP NUMERO DE ASIENTO

            RadLabel lbl_numero_asiento = funciones_publicas.crea_rad_label("lbl_numero_asiento", var_tab_index++, 150, 24, var_arriba, 10, "Número asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            Controls.Add(lbl_numero_asiento);

            drop_numero_asiento = funciones_publicas.crea_rad_dropdownlist("drop_numero_asiento", var_tab_index++, 740, 24, var_arriba, 160, "Arial", 10, FontStyle.Regular);
            drop_numero_asiento.SelectedIndexChanged += new PositionChangedEventHandler(cambia_numero_asiento);
            // The number list stays disabled until consulta_asientos_para_drop finds numbers for
            // it.
            drop_numero_asiento.Enabled = false;
            Controls.Add(drop_numero_asiento);

            var_arriba = var_arriba + 30;

            // ****************************************************** DIVISOR

            RadPanel panel_divisor_00 = funciones_publicas.crea_radpanel("panel_divisor_00", var_tab_index++, 1000, 3, var_arriba, 0, ElementVisibility.Visible);
            Controls.Add(panel_divisor_00);

            var_arriba = var_arriba + 10;

            // ****************************************************** LISTA DETALLE DEL ASIENTO

            grd_asientos = funciones_publicas.crea_radgridview("grd_asientos", var_tab_index++, 970, 200, var_arriba, 10);
            // Formatting pads every cell, and the tooltip handler shows the full text of the two
            // wide text columns.
            grd_asientos.CellFormatting += new CellFormattingEventHandler(grd_asientos_ViewCellFormatting);
            grd_asientos.ToolTipTextNeeded += new ToolTipTextNeededEventHandler(radGridView1_ToolTipTextNeeded);
            grd_asientos.ShowItemToolTips = true;
            Controls.Add(grd_asientos);

            // Each column is bound by field name to the table that principal returns, so those
            // field names must exist there.
            GridViewDecimalColumn col_numero_cuenta = funciones_publicas.crea_gridviewdecimalcolumn("col_numero_cuenta", ContentAlignment.MiddleRight, "Nro. cuenta", "numero_cuenta", ContentAlignment.MiddleCenter, 70, 0, false, "", false);
            grd_asientos.Columns.Add(col_numero_cuenta);

            GridViewTextBoxColumn col_detalle_cuenta = funciones_publicas.crea_gridviewtextboxcolumn("col_detalle_cuenta", ContentAlignment.MiddleLeft, "Detalle cuenta", "det_cuenta", ContentAlignment.MiddleCenter, 300);
            grd_asientos.Columns.Add(col_detalle_cuenta);

            GridViewTextBoxColumn col_descripcion_asiento = funciones_publicas.crea_gridviewtextboxcolumn("col_descripcion_asiento", ContentAlignment.MiddleLeft, "Descripción", "descripcion", ContentAlignment.MiddleCenter, 300);
            grd_asientos.Columns.Add(col_descripcion_asiento);

            GridViewDecimalColumn col_cantidad_asiento = funciones_publicas.crea_gridviewdecimalcolumn("col_cantidad_asiento", ContentAlignment.MiddleRight, "Cantidad", "cantidad", ContentAlignment.MiddleCenter, 70, 0, true, "{0:n}", false);
            grd_asientos.Columns.Add(col_cantidad_asiento);

            // Debit and credit share the same width, two-place setting and {0:n} format, so the
            // two money columns line up.
            GridViewDecimalColumn col_debito_asiento = funciones_publicas.crea_gridviewdecimalcolumn("col_debito_asiento", ContentAlignment.MiddleRight, "Débito", "debito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}", false);
            grd_asientos.Columns.Add(col_debito_asiento);

            GridViewDecimalColumn col_credito_asiento = funciones_publicas.crea_gridviewdecimalcolumn("col_credito_asiento", ContentAlignment.MiddleRight, "Crédito", "credito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}", false);
            grd_asientos.Columns.Add(col_credito_asiento);

            // Binding the empty table gives the grid its columns with no rows until an entry is
            // chosen.
            grd_asientos.DataSource = datatable_asiento_principal;

            // Grid height 200 plus an 8-pixel gap takes the top from 80 to 288.
            var_arriba = var_arriba + 208;

            // ****************************************************** DIVISOR

            RadPanel panel_divisor_01 = funciones_publicas.crea_radpanel("panel_divisor_01", var_tab_index++, 1000, 1, var_arriba, 0, ElementVisibility.Visible);
            Controls.Add(panel_divisor_01);

            var_arriba = var_arriba + 10;

            // ****************************************************** PDF PREVISUALIZACION

            obj_pdf_prev = funciones_publicas.crea_rad_pdfviewer("obj_pdf_prev", var_tab_index++, 970, 320, var_arriba, 10);
            Controls.Add(obj_pdf_prev);

            // Viewer height 320 plus a 10-pixel gap takes the top from 298 to 628.
            var_arriba = var_arriba + 330;

            // ****************************************************** DIVISOR

            RadPanel panel_divisor_02 = funciones_publicas.crea_radpanel("panel_divisor_02", var_tab_index++, 1000, 1, var_arriba, 0, ElementVisibility.Visible);
            Controls.Add(panel_divisor_02);

            var_arriba = var_arriba + 10;

            // ****************************************************** BOTONES

            int dif_izquierda = 50;
            int inc_izquierda = 300;

            cmd_agregar_comprobante_digitalizado = funciones_publicas.crea_rad_button("cmd_agregar_comprobante_digitalizado", var_tab_index++, 280, 25, var_arriba, dif_izquierda, "A&gregar comprobante digitalizado", "Arial", 10, FontStyle.Bold);
            cmd_agregar_comprobante_digitalizado.Click += click_en_agregar;
            Controls.Add(cmd_agregar_comprobante_digitalizado);

            dif_izquierda = dif_izquierda + inc_izquierda;

            cmd_borrar_comprobante_digitalizado = funciones_publicas.crea_rad_button("cmd_borrar_comprobante_digitalizado", var_tab_index++, 280, 25, var_arriba, dif_izquierda, "&Borrar comprobante digitalizado", "Arial", 10, FontStyle.Bold);
            cmd_borrar_comprobante_digitalizado.Click += click_en_borrar;
            Controls.Add(cmd_borrar_comprobante_digitalizado);

            dif_izquierda = dif_izquierda + inc_izquierda;

            cmd_previsualizar_comprobante_digitalizado = funciones_publicas.crea_rad_button("cmd_previsualizar_comprobante_digitalizado", var_tab_index++, 280, 25, var_arriba, dif_izquierda, "&Previsualizar comprobante digitalizado", "Arial", 10, FontStyle.Bold);
            cmd_previsualizar_comprobante_digitalizado.Click += click_en_previsualizar;
            Controls.Add(cmd_previsualizar_comprobante_digitalizado);
        }

        // ********************************************************************** EVENTOS

        private void cambia_tipo_asiento(object sender, PositionChangedEventArgs e)
        {
            // The sender is drop_tipo_asiento, the only list this handler is attached to.
            RadDropDownList drop = (RadDropDownList)sender;

            // Every type change first resets and disables the month and number lists, so a month
            // or number chosen under the previous type cannot stay selected.
            lbl_mes_asiento.Enabled = false;
            drop_mes_asiento.SelectedIndex = 0;
            drop_mes_asiento.Enabled = false;

            drop_numero_asiento.SelectedIndex = 0;
            drop_numero_asiento.Text = "";
            drop_numero_asiento.Enabled = false;

            // Index 0 is the placeholder and -1 means nothing is selected; both leave the
            // dependent lists cleared.
            if (drop.SelectedIndex <= 0)
            {
                drop_mes_asiento.Text = "";                
                return;
            }

            // Item index minus one gives the table row; for example, the third type, at index 3,
            // reads row 2.
            bool reinicia_numeracion_por_mes = Convert.ToBoolean(datatable_tipo_de_asiento.Rows[drop.SelectedIndex - 1]["reinicia_numeracion_por_mes"]);

            if (reinicia_numeracion_por_mes)
            {
                lbl_mes_asiento.Enabled = true;
                drop_mes_asiento.Text = "Seleccione un mes";
                drop_mes_asiento.Enabled = reinicia_numeracion_por_mes;
                // Removing before adding keeps a single subscription after repeated type changes.
                // Removing a delegate that is not attached does nothing.
                drop_mes_asiento.SelectedIndexChanged -= new PositionChangedEventHandler(cambia_mes);
                drop_mes_asiento.SelectedIndexChanged += new PositionChangedEventHandler(cambia_mes);
            }
            else
            {
                drop_mes_asiento.Text = "";
                // Types with continuous numbering skip the month and list every number of that
                // type in the current fiscal year.
                consulta_asientos_para_drop(false);
            }

        }

        private void cambia_numero_asiento(object sender, PositionChangedEventArgs e)
        {
            // The preview is cleared first so the previous entry's PDF is not left showing while
            // the new entry loads or after the selection is cleared.
            obj_pdf_prev.UnloadDocument();

            RadDropDownList drop = (RadDropDownList)sender;

            // With the placeholder or no selection, the grid is emptied and nothing is queried.
            if (drop.SelectedIndex <= 0)
            {
                grd_asientos.DataSource = null;
                return;
            }

            consulta_asientos_para_grid();
        }

        private void cambia_mes(object sender, PositionChangedEventArgs e)
        {
            // A month change also invalidates any shown PDF, so it is unloaded before the numbers
            // are reloaded.
            obj_pdf_prev.UnloadDocument();

            RadDropDownList drop = (RadDropDownList)sender;

            // With no month chosen, the number list is emptied and disabled instead of being
            // queried.
            if (drop.SelectedIndex <= 0)
            {
                drop_numero_asiento.Enabled = false;
                drop_numero_asiento.SelectedIndex = 0;
                drop_numero_asiento.Text = "";
                return;
            }

            consulta_asientos_para_drop(true);
        }

        /// <summary>
        /// Fills drop_numero_asiento with the entry numbers of the selected type for the current
        /// company and fiscal year, limited to one calendar month when par_con_mes is true. The
        /// rows are also kept in datatable_busqueda_asientos for the grid step.
        /// </summary>
        private void consulta_asientos_para_drop(bool par_con_mes)
        {
            string where_complemento = "";
            string par_tipo_asiento = drop_tipo_asiento.SelectedValue.ToString().Trim();

            if (par_con_mes)
            {
                // The month list's value is its codigo, used here as the month number from 1 to
                // 12.
                int par_mes = Convert.ToInt32(drop_mes_asiento.SelectedValue);
                // The year comes from the end date of the fiscal year; months after the ending
                // month belong to the previous calendar year when the fiscal year spans two.
                int anio_consulta = par_mes > Globales.var_fecha_fin_ejercicio.Month ? Globales.var_fecha_fin_ejercicio.Year - 1 : Globales.var_fecha_fin_ejercicio.Year;
                // Gives the last day of that month in that year, so the range covers the whole
                // month; for example, month 4 gives 30.
                int dias_maximos = funciones_publicas.retorna_cantidad_dias_maximos(par_mes, anio_consulta);
                // Dates are written day/month/year, and the SET DATEFORMAT dmy at the start of the
                // query makes SQL Server read them day first. For month 3 of year Y, the bounds
                // are 01/3/Y 00:00:00 and 31/3/Y 23:59:59.
                string fecha_ini_consulta = "01/" + par_mes.ToString().Trim() + "/" + anio_consulta.ToString().Trim() + " 00:00:00";
                string fecha_fin_consulta = dias_maximos.ToString().Trim() + "/" + par_mes.ToString().Trim() + "/" + anio_consulta.ToString().Trim() + " 23:59:59";

                // The trailing space in each where clause separates it from the group by that
                // follows.
                where_complemento = "where asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() 
                    + " and asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() 
                    + " and asientos.fecha_asiento >= '" + fecha_ini_consulta + "'"
                    + " and asientos.fecha_asiento <= '" + fecha_fin_consulta + "'"
                    + " and asientos.tipo_asiento = " + par_tipo_asiento + " ";
            }
            else
            {
                // Without a month, only company, fiscal year and type restrict the entries.
                where_complemento = "where asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim()
                    + " and asientos.empresa = " + Globales.var_id_empresa.ToString().Trim()
                    + " and asientos.tipo_asiento = " + par_tipo_asiento + " ";
            }

            // Grouping by number and date returns one item per distinct pair, shown as the number,
            // a dash and the date as dd/mm/yyyy (style 103). A number recorded under two dates
            // would appear twice.
            string consulta_drop = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim()
                + " select asientos.numero_asiento as numero_asiento, rtrim(cast(asientos.numero_asiento as char(6))) +  ' - ' + convert(varchar(10), asientos.fecha_asiento, 103) as numero_fecha from asientos "
                + where_complemento
                + "group by asientos.numero_asiento, asientos.fecha_asiento order by asientos.numero_asiento";

            SqlConnection conexion_datos_adicionales = funciones_publicas.abre_sql();
            datatable_busqueda_asientos = funciones_publicas.libcon1_a_datatable(conexion_datos_adicionales, consulta_drop, true);
            conexion_datos_adicionales.Close();

            // With no rows, the list keeps index 0, shows "No hay asientos" and stays disabled, so
            // no number can be chosen.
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

        // ********************************************************************** GRILLA

        private void grd_asientos_ViewCellFormatting(object sender, Telerik.WinControls.UI.CellFormattingEventArgs e)
        {
            // Adds 5 pixels of padding on the left and right of every cell.
            e.CellElement.Padding = new Padding(5, 0, 5, 0);
        }

        private void radGridView1_ToolTipTextNeeded(object sender, ToolTipTextNeededEventArgs e)
        {
            // The sender is cast with as, so any other element gives null and no tooltip is set.
            GridDataCellElement dataCell = sender as GridDataCellElement;

            // Only the two 300-pixel text columns get tooltips, which show the whole value when it
            // does not fit in the cell.
            if (dataCell != null && dataCell.ColumnInfo.Name == "col_detalle_cuenta")
            {
                e.ToolTipText = dataCell.Value.ToString();
            }

            if (dataCell != null && dataCell.ColumnInfo.Name == "col_descripcion_asiento")
            {
                e.ToolTipText = dataCell.Value.ToString();
            }
        }

        // ********************************************************************** CONSULTAS

        private void consulta_asientos_para_grid()
        {
            // Clears the preview before the entry is reloaded.
            obj_pdf_prev.UnloadDocument();

            string par_tipo_asiento = drop_tipo_asiento.SelectedValue.ToString().Trim();
            string par_numero_asiento = drop_numero_asiento.SelectedValue.ToString().Trim();
            // The month value is read even for types without monthly numbering and is passed to
            // principal as it stands.
            string par_mes = drop_mes_asiento.SelectedValue.ToString().Trim();

            // Queries only when the last number lookup returned rows, which is the only case in
            // which the number list was enabled.
            if (datatable_busqueda_asientos.Rows.Count > 0)
            {
                SqlConnection conexion_datos_adicionales = funciones_publicas.abre_sql();
                // principal receives the open connection, null as its second argument, and the
                // number, type and month. A null result or an empty table clears the grid.
                datatable_asiento_principal = consulta_asientos_contables_clase.principal(conexion_datos_adicionales, null, par_numero_asiento, par_tipo_asiento, par_mes);

                if (datatable_asiento_principal == null)
                {
                    grd_asientos.DataSource = null;
                    conexion_datos_adicionales.Close();
                    return;
                }

                if (datatable_asiento_principal.Rows.Count > 0)
                {
                    grd_asientos.DataSource = datatable_asiento_principal;
                    // The same connection is reused to clear the viewer and load the stored PDF
                    // into it before the connection is closed.
                    consulta_comprobante_digitalizado(conexion_datos_adicionales, true, true);
                    conexion_datos_adicionales.Close();
                }
                else
                {
                    grd_asientos.DataSource = null;
                    conexion_datos_adicionales.Close();
                }
            }
        }

        /// <summary>
        /// Finds the stored attachment for the selected company, fiscal year, number, month and
        /// type, optionally clearing the viewer and showing the first row's PDF. It returns an
        /// empty table when no row exists, null when the first row has no PDF data, and the table
        /// otherwise. Callers use this three-way result to choose between insert, update and a
        /// message. The caller owns the connection, which must already be open, and closes it.
        /// </summary>
        private DataTable consulta_comprobante_digitalizado(SqlConnection par_SqlConnection, bool par_muestra, bool par_limpia)
        {
            if (par_limpia == true)
            {
                obj_pdf_prev.UnloadDocument();
            }

            // ******************************************************* DATOS DEL ASIENTO

            string par_tipo_asiento = drop_tipo_asiento.SelectedValue.ToString().Trim();
            string par_numero_asiento = drop_numero_asiento.SelectedValue.ToString().Trim();
            string par_mes = drop_mes_asiento.SelectedValue.ToString().Trim();

            string consulta_sql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad")?.ToString()
                        + " select comprobantes_digitalizados.* from comprobantes_digitalizados where "
                        + "comprobantes_digitalizados.id_empresa = " + Globales.var_id_empresa.ToString().Trim()
                        + " and comprobantes_digitalizados.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim()
                        + " and comprobantes_digitalizados.numero_asiento = " + par_numero_asiento.Trim()
                        + " and comprobantes_digitalizados.mes_asiento = " + par_mes.Trim()
                        + " and comprobantes_digitalizados.tipo_asiento = " + par_tipo_asiento.Trim();

            DataTable datatable_consulta = funciones_publicas.libcon1_a_datatable(par_SqlConnection, consulta_sql, true);

            // An empty table, not null, tells callers that nothing has been attached to this entry
            // yet.
            if (datatable_consulta.Rows.Count == 0)
            {
                return datatable_consulta;
            }

            // Only the first matching row is examined and shown.
            if (datatable_consulta.Rows[0]["digitalizado"] == DBNull.Value)
            {
                return null;
            }

            try
            {
                // With par_muestra false, the method only checks existence and returns the table
                // without loading anything into the viewer.
                if (par_muestra == true)
                {
                    // A random file name under the temporary folder receives the PDF for the round
                    // trip below.
                    string oTemporaryFolder = System.IO.Path.GetTempPath();
                    string oTemporaryFilename = System.IO.Path.GetRandomFileName();
                    string strDireccionEntera = oTemporaryFolder + @"\" + oTemporaryFilename + ".pdf";

                    // ***************************************** GENERA EL ARCHIVO TEMPORAL

                    byte[] lista_mensajes_bytes = (byte[])datatable_consulta.Rows[0]["digitalizado"];
                    LanvoDex.PdfDocument pdf_prev = new LanvoDex.PdfDocument();
                    pdf_prev.LoadFromBytes(lista_mensajes_bytes);
                    // The bytes are loaded through LanvoDex and written out again, so what the
                    // viewer receives is what LanvoDex produced rather than the exact stored
                    // bytes, and data LanvoDex cannot parse raises an error here.
                    pdf_prev.SaveToFile(strDireccionEntera, LanvoDex.FileFormat.PDF);

                    // ****************************************** PREVISUALIZA EL ARCHIVO

                    byte[] fileBytes = System.IO.File.ReadAllBytes(strDireccionEntera);
                    // The file is read into memory and deleted before loading, so the viewer works
                    // from a MemoryStream and does not keep the temporary file open.
                    System.IO.File.Delete(strDireccionEntera);
                    MemoryStream stream = new MemoryStream(fileBytes);
                    obj_pdf_prev.LoadDocument(stream);
                }
                return datatable_consulta;
            }
            catch (Exception ex)
            {
                // On failure the error is shown and null is returned.
                funciones_publicas.mensaje_error(ex.Message.Trim(), "");
                return null;
            }
        }

        // ********************************************************************** LIMPIA

        private void limpia()
        {
            // -1 leaves no item selected, unlike index 0, which is the placeholder; the change
            // handlers treat both as empty.
            drop_tipo_asiento.SelectedIndex = -1;
            drop_mes_asiento.SelectedIndex = -1;
            drop_numero_asiento.SelectedIndex = -1;
            grd_asientos.DataSource = null;
        }

        // ********************************************************************** EVENTOS DE BOTONES
        
        private void click_en_agregar(object sender, EventArgs e)
        {
            // Index 0 is the placeholder, so a real number must be chosen before any database work
            // starts.
            if (drop_numero_asiento.SelectedIndex == 0)
            {
                funciones_publicas.mensaje_informacion("Debe seleccionar un asiento para poder adjuntar el comprobante", "");
                return;
            }

            // ***************************************************** BUSCA SI EL ASIENTO YA TIENE UN COMPROBANTE ADJUNTO

            SqlConnection conexion_datos_adicionales = funciones_publicas.abre_sql();
            // The command is created on the same connection and collects the parameters added
            // below.
            SqlCommand sqlcomand = funciones_publicas.crea_command(conexion_datos_adicionales);

            // Lookup only: the preview is neither cleared nor reloaded.
            DataTable datatable_consulta = consulta_comprobante_digitalizado(conexion_datos_adicionales, false, false);

            // An existing row prompts a replacement question. A null result skips the question and
            // later takes the update branch, which matches a row whose PDF column is null.
            if (datatable_consulta != null && datatable_consulta.Rows.Count > 0)
            {
                if (funciones_publicas.mensaje_pregunta("El asiento seleccionado ya tiene adjunta una digitalización, ¿desea reemplazarla por una nueva?", "") == DialogResult.No)
                {
                    conexion_datos_adicionales.Close();
                    return;
                }
            }

            // ***************************************************** CARGA DEL COMPROBANTE

            OpenFileDialog wOpen_carpeta = new OpenFileDialog();

            wOpen_carpeta.RestoreDirectory = false;
            wOpen_carpeta.Title = "Seleccione el archivo a adjuntar";
            wOpen_carpeta.DefaultExt = "pdf";
            wOpen_carpeta.Filter = "Archivos PDF (*.pdf)|*.pdf";
            wOpen_carpeta.FilterIndex = 1;
            wOpen_carpeta.CheckFileExists = true;
            wOpen_carpeta.CheckPathExists = true;
            wOpen_carpeta.Multiselect = false;
            // The dialog result is not read; a cancelled dialog leaves FileName empty, and the
            // check below catches that.
            wOpen_carpeta.ShowDialog();

            string direccion_archivo = wOpen_carpeta.FileName.Trim();

            if (direccion_archivo == string.Empty)
            {
                conexion_datos_adicionales.Close();
                return;
            }

            FileInfo informacion_archivo = new FileInfo(direccion_archivo);
            long tamano_archivo_seleccionado = informacion_archivo.Length;
            // The configured limit is compared with FileInfo.Length, so it is treated as a byte
            // count. A file exactly at the limit is accepted because only larger files are
            // rejected. long.Parse throws if the configured text is not a whole number.
            long tamano_maximo_comprobantes_digitales = long.Parse(funciones_publicas.lee_configuracion_sistema("tamaño_maximo_comprobantes_digitales").ToString().Trim());

            if (tamano_archivo_seleccionado > tamano_maximo_comprobantes_digitales)
            {
                funciones_publicas.mensaje_informacion("El archivo seleccionado supera el maximo permitido de " + tamano_maximo_comprobantes_digitales.ToString().Trim(), "");
                conexion_datos_adicionales.Close();
                return;
            }

            // ***************************************************** SUBE EL COMPROBANTE

            activa_desactiva_objetos(false);

            byte[] archivo_digitalizado = File.ReadAllBytes(direccion_archivo);
            // The file bytes are passed as a Binary parameter sized to the file length, so the
            // content is not part of the SQL text.
            sqlcomand.Parameters.Add("@archivo_digitalizado", SqlDbType.Binary, archivo_digitalizado.Length).Value = archivo_digitalizado;

            string par_tipo_asiento = drop_tipo_asiento.SelectedValue.ToString().Trim();
            string par_numero_asiento = drop_numero_asiento.SelectedValue.ToString().Trim();
            string par_mes = drop_mes_asiento.SelectedValue.ToString().Trim();

            // Number, month and type are passed as parameters, while company and fiscal year are
            // written directly into the statement text.
            sqlcomand.Parameters.AddWithValue("@numero_asiento", par_numero_asiento);
            sqlcomand.Parameters.AddWithValue("@mes_asiento", par_mes);
            sqlcomand.Parameters.AddWithValue("@tipo_asiento", par_tipo_asiento);

            string insert_comprobante = "";

            // An empty lookup table means no row exists yet, so a new row is inserted; in every
            // other case the matching row is updated.
            if (datatable_consulta != null && datatable_consulta.Rows.Count == 0)
            {
                insert_comprobante = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad")?.ToString()
                    + " insert into comprobantes_digitalizados ( id_empresa, id_ejercicio, numero_asiento, mes_asiento, tipo_asiento, digitalizado ) values ( "
                    + Globales.var_id_empresa.ToString().Trim() + ", "
                    + Globales.var_id_ejercicio.ToString().Trim() + ", "
                    + "@numero_asiento, "
                    + "@mes_asiento, "
                    + "@tipo_asiento, "
                    + "@archivo_digitalizado ) ";
            }
            else
            {
                insert_comprobante = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad")?.ToString()
                    + " update comprobantes_digitalizados set digitalizado = @archivo_digitalizado where id_empresa = "
                    + Globales.var_id_empresa.ToString().Trim() + " and id_ejercicio = "
                    + Globales.var_id_ejercicio.ToString().Trim() + " and numero_asiento = "
                    + "@numero_asiento and mes_asiento = "
                    + "@mes_asiento and tipo_asiento = "
                    + "@tipo_asiento";
            }

            // The statement runs through libins1 on the prepared command, together with its
            // parameters.
            funciones_publicas.libins1(sqlcomand, insert_comprobante);

            // Reads the just-saved PDF back from the table and shows it, clearing the viewer
            // first.
            consulta_comprobante_digitalizado(conexion_datos_adicionales, true, true);
            conexion_datos_adicionales.Close();
            funciones_publicas.mensaje_informacion("El comprobante seleccionado ha sido adjuntado con éxito", "");
            // Controls are re-enabled only after the upload and the reload have finished.
            activa_desactiva_objetos(true);
        }

        private void click_en_borrar(object sender, EventArgs e)
        {
            // ****************************************************** VALIDA QUE EXISTAN DATOS

            if (drop_numero_asiento.SelectedIndex == 0)
            {
                funciones_publicas.mensaje_informacion("Debe seleccionar un asiento para poder adjuntar el comprobante", "");
                return;
            }

            // ****************************************************** BUSCA EL COMPROBANTE ADJUNTO

            SqlConnection conexion_datos_adicionales = funciones_publicas.abre_sql();
            SqlCommand sqlcomand = funciones_publicas.crea_command(conexion_datos_adicionales);
            // Lookup only, without touching the viewer, to confirm that there is something to
            // delete.
            DataTable datatable_consulta = consulta_comprobante_digitalizado(conexion_datos_adicionales, false, false);

            // A row whose PDF column is null makes the lookup return null rather than an empty
            // table, so it is checked for null along with the count.
            if (datatable_consulta == null || datatable_consulta.Rows.Count == 0)
            {
                funciones_publicas.mensaje_informacion("El asiento seleccionado no tiene adjunta ninguna digitalización para poder borrar", "");
                conexion_datos_adicionales.Close();
                return;
            }

            // The user must confirm before the row is removed.
            if (funciones_publicas.mensaje_pregunta("¿Está seguro en borrar la digitalización", "") == DialogResult.No)
            {
                conexion_datos_adicionales.Close();
                return;
            }

            // ****************************************************** BORRA EL COMPROBANTE

            activa_desactiva_objetos(false);

            string par_tipo_asiento = drop_tipo_asiento.SelectedValue.ToString().Trim();
            string par_numero_asiento = drop_numero_asiento.SelectedValue.ToString().Trim();
            string par_mes = drop_mes_asiento.SelectedValue.ToString().Trim();

            // The delete uses the same keys as the lookup: number, month and type as parameters,
            // company and fiscal year in the text.
            sqlcomand.Parameters.AddWithValue("@numero_asiento", par_numero_asiento);
            sqlcomand.Parameters.AddWithValue("@mes_asiento", par_mes);
            sqlcomand.Parameters.AddWithValue("@tipo_asiento", par_tipo_asiento);

            string borra_comprobante = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad")?.ToString()
                + " delete from comprobantes_digitalizados where id_empresa = "
                + Globales.var_id_empresa.ToString().Trim() + " and id_ejercicio = "
                + Globales.var_id_ejercicio.ToString().Trim() + " and numero_asiento = "
                + "@numero_asiento and mes_asiento = "
                + "@mes_asiento and tipo_asiento = "
                + "@tipo_asiento";

            // Removes every row that matches the five keys.
            funciones_publicas.libins1(sqlcomand, borra_comprobante);

            conexion_datos_adicionales.Close();

            // The shown PDF no longer exists in the table, so the viewer is cleared after the
            // delete.
            obj_pdf_prev.UnloadDocument();

            funciones_publicas.mensaje_informacion("La digitalización del comprobante seleccionado ha sido borrada con éxito", "");
            activa_desactiva_objetos(true);
        }

        private void click_en_previsualizar(object sender, EventArgs e)
        {
            // ****************************************************** VALIDA QUE EXISTAN DATOS

            if (drop_numero_asiento.SelectedIndex == 0)
            {
                funciones_publicas.mensaje_informacion("Debe seleccionar un asiento para poder adjuntar el comprobante", "");
                return;
            }

            SqlConnection conexion_datos_adicionales = funciones_publicas.abre_sql();
            // The lookup table, PDF bytes included, becomes the input of the preview window.
            DataTable datatable_consulta = consulta_comprobante_digitalizado(conexion_datos_adicionales, false, false);

            if (datatable_consulta == null || datatable_consulta.Rows.Count == 0)
            {
                funciones_publicas.mensaje_informacion("El asiento seleccionado no tiene adjunta ninguna digitalización para poder previsualizar", "");
                conexion_datos_adicionales.Close();
                return;
            }

            // The connection is closed before the modal window opens, so it is not held while the
            // user views the document.
            conexion_datos_adicionales.Close();
            
            // ****************************************************** PREVISUALIZA

            activa_desactiva_objetos(false);

            // The preview window receives the lookup table, including the first row's PDF data.
            previsualiza_pdfs ventana_preview = new previsualiza_pdfs(datatable_consulta);
            // ShowDialog blocks until the preview window closes, and only then are the controls
            // re-enabled.
            ventana_preview.ShowDialog();

            activa_desactiva_objetos(true);
        }

        // ********************************************************************** ACTIVA O DESACTIVA OBJETOS

        private void activa_desactiva_objetos(bool par_estado)
        {
            // Sets all seven controls to the same state without keeping their earlier states, so
            // after a true call the month and number lists are enabled even for a type that had
            // them disabled.
            drop_tipo_asiento.Enabled = par_estado;
            drop_mes_asiento.Enabled = par_estado;
            drop_numero_asiento.Enabled = par_estado;
            grd_asientos.Enabled = par_estado;
            cmd_agregar_comprobante_digitalizado.Enabled = par_estado;
            cmd_borrar_comprobante_digitalizado.Enabled = par_estado;
            cmd_previsualizar_comprobante_digitalizado.Enabled = par_estado;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose() and only if it
            // exists, then always calls the base disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup of font-based scaling only; all controls are created in crea_objetos, not
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "digitalizacion_comprobantes";
            this.Text = "digitalizacion_comprobantes";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
