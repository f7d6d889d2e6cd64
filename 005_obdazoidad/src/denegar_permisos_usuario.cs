/*
 * Dialog that lists the current company's users whose ids the caller supplied in
 * id_usuarios_existentes, and lets the operator pick several of them. When the form is shown, it
 * turns those ids into a comma-separated list and queries the users table with it. Aceptar copies
 * the selected ids and names into id_usuario and det_usuario, starting at index 0, for the caller
 * to read after the form closes. Salir clears both arrays before closing.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using System.Data.SqlClient;

namespace obdazoidad
{
public partial class denegar_permisos_usuario : RadForm
{
    private funciones_publicas funciones_publicas;

    /// <summary>
    /// Has to be set before the form is shown. Reading stops at the first null entry, and entries
    /// that do not parse as numbers are skipped.
    /// </summary>
    private string[] id_usuarios_existentes_ = null;
    public string[] id_usuarios_existentes
    {
        get => id_usuarios_existentes_; set => id_usuarios_existentes_ = value;
    }

    public string[] _id_usuario = null;
    public string[] id_usuario
    {
        get { return _id_usuario; }
        set { _id_usuario = value; }
    }

    public string[] _det_usuario = null;
    public string[] det_usuario
    {
        get { return _det_usuario; }
        set { _det_usuario = value; }
    }

    private string var_id_usuarios_activos_consulta = "";

    public denegar_permisos_usuario()
    {
        funciones_publicas = new funciones_publicas();

        // Fixed 1000-slot result arrays; null slots after the filled ones mark the end of the
        // selection.
        _id_usuario = new string[1000];
        _det_usuario = new string[1000];

        this.funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);

        // The handler is attached to Shown, so the query runs after the caller has had the chance
        // to set id_usuarios_existentes.
        this.Shown += new EventHandler(evento_shown);

        InitializeComponent();
    }

    private void consulta_usuarios()
    {
        // With no valid ids collected, no query runs and the list stays empty.
        if (var_id_usuarios_activos_consulta != "")
        {
            string var_filtro = "";

            if (var_id_usuarios_activos_consulta != "")
            {
                var_filtro = "where usuarios.id in (" + var_id_usuarios_activos_consulta.Trim() + ") and usuarios.id_empresa = " + Globales.var_id_empresa.ToString().Trim();
            }
            else
            {
                var_filtro = "where usuarios.id_empresa = " + Globales.var_id_empresa.ToString().Trim();
            }

            SqlConnection cls_conexion = funciones_publicas.abre_sql(false, "", "");
            // The database name comes from lee_registro, and the query is limited to the collected
            // ids and the global company.
            string var_sql = "SET DATEFORMAT dmy use " + this.funciones_publicas.lee_registro("base_configuracion").Trim() + " "
            + "select usuarios.* from usuarios " + var_filtro + "order by usuarios.usuario ";

            if (list_usuarios_disp.Items.Count > 0)
            {
                list_usuarios_disp.Items.Clear();
            }

            try
            {
                DataTable tabla_usuarios = funciones_publicas.libcon1_a_datatable(cls_conexion, var_sql, true);
                if (tabla_usuarios.Rows.Count > 0)
                {
                    for (int i = 0; i < tabla_usuarios.Rows.Count; i++)
                    {
                        RadListDataItem rdi_item = new RadListDataItem();
                        rdi_item.Value = tabla_usuarios.Rows[i]["id"].ToString().Trim();
                        rdi_item.Text = tabla_usuarios.Rows[i]["usuario"].ToString().Trim();

                        list_usuarios_disp.Items.Add(rdi_item);
                    }
                }
            }
            finally
            {
                // The connection is closed even if the query or the list filling throws.
                cls_conexion.Close();
            }
        }
    }

    private void evento_shown(object sender, EventArgs e)
    {
        try
        {
            // Clearing the result arrays on every show keeps an earlier selection from being
            // returned again.
            Array.Clear(id_usuario, 0, id_usuario.Length);
            Array.Clear(det_usuario, 0, det_usuario.Length);
        }
        catch
        {
        }

        for (int i = 0; i < id_usuarios_existentes.Length; i++)
        {
            if (id_usuarios_existentes[i] != null)
            {
                long var_id_numero;
                if (long.TryParse(id_usuarios_existentes[i].Trim(), out var_id_numero))
                {
                    // Ids are parsed as long before being added to the SQL list; for example,
                    // ["4", "x", "9", null, "2"] yields "4,9," because "x" is skipped and the loop
                    // stops at null.
                    var_id_usuarios_activos_consulta = var_id_usuarios_activos_consulta + var_id_numero.ToString() + ",";
                }
            }
            else
            {
                break;
            }
        }

        if (var_id_usuarios_activos_consulta.Trim() != string.Empty)
        {
            // Drops the trailing comma, turning "4,9," into "4,9".
            var_id_usuarios_activos_consulta = var_id_usuarios_activos_consulta.Substring(0, var_id_usuarios_activos_consulta.Trim().Length - 1);
        }

        if (list_usuarios_disp.Items.Count > 0)
        {
            list_usuarios_disp.Items.Clear();
        }

        consulta_usuarios();
    }

    private void cmd_aceptar_Click(object sender, EventArgs e)
    {
        if (this.list_usuarios_disp.SelectedIndex == -1)
        {
            MessageBox.Show("Debe seleccionar algun usuario de la lista", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        else
        {
            var_id_usuarios_activos_consulta = "";
            int i = 0;

            // Selected items are copied in list order into consecutive slots, so the caller finds
            // the selection packed from index 0.
            for (int z = 0; z < this.list_usuarios_disp.Items.Count; z++)
            {
                if (this.list_usuarios_disp.Items[z].Selected == true)
                {
                    string var_1 = this.list_usuarios_disp.Items[z].Value.ToString().Trim();
                    string var_2 = this.list_usuarios_disp.Items[z].Text.Trim();

                    id_usuario[i] = var_1;
                    det_usuario[i] = var_2;

                    i = i + 1;
                }
            }

            this.Close();
        }
    }

    private void cmd_salir_Click(object sender, EventArgs e)
    {
        // Cancelling returns empty arrays, which the caller can tell apart from a selection made
        // with Aceptar.
        var_id_usuarios_activos_consulta = "";
        try
        {
            Array.Clear(id_usuario, 0, id_usuario.Length);
            Array.Clear(det_usuario, 0, det_usuario.Length);
        }
        catch
        {
        }

        this.Close();
    }
}
}
