using System;
using System.Data;
using System.Drawing;

namespace obdazoidad
{
    /// <summary>
    /// Shared session state for the whole program: company, fiscal year, user and system details,
    /// read and written from any form.
    /// </summary>
    public static class Globales
    {
        //datos de la empresa
        public static DataTable obj_datatable_configuracion = new DataTable();
        public static int var_id_empresa = 0;
        public static string var_det_empresa = "";
        public static string var_domicilio_empresa = "";
        public static string var_det_nombre_fantasia = "";
        public static string var_cuit_empresa = "";
        public static DateTime var_fecha_inicio_ejercicio;
        public static DateTime var_fecha_fin_ejercicio;
        public static string var_detalle_ejercicio = "";
        public static int var_id_ejercicio = 0;
        //datos del usuario
        public static int var_id_usuario = 0;
        public static string var_det_usuario = "";
        // true only while a module runs on the user's behalf; then the menu is built without permissions
        public static bool var_ejecucion_modulo_usuario = false;
        public static string var_contraseña_usuario = "";
        
        //detalles del sistema
        public static Icon var_icono = Properties.Resources.icono;    //variable que cambia de icono para cada sistema
        public static Image var_fondo_login = Properties.Resources.login;    //fondo del login
        public static Image var_imagen_obligatorio = Properties.Resources.estrella;    //imagen obligatorio
        /// <summary>
        /// Stored as text; "2" is the obdazoidad value per the comment here.
        /// </summary>
        public static string var_id_sistema = "2"; //1: stock, 2:obdazoidad
        /// <summary>
        /// Also used as the namespace prefix when resolving classes by name at run time, and as the
        /// system name stored in remote usage records, so renaming it breaks both.
        /// </summary>
        public static string var_detalle_sistema = "obdazoidad";
        public static string var_titulo_sistema = "NORVETRO Obdazoidad";
        public static string var_tema = "";
        public static string var_servidor_sql = "";
        public static string nombre_apellido_apoderado = "";
        public static byte[] firma_apoderado;
        public static byte[] logo_empresa;
        //datos de ejecucion
        public static bool ejecuta_modulo = false;
        /// <summary>
        /// Initialized once from ejecuta_modulo when the class is first used, so assigning
        /// ejecuta_modulo later does not change this value.
        /// </summary>
        public static bool var_controla_sesiones = !ejecuta_modulo;

    }
}
