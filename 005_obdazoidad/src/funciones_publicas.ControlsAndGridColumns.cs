/*
 * Builds Telerik WinForms controls and grid columns with one shared setup, and returns each one
 * unattached so the caller can add it to a form. Each control factory places its control from
 * left/top coordinates and a width/height, applies the theme held in Globales.var_tema, and sets
 * the name and tab index. Several factories hook shared handlers (General_KeyDown,
 * General_KeyDown_RadDateTimePicker, the visual-item formatters), so keys and fonts behave the
 * same on every screen. Other helpers fill a checked drop-down from a SQL query or a DataTable,
 * set the thread culture and the window chrome of forms, and read or rewrite string entries of a
 * "data" resource. The grid and column factories produce read-only, fixed-layout grids whose
 * columns the caller must add.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Localization;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Localization;
namespace obdazoidad
{
public partial class funciones_publicas
{
	#region controles telerik
	/// <summary>
	/// Location is built as (par_izquierda, par_arriba), so the left offset is X and the top offset
	/// is Y; each control factory in this file takes its position arguments in this same order.
	/// </summary>
	public RadPictureBox crea_RadPictureBox(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, Image par_imagen, ContentAlignment par_ImageAlignment, RadImageLayout par_RadImageLayout)
	{
		RadPictureBox picturebox = new RadPictureBox();

		picturebox.Location = new Point(par_izquierda, par_arriba);
		picturebox.Size = new Size(par_ancho, par_alto);
		picturebox.ThemeName = Globales.var_tema;
		picturebox.Name = par_name;
		picturebox.TabIndex = par_tabindex;
		picturebox.ImeMode = ImeMode.Off;
		picturebox.AutoSize = false;
		picturebox.Image = par_imagen;
		picturebox.ImageAlignment = par_ImageAlignment;
		picturebox.ImageLayout = par_RadImageLayout;
		return picturebox;
	}
	/// <summary>
	/// Text is assigned only after Mask, MaskType and PromptChar, so the initial text meets the
	/// finished mask setup; PromptChar defaults to '_' and Multiline to false when the caller omits
	/// them.
	/// </summary>
	public RadMaskedEditBox crea_rad_mask_editbox(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, MaskType par_tipo_mascara, string par_mascara, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte, HorizontalAlignment par_alineacion, ImeMode par_imemode, bool par_multiline = false, char par_prompt_char = '_')
	{
		RadMaskedEditBox txt = new RadMaskedEditBox();

		txt.AutoSize = false;
		txt.Location = new Point(par_izquierda, par_arriba);
		txt.Size = new Size(par_ancho, par_alto);
		txt.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
		txt.ThemeName = Globales.var_tema;
		txt.TextAlign = par_alineacion;
		txt.Name = par_name;
		txt.TabIndex = par_tabindex;
		txt.Mask = par_mascara;
		txt.ImeMode = par_imemode;
		txt.Multiline = par_multiline;
		txt.MaskType = par_tipo_mascara;
		txt.PromptChar = par_prompt_char;
		txt.Text = par_texto;
		txt.KeyDown += new KeyEventHandler(General_KeyDown);//se toma afuera para ser usado en distintas pantallas
		return txt;
	}

	/// <summary>
	/// par_solo_fecha picks between a date-only picker and a date-and-time picker. The CustomFormat
	/// set just below is replaced in both branches. MinDate keeps values at or after 1 Jan 1900,
	/// and NullableValue starts as null so the picker shows NullText until a value is set.
	/// </summary>
	public RadDateTimePicker crea_Rad_DateTime_Picker(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte, bool par_solo_fecha)
	{
		RadDateTimePicker cal = new RadDateTimePicker();

		cal.Location = new Point(par_izquierda, par_arriba);
		cal.Size = new Size(par_ancho, par_alto);
		cal.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
		cal.ThemeName = Globales.var_tema;
		cal.Name = par_name;
		cal.TabIndex = par_tabindex;
		cal.ImeMode = ImeMode.Off;
		cal.AutoSize = false;
		cal.CustomFormat = "dd-MM-yyyy";
		cal.MinDate = new DateTime(1900, 01, 01);
		cal.TabStop = false;
		cal.NullableValue = null;
		cal.KeyDown += new KeyEventHandler(General_KeyDown_RadDateTimePicker);
		
		if (par_solo_fecha == true)
		{
			cal.Format = DateTimePickerFormat.Custom;
			cal.CustomFormat = "dd/MM/yyyy";
			// Blank or whitespace text leaves the value null. Any other text must match
			// "dd/MM/yyyy" exactly (two-digit day and month, four-digit year), or ParseExact
			// throws a FormatException that this method does not catch. A null par_texto fails at
			// Trim.
			if (par_texto.Trim() != string.Empty)
				cal.Value = DateTime.ParseExact(par_texto, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
			// The placeholder mirrors the slashes of the date format so an empty picker still
			// shows the field's shape.
			cal.NullText = "  /  /    ";
		}
		else
		{
			// In this branch the picker also opens a time picker inside its drop-down, which is
			// given a minimum size so that both parts fit.
			cal.Format = DateTimePickerFormat.Custom;
			cal.CustomFormat = "dd/MM/yyyy HH:mm:ss";
			((cal.DateTimePickerElement.CurrentBehavior as RadDateTimePickerCalendar)).ShowTimePicker = true;
			((cal.DateTimePickerElement.CurrentBehavior as RadDateTimePickerCalendar)).DropDownMinSize = new Size(330, 250);
			// The text here must match "dd/MM/yyyy HH:mm:ss" with a 24-hour clock. Blank text
			// leaves the value null, and any other shape throws.
			if (par_texto.Trim() != string.Empty)
				cal.Value = DateTime.ParseExact(par_texto, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			cal.NullText = "  /  /       :  :  ";
		}

		return cal;
	}

	/// <summary>
	/// The value is first taken from par_valor and then replaced by par_texto when that text is not
	/// blank. MinValue and MaxValue are assigned before Value so that the range is already set when
	/// the value arrives.
	/// </summary>
	public RadTimePicker crea_Rad_TimePicker(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte, DateTime par_min_value, DateTime par_max_value, int par_step, DateTime par_valor)
	{
		RadTimePicker time = new RadTimePicker();

		time.Location = new Point(par_izquierda, par_arriba);
		time.Size = new Size(par_ancho, par_alto);
		time.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
		time.ThemeName = Globales.var_tema;
		time.Name = par_name;
		time.TabIndex = par_tabindex;
		time.ImeMode = ImeMode.Off;
		time.AutoSize = false;
		time.TabStop = false;
		time.NullText = "";
		time.MinValue = par_min_value;
		time.MaxValue = par_max_value;
		time.Value = par_valor;
		time.Step = par_step;
		time.KeyDown += new KeyEventHandler(General_KeyDown_RadDateTimePicker);
		// par_texto must be exactly "HH:mm:ss", for example "14:05:00". A non-blank value in any
		// other form throws, and a null one fails at Trim.
		if (par_texto.Trim() != string.Empty)
			time.Value = DateTime.ParseExact(par_texto, "HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
		return time;
	}

	/// <summary>
	/// DropDownList style lets the user only pick existing items and not type free text. The open
	/// list is 300 pixels tall whatever the control's own height.
	/// </summary>
	public RadDropDownList crea_rad_dropdownlist(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte)
	{
		RadDropDownList lista = new RadDropDownList();

		lista.Location = new Point(par_izquierda, par_arriba);
		lista.Size = new Size(par_ancho, par_alto);
		lista.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
		lista.ThemeName = Globales.var_tema;
		lista.Name = par_name;
		lista.DropDownStyle = RadDropDownStyle.DropDownList;
		lista.TabIndex = par_tabindex;
		lista.ImeMode = ImeMode.Off;
		lista.AutoSize = false;
		lista.DropDownHeight = 300;
		// The handler casts the sender to RadDropDownList and copies its font onto each item, so
		// the items match the font passed in here.
		lista.VisualListItemFormatting += new VisualListItemFormattingEventHandler(ListElement_VisualItemFormatting);
		return lista;
	}
	/// <summary>
	/// par_alto_item sets the height of each row in the list, separately from the control's overall
	/// height.
	/// </summary>
	public RadListControl crea_Rad_ListControl(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte,int par_alto_item)
	{
		RadListControl lista = new RadListControl();
		lista.Name = par_name;
		lista.ThemeName = Globales.var_tema;
		lista.AutoSize = false;
		lista.TabIndex = par_tabindex;
		lista.Location = new Point(par_izquierda, par_arriba);
		lista.ListElement.ItemHeight = par_alto_item;
		lista.Size = new Size(par_ancho, par_alto);
		lista.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
		lista.ImeMode = ImeMode.Off;
		// The lambda captures this lista, so the formatter receives this control's font without
		// needing to look it up from the sender.
		lista.VisualItemFormatting += (sender, args) => radListControl1_VisualItemFormatting(sender, args, lista.Font);
		return lista;
	}
	public RadListView crea_Rad_ListView(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte,bool par_habilita_checkbox)
	{
		RadListView lista = new RadListView();
		lista.Name = par_name;
		lista.ThemeName = Globales.var_tema;
		lista.AutoSize = false;
		lista.TabIndex = par_tabindex;
		lista.Location = new Point(par_izquierda, par_arriba);
		lista.Size = new Size(par_ancho, par_alto);
		lista.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
		lista.ImeMode = ImeMode.Off;
		lista.ShowCheckBoxes = par_habilita_checkbox;
		return lista;

	}

	/// <summary>
	/// A selected item gets the given font, and any other item has its local font reset to the
	/// inherited one. Visual items are reused while scrolling, so without the reset a font set on
	/// one item would stay on whatever item later reuses that visual.
	/// </summary>
	void radListControl1_VisualItemFormatting(object sender, VisualItemFormattingEventArgs args, Font par_font)
	{
		if (args.VisualItem.Selected)
		{
			args.VisualItem.Font = par_font;
		}
		else
		{
			args.VisualItem.ResetValue(VisualElement.FontProperty, Telerik.WinControls.ValueResetFlags.Local);
		}
	}
	/// <summary>
	/// Same setup as crea_rad_dropdownlist but without the fixed drop-down height, and it also
	/// routes key presses to General_KeyDown.
	/// </summary>
	public RadCheckedDropDownList crea_Rad_Checked_DropDownList(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte)
	{
		RadCheckedDropDownList lista = new RadCheckedDropDownList();
		lista.Location = new Point(par_izquierda, par_arriba);
		lista.Size = new Size(par_ancho, par_alto);
		lista.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
		lista.ThemeName = Globales.var_tema;
		lista.Name = par_name;
		lista.DropDownStyle = RadDropDownStyle.DropDownList;
		lista.TabIndex = par_tabindex;
		lista.ImeMode = ImeMode.Off;
		lista.AutoSize = false;
		lista.VisualListItemFormatting += new VisualListItemFormattingEventHandler(ListElement_VisualItemFormatting);
		lista.KeyDown += new KeyEventHandler(General_KeyDown);
		return lista;
	}

	/// <summary>
	/// Fills the list from par_datatable when one is given, or otherwise by running par_consulta.
	/// Both paths read the code and detail fields by name and add items as (detail text, integer
	/// code). ValueMember and DisplayMember are set only after loading. Any exception, such as a
	/// missing field or a non-numeric code, is caught at the end and shown through mensaje_error,
	/// and the list may then be left partly filled.
	/// </summary>
	public void arma_datos_drop_rad_checked_downlist(RadCheckedDropDownList par_obj_dropdownlist, string par_campo_codigo, string par_campo_detalle, string par_consulta, DataTable par_datatable)
	{
		try
		{
			if (par_datatable == null)
			{
				SqlConnection conexion = abre_sql(false, "", "");
				SqlCommand cmd = new SqlCommand(par_consulta, conexion);
				SqlDataReader registro = cmd.ExecuteReader();
				try
				{
				// The old items are cleared only when the query returns rows, so an empty result
				// keeps whatever the list held before.
				if (registro.HasRows)
				{
					limpia_drop_downlist(par_obj_dropdownlist);
					while (registro.Read())
					{
						// The code is trimmed before conversion, so "  12 " becomes 12. A code
						// that is not an integer throws and stops the load at that row.
						int val = Convert.ToInt32(registro[par_campo_codigo].ToString().Trim());
						string det = registro[par_campo_detalle].ToString().Trim();
						par_obj_dropdownlist.Items.Add(new RadListDataItem(det, val));
					}
				}
				// Selecting the first item is attempted on the query path only. Failures, such as
				// on an empty list, are swallowed here rather than reported.
				try
				{
					par_obj_dropdownlist.SelectedIndex = 0;
				}
				catch
				{
				}
				}
				finally
				{
					// Closing the reader and the connection in finally releases both even when a
					// row fails to convert.
					registro.Close();
					conexion.Close();
				}
			}
			else
			{
				// The DataTable path always clears the list first and does not preselect an item.
				// An empty table leaves the list empty.
				limpia_drop_downlist(par_obj_dropdownlist);
				for (int i = 0; i < par_datatable.Rows.Count; i++)
				{
					int val = Convert.ToInt32(par_datatable.Rows[i][par_campo_codigo].ToString().Trim());
					string det = par_datatable.Rows[i][par_campo_detalle].ToString().Trim();
					par_obj_dropdownlist.Items.Add(new RadListDataItem(det, val));
				}
			}
			par_obj_dropdownlist.ValueMember = par_campo_codigo;
			par_obj_dropdownlist.DisplayMember = par_campo_detalle;
		}
		catch (Exception ex)
		{
			mensaje_error(ex.Message, "");
		}
	}
	/// <summary>
	/// Items take the font of whichever list raised the event.
	/// </summary>
	void ListElement_VisualItemFormatting(object sender, VisualItemFormattingEventArgs args)
	{
		args.VisualItem.Font = ((RadDropDownList)sender).Font;
	}
	
	/// <summary>
	/// Sets up the main window: the culture is changed only for the calling thread, and the form
	/// becomes an MDI container centered on its parent, with a fixed border, no maximize button and
	/// a solid white title bar.
	/// </summary>
	public void propiedades_generales_formulario_principal(RadForm par_obj_form, Icon par_icono)
	{
		var culture = new CultureInfo("es-ar");
		// Because the short date pattern carries the time and the long time pattern is empty,
		// dates formatted with this culture show date and time in one "dd/MM/yyyy HH:mm:ss"
		// pattern.
		culture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy HH:mm:ss";
		culture.DateTimeFormat.LongTimePattern = "";
		Thread.CurrentThread.CurrentCulture = culture;

		// The culture built above is writable, so these edits change it in place: numbers then use
		// "." for decimals and "," for groups, so 1234.5 is formatted as "1,234.5".
		Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
		Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
		Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek = DayOfWeek.Sunday;
		par_obj_form.MaximizeBox = false;
		par_obj_form.FormBorderStyle = FormBorderStyle.FixedSingle;
		par_obj_form.AutoSize = false;
		par_obj_form.FormElement.TitleBar.Font = new Font("Arial", 10f, FontStyle.Bold);
		par_obj_form.FormElement.TitleBar.ForeColor = Color.Black;
		par_obj_form.Icon = par_icono;
		par_obj_form.IsMdiContainer = true;
		par_obj_form.ThemeName = Globales.var_tema;
		par_obj_form.FormElement.TitleBar.FillPrimitive.GradientStyle = GradientStyles.Solid;
		par_obj_form.FormElement.TitleBar.FillPrimitive.BackColor = Color.White;
		par_obj_form.FormElement.TitleBar.TitlePrimitive.ForeColor = Color.Black;
		// The width comes from the form at the moment of the call, and the height of the title bar
		// is at least 25.
		par_obj_form.FormElement.TitleBar.MinSize = new Size(par_obj_form.Width, 25);
		par_obj_form.FormElement.TitleBar.Font = new Font("Arial", 10f, FontStyle.Bold);
		par_obj_form.FormElement.TitleBar.TitlePrimitive.StretchHorizontally = false;
		par_obj_form.FormElement.TitleBar.TitlePrimitive.TextAlignment = ContentAlignment.MiddleLeft;
		par_obj_form.WindowState = System.Windows.Forms.FormWindowState.Normal;
		par_obj_form.StartPosition = FormStartPosition.CenterParent;

	}
	/// <summary>
	/// Version for secondary forms: the same thread culture and number separators, but with no
	/// minimize or maximize button, no MDI container, no change to the first day of the week, and a
	/// position centered on the screen.
	/// </summary>
	public void propiedades_generales_formulario(RadForm par_obj_form, Icon par_icono)
	{
		var culture = new CultureInfo("es-ar");
		culture.DateTimeFormat.ShortDatePattern = "dd/MM/yyyy HH:mm:ss";
		culture.DateTimeFormat.LongTimePattern = "";
		Thread.CurrentThread.CurrentCulture = culture;

		Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator = ".";
		Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = ",";
		par_obj_form.MaximizeBox = false;
		par_obj_form.MinimizeBox = false;
		par_obj_form.WindowState = System.Windows.Forms.FormWindowState.Normal;

		par_obj_form.StartPosition = FormStartPosition.CenterScreen;

		par_obj_form.FormBorderStyle = FormBorderStyle.FixedSingle;
		par_obj_form.AutoSize = false;
		par_obj_form.FormElement.TitleBar.Font = new Font("Arial", 10f, FontStyle.Bold);
		par_obj_form.FormElement.TitleBar.ForeColor = Color.Black;
		par_obj_form.AutoSize = false;
		par_obj_form.Icon = par_icono;
		par_obj_form.ThemeName = Globales.var_tema;
		par_obj_form.FormElement.TitleBar.FillPrimitive.GradientStyle = GradientStyles.Solid;
		par_obj_form.FormElement.TitleBar.FillPrimitive.BackColor = Color.White;
		par_obj_form.FormElement.TitleBar.TitlePrimitive.ForeColor = Color.Black;
	}
	/// <summary>
	/// Looks up par_key in the "&lt;assembly name&gt;.data" resource embedded in the running
	/// assembly. A missing key returns null from GetString, while a failure to load the resource is
	/// shown as an error and returns an empty string.
	/// </summary>
	public string lee_recursos(string par_key)
	{
		string nombre_assembly = Assembly.GetExecutingAssembly().GetName().Name;
		string str_retorna = "";
		try
		{
			//para ver el proyecto;  muestra el nombre de la clase base ej.: "proyecto.Properties.Resources"
			ResourceManager resourceManager = new ResourceManager(nombre_assembly.Trim() + ".data", Assembly.GetExecutingAssembly());
			str_retorna = resourceManager.GetString(par_key);
		}
		catch (Exception ex)
		{
			mensaje_error(ex.Message, "");
			str_retorna = String.Empty;
		}
		return str_retorna;
	}
	 /// <summary>
	 /// Rewrites data.resx two folders above the current directory's parent, for example the file
	 /// in \app when running in \app\bin\Debug. Every node is read, the one named par_key is
	 /// dropped by an ordinal (case-sensitive) match, and the file is rewritten with the rest plus
	 /// the new value, so the same call both adds and updates. Exceptions are not caught here.
	 /// </summary>
	 public void actualiza_recursos(string par_key, string par_valor)
	 {
		string resource = Directory.GetParent(Directory.GetCurrentDirectory()).Parent.FullName.Trim() + "\\data.resx";
		// The nodes are read before the writer opens the file, which Mono opens at once.
		var nodes = new System.Collections.Generic.List<ResXDataNode>();
		using ( ResXResourceReader reader = new ResXResourceReader(resource) { UseResXDataNodes = true } )
		{
			foreach (System.Collections.DictionaryEntry entry in reader )
			{
			    var node = entry.Value as ResXDataNode;
			    // Entries that are not ResXDataNode objects are skipped, so they are not written
			    // back.
			    if (node == null) continue;

				//remove entry
				if ( String.CompareOrdinal( par_key, node.Name ) == 0 )
					continue;

				nodes.Add(node);
			}
		}
		ResXResourceWriter writer = new ResXResourceWriter(resource);
		foreach (ResXDataNode node in nodes)
			writer.AddResource(node);
		// The new entry is written last, so an updated key moves to the end of the file.
		writer.AddResource(new ResXDataNode(par_key, par_valor));
		writer.Generate();
		writer.Close();
	 }
	#endregion
	#region radgridview
	/// <summary>
	/// The grid edits only when code starts editing, selects full rows, and gives users no add,
	/// delete, grouping, filtering, sorting, resizing or reordering. Columns are not generated
	/// automatically, so the caller must add them, for example with the column factories below.
	/// </summary>
	public RadGridView crea_radgridview(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda)
	{
		RadGridView rd_grid_view = new RadGridView();
		rd_grid_view.AutoSize = false;
		rd_grid_view.Location = new Point(par_izquierda, par_arriba);
		rd_grid_view.Size = new Size(par_ancho, par_alto);
		rd_grid_view.ThemeName = Globales.var_tema;
		rd_grid_view.Name = par_name;
		rd_grid_view.TabIndex = par_tabindex;
		rd_grid_view.ShowRowHeaderColumn = false;
		rd_grid_view.BeginEditMode = Telerik.WinControls.RadGridViewBeginEditMode.BeginEditProgrammatically;
		rd_grid_view.EnableHotTracking = false;
		rd_grid_view.SelectionMode = GridViewSelectionMode.FullRowSelect;
		rd_grid_view.ShowNoDataText = false;
		rd_grid_view.AllowAddNewRow = false;
		rd_grid_view.EnableGrouping = false;
		rd_grid_view.EnableFiltering = false;
		rd_grid_view.EnableSorting = false;
		rd_grid_view.AllowAutoSizeColumns = false;
		rd_grid_view.AutoSize = false;
		rd_grid_view.AllowRowResize = false;
		rd_grid_view.AllowColumnResize = false;
		rd_grid_view.AllowColumnReorder = false;
		rd_grid_view.ShowColumnHeaders = true;
		rd_grid_view.AutoGenerateColumns = false;
		rd_grid_view.AutoGenerateHierarchy = false;
		rd_grid_view.MasterTemplate.Caption = null;
		rd_grid_view.MasterTemplate.CurrentColumn = null;
		rd_grid_view.MasterTemplate.CurrentRow = null;
		rd_grid_view.MasterTemplate.VirtualMode = false;
		rd_grid_view.MasterTemplate.ShowColumnHeaders = true;
		rd_grid_view.MasterTemplate.AutoGenerateColumns = false;
		rd_grid_view.MasterTemplate.AllowDeleteRow = false;
		rd_grid_view.MasterView.TableSearchRow.ShowCloseButton = false;
		//localizacion
		LocalizationProvider<RadGridLocalizationProvider>.CurrentProvider = new Mi_español_Localization_Provider();
		// The localization provider is static, so assigning it here affects every RadGridView in
		// the process and is done again on each call.
		return rd_grid_view;
	}
	/// <summary>
	/// FieldName binds the column to the data field of that name. The column is read-only and
	/// cannot be resized, so par_ancho is its final width.
	/// </summary>
	public GridViewTextBoxColumn crea_gridviewtextboxcolumn(string par_name, ContentAlignment text_alignment, string par_header_text, string par_fieldname, ContentAlignment par_header_alignment, int par_ancho)
	{
		GridViewTextBoxColumn textColumn = new GridViewTextBoxColumn();
		textColumn.Name = par_name;
		textColumn.HeaderText = par_header_text;
		textColumn.FieldName = par_fieldname;
		textColumn.HeaderTextAlignment = par_header_alignment;
		textColumn.Width = par_ancho;
		textColumn.TextAlignment = text_alignment;
		textColumn.AllowResize = false;
		textColumn.ReadOnly = true;
		return textColumn;


	}
	/// <summary>
	/// par_cant_decimales, the thousands-separator flag and par_format_string all shape how numbers
	/// appear. The spin buttons stay hidden unless par_mostrar_botones_arriba_abajo is true, and
	/// the column is read-only with a fixed width.
	/// </summary>
	public GridViewDecimalColumn crea_gridviewdecimalcolumn(string par_name, ContentAlignment text_alignment, string par_header_text, string par_fieldname, ContentAlignment par_header_alignment, int par_ancho, int par_cant_decimales, bool par_habilita_deshabilita_separador_miles, string par_format_string, bool par_mostrar_botones_arriba_abajo = false)
	{
		GridViewDecimalColumn col = new GridViewDecimalColumn();
		col.Name = par_name;
		col.HeaderText = par_header_text;
		col.FieldName = par_fieldname;
		col.HeaderTextAlignment = par_header_alignment;
		col.Width = par_ancho;
		col.TextAlignment = text_alignment;
		col.DecimalPlaces = par_cant_decimales;
		col.ShowUpDownButtons = par_mostrar_botones_arriba_abajo;
		col.ThousandsSeparator = par_habilita_deshabilita_separador_miles;
		col.FormatString = par_format_string;
		col.AllowResize = false;
		col.ReadOnly = true;
		return col;
	}
	/// <summary>
	/// Same pattern as the decimal column, with only a format string controlling display; read-only
	/// and fixed in width.
	/// </summary>
	public GridViewCalculatorColumn crea_GridViewCalculatorColumnn(string par_name, ContentAlignment text_alignment, string par_header_text, string par_fieldname, ContentAlignment par_header_alignment, int par_ancho, string par_format_string)
	{
		GridViewCalculatorColumn calcColumn2 = new GridViewCalculatorColumn();
		calcColumn2.Name = par_name;
		calcColumn2.HeaderText = par_header_text;
		calcColumn2.FieldName = par_fieldname;
		calcColumn2.HeaderTextAlignment = par_header_alignment;
		calcColumn2.Width = par_ancho;
		calcColumn2.TextAlignment = text_alignment;
		calcColumn2.FormatString = par_format_string;
		calcColumn2.AllowResize = false;
		calcColumn2.ReadOnly = true;
		return calcColumn2;
	}


	#endregion	
}
}
