/*
 * Declares one public method that takes an MDI form, a DataTable and a selected string; its body
 * is empty, so a call returns without using them.
 */
using System.Windows.Forms;
using System.IO.Compression;
using System.Data.SqlClient;
using System.Data;
using Telerik.Reporting;
using Telerik.WinControls.UI;
using Telerik.Reporting.Processing;
using Telerik.Reporting.Drawing;


namespace obdazoidad
{
    class ejecucion_lib_consultas
    {
        public void prueba(RadForm par_radform_mdi, DataTable par_datatable, string par_seleccionado)
        {

        }

    }
}
