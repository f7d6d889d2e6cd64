/*
 * Builds accounting reports from the asientos table and sends them either to an on-screen preview
 * or, for the yearly balance, to an Excel file. Each public method follows the same path: it
 * builds WHERE clauses from the company and exercise in Globales plus the caller's dates, currency
 * and account range. It then runs SQL through funciones_publicas on one connection and closes it,
 * fills description columns from plan_cuentas in memory, and hands the DataTable with a report
 * object to informes_tel_clase.emite_por_pantalla. Dates travel as day/month/year text, so every
 * query begins with SET DATEFORMAT dmy. Several methods zero static totals in funciones_informes
 * before emitting.
 */
using System;
using System.Linq;
using Telerik.WinControls.UI;

using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

using Newtonsoft.Json;

using obdazoidad.informes;

namespace obdazoidad
{
    /// <summary>
    /// Exposes one method per report. The methods share only the helper objects created in the
    /// constructor and the static values of Globales and funciones_informes, so they can be called
    /// in any order.
    /// </summary>
    class emision_informes
    {
        /// <summary>
        /// Helpers reused by every report method. funciones_publicas opens connections, runs the
        /// SQL text and shows messages; informes_tel_clase opens the previews; npoi_excel writes
        /// the annual spreadsheet.
        /// </summary>
        funciones_publicas funciones_publicas;
        informes_tel_clase informes_tel_clase;
        npoi_excel npoi_excel;

        /// <summary>
        /// Each emision_informes gets its own helper instances, so the report methods can be called
        /// as soon as the object exists.
        /// </summary>
        public emision_informes()
        {
            funciones_publicas = new funciones_publicas();
            informes_tel_clase = new informes_tel_clase();
            npoi_excel = new npoi_excel();
        }

        /// <summary>
        /// Previews one entry voucher from a table the caller has already filled, so no query runs
        /// here. Only par_datatable_imprimir is read. The two paralelo tables and the total are
        /// accepted but are not passed on to the preview.
        /// </summary>
        public void comprobante_asiento(RadForm par_radform_mdi, DataTable par_datatable_imprimir, DataTable datatable_asiento_paralelo_local, DataTable datatable_asiento_paralelo_remoto, decimal par_importe_total_siento)
        {
            // With no rows the user gets an information message and no preview window opens.
            if (par_datatable_imprimir.Rows.Count == 0)
            {
                funciones_publicas.mensaje_informacion("No hay información para emitir", "");
            }
            else
            {
                informe_de_asiento informe_de_asiento = new informe_de_asiento();
                // The same table goes both as the main data source and as the single element of
                // the table array. The final two flags are true and false, the same as in the
                // ledger reports.
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Previsualiza comprobante asiento", informe_de_asiento, "", par_datatable_imprimir, 1, new DataTable[] { par_datatable_imprimir }, "", "", "", "", true, false);
            }
        }

        /// <summary>
        /// Opens one journal preview for each month listed in par_codigo_meses. par_detalle_meses
        /// must list the month names in the same order, because entry w of both lists is read
        /// together. Each month has its own query, its own preview object and its own report
        /// instance, kept in arrays indexed by w. A month with no entries shows a message that
        /// names it and is skipped, so the later months still open.
        /// </summary>
        public void libro_diario(RadForm par_radform_mdi, string par_codigo_meses, string par_detalle_meses)
        {
            // The number of months comes from getwordcount on the code list with a comma
            // separator. The arrays below are sized by that count.
            int num_registros = funciones_publicas.getwordcount(par_codigo_meses, ",");

            // Every month is built with the year of the exercise end date. The month codes are
            // therefore read as months of that calendar year.
            int ano_ejercicio = Globales.var_fecha_fin_ejercicio.Year;

            // This local array hides the field of the same name. Each month receives a fresh
            // preview object instead of reusing the field.
            informes_tel_clase[] informes_tel_clase = new informes_tel_clase[num_registros];
            obdazoidad.informes.informe_libro_diario[] informe_libro_diario = new informes.informe_libro_diario[num_registros];
            DataTable[] datatable = new DataTable[num_registros];

            for (int w = 0; w < num_registros; w++)
            {
                // Entry w of the code list is converted to int. A code that is not numeric throws
                // here, and this method has no catch.
                int mes = Convert.ToInt32(funciones_publicas.getwordnum(par_codigo_meses, w, ","));
                string mes_detalle = funciones_publicas.getwordnum(par_detalle_meses, w, ",").Trim();
                // cants_dias is the day placed in var_fec_hasta. The two strings cover the whole
                // month, from 00:00:00 on day 01 to 23:59:59 on that last day, in the
                // day/month/year order that SET DATEFORMAT dmy expects. For mes 4 with 30 days,
                // the range runs from day 01 to day 30 of month 4.
                int cants_dias = funciones_publicas.retorna_cantidad_dias_maximos(mes, ano_ejercicio);

                string var_fec_desde = "01" + "/" + funciones_publicas.ceros(mes, 2) + "/" + ano_ejercicio.ToString() + " 00:00:00";
                string var_fec_hasta = funciones_publicas.ceros(cants_dias, 2) + "/" + funciones_publicas.ceros(mes, 2) + "/" + ano_ejercicio.ToString() + " 23:59:59";

                // These legend values stay empty for the journal. Only moneda_leyenda is set
                // below.
                string moneda_leyenda = "";
                string prov_desde_hasta = "";
                string fec_desde_hasta = "";

                // Excludes annulled entries and limits the search to the current company and
                // exercise. Both date bounds are inclusive.
                string where_desde_hasta = "where asientos.anulado = 'false' and asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fec_desde.Trim() + "' and asientos.fecha_asiento <= '" + var_fec_hasta.Trim() + "' ";

                // The journal applies no currency filter, so entries in every currency are listed
                // under the PESOS legend.
                moneda_leyenda = "PESOS";

                // Selects every column of the month's entries. It adds a constant grupo, the entry
                // month, and the abbreviated entry type from tipos_asientos_contables in the
                // complementos database; when no type matches, the type is two spaces. det_cuenta
                // starts as 60 spaces and is filled in memory. Rows are ordered by date and then
                // by entry number.
                string consulta_sql = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "0 as grupo, " +
                "month(fecha_asiento) as mes_asiento, " +
                "asientos.*, " +
                "isnull(" + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.detalle_abr, space(2)) as det_tipo_asiento_abr, " +
                "space(60) as det_cuenta " +
                "from asientos left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.codigo = asientos.tipo_asiento " +
                where_desde_hasta +
                " order by " +
                "asientos.fecha_asiento, " +
                "asientos.numero_asiento ";

                // Rebuilds the account number from the five plan_cuentas code parts. Each part is
                // cast to text, trimmed and concatenated, and the result is cast to int. Codes 4,
                // 1, 2, 0 and 3 give the text 41203 and numero_cuenta 41203. Entry rows are
                // matched against this number in memory.
                string consulta_sql_cuentas = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
                "plan_cuentas.descripcion " +
                "from plan_cuentas where " +
                "plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
                "plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

                // One connection serves both of this month's queries and is closed before the
                // in-memory work. The next iteration opens a new connection.
                SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

                DataTable datatable_cuentas = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);

                datatable[w] = new DataTable();
                datatable[w] = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql, true);

                sqlconnection.Close();

                // An empty month produces only a message. continue moves on without creating a
                // preview for that month.
                if (datatable[w].Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay datos para mostrar en el mes de " + mes_detalle, "");
                    continue;
                }

                // Copies each account description onto its entry rows. Select filters with an
                // expression such as numero_cuenta=41203, and column 1 (descripcion) of the first
                // match becomes det_cuenta. Accounts missing from plan_cuentas keep the 60 spaces
                // from the query.
                for (int r = 0; r < datatable[w].Rows.Count; r++)
                {
                    int numero_cuenta = Convert.ToInt32(datatable[w].Rows[r]["numero_cuenta"]);

                    DataRow[] numero_cuenta_proveedor = datatable_cuentas.Select("numero_cuenta=" + numero_cuenta.ToString().Trim());

                    if (numero_cuenta_proveedor.Length != 0)
                    {
                        datatable[w].Rows[r]["det_cuenta"] = numero_cuenta_proveedor[0][1].ToString().Trim();
                    }
                }

                // Marks the filled descriptions as unchanged, so the table reaches the report with
                // no pending row edits.
                datatable[w].AcceptChanges();


                // These carried-forward totals are static, so they keep their values between
                // calls. They are zeroed before each month's preview so that the month does not
                // begin with amounts left by an earlier report.
                funciones_informes.var_transporte_creditos = 0.00M;
                funciones_informes.var_transporte_debitos = 0.00M;


                informes_tel_clase[w] = new informes_tel_clase();
                informe_libro_diario[w] = new informes.informe_libro_diario();
                // Unlike the ledgers, this passes null for the table array and false for the first
                // flag. The legend arguments are PESOS followed by two empty strings.
                informes_tel_clase[w].emite_por_pantalla(par_radform_mdi, "Previsualiza libro diario", informe_libro_diario[w], "", datatable[w], 1, null, moneda_leyenda, prov_desde_hasta, fec_desde_hasta, "", false, false);
            }
        }

        /// <summary>
        /// General ledger with an opening balance. Entries dated before par_fecha_desde are summed
        /// per account into one SALDO ANTERIOR row, and entries inside the range follow as
        /// individual rows. Both sets use the same company, exercise, annulment, currency and
        /// account-range filters, so the opening rows cover exactly the accounts and currency being
        /// listed. The sets are merged, descriptions are added, the running balance is reset and
        /// the preview opens.
        /// </summary>
        public void libro_mayor(RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, int par_codigo_moneda, string par_detalle_moneda, string par_fecha_desde, string par_fecha_hasta)
        {
            int var_moneda = par_codigo_moneda;
            string var_moneda_detalle = par_detalle_moneda.Trim();
            // Dates arrive as text. Doubling each single quote keeps the value inside the SQL
            // string literal, and the time suffixes make the upper bound include the whole last
            // day.
            string var_fecha_desde = par_fecha_desde.Trim().Replace("'", "''") + " 00:00:00";
            string var_fecha_hasta = par_fecha_hasta.Trim().Replace("'", "''") + " 23:59:59";
            string moneda_leyenda = "";
            // The printed legend uses the dates as typed, without the doubled quotes or time
            // suffixes.
            string fecha_leyenda = "DESDE: " + par_fecha_desde + " - HASTA: " + par_fecha_hasta;
            // rango_cuentas_contables is never filled in this method, so the preview always
            // receives empty range text, even when a range filtered the data.
            string rango_cuentas_contables = "";

            // sqlwhere_inferior selects everything strictly before 00:00:00 on the first day,
            // which feeds the opening balance. sqlwhere_interno selects the range itself, both
            // ends inclusive. Every later filter is appended to both clauses so the two halves
            // stay consistent.
            string sqlwhere_inferior = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento < '" + var_fecha_desde.Trim() + "' and asientos.anulado = 'false' ";
            string sqlwhere_interno = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fecha_desde.Trim() + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and asientos.anulado = 'false' ";

            // A currency code above zero restricts entries to that currency and uses its
            // description, upper-cased, as the legend. Zero means no currency filter and the
            // legend PESOS.
            if (var_moneda > 0)
            {
                sqlwhere_inferior = sqlwhere_inferior + " and asientos.moneda = " + var_moneda.ToString();
                sqlwhere_interno = sqlwhere_interno + " and asientos.moneda = " + var_moneda.ToString();
                moneda_leyenda = var_moneda_detalle.ToUpper();
            }
            else
            {
                moneda_leyenda = "PESOS";
            }

            // The account range applies only when both ends are positive. If either end is zero,
            // all accounts are included.
            if (par_numero_cuenta_desde > 0 && par_numero_cuenta_hasta > 0)
            {
                // The helper's result goes inside an SQL IN list, so it must be a comma-separated
                // list of account numbers. An empty result would leave IN () and make the query
                // fail.
                string cuentas_desde_hasta = funciones_publicas.devuelve_cadena_numero_cuentas_entre_rango(par_numero_cuenta_desde, par_numero_cuenta_hasta);

                sqlwhere_inferior = sqlwhere_inferior + " and asientos.numero_cuenta in (" + cuentas_desde_hasta + ")";
                sqlwhere_interno = sqlwhere_interno + " and asientos.numero_cuenta in (" + cuentas_desde_hasta + ")";
            }

            // Builds one opening row per account. The row is dated par_fecha_desde at midnight,
            // has entry number 0, type SA and the description SALDO ANTERIOR padded with 186
            // spaces, and carries the summed quantity and amounts. For an account whose earlier
            // entries hold debits 1000 and credits 300, the row shows debito 1000 and credito 300,
            // not their difference.
            string consulta_sql_inferior = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "DECLARE @moneda_seleccionada int set @moneda_seleccionada = " + var_moneda.ToString().Trim() + " " +
            "select " +
            "asientos.id_ejercicio, " +
            "cast('" + par_fecha_desde.Trim().Replace("'", "''") + "' as datetime) as fecha_asiento, " +
            "0 as numero_asiento, " +
            "asientos.numero_cuenta, " +
            "'SALDO ANTERIOR' + space(186) as descripcion, " +
            "0 as numero_orden_pago_compras, " +
            "0 as numero_efectivizacion_compras, " +
            "cast(sum(asientos.cantidad) as decimal(24, 6)) as cantidad, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(sum(asientos.debito) as decimal(24, 6)), cast(sum(iif(asientos.debito = 0, 0, asientos.cantidad)) as decimal(24, 6))) as debito, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(sum(asientos.credito) as decimal(24, 6)), cast(sum(iif(asientos.credito = 0, 0, asientos.cantidad)) as decimal(24, 6))) as credito, " +
            "'SA' as det_tipo_asiento_abr, " +
            "space(60) as det_cuenta " +
            "from asientos " +
            sqlwhere_inferior +
            " group by " +
            "asientos.id_ejercicio, " +
            "asientos.numero_cuenta ";

            // Currency 0 or 1 reports the debit and credit amounts. Any other code replaces a
            // non-zero side with cantidad. An entry with debito 500, credito 0 and cantidad 40
            // shows debito 500 for currency 0 or 1, and debito 40 with credito 0 for currency 2.
            // Rows are ordered by account, date, entry type and entry number.
            string consulta_sql_interno = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "DECLARE @moneda_seleccionada int set @moneda_seleccionada = " + var_moneda.ToString().Trim() + " " +
            "select " +
            "asientos.id_ejercicio, " +
            "asientos.fecha_asiento, " +
            "asientos.numero_asiento, " +
            "asientos.numero_cuenta, " +
            "asientos.descripcion, " +
            "asientos.numero_orden_pago_compras, " +
            "asientos.numero_efectivizacion_compras, " +
            "asientos.cantidad, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.debito as decimal(24, 6)), iif(asientos.debito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) as debito, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.credito as decimal(24, 6)), iif(asientos.credito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) as credito, " +
            "isnull(" + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.detalle_abr, space(2)) as det_tipo_asiento_abr, " +
            "space(60) as det_cuenta " +
            "from asientos left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.codigo = asientos.tipo_asiento " +
            sqlwhere_interno +
            " order by " +
            "asientos.numero_cuenta, " +
            "asientos.fecha_asiento, " +
            "asientos.tipo_asiento, " +
            "asientos.numero_asiento ";

            // Same account list that every report here uses to look up descriptions.
            string consulta_sql_cuentas = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "select " +
            "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
            "plan_cuentas.descripcion " +
            "from plan_cuentas where " +
            "plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
            "plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

            // All three queries run on this single connection, which is closed before the tables
            // are combined.
            SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

            DataTable datatable_cuentas = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);
            DataTable datatable_inferior = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_inferior, true);
            DataTable datatable_interno = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_interno, true);

            sqlconnection.Close();

            // The table starts with no columns. The first Merge gives it the schema of the table
            // being merged.
            DataTable datatable = new DataTable();

            try
            {
                // Opening rows are merged first so they come before the range rows in the combined
                // table. Merge matches columns by name.
                if (datatable_inferior.Rows.Count > 0)
                {
                    datatable.Merge(datatable_inferior);
                }
                if (datatable_interno.Rows.Count > 0)
                {
                    datatable.Merge(datatable_interno);
                }

                // If both sides are empty there is nothing to show, and return skips the preview.
                if (datatable.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");
                    return;
                }

                for (int r = 0; r < datatable.Rows.Count; r++)
                {
                    // Opening rows carry a real numero_cuenta from the GROUP BY, so they receive
                    // their account description in the same pass as the range rows.
                    int numero_cuenta = Convert.ToInt32(datatable.Rows[r]["numero_cuenta"]);

                    DataRow[] numero_cuenta_proveedor = datatable_cuentas.Select("numero_cuenta=" + numero_cuenta.ToString().Trim());

                    if (numero_cuenta_proveedor.Length != 0)
                    {
                        datatable.Rows[r]["det_cuenta"] = numero_cuenta_proveedor[0][1].ToString().Trim();
                    }
                }

                // Accepts the description edits on the merged table before it is serialized and
                // emitted.
                datatable.AcceptChanges();

                string joho = JsonConvert.SerializeObject(datatable);

                // The running ledger balance is a static value in funciones_informes. It is zeroed
                // here so the new preview does not start from the final balance of an earlier
                // report.
                funciones_informes.var_saldo = 0.00M;

                informe_de_libro_mayor informe_de_libro_mayor = new informe_de_libro_mayor();
                // The combined table is passed both as the main source and as the only element of
                // the array.
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Previsualiza libro mayor", informe_de_libro_mayor, "", datatable, 1, new DataTable[] { datatable }, moneda_leyenda, fecha_leyenda, rango_cuentas_contables, "", true, false);
            }
            catch (Exception ex)
            {
                // A failure while merging, describing or emitting ends in an error message with
                // the exception text instead of reaching the caller.
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }


        /// <summary>
        /// Same ledger as libro_mayor but without opening-balance rows. Only entries inside the
        /// date range are queried, so each account's balance starts at zero on the first day shown.
        /// Currency filter, account range, description lookup and balance reset work as in
        /// libro_mayor.
        /// </summary>
        public void libro_mayor_sin_saldo_anterior(RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, int par_codigo_moneda, string par_detalle_moneda, string par_fecha_desde, string par_fecha_hasta)
        {
            int var_moneda = par_codigo_moneda;
            string var_moneda_detalle = par_detalle_moneda.Trim();
            string var_fecha_desde = par_fecha_desde.Trim().Replace("'", "''") + " 00:00:00";
            string var_fecha_hasta = par_fecha_hasta.Trim().Replace("'", "''") + " 23:59:59";
            string moneda_leyenda = "";
            string fecha_leyenda = "DESDE: " + par_fecha_desde + " - HASTA: " + par_fecha_hasta;
            string rango_cuentas_contables = "";

            // The clause for entries before the range is still built with the same filters, but no
            // query in this method reads it.
            string sqlwhere_inferior = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento < '" + var_fecha_desde.Trim() + "' and asientos.anulado = 'false' ";
            string sqlwhere_interno = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fecha_desde.Trim() + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and asientos.anulado = 'false' ";

            if (var_moneda > 0)
            {
                sqlwhere_inferior = sqlwhere_inferior + " and asientos.moneda = " + var_moneda.ToString();
                sqlwhere_interno = sqlwhere_interno + " and asientos.moneda = " + var_moneda.ToString();
                moneda_leyenda = var_moneda_detalle.ToUpper();
            }
            else
            {
                moneda_leyenda = "PESOS";
            }

            if (par_numero_cuenta_desde > 0 && par_numero_cuenta_hasta > 0)
            {
                string cuentas_desde_hasta = funciones_publicas.devuelve_cadena_numero_cuentas_entre_rango(par_numero_cuenta_desde, par_numero_cuenta_hasta);

                sqlwhere_inferior = sqlwhere_inferior + " and asientos.numero_cuenta in ( " + cuentas_desde_hasta + ")";
                sqlwhere_interno = sqlwhere_interno + " and asientos.numero_cuenta in ( " + cuentas_desde_hasta + ")";
            }

            // Same range query as libro_mayor, including the currency rule for debito and credito
            // and the account, date, type and number ordering.
            string consulta_sql_interno = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "DECLARE @moneda_seleccionada int set @moneda_seleccionada = " + var_moneda.ToString().Trim() + " " +
            "select " +
            "asientos.id_ejercicio, " +
            "asientos.fecha_asiento, " +
            "asientos.numero_asiento, " +
            "asientos.numero_cuenta, " +
            "asientos.descripcion, " +
            "asientos.numero_orden_pago_compras, " +
            "asientos.numero_efectivizacion_compras, " +
            "asientos.cantidad, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.debito as decimal(24, 6)), iif(asientos.debito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) as debito, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.credito as decimal(24, 6)), iif(asientos.credito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) as credito, " +
            "isnull(" + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.detalle_abr, space(2)) as det_tipo_asiento_abr, " +
            "space(60) as det_cuenta " +
            "from asientos left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.codigo = asientos.tipo_asiento " +
            sqlwhere_interno +
            " order by " +
            "asientos.numero_cuenta, " +
            "asientos.fecha_asiento, " +
            "asientos.tipo_asiento, " +
            "asientos.numero_asiento ";

            string consulta_sql_cuentas = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "select " +
            "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
            "plan_cuentas.descripcion " +
            "from plan_cuentas where " +
            "plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
            "plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

            // Only the account list and the range entries are fetched on this connection.
            SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

            DataTable datatable_cuentas = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);
            DataTable datatable_interno = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_interno, true);

            sqlconnection.Close();

            DataTable datatable = new DataTable();

            try
            {
                // Merging into a fresh table gives the data the same shape as libro_mayor's
                // combined table, which lets the same report class read it.
                if (datatable_interno.Rows.Count > 0)
                {
                    datatable.Merge(datatable_interno);
                }

                // With no entries in the range the method returns after the message, and no
                // preview opens.
                if (datatable.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");
                    return;
                }

                for (int r = 0; r < datatable.Rows.Count; r++)
                {
                    int numero_cuenta = Convert.ToInt32(datatable.Rows[r]["numero_cuenta"]);

                    DataRow[] numero_cuenta_proveedor = datatable_cuentas.Select("numero_cuenta=" + numero_cuenta.ToString().Trim());

                    if (numero_cuenta_proveedor.Length != 0)
                    {
                        datatable.Rows[r]["det_cuenta"] = numero_cuenta_proveedor[0][1].ToString().Trim();
                    }
                }

                datatable.AcceptChanges();

                // The running balance is reset here too, because this report uses the same report
                // class as libro_mayor.
                funciones_informes.var_saldo = 0.00M;

                informe_de_libro_mayor informe_de_libro_mayor = new informe_de_libro_mayor();
                // Same report class as libro_mayor, shown under a different window title.
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Previsualiza libro mayor sin saldo anterior", informe_de_libro_mayor, "", datatable, 1, new DataTable[] { datatable }, moneda_leyenda, fecha_leyenda, rango_cuentas_contables, "", true, false);
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Ledger with an opening balance, as in libro_mayor, where each range entry also carries
        /// the supplier of the payment order it came from. Supplier data is reached through two
        /// left joins. The first links the entry to a payment order by company, exercise, point of
        /// sale and order number; the second links that order to a supplier by code. Entries
        /// without an order keep code 0 and a blank name.
        /// </summary>
        public void libro_mayor_con_proveedor(RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, int par_codigo_moneda, string par_detalle_moneda, string par_fecha_desde, string par_fecha_hasta)
        {
            int var_moneda = par_codigo_moneda;
            string var_moneda_detalle = par_detalle_moneda.Trim();
            string var_fecha_desde = par_fecha_desde.Trim().Replace("'", "''") + " 00:00:00";
            string var_fecha_hasta = par_fecha_hasta.Trim().Replace("'", "''") + " 23:59:59";
            string moneda_leyenda = "";
            string fecha_leyenda = "DESDE: " + par_fecha_desde + " - HASTA: " + par_fecha_hasta;
            string rango_cuentas_contables = "";

            // Same before-range and in-range clauses as libro_mayor. The currency and account
            // filters below are appended to both.
            string sqlwhere_inferior = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento < '" + var_fecha_desde.Trim() + "' and asientos.anulado = 'false' ";
            string sqlwhere_interno = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fecha_desde.Trim() + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and asientos.anulado = 'false' ";

            if (var_moneda > 0)
            {
                sqlwhere_inferior = sqlwhere_inferior + " and asientos.moneda = " + var_moneda.ToString();
                sqlwhere_interno = sqlwhere_interno + " and asientos.moneda = " + var_moneda.ToString();
                moneda_leyenda = var_moneda_detalle.ToUpper();
            }
            else
            {
                moneda_leyenda = "PESOS";
            }

            if (par_numero_cuenta_desde > 0 && par_numero_cuenta_hasta > 0)
            {
                string cuentas_desde_hasta = funciones_publicas.devuelve_cadena_numero_cuentas_entre_rango(par_numero_cuenta_desde, par_numero_cuenta_hasta);

                sqlwhere_inferior = sqlwhere_inferior + " and asientos.numero_cuenta in (" + cuentas_desde_hasta + ")";
                sqlwhere_interno = sqlwhere_interno + " and asientos.numero_cuenta in (" + cuentas_desde_hasta + ")";
            }

            // The opening-balance query matches libro_mayor's and has no supplier columns.
            string consulta_sql_inferior = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "DECLARE @moneda_seleccionada int set @moneda_seleccionada = " + var_moneda.ToString().Trim() + " " +
            "select " +
            "asientos.id_ejercicio, " +
            "cast('" + par_fecha_desde.Trim().Replace("'", "''") + "' as datetime) as fecha_asiento, " +
            "0 as numero_asiento, " +
            "asientos.numero_cuenta, " +
            "'SALDO ANTERIOR' + space(186) as descripcion, " +
            "0 as numero_orden_pago_compras, " +
            "0 as numero_efectivizacion_compras, " +
            "cast(sum(asientos.cantidad) as decimal(24, 6)) as cantidad, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(sum(asientos.debito) as decimal(24, 6)), cast(sum(iif(asientos.debito = 0, 0, asientos.cantidad)) as decimal(24, 6))) as debito, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(sum(asientos.credito) as decimal(24, 6)), cast(sum(iif(asientos.credito = 0, 0, asientos.cantidad)) as decimal(24, 6))) as credito, " +
            "'SA' as det_tipo_asiento_abr, " +
            "space(60) as det_cuenta " +
            "from asientos " +
            sqlwhere_inferior +
            " group by " +
            "asientos.id_ejercicio, " +
            "asientos.numero_cuenta ";

            // Adds cod_proveedor and det_proveedor to the range query. ordenes_pago is read from
            // the database named by base_compras and proveedores from base_complementos, each
            // written as database..table. isnull turns a missing order or supplier into code 0 and
            // 60 spaces.
            string consulta_sql_interno = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "DECLARE @moneda_seleccionada int set @moneda_seleccionada = " + var_moneda.ToString().Trim() + " " +
            "select " +
            "asientos.id_ejercicio, " +
            "asientos.fecha_asiento, " +
            "asientos.numero_asiento, " +
            "asientos.numero_cuenta, " +
            "asientos.descripcion, " +
            "asientos.numero_orden_pago_compras, " +
            "asientos.numero_efectivizacion_compras, " +
            "asientos.cantidad, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.debito as decimal(24, 6)), iif(asientos.debito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) as debito, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.credito as decimal(24, 6)), iif(asientos.credito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) as credito, " +
            "isnull(" + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.detalle_abr, space(2)) as det_tipo_asiento_abr, " +
            "space(60) as det_cuenta, " +
            "isnull(" + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..proveedores.codigo, 000000) as cod_proveedor, " +
            "isnull(" + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..proveedores.razon_social, space(60)) as det_proveedor " +
            "from asientos left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.codigo = asientos.tipo_asiento " +
            "left join " + funciones_publicas.lee_configuracion_sistema("base_compras").ToString().Trim() + "..ordenes_pago on (" + funciones_publicas.lee_configuracion_sistema("base_compras").ToString().Trim() + "..ordenes_pago.empresa = asientos.empresa and " + funciones_publicas.lee_configuracion_sistema("base_compras").ToString().Trim() + "..ordenes_pago.id_ejercicio = asientos.id_ejercicio and " + funciones_publicas.lee_configuracion_sistema("base_compras").ToString().Trim() + "..ordenes_pago.punto_venta_op = asientos.punto_venta_orden_pago_compras and " + funciones_publicas.lee_configuracion_sistema("base_compras").ToString().Trim() + "..ordenes_pago.numero_op = asientos.numero_orden_pago_compras) " +
            "left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..proveedores on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..proveedores.codigo = " + funciones_publicas.lee_configuracion_sistema("base_compras").ToString().Trim() + "..ordenes_pago.proveedor " +
            sqlwhere_interno +
            " order by " +
            "asientos.numero_cuenta, " +
            "asientos.fecha_asiento, " +
            "asientos.tipo_asiento, " +
            "asientos.numero_asiento ";

            string consulta_sql_cuentas = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "select " +
            "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
            "plan_cuentas.descripcion " +
            "from plan_cuentas where " +
            "plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
            "plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

            // The three queries share this connection; the third carries the cross-database joins.
            SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

            DataTable datatable_cuentas = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);
            DataTable datatable_inferior = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_inferior, true);
            DataTable datatable_interno = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_interno, true);

            sqlconnection.Close();

            DataTable datatable = new DataTable();

            try
            {
                // Merging the opening rows first creates the table without supplier columns.
                // Merging the range rows then adds those columns, so the opening rows hold DBNull
                // in cod_proveedor and det_proveedor.
                if (datatable_inferior.Rows.Count > 0)
                {
                    datatable.Merge(datatable_inferior);
                }

                if (datatable_interno.Rows.Count > 0)
                {
                    datatable.Merge(datatable_interno);
                }

                // An empty result after both merges shows the message and skips the preview.
                if (datatable.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");
                    return;
                }

                for (int r = 0; r < datatable.Rows.Count; r++)
                {
                    int numero_cuenta = Convert.ToInt32(datatable.Rows[r]["numero_cuenta"]);

                    DataRow[] numero_cuenta_proveedor = datatable_cuentas.Select("numero_cuenta=" + numero_cuenta.ToString().Trim());

                    if (numero_cuenta_proveedor.Length != 0)
                    {
                        datatable.Rows[r]["det_cuenta"] = numero_cuenta_proveedor[0][1].ToString().Trim();
                    }
                }

                datatable.AcceptChanges();

                // The running balance is reset before this preview in the same way as in the other
                // ledgers.
                funciones_informes.var_saldo = 0.00M;

                informe_de_libro_mayor_con_proveedor informe_de_libro_mayor_con_proveedor = new informe_de_libro_mayor_con_proveedor();
                // Uses the supplier variant of the report and passes 2 where the other ledgers
                // pass 1.
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Previsualiza libro mayor con columna de proveedor", informe_de_libro_mayor_con_proveedor, "", datatable, 2, new DataTable[] { datatable }, moneda_leyenda, fecha_leyenda, rango_cuentas_contables, "", true, false);
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }


        /// <summary>
        /// Trial balance for a date range. There is one row per account, holding the debits and
        /// credits summed inside the range and the account description. Filters are company,
        /// exercise, annulled entries, an optional currency and an optional account list. There is
        /// no opening balance, so entries before par_fecha_desde do not count.
        /// </summary>
        public void sumas_y_saldos(RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, int par_codigo_moneda, string par_detalle_moneda, string par_fecha_desde, string par_fecha_hasta)
        {
            int var_moneda = par_codigo_moneda;
            string var_moneda_detalle = par_detalle_moneda.Trim();
            string var_fecha_desde = par_fecha_desde.Trim().Replace("'", "''") + " 00:00:00";
            string var_fecha_hasta = par_fecha_hasta.Trim().Replace("'", "''") + " 23:59:59";
            string moneda_leyenda = "";
            string fecha_leyenda = "DESDE: " + par_fecha_desde + " - HASTA: " + par_fecha_hasta;
            string rango_cuentas_contables = "";
            
            // One clause is enough here, because only the range itself is summed.
            string sqlwhere = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fecha_desde.Trim() + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and asientos.anulado = 'false' ";

            // A positive currency code filters the entries and sets the legend; zero keeps every
            // currency and the PESOS legend.
            if (var_moneda > 0)
            {
                sqlwhere = sqlwhere + " and asientos.moneda = " + var_moneda.ToString();
                moneda_leyenda = var_moneda_detalle.ToUpper();
            }
            else
            {
                moneda_leyenda = "PESOS";
            }

            // Same rule as in the ledgers: both ends must be positive, and the helper's list goes
            // into IN.
            if (par_numero_cuenta_desde > 0 && par_numero_cuenta_hasta > 0)
            {
                string cuentas_desde_hasta = funciones_publicas.devuelve_cadena_numero_cuentas_entre_rango(par_numero_cuenta_desde, par_numero_cuenta_hasta);

                sqlwhere = sqlwhere + " and asientos.numero_cuenta in ( " + cuentas_desde_hasta + ")";
            }

            // The currency rule is applied to each entry before summing. With currency 2 and two
            // entries of debito 500 with cantidad 40 and debito 300 with cantidad 25, debito sums
            // to 65. Because @moneda_seleccionada is fixed for the whole query, every entry in a
            // total follows the same rule.
            string consulta_sql_pantalla_vista_1 = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "DECLARE @moneda_seleccionada int set @moneda_seleccionada = " + var_moneda.ToString().Trim() + " " +
            "select " +
            "asientos.id_ejercicio, " +
            "asientos.numero_cuenta, " +
            "sum( iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.debito as decimal(24, 6)), iif(asientos.debito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) ) as debito, " +
            "sum( iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.credito as decimal(24, 6)), iif(asientos.credito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) ) as credito, " +
            "space(60) as det_cuenta " +
            "from asientos " +
            sqlwhere +
            " group by " +
            "asientos.id_ejercicio, " +
            "asientos.numero_cuenta " +
            "order by " +
            "asientos.numero_cuenta ";

            string consulta_sql_cuentas = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "select " +
            "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
            "plan_cuentas.descripcion " +
            "from plan_cuentas where " +
            "plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
            "plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

            SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

            // Totals and the account list come from the same connection, which is closed before
            // the in-memory work.
            DataTable datatable_pantalla_vista_1 = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_pantalla_vista_1, true);

            DataTable datatable_cuentas = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);

            sqlconnection.Close();

            try
            {
                // With no accounts carrying entries in the range, the method returns after the
                // message.
                if (datatable_pantalla_vista_1.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");
                    return;
                }
                
                // Each total row receives its account description. Unknown accounts keep the
                // 60-space placeholder.
                for (int r = 0; r < datatable_pantalla_vista_1.Rows.Count; r++)
                {
                    int numero_cuenta = Convert.ToInt32(datatable_pantalla_vista_1.Rows[r]["numero_cuenta"]);

                    DataRow[] numero_cuenta_proveedor = datatable_cuentas.Select("numero_cuenta=" + numero_cuenta.ToString().Trim());

                    if (numero_cuenta_proveedor.Length != 0)
                    {
                        datatable_pantalla_vista_1.Rows[r]["det_cuenta"] = numero_cuenta_proveedor[0][1].ToString().Trim();
                    }
                }

                datatable_pantalla_vista_1.AcceptChanges();

                // The shared balance is reset before emitting, as in the ledgers.
                funciones_informes.var_saldo = 0.00M;

                informe_de_sumas_y_saldos informe_de_sumas_y_saldos = new informe_de_sumas_y_saldos();
                // The filled totals table is passed both as the main source and as the only array
                // element.
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Previsualiza sumas y saldos", informe_de_sumas_y_saldos, "", datatable_pantalla_vista_1, 1, new DataTable[] { datatable_pantalla_vista_1 }, moneda_leyenda, fecha_leyenda, rango_cuentas_contables, "", true, false);
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Writes a yearly balance spreadsheet instead of a preview. There is one row per level-4
        /// account, with the net balance of each calendar month and a yearly total. The method
        /// depends on the open form selecciona_cuenta_moneda: its obj_RadProgressBar shows
        /// progress, and the form is disabled while queries run. Once disabled, the form is
        /// re-enabled on every exit, including errors and a cancelled save dialog. No date range is
        /// taken.
        /// </summary>
        public void sumas_y_saldos_anual(RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, int par_codigo_moneda, string par_detalle_moneda)
        {
            Telerik.WinControls.UI.RadForm thisEx = null;
            SqlConnection sqlconnection = null;

            try
            {
                // If the form is not open, OpenForms returns null, thisEx stays null and the next
                // line throws. The catch then shows the error without re-enabling any form.
                thisEx = Application.OpenForms["selecciona_cuenta_moneda"] as Telerik.WinControls.UI.RadForm;
                Telerik.WinControls.UI.RadProgressBar reg = Application.OpenForms["selecciona_cuenta_moneda"].Controls["obj_RadProgressBar"] as Telerik.WinControls.UI.RadProgressBar;

                int var_moneda = par_codigo_moneda;
                string var_moneda_detalle = par_detalle_moneda.Trim();

                // The exercise start year is used for all twelve months. Month m is matched with
                // month(fecha_asiento) = m and that year.
                int ano_ejercicio = Globales.var_fecha_inicio_ejercicio.Year;

                // Only level-4 plan accounts become rows. The optional account list is applied to
                // the rebuilt plan account number, not to asientos, because each monthly query
                // names one account anyway.
                string sqlwhere_cuentas = "where plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and plan_cuentas.nivel = 4 and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " ";
                string sqlwhere_asiento = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.anulado = 'false' ";

                // The currency filter narrows only the entries. No currency legend is built for
                // the spreadsheet.
                if (var_moneda > 0)
                {
                    sqlwhere_asiento = sqlwhere_asiento + " and asientos.moneda = " + var_moneda.ToString();
                }

                if (par_numero_cuenta_desde > 0 && par_numero_cuenta_hasta > 0)
                {
                    string cuentas_desde_hasta = funciones_publicas.devuelve_cadena_numero_cuentas_entre_rango(par_numero_cuenta_desde, par_numero_cuenta_hasta);

                    sqlwhere_cuentas = sqlwhere_cuentas + " and cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) in (" + cuentas_desde_hasta + ")";
                }

                // Row template: account number, description, twelve month columns _1 to _12 and
                // TOTALES, all starting at 0.00 so that months without entries stay zero. Rows
                // come in code order, codigo_0 through codigo_4.
                string consulta_sql_cuentas = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
                "plan_cuentas.descripcion, " +
                "0.00 as _1, " +
                "0.00 as _2, " +
                "0.00 as _3, " +
                "0.00 as _4, " +
                "0.00 as _5, " +
                "0.00 as _6, " +
                "0.00 as _7, " +
                "0.00 as _8, " +
                "0.00 as _9, " +
                "0.00 as _10, " +
                "0.00 as _11, " +
                "0.00 as _12, " +
                "0.00 as TOTALES " +
                "from plan_cuentas " + sqlwhere_cuentas +
                "order by " +
                "codigo_0, " +
                "codigo_1, " +
                "codigo_2, " +
                "codigo_3, " +
                "codigo_4 ";

                // The connection stays open through all monthly queries. It is closed after the
                // loop, before the early return when no account is found, or in the catch.
                sqlconnection = funciones_publicas.abre_sql(false, "", "");

                DataTable datatable_pantalla = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);

                // This early return happens before the form is disabled, so there is nothing to
                // re-enable.
                if (datatable_pantalla.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No se encontraron cuentas contables para emitir el informe", "");
                    sqlconnection.Close();
                    return;
                }

                (thisEx as Control).Enabled = false;

                // Progress runs from 0 up to the number of accounts.
                reg.Minimum = 0;
                reg.Maximum = datatable_pantalla.Rows.Count;

                // Runs twelve queries per account, one per month; 150 accounts mean 1800 round
                // trips on the same connection.
                for (int r = 0; r < datatable_pantalla.Rows.Count; r++)
                {
                    decimal acumulado_anual;
                    acumulado_anual = 0.00M;

                    // acumulado_anual is reset for every account, so each row's total covers only
                    // its own months.
                    for (int m = 1; m < 13; m++)
                    {
                        string consulta_sql_pantalla_vista_1 = "" +

                        "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                        "DECLARE @moneda_seleccionada int set @moneda_seleccionada = " + var_moneda.ToString().Trim() + " " +
                        "select " +
                        "asientos.id_ejercicio, " +
                        "asientos.numero_cuenta, " +
                        "sum( iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.debito as decimal(24, 6)), iif(asientos.debito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) ) as debito, " +
                        "sum( iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.credito as decimal(24, 6)), iif(asientos.credito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) ) as credito " +
                        "from asientos " + sqlwhere_asiento + " and month(fecha_asiento) = " + m.ToString().Trim() + " and year(fecha_asiento) = " + ano_ejercicio.ToString() + " and numero_cuenta = " + datatable_pantalla.Rows[r]["numero_cuenta"].ToString().Trim() + " " +
                        "group by " +
                        "asientos.id_ejercicio, " +
                        "asientos.numero_cuenta " +
                        "order by " +
                        "asientos.numero_cuenta ";

                        // Each monthly query groups one account in one month, so it returns at
                        // most one row.
                        DataTable datatable_procesa = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_pantalla_vista_1, true);

                        if (datatable_procesa.Rows.Count > 0)
                        {
                            // The month cell receives debit minus credit for that account and
                            // month, with the same currency rule as the other reports. Debito 700
                            // and credito 200 give 500, and a month with more credit than debit
                            // gives a negative value. A month with no entries returns no row and
                            // keeps 0.00.
                            datatable_pantalla.Rows[r]["_" + m.ToString().Trim()] = Convert.ToDecimal(datatable_procesa.Rows[0]["debito"]) - Convert.ToDecimal(datatable_procesa.Rows[0]["credito"]);

                            // The yearly total adds each month's net value, read back from the
                            // cell just written.
                            acumulado_anual = acumulado_anual + Convert.ToDecimal(datatable_pantalla.Rows[r]["_" + m.ToString().Trim()]);
                        }
                    }

                    // Column lookup by name ignores case here, so totales reaches the TOTALES
                    // column created by the query.
                    datatable_pantalla.Rows[r]["totales"] = acumulado_anual;

                    reg.Text = "Procesando cuenta: " + datatable_pantalla.Rows[r]["numero_cuenta"].ToString() + " - " + datatable_pantalla.Rows[r]["descripcion"].ToString();

                    // Both progress values follow the account index, so the bar stops one step
                    // short of Maximum on the last account.
                    reg.Value1 = r;
                    reg.Value2 = r;
                }

                sqlconnection.Close();

                // Marks all written cells as unchanged before export.
                datatable_pantalla.AcceptChanges();

                if (datatable_pantalla.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");

                    (thisEx as Control).Enabled = true;

                    return;
                }


                // Renames the month columns so the spreadsheet headers show month names. The
                // monthly loop relies on the _1 to _12 names, so the renaming must come after it.
                datatable_pantalla.Columns["_1"].ColumnName = "ENERO";
                datatable_pantalla.Columns["_2"].ColumnName = "FEBRERO";
                datatable_pantalla.Columns["_3"].ColumnName = "MARZO";
                datatable_pantalla.Columns["_4"].ColumnName = "ABRIL";
                datatable_pantalla.Columns["_5"].ColumnName = "MAYO";
                datatable_pantalla.Columns["_6"].ColumnName = "JUNIO";
                datatable_pantalla.Columns["_7"].ColumnName = "JULIO";
                datatable_pantalla.Columns["_8"].ColumnName = "AGOSTO";
                datatable_pantalla.Columns["_9"].ColumnName = "SEPTIEMBRE";
                datatable_pantalla.Columns["_10"].ColumnName = "OCTUBRE";
                datatable_pantalla.Columns["_11"].ColumnName = "NOVIEMBRE";
                datatable_pantalla.Columns["_12"].ColumnName = "DICIEMBRE";


                SaveFileDialog openArchivo = new SaveFileDialog();
                openArchivo.RestoreDirectory = true;
                openArchivo.Title = "Excel";
                openArchivo.DefaultExt = "xlsx";
                openArchivo.Filter = "xlsx files (*.xlsx)|*.xlsx";
                // Cancelling clears the progress bar and re-enables the form without writing
                // anything.
                if (openArchivo.ShowDialog() == DialogResult.Cancel)
                {
                    reg.Text = "";

                    reg.Value1 = 0;
                    reg.Value2 = 0;

                    (thisEx as Control).Enabled = true;

                    return;
                }


                // Exports the table to the chosen path with this sheet title. The progress bar is
                // cleared and the form re-enabled only after the export returns.
                npoi_excel.DataTableToExcel(openArchivo.FileName, datatable_pantalla, "SUMAS Y SALDOS ANUAL", true);



                reg.Text = "";

                reg.Value1 = 0;
                reg.Value2 = 0;

                (thisEx as Control).Enabled = true;

                funciones_publicas.mensaje_informacion("El archivo .xlsx fue creado con éxito", "");
            }
            catch (Exception ex)
            {
                // On failure the connection is closed if it was opened, and the form is re-enabled
                // if it was found, before the error is shown.
                if (sqlconnection != null)
                {
                    sqlconnection.Close();
                }

                if (thisEx != null)
                {
                    (thisEx as Control).Enabled = true;
                }

                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Builds income statement data. Entries in the range and entries from the exercise start
        /// to par_fecha_hasta are queried separately. Each row is labelled with its own account
        /// description and with the descriptions of its two-digit and four-digit parent accounts,
        /// and the two sets are merged. Range rows carry amounts in debito and credito, the other
        /// set in debito_anterior and credito_anterior, so each row fills only one pair. No
        /// currency filter is applied and the legend stays empty.
        /// </summary>
        public void cuadro_resultados(RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, string par_fecha_desde, string par_fecha_hasta)
        {
            int var_numero_cuenta_desde = par_numero_cuenta_desde;
            int var_numero_cuenta_hasta = par_numero_cuenta_hasta;

            string var_fecha_desde = par_fecha_desde.Trim().Replace("'", "''") + " 00:00:00";
            string var_fecha_hasta = par_fecha_hasta.Trim().Replace("'", "''") + " 23:59:59";
            string moneda_leyenda = "";
            string fecha_leyenda = "DESDE: " + par_fecha_desde + " - HASTA: " + par_fecha_hasta;
            string rango_cuentas_contables = "";
            
            // Both WHERE clauses test plan_cuentas columns, so they only fit queries that join
            // plan_cuentas. Entries with no matching plan row are left out despite the left join.
            string sqlwhere = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fecha_desde.Trim() + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.anulado = 'false'";
            // sqlwhere_anterior starts at the exercise start date, formatted day/month/year, and
            // ends at var_fecha_hasta, so it also covers the range chosen by the user.
            string sqlwhere_anterior = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + Globales.var_fecha_inicio_ejercicio.ToString("dd/MM/yyyy HH:mm:ss") + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.anulado = 'false'";

            // The range compares the first four digits of numero_cuenta as an integer. Account
            // 41203 yields 4120 and is included when par_numero_cuenta_desde <= 4120 <=
            // par_numero_cuenta_hasta. The bounds are therefore four-digit prefixes, not full
            // account numbers.
            if (var_numero_cuenta_desde > 0 && var_numero_cuenta_hasta > 0)
            {
                sqlwhere = sqlwhere + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) >= " + var_numero_cuenta_desde.ToString().Trim() + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) <= " + var_numero_cuenta_hasta.ToString().Trim();
                sqlwhere_anterior = sqlwhere_anterior + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) >= " + var_numero_cuenta_desde.ToString().Trim() + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) <= " + var_numero_cuenta_hasta.ToString().Trim();
            }

            DataTable datatable = new DataTable();

            try
            {
                // Gets each entry's first two digits and the description of the plan account whose
                // codes, joined as text, equal those digits followed by 000; for 41203 that is
                // account 41000. The comparison is on strings, and SQL Server ignores trailing
                // spaces in equality, so padding from the char(3) cast does not prevent a match.
                string consulta_sql_subcuentas_resultado_positivo = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "substring(cast(asientos.numero_cuenta as char(10)), 1, 2) as numero_subcuenta_2, " +
                "isnull(plan_cuentas.descripcion, space(60)) as det_subcuenta " +
                "from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 2) + '000' " +
                sqlwhere +
                " order by " +
                "asientos.numero_cuenta ";

                // Same idea for the four-digit parent: 41203 gives 4120 and is matched with plan
                // account 41200.
                string consulta_sql_subcuentas_resultado_negativo = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as numero_subcuenta_4, " +
                "isnull(plan_cuentas.descripcion, space(60)) as det_subcuenta " +
                "from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 4) + '0' " +
                sqlwhere +
                " order by " +
                "asientos.numero_cuenta ";

                // Returns one row per entry in the range, with its account description from a join
                // on the rebuilt integer account number. The anterior columns are 0.00, and both
                // parent description columns start as 60 spaces for the loop below to fill.
                string consulta_sql_data = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "asientos.id, " +
                "asientos.fecha_procesado, " +
                "asientos.empresa, " +
                "asientos.id_ejercicio, " +
                "asientos.fecha_asiento, " +
                "asientos.numero_asiento, " +
                "asientos.tipo_cambio, " +
                "asientos.tipo_asiento, " +
                "asientos.numero_cuenta, " +
                "asientos.moneda, " +
                "asientos.descripcion, " +
                "asientos.cantidad, " +
                "asientos.debito, " +
                "asientos.credito, " +
                "asientos.id_grupo_comprobantes_compras, " +
                "asientos.anulado, " +
                "0.00 as credito_anterior, " +
                "0.00 as debito_anterior, " +
                "substring(cast(asientos.numero_cuenta as char(10)), 1, 2) as numero_subcuenta_2, " +
                "substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as numero_subcuenta_4, " +
                "space(60) as det_subcuenta_2, " +
                "space(60) as det_subcuenta_4, " +
                "isnull(plan_cuentas.descripcion, space(60)) as det_cuenta " +
                "from asientos left join plan_cuentas on cast( cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) as int) = asientos.numero_cuenta " +
                sqlwhere +
                " order by " +
                "asientos.numero_cuenta ";

                // This connection serves the three range queries and is closed before the parent
                // descriptions are matched.
                SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

                DataTable datatable_subcuentas_resultado_positivo = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_subcuentas_resultado_positivo, true);
                DataTable datatable_subcuentas_resultado_negativo = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_subcuentas_resultado_negativo, true);
                DataTable datatable_data = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_data, true);

                sqlconnection.Close();

                // An empty table stands in when the query returned nothing, because
                // CopyToDataTable throws on an empty sequence. The fill loops below then find no
                // matches.
                DataTable distinctValues_subcuentas_resultado_positivo = new DataTable();

                if (datatable_subcuentas_resultado_positivo.Rows.Count > 0)
                {
                    // Keeps one row per two-digit prefix: the rows are ordered by prefix, grouped,
                    // and the first row of each group is copied. This is needed because the query
                    // returns one row per entry.
                    distinctValues_subcuentas_resultado_positivo = datatable_subcuentas_resultado_positivo.AsEnumerable().OrderBy(r => r.Field<Object>("numero_subcuenta_2")).GroupBy(r => new { numero_subcuenta_2 = r.Field<Object>("numero_subcuenta_2") }).Select(g => g.First()).CopyToDataTable();
                }

                DataTable distinctValues_subcuentas_resultado_negativo = new DataTable();

                if (datatable_subcuentas_resultado_negativo.Rows.Count > 0)
                {
                    // Same deduplication for the four-digit prefixes.
                    distinctValues_subcuentas_resultado_negativo = datatable_subcuentas_resultado_negativo.AsEnumerable().OrderBy(r => r.Field<Object>("numero_subcuenta_4")).GroupBy(r => new { numero_subcuenta_4 = r.Field<Object>("numero_subcuenta_4") }).Select(g => g.First()).CopyToDataTable();
                }

                // For each entry, every distinct prefix is compared as an integer and the matching
                // description is copied. Prefixes are unique after grouping, so each column gets
                // at most one match.
                for (int r = 0; r < datatable_data.Rows.Count; r++)
                {
                    for (int r1 = 0; r1 < distinctValues_subcuentas_resultado_positivo.Rows.Count; r1++)
                    {
                        if (Convert.ToInt32(datatable_data.Rows[r]["numero_subcuenta_2"]) == Convert.ToInt32(distinctValues_subcuentas_resultado_positivo.Rows[r1]["numero_subcuenta_2"]))
                        {
                            datatable_data.Rows[r]["det_subcuenta_2"] = distinctValues_subcuentas_resultado_positivo.Rows[r1]["det_subcuenta"].ToString().Trim();
                        }
                    }
                    for (int r2 = 0; r2 < distinctValues_subcuentas_resultado_negativo.Rows.Count; r2++)
                    {
                        if (Convert.ToInt32(datatable_data.Rows[r]["numero_subcuenta_4"]) == Convert.ToInt32(distinctValues_subcuentas_resultado_negativo.Rows[r2]["numero_subcuenta_4"]))
                        {
                            datatable_data.Rows[r]["det_subcuenta_4"] = distinctValues_subcuentas_resultado_negativo.Rows[r2]["det_subcuenta"].ToString().Trim();
                        }
                    }
                }


                // The parent-description queries for the anterior period follow the same pattern,
                // using sqlwhere_anterior.
                string consulta_sql_inferior_subcuentas_resultado_positivo = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "substring(cast(asientos.numero_cuenta as char(10)), 1, 2) as numero_subcuenta_2, " +
                "isnull(plan_cuentas.descripcion, space(60)) as det_subcuenta " +
                "from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 2) + '000' " +
                sqlwhere_anterior +
                " order by " +
                "asientos.numero_cuenta ";

                string consulta_sql_inferior_subcuentas_resultado_negativo = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as numero_subcuenta_4, " +
                "isnull(plan_cuentas.descripcion, space(60)) as det_subcuenta " +
                "from asientos left join plan_cuentas on cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) = substring(cast(asientos.numero_cuenta as char(10)), 1, 4) + '0' " +
                sqlwhere_anterior +
                " order by " +
                "asientos.numero_cuenta ";

                // Anterior rows put their amounts into debito_anterior and credito_anterior and
                // set debito and credito to 0.00, the mirror of consulta_sql_data. After merging,
                // each row keeps its period's amounts in its own pair of columns.
                string consulta_sql_inferior_data = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "asientos.id, " +
                "asientos.fecha_procesado, " +
                "asientos.empresa, " +
                "asientos.id_ejercicio, " +
                "asientos.fecha_asiento, " +
                "asientos.numero_asiento, " +
                "asientos.tipo_cambio, " +
                "asientos.tipo_asiento, " +
                "asientos.numero_cuenta, " +
                "asientos.moneda, " +
                "asientos.descripcion, " +
                "asientos.cantidad, " +
                "asientos.debito as debito_anterior, " +
                "asientos.credito as credito_anterior, " +
                "asientos.id_grupo_comprobantes_compras, " +
                "asientos.anulado, " +
                "0.00 as credito, " +
                "0.00 as debito, " +
                "substring(cast(asientos.numero_cuenta as char(10)), 1, 2) as numero_subcuenta_2, " +
                "substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as numero_subcuenta_4, " +
                "space(60) as det_subcuenta_2, " +
                "space(60) as det_subcuenta_4, " +
                "isnull(plan_cuentas.descripcion, space(60)) as det_cuenta " +
                "from asientos left join plan_cuentas on cast( cast(plan_cuentas.codigo_0 as char(1)) + cast(plan_cuentas.codigo_1 as char(1)) + cast(plan_cuentas.codigo_2 as char(1)) + cast(plan_cuentas.codigo_3 as char(1)) + cast(plan_cuentas.codigo_4 as char(3)) as int) = asientos.numero_cuenta " +
                sqlwhere_anterior +
                " order by " +
                "asientos.numero_cuenta ";

                // A second connection is opened for the anterior queries, since the first was
                // closed.
                sqlconnection = funciones_publicas.abre_sql(false, "", "");

                DataTable datatable_inferior_subcuentas_resultado_positivo = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_inferior_subcuentas_resultado_positivo, true);
                DataTable datatable_inferior_subcuentas_resultado_negativo = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_inferior_subcuentas_resultado_negativo, true);
                DataTable datatable_inferior_data = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_inferior_data, true);

                sqlconnection.Close();

                DataTable distinctValues_inferior_subcuentas_resultado_positivo = new DataTable();

                if (datatable_inferior_subcuentas_resultado_positivo.Rows.Count > 0)
                {
                    distinctValues_inferior_subcuentas_resultado_positivo = datatable_inferior_subcuentas_resultado_positivo.AsEnumerable().OrderBy(r => r.Field<Object>("numero_subcuenta_2")).GroupBy(r => new { numero_subcuenta_2 = r.Field<Object>("numero_subcuenta_2") }).Select(g => g.First()).CopyToDataTable();
                }

                DataTable distinctValues_inferior_subcuentas_resultado_negativo = new DataTable();

                if (datatable_inferior_subcuentas_resultado_negativo.Rows.Count > 0)
                {
                    distinctValues_inferior_subcuentas_resultado_negativo = datatable_inferior_subcuentas_resultado_negativo.AsEnumerable().OrderBy(r => r.Field<Object>("numero_subcuenta_4")).GroupBy(r => new { numero_subcuenta_4 = r.Field<Object>("numero_subcuenta_4") }).Select(g => g.First()).CopyToDataTable();
                }

                // Fills the parent descriptions of the anterior rows from their own deduplicated
                // prefix tables.
                for (int r = 0; r < datatable_inferior_data.Rows.Count; r++)
                {
                    for (int r1 = 0; r1 < distinctValues_inferior_subcuentas_resultado_positivo.Rows.Count; r1++)
                    {
                        if (Convert.ToInt32(datatable_inferior_data.Rows[r]["numero_subcuenta_2"]) == Convert.ToInt32(distinctValues_inferior_subcuentas_resultado_positivo.Rows[r1]["numero_subcuenta_2"]))
                        {
                            datatable_inferior_data.Rows[r]["det_subcuenta_2"] = distinctValues_inferior_subcuentas_resultado_positivo.Rows[r1]["det_subcuenta"].ToString().Trim();
                        }
                    }
                    for (int r2 = 0; r2 < distinctValues_inferior_subcuentas_resultado_negativo.Rows.Count; r2++)
                    {
                        if (Convert.ToInt32(datatable_inferior_data.Rows[r]["numero_subcuenta_4"]) == Convert.ToInt32(distinctValues_inferior_subcuentas_resultado_negativo.Rows[r2]["numero_subcuenta_4"]))
                        {
                            datatable_inferior_data.Rows[r]["det_subcuenta_4"] = distinctValues_inferior_subcuentas_resultado_negativo.Rows[r2]["det_subcuenta"].ToString().Trim();
                        }
                    }
                }
                // Range rows are merged first, then anterior rows. Columns are matched by name, so
                // the different column order of the two selects does not matter.
                datatable.Merge(datatable_data);
                datatable.Merge(datatable_inferior_data);

                // Nothing in either period shows the message and skips the preview.
                if (datatable.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");
                    return;
                }

                informe_cuadro_de_resultados informe_cuadro_de_resultados = new informe_cuadro_de_resultados();
                // moneda_leyenda is empty for this report.
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Previsualiza cuadro resultados", informe_cuadro_de_resultados, "", datatable, 1, new DataTable[] { datatable }, moneda_leyenda, fecha_leyenda, rango_cuentas_contables, "", true, false);
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Builds expense data by group. Like cuadro_resultados, it takes range entries and entries
        /// from the exercise start to par_fecha_hasta, with amounts in debito and credito or in the
        /// anterior pair. It selects only a few columns, derives numero_subcuenta_5 from the
        /// account number, and labels each row with its account description instead of parent
        /// descriptions. The WHERE clauses do not touch plan_cuentas, so no join is needed.
        /// </summary>
        public void egresos_por_grupo_gastos (RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, string par_fecha_desde, string par_fecha_hasta)
        {
            int var_numero_cuenta_desde = par_numero_cuenta_desde;
            int var_numero_cuenta_hasta = par_numero_cuenta_hasta;

            string var_fecha_desde = par_fecha_desde.Trim().Replace("'", "''") + " 00:00:00";
            string var_fecha_hasta = par_fecha_hasta.Trim().Replace("'", "''") + " 23:59:59";
            string moneda_leyenda = "";
            string fecha_leyenda = "DESDE: " + par_fecha_desde + " - HASTA: " + par_fecha_hasta;
            string rango_cuentas_contables = "";

            string sqlwhere = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fecha_desde.Trim() + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and asientos.anulado = 'false'";
            // The second clause starts at the exercise start date and runs to var_fecha_hasta, so
            // it includes the selected range as well.
            string sqlwhere_anterior = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + Globales.var_fecha_inicio_ejercicio.ToString("dd/MM/yyyy HH:mm:ss") + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and asientos.anulado = 'false'";

            // Bounds are compared with the first four digits of the account number, as in
            // cuadro_resultados.
            if (var_numero_cuenta_desde > 0 && var_numero_cuenta_hasta > 0)
            {
                sqlwhere = sqlwhere + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) >= " + var_numero_cuenta_desde.ToString().Trim() + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) <= " + var_numero_cuenta_hasta.ToString().Trim();
                sqlwhere_anterior = sqlwhere_anterior + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) >= " + var_numero_cuenta_desde.ToString().Trim() + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) <= " + var_numero_cuenta_hasta.ToString().Trim();
            }

            DataTable datatable = new DataTable();

            try
            {
                // numero_subcuenta_5 is characters 5 to 7 of the account number as text, cast to
                // int. 4120015 gives 15, and a five-digit 41203 gives 3 followed by trailing
                // spaces, which casts to 3.
                string consulta_sql_data = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "asientos.id_ejercicio, " +
                "asientos.numero_cuenta, " +
                "asientos.debito, " +
                "asientos.credito, " +
                "0.00 as credito_anterior, " +
                "0.00 as debito_anterior, " +
                "cast(substring(cast(asientos.numero_cuenta as char(10)), 5, 3) as int) as numero_subcuenta_5, " +
                "space(60) as det_cuenta " +
                "from asientos " +
                sqlwhere +
                " order by " +
                "asientos.numero_cuenta ";

                // Anterior rows swap the amounts into debito_anterior and credito_anterior and
                // zero the current pair.
                string consulta_sql_inferior_data = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "asientos.id_ejercicio, " +
                "asientos.numero_cuenta, " +
                "asientos.debito as debito_anterior, " +
                "asientos.credito as credito_anterior, " +
                "0.00 as credito, " +
                "0.00 as debito, " +
                "cast(substring(cast(asientos.numero_cuenta as char(10)), 5, 3) as int) as numero_subcuenta_5, " +
                "space(60) as det_cuenta " +
                "from asientos " +
                sqlwhere_anterior +
                " order by " +
                "asientos.numero_cuenta ";

                string consulta_sql_cuentas = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
                "plan_cuentas.descripcion " +
                "from plan_cuentas where " +
                "plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
                "plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

                // All three queries share this connection, which is closed before merging.
                SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

                DataTable datatable_data = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_data, true);
                DataTable datatable_inferior_data = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_inferior_data, true);

                DataTable datatable_cuentas = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);

                sqlconnection.Close();

                // The range rows provide the schema, and the anterior rows are appended by column
                // name.
                datatable.Merge(datatable_data);
                datatable.Merge(datatable_inferior_data);

                if (datatable.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");
                    return;
                }

                // Descriptions are looked up after merging, so both periods are labelled in one
                // pass.
                for (int r = 0; r < datatable.Rows.Count; r++)
                {
                    int numero_cuenta = Convert.ToInt32(datatable.Rows[r]["numero_cuenta"]);

                    DataRow[] numero_cuenta_proveedor = datatable_cuentas.Select("numero_cuenta=" + numero_cuenta.ToString().Trim());

                    if (numero_cuenta_proveedor.Length != 0)
                    {
                        datatable.Rows[r]["det_cuenta"] = numero_cuenta_proveedor[0][1].ToString().Trim();
                    }
                }

                string joho = JsonConvert.SerializeObject(datatable);

                informe_egresos_por_grupo_gastos informe_egresos_por_grupo_gastos = new informe_egresos_por_grupo_gastos();
                // The merged table goes to the report without an AcceptChanges call, unlike most
                // reports here.
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Egresos por grupo de gastos", informe_egresos_por_grupo_gastos, "", datatable, 1, new DataTable[] { datatable }, moneda_leyenda, fecha_leyenda, rango_cuentas_contables, "", true, false);
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Builds balance sheet data. There is one row per account, holding debits minus credits
        /// inside the date range, plus the descriptions of the account and of four parent levels.
        /// Parents are found by truncating the account number and padding it back with zeros, so
        /// the plan must hold accounts numbered that way. No currency filter is applied.
        /// </summary>
        public void balance_patrimonial(RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, string par_fecha_desde, string par_fecha_hasta)
        {
            int var_numero_cuenta_desde = par_numero_cuenta_desde;
            int var_numero_cuenta_hasta = par_numero_cuenta_hasta;

            string var_fecha_desde = par_fecha_desde.Trim().Replace("'", "''") + " 00:00:00";
            string var_fecha_hasta = par_fecha_hasta.Trim().Replace("'", "''") + " 23:59:59";
            string moneda_leyenda = "";
            string fecha_leyenda = "DESDE: " + par_fecha_desde + " - HASTA: " + par_fecha_hasta;
            string rango_cuentas_contables = "";

            // Only the date range, company, exercise and annulment filter the entries. The
            // optional range compares four-digit prefixes again.
            string sqlwhere = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fecha_desde.Trim() + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and asientos.anulado = 'false'";

            if (var_numero_cuenta_desde > 0 && var_numero_cuenta_hasta > 0)
            {
                sqlwhere = sqlwhere + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) >= " + var_numero_cuenta_desde.ToString().Trim() + " and cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) <= " + var_numero_cuenta_hasta.ToString().Trim();
            }

            DataTable datatable_data_2 = new DataTable();

            try
            {
                // Groups by account and returns saldo = sum(debito) - sum(credito).
                // numero_subcuenta_0 to _3 are the first one to four digits as integers, so 41203
                // gives 4, 41, 412 and 4120. Each det_cuenta column starts as 60 spaces.
                string consulta_sql_data = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "0 as grupo, " +
                "cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 1) as int) as numero_subcuenta_0, " +
                "space(60) as det_cuenta_0, " +
                "cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 2) as int) as numero_subcuenta_1, " +
                "space(60) as det_cuenta_1, " +
                "cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 3) as int) as numero_subcuenta_2, " +
                "space(60) as det_cuenta_2, " +
                "cast(substring(cast(asientos.numero_cuenta as char(10)), 1, 4) as int) as numero_subcuenta_3, " +
                "space(60) as det_cuenta_3, " +
                "asientos.numero_cuenta, " +
                "space(60) as det_cuenta_4, " +
                "sum(asientos.debito) - sum(asientos.credito) as saldo " +
                "from asientos " +
                sqlwhere +
                " group by " +
                "asientos.numero_cuenta " +
                "order by " +
                "asientos.numero_cuenta ";

                string consulta_sql_cuentas = "" +

                "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
                "select " +
                "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
                "plan_cuentas.descripcion " +
                "from plan_cuentas where " +
                "plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
                "plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

                SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

                DataTable datatable_data = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_data, true);

                DataTable datatable_cuentas = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);

                sqlconnection.Close();

                // Merging copies the query result into the table that is filled and emitted.
                datatable_data_2.Merge(datatable_data);

                if (datatable_data_2.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");
                    return;
                }

                for (int r = 0; r < datatable_data_2.Rows.Count; r++)
                {
                    // Parent numbers pad each prefix back to five digits: 41203 gives 40000,
                    // 41000, 41200 and 41230, and the last lookup uses the account itself.
                    // Substring needs at least four characters, so a shorter account number throws
                    // and the catch shows the error.
                    int nro_numero_cuenta_0 = Convert.ToInt32(datatable_data_2.Rows[r]["numero_cuenta"].ToString().Substring(0, 1) + "0000");
                    int nro_numero_cuenta_1 = Convert.ToInt32(datatable_data_2.Rows[r]["numero_cuenta"].ToString().Substring(0, 2) + "000");
                    int nro_numero_cuenta_2 = Convert.ToInt32(datatable_data_2.Rows[r]["numero_cuenta"].ToString().Substring(0, 3) + "00");
                    int nro_numero_cuenta_3 = Convert.ToInt32(datatable_data_2.Rows[r]["numero_cuenta"].ToString().Substring(0, 4) + "0");
                    int nro_numero_cuenta = Convert.ToInt32(datatable_data_2.Rows[r]["numero_cuenta"]);

                    DataRow[] numero_cuenta_proveedor_0 = datatable_cuentas.Select("numero_cuenta=" + nro_numero_cuenta_0.ToString().Trim());
                    DataRow[] numero_cuenta_proveedor_1 = datatable_cuentas.Select("numero_cuenta=" + nro_numero_cuenta_1.ToString().Trim());
                    DataRow[] numero_cuenta_proveedor_2 = datatable_cuentas.Select("numero_cuenta=" + nro_numero_cuenta_2.ToString().Trim());
                    DataRow[] numero_cuenta_proveedor_3 = datatable_cuentas.Select("numero_cuenta=" + nro_numero_cuenta_3.ToString().Trim());
                    DataRow[] numero_cuenta_proveedor_4 = datatable_cuentas.Select("numero_cuenta=" + nro_numero_cuenta.ToString().Trim());

                    // Each level is filled on its own. A missing parent keeps its 60-space
                    // placeholder while the other levels still get their descriptions.
                    if (numero_cuenta_proveedor_0.Length != 0)
                    {
                        datatable_data_2.Rows[r]["det_cuenta_0"] = numero_cuenta_proveedor_0[0][1].ToString().Trim();
                    }
                    if (numero_cuenta_proveedor_1.Length != 0)
                    {
                        datatable_data_2.Rows[r]["det_cuenta_1"] = numero_cuenta_proveedor_1[0][1].ToString().Trim();
                    }
                    if (numero_cuenta_proveedor_2.Length != 0)
                    {
                        datatable_data_2.Rows[r]["det_cuenta_2"] = numero_cuenta_proveedor_2[0][1].ToString().Trim();
                    }
                    if (numero_cuenta_proveedor_3.Length != 0)
                    {
                        datatable_data_2.Rows[r]["det_cuenta_3"] = numero_cuenta_proveedor_3[0][1].ToString().Trim();
                    }
                    if (numero_cuenta_proveedor_4.Length != 0)
                    {
                        datatable_data_2.Rows[r]["det_cuenta_4"] = numero_cuenta_proveedor_4[0][1].ToString().Trim();
                    }
                }

                // Accepts all description edits before the table goes to the report.
                datatable_data_2.AcceptChanges();

                informe_de_balance_patrimonial informe_de_balance_patrimonial = new informe_de_balance_patrimonial();
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Balance patrimonial", informe_de_balance_patrimonial, "", datatable_data_2, 1, new DataTable[] { datatable_data_2 }, moneda_leyenda, fecha_leyenda, rango_cuentas_contables, "", true, false);
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Lists inflation adjustments. Each entry in the range appears individually, not grouped,
        /// together with its month. Entries of accounts marked ajustable in the plan have their
        /// debit and credit multiplied by that month's coefficient from coeficientes_inflacion.
        /// Other entries keep their amounts, with coefficient 0.00 and ajustable false. Filters and
        /// the currency rule match sumas_y_saldos.
        /// </summary>
        public void ajuste_por_inflacion(RadForm par_radform_mdi, int par_numero_cuenta_desde, string par_detalle_cuenta_desde, int par_numero_cuenta_hasta, string par_detalle_cuenta_hasta, int par_codigo_moneda, string par_detalle_moneda, string par_fecha_desde, string par_fecha_hasta)
        {
            int var_moneda = par_codigo_moneda;
            string var_moneda_detalle = par_detalle_moneda.Trim();
            string var_fecha_desde = par_fecha_desde.Trim().Replace("'", "''") + " 00:00:00";
            string var_fecha_hasta = par_fecha_hasta.Trim().Replace("'", "''") + " 23:59:59";
            string moneda_leyenda = "";
            string fecha_leyenda = "DESDE: " + par_fecha_desde + " - HASTA: " + par_fecha_hasta;
            string rango_cuentas_contables = "";
            
            string sqlwhere = "where asientos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and asientos.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and asientos.fecha_asiento >= '" + var_fecha_desde.Trim() + "' and  asientos.fecha_asiento <= '" + var_fecha_hasta.Trim() + "' and asientos.anulado = 'false' ";

            if (var_moneda > 0)
            {
                sqlwhere = sqlwhere + " and asientos.moneda = " + var_moneda.ToString();
                moneda_leyenda = var_moneda_detalle.ToUpper();
            }
            else
            {
                moneda_leyenda = "PESOS";
            }

            if (par_numero_cuenta_desde > 0 && par_numero_cuenta_hasta > 0)
            {
                string cuentas_desde_hasta = funciones_publicas.devuelve_cadena_numero_cuentas_entre_rango(par_numero_cuenta_desde, par_numero_cuenta_hasta);

                sqlwhere = sqlwhere + " and asientos.numero_cuenta in ( " + cuentas_desde_hasta + ")";
            }

            // mes_asiento later selects the coefficient. coeficiente and ajustable start as 0.00
            // and a false bit and are overwritten only for adjustable accounts.
            string consulta_sql_pantalla_vista_1 = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "DECLARE @moneda_seleccionada int set @moneda_seleccionada = " + var_moneda.ToString().Trim() + " " +
            "select " +
            "asientos.id_ejercicio, " +
            "month(asientos.fecha_asiento) as mes_asiento, " +
            "asientos.numero_cuenta, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.debito as decimal(24, 6)), iif(asientos.debito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) as debito, " +
            "iif(@moneda_seleccionada = 0 or @moneda_seleccionada = 1, cast(asientos.credito as decimal(24, 6)), iif(asientos.credito = 0, 0, cast(asientos.cantidad as decimal(24, 6)))) as credito, " +
            "0.00 as coeficiente, " +
            "space(60) as det_cuenta, " +
            "cast('False' as Bit) as ajustable " +
            "from asientos " +
            sqlwhere +
            " order by " +
            "asientos.numero_cuenta, " +
            "asientos.fecha_asiento, " +
            "asientos.tipo_asiento, " +
            "asientos.numero_asiento ";

            // This plan query also brings the ajustable flag, which the second Select below reads.
            string consulta_sql_cuentas = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "select " +
            "cast(trim(cast(plan_cuentas.codigo_0 as char(1))) + trim(cast(plan_cuentas.codigo_1 as char(1))) + trim(cast(plan_cuentas.codigo_2 as char(1))) + trim(cast(plan_cuentas.codigo_3 as char(1))) + trim(cast(plan_cuentas.codigo_4 as char(3))) as int) as numero_cuenta, " +
            "plan_cuentas.descripcion, " +
            "plan_cuentas.ajustable as ajustable " +
            "from plan_cuentas where " +
            "plan_cuentas.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
            "plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

            // All coefficients of the company and exercise are loaded once and searched in memory
            // by month.
            string consulta_sql_coeficientes_inflacion = "" +

            "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "select " +
            "coeficientes_inflacion.* " +
            "from coeficientes_inflacion where " +
            "coeficientes_inflacion.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
            "coeficientes_inflacion.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();

            SqlConnection sqlconnection = funciones_publicas.abre_sql(false, "", "");

            DataTable datatable_pantalla_vista_1 = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_pantalla_vista_1, true);
            DataTable datatable_cuentas = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_cuentas, true);
            DataTable datatable_coeficientes = funciones_publicas.libcon1_a_datatable(sqlconnection, consulta_sql_coeficientes_inflacion, true);

            sqlconnection.Close();

            try
            {
                // With no entries in the range the method returns after the message.
                if (datatable_pantalla_vista_1.Rows.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("No hay información para emitir", "");
                    return;
                }

                for (int r = 0; r < datatable_pantalla_vista_1.Rows.Count; r++)
                {
                    int numero_cuenta = Convert.ToInt32(datatable_pantalla_vista_1.Rows[r]["numero_cuenta"]);
                    
                    DataRow[] numero_cuenta_proveedor = datatable_cuentas.Select("numero_cuenta=" + numero_cuenta.ToString().Trim());

                    if (numero_cuenta_proveedor.Length != 0)
                    {
                        datatable_pantalla_vista_1.Rows[r]["det_cuenta"] = numero_cuenta_proveedor[0][1].ToString().Trim();
                    }


                    // The filter combines the account number with ajustable=true. An account that
                    // exists but is not adjustable returns no rows, and its entry stays
                    // unadjusted.
                    DataRow[] cuenta_ajustable = datatable_cuentas.Select("numero_cuenta=" + numero_cuenta.ToString().Trim() + " and ajustable=true");

                    if (cuenta_ajustable.Length != 0)
                    {
                        datatable_pantalla_vista_1.Rows[r]["ajustable"] = true;

                        // The coefficient is looked up by the entry's month. When the table has no
                        // row for that month the value is 1.00, and the amounts stay as they were.
                        decimal coeficiente = retorna_coeficiente_inflacion_segun_mes(datatable_coeficientes, Convert.ToInt32(datatable_pantalla_vista_1.Rows[r]["mes_asiento"]));

                        datatable_pantalla_vista_1.Rows[r]["coeficiente"] = coeficiente;

                        // Only non-zero sides are multiplied. With coefficient 1.25, debito 1000
                        // becomes 1250 and a zero credito stays zero. The multiplication happens
                        // in memory and does not change asientos.
                        if (Convert.ToDecimal(datatable_pantalla_vista_1.Rows[r]["debito"]) != 0.00M)
                        {
                            datatable_pantalla_vista_1.Rows[r]["debito"] = Convert.ToDecimal(datatable_pantalla_vista_1.Rows[r]["debito"]) * coeficiente;
                        }

                        if (Convert.ToDecimal(datatable_pantalla_vista_1.Rows[r]["credito"]) != 0.00M)
                        {
                            datatable_pantalla_vista_1.Rows[r]["credito"] = Convert.ToDecimal(datatable_pantalla_vista_1.Rows[r]["credito"]) * coeficiente;
                        }
                    }
                }

                datatable_pantalla_vista_1.AcceptChanges();

                // The shared balance is reset before emitting, as in the ledgers.
                funciones_informes.var_saldo = 0.00M;

                informe_ajuste_por_inflacion informe_ajuste_por_inflacion = new informe_ajuste_por_inflacion();
                informes_tel_clase.emite_por_pantalla(par_radform_mdi, "Previsualiza ajuste por inflación", informe_ajuste_por_inflacion, "", datatable_pantalla_vista_1, 1, new DataTable[] { datatable_pantalla_vista_1 }, moneda_leyenda, fecha_leyenda, rango_cuentas_contables, "", true, false);
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }

        /// <summary>
        /// Returns the coeficiente of the first row whose mes equals par_mes_asiento, scanning in
        /// table order, so for a duplicated month the earlier row wins. With no match or an empty
        /// table it returns 1.00, which leaves amounts unchanged when multiplied. A DBNull mes or
        /// coeficiente makes Convert throw.
        /// </summary>
        public decimal retorna_coeficiente_inflacion_segun_mes(DataTable par_obj_datatable_coeficientes, int par_mes_asiento)
        {
            for (int i = 0; i < par_obj_datatable_coeficientes.Rows.Count; i++)
            {
                if (Convert.ToInt32(par_obj_datatable_coeficientes.Rows[i]["mes"]) == par_mes_asiento)
                {
                    return Convert.ToDecimal(par_obj_datatable_coeficientes.Rows[i]["coeficiente"]);
                }
            }

            return 1.00M;
        }
    }
}
