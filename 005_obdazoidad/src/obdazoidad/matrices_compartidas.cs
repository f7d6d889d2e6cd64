/*
 * Builds a field-description matrix for the link between employees and accounting accounts, one
 * row per field and 25 string columns per row. The single method fills six rows in order,
 * advancing the shared var_cont counter between rows, and returns the whole array. Column 1 holds
 * the table name, column 2 the field name and column 3 a caption ending in a colon. The rows for
 * lookup tables also fill columns 13 to 15.
 */
using System;
using System.Windows.Forms;
using System.IO.Compression;
using System.Data.SqlClient;
using Telerik.Reporting;
using Telerik.WinControls.UI;
using Telerik.Reporting.Processing;
using Telerik.Reporting.Drawing;

namespace obdazoidad
{
    /// <summary>
    /// Each instance owns its own matrix and counter, so rows written by one instance are not
    /// visible to another.
    /// </summary>
    class matrices_compartidas
    {
        /// <summary>
        /// Fixed at 100 rows by 25 columns; only rows 0 to 5 get values, and every cell of rows 6
        /// to 99 stays null rather than "".
        /// </summary>
        private string[,] var_matriz_campos = new string[100, 25];
        private funciones_publicas funciones_publicas = new funciones_publicas();
        /// <summary>
        /// Starts at 0 and is not reset. A second call on the same object therefore begins writing
        /// at row 5, where the first call ended.
        /// </summary>
        private int var_cont;

        /// <summary>
        /// Fills rows 0 to 5 as id, apellido_nombres, sexos, tipos_documentos, numero_documento and
        /// nro_cuenta, and returns the matrix with var_cont left at 5.
        /// </summary>
        public string[,] matriz_relacion_empleados_cuentas_contables()
        {
            // Column 0 holds the database name from system configuration. Rows for the link table
            // use base_obdazoidad, and rows for lookup tables use base_complementos.
            var_matriz_campos[var_cont, 0] = funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim();
            var_matriz_campos[var_cont, 1] = "relacion_empleados_cuentas_contables";
            var_matriz_campos[var_cont, 2] = "id";
            var_matriz_campos[var_cont, 3] = "Id:";
            var_matriz_campos[var_cont, 4] = "T";
            var_matriz_campos[var_cont, 5] = "S";
            var_matriz_campos[var_cont, 6] = "I";
            var_matriz_campos[var_cont, 7] = "0";
            var_matriz_campos[var_cont, 8] = "9999999999";
            var_matriz_campos[var_cont, 9] = "";
            var_matriz_campos[var_cont, 10] = "";
            var_matriz_campos[var_cont, 11] = "";
            var_matriz_campos[var_cont, 12] = "";
            var_matriz_campos[var_cont, 13] = "";
            var_matriz_campos[var_cont, 14] = "";
            var_matriz_campos[var_cont, 15] = "";
            var_matriz_campos[var_cont, 16] = "";
            // The id row is the only one with "X" in column 17; every other row has "S" there.
            var_matriz_campos[var_cont, 17] = "X";
            var_matriz_campos[var_cont, 18] = "S";
            var_matriz_campos[var_cont, 19] = "S";
            var_matriz_campos[var_cont, 20] = "S";
            var_matriz_campos[var_cont, 21] = "S";
            var_matriz_campos[var_cont, 22] = "";
            var_matriz_campos[var_cont, 23] = "";
            var_matriz_campos[var_cont, 24] = "100";

            var_cont++;

            var_matriz_campos[var_cont, 0] = funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim();
            var_matriz_campos[var_cont, 1] = "relacion_empleados_cuentas_contables";
            var_matriz_campos[var_cont, 2] = "apellido_nombres";
            var_matriz_campos[var_cont, 3] = "Apellido y Nombres:";
            var_matriz_campos[var_cont, 4] = "T";
            var_matriz_campos[var_cont, 5] = "N";
            var_matriz_campos[var_cont, 6] = "C";
            var_matriz_campos[var_cont, 7] = "";
            var_matriz_campos[var_cont, 8] = "";
            var_matriz_campos[var_cont, 9] = "60";
            var_matriz_campos[var_cont, 10] = "";
            var_matriz_campos[var_cont, 11] = "";
            var_matriz_campos[var_cont, 12] = "";
            var_matriz_campos[var_cont, 13] = "";
            var_matriz_campos[var_cont, 14] = "";
            var_matriz_campos[var_cont, 15] = "";
            var_matriz_campos[var_cont, 16] = "";
            var_matriz_campos[var_cont, 17] = "S";
            var_matriz_campos[var_cont, 18] = "S";
            var_matriz_campos[var_cont, 19] = "S";
            var_matriz_campos[var_cont, 20] = "S";
            var_matriz_campos[var_cont, 21] = "S";
            var_matriz_campos[var_cont, 22] = "";
            var_matriz_campos[var_cont, 23] = "";
            var_matriz_campos[var_cont, 24] = "440";

            var_cont++;

            // The two lookup rows use "C" in column 4 instead of "T", leave columns 6 to 9 empty,
            // and read their database name from base_complementos.
            var_matriz_campos[var_cont, 0] = funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim();
            var_matriz_campos[var_cont, 1] = "sexos";
            var_matriz_campos[var_cont, 2] = "detalle";
            var_matriz_campos[var_cont, 3] = "Sexo:";
            var_matriz_campos[var_cont, 4] = "C";
            var_matriz_campos[var_cont, 5] = "N";
            var_matriz_campos[var_cont, 6] = "";
            var_matriz_campos[var_cont, 7] = "";
            var_matriz_campos[var_cont, 8] = "";
            var_matriz_campos[var_cont, 9] = "";
            var_matriz_campos[var_cont, 10] = "";
            var_matriz_campos[var_cont, 11] = "";
            var_matriz_campos[var_cont, 12] = "";
            // Column 13 names the lookup table's key field, column 14 a field name on the link
            // table, and column 15 the prompt text shown to the user.
            var_matriz_campos[var_cont, 13] = "codigo";
            var_matriz_campos[var_cont, 14] = "sexo";
            var_matriz_campos[var_cont, 15] = "Seleccione un sexo";
            var_matriz_campos[var_cont, 16] = "S";
            var_matriz_campos[var_cont, 17] = "S";
            var_matriz_campos[var_cont, 18] = "S";
            var_matriz_campos[var_cont, 19] = "S";
            var_matriz_campos[var_cont, 20] = "S";
            var_matriz_campos[var_cont, 21] = "S";
            var_matriz_campos[var_cont, 22] = "";
            var_matriz_campos[var_cont, 23] = "";
            var_matriz_campos[var_cont, 24] = "440";

            var_cont++;

            var_matriz_campos[var_cont, 0] = funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim();
            var_matriz_campos[var_cont, 1] = "tipos_documentos";
            var_matriz_campos[var_cont, 2] = "detalle";
            var_matriz_campos[var_cont, 3] = "Tipo Documento:";
            var_matriz_campos[var_cont, 4] = "C";
            var_matriz_campos[var_cont, 5] = "N";
            var_matriz_campos[var_cont, 6] = "";
            var_matriz_campos[var_cont, 7] = "";
            var_matriz_campos[var_cont, 8] = "";
            var_matriz_campos[var_cont, 9] = "";
            var_matriz_campos[var_cont, 10] = "";
            var_matriz_campos[var_cont, 11] = "";
            var_matriz_campos[var_cont, 12] = "";
            var_matriz_campos[var_cont, 13] = "codigo";
            var_matriz_campos[var_cont, 14] = "tipo_documento";
            var_matriz_campos[var_cont, 15] = "Seleccione un tipo de Documento";
            var_matriz_campos[var_cont, 16] = "S";
            var_matriz_campos[var_cont, 17] = "S";
            var_matriz_campos[var_cont, 18] = "S";
            var_matriz_campos[var_cont, 19] = "S";
            var_matriz_campos[var_cont, 20] = "S";
            var_matriz_campos[var_cont, 21] = "S";
            var_matriz_campos[var_cont, 22] = "";
            var_matriz_campos[var_cont, 23] = "";
            var_matriz_campos[var_cont, 24] = "440";

            var_cont++;

            var_matriz_campos[var_cont, 0] = funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim();
            var_matriz_campos[var_cont, 1] = "relacion_empleados_cuentas_contables";
            var_matriz_campos[var_cont, 2] = "numero_documento";
            var_matriz_campos[var_cont, 3] = "Nº Documento:";
            var_matriz_campos[var_cont, 4] = "T";
            var_matriz_campos[var_cont, 5] = "N";
            var_matriz_campos[var_cont, 6] = "I";
            var_matriz_campos[var_cont, 7] = "0";
            var_matriz_campos[var_cont, 8] = "99999999";
            var_matriz_campos[var_cont, 9] = "";
            var_matriz_campos[var_cont, 10] = "";
            var_matriz_campos[var_cont, 11] = "";
            var_matriz_campos[var_cont, 12] = "";
            var_matriz_campos[var_cont, 13] = "";
            var_matriz_campos[var_cont, 14] = "";
            var_matriz_campos[var_cont, 15] = "";
            var_matriz_campos[var_cont, 16] = "";
            var_matriz_campos[var_cont, 17] = "S";
            var_matriz_campos[var_cont, 18] = "S";
            var_matriz_campos[var_cont, 19] = "S";
            var_matriz_campos[var_cont, 20] = "S";
            var_matriz_campos[var_cont, 21] = "S";
            var_matriz_campos[var_cont, 22] = "";
            // Only this row carries a name in column 23; all other rows leave it empty.
            var_matriz_campos[var_cont, 23] = "busca_documento_duplicado_relacion_emp_ctas";
            var_matriz_campos[var_cont, 24] = "100";

            var_cont++;

            var_matriz_campos[var_cont, 0] = funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim();
            var_matriz_campos[var_cont, 1] = "relacion_empleados_cuentas_contables";
            var_matriz_campos[var_cont, 2] = "nro_cuenta";
            var_matriz_campos[var_cont, 3] = "Nº de cuenta contable:";
            var_matriz_campos[var_cont, 4] = "T";
            var_matriz_campos[var_cont, 5] = "N";
            var_matriz_campos[var_cont, 6] = "I";
            var_matriz_campos[var_cont, 7] = "0";
            var_matriz_campos[var_cont, 8] = "9999999";
            var_matriz_campos[var_cont, 9] = "";
            var_matriz_campos[var_cont, 10] = "";
            var_matriz_campos[var_cont, 11] = "";
            var_matriz_campos[var_cont, 12] = "";
            var_matriz_campos[var_cont, 13] = "";
            var_matriz_campos[var_cont, 14] = "";
            var_matriz_campos[var_cont, 15] = "";
            var_matriz_campos[var_cont, 16] = "";
            var_matriz_campos[var_cont, 17] = "S";
            var_matriz_campos[var_cont, 18] = "S";
            var_matriz_campos[var_cont, 19] = "S";
            var_matriz_campos[var_cont, 20] = "S";
            var_matriz_campos[var_cont, 21] = "S";
            var_matriz_campos[var_cont, 22] = "";
            var_matriz_campos[var_cont, 23] = "";
            var_matriz_campos[var_cont, 24] = "75";

            // Returns the field's array instance itself, so changes made by the caller also change
            // this object's matrix.
            return var_matriz_campos;
        }

    }
}
