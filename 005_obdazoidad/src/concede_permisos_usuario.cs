/*
 * Lists the users of the current company (Globales.var_id_empresa) who are not already in
 * id_usuarios_existentes, lets the operator pick several, and returns the picks through id_usuario
 * and det_usuario once the form closes. The caller must set id_usuarios_existentes before showing
 * the form, because the Shown handler reads its length. That handler builds a quoted exclusion
 * list and then runs the query. Aceptar copies the selected items into the arrays, while Salir
 * clears them so the caller reads all nulls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace obdazoidad
{
public partial class concede_permisos_usuario : RadForm
{
    private funciones_publicas funciones_publicas;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string[] id_usuarios_existentes_;

    /// <summary>
    /// Filled from index 0 in list order on Aceptar; slots past the last selection stay null.
    /// </summary>
    public string[] _id_usuario;

    public string[] _det_usuario;

    /// <summary>
    /// Comma-separated, single-quoted ids to exclude, or empty when there are none.
    /// </summary>
    private string var_id_usuarios_activos_consulta;

    public string[] id_usuarios_existentes
    {
        get
        {
            return id_usuarios_existentes_;
        }
        set
        {
            id_usuarios_existentes_ = value;
        }
    }

    public string[] id_usuario
    {
        get
        {
            return _id_usuario;
        }
        set
        {
            _id_usuario = value;
        }
    }

    public string[] det_usuario
    {
        get
        {
            return _det_usuario;
        }
        set
        {
            _det_usuario = value;
        }
    }

    public concede_permisos_usuario()
    {
        funciones_publicas = new funciones_publicas();
        // Fixed capacity of 1000 entries each for returned selections.
        _id_usuario = new string[1000];
        _det_usuario = new string[1000];
        var_id_usuarios_activos_consulta = "";
        InitializeComponent();
        funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
        base.Shown += evento_shown;
    }

    private void consulta_usuarios()
    {
        string var_filtro = "";
        // Example: with the exclusion list '3','7' and company 5 this gives "where usuarios.id not
        // in ('3','7') and usuarios.id_empresa = 5". With an empty list, only the company filter
        // applies.
        var_filtro = ((var_id_usuarios_activos_consulta != "") ? ("where usuarios.id not in (" + var_id_usuarios_activos_consulta.Trim() + ") and usuarios.id_empresa = " + Globales.var_id_empresa.ToString().Trim()) : ("where usuarios.id_empresa = " + Globales.var_id_empresa.ToString().Trim()));
        SqlConnection cnn = funciones_publicas.abre_sql(false, "", "");
        try
        {
        // The database name comes from lee_registro("base_configuracion"), and rows are ordered by
        // user name.
        string sentencia = "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").Trim() + " select usuarios.id as id, ltrim(rtrim(usuarios.usuario)) as usuario, usuarios.clave as clave, usuarios.id_tema as id_tema, usuarios.id_empresa as id_empresa from usuarios " + var_filtro + " order by usuarios.usuario ";
        if (list_usuarios_disp.Items.Count > 0)
        {
            list_usuarios_disp.Items.Clear();
        }
        DataTable dataTable = funciones_publicas.libcon1_a_datatable(cnn, sentencia, true);
        if (dataTable.Rows.Count > 0)
        {
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                RadListDataItem x = new RadListDataItem();
                // Value carries the id and Text the name; cmd_aceptar_Click reads both back from
                // the selected items.
                x.Value = dataTable.Rows[i]["id"].ToString().Trim();
                x.Text = dataTable.Rows[i]["usuario"].ToString().Trim();
                list_usuarios_disp.Items.Add(x);
            }
        }
        }
        finally
        {
            // Runs even if the query throws, so the connection is not left open.
            cnn.Close();
        }
    }

    private void evento_shown(object sender, EventArgs e)
    {
        try
        {
            Array.Clear(id_usuario, 0, id_usuario.Length);
            Array.Clear(det_usuario, 0, det_usuario.Length);
        }
        catch (Exception)
        {
        }
        // Stops at the first null, so existing ids must be packed from index 0. For
        // {"3","7",null,"9"} only '3','7' are excluded, and embedded quotes are doubled.
        for (int i = 0; i < id_usuarios_existentes.Length; i++)
        {
            if (id_usuarios_existentes[i] != null)
            {
                var_id_usuarios_activos_consulta = var_id_usuarios_activos_consulta + "'" + id_usuarios_existentes[i].Trim().Replace("'", "''") + "',";
            }
            else
            {
                break;
            }
        }
        if (var_id_usuarios_activos_consulta.Trim() != string.Empty)
        {
            // Drops the trailing comma, turning "'3','7'," into "'3','7'".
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
        // -1 means no item is selected.
        if (list_usuarios_disp.SelectedIndex == -1)
        {
            MessageBox.Show("Debe seleccionar algun usuario de la lista", "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }
        // Resets the exclusion list so a later Shown rebuilds it rather than appending to old ids.
        var_id_usuarios_activos_consulta = "";
        int cantidad_seleccionados = 0;
        for (int i = 0; i < list_usuarios_disp.Items.Count; i++)
        {
            if (list_usuarios_disp.Items[i].Selected)
            {
                string id_seleccionado = list_usuarios_disp.Items[i].Value.ToString().Trim();
                string det_seleccionado = list_usuarios_disp.Items[i].Text.Trim();
                // Selections are packed consecutively, skipping unselected items.
                id_usuario[cantidad_seleccionados] = id_seleccionado;
                det_usuario[cantidad_seleccionados] = det_seleccionado;
                cantidad_seleccionados++;
            }
        }
        Close();
    }

    private void cmd_salir_Click(object sender, EventArgs e)
    {
        // Both arrays are cleared, so a cancelled dialog returns no users.
        var_id_usuarios_activos_consulta = "";
        try
        {
            Array.Clear(id_usuario, 0, id_usuario.Length);
            Array.Clear(det_usuario, 0, det_usuario.Length);
        }
        catch (Exception)
        {
        }
        Close();
    }
}
}
