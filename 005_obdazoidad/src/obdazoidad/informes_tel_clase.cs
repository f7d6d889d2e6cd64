using System.Data;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace obdazoidad
{
    /// <summary>
    /// Emits a report on screen: a preview window over the report, its main table, its inner
    /// tables and its three title parameters, opened inside the MDI window.
    /// </summary>
    public class informes_tel_clase
    {
        funciones_publicas funciones_publicas = new funciones_publicas();

        /// <summary>
        /// With par_unica_por_titulo a preview whose title is already open is not opened again
        /// (the journal opens one preview per currency under one title, so it passes false).
        /// With par_maximizada the preview fills the MDI window.
        /// </summary>
        public previsualiza_informes emite_por_pantalla(RadForm par_form_mdi, string par_titulo, Telerik.Reporting.Report par_informe,
                                                        string par_ruta_archivo_informe, DataTable par_datatable, int par_orientacion,
                                                        DataTable[] par_datatable_tablas, string par_parametro_1, string par_parametro_2,
                                                        string par_parametro_3, string par_nombre_dispositivo, bool par_unica_por_titulo, bool par_maximizada)
        {
            if (par_unica_por_titulo && funciones_publicas.verifica_modulo_abierto_por_titulo_formulario(par_titulo, "") != null)
            {
                return null;
            }
            previsualiza_informes ventana = new previsualiza_informes(par_informe, par_ruta_archivo_informe, par_datatable, par_orientacion,
                                                                      par_datatable_tablas, par_titulo, par_parametro_1, par_parametro_2,
                                                                      par_parametro_3, par_nombre_dispositivo);
            if (par_form_mdi != null)
            {
                ventana.MdiParent = par_form_mdi;
            }
            if (par_maximizada)
            {
                ventana.WindowState = FormWindowState.Maximized;
            }
            ventana.Show();
            return ventana;
        }
    }
}
