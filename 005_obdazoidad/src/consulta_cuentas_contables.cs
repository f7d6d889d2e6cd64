/*
 * Shows one company's chart of accounts for the current fiscal year as a Telerik tree and returns
 * the account the user accepts through public properties. The constructor builds the controls in
 * crea_objetos, then fills the tree in carga_datos_treeview. Each node's Tag holds a
 * comma-separated record that click_cmd_aceptar later splits by position to fill the properties.
 * var_salir starts true and click_cmd_aceptar sets it to false just before Close.
 * Form1_FormClosing therefore blanks every property when the form is closed any other way. Callers
 * should read the properties after the form has closed.
 */
using Telerik.WinControls;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace obdazoidad
{
/// <summary>
/// The dialog works in two modes. In full mode the selectable accounts are the level-4 nodes. In
/// subaccount-only mode level-4 rows are skipped and the level-3 nodes are the leaves.
/// </summary>
public class consulta_cuentas_contables : RadForm
{
	/// <summary>
	/// Concatenated numeric codes of the accepted node and its ancestors, without separators. It is
	/// set to empty when the dialog is left without accepting.
	/// </summary>
	private string codigo;

	private string detalle_0;

	private string detalle_1;

	private string detalle_2;

	private string detalle_3;

	private string detalle_4;

	private int cod_moneda;

	private bool ajustable;

	private string det_moneda;

	private decimal cotizacion;

	private bool moneda_local;

	private bool var_empresa_local;

	private int var_cod_empresa_remota;

	private string var_cod_tipo_asiento;

	/// <summary>
	/// True until a successful accept. While it is true, closing the form resets every output
	/// property.
	/// </summary>
	private bool var_salir;

	private bool var_mostrar_boton_aceptar;

	private funciones_publicas funciones_publicas;

	private int var_tab_index;

	private RadTreeView tree_plan_cuentas;

	/// <summary>
	/// Company id as text. It is parsed to a long before it is placed in the query.
	/// </summary>
	private string var_id_empresa;

	/// <summary>
	/// When true, level-4 rows are never added to the tree and level 3 becomes the required depth
	/// for accepting.
	/// </summary>
	private bool var_solo_subcuentas;

	private IContainer components;

	public string Codigo
	{
		get
		{
			return codigo;
		}
		set
		{
			codigo = value;
		}
	}

	public string Detalle_0
	{
		get
		{
			return detalle_0;
		}
		set
		{
			detalle_0 = value;
		}
	}

	public string Detalle_1
	{
		get
		{
			return detalle_1;
		}
		set
		{
			detalle_1 = value;
		}
	}

	public string Detalle_2
	{
		get
		{
			return detalle_2;
		}
		set
		{
			detalle_2 = value;
		}
	}

	public string Detalle_3
	{
		get
		{
			return detalle_3;
		}
		set
		{
			detalle_3 = value;
		}
	}

	public string Detalle_4
	{
		get
		{
			return detalle_4;
		}
		set
		{
			detalle_4 = value;
		}
	}

	public int Cod_moneda
	{
		get
		{
			return cod_moneda;
		}
		set
		{
			cod_moneda = value;
		}
	}

	public string Det_moneda
	{
		get
		{
			return det_moneda;
		}
		set
		{
			det_moneda = value;
		}
	}

	public bool Ajustable
	{
		get
		{
			return ajustable;
		}
		set
		{
			ajustable = value;
		}
	}

	public decimal Cotizacion
	{
		get
		{
			return cotizacion;
		}
		set
		{
			cotizacion = value;
		}
	}

	public bool Moneda_local
	{
		get
		{
			return moneda_local;
		}
		set
		{
			moneda_local = value;
		}
	}

	public bool Asientos_paralelos_empresa_local
	{
		get
		{
			return var_empresa_local;
		}
		set
		{
			var_empresa_local = value;
		}
	}

	public int Asientos_paralelos_cod_empresa_remota
	{
		get
		{
			return var_cod_empresa_remota;
		}
		set
		{
			var_cod_empresa_remota = value;
		}
	}

	public string Asientos_paralelos_tipo_asiento
	{
		get
		{
			return var_cod_tipo_asiento;
		}
		set
		{
			var_cod_tipo_asiento = value;
		}
	}

	public bool Salir
	{
		get
		{
			return var_salir;
		}
		set
		{
			var_salir = value;
		}
	}

	/// <summary>
	/// The three parameters are stored before crea_objetos and carga_datos_treeview run, because
	/// both methods read these fields.
	/// </summary>
	public consulta_cuentas_contables(bool par_mostrar_boton_aceptar, string par_id_empresa, bool par_solo_subcuentas)
	{
		var_salir = true;
		funciones_publicas = new funciones_publicas();
		var_tab_index = 0;
		tree_plan_cuentas = new RadTreeView();
		var_id_empresa = "";
		var_solo_subcuentas = false;
		components = null;
		InitializeComponent();
		// The constructor's caption and size below are set after this call and after
		// InitializeComponent, so they replace the earlier caption and the 292x270 client size.
		funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
		if (!par_solo_subcuentas)
		{
			Text = "Consulta cuentas contables";
		}
		else
		{
			Text = "Consulta subcuentas contables";
		}
		base.Size = new Size(700, 704);
		var_mostrar_boton_aceptar = par_mostrar_boton_aceptar;
		var_id_empresa = par_id_empresa;
		var_solo_subcuentas = par_solo_subcuentas;
		// The tree is created before it is filled, so the controls must exist before the data is
		// loaded.
		crea_objetos();
		carga_datos_treeview();
		base.FormClosing += Form1_FormClosing;
		CenterToScreen();
	}

	private void crea_objetos()
	{
		// var_tab_index++ gives each control the next tab position in creation order, starting at
		// 0 for the tree.
		tree_plan_cuentas = funciones_publicas.crea_rad_treeview("tree_plan_cuentas", var_tab_index++, 675, 615, 10, 10, "Arial", 8f, FontStyle.Bold, SortOrder.Ascending, Color.Black, TreeLineStyle.Solid, true, true, true, false, false, false, false, false, ExpandMode.Multiple, "/", true);
		Controls.Add(tree_plan_cuentas);
		RadPanel panel_divisor = funciones_publicas.crea_radpanel("panel_divisor", var_tab_index++, 900, 3, 631, 0, ElementVisibility.Visible);
		Controls.Add(panel_divisor);
		// The Aceptar button exists only when the caller asks for it. Without it no account can be
		// accepted and the properties stay blank after close.
		if (var_mostrar_boton_aceptar)
		{
			RadButton cmd_aceptar = funciones_publicas.crea_rad_button("cmd_aceptar", var_tab_index++, 110, 24, 641, 10, "&Aceptar", "Arial", 9f, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
			cmd_aceptar.Click += click_cmd_aceptar;
			Controls.Add(cmd_aceptar);
		}
		RadButton cmd_expandir = funciones_publicas.crea_rad_button("cmd_expandir", var_tab_index++, 40, 24, 641, 130, "&+", "Arial", 9f, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
		Controls.Add(cmd_expandir);
		cmd_expandir.Click += cmd_expandir_Click;
		RadButton cmd_contraer = funciones_publicas.crea_rad_button("cmd_contraer", var_tab_index++, 40, 24, 641, 180, "&-", "Arial", 9f, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
		Controls.Add(cmd_contraer);
		cmd_contraer.Click += cmd_contraer_Click;
		RadLabel lbl_filtro = funciones_publicas.crea_rad_label("lbl_filro", var_tab_index++, 100, 24, 640, 200, "Filtrar: ", "Arial", 10f, FontStyle.Bold, ContentAlignment.MiddleRight);
		Controls.Add(lbl_filtro);
		// Typing in this box drives the tree's filter through cambia_texto_filtro.
		RadTextBox txt_filtro = funciones_publicas.crea_rad_textbox("txt_filtro", var_tab_index++, 334, 24, 641, 310, "", 60, "Arial", 10f, FontStyle.Regular, HorizontalAlignment.Left, false);
		((Control)txt_filtro).TextChanged += cambia_texto_filtro;
		Controls.Add(txt_filtro);
		tree_plan_cuentas.ClearSelection();
	}

	private void cmd_expandir_Click(object sender, EventArgs e)
	{
		// With no node selected, clicking this button does nothing.
		if (tree_plan_cuentas.SelectedNode != null)
		{
			RadTreeNode selectedNode = tree_plan_cuentas.SelectedNode;
			// Expands the selected node and all of its descendants, not just one level.
			selectedNode.ExpandAll();
		}
	}

	private void cmd_contraer_Click(object sender, EventArgs e)
	{
		if (tree_plan_cuentas.SelectedNode != null)
		{
			RadTreeNode selectedNode = tree_plan_cuentas.SelectedNode;
			selectedNode.Collapse();
		}
	}

	private void carga_datos_treeview()
	{
		// A null, blank or non-numeric company id leaves the tree empty without querying. Only the
		// parsed number is placed into the query text.
		if (!long.TryParse((var_id_empresa ?? "").Trim(), out long id_empresa))
		{
			return;
		}
		string base_complementos = funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim();
		// The left join keeps accounts whose currency code has no match. For those rows det_moneda
		// comes back as spaces, and cotizacion and local come back as 0. The rows are filtered by
		// company and by Globales.var_id_ejercicio and ordered by index_1 to index_4 and then
		// nivel.
		string libcon1_sql_txt = "use " + funciones_publicas.lee_configuracion_sistema("base_obdazoidad").ToString().Trim() + " select plan_cuentas.id, plan_cuentas.id_ejercicio, plan_cuentas.codigo_0, plan_cuentas.codigo_1, plan_cuentas.codigo_2, plan_cuentas.codigo_3, plan_cuentas.codigo_4, plan_cuentas.index_0, plan_cuentas.index_1, plan_cuentas.index_2, plan_cuentas.index_3, plan_cuentas.index_4, plan_cuentas.nivel, plan_cuentas.descripcion, plan_cuentas.moneda, plan_cuentas.ajustable, isnull(" + base_complementos + "..monedas.detalle, space(60)) as det_moneda, isnull(" + base_complementos + "..monedas.cotizacion, 0.00) as cotizacion, isnull(" + base_complementos + "..monedas.local, 0.00) as local, plan_cuentas.empresa_local_asiento_paralelo, plan_cuentas.empresa_destino_asiento_paralelo, plan_cuentas.asientos_paralelos_tipo from plan_cuentas left join " + base_complementos + "..monedas on " + base_complementos + "..monedas.codigo = plan_cuentas.moneda where plan_cuentas.empresa = " + id_empresa.ToString() + " and plan_cuentas.id_ejercicio = " + Globales.var_id_ejercicio.ToString().Trim() + " order by plan_cuentas.index_1, plan_cuentas.index_2, plan_cuentas.index_3, plan_cuentas.index_4, plan_cuentas.nivel ";
		System.Data.SqlClient.SqlConnection sqlConnection = funciones_publicas.abre_sql(false, "", "");
		DataTable dataTable = funciones_publicas.libcon1_a_datatable(sqlConnection, libcon1_sql_txt, false);
		// The connection is closed as soon as the DataTable is filled. All later work uses only
		// the in-memory rows.
		sqlConnection.Close();
		if (dataTable.Rows.Count <= 0)
		{
			return;
		}
		// Each row becomes one node. The row's index_0 to index_3 columns must give the position
		// of its ancestors among their siblings, and each parent must already have been added when
		// its children arrive. Otherwise the Nodes[...] lookups below fail.
		for (int fila = 0; fila < dataTable.Rows.Count; fila++)
		{
			int nivel = Convert.ToInt32(dataTable.Rows[fila]["nivel"].ToString());
			int codigo_0 = Convert.ToInt32(dataTable.Rows[fila]["codigo_0"]);
			int codigo_1 = Convert.ToInt32(dataTable.Rows[fila]["codigo_1"]);
			int codigo_2 = Convert.ToInt32(dataTable.Rows[fila]["codigo_2"]);
			int codigo_3 = Convert.ToInt32(dataTable.Rows[fila]["codigo_3"]);
			int codigo_4 = Convert.ToInt32(dataTable.Rows[fila]["codigo_4"]);
			int index_0 = Convert.ToInt32(dataTable.Rows[fila]["index_0"]);
			int index_1 = Convert.ToInt32(dataTable.Rows[fila]["index_1"]);
			int index_2 = Convert.ToInt32(dataTable.Rows[fila]["index_2"]);
			int index_3 = Convert.ToInt32(dataTable.Rows[fila]["index_3"]);
			int index_4 = Convert.ToInt32(dataTable.Rows[fila]["index_4"]);
			int moneda = Convert.ToInt32(dataTable.Rows[fila]["moneda"]);
			bool ajustable = Convert.ToBoolean(dataTable.Rows[fila]["ajustable"]);
			string detalle_moneda = dataTable.Rows[fila]["det_moneda"].ToString().Trim();
			decimal cotizacion_moneda = Convert.ToDecimal(dataTable.Rows[fila]["cotizacion"]);
			bool local = Convert.ToBoolean(dataTable.Rows[fila]["local"]);
			bool ambito = Convert.ToBoolean(dataTable.Rows[fila]["empresa_local_asiento_paralelo"]);
			int empresa_destino = Convert.ToInt32(dataTable.Rows[fila]["empresa_destino_asiento_paralelo"]);
			string tipo_asiento_paralelo = dataTable.Rows[fila]["asientos_paralelos_tipo"].ToString().Trim();
			int codigo_cuenta = 0;
			Color foreColor = Color.Black;
			// Picks the code column matching the row's level. For example, a nivel 2 row with
			// codigo_2 = 15 and description "Caja" gets the text "15 - Caja".
			if (nivel == 0)
			{
				codigo_cuenta = codigo_0;
			}
			if (nivel == 1)
			{
				codigo_cuenta = codigo_1;
			}
			if (nivel == 2)
			{
				codigo_cuenta = codigo_2;
			}
			if (nivel == 3)
			{
				codigo_cuenta = codigo_3;
			}
			// In subaccount-only mode a level-4 row keeps code 0 and black text. The node is built
			// but never added to the tree.
			if (nivel == 4 && !var_solo_subcuentas)
			{
				codigo_cuenta = codigo_4;
				foreColor = Color.Red;
			}
			string descripcion = dataTable.Rows[fila]["descripcion"].ToString().Trim();
			RadTreeNode radTreeNode = new RadTreeNode();
			radTreeNode.ForeColor = foreColor;
			if (nivel == 4 && !var_solo_subcuentas)
			{
				// Level-4 codes are formatted with funciones_publicas.ceros and width 3. Other
				// levels use the plain number.
				radTreeNode.Text = funciones_publicas.ceros(codigo_cuenta, 3) + " - " + descripcion;
			}
			else
			{
				radTreeNode.Text = codigo_cuenta.ToString() + " - " + descripcion;
			}
			// Tag field order: 0 code, 1 currency code, 2 currency detail, 3 rate, 4 local
			// parallel flag, 5 destination company, 6 parallel entry type, 7 adjustable, 8 local
			// currency. click_cmd_aceptar reads these by index after splitting on commas, so none
			// of these values may contain a comma.
			string value = codigo_cuenta.ToString() + "," + moneda.ToString().Trim() + "," + detalle_moneda + "," + cotizacion_moneda.ToString().Trim() + "," + ambito.ToString() + "," + empresa_destino.ToString().Trim() + "," + tipo_asiento_paralelo.Trim() + "," + ajustable.ToString() + "," + local.ToString();
			radTreeNode.Tag = value;
			// The node is attached by walking the index path. For example, a nivel 2 row with
			// index_0 = 2 and index_1 = 0 goes under Nodes[2].Nodes[0].
			if (nivel == 0)
			{
				tree_plan_cuentas.Nodes.Add(radTreeNode);
			}
			if (nivel == 1)
			{
				tree_plan_cuentas.Nodes[index_0].Nodes.Add(radTreeNode);
			}
			if (nivel == 2)
			{
				tree_plan_cuentas.Nodes[index_0].Nodes[index_1].Nodes.Add(radTreeNode);
			}
			if (nivel == 3)
			{
				tree_plan_cuentas.Nodes[index_0].Nodes[index_1].Nodes[index_2].Nodes.Add(radTreeNode);
			}
			if (nivel == 4 && !var_solo_subcuentas)
			{
				tree_plan_cuentas.Nodes[index_0].Nodes[index_1].Nodes[index_2].Nodes[index_3].Nodes.Add(radTreeNode);
				// Only leaf accounts get a tooltip naming their currency.
				radTreeNode.ToolTipText = "Moneda: " + detalle_moneda;
			}
		}
	}

	private void click_cmd_aceptar(object sender, EventArgs e)
	{
		RadTreeNode radTreeNode = tree_plan_cuentas.SelectedNode;
		if (radTreeNode == null)
		{
			funciones_publicas.mensaje_informacion("Debe seleccionar una cuenta para poder aceptar", "");
			return;
		}
		// In full mode the root Level is 0, so only level-4 nodes pass. In subaccount-only mode no
		// level-4 nodes exist, so only level-3 nodes pass.
		if (radTreeNode.Level < 4 && !var_solo_subcuentas)
		{
			funciones_publicas.mensaje_informacion("La cuenta seleccionada sebe ser la ultima cuenta del plan", "");
			return;
		}
		if (radTreeNode.Level < 3 && var_solo_subcuentas)
		{
			funciones_publicas.mensaje_informacion("La cuenta seleccionada sebe ser la ultima cuenta del plan", "");
			return;
		}
		int codigo_0 = 0;
		int codigo_1 = 0;
		int codigo_2 = 0;
		int codigo_3 = 0;
		int codigo_4 = 0;
		if (!var_solo_subcuentas)
		{
			// The Parent chain is exactly as deep as the required level, so it reaches the root.
			// Field 0 of each Tag is that level's code. For example, codes 1, 2, 3, 4 and 5 give
			// Codigo "12345".
			codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ","));
			codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ","));
			codigo_2 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Tag.ToString().Trim(), 0, ","));
			codigo_3 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Parent.Tag.ToString().Trim(), 0, ","));
			codigo_4 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 0, ","));
			Codigo = codigo_0.ToString().Trim() + codigo_1.ToString().Trim() + codigo_2.ToString().Trim() + codigo_3.ToString().Trim() + codigo_4.ToString().Trim();
		}
		else
		{
			codigo_0 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Parent.Tag.ToString().Trim(), 0, ","));
			codigo_1 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Tag.ToString().Trim(), 0, ","));
			codigo_2 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Parent.Tag.ToString().Trim(), 0, ","));
			codigo_3 = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 0, ","));
			Codigo = codigo_0.ToString().Trim() + codigo_1.ToString().Trim() + codigo_2.ToString().Trim() + codigo_3.ToString().Trim();
		}
		if (!var_solo_subcuentas)
		{
			// Descriptions are taken from each node's text as word 1 when the text is split on
			// "-", which is the part after the "code - " prefix.
			Detalle_0 = funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Parent.Parent.Text.Trim(), 1, "-");
			Detalle_1 = funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Parent.Text.Trim(), 1, "-");
			Detalle_2 = funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Text.Trim(), 1, "-");
			Detalle_3 = funciones_publicas.getwordnum(radTreeNode.Parent.Text.Trim(), 1, "-");
			Detalle_4 = funciones_publicas.getwordnum(radTreeNode.Text.Trim(), 1, "-");
			Cod_moneda = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 1, ","));
			Det_moneda = funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 2, ",");
			Cotizacion = Convert.ToDecimal(funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 3, ","));
			// Parallel entry data is copied only when the system setting allows it. Otherwise
			// neutral values are used.
			if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_localmente")))
			{
				Asientos_paralelos_empresa_local = Convert.ToBoolean(funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 4, ","));
				Asientos_paralelos_tipo_asiento = funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 6, ",").Trim();
			}
			else
			{
				Asientos_paralelos_empresa_local = false;
				Asientos_paralelos_tipo_asiento = "";
			}
			// This block runs after the local one and also writes Asientos_paralelos_tipo_asiento.
			// When parallel entries between companies are not allowed, the type ends up empty even
			// if the local setting copied it.
			if (Convert.ToBoolean(funciones_publicas.lee_configuracion_sistema("permite_asientos_paralelos_entre_empresas")))
			{
				Asientos_paralelos_cod_empresa_remota = Convert.ToInt32(funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 5, ","));
				Asientos_paralelos_tipo_asiento = funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 6, ",").Trim();
			}
			else
			{
				Asientos_paralelos_cod_empresa_remota = 0;
				Asientos_paralelos_tipo_asiento = "";
			}
			// Fields 7 and 8 hold bool.ToString() text ("True"/"False"), which Convert.ToBoolean
			// reads back.
			Ajustable = Convert.ToBoolean(funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 7, ",").Trim());
			Moneda_local = Convert.ToBoolean(funciones_publicas.getwordnum(radTreeNode.Tag.ToString().Trim(), 8, ",").Trim());
		}
		else
		{
			// In subaccount-only mode only Codigo and Detalle_0 to Detalle_3 are set. The currency
			// and parallel entry properties keep their previous values.
			Detalle_0 = funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Parent.Text.Trim(), 1, "-");
			Detalle_1 = funciones_publicas.getwordnum(radTreeNode.Parent.Parent.Text.Trim(), 1, "-");
			Detalle_2 = funciones_publicas.getwordnum(radTreeNode.Parent.Text.Trim(), 1, "-");
			Detalle_3 = funciones_publicas.getwordnum(radTreeNode.Text.Trim(), 1, "-");
		}
		// Clearing the flag before Close stops Form1_FormClosing from wiping the values just set.
		var_salir = false;
		Close();
	}

	private void cambia_texto_filtro(object sender, EventArgs e)
	{
		RadTextBox radTextBox = (RadTextBox)sender;
		// A non-empty filter expands the whole tree so matches inside collapsed branches become
		// visible. Clearing the filter collapses the tree again.
		if (((Control)radTextBox).Text.Trim() != string.Empty)
		{
			tree_plan_cuentas.Filter = ((Control)radTextBox).Text.Trim();
			tree_plan_cuentas.ExpandAll();
		}
		else
		{
			tree_plan_cuentas.Filter = "";
			tree_plan_cuentas.CollapseAll();
		}
	}

	private void Form1_FormClosing(object sender, FormClosingEventArgs e)
	{
		// This covers every exit other than a successful accept, such as the window's close
		// button. It leaves all outputs blank or zero, so an empty Codigo signals that nothing was
		// chosen.
		if (var_salir)
		{
			Codigo = "";
			Detalle_0 = "";
			Detalle_1 = "";
			Detalle_2 = "";
			Detalle_3 = "";
			Detalle_4 = "";
			Cod_moneda = 0;
			Det_moneda = "";
			Ajustable = false;
			Cotizacion = default(decimal);
			Moneda_local = false;
			Asientos_paralelos_empresa_local = false;
			Asientos_paralelos_cod_empresa_remota = 0;
			Asientos_paralelos_tipo_asiento = "";
		}
	}

	protected override void Dispose(bool disposing)
	{
		// components is set to null in the constructor, so only the base disposal runs unless a
		// container is assigned elsewhere.
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Sets only the base form defaults. The constructor later overrides the caption and the size
	/// and adds every control at run time.
	/// </summary>
	private void InitializeComponent()
	{
		((ISupportInitialize)this).BeginInit();
		SuspendLayout();
		base.AutoScaleDimensions = new SizeF(6f, 13f);
		base.AutoScaleMode = AutoScaleMode.Font;
		base.ClientSize = new Size(292, 270);
		base.Name = "consulta_cuentas_contables";
		base.RootElement.ApplyShapeToControl = true;
		Text = "";
		((ISupportInitialize)this).EndInit();
		ResumeLayout(false);
	}
}
}
