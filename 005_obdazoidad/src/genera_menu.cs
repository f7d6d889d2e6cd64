/*
 * Edits a menu tree of up to six levels that is kept as XML under the resource key "xmenu". When
 * the form is first shown, leer reads that XML into a DataSet and rebuilds tree_menu one row at a
 * time. The Agregar, Modificar and Borrar buttons change nodes in memory only; each node's Tag
 * holds two values joined as "ejecutar;condicion". Guardar walks the tree depth-first and writes
 * one DataTable row per node through the guarda_treeview_nivel_N helpers, storing the node's index
 * path and level. It then serialises the table to XML and stores it back under the same key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using Telerik.WinControls;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI;

namespace obdazoidad
{
/// <summary>
/// Form that holds the menu tree and four edit buttons; every change stays in tree_menu until
/// Guardar writes the whole tree out.
/// </summary>
public class genera_menu : RadForm
{
    /// <summary>
    /// Replaced in the constructor by the control returned from crea_rad_treeview; that control is
    /// the one added to the form and used by every handler.
    /// </summary>
    private RadTreeView tree_menu;

    private RadTreeNode[] RadTreeNode;

    /// <summary>
    /// Helper object used here for dialogs, splitting tags, escaping text, and reading and writing
    /// the "xmenu" resource.
    /// </summary>
    private funciones_publicas funciones_publicas;

    private System.ComponentModel.IContainer components;

    private RadButton cmd_agregar;

    private RadButton cmd_borrar;

    private RadButton cmd_modificar;

    private RadButton cmd_guardar;

    private RadProgressBar barra_progreso;

    public genera_menu()
    {
        tree_menu = new RadTreeView();
        RadTreeNode = new RadTreeNode[10000];
        funciones_publicas = new funciones_publicas();
        components = null;
        InitializeComponent();
        // Loading waits for Shown, so the form is on screen before leer runs and any read error is
        // reported over it instead of from the constructor.
        base.Shown += new System.EventHandler(evento_shown);
        funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
        tree_menu = funciones_publicas.crea_rad_treeview("tree_menu", 0, 889, 533, 36, 0, "Arial", 8f, FontStyle.Regular, System.Windows.Forms.SortOrder.None, Color.Black, TreeLineStyle.Solid, true, true, false, false, false, false, false, false, ExpandMode.Multiple, "~", true);
        // Keeps the horizontal scroll bar visible so deep, indented levels can still be reached.
        tree_menu.HScrollBar.Visibility = ElementVisibility.Visible;
        base.Controls.Add(tree_menu);
    }

    private void evento_shown(object sender, System.EventArgs e)
    {
        try
        {
            // If leer throws, for example on malformed XML or an index path whose parent node does
            // not exist, the message is shown and the tree stays as far as it was built.
            leer();
        }
        catch (System.Exception ex)
        {
            funciones_publicas.mensaje_error(ex.Message, "");
        }
    }

    /// <summary>
    /// Replaces the stored menu with the current tree. Rows are written parent before children,
    /// which is the order leer needs to rebuild the tree.
    /// </summary>
    private void cmd_guardar_Click(object sender, System.EventArgs e)
    {
        // Answering No leaves both the tree and the buttons untouched.
        if (funciones_publicas.mensaje_pregunta("¿Está seguro en guardar el menu?", "") == System.Windows.Forms.DialogResult.No)
        {
            return;
        }
        // The buttons stay disabled on success because the form closes at the end.
        habilita_dehabilita_botones(part_estado: false);
        int par_index_ = 0;
        string texto_nivel_0 = "";
        string par_tag = "";
        int par_index_2 = 0;
        string texto_nivel_1 = "";
        string par_tag2 = "";
        int par_index_3 = 0;
        string par_tag3 = "";
        string texto_nivel_2 = "";
        int par_index_4 = 0;
        string par_tag4 = "";
        string texto_nivel_3 = "";
        int par_index_5 = 0;
        string par_tag5 = "";
        string texto_nivel_4 = "";
        int par_index_6 = 0;
        string par_tag6 = "";
        string texto_nivel_5 = "";
        // Each row holds the node's path as indice_0..indice_5 (unused deeper slots are 0), its
        // depth in nivel, its text, and the two tag fields.
        DataTable dataTable = new DataTable();
        dataTable.Columns.Add("indice_0", typeof(int));
        dataTable.Columns.Add("indice_1", typeof(int));
        dataTable.Columns.Add("indice_2", typeof(int));
        dataTable.Columns.Add("indice_3", typeof(int));
        dataTable.Columns.Add("indice_4", typeof(int));
        dataTable.Columns.Add("indice_5", typeof(int));
        dataTable.Columns.Add("nivel", typeof(int));
        dataTable.Columns.Add("texto", typeof(string));
        dataTable.Columns.Add("ejecutar", typeof(string));
        dataTable.Columns.Add("condicion", typeof(string));
        dataTable.TableName = "menu";
        // Six nested loops cover levels 0 to 5, the same depth limit cmd_agregar enforces. Each
        // node's row is added before its children are visited.
        for (int i = 0; i < tree_menu.Nodes.Count; i++)
        {
            par_index_ = tree_menu.Nodes[i].Index;
            texto_nivel_0 = tree_menu.Nodes[i].Text.Trim();
            par_tag = ((tree_menu.Nodes[i].Tag == null) ? "" : tree_menu.Nodes[i].Tag.ToString());
            // Progress is reported once per top-level node, with the top-level count as the total
            // and i as the position.
            funciones_publicas.accede_barra_de_estado(0, tree_menu.Nodes.Count, i, 0, "");
            // Example: root A with children B and C, where C has child D, gives rows in the order
            // A (all indices 0, nivel 0), B (0,0, nivel 1), C (0,1, nivel 1), D (0,1,0, nivel 2).
            guarda_treeview_nivel_0(dataTable, par_index_, par_tag, texto_nivel_0);
            for (int j = 0; j < tree_menu.Nodes[i].Nodes.Count; j++)
            {
                par_index_2 = tree_menu.Nodes[i].Nodes[j].Index;
                texto_nivel_1 = tree_menu.Nodes[i].Nodes[j].Text;
                par_tag2 = ((tree_menu.Nodes[i].Nodes[j].Tag == null) ? "" : tree_menu.Nodes[i].Nodes[j].Tag.ToString());
                guarda_treeview_nivel_1(dataTable, par_index_, par_index_2, par_tag2, texto_nivel_1);
                for (int k = 0; k < tree_menu.Nodes[i].Nodes[j].Nodes.Count; k++)
                {
                    par_index_3 = tree_menu.Nodes[i].Nodes[j].Nodes[k].Index;
                    texto_nivel_2 = tree_menu.Nodes[i].Nodes[j].Nodes[k].Text;
                    par_tag3 = ((tree_menu.Nodes[i].Nodes[j].Nodes[k].Tag == null) ? "" : tree_menu.Nodes[i].Nodes[j].Nodes[k].Tag.ToString());
                    guarda_treeview_nivel_2(dataTable, par_index_, par_index_2, par_index_3, par_tag3, texto_nivel_2);
                    for (int l = 0; l < tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes.Count; l++)
                    {
                        par_index_4 = tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Index;
                        texto_nivel_3 = tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Text;
                        par_tag4 = ((tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Tag == null) ? "" : tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Tag.ToString());
                        guarda_treeview_nivel_3(dataTable, par_index_, par_index_2, par_index_3, par_index_4, par_tag4, texto_nivel_3);
                        for (int m = 0; m < tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes.Count; m++)
                        {
                            par_index_5 = tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Index;
                            texto_nivel_4 = tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Text;
                            par_tag5 = ((tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Tag == null) ? "" : tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Tag.ToString());
                            guarda_treeview_nivel_4(dataTable, par_index_, par_index_2, par_index_3, par_index_4, par_index_5, par_tag5, texto_nivel_4);
                            for (int n = 0; n < tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Nodes.Count; n++)
                            {
                                par_index_6 = tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Nodes[n].Index;
                                texto_nivel_5 = tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Nodes[n].Text;
                                par_tag6 = ((tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Nodes[n].Tag == null) ? "" : tree_menu.Nodes[i].Nodes[j].Nodes[k].Nodes[l].Nodes[m].Nodes[n].Tag.ToString());
                                guarda_treeview_nivel_5(dataTable, par_index_, par_index_2, par_index_3, par_index_4, par_index_5, par_index_6, par_tag6, texto_nivel_5);
                            }
                        }
                    }
                }
            }
        }
        MemoryStream stream = new MemoryStream();
        // The second argument is writeHierarchy. No schema is written, so when leer reads the file
        // back it infers every column as a string.
        dataTable.WriteXml(stream, true);
        // Rewinds the stream so the reader starts at the first byte written.
        stream.Seek(0L, SeekOrigin.Begin);
        StreamReader streamReader = new StreamReader(stream);
        string strxml = streamReader.ReadToEnd();
        // Uses the same key that leer reads, so the whole stored menu is replaced by this XML.
        funciones_publicas.actualiza_recursos("xmenu", strxml);
        System.Windows.Forms.MessageBox.Show("El menu fue guardado con éxito");
        Close();
    }

    /// <summary>
    /// Level-0 row: all six indices and nivel are 0. par_index_0 is not stored, because leer
    /// appends top-level rows in order. The text goes through reemplaza_caracteres_especiales_sql,
    /// and the Tag is read at positions 0 and 1 with ';' as separator, matching the
    /// "ejecutar;condicion" shape.
    /// </summary>
    private void guarda_treeview_nivel_0(DataTable par_DataTable_guardar, int par_index_0, string par_tag, string par_texto)
    {
        string texto = funciones_publicas.reemplaza_caracteres_especiales_sql(par_texto);
        string ejecutar = funciones_publicas.getwordnum(par_tag, 0, ";").Trim();
        string condicion = funciones_publicas.getwordnum(par_tag, 1, ";").Trim();
        par_DataTable_guardar.Rows.Add(0, 0, 0, 0, 0, 0, 0, texto.Trim(), ejecutar.Trim(), condicion.Trim());
        par_DataTable_guardar.AcceptChanges();
    }

    /// <summary>
    /// Level-1 row: the parent's position goes in indice_0 and the node's own position in indice_1.
    /// leer uses only indice_0 for this level and gets the node's position back from the order in
    /// which rows are appended.
    /// </summary>
    private void guarda_treeview_nivel_1(DataTable par_DataTable_guardar, int par_index_0, int par_index_1, string par_tag, string par_texto)
    {
        string texto = funciones_publicas.reemplaza_caracteres_especiales_sql(par_texto);
        string ejecutar = funciones_publicas.getwordnum(par_tag, 0, ";").Trim();
        string condicion = funciones_publicas.getwordnum(par_tag, 1, ";").Trim();
        par_DataTable_guardar.Rows.Add(par_index_0, par_index_1, 0, 0, 0, 0, 1, texto.Trim(), ejecutar.Trim(), condicion.Trim());
        par_DataTable_guardar.AcceptChanges();
    }

    /// <summary>
    /// Level-2 row: the path runs through indice_2 and nivel is 2.
    /// </summary>
    private void guarda_treeview_nivel_2(DataTable par_DataTable_guardar, int par_index_0, int par_index_1, int par_index_2, string par_tag, string par_texto)
    {
        string texto = funciones_publicas.reemplaza_caracteres_especiales_sql(par_texto);
        string ejecutar = funciones_publicas.getwordnum(par_tag, 0, ";").Trim();
        string condicion = funciones_publicas.getwordnum(par_tag, 1, ";").Trim();
        par_DataTable_guardar.Rows.Add(par_index_0, par_index_1, par_index_2, 0, 0, 0, 2, texto.Trim(), ejecutar.Trim(), condicion.Trim());
        par_DataTable_guardar.AcceptChanges();
    }

    /// <summary>
    /// Level-3 row: the path runs through indice_3 and nivel is 3.
    /// </summary>
    private void guarda_treeview_nivel_3(DataTable par_DataTable_guardar, int par_index_0, int par_index_1, int par_index_2, int par_index_3, string par_tag, string par_texto)
    {
        string texto = funciones_publicas.reemplaza_caracteres_especiales_sql(par_texto);
        string ejecutar = funciones_publicas.getwordnum(par_tag, 0, ";").Trim();
        string condicion = funciones_publicas.getwordnum(par_tag, 1, ";").Trim();
        par_DataTable_guardar.Rows.Add(par_index_0, par_index_1, par_index_2, par_index_3, 0, 0, 3, texto.Trim(), ejecutar.Trim(), condicion.Trim());
        par_DataTable_guardar.AcceptChanges();
    }

    /// <summary>
    /// Level-4 row: the path runs through indice_4 and nivel is 4.
    /// </summary>
    private void guarda_treeview_nivel_4(DataTable par_DataTable_guardar, int par_index_0, int par_index_1, int par_index_2, int par_index_3, int par_index_4, string par_tag, string par_texto)
    {
        string texto = funciones_publicas.reemplaza_caracteres_especiales_sql(par_texto);
        string ejecutar = funciones_publicas.getwordnum(par_tag, 0, ";").Trim();
        string condicion = funciones_publicas.getwordnum(par_tag, 1, ";").Trim();
        par_DataTable_guardar.Rows.Add(par_index_0, par_index_1, par_index_2, par_index_3, par_index_4, 0, 4, texto.Trim(), ejecutar.Trim(), condicion.Trim());
        par_DataTable_guardar.AcceptChanges();
    }

    /// <summary>
    /// Level-5 row, the deepest: all six index columns are filled and nivel is 5.
    /// </summary>
    private void guarda_treeview_nivel_5(DataTable par_DataTable_guardar, int par_index_0, int par_index_1, int par_index_2, int par_index_3, int par_index_4, int par_index_5, string par_tag, string par_texto)
    {
        string texto = funciones_publicas.reemplaza_caracteres_especiales_sql(par_texto);
        string ejecutar = funciones_publicas.getwordnum(par_tag, 0, ";").Trim();
        string condicion = funciones_publicas.getwordnum(par_tag, 1, ";").Trim();
        par_DataTable_guardar.Rows.Add(par_index_0, par_index_1, par_index_2, par_index_3, par_index_4, par_index_5, 5, texto.Trim(), ejecutar.Trim(), condicion.Trim());
        par_DataTable_guardar.AcceptChanges();
    }

    /// <summary>
    /// One flag switches all four buttons together; barra_progreso is not touched.
    /// </summary>
    private void habilita_dehabilita_botones(bool part_estado)
    {
        cmd_agregar.Enabled = part_estado;
        cmd_borrar.Enabled = part_estado;
        cmd_modificar.Enabled = part_estado;
        cmd_guardar.Enabled = part_estado;
    }

    /// <summary>
    /// Rebuilds tree_menu from the "xmenu" XML. Each row is attached under the node its indices
    /// point to, so every parent row must come before its children's rows.
    /// </summary>
    private void leer()
    {
        // Clears the tree first, so a repeated call does not duplicate nodes.
        tree_menu.Nodes.Clear();
        string xml = funciones_publicas.lee_recursos("xmenu").ToString().Trim();
        DataSet dataSet = new DataSet();
        // Tables[0] is the "menu" table written by cmd_guardar_Click. Its columns come back as
        // strings, which is why each index is passed through Convert.ToInt32.
        dataSet.ReadXml(new StringReader(xml));
        DataTable dataTable = dataSet.Tables[0];
        // An empty table leaves the tree empty.
        if (dataTable.Rows.Count <= 0)
        {
            return;
        }
        for (int i = 0; i < dataTable.Rows.Count; i++)
        {
            int nivel = System.Convert.ToInt32(dataTable.Rows[i]["nivel"].ToString());
            int indice_0 = System.Convert.ToInt32(dataTable.Rows[i]["indice_0"]);
            int indice_1 = System.Convert.ToInt32(dataTable.Rows[i]["indice_1"]);
            int indice_2 = System.Convert.ToInt32(dataTable.Rows[i]["indice_2"]);
            int indice_3 = System.Convert.ToInt32(dataTable.Rows[i]["indice_3"]);
            int indice_4 = System.Convert.ToInt32(dataTable.Rows[i]["indice_4"]);
            int indice_5 = System.Convert.ToInt32(dataTable.Rows[i]["indice_5"]);
            string texto = dataTable.Rows[i]["texto"].ToString().Trim();
            string ejecutar = dataTable.Rows[i]["ejecutar"].ToString().Trim();
            string condicion = dataTable.Rows[i]["condicion"].ToString().Trim();
            RadTreeNode radTreeNode = new RadTreeNode();
            radTreeNode.Text = texto;
            // Rebuilds the Tag in the same "ejecutar;condicion" form that the edit handlers and
            // save helpers split on ';'.
            radTreeNode.Tag = ejecutar + ";" + condicion;
            // Every node starts expanded, so the whole menu is visible after loading.
            radTreeNode.Expanded = true;
            if (nivel == 0)
            {
                tree_menu.Nodes.Add(radTreeNode);
            }
            if (nivel == 1)
            {
                // Example: a nivel 2 row with indices (0,1,…) is added under Nodes[0].Nodes[1]. If
                // that node is missing, the indexer throws and evento_shown reports the error.
                tree_menu.Nodes[indice_0].Nodes.Add(radTreeNode);
            }
            if (nivel == 2)
            {
                tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes.Add(radTreeNode);
            }
            if (nivel == 3)
            {
                tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes.Add(radTreeNode);
            }
            if (nivel == 4)
            {
                tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes.Add(radTreeNode);
            }
            // A nivel outside 0..5 matches none of the branches, so that row adds no node.
            if (nivel == 5)
            {
                tree_menu.Nodes[indice_0].Nodes[indice_1].Nodes[indice_2].Nodes[indice_3].Nodes[indice_4].Nodes.Add(radTreeNode);
            }
        }
    }

    /// <summary>
    /// Fills the dialog with the selected node's text and its two tag fields, then writes back
    /// whatever the dialog returns.
    /// </summary>
    private void cmd_modificar_Click(object sender, System.EventArgs e)
    {
        if (tree_menu.SelectedNode == null)
        {
            System.Windows.Forms.MessageBox.Show("Debe seleccionar una cuenta para poder modificar", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            return;
        }
        habilita_dehabilita_botones(part_estado: false);
        try
        {
            RadTreeNode selectedNode = tree_menu.SelectedNode;
            // The Tag is split at positions 0 and 1 on ';'. A node whose Tag is null raises an
            // exception here, which the catch below reports.
            string tag = selectedNode.Tag.ToString().Trim();
            string modulo = funciones_publicas.getwordnum(tag, 0, ";").Trim();
            string no_mostrar_si = funciones_publicas.getwordnum(tag, 1, ";").Trim();
            ingresa_texto_menu ingresa_texto_menu = new ingresa_texto_menu();
            ingresa_texto_menu.set_texto = selectedNode.Text.Trim();
            ingresa_texto_menu.set_modulo = modulo;
            ingresa_texto_menu.set_no_mostrar_si = no_mostrar_si;
            ingresa_texto_menu.ShowDialog();
            string texto_nuevo = ingresa_texto_menu.get_texto;
            // Empty text counts as a cancel: the node keeps its old text and Tag.
            if (texto_nuevo.Trim() == string.Empty)
            {
                ingresa_texto_menu.Dispose();
                habilita_dehabilita_botones(part_estado: true);
                return;
            }
            selectedNode.Text = texto_nuevo.Trim();
            selectedNode.Tag = ingresa_texto_menu.get_modulo.Trim() + ";" + ingresa_texto_menu.get_no_mostrar_si.Trim();
            ingresa_texto_menu.Dispose();
            // Clears the selection, so the next action needs a new choice.
            selectedNode.Selected = false;
            habilita_dehabilita_botones(part_estado: true);
        }
        catch (System.Exception ex)
        {
            System.Windows.Forms.MessageBox.Show(ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            habilita_dehabilita_botones(part_estado: true);
        }
    }

    /// <summary>
    /// Adds a child under the selected node, using text and tag fields entered in the dialog.
    /// </summary>
    private void cmd_agregar_Click(object sender, System.EventArgs e)
    {
        try
        {
            RadTreeNode selectedNode = tree_menu.SelectedNode;
            if (selectedNode == null)
            {
                System.Windows.Forms.MessageBox.Show("Debe seleccionar un nodo para poder agregar el menu", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            // Level counts from 0 at the top. A node at level 5 is refused because its child would
            // be at level 6, which cmd_guardar_Click's six loops and leer's six branches do not
            // handle.
            int level = selectedNode.Level;
            if (level == 5)
            {
                System.Windows.Forms.MessageBox.Show("Ha llegado al maximo de niveles que se pueden agregar", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return;
            }
            habilita_dehabilita_botones(part_estado: false);
            ingresa_texto_menu ingresa_texto_menu = new ingresa_texto_menu();
            ingresa_texto_menu.ShowDialog();
            string texto_nuevo = ingresa_texto_menu.get_texto;
            // Empty text cancels the add and restores the buttons.
            if (texto_nuevo.Trim() == string.Empty)
            {
                ingresa_texto_menu.Dispose();
                habilita_dehabilita_botones(part_estado: true);
                return;
            }
            RadTreeNode nuevo_nodo = new RadTreeNode
            {
                Text = texto_nuevo.Trim(),
                Tag = ingresa_texto_menu.get_modulo.Trim() + ";" + ingresa_texto_menu.get_no_mostrar_si.Trim()
            };
            // The new node is appended as the last child, so its Index equals the child count
            // before the add.
            selectedNode.Nodes.Add(nuevo_nodo);
            ingresa_texto_menu.Dispose();
            habilita_dehabilita_botones(part_estado: true);
        }
        catch (System.Exception ex)
        {
            System.Windows.Forms.MessageBox.Show(ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            habilita_dehabilita_botones(part_estado: true);
        }
    }

    /// <summary>
    /// Only a selected node with no children can be removed, and only after a Yes answer.
    /// </summary>
    private void cmd_borrar_Click(object sender, System.EventArgs e)
    {
        if (tree_menu.SelectedNode == null)
        {
            System.Windows.Forms.MessageBox.Show("Debe seleccionar una cuenta para poder borrarla", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
        else if (tree_menu.SelectedNode.Nodes.Count > 0)
        {
            System.Windows.Forms.MessageBox.Show("No se puede borrar esta cuenta porque tiene cuentas subordinadas", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
        else
        {
            habilita_dehabilita_botones(part_estado: false);
            try
            {
                RadTreeNode selectedNode = tree_menu.SelectedNode;
                int level = selectedNode.Level;
                if (System.Windows.Forms.MessageBox.Show("¿Está seguro en borrar el nodo del menu seleccionado?", "", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                {
                    habilita_dehabilita_botones(part_estado: true);
                    return;
                }
                // Removing a node moves each later sibling's Index down by one. cmd_guardar_Click
                // reads the indices fresh, so the stored paths follow the new positions.
                selectedNode.Remove();
                selectedNode.Selected = false;
                habilita_dehabilita_botones(part_estado: true);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                habilita_dehabilita_botones(part_estado: true);
            }
        }
    }

    /// <summary>
    /// Disposes the designer container when one exists, then lets the base form release its own
    /// resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Places the four buttons in a row at y=2 (x = 0, 131, 262, 394, each 124×30), adds the
    /// progress bar, and wires each button's Click handler. The tree is added later, in the
    /// constructor.
    /// </summary>
    private void InitializeComponent()
    {
        cmd_agregar = new RadButton();
        cmd_borrar = new RadButton();
        cmd_modificar = new RadButton();
        cmd_guardar = new RadButton();
        barra_progreso = new RadProgressBar();
        ((System.ComponentModel.ISupportInitialize)cmd_agregar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)cmd_borrar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)cmd_modificar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)cmd_guardar).BeginInit();
        ((System.ComponentModel.ISupportInitialize)barra_progreso).BeginInit();
        ((System.ComponentModel.ISupportInitialize)this).BeginInit();
        SuspendLayout();
        cmd_agregar.Location = new System.Drawing.Point(0, 2);
        cmd_agregar.Margin = new System.Windows.Forms.Padding(4);
        cmd_agregar.Name = "cmd_agregar";
        cmd_agregar.Size = new System.Drawing.Size(124, 30);
        cmd_agregar.TabIndex = 2;
        cmd_agregar.Text = "&Agregar";
        cmd_agregar.Click += new System.EventHandler(cmd_agregar_Click);
        cmd_borrar.Location = new System.Drawing.Point(131, 2);
        cmd_borrar.Margin = new System.Windows.Forms.Padding(4);
        cmd_borrar.Name = "cmd_borrar";
        cmd_borrar.Size = new System.Drawing.Size(124, 30);
        cmd_borrar.TabIndex = 3;
        cmd_borrar.Text = "&Borrar";
        cmd_borrar.Click += new System.EventHandler(cmd_borrar_Click);
        cmd_modificar.Location = new System.Drawing.Point(262, 2);
        cmd_modificar.Margin = new System.Windows.Forms.Padding(4);
        cmd_modificar.Name = "cmd_modificar";
        cmd_modificar.Size = new System.Drawing.Size(124, 30);
        cmd_modificar.TabIndex = 4;
        cmd_modificar.Text = "&Modificar";
        cmd_modificar.Click += new System.EventHandler(cmd_modificar_Click);
        cmd_guardar.Location = new System.Drawing.Point(394, 2);
        cmd_guardar.Margin = new System.Windows.Forms.Padding(4);
        cmd_guardar.Name = "cmd_guardar";
        cmd_guardar.Size = new System.Drawing.Size(124, 30);
        cmd_guardar.TabIndex = 5;
        cmd_guardar.Text = "&Guardar";
        cmd_guardar.Click += new System.EventHandler(cmd_guardar_Click);
        barra_progreso.Location = new System.Drawing.Point(0, 684);
        barra_progreso.Margin = new System.Windows.Forms.Padding(4);
        barra_progreso.Name = "barra_progreso";
        barra_progreso.Size = new System.Drawing.Size(1112, 30);
        barra_progreso.TabIndex = 10;
        base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        base.ClientSize = new System.Drawing.Size(890, 570);
        base.Controls.Add(barra_progreso);
        base.Controls.Add(cmd_guardar);
        base.Controls.Add(cmd_modificar);
        base.Controls.Add(cmd_borrar);
        base.Controls.Add(cmd_agregar);
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        Name = "genera_menu";
        base.RootElement.ApplyShapeToControl = true;
        base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "Generados de menu";
        ((System.ComponentModel.ISupportInitialize)cmd_agregar).EndInit();
        ((System.ComponentModel.ISupportInitialize)cmd_borrar).EndInit();
        ((System.ComponentModel.ISupportInitialize)cmd_modificar).EndInit();
        ((System.ComponentModel.ISupportInitialize)cmd_guardar).EndInit();
        ((System.ComponentModel.ISupportInitialize)barra_progreso).EndInit();
        ((System.ComponentModel.ISupportInitialize)this).EndInit();
        ResumeLayout(performLayout: false);
    }
}
}
