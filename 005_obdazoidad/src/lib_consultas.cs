/*
 * Builds a search window at run time from a string matrix in which each row describes one field:
 * its database, table, column, caption, control kind, data type, limits, mask and flags. The
 * constructor copies the matrix and finds the key row. arma_objetos then turns each row into a
 * filter control, a result grid column and a piece of the SELECT list and join text, and
 * ajusta_alto sizes the form. click_en_buscar reads the filter controls, builds a WHERE clause,
 * runs the query and fills the grid. click_en_aceptar collects the key values of the selected rows
 * and either opens lib_altas_modif or reloads those rows and hands them back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls.Data;
using System.Data.SqlClient;
using Telerik.WinControls.Layouts;

namespace obdazoidad
{
public class lib_consultas : Telerik.WinControls.UI.RadForm
{
	/// <summary>
	/// Filled by click_en_aceptar in operation 4 with the reloaded selected rows. It is reset to
	/// null each time the form is shown, so a caller sees data only if a selection was accepted
	/// during that display.
	/// </summary>
	public DataTable datatable_resultado { get; set; }
	/// <summary>
	/// Comma-separated key values of the selected rows, for example "5, 9". It is reset to an empty
	/// string on every Shown.
	/// </summary>
	public string items_seleccionados { get; set; }
	private RadPanel obj_panel_filtro;
	private RadPanel obj_panel_titulo_filtro;
	private RadPanel obj_panel_resultados;
	private RadPanel obj_panel_titulo_resultados;
	private RadPanel obj_panel_botones;
	private RadButton obj_boton_aceptar;
	/// <summary>
	/// The control arrays from here on are indexed by matrix row, so a row that gets no control of
	/// a given kind leaves that slot null. Their size of 100 matches the row capacity of
	/// var_matriz_campos.
	/// </summary>
	private RadTextBox[] obj_rad_textbox = new RadTextBox[100];
	private RadMaskedEditBox[] obj_rad_mask_textbox = new RadMaskedEditBox[100];
	private RadDropDownList[] obj_rad_dropdownlist = new RadDropDownList[100];
	private RadSpinEditor[] obj_rad_spin_editor = new RadSpinEditor[100];
	private RadDateTimePicker[] obj_rad_fecha = new RadDateTimePicker[100];
	private RadGroupBox[] obj_rad_groupbox = new RadGroupBox[100];
	/// <summary>
	/// Indexed by a running counter, not by matrix row. Each boolean field takes three consecutive
	/// slots (Deshab., Si, No), so 300 slots cover 100 such fields. limpia_datos relies on this
	/// grouping by three.
	/// </summary>
	private RadRadioButton[] obj_rad_radio_button = new RadRadioButton[300];
	private RadButton[] obj_rad_button_limpia_fecha = new RadButton[100];
	private RadLabel[] obj_rad_label_busqueda = new RadLabel[100];
	private RadGridView obj_grilla_resultados = new RadGridView();
	/// <summary>
	/// The grid column arrays are also indexed by matrix row and stay null for rows without a
	/// result column.
	/// </summary>
	private GridViewTextBoxColumn[] obj_GridViewTextBoxColumn = new GridViewTextBoxColumn[100];
	private GridViewMaskBoxColumn[] obj_GridViewMaskBoxColumn = new GridViewMaskBoxColumn[100];
	private GridViewCheckBoxColumn[] obj_GridViewCheckBoxColumn = new GridViewCheckBoxColumn[100];
	private GridViewDecimalColumn[] obj_GridViewDecimalColumn = new GridViewDecimalColumn[100];
	/// <summary>
	/// crea_botones replaces this with a checkbox on the button panel only when a title for the
	/// extra filter is given; otherwise this instance is never added to the form.
	/// </summary>
	private RadCheckBox obj_chk_filtro_adicional = new RadCheckBox();
	funciones_publicas funciones_publicas = new funciones_publicas();
	DataTable obj_datatable_resultado = new DataTable();
	/// <summary>
	/// Local copy of the field definition matrix, 100 rows by 25 columns. Columns read here include
	/// 0 database, 1 table, 2 column, 3 caption, 4 control kind, 5 key flag, 6 data type, 7 and 8
	/// limits, 10 mask or decimals, 11 increment, 12 read method, 13 and 14 lookup fields, 16, 17
	/// enabled flag, 20 filter visibility, 21 grid visibility, 23 handler method and 24 width.
	/// </summary>
	string[,] var_matriz_campos = new string[100,25];
	/// <summary>
	/// Database, table and column of the row flagged as key. The query reads from this table, and
	/// accepted rows are identified by this column.
	/// </summary>
	string var_base_clave = "";
	string var_tabla_clave = "";
	string var_campo_clave = "";
	/// <summary>
	/// Accumulated SELECT list. Each entry ends in ", " until arma_objetos cuts the final comma;
	/// with no rows at all that cut would get a length of -1.
	/// </summary>
	string var_campos_consulta = "";
	/// <summary>
	/// Accumulated left join text for lookup fields, followed by the extra relation when an extra
	/// filter is given.
	/// </summary>
	string var_relacion_consulta = "";
	string var_filtro_adicional = "";
	string var_relacion_adicional_filtro = "";
	string var_titulo_filtro_adicional = "";
	string var_titulo_otra_operacion = "";
	/// <summary>
	/// Initial checked state for the extra filter checkbox.
	/// </summary>
	bool var_valor_check_filtro = false;
	/// <summary>
	/// Text in the form "clase.metodo" naming a method to call after accepting in operation 4. When
	/// it is empty, the form closes instead.
	/// </summary>
	string var_clase_punto_funcion_ejecutar = "";
	string var_ordenar_por_campo = "";
	/// <summary>
	/// Number of leading matrix rows whose column 0 is not null. Every per-row loop stops at this
	/// count.
	/// </summary>
	int var_cantidad_real_elementos_matriz = 0;
	int var_tabindex = 0;
	/// <summary>
	/// Top coordinate for the next filter row. It starts at 40 and grows by 26 for each filter
	/// shown; ajusta_alto then uses the final value to size the form.
	/// </summary>
	int var_arriba = 40;
	/// <summary>
	/// Index of the last radio button created. It starts at -1 so the first increment yields slot
	/// 0.
	/// </summary>
	int nro_indice_radio_buttons = -1;
	/// <summary>
	/// Chooses what accepting does: 3 opens an edit form for the selected keys and 4 returns the
	/// selected rows. Any other value does nothing on accept.
	/// </summary>
	int var_operacion = 0;
	RadForm obj_form_mdi = new RadForm();
		
	// GUI
	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Standard designer disposal of the components container, followed by the base form's own
	/// disposal.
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
	/// Designer setup only. The constructor then overrides the size and builds every control by
	/// code.
	/// </summary>
	private void InitializeComponent()
	{
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(292, 270);
			this.Name = "lib_consultas";
			this.RootElement.ApplyShapeToControl = true;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "lib_consultas";
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

	}

	// PROGRAMA
	// Constructor
	public lib_consultas(RadForm par_obj_form_mdi, int par_operacion, string par_titulo_busqueda, string par_titulo_otra_operacion, string[,] par_matriz_campos, Boolean par_boton_aceptar_visible, Boolean par_multiseleccion, string par_ordenar_por_campo, string par_filtro_adicional = "", string par_relacion_adicional_filtro = "", string par_titulo_filtro_adicional = "", bool par_valor_check_filtro = false, string par_clase_punto_funcion_ejecutar = "")
	{
		// Configuracion del formulario
		InitializeComponent();
		funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
		// Fixed starting size. ajusta_alto later replaces the height based on the number of filter
		// rows.
		this.Size = new Size(1024, 760);
		this.Name = "lib_consultas";
		this.Text = par_titulo_busqueda.Trim();
		// Hooks Shown so that each display of the form starts with cleared filters and no result.
		this.Shown += new System.EventHandler(evento_shown);
		funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
			
		// Estableciendo valores en variables
		obj_form_mdi = par_obj_form_mdi;
		var_operacion = par_operacion;
		var_titulo_otra_operacion = par_titulo_otra_operacion.Trim();
		var_ordenar_por_campo = par_ordenar_por_campo;
		// Array.Copy treats both two-dimensional arrays as flat row-major sequences. Rows
		// therefore line up only when the passed matrix also has 25 columns, and it may hold at
		// most 2500 elements. Cells not copied stay null.
		Array.Copy(par_matriz_campos, var_matriz_campos, par_matriz_campos.Length);
		var_filtro_adicional = par_filtro_adicional.Trim();
		var_relacion_adicional_filtro = par_relacion_adicional_filtro.Trim();
		var_titulo_filtro_adicional = par_titulo_filtro_adicional.Trim();
		var_valor_check_filtro = par_valor_check_filtro;
		var_clase_punto_funcion_ejecutar = par_clase_punto_funcion_ejecutar;
		
		// Recorriendo matriz para obtener su tamaño utilizable
		var_cantidad_real_elementos_matriz = cantidad_elementos_utiles_matriz(var_matriz_campos);
		
		// Buscando datos de la clave
		localiza_datos_clave();
		
		// Armando objetos en la pantalla
		arma_objetos();

		// Must run after arma_objetos, because var_arriba holds the final top only once every
		// filter row has been placed.
		ajusta_alto();
		// Set after arma_objetos because the button exists only once crea_botones has run inside
		// it.
		obj_boton_aceptar.Visible = par_boton_aceptar_visible; 
		// With multiselect on, click_en_aceptar can gather several keys; with it off, at most one
		// row is selected.
		obj_grilla_resultados.MultiSelect = par_multiseleccion;
	}

	/// <summary>
	/// Counts rows from the top until the first row whose column 0 is null, so definitions must be
	/// contiguous: a null row in the middle hides every row after it. Example: rows 0 to 6 filled
	/// and row 7 null returns 7.
	/// </summary>
	private int cantidad_elementos_utiles_matriz(string[,] par_matriz)
	{
		int x = 0;
		for (int y = 0; y < par_matriz.Length; y++)
		{
			if (par_matriz[y, 0] == null)
			{
				break;
			}
			else
			{
				x++;
			}
		}
		return x;
	}

	private void localiza_datos_clave()
	{
		// Buscando datos de la clave
		for (int var_recorre_elemento_matriz = 0; var_recorre_elemento_matriz < var_cantidad_real_elementos_matriz; var_recorre_elemento_matriz++)
		{
			// Only the first row with "S" in column 5 is taken. If no row is flagged, the three
			// key fields stay empty. Column 5 must be non-null in every row checked before the key
			// row.
			if (var_matriz_campos[var_recorre_elemento_matriz, 5].ToUpper().Trim() == "S")
			{
				var_base_clave = var_matriz_campos[var_recorre_elemento_matriz, 0].Trim();
				var_tabla_clave = var_matriz_campos[var_recorre_elemento_matriz, 1].Trim();
				var_campo_clave = var_matriz_campos[var_recorre_elemento_matriz, 2].Trim();
				return;
			}
		}
	}

	private void evento_shown(object sender, EventArgs e)
	{
		// Clearing both outputs ensures a caller sees only data set during this display.
		this.datatable_resultado = null;
		this.items_seleccionados = "";
		this.obj_grilla_resultados.DataSource = null;
		// limpia_datos needs the controls built by arma_objetos, which the constructor finishes
		// before the form can be shown.
		limpia_datos();
	    this.CenterToScreen();
	}

	/// <summary>
	/// Creates the filter panel, the results panel and the bottom button panel, which later steps
	/// fill. The two title panels are created hidden, along with their labels.
	/// </summary>
	private void crea_paneles()
	{
		// Configurando panel
		obj_panel_filtro = funciones_publicas.crea_radpanel("obj_panel_filtro", 0, 400, 680, 2, 2, Telerik.WinControls.ElementVisibility.Visible);
		this.Controls.Add(obj_panel_filtro);
		
		// Configurando panel 
		obj_panel_titulo_filtro = funciones_publicas.crea_radpanel("obj_panel_titulo_filtro", 0, 396, 30, 2, 2, Telerik.WinControls.ElementVisibility.Hidden);
		obj_panel_titulo_filtro.BackColor = Color.LightGray;
		obj_panel_filtro.Controls.Add(obj_panel_titulo_filtro);
		
		// Creando títulos
		RadLabel obj_label_titulo_filtro = funciones_publicas.crea_rad_label("obj_label_titulo_filtro", var_tabindex, 396, 30, 0, 0, "Criterio de búsqueda", "Arial", 11, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter);
		obj_label_titulo_filtro.ForeColor = Color.Black;
		obj_panel_titulo_filtro.Controls.Add(obj_label_titulo_filtro);
		
		// ----------------------------------------------------------------------------------
		// Configurando panel 
		obj_panel_resultados = funciones_publicas.crea_radpanel("obj_panel_resultados", 0, 610, 680, 2, 404, Telerik.WinControls.ElementVisibility.Visible);
		this.Controls.Add(obj_panel_resultados);

		// Configurando panel 
		obj_panel_titulo_resultados = funciones_publicas.crea_radpanel("obj_panel_titulo_resultados", 0, 606, 30, 2, 2, Telerik.WinControls.ElementVisibility.Hidden);
		obj_panel_titulo_resultados.BackColor = Color.LightGray;
		obj_panel_resultados.Controls.Add(obj_panel_titulo_resultados);
		
		// Creando títulos
		RadLabel obj_label_titulo_resultados = funciones_publicas.crea_rad_label("obj_label_titulo_resultados", var_tabindex, 606, 30, 0, 0, "Resultado de la búsqueda", "Arial", 11, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter);
		obj_label_titulo_resultados.ForeColor = Color.Black;
		obj_panel_titulo_resultados.Controls.Add(obj_label_titulo_resultados);
		
		// ----------------------------------------------------------------------------------
		// Configurando panel 
		obj_panel_botones = funciones_publicas.crea_radpanel("obj_panel_botones", 0, 1012, 40, 684, 2, Telerik.WinControls.ElementVisibility.Visible);
		this.Controls.Add(obj_panel_botones);
	}

	/// <summary>
	/// Panels and the grid come first, because the per-row steps add controls and columns to them.
	/// Each matrix row then adds its SELECT and join text, plus a caption and filter control when
	/// column 20 is "S" and a grid column when column 21 is "S". The control kind in column 4 ("T",
	/// "P", "C", "B") and the data type in column 6 pick the builder. Finally the buttons are added
	/// and the last comma of the SELECT list is cut.
	/// </summary>
	private void arma_objetos()
	{
		// Creando paneles
		crea_paneles();
		
		// Creando grilla
		crea_grilla_resultados();
		
		// Recorriendo matriz generando objetos
		for (int var_recorre_elemento_matriz = 0; var_recorre_elemento_matriz < var_cantidad_real_elementos_matriz; var_recorre_elemento_matriz++)
		{
			// An exception in any row shows a message and stops the build. Later rows get no
			// controls, and the buttons and the trimming of the SELECT list are skipped.
			try
			{
				// Generando su relación y campos consulta
				arma_campos_y_relacion_consulta(var_recorre_elemento_matriz);
				
				// Si es busqueda y es visible generamos objeto en panel de filtro
				if (var_matriz_campos[var_recorre_elemento_matriz, 20].ToUpper().Trim() == "S")
				{
					
					// Generando label
					crea_labels(var_recorre_elemento_matriz);
					
					// Generando controles de filtro
					if (var_matriz_campos[var_recorre_elemento_matriz, 4].ToUpper().Trim() == "T" || var_matriz_campos[var_recorre_elemento_matriz, 4].ToUpper().Trim() == "P")
					{
						// Text and password fields pick their editor from the data type: "C" gives
						// a plain or masked text box depending on column 10, "I" a spin editor,
						// "D" a date picker and "T" a date-and-time picker. Other types, such as
						// "F", get no filter control.
						if (var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "C")
						{
							if (var_matriz_campos[var_recorre_elemento_matriz, 10].ToUpper().Trim() == "")
							{
								crea_textos_comunes(var_recorre_elemento_matriz);
							}
							else
							{
								crea_textos_con_mascara(var_recorre_elemento_matriz);
							}
						}
						if (var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "I")
						{
							crea_textos_numericos(var_recorre_elemento_matriz);
						}
						if (var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "D")
						{
							crea_textos_fecha(var_recorre_elemento_matriz);
						}
						if (var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "T")
						{
							crea_textos_fecha_hora(var_recorre_elemento_matriz);
						}
					}
					// Lookup fields get a drop-down list filled from their own table.
					if (var_matriz_campos[var_recorre_elemento_matriz, 4].ToUpper().Trim() == "C")
					{
						crea_dropdownlists(var_recorre_elemento_matriz);
					}
					// Boolean fields get a group box of three radio buttons.
					if (var_matriz_campos[var_recorre_elemento_matriz, 4].ToUpper().Trim() == "B")
					{
						crea_checkbox(var_recorre_elemento_matriz);
					}
					
					// Acomodando top de siguiente control a dibujar
                    var_arriba = var_arriba + 26;
				}
				
				// Grid columns follow the same kinds, but "F" joins "I" as a numeric column. Dates
				// and date-times get fixed widths of 80 and 130 instead of the width in column 24.
				if (var_matriz_campos[var_recorre_elemento_matriz, 21].ToUpper().Trim() == "S")
				{
					if (var_matriz_campos[var_recorre_elemento_matriz, 4].ToUpper().Trim() == "T" || var_matriz_campos[var_recorre_elemento_matriz, 4].ToUpper().Trim() == "P")
					{
						if (var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "C")
						{
							if (var_matriz_campos[var_recorre_elemento_matriz, 10].ToUpper().Trim() == "")
							{
								crea_grid_column_texto(var_recorre_elemento_matriz, 0);
							}
							else
							{
								crea_grid_column_mask(var_recorre_elemento_matriz);
							}
						}
						if (var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "I" || var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "F")
						{
							crea_grid_column_numeric(var_recorre_elemento_matriz);
						}
						if (var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "D")
						{
							crea_grid_column_texto(var_recorre_elemento_matriz, 80);
						}
						if (var_matriz_campos[var_recorre_elemento_matriz, 6].ToUpper().Trim() == "T")
						{
							crea_grid_column_texto(var_recorre_elemento_matriz, 130);
						}
						
					}
					// Lookup fields show the "det_" description alias built by
					// arma_campos_y_relacion_consulta rather than the stored id.
					if (var_matriz_campos[var_recorre_elemento_matriz, 4].ToUpper().Trim() == "C")
					{
						crea_grid_column_texto(var_recorre_elemento_matriz, 0);
					}
					if (var_matriz_campos[var_recorre_elemento_matriz, 4].ToUpper().Trim() == "B")
					{
						crea_grid_column_check(var_recorre_elemento_matriz);
					}

				}
			}
			catch (Exception e)
			{
				// The message replaces any further building; the constructor still continues to
				// ajusta_alto afterwards.
				funciones_publicas.mensaje_error(e.Message, "");
				return;
			}
		}
		
		// Si tiene filtro adicional lo concatenamos en relacion
		if (var_filtro_adicional != string.Empty)
		{
            // The relation text is added only when an extra filter is given; a relation without a
            // filter is dropped.
            if (var_relacion_adicional_filtro != string.Empty)
			{
				// Aniadiendo la relacion adicional al final
				var_relacion_consulta = var_relacion_consulta + var_relacion_adicional_filtro + " ";
			}
		}
		
		// Creando botones
		crea_botones();
		
		// Limpia grilla
		obj_grilla_resultados.DataSource = null;
		
		// Taleando campos consulta para el fnal	
		var_campos_consulta = var_campos_consulta.Trim().Substring(0, (var_campos_consulta.Trim().Length - 1));
	}
	
	/// <summary>
	/// Adds the row's entry to the SELECT list and, for lookup fields, a left join. Example lookup
	/// row: base "db", table "cli", column 2 "nombre", column 13 "codigo", column 14 "id_cli", key
	/// table db..fac. The list gains "db..fac.id_cli as id_cli, db..cli.nombre as det_id_cli, ".
	/// The joins gain "left join db..cli on db..cli.codigo = db..fac.id_cli ".
	/// </summary>
	private void arma_campos_y_relacion_consulta(int par_nro_elemento)
	{
		// Variables
		string v_base = var_matriz_campos[par_nro_elemento, 0].Trim();
		string v_tabla = var_matriz_campos[par_nro_elemento, 1].Trim();
		string v_nombre_campo = "";
		string v_nro_campo = "";
		string v_nombre_campo_as = "";
		
		// Si es combobox debemos utilizar join para traer desripcion de lo que muestra
		if (var_matriz_campos[par_nro_elemento, 4].ToUpper().Trim() == "C")
		{
			// Nombre campo a buscar
			v_nombre_campo = var_matriz_campos[par_nro_elemento, 14].Trim();
			
			// Campo donde se guarda id de busqueda
			v_nro_campo = var_matriz_campos[par_nro_elemento, 13].Trim();
			// The first entry selects the stored id from the key table under the column 14 name,
			// so the drop-down filter and the grid can refer to it by that name.
			v_nombre_campo_as = var_matriz_campos[par_nro_elemento, 14].Trim();
			
			// Generando campo para relacion posteriores
			var_campos_consulta = var_campos_consulta + var_base_clave + ".." + var_tabla_clave + "." + v_nombre_campo + " as " + v_nombre_campo_as + ", ";
			
			// Generando relacion
			var_relacion_consulta = var_relacion_consulta + "left join " + v_base + ".." + v_tabla + " on " + v_base + ".." + v_tabla + "." + v_nro_campo + " = " + var_base_clave + ".." + var_tabla_clave + "." + v_nombre_campo + " ";
			
			// Generamos campo con nombre del campo enviado
			v_nombre_campo = var_matriz_campos[par_nro_elemento, 2].Trim();
			
			// Generamos alias
			v_nombre_campo_as = "det_" + var_matriz_campos[par_nro_elemento, 14].Trim();
			
			// Generando campo para relacion posteriores
			var_campos_consulta = var_campos_consulta + v_base + ".." + v_tabla + "." + v_nombre_campo + " as " + v_nombre_campo_as + ", ";
		}

		else
		{
			// Si es fecha debo convertir las fechas para poder traerlas
			if (var_matriz_campos[par_nro_elemento, 6].ToUpper().Trim() == "D" || var_matriz_campos[par_nro_elemento, 6].ToUpper().Trim() == "T")
			{
				// Echo con formato 103
				if (var_matriz_campos[par_nro_elemento, 6].ToUpper().Trim() == "D")
				{
					// Dates equal to 01/01/1900 come back as the blank pattern "  /  /    "; other
					// dates come back as text through convert style 103. The alias keeps the
					// column name so the grid column binds to it.
					v_nombre_campo = var_matriz_campos[par_nro_elemento, 2].Trim();
					v_nombre_campo_as = var_matriz_campos[par_nro_elemento, 2].Trim();
					var_campos_consulta = var_campos_consulta + "iif(" + v_base + ".." + v_tabla + "." + v_nombre_campo + " <> '01/01/1900', convert(varchar, " + v_base + ".." + v_tabla + "." + v_nombre_campo + ", 103), '  /  /    ') as " + v_nombre_campo_as + ", ";
				}

				// Echo con formato 131
				if (var_matriz_campos[par_nro_elemento, 6].ToUpper().Trim() == "T")
				{
					// Same as the date case but with convert style 131, and the same blank pattern
					// for 01/01/1900.
					v_nombre_campo = var_matriz_campos[par_nro_elemento, 2].Trim();
					v_nombre_campo_as = var_matriz_campos[par_nro_elemento, 2].Trim();
					var_campos_consulta = var_campos_consulta + "iif(" + v_base + ".." + v_tabla + "." + v_nombre_campo + " <> '01/01/1900', convert(varchar, " + v_base + ".." + v_tabla + "." + v_nombre_campo + ", 131), '  /  /    ') as " + v_nombre_campo_as + ", ";
				}
			}
			else
			{
				// Plain fields select base..table.column under their own name, for example
				// "db..cli.nombre as nombre, ".
				v_nombre_campo = var_matriz_campos[par_nro_elemento, 2].Trim();
				v_nombre_campo_as = var_matriz_campos[par_nro_elemento, 2].Trim();
				var_campos_consulta = var_campos_consulta + v_base + ".." + v_tabla + "." + v_nombre_campo + " as " + v_nombre_campo_as + ", ";
			}
		}
	}
	
	/// <summary>
	/// Adds a text column bound to the alias built for the row: "det_" plus column 14 for lookups,
	/// column 2 otherwise. A non-zero par_ancho replaces the width from column 24, which is how
	/// date columns get 80 and date-time columns 130.
	/// </summary>
	private void crea_grid_column_texto(int par_nro_elemento, int par_ancho)
	{
		// Taboders
		try
		{
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = "";
			// Colons are stripped from the caption, so a filter label "Nombre:" heads the grid
			// column as "Nombre".
			string var_titulo = var_matriz_campos[par_nro_elemento, 3].Trim().Replace(":", "");
			string nombre_control_valor = "";
			if (var_matriz_campos[par_nro_elemento, 4].ToUpper().Trim() == "C")
			{
				nombre_control_valor = "det_" + var_matriz_campos[par_nro_elemento, 14].Trim();
				nombre_control = var_matriz_campos[par_nro_elemento, 14].Trim();
			}
			else
			{
				nombre_control_valor = var_matriz_campos[par_nro_elemento, 2].Trim();
				nombre_control = var_matriz_campos[par_nro_elemento, 2].Trim();
			}
			// Column 24 must hold an integer. Otherwise Convert throws, the message is shown and
			// this row gets no column.
			int var_largo = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
			if (par_ancho != 0)
			{
				var_largo = par_ancho;
			}
			obj_GridViewTextBoxColumn[par_nro_elemento] = funciones_publicas.crea_gridviewtextboxcolumn(nombre_control, System.Drawing.ContentAlignment.MiddleLeft, var_titulo, nombre_control_valor, System.Drawing.ContentAlignment.MiddleLeft, var_largo);
			
			// Creando columnas en grilla
			obj_grilla_resultados.MasterTemplate.Columns.Add(obj_GridViewTextBoxColumn[par_nro_elemento]);
		}
		catch (System.Exception e)
		{
			funciones_publicas.mensaje_error(e.Message.Trim(), "");
			
		}
	}
	
	/// <summary>
	/// Builds a read-only numeric masked column for types "I" and "F". It is typed as Double, uses
	/// column 10 as the mask and is right-aligned. Any other type adds nothing.
	/// </summary>
	private void crea_grid_column_numeric(int par_nro_elemento)
	{
		// Taboders
		try
		{
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = var_matriz_campos[par_nro_elemento, 2].Trim();
			// Trailing spaces pad the right-aligned header text.
			string var_titulo = var_matriz_campos[par_nro_elemento, 3].Trim().Replace(":", "") + "      ";
			string var_mask = var_matriz_campos[par_nro_elemento, 10].Trim();
			string tipo = var_matriz_campos[par_nro_elemento, 6].Trim();
			string nombre_control_valor = "";
			nombre_control_valor = var_matriz_campos[par_nro_elemento, 2].Trim();
			int var_largo = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
			
			if (tipo.ToUpper().Trim() == "I")
			{
				MaskType maskType = MaskType.Numeric;
				obj_GridViewMaskBoxColumn[par_nro_elemento] = funciones_publicas.crea_gridviewmaskboxcolumn(nombre_control, System.Drawing.ContentAlignment.MiddleRight, var_titulo, nombre_control_valor, System.Drawing.ContentAlignment.MiddleRight, var_largo, maskType, var_mask, "");
				obj_GridViewMaskBoxColumn[par_nro_elemento].DataType = typeof(Double);
				obj_GridViewMaskBoxColumn[par_nro_elemento].ReadOnly = true;
				obj_grilla_resultados.MasterTemplate.Columns.Add(obj_GridViewMaskBoxColumn[par_nro_elemento]);
			}
			
			if (tipo.ToUpper().Trim() == "F")
			{
				MaskType maskType = MaskType.Numeric;
				obj_GridViewMaskBoxColumn[par_nro_elemento] = funciones_publicas.crea_gridviewmaskboxcolumn(nombre_control, System.Drawing.ContentAlignment.MiddleRight, var_titulo, nombre_control_valor, System.Drawing.ContentAlignment.MiddleRight, var_largo, maskType, var_mask, "");
				obj_GridViewMaskBoxColumn[par_nro_elemento].DataType = typeof(Double);
				obj_GridViewMaskBoxColumn[par_nro_elemento].ReadOnly = true;
				obj_grilla_resultados.MasterTemplate.Columns.Add(obj_GridViewMaskBoxColumn[par_nro_elemento]);
			}
		}
		catch (System.Exception e)
		{
			funciones_publicas.mensaje_error(e.Message.Trim(), "");
			
		}
	}

	/// <summary>
	/// Builds a read-only masked text column for text fields that have a mask in column 10.
	/// </summary>
	private void crea_grid_column_mask(int par_nro_elemento)
	{
		// Taboders
		try
		{
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = var_matriz_campos[par_nro_elemento, 2].Trim();
			string var_titulo = var_matriz_campos[par_nro_elemento, 3].Trim().Replace(":", "");
			string var_mask = var_matriz_campos[par_nro_elemento, 10].Trim();
			string nombre_control_valor = "";
			nombre_control_valor = var_matriz_campos[par_nro_elemento, 2].Trim();
			int var_largo = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
			
			MaskType maskType = MaskType.Standard;
			obj_GridViewMaskBoxColumn[par_nro_elemento] = funciones_publicas.crea_gridviewmaskboxcolumn(nombre_control, System.Drawing.ContentAlignment.MiddleLeft, var_titulo, nombre_control_valor, System.Drawing.ContentAlignment.MiddleLeft, var_largo, maskType, var_mask, "");
			// IncludePromptAndLiterals keeps the mask's literal characters in the displayed value.
			obj_GridViewMaskBoxColumn[par_nro_elemento].TextMaskFormat = MaskFormat.IncludePromptAndLiterals;
			obj_GridViewMaskBoxColumn[par_nro_elemento].ReadOnly = true;
			obj_grilla_resultados.MasterTemplate.Columns.Add(obj_GridViewMaskBoxColumn[par_nro_elemento]);
		}
		catch (System.Exception e)
		{
			funciones_publicas.mensaje_error(e.Message.Trim(), "");
			
		}
	}
	
	/// <summary>
	/// Check columns use a fixed width of 100 instead of column 24.
	/// </summary>
	private void crea_grid_column_check(int par_nro_elemento)
	{
		// Taboders
		try
		{
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = var_matriz_campos[par_nro_elemento, 2].Trim();
			string var_titulo = var_matriz_campos[par_nro_elemento, 3].Trim().Replace(":", "");
			string nombre_control_valor = "";
			nombre_control_valor = var_matriz_campos[par_nro_elemento, 2].Trim();
			int var_largo = Convert.ToInt32("100");
			obj_GridViewCheckBoxColumn[par_nro_elemento] = funciones_publicas.crea_gridviewcheboxboxcolumn(nombre_control, System.Drawing.ContentAlignment.MiddleLeft, var_titulo, nombre_control_valor, System.Drawing.ContentAlignment.MiddleLeft, var_largo);
			obj_GridViewCheckBoxColumn[par_nro_elemento].ReadOnly = true;
			obj_grilla_resultados.MasterTemplate.Columns.Add(obj_GridViewCheckBoxColumn[par_nro_elemento]);
		}
		catch (System.Exception e)
		{
			funciones_publicas.mensaje_error(e.Message.Trim(), "");
			
		}
	}
	
	/// <summary>
	/// The grid is created before any column is added. Row headers and both scrollbars are hidden,
	/// and header cells are restyled in Grilla_ViewCellFormatting.
	/// </summary>
	private void crea_grilla_resultados()
	{
		// The post-increment gives the grid the current tab index and then advances the counter.
		obj_grilla_resultados = funciones_publicas.crea_radgridview("obj_grilla_resultados", var_tabindex++, 602, 400, 34, 4);
		obj_grilla_resultados.MasterTemplate.ShowRowHeaderColumn = false;
		obj_grilla_resultados.MasterTemplate.HorizontalScrollState = Telerik.WinControls.UI.ScrollState.AlwaysHide;
		obj_grilla_resultados.MasterTemplate.VerticalScrollState = Telerik.WinControls.UI.ScrollState.AlwaysHide;
		obj_grilla_resultados.EnableAlternatingRowColor = true;
		obj_grilla_resultados.EnableSorting = true;
		obj_grilla_resultados.ViewCellFormatting += new Telerik.WinControls.UI.CellFormattingEventHandler(Grilla_ViewCellFormatting);
		obj_panel_resultados.Controls.Add(obj_grilla_resultados);
	}
	
	/// <summary>
	/// Places the caption at var_arriba, to the left of the filter control of the same row. Lookup
	/// rows name the label after column 14, others after column 2.
	/// </summary>
	private void crea_labels(int par_nro_elemento)
	{
		
		// nombre label
		// cambio de nombre a labels en caso que sea dropdownlist
		string nombre_control = "";
		if (var_matriz_campos[par_nro_elemento, 4].ToUpper().Trim() == "C")
		{
			nombre_control = "lbl" + "_" + var_matriz_campos[par_nro_elemento, 14].Trim();
		}
		else
		{
			nombre_control = "lbl" + "_" + var_matriz_campos[par_nro_elemento, 2].Trim();
		}
	    string texto = var_matriz_campos[par_nro_elemento, 3].Trim();
	    obj_rad_label_busqueda[par_nro_elemento] = funciones_publicas.crea_rad_label(nombre_control, var_tabindex, 180, 24, var_arriba, 5, texto, "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
	    obj_rad_label_busqueda[par_nro_elemento].BackColor = Color.Transparent;
		var_tabindex = var_tabindex + 1;
	    obj_panel_filtro.Controls.Add(obj_rad_label_busqueda[par_nro_elemento]);
	}
	
	/// <summary>
	/// Plain text filter. Its width comes from column 24, capped at 200: for example, 350 gives 200
	/// and 120 stays 120.
	/// </summary>
	private void crea_textos_comunes(int par_nro_elemento)
	{
	    
	    try
	    {
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
	        int var_largo = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
	        if (var_largo > 200)
	        {
	            var_largo = 200;
	        }
	        
	        obj_rad_textbox[par_nro_elemento] = funciones_publicas.crea_rad_textbox(nombre_control, var_tabindex, var_largo, 24, var_arriba, 190, "", 60, "Arial", 10, FontStyle.Regular, System.Windows.Forms.HorizontalAlignment.Left, false);
	        // When column 23 names a method, losing focus calls it through txt_textChanged. The
	        // delegate captures the method name separately for each control.
	        string funcion_a_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
	        if (funcion_a_ejecutar_al_seleccionar != string.Empty)
	        {
	            obj_rad_textbox[par_nro_elemento].LostFocus += delegate(Object sender, EventArgs e)
	            {
	                txt_textChanged(sender, e, funcion_a_ejecutar_al_seleccionar);
	            };
	        }
			
	        // Si es texto pasword setea caracter de enmascaramiento
	        if (var_matriz_campos[par_nro_elemento, 4].ToUpper().Trim() == "P")
	        {
	            // Type "P" shares this builder and only adds the masking character.
	            obj_rad_textbox[par_nro_elemento].PasswordChar = '*';
	        }
			
			// Deshabilitando si llego N
			if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N")
			{
				obj_rad_textbox[par_nro_elemento].Enabled = false;
			}
				
			// Mostrando en formulario
			obj_panel_filtro.Controls.Add(obj_rad_textbox[par_nro_elemento]);
			
	    }
	    catch (System.Exception e)
	    {
	        funciones_publicas.mensaje_error(e.Message.Trim(), "");
	        return;
	    }
	}
	
	/// <summary>
	/// Spin editor for integer filters. Columns 7, 8, 10 and 11 give the minimum, maximum, decimals
	/// and increment when present; null or empty values leave them at 0. The width follows column
	/// 24, capped at 200.
	/// </summary>
	private void crea_textos_numericos(int par_nro_elemento)
	{
	    
	    try
	    {
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
	        decimal var_minimo = 0;
	        decimal var_maximo = 0;
	        decimal var_incrementa = 0;
	        int var_decimales = 0;
	        Boolean var_thousands = false;
	        
	        // Si llega valor minimo en matriz lo configuramos
			if (var_matriz_campos[par_nro_elemento, 7] != null)
	        {
	            if (var_matriz_campos[par_nro_elemento, 7] != "")
	            {
	                var_minimo = Convert.ToDecimal(var_matriz_campos[par_nro_elemento, 7]);
	            }
	        }
	        
	        // Si llega valor maximo en matriz lo configuramos
			if (var_matriz_campos[par_nro_elemento, 8] != null)
	        {
	            if (var_matriz_campos[par_nro_elemento, 8] != "")
	            {
	                var_maximo = Convert.ToDecimal(var_matriz_campos[par_nro_elemento, 8]);
	            }
	            
	        }

	        // Si llega cantidad de decimales lo configuramos
			if (var_matriz_campos[par_nro_elemento, 10] != null)
	        {
	            if (var_matriz_campos[par_nro_elemento, 10] != "")
	            {
	                var_decimales = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 10].Trim());
	            }
	        }

	        // Si llega incremento lo configuramos
			if (var_matriz_campos[par_nro_elemento, 11] != null)
	        {
	            if (var_matriz_campos[par_nro_elemento, 11] != "")
	            {
	                var_incrementa = Convert.ToDecimal(var_matriz_campos[par_nro_elemento, 11].Trim());
	            }
	        }
	        
	        // Creando control
	        int var_largo = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
			if (var_largo > 200)
	        {
	            var_largo = 200;
	        }
	        // The values read above are handed to the helper together with the fixed font and
	        // right alignment.
	        obj_rad_spin_editor[par_nro_elemento] = funciones_publicas.crea_rad_spineditor(nombre_control, var_tabindex, var_largo, 24, var_arriba, 190, var_incrementa, var_minimo, var_maximo, var_decimales, "Arial", 10, FontStyle.Regular, var_thousands, HorizontalAlignment.Right, false);

	        // Si llego funcion a ejecutar, la configuramos
	        string funcion_a_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
	        if (funcion_a_ejecutar_al_seleccionar != string.Empty)
	        {
	            obj_rad_spin_editor[par_nro_elemento].LostFocus += delegate (Object sender, EventArgs e)
	            {
	                txt_textChanged(sender, e, funcion_a_ejecutar_al_seleccionar);
	            };
	        }
			
			// Deshabilitando si llego N
			if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N")
			{
				obj_rad_spin_editor[par_nro_elemento].Enabled = false;
			}
			
			// Seteando valor inicial en speditor
			obj_rad_spin_editor[par_nro_elemento].Value = 0;
				
			// Mostrando en formulario
			obj_panel_filtro.Controls.Add(obj_rad_spin_editor[par_nro_elemento]);
	    }
	    catch (System.Exception e)
	    {
	        funciones_publicas.mensaje_error(e.Message.Trim(), "");
	        return;
	    }
	    
	}
	
	/// <summary>
	/// Masked text filter that uses column 10 as a standard mask. The width follows column 24,
	/// capped at 200.
	/// </summary>
	private void crea_textos_con_mascara(int par_nro_elemento)
	{
	    
	    try
	    {
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
			string mascara = var_matriz_campos[par_nro_elemento, 10].Trim();
	        int var_largo = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
	        if (var_largo > 200)
	        {
	            var_largo = 200;
	        }
	        obj_rad_mask_textbox[par_nro_elemento] = funciones_publicas.crea_rad_mask_editbox(nombre_control, var_tabindex, var_largo, 24, var_arriba, 190, "", MaskType.Standard, mascara, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Right, ImeMode.Off, false, ' ');
	        obj_rad_mask_textbox[par_nro_elemento].TextMaskFormat = MaskFormat.IncludePromptAndLiterals;
	        // An empty NullText shows nothing when no value has been entered.
	        obj_rad_mask_textbox[par_nro_elemento].NullText = "";
	        string funcion_a_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
	        if (funcion_a_ejecutar_al_seleccionar != string.Empty)
	        {
	            obj_rad_mask_textbox[par_nro_elemento].LostFocus += delegate(Object sender, EventArgs e)
	            {
	                txt_textChanged(sender, e, funcion_a_ejecutar_al_seleccionar);
	            };
	        }
			
			// Deshabilitando si llego N
			if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N")
			{
				obj_rad_mask_textbox[par_nro_elemento].Enabled = false;
			}
				
			// Mostrando en formulario
			obj_panel_filtro.Controls.Add(obj_rad_mask_textbox[par_nro_elemento]);
	    }
	    catch (System.Exception e)
	    {
	        funciones_publicas.mensaje_error(e.Message.Trim(), "");
	        return;
	    }
	}
	
	/// <summary>
	/// Date filter with a clear button. Limits in columns 7 and 8 must be "dd/mm/yyyy": characters
	/// 0-1 are the day, 3-4 the month and 6-9 the year, so "15/03/2020" gives 15 March 2020.
	/// Without a minimum, MinDate gets DateTime's default value; the maximum is applied only when
	/// one was given.
	/// </summary>
	private void crea_textos_fecha(int par_nro_elemento)
	{
	    
	    try
	    {
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
	        DateTime var_fecha_minima = new DateTime();
	        DateTime var_fecha_maxima = new DateTime();
	        
	        // Si tiene fecha minima aplica
	        if (var_matriz_campos[par_nro_elemento, 7] != null)
	        {
	            if (var_matriz_campos[par_nro_elemento, 7] != "")
	            {
	                string v_fecha_contruida = var_matriz_campos[par_nro_elemento, 7].Trim();
	                int v_dia = Convert.ToInt32(v_fecha_contruida.Substring(0, 2).ToString());
	                int v_mes = Convert.ToInt32(v_fecha_contruida.Substring(3, 2).ToString());
	                int v_anio = Convert.ToInt32(v_fecha_contruida.Substring(6, 4).ToString());
	                var_fecha_minima = new DateTime(v_anio, v_mes, v_dia);
	            }
	        }
	        
	        // Si tiene fecha maxima aplica
	        if (var_matriz_campos[par_nro_elemento, 8] != null)
	        {
	            if (var_matriz_campos[par_nro_elemento, 8] != "")
	            {
	                string v_fecha_contruida = var_matriz_campos[par_nro_elemento, 8].Trim();
	                int v_dia = Convert.ToInt32(v_fecha_contruida.Substring(0, 2).ToString());
	                int v_mes = Convert.ToInt32(v_fecha_contruida.Substring(3, 2).ToString());
	                int v_anio = Convert.ToInt32(v_fecha_contruida.Substring(6, 4).ToString());
	                var_fecha_maxima = new DateTime(v_anio, v_mes, v_dia);
	            }
	        }

	        // Creando objeto de fecha
	        obj_rad_fecha[par_nro_elemento] = funciones_publicas.crea_Rad_DateTime_Picker(nombre_control, var_tabindex, 100, 24, var_arriba, 190, "", "Arial", 10, FontStyle.Regular, true);
	        obj_rad_fecha[par_nro_elemento].MinDate = var_fecha_minima;
	        // A default DateTime here means no maximum was supplied.
	        if (var_fecha_maxima != new DateTime())
	        {
	            obj_rad_fecha[par_nro_elemento].MaxDate = var_fecha_maxima;
	        }
	        
	        // Si llego funcion a ejecutar, la configuramos
	        string funcion_a_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
	        if (funcion_a_ejecutar_al_seleccionar != string.Empty)
	        {
	            obj_rad_fecha[par_nro_elemento].LostFocus += delegate (Object sender, EventArgs e)
	            {
	                txt_textChanged(sender, e, funcion_a_ejecutar_al_seleccionar);
	            };
	        }
			
			// Deshabilitando si llego N
			if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N")
			{
				obj_rad_fecha[par_nro_elemento].Enabled = false;
			}
				
			// Mostrando en formulario
			obj_panel_filtro.Controls.Add(obj_rad_fecha[par_nro_elemento]);
			
			// Creando botón para limpiar fecha
			// Incremento taborder
			var_tabindex = var_tabindex + 1;

			// The button name carries the matrix row number, which click_en_limpiar_fecha parses
			// back to find the picker.
			nombre_control = "rad_button_limpia_fecha_" + par_nro_elemento.ToString().Trim();
	        // Sits beside the picker, one unit lower than the row's top.
	        obj_rad_button_limpia_fecha[par_nro_elemento] = funciones_publicas.crea_rad_button(nombre_control, var_tabindex, 44, 22, var_arriba + 1, 346, "Borrar", "Arial", 8, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter, null);
	        obj_rad_button_limpia_fecha[par_nro_elemento].Click += new System.EventHandler(click_en_limpiar_fecha);
	        obj_panel_filtro.Controls.Add(obj_rad_button_limpia_fecha[par_nro_elemento]);
	    }
	    catch (System.Exception e)
	    {
	        funciones_publicas.mensaje_error(e.Message.Trim(), "");
	        return;
	    }
	}
	
	/// <summary>
	/// Date-and-time variant. The minimum starts at 00:00:00 and the maximum ends at 23:59:59 of
	/// its day, so a maximum of "31/12/2020" still admits any time on that day.
	/// </summary>
	private void crea_textos_fecha_hora(int par_nro_elemento)
	{
	    
	    try
	    {
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
	        DateTime var_fecha_minima = new DateTime();
	        DateTime var_fecha_maxima = new DateTime();
	        
	        // Si tiene fecha minima aplica
	        if (var_matriz_campos[par_nro_elemento, 7] != null)
	        {
	            if (var_matriz_campos[par_nro_elemento, 7] != "")
	            {
	                string v_fecha_contruida = var_matriz_campos[par_nro_elemento, 7].Trim();
	                int v_dia = Convert.ToInt32(v_fecha_contruida.Substring(0, 2).ToString());
	                int v_mes = Convert.ToInt32(v_fecha_contruida.Substring(3, 2).ToString());
	                int v_anio = Convert.ToInt32(v_fecha_contruida.Substring(6, 4).ToString());
	                var_fecha_minima = new DateTime(v_anio, v_mes, v_dia, 0, 0, 0);
	            }
	        }
	        
	        // Si tiene fecha maxima aplica
	        if (var_matriz_campos[par_nro_elemento, 8] != null)
	        {
	            if (var_matriz_campos[par_nro_elemento, 8] != "")
	            {
	                string v_fecha_contruida = var_matriz_campos[par_nro_elemento, 8].Trim();
	                int v_dia = Convert.ToInt32(v_fecha_contruida.Substring(0, 2).ToString());
	                int v_mes = Convert.ToInt32(v_fecha_contruida.Substring(3, 2).ToString());
	                int v_anio = Convert.ToInt32(v_fecha_contruida.Substring(6, 4).ToString());
	                var_fecha_maxima = new DateTime(v_anio, v_mes, v_dia, 23, 59, 59);
	            }
	        }

	        // Creando objeto de fecha
	        obj_rad_fecha[par_nro_elemento] = funciones_publicas.crea_Rad_DateTime_Picker(nombre_control, var_tabindex, 150, 24, var_arriba, 190, "", "Arial", 10, FontStyle.Regular, false);
	        obj_rad_fecha[par_nro_elemento].MinDate = var_fecha_minima;
	        if (var_fecha_maxima != new DateTime())
	        {
	            obj_rad_fecha[par_nro_elemento].MaxDate = var_fecha_maxima;
	        }
	        
	        // Si llego funcion a ejecutar, la configuramos
	        string funcion_a_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
	        if (funcion_a_ejecutar_al_seleccionar != string.Empty)
	        {
	            obj_rad_fecha[par_nro_elemento].LostFocus += delegate (Object sender, EventArgs e)
	            {
	                txt_textChanged(sender, e, funcion_a_ejecutar_al_seleccionar);
	            };
	        }
			
			// Deshabilitando si llego N
			if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N")
			{
				obj_rad_fecha[par_nro_elemento].Enabled = false;
			}
				
			// Mostrando en formulario
			obj_panel_filtro.Controls.Add(obj_rad_fecha[par_nro_elemento]);
			
			// Creando botón para limpiar fecha
			// Incremento taborder
			var_tabindex = var_tabindex + 1;

			nombre_control = "rad_button_limpia_fecha_" + par_nro_elemento.ToString().Trim();
	        obj_rad_button_limpia_fecha[par_nro_elemento] = funciones_publicas.crea_rad_button(nombre_control, var_tabindex, 44, 22, var_arriba + 1, 346, "Borrar", "Arial", 8, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter, null);
	        obj_rad_button_limpia_fecha[par_nro_elemento].Click += new System.EventHandler(click_en_limpiar_fecha);
	        obj_panel_filtro.Controls.Add(obj_rad_button_limpia_fecha[par_nro_elemento]);
	    }
	    catch (System.Exception e)
	    {
	        funciones_publicas.mensaje_error(e.Message.Trim(), "");
	        return;
	    }
	}

	/// <summary>
	/// Lookup filter. When column 16 is "S", the list is filled from every row of the lookup table,
	/// ordered by column 2. Column 13 is the value field, column 2 the display field, and column 15
	/// is passed on to the fill helper.
	/// </summary>
	private void crea_dropdownlists(int par_nro_elemento)
	{
	    try
	    {
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			// nombre control se cambia a apuntar por nombre del campo en caso que sea combo
			string nombre_control = "drop" + "_" + var_matriz_campos[par_nro_elemento, 14].Trim();
	        string valor = var_matriz_campos[par_nro_elemento, 15].Trim();
	        string var_campo_clave_drop = var_matriz_campos[par_nro_elemento, 13].Trim();
	        string var_nombre_campo = var_matriz_campos[par_nro_elemento, 2].Trim();
	        string var_base_para_detalle = var_matriz_campos[par_nro_elemento, 0].Trim();
	        string var_tabla_para_detalle = var_matriz_campos[par_nro_elemento, 1].Trim();
	        string var_orden_para_detalle = var_matriz_campos[par_nro_elemento, 2].Trim();
	        string sql;
	        // Example with base "db", table "cli" and column 2 "nombre": "SET DATEFORMAT dmy use
	        // db select * from cli order by cli.nombre".
	        sql = "SET DATEFORMAT dmy use " + var_base_para_detalle.Trim() + " select * from " + var_tabla_para_detalle.Trim() + " order by " + var_tabla_para_detalle.Trim() + "." + var_orden_para_detalle.Trim();
	        int var_largo = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
	        if (var_largo > 200)
	        {
	            var_largo = 200;
	        }
	        obj_rad_dropdownlist[par_nro_elemento] = funciones_publicas.crea_rad_dropdownlist(nombre_control, var_tabindex, var_largo, 24, var_arriba, 190, "Arial", 10, FontStyle.Regular);
	        
	        if (var_matriz_campos[par_nro_elemento, 16].ToString().ToUpper() == "S")
	        {
	            funciones_publicas.arma_datos_drop_downlist(obj_rad_dropdownlist[par_nro_elemento], var_campo_clave_drop, var_nombre_campo, valor, sql, null, null, "");
	        }
			
	        string funcion_a_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
	        if (funcion_a_ejecutar_al_seleccionar != string.Empty)
	        {
	            // Selection changes call the method named in column 23 through
	            // dropdown_evento_selectedindexchanged.
	            obj_rad_dropdownlist[par_nro_elemento].SelectedIndexChanged += delegate (Object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
	            {
	                dropdown_evento_selectedindexchanged(sender, e, funcion_a_ejecutar_al_seleccionar);
	            };
	        }
			
			// Deshabilitando si llego N
			if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N")
			{
				obj_rad_dropdownlist[par_nro_elemento].Enabled = false;
			}
				
			// Mostrando en formulario
			obj_panel_filtro.Controls.Add(obj_rad_dropdownlist[par_nro_elemento]);

	    }
	    catch (System.Exception e)
	    {
	        funciones_publicas.mensaje_error(e.Message.Trim(), "");
	        return;
	    }
	}
	
	/// <summary>
	/// Boolean filter shown as three radio buttons. "Deshab." starts checked and means no
	/// condition; "Si" and "No" filter on true and false. click_en_buscar compares these exact
	/// texts, so they must stay as they are.
	/// </summary>
	private void crea_checkbox(int par_nro_elemento)
	{
	    
	    try
	    {
			// Incremento taborder
			var_tabindex = var_tabindex + 1;
			
			// Generando label de campos
			string nombre_control = "group_" + var_matriz_campos[par_nro_elemento, 2].Trim();
	        obj_rad_groupbox[par_nro_elemento] = funciones_publicas.crea_rad_groupbox(nombre_control, var_tabindex, 200, 24, var_arriba, 190, "Arial", 10, FontStyle.Regular);
			
			// Item deshabilitado
			nro_indice_radio_buttons = nro_indice_radio_buttons + 1;
			var_tabindex = var_tabindex + 1;
			nombre_control = "obj_rad_radio_button_" + var_matriz_campos[par_nro_elemento, 2].Trim();
	        obj_rad_radio_button[nro_indice_radio_buttons] = funciones_publicas.crea_rad_radiobutton(nombre_control, var_tabindex, 80, 24, 0, 10, "Deshab.", "Arial", 10, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleLeft);
	        obj_rad_radio_button[nro_indice_radio_buttons].BackColor = Color.Transparent;
	        obj_rad_radio_button[nro_indice_radio_buttons].CheckState = CheckState.Checked;
			obj_rad_groupbox[par_nro_elemento].Controls.Add(obj_rad_radio_button[nro_indice_radio_buttons]);
			
			// Item Si
			nro_indice_radio_buttons = nro_indice_radio_buttons + 1;
			var_tabindex = var_tabindex + 1;
			nombre_control = "obj_rad_radio_button_" + var_matriz_campos[par_nro_elemento, 2].Trim();
	        obj_rad_radio_button[nro_indice_radio_buttons] = funciones_publicas.crea_rad_radiobutton(nombre_control, var_tabindex, 50, 24, 0, 90, "Si", "Arial", 10, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleLeft);
	        obj_rad_radio_button[nro_indice_radio_buttons].BackColor = Color.Transparent;
			obj_rad_groupbox[par_nro_elemento].Controls.Add(obj_rad_radio_button[nro_indice_radio_buttons]);
			
			// Item No
			nro_indice_radio_buttons = nro_indice_radio_buttons + 1;
			var_tabindex = var_tabindex + 1;
			nombre_control = "obj_rad_radio_button_" + var_matriz_campos[par_nro_elemento, 2].Trim();
	        obj_rad_radio_button[nro_indice_radio_buttons] = funciones_publicas.crea_rad_radiobutton(nombre_control, var_tabindex, 50, 24, 0, 150, "No", "Arial", 10, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleLeft);
	        obj_rad_radio_button[nro_indice_radio_buttons].BackColor = Color.Transparent;
			obj_rad_groupbox[par_nro_elemento].Controls.Add(obj_rad_radio_button[nro_indice_radio_buttons]);
			
			// Mostrando en formulario
			obj_panel_filtro.Controls.Add(obj_rad_groupbox[par_nro_elemento]);
	    }
	    catch (System.Exception e)
	    {
	        funciones_publicas.mensaje_error(e.Message.Trim(), "");
	        return;
	    }
	}
	
	/// <summary>
	/// Adds Aceptar and Buscar, plus, when a title for the extra filter was given, a checkbox that
	/// lets the user switch that filter on and off.
	/// </summary>
	private void crea_botones()
	{
	    
	    try
	    {
			// Incremento taborder
			var_tabindex = var_tabindex + 1;

	        // Aceptar sits at the left of the button panel; the constructor sets its visibility
	        // afterwards.
	        obj_boton_aceptar = funciones_publicas.crea_rad_button("obj_boton_aceptar", var_tabindex, 100, 30, 5, 6, "&Aceptar", "Arial", 10, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter, null);
	        obj_boton_aceptar.Click += new System.EventHandler(click_en_aceptar);
	        obj_panel_botones.Controls.Add(obj_boton_aceptar);
			
			// Incremento taborder
			var_tabindex = var_tabindex + 1;

	        RadButton obj_boton_buscar = funciones_publicas.crea_rad_button("obj_boton_buscar", var_tabindex, 100, 30, 5, 300, "&Buscar", "Arial", 10, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter, null);
	        obj_boton_buscar.Click += new System.EventHandler(click_en_buscar);
	        obj_panel_botones.Controls.Add(obj_boton_buscar);
			
			// Si en filtro adicional llego detalle se genera el check box
			if (var_titulo_filtro_adicional != string.Empty)
			{
		        // Shares the Buscar tab index, since no increment comes before it.
		        obj_chk_filtro_adicional = funciones_publicas.crea_rad_checkbox("obj_chk_filtro_adicional", var_tabindex, 400, 30, 5, 420, var_titulo_filtro_adicional.Trim(), "Arial", 10, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleLeft, System.Drawing.ContentAlignment.MiddleLeft);
		        obj_chk_filtro_adicional.Checked = var_valor_check_filtro;
		        obj_panel_botones.Controls.Add(obj_chk_filtro_adicional);
			}
	    }
	    catch (System.Exception v)
	    {
	        funciones_publicas.mensaje_error(v.Message.Trim(), "");
	        return;
	    }
	}
	
	// Funciones para eventos en botones
	private void txt_textChanged(object sender, EventArgs e, string par_funcion_ejecutar_al_seleccionar)
	{
	    // Looks up class_altas_modif_cons by name in the running assembly, creates it with its
	    // parameterless constructor and calls the named method with (4, ""). The call happens only
	    // when the sender is a RadMaskedEditBox or a RadTextBox. Any failure, including a class or
	    // method that is not found, ends in the information message.
	    try
	    {
	        Type v_type = Assembly.GetExecutingAssembly().GetType("class_altas_modif_cons");
	        Object v_class = Activator.CreateInstance(v_type);
	        var v_method = v_type.GetMethod(par_funcion_ejecutar_al_seleccionar, new System.Type[] { typeof(System.Int32), typeof(System.String) });
	        if (sender is Telerik.WinControls.UI.RadMaskedEditBox)
	        {
	            Telerik.WinControls.UI.RadMaskedEditBox obj_sender = (Telerik.WinControls.UI.RadMaskedEditBox)sender;
	            v_method.Invoke(v_class, new object[] { 4, "" });
	        }
	        if (sender is Telerik.WinControls.UI.RadTextBox)
	        {
	            Telerik.WinControls.UI.RadTextBox obj_sender = (Telerik.WinControls.UI.RadTextBox)sender;
	            v_method.Invoke(v_class, new object[] { 4, "" });
	        }
	    }
	    catch
	    {
	        funciones_publicas.mensaje_informacion("Error en la clase " + par_funcion_ejecutar_al_seleccionar.Trim(), "");
	    }
	}
	
	private void dropdown_evento_selectedindexchanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e, string par_funcion_ejecutar_al_seleccionar)
	{
	    // Same reflective call for drop-down changes; the selected item is not passed to the
	    // method.
	    try
	    {
	        Type v_type = Assembly.GetExecutingAssembly().GetType("class_altas_modif_cons");
	        Object v_class = Activator.CreateInstance(v_type);
	        RadDropDownList obj_sender = (RadDropDownList)sender;
	        var v_method = v_type.GetMethod(par_funcion_ejecutar_al_seleccionar, new System.Type[] { typeof(System.Int32), typeof(System.String) });
	        v_method.Invoke(v_class, new object[] { 4, "" });
	    }
	    catch
	    {
	        funciones_publicas.mensaje_informacion("Error en la clase " + par_funcion_ejecutar_al_seleccionar.Trim(), "");
	    }
	}

	/// <summary>
	/// Same reflective call pattern as the other handlers, taking the method name as an extra
	/// argument.
	/// </summary>
	private void CheckStateChanged(object sender, EventArgs e, string par_funcion_ejecutar_al_seleccionar)
	{
	    try
	    {
	        Type v_type = Assembly.GetExecutingAssembly().GetType("class_altas_modif_cons");
	        Object v_class = Activator.CreateInstance(v_type);
	        var v_method = v_type.GetMethod(par_funcion_ejecutar_al_seleccionar, new System.Type[] { typeof(System.Int32), typeof(System.String) });
	        v_method.Invoke(v_class, new object[] { 4, "" });
	    }
	    catch
	    {
	        funciones_publicas.mensaje_informacion("Error en la clase " + par_funcion_ejecutar_al_seleccionar.Trim(), "");
	    }
	}
	
	/// <summary>
	/// Enforces a minimum height, then sizes the form, panels and grid from var_arriba. Example:
	/// five filter rows give 40 + 5 × 26 = 170, below the minimum, so var_arriba becomes 400. That
	/// gives a form of 489, panels of 410, a grid of 372 and a button panel top of 414. With 20
	/// rows, 560 gives a form of 649.
	/// </summary>
	private void ajusta_alto()
	{
		// Si no lega un alto minimo ajusta el control 
		if ((var_arriba + 10) < 400)
		{
			var_arriba = 400;
		}
		
		// Reposicionando y ajustando alto de controles
		this.Height = var_arriba + 89;
		obj_panel_filtro.Height = var_arriba + 10;
		obj_panel_resultados.Height = var_arriba + 10;
		obj_grilla_resultados.Height = var_arriba - 28;
		
		// Reacomodando botones
		obj_panel_botones.Top = var_arriba + 14;
	}
	
	/// <summary>
	/// Builds the WHERE clause from the filter controls of rows whose column 20 is "S"; each
	/// condition ends in " and ". Text uses like 'value%' when column 16 is empty and = when it is
	/// "S". Masked text uses = or a value from the column 12 method. Numbers and dates add = when
	/// non-zero or non-empty. Lookups compare the key-table column 14 with the selected value.
	/// Booleans add 'true' or 'false'. Single quotes in typed text are doubled.
	/// </summary>
	private void click_en_buscar(object sender, EventArgs e)
	{
		string w = "";
		try
		{
			for (int var_recorre_elemento_matriz = 0; var_recorre_elemento_matriz < var_cantidad_real_elementos_matriz; var_recorre_elemento_matriz++)
			{
				// Si es visible
				if (var_matriz_campos[var_recorre_elemento_matriz, 20].ToUpper().Trim() == "S")
				{
					string v_base = var_matriz_campos[var_recorre_elemento_matriz, 0].Trim();
					string v_tabla = var_matriz_campos[var_recorre_elemento_matriz, 1].Trim();
					string v_tipo = var_matriz_campos[var_recorre_elemento_matriz, 4].Trim();
					string v_campo_t = var_matriz_campos[var_recorre_elemento_matriz, 6].Trim();
					string v_mascara = var_matriz_campos[var_recorre_elemento_matriz, 10].Trim();
					string v_funcion_leer = var_matriz_campos[var_recorre_elemento_matriz, 12].Trim();
					string v_igual = var_matriz_campos[var_recorre_elemento_matriz, 16].Trim();

					// Textbox comun
					if (v_tipo == "T" && v_campo_t == "C" && v_mascara == string.Empty)
					{
						// Empty text adds no condition, so a search with every filter empty reads
						// all rows.
						if (obj_rad_textbox[var_recorre_elemento_matriz].Text != string.Empty)
						{
							if (v_igual == string.Empty)
							{
								w = w + v_base + ".." + v_tabla + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " like '" + obj_rad_textbox[var_recorre_elemento_matriz].Text.Trim().Replace("'", "''") + "%' and ";
							}
							if (v_igual == "S")
							{
								w = w + v_base + ".." + v_tabla + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " = '" + obj_rad_textbox[var_recorre_elemento_matriz].Text.Trim().Replace("'", "''") + "' and ";
							}
						}
					}

					// Caso texto con mascara
					if (v_tipo == "T" && v_campo_t == "C" && v_mascara != string.Empty)
					{
						if (obj_rad_mask_textbox[var_recorre_elemento_matriz].Text != string.Empty)
						{
							// When column 12 names a method, its return value replaces the typed
							// text. A non-empty string or a non-zero int is compared unquoted; any
							// other result adds nothing.
							if (v_funcion_leer == string.Empty)
							{
								w = w + v_base + ".." + v_tabla + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " = '" + obj_rad_mask_textbox[var_recorre_elemento_matriz].Text.Trim().Replace("'", "''") + "' and ";
							}
							else
							{
								Type v_type = Assembly.GetExecutingAssembly().GetType("class_altas_modif_cons");
								Object v_class = Activator.CreateInstance(v_type);
								var v_method = v_type.GetMethod(v_funcion_leer, new System.Type[] { typeof(System.Int32), typeof(System.String) });
								Object v_devuelve = v_method.Invoke(v_class, new object[] { 4, "" });
								if (v_devuelve is string)
								{
									if (v_devuelve.ToString().Trim() != string.Empty)
									{
                                        // The string is placed as is, so the method must return
                                        // text that already forms a valid SQL value.
                                        w = w + v_base + ".." + v_tabla + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " = " + v_devuelve + " and ";
									}
								}
								if (v_devuelve is int)
								{
									if (Convert.ToInt32(v_devuelve) != 0)
									{
                                        w = w + v_base + ".." + v_tabla + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " = " + v_devuelve + " and ";
									}
								}
							}
						}
					}
					
					// Numerico comun
					if (v_tipo == "T" && v_campo_t == "I")
					{
						// Zero, the value limpia_datos restores, means no filter for this field.
						if (Convert.ToDecimal(obj_rad_spin_editor[var_recorre_elemento_matriz].Text) != 0)
						{
							w = w + v_base + ".." + v_tabla + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " = " + obj_rad_spin_editor[var_recorre_elemento_matriz].Text.Trim() + " and ";
						}
					}

					// Textbox Fecha
					if (v_tipo == "T" && v_campo_t == "D" || v_tipo == "T" && v_campo_t == "T")
					{
						// The picker's displayed text goes into the condition; SET DATEFORMAT dmy
						// in the final query makes SQL Server read it day first.
						if (obj_rad_fecha[var_recorre_elemento_matriz].Text != string.Empty)
						{
							w = w + v_base + ".." + v_tabla + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " = '" + obj_rad_fecha[var_recorre_elemento_matriz].Text.Trim() + "' and ";
						}
					}
					
					// Si es dropdown
					if (v_tipo == "C")
					{
						// Index 0 counts as no selection, so the first item of each list acts as
						// the no-filter choice.
						if (obj_rad_dropdownlist[var_recorre_elemento_matriz].SelectedIndex > 0)
						{
							// SelectedValue is placed unquoted, so the lookup key must be a value
							// that parses as-is in SQL.
							w = w + var_base_clave + ".." + var_tabla_clave + "." + var_matriz_campos[var_recorre_elemento_matriz, 14].Trim() + " = " + obj_rad_dropdownlist[var_recorre_elemento_matriz].SelectedValue.ToString().Trim() + " and ";
						}
					}
					
					// Si es combo para radiobutton
					if (v_tipo == "B")
					{
						// Boolean filters apply only when the field also has a grid column (column
						// 21 "S").
						if (var_matriz_campos[var_recorre_elemento_matriz, 21].Trim() == "S")
						{
							// Recorre atributos del grupo
							foreach (object inner in obj_rad_groupbox[var_recorre_elemento_matriz].Controls)
							{
								RadRadioButton obj_control_leido = inner as RadRadioButton;
								if (obj_control_leido != null && obj_control_leido.CheckState == CheckState.Checked && obj_control_leido.Text.Trim() == "Si")
								{
									// Only the checked button adds a condition; "Deshab." adds
									// nothing.
									w = w + var_base_clave + ".." + var_tabla_clave + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " = " + "'true' and ";
								}
								if (obj_control_leido != null && obj_control_leido.CheckState == CheckState.Checked && obj_control_leido.Text.Trim() == "No")
								{
									w = w + var_base_clave + ".." + var_tabla_clave + "." + var_matriz_campos[var_recorre_elemento_matriz, 2].Trim() + " = " + "'false' and ";
								}
							}
							
						}
					}
				}
			}
			
			// Si hay datos en where generamos sino quitamos where y hacemos select de todo
			if (w.Trim() != string.Empty)
			{
				// Taleamos el and
				w = w.Trim().Substring(0, w.Trim().Length - 3);
			
				// Aniadimos la palabra where
				w = "where " + w;
				
				// Le aniadimos al where el filtro ADICIONALque pudiera haber llegado
				if (var_filtro_adicional.Trim() != string.Empty && var_titulo_filtro_adicional.Trim() == string.Empty)
				{
					// The trailing "and" is already cut here: "x = 1 and " trims to "x = 1 and",
					// and dropping three characters leaves "x = 1 ". Without a title, the extra
					// filter is always appended. With a title, it is appended when the checkbox is
					// visible and checked, or when the checkbox is not visible.
					w = w + " and " + var_filtro_adicional;
				}
				else
				{
					// Verificamos si hay titulo para filtro aplicional en caso de ser asi,
					// solo hacemos uso de este filtro adicional si el chek esta seteado
					if (obj_chk_filtro_adicional.Visible)
					{
						if (var_filtro_adicional != string.Empty && obj_chk_filtro_adicional.Checked)
						{
							w = w + " and " + var_filtro_adicional;
						}
					}
					else
					{					
						if (var_filtro_adicional != string.Empty)
						{
							w = w + " and " + var_filtro_adicional;
						}
					}
				}
			}
			else
			{
				// With no user conditions, the extra filter alone becomes the WHERE clause under
				// the same title and checkbox rules. If none applies, w stays empty and every row
				// is read.
				if (var_filtro_adicional.Trim() != string.Empty && var_titulo_filtro_adicional.Trim() == string.Empty)
				{
					w = "where " + var_filtro_adicional;
				}
				else
				{
					// Verificamos si hay titulo para filtro aplicional en caso de ser asi,
					// solo hacemos uso de este filtro adicional si el chek esta seteado
					if (obj_chk_filtro_adicional.Visible)
					{
						if (var_filtro_adicional != string.Empty && obj_chk_filtro_adicional.Checked)
						{
							w = "where " + var_filtro_adicional;
						}
					}
					else if (var_filtro_adicional != string.Empty)
					{
						w = "where " + var_filtro_adicional;
					}
				}
			}
		}
		catch (Exception oe)
		{
			// A failure while reading the filters shows the message and runs no query.
			funciones_publicas.mensaje_error(oe.Message, "");
			return;
		}
		
		// Limpiando grilla
		obj_grilla_resultados.DataSource = null;
		
		// Ejecutando consulta
		string v_ordenar = "";
		if (var_ordenar_por_campo.Trim() != string.Empty)
		{
			v_ordenar = "order by " + var_ordenar_por_campo.Trim();
		}
		string sql;
		// Example: "SET DATEFORMAT dmy use db select <list> from fac <joins> where ... order by
		// fecha". The key table is named without a database because use switches to the key
		// database; the joined tables carry their own db.. prefix.
		sql = "SET DATEFORMAT dmy use " + var_base_clave.Trim() + " " + "select " + var_campos_consulta.Trim() + " from " + var_tabla_clave.Trim() + " " + var_relacion_consulta + " " + w.Trim() + " " + v_ordenar;
		SqlConnection conexion1;
		// The connection comes from funciones_publicas and is closed on both paths below.
		conexion1 = funciones_publicas.abre_sql(false, "", "");
		try
		{
			// This local shadows the field of the same name, which is not touched here.
			DataTable obj_datatable_resultado = funciones_publicas.libcon1_a_datatable(conexion1, sql, true);
			// Si hay datos los enviamos a la grilla
			if (obj_datatable_resultado.Rows.Count > 0)
			{
				obj_grilla_resultados.DataSource = obj_datatable_resultado;
				// Clearing the current row leaves nothing selected after a new search.
				obj_grilla_resultados.CurrentRow = null;
			}
			else
			{
				// An empty result leaves the grid cleared and only shows a message.
				funciones_publicas.mensaje_informacion("No se encontraron resultados", "");
			}
			conexion1.Close();
			return;
		}
		catch
		{
			// A query failure closes the connection without a message and leaves the grid empty.
			conexion1.Close();
			return;
		}
	}
	
	// Evento para formatear cabecera de grilla
	private void Grilla_ViewCellFormatting(object sender, CellFormattingEventArgs e)
	{
		// Only header cells are restyled; data cells keep the grid's own styling.
		if (e.CellElement is Telerik.WinControls.UI.GridHeaderCellElement)
		{
			e.CellElement.Font = new Font("Arial", 8, FontStyle.Bold);
			e.CellElement.Padding = new Padding(5, 5, 5, 5);
		}
	}

	// Evento click en limpiar fecha
	private void click_en_limpiar_fecha(object sender, EventArgs e)
	{
		// Recovers the matrix row from the button name set by the date builders; for example,
		// "rad_button_limpia_fecha_4" gives 4.
		int v_nro_elemento = System.Convert.ToInt32(((RadButton)sender).Name.Replace("rad_button_limpia_fecha_", ""));
		obj_rad_fecha[v_nro_elemento].SetToNullValue();
	}
	
	// Evento para hacer click en boton aceptar
	private void click_en_aceptar(object sender, EventArgs e)
	{
		// Collects the key column values of the selected rows into a comma list; for example, "5,
		// 9, " becomes "5, 9" once the last comma is cut. The grid needs a column named after
		// var_campo_clave, which exists only if the key row has column 21 "S".
		string var_id_select = "";
		// A row count of 0 means no search has been run yet or the last one returned nothing.
		if (obj_grilla_resultados.RowCount == 0)
		{
			funciones_publicas.mensaje_informacion("No hay datos para seleccionar", "");
		}
		else
		{
			// Recorrer la grilla buscando seleccionados
			for (int v_recorrer_rows = 0; v_recorrer_rows < obj_grilla_resultados.RowCount; v_recorrer_rows++)
			{
				if (obj_grilla_resultados.Rows[v_recorrer_rows].IsSelected)
				{
					// Generando string a enviar a formulario
					var_id_select = var_id_select + obj_grilla_resultados.Rows[v_recorrer_rows].Cells[var_campo_clave].Value.ToString() + ", ";
				}
			}
			if (var_id_select.Trim() == string.Empty)
			{
				funciones_publicas.mensaje_informacion("Debe seleccionar algun item para poder continuar", "");
			}
			else
			{
				// Eliminando la ultima coma
				var_id_select = var_id_select.Trim().Substring(0, var_id_select.Trim().Length - 1);
				// Operation 3: if a form titled var_titulo_otra_operacion is already open, the
				// helper receives the message and this handler returns. Otherwise lib_altas_modif
				// opens with the matrix and the key list, and the filters and grid are cleared.
				if (var_operacion == 3)
				{
					// Se verifica si el formulario que se quiere abrir esta por ahi abierto primero, si es asi lo pasa al frente y sale
					// en caso que no este abierto lo abre y arranca tal cual si no llegara ese atributo abiero
                    if (funciones_publicas.verifica_modulo_abierto_por_titulo_formulario(var_titulo_otra_operacion, "Debe finalizar la modificacion actual para poder hacer otra") != null)
					{
						return;
					}
					
					// codigo en caso que no este abierto
					lib_altas_modif obj_otro_programa = new lib_altas_modif(var_titulo_otra_operacion, var_matriz_campos, var_operacion, var_id_select, new string[] { "" }, new string[] { "" });
					// The new form becomes a child of the MDI form passed to the constructor.
					obj_otro_programa.MdiParent = obj_form_mdi;
					obj_otro_programa.Show();
					limpia_datos();
					obj_grilla_resultados.DataSource = null;
				}
				// Operation 4 rereads the selected rows with the same SELECT list and joins,
				// filtered only by key in ( list ), without the user's WHERE or ordering. Example:
				// "... where db..fac.id in ( 5, 9)".
				if (var_operacion == 4)
				{
					// Generando 1o. los datos que devolvera el set de registros para el programa donde llamo
					string sql;
					sql = "SET DATEFORMAT dmy use " + var_base_clave.Trim() + " " + "select " + var_campos_consulta.Trim() + " from " + var_tabla_clave.Trim() + " " + var_relacion_consulta;
					sql = sql + " where " + var_base_clave.Trim() + ".." + var_tabla_clave.Trim() + "." + var_campo_clave.Trim() + " in ( " + var_id_select + ")";
					SqlConnection conexion1;
					conexion1 = funciones_publicas.abre_sql(false, "", "");
					try
					{
						datatable_resultado = funciones_publicas.libcon1_a_datatable(conexion1, sql, true);
					}
					finally
					{
						// finally closes the connection even if the read throws; the exception
						// still leaves this handler.
						conexion1.Close();
					}
					// Set before closing so the caller can read both properties after the form has
					// closed.
					items_seleccionados = var_id_select;
					// Hace el close en formulario al exit
					if (var_clase_punto_funcion_ejecutar == string.Empty)
					{
						this.Close();
					}
					else
					{
						// Ejecutando por reflection la clase y el metodo recibidos con el formato clase.metodo
						try
						{
							// Takes pieces 0 and 1 of var_clase_punto_funcion_ejecutar from
							// getwordnum with "." as separator. It finds the class under the
							// namespace in Globales.var_detalle_sistema, creates it and calls the
							// method with the MDI form, the result table and the key list. The
							// form stays open and the grid is cleared; any error shows its
							// message.
							string v_nombre_clase = funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 0, ".").Trim();
							string v_metodo = funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 1, ".").Trim();
							Type v_type = Assembly.GetExecutingAssembly().GetType(Globales.var_detalle_sistema.Trim() + "." + v_nombre_clase);
							Object v_class = Activator.CreateInstance(v_type);
							var v_method = v_type.GetMethod(v_metodo);
							v_method.Invoke(v_class, new object[] { obj_form_mdi, datatable_resultado, var_id_select });
							obj_grilla_resultados.DataSource = null;
						}
						catch (System.Exception e1)
						{
							funciones_publicas.mensaje_error(e1.Message, "");
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Resets the filter control of every row whose column 20 is "S" to its empty state, then
	/// resets the radio groups.
	/// </summary>
	private void limpia_datos()
	{
		// Se limpian los datos del formulario
		for (int var_recorre_elemento_matriz = 0; var_recorre_elemento_matriz < var_cantidad_real_elementos_matriz; var_recorre_elemento_matriz++)
		{
			// Si es visible lo incluye
			if (var_matriz_campos[var_recorre_elemento_matriz, 20].ToUpper().Trim() == "S")
			{
				string v_base = var_matriz_campos[var_recorre_elemento_matriz, 0].Trim();
				string v_tabla = var_matriz_campos[var_recorre_elemento_matriz, 1].Trim();
				// cuadro de texto tipo C simple
				if (var_matriz_campos[var_recorre_elemento_matriz, 4].Trim() == "T" && var_matriz_campos[var_recorre_elemento_matriz, 6].Trim() == "C" && var_matriz_campos[var_recorre_elemento_matriz, 10].Trim() == string.Empty)
				{
					obj_rad_textbox[var_recorre_elemento_matriz].Text = "";
				}
				// cuadro de texto tipo C con MASCARA
				if (var_matriz_campos[var_recorre_elemento_matriz, 4].Trim() == "T" && var_matriz_campos[var_recorre_elemento_matriz, 6].Trim() == "C" && var_matriz_campos[var_recorre_elemento_matriz, 10].Trim() != string.Empty)
				{
					// Reassigning the mask from column 10 before Clear re-applies it to the
					// emptied box.
					obj_rad_mask_textbox[var_recorre_elemento_matriz].Mask = var_matriz_campos[var_recorre_elemento_matriz, 10].Trim();
					obj_rad_mask_textbox[var_recorre_elemento_matriz].Clear();
				}
				// cuadro de texto tipo numerico
				if (var_matriz_campos[var_recorre_elemento_matriz, 4].Trim() == "T" && var_matriz_campos[var_recorre_elemento_matriz, 6].Trim() == "I")
				{
					// "0" matches the no-filter rule in click_en_buscar.
					obj_rad_spin_editor[var_recorre_elemento_matriz].Text = "0";
				}
				// Si llega fecha corta o hora
				if (var_matriz_campos[var_recorre_elemento_matriz, 4].Trim() == "T" && var_matriz_campos[var_recorre_elemento_matriz, 6].Trim() == "D" || var_matriz_campos[var_recorre_elemento_matriz, 4].Trim() == "T" && var_matriz_campos[var_recorre_elemento_matriz, 6].Trim() == "T")
				{
					obj_rad_fecha[var_recorre_elemento_matriz].SetToNullValue();
				}
				// cuadro de dropdownlist
				if (var_matriz_campos[var_recorre_elemento_matriz, 4].Trim() == "C")
				{
					// Index 0 is the no-filter choice in click_en_buscar.
					obj_rad_dropdownlist[var_recorre_elemento_matriz].SelectedIndex = 0;
				}
			}
		}
		
		// Walks all 300 slots and skips nulls. Slots come in threes per boolean field: 0 Deshab.,
		// 1 Si, 2 No, then 3, 4, 5 for the next. Every multiple of 3 is checked and the rest
		// unchecked, which restores "Deshab." in each group. Slot 0 is also a multiple of 3 and
		// gets the same result.
		for (int var_recorre_elemento_matriz = 0; var_recorre_elemento_matriz < 300; var_recorre_elemento_matriz++)
		{
			// Reseteando los radio buttons creados
			if (obj_rad_radio_button[var_recorre_elemento_matriz] != null)
			{
				if (var_recorre_elemento_matriz == 0)
				{
					obj_rad_radio_button[var_recorre_elemento_matriz].IsChecked = true;
				}
				else
				{
					// Pongo cada prtimer 3 ya que son los que odigan disable y sus otras items quedan false
					if (var_recorre_elemento_matriz%3 == 0)
					{
						obj_rad_radio_button[var_recorre_elemento_matriz].IsChecked = true;
					}
					else
					{
						obj_rad_radio_button[var_recorre_elemento_matriz].IsChecked = false;
					}
				}
			}
		}
	}
}
}
