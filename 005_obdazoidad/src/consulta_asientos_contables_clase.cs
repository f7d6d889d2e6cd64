/*
 * Reads accounting journal entries from SQL Server and returns them as DataTables, with each
 * line's account shown as a dash-joined path of chart-of-accounts descriptions. Every query starts
 * with "use" and the database name read from configuration, and is run either on an open
 * connection or on a command, which may be inside a transaction. For one entry, five queries share
 * the same filters and the same order by id_movimiento. Four of them look up the chart rows for
 * the account number's first 1, 2, 3 and 4 digits padded with zeros, and one fetches the full line
 * detail. The tables are then paired row by row. relacion finds the link row for a main entry, and
 * paralelo_local and paralelo_remoto read the year, company, type, month and number of the
 * parallel entries from that row's first record.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Windows;
using Telerik.WinControls;
using Telerik.WinControls.UI;


namespace obdazoidad
{
/// <summary>
/// Loads journal entries from the accounting database named by the "base_obdazoidad" setting, for
/// the current fiscal year and company held in Globales. Each entry line gets a full account path
/// built from the chart of accounts. The class also reads the links between a main entry and its
/// parallel entries, and loads the parallel entries for the local and the remote company.
/// </summary>
class consulta_asientos_contables_clase
{

    /// <summary>
    /// Helper shared by all methods: it reads configuration values, runs queries into DataTables
    /// and shows information and error messages. The constructor sets it, so every method depends
    /// on it being non-null.
    /// </summary>
    funciones_publicas funciones_publicas;


    public consulta_asientos_contables_clase()
    {
        funciones_publicas = new funciones_publicas();
    }


    /// <summary>
    /// Turns integer text into its canonical invariant form so only integer text is joined into the
    /// SQL strings. NumberStyles.Integer allows surrounding spaces and a leading sign, so " 007 "
    /// becomes "7" and "-3" stays "-3". "1.5" throws FormatException, a value outside the long
    /// range throws OverflowException, and null throws ArgumentNullException.
    /// </summary>
    private static string numero_sql(string par_valor)
    {
        return long.Parse(par_valor, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
    }


    /// <summary>
    /// Returns every column of the link rows for one main entry, for the fiscal year and company in
    /// Globales. Its output is what paralelo_local and paralelo_remoto expect as input. The method
    /// has no try block, so a bad number text or a query error reaches the caller as an exception.
    /// </summary>
    public DataTable relacion(SqlConnection par_coneccion_sql, SqlCommand par_obj_sql_command, string var_numero_asiento_principal, string var_tipo_asiento_principal, string var_mes_asiento_principal)
    {
        // Normalising first means a parse failure throws before any SQL is built or sent.
        var_numero_asiento_principal = numero_sql(var_numero_asiento_principal);
        var_tipo_asiento_principal = numero_sql(var_tipo_asiento_principal);
        var_mes_asiento_principal = numero_sql(var_mes_asiento_principal);

        string var_comando_sql;//variable tipo string donde obtenigo el comando sql
        // The link is matched on the month of fecha_asiento_principal as well as on number and
        // type, so the same entry number in another month of the year does not match.
        var_comando_sql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select relacion_asiento_principal_paralelos.*  from relacion_asiento_principal_paralelos where relacion_asiento_principal_paralelos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and relacion_asiento_principal_paralelos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and relacion_asiento_principal_paralelos.numero_asiento_principal = " + var_numero_asiento_principal + " and relacion_asiento_principal_paralelos.tipo_asiento = " + var_tipo_asiento_principal + " and month(relacion_asiento_principal_paralelos.fecha_asiento_principal) = " + var_mes_asiento_principal + "";

        DataTable MyDataTable = null; //obtengo el datatable con los datos

        // If both a connection and a command are passed, the command's result overwrites this one.
        // If neither is passed, the method returns null.
        if (par_coneccion_sql != null)
        {
            MyDataTable = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql, true);
        }

        if (par_obj_sql_command != null)
        {
            MyDataTable = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql);
        }

        return MyDataTable;
    }


    /// <summary>
    /// Loads one entry's lines with their account paths. It returns null when a level query finds
    /// nothing or when any exception occurs, and an error message is shown only in the second case.
    /// A callers therefore gets null both for "not found" and for "failed".
    /// </summary>
    public DataTable principal(SqlConnection par_coneccion_sql, SqlCommand par_obj_sql_command, string par_numero_asiento, string par_tipo_asiento, string par_mes_asiento)
    {

        try //intento de acceso
        {
            // These run inside the try block, so invalid number text is reported by the catch
            // below instead of escaping.
            par_numero_asiento = numero_sql(par_numero_asiento);
            par_tipo_asiento = numero_sql(par_tipo_asiento);
            par_mes_asiento = numero_sql(par_mes_asiento);

            string var_sql;//variable tipo string donde obtenigo el comando sql
            string var_condicion_mes = "";

            // A month of 0 leaves out the month filter, so every line with this number and type in
            // the whole fiscal year is returned. A value that fits in long but not in int makes
            // Convert.ToInt32 throw, and the catch handles it.
            if (Convert.ToInt32(par_mes_asiento) != 0)
            {
                var_condicion_mes = "month(asientos.fecha_asiento) = " + par_mes_asiento + " and ";
            }

            // Level 1 lookup. For account 12345, substring(...,1,1) + '0000' gives '10000'. This
            // is compared with the chart row whose codigo_0..codigo_4 concatenate to that text.
            // codigo_4 is cast to char(3), so a one-digit value gets trailing spaces, and SQL
            // Server ignores trailing spaces when it compares char values.
            string var_sql_1 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_ejercicio, asientos.id_movimiento, asientos.anulado, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 1) + '0000' where " + var_condicion_mes + "asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.numero_asiento = " + par_numero_asiento + " and asientos.tipo_asiento = " + par_tipo_asiento + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " order by asientos.id_movimiento ";

            // Level 2: for account 12345 the key is '12' + '000' = '12000'.
            string var_sql_2 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_ejercicio, asientos.id_movimiento, asientos.anulado, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 2) + '000' where " + var_condicion_mes + "asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.numero_asiento = " + par_numero_asiento + " and asientos.tipo_asiento = " + par_tipo_asiento + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " order by asientos.id_movimiento ";

            // Level 3: for account 12345 the key is '123' + '00' = '12300'.
            string var_sql_3 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_ejercicio, asientos.id_movimiento, asientos.anulado, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 3) + '00' where " + var_condicion_mes + "asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.numero_asiento = " + par_numero_asiento + " and asientos.tipo_asiento = " + par_tipo_asiento + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " order by asientos.id_movimiento ";


            // Level 4: for account 12345 the key is '1234' + '0' = '12340'.
            string var_sql_4 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_ejercicio, asientos.id_movimiento, asientos.anulado, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 4) + '0' where " + var_condicion_mes + "asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.numero_asiento = " + par_numero_asiento + " and asientos.tipo_asiento = " + par_tipo_asiento + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " order by asientos.id_movimiento ";


            // Detail query. The chart row is matched when its concatenated code, cast to int,
            // equals numero_cuenta exactly. Tables from the base_complementos database are named
            // as "database..table". det_moneda and cotizacion come from the chart account's
            // currency (plan_cuentas.moneda), while cod_moneda is the line's own moneda column.
            // det_ultima_cuenta is a blank placeholder that the loop below fills in.
            string var_sql_5 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_ejercicio, asientos.id_movimiento, asientos.anulado, " + "asientos.fecha_asiento as fecha_asiento, " + "asientos.fecha_procesado as fecha_procesado, " + "asientos.numero_asiento as numero_asiento, " + "asientos.tipo_cambio as tipo_cambio, " + "asientos.tipo_asiento as tipo_asiento, " + "asientos.numero_cuenta as numero_cuenta, " + "asientos.moneda as cod_moneda, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.detalle as det_moneda, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.cotizacion as cotizacion, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.detalle as det_tipo_asiento, " + "asientos.descripcion as descripcion, " + "asientos.cantidad as cantidad, " + "asientos.debito as debito, " + "asientos.credito as credito, " + "asientos.id_grupo_comprobantes_compras as id_grupo_comprobantes_compras, " + "asientos.punto_venta_orden_pago_compras as punto_venta_orden_pago_compras, " + "asientos.numero_orden_pago_compras as numero_orden_pago_compras, " + "asientos.numero_efectivizacion_compras as numero_efectivizacion_compras, " + "asientos.local as local, " + "asientos.remoto as remoto, " + "isnull(plan_cuentas.descripcion, space(60)) as det_cuenta, " + "space(60) as det_ultima_cuenta, " + "isnull(empresa_local_asiento_paralelo, 'false') as  asiento_paralelo_local, " + "isnull(empresa_destino_asiento_paralelo, 000000) as  asiento_paralelo_remoto, " + "isnull(asientos_paralelos_tipo, space(60)) as tipo_asiento_paralelo " + "from asientos left join plan_cuentas on cast( cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) as int) = asientos.numero_cuenta left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.codigo = plan_cuentas.moneda left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.codigo = asientos.tipo_asiento where " + var_condicion_mes + "asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.numero_asiento = " + par_numero_asiento + " and asientos.tipo_asiento = " + par_tipo_asiento + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " order by asientos.id_movimiento ";


            DataTable var_MyDataTable_1 = null; //obtengo el datatable con los datos
            DataTable var_MyDataTable_2 = null; //obtengo el datatable con los datos
            DataTable var_MyDataTable_3 = null; //obtengo el datatable con los datos
            DataTable var_MyDataTable_4 = null; //obtengo el datatable con los datos
            DataTable var_MyDataTable_5 = null; //obtengo el datatable con los datos


            // Each query is a separate call, so the five tables are separate snapshots. When a
            // command is used, they are read through that command.
            if (par_coneccion_sql != null)
            {
                var_MyDataTable_1 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_sql_1, true);
                var_MyDataTable_2 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_sql_2, true);
                var_MyDataTable_3 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_sql_3, true);
                var_MyDataTable_4 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_sql_4, true);
                var_MyDataTable_5 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_sql_5, true);
            }

            // When a command is given, it runs the same five queries and replaces any tables
            // loaded above.
            if (par_obj_sql_command != null)
            {
                var_MyDataTable_1 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_sql_1);
                var_MyDataTable_2 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_sql_2);
                var_MyDataTable_3 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_sql_3);
                var_MyDataTable_4 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_sql_4);
                var_MyDataTable_5 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_sql_5);
            }



            // All four level tables must have rows, or null is returned without a message. The
            // detail table is not checked here. If it is empty, reading Rows[0] below throws, and
            // the catch reports the error.
            if (var_MyDataTable_1.Rows.Count > 0 && var_MyDataTable_2.Rows.Count > 0 && var_MyDataTable_3.Rows.Count > 0 && var_MyDataTable_4.Rows.Count > 0)
            {
                
                // Raising MaxLength lets the column hold the joined path, which can be far longer
                // than any single description. Writing a string longer than a column's MaxLength
                // throws.
                var_MyDataTable_5.Columns["det_cuenta"].MaxLength = 1000;
                var_MyDataTable_5.Columns["det_ultima_cuenta"].MaxLength = 1000;

                // Pairing by index relies on all five tables returning the same lines in the same
                // id_movimiento order, which the shared filters and ordering provide. If a level
                // table is shorter, Rows[i] throws, and the catch reports it.
                for (int i = 0; i < var_MyDataTable_5.Rows.Count; i++)
                {
                    // Saves the account's own description before det_cuenta is overwritten with
                    // the full path. Swapping these two steps would store the path here instead.
                    var_MyDataTable_5.Rows[i]["det_ultima_cuenta"] = var_MyDataTable_5.Rows[i]["det_cuenta"].ToString().Trim();



                    // With level descriptions A, B, C, D and the account description E, the result
                    // is "A-B-C-D-E". A blank description from the isnull default trims to empty,
                    // which leaves two dashes side by side.
                    string var_linea1 =
                        var_MyDataTable_1.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                        var_MyDataTable_2.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                        var_MyDataTable_3.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                        var_MyDataTable_4.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                        var_MyDataTable_5.Rows[i]["det_cuenta"].ToString().Trim();

                    var_MyDataTable_5.Rows[i]["det_cuenta"] = var_linea1;
                }

                // Only the first line's anulado flag is checked. The message is informational, and
                // the entry is still returned.
                if (Convert.ToBoolean(var_MyDataTable_5.Rows[0]["anulado"]) == true)
                {
                    funciones_publicas.mensaje_informacion("El asiento seleccionado se encuentra anulado", "");
                }

                return var_MyDataTable_5;
            }
            else
            {
                return null;
            }
        }
        catch (Exception x) //si se genero un error
        {
            // Any failure in this method, such as bad number text, a database error or a missing
            // column, ends here as a message and a null result.
            funciones_publicas.mensaje_error(x.Message, "");
            return null;
        }

    }


    /// <summary>
    /// Loads the local parallel entry named by the first row of the link table, with account paths
    /// built as in principal. There is no try block, so an empty link table, a null date or a query
    /// error throws to the caller. An entry with no matching lines comes back as an empty table,
    /// not null.
    /// </summary>
    public DataTable paralelo_local(SqlConnection par_coneccion_sql, SqlCommand par_obj_sql_command, DataTable par_datatable_relacion_asientos_paralelos)
    {

        //busco la informacion movimiento por movimiento del asiento contable
        string var_id_ejercicio = par_datatable_relacion_asientos_paralelos.Rows[0]["id_ejercicio"].ToString();
        // Fiscal year, company and type come from the link row, not from Globales. These values go
        // into the SQL as their ToString text and do not pass through numero_sql.
        string var_empresa = par_datatable_relacion_asientos_paralelos.Rows[0]["empresa"].ToString();
        string var_tipo_asiento = par_datatable_relacion_asientos_paralelos.Rows[0]["tipo_asiento"].ToString();
        // Only the month of the local parallel date is used. If the value is DBNull,
        // Convert.ToDateTime throws InvalidCastException.
        string var_mes_asiento = Convert.ToDateTime(par_datatable_relacion_asientos_paralelos.Rows[0]["fecha_asiento_paralelo_local"]).Month.ToString();
        string var_numero_asiento = par_datatable_relacion_asientos_paralelos.Rows[0]["numero_asiento_paralelo_local"].ToString();


        // Shared filter for all five queries. anulado = 'false' leaves voided lines out. The
        // trailing space is needed because "order by" is appended directly after it.
        string var_condicion = "month(asientos.fecha_asiento) = " + var_mes_asiento + " and asientos.id_ejercicio = " + var_id_ejercicio + " and asientos.empresa = " + var_empresa + " and asientos.numero_asiento = " + var_numero_asiento + " and asientos.tipo_asiento = " + var_tipo_asiento + " and asientos.anulado = 'false' and plan_cuentas.id_ejercicio = " + var_id_ejercicio + " and plan_cuentas.empresa = " + var_empresa + " ";


        string var_comando_sql_1;//variable tipo string donde obtenigo el comando sql
        // Same level 1 key as in principal, '10000' for account 12345, but only id, id_movimiento
        // and the description are selected.
        var_comando_sql_1 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_movimiento, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 1) + '0000' where " + var_condicion + "order by asientos.id_movimiento ";

        string var_comando_sql_2;//variable tipo string donde obtenigo el comando sql
        var_comando_sql_2 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_movimiento, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 2) + '000' where " + var_condicion + "order by asientos.id_movimiento ";

        string var_comando_sql_3;//variable tipo string donde obtenigo el comando sql
        var_comando_sql_3 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_movimiento, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 3) + '00' where " + var_condicion + "order by asientos.id_movimiento ";

        string var_comando_sql_4;//variable tipo string donde obtenigo el comando sql
        var_comando_sql_4 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_movimiento, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 4) + '0' where " + var_condicion + "order by asientos.id_movimiento ";

        string var_comando_sql_5;//variable tipo string donde obtenigo el comando sql
        // Detail query without the entry-type join and without the anulado column, and it adds
        // copia. Padding det_cuenta with space(240) does no harm, because the loop trims it.
        var_comando_sql_5 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, asientos.id_movimiento, " + "asientos.fecha_asiento as fecha_asiento, " + "asientos.fecha_procesado as fecha_procesado, " + "asientos.numero_asiento as numero_asiento, " + "asientos.tipo_cambio as tipo_cambio, " + "asientos.tipo_asiento as tipo_asiento, " + "asientos.numero_cuenta as numero_cuenta, " + "asientos.moneda as cod_moneda, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.detalle as det_moneda, " + "asientos.descripcion as descripcion, " + "asientos.cantidad as cantidad, " + "asientos.debito as debito, " + "asientos.credito as credito, " + "isnull(plan_cuentas.descripcion + space(240), space(200)) as det_cuenta, " + "space(60) as det_ultima_cuenta, " + "asientos.copia as copia " + "from asientos left join plan_cuentas on cast( cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) as int) = asientos.numero_cuenta left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.codigo = plan_cuentas.moneda where " + var_condicion + "order by asientos.id_movimiento ";


        DataTable var_MyDataTable_1 = null; //obtengo el datatable con los datos
        DataTable var_MyDataTable_2 = null; //obtengo el datatable con los datos
        DataTable var_MyDataTable_3 = null; //obtengo el datatable con los datos
        DataTable var_MyDataTable_4 = null; //obtengo el datatable con los datos
        DataTable var_MyDataTable_5 = null; //obtengo el datatable con los datos


        // If both a connection and a command are passed, the command's tables replace these. If
        // neither is passed, the tables stay null and the MaxLength line throws
        // NullReferenceException.
        if (par_coneccion_sql != null)
        {
            var_MyDataTable_1 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_1, true);
            var_MyDataTable_2 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_2, true);
            var_MyDataTable_3 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_3, true);
            var_MyDataTable_4 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_4, true);
            var_MyDataTable_5 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_5, true);
        }

        if (par_obj_sql_command != null)
        {
            var_MyDataTable_1 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_1);
            var_MyDataTable_2 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_2);
            var_MyDataTable_3 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_3);
            var_MyDataTable_4 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_4);
            var_MyDataTable_5 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_5);
        }


        // Raised so the joined path fits in det_cuenta. det_ultima_cuenta, which starts as
        // space(60), is raised as well.
        var_MyDataTable_5.Columns["det_cuenta"].MaxLength = 1000;
        var_MyDataTable_5.Columns["det_ultima_cuenta"].MaxLength = 1000;


        // Rows are paired by index across the five tables, as in principal. This relies on them
        // holding the same lines in the same id_movimiento order.
        for (int i = 0; i < var_MyDataTable_5.Rows.Count; i++)
        {
            // Copied before the path overwrites det_cuenta, so it keeps only the account's own
            // description.
            var_MyDataTable_5.Rows[i]["det_ultima_cuenta"] = var_MyDataTable_5.Rows[i]["det_cuenta"].ToString().Trim();



            // For example, level descriptions A to D and account description E give "A-B-C-D-E".
            string var_linea1 =
                var_MyDataTable_1.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                var_MyDataTable_2.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                var_MyDataTable_3.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                var_MyDataTable_4.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                var_MyDataTable_5.Rows[i]["det_cuenta"].ToString().Trim();

            var_MyDataTable_5.Rows[i]["det_cuenta"] = var_linea1;            
        }

        // The table is returned even if it has no rows. Unlike principal, no void check or message
        // is done.
        return var_MyDataTable_5;
    }

    /// <summary>
    /// Same as paralelo_local, but for the remote company's parallel entry. It also adds the remote
    /// company number to every row. The same database named by base_obdazoidad is queried, and the
    /// remote entry is told apart only by the empresa filter.
    /// </summary>
    public DataTable paralelo_remoto(SqlConnection par_coneccion_sql, SqlCommand par_obj_sql_command, DataTable par_datatable_relacion_asientos_paralelos)
    {


        //busco la informacion movimiento por movimiento del asiento contable
        string var_id_ejercicio = par_datatable_relacion_asientos_paralelos.Rows[0]["id_ejercicio"].ToString();
        string var_tipo_asiento = par_datatable_relacion_asientos_paralelos.Rows[0]["tipo_asiento"].ToString();
        // The remote company replaces empresa both in the asientos filter and in the
        // chart-of-accounts filter. The remote lines therefore get their paths from that company's
        // chart.
        string var_empresa = par_datatable_relacion_asientos_paralelos.Rows[0]["empresa_asiento_paralelo_remoto"].ToString();
        // Month and number come from the remote columns of the same link row. A DBNull date throws
        // InvalidCastException.
        string var_mes_asiento = Convert.ToDateTime(par_datatable_relacion_asientos_paralelos.Rows[0]["fecha_asiento_paralelo_remoto"]).Month.ToString();
        string var_numero_asiento = par_datatable_relacion_asientos_paralelos.Rows[0]["numero_asiento_paralelo_remoto"].ToString();


        // Same filter shape as the local one: voided lines are left out, and a trailing space is
        // kept before "order by".
        string var_condicion = "month(asientos.fecha_asiento) = " + var_mes_asiento + " and asientos.id_ejercicio = " + var_id_ejercicio + " and asientos.empresa = " + var_empresa + " and asientos.numero_asiento = " + var_numero_asiento + " and asientos.tipo_asiento = " + var_tipo_asiento + " and asientos.anulado = 'false' and plan_cuentas.id_ejercicio = " + var_id_ejercicio + " and plan_cuentas.empresa = " + var_empresa + " ";


        string var_comando_sql_1;//variable tipo string donde obtenigo el comando sql
        // The company number is put into the SQL as a constant column, so each returned row
        // carries id_empresa_remota. The other levels repeat the padded-prefix keys '12000',
        // '12300' and '12340' for account 12345.
        var_comando_sql_1 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, " + var_empresa + " as id_empresa_remota, asientos.id_movimiento, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 1) + '0000' where " + var_condicion + "order by asientos.id_movimiento ";

        string var_comando_sql_2;//variable tipo string donde obtenigo el comando sql
        var_comando_sql_2 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, " + var_empresa + " as id_empresa_remota, asientos.id_movimiento, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 2) + '000' where " + var_condicion + "order by asientos.id_movimiento ";

        string var_comando_sql_3;//variable tipo string donde obtenigo el comando sql
        var_comando_sql_3 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, " + var_empresa + " as id_empresa_remota, asientos.id_movimiento, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 3) + '00' where " + var_condicion + "order by asientos.id_movimiento ";

        string var_comando_sql_4;//variable tipo string donde obtenigo el comando sql
        var_comando_sql_4 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, " + var_empresa + " as id_empresa_remota, asientos.id_movimiento, isnull(plan_cuentas.descripcion, space(60)) as det_cuenta from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 4) + '0' where " + var_condicion + "order by asientos.id_movimiento ";

        string var_comando_sql_5;//variable tipo string donde obtenigo el comando sql
        // Detail query for the remote lines. The currency is taken from the remote company's chart
        // account through plan_cuentas.moneda.
        var_comando_sql_5 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.id, " + var_empresa + " as id_empresa_remota, asientos.id_movimiento, " + "asientos.fecha_asiento as fecha_asiento, " + "asientos.fecha_procesado as fecha_procesado, " + "asientos.numero_asiento as numero_asiento, " + "asientos.tipo_cambio as tipo_cambio, " + "asientos.tipo_asiento as tipo_asiento, " + "asientos.numero_cuenta as numero_cuenta, " + "asientos.moneda as cod_moneda, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.detalle as det_moneda, " + "asientos.descripcion as descripcion, " + "asientos.cantidad as cantidad, " + "asientos.debito as debito, " + "asientos.credito as credito, " + "isnull(plan_cuentas.descripcion + space(240), space(200)) as det_cuenta, " + "space(60) as det_ultima_cuenta, " + "asientos.copia as copia " + "from asientos left join plan_cuentas on cast( cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) as int) = asientos.numero_cuenta left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.codigo = plan_cuentas.moneda where " + var_condicion + "order by asientos.id_movimiento ";


        DataTable var_MyDataTable_1 = null; //obtengo el datatable con los datos
        DataTable var_MyDataTable_2 = null; //obtengo el datatable con los datos
        DataTable var_MyDataTable_3 = null; //obtengo el datatable con los datos
        DataTable var_MyDataTable_4 = null; //obtengo el datatable con los datos
        DataTable var_MyDataTable_5 = null; //obtengo el datatable con los datos


        // If a connection is given, all five queries run on it.
        if (par_coneccion_sql != null)
        {
            var_MyDataTable_1 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_1, true);
            var_MyDataTable_2 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_2, true);
            var_MyDataTable_3 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_3, true);
            var_MyDataTable_4 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_4, true);
            var_MyDataTable_5 = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, var_comando_sql_5, true);
        }

        // If a command is given, its results replace any tables loaded on the connection.
        if (par_obj_sql_command != null)
        {
            var_MyDataTable_1 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_1);
            var_MyDataTable_2 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_2);
            var_MyDataTable_3 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_3);
            var_MyDataTable_4 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_4);
            var_MyDataTable_5 = funciones_publicas.libcon1_a_datatable_transaction(par_obj_sql_command, var_comando_sql_5);
        }


        // Without this, a joined path longer than the column's original MaxLength could not be
        // stored.
        var_MyDataTable_5.Columns["det_cuenta"].MaxLength = 1000;
        var_MyDataTable_5.Columns["det_ultima_cuenta"].MaxLength = 1000;


        // Each detail row is paired with the row at the same index in the four level tables.
        for (int i = 0; i < var_MyDataTable_5.Rows.Count; i++)
        {
            // The account's own description is kept before det_cuenta is replaced.
            var_MyDataTable_5.Rows[i]["det_ultima_cuenta"] = var_MyDataTable_5.Rows[i]["det_cuenta"].ToString().Trim();



            string var_linea1 =
                var_MyDataTable_1.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                var_MyDataTable_2.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                var_MyDataTable_3.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                var_MyDataTable_4.Rows[i]["det_cuenta"].ToString().Trim() + "-" +
                var_MyDataTable_5.Rows[i]["det_cuenta"].ToString().Trim();

            var_MyDataTable_5.Rows[i]["det_cuenta"] = var_linea1;

        }

        // The table may be empty. Exceptions from this method are not caught here.
        return var_MyDataTable_5;
    }

}
}
