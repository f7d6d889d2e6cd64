/*
 * Builds the entry screen at runtime. It creates a page view holding one "Asiento" page with the
 * entry header (date, type), the line fields (account, detail, currency, exchange rate,
 * description, quantity, debit, credit), the line action buttons and a grid of entry lines. Below
 * the page view, on the form itself, it adds the accept button, the debit and credit totals and an
 * attachment row. Every control comes from a factory call on funciones_publicas that takes the
 * next value of var_tab_index and the running top offset var_arriba, so the method advances both
 * shared counters and needs var_arriba set before it runs. var_operacion equal to 1 is the only
 * case that wires the entry-type change handler and leaves the attachment row visible.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Data;
using Telerik.WinControls.Data;
using Telerik.WinControls.Layouts;
using Telerik.WinControls.Enumerations;
using Telerik.Reporting;
using Telerik.Reporting.Processing;


namespace obdazoidad
{
    public partial class galtenix_modificacion_asientos_contables : RadForm
    {
        //---------------------------------------------------------------------------------------------------------------------------------
        // crea los objetos para el asiento principal
        //---------------------------------------------------------------------------------------------------------------------------------
        private void crea_objetos_asiento_principal()
        {
            // The page view spans the form width minus 10 pixels and is 630 pixels tall at the
            // form's top-left corner. Each factory call uses the current var_tab_index and then
            // increments it, so tab order follows creation order.
            this.page_asientos = this.funciones_publicas.crea_rad_pageview("page_asientos", this.var_tab_index++, this.Width - 10, 630, 0, 0, "Arial", 10, FontStyle.Bold);
            this.subpagina_asiento_principal = this.funciones_publicas.crea_rad_pageview_page("subpagina_asiento_principal", this.var_tab_index++, "Asiento");
            this.page_asientos.Controls.Add(this.subpagina_asiento_principal);
            // The page is added to the page view before the page view is added to the form. Later
            // controls go into subpagina_asiento_principal, so their positions are relative to the
            // page, not to the form.
            this.Controls.Add(this.page_asientos);

            //  edicion de los campos del asiento
            RadLabel lbl_fecha_asiento = this.funciones_publicas.crea_rad_label("lbl_fecha_asiento", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Fecha asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            // Labels are kept only in local variables, so the page's Controls collection is their
            // sole holder. Inputs the rest of the class reads or writes are stored in fields
            // instead.
            this.subpagina_asiento_principal.Controls.Add(lbl_fecha_asiento);


            this.txt_fecha_asiento = this.funciones_publicas.crea_Rad_DateTime_Picker("txt_fecha_asiento", this.var_tab_index++, 90, 24, this.var_arriba, 160, "", "Arial", 10, FontStyle.Regular, true);
            DateTime fecha_inicio = Globales.var_fecha_inicio_ejercicio;
            DateTime fecha_fin = Globales.var_fecha_fin_ejercicio;
            // The picker's selectable range is limited to the period bounds held in Globales.
            // MinDate is assigned before MaxDate, and the current text is set only after both
            // bounds are in place.
            txt_fecha_asiento.MinDate = fecha_inicio;
            txt_fecha_asiento.MaxDate = fecha_fin;

            // The initial value is the current date, given as two-digit day, two-digit month and
            // four-digit year.
            this.txt_fecha_asiento.Text = System.DateTime.Now.ToString("dd/MM/yyyy");
            this.subpagina_asiento_principal.Controls.Add(this.txt_fecha_asiento);

            this.var_arriba = this.var_arriba + 30;
            RadLabel lbl_tipo_asiento = this.funciones_publicas.crea_rad_label("lbl_tipo_asiento", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Tipo asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.subpagina_asiento_principal.Controls.Add(lbl_tipo_asiento);

            this.drop_tipo_asiento = this.funciones_publicas.crea_rad_dropdownlist("drop_tipo_asiento", this.var_tab_index++, 455, 24, this.var_arriba, 160, "Arial", 10, FontStyle.Regular);
            // The list takes its items from consulta_tipos_de_asientos(). It binds "codigo" and
            // "detalle" and passes a prompt text for when nothing is chosen.
            this.funciones_publicas.arma_datos_drop_downlist(this.drop_tipo_asiento, "codigo", "detalle", "Seleccione un tipo de asiento", "", consulta_tipos_de_asientos(), null, "");
            // The selection-change handler is attached only when var_operacion is 1, so for other
            // operations a change of type triggers nothing from here. It is attached after the
            // list is filled, so any selection change raised while loading the items does not
            // reach it.
            if (this.var_operacion == 1)
            {
                this.drop_tipo_asiento.SelectedIndexChanged += new PositionChangedEventHandler(drop_tipo_asiento_SelectedIndexChanged);
            }

            this.subpagina_asiento_principal.Controls.Add(this.drop_tipo_asiento);

            this.var_arriba = this.var_arriba + 30;
            // The 3-pixel-high panel acts as a horizontal rule across the page, separating the
            // header fields from the line-entry fields.
            RadPanel panel_divisor_00 = this.funciones_publicas.crea_radpanel("panel_divisor_00", this.var_tab_index++, 1000, 3, this.var_arriba, 0, ElementVisibility.Visible);
            this.subpagina_asiento_principal.Controls.Add(panel_divisor_00);

            this.var_arriba = this.var_arriba + 10;
            RadLabel lbl_numero_cuenta = this.funciones_publicas.crea_rad_label("lbl_numero_cuenta", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Número cuenta: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.subpagina_asiento_principal.Controls.Add(lbl_numero_cuenta);

            this.txt_numero_cuenta = this.funciones_publicas.crea_rad_spineditor("txt_numero_cuenta", this.var_tab_index++, 80, 24, this.var_arriba, 160, 0, 0, 9999999, 0, "Arial", 10, FontStyle.Regular, false, HorizontalAlignment.Right, false);
            // Leaving the account number field runs the lookup by code. Moving focus away is
            // therefore enough to fetch the account; no button press is needed.
            this.txt_numero_cuenta.LostFocus += new EventHandler(click_cmd_buscar_cuenta_contable_por_codigo);
            this.subpagina_asiento_principal.Controls.Add(this.txt_numero_cuenta);

            // This button uses a fixed tab index of 1000 rather than the counter, so var_tab_index
            // is not advanced. The button stays after the sequentially numbered controls in tab
            // order while the counter remains below 1000. Its top is var_arriba - 2 so it lines up
            // with the 24-pixel editor beside it.
            this.cmd_buscar_cuenta = this.funciones_publicas.crea_rad_button("cmd_buscar_cuenta", 1000, 60, 24, this.var_arriba - 2, 250, "B&uscar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_buscar_cuenta.Click += new EventHandler(click_cmd_consultar_cuenta);
            this.subpagina_asiento_principal.Controls.Add(this.cmd_buscar_cuenta);

            this.var_arriba = this.var_arriba + 30;
            RadLabel lbl_detalle_cuenta = this.funciones_publicas.crea_rad_label("lbl_detalle_cuenta", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Detalle cuenta: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            // The handler is attached to MouseClick on the label, so a single click on "Detalle
            // cuenta:" runs mouse_move_en_lbl_detalle_cuenta.
            lbl_detalle_cuenta.MouseClick += new MouseEventHandler(mouse_move_en_lbl_detalle_cuenta);
            this.subpagina_asiento_principal.Controls.Add(lbl_detalle_cuenta);

            this.txt_detalle_cuenta = this.funciones_publicas.crea_rad_textbox("txt_detalle_cuenta", this.var_tab_index++, 820, 24, this.var_arriba, 160, "", 60, "Arial", 8, FontStyle.Bold, HorizontalAlignment.Left, false);
            // The account detail box is disabled, so the user cannot type in it and its text can
            // only be set from code.
            this.txt_detalle_cuenta.Enabled = false;
            this.subpagina_asiento_principal.Controls.Add(this.txt_detalle_cuenta);

            this.var_arriba = this.var_arriba + 30;
            RadLabel lbl_moneda = this.funciones_publicas.crea_rad_label("lbl_moneda", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Moneda:", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.subpagina_asiento_principal.Controls.Add(lbl_moneda);

            this.txt_detalle_moneda = this.funciones_publicas.crea_rad_textbox("txt_detalle_moneda", this.var_tab_index++, 370, 24, this.var_arriba, 160, "", 60, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Left, false);
            // Currency and exchange rate are disabled in the same way as the account detail, so
            // their values come only from code.
            this.txt_detalle_moneda.Enabled = false;
            this.subpagina_asiento_principal.Controls.Add(this.txt_detalle_moneda);

            this.var_arriba = this.var_arriba + 30;
            RadLabel lbl_tipo_cambio = this.funciones_publicas.crea_rad_label("lbl_tipo_cambio", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Tipo cambio: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.subpagina_asiento_principal.Controls.Add(lbl_tipo_cambio);

            this.txt_tipo_cambio = this.funciones_publicas.crea_rad_spineditor("txt_tipo_cambio", this.var_tab_index++, 80, 24, this.var_arriba, 160, 1, 0, 999999999, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
            this.txt_tipo_cambio.Enabled = false;
            this.subpagina_asiento_principal.Controls.Add(this.txt_tipo_cambio);

            this.var_arriba = this.var_arriba + 30;
            RadLabel lbl_descripcion = this.funciones_publicas.crea_rad_label("lbl_descripcion", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Descripción:", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.subpagina_asiento_principal.Controls.Add(lbl_descripcion);

            this.txt_descripcion = this.funciones_publicas.crea_rad_textbox("txt_descripcion", this.var_tab_index++, 820, 24, this.var_arriba, 160, "", 110, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Left, false);
            this.subpagina_asiento_principal.Controls.Add(this.txt_descripcion);

            this.var_arriba = this.var_arriba + 30;
            RadLabel lbl_cantidad = this.funciones_publicas.crea_rad_label("lbl_cantidad", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Cantidad: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.subpagina_asiento_principal.Controls.Add(lbl_cantidad);

            this.txt_cantidad = this.funciones_publicas.crea_rad_spineditor("txt_cantidad", this.var_tab_index++, 80, 24, this.var_arriba, 160, 1, 0, 999999999, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
            this.subpagina_asiento_principal.Controls.Add(this.txt_cantidad);

            this.var_arriba = this.var_arriba + 30;
            RadLabel lbl_debito = this.funciones_publicas.crea_rad_label("lbl_debito", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Débito: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            // The debit and credit labels share one MouseClick handler, so anything that treats
            // them differently must work it out from the sender argument.
            lbl_debito.MouseClick += new MouseEventHandler(doble_click_en_debito_credito);
            this.subpagina_asiento_principal.Controls.Add(lbl_debito);

            this.txt_debito = this.funciones_publicas.crea_rad_spineditor("txt_debito", this.var_tab_index++, 120, 24, this.var_arriba, 160, 0, 0, 99999999999, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
            this.subpagina_asiento_principal.Controls.Add(this.txt_debito);

            this.var_arriba = this.var_arriba + 30;
            RadLabel lbl_credito = this.funciones_publicas.crea_rad_label("lbl_credito", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Crédito: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            lbl_credito.MouseClick += new MouseEventHandler(doble_click_en_debito_credito);
            this.subpagina_asiento_principal.Controls.Add(lbl_credito);

            this.txt_credito = this.funciones_publicas.crea_rad_spineditor("txt_credito", this.var_tab_index++, 120, 24, this.var_arriba, 160, 0, 0, 99999999999, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
            this.subpagina_asiento_principal.Controls.Add(this.txt_credito);

            this.var_arriba = this.var_arriba + 30;
            RadPanel panel_divisor_01 = this.funciones_publicas.crea_radpanel("panel_divisor_01", this.var_tab_index++, 1000, 3, this.var_arriba, 0, ElementVisibility.Visible);
            this.subpagina_asiento_principal.Controls.Add(panel_divisor_01);

            this.var_arriba = this.var_arriba + 10;
            // The line action buttons sit on one row at left offsets 10, 140, 260, 380 and 500.
            // Each is 110 pixels wide.
            this.cmd_agregar = this.funciones_publicas.crea_rad_button("cmd_agregar", this.var_tab_index++, 110, 24, this.var_arriba, 10, "&Agregar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_agregar.Click += new EventHandler(click_cmd_agregar_principal);
            this.subpagina_asiento_principal.Controls.Add(this.cmd_agregar);

            this.cmd_borrar = this.funciones_publicas.crea_rad_button("cmd_borrar", this.var_tab_index++, 110, 24, this.var_arriba, 140, "&Borrar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_borrar.Click += new EventHandler(click_cmd_borrar_principal);
            this.subpagina_asiento_principal.Controls.Add(this.cmd_borrar);

            this.cmd_modificar = this.funciones_publicas.crea_rad_button("cmd_modificar", this.var_tab_index++, 110, 24, this.var_arriba, 260, "&Modificar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_modificar.Click += new EventHandler(click_cmd_modificar_principal);
            this.subpagina_asiento_principal.Controls.Add(this.cmd_modificar);

            this.cmd_acepta_modif = this.funciones_publicas.crea_rad_button("cmd_acepta_modif", this.var_tab_index++, 110, 24, this.var_arriba, 380, "A&ceptar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            // Aceptar and Cancelar for a line modification start hidden. Only Agregar, Borrar and
            // Modificar are offered until other code in the class shows them.
            this.cmd_acepta_modif.Visible = false;
            this.cmd_acepta_modif.Click += new EventHandler(click_cmd_acepta_modif_principal);
            this.subpagina_asiento_principal.Controls.Add(this.cmd_acepta_modif);

            this.cmd_cancelar_modif = this.funciones_publicas.crea_rad_button("cmd_cancelar_modif", this.var_tab_index++, 110, 24, this.var_arriba, 500, "&Cancelar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_cancelar_modif.Visible = false;
            this.cmd_cancelar_modif.Click += new EventHandler(click_cmd_cancelar_modif_principal);
            this.subpagina_asiento_principal.Controls.Add(this.cmd_cancelar_modif);

            // The step is 32 rather than the usual 30, leaving room below the 24-pixel buttons
            // before the next divider.
            this.var_arriba = this.var_arriba + 32;
            RadPanel panel_divisor_02 = this.funciones_publicas.crea_radpanel("panel_divisor_02", this.var_tab_index++, 1000, 3, this.var_arriba, 0, ElementVisibility.Visible);
            this.subpagina_asiento_principal.Controls.Add(panel_divisor_02);

            this.var_arriba = this.var_arriba + 10;
            this.grd_asientos_principal = this.funciones_publicas.crea_radgridview("grd_asientos_principal", this.var_tab_index++, 970, 200, this.var_arriba, 10);
            // CellFormatting and ToolTipTextNeeded are wired to the grid. ShowItemToolTips must be
            // true for the tooltip text supplied by the handler to be displayed.
            this.grd_asientos_principal.CellFormatting += new CellFormattingEventHandler(grd_asientos_ViewCellFormatting);
            this.grd_asientos_principal.ToolTipTextNeeded += new ToolTipTextNeededEventHandler(grilla_asientos_comunes_ToolTipTextNeeded);
            this.grd_asientos_principal.ShowItemToolTips = true;
            this.subpagina_asiento_principal.Controls.Add(this.grd_asientos_principal);

            // Each column binds to a field name of the grid's data source: numero_cuenta,
            // det_cuenta, descripcion, cod_moneda, det_moneda, cantidad, debito and credito. Rows
            // must expose these names for the cells to fill. This column's variable is named
            // col_codigo_asiento, but the column itself is named "col_codigo_cuenta".
            var col_codigo_asiento = this.funciones_publicas.crea_gridviewdecimalcolumn("col_codigo_cuenta", ContentAlignment.MiddleRight, "Cod. Cta.", "numero_cuenta", ContentAlignment.MiddleCenter, 70, 0, false, "", false);
            this.grd_asientos_principal.Columns.Add(col_codigo_asiento);

            var col_detalle_cuenta = this.funciones_publicas.crea_gridviewtextboxcolumn("col_detalle_cuenta", ContentAlignment.MiddleLeft, "Detalle cuenta", "det_cuenta", ContentAlignment.MiddleCenter, 270);
            this.grd_asientos_principal.Columns.Add(col_detalle_cuenta);

            var col_descripcion_asiento = this.funciones_publicas.crea_gridviewtextboxcolumn("col_descripcion_asiento", ContentAlignment.MiddleLeft, "Descripción", "descripcion", ContentAlignment.MiddleCenter, 250);
            this.grd_asientos_principal.Columns.Add(col_descripcion_asiento);

            var col_cod_moneda = this.funciones_publicas.crea_gridviewtextboxcolumn("col_cod_moneda", ContentAlignment.MiddleLeft, "Cod.", "cod_moneda", ContentAlignment.MiddleCenter, 42);
            this.grd_asientos_principal.Columns.Add(col_cod_moneda);

            var col_det_moneda = this.funciones_publicas.crea_gridviewtextboxcolumn("col_detalle_moneda", ContentAlignment.MiddleLeft, "Moneda", "det_moneda", ContentAlignment.MiddleCenter, 60);
            this.grd_asientos_principal.Columns.Add(col_det_moneda);

            // Quantity uses zero decimals with the "{0:n}" pattern. Debit and credit use two
            // decimals with the same pattern, so 1234.5 is shown as 1,234.50 under an English
            // culture with comma grouping.
            var col_cantidad = this.funciones_publicas.crea_gridviewdecimalcolumn("col_cantidad_asiento", ContentAlignment.MiddleRight, "Cantidad", "cantidad", ContentAlignment.MiddleCenter, 70, 0, true, "{0:n}", false);
            this.grd_asientos_principal.Columns.Add(col_cantidad);

            var col_debito = this.funciones_publicas.crea_gridviewdecimalcolumn("col_debito_asiento", ContentAlignment.MiddleRight, "Débito", "debito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}", false);
            this.grd_asientos_principal.Columns.Add(col_debito);

            var col_credito = this.funciones_publicas.crea_gridviewdecimalcolumn("col_credito_asiento", ContentAlignment.MiddleRight, "Crédito", "credito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}", false);
            this.grd_asientos_principal.Columns.Add(col_credito);

            // From here, controls go onto the form, yet the same running offset continues. Adding
            // the steps since entry (30 nine times, then 10, 30, 10, 32, 10 and this 260) puts
            // this row 632 pixels below the starting var_arriba. That is just past the 630-pixel
            // height of the page view at the form's top. The 260 also clears the 200-pixel grid
            // created above.
            this.var_arriba = this.var_arriba + 260;

            this.cmd_aceptar = this.funciones_publicas.crea_rad_button("cmd_aceptar", this.var_tab_index++, 110, 24, this.var_arriba, 10, "Ac&eptar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_aceptar.Click += new EventHandler(click_cmd_aceptar);
            this.Controls.Add(this.cmd_aceptar);

            RadLabel lbl_total_debitos = this.funciones_publicas.crea_rad_label("lbl_total_debitos", this.var_tab_index++, 150, 24, this.var_arriba, 430, "Total Débitos: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_total_debitos);

            this.txt_total_debitos = this.funciones_publicas.crea_rad_spineditor("txt_total_debitos", this.var_tab_index++, 160, 24, this.var_arriba, 570, 0, 0, 99999999999, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
            // Both totals are read-only spin editors, so the user cannot edit them and they show
            // only values set from code.
            this.txt_total_debitos.ReadOnly = true;
            this.Controls.Add(this.txt_total_debitos);

            RadLabel lbl_total_creditos = this.funciones_publicas.crea_rad_label("lbl_total_creditos", this.var_tab_index++, 150, 24, this.var_arriba, 700, "Total Créditos: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_total_creditos);

            this.txt_total_creditos = this.funciones_publicas.crea_rad_spineditor("txt_total_creditos", this.var_tab_index++, 160, 24, this.var_arriba, 840, 0, 0, 99999999999, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
            this.txt_total_creditos.ReadOnly = true;
            this.Controls.Add(this.txt_total_creditos);

            this.var_arriba = this.var_arriba + 35;
            // The separator is 1 pixel high and as wide as the whole form. It divides the
            // accept-and-totals row from the attachment row.
            RadPanel obj_RadPanel_separador = this.funciones_publicas.crea_radpanel("obj_RadPanel_separador", this.var_tab_index++, this.Width, 1, this.var_arriba, 0, ElementVisibility.Visible);
            this.Controls.Add(obj_RadPanel_separador);

            this.var_arriba = this.var_arriba + 10;
            this.cmd_adjuntar_comprobante = this.funciones_publicas.crea_rad_button("cmd_adjuntar_comprobante", this.var_tab_index++, 150, 24, this.var_arriba, 10, "Ad&juntar comprobante", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_adjuntar_comprobante.Click += new EventHandler(click_cmd_adjuntar);
            this.Controls.Add(this.cmd_adjuntar_comprobante);

            // The attachment path box is disabled, so the path can only be filled from code, not
            // typed by the user.
            this.txt_archivo_adjuntar = this.funciones_publicas.crea_rad_textbox("txt_archivo_adjuntar", this.var_tab_index++, 810, 24, this.var_arriba, 165, "", 200, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Left, false);
            this.txt_archivo_adjuntar.Enabled = false;
            this.Controls.Add(this.txt_archivo_adjuntar);

            this.cmd_limpiar_comprobante_adjunto = this.funciones_publicas.crea_rad_button("cmd_limpiar_comprobante_adjunto", this.var_tab_index++, 20, 24, this.var_arriba, 980, "\u00ADÇ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            // The clear button is only 20 pixels wide with a short caption, so its tooltip is what
            // tells the user what it does.
            this.cmd_limpiar_comprobante_adjunto.ButtonElement.ToolTipText = "Limpiar comprobante adjunto";
            this.cmd_limpiar_comprobante_adjunto.Click += new EventHandler(click_cmd_limpiar_adjunto);
            this.Controls.Add(this.cmd_limpiar_comprobante_adjunto);

            // Both attachment buttons start disabled for every operation. Nothing in this method
            // enables them, so other code must do so before they can be used.
            this.cmd_adjuntar_comprobante.Enabled = false;
            this.cmd_limpiar_comprobante_adjunto.Enabled = false;

            // For any operation other than 1, the whole attachment row is hidden: the button, the
            // path box and the clear button. This matches the type-change handler, which is also
            // wired only for operation 1.
            if (this.var_operacion != 1)
            {
                this.cmd_adjuntar_comprobante.Visible = false;
                this.txt_archivo_adjuntar.Visible = false;
                this.cmd_limpiar_comprobante_adjunto.Visible = false;
            }

        }
    }
}
