/*
 * Looks up one ledger account by its numeric code for a given company and the current fiscal year,
 * and exposes the result through properties. consultar first resets every output, checks the
 * code's length and tail, and splits it into five level segments. It then runs five queries on one
 * connection, one for each level from 0 to 4. If all five levels are found, it joins their
 * descriptions into a path and fills the currency and parallel-entry settings from the deepest
 * level. Any validation failure or missing level leaves the outputs at their empty defaults with a
 * message in Error.
 */
using System;
using System.Linq;
using System.Data.SqlClient;

namespace obdazoidad
{
class consulta_cuenta_contable_por_codigo
{
    /// <summary>
    /// Full description path of the account, one description per level from 0 to 4, joined with " -
    /// ".
    /// </summary>
    private string detalle;
    /// <summary>
    /// Description of the level-4 account alone, without its ancestors.
    /// </summary>
    private string detalle_ultimo_nivel;
    /// <summary>
    /// Currency code stored on the level-4 account row; 0 when nothing was found.
    /// </summary>
    private int cod_moneda;
    private string det_moneda;
    /// <summary>
    /// Currency rate taken from the joined currency row; 0 when no currency row matches.
    /// </summary>
    private decimal cotizacion;
    private bool var_moneda_local;
    /// <summary>
    /// Parallel-entry settings copied from the level-4 account row; they are filled only when every
    /// level was found.
    /// </summary>
    private bool var_empresa_local;
    private int var_cod_empresa_remota;
    private string var_cod_tipo_asiento;
    /// <summary>
    /// Empty after a successful lookup; otherwise holds the validation or not-found message that
    /// callers should check.
    /// </summary>
    private string var_error;
    /// <summary>
    /// Shared helper that reads configuration values, opens connections and turns query text into
    /// DataTables.
    /// </summary>
    funciones_publicas funciones_publicas;

    public string Detalle
    {
        get { return detalle; }
        set { detalle = value; }
    }

    public string Detalle_ultimo_nivel
    {
        get { return detalle_ultimo_nivel; }
        set { detalle_ultimo_nivel = value; }
    }

    public int Cod_moneda
    {
        get { return cod_moneda; }
        set { cod_moneda = value; }
    }

    public string Det_moneda
    {
        get { return det_moneda; }
        set { det_moneda = value; }
    }

    public decimal Cotizacion
    {
        get { return cotizacion; }
        set { cotizacion = value; }
    }

    public bool Moneda_local
    {
        get { return var_moneda_local; }
        set { var_moneda_local = value; }
    }

    public bool Asientos_paralelos_empresa_local
    {
        get { return var_empresa_local; }
        set { var_empresa_local = value; }
    }

    public int Asientos_paralelos_cod_empresa_remota
    {
        get { return var_cod_empresa_remota; }
        set { var_cod_empresa_remota = value; }
    }

    public string Asientos_paralelos_tipo_asiento
    {
        get { return var_cod_tipo_asiento; }
        set { var_cod_tipo_asiento = value; }
    }

    /// <summary>
    /// A zero or negative account code resets all outputs but leaves this empty, so an empty Error
    /// alone does not mean an account was found.
    /// </summary>
    public string Error
    {
        get { return var_error; }
        set { var_error = value; }
    }

    /// <summary>
    /// Starts with the same empty defaults that consultar restores at the start of every call.
    /// </summary>
    public consulta_cuenta_contable_por_codigo()
    {
        detalle = "";
        detalle_ultimo_nivel = "";
        cod_moneda = 0;
        det_moneda = "";
        cotizacion = 0;
        var_moneda_local = false;
        var_empresa_local = false;
        var_cod_empresa_remota = 0;
        var_cod_tipo_asiento = "";
        var_error = "";

        funciones_publicas = new funciones_publicas();
    }

    /// <summary>
    /// Reports its results through the properties instead of a return value; par_coneccion_sql may
    /// be null, and then the method opens and closes its own connection.
    /// </summary>
    public void consultar(string par_nro_cuenta, string par_empresa, SqlConnection par_coneccion_sql)
    {
        // The reset comes first, so values from an earlier call never leak into a failed lookup.
        this.Detalle = "";
        this.Detalle_ultimo_nivel = "";
        this.Cod_moneda = 0;
        this.Det_moneda = "";
        this.Cotizacion = 0;
        this.Moneda_local = false;
        this.Asientos_paralelos_empresa_local = false;
        this.Asientos_paralelos_cod_empresa_remota = 0;
        this.Asientos_paralelos_tipo_asiento = "";
        this.Error = "";

        // Convert.ToInt32 throws on non-numeric text, so the code must be all digits; a value of 0
        // or below skips the lookup and leaves every output at its reset value.
        if (Convert.ToInt32(par_nro_cuenta) > 0)
        {
            // Codes shorter than 5 characters are rejected here, before any query runs.
            if (par_nro_cuenta.Length < 5)
            {
                this.Detalle = "";
                this.Detalle_ultimo_nivel = "";
                this.Cod_moneda = 0;
                this.Det_moneda = "";
                this.Cotizacion = 0;
                this.Moneda_local = false;
                this.Asientos_paralelos_empresa_local = false;
                this.Asientos_paralelos_cod_empresa_remota = 0;
                this.Asientos_paralelos_tipo_asiento = "";
                this.Error = "El Código de cuenta ingresado debe contener como mínimo 6 caracteres";
            }
            else if (par_nro_cuenta.Length > 7)
            {
                // Codes longer than 7 characters get the maximum-length message; at this point
                // only lengths 5, 6 and 7 remain.
                this.Detalle = "";
                this.Detalle_ultimo_nivel = "";
                this.Cod_moneda = 0;
                this.Det_moneda = "";
                this.Cotizacion = 0;
                this.Moneda_local = false;
                this.Asientos_paralelos_empresa_local = false;
                this.Asientos_paralelos_cod_empresa_remota = 0;
                this.Asientos_paralelos_tipo_asiento = "";
                this.Error = "El Código de cuenta ingresado debe contener como máximo 7 caracteres";
            }
            else
            {
                // The first four characters become one-digit segments for levels 0 to 3, and
                // whatever is left from index 4 becomes the level-4 segment. For example,
                // "1120305" splits into 1, 1, 2, 0 and "305".
                var var_codigo_0 = ""; var var_codigo_1 = ""; var var_codigo_2 = ""; var var_codigo_3 = ""; var var_codigo_4 = "";

                if (par_nro_cuenta.Length == 5)
                {
                    // A level-4 segment that is all zeros, such as "11200", cannot name a level-4
                    // account, so the method returns early with the not-found message.
                    if (Convert.ToInt32(par_nro_cuenta.Substring(4, 1)) == 0)
                    {
                        this.Detalle = "";
                        this.Cod_moneda = 0;
                        this.Det_moneda = "";
                        this.Cotizacion = 0;
                        this.Moneda_local = false;
                        this.Asientos_paralelos_empresa_local = false;
                        this.Asientos_paralelos_cod_empresa_remota = 0;
                        this.Asientos_paralelos_tipo_asiento = "";
                        this.Error = "No se encontraron cuenta contables con el código ingresado";
                        return;
                    }
                    var_codigo_0 = par_nro_cuenta.Substring(0, 1);
                    var_codigo_1 = par_nro_cuenta.Substring(1, 1);
                    var_codigo_2 = par_nro_cuenta.Substring(2, 1);
                    var_codigo_3 = par_nro_cuenta.Substring(3, 1);
                    var_codigo_4 = par_nro_cuenta.Substring(4, 1);
                }
                if (par_nro_cuenta.Length == 6)
                {
                    // For 6-character codes, the level-4 segment is the last two digits; "112000"
                    // is rejected because "00" parses to 0.
                    if (Convert.ToInt32(par_nro_cuenta.Substring(4, 2)) == 0)
                    {
                        this.Detalle = "";
                        this.Detalle_ultimo_nivel = "";
                        this.Cod_moneda = 0;
                        this.Det_moneda = "";
                        this.Cotizacion = 0;
                        this.Moneda_local = false;
                        this.Asientos_paralelos_empresa_local = false;
                        this.Asientos_paralelos_cod_empresa_remota = 0;
                        this.Asientos_paralelos_tipo_asiento = "";
                        this.Error = "No se encontraron cuenta contables con el código ingresado";
                        return;
                    }
                    var_codigo_0 = par_nro_cuenta.Substring(0, 1);
                    var_codigo_1 = par_nro_cuenta.Substring(1, 1);
                    var_codigo_2 = par_nro_cuenta.Substring(2, 1);
                    var_codigo_3 = par_nro_cuenta.Substring(3, 1);
                    var_codigo_4 = par_nro_cuenta.Substring(4, 2);
                }
                if (par_nro_cuenta.Length == 7)
                {
                    // For 7-character codes, the level-4 segment is the last three digits, so
                    // "1120007" keeps "007" and passes this check.
                    if (Convert.ToInt32(par_nro_cuenta.Substring(4, 3)) == 0)
                    {
                        this.Detalle = "";
                        this.Detalle_ultimo_nivel = "";
                        this.Cod_moneda = 0;
                        this.Det_moneda = "";
                        this.Cotizacion = 0;
                        this.Moneda_local = false;
                        this.Asientos_paralelos_empresa_local = false;
                        this.Asientos_paralelos_cod_empresa_remota = 0;
                        this.Asientos_paralelos_tipo_asiento = "";
                        this.Error = "No se encontraron cuenta contables con el código ingresado";
                        return;
                    }
                    var_codigo_0 = par_nro_cuenta.Substring(0, 1);
                    var_codigo_1 = par_nro_cuenta.Substring(1, 1);
                    var_codigo_2 = par_nro_cuenta.Substring(2, 1);
                    var_codigo_3 = par_nro_cuenta.Substring(3, 1);
                    var_codigo_4 = par_nro_cuenta.Substring(4, 3);
                }

                int var_empresa_numero;
                // Only a value that parses as an integer reaches the SQL text; anything else turns
                // into company 0, which then matches no account rows.
                string var_empresa = int.TryParse(par_empresa.Trim(), out var_empresa_numero) ? var_empresa_numero.ToString() : "0";

                // Level-0 query: it switches to the configured main database and left-joins the
                // currency table from the configured complements database. It filters by company,
                // the global fiscal year, the first segment and nivel 0.
                string var_cons_nivel_0 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").Trim().ToString() + " "
                + "select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.detalle as det_moneda, "
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.cotizacion as cotizacion, "
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.local as local from plan_cuentas "
                + "left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas "
                + "on " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.codigo = plan_cuentas.moneda "
                + "where plan_cuentas.empresa = " + var_empresa + " "
                + "and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " "
                + "and plan_cuentas.codigo_0 = " + var_codigo_0 + " "
                + "and plan_cuentas.nivel = 0";

                // Level-1 query; unlike the others it does not select the local column, which is
                // read only from the level-4 result.
                string var_cons_nivel_1 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").Trim().ToString() + " "
                + "select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.detalle as det_moneda, "
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.cotizacion as cotizacion from plan_cuentas "
                + "left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas "
                + "on " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.codigo = plan_cuentas.moneda "
                + "where plan_cuentas.empresa = " + var_empresa + " "
                + "and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " "
                + "and plan_cuentas.codigo_0 = " + var_codigo_0 + " and plan_cuentas.codigo_1 = " + var_codigo_1 + " and nivel = 1";

                // Level-2 query, matching the first three segments.
                string var_cons_nivel_2 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").Trim().ToString() + " "
                + "select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.detalle as det_moneda, "
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.cotizacion as cotizacion, "
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.local as local from plan_cuentas "
                + "left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas "
                + "on " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.codigo = plan_cuentas.moneda "
                + "where plan_cuentas.empresa = " + var_empresa + " "
                + "and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " "
                + "and plan_cuentas.codigo_0 = " + var_codigo_0 + " and plan_cuentas.codigo_1 = " + var_codigo_1
                + " and plan_cuentas.codigo_2 = " + var_codigo_2 + " and plan_cuentas.nivel = 2";

                // Level-3 query, matching the first four segments.
                string var_cons_nivel_3 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").Trim().ToString() + " "
                + "select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.detalle as det_moneda,"
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.cotizacion as cotizacion, "
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.local as local from plan_cuentas "
                + "left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas "
                + "on " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.codigo = plan_cuentas.moneda "
                + "where plan_cuentas.empresa = " + var_empresa + " "
                + "and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " "
                + "and plan_cuentas.codigo_0 = " + var_codigo_0 + " and plan_cuentas.codigo_1 = " + var_codigo_1 + " and plan_cuentas.codigo_2 = " + var_codigo_2 + " "
                + "and plan_cuentas.codigo_3 = " + var_codigo_3 + " and plan_cuentas.nivel = 3";

                // Level-4 query, matching all five segments; only this row supplies the currency
                // and parallel-entry values.
                string var_cons = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").Trim().ToString() + " "
                + "select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.detalle as det_moneda, "
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.cotizacion as cotizacion, "
                + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.local as local from plan_cuentas "
                + "left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas "
                + "on " + funciones_publicas.lee_configuracion_sistema("base_complementos").Trim().ToString() + "..monedas.codigo = plan_cuentas.moneda "
                + "where plan_cuentas.empresa = " + var_empresa + " "
                + "and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " "
                + "and plan_cuentas.codigo_0 = " + var_codigo_0 + " and plan_cuentas.codigo_1 = " + var_codigo_1 + " "
                + "and plan_cuentas.codigo_2 = " + var_codigo_2 + " and plan_cuentas.codigo_3 = " + var_codigo_3 + " "
                + "and plan_cuentas.codigo_4 = " + var_codigo_4 + " and plan_cuentas.nivel = 4";

                // Connection ownership: a connection passed in by the caller is borrowed and left
                // open, while a missing one is opened here and closed after the queries.
                SqlConnection cls_con_2 = new SqlConnection();
                if (par_coneccion_sql == null)
                {
                    cls_con_2 = funciones_publicas.abre_sql(false, "", "");
                }
                else
                {
                    cls_con_2 = par_coneccion_sql;
                }

                // The five queries run one after another on the same connection, before it can be
                // closed below.
                System.Data.DataTable tabla_con_0 = funciones_publicas.libcon1_a_datatable(cls_con_2, var_cons_nivel_0, false);
                System.Data.DataTable tabla_con_1 = funciones_publicas.libcon1_a_datatable(cls_con_2, var_cons_nivel_1, false);
                System.Data.DataTable tabla_con_2 = funciones_publicas.libcon1_a_datatable(cls_con_2, var_cons_nivel_2, false);
                System.Data.DataTable tabla_con_3 = funciones_publicas.libcon1_a_datatable(cls_con_2, var_cons_nivel_3, false);
                System.Data.DataTable tabla_con = funciones_publicas.libcon1_a_datatable(cls_con_2, var_cons, false);

                // Only the connection this method opened is closed; the caller's connection stays
                // open for further use.
                if (par_coneccion_sql == null)
                {
                    cls_con_2.Close();
                }

                // A row must exist at every level. If a level-4 row exists but any ancestor level
                // is missing, the lookup still counts as not found.
                if (tabla_con_0.Rows.Count > 0 && tabla_con_1.Rows.Count > 0 && tabla_con_2.Rows.Count > 0 && tabla_con_3.Rows.Count > 0 && tabla_con.Rows.Count > 0)
                {
                    // With level descriptions A, B, C, D and E, Detalle becomes "A - B - C - D -
                    // E", and Detalle_ultimo_nivel below becomes "E".
                    this.Detalle = tabla_con_0.Rows[0]["descripcion"].ToString().Trim()
                    + " - " + tabla_con_1.Rows[0]["descripcion"].ToString().Trim()
                    + " - " + tabla_con_2.Rows[0]["descripcion"].ToString().Trim()
                    + " - " + tabla_con_3.Rows[0]["descripcion"].ToString().Trim()
                    + " - " + tabla_con.Rows[0]["descripcion"].ToString().Trim();

                    this.Detalle_ultimo_nivel = tabla_con.Rows[0]["descripcion"].ToString().Trim();
                    // Because of the left join, det_moneda, cotizacion and local are DBNull when
                    // no currency matches, and those outputs then keep their empty defaults.
                    this.Cod_moneda = Convert.ToInt32(tabla_con.Rows[0]["moneda"]);
                    this.Det_moneda = tabla_con.Rows[0]["det_moneda"].ToString().Trim();
                    this.Cotizacion = tabla_con.Rows[0]["cotizacion"] == DBNull.Value ? 0 : Convert.ToDecimal(tabla_con.Rows[0]["cotizacion"]);
                    this.Moneda_local = tabla_con.Rows[0]["local"] == DBNull.Value ? false : Convert.ToBoolean(tabla_con.Rows[0]["local"]);
                    // These three values come from plan_cuentas itself, not from the left join, so
                    // they are converted without the DBNull check that the currency columns use.
                    this.Asientos_paralelos_empresa_local = Convert.ToBoolean(tabla_con.Rows[0]["empresa_local_asiento_paralelo"]);
                    this.Asientos_paralelos_cod_empresa_remota = Convert.ToInt32(tabla_con.Rows[0]["empresa_destino_asiento_paralelo"]);
                    this.Asientos_paralelos_tipo_asiento = tabla_con.Rows[0]["asientos_paralelos_tipo"].ToString().Trim();
                }
                else
                {
                    // Reached when any level query returned no rows; all outputs are cleared again
                    // and Error gets the not-found message.
                    this.Detalle = "";
                    this.Detalle_ultimo_nivel = "";
                    this.Cod_moneda = 0;
                    this.Det_moneda = "";
                    this.Cotizacion = 0;
                    this.Moneda_local = false;
                    this.Asientos_paralelos_empresa_local = false;
                    this.Asientos_paralelos_cod_empresa_remota = 0;
                    this.Asientos_paralelos_tipo_asiento = "";
                    this.Error = "No se encontraron cuenta contables con el código ingresado";
                }
            }
        }
    }
}
}
