/*
 * Builds, on demand, a page for entering a parallel remote accounting entry, and checks the entry
 * fields before an entry line is used. crea_objetos_asiento_remoto lays out labels, inputs, action
 * buttons and a grid row by row on a new page inside page_asientos. It binds the grid to
 * obj_datatable_asientos_remoto and hooks events to handlers elsewhere in the class. Two shared
 * fields drive the layout: var_arriba holds the top position of the current row, and var_tab_index
 * is a counter that most controls read and advance. valida_campos and valida_campos_local run the
 * same sequence of checks over two sets of fields, and each stops at the first failure after
 * showing a message and focusing a field.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;
using Telerik.WinControls.Interfaces;
using System.Data;
using Telerik.WinControls.UI.Export;
using Telerik.WinControls.Export;
using System.IO.Compression;
using System.Data.SqlClient;
using System.Drawing.Printing;
using Telerik.WinControls.Data;
using Telerik.WinControls.Enumerations;
using Telerik.Reporting;

namespace obdazoidad
{
public partial class galtenix_modificacion_asientos_contables : Telerik.WinControls.UI.RadForm
{

    /// <summary>
    /// Each control is created by a funciones_publicas helper, placed at the current var_arriba,
    /// and added to subpagina_asiento_paralelo_remoto. Controls kept in fields (txt_*, cmd_*,
    /// grd_asientos_remoto) are the ones other methods read. Labels and dividers stay local because
    /// nothing reads them after layout.
    /// </summary>
    void crea_objetos_asiento_remoto()
    {
        // Looking the page up by name makes a repeat call return before any control is built. A
        // second set of controls with the same names and duplicate event hooks is therefore never
        // added.
        RadPageViewPage _page_pageview = page_asientos.Pages["subpagina_asiento_paralelo_remoto"];
        if (_page_pageview != null)
            return;

        // var_arriba is shared with the rest of the class, so it is reset here to start this
        // page's layout 10 px from the top, whatever value it was left at.
        var_arriba = 10;

        // The page gets the next tab index and the caption shown on its tab, and is kept in a
        // field so the controls below can be added to it.
        subpagina_asiento_paralelo_remoto = funciones_publicas.crea_rad_pageview_page("subpagina_asiento_paralelo_remoto", var_tab_index++, "Asiento paralelo remoto");
        this.page_asientos.Controls.Add(subpagina_asiento_paralelo_remoto);

        RadLabel lbl_fecha_asiento_remoto = funciones_publicas.crea_rad_label("lbl_fecha_asiento_remoto", var_tab_index++, 150, 24, var_arriba, 10, "Fecha asiento: ", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_fecha_asiento_remoto);

        // The date picker sits beside its label at left 160, the column every input on this page
        // starts at after the 150 px wide labels.
        txt_fecha_asiento_remoto = funciones_publicas.crea_Rad_DateTime_Picker("txt_fecha_asiento_remoto", var_tab_index++, 90, 24, var_arriba, 160, "", "Arial", 10.0f, FontStyle.Regular, true);
        var _fecha_minima = Globales.var_fecha_inicio_ejercicio;
        var _fecha_maxima = Globales.var_fecha_fin_ejercicio;
        // MinDate and MaxDate restrict the picker to the fiscal year bounds in Globales. They are
        // set before the text, so the initial date is entered into an already limited picker.
        txt_fecha_asiento_remoto.MinDate = _fecha_minima;
        txt_fecha_asiento_remoto.MaxDate = _fecha_maxima;
        // The starting date comes from the SQL server clock, not the local machine, and is written
        // as text in dd/MM/yyyy form.
        txt_fecha_asiento_remoto.Text = funciones_publicas.obtiene_fecha_hora_servidor_sql(null, null).ToString("dd/MM/yyyy");
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_fecha_asiento_remoto);

        // Input rows advance var_arriba by 30 px, which is the 24 px control height plus spacing.
        // Each 3 px divider panel is followed by a 10 px step instead.
        var_arriba += 30;
        RadPanel panel_divisor_00_remoto = funciones_publicas.crea_radpanel("panel_divisor_00_remoto", var_tab_index++, 1000, 3, var_arriba, 0);
        subpagina_asiento_paralelo_remoto.Controls.Add(panel_divisor_00_remoto);

        var_arriba += 10;
        RadLabel lbl_numero_cuenta_remoto = funciones_publicas.crea_rad_label("lbl_numero_cuenta_remoto", var_tab_index++, 150, 24, var_arriba, 10, "Número cuenta: ", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_numero_cuenta_remoto);

        // The account number is a whole number from 0 to 9999999. Leaving the field runs the
        // lookup by code, so a typed number triggers the search without pressing a button.
        txt_numero_cuenta_remoto = funciones_publicas.crea_rad_spineditor("txt_numero_cuenta_remoto", var_tab_index++, 80, 24, var_arriba, 160, 0, 0, 9999999, 0, "Arial", 10.0f, FontStyle.Regular, false, HorizontalAlignment.Right);
        txt_numero_cuenta_remoto.LostFocus += new EventHandler(click_cmd_buscar_cuenta_contable_por_codigo);
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_numero_cuenta_remoto);

        // This button takes the fixed tab index 100 instead of the counter, so var_tab_index is
        // not advanced here. It sits 2 px above the row top at left 250, just after the 80 px wide
        // editor.
        cmd_buscar_cuenta_remoto = funciones_publicas.crea_rad_button("cmd_buscar_cuenta_remoto", 100, 60, 24, var_arriba - 2, 250, "Buscar", "Arial", 9.0f, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_buscar_cuenta_remoto.Click += new EventHandler(click_cmd_consultar_cuenta);
        subpagina_asiento_paralelo_remoto.Controls.Add(cmd_buscar_cuenta_remoto);

        var_arriba += 30;
        RadLabel lbl_detalle_cuenta_remoto = funciones_publicas.crea_rad_label("lbl_detalle_cuenta_remoto", var_tab_index++, 150, 24, var_arriba, 10, "Detalle cuenta: ", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        // Clicking the label, not the disabled text box, is what runs
        // mouse_move_en_lbl_detalle_cuenta.
        lbl_detalle_cuenta_remoto.MouseClick += new MouseEventHandler(mouse_move_en_lbl_detalle_cuenta);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_detalle_cuenta_remoto);

        txt_detalle_cuenta_remoto = funciones_publicas.crea_rad_textbox("txt_detalle_cuenta_remoto", var_tab_index++, 820, 24, var_arriba, 160, "", 60, "Arial", 8.0f, FontStyle.Bold, HorizontalAlignment.Left);
        // The account detail is disabled, so the user cannot type into it.
        txt_detalle_cuenta_remoto.Enabled = false;
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_detalle_cuenta_remoto);

        var_arriba += 30;
        RadLabel lbl_moneda_remoto = funciones_publicas.crea_rad_label("lbl_moneda_remoto", var_tab_index++, 150, 24, var_arriba, 10, "Moneda:", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_moneda_remoto);

        txt_detalle_moneda_remoto = funciones_publicas.crea_rad_textbox("txt_detalle_moneda_remoto", var_tab_index++, 370, 24, var_arriba, 160, "", 60, "Arial", 10.0f, FontStyle.Regular, HorizontalAlignment.Left);
        // The currency text is disabled like the account detail.
        txt_detalle_moneda_remoto.Enabled = false;
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_detalle_moneda_remoto);

        var_arriba += 30;
        RadLabel lbl_tipo_cambio_remoto = funciones_publicas.crea_rad_label("lbl_tipo_cambio_remoto", var_tab_index++, 150, 24, var_arriba, 10, "Tipo cambio: ", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_tipo_cambio_remoto);

        // The exchange rate starts at 1, allows 2 decimals up to 999999999, and is disabled, so
        // the user cannot edit it on this page.
        txt_tipo_cambio_remoto = funciones_publicas.crea_rad_spineditor("txt_tipo_cambio_remoto", var_tab_index++, 80, 24, var_arriba, 160, 1, 0, 999999999, 2, "Arial", 10.0f, FontStyle.Regular, true, HorizontalAlignment.Right);
        txt_tipo_cambio_remoto.Enabled = false;
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_tipo_cambio_remoto);

        var_arriba += 30;
        RadLabel lbl_descripcion_remoto = funciones_publicas.crea_rad_label("lbl_descripcion_remoto", var_tab_index++, 150, 24, var_arriba, 10, "Descripción:", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_descripcion_remoto);

        txt_descripcion_remoto = funciones_publicas.crea_rad_textbox("txt_descripcion_remoto", var_tab_index++, 820, 24, var_arriba, 160, "", 110, "Arial", 10.0f, FontStyle.Regular, HorizontalAlignment.Left);
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_descripcion_remoto);

        var_arriba += 30;
        RadLabel lbl_cantidad_remoto = funciones_publicas.crea_rad_label("lbl_cantidad_remoto", var_tab_index++, 150, 24, var_arriba, 10, "Cantidad: ", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_cantidad_remoto);

        // Quantity starts at 1 with 2 decimals, while its grid column below is built with 0
        // decimals.
        txt_cantidad_remoto = funciones_publicas.crea_rad_spineditor("txt_cantidad_remoto", var_tab_index++, 80, 24, var_arriba, 160, 1, 0, 999999999, 2, "Arial", 10.0f, FontStyle.Regular, true, HorizontalAlignment.Right);
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_cantidad_remoto);

        var_arriba += 30;
        RadLabel lbl_debito_debito = funciones_publicas.crea_rad_label("lbl_debito_debito", var_tab_index++, 150, 24, var_arriba, 10, "Débito: ", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        // The debit label and the credit label both run doble_click_en_debito_credito on a mouse
        // click.
        lbl_debito_debito.MouseClick += new MouseEventHandler(doble_click_en_debito_credito);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_debito_debito);

        // Debit and credit use the same range, 0 to 99999999999 with 2 decimals, and both start at
        // 0.
        txt_debito_remoto = funciones_publicas.crea_rad_spineditor("txt_debito_remoto", var_tab_index++, 120, 24, var_arriba, 160, 0, 0, 99999999999, 2, "Arial", 10.0f, FontStyle.Regular, true, HorizontalAlignment.Right);
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_debito_remoto);

        var_arriba += 30;
        RadLabel lbl_credito_remoto = funciones_publicas.crea_rad_label("lbl_credito_remoto", var_tab_index++, 150, 24, var_arriba, 10, "Crédito: ", "Arial", 10.0f, FontStyle.Bold, ContentAlignment.MiddleRight);
        lbl_credito_remoto.MouseClick += new MouseEventHandler(doble_click_en_debito_credito);
        subpagina_asiento_paralelo_remoto.Controls.Add(lbl_credito_remoto);

        txt_credito_remoto = funciones_publicas.crea_rad_spineditor("txt_credito_remoto", var_tab_index++, 120, 24, var_arriba, 160, 0, 0, 99999999999, 2, "Arial", 10.0f, FontStyle.Regular, true, HorizontalAlignment.Right);
        subpagina_asiento_paralelo_remoto.Controls.Add(txt_credito_remoto);

        var_arriba += 30;
        RadPanel panel_divisor_01_remoto = funciones_publicas.crea_radpanel("panel_divisor_01_remoto", var_tab_index++, 1000, 3, var_arriba, 0);
        subpagina_asiento_paralelo_remoto.Controls.Add(panel_divisor_01_remoto);

        var_arriba += 10;
        // The five action buttons share one row at left offsets 10, 140, 260, 380 and 500, each
        // 110 px wide.
        cmd_agregar_remoto = funciones_publicas.crea_rad_button("cmd_agregar_remoto", var_tab_index++, 110, 24, var_arriba, 10, "Agregar", "Arial", 9.0f, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_agregar_remoto.Click += new EventHandler(click_cmd_agregar_remoto);
        subpagina_asiento_paralelo_remoto.Controls.Add(cmd_agregar_remoto);

        cmd_borrar_remoto = funciones_publicas.crea_rad_button("cmd_borrar_remoto", var_tab_index++, 110, 24, var_arriba, 140, "Borrar", "Arial", 9.0f, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_borrar_remoto.Click += new EventHandler(click_cmd_borrar_remoto);
        subpagina_asiento_paralelo_remoto.Controls.Add(cmd_borrar_remoto);


        cmd_modificar_remoto = funciones_publicas.crea_rad_button("cmd_modificar_remoto", var_tab_index++, 110, 24, var_arriba, 260, "Modificar", "Arial", 9.0f, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_modificar_remoto.Click += new EventHandler(click_cmd_modificar_remoto);
        subpagina_asiento_paralelo_remoto.Controls.Add(cmd_modificar_remoto);

        cmd_acepta_modif_remoto = funciones_publicas.crea_rad_button("cmd_acepta_modif_remoto", var_tab_index++, 110, 24, var_arriba, 380, "Aceptar", "Arial", 9.0f, FontStyle.Bold, ContentAlignment.MiddleCenter);
        // Aceptar and Cancelar start hidden; their click handlers are still hooked now, so they
        // only need to be made visible later.
        cmd_acepta_modif_remoto.Visible = false;
        cmd_acepta_modif_remoto.Click += new EventHandler(click_cmd_acepta_modif_remoto);
        subpagina_asiento_paralelo_remoto.Controls.Add(cmd_acepta_modif_remoto);

        cmd_cancelar_modif_remoto = funciones_publicas.crea_rad_button("cmd_cancelar_modif_remoto", var_tab_index++, 110, 24, var_arriba, 500, "Cancelar", "Arial", 9.0f, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_cancelar_modif_remoto.Visible = false;
        cmd_cancelar_modif_remoto.Click += new EventHandler(click_cmd_cancelar_modif_remoto);
        subpagina_asiento_paralelo_remoto.Controls.Add(cmd_cancelar_modif_remoto);

        // This row advances 32 px rather than 30, so the divider below is placed lower than the
        // spacing used above.
        var_arriba += 32;
        RadPanel panel_divisor_02_remoto = funciones_publicas.crea_radpanel("panel_divisor_02_remoto", var_tab_index++, 1000, 3, var_arriba, 0);
        subpagina_asiento_paralelo_remoto.Controls.Add(panel_divisor_02_remoto);

        var_arriba += 10;

        // The grid is 970 by 230 px. It takes its cell formatting from
        // grd_asientos_ViewCellFormatting and its tooltip text from
        // grilla_asientos_remotos_ToolTipTextNeeded. Tooltips only appear because ShowItemToolTips
        // is switched on.
        grd_asientos_remoto = funciones_publicas.crea_radgridview("grd_asientos_remoto", var_tab_index++, 970, 230, var_arriba, 10);
        grd_asientos_remoto.CellFormatting += new CellFormattingEventHandler(grd_asientos_ViewCellFormatting);
        grd_asientos_remoto.ToolTipTextNeeded += new Telerik.WinControls.ToolTipTextNeededEventHandler(grilla_asientos_remotos_ToolTipTextNeeded);
        grd_asientos_remoto.ShowItemToolTips = true;
        subpagina_asiento_paralelo_remoto.Controls.Add(grd_asientos_remoto);

        // Each column is bound by field name, here numero_cuenta, then det_cuenta, descripcion,
        // cod_moneda, det_moneda, cantidad, debito and credito. A cell stays empty unless
        // obj_datatable_asientos_remoto has a column with that exact name.
        GridViewDecimalColumn col_codigo_cuenta = funciones_publicas.crea_gridviewdecimalcolumn("col_codigo_cuenta_remoto", ContentAlignment.MiddleRight, "Cod. cuenta", "numero_cuenta", ContentAlignment.MiddleCenter, 70, 0, false, "");
        grd_asientos_remoto.Columns.Add(col_codigo_cuenta);

        GridViewTextBoxColumn col_detalle_cuenta = funciones_publicas.crea_gridviewtextboxcolumn("col_detalle_cuenta_remoto", ContentAlignment.MiddleLeft, "Detalle cuenta", "det_cuenta", ContentAlignment.MiddleCenter, 270);
        grd_asientos_remoto.Columns.Add(col_detalle_cuenta);

        GridViewTextBoxColumn col_descripcion_asiento = funciones_publicas.crea_gridviewtextboxcolumn("col_descripcion_asiento_remoto", ContentAlignment.MiddleLeft, "Descripción", "descripcion", ContentAlignment.MiddleCenter, 250);
        grd_asientos_remoto.Columns.Add(col_descripcion_asiento);

        GridViewTextBoxColumn col_codigo_moneda_asiento = funciones_publicas.crea_gridviewtextboxcolumn("col_codigo_moneda_asiento_remoto", ContentAlignment.MiddleLeft, "Cod.", "cod_moneda", ContentAlignment.MiddleCenter, 42);
        grd_asientos_remoto.Columns.Add(col_codigo_moneda_asiento);

        GridViewTextBoxColumn col_detalle_moneda_asiento = funciones_publicas.crea_gridviewtextboxcolumn("col_detalle_moneda_asiento_remoto", ContentAlignment.MiddleLeft, "Moneda", "det_moneda", ContentAlignment.MiddleCenter, 60);
        grd_asientos_remoto.Columns.Add(col_detalle_moneda_asiento);

        // Cantidad, Débito and Crédito use the {0:n} format string. Cantidad is built with 0
        // decimals and the debit and credit columns with 2.
        GridViewDecimalColumn col_cantidad_asiento_remoto = funciones_publicas.crea_gridviewdecimalcolumn("col_cantidad_asiento_remoto", ContentAlignment.MiddleRight, "Cantidad", "cantidad", ContentAlignment.MiddleCenter, 70, 0, true, "{0:n}");
        grd_asientos_remoto.Columns.Add(col_cantidad_asiento_remoto);

        GridViewDecimalColumn col_debito_asiento_remoto = funciones_publicas.crea_gridviewdecimalcolumn("col_debito_asiento_remoto", ContentAlignment.MiddleRight, "Débito", "debito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}");
        grd_asientos_remoto.Columns.Add(col_debito_asiento_remoto);

        GridViewDecimalColumn col_credito_asiento_remoto = funciones_publicas.crea_gridviewdecimalcolumn("col_credito_asiento_remoto", ContentAlignment.MiddleRight, "Crédito", "credito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}");
        grd_asientos_remoto.Columns.Add(col_credito_asiento_remoto);

        // The data source is set after all columns exist, so the table's fields are matched to the
        // columns defined above.
        grd_asientos_remoto.DataSource = obj_datatable_asientos_remoto;

        // si se agrega o elimina controles o se cambian propiedades se debe cambiar el siguiente row de arriba
        var_arriba += 260;

    }

    /// <summary>
    /// Returns true only if every check passes, and checks run in a fixed order. The first failure
    /// shows an information message, focuses the related field and returns false, so later checks
    /// are not reached. Numeric fields are read from their Text and converted with
    /// Convert.ToDecimal.
    /// </summary>
    Boolean valida_campos()
    {
        // An index of 0 is rejected as well as -1, so the first entry of drop_tipo_asiento never
        // counts as a selected entry type.
        if (drop_tipo_asiento.SelectedIndex <= 0)
        {
            funciones_publicas.mensaje_informacion("Debe seleccionar un tipo de asiento", "");
            drop_tipo_asiento.Focus();
            return false;
        }

        // An account number of 0 counts as empty.
        if (txt_numero_cuenta.Value == 0)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacio el campo numero de cuenta", "");
            txt_numero_cuenta.Focus();
            return false;
        }

        // When the account detail is empty, focus goes to the account number field, not the
        // detail.
        if (txt_detalle_cuenta.Text.Trim() == string.Empty)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacio el campo detalle de cuenta", "");
            txt_numero_cuenta.Focus();
            return false;
        }

        // The exchange rate must be above 0 and at most 9999999999.99; for example 0 fails here
        // and 1.25 passes both checks.
        if (Convert.ToDecimal(txt_tipo_cambio.Text.Trim()) <= 0)
        {
            funciones_publicas.mensaje_informacion("EL campo tipo de cambio no puede ser menor o igual que cero", "");
            txt_tipo_cambio.Focus();
            return false;
        }

        if (Convert.ToDecimal(txt_tipo_cambio.Text.Trim()) > 9999999999.99m)
        {
            funciones_publicas.mensaje_informacion("EL campo tipo de cambio no puede superar los 9.999.999.999", "");
            txt_tipo_cambio.Focus();
            return false;
        }


        // Descripción counts as empty when it holds only spaces, because the text is trimmed
        // before the comparison.
        if (txt_descripcion.Text.Trim() == string.Empty)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacio el campo descripción", "");
            txt_descripcion.Focus();
            return false;
        }

        // Quantity must be above 0 and at most 9999999999.99, the same upper bound as the other
        // amounts.
        if (Convert.ToDecimal(txt_cantidad.Text.Trim()) <= 0)
        {
            funciones_publicas.mensaje_informacion("EL campo cantidad no puede ser menor o igual que cero", "");
            txt_cantidad.Focus();
            return false;
        }

        if (Convert.ToDecimal(txt_cantidad.Text.Trim()) > 9999999999.99m)
        {
            funciones_publicas.mensaje_informacion("EL campo cantidad no puede superar los 999.999", "");
            txt_cantidad.Focus();
            return false;
        }

        // Exactly one of debit and credit must be non-zero. For example, debit 100 with credit 0
        // passes; 0 and 0 fail here; 50 and 50 fail at the next check. Focus goes to the debit
        // field in both cases.
        if (Convert.ToDecimal(txt_debito.Text.Trim()) == 0 && Convert.ToDecimal(txt_credito.Text.Trim()) == 0)
        {
            funciones_publicas.mensaje_informacion("EL campo débito o el campo credito no pueden ser menor o igual que cero, uno de los dos deben tener algun valor mayor que cero", "");
            txt_debito.Focus();
            return false;
        }

        if (Convert.ToDecimal(txt_debito.Text.Trim()) != 0 && Convert.ToDecimal(txt_credito.Text.Trim()) != 0)
        {
            funciones_publicas.mensaje_informacion("No pueden tener valor al mismo tiempo el campo débito y el campo crédito", "");
            txt_debito.Focus();
            return false;
        }

        // The upper bounds on debit and credit are checked only after the one-side rule has
        // passed.
        if (Convert.ToDecimal(txt_debito.Text.Trim()) > 9999999999.99m)
        {
            funciones_publicas.mensaje_informacion("EL campo débito no puede superar los 9.999.999.999", "");
            txt_debito.Focus();
            return false;
        }

        // On a credit over the limit, focus goes to the credit field.
        if (Convert.ToDecimal(txt_credito.Text.Trim()) > 9999999999.99m)
        {
            funciones_publicas.mensaje_informacion("EL campo crédito no puede superar los 9.999.999.999", "");
            txt_credito.Focus();
            return false;
        }


        return true;
    }

    /// <summary>
    /// Runs the same checks, in the same order and with the same messages and bounds, over the
    /// *_local fields. It has no entry-type check and starts directly with the account number.
    /// </summary>
    Boolean valida_campos_local()
    {
        if (txt_numero_cuenta_local.Value == 0)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacio el campo numero de cuenta", "");
            txt_numero_cuenta_local.Focus();
            return false;
        }

        // As in valida_campos, an empty account detail sends focus to the account number field.
        if (txt_detalle_cuenta_local.Text.Trim() == string.Empty)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacio el campo detalle de cuenta", "");
            txt_numero_cuenta_local.Focus();
            return false;
        }

        // The local exchange rate must be above 0 and no more than 9999999999.99.
        if (Convert.ToDecimal(txt_tipo_cambio_local.Text.Trim()) <= 0)
        {
            funciones_publicas.mensaje_informacion("EL campo tipo de cambio no puede ser menor o igual que cero", "");
            txt_tipo_cambio_local.Focus();
            return false;
        }

        if (Convert.ToDecimal(txt_tipo_cambio_local.Text.Trim()) > 9999999999.99m)
        {
            funciones_publicas.mensaje_informacion("EL campo tipo de cambio no puede superar los 9.999.999.999", "");
            txt_tipo_cambio_local.Focus();
            return false;
        }


        if (txt_descripcion_local.Text.Trim() == string.Empty)
        {
            funciones_publicas.mensaje_informacion("No puede estar vacio el campo descripción", "");
            txt_descripcion_local.Focus();
            return false;
        }

        // The local quantity has the same bounds as the main one: above 0, at most 9999999999.99.
        if (Convert.ToDecimal(txt_cantidad_local.Text.Trim()) <= 0)
        {
            funciones_publicas.mensaje_informacion("EL campo cantidad no puede ser menor o igual que cero", "");
            txt_cantidad_local.Focus();
            return false;
        }

        if (Convert.ToDecimal(txt_cantidad_local.Text.Trim()) > 9999999999.99m)
        {
            funciones_publicas.mensaje_informacion("EL campo cantidad no puede superar los 999.999", "");
            txt_cantidad_local.Focus();
            return false;
        }

        // Exactly one of the local debit and credit must be non-zero; focus goes to the local
        // debit field when both are 0 or both are set.
        if (Convert.ToDecimal(txt_debito_local.Text.Trim()) == 0 && Convert.ToDecimal(txt_credito_local.Text.Trim()) == 0)
        {
            funciones_publicas.mensaje_informacion("EL campo débito o el campo credito no pueden ser menor o igual que cero, uno de los dos deben tener algun valor mayor que cero", "");
            txt_debito_local.Focus();
            return false;
        }

        if (Convert.ToDecimal(txt_debito_local.Text.Trim()) != 0 && Convert.ToDecimal(txt_credito_local.Text.Trim()) != 0)
        {
            funciones_publicas.mensaje_informacion("No pueden tener valor al mismo tiempo el campo débito y el campo crédito", "");
            txt_debito_local.Focus();
            return false;
        }

        // The local debit's upper bound is checked only once the one-side rule holds.
        if (Convert.ToDecimal(txt_debito_local.Text.Trim()) > 9999999999.99m)
        {
            funciones_publicas.mensaje_informacion("EL campo débito no puede superar los 9.999.999.999", "");
            txt_debito_local.Focus();
            return false;
        }

        // As in the main check, focus goes to the credit field when the credit is the one
        // over the limit.
        if (Convert.ToDecimal(txt_credito_local.Text.Trim()) > 9999999999.99m)
        {
            funciones_publicas.mensaje_informacion("EL campo crédito no puede superar los 9.999.999.999", "");
            txt_credito_local.Focus();
            return false;
        }


        return true;
    }

}
}
