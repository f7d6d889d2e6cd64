/*
 * Sets up the in-memory shape of the entry data and reacts to sub-page changes on the form.
 * crea_campos_datatable_asientos defines the columns of five DataTable fields:
 * obj_datatable_asientos_principal, obj_datatable_asientos_local, obj_datatable_asientos_remoto,
 * and two deletion lists for local and remote parallel entries. click_en_subpagina runs when a
 * page of a RadPageView is selected; it clears the selection in grd_asientos_local and moves focus
 * to the date box of the chosen page. The columns must exist before any code adds rows or reads
 * fields by name.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace obdazoidad
{
public partial class galtenix_modificacion_asientos_contables : RadForm
{

    /// <summary>
    /// Only adds columns, so it must run once per table instance. A second call would hit names
    /// that already exist, and DataColumnCollection.Add throws DuplicateNameException on those.
    /// </summary>
    private void crea_campos_datatable_asientos()
	{
        // Type.GetType with a full system type name yields the same Type as typeof(int),
        // typeof(DateTime) and so on. Each column is therefore strongly typed, and assigning a
        // value that cannot be converted to the column type throws when the row is set.
        obj_datatable_asientos_principal.Columns.Add("id", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("id_movimiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("fecha_asiento", Type.GetType("System.DateTime"));
        obj_datatable_asientos_principal.Columns.Add("fecha_procesado", Type.GetType("System.DateTime"));
        obj_datatable_asientos_principal.Columns.Add("numero_asiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("tipo_asiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("numero_cuenta", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("det_cuenta", Type.GetType("System.String"));
        obj_datatable_asientos_principal.Columns.Add("cod_moneda", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("det_moneda", Type.GetType("System.String"));
        obj_datatable_asientos_principal.Columns.Add("tipo_cambio", Type.GetType("System.Decimal"));
        obj_datatable_asientos_principal.Columns.Add("descripcion", Type.GetType("System.String"));
        obj_datatable_asientos_principal.Columns.Add("cantidad", Type.GetType("System.Decimal"));
        obj_datatable_asientos_principal.Columns.Add("debito", Type.GetType("System.Decimal"));
        obj_datatable_asientos_principal.Columns.Add("credito", Type.GetType("System.Decimal"));
        // The principal table is the only one with asiento_paralelo_local (Boolean),
        // asiento_paralelo_remoto (Int32) and tipo_asiento_paralelo (String). Note that the two
        // asiento_paralelo_* columns have different types.
        obj_datatable_asientos_principal.Columns.Add("asiento_paralelo_local", Type.GetType("System.Boolean"));
        obj_datatable_asientos_principal.Columns.Add("id_grupo_comprobantes_compras", Type.GetType("System.Int32"));        
        obj_datatable_asientos_principal.Columns.Add("punto_venta_orden_pago_compras", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("numero_orden_pago_compras", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("asiento_paralelo_remoto", Type.GetType("System.Int32"));
        obj_datatable_asientos_principal.Columns.Add("tipo_asiento_paralelo", Type.GetType("System.String"));

        // The local and remote tables share one column list, with the same names and types in the
        // same order. Because they match, the same column names work on either table. When adding
        // a field, add it to both to keep them matching.
        obj_datatable_asientos_local.Columns.Add("id", Type.GetType("System.Int32"));
        obj_datatable_asientos_local.Columns.Add("id_movimiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_local.Columns.Add("fecha_asiento", Type.GetType("System.DateTime"));
        obj_datatable_asientos_local.Columns.Add("fecha_procesado", Type.GetType("System.DateTime"));
        obj_datatable_asientos_local.Columns.Add("numero_asiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_local.Columns.Add("tipo_asiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_local.Columns.Add("numero_cuenta", Type.GetType("System.Int32"));
        obj_datatable_asientos_local.Columns.Add("det_cuenta", Type.GetType("System.String"));
        obj_datatable_asientos_local.Columns.Add("cod_moneda", Type.GetType("System.Int32"));
        obj_datatable_asientos_local.Columns.Add("det_moneda", Type.GetType("System.String"));
        obj_datatable_asientos_local.Columns.Add("tipo_cambio", Type.GetType("System.Decimal"));
        obj_datatable_asientos_local.Columns.Add("descripcion", Type.GetType("System.String"));
        obj_datatable_asientos_local.Columns.Add("cantidad", Type.GetType("System.Decimal"));
        obj_datatable_asientos_local.Columns.Add("debito", Type.GetType("System.Decimal"));
        obj_datatable_asientos_local.Columns.Add("credito", Type.GetType("System.Decimal"));
        obj_datatable_asientos_local.Columns.Add("id_grupo_comprobantes_compras", Type.GetType("System.Int32"));
        obj_datatable_asientos_local.Columns.Add("punto_venta_orden_pago_compras", Type.GetType("System.Int32"));
        obj_datatable_asientos_local.Columns.Add("numero_orden_pago_compras", Type.GetType("System.Int32"));
        // copia replaces the three paralelo columns of the principal table. Apart from that, this
        // table's first eighteen columns match the principal table's first fifteen plus the three
        // *_compras columns.
        obj_datatable_asientos_local.Columns.Add("copia", Type.GetType("System.Boolean"));

        obj_datatable_asientos_remoto.Columns.Add("id", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("id_movimiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("fecha_asiento", Type.GetType("System.DateTime"));
        obj_datatable_asientos_remoto.Columns.Add("fecha_procesado", Type.GetType("System.DateTime"));
        obj_datatable_asientos_remoto.Columns.Add("numero_asiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("tipo_asiento", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("numero_cuenta", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("det_cuenta", Type.GetType("System.String"));
        obj_datatable_asientos_remoto.Columns.Add("cod_moneda", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("det_moneda", Type.GetType("System.String"));
        obj_datatable_asientos_remoto.Columns.Add("tipo_cambio", Type.GetType("System.Decimal"));
        obj_datatable_asientos_remoto.Columns.Add("descripcion", Type.GetType("System.String"));
        obj_datatable_asientos_remoto.Columns.Add("cantidad", Type.GetType("System.Decimal"));
        obj_datatable_asientos_remoto.Columns.Add("debito", Type.GetType("System.Decimal"));
        obj_datatable_asientos_remoto.Columns.Add("credito", Type.GetType("System.Decimal"));
        obj_datatable_asientos_remoto.Columns.Add("id_grupo_comprobantes_compras", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("punto_venta_orden_pago_compras", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("numero_orden_pago_compras", Type.GetType("System.Int32"));
        obj_datatable_asientos_remoto.Columns.Add("copia", Type.GetType("System.Boolean"));

        // This deletion list keys rows by id_ejercicio, id_movimiento, fecha_asiento,
        // numero_asiento and tipo_asiento. It holds no amounts or account data.
        obj_datatable_elementos_borrar_paralelo_local.Columns.Add("id_ejercicio", Type.GetType("System.Int32"));
        obj_datatable_elementos_borrar_paralelo_local.Columns.Add("id_movimiento", Type.GetType("System.Int32"));
        obj_datatable_elementos_borrar_paralelo_local.Columns.Add("fecha_asiento", Type.GetType("System.DateTime"));
        obj_datatable_elementos_borrar_paralelo_local.Columns.Add("numero_asiento", Type.GetType("System.Int32"));
        obj_datatable_elementos_borrar_paralelo_local.Columns.Add("tipo_asiento", Type.GetType("System.Int32"));

        obj_datatable_elementos_borrar_paralelo_remoto.Columns.Add("id_ejercicio", Type.GetType("System.Int32"));
        // The remote deletion list differs from the local one only by id_empresa, placed second in
        // column order.
        obj_datatable_elementos_borrar_paralelo_remoto.Columns.Add("id_empresa", Type.GetType("System.Int32"));
        obj_datatable_elementos_borrar_paralelo_remoto.Columns.Add("id_movimiento", Type.GetType("System.Int32"));
        obj_datatable_elementos_borrar_paralelo_remoto.Columns.Add("fecha_asiento", Type.GetType("System.DateTime"));
        obj_datatable_elementos_borrar_paralelo_remoto.Columns.Add("numero_asiento", Type.GetType("System.Int32"));
        obj_datatable_elementos_borrar_paralelo_remoto.Columns.Add("tipo_asiento", Type.GetType("System.Int32"));
    }

    /// <summary>
    /// The cast assumes sender is a RadPageView; any other sender throws InvalidCastException.
    /// </summary>
    private void click_en_subpagina(object sender, System.EventArgs e)
    {
        // The page name is trimmed before comparison, so stray surrounding spaces in a Name still
        // match. The match itself is exact and case-sensitive.
        string subpagina_seleccionada = ((Telerik.WinControls.UI.RadPageView)sender).SelectedPage.Name.Trim();

        // The three checks are independent ifs on distinct literals, so at most one branch runs. A
        // page whose name matches none of them leaves selection and focus unchanged.
        if (subpagina_seleccionada == "subpagina_asiento_principal")
        {
            // Every branch clears grd_asientos_local, not a grid tied to the chosen page. For
            // example, selecting subpagina_asiento_paralelo_remoto still clears grd_asientos_local
            // before focusing txt_fecha_asiento_remoto.
            grd_asientos_local.ClearSelection();
            // Focus() returns false without effect if the control cannot take focus at that
            // moment, such as while it is hidden or disabled.
            txt_fecha_asiento.Focus();
        }

        if (subpagina_seleccionada == "subpagina_asiento_paralelo_local")
        {
            grd_asientos_local.ClearSelection();
            txt_fecha_asiento_local.Focus();
        }

        // Page names are only linked to this handler through these string literals. Renaming a
        // page in the designer silently disables its branch.
        if (subpagina_seleccionada == "subpagina_asiento_paralelo_remoto")
        {
            grd_asientos_local.ClearSelection();
            txt_fecha_asiento_remoto.Focus();
        }
    }
}
}
