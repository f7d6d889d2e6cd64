/*
 * Builds a form for entering or editing an accounting entry, with a principal grid and separate
 * local and remote parallel entry pages, all working on a SqlCommand the caller supplies. The
 * constructor stores the caller's arguments and sizes the window by operation code, but data
 * loading waits until the form is first shown. On Shown, operation 1 starts from empty tables and
 * may pre-add automatic movements. Operation 3 instead copies the search tables, which the caller
 * fills through the public properties, into working tables and binds them. Errors raised while
 * loading are caught and their message is passed to mensaje_error instead of propagating.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Telerik.WinControls.UI;
using Telerik.WinControls;

using System.Data.SqlClient;

namespace obdazoidad
{
public partial class galtenix_modificacion_asientos_contables : Telerik.WinControls.UI.RadForm
{
    private funciones_publicas funciones_publicas;
    private numeracion_asientos numeracion_asientos;

    private int var_tab_index;

    private int var_arriba;
    private int var_cod_moneda;
    private int var_cod_moneda_local;
    private int var_cod_moneda_remoto;
    private Boolean var_asiento_paralelo_local;
    private int var_asiento_paralelo_remoto;
    private string var_tipo_asiento_paralelo;

    private Boolean var_salir;

    private string var_id_grupo_comprobantes;
    private string var_pto_vta_orden_pago;
    private string var_nro_orden_pago;
    private string var_nro_efectivizacion;

    /// <summary>
    /// Zero means no amount is added to the caption; any other value is formatted into the window
    /// title in evento_shown.
    /// </summary>
    private decimal var_importe_maximo_total_asiento;

    /// <summary>
    /// Four parallel arrays read by the same index. The 100-slot arrays made in the constructor are
    /// replaced by the caller's arrays, so length and contents come from the caller. For operation
    /// 1, slot 0's account number decides whether automatic movements are added.
    /// </summary>
    int[]   var_nro_cuenta_agregar_auto;
    string[] var_descripcion_movimiento_auto;
    int[]   var_debito_credito;
    decimal[] var_importe_movimiento;

    /// <summary>
    /// Taken from the caller as-is; the form never builds its own command.
    /// </summary>
    private SqlCommand var_sql_command;

    private int var_index_modificar;
    private int var_index_modificar_local;
    private int var_index_modificar_remoto;

    /// <summary>
    /// Only 1 and 3 are acted on here; any other value keeps the designer size and skips both
    /// loading branches in evento_shown.
    /// </summary>
    private int var_operacion;

    /// <summary>
    /// These stay 0 unless the matching parallel search table has rows when the form is shown in
    /// operation 3.
    /// </summary>
    private int var_nro_asiento_paralelo_local_modif;
    private int var_nro_asiento_paralelo_remoto_modif;

    /// <summary>
    /// Working tables that the grids edit, kept apart from the search tables below.
    /// </summary>
    private DataTable obj_datatable_asientos_principal;
    private DataTable obj_datatable_asientos_local;
    private DataTable obj_datatable_asientos_remoto;

    /// <summary>
    /// Filled by the caller through the public properties; in operation 3 their rows are merged
    /// into the working tables.
    /// </summary>
    private DataTable obj_datatable_asientos_busqueda_principal;
    private DataTable obj_datatable_asientos_busqueda_paralelo_local;
    private DataTable obj_datatable_asientos_busqueda_paralelo_remoto;

    private DataTable obj_datatable_elementos_borrar_paralelo_local;
    private DataTable obj_datatable_elementos_borrar_paralelo_remoto;

    private RadPageView page_asientos = new RadPageView();
    private RadPageViewPage subpagina_asiento_principal = new RadPageViewPage();
    private RadPageViewPage subpagina_asiento_paralelo_local = new RadPageViewPage();
    private RadPageViewPage subpagina_asiento_paralelo_remoto = new RadPageViewPage();

    private RadDateTimePicker txt_fecha_asiento = new RadDateTimePicker();
    private RadSpinEditor txt_tipo_cambio = new RadSpinEditor();
    private RadDropDownList drop_tipo_asiento = new RadDropDownList();
    private RadSpinEditor txt_numero_cuenta = new RadSpinEditor();
    private RadTextBox txt_detalle_cuenta = new RadTextBox();
    private RadTextBox txt_detalle_moneda = new RadTextBox();
    private RadTextBox txt_descripcion = new RadTextBox();
    private RadSpinEditor txt_cantidad = new RadSpinEditor();
    private RadSpinEditor txt_debito = new RadSpinEditor();
    private RadSpinEditor txt_credito = new RadSpinEditor();
    private RadGridView grd_asientos_principal = new RadGridView();
    private RadButton cmd_agregar = new RadButton();
    private RadButton cmd_borrar = new RadButton();
    private RadButton cmd_modificar = new RadButton();
    private RadButton cmd_acepta_modif = new RadButton();
    private RadButton cmd_cancelar_modif = new RadButton();
    private RadButton cmd_buscar_cuenta = new RadButton();

    private RadDateTimePicker txt_fecha_asiento_local = new RadDateTimePicker();
    private RadSpinEditor txt_tipo_cambio_local = new RadSpinEditor();
    private RadSpinEditor txt_numero_cuenta_local = new RadSpinEditor();
    private RadTextBox txt_detalle_cuenta_local = new RadTextBox();
    private RadTextBox txt_detalle_moneda_local = new RadTextBox();
    private RadTextBox txt_descripcion_local = new RadTextBox();
    private RadSpinEditor txt_cantidad_local = new RadSpinEditor();
    private RadSpinEditor txt_debito_local = new RadSpinEditor();
    private RadSpinEditor txt_credito_local = new RadSpinEditor();
    private RadGridView grd_asientos_local = new RadGridView();
    private RadButton cmd_agregar_local = new RadButton();
    private RadButton cmd_borrar_local = new RadButton();
    private RadButton cmd_modificar_local = new RadButton();
    private RadButton cmd_acepta_modif_local = new RadButton();
    private RadButton cmd_cancelar_modif_local = new RadButton();
    private RadButton cmd_buscar_cuenta_local = new RadButton();

    private RadDateTimePicker txt_fecha_asiento_remoto = new RadDateTimePicker();
    private RadSpinEditor txt_tipo_cambio_remoto = new RadSpinEditor();
    private RadSpinEditor txt_numero_cuenta_remoto = new RadSpinEditor();
    private RadTextBox txt_detalle_cuenta_remoto = new RadTextBox();
    private RadTextBox txt_detalle_moneda_remoto = new RadTextBox();
    private RadTextBox txt_descripcion_remoto = new RadTextBox();
    private RadSpinEditor txt_cantidad_remoto = new RadSpinEditor();
    private RadSpinEditor txt_debito_remoto = new RadSpinEditor();
    private RadSpinEditor txt_credito_remoto = new RadSpinEditor();
    private RadGridView grd_asientos_remoto = new RadGridView();
    private RadButton cmd_agregar_remoto = new RadButton();
    private RadButton cmd_borrar_remoto = new RadButton();
    private RadButton cmd_modificar_remoto = new RadButton();
    private RadButton cmd_acepta_modif_remoto = new RadButton();
    private RadButton cmd_cancelar_modif_remoto = new RadButton();
    private RadButton cmd_buscar_cuenta_remoto = new RadButton();

    private RadButton cmd_aceptar = new RadButton();
    private RadSpinEditor txt_total_debitos = new RadSpinEditor();
    private RadSpinEditor txt_total_creditos = new RadSpinEditor();
    private RadButton cmd_adjuntar_comprobante = new RadButton();
    private RadTextBox txt_archivo_adjuntar = new RadTextBox();
    private RadButton cmd_limpiar_comprobante_adjunto = new RadButton();

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Must hold at least one row before an operation 3 form is shown, because
    /// carga_datos_para_modificacion reads Rows[0]; the constructor's empty table would make that
    /// throw.
    /// </summary>
    public DataTable Datatable_asientos_busqueda_principal
    {
        get { return obj_datatable_asientos_busqueda_principal; }
        set { obj_datatable_asientos_busqueda_principal = value; }
    }

    public DataTable Datatable_asientos_busqueda_paralelo_local
    {
        get { return obj_datatable_asientos_busqueda_paralelo_local; }
        set { obj_datatable_asientos_busqueda_paralelo_local = value; }
    }

    public DataTable Datatable_asientos_busqueda_paralelo_remoto
    {
        get { return obj_datatable_asientos_busqueda_paralelo_remoto; }
        set { obj_datatable_asientos_busqueda_paralelo_remoto = value; }
    }

    /// <summary>
    /// Starts as true in the constructor.
    /// </summary>
    public Boolean Salir
    {
        get { return var_salir; }
        set { var_salir = value; }
    }

    public galtenix_modificacion_asientos_contables(int par_operacion, string par_id_grupo_comprobantes, string par_pto_vta_orden_pago, string par_nro_orden_pago, string par_nro_efectivizacion, decimal par_importe_maximo_total_asiento,
                                                int[] par_nro_cuenta_agregar_auto, string[] par_descripcion_movimiento_auto, int[] par_debito_credito, decimal[] par_importe_movimiento, SqlCommand par_sql_command)
    {
        funciones_publicas = new funciones_publicas();
        numeracion_asientos = new numeracion_asientos();

        var_tab_index = 0;

        var_arriba = 10;
        var_cod_moneda = 0;
        var_cod_moneda_local = 0;
        var_cod_moneda_remoto = 0;
        var_asiento_paralelo_local = false;
        var_asiento_paralelo_remoto = 0;
        var_tipo_asiento_paralelo = "";

        var_salir = true;

        var_id_grupo_comprobantes = "";
        var_pto_vta_orden_pago = "";
        var_nro_orden_pago = "";
        var_nro_efectivizacion = "";

        var_importe_maximo_total_asiento = 0;

        // Placeholders only; the caller's arrays replace them further down.
        var_nro_cuenta_agregar_auto   = new int[100];
        var_descripcion_movimiento_auto = new string[100];
        var_debito_credito = new int[100];
        var_importe_movimiento = new decimal[100];

        var_index_modificar = -1;
        var_index_modificar_local = -1;
        var_index_modificar_remoto = -1;

        var_operacion = 0;

        var_nro_asiento_paralelo_local_modif = 0;
        var_nro_asiento_paralelo_remoto_modif = 0;

        obj_datatable_asientos_principal = new DataTable();
        obj_datatable_asientos_local = new DataTable();
        obj_datatable_asientos_remoto = new DataTable();

        obj_datatable_asientos_busqueda_principal = new DataTable();
        obj_datatable_asientos_busqueda_paralelo_local = new DataTable();
        obj_datatable_asientos_busqueda_paralelo_remoto = new DataTable();

        obj_datatable_elementos_borrar_paralelo_local = new DataTable();
        obj_datatable_elementos_borrar_paralelo_remoto = new DataTable();

        // Designer controls are built only after every field has its default, and before the
        // handlers and shared form properties are applied.
        InitializeComponent();

        ((Form)this).Shown += evento_shown;

        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(Form1_FormClosing);

        funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);

        var_sql_command = par_sql_command;

        var_operacion = par_operacion;

        // Trim is called on each string argument, so a null one throws here and the form is never
        // created.
        var_id_grupo_comprobantes = par_id_grupo_comprobantes.Trim();
        var_pto_vta_orden_pago = par_pto_vta_orden_pago.Trim();
        var_nro_orden_pago = par_nro_orden_pago.Trim();
        var_nro_efectivizacion = par_nro_efectivizacion.Trim();

        var_importe_maximo_total_asiento = par_importe_maximo_total_asiento;

        var_nro_cuenta_agregar_auto = par_nro_cuenta_agregar_auto;
        var_descripcion_movimiento_auto = par_descripcion_movimiento_auto;
        var_debito_credito = par_debito_credito;
        var_importe_movimiento = par_importe_movimiento;

        // Operation 1 gets a taller window than operation 3 (740 against 690 pixels, both 1020
        // wide).
        if (var_operacion == 1)
            ((Form)this).Size = new Size(1020, 740);

        if (var_operacion == 3)
            ((Form)this).Size = new Size(1020, 690);

        crea_objetos_asiento_principal();
    }

    private void evento_shown(System.Object sender, System.EventArgs e)
    {
        try
        {
            // Runs first on every show, before any table is merged or bound.
            crea_campos_datatable_asientos();

            if (var_operacion == 1)
            {
                if (var_importe_maximo_total_asiento == 0)
                    Text = "Galtenix de asientos contables";
                else
                    Text = "Galtenix de asientos contables - el importe permitido para el asiento es: " + var_importe_maximo_total_asiento.ToString("#,##0.00").Trim();
            
                // A caller with no automatic movements must put 0 or less in slot 0. A null or
                // empty array throws here instead, and the catch below reports it.
                if (var_nro_cuenta_agregar_auto[0] > 0)
                {
                    agrega_movimiento_automatico_al_asiento();

                    // The date is locked once automatic movements have been added.
                    txt_fecha_asiento.Enabled = false;
                }

                // Bound after the automatic movements are added, so the grid opens already showing
                // them.
                grd_asientos_principal.DataSource = obj_datatable_asientos_principal;
            }

            if (var_operacion == 3)
            {
                if (var_importe_maximo_total_asiento == 0)
                    Text = "Modificacion de asientos contables";
                else
                    Text = "Modificacion de asientos contables - el importe permitido para el asiento es: " + var_importe_maximo_total_asiento.ToString("#,##0.00").Trim();

                carga_datos_para_modificacion();

                // In modification the entry type and all three dates are read-only.
                drop_tipo_asiento.Enabled   = false;
                txt_fecha_asiento.Enabled   = false;

                txt_fecha_asiento_local.Enabled = false;
                txt_fecha_asiento_remoto.Enabled = false;

                // Rows[0] of each parallel search table supplies the entry number kept for the
                // modification; the number stays 0 when that table is empty.
                if (obj_datatable_asientos_busqueda_paralelo_local.Rows.Count > 0)
                    var_nro_asiento_paralelo_local_modif = Convert.ToInt32(obj_datatable_asientos_busqueda_paralelo_local.Rows[0]["numero_asiento"]);

                if (obj_datatable_asientos_busqueda_paralelo_remoto.Rows.Count > 0)
                    var_nro_asiento_paralelo_remoto_modif = Convert.ToInt32(obj_datatable_asientos_busqueda_paralelo_remoto.Rows[0]["numero_asiento"]);
            }

            // Attached only after loading, so page switches made before this point never reach
            // click_en_subpagina.
            page_asientos.SelectedPageChanged += new EventHandler(click_en_subpagina);

            txt_fecha_asiento.Focus();

            // Centring comes after the constructor's resize and the loading above, so it uses the
            // final window size.
            CenterToScreen();
        }
        catch (Exception f)
        {
            funciones_publicas.mensaje_error(f.Message, "");
        }
    }



    private void carga_datos_para_modificacion()
    {
        try
        {
            // Merge copies the search rows into the working table, so grid edits change the
            // working table and leave the caller's search table as it was.
            obj_datatable_asientos_principal.Merge(obj_datatable_asientos_busqueda_principal);

            grd_asientos_principal.DataSource = obj_datatable_asientos_principal;

            // Date and type come from the first principal row. An empty search table throws here,
            // which skips the parallel pages and the totals.
            txt_fecha_asiento.Value = Convert.ToDateTime(obj_datatable_asientos_principal.Rows[0]["fecha_asiento"]);

            // Kept as the column's string and converted to int for the dropdown; a non-numeric
            // value throws a FormatException.
            var_tipo_asiento_paralelo = obj_datatable_asientos_principal.Rows[0]["tipo_asiento"].ToString();

            drop_tipo_asiento.SelectedValue = Convert.ToInt32(var_tipo_asiento_paralelo);

            if (obj_datatable_asientos_busqueda_paralelo_local.Rows.Count > 0)
            {
                obj_datatable_asientos_local.Merge(obj_datatable_asientos_busqueda_paralelo_local);

                // The local page is filled only when verifica_asiento_paralelos returns 1.
                // Otherwise the rows are still merged into obj_datatable_asientos_local, but no
                // grid or date shows them.
                if (verifica_asiento_paralelos(var_tipo_asiento_paralelo) == 1)
                {
                    // This grid is bound to the search table itself, not to the merged working
                    // copy.
                    grd_asientos_local.DataSource = obj_datatable_asientos_busqueda_paralelo_local;

                    txt_fecha_asiento_local.Value  = Convert.ToDateTime(obj_datatable_asientos_busqueda_paralelo_local.Rows[0]["fecha_asiento"]);

                }
            }

            if (obj_datatable_asientos_busqueda_paralelo_remoto.Rows.Count > 0)
            {
                obj_datatable_asientos_remoto.Merge(obj_datatable_asientos_busqueda_paralelo_remoto);

                // The remote page uses the same test, but is filled only when the result is 2.
                if (verifica_asiento_paralelos(var_tipo_asiento_paralelo) == 2)
                {
                    grd_asientos_remoto.DataSource = obj_datatable_asientos_busqueda_paralelo_remoto;

                    txt_fecha_asiento_remoto.Value = Convert.ToDateTime(obj_datatable_asientos_busqueda_paralelo_remoto.Rows[0]["fecha_asiento"]);
                }
            }

            // Totals are computed once, after the principal table and any parallel tables are
            // loaded.
            calcula_totales();
        }
        catch (Exception f)
        {
            funciones_publicas.mensaje_error(f.Message, "");
        }
    }
}
}
