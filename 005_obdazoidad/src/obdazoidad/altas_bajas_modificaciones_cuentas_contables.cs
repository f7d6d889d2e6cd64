/*
 * Edits the chart of accounts for the current company and fiscal year (Globales.var_id_empresa,
 * Globales.var_id_ejercicio) as a five-level RadTreeView that is loaded once from plan_cuentas and
 * written back only when Guardar is pressed. Add, modify and delete change tree nodes only, and
 * each account's data lives in the node Tag as the comma-separated string
 * code,moneda,empresa_local,empresa_destino,tipo_asiento,ajustable, with node text "code -
 * description". Saving flags every stored row, reinserts the whole tree in one transaction, and
 * then deletes either the old rows or the new ones, depending on whether every insert was counted.
 * A row in bloqueo_plan_cuentas, taken on Shown and released on closing, keeps a second session
 * out while the form is open.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace obdazoidad
{
    /// <summary>
    /// Form whose fields hold the tree and toolbar controls built by crea_objetos, plus the flags
    /// and counters shared across its handlers. InitializeComponent only sets form properties; all
    /// visible controls come from the helper factories.
    /// </summary>
    public class altas_bajas_modificaciones_cuentas_contables : RadForm
    {
        /// <summary>
        /// Helper instance used for every control factory call, SQL access, configuration lookup
        /// and message box in this form. It is created in the constructor before crea_objetos needs
        /// it.
        /// </summary>
        funciones_publicas funciones_publicas;

        /// <summary>
        /// Set by cambia_nodo when the selection changes and consumed by tree_plan_cuentas_Click,
        /// which uses it to tell a click that picked a new node from one that did not.
        /// </summary>
        private bool var_nodo_sel;
        /// <summary>
        /// Starts true. verifica_bloqueo_plan_cuentas clears it when another session already holds
        /// the lock, so that Form1_FormClosing does not remove a lock this form never took.
        /// </summary>
        private bool var_desbloquea;
        /// <summary>
        /// Next tab index handed to each factory call. Post-increment gives the tree 0, the divider
        /// 1, the six buttons 2 to 7, the export button 8, the label 9 and the filter box 10.
        /// </summary>
        private int var_tab_index;
        /// <summary>
        /// Progress counter for guardar_plan_cuenta_completo. muestra_estado_guardado adds one per
        /// node before its insert runs, and the save loop subtracts one when that insert returns
        /// -1. At the end it equals the number of nodes whose insert did not return -1.
        /// </summary>
        private int var_cont_nodos_proc;
        /// <summary>
        /// Total number of nodes at all depths when a save starts, taken from GetNodeCount(true).
        /// The save keeps the new rows only if var_cont_nodos_proc reaches this value.
        /// </summary>
        private int var_cant_total_nodos;

        private RadLabel lbl_filtro;
        private RadTreeView tree_plan_cuentas;
        private RadButton cmd_agregar;
        private RadButton cmd_borrar;
        private RadButton cmd_modificar;
        private RadButton cmd_guardar;
        private RadButton cmd_contraer;
        private RadButton cmd_expandir;
        private RadDropDownButton cmd_exportar;
        private RadTextBox txt_filtro;

        /// <summary>
        /// Designer container. It stays null in the shown code, so Dispose only runs the base
        /// disposal.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public altas_bajas_modificaciones_cuentas_contables()
        {
            // Runs first, so the later Size assignment takes effect over the ClientSize of 892x670
            // set inside it.
            InitializeComponent();

            // Must exist before crea_objetos and carga_datos_treeview, which use it for every
            // control and query.
            funciones_publicas = new funciones_publicas();

            var_nodo_sel = false;
            var_desbloquea = true;
            var_tab_index = 0;
            var_cont_nodos_proc = 0;
            var_cant_total_nodos = 0;

            // These instances are replaced in crea_objetos by the controls the factories return,
            // so anything attached to them here would never reach the visible controls.
            lbl_filtro = new RadLabel();
            tree_plan_cuentas = new RadTreeView();
            cmd_agregar = new RadButton();
            cmd_borrar = new RadButton();
            cmd_modificar = new RadButton();
            cmd_guardar = new RadButton();
            cmd_contraer = new RadButton();
            cmd_expandir = new RadButton();
            cmd_exportar = new RadDropDownButton();
            txt_filtro = new RadTextBox();

            // Common form setup through the helper, given the application icon. The title and size
            // are assigned after it, so they take effect over any value it applies.
            funciones_publicas.propiedades_generales_formulario(this, Properties.Resources.icono);
            this.Text = "Galtenix, bajas y modificaciones de cuentas contables";
            this.Size = new Size(900, 604);
            // evento_shown checks and takes the plan lock once the form is displayed, and
            // Form1_FormClosing releases it.
            this.Shown += new EventHandler(this.evento_shown);
            this.FormClosing += new FormClosingEventHandler(this.Form1_FormClosing);
            // Builds the controls and replaces the placeholder fields. It must run before the tree
            // is loaded and before any tree handler is attached.
            crea_objetos();

            //---Se carga el treeview con los datos del plan de cuentas---
            carga_datos_treeview("plan_cuentas");
            // Attached after crea_objetos because that method replaced tree_plan_cuentas. A
            // handler attached to the placeholder tree would never fire.
            tree_plan_cuentas.Click += new System.EventHandler(tree_plan_cuentas_Click);
            // The same handler is attached again in evento_shown. Because it only sets a flag,
            // running it twice per change leaves the same state.
            tree_plan_cuentas.SelectedNodeChanged += new Telerik.WinControls.UI.RadTreeView.RadTreeViewEventHandler(this.cambia_nodo);

            // Centers the form on the screen now that its size is final.
            this.CenterToScreen();
        }

        /// <summary>
        /// Creates every control through the helper factories and places it. The tree fills the
        /// top, a 3-pixel divider sits at 531, and the buttons, export button, label and filter box
        /// run left to right in one row at 541 (the label at 542). The left offset grows by each
        /// control's width: Agregar 10, Borrar 120, Modificar 230, + 340, - 380, Guardar 420, Exp
        /// 530, label 590, filter box 638.
        /// </summary>
        private void crea_objetos()
        {
            //--------
            //TreeView
            //--------
            tree_plan_cuentas = funciones_publicas.crea_rad_treeview("tree_plan_cuentas",
            var_tab_index++, 875, 515, 10, 10,
            "Arial", 8, FontStyle.Bold, System.Windows.Forms.SortOrder.Ascending, Color.Black,
            TreeLineStyle.Solid, true, true, true, false, false, false, false, false,
            ExpandMode.Multiple, "/", true);
            this.Controls.Add(tree_plan_cuentas);
            //Divisor
            Telerik.WinControls.UI.RadPanel Divisor = funciones_publicas.crea_radpanel("panel_divisor", var_tab_index++, 900, 3, 531, 0, Telerik.WinControls.ElementVisibility.Visible);
            this.Controls.Add(Divisor);

            //--------
            //Botones
            //--------
            int larg_bot = 110;
            // Left edge of the next control. It starts at 10 and is advanced by larg_bot after
            // each 110-wide button.
            int desplazamiento_izquierda = 10;

            //Button -> Agregar
            cmd_agregar = funciones_publicas.crea_rad_button("cmd_agregar",
            var_tab_index++, 110, 24, 541, desplazamiento_izquierda, "&Agregar cuenta",
            "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            cmd_agregar.Click += new EventHandler(this.cmd_agregar_Click);
            this.Controls.Add(cmd_agregar);
            desplazamiento_izquierda = desplazamiento_izquierda + larg_bot;

            //Button -> Borrar
            cmd_borrar = funciones_publicas.crea_rad_button("cmd_borrar",
            var_tab_index++, 110, 24, 541, desplazamiento_izquierda, "&Borrar cuenta",
            "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            cmd_borrar.Click += new EventHandler(this.cmd_borrar_Click);
            this.Controls.Add(cmd_borrar);
            desplazamiento_izquierda = desplazamiento_izquierda + larg_bot;

            //Button -> Modificar
            cmd_modificar = funciones_publicas.crea_rad_button("cmd_modificar",
            var_tab_index++, 110, 24, 541, desplazamiento_izquierda, "&Modificar cuenta",
            "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.Controls.Add(cmd_modificar);
            cmd_modificar.Click += new EventHandler(this.cmd_modificar_Click);
            desplazamiento_izquierda = desplazamiento_izquierda + larg_bot;

            //Button -> Expandir
            cmd_expandir = funciones_publicas.crea_rad_button("cmd_expandir",
            var_tab_index++, 40, 24, 541, desplazamiento_izquierda, "&+",
            "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.Controls.Add(cmd_expandir);
            cmd_expandir.Click += new EventHandler(this.cmd_expandir_Click);

            //Button -> Contraer
            larg_bot = 40;
            // The + button did not advance the offset, so it is advanced here. larg_bot is set to
            // 40 first because + is 40 wide: 340 + 40 places the - button at 380.
            desplazamiento_izquierda = desplazamiento_izquierda + larg_bot;
            cmd_contraer = funciones_publicas.crea_rad_button("cmd_contraer",
            var_tab_index++, 40, 24, 541, desplazamiento_izquierda, "&-",
            "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.Controls.Add(cmd_contraer);
            cmd_contraer.Click += new EventHandler(this.cmd_contraer_Click);
            // The - button is also 40 wide, so Guardar starts at 420.
            desplazamiento_izquierda = desplazamiento_izquierda + larg_bot;

            //Button -> Guardar
            cmd_guardar = funciones_publicas.crea_rad_button("cmd_guardar",
            var_tab_index++, 110, 24, 541, desplazamiento_izquierda, "&Guardar",
            "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.Controls.Add(cmd_guardar);
            cmd_guardar.Click += new EventHandler(this.guardar_plan_cuenta_completo);
            // Reset to 110 for Guardar's width, which places the export button at 530.
            larg_bot = 110;
            desplazamiento_izquierda = desplazamiento_izquierda + larg_bot;

            //---Se crea el boton para exportar el plan de cuentas---
            cmd_exportar = funciones_publicas.crea_rad_dropdownbutton("cmd_exportar",
            var_tab_index++, 50, 24, 541, desplazamiento_izquierda, "&Exp",
            "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter);
            cmd_exportar.ArrowDirection = Telerik.WinControls.ArrowDirection.Down;
            cmd_exportar.AutoScroll = true;

            // The menu item's Tag selects the export format in cmd_exportar_click, where 1 means
            // xlsx. This is the single item added to the drop-down.
            Telerik.WinControls.UI.RadMenuItem Excel = new Telerik.WinControls.UI.RadMenuItem();
            Excel.Text = "Excel";
            Excel.Tag = 1;
            Excel.Click += new EventHandler(this.cmd_exportar_click);
            cmd_exportar.Items.Add(Excel);

            this.Controls.Add(cmd_exportar);

            //-------------------
            //Textbox para filtar
            //-------------------

            //Label para filtro
            desplazamiento_izquierda = desplazamiento_izquierda + 60;
            // The label sits 60 to the right of the 50-wide export button, at 590. The filter box
            // then starts 48 further on, at 638.
            lbl_filtro = funciones_publicas.crea_rad_label("lbl_filro", var_tab_index++, 50, 24, 542, desplazamiento_izquierda, "Filtrar: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleLeft);
            this.Controls.Add(lbl_filtro);

            //Textbox para filtarte
            desplazamiento_izquierda = 48 + desplazamiento_izquierda;
            txt_filtro = funciones_publicas.crea_rad_textbox("txt_filtro", var_tab_index++, 240, 24, 541, desplazamiento_izquierda, "", 60, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Left, false);
            // habilita_dehabilita_botones detaches and reattaches this handler. During a save the
            // box shows progress text instead of a filter.
            txt_filtro.TextChanged += new EventHandler(this.cambia_texto_filtro);
            this.Controls.Add(txt_filtro);

            //Desactiva el autoscroll
            tree_plan_cuentas.AutoScroll = false;

            //Deselecciona nodos
            tree_plan_cuentas.ClearSelection();
        }

        //---Evento click cuando se quiere exportar el plan de cuentas a formato excel---
        private void cmd_exportar_click(object sender, System.EventArgs e)
        {
            // Buttons stay disabled for the whole export. They come back on cancel, on an
            // exception, or in evento_finaliza_exportacion once the exporter reports completion.
            try
            {
                //Se desahilitan los botones
                habilita_dehabilita_botones(false);

                // The clicked menu item. Its Tag chooses both the dialog filter and the exporter
                // format below.
                Telerik.WinControls.UI.RadMenuItem menu = sender as Telerik.WinControls.UI.RadMenuItem;

                //Se abre la ventana de guardado
                var file = new System.Windows.Forms.OpenFileDialog();
                file.Title = "Exportar plan de cuentas a Excel";
                // An open-file dialog is used to pick the target file. With CheckFileExists false
                // the user may type a name that does not exist yet, while CheckPathExists still
                // requires an existing folder.
                file.CheckFileExists = false;
                file.CheckPathExists = true;
                if (Convert.ToInt32(menu.Tag) == 1)
                {
                    file.DefaultExt = "xlsx";
                    file.Filter = "Excel Files (*.xlsx)|*.xlsx";
                }
                if (Convert.ToInt32(menu.Tag) == 2)
                {
                    file.DefaultExt = "pdf";
                    file.Filter = "PDF Files (*.pdf)|*.pdf";
                }
                file.FilterIndex = 1;
                file.RestoreDirectory = false;
                // Cancel returns before any export has started, so the buttons have to be
                // re-enabled here.
                if (file.ShowDialog() == DialogResult.Cancel)
                {
                    habilita_dehabilita_botones(true);
                    return;
                }

                //Se exporta el plan de cuentas al archivo seleccionado
                var exporter = new Telerik.WinControls.Export.TreeViewSpreadExport(tree_plan_cuentas);
                if (Convert.ToInt32(menu.Tag) == 1) exporter.ExportFormat = Telerik.WinControls.Export.SpreadExportFormat.Xlsx;
                if (Convert.ToInt32(menu.Tag) == 2) exporter.ExportFormat = Telerik.WinControls.Export.SpreadExportFormat.Pdf;
                // Completion is reported through evento_finaliza_exportacion, which restores the
                // buttons and shows the success message.
                exporter.ExportCompleted += new EventHandler(this.evento_finaliza_exportacion);
                // An existing file with the chosen name is overwritten rather than reported.
                exporter.FileExportMode = Telerik.WinControls.Export.FileExportMode.CreateOrOverrideFile;
                Telerik.WinControls.Export.SpreadExportRenderer render = new Telerik.WinControls.Export.SpreadExportRenderer();

                // Path chosen in the dialog, trimmed. The extension is whatever the user typed or
                // the DefaultExt set above.
                string par_archivo = file.FileName.Trim();

                exporter.RunExport(par_archivo, render);
            }

            //Si se genera alguna excepcion, se muestra el mensaje de error
            catch (Exception ex)
            {
                // Any exception while configuring or starting the export is shown, and the buttons
                // are restored because this path otherwise leaves them disabled.
                funciones_publicas.mensaje_error(ex.Message, "");
                habilita_dehabilita_botones(true);
            }
        }
        /// <summary>
        /// Handler for the exporter's ExportCompleted event. It undoes the disable done at the
        /// start of cmd_exportar_click and confirms the export.
        /// </summary>
        private void evento_finaliza_exportacion(object sender, EventArgs e)
        {
            habilita_dehabilita_botones(true);
            funciones_publicas.mensaje_informacion("El plan de cuentas fue exportado con éxito", "");
        }


        //---Se expanden todos los nodos a partir del que lo tenga seleccionado---
        private void cmd_expandir_Click(object sender, System.EventArgs e)
        {
            // Without a selection the button does nothing. ExpandAll opens the selected node and
            // every descendant, not the whole tree.
            if (tree_plan_cuentas.SelectedNode != null)
            {
                var miElemento = tree_plan_cuentas.SelectedNode;
                miElemento.ExpandAll();
            }
        }
        //---Se contraen todos los nodos a partir del que lo tenga seleccionado---
        private void cmd_contraer_Click(object sender, System.EventArgs e)
        {
            // Unlike the + button, which calls ExpandAll, this calls Collapse on the selected node
            // only. Nothing happens without a selection.
            if (tree_plan_cuentas.SelectedNode != null)
            {
                var miElemento = tree_plan_cuentas.SelectedNode;
                miElemento.Collapse();
            }
        }

        //---Se actualiza el treeview cada vez que se modifica el texto dentro del txt_filtro---
        private void cambia_texto_filtro(object sender, System.EventArgs e)
        {
            // The sender is txt_filtro, the only control this handler is attached to in the shown
            // code.
            RadTextBox mi_sender = (RadTextBox)sender;

            // Non-blank text filters the tree and expands everything, so matches down at level 4
            // become visible. Text of only spaces counts as blank.
            if (mi_sender.Text.Trim() != string.Empty)
            {
                tree_plan_cuentas.Filter = mi_sender.Text.Trim();
                tree_plan_cuentas.ExpandAll();
            }
            else
            {
                // Clearing the text removes the filter and collapses the tree back to its roots.
                // guardar_plan_cuenta_completo reaches this branch too when it empties txt_filtro
                // while the handler is attached.
                tree_plan_cuentas.Filter = "";
                tree_plan_cuentas.CollapseAll();
            }
        }

        //---Se cargan los datos en el treeview---
        private void carga_datos_treeview(string par_tabla)
        {
            // Reads every account of the current company and year from par_tabla, joined to the
            // currency table in the complementos database for its description. isnull turns a
            // missing currency into 60 spaces, so det_moneda trims to an empty string. Ordering by
            // index_0 to index_4 and then nivel puts each parent before its children. For example,
            // root 2,0,0,0,0 comes before its child 2,3,0,0,0 at nivel 1, which in turn comes
            // before that child's first level-2 child 2,3,0,0,0, because nivel 1 sorts before
            // nivel 2.
            string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " " +
            "select id, id_ejercicio, codigo_0, codigo_1, codigo_2, codigo_3, codigo_4, index_0, index_1, index_2, index_3, index_4, nivel, " +
            "descripcion, moneda, ajustable, isnull(" + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.detalle, space(60)) as det_moneda, " +
            "empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo from " + par_tabla.Trim() + " " +
            "left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas " +
            "on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..monedas.codigo = " + par_tabla.Trim() + ".moneda " +
            "where empresa = " + Globales.var_id_empresa.ToString() + " and id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " " +
            "order by index_0, index_1, index_2, index_3, index_4, nivel ";
            // The connection is opened only for this read and closed as soon as the table is
            // filled.
            SqlConnection cnn = funciones_publicas.abre_sql(false, "", "");
            DataTable d = funciones_publicas.libcon1_a_datatable(cnn, strsql, true);
            cnn.Close();

            if (d.Rows.Count > 0)
            {
                // Rows arrive parents first, so each node is appended to a parent already present
                // at the path index_0..index_3. A row whose path does not match the nodes added so
                // far makes the indexer throw, and nothing in this method catches it.
                for (int d_row = 0; d_row < d.Rows.Count; d_row++)
                {
                    // nivel is read through its string form. A value outside 0 to 4 builds a node
                    // that no branch below adds to the tree.
                    int par_nivel = Convert.ToInt32(d.Rows[d_row]["nivel"].ToString());
                    int par_codigo_0 = Convert.ToInt32(d.Rows[d_row]["codigo_0"]);
                    int par_codigo_1 = Convert.ToInt32(d.Rows[d_row]["codigo_1"]);
                    int par_codigo_2 = Convert.ToInt32(d.Rows[d_row]["codigo_2"]);
                    int par_codigo_3 = Convert.ToInt32(d.Rows[d_row]["codigo_3"]);
                    int par_codigo_4 = Convert.ToInt32(d.Rows[d_row]["codigo_4"]);
                    int par_index_0 = Convert.ToInt32(d.Rows[d_row]["index_0"]);
                    int par_index_1 = Convert.ToInt32(d.Rows[d_row]["index_1"]);
                    int par_index_2 = Convert.ToInt32(d.Rows[d_row]["index_2"]);
                    int par_index_3 = Convert.ToInt32(d.Rows[d_row]["index_3"]);
                    int par_index_4 = Convert.ToInt32(d.Rows[d_row]["index_4"]);
                    // The currency code goes into the Tag. Its description is used only for the
                    // tooltip of level-4 nodes.
                    int par_moneda = Convert.ToInt32(d.Rows[d_row]["moneda"]);
                    bool par_ajustable = Convert.ToBoolean(d.Rows[d_row]["ajustable"]);
                    string par_det_moneda = d.Rows[d_row]["det_moneda"].ToString().Trim();

                    // The parallel-entry fields are not displayed. They travel in the Tag so that
                    // modify and save can carry them through.
                    bool par_empresa_local_asientos_paralelos = Convert.ToBoolean(d.Rows[d_row]["empresa_local_asiento_paralelo"]);
                    int par_empresa_destino_asientos_paralelos = Convert.ToInt32(d.Rows[d_row]["empresa_destino_asiento_paralelo"]);
                    string par_tipo_asiento = d.Rows[d_row]["asientos_paralelos_tipo"].ToString();

                    string par_code = ""; //Esta variable tiene el codigo final utilizable por ejemplo 0.0.0.0.001, 0.0.0.0 , etc. 

                    Color par_color = System.Drawing.Color.Black;

                    // Only the node's own level code is displayed, since the ancestors' codes are
                    // implied by its position in the tree. Level 4, which the add handler's
                    // comment calls usable accounts, is formatted through ceros with width 3 and
                    // drawn red.
                    if (par_nivel == 0)
                    {
                        par_code = par_codigo_0.ToString();
                    }

                    if (par_nivel == 1)
                    {
                        par_code = par_codigo_1.ToString();
                    }

                    if (par_nivel == 2)
                    {
                        par_code = par_codigo_2.ToString();
                    }

                    if (par_nivel == 3)
                    {
                        par_code = par_codigo_3.ToString();
                    }

                    // The formatted text also becomes the code field of the Tag, for example 001.
                    // Convert.ToInt32 reads it back as 1 wherever the Tag is parsed, so it saves
                    // the same as the plain numbers that nodes added in this session carry.
                    if (par_nivel == 4)
                    {
                        par_code = funciones_publicas.ceros(par_codigo_4, 3);
                        par_color = System.Drawing.Color.Red;
                    }

                    string par_detalle = d.Rows[d_row]["descripcion"].ToString().Trim();

                    RadTreeNode nuevo_nodo = new RadTreeNode();
                    nuevo_nodo.ForeColor = par_color;
                    // Text is "code - description". The save routines recover the description as
                    // everything after the first hyphen.
                    nuevo_nodo.Text = par_code + " - " + par_detalle;
                    // Tag layout used throughout the form: field 0 is the code, 1 the currency, 2
                    // the local-company parallel-entry flag, 3 the destination company, 4 the
                    // entry type and 5 the adjustable flag. Booleans are written as True/False by
                    // ToString and read back with Convert.ToBoolean.
                    string par_tag = par_code + "," + par_moneda.ToString().Trim() + "," + par_empresa_local_asientos_paralelos.ToString().Trim() + "," + par_empresa_destino_asientos_paralelos.ToString().Trim() + "," + par_tipo_asiento.Trim() + "," + par_ajustable.ToString();
                    nuevo_nodo.Tag = par_tag;

                    // The index columns hold each node's position among its siblings as recorded
                    // by the last save, so Nodes[par_index_0] and the deeper indexers find the
                    // parent.
                    if (par_nivel == 0)
                    {
                        tree_plan_cuentas.Nodes.Add(nuevo_nodo);
                    }
                    if (par_nivel == 1)
                    {
                        tree_plan_cuentas.Nodes[par_index_0].Nodes.Add(nuevo_nodo);
                    }
                    if (par_nivel == 2)
                    {
                        tree_plan_cuentas.Nodes[par_index_0].Nodes[par_index_1].Nodes.Add(nuevo_nodo);
                    }
                    if (par_nivel == 3)
                    {
                        tree_plan_cuentas.Nodes[par_index_0].Nodes[par_index_1].Nodes[par_index_2].Nodes.Add(nuevo_nodo);
                    }
                    if (par_nivel == 4)
                    {
                        tree_plan_cuentas.Nodes[par_index_0].Nodes[par_index_1].Nodes[par_index_2].Nodes[par_index_3].Nodes.Add(nuevo_nodo);
                        // Only level-4 nodes get the currency tooltip. For a row with no matching
                        // currency it shows just the prefix.
                        nuevo_nodo.ToolTipText = "Moneda: " + par_det_moneda;
                    }
                }
            }
        }

        //---Change node Event---
        private void cambia_nodo(object sender, RadTreeViewEventArgs e)
        {
            // tree_plan_cuentas_Click relies on this running before it for the same click, so that
            // a click which picks a different node keeps that node selected.
            var_nodo_sel = true;
        }

        //---Se desactiva el seleccionado del tree view cuando se desenfoca del mismo---
        private void tree_plan_cuentas_Click(object sender, System.EventArgs e)
        {
            // A click that did not change the selection (on the already selected node or on empty
            // space) clears the selection, and Agregar then adds at the root. A click that did
            // change it only resets the flag for the next click.
            if (var_nodo_sel == false)
            {
                tree_plan_cuentas.SelectedNodes.Clear();
            }
            else
            {
                var_nodo_sel = false;
            }
        }

        //---Event Button Add Item---
        private void cmd_agregar_Click(object sender, EventArgs e)
        {
            // 0 covers both a new root (no selection) and a child of a level-0 node.
            // par_codigo_final, which is empty in the first case, tells the dialog which one it
            // is.
            int tipo_item = 0;

            RadTreeNode par_nodo = tree_plan_cuentas.SelectedNode;

            // The new account becomes a child of the selected node, one level below it. A level-4
            // selection would need a sixth level, so it is refused before any button is disabled.
            if (par_nodo != null)
            {
                tipo_item = par_nodo.Level;
                if (tipo_item == 4)
                {
                    funciones_publicas.mensaje_informacion("Ha llegado al maximo de niveles que se pueden agregar", "");
                    return;
                }
            }

            // Controls are disabled from here on, so every return below must re-enable them.
            habilita_dehabilita_botones(false);

            try
            {
                string par_codigo_0 = "";
                string par_codigo_1 = "";
                string par_codigo_2 = "";
                string par_codigo_3 = "";
                string par_codigo_4 = "";

                // Suggested code for the new account: the code of the last child by position plus
                // one. Children coded 1, 2, 5 in that order give 6. It stays 0 when nothing is
                // selected or the node has no children.
                int par_index_hermano_pro = 0;

                if (par_nodo != null)
                {
                    if (par_nodo.Nodes.Count > 0)
                    {
                        par_index_hermano_pro = Convert.ToInt32(funciones_publicas.getwordnum(par_nodo.Nodes[par_nodo.Nodes.Count - 1].Tag.ToString(), 0, ",")) + 1;
                    }

                    // Collects the codes of the selected node and its ancestors as strings, with
                    // unused levels left empty. A selected level-2 node under 1 > 2 with code 7
                    // therefore yields "127".
                    if (tipo_item == 0)
                    {
                        par_codigo_0 = funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 0, ",");
                    }
                    if (tipo_item == 1)
                    {
                        par_codigo_0 = funciones_publicas.getwordnum(par_nodo.Parent.Tag.ToString().Trim(), 0, ",");
                        par_codigo_1 = funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 0, ",");
                    }
                    if (tipo_item == 2)
                    {
                        par_codigo_0 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_codigo_1 = funciones_publicas.getwordnum(par_nodo.Parent.Tag.ToString().Trim(), 0, ",");
                        par_codigo_2 = funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 0, ",");
                    }
                    if (tipo_item == 3)
                    {
                        par_codigo_0 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_codigo_1 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_codigo_2 = funciones_publicas.getwordnum(par_nodo.Parent.Tag.ToString().Trim(), 0, ",");
                        par_codigo_3 = funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 0, ",");
                    }
                }

                string par_codigo_final = par_codigo_0.Trim() + par_codigo_1.Trim() + par_codigo_2.Trim() + par_codigo_3.Trim() + par_codigo_4.Trim();

                // Mode 1 is used for adding (the modify handler passes 3). The dialog also
                // receives the selected node's level, the concatenated ancestor code and the
                // suggested code.
                obdazoidad.agregar_modificar_item_plan_cuentas frm = new obdazoidad.agregar_modificar_item_plan_cuentas(1, tipo_item, par_codigo_final, par_index_hermano_pro.ToString());
                frm.ShowDialog();

                // Salir true means the dialog was left without accepting, so nothing is added.
                bool par_salir = frm.Salir;
                if (par_salir == true)
                {
                    this.habilita_dehabilita_botones(true);
                    return;
                }

                //Se obtienen los parametros del formulario agregar/modificar
                int par_codigo = frm.Codigo;
                // Descriptions are upper-cased before they reach the node text.
                string par_detalle = frm.Detalle.ToUpper().Trim();
                int par_moneda = frm.Moneda;
                string par_det_moneda = frm.Det_moneda.Trim();
                bool par_ajustable = frm.Ajustable;
                bool par_asientos_paralelos_empresa_local = frm.Asientos_paralelos_empresa_local;
                int par_asientos_paralelos_cod_empresa_remota = frm.Asientos_paralelos_cod_empresa_remota;
                string par_asientos_paralelos_tipo_asiento = frm.Asientos_paralelos_tipo_asiento;

                //---Se crea el nuevo nodo---

                RadTreeNode nuevo_nodo = new RadTreeNode();

                // tipo_item 3 means the new node lands on level 4, so its text goes through ceros
                // with width 3 like loaded level-4 nodes. The Tag keeps the plain number.
                if (tipo_item == 3)
                {
                    nuevo_nodo.Text = funciones_publicas.ceros(par_codigo, 3).Trim() + " - " + par_detalle;
                }
                else
                {
                    nuevo_nodo.Text = par_codigo.ToString().Trim() + " - " + par_detalle;
                }

                // Same Tag layout that carga_datos_treeview builds, so the save routines can read
                // nodes from either source.
                string par_tag = par_codigo.ToString().Trim() + "," + par_moneda.ToString().Trim() + "," + par_asientos_paralelos_empresa_local.ToString().Trim() + "," + par_asientos_paralelos_cod_empresa_remota.ToString().Trim() + "," + par_asientos_paralelos_tipo_asiento.ToString().Trim() + "," + par_ajustable.ToString();
                nuevo_nodo.Tag = par_tag;

                //Se verifica antes de guardar que el codigo ingresado no exista ya para el nivel al que se quiere agregar
                string par_valor_nodo = buscar_nodo_por_valor(par_codigo, par_nodo == null ? tree_plan_cuentas.Nodes : par_nodo.Nodes);

                // The duplicate check covers only the nodes that will become the new account's
                // siblings, or the roots when nothing is selected. A non-empty result is the text
                // of the clashing node, and nothing is added.
                if (par_valor_nodo != string.Empty)
                {
                    funciones_publicas.mensaje_informacion("El código de cuenta ingresado existe para " + par_valor_nodo, "");
                    habilita_dehabilita_botones(true);
                    return;
                }

                //El color del nodo solo se cambia para las cuentas utilizables
                if (tipo_item == 3)
                {
                    // Red text plus a currency tooltip matches how carga_datos_treeview draws
                    // level-4 nodes.
                    nuevo_nodo.ForeColor = Color.Red;
                    nuevo_nodo.ToolTipText = "Moneda: " + par_det_moneda;
                }
                else
                {
                    nuevo_nodo.ForeColor = Color.Black;
                }

                int par_spread = 0;
                int par_index_0 = 0;
                int par_index_2 = 0;

                if (par_nodo == null)
                {
                    // Appended last, so its Index becomes the position stored in its index column
                    // on the next save.
                    tree_plan_cuentas.Nodes.Add(nuevo_nodo);
                    par_spread = par_codigo;
                    par_index_0 = nuevo_nodo.Index;
                }
                else
                {
                    par_nodo.Nodes.Add(nuevo_nodo);
                    par_index_2 = nuevo_nodo.Level;
                }

                //Se asegura visualizar el nuevo nodo creado con respecto al seleccionado en caso de que este existiera o no
                if (par_nodo != null)
                {
                    // Expanding the parent first lets EnsureVisible scroll to the new node, which
                    // is its last child.
                    if (par_nodo.Expanded == false) par_nodo.Expand();
                    par_nodo.Nodes[par_nodo.Nodes.Count - 1].EnsureVisible();
                }

                //Se habilitan nuevamente los botones
                this.habilita_dehabilita_botones(true);
            }

            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
                habilita_dehabilita_botones(true);
            }
        }

        //---Event Button Delete Node---
        private void cmd_borrar_Click(object sender, EventArgs e)
        {
            // Only a selected leaf can be deleted. A node with children must be emptied first.
            if (tree_plan_cuentas.SelectedNode == null)
            {
                funciones_publicas.mensaje_informacion("Debe seleccionar una cuenta para poder borrarla", "");
            }
            else if (tree_plan_cuentas.SelectedNode.Nodes.Count > 0)
            {
                funciones_publicas.mensaje_informacion("No se puede borrar esta cuenta porque tiene cuentas subordinadas", "");
            }

            else
            {
                habilita_dehabilita_botones(false);

                try
                {
                    // Codes are collected as integers, so unused lower levels contribute "0".
                    // Deleting level-1 node 3 under root 1 checks account number "13000". Level-4
                    // code 7 under 1 > 3 > 2 > 5 checks "13257", without the width-3 form shown in
                    // the tree.
                    int par_codigo_0 = 0;
                    int par_codigo_1 = 0;
                    int par_codigo_2 = 0;
                    int par_codigo_3 = 0;
                    int par_codigo_4 = 0;

                    RadTreeNode miItem = tree_plan_cuentas.SelectedNode;

                    int par_tipo_nodo = miItem.Level;
                    if (par_tipo_nodo == 0)
                    {
                        par_codigo_0 = par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Tag.ToString().Trim(), 0, ","));
                    }
                    if (par_tipo_nodo == 1)
                    {
                        par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Tag.ToString().Trim(), 0, ","));
                    }
                    if (par_tipo_nodo == 2)
                    {
                        par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_2 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Tag.ToString().Trim(), 0, ","));
                    }
                    if (par_tipo_nodo == 3)
                    {
                        par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_2 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_3 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Tag.ToString().Trim(), 0, ","));
                    }
                    if (par_tipo_nodo == 4)
                    {
                        par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_2 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_3 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Parent.Tag.ToString().Trim(), 0, ","));
                        par_codigo_4 = Convert.ToInt32(funciones_publicas.getwordnum(miItem.Tag.ToString().Trim(), 0, ","));
                    }

                    SqlConnection cnn = funciones_publicas.abre_sql(false, "", "");
                    SqlCommand sql_cmd = funciones_publicas.crea_command(cnn);

                    //VERIFICA SI LA CUENTA ESTA SIENDO UTILIZADA EN ALGUN ASIENTO
                    string par_codigo = par_codigo_0.ToString().Trim() + par_codigo_1.ToString().Trim() + par_codigo_2.ToString().Trim() + par_codigo_3.ToString().Trim() + par_codigo_4.ToString().Trim();
                    // Looks for entries in asientos whose numero_cuenta equals that concatenated
                    // number for the current company and year, along with the entry type's
                    // description from the complementos database. The number is placed unquoted in
                    // the SQL text.
                    string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select asientos.*, isnull(" + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.detalle, space(60)) as det_tipo_asiento from asientos " +
                    "left join " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables on " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + "..tipos_asientos_contables.codigo = asientos.tipo_asiento " +
                    "where asientos.numero_cuenta = " + par_codigo + " and empresa = " + Globales.var_id_empresa.ToString() + " and id_ejercicio = " + Globales.var_id_ejercicio.ToString(); ;
                    DataTable d = funciones_publicas.libcon1_a_datatable(cnn, strsql, true);
                    // Any match blocks the delete. The message names the first matching entry by
                    // number and type.
                    if (d.Rows.Count > 0)
                    {
                        cnn.Close();
                        funciones_publicas.mensaje_informacion("No se puede borrar esta cuenta porque esta siendo utilizada por el asiento número " + d.Rows[0]["numero_asiento"].ToString().Trim() + " tipo " + d.Rows[0]["det_tipo_asiento"].ToString().Trim(), "");
                        this.habilita_dehabilita_botones(true);
                        return;
                    }

                    //Se pregunta antes de continuar con el borrado del mismo
                    if (funciones_publicas.mensaje_pregunta("¿Está seguro en borrar la cuenta seleccionada?", "") == DialogResult.No)
                    {
                        // Answering No closes the connection and restores the buttons without
                        // touching the tree.
                        cnn.Close();
                        this.habilita_dehabilita_botones(true);
                        return;
                    }

                    cnn.Close();
                    // Only the tree changes here. The stored row disappears when Guardar rewrites
                    // the plan, and closing without saving keeps it.
                    miItem.Remove();
                    miItem.Selected = false;
                    habilita_dehabilita_botones(true);
                }

                //Si hay un error al tratar de borrar el item, se habilitan los botones y se informa el error
                catch (Exception ex)
                {
                    funciones_publicas.mensaje_error(ex.Message, "");
                    habilita_dehabilita_botones(true);
                }
            }
        }

        //---Event Button Modify Item---
        private void cmd_modificar_Click(object sender, EventArgs e)
        {
            //---Se obtienen los parametros del TAG---
            if (tree_plan_cuentas.SelectedNode == null)
            {
                funciones_publicas.mensaje_informacion("Debe seleccionar una cuenta para poder modificar", "");
            }
            else
            {
                habilita_dehabilita_botones(false);

                //Se intenta obtener los datos para modificar el item
                try
                {
                    // Reads every Tag field of the selected node so the dialog opens with its
                    // current values. par_texto is the whole node text, code prefix included, and
                    // that is what the dialog's Detalle receives.
                    RadTreeNode par_nodo = tree_plan_cuentas.SelectedNode;
                    string par_texto = par_nodo.Text.Trim();
                    int par_tipo_nodo = par_nodo.Level;
                    int par_codigo = Convert.ToInt32(funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 0, ","));
                    int par_moneda = Convert.ToInt32(funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 1, ","));
                    bool par_empresa_local_asientos_paralelos = Convert.ToBoolean(funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 2, ","));
                    int par_empresa_destino_asientos_paralelos = Convert.ToInt32(funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 3, ","));
                    string par_tipo_asiento = funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 4, ",");

                    bool par_ajustable = Convert.ToBoolean(funciones_publicas.getwordnum(par_nodo.Tag.ToString().Trim(), 5, ","));

                    string par_cod_0 = "";
                    string par_cod_1 = "";
                    string par_cod_2 = "";
                    string par_cod_3 = "";
                    string par_cod_4 = "";

                    // Collects only the ancestors' codes, as strings with unused levels empty. A
                    // level-3 node under 4 > 1 > 2 gives "412", and a root node gives an empty
                    // string.
                    if (par_tipo_nodo == 1)
                    {
                        par_cod_0 = funciones_publicas.getwordnum(par_nodo.Parent.Tag.ToString().Trim(), 0, ",");
                    }
                    if (par_tipo_nodo == 2)
                    {
                        par_cod_0 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_cod_1 = funciones_publicas.getwordnum(par_nodo.Parent.Tag.ToString().Trim(), 0, ",");
                    }
                    if (par_tipo_nodo == 3)
                    {
                        par_cod_0 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_cod_1 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_cod_2 = funciones_publicas.getwordnum(par_nodo.Parent.Tag.ToString().Trim(), 0, ",");
                    }
                    if (par_tipo_nodo == 4)
                    {
                        par_cod_0 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_cod_1 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_cod_2 = funciones_publicas.getwordnum(par_nodo.Parent.Parent.Tag.ToString().Trim(), 0, ",");
                        par_cod_3 = funciones_publicas.getwordnum(par_nodo.Parent.Tag.ToString().Trim(), 0, ",");
                    }

                    string par_codigo_final = par_cod_0.Trim() + par_cod_1.Trim() + par_cod_2.Trim() + par_cod_3.Trim() + par_cod_4.Trim();

                    // Mode 3 with an empty suggested code. The current values are pushed into the
                    // dialog's properties after it is constructed and before ShowDialog.
                    obdazoidad.agregar_modificar_item_plan_cuentas frm = new obdazoidad.agregar_modificar_item_plan_cuentas(3, par_tipo_nodo, par_codigo_final, "");
                    frm.Codigo = par_codigo;
                    frm.Detalle = par_texto;
                    frm.Moneda = par_moneda;
                    frm.Ajustable = par_ajustable;
                    frm.Asientos_paralelos_empresa_local = par_empresa_local_asientos_paralelos;
                    frm.Asientos_paralelos_cod_empresa_remota = par_empresa_destino_asientos_paralelos;
                    frm.Asientos_paralelos_tipo_asiento = par_tipo_asiento;

                    frm.ShowDialog();

                    bool par_salir = frm.Salir;
                    if (par_salir == true)
                    {
                        this.habilita_dehabilita_botones(true);
                        return;
                    }

                    //Se obtienen los parametros del formulario agregar/modifciar
                    int par_par_codigo = frm.Codigo;
                    string par_par_detalle = frm.Detalle.ToUpper().Trim();
                    int par_par_moneda = frm.Moneda;
                    string par_par_det_moneda = frm.Det_moneda.Trim();
                    bool par_par_ajustable = frm.Ajustable;
                    bool par_par_empresa_local_asientos_paralelos = frm.Asientos_paralelos_empresa_local;
                    int par_par_empresa_destino_asientos_paralelos = frm.Asientos_paralelos_cod_empresa_remota;
                    string par_par_tipo_asiento = frm.Asientos_paralelos_tipo_asiento;

                    //Se verifica que el codigo no exista ya para el nivel de la cuenta modificada
                    if (par_par_codigo != par_codigo)
                    {
                        // Only a changed code is checked, against the node's siblings (the roots
                        // for a level-0 node). The node itself still carries the old code, so it
                        // cannot match itself.
                        string par_valor_nodo = buscar_nodo_por_valor(par_par_codigo, par_nodo.Parent == null ? tree_plan_cuentas.Nodes : par_nodo.Parent.Nodes);
                        if (par_valor_nodo != string.Empty)
                        {
                            funciones_publicas.mensaje_informacion("El código de cuenta ingresado existe para " + par_valor_nodo, "");
                            habilita_dehabilita_botones(true);
                            return;
                        }
                    }

                    //Se guardan los datos en el nodo
                    string par_par_tag = par_par_codigo.ToString().Trim() + "," + par_par_moneda.ToString().Trim() + "," + par_par_empresa_local_asientos_paralelos.ToString().Trim() + "," + par_par_empresa_destino_asientos_paralelos.ToString().Trim() + "," + par_par_tipo_asiento.ToString().Trim() + "," + par_par_ajustable.ToString();

                    //Se cambian los datos en el tag y el nombre
                    par_nodo.Tag = par_par_tag;

                    // Level-4 text is rebuilt through ceros with width 3, like the loaded nodes.
                    // This handler does not touch ForeColor or ToolTipText.
                    if (par_tipo_nodo == 4)
                    {
                        par_nodo.Text = funciones_publicas.ceros(par_par_codigo, 3).Trim() + " - " + par_par_detalle;
                    }
                    else
                    {
                        par_nodo.Text = par_par_codigo.ToString().Trim() + " - " + par_par_detalle;
                    }

                    par_nodo.Selected = false;
                    habilita_dehabilita_botones(true);
                }

                //Si se genera alguna excepcion, se habilitan los botones y se informa
                catch (Exception ex)
                {
                    funciones_publicas.mensaje_error(ex.Message, "");
                    habilita_dehabilita_botones(true);
                }
            }
        }

        //---Guarda el plan de cuentas complet---
        private void guardar_plan_cuenta_completo(object sender, System.EventArgs e)
        {
            // Emptying the filter box fires cambia_texto_filtro while its handler is still
            // attached, which clears the filter and collapses the tree. The Filter is also reset
            // directly for the case where the text was already empty.
            txt_filtro.Text = "";
            tree_plan_cuentas.Filter = "";

            // Declining returns before anything is disabled or opened.
            if (funciones_publicas.mensaje_pregunta("¿Está seguro en guardar el plan de cuentas?", "") == DialogResult.No)
            {
                return;
            }

            //Se selecciona el primer nodo
            try
            {
                // Selecting the first root throws on an empty tree, and the empty catch lets the
                // save continue. An empty tree then counts 0 of 0 nodes, the success branch
                // deletes every stored row, and the plan is saved empty.
                tree_plan_cuentas.SelectedNode = tree_plan_cuentas.Nodes[0];
            }
            catch (Exception)
            {

            }

            // Buttons, the tree and the filter box stay disabled while saving. This also detaches
            // the filter handler, so the progress text written into txt_filtro does not filter the
            // tree.
            habilita_dehabilita_botones(false);
            lbl_filtro.Text = "Proc.:";
            // Counts nodes at every depth. For example, 2 roots with 3 children each makes 8. The
            // save is kept only if the counter reaches this value.
            var_cant_total_nodos = tree_plan_cuentas.GetNodeCount(true);

            //Se preparan las variables para el envio de los parametros de cada nodo y subnodo
            //Nodo
            int par_index_0 = 0;
            string par_texto_0 = "";
            string par_tag_0 = "";

            //SubNodo I
            int par_index_1 = 0;
            string par_texto_1 = "";
            string par_tag_1 = "";

            //SubNodo II
            int par_index_2 = 0;
            string par_texto_2 = "";
            string par_tag_2 = "";

            //SubNodo III
            int par_index_3 = 0;
            string par_texto_3 = "";
            string par_tag_3 = "";

            //SubNodo IV
            int par_index_4 = 0;
            string par_texto_4 = "";
            string par_tag_4 = "";

            //Se marcan los nodos con la bandera de procesando
            SqlConnection cnn = funciones_publicas.abre_sql(false, "", "");
            SqlCommand sql_cmd = funciones_publicas.crea_command(cnn);
            // Every statement from here on runs on one command inside one transaction, so the
            // flagging, the inserts and the cleanup are committed or rolled back together.
            SqlTransaction sql_transaccion = funciones_publicas.crea_transaccion(cnn, "plan_cuentas");
            sql_cmd.Transaction = sql_transaccion;
            try
            {
                // Step one flags all stored rows of this company and year with procesando =
                // 'true'. The inserts below write 'false', which keeps old and new rows apart
                // until the cleanup.
                string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                " update plan_cuentas set procesando = 'true' where empresa = " + Globales.var_id_empresa.ToString() +
                " and id_ejercicio = " + Globales.var_id_ejercicio.ToString();
                int par_ejecutado = funciones_publicas.libins1_transaction(sql_cmd, strsql);
                // -1 from libins1_transaction is treated as failure. If the flagging fails, no
                // node is inserted and, unless the tree is empty, the count check below takes the
                // restore branch.
                if (par_ejecutado != -1)
                {
                    // Depth-first walk over the five levels in tree order. Each node's Index at
                    // every level is passed down so its row records its position, and the
                    // ancestors' Tags supply their codes.
                    for (int Item0_cont = 0; Item0_cont < tree_plan_cuentas.Nodes.Count; Item0_cont++)
                    {
                        par_index_0 = tree_plan_cuentas.Nodes[Item0_cont].Index;
                        par_texto_0 = tree_plan_cuentas.Nodes[Item0_cont].Text.Trim();
                        par_tag_0 = tree_plan_cuentas.Nodes[Item0_cont].Tag.ToString();

                        par_ejecutado = guarda_treeview_nivel_0(sql_cmd, par_index_0, par_tag_0, par_texto_0);
                        // A failed insert takes back the count that muestra_estado_guardado
                        // already added. The break leaves only the loop of that level: a failure
                        // on a root stops the walk entirely, while a failure deeper down moves on
                        // to the next sibling of the failed node's parent. The skipped nodes are
                        // never counted either way.
                        if (par_ejecutado == -1)
                        {
                            var_cont_nodos_proc--;
                            break;
                        }

                        for (int Item1_cont = 0; Item1_cont < tree_plan_cuentas.Nodes[Item0_cont].Nodes.Count; Item1_cont++)
                        {
                            par_index_1 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Index;
                            par_texto_1 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Text;
                            par_tag_1 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Tag.ToString();

                            par_ejecutado = guarda_treeview_nivel_1(sql_cmd, par_index_0, par_index_1, par_tag_0, par_tag_1, par_texto_1);
                            if (par_ejecutado == -1)
                            {
                                var_cont_nodos_proc--;
                                break;
                            }

                            for (int Item2_cont = 0; Item2_cont < tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes.Count; Item2_cont++)
                            {
                                par_index_2 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Index;
                                par_texto_2 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Text;
                                par_tag_2 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Tag.ToString();

                                par_ejecutado = guarda_treeview_nivel_2(sql_cmd, par_index_0, par_index_1, par_index_2, par_tag_0, par_tag_1, par_tag_2, par_texto_2);
                                if (par_ejecutado == -1)
                                {
                                    var_cont_nodos_proc--;
                                    break;
                                }

                                for (int Item3_cont = 0; Item3_cont < tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Nodes.Count; Item3_cont++)
                                {
                                    par_index_3 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Nodes[Item3_cont].Index;
                                    par_texto_3 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Nodes[Item3_cont].Text;
                                    par_tag_3 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Nodes[Item3_cont].Tag.ToString();

                                    par_ejecutado = guarda_treeview_nivel_3(sql_cmd, par_index_0, par_index_1, par_index_2, par_index_3, par_tag_0, par_tag_1, par_tag_2, par_tag_3, par_texto_3);
                                    if (par_ejecutado == -1)
                                    {
                                        var_cont_nodos_proc--;
                                        break;
                                    }

                                    for (int Item4_cont = 0; Item4_cont < tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Nodes[Item3_cont].Nodes.Count; Item4_cont++)
                                    {
                                        par_index_4 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Nodes[Item3_cont].Nodes[Item4_cont].Index;
                                        par_texto_4 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Nodes[Item3_cont].Nodes[Item4_cont].Text;
                                        par_tag_4 = tree_plan_cuentas.Nodes[Item0_cont].Nodes[Item1_cont].Nodes[Item2_cont].Nodes[Item3_cont].Nodes[Item4_cont].Tag.ToString();

                                        par_ejecutado = guarda_treeview_nivel_4(sql_cmd, par_index_0, par_index_1, par_index_2, par_index_3, par_index_4, par_tag_0, par_tag_1, par_tag_2, par_tag_3, par_tag_4, par_texto_4);
                                        if (par_ejecutado == -1)
                                        {
                                            var_cont_nodos_proc--;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // When every node was counted, the rows flagged 'true' are deleted, leaving only
                // the rows just inserted. If one insert of 8 fails, the counter ends below 8 and
                // the other branch runs instead.
                if (var_cant_total_nodos == var_cont_nodos_proc)
                {
                    string strsql_borrado = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                    " delete from plan_cuentas where empresa = " + Globales.var_id_empresa.ToString() +
                    " and id_ejercicio = " + Globales.var_id_ejercicio.ToString() + " and procesando = 'true' ";
                    funciones_publicas.libins1_transaction(sql_cmd, strsql_borrado);
                }
                else
                {
                    // Otherwise the rows just inserted (flagged 'false') are deleted, and the flag
                    // is cleared on the old rows, which puts them back with procesando 'false'.
                    string strsql_borrado0 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                    " delete from plan_cuentas where empresa = " + Globales.var_id_empresa.ToString() +
                    " and id_ejercicio = " + Globales.var_id_ejercicio.ToString() + " and procesando = 'false' ";
                    funciones_publicas.libins1_transaction(sql_cmd, strsql_borrado0);

                    string strsql_borrado1 = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
                    " update plan_cuentas set procesando = 'false' where empresa = " + Globales.var_id_empresa.ToString() +
                    " and id_ejercicio = " + Globales.var_id_ejercicio.ToString() + " and procesando = 'true' ";
                    funciones_publicas.libins1_transaction(sql_cmd, strsql_borrado1);
                }
                // The transaction is committed in both branches. Which rows survive is decided by
                // the count, not by the commit.
                sql_transaccion.Commit();
                cnn.Close();

                //Si se procesaron todos los nodos se informa y se cierra el formulario
                if (var_cant_total_nodos == var_cont_nodos_proc)
                {
                    // A complete save closes the form, and Form1_FormClosing then releases the
                    // lock.
                    funciones_publicas.mensaje_informacion("El plan de cuentas ha sido guardado con éxito", "");
                    txt_filtro.Text = "";
                    lbl_filtro.Text = "Filtrar:";
                    var_cont_nodos_proc = 0;
                    var_cant_total_nodos = 0;
                    this.Close();
                }
                else
                {
                    // On a partial save the counters are reset for the next attempt, and the form
                    // stays open with the unsaved tree still editable.
                    txt_filtro.Text = "";
                    lbl_filtro.Text = "Filtrar:";
                    var_cont_nodos_proc = 0;
                    var_cant_total_nodos = 0;
                    funciones_publicas.mensaje_informacion("ERROR al intentar guardar El plan de cuentas", "");
                    habilita_dehabilita_botones(true);
                }
            }

            //Si hay un error al tratar de guardar los items, se deshace la transaccion e informa el error
            catch (Exception ex)
            {
                // An exception anywhere in the save rolls the transaction back. A rollback that
                // itself fails is reported as well, and the connection is closed either way.
                txt_filtro.Text = "";
                lbl_filtro.Text = "Filtrar:";
                var_cont_nodos_proc = 0;
                var_cant_total_nodos = 0;
                funciones_publicas.mensaje_error(ex.Message, "");

                try
                {
                    sql_transaccion.Rollback();
                }
                catch (Exception ex2)
                {
                    funciones_publicas.mensaje_error(ex2.Message, "");
                }
                cnn.Close();

                habilita_dehabilita_botones(true);
            }
        }

        /// <summary>
        /// Inserts one root account. The Tag fields give the code, currency, parallel-entry data
        /// and adjustable flag. The description is the node text after its first hyphen, so "4 -
        /// GASTOS - VARIOS" stores "GASTOS - VARIOS". Deeper codes and indexes are written as 0
        /// with nivel 0, which is what carga_datos_treeview expects for a root. It returns
        /// libins1_transaction's result, and the caller treats -1 as failure.
        /// </summary>
        private int guarda_treeview_nivel_0(SqlCommand par_sql_command, int par_index_0, string par_tag_0, string par_texto)
        {
            int par_index = par_index_0;
            int par_codigo = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_0.Trim(), 0, ","));
            int par_moneda = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_0.Trim(), 1, ","));

            bool par_empresa_local_asientos_paralelos = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_0.Trim(), 2, ","));
            int par_empresa_destino_asientos_paralelos = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_0.Trim(), 3, ","));
            string par_tipo_asiento = funciones_publicas.getwordnum(par_tag_0.Trim(), 4, ",").ToString().Trim();
            bool par_ajustable = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_0.Trim(), 5, ","));

            string par_detalle = par_texto.Trim().Substring(par_texto.Trim().IndexOf("-") + 1).Trim();
            // Counts this node and shows progress before the insert runs, which is why the caller
            // subtracts one on failure.
            muestra_estado_guardado(par_codigo.ToString().Trim() + " - " + par_detalle.Trim());

            string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
            " insert into plan_cuentas ( empresa, id_ejercicio, " +
            "codigo_0, codigo_1" +
            ", codigo_2, codigo_3" +
            ", codigo_4, index_0" +
            ", index_1, index_2" +
            ", index_3, index_4, nivel" +
            ", descripcion, moneda, ajustable" +
            ", empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo, procesando ) values ( " +
            Globales.var_id_empresa.ToString() + ", " + Globales.var_id_ejercicio.ToString() + ", " +
            par_codigo.ToString() + ", 0, 0, 0, 0, " + par_index.ToString() + ", 0, 0, 0, 0, 0, @descripcion, " +
            par_moneda.ToString().Trim() + ", '" + par_ajustable.ToString() + "', '" + par_empresa_local_asientos_paralelos.ToString().Trim() + "', " +
            par_empresa_destino_asientos_paralelos.ToString().Trim() + ", @tipo_asiento, 'false' ) ";
            // Description and entry type go in as parameters on the shared command, so a quote in
            // them does not change the statement text. Numbers and booleans are concatenated into
            // the SQL, with booleans quoted as 'True' or 'False'.
            asigna_parametros_cuenta(par_sql_command, par_detalle.Trim(), par_tipo_asiento);
            return funciones_publicas.libins1_transaction(par_sql_command, strsql);
        }

        /// <summary>
        /// Works like the root insert, for a child of a root: codigo_0 comes from the parent's Tag
        /// and codigo_1 from this node. For the second child (Index 1) of the fourth root (Index
        /// 3), with parent code 2 and own code 5, it inserts codes 2,5,0,0,0, indexes 3,1,0,0,0 and
        /// nivel 1.
        /// </summary>
        private int guarda_treeview_nivel_1(SqlCommand par_sql_command, int par_index_0, int par_index_1, string par_tag_0, string par_tag_1, string par_texto)
        {
            int par_index = par_index_0;
            int par_index_orden = par_index_1;
            int par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_0.Trim(), 0, ","));
            int par_codigo = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_1.Trim(), 0, ","));
            int par_moneda = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_1.Trim(), 1, ","));
            bool par_empresa_local_asientos_paralelos = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_1.Trim(), 2, ","));
            int par_empresa_destino_asientos_paralelos = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_1.Trim(), 3, ","));
            string par_tipo_asiento = funciones_publicas.getwordnum(par_tag_1.Trim(), 4, ",").ToString().Trim();
            bool par_ajustable = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_1.Trim(), 5, ","));

            string par_detalle = par_texto.Trim().Substring(par_texto.Trim().IndexOf("-") + 1).Trim();
            // Progress shows the dotted path of codes, for example "2.5 - CAJA".
            muestra_estado_guardado(par_codigo_0.ToString().Trim() + "." + par_codigo.ToString().Trim() + " - " + par_detalle.Trim());

            string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
            " insert into plan_cuentas ( empresa, id_ejercicio, " +
            "codigo_0, codigo_1" +
            ", codigo_2, codigo_3" +
            ", codigo_4, index_0" +
            ", index_1, index_2" +
            ", index_3, index_4, nivel" +
            ", descripcion, moneda, ajustable" +
            ", empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo, procesando ) values ( " +
            Globales.var_id_empresa.ToString() + ", " + Globales.var_id_ejercicio.ToString() + ", " +
            par_codigo_0.ToString() + ", " + par_codigo.ToString() + ", 0, 0, 0, " + par_index.ToString() + ", " + par_index_orden.ToString() + ", 0, 0, 0, 1, @descripcion, " +
            par_moneda.ToString().Trim() + ", '" + par_ajustable.ToString() + "', '" + par_empresa_local_asientos_paralelos.ToString().Trim() + "', " +
            par_empresa_destino_asientos_paralelos.ToString().Trim() + ", @tipo_asiento, 'false' ) ";
            asigna_parametros_cuenta(par_sql_command, par_detalle.Trim(), par_tipo_asiento);
            return funciones_publicas.libins1_transaction(par_sql_command, strsql);
        }

        /// <summary>
        /// Level-2 insert. Codes come from the root and level-1 ancestor Tags plus this node, the
        /// three positions go into index_0 to index_2, the columns below are zero, and nivel is 2.
        /// </summary>
        private int guarda_treeview_nivel_2(SqlCommand par_sql_command, int par_index_0, int par_index_1, int par_index_2, string par_tag_0, string par_tag_1,
        string par_tag_2, string par_texto)
        {
            int par_index = par_index_0;
            int par_index_orden_0 = par_index_1;
            int par_index_orden_1 = par_index_2;
            int par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_0.Trim(), 0, ","));
            int par_codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_1.Trim(), 0, ","));
            int par_codigo = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_2.Trim(), 0, ","));
            int par_moneda = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_2.Trim(), 1, ","));
            bool par_empresa_local_asientos_paralelos = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_2.Trim(), 2, ","));
            int par_empresa_destino_asientos_paralelos = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_2.Trim(), 3, ","));
            string par_tipo_asiento = funciones_publicas.getwordnum(par_tag_2.Trim(), 4, ",").ToString().Trim();
            bool par_ajustable = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_2.Trim(), 5, ","));

            string par_detalle = par_texto.Trim().Substring(par_texto.Trim().IndexOf("-") + 1).Trim();
            muestra_estado_guardado(par_codigo_0.ToString().Trim() + "." + par_codigo_1.ToString().Trim() + "." + par_codigo.ToString().Trim() + " - " + par_detalle.Trim());

            string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
            " insert into plan_cuentas ( empresa, id_ejercicio, " +
            "codigo_0, codigo_1" +
            ", codigo_2, codigo_3" +
            ", codigo_4, index_0" +
            ", index_1, index_2" +
            ", index_3, index_4, nivel" +
            ", descripcion, moneda, ajustable" +
            ", empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo, procesando ) values ( " +
            Globales.var_id_empresa.ToString() + ", " + Globales.var_id_ejercicio.ToString() + ", " +
            par_codigo_0.ToString() + ", " + par_codigo_1.ToString() + ", " + par_codigo.ToString() + ", 0, 0, " + par_index.ToString() + ", " + par_index_orden_0.ToString() + ", " + par_index_orden_1.ToString() + ", 0, 0, 2, @descripcion, " +
            par_moneda.ToString().Trim() + ", '" + par_ajustable.ToString() + "', '" + par_empresa_local_asientos_paralelos.ToString().Trim() + "', " + par_empresa_destino_asientos_paralelos.ToString().Trim() + ", @tipo_asiento, 'false' ) ";
            asigna_parametros_cuenta(par_sql_command, par_detalle.Trim(), par_tipo_asiento);
            return funciones_publicas.libins1_transaction(par_sql_command, strsql);
        }

        /// <summary>
        /// Level-3 insert. The three ancestor Tags supply codigo_0 to codigo_2, this node supplies
        /// codigo_3, four positions fill index_0 to index_3, codigo_4 and index_4 are 0, and nivel
        /// is 3.
        /// </summary>
        private int guarda_treeview_nivel_3(SqlCommand par_sql_command, int par_index_0, int par_index_1, int par_index_2, int par_index_3,
        string par_tag_0, string par_tag_1, string par_tag_2, string par_tag_3, string par_texto)
        {
            int par_index = par_index_0;
            int par_index_orden_0 = par_index_1;
            int par_index_orden_1 = par_index_2;
            int par_index_orden_2 = par_index_3;
            int par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_0.Trim(), 0, ","));
            int par_codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_1.Trim(), 0, ","));
            int par_codigo_2 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_2.Trim(), 0, ","));
            int par_codigo = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_3.Trim(), 0, ","));
            int par_moneda = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_3.Trim(), 1, ","));
            bool par_empresa_local_asientos_paralelos = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_3.Trim(), 2, ","));
            int par_empresa_destino_asientos_paralelos = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_3.Trim(), 3, ","));
            string par_tipo_asiento = funciones_publicas.getwordnum(par_tag_3.Trim(), 4, ",").ToString().Trim();
            bool par_ajustable = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_3.Trim(), 5, ","));

            string par_detalle = par_texto.Trim().Substring(par_texto.Trim().IndexOf("-") + 1).Trim();
            muestra_estado_guardado(par_codigo_0.ToString().Trim() + "." + par_codigo_1.ToString().Trim() + "." + par_codigo_2.ToString().Trim() + "." + par_codigo.ToString().Trim() + " - " + par_detalle.Trim());

            string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
            " insert into plan_cuentas ( empresa, id_ejercicio, " +
            "codigo_0, codigo_1" +
            ", codigo_2, codigo_3" +
            ", codigo_4, index_0" +
            ", index_1, index_2" +
            ", index_3, index_4, nivel" +
            ", descripcion, moneda, ajustable" +
            ", empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo, procesando ) values ( " +
            Globales.var_id_empresa.ToString() + ", " + Globales.var_id_ejercicio.ToString() + ", " +
            par_codigo_0.ToString() + ", " + par_codigo_1.ToString() + ", " + par_codigo_2.ToString() + ", " + par_codigo.ToString() + ", 0, " + par_index.ToString() + ", " + par_index_orden_0.ToString() + ", " + par_index_orden_1.ToString() + ", " + par_index_orden_2.ToString() + ", 0, 3, @descripcion, " +
            par_moneda.ToString().Trim() + ", '" + par_ajustable.ToString() + "', '" + par_empresa_local_asientos_paralelos.ToString().Trim() + "', " + par_empresa_destino_asientos_paralelos.ToString().Trim() + ", @tipo_asiento, 'false' ) ";
            asigna_parametros_cuenta(par_sql_command, par_detalle.Trim(), par_tipo_asiento);
            return funciones_publicas.libins1_transaction(par_sql_command, strsql);
        }

        /// <summary>
        /// Level-4 insert, filling all five code and index columns. The code field may read "001"
        /// from a loaded Tag or "1" from an added one. Convert.ToInt32 gives 1 for both, so the
        /// stored number and the progress text, such as 1.3.2.5.1, are the same.
        /// </summary>
        private int guarda_treeview_nivel_4(SqlCommand par_sql_command, int par_index_0, int par_index_1, int par_index_2, int par_index_3, int par_index_4,
        string par_tag_0, string par_tag_1, string par_tag_2, string par_tag_3, string par_tag_4, string par_texto)
        {
            int par_index = par_index_0;
            int par_index_orden_0 = par_index_1;
            int par_index_orden_1 = par_index_2;
            int par_index_orden_2 = par_index_3;
            int par_index_orden_3 = par_index_4;
            int par_codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_0.Trim(), 0, ","));
            int par_codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_1.Trim(), 0, ","));
            int par_codigo_2 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_2.Trim(), 0, ","));
            int par_codigo_3 = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_3.Trim(), 0, ","));
            int par_codigo = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_4.Trim(), 0, ","));
            int par_moneda = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_4.Trim(), 1, ","));
            bool par_empresa_local_asientos_paralelos = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_4.Trim(), 2, ","));
            int par_empresa_destino_asientos_paralelos = Convert.ToInt32(funciones_publicas.getwordnum(par_tag_4.Trim(), 3, ","));
            string par_tipo_asiento = funciones_publicas.getwordnum(par_tag_4.Trim(), 4, ",").ToString().Trim();
            bool par_ajustable = Convert.ToBoolean(funciones_publicas.getwordnum(par_tag_4.Trim(), 5, ","));

            string par_detalle = par_texto.Trim().Substring(par_texto.Trim().IndexOf("-") + 1).Trim();
            muestra_estado_guardado(par_codigo_0.ToString().Trim() + "." + par_codigo_1.ToString().Trim() + "." + par_codigo_2.ToString().Trim() + "." + par_codigo_3.ToString().Trim() + "." + par_codigo.ToString().Trim() + " - " + par_detalle.Trim());

            string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() +
            " insert into plan_cuentas ( empresa, id_ejercicio, " +
            "codigo_0, codigo_1" +
            ", codigo_2, codigo_3" +
            ", codigo_4, index_0" +
            ", index_1, index_2" +
            ", index_3, index_4, nivel" +
            ", descripcion, moneda, ajustable" +
            ", empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo, procesando ) values ( " +
            Globales.var_id_empresa.ToString() + ", " + Globales.var_id_ejercicio.ToString() + ", " +
            par_codigo_0.ToString() + ", " + par_codigo_1.ToString() + ", " + par_codigo_2.ToString() + ", " + par_codigo_3.ToString() + ", " + par_codigo.ToString() + ", " + par_index.ToString() + ", " + par_index_orden_0.ToString() + ", " + par_index_orden_1.ToString() + ", " + par_index_orden_2.ToString() + ", " + par_index_orden_3.ToString() + ", 4, @descripcion, " +
            par_moneda.ToString().Trim() + ", '" + par_ajustable.ToString() + "', '" + par_empresa_local_asientos_paralelos.ToString().Trim() + "', " + par_empresa_destino_asientos_paralelos.ToString().Trim() + ", @tipo_asiento, 'false' ) ";
            asigna_parametros_cuenta(par_sql_command, par_detalle.Trim(), par_tipo_asiento);
            return funciones_publicas.libins1_transaction(par_sql_command, strsql);
        }

        private void asigna_parametros_cuenta(SqlCommand par_sql_command, string par_descripcion, string par_tipo_asiento)
        {
            par_sql_command.Parameters.Clear();
            par_sql_command.Parameters.AddWithValue("@descripcion", par_descripcion);
            par_sql_command.Parameters.AddWithValue("@tipo_asiento", par_tipo_asiento);
        }

        //---Busca un nodo por un valor especifico---
        private string buscar_nodo_por_valor(int codigo_a_buscar, RadTreeNodeCollection nodes)
        {
            // Looks only at the given collection, not into descendants, and compares Tag field 0
            // as an integer. It returns the text of the first match, or an empty string when there
            // is none. Nodes without a Tag are skipped.
            foreach (RadTreeNode node in nodes)
            {
                if (node.Tag != null)
                {
                    // A Tag whose first field is not a number makes Convert.ToInt32 throw. The add
                    // and modify handlers catch that and show the message.
                    int par_codigo = Convert.ToInt32(funciones_publicas.getwordnum(node.Tag.ToString().Trim(), 0, ","));
                    if (par_codigo == codigo_a_buscar)
                    {
                        return node.Text.Trim();
                    }
                }
            }

            return "";
        }

        //Event Shown del formulario principal
        private void evento_shown(object sender, System.EventArgs e)
        {
            //Se verifica que el plan de cuentas no este bloqueado
            if (this.verifica_bloqueo_plan_cuentas() == true)
            {
                // Another session holds the lock, so the form closes at once. Because
                // var_desbloquea is now false, the closing handler leaves that lock in place.
                this.Close();
            }

            //En caso de no estarlo se setea la marca en la tabla indicando que el plan de cuentas esta siendo utilizado
            else
            {
                // Takes the lock for this company and year. Form1_FormClosing releases it when the
                // form closes.
                funciones_publicas.bloquea_desbloquea_plan_cuentas(true);
                tree_plan_cuentas.SelectedNodeChanged += new Telerik.WinControls.UI.RadTreeView.RadTreeViewEventHandler(this.cambia_nodo);
            }
        }

        //---Event Form Closing Event and proc---
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            //Antes de cerrar se desmarca el plan de cuentas para que pueda ser utilizado por otra maquina
            if (var_desbloquea == true)
            {
                // Skipped when the Shown check found a lock held by another session.
                funciones_publicas.bloquea_desbloquea_plan_cuentas(false);
            }

            //Se reactiva el boton de cierre de la ventana principal
            Telerik.WinControls.UI.RadForm mi_form = (Telerik.WinControls.UI.RadForm)Application.OpenForms["main"];
            // Re-enables the main form's close button, which habilita_dehabilita_botones(false)
            // disables. This expects an open form named "main".
            mi_form.FormElement.TitleBar.CloseButton.Enabled = true;
        }

        /// <summary>
        /// Switches the editing buttons, the export button, the tree, the filter box and the close
        /// buttons of this form and of the "main" form together. This stops any edit, close or
        /// export from starting while a dialog, export or save is in progress.
        /// </summary>
        private void habilita_dehabilita_botones(bool part_estado)
        {
            cmd_agregar.Enabled = part_estado;
            cmd_borrar.Enabled = part_estado;
            cmd_modificar.Enabled = part_estado;
            cmd_guardar.Enabled = part_estado;
            cmd_expandir.Enabled = part_estado;
            cmd_contraer.Enabled = part_estado;
            cmd_exportar.Enabled = part_estado;
            tree_plan_cuentas.Enabled = part_estado;

            //Se habilita o deshabilita el cierre de esta ventana y de la ventana principal
            this.FormElement.TitleBar.CloseButton.Enabled = part_estado;
            txt_filtro.Enabled = part_estado;

            Telerik.WinControls.UI.RadForm mi_form = (Telerik.WinControls.UI.RadForm)Application.OpenForms["main"];
            mi_form.FormElement.TitleBar.CloseButton.Enabled = part_estado;

            // The filter handler is detached while the controls are disabled, so progress text
            // written into txt_filtro during a save, and the clearing after it, do not filter the
            // tree. Removing with a new delegate works because delegates compare by target and
            // method. Calls must alternate false then true, since a second true would attach the
            // handler twice.
            if (part_estado == false)
            {
                txt_filtro.TextChanged -= new EventHandler(this.cambia_texto_filtro);
            }
            else
            {
                txt_filtro.TextChanged += new EventHandler(this.cambia_texto_filtro);
            }
        }

        /// <summary>
        /// Any row in bloqueo_plan_cuentas for this company and year counts as a lock, whichever
        /// user it belongs to. The message names the user and PC from the first row. It returns
        /// true when locked and marks the lock as not this form's to release.
        /// </summary>
        private bool verifica_bloqueo_plan_cuentas()
        {
            //Se verifica que no este bloqueado
            string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select " +
            "bloqueo_plan_cuentas.* from bloqueo_plan_cuentas where bloqueo_plan_cuentas.empresa = " + Globales.var_id_empresa.ToString() +
            " and bloqueo_plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim();
            // The helper opens the connection, runs the query and closes the connection itself.
            DataTable g = funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(strsql);
            if (g.Rows.Count > 0)
            {
                funciones_publicas.mensaje_informacion("El plan de cuentas se encuentra bloqueado para su uso porque el usuario " + g.Rows[0]["det_usuario"].ToString().Trim() + " en la PC "
                + g.Rows[0]["det_nombre_pc"].ToString().Trim() + ", está realizando modificaciones al mismo", "");
                var_desbloquea = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Called once per node from the guarda_treeview_nivel_N methods during the save loop, and
        /// shows text such as "(3 de 8) 1.2 - CAJA". DoEvents before and after the update lets the
        /// window repaint mid-loop. It also lets queued input run, which is why the controls are
        /// disabled before the loop starts.
        /// </summary>
        private void muestra_estado_guardado(string par_texto)
        {
            System.Windows.Forms.Application.DoEvents();
            var_cont_nodos_proc++;
            txt_filtro.Text = "(" + var_cont_nodos_proc.ToString().Trim() + " de " + var_cant_total_nodos.ToString().Trim() + ") " + par_texto.Trim();
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// components stays null in the shown code, so only the base RadForm disposal runs, which
        /// disposes the controls added to Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup of form properties only. The constructor's later Size and Text
        /// assignments replace its ClientSize and its empty title.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // altas_bajas_modificaciones_cuentas_contables
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(892, 670);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "altas_bajas_modificaciones_cuentas_contables";
            this.RootElement.ApplyShapeToControl = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
