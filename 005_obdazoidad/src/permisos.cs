/*
 * Edits which users may open each entry of the application's menu for the current company. When
 * the form is first shown, it rebuilds the menu from the xmenu resource as a tree up to six levels
 * deep and tags each node with the users already stored in the permisos table, keeping their ids
 * and names in the node's own arrays and in its caption. Granting copies the chosen users onto the
 * selected node and its ancestors, or onto every node when a root is selected. Denying strips them
 * from the selected node and everything below it. All edits stay in the tree until Guardar
 * replaces the company's permisos rows inside one transaction. Two further buttons change the
 * company's root_permisos password and show a per-user permissions report inside the MDI parent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Telerik.WinControls.UI;
using Telerik.WinControls.Export;
using System.IO;

namespace obdazoidad
{
/// <summary>
/// Every grant or denial only changes the RadTreeNode_new objects held by tree_menu; the table sees
/// them only when cmd_guardar_Click rewrites it, so closing the window without saving discards the
/// edits.
/// </summary>
public class permisos : Telerik.WinControls.UI.RadForm
{
    // Instancio clase funciones
    funciones_publicas funciones_publicas = new funciones_publicas();
    /// <summary>
    /// Both dialogs are created once with this form and reused by every click: each click hands the
    /// selected node's user array to id_usuarios_existentes before ShowDialog and afterwards reads
    /// the dialog's id_usuario and det_usuario arrays.
    /// </summary>
    concede_permisos_usuario concede_permisos_usuario = new concede_permisos_usuario();
    denegar_permisos_usuario denegar_permisos_usuario = new denegar_permisos_usuario();
    /// <summary>
    /// The RadForm created here is replaced in the constructor by the MDI form passed in; only
    /// cmd_informe_permisos_Click uses it, as the host for the report.
    /// </summary>
    Telerik.WinControls.UI.RadForm var_obj_form_mdi = new RadForm(); //almacena el formulario MDI, esto para el informe y que el informe se muestre dentro del formulario mdi

    private System.ComponentModel.IContainer components = null;
    private Telerik.WinControls.UI.RadTreeView tree_menu;
    private Telerik.WinControls.UI.RadButton cmd_guardar;
    private Telerik.WinControls.UI.RadButton cmd_denegar;
    private Telerik.WinControls.UI.RadButton cmd_conceder;
    private Telerik.WinControls.UI.RadProgressBar barra_progreso;
    private Telerik.WinControls.UI.RadButton cmd_cambiar_contraseña;
    private Telerik.WinControls.UI.RadButton cmd_informe_permisos;

    /// <summary>
    /// The menu is not loaded here but in evento_shown, so the window is already on screen and its
    /// progress bar can repaint while rows load.
    /// </summary>
    public permisos(Telerik.WinControls.UI.RadForm par_obj_form_mdi)
    {
        InitializeComponent();
        funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono); //paso la instancia del formulario a la función 
        var_obj_form_mdi = par_obj_form_mdi; //Formulario MDI a utilizar en el programa
        this.Shown += new EventHandler(evento_shown); //consulta informacion cuando la pantalla este cargada
    }

    private void evento_shown(object sender, EventArgs e)
    {
        // Any exception from cargar_menu, including the one it rethrows after its own cleanup,
        // ends here as an error message; the form stays open with its controls as cargar_menu left
        // them.
        try
        {
            cargar_menu();

        }
        catch (Exception error)
        {
            funciones_publicas.mensaje_error(error.Message, "");
        }
    }

    /// <summary>
    /// Builds the tree row by row from the xmenu table: each row becomes one node, its stored users
    /// are queried over a single connection, and the node is attached under the path given by its
    /// indice_ columns. Controls stay disabled during the load and are re-enabled only after a load
    /// that raised no exception.
    /// </summary>
    private void cargar_menu()
    {
        // Disables the buttons, the tree and the title-bar close button, so no grant, save or
        // close can start while the tree is half built.
        habilita_deshabilita_objs(false);

        string xml = funciones_publicas.lee_recursos("xmenu").ToString().Trim(); //Lee archivo xml en memoria llamado menu que contiene los items de los 
        //menu del sistema.

        //En esta sentencia uso ds que son objetos de sistema no dependientes de mi libreria de funciones, es un objeto grande y como se usa,
        //luego de cargar el treeview, se libera el dataset y el datatable asociado, no es conveniente mezclarlo con funciones_publicas 
        DataSet ds_xmenu = new DataSet();
        // ReadXml infers the tables from the text. Only the first table is used, and it must carry
        // the nivel, indice_0 to indice_5 and texto columns read below, otherwise the
        // Rows[i][name] lookups throw.
        ds_xmenu.ReadXml(new StringReader(xml)); //Ahora ds_xmenu tiene el menu listo

        DataTable dt_xmenu = ds_xmenu.Tables[0];

        // One connection serves every carga_permisos call in the loop; the finally block closes it
        // whether the loop ends normally or throws.
        SqlConnection sql_con = funciones_publicas.abre_sql(false, "", "");

        try
        {
            if (dt_xmenu.Rows.Count > 0)
            {
                barra_progreso.Minimum = 0;
                // Maximum is the row count while Value1 runs from 0 to Count-1: for 40 rows the
                // bar goes 0 to 39, stopping one step short of full, and is reset to 0 after the
                // loop.
                barra_progreso.Maximum = dt_xmenu.Rows.Count;

                for (int i = 0; i < dt_xmenu.Rows.Count; i++)
                {
                    // The DoEvents calls before and after the update let the bar repaint during
                    // this long synchronous loop; the controls disabled above keep the pumped
                    // messages from starting a grant or a save.
                    Application.DoEvents();
                    barra_progreso.Value1 = i;
                    barra_progreso.Text = "Cargando datos...";
                    Application.DoEvents();

                    // nivel picks the depth; indice_0 to indice_5 are the node's position path and
                    // also the keys carga_permisos matches in the table. A missing or non-numeric
                    // value makes Convert.ToInt32 throw and aborts the load.
                    int nivel = Convert.ToInt32(dt_xmenu.Rows[i]["nivel"].ToString());
                    int indice_0 = Convert.ToInt32(dt_xmenu.Rows[i]["indice_0"]);
                    int indice_1 = Convert.ToInt32(dt_xmenu.Rows[i]["indice_1"]);
                    int indice_2 = Convert.ToInt32(dt_xmenu.Rows[i]["indice_2"]);
                    int indice_3 = Convert.ToInt32(dt_xmenu.Rows[i]["indice_3"]);
                    int indice_4 = Convert.ToInt32(dt_xmenu.Rows[i]["indice_4"]);
                    int indice_5 = Convert.ToInt32(dt_xmenu.Rows[i]["indice_5"]);

                    // Every node is created as a RadTreeNode_new so it can carry the user arrays;
                    // the grant, deny and save code casts tree nodes back to this type.
                    RadTreeNode_new rad_nodo = new RadTreeNode_new();

                    string desc_menu = dt_xmenu.Rows[i]["texto"].ToString().Trim();

                    rad_nodo.Text = desc_menu;
                    // desc_menu keeps the bare caption, so later edits can rebuild Text as the
                    // caption plus " (user-user)" without stacking earlier lists.
                    rad_nodo.desc_menu = desc_menu;
                    rad_nodo.Expanded = true;
                    // One query per menu row runs on sql_con, so a menu of 40 rows costs 40 round
                    // trips before the tree is usable.
                    carga_permisos(sql_con, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5, nivel, rad_nodo); //Aqui coloca el título al menú o submenú texto del menu

                    // Each level is attached by walking down from the roots with the row's leading
                    // indices, so the parent must already sit at that position: the XML has to
                    // list parents before children and siblings in order. For example, nivel 2
                    // with indice_0 1 and indice_1 3 goes under Nodes[1].Nodes[3]. A row whose
                    // nivel is outside 0 to 5 is queried but attached nowhere.
                    if (nivel == 0) tree_menu.Nodes.Add(rad_nodo);
                    if (nivel == 1) tree_menu.Nodes[indice_0].Nodes.Add(rad_nodo);
                    if (nivel == 2) tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes.Add(rad_nodo);
                    if (nivel == 3) tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes.Add(rad_nodo);
                    if (nivel == 4) tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes.Add(rad_nodo);
                    if (nivel == 5) tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Nodes.Add(rad_nodo);
                }
            }
        }
        catch
        {
            // A menu that failed to load is not offered for saving; only the window can be closed.
            this.FormElement.TitleBar.CloseButton.Enabled = true;
            // Rethrows with the original stack so evento_shown reports the message; the finally
            // block still closes the connection before the exception leaves this method.
            throw;
        }
        finally
        {
            sql_con.Close();
        }

        // Reached only when the loop completes: clears the bar, then re-enables every control
        // including the close button.
        Application.DoEvents();
        barra_progreso.Value1 = 0;
        barra_progreso.Text = "";
        Application.DoEvents();

        habilita_deshabilita_objs(true);
    }

    /// <summary>
    /// Fetches the stored permisos rows whose nivel and six indices equal this node's path for the
    /// current company, and copies each row's user id and name into the node's arrays at positions
    /// 0, 1, 2 and so on, in result order. The arrays start all null, so the filled part is a
    /// prefix ending at the first null, the convention ultimo_elemento_array relies on. A node
    /// holds at most 1000 users, the length of its arrays.
    /// </summary>
    private void carga_permisos(SqlConnection par_coneccion_sql, int par_indice_0, int par_indice_1, int par_indice_2, int par_indice_3, int par_indice_4, int par_indice_5, int par_nivel, RadTreeNode_new par_radtreenode)
    {
        string det_usuarios = "";

        // Because usuarios.id_empresa is tested in the WHERE clause, only rows whose user belongs
        // to the current company come back. isnull supplies 60 spaces when that user's name is
        // null, which trims to an empty name.
        string query =
            "SET DATEFORMAT dmy " +
            "use " + funciones_publicas.lee_registro("base_configuracion").Trim() + " " +
            "select permisos.*, isnull(usuarios.usuario, space(60)) as det_usuario from permisos " +
            "left join usuarios on usuarios.id = permisos.id_usuario " +
            "where usuarios.id_empresa = " + Globales.var_id_empresa.ToString().Trim() + " " +
            "and permisos.indice_0 = " + par_indice_0.ToString().Trim() + " " +
            "and permisos.indice_1 = " + par_indice_1.ToString().Trim() + " " +
            "and permisos.indice_2 = " + par_indice_2.ToString().Trim() + " " +
            "and permisos.indice_3 = " + par_indice_3.ToString().Trim() + " " +
            "and permisos.indice_4 = " + par_indice_4.ToString().Trim() + " " +
            "and permisos.indice_5 = " + par_indice_5.ToString().Trim() + " " +
            "and permisos.nivel = " + par_nivel.ToString().Trim() + " " +
            "and permisos.empresa = " + Globales.var_id_empresa.ToString().Trim();

        DataTable dt_permisos = funciones_publicas.libcon1_a_datatable(par_coneccion_sql, query, true);

        if (dt_permisos.Rows.Count > 0)
        {
            for (int i = 0; i < dt_permisos.Rows.Count; i++)
            {
                // Builds the caption suffix: users ana and luis give "ana-luis-", and the final
                // "-" is cut below.
                det_usuarios = det_usuarios + dt_permisos.Rows[i]["det_usuario"].ToString().Trim() + "-";
                string var_id_usuario = dt_permisos.Rows[i]["id_usuario"].ToString().Trim();
                string var_det_usuario = dt_permisos.Rows[i]["det_usuario"].ToString().Trim();
                // Position i in both arrays refers to the same user, a pairing every later add and
                // remove keeps intact.
                par_radtreenode.id_usuarios[i] = var_id_usuario;
                par_radtreenode.det_usuarios[i] = var_det_usuario;
            }

            if (det_usuarios.Length > 0)
            {
                // No name here ends in spaces, so Trim leaves the length unchanged and only the
                // final separator is dropped: "ana-luis-" has length 9, so the first 8 characters
                // are kept.
                det_usuarios = det_usuarios.Substring(0, det_usuarios.Trim().Length - 1);
                par_radtreenode.Text = par_radtreenode.Text + " (" + det_usuarios + ")";
            }
        }
    }

    // Conceder acceso
    private void cmd_conceder_Click(object sender, EventArgs e)
    {
        // A root-level selection grants on every node of the whole tree, not only under the
        // selected root. A deeper selection grants on the selected node and on each ancestor up to
        // its root, so the granted user is also listed on every menu along the path to it.
        RadTreeNode_new rad_nodo = (RadTreeNode_new)tree_menu.SelectedNode;


        if (rad_nodo == null)
        {
            MessageBox.Show("Debe seleccionar un nodo para poder concerder permisos", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }

        if (rad_nodo.Level == 0)
        {
            conceder_todos(rad_nodo); //Si es el nivel 0, asigno los permisos a usuario seleccionado de todos los niveles
        }
        else //si no es el nivel cero, le doy permisos a partir del nivel actual en adelante y hacia atras hasta el nivel 0
        {

            //Aqui lanzo la lista de usuarios que están asignados al nivel elegido.
            concede_permisos_usuario.id_usuarios_existentes = rad_nodo.id_usuarios; //obtengo usuarios existentes que tengan el nivel elegido
            // ShowDialog blocks until the dialog closes; afterwards its id_usuario and det_usuario
            // arrays are read as the chosen users, with ids and names at matching positions.
            concede_permisos_usuario.ShowDialog();

            // Only the array reference is tested here. The users actually added are those before
            // the first null, as counted by ultimo_elemento_array, so an array whose first slot is
            // null adds nothing.
            if (concede_permisos_usuario.id_usuario != null)
            {
                string[] id_usuario = concede_permisos_usuario.id_usuario;
                string[] det_usuario = concede_permisos_usuario.det_usuario;

                // Adds to the selected node first, then to its ancestors; both methods read
                // tree_menu.SelectedNode again rather than receiving rad_nodo.
                recorre_actual_y_asignar(id_usuario, det_usuario);
                recorre_atras(id_usuario, det_usuario);
            }
        }
    }

    private void cmd_denegar_Click(object sender, EventArgs e)
    {
        // Denial runs in the opposite direction from granting: users are removed from the selected
        // node and from every node under it, while its ancestors keep them.
        RadTreeNode_new rad_nodo = (RadTreeNode_new)tree_menu.SelectedNode;

        if (rad_nodo == null)
        {
            MessageBox.Show("Debe seleccionar un nodo para poder concerder permisos", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        //Aqui tomo los usuarios seleccionados en el tree table

        //Aqui lanzo la lista de usuarios que están asignados al nivel elegido.
        denegar_permisos_usuario.id_usuarios_existentes = rad_nodo.id_usuarios; //obtengo usuarios existentes que tengan el nivel elegido
        denegar_permisos_usuario.ShowDialog();

        string[] id_usuario = denegar_permisos_usuario.id_usuario;
        string[] det_usuario = denegar_permisos_usuario.det_usuario;

        // Reads slot 0, so the dialog must return an array rather than null; a null first entry
        // means no user was chosen, and the tree is left as it is.
        if (id_usuario[0] != null)
        {
            // The selected node is cleared first and then its descendants. For a root, the second
            // step walks the whole tree and revisits the selected node, where the users are
            // already gone, so nothing further changes there.
            recorre_actual_y_denegar(id_usuario, det_usuario, rad_nodo);
            recorre_adelante_y_denegar(id_usuario, det_usuario, rad_nodo); //Si el nivel no es el cero empiezo de la seleccion en adelante

        }

    }

    /// <summary>
    /// Appends each chosen user that is missing from the selected node into the node's first null
    /// slot, rebuilding the caption after each addition. Example: node ids ["3", null, ...] and
    /// chosen ["3", "7"]: "3" is found and skipped, and "7" lands at index 1. Any exception, such
    /// as a node with no free slot, is shown in a message box and stops the remaining additions.
    /// </summary>
    private void recorre_actual_y_asignar(string[] par_id_usuario, string[] par_det_usuario)
    {
        try
        {
            RadTreeNode_new rad_nodo = (RadTreeNode_new)tree_menu.SelectedNode;

            for (int i = 0; i < ultimo_elemento_array(par_id_usuario); i++)
            {
                // Users already on the node are skipped, so granting the same user twice still
                // lists them once.
                if (busca_en_array(rad_nodo.id_usuarios, par_id_usuario[i]) == -1) //Si no está entonces coloca el valor archivado
                {
                    //Aqui calculo los nodos de usuarios rad_nodo.id_usuarios de izquierda hacia la derecha, este array por nodo puede tener
                    //hasta 1000 usuarios asociados al nodo, de izquierda a derecha encuentro un valor nulo y se retorna la cantidad de elementos
                    //que incluye espacios de tipo Space, por eso a continuación de la función que lo calcula viene otra función que recibe la cantidad.
                    int ultimo = ultimo_elemento_array(rad_nodo.id_usuarios);

                    // ultimo is both the count of filled entries and the next free slot, so the id
                    // and the name go into the same index.
                    rad_nodo.id_usuarios[ultimo] = par_id_usuario[i];
                    rad_nodo.det_usuarios[ultimo] = par_det_usuario[i];

                    // The caption is rebuilt from the whole name array every time rather than
                    // appended to, so it always shows the node's full current list.
                    string var_texto = retorna_usuarios_array(rad_nodo.det_usuarios);
                    rad_nodo.Text = rad_nodo.desc_menu.Trim() + " (" + var_texto.Trim() + ")";
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Walks from the selected node's parent up through each ancestor, adding any missing chosen
    /// users the same way as for the selected node. The caller reaches this only for nodes below
    /// level 0, so the first Parent exists.
    /// </summary>
    private void recorre_atras(string[] par_id_usuario, string[] par_det_usuario)
    {
        try
        {
            RadTreeNode_new rad_nodo = (RadTreeNode_new)tree_menu.SelectedNode;

            if (rad_nodo == null) return;

            RadTreeNode_new rad_nodo_copy = (RadTreeNode_new)rad_nodo.Parent;

            // The loop ends only through the level check: each pass moves one level up, so a
            // selected node at level 3 updates levels 2, 1 and 0 and then breaks.
            while (true)
            {
                int nivel = rad_nodo_copy.Level;

                for (int i = 0; i < ultimo_elemento_array(par_id_usuario); i++)
                {
                    if (busca_en_array(rad_nodo_copy.id_usuarios, par_id_usuario[i]) == -1) //Si no está entonces coloca el valor archivado
                    {
                        //Aqui calculo los nodos de usuarios rad_nodo.id_usuarios de izquierda hacia la derecha, este array por nodo puede tener
                        //hasta 1000 usuarios asociados al nodo, de izquierda a derecha encuentro un valor nulo y se retorna la cantidad de elementos
                        //que incluye espacios de tipo Space, por eso a continuación de la función que lo calcula viene otra función que recibe la cantidad.
                        int ultimo = ultimo_elemento_array(rad_nodo_copy.id_usuarios);

                        rad_nodo_copy.id_usuarios[ultimo] = par_id_usuario[i];
                        rad_nodo_copy.det_usuarios[ultimo] = par_det_usuario[i];

                        string var_texto = retorna_usuarios_array(rad_nodo_copy.det_usuarios);
                        rad_nodo_copy.Text = rad_nodo_copy.desc_menu.Trim() + " (" + var_texto.Trim() + ")";
                    }
                }

                if (nivel == 0)
                {
                    break;
                }
                else
                {
                    // The parent of a level-1 node is its root, whose Level of 0 ends the loop on
                    // the next pass.
                    rad_nodo_copy = (RadTreeNode_new)rad_nodo_copy.Parent;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Opens the grant dialog with the selected root's user list and, if a user was chosen, adds
    /// the chosen users to every node under every root, down to level 5, through
    /// procesa_array_permisos_asignar_todos.
    /// </summary>
    private void conceder_todos(RadTreeNode_new par_nodo_seleccionado)
    {
        //Aqui lanzo la lista de usuarios que están asignados al nivel elegido.
        concede_permisos_usuario.id_usuarios_existentes = par_nodo_seleccionado.id_usuarios; //obtengo usuarios existentes que tengan el nivel elegido
        concede_permisos_usuario.ShowDialog();

        // Reads slot 0, so the returned array must not be null; a null first entry means nothing
        // was chosen and no node is touched.
        if (concede_permisos_usuario.id_usuario[0] == null)
        {
            return;
        }
        else
        {
            string[] id_usuario = concede_permisos_usuario.id_usuario;
            string[] det_usuario = concede_permisos_usuario.det_usuario;

            // The six nested loops mirror the six levels cargar_menu can build, visiting each node
            // before its children.
            for (int indice_0 = 0; indice_0 < tree_menu.Nodes.Count; indice_0++) //Componente principal indice_0
            {
                //Aqui calculo los nodos de usuarios rad_nodo.id_usuarios de izquierda hacia la derecha, este array por nodo puede tener
                //hasta 1000 usuarios asociados al nodo, de izquierda a derecha encuentro un valor nulo y se retorna la cantidad de elementos
                //que incluye espacios de tipo Space, por eso a continuación de la función que lo calcula viene otra función que recibe la cantidad.
                procesa_array_permisos_asignar_todos((RadTreeNode_new)tree_menu.Nodes[indice_0], id_usuario, det_usuario);

                //Aqui calculo los nodos de usuarios rad_nodo.id_usuarios de izquierda hacia la derecha, este array por nodo puede tener
                //hasta 1000 usuarios asociados al nodo, de izquierda a derecha encuentro un valor nulo y se retorna la cantidad de elementos
                //que incluye espacios de tipo Space, por eso a continuación de la función que lo calcula viene otra función que recibe la cantidad.

                for (int indice_1 = 0; indice_1 < tree_menu.Nodes[indice_0].Nodes.Count; indice_1++)
                {
                    procesa_array_permisos_asignar_todos((RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1], id_usuario, det_usuario);

                    for (int indice_2 = 0; indice_2 < tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes.Count; indice_2++)
                    {
                        procesa_array_permisos_asignar_todos((RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2], id_usuario, det_usuario);

                        for (int indice_3 = 0; indice_3 < tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes.Count; indice_3++)
                        {
                            //Aqui calculo los nodos de usuarios rad_nodo.id_usuarios de izquierda hacia la derecha, este array por nodo puede tener
                            //hasta 1000 usuarios asociados al nodo, de izquierda a derecha encuentro un valor nulo y se retorna la cantidad de elementos
                            //que incluye espacios de tipo Space, por eso a continuación de la función que lo calcula viene otra función que recibe la cantidad.

                            procesa_array_permisos_asignar_todos((RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3], id_usuario, det_usuario);

                            for (int indice_4 = 0; indice_4 < tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes.Count; indice_4++)
                            {
                                //Aqui calculo los nodos de usuarios rad_nodo.id_usuarios de izquierda hacia la derecha, este array por nodo puede tener
                                //hasta 1000 usuarios asociados al nodo, de izquierda a derecha encuentro un valor nulo y se retorna la cantidad de elementos
                                //que incluye espacios de tipo Space, por eso a continuación de la función que lo calcula viene otra función que recibe la cantidad.

                                procesa_array_permisos_asignar_todos((RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4], id_usuario, det_usuario);

                                for (int indice_5 = 0; indice_5 < tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Nodes.Count; indice_5++)
                                {
                                    //Aqui calculo los nodos de usuarios rad_nodo.id_usuarios de izquierda hacia la derecha, este array por nodo puede tener
                                    //hasta 1000 usuarios asociados al nodo, de izquierda a derecha encuentro un valor nulo y se retorna la cantidad de elementos
                                    //que incluye espacios de tipo Space, por eso a continuación de la función que lo calcula viene otra función que recibe la cantidad.

                                    procesa_array_permisos_asignar_todos((RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Nodes[indice_5], id_usuario, det_usuario);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// For each chosen user found on the node, rebuilds both arrays without that index, so ids and
    /// names stay paired. The new arrays are one element shorter and still end in nulls: ["3", "7",
    /// null, ...] of length 1000 minus "3" becomes ["7", null, ...] of length 999. When no names
    /// remain, the caption goes back to desc_menu alone.
    /// </summary>
    private void recorre_actual_y_denegar(string[] par_id_usuario, string[] par_det_usuario, RadTreeNode_new par_nodo_seleccionado)
    {
        try
        {
            for (int i = 0; i < ultimo_elemento_array(par_id_usuario); i++)
            {
                //Busco en el array de los nodos si hay algun nodo con el usuario seleccionado, si hay, me devuelve la posición, sino devuelve -1
                int var_posicion = busca_en_array(par_nodo_seleccionado.id_usuarios, par_id_usuario[i]);

                if (var_posicion != -1) //Aquí hay un usuario existente en el nivel, entonces procedo a eliminarlo
                {
                    //https://www.dotnetperls.com/array-remove-string
                    var var_where = par_nodo_seleccionado.id_usuarios.Where((source, index) => index != var_posicion);
                    // ToArray runs the filter immediately, so exactly the position found above is
                    // removed before the next user is looked up.
                    par_nodo_seleccionado.id_usuarios = var_where.ToArray();

                    //https://www.dotnetperls.com/array-remove-string
                    var var_where_1 = par_nodo_seleccionado.det_usuarios.Where((source, index) => index != var_posicion);
                    par_nodo_seleccionado.det_usuarios = var_where_1.ToArray();

                    string var_det_usuario = retorna_usuarios_array(par_nodo_seleccionado.det_usuarios);

                    if (var_det_usuario.Trim() == string.Empty)
                    {
                        par_nodo_seleccionado.Text = par_nodo_seleccionado.desc_menu.Trim();
                    }
                    else
                    {
                        par_nodo_seleccionado.Text = par_nodo_seleccionado.desc_menu.Trim() + " (" + var_det_usuario.Trim() + ")";
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Dispatches on the selected node's depth to the routine that walks its descendants. Each
    /// routine fixes how many levels remain below its starting depth. par_det_usuario is passed
    /// along, but removals match by id only.
    /// </summary>
    private void recorre_adelante_y_denegar(string[] par_id_usuario, string[] par_det_usuario, RadTreeNode_new par_nodo_seleccionado)
    {
        try
        {
            int par_nivel = par_nodo_seleccionado.Level;

            if (par_nivel == 0) recorre_adelante_a_partir_de_nivel_0(par_id_usuario, par_det_usuario); //Si es nivel cero debo actualizar todos los niveles
            if (par_nivel == 1) recorre_adelante_a_partir_de_nivel_1(par_id_usuario, par_det_usuario, par_nodo_seleccionado); //Si es nivel 1 no debo actualizar el nivel cero
            if (par_nivel == 2) recorre_adelante_a_partir_de_nivel_2(par_id_usuario, par_det_usuario, par_nodo_seleccionado); //Si es nivel 2 no debo actualizar el nivel cero ni nivel 1
            if (par_nivel == 3) recorre_adelante_a_partir_de_nivel_3(par_id_usuario, par_det_usuario, par_nodo_seleccionado);
            if (par_nivel == 4) recorre_adelante_a_partir_de_nivel_4(par_id_usuario, par_det_usuario, par_nodo_seleccionado);
            if (par_nivel == 5) recorre_adelante_a_partir_de_nivel_5(par_id_usuario, par_det_usuario, par_nodo_seleccionado);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// The same add-if-missing step as recorre_actual_y_asignar, applied to the given node;
    /// conceder_todos calls it once for each node of the tree.
    /// </summary>
    private void procesa_array_permisos_asignar_todos(RadTreeNode_new par_nodo_procesar, string[] par_id_usuarios, string[] par_det_usuarios)
    {
        if (par_id_usuarios[0] != null)
        {
            for (int a = 0; a < ultimo_elemento_array(par_id_usuarios); a++)
            {
                //Aqui calculo los nodos de usuarios rad_nodo.id_usuarios de izquierda hacia la derecha, este array por nodo puede tener
                //hasta 1000 usuarios asociados al nodo, de izquierda a derecha encuentro un valor nulo y se retorna la cantidad de elementos
                //que incluye espacios de tipo Space, por eso a continuación de la función que lo calcula viene otra función que recibe la cantidad.
                if (busca_en_array(par_nodo_procesar.id_usuarios, par_id_usuarios[a]) == -1) //Si no está entonces coloca el valor archivado
                {
                    int ultimo = ultimo_elemento_array(par_nodo_procesar.id_usuarios);

                    par_nodo_procesar.id_usuarios[ultimo] = par_id_usuarios[a];
                    par_nodo_procesar.det_usuarios[ultimo] = par_det_usuarios[a];

                    string var_texto = retorna_usuarios_array(par_nodo_procesar.det_usuarios);
                    par_nodo_procesar.Text = par_nodo_procesar.desc_menu.Trim() + " (" + var_texto.Trim() + ")";
                }
            }
        }
    }

    /// <summary>
    /// Returns the first index whose entry equals the given id, or -1. The null tail never matches
    /// a non-null id, and string equality here is ordinal and case-sensitive, so "7" and " 7" are
    /// different users.
    /// </summary>
    public int busca_en_array(string[] array, string palabra_buscar)
    {
        int pos = Array.IndexOf(array, palabra_buscar);

        return pos;
    }

    /// <summary>
    /// Counts entries from index 0 up to the first null, which is also the index of the next free
    /// slot: ["3", "7", null, ...] gives 2. Entries after the first null are ignored, and an array
    /// with no null returns its length, which as an index is one past the end.
    /// </summary>
    public int ultimo_elemento_array(string[] array)
    {
        int ultimo = 0;

        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] != null)
            {
                ultimo = ultimo + 1;
            }
            else
            {
                break;
            }
        }

        return ultimo;
    }

    /// <summary>
    /// Joins the trimmed, non-empty names before the first null with "-": ["ana", " luis ", "",
    /// null] gives "ana-", then "ana-luis-", skips the empty entry, and returns "ana-luis". An
    /// array with no names returns "", which callers use to show the bare caption.
    /// </summary>
    public string retorna_usuarios_array(string[] array)
    {
        string var_usuarios = "";

        for (int i = 0; i < ultimo_elemento_array(array); i++)
        {
            if (array[i] != null)
            {
                if (array[i].Trim() != string.Empty)
                {
                    var_usuarios = var_usuarios + array[i].Trim() + "-";
                }
            }
            else
            {
                break;
            }
        }

        if (var_usuarios.Trim() != string.Empty)
        {
            // The string always ends in "-" and never in spaces, since names are trimmed, so Trim
            // leaves the length alone and this cuts only the final separator.
            var_usuarios = var_usuarios.Substring(0, var_usuarios.Trim().Length - 1);
        }

        return var_usuarios;
    }

    #region "Proceso recorre hacia adelante a partir de cada uno de los niveles"
    /// <summary>
    /// Removes the users from every node of the tree, roots included, using the same six-level walk
    /// as conceder_todos.
    /// </summary>
    private void recorre_adelante_a_partir_de_nivel_0(string[] par_id_usuario, string[] par_det_usuario)
    {
        try
        {
            for (int n0 = 0; n0 < tree_menu.Nodes.Count; n0++)
            {
                procesa_array_permisos_denegar((RadTreeNode_new)tree_menu.Nodes[n0], par_id_usuario);

                for (int n1 = 0; n1 < tree_menu.Nodes[n0].Nodes.Count; n1++)
                {
                    procesa_array_permisos_denegar((RadTreeNode_new)tree_menu.Nodes[n0].Nodes[n1], par_id_usuario);

                    for (int n2 = 0; n2 < tree_menu.Nodes[n0].Nodes[n1].Nodes.Count; n2++)
                    {
                        procesa_array_permisos_denegar((RadTreeNode_new)tree_menu.Nodes[n0].Nodes[n1].Nodes[n2], par_id_usuario);

                        for (int n3 = 0; n3 < tree_menu.Nodes[n0].Nodes[n1].Nodes[n2].Nodes.Count; n3++)
                        {
                            procesa_array_permisos_denegar((RadTreeNode_new)tree_menu.Nodes[n0].Nodes[n1].Nodes[n2].Nodes[n3], par_id_usuario);

                            for (int n4 = 0; n4 < tree_menu.Nodes[n0].Nodes[n1].Nodes[n2].Nodes[n3].Nodes.Count; n4++)
                            {
                                procesa_array_permisos_denegar((RadTreeNode_new)tree_menu.Nodes[n0].Nodes[n1].Nodes[n2].Nodes[n3].Nodes[n4], par_id_usuario);

                                for (int n5 = 0; n5 < tree_menu.Nodes[n0].Nodes[n1].Nodes[n2].Nodes[n3].Nodes[n4].Nodes.Count; n5++)
                                {
                                    procesa_array_permisos_denegar((RadTreeNode_new)tree_menu.Nodes[n0].Nodes[n1].Nodes[n2].Nodes[n3].Nodes[n4].Nodes[n5], par_id_usuario);
                                }
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Covers the children of a level-1 node and their descendants four levels deep, which reaches
    /// level 5; the selected node itself was already cleared by recorre_actual_y_denegar.
    /// </summary>
    private void recorre_adelante_a_partir_de_nivel_1(string[] par_id_usuario, string[] par_det_usuario, RadTreeNode_new par_nodo_seleccionado)
    {
        try
        {
            for (int n1 = 0; n1 < par_nodo_seleccionado.Nodes.Count; n1++)
            {
                procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n1], par_id_usuario);

                for (int n2 = 0; n2 < par_nodo_seleccionado.Nodes[n1].Nodes.Count; n2++)
                {
                    procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n1].Nodes[n2], par_id_usuario);

                    for (int n3 = 0; n3 < par_nodo_seleccionado.Nodes[n1].Nodes[n2].Nodes.Count; n3++)
                    {
                        procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n1].Nodes[n2].Nodes[n3], par_id_usuario);

                        for (int n4 = 0; n4 < par_nodo_seleccionado.Nodes[n1].Nodes[n2].Nodes[n3].Nodes.Count; n4++)
                        {
                            procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n1].Nodes[n2].Nodes[n3].Nodes[n4], par_id_usuario);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Three levels below a level-2 node reach level 5.
    /// </summary>
    private void recorre_adelante_a_partir_de_nivel_2(string[] par_id_usuario, string[] par_det_usuario, RadTreeNode_new par_nodo_seleccionado)
    {
        try
        {
            for (int n2 = 0; n2 < par_nodo_seleccionado.Nodes.Count; n2++)
            {
                procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n2], par_id_usuario);

                for (int n3 = 0; n3 < par_nodo_seleccionado.Nodes[n2].Nodes.Count; n3++)
                {
                    procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n2].Nodes[n3], par_id_usuario);

                    for (int n4 = 0; n4 < par_nodo_seleccionado.Nodes[n2].Nodes[n3].Nodes.Count; n4++)
                    {
                        procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n2].Nodes[n3].Nodes[n4], par_id_usuario);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Two levels below a level-3 node reach level 5.
    /// </summary>
    private void recorre_adelante_a_partir_de_nivel_3(string[] par_id_usuario, string[] par_det_usuario, RadTreeNode_new par_nodo_seleccionado)
    {
        try
        {
            for (int n3 = 0; n3 < par_nodo_seleccionado.Nodes.Count; n3++)
            {
                procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n3], par_id_usuario);

                for (int n4 = 0; n4 < par_nodo_seleccionado.Nodes[n3].Nodes.Count; n4++)
                {
                    procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n3].Nodes[n4], par_id_usuario);
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    private void recorre_adelante_a_partir_de_nivel_4(string[] par_id_usuario, string[] par_det_usuario, RadTreeNode_new par_nodo_seleccionado)
    {
        try
        {
            for (int n4 = 0; n4 < par_nodo_seleccionado.Nodes.Count; n4++)
            {
                procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n4], par_id_usuario);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    private void recorre_adelante_a_partir_de_nivel_5(string[] par_id_usuario, string[] par_det_usuario, RadTreeNode_new par_nodo_seleccionado)
    {
        try
        {
            for (int n5 = 0; n5 < par_nodo_seleccionado.Nodes.Count; n5++)
            {
                procesa_array_permisos_denegar((RadTreeNode_new)par_nodo_seleccionado.Nodes[n5], par_id_usuario);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// Removes each given id from one node exactly as recorre_actual_y_denegar does for the
    /// selected node; an id that is not present leaves the node and its caption untouched.
    /// </summary>
    private void procesa_array_permisos_denegar(RadTreeNode_new par_nodo_procesar, string[] par_id_usuario)
    {
        for (int i = 0; i < ultimo_elemento_array(par_id_usuario); i++)
        {
            //Busco en el array de los nodos si hay algun nodo con el usuario seleccionado, si hay, me devuelve la posición, sino devuelve -1
            int var_posicion = busca_en_array(par_nodo_procesar.id_usuarios, par_id_usuario[i]);

            if (var_posicion != -1) //Aquí hay un usuario existente en el nivel, entonces procedo a eliminarlo
            {
                //https://www.dotnetperls.com/array-remove-string
                var var_where = par_nodo_procesar.id_usuarios.Where((source, index) => index != var_posicion);
                par_nodo_procesar.id_usuarios = var_where.ToArray();

                //https://www.dotnetperls.com/array-remove-string
                var var_where_1 = par_nodo_procesar.det_usuarios.Where((source, index) => index != var_posicion);
                par_nodo_procesar.det_usuarios = var_where_1.ToArray();

                string var_det_usuario = retorna_usuarios_array(par_nodo_procesar.det_usuarios);

                if (var_det_usuario.Trim() == string.Empty)
                {
                    par_nodo_procesar.Text = par_nodo_procesar.desc_menu.Trim();
                }
                else
                {
                    par_nodo_procesar.Text = par_nodo_procesar.desc_menu.Trim() + " (" + var_det_usuario.Trim() + ")";
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Toggles only the five buttons; unlike habilita_deshabilita_objs, it leaves the tree and the
    /// title-bar close button as they are.
    /// </summary>
    private void habilita_dehabilita_botones(bool part_estado)
    {
        cmd_conceder.Enabled = part_estado;
        cmd_denegar.Enabled = part_estado;
        cmd_guardar.Enabled = part_estado;
        cmd_informe_permisos.Enabled = part_estado;
        cmd_cambiar_contraseña.Enabled = part_estado;
    }

    /// <summary>
    /// Replaces the company's stored permissions with what the tree shows. After confirmation it
    /// deletes every permisos row of the company, then inserts one row per user per node, all
    /// through one command bound to one transaction. The transaction is committed only after the
    /// whole walk, and then the form closes. On any exception the transaction is rolled back and
    /// the form stays open with its controls re-enabled.
    /// </summary>
    private void cmd_guardar_Click(object sender, EventArgs e)
    {
        if (MessageBox.Show("¿Está seguro en guardar los permisos?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        {
            return;
        }

        int v_indice_0 = 0;
        int v_indice_1 = 0;
        int v_indice_2 = 0;
        int v_indice_3 = 0;
        int v_indice_4 = 0;

        int v_indice_5 = 0;

        // The buttons are disabled before the connection opens, and the try block also disables
        // the tree and the close button. Both exit paths call habilita_deshabilita_objs(true),
        // which restores all of them.
        habilita_dehabilita_botones(false);

        SqlConnection sql_con = funciones_publicas.abre_sql(false, "", "");
        SqlCommand sql_command = funciones_publicas.crea_command(sql_con);
        // From here on the command carries the transaction; every statement below, the delete and
        // all inserts, receives this same command.
        SqlTransaction sql_transaccion = funciones_publicas.crea_transaccion(sql_con, "permisos");
        sql_command.Transaction = sql_transaccion;

        try
        {
            //*** Limpiar tabla de permisos
            habilita_deshabilita_objs(false);
            // Deleting first means a user removed in the tree simply gets no new row, and a node
            // with no users writes nothing.
            string par_query = "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() +
            " delete from permisos where permisos.empresa in (" + Globales.var_id_empresa.ToString().Trim() + ")";
            funciones_publicas.libins1_transaction(sql_command, par_query);

            //Este ciclo recorre de indice_0 a indice_5 que es el nivel mas profundo
            for (int indice_0 = 0; indice_0 < tree_menu.Nodes.Count; indice_0++) //Componente principal indice_0
            {
                // The bar is re-ranged for each list of siblings, so it shows progress within the
                // level currently being written, not across the whole tree.
                accede_barra_progreso(barra_progreso, 0, this.tree_menu.Nodes.Count, indice_0, "Guardando permisos nivel 0");
                // Index is the node's position among its siblings and equals the loop variable
                // here. These positions become the stored indice_ columns, while carga_permisos
                // searches with the XML's indice_ values. Stored rows therefore find their node
                // again only when each XML row's own-level index equals its sibling position and
                // its deeper indices are 0.
                v_indice_0 = this.tree_menu.Nodes[indice_0].Index;
                // v_indice_0 to v_indice_4 hold the current ancestors' positions, so each deeper
                // call stores its ancestors' path followed by its own position.
                guarda_treeview_nivel_0(sql_command, v_indice_0, (RadTreeNode_new)tree_menu.Nodes[indice_0]);

                for (int indice_1 = 0; indice_1 < tree_menu.Nodes[indice_0].Nodes.Count; indice_1++)
                {
                    accede_barra_progreso(barra_progreso, 0, this.tree_menu.Nodes[indice_0].Nodes.Count, indice_1, "Guardando permisos nivel 1");
                    v_indice_1 = this.tree_menu.Nodes[indice_0].Nodes[indice_1].Index;
                    guarda_treeview_nivel_1(sql_command, v_indice_0, v_indice_1, (RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1]);

                    for (int indice_2 = 0; indice_2 < tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes.Count; indice_2++)
                    {
                        accede_barra_progreso(barra_progreso, 0, this.tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes.Count, indice_2, "Guardando permisos nivel 2");
                        v_indice_2 = this.tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Index;
                        guarda_treeview_nivel_2(sql_command, v_indice_0, v_indice_1, v_indice_2, (RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2]);

                        for (int indice_3 = 0; indice_3 < tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes.Count; indice_3++)
                        {
                            accede_barra_progreso(barra_progreso, 0, this.tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes.Count, indice_3, "Guardando permisos nivel 3");
                            v_indice_3 = this.tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Index;
                            guarda_treeview_nivel_3(sql_command, v_indice_0, v_indice_1, v_indice_2, v_indice_3, (RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3]);

                            for (int indice_4 = 0; indice_4 < tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes.Count; indice_4++)
                            {
                                accede_barra_progreso(barra_progreso, 0, this.tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes.Count, indice_4, "Guardando permisos nivel 4");
                                v_indice_4 = this.tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Index;
                                guarda_treeview_nivel_4(sql_command, v_indice_0, v_indice_1, v_indice_2, v_indice_3, v_indice_4, (RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4]);

                                for (int indice_5 = 0; indice_5 < tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Nodes.Count; indice_5++)
                                {
                                    accede_barra_progreso(barra_progreso, 0, this.tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Nodes.Count, indice_5, "Guardando permisos nivel 5");

                                    v_indice_5 = this.tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Nodes[indice_5].Index;

                                    //Para el índice 5 se envían para la grabacion, todos los anteriores, asi que se corta aqui el ciclo.
                                    guarda_treeview_nivel_5(sql_command, v_indice_0, v_indice_1, v_indice_2, v_indice_3, v_indice_4, v_indice_5, (RadTreeNode_new)tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Nodes[indice_5]);
                                }
                            }
                        }
                    }
                }
            }

            // Commit comes only after every node has been written; the success message appears
            // before this.Close() ends the form.
            sql_transaccion.Commit();
            sql_con.Close();
            funciones_publicas.accede_barra_de_estado(0, this.tree_menu.Nodes.Count, 0, 0, "");
            funciones_publicas.mensaje_informacion("Los permisos han sido guardados con éxito", "");
            habilita_deshabilita_objs(true);
            this.Close();

        }
        catch (Exception error)
        {
            funciones_publicas.mensaje_error(error.Message.Trim(), "");
            // The rollback runs before the connection closes. The tree still holds the unsaved
            // edits, so saving can be retried without redoing them.
            sql_transaccion.Rollback();
            sql_con.Close();
            habilita_deshabilita_objs(true);
        }
    }

    #region "Grabacion de permisos en tabla permisos"
    /// <summary>
    /// Inserts one row per user in the node's filled prefix, with the node's path in the indice_
    /// columns, zeros for the deeper ones and nivel set to the depth. A root at position 2 with
    /// users 3 and 7 gives (3, empresa, 2, 0, 0, 0, 0, 0, 0) and (7, empresa, 2, 0, 0, 0, 0, 0, 0).
    /// The id is spliced in as text, so it must be numeric for the statement to succeed.
    /// </summary>
    private void guarda_treeview_nivel_0(SqlCommand par_sql_command, int par_index_0, RadTreeNode_new par_nodo_procesar)
    {
        int ultimo = ultimo_elemento_array(par_nodo_procesar.id_usuarios);

        for (int a = 0; a < ultimo; a++)
        {
            // No entry here is null, because the loop stops before the first null slot.
            string par_id_usuario = par_nodo_procesar.id_usuarios[a].Trim();

            string par_query =
                "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
                "insert into permisos " +
                "( id_usuario, empresa, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5, nivel ) " +
                "values " +
                "( " + par_id_usuario + ", " + Globales.var_id_empresa.ToString().Trim() + ", " + par_index_0.ToString() + ", 0, 0, 0, 0, 0, 0 ) ";

            funciones_publicas.libins1_transaction(par_sql_command, par_query);
        }
    }

    /// <summary>
    /// Same as level 0 with the level-1 position in indice_1 and nivel 1: the path 2/4 gives (id,
    /// empresa, 2, 4, 0, 0, 0, 0, 1).
    /// </summary>
    private void guarda_treeview_nivel_1(SqlCommand par_sql_command, int par_index_0, int par_index_1, RadTreeNode_new par_nodo_procesar)
    {
        int ultimo = ultimo_elemento_array(par_nodo_procesar.id_usuarios);

        for (int a = 0; a < ultimo; a++)
        {
            string par_id_usuario = par_nodo_procesar.id_usuarios[a].Trim();

            string par_query =
                "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
                "insert into permisos " +
                "( id_usuario, empresa, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5, nivel ) " +
                "values " +
                "( " + par_id_usuario + ", " + Globales.var_id_empresa.ToString().Trim() + ", " + par_index_0.ToString() + ", " + par_index_1.ToString() + ", 0, 0, 0, 0, 1 ) ";

            funciones_publicas.libins1(par_sql_command, par_query);
        }
    }

    /// <summary>
    /// Stores a three-index path with nivel 2, for example 2/4/1 as (id, empresa, 2, 4, 1, 0, 0, 0,
    /// 2).
    /// </summary>
    private void guarda_treeview_nivel_2(SqlCommand par_sql_command, int par_index_0, int par_index_1, int par_index_2, RadTreeNode_new par_nodo_procesar)
    {
        int ultimo = ultimo_elemento_array(par_nodo_procesar.id_usuarios);

        for (int a = 0; a < ultimo; a++)
        {
            string par_id_usuario = par_nodo_procesar.id_usuarios[a].Trim();

            string par_query =
                "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
                "insert into permisos " +
                "( id_usuario, empresa, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5, nivel ) " +
                "values " +
                "( " + par_id_usuario + ", " + Globales.var_id_empresa.ToString().Trim() + ", " + par_index_0.ToString() + ", " + par_index_1.ToString() + ", " + par_index_2.ToString() + ", 0, 0, 0, 2 ) ";

            funciones_publicas.libins1(par_sql_command, par_query);
        }
    }

    private void guarda_treeview_nivel_3(SqlCommand par_sql_command, int par_index_0, int par_index_1, int par_index_2, int par_index_3, RadTreeNode_new par_nodo_procesar)
    {
        int ultimo = ultimo_elemento_array(par_nodo_procesar.id_usuarios);

        for (int a = 0; a < ultimo; a++)
        {
            string par_id_usuario = par_nodo_procesar.id_usuarios[a].Trim();

            string par_query =
                "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
                "insert into permisos " +
                "( id_usuario, empresa, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5, nivel ) " +
                "values " +
                "( " + par_id_usuario + ", " + Globales.var_id_empresa.ToString().Trim() + ", " + par_index_0.ToString() + ", " + par_index_1.ToString() + ", " + par_index_2.ToString() + ", " + par_index_3.ToString() + ", 0, 0, 3 ) ";

            funciones_publicas.libins1(par_sql_command, par_query);
        }
    }

    private void guarda_treeview_nivel_4(SqlCommand par_sql_command, int par_index_0, int par_index_1, int par_index_2, int par_index_3, int par_index_4, RadTreeNode_new par_nodo_procesar)
    {
        int ultimo = ultimo_elemento_array(par_nodo_procesar.id_usuarios);

        for (int a = 0; a < ultimo; a++)
        {
            string par_id_usuario = par_nodo_procesar.id_usuarios[a].Trim();

            string par_query =
                "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
                "insert into permisos " +
                "( id_usuario, empresa, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5, nivel ) " +
                "values " +
                "( " + par_id_usuario + ", " + Globales.var_id_empresa.ToString().Trim() + ", " + par_index_0.ToString() + ", " + par_index_1.ToString() + ", " + par_index_2.ToString() + ", " + par_index_3.ToString() + ", " + par_index_4.ToString() + ", 0, 4 ) ";

            funciones_publicas.libins1(par_sql_command, par_query);
        }
    }

    /// <summary>
    /// The deepest level: all six indices are real positions and nivel is 5.
    /// </summary>
    private void guarda_treeview_nivel_5(SqlCommand par_sql_command, int par_index_0, int par_index_1, int par_index_2, int par_index_3, int par_index_4, int par_index_5, RadTreeNode_new par_nodo_procesar)
    {
        int ultimo = ultimo_elemento_array(par_nodo_procesar.id_usuarios);

        for (int a = 0; a < ultimo; a++)
        {
            string par_id_usuario = par_nodo_procesar.id_usuarios[a].Trim();

            string par_query =
                "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
                "insert into permisos " +
                "( id_usuario, empresa, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5, nivel ) " +
                "values " +
                "( " + par_id_usuario + ", " + Globales.var_id_empresa.ToString().Trim() + ", " + par_index_0.ToString() + ", " + par_index_1.ToString() + ", " + par_index_2.ToString() + ", " + par_index_3.ToString() + ", " + par_index_4.ToString() + ", " + par_index_5.ToString() + ", 5 ) ";

            funciones_publicas.libins1(par_sql_command, par_query);
        }
    }
    #endregion

    /// <summary>
    /// Re-ranges the bar and sets both Value1 and Value2 to the same value; the DoEvents calls
    /// around it let the bar repaint while the save loop holds the UI thread.
    /// </summary>
    private void accede_barra_progreso(Telerik.WinControls.UI.RadProgressBar par_barra_progreso, int par_minimo, int par_maximo, int par_valor, string par_texto)
    {
        Application.DoEvents();
        par_barra_progreso.Minimum = par_minimo;
        par_barra_progreso.Maximum = par_maximo;
        par_barra_progreso.Value1 = par_valor;
        par_barra_progreso.Value2 = par_valor;
        par_barra_progreso.Text = par_texto.ToString().Trim();
        Application.DoEvents();
    }

    /// <summary>
    /// Changes the company's root_permisos password. The current password must match a row of the
    /// company, compared case-sensitively; the new one must be typed twice identically, and the
    /// change must be confirmed. An empty answer at any prompt cancels, every early return closes
    /// the connection, and the update is committed in the transaction opened here.
    /// </summary>
    private void cmd_cambiar_contraseña_Click(object sender, EventArgs e)
    {
        ingresa_texto_1 obj_ingresa_texto = new ingresa_texto_1("Ingrese la contraseña actual", 20, true, false);
        obj_ingresa_texto.ShowDialog();

        string var_contraseña_actual = obj_ingresa_texto.valor_retornado.Trim();

        // Trim runs before the test, so an answer of only spaces also cancels, and the value
        // checked against the table is the trimmed text.
        if (var_contraseña_actual == "")
        {
            return;
        }

        SqlConnection sql_con = funciones_publicas.abre_sql(false, "", "");
        SqlCommand sql_command = funciones_publicas.crea_command(sql_con);
        SqlTransaction sql_transaccion = funciones_publicas.crea_transaccion(sql_con, "permisos");
        sql_command.Transaction = sql_transaccion;

        try
        {
            string query =
                "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
                "select root_permisos.* from root_permisos " +
                "where root_permisos.id_empresa = " + Globales.var_id_empresa.ToString().Trim() + " " +
                "and root_permisos.contraseña = @contrasena_actual COLLATE SQL_Latin1_General_CP1_CS_AS";

            // The password travels as a parameter, and the case-sensitive collation makes "Abc"
            // and "abc" different passwords.
            sql_command.CommandText = query;
            sql_command.Parameters.Clear();
            sql_command.Parameters.AddWithValue("@contrasena_actual", var_contraseña_actual.Trim());

            DataTable dt = new DataTable();
            // The adapter runs sql_command as it is, so the SELECT executes inside the transaction
            // the command already carries.
            using (SqlDataAdapter sql_adapter = new SqlDataAdapter(sql_command))
            {
                sql_adapter.Fill(dt);
            }

            // No matching row means the current password does not match for this company; the
            // connection closes without any change.
            if (dt.Rows.Count == 0)
            {
                sql_con.Close();
                funciones_publicas.mensaje_informacion("Contraseña actual incorrecta", "");
                return;
            }

            ingresa_texto_1 obj_ingresa_texto_1 = new ingresa_texto_1("Ingrese la nueva contraseña", 20, true, false);
            obj_ingresa_texto_1.ShowDialog();

            string var_contraseña_nueva = obj_ingresa_texto_1.valor_retornado.Trim();

            if (var_contraseña_nueva == "")
            {
                sql_con.Close();
                return;
            }

            ingresa_texto_1 obj_ingresa_texto_2 = new ingresa_texto_1("Ingrese la nueva contraseña", 20, true, false);
            obj_ingresa_texto_2.ShowDialog();

            string var_contraseña_verifica = obj_ingresa_texto_2.valor_retornado.Trim();

            if (var_contraseña_verifica == "")
            {
                sql_con.Close();
                return;
            }

            // Both entries were trimmed, and they are compared with ordinal string equality.
            if (var_contraseña_nueva != var_contraseña_verifica)
            {
                sql_con.Close();
                funciones_publicas.mensaje_informacion("La nueva contraseña y la verificación no coninciden", "");
                return;

            }

            if (funciones_publicas.mensaje_pregunta("¿Está seguro en modificar la contraseña?", "") == DialogResult.No)
            {
                sql_con.Close();
                return;
            }

            //Inicio modificacion
            string query_inicio =
                "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").ToString().Trim() + " " +
                "update root_permisos set contraseña = @contrasena_nueva " +
                "where root_permisos.id_empresa = " + Globales.var_id_empresa.ToString().Trim() + "";

            // The WHERE clause tests only id_empresa, so every root_permisos row of the current
            // company receives the new, trimmed password.
            sql_command.CommandText = query_inicio;
            sql_command.Parameters.Clear();
            sql_command.Parameters.AddWithValue("@contrasena_nueva", var_contraseña_nueva);
            sql_command.ExecuteNonQuery();
            sql_transaccion.Commit();
            sql_con.Close();
            funciones_publicas.mensaje_informacion("La contraseña fue modificada con éxito", "");
        }
        catch (Exception ex)
        {
            funciones_publicas.mensaje_error(ex.Message.Trim(), "");
            sql_transaccion.Rollback();
            sql_con.Close();
        }
    }

    /// <summary>
    /// An error from the controls or the title bar is reported as an information message instead of
    /// propagating, so callers inside catch blocks do not throw a second time.
    /// </summary>
    private void habilita_deshabilita_objs(bool par_estado)
    {
        try
        {
            cmd_cambiar_contraseña.Enabled = par_estado;
            cmd_conceder.Enabled = par_estado;
            cmd_denegar.Enabled = par_estado;
            cmd_guardar.Enabled = par_estado;
            cmd_informe_permisos.Enabled = par_estado;

            tree_menu.Enabled = par_estado;

            this.FormElement.TitleBar.CloseButton.Enabled = par_estado;

        }
        catch (Exception ex)
        {
            funciones_publicas.mensaje_informacion(ex.Message.Trim(), "");
        }
    }

    /// <summary>
    /// Builds a table with one row per user per menu entry on which that user holds a stored
    /// permission, then shows it as a report inside the MDI form. It reads the table, not the tree,
    /// so unsaved edits do not appear. Menu entries come from the same xmenu resource, keeping only
    /// rows with a non-empty ejecutar other than the permissions screen itself.
    /// </summary>
    private void cmd_informe_permisos_Click(object sender, EventArgs e)
    {
        habilita_dehabilita_botones(false);

        string xml = funciones_publicas.lee_recursos("xmenu").ToString().Trim(); //Lee archivo xml en memoria llamado menu que contiene los items de los 
        //menu del sistema.

        //En esta sentencia uso ds que son objetos grandes de sistema no dependientes de mi libreria de funciones, es un objeto grande y como se usa,
        //luego de cargar el treeview, se libera el dataset y el datatable asociado, no es conveniente mezclarlo con funciones_publicas 
        DataSet ds_xmenu = new DataSet();
        ds_xmenu.ReadXml(new StringReader(xml)); //Ahora ds_xmenu tiene el menu listo

        DataTable dt_xmenu_ini = ds_xmenu.Tables[0];

        // Select applies the filter and the sort order; CopyToDataTable copies the resulting rows
        // into a separate table, so dt_xmenu lists the entries in ejecutar order.
        DataTable dt_xmenu = dt_xmenu_ini.Select("ejecutar <> '' and ejecutar <> 'permisos'", "ejecutar").CopyToDataTable(); //Filtra para que no aparezca el vacio y el de permisos

        if (dt_xmenu.Rows.Count == 0)
        {
            funciones_publicas.mensaje_informacion("No hay elementos en el menu para poder procesar el informe", "");
            habilita_dehabilita_botones(true);
            return;
        }

        DataTable dt_informe = new DataTable();

        // Column order here must match the Rows.Add call below: grupo, system detail, user id,
        // user name, menu entry.
        dt_informe.Columns.Add("grupo", Type.GetType("System.Int32"));
        dt_informe.Columns.Add("detalle_sistema", Type.GetType("System.String"));
        dt_informe.Columns.Add("id_usuario", Type.GetType("System.Int32"));
        dt_informe.Columns.Add("detalle_usuario", Type.GetType("System.String"));
        dt_informe.Columns.Add("detalle_menu", Type.GetType("System.String"));

        SqlConnection con = funciones_publicas.abre_sql(false, "", "");

        try
        {
            string par_query_usuarios =
            "SET DATEFORMAT dmy use " + funciones_publicas.lee_registro("base_configuracion").Trim() + " " +
            "select usuarios.* from usuarios where usuarios.id_empresa = " + Globales.var_id_empresa.ToString().Trim() + "";
            DataTable dt_usuarios = funciones_publicas.libcon1_a_datatable(con, par_query_usuarios,true);

            //Ciclo usuarios
            for (int u = 0; u < dt_usuarios.Rows.Count; u++)
            {
                // The bar is re-ranged for each user and counts menu rows, so it restarts from
                // zero for every user.
                barra_progreso.Minimum = 0;
                barra_progreso.Text = "";
                barra_progreso.Maximum = dt_xmenu.Rows.Count;

                //ciclo para los menu de xmenu
                for (int m = 0; m < dt_xmenu.Rows.Count; m++)
                {
                    Application.DoEvents();
                    barra_progreso.Value1 = m;
                    barra_progreso.Text = "Consultando permisos usuario " + dt_usuarios.Rows[u]["usuario"].ToString().Trim();
                    Application.DoEvents();

                    // Runs one query per user and menu row: 5 users and 40 entries mean 200
                    // queries on the same connection. nivel is not filtered, so any stored row
                    // with the same six indices counts as a permission.
                    string par_query_permisos =
                        "SET DATEFORMAT dmy " +
                        "use " + funciones_publicas.lee_registro("base_configuracion").Trim() + " " +
                        "select permisos.* from permisos where " +
                        "permisos.empresa = " + Globales.var_id_empresa.ToString().Trim() + " and " +
                        "permisos.id_usuario = " + dt_usuarios.Rows[u]["id"].ToString().Trim() + " and " +
                        "permisos.indice_0 = " + dt_xmenu.Rows[m]["indice_0"].ToString().Trim() + " and " +
                        "permisos.indice_1 = " + dt_xmenu.Rows[m]["indice_1"].ToString().Trim() + " and " +
                        "permisos.indice_2 = " + dt_xmenu.Rows[m]["indice_2"].ToString().Trim() + " and " +
                        "permisos.indice_3 = " + dt_xmenu.Rows[m]["indice_3"].ToString().Trim() + " and " +
                        "permisos.indice_4 = " + dt_xmenu.Rows[m]["indice_4"].ToString().Trim() + " and " +
                        "permisos.indice_5 = " + dt_xmenu.Rows[m]["indice_5"].ToString().Trim() + "";
                    DataTable dt_permisos = funciones_publicas.libcon1_a_datatable(con, par_query_permisos, true);

                    if (dt_permisos.Rows.Count > 0)
                    {
                        // grupo is always 1, and the user id goes through Convert.ToInt32 to fit
                        // the Int32 column.
                        dt_informe.Rows.Add(1, Globales.var_detalle_sistema.Trim(), Convert.ToInt32(dt_usuarios.Rows[u]["id"]), dt_usuarios.Rows[u]["usuario"].ToString().Trim(), dt_xmenu.Rows[m]["ejecutar"].ToString().Trim());
                    }
                }
            }

            con.Close();
        }
        catch (Exception error)
        {
            // On failure the connection closes, the bar clears and the buttons come back; no
            // report is shown.
            con.Close();
            funciones_publicas.mensaje_error(error.Message.Trim(), "");
            barra_progreso.Value1 = 0;
            barra_progreso.Text = "";
            habilita_dehabilita_botones(true);
            return;
        }
        // AcceptChanges marks the added rows as unchanged before the table is handed to the
        // report.
        dt_informe.AcceptChanges();

        barra_progreso.Value1 = 0;
        barra_progreso.Text = "";

        string par_titulo = "Previsualiza permisos de acceso al sistema";
        informe_permisos obj_informe = new informe_permisos(); //Instancio el reporte global
        informes_tel_clase obj_informes_tel_clase = new informes_tel_clase();
        obj_informes_tel_clase.emite_por_pantalla(var_obj_form_mdi, par_titulo, obj_informe, "", dt_informe, 2, null, "", "", "", "", true, true);

        habilita_dehabilita_botones(true);
    }

    /// <summary>
    /// Disposes components only when disposing is true, then lets RadForm release the rest.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the tree, the five buttons and the progress bar, places them in a fixed 890 by 570
    /// client area, and wires each button's Click to its handler. BeginInit/EndInit and
    /// SuspendLayout/ResumeLayout bracket the setup so the settings are applied together.
    /// </summary>
    private void InitializeComponent()
    {
        this.tree_menu = new Telerik.WinControls.UI.RadTreeView();
        this.cmd_guardar = new Telerik.WinControls.UI.RadButton();
        this.cmd_denegar = new Telerik.WinControls.UI.RadButton();
        this.cmd_conceder = new Telerik.WinControls.UI.RadButton();
        this.barra_progreso = new Telerik.WinControls.UI.RadProgressBar();
        this.cmd_cambiar_contraseña = new Telerik.WinControls.UI.RadButton();
        this.cmd_informe_permisos = new Telerik.WinControls.UI.RadButton();
        ((System.ComponentModel.ISupportInitialize)(this.tree_menu)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_guardar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_denegar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_conceder)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.barra_progreso)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_cambiar_contraseña)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_informe_permisos)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
        this.SuspendLayout();
        // 
        // tree_menu
        // 
        this.tree_menu.ItemHeight = 28;
        this.tree_menu.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
        this.tree_menu.LineStyle = Telerik.WinControls.UI.TreeLineStyle.Solid;
        this.tree_menu.Location = new System.Drawing.Point(0, 29);
        this.tree_menu.Name = "tree_menu";
        this.tree_menu.ShowLines = true;
        this.tree_menu.Size = new System.Drawing.Size(890, 513);
        this.tree_menu.SpacingBetweenNodes = -1;
        this.tree_menu.TabIndex = 2;
        // 
        // cmd_guardar
        // 
        this.cmd_guardar.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
        this.cmd_guardar.Location = new System.Drawing.Point(292, 2);
        this.cmd_guardar.Name = "cmd_guardar";
        this.cmd_guardar.Size = new System.Drawing.Size(141, 24);
        this.cmd_guardar.TabIndex = 8;
        this.cmd_guardar.Text = "&Guardar permisos";
        this.cmd_guardar.Click += new System.EventHandler(this.cmd_guardar_Click);
        // 
        // cmd_denegar
        // 
        this.cmd_denegar.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
        this.cmd_denegar.Location = new System.Drawing.Point(147, 2);
        this.cmd_denegar.Name = "cmd_denegar";
        this.cmd_denegar.Size = new System.Drawing.Size(141, 24);
        this.cmd_denegar.TabIndex = 7;
        this.cmd_denegar.Text = "&Denegar permisos";
        this.cmd_denegar.Click += new System.EventHandler(this.cmd_denegar_Click);
        // 
        // cmd_conceder
        // 
        this.cmd_conceder.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
        this.cmd_conceder.Location = new System.Drawing.Point(1, 2);
        this.cmd_conceder.Name = "cmd_conceder";
        this.cmd_conceder.Size = new System.Drawing.Size(141, 24);
        this.cmd_conceder.TabIndex = 6;
        this.cmd_conceder.Text = "&Conceder permisos";
        this.cmd_conceder.Click += new System.EventHandler(this.cmd_conceder_Click);
        // 
        // barra_progreso
        // 
        this.barra_progreso.Location = new System.Drawing.Point(1, 545);
        this.barra_progreso.Name = "barra_progreso";
        this.barra_progreso.Size = new System.Drawing.Size(889, 24);
        this.barra_progreso.TabIndex = 9;
        // 
        // cmd_cambiar_contraseña
        // 
        this.cmd_cambiar_contraseña.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
        this.cmd_cambiar_contraseña.Location = new System.Drawing.Point(735, 2);
        this.cmd_cambiar_contraseña.Name = "cmd_cambiar_contraseña";
        this.cmd_cambiar_contraseña.Size = new System.Drawing.Size(154, 24);
        this.cmd_cambiar_contraseña.TabIndex = 9;
        this.cmd_cambiar_contraseña.Text = "C&ambiar contraseña";
        this.cmd_cambiar_contraseña.Click += new System.EventHandler(this.cmd_cambiar_contraseña_Click);
        // 
        // cmd_informe_permisos
        // 
        this.cmd_informe_permisos.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
        this.cmd_informe_permisos.Location = new System.Drawing.Point(439, 2);
        this.cmd_informe_permisos.Name = "cmd_informe_permisos";
        this.cmd_informe_permisos.Size = new System.Drawing.Size(162, 24);
        this.cmd_informe_permisos.TabIndex = 10;
        this.cmd_informe_permisos.Text = "&Informe de permisos";
        this.cmd_informe_permisos.Click += new System.EventHandler(this.cmd_informe_permisos_Click);
        // 
        // permisos
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(890, 570);
        this.Controls.Add(this.cmd_informe_permisos);
        this.Controls.Add(this.cmd_cambiar_contraseña);
        this.Controls.Add(this.barra_progreso);
        this.Controls.Add(this.cmd_guardar);
        this.Controls.Add(this.cmd_denegar);
        this.Controls.Add(this.cmd_conceder);
        this.Controls.Add(this.tree_menu);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "permisos";
        // 
        // 
        // 
        this.RootElement.ApplyShapeToControl = true;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Permisos";
        ((System.ComponentModel.ISupportInitialize)(this.tree_menu)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_guardar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_denegar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_conceder)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.barra_progreso)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_cambiar_contraseña)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_informe_permisos)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);
    }

    // Nodo del árbol que guarda los usuarios con permiso sobre el elemento del menú
    public class RadTreeNode_new : Telerik.WinControls.UI.RadTreeNode
    {
        /// <summary>
        /// Each node starts with 1000 null slots. The filled entries form a prefix ending at the
        /// first null, and the two arrays are parallel, with each id at the same index as its name.
        /// Removals replace both arrays with arrays one element shorter, so after k removals a node
        /// has 1000 - k slots.
        /// </summary>
        private string[] _id_usuarios = new string[1000];
        private string[] _det_usuarios = new string[1000];
        private string _desc_menu = "";

        /// <summary>
        /// The bare menu text, without the appended user list.
        /// </summary>
        public string desc_menu
        {
            get { return _desc_menu; }
            set { _desc_menu = value; }
        }

        /// <summary>
        /// The getter returns the node's own array rather than a copy, so assigning it to a
        /// dialog's id_usuarios_existentes shares it. The setter is how the deny paths install the
        /// shortened array.
        /// </summary>
        public string[] id_usuarios
        {
            get { return _id_usuarios; }
            set { _id_usuarios = value; }
        }

        /// <summary>
        /// Must stay parallel to id_usuarios; every add and remove in the form updates both at the
        /// same index.
        /// </summary>
        public string[] det_usuarios
        {
            get { return _det_usuarios; }
            set { _det_usuarios = value; }
        }
    }

}
}
