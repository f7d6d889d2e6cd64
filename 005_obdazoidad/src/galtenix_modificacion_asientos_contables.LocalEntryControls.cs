/*
 * Builds the "Asiento paralelo local" tab inside page_asientos at runtime. The tab has a stacked
 * entry form (date, account, currency, exchange rate, description, quantity, debit, credit), a row
 * of action buttons and a grid bound to obj_datatable_asientos_local. Two class fields carry the
 * layout between steps: var_arriba is the running vertical position, moved by fixed steps after
 * each row, and var_tab_index is increased once per created control. Event handlers are attached
 * here, so the lookups, edits and formatting happen later, when the user acts on these controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;


namespace obdazoidad
{
public partial class galtenix_modificacion_asientos_contables : RadForm
{
    /// <summary>
    /// Creates the local parallel-entry page only once; a second call finds the page by name and
    /// returns before touching any field.
    /// </summary>
    private void crea_objetos_asiento_local()
    {
        // Verificar si la página ya existe
        RadPageViewPage paginaExistente = page_asientos.Pages["subpagina_asiento_paralelo_local"];
        // On the early return, var_arriba, var_tab_index and the control fields keep whatever
        // values they already had, because nothing is reassigned.
        if (paginaExistente != null)
        {
            return;
        }

        // var_arriba is shared with other layout code, so it is reset to 10 to start this page at
        // its top. With the steps below the rows fall at 10 (date), 40 (divider), 50 (account),
        // 80, 110, 140, 170, 200, 230, 260 (credit), 290 (divider), 300 (buttons), 332 (divider)
        // and 342 (grid).
        var_arriba = 10;
        // The page is added to page_asientos' Controls rather than built on the designer surface,
        // so it exists only after this method runs.
        subpagina_asiento_paralelo_local = funciones_publicas.crea_rad_pageview_page("subpagina_asiento_paralelo_local", var_tab_index++, "Asiento paralelo local");
        this.page_asientos.Controls.Add(subpagina_asiento_paralelo_local);

        // fecha asiento local
        var lbl_fecha_asiento_local = funciones_publicas.crea_rad_label("lbl_fecha_asiento_local", var_tab_index++, 150, 24, var_arriba, 10, "Fecha asiento: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        // Each row pairs a 150-wide label at left 10 with its input at left 160, which is 10 +
        // 150, so the inputs line up in one column.
        subpagina_asiento_paralelo_local.Controls.Add(lbl_fecha_asiento_local);
        txt_fecha_asiento_local = funciones_publicas.crea_Rad_DateTime_Picker("txt_fecha_asiento_local", var_tab_index++, 90, 24, var_arriba, 160, "", "Arial", 10, FontStyle.Regular, true);
        DateTime minDate = Globales.var_fecha_inicio_ejercicio;
        DateTime maxDate = Globales.var_fecha_fin_ejercicio;

        // The date picker is limited to the fiscal year held in Globales.
        txt_fecha_asiento_local.MinDate = minDate;
        txt_fecha_asiento_local.MaxDate = maxDate;
        // The default is today's date as a day/month/year string.
        txt_fecha_asiento_local.Text = DateTime.Now.ToString("dd/MM/yyyy");
        subpagina_asiento_paralelo_local.Controls.Add(txt_fecha_asiento_local);

        // A 3-high, 1000-wide panel is used as a horizontal separator line; 10 more units of space
        // follow it before the next row.
        var_arriba = var_arriba + 30;
        RadPanel panel_divisor_00_local = funciones_publicas.crea_radpanel("panel_divisor_00_local", var_tab_index++, 1000, 3, var_arriba, 0, ElementVisibility.Visible);
        subpagina_asiento_paralelo_local.Controls.Add(panel_divisor_00_local);

        var_arriba = var_arriba + 10;
        var lbl_numero_cuenta_local = funciones_publicas.crea_rad_label("lbl_numero_cuenta_local", var_tab_index++, 150, 24, var_arriba, 10, "Número cuenta: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_local.Controls.Add(lbl_numero_cuenta_local);
        txt_numero_cuenta_local = funciones_publicas.crea_rad_spineditor("txt_numero_cuenta_local", var_tab_index++, 80, 24, var_arriba, 160, 0.0M, 0.0M, 9999999.0M, 0, "Arial", 10, FontStyle.Regular, false, HorizontalAlignment.Right, false);
        // Leaving the account field runs the lookup-by-code handler, so typing a number and
        // tabbing away is enough to trigger a search without pressing Buscar.
        txt_numero_cuenta_local.LostFocus += new EventHandler(click_cmd_buscar_cuenta_contable_por_codigo);
        subpagina_asiento_paralelo_local.Controls.Add(txt_numero_cuenta_local);

        // Placed two units above the row so the 24-high button sits level with the spin editor.
        // Left 250 is the editor's left 160 plus its width 80 plus a 10 gap.
        cmd_buscar_cuenta_local = funciones_publicas.crea_rad_button("cmd_buscar_cuenta_local", 100, 60, 24, var_arriba - 2, 250, "Buscar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter);
        // Buscar has its own consultation handler, separate from the lookup that runs when the
        // account field loses focus.
        cmd_buscar_cuenta_local.Click += new EventHandler(click_cmd_consultar_cuenta);
        subpagina_asiento_paralelo_local.Controls.Add(cmd_buscar_cuenta_local);

        var_arriba = var_arriba + 30;
        var lbl_detalle_cuenta_local = funciones_publicas.crea_rad_label("lbl_detalle_cuenta_local", var_tab_index++, 150, 24, var_arriba, 10, "Detalle cuenta: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        // The label itself reacts to mouse clicks; the handler is wired to MouseClick despite its
        // name.
        lbl_detalle_cuenta_local.MouseClick += new MouseEventHandler(mouse_move_en_lbl_detalle_cuenta);
        subpagina_asiento_paralelo_local.Controls.Add(lbl_detalle_cuenta_local);
        txt_detalle_cuenta_local = funciones_publicas.crea_rad_textbox("txt_detalle_cuenta_local", var_tab_index++, 820, 24, var_arriba, 160, "", 60, "Arial", 8, FontStyle.Bold, HorizontalAlignment.Left, false);
        // The account detail box is disabled, so the user cannot type into it; it only shows text
        // placed there by code.
        txt_detalle_cuenta_local.Enabled = false;
        subpagina_asiento_paralelo_local.Controls.Add(txt_detalle_cuenta_local);

        var_arriba = var_arriba + 30;
        var lbl_moneda_local = funciones_publicas.crea_rad_label("lbl_moneda_local", var_tab_index++, 150, 24, var_arriba, 10, "Moneda:", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_local.Controls.Add(lbl_moneda_local);
        txt_detalle_moneda_local = funciones_publicas.crea_rad_textbox("txt_detalle_moneda_local", var_tab_index++, 370, 24, var_arriba, 160, "", 60, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Left, false);
        // The currency description is disabled for the same reason: it is display-only.
        txt_detalle_moneda_local.Enabled = false;
        subpagina_asiento_paralelo_local.Controls.Add(txt_detalle_moneda_local);

        var_arriba = var_arriba + 30;
        var lbl_tipo_cambio_local = funciones_publicas.crea_rad_label("lbl_tipo_cambio_local", var_tab_index++, 150, 24, var_arriba, 10, "Tipo cambio: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_local.Controls.Add(lbl_tipo_cambio_local);
        // Exchange rate starts at 1.0 and is disabled, so the user cannot change it from this
        // page.
        txt_tipo_cambio_local = funciones_publicas.crea_rad_spineditor("txt_tipo_cambio_local", var_tab_index++, 80, 24, var_arriba, 160, 1.0M, 0.0M, 999999999.0M, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
        txt_tipo_cambio_local.Enabled = false;
        subpagina_asiento_paralelo_local.Controls.Add(txt_tipo_cambio_local);

        var_arriba = var_arriba + 30;
        var lbl_descripcion_local = funciones_publicas.crea_rad_label("lbl_descripcion_local", var_tab_index++, 150, 24, var_arriba, 10, "Descripción:", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_local.Controls.Add(lbl_descripcion_local);
        txt_descripcion_local = funciones_publicas.crea_rad_textbox("txt_descripcion_local", var_tab_index++, 820, 24, var_arriba, 160, "", 110, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Left, false);
        subpagina_asiento_paralelo_local.Controls.Add(txt_descripcion_local);

        var_arriba = var_arriba + 30;
        var lbl_cantidad_local = funciones_publicas.crea_rad_label("lbl_cantidad_local", var_tab_index++, 150, 24, var_arriba, 10, "Cantidad: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        subpagina_asiento_paralelo_local.Controls.Add(lbl_cantidad_local);
        // Quantity starts at 1.0 and allows two decimals in the editor. Its grid column is created
        // further down with 0 as its decimal argument.
        txt_cantidad_local = funciones_publicas.crea_rad_spineditor("txt_cantidad_local", var_tab_index++, 80, 24, var_arriba, 160, 1.0M, 0.0M, 999999999.0M, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
        subpagina_asiento_paralelo_local.Controls.Add(txt_cantidad_local);

        var_arriba = var_arriba + 30;
        var lbl_debito_local = funciones_publicas.crea_rad_label("lbl_debito_local", var_tab_index++, 150, 24, var_arriba, 10, "Débito: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        // Débito and Crédito labels share one mouse handler, so sender is the only thing that can
        // tell the two clicks apart.
        lbl_debito_local.MouseClick += new MouseEventHandler(doble_click_en_debito_credito);
        subpagina_asiento_paralelo_local.Controls.Add(lbl_debito_local);
        // Debit and credit editors allow values from 0 up to 99999999999 with two decimals and
        // start at 0.00.
        txt_debito_local = funciones_publicas.crea_rad_spineditor("txt_debito_local", var_tab_index++, 120, 24, var_arriba, 160, 0.00M, 0.0M, 99999999999.0M, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
        subpagina_asiento_paralelo_local.Controls.Add(txt_debito_local);

        var_arriba = var_arriba + 30;
        var lbl_credito_local = funciones_publicas.crea_rad_label("lbl_credito_local", var_tab_index++, 150, 24, var_arriba, 10, "Crédito: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        lbl_credito_local.MouseClick += new MouseEventHandler(doble_click_en_debito_credito);
        subpagina_asiento_paralelo_local.Controls.Add(lbl_credito_local);
        txt_credito_local = funciones_publicas.crea_rad_spineditor("txt_credito_local", var_tab_index++, 120, 24, var_arriba, 160, 0.00M, 0.0M, 99999999999.0M, 2, "Arial", 10, FontStyle.Regular, true, HorizontalAlignment.Right, false);
        subpagina_asiento_paralelo_local.Controls.Add(txt_credito_local);


        var_arriba = var_arriba + 30;
        RadPanel panel_divisor_01_local = funciones_publicas.crea_radpanel("panel_divisor_01_local", var_tab_index++, 1000, 3, var_arriba, 0, ElementVisibility.Visible);
        subpagina_asiento_paralelo_local.Controls.Add(panel_divisor_01_local);

        var_arriba = var_arriba + 10;
        // The five buttons are 110 wide at lefts 10, 140, 260, 380 and 500. That leaves a 20 gap
        // after Agregar and 10 gaps between the rest.
        cmd_agregar_local = funciones_publicas.crea_rad_button("cmd_agregar_local", var_tab_index++, 110, 24, var_arriba, 10, "Agregar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_agregar_local.Click += new EventHandler(click_cmd_agregar_local);
        subpagina_asiento_paralelo_local.Controls.Add(cmd_agregar_local);

        cmd_borrar_local = funciones_publicas.crea_rad_button("cmd_borrar_local", var_tab_index++, 110, 24, var_arriba, 140, "Borrar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_borrar_local.Click += new EventHandler(click_cmd_borrar_local);
        subpagina_asiento_paralelo_local.Controls.Add(cmd_borrar_local);

        cmd_modificar_local = funciones_publicas.crea_rad_button("cmd_modificar_local", var_tab_index++, 110, 24, var_arriba, 260, "Modificar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_modificar_local.Click += new EventHandler(click_cmd_modificar_local);
        subpagina_asiento_paralelo_local.Controls.Add(cmd_modificar_local);

        cmd_acepta_modif_local = funciones_publicas.crea_rad_button("cmd_acepta_modif_local", var_tab_index++, 110, 24, var_arriba, 380, "Aceptar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter);
        // Aceptar and Cancelar start hidden, leaving Agregar, Borrar and Modificar as the visible
        // actions when the page is first built.
        cmd_acepta_modif_local.Visible = false;
        cmd_acepta_modif_local.Click += new EventHandler(click_cmd_acepta_modif_local);
        subpagina_asiento_paralelo_local.Controls.Add(cmd_acepta_modif_local);

        cmd_cancelar_modif_local = funciones_publicas.crea_rad_button("cmd_cancelar_modif_local", var_tab_index++, 110, 24, var_arriba, 500, "Cancelar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter);
        cmd_cancelar_modif_local.Visible = false;
        cmd_cancelar_modif_local.Click += new EventHandler(click_cmd_cancelar_modif_local);
        subpagina_asiento_paralelo_local.Controls.Add(cmd_cancelar_modif_local);

        // The step here is 32 instead of 30, adding two extra units below the button row before
        // the separator.
        var_arriba = var_arriba + 32;
        RadPanel panel_divisor_02_local = funciones_publicas.crea_radpanel("panel_divisor_02_local", var_tab_index++, 1000, 3, var_arriba, 0, ElementVisibility.Visible);
        subpagina_asiento_paralelo_local.Controls.Add(panel_divisor_02_local);

        var_arriba = var_arriba + 10;
        // The grid is 970 wide at left 10 and 230 high, starting at 342, so its bottom edge is at
        // 572.
        grd_asientos_local = funciones_publicas.crea_radgridview("grd_asientos_local", var_tab_index++, 970, 230, var_arriba, 10);
        // Cell formatting reuses grd_asientos_ViewCellFormatting. Tooltips are turned on
        // explicitly, because ToolTipTextNeeded only supplies the text.
        grd_asientos_local.CellFormatting += new CellFormattingEventHandler(grd_asientos_ViewCellFormatting);
        grd_asientos_local.ToolTipTextNeeded += new ToolTipTextNeededEventHandler(grilla_asientos_locales_ToolTipTextNeeded);
        grd_asientos_local.ShowItemToolTips = true;
        this.subpagina_asiento_paralelo_local.Controls.Add(grd_asientos_local);

        // Each column's field name (numero_cuenta, det_cuenta, descripcion, cod_moneda,
        // det_moneda, cantidad, debito, credito) must match a column name in
        // obj_datatable_asientos_local for the bound values to show up in that column.
        var col_codigo_cuenta_local = funciones_publicas.crea_gridviewdecimalcolumn("col_codigo_cuenta_local", ContentAlignment.MiddleRight, "Cod. Cta.", "numero_cuenta", ContentAlignment.MiddleCenter, 70, 0, false, "", false);
        this.grd_asientos_local.Columns.Add(col_codigo_cuenta_local);
        var col_detalle_cuenta_local = funciones_publicas.crea_gridviewtextboxcolumn("col_detalle_cuenta_local", ContentAlignment.MiddleLeft, "Detalle cuenta", "det_cuenta", ContentAlignment.MiddleCenter, 270);
        this.grd_asientos_local.Columns.Add(col_detalle_cuenta_local);
        var col_descripcion_asiento_local = funciones_publicas.crea_gridviewtextboxcolumn("col_descripcion_asiento_local", ContentAlignment.MiddleLeft, "Descripción", "descripcion", ContentAlignment.MiddleCenter, 250);
        this.grd_asientos_local.Columns.Add(col_descripcion_asiento_local);
        var col_cod_moneda_asiento_local = funciones_publicas.crea_gridviewtextboxcolumn("col_cod_moneda_asiento_local", ContentAlignment.MiddleLeft, "Cod.", "cod_moneda", ContentAlignment.MiddleCenter, 42);
        this.grd_asientos_local.Columns.Add(col_cod_moneda_asiento_local);
        var col_det_moneda_asiento_local = funciones_publicas.crea_gridviewtextboxcolumn("col_det_moneda_asiento_local", ContentAlignment.MiddleLeft, "Moneda", "det_moneda", ContentAlignment.MiddleCenter, 60);
        this.grd_asientos_local.Columns.Add(col_det_moneda_asiento_local);
        // Cantidad, Débito and Crédito columns use the "{0:n}" format string, which shows
        // thousands separators; debit and credit are created with 2 as their decimal argument.
        var col_cantidad_asiento_local = funciones_publicas.crea_gridviewdecimalcolumn("col_cantidad_asiento_local", ContentAlignment.MiddleRight, "Cantidad", "cantidad", ContentAlignment.MiddleCenter, 70, 0, true, "{0:n}", false);
        this.grd_asientos_local.Columns.Add(col_cantidad_asiento_local);
        var col_debito_asiento_local = funciones_publicas.crea_gridviewdecimalcolumn("col_debito_asiento_local", ContentAlignment.MiddleRight, "Débito", "debito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}", false);
        this.grd_asientos_local.Columns.Add(col_debito_asiento_local);
        var col_credito_asiento_local = funciones_publicas.crea_gridviewdecimalcolumn("col_credito_asiento_local", ContentAlignment.MiddleRight, "Crédito", "credito", ContentAlignment.MiddleCenter, 105, 2, true, "{0:n}", false);
        this.grd_asientos_local.Columns.Add(col_credito_asiento_local);

        // Binding is done after all columns exist, so rows from obj_datatable_asientos_local fill
        // these predefined columns. Later changes to that table reach the grid through the
        // binding.
        grd_asientos_local.DataSource = obj_datatable_asientos_local;

        // Moves var_arriba past the grid: 342 + 260 = 602, which leaves 30 units below the grid's
        // 230-high body for any layout that continues from this field.
        var_arriba = var_arriba + 260;
    }
}
}
