/*
 * Handles two actions on accounting entries taken from three tables: a main one, a local parallel
 * one and a remote parallel one. Modification opens an MDI child editing form that receives all
 * three tables. Annulment sets anulado on every listed row inside one SQL transaction, so the rows
 * are either all updated or all rolled back.
 */
using System;
using System.Windows.Forms;
using Telerik.Reporting;
using Telerik.WinControls.UI;
using Telerik.Reporting.Processing;
using Telerik.Reporting.Drawing;
using System.Data.SqlClient;
using System.Data;

namespace obdazoidad
{
    class modificaciones
    {
        private funciones_publicas funciones_publicas = new funciones_publicas();

        /// <summary>
        /// The form is constructed before the open-module check. When the check reports true, the
        /// method returns and the new instance is never shown.
        /// </summary>
        public void modificacion_asientos_contables(RadForm par_radform_mdi, DataTable par_datatable_principal, DataTable par_datatable_paralelo_local, DataTable par_datatable_paralelo_remoto, decimal par_importe_total_asiento)
        {
            galtenix_modificacion_asientos_contables formulario_modificacion_asientos = new galtenix_modificacion_asientos_contables(3, "0", "0", "0", "0", par_importe_total_asiento, new int[100], new string[100], new int[100], new decimal[100], null);

            var response = funciones_publicas.verifica_modulo_abierto_por_obj_formulario(formulario_modificacion_asientos, "");

            if (response)
            {
                return;
            }
            else
            {
                // The tables and MdiParent are assigned before Show, so they are already in place
                // when the form opens as a child of par_radform_mdi.
                formulario_modificacion_asientos.Datatable_asientos_busqueda_principal = par_datatable_principal;
                formulario_modificacion_asientos.Datatable_asientos_busqueda_paralelo_local = par_datatable_paralelo_local;
                formulario_modificacion_asientos.Datatable_asientos_busqueda_paralelo_remoto = par_datatable_paralelo_remoto;
                formulario_modificacion_asientos.MdiParent = par_radform_mdi;

                formulario_modificacion_asientos.Show();
            }
        }
        /// <summary>
        /// Only an answer of No cancels; every id from the three tables is updated through the same
        /// command and transaction.
        /// </summary>
        public void anulacion_asientos_contables(RadForm par_radform_mdi, DataTable par_datatable_principal, DataTable par_datatable_paralelo_local, DataTable par_datatable_paralelo_remoto, decimal par_importe_total_asiento)
        {
            var response = funciones_publicas.mensaje_pregunta("¿Está seguro en anular el asiento seleccionado?", "");
            if (response == DialogResult.No)
            {
                return;
            }

            SqlConnection sqlcon = funciones_publicas.abre_sql(false, "", "");
            SqlCommand sqlcomm = funciones_publicas.crea_command(sqlcon);

            // Attaching the transaction to the command ensures each libins1_transaction call runs
            // inside it, so nothing becomes permanent before Commit.
            SqlTransaction sqltr = funciones_publicas.crea_transaccion(sqlcon, "plan_cuentas");
            sqlcomm.Transaction = sqltr;

            try
            {
                for (int i = 0; i < par_datatable_principal.Rows.Count; i++)
                {
                    var z_base_datos_obdazoidad = funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim();

                    string var_id = par_datatable_principal.Rows[i]["id"].ToString().Trim();

                    // Main and local rows are filtered by the logged-in company and exercise. For
                    // example, id 57 under company 3 and exercise 9 updates only the asientos row
                    // with empresa 3, id_ejercicio 9 and id 57.
                    string comando = "use " + z_base_datos_obdazoidad + " " +
                              "update asientos set anulado = 'true' " +
                              "where empresa = " + Globales.var_id_empresa.ToString() +
                              " and id_ejercicio = " + Globales.var_id_ejercicio.ToString() + " and id = " + var_id;
                    funciones_publicas.libins1_transaction(sqlcomm, comando);

                }

                if (par_datatable_paralelo_local.Rows.Count > 0)
                {
                    for (int i = 0; i < par_datatable_paralelo_local.Rows.Count; i++)
                    {
                        var z_base_datos_obdazoidad = funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim();

                        string var_id = par_datatable_paralelo_local.Rows[i]["id"].ToString().Trim();

                        string comando = "use " + z_base_datos_obdazoidad + " " +
                                  "update asientos set anulado = 'true' " +
                                  "where empresa = " + Globales.var_id_empresa.ToString() +
                                  " and id_ejercicio = " + Globales.var_id_ejercicio.ToString() + " and id = " + var_id;
                        funciones_publicas.libins1_transaction(sqlcomm, comando);
                    }
                }

                if (par_datatable_paralelo_remoto.Rows.Count > 0)
                {
                    for (int i = 0; i < par_datatable_paralelo_remoto.Rows.Count; i++)
                    {
                        var z_base_datos_obdazoidad = funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim();

                        string var_id = par_datatable_paralelo_remoto.Rows[i]["id"].ToString().Trim();
                        // Remote rows take the company from their own id_empresa_remota column
                        // instead of the logged-in company, while the exercise still comes from
                        // Globales.
                        string var_id_empresa_remota = par_datatable_paralelo_remoto.Rows[i]["id_empresa_remota"].ToString().Trim();

                        string comando = "use " + z_base_datos_obdazoidad + " " +
                                    "update asientos set anulado = 'true' " +
                                    "where empresa = " + var_id_empresa_remota +
                                    " and id_ejercicio = " + Globales.var_id_ejercicio.ToString() + " and id = " + var_id;
                        funciones_publicas.libins1_transaction(sqlcomm, comando);
                    }
                }

                // The success message appears only after the commit succeeds; a failure in Commit
                // itself also goes to the catch.
                sqltr.Commit();
                sqlcon.Close();

                funciones_publicas.mensaje_informacion("El asiento seleccionado fue anulado con éxito", "");

            }
            catch (Exception e)
            {
                // The original error is shown first. A failing rollback then produces a second,
                // separate message, and the connection is closed in both cases.
                funciones_publicas.mensaje_error(e.Message, "");
                
                try
                {
                    sqltr.Rollback();
                }
                catch (Exception e2)
                {
                    funciones_publicas.mensaje_error(e2.Message, "");
                }

                sqlcon.Close();
                return;
            }

        }

    }
}
