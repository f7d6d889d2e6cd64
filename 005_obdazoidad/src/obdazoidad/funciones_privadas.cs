/*
 * Holds two setup helpers over funciones_publicas: one writes default registry settings for the
 * system, the other turns the configuracion table into a parameter string. The second reads the
 * registry key base_configuracion, which the first sets to the system name plus "_configuracion"
 * (obdazoidad_configuracion with the value in Globales), so it needs that key already written.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace obdazoidad
{
    class funciones_privadas
    {
        funciones_publicas funciones_publicas = new funciones_publicas();
        /// <summary>
        /// Sets connection type "L", the server and database names, zero as the company and fiscal
        /// year to start directly, an empty report path and the update-server settings. Later reads
        /// take their defaults from here, such as url_servidor_sql_actualizaciones in control_uso
        /// and base_configuracion below.
        /// </summary>
        public void escribe_registro_datos_sistema()
        {
            funciones_publicas.escribe_registro("base_actualizaciones", "actualizaciones", false);
            funciones_publicas.escribe_registro("base_configuracion", Globales.var_detalle_sistema.Trim() + "_configuracion", false);
            funciones_publicas.escribe_registro("tipo_coneccion", "L", false);//Local o Doble
            funciones_publicas.escribe_registro("servidor_sql_local", "servidor-local\\norvetro", false);
            funciones_publicas.escribe_registro("servidor_sql_remoto", "203.0.113.10\\norvetro", false);

            funciones_publicas.escribe_registro("empresa_a_iniciar_directo", "0", false);
            funciones_publicas.escribe_registro("ejercicio_a_iniciar_directo", "0", false);
            funciones_publicas.escribe_registro("sitio_web_verificar", "www.afip.gov.ar", false);
            funciones_publicas.escribe_registro("ruta_informes", "", false);
            funciones_publicas.escribe_registro("necesita_internet_para_iniciar", "1", false);

            funciones_publicas.escribe_registro("url_servidor_web_actualizaciones", "http://actualizaciones.example:88",false);
            funciones_publicas.escribe_registro("url_servidor_sql_actualizaciones", "actualizaciones.example\\norvetro, 1433",false);
            funciones_publicas.escribe_registro("base_sql_actualizaciones", "actualizaciones",false);
            funciones_publicas.escribe_registro("ruta_descarga_actualizaciones_contenedora", "c:\\temp",false);

        }
        public string concatena_base_datos_para_parametros()
        {
            // se debe concatenar con un espacio al lado una variable de configuracion desde  027_actualizaciones - configuracion
            SqlConnection obj_sql = funciones_publicas.abre_sql(false, "", "");
            if (obj_sql != null) obj_sql.Close();
            // The use statement switches to the database named under base_configuracion before the
            // select runs.
            string var_sql_busca_empresa_configuracion = "use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " select configuracion.* from configuracion ";

            DataTable obj_datatable = funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(var_sql_busca_empresa_configuracion);
            // An empty table shows a message and yields an empty string instead of parameters.
            if (obj_datatable.Rows.Count == 0)
            {
                funciones_publicas.mensaje_informacion("No hay informacion en la tabla de configuracion","");
                return "";
            }

            string var_parametros_para_base_sql = "";

            for (int i = 0; i < obj_datatable.Columns.Count; i++)
            {
                string var_columna_tabla = obj_datatable.Columns[i].ColumnName.Trim();
                //busca los campos que empiezan con base_ y les pasa al sistema como parametro
                //excluye a base_impo en stock y en  obdazoidad
                if (var_columna_tabla.Contains("base_") == true  && !var_columna_tabla.Contains("base_impo"))
                {

                    // Only the first row is read, and each value gets a trailing space, so two
                    // matching columns holding a and b give "a b ".
                    var_parametros_para_base_sql = var_parametros_para_base_sql + obj_datatable.Rows[0][var_columna_tabla].ToString().Trim() + " ";
                }

            }

            return var_parametros_para_base_sql;

        }


    }
}
