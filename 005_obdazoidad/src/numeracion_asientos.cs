/*
 * Keeps running counters in the numeracion_asientos table of the database named by the
 * base_complementos setting. consulta_numero first reads the row for the given type from
 * tipos_asientos_contables to learn whether that type's numbering restarts each month. It then
 * builds insert, update and select statements keyed by company, id_ejercicio, type and, when
 * numbering is monthly, month. It runs them all through the caller's SqlCommand, so they share
 * that command's connection and whatever transaction it carries.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace obdazoidad
{
class numeracion_asientos {

        private funciones_publicas funciones_publicas = new funciones_publicas();

        /// <summary>
        /// With par_consulta_y_actualiza true, the counter is advanced first, or created at 1 when
        /// absent; otherwise it is only read. Returns 0 when the type is unknown, the company is
        /// not numeric, or no counter row exists in read-only mode. Example: a stored numero of 7
        /// gives 8 when updating and 7 when only reading.
        /// </summary>
        public int consulta_numero ( SqlCommand par_sql_command,  string par_id_empresa, int par_id_ejercicio, int par_tipo_asiento, int par_mes, bool par_consulta_y_actualiza   )
          {
             string sql;
             string sql_insert;
             string sql_update;
             string sql_select;

             // Each batch begins with a use statement naming the configured database, so it does
             // not depend on which database the command's connection was on before.
             sql = "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + @" select tipos_asientos_contables.* from tipos_asientos_contables where tipos_asientos_contables.codigo = "   + par_tipo_asiento.ToString().Trim() ;

             DataTable dt = funciones_publicas.libcon1_a_datatable_transaction ( par_sql_command, sql );

             if ( dt.Rows.Count == 0 ) return( 0 ) ;

             // La empresa se inserta sin comillas en las consultas: solo se aceptan valores numericos.
             long id_empresa_numerica;
             if ( par_id_empresa == null || !long.TryParse ( par_id_empresa.Trim(), out id_empresa_numerica ) ) return( 0 ) ;
               
             sql_insert = "";        sql_update ="";           sql_select ="";

             // Without monthly restart, the counter row is stored with mes 0 and matched without
             // mes, so a single counter covers the whole id_ejercicio. With monthly restart,
             // par_mes is part of the stored row and of every filter, giving one counter per
             // month.
             if (  Convert.ToBoolean ( dt.Rows[0]["reinicia_numeracion_por_mes"]  ) == false )
                {  
                       sql_insert = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + @" insert into numeracion_asientos ( empresa, id_ejercicio, tipo_asiento, mes, numero )  values ( " + par_id_empresa.Trim() + ", " + par_id_ejercicio.ToString().Trim() + ", " + par_tipo_asiento.ToString().Trim() + ", 0, 1 ) " ;
                       sql_update = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + @" update numeracion_asientos set numero = numero + 1 where numeracion_asientos.empresa = " + par_id_empresa.Trim() + " and numeracion_asientos.id_ejercicio = " + par_id_ejercicio.ToString().Trim() + " and numeracion_asientos.tipo_asiento = " + par_tipo_asiento.ToString().Trim() ;
                       sql_select = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + @" select numeracion_asientos.numero from numeracion_asientos where numeracion_asientos.empresa = " + par_id_empresa.Trim() + " and numeracion_asientos.id_ejercicio = " + par_id_ejercicio.ToString().Trim() + " and numeracion_asientos.tipo_asiento = " + par_tipo_asiento.ToString().Trim() ;
                 }
             else
                 {  
                       sql_insert = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + @" insert into numeracion_asientos ( empresa, id_ejercicio, tipo_asiento, mes, numero )  values ( " + par_id_empresa.Trim() + ", " + par_id_ejercicio.ToString().Trim() + ", " + par_tipo_asiento.ToString().Trim() + ", " + par_mes.ToString().Trim() + ", 1 ) " ;
                       sql_update = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + @" update numeracion_asientos set numero = numero + 1 where numeracion_asientos.empresa = " + par_id_empresa.Trim() + " and numeracion_asientos.id_ejercicio = " + par_id_ejercicio.ToString().Trim() + " and numeracion_asientos.tipo_asiento = " + par_tipo_asiento.ToString().Trim() + " and numeracion_asientos.mes = " + par_mes.ToString().Trim() ;
                       sql_select = "SET DATEFORMAT dmy use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + @" select numeracion_asientos.numero from numeracion_asientos where numeracion_asientos.empresa = " + par_id_empresa.Trim() + " and numeracion_asientos.id_ejercicio = " + par_id_ejercicio.ToString().Trim() + " and numeracion_asientos.tipo_asiento = " + par_tipo_asiento.ToString().Trim() + " and numeracion_asientos.mes = " + par_mes.ToString().Trim() ;
                }
                
              if ( par_consulta_y_actualiza  ) {
               
                DataTable dt1 = funciones_publicas.libcon1_a_datatable_transaction ( par_sql_command, sql_select );

                // With no counter yet, the insert stores numero 1 and returns 1 directly, skipping
                // both the update and the final select.
                if ( dt1.Rows.Count == 0 ) {
                       //    Inserta en tabla .
                          funciones_publicas.libins1 ( par_sql_command , sql_insert );
                            return(1);
                   }
               
              //  Actualiza la numeracion en tabla.
                   funciones_publicas.libins1 ( par_sql_command , sql_update );
             }

                // Esta consulta devuelve el numero que se utilizará.
                DataTable dt2 = funciones_publicas.libcon1_a_datatable_transaction ( par_sql_command, sql_select );
              
             // In read-only mode this is the only lookup, so a key that was never numbered returns
             // 0; after an update the row exists, and this reads the incremented value.
             if ( dt2.Rows.Count == 0 ) return( 0 ) ;
              
             return(  Convert.ToInt32 ( dt2.Rows[0]["numero"] )  );
           }

        }
}
