/*
 * Looks up a four-digit subaccount code in plan_cuentas for one company and the exercise id held
 * in Globales.var_id_ejercicio, and builds its description from four levels of the chart. The code
 * is validated and split into four digits. Four queries then match one, two, three and four
 * leading digits, each left-joined to monedas in the database named by the base_complementos
 * setting. Only when all four queries return rows are Detalle and Detalle_ultimo_nivel filled;
 * otherwise they are cleared and Error explains why. Callers call consultar and then read the
 * three properties, which keep the result of the last call.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace obdazoidad
{
    /// <summary>
    /// Holds the outputs of the last consultar call in its three properties.
    /// </summary>
    class consulta_sub_cuenta_contable_por_codigo
    {

        #region declaraciones
        /// <summary>
        /// Full path text, one trimmed description per level joined with " - ", or empty after any
        /// failed or rejected lookup.
        /// </summary>
        string detalle;
        public string Detalle
        {
            get { return detalle; }
            set { detalle = value; }
        }

        /// <summary>
        /// Description of the fourth-level row alone, or empty when the lookup does not succeed.
        /// </summary>
        string detalle_ultimo_nivel;
        public string Detalle_ultimo_nivel
        {
            get { return detalle_ultimo_nivel; }
            set { detalle_ultimo_nivel = value; }
        }

        /// <summary>
        /// Message for the caller; empty after a successful lookup and after a zero, negative or
        /// null code.
        /// </summary>
        string var_error;
        public string Error
        {
            get { return var_error; }
            set { var_error = value; }
        }

        /// <summary>
        /// Created in the constructor and used to read the configured database names, open a
        /// connection and run each query.
        /// </summary>
        funciones_publicas funciones_publicas;
        #endregion


        #region METODOS

        /// <summary>
        /// par_coneccion_sql may be null, in which case a connection is opened and closed inside
        /// this call. Results are not returned; they are written to Detalle, Detalle_ultimo_nivel
        /// and Error.
        /// </summary>
        public void consultar(string par_nro_subcuenta, string par_empresa, SqlConnection par_coneccion_sql)
        {
            // The numeric check runs before the length checks, so a non-numeric code gives an
            // error message and a null code gives 0. A zero or negative code clears all three
            // outputs with no error message, which is why "0000" never reaches the lookup.
            int nro_subcuenta = 0;
            if (par_nro_subcuenta != null && !int.TryParse(par_nro_subcuenta, out nro_subcuenta))
            {
                Detalle = "";
                Detalle_ultimo_nivel = "";
                Error = "El Código de subcuenta ingresado no es válido";
                return;
            }

            if (nro_subcuenta <= 0)
            {
                Detalle = "";
                Detalle_ultimo_nivel = "";
                Error = "";
                return;
            }

            // controlo si la cuenta ingresada contiene 4 caracteres ni mas ni menos
            // porque siempre se tienen que consultar 4 carcateres
            if(par_nro_subcuenta.Length < 4)
            {
                Detalle = "";
                Detalle_ultimo_nivel = "";
                Error = "El Código de subcuenta ingresado debe contener como mínimo 4 caracteres";
                return;
            }

            // A code that parses but has the wrong length is rejected here; "012" parses to 12 and
            // fails the minimum check above, while "12345" fails this one.
            if (par_nro_subcuenta.Length > 4)
            {
                Detalle = "";
                Detalle_ultimo_nivel = "";
                Error = "El Código de subcuenta ingresado debe contener como máximo 4 caracteres";
                return;
            }

            // la empresa se agrega a la consulta, por eso solo se acepta un valor numerico
            int empresa_numerica;
            // The parse only checks the value. The trimmed text, not empresa_numerica, is what
            // goes into the query.
            if (!int.TryParse(par_empresa.Trim(), out empresa_numerica))
            {
                Detalle = "";
                Detalle_ultimo_nivel = "";
                Error = "El código de empresa ingresado no es válido";
                return;
            }

            // seteo variables con el codigo ingresado para poder dividirlo en subcodigos luego
            string codigo_0 = "";
            // Each digit is one level of the code; "1203" gives codigo_0 "1", codigo_1 "2",
            // codigo_2 "0" and codigo_3 "3".
            string codigo_1 = "";
            string codigo_2 = "";
            string codigo_3 = "";

            // lleno cada variable con el dato
            codigo_0 = par_nro_subcuenta.Substring(0, 1);
            codigo_1 = par_nro_subcuenta.Substring(1, 1);
            codigo_2 = par_nro_subcuenta.Substring(2, 1);
            codigo_3 = par_nro_subcuenta.Substring(3, 1);



            // Level-one query, filtered by company, exercise and the first digit only. Several
            // accounts can share that prefix, and only the first row returned is used below.
            // det_moneda and cotizacion come from the left join and are null when no monedas row
            // matches.
            string consulta = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.detalle as det_moneda, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.cotizacion as cotizacion from plan_cuentas left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.codigo = plan_cuentas.moneda where plan_cuentas.empresa = " + par_empresa.Trim() + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.codigo_0 = " + codigo_0;
            // Same query narrowed to the first two digits, giving the level-two description.
            string consulta_1 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.detalle as det_moneda, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.cotizacion as cotizacion from plan_cuentas left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.codigo = plan_cuentas.moneda where plan_cuentas.empresa = " + par_empresa.ToString().Trim() + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.codigo_0 = " + codigo_0 + " and plan_cuentas.codigo_1 = " + codigo_1;
            // Narrowed to three digits for the third level.
            string consulta_2 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.detalle as det_moneda, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.cotizacion as cotizacion from plan_cuentas left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.codigo = plan_cuentas.moneda where plan_cuentas.empresa = " + par_empresa.Trim() + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.codigo_0 = " + codigo_0 + " and plan_cuentas.codigo_1 = " + codigo_1 + " and plan_cuentas.codigo_2 = " + codigo_2;
            // All four digits, so this row is the subaccount itself.
            string consulta_3 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select plan_cuentas.*, " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.detalle as det_moneda," + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.cotizacion as cotizacion from plan_cuentas left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.codigo = plan_cuentas.moneda where plan_cuentas.empresa = " + par_empresa.ToString().Trim() + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " and plan_cuentas.codigo_0 = " + codigo_0 + " and plan_cuentas.codigo_1 = " + codigo_1 + " and plan_cuentas.codigo_2 = " + codigo_2 + " and plan_cuentas.codigo_3 = " + codigo_3;

            // This object is replaced in both branches below, so only the chosen connection is
            // used.
            SqlConnection mycon = new SqlConnection();

            // verifico si estan pasando una conexion por parametro para utilizar esa y no estar abriendo otra
            if (par_coneccion_sql == null)
            {
                // Opened here only because the caller passed none; it is closed right after the
                // four queries.
                mycon = funciones_publicas.abre_sql(false, "", "");
            }
            else
            {
                mycon = par_coneccion_sql;
            }
            

            // All four queries run on the same connection and finish before it is closed, so the
            // tables below are read with no open connection needed.
            DataTable myda = funciones_publicas.libcon1_a_datatable(mycon, consulta, true);
            DataTable myda_1 = funciones_publicas.libcon1_a_datatable(mycon, consulta_1, true);
            DataTable myda_2 = funciones_publicas.libcon1_a_datatable(mycon, consulta_2, true);
            DataTable myda_3 = funciones_publicas.libcon1_a_datatable(mycon, consulta_3, true);


            // cierro la coneccion solo si se la genera en mi funcion
            if (par_coneccion_sql == null)
            {
                mycon.Close();
            }
            
            // A code is accepted only if every level exists. For "1203", a missing row for prefix
            // "12" fails the lookup even if a row matches "1203".
            if (myda.Rows.Count > 0 && myda_1.Rows.Count > 0 && myda_2.Rows.Count > 0 && myda_3.Rows.Count > 0)
            {
                // With level descriptions "Activo", "Caja", "Fondos" and "Chica" this yields
                // "Activo - Caja - Fondos - Chica". Each value is trimmed before joining.
                Detalle = myda.Rows[0]["descripcion"].ToString().Trim() + " - " + myda_1.Rows[0]["descripcion"].ToString().Trim() + " - " + myda_2.Rows[0]["descripcion"].ToString().Trim() + " - " + myda_3.Rows[0]["descripcion"].ToString().Trim();
                // Only the last level's text, useful where the full path is too long.
                Detalle_ultimo_nivel = myda_3.Rows[0]["descripcion"].ToString().Trim();
                Error = "";
            }
            else
            {
                Detalle = "";
                Detalle_ultimo_nivel = "";
                // Error is set on failure and cleared on a successful lookup.
                Error = "No se encontraron subcuentas contables con el código ingresado";
            }


            
        }  

        /// <summary>
        /// Starts all outputs as empty strings so callers never read null before the first
        /// consultar.
        /// </summary>
        public consulta_sub_cuenta_contable_por_codigo()
        {
            Detalle = "";
            Detalle_ultimo_nivel = "";
            Error = "";

            // Must be created here, since consultar uses it on every call.
            this.funciones_publicas = new funciones_publicas();
        }




        #endregion
    }
}
