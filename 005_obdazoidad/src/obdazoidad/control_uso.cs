using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace obdazoidad
{
    class control_uso
    {
        funciones_publicas funciones_publicas = new funciones_publicas();
        public Boolean verifica_habilitado()
        {
            if (funciones_publicas.AccesoInternet() == false) // si no hay internet
            {
                return false;
            }
            string var_url_server = funciones_publicas.lee_registro("url_servidor_sql_actualizaciones").Trim();
            SqlConnection obj_sql = funciones_publicas.abre_sql(true, var_url_server, "");
            //si no puede conectarse por sql,
            if (obj_sql == null)
            {
                //cuenta hasta 10 microaccesos
                string var_reg = funciones_publicas.Encriptar("counter");
                string var_s_counter = funciones_publicas.lee_registro(var_reg).Trim();

                if (var_s_counter == "") //si es la primera vez que se ejecuta, Escribe el numero 1 en este punto de registro.
                {
                    var var_s_enc = funciones_publicas.Encriptar("1");
                    funciones_publicas.escribe_registro(var_reg, var_s_enc, false);
                    return true;
                }
                else  // suma 1
                {
                    int var_s = Convert.ToInt32(funciones_publicas.Desencriptar(var_s_counter));
                    var_s = var_s + 1;

                    // The first offline start writes 1; later starts add 1 and refuse once the new
                    // value reaches 10, so nine offline starts pass before a successful check
                    // resets the counter.
                    if (var_s >= 10)
                    {
                        return false;
                    }
                    funciones_publicas.escribe_registro(var_reg, funciones_publicas.Encriptar(var_s.ToString().Trim()), true);
                    return true;
                }

            }
            // si conectó por sql
            string var_cuit = texto_sql(Globales.var_cuit_empresa.Trim().Replace("-", ""));
            string var_det_empresa = texto_sql(Globales.var_det_empresa.Trim());
            string var_detalle_sistema = texto_sql(Globales.var_detalle_sistema.Trim());

            //almacena el detalle del sistema
            SqlCommand cmd = funciones_publicas.crea_command(obj_sql);

            string var_sql_busca_sistema = "use control_uso_sistemas select estados.* from estados where estados.cuit = '" + var_cuit + "' and estados.empresa = '" + var_det_empresa + "' and estados.sistema = '" + var_detalle_sistema + "'";
            DataTable obj_datatable = funciones_publicas.libcon1_a_datatable(obj_sql, var_sql_busca_sistema, true);

            // An unknown cuit, company and system combination is registered as enabled and allowed
            // straight away.
            if (obj_datatable.Rows.Count == 0)  //no se encontró la empresa-cuit-sistema
            {
                //crea la empresa para el sistema y la deja habilitada
                string var_sql_insertar = "SET DATEFORMAT dmy " +
                "use control_uso_sistemas insert into estados " +
                "( empresa, cuit, sistema, habilitado, ultimo_acceso, mensaje_emitir_siempre, mensaje_emitir_no_habilitado ) " +
                "values ( '" + var_det_empresa + "', '" + var_cuit + "', '" + var_detalle_sistema + "', 'true', '" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "', '', '' ) ";

                funciones_publicas.libins1(cmd, var_sql_insertar);

                obj_sql.Close();
                return true;
            }
            // Only the first matching row decides whether use is allowed.
            bool var_habilitado = Convert.ToBoolean(obj_datatable.Rows[0]["habilitado"]);
            //si fue encontrado, verifica si está habilitado
            if (var_habilitado == false) //si el sistema no está habilitado
            {
                obj_sql.Close();
                string var_mensaje_emitir_no_habilitado = obj_datatable.Rows[0]["mensaje_emitir_no_habilitado"].ToString().Trim();
                if (var_mensaje_emitir_no_habilitado != "") // emite el mensaje programado
                {
                    funciones_publicas.mensaje_informacion(var_mensaje_emitir_no_habilitado, "");
                }

                return false;
            }

            // el sistema estaba habilitado, muestra el mensaje siempre caso de que tenga mensaje
            string var_mensaje_emitir_siempre = obj_datatable.Rows[0]["mensaje_emitir_siempre"].ToString().Trim();
            if (var_mensaje_emitir_siempre != "") // emite el mensaje programado
            {
                funciones_publicas.mensaje_informacion(var_mensaje_emitir_siempre, "");
            }

            // el sistema estaba habilitado. Actualiza informacion de ultima conexión
            string var_sql_actualizar = "SET DATEFORMAT dmy " +
            "use control_uso_sistemas update estados set ultimo_acceso = '" + DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") + "' " +
            "where estados.cuit = '" + var_cuit + "' and estados.empresa = '" + var_det_empresa + "' and estados.sistema = '" + var_detalle_sistema + "'";

            funciones_publicas.libins1(cmd, var_sql_actualizar);

            obj_sql.Close();

            //controla el contador de intentos de check
            string var_var2 = funciones_publicas.Encriptar("counter");
            // A successful remote check resets the offline counter to 1.
            string var_var3 = funciones_publicas.Encriptar("1");
            funciones_publicas.escribe_registro(var_var2, var_var3, true);

            return true;
        }

        private string texto_sql(string par_texto)
        {
            // Doubles single quotes so the values stay inside the quoted literals of the SQL text;
            // null becomes an empty string.
            return (par_texto ?? "").Replace("'", "''");
        }
    }
}
