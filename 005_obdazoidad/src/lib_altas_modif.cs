/*
 * Builds a data-entry form at run time from a string matrix that describes one table's fields,
 * then writes what the user enters back as an INSERT (operation 1) or as an UPDATE of one row
 * (operation 3). The constructor copies the matrix and counts its filled rows. It finds the key
 * column, creates a label and one Telerik control for each visible row, and sizes the form from
 * the stacked rows. A matrix row's index is also its index into every control array and into
 * var_valores, so all methods address a field by the same number. When the form is shown it
 * preselects combo values or loads the record to modify; Aceptar validates the fields, fills
 * var_valores and runs the SQL, and rows can name class_altas_modif_cons methods that are invoked
 * by reflection with the operation and the id.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;

using System.Reflection;

using Telerik.WinControls.UI;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Telerik.WinControls;


namespace obdazoidad
{
/// <summary>
/// Form whose whole layout comes from the matrix given to its constructor; it has no
/// designer-placed fields.
/// </summary>
public class lib_altas_modif : Telerik.WinControls.UI.RadForm
{
    /// <summary>
    /// Helper used to create every control and panel, open connections, run SQL and show messages.
    /// </summary>
    funciones_publicas funciones_publicas;
    /// <summary>
    /// Instance created in the constructor; the reflection handlers below make their own instances
    /// instead of using this one.
    /// </summary>
    class_altas_modif_cons class_altas_modif_cons;


    /// <summary>
    /// First editable control created, whichever creator runs first; evento_shown focuses it in
    /// modify mode after the record is loaded.
    /// </summary>
    Control obj_primer_objeto;

    RadScrollablePanel obj_panel_principal;
    RadPanel obj_panel_botones;
    /// <summary>
    /// Each control array has 100 slots indexed by matrix row, and only the slot that matches a
    /// row's control kind is filled. Other methods test these slots for null to learn which kind of
    /// control a row has.
    /// </summary>
    RadLabel[] obj_rad_label;
    RadTextBox[] obj_rad_textbox;
    RadDropDownList[] obj_rad_dropdownlist;
    RadCheckBox[] obj_rad_checkbox;
    RadMaskedEditBox[] obj_rad_mask_textbox;
    RadDateTimePicker[] obj_rad_fecha;
    RadButton[] obj_rad_button_limpia_fecha;
    RadSpinEditor[] obj_rad_spin_editor;

    /// <summary>
    /// Fixed at 100 rows by 25 columns. Columns read here: 0 database, 1 table, 2 column name, 3
    /// label text, 4 control kind (T, P, C, B), 5 key flag S, 6 data type (C, I, F, D, T), 7 and 8
    /// minimum and maximum, 9 maximum length, 10 mask or decimal count, 11 initial value, 12 and 22
    /// method names for validation, 13 to 16 combo settings, 17 row mode, 18 validator flag S, 19
    /// clear-after-save flag S, 23 method run on change, 24 control width.
    /// </summary>
    string[,] var_matriz_campos; //guarda la matriz pasada por parametro
    /// <summary>
    /// One SQL literal per row, with its quotes included. Each creator sets a default, and
    /// valida_campos_vacios overwrites it with the entered value before saving.
    /// </summary>
    string[] var_valores; //guarda los valores a insertar

    //los siguientes arreglos se usan para poder ingresar datos que no se reciben en ningun
    //control pero que deben guardarse en la tabla
    string[] var_nombres_campos_adiciones_guardar;
    /// <summary>
    /// Parallel to the names array above, with the same index for each field. These values are
    /// pasted into the INSERT verbatim, so each must already be a complete SQL literal.
    /// </summary>
    string[] var_valores_campos_adiciones_guardar;

    /// <summary>
    /// The three key fields are filled by localiza_datos_clave from the first row whose column 5 is
    /// S; they stay empty when no row is marked.
    /// </summary>
    string var_base_clave;  //para recibir la base dela tabla principal
    string var_tabla_clave; //para recibir el nombre de la tabla principal
    string var_campo_clave; //para recibir el campo llave de la tabla principal
    /// <summary>
    /// Number of leading matrix rows whose column 0 is not null; every row loop stops here.
    /// </summary>
    int var_cantidad_real_elementos_matriz; //variable que guarda el numero real de elementos ingresados en el arreglo

    /// <summary>
    /// Starts at 10 and grows by 26 for each row that gets controls; its final value sets the form
    /// and panel heights.
    /// </summary>
    int var_arriba; //para posicionar los objetos
    /// <summary>
    /// Shared counter that gives labels, controls, date buttons and Aceptar increasing tab indexes
    /// in creation order.
    /// </summary>
    int var_tabindex;
    /// <summary>
    /// Widest column-24 width seen so far; checkboxes and date pickers use fixed widths and never
    /// change it.
    /// </summary>
    int var_ancho_formulario;
    int var_operacion; //guarda la operacion que se esta realizando 1-ingresar 3-modificar
    /// <summary>
    /// Being static, this value is shared by every instance of the form. It is passed to each
    /// reflected method and used in the modify WHERE clause.
    /// </summary>
    public static string var_id_modificar = "";

    /// <summary>
    /// Container for designer components; nothing in this class assigns it, so Dispose only
    /// disposes it if something else does.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The matrix is copied flat into the 100 by 25 member, so it must have exactly 25 columns for
    /// rows to line up, and no more than 100 rows or the copy throws. Only the leading rows with a
    /// non-null column 0 are used. The row count must be computed before localiza_datos_clave and
    /// arma_objetos, and arma_objetos must run before ajusta_ancho_alto_formulario, because the
    /// sizes come from the values it accumulates.
    /// </summary>
    public lib_altas_modif(string par_titulo, string[,] par_matriz_campos, int par_operacion, string par_id_modificar, string[] par_nombres_campos_adiciones_guardar = null, string[] par_valores_campos_adiciones_guardar = null)
    {
        InitializeComponent();

        this.funciones_publicas = new funciones_publicas();
        this.class_altas_modif_cons = new class_altas_modif_cons();

        obj_rad_label = new RadLabel[100];
        obj_rad_textbox = new RadTextBox[100];
        obj_rad_dropdownlist = new RadDropDownList[100];
        obj_rad_checkbox = new RadCheckBox[100];
        obj_rad_mask_textbox = new RadMaskedEditBox[100];
        obj_rad_fecha = new RadDateTimePicker[100];
        obj_rad_button_limpia_fecha = new RadButton[100];
        obj_rad_spin_editor = new RadSpinEditor[100];
        var_matriz_campos = new string[100, 25];
        var_valores = new string[100];
        var_nombres_campos_adiciones_guardar = new string[100];
        var_valores_campos_adiciones_guardar = new string[100];
        var_base_clave = "";
        var_tabla_clave = "";
        var_campo_clave = "";
        var_cantidad_real_elementos_matriz = 0;
        var_arriba = 10;
        var_tabindex = 0;
        var_ancho_formulario = 0;
        var_operacion = 0;

        this.Name = "lib_altas_modif";
        this.Text = par_titulo.Trim();
        // Temporary size only; ajusta_ancho_alto_formulario replaces width and height once the
        // rows are built.
        this.Size = new Size(1024, 2000);
        // Preselecting combos and loading the record wait for Shown, after every control exists.
        this.Shown += evento_shown;
        this.funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);

        //copiamos la matriz recibida en el constructor en la matriz miembro previamente redimensionada
        Array.Copy(par_matriz_campos, var_matriz_campos, par_matriz_campos.Length);

        // Optional extra columns that have no control; each array is copied into a 100-slot array,
        // and the first null name marks the end of the list.
        if (par_nombres_campos_adiciones_guardar != null) { Array.Copy(par_nombres_campos_adiciones_guardar, var_nombres_campos_adiciones_guardar, par_nombres_campos_adiciones_guardar.Length); }
        if (par_valores_campos_adiciones_guardar != null) { Array.Copy(par_valores_campos_adiciones_guardar, var_valores_campos_adiciones_guardar, par_valores_campos_adiciones_guardar.Length); }

        var_operacion = par_operacion;
        // Set before the controls are built, so the change handlers always pass the current id.
        var_id_modificar = par_id_modificar;

        //calculamos la cantidad de elementos utiles precargados en el arreglo recibido como parametro
        var_cantidad_real_elementos_matriz = cantidad_elementos_utiles_matriz(var_matriz_campos);

        // Loops here and later rely on var_cantidad_real_elementos_matriz, which was just
        // computed; sizing comes last because it uses var_arriba and var_ancho_formulario as left
        // by arma_objetos.
        localiza_datos_clave();
        arma_objetos();
        ajusta_ancho_alto_formulario();

        // Re-centred again in evento_shown for modify mode, after the record has been loaded.
        this.CenterToParent();
    }

    void arma_objetos()
    {
        crea_paneles();

        for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
        {
            // Insert branch: mode is not I, V or X.
            if (var_matriz_campos[a, 17].ToUpper().Trim() != "I" && var_matriz_campos[a, 17].ToUpper().Trim() != "V" && var_matriz_campos[a, 17].ToUpper().Trim() != "X" && var_operacion == 1) {
                crea_labels(a);

                // T and P rows are text-like; column 6 picks the editor, and a C row with an empty
                // column 10 gets a plain text box, otherwise a masked box.
                if (var_matriz_campos[a, 4].ToUpper().Trim() == "T" || var_matriz_campos[a, 4].ToUpper().Trim() == "P") {
                    if (var_matriz_campos[a, 6].ToUpper().Trim() == "C") {
                        if (var_matriz_campos[a, 10].ToUpper().Trim() == "") { crea_textos_comunes(a); }
                        else { crea_textos_con_mascara(a); };
                    }
                    if (var_matriz_campos[a, 6].ToUpper().Trim() == "I") { crea_textos_numericos(a); }
                    if (var_matriz_campos[a, 6].ToUpper().Trim() == "D") { crea_textos_fecha(a); }
                    if (var_matriz_campos[a, 6].ToUpper().Trim() == "T") { crea_textos_fecha_hora(a); }
                }
                // C builds a combo and B a checkbox, whatever column 6 says.
                if (var_matriz_campos[a, 4].ToUpper().Trim() == "C") { crea_dropdownlists(a); }
                if (var_matriz_campos[a, 4].ToUpper().Trim() == "B") { crea_checkbox(a); }
                // Every built row moves the next one down by 26 pixels; with three rows var_arriba
                // goes from 10 to 88.
                var_arriba = var_arriba + 26;
            }

            if (var_matriz_campos[a, 17].ToUpper().Trim() != "I" && var_matriz_campos[a, 17].ToUpper().Trim() != "V" && var_operacion == 3) {
                crea_labels(a);

                if (var_matriz_campos[a, 4].ToUpper().Trim() == "T" || var_matriz_campos[a, 4].ToUpper().Trim() == "P") {
                    if (var_matriz_campos[a, 6].ToUpper().Trim() == "C") {
                        if (var_matriz_campos[a, 10].ToUpper().Trim() == "") { crea_textos_comunes(a); }
                        else { crea_textos_con_mascara(a); };
                    }
                    // In this branch F is also treated as a number and gets a spin editor.
                    if (var_matriz_campos[a, 6].ToUpper().Trim() == "I" || var_matriz_campos[a, 6].ToUpper().Trim() == "F") { crea_textos_numericos(a); }
                    if (var_matriz_campos[a, 6].ToUpper().Trim() == "D") { crea_textos_fecha(a); }
                    if (var_matriz_campos[a, 6].ToUpper().Trim() == "T") { crea_textos_fecha_hora(a); }
                }
                if (var_matriz_campos[a, 4].ToUpper().Trim() == "C") { crea_dropdownlists(a); }
                if (var_matriz_campos[a, 4].ToUpper().Trim() == "B") { crea_checkbox(a); }
                var_arriba = var_arriba + 26;
            }
        }

        // Added after all rows so the button takes the highest tab index.
        crea_botones();
    }

    /// <summary>
    /// Names the label from column 14 for combos and column 2 otherwise, and shows column 3 as its
    /// text. The label uses the current tab index and then increments it, so the control created
    /// next gets the following number.
    /// </summary>
    void crea_labels(int par_nro_elemento)
    {
        string var_nombre_label = "";

        if (var_matriz_campos[par_nro_elemento, 4].ToUpper().Trim() == "C") { var_nombre_label = "lbl_" + var_matriz_campos[par_nro_elemento, 14].Trim(); }
        else { var_nombre_label = "lbl_" + var_matriz_campos[par_nro_elemento, 2].Trim(); }

        string var_texto = var_matriz_campos[par_nro_elemento, 3].Trim();

        obj_rad_label[par_nro_elemento] = funciones_publicas.crea_rad_label(var_nombre_label, var_tabindex, 180, 24, var_arriba, 5, var_texto, "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
        // Transparent, so the label shows the panel background behind it.
        obj_rad_label[par_nro_elemento].BackColor = Color.Transparent;
        var_tabindex++;

        obj_panel_principal.Controls.Add(obj_rad_label[par_nro_elemento]);
    }

    /// <summary>
    /// Plain text box for T or P rows of type C with no mask. Column 9 sets the maximum length (0
    /// when empty) and column 11 the initial text. Column 24 must hold an integer width, or
    /// Convert.ToInt32 throws and the form is not built.
    /// </summary>
    void crea_textos_comunes(int par_nro_elemento)
    {
        //funcion que asigna y crea el control de textos comunes al formulario
        var_tabindex++;
        int var_largo_maximo = 0;
        string var_valor_original = "";

        string var_nombre_texto = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();

        if (var_matriz_campos[par_nro_elemento, 9] != null) { if (var_matriz_campos[par_nro_elemento, 9] != "") { var_largo_maximo = System.Convert.ToInt32(var_matriz_campos[par_nro_elemento, 9]); } }
        if (var_matriz_campos[par_nro_elemento, 11] != null) { if (var_matriz_campos[par_nro_elemento, 11] != "") { var_valor_original = var_matriz_campos[par_nro_elemento, 11].Trim(); } }

        int var_ancho_control = System.Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
        // Tracks the widest control so ajusta_ancho_alto_formulario can size the form to fit it.
        if (var_ancho_formulario < var_ancho_control) { var_ancho_formulario = var_ancho_control; }
        obj_rad_textbox[par_nro_elemento] = funciones_publicas.crea_rad_textbox(var_nombre_texto, var_tabindex, var_ancho_control, 24, var_arriba, 190, var_valor_original, var_largo_maximo, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Left);

        string var_funcion_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
        if (var_funcion_ejecutar_al_seleccionar != string.Empty) {
            // The method name from column 23 is captured in the closure and runs when the box
            // loses focus, not on each keystroke.
            obj_rad_textbox[par_nro_elemento].LostFocus += delegate (object s, EventArgs e) { txt_textChanged(s, e, var_funcion_ejecutar_al_seleccionar); };
        }

        // A P row is the same text box with its input masked by asterisks.
        if (var_matriz_campos[par_nro_elemento, 4].ToUpper().Trim() == "P") { obj_rad_textbox[par_nro_elemento].PasswordChar = '*'; }

        // Rows in mode N or X are shown but cannot be edited.
        if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N" || var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "X") { obj_rad_textbox[par_nro_elemento].Enabled = false; }

        obj_panel_principal.Controls.Add(obj_rad_textbox[par_nro_elemento]);

        // Only the first control created across all rows is kept for focusing.
        if (obj_primer_objeto is null) { obj_primer_objeto = obj_rad_textbox[par_nro_elemento]; }

        //guardamos el valor en el arreglo tipo string, de donde tomara los valores para guardar en el evento button_click
        var_valores[par_nro_elemento] = "''";
    }

    /// <summary>
    /// Spin editor for numeric rows. Columns 7, 8, 10 and 11 give minimum, maximum, decimal count
    /// and initial value, and each defaults to 0 when empty, so a row with no column 8 gets a
    /// maximum of 0. Thousands grouping is always off here. The default literal is 0 without
    /// quotes.
    /// </summary>
    void crea_textos_numericos(int par_nro_elemento)
    {
        //funcion que asigna y crea el control de textos numericos al formulario
        var_tabindex++;

        string var_nombre_texto = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
        decimal var_valor_minimo = 0, var_valor_maximo = 0, var_valor_original = 0;

        int var_cant_decimales = 0;
        bool var_agrupa_mil = false;


        if (var_matriz_campos[par_nro_elemento, 7] != null) { if (var_matriz_campos[par_nro_elemento, 7] != "") { var_valor_minimo = Convert.ToDecimal(var_matriz_campos[par_nro_elemento, 7]); } }
        if (var_matriz_campos[par_nro_elemento, 8] != null) { if (var_matriz_campos[par_nro_elemento, 8] != "") { var_valor_maximo = Convert.ToDecimal(var_matriz_campos[par_nro_elemento, 8]); } }
        if (var_matriz_campos[par_nro_elemento, 10] != null) { if (var_matriz_campos[par_nro_elemento, 10] != "") { var_cant_decimales = Convert.ToInt32(var_matriz_campos[par_nro_elemento, 10].Trim()); } }
        if (var_matriz_campos[par_nro_elemento, 11] != null) { if (var_matriz_campos[par_nro_elemento, 11] != "") { var_valor_original = Convert.ToDecimal(var_matriz_campos[par_nro_elemento, 11].Trim()); } }

        int var_ancho_control = System.Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
        if (var_ancho_formulario < var_ancho_control) { var_ancho_formulario = var_ancho_control; }
        // Right-aligned numeric editor; column 10 here means decimal places, not a mask.
        obj_rad_spin_editor[par_nro_elemento] = funciones_publicas.crea_rad_spineditor(var_nombre_texto, var_tabindex, var_ancho_control, 24, var_arriba, 190, var_valor_original, var_valor_minimo, var_valor_maximo, var_cant_decimales, "Arial", 10, FontStyle.Regular, var_agrupa_mil, HorizontalAlignment.Right);

        string var_funcion_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
        if (var_funcion_ejecutar_al_seleccionar != string.Empty) {
            // Runs the column-23 method when the editor loses focus, with the same contract as the
            // text box handler.
            obj_rad_spin_editor[par_nro_elemento].LostFocus += delegate (object s, EventArgs e) { txt_textChanged(s, e, var_funcion_ejecutar_al_seleccionar); };
        }

        if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N" || var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "X") { obj_rad_spin_editor[par_nro_elemento].Enabled = false; }

        obj_panel_principal.Controls.Add(obj_rad_spin_editor[par_nro_elemento]);

        if (obj_primer_objeto is null) { obj_primer_objeto = obj_rad_spin_editor[par_nro_elemento]; }

        //guardamos el valor en el arreglo tipo string, de donde tomara los valores para guardar en el evento button_click
        var_valores[par_nro_elemento] = "0";
    }

    /// <summary>
    /// Masked text box for type C rows whose column 10 holds a standard mask; the mask text is used
    /// exactly as given. Like the plain box, it starts empty unless column 11 has a value, and its
    /// default literal is an empty SQL string.
    /// </summary>
    void crea_textos_con_mascara(int par_nro_elemento)
    {
        //funcion que asigna y crea el control de textos con mascara al formulario
        var_tabindex++;

        string var_nombre_texto = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
        string var_valor_original = "";
        string var_mascara = var_matriz_campos[par_nro_elemento, 10].Trim();

        if (var_matriz_campos[par_nro_elemento, 11] != null) { if (var_matriz_campos[par_nro_elemento, 11] != "") { var_valor_original = var_matriz_campos[par_nro_elemento, 11].Trim(); } }

        int var_ancho_control = System.Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
        if (var_ancho_formulario < var_ancho_control) { var_ancho_formulario = var_ancho_control; }

        obj_rad_mask_textbox[par_nro_elemento] = funciones_publicas.crea_rad_mask_editbox(var_nombre_texto, var_tabindex, var_ancho_control, 24, var_arriba, 190, var_valor_original, MaskType.Standard, var_mascara, "Arial", 10, FontStyle.Regular, HorizontalAlignment.Right, ImeMode.Off);
        // Prompt and literal characters stay part of the text that validation and saving later
        // read.
        obj_rad_mask_textbox[par_nro_elemento].TextMaskFormat = MaskFormat.IncludePromptAndLiterals;
        obj_rad_mask_textbox[par_nro_elemento].NullText = "";

        string var_funcion_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
        if (var_funcion_ejecutar_al_seleccionar != string.Empty) {
            obj_rad_mask_textbox[par_nro_elemento].LostFocus += delegate (object s, EventArgs e) { txt_textChanged(s, e, var_funcion_ejecutar_al_seleccionar); };
        }

        if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N" || var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "X") { obj_rad_mask_textbox[par_nro_elemento].Enabled = false; }

        obj_panel_principal.Controls.Add(obj_rad_mask_textbox[par_nro_elemento]);

        if (obj_primer_objeto is null) { obj_primer_objeto = obj_rad_mask_textbox[par_nro_elemento]; }
        //guardamos el valor en el arreglo tipo string, de donde tomara los valores para guardar en el evento button_click
        var_valores[par_nro_elemento] = "''";
    }

    /// <summary>
    /// Date picker of fixed width 100. Columns 7 and 8 must use dd/MM/yyyy, for example 31/12/2030,
    /// or ParseExact throws. Its default literal is the 01/01/1900 date; the same text is read back
    /// as empty in consulta_datos_modificar, and valor_control_guardar falls back to it when the
    /// picker is blank.
    /// </summary>
    void crea_textos_fecha(int par_nro_elemento)
    {
        //funcion que asigna y crea el control de tipo fecha al formulario
        var_tabindex++;

        string var_nombre_texto = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
        string var_dtp_min_date = "", var_dtp_max_date = "", var_valor_original = "";

        if (var_matriz_campos[par_nro_elemento, 7] != null) { if (var_matriz_campos[par_nro_elemento, 7] != "") { var_dtp_min_date = var_matriz_campos[par_nro_elemento, 7]; } }
        if (var_matriz_campos[par_nro_elemento, 8] != null) { if (var_matriz_campos[par_nro_elemento, 8] != "") { var_dtp_max_date = var_matriz_campos[par_nro_elemento, 8]; } }
        if (var_matriz_campos[par_nro_elemento, 11] != null) { if (var_matriz_campos[par_nro_elemento, 11] != "") { var_valor_original = var_matriz_campos[par_nro_elemento, 11].Trim(); } }

        // Column 11 is passed through as the initial value, whatever its text.
        obj_rad_fecha[par_nro_elemento] = funciones_publicas.crea_Rad_DateTime_Picker(var_nombre_texto, var_tabindex, 100, 24, var_arriba, 190, var_valor_original, "Arial", 10, FontStyle.Regular, true);
        if (var_dtp_min_date != "") { obj_rad_fecha[par_nro_elemento].MinDate = DateTime.ParseExact(var_dtp_min_date, "dd/MM/yyyy", CultureInfo.InvariantCulture); }
        if (var_dtp_max_date != "") { obj_rad_fecha[par_nro_elemento].MaxDate = DateTime.ParseExact(var_dtp_max_date, "dd/MM/yyyy", CultureInfo.InvariantCulture); }

        string var_funcion_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
        if (var_funcion_ejecutar_al_seleccionar != string.Empty) {
            obj_rad_fecha[par_nro_elemento].LostFocus += delegate (object s, EventArgs e) { txt_textChanged(s, e, var_funcion_ejecutar_al_seleccionar); };
        }

        if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N" || var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "X") { obj_rad_fecha[par_nro_elemento].Enabled = false; }

        obj_panel_principal.Controls.Add(obj_rad_fecha[par_nro_elemento]);

        if (obj_primer_objeto is null) { obj_primer_objeto = obj_rad_fecha[par_nro_elemento]; }
        //guardamos el valor en el arreglo tipo string, de donde tomara los valores para guardar en el evento button_click
        var_valores[par_nro_elemento] = "'01/01/1900'";

        //si el control es de tipo fecha, creamos entonces el boton necesario para limpiar la fecha al controlo es nulable
        var_tabindex++;

        // The button name ends in the row index, which click_en_limpiar_fecha parses back; the
        // prefix must stay identical in both places. The button sits at x 346, one pixel lower
        // than the picker, and takes its own tab stop.
        var_nombre_texto = "rad_button_limpia_fecha_" + par_nro_elemento.ToString().Trim();
        obj_rad_button_limpia_fecha[par_nro_elemento] = funciones_publicas.crea_rad_button(var_nombre_texto, var_tabindex, 44, 22, var_arriba + 1, 346, "Borrar", "Arial", 8, FontStyle.Bold, ContentAlignment.MiddleCenter);
        obj_rad_button_limpia_fecha[par_nro_elemento].Click += click_en_limpiar_fecha;
        obj_panel_principal.Controls.Add(obj_rad_button_limpia_fecha[par_nro_elemento]);

    }

    /// <summary>
    /// Same as crea_textos_fecha but 150 pixels wide, with limits parsed as dd/MM/yyyy HH:mm:ss,
    /// for example 31/12/2030 23:59:59, and a default of 01/01/1900 00:00:00.
    /// </summary>
    void crea_textos_fecha_hora(int par_nro_elemento)
    {
        //funcion que asigna y crea el control de tipo fecha al formulario
        var_tabindex++;

        string var_nombre_texto = "txt_" + var_matriz_campos[par_nro_elemento, 2].Trim();
        string var_dtp_min_date = "", var_dtp_max_date = "", var_valor_original = "";

        if (var_matriz_campos[par_nro_elemento, 7] != null) { if (var_matriz_campos[par_nro_elemento, 7] != "") { var_dtp_min_date = var_matriz_campos[par_nro_elemento, 7]; } }
        if (var_matriz_campos[par_nro_elemento, 8] != null) { if (var_matriz_campos[par_nro_elemento, 8] != "") { var_dtp_max_date = var_matriz_campos[par_nro_elemento, 8]; } }
        if (var_matriz_campos[par_nro_elemento, 11] != null) { if (var_matriz_campos[par_nro_elemento, 11] != "") { var_valor_original = var_matriz_campos[par_nro_elemento, 11].Trim(); } }

        obj_rad_fecha[par_nro_elemento] = funciones_publicas.crea_Rad_DateTime_Picker(var_nombre_texto, var_tabindex, 150, 24, var_arriba, 190, var_valor_original, "Arial", 10, FontStyle.Regular, false);
        if (var_dtp_min_date != "") { obj_rad_fecha[par_nro_elemento].MinDate = DateTime.ParseExact(var_dtp_min_date, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture); }
        if (var_dtp_max_date != "") { obj_rad_fecha[par_nro_elemento].MaxDate = DateTime.ParseExact(var_dtp_max_date, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture); }

        string var_funcion_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
        if (var_funcion_ejecutar_al_seleccionar != string.Empty) {
            obj_rad_fecha[par_nro_elemento].LostFocus += delegate (object s, EventArgs e) { txt_textChanged(s, e, var_funcion_ejecutar_al_seleccionar); };
        }

        if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N" || var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "X") { obj_rad_fecha[par_nro_elemento].Enabled = false; }

        obj_panel_principal.Controls.Add(obj_rad_fecha[par_nro_elemento]);

        if (obj_primer_objeto is null) { obj_primer_objeto = obj_rad_fecha[par_nro_elemento]; }
        //guardamos el valor en el arreglo tipo string, de donde tomara los valores para guardar en el evento button_click
        var_valores[par_nro_elemento] = "'01/01/1900 00:00:00'";

        //si el control es de tipo fecha, creamos entonces el boton necesario para limpiar la fecha al controlo es nulable
        var_tabindex++;

        var_nombre_texto = "rad_button_limpia_fecha_" + par_nro_elemento.ToString().Trim();
        obj_rad_button_limpia_fecha[par_nro_elemento] = funciones_publicas.crea_rad_button(var_nombre_texto, var_tabindex, 44, 22, var_arriba + 1, 346, "Borrar", "Arial", 8, FontStyle.Bold, ContentAlignment.MiddleCenter);
        obj_rad_button_limpia_fecha[par_nro_elemento].Click += click_en_limpiar_fecha;
        obj_panel_principal.Controls.Add(obj_rad_button_limpia_fecha[par_nro_elemento]);
    }

    /// <summary>
    /// Combo for C rows. It is named from column 14 and filled with every row of the table in
    /// columns 0 and 1, ordered by the column in column 2. Column 13 and column 2 are passed as the
    /// key and value columns and column 15 as the initial value. The default literal is 0 unquoted.
    /// </summary>
    void crea_dropdownlists(int par_nro_elemento)
    {
        //funcion que asigna y crea el control de tipo dropdwnlist al formulario
        var_tabindex++;

        string var_nombre_dropdwnlist = "drop_" + var_matriz_campos[par_nro_elemento, 14].Trim();
        string var_valor_inicial = var_matriz_campos[par_nro_elemento, 15].Trim();
        // This local shadows the form's var_campo_clave; here it holds the list's key column, not
        // the edited table's key.
        string var_campo_clave = var_matriz_campos[par_nro_elemento, 13].Trim();
        string var_campo_valor = var_matriz_campos[par_nro_elemento, 2].Trim();
        string var_nombre_base = var_matriz_campos[par_nro_elemento, 0].Trim();
        string var_nombre_tabla = var_matriz_campos[par_nro_elemento, 1].Trim();
        string var_campo_orden = var_matriz_campos[par_nro_elemento, 2].Trim();
        string var_query = "SET DATEFORMAT dmy use " + var_nombre_base.Trim() + " select * from " + var_nombre_tabla.Trim() + " order by " + var_nombre_tabla.Trim() + "." + var_campo_orden.Trim();

        int var_ancho_control = System.Convert.ToInt32(var_matriz_campos[par_nro_elemento, 24].Trim());
        if (var_ancho_formulario < var_ancho_control) { var_ancho_formulario = var_ancho_control; }
        obj_rad_dropdownlist[par_nro_elemento] = funciones_publicas.crea_rad_dropdownlist(var_nombre_dropdwnlist, var_tabindex, var_ancho_control, 24, var_arriba, 190, "Arial", 10, FontStyle.Regular);

        // Items are loaded only when column 16 is S. It is upper-cased but not trimmed, so a
        // trailing space leaves the list empty.
        if (var_matriz_campos[par_nro_elemento, 16].ToString().ToUpper() == "S") { funciones_publicas.arma_datos_drop_downlist(obj_rad_dropdownlist[par_nro_elemento], var_campo_clave, var_campo_valor, var_valor_inicial, var_query, null, null, ""); }

        string var_funcion_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
        if (var_funcion_ejecutar_al_seleccionar != string.Empty) {
            // The column-23 method runs on every selection change, including the ones made by code
            // in evento_shown and limpia_datos.
            obj_rad_dropdownlist[par_nro_elemento].SelectedIndexChanged += delegate (object s, Telerik.WinControls.UI.Data.PositionChangedEventArgs e) { dropdown_evento_selectedindexchanged(s, e, var_funcion_ejecutar_al_seleccionar); };
        }

        if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N" || var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "X") { obj_rad_dropdownlist[par_nro_elemento].Enabled = false; }

        obj_panel_principal.Controls.Add(obj_rad_dropdownlist[par_nro_elemento]);

        if (obj_primer_objeto is null) { obj_primer_objeto = obj_rad_dropdownlist[par_nro_elemento]; }

        //guardamos el valor en el arreglo tipo string, de donde tomara los valores para guardar en el evento button_click
        var_valores[par_nro_elemento] = "0";
    }

    /// <summary>
    /// Checkbox of fixed width 50 with no caption; the label beside it carries the text. Column 11
    /// goes through Convert.ToBoolean, which accepts true or false in any case but throws on values
    /// such as 1. The default literal is 'false'.
    /// </summary>
    void crea_checkbox(int par_nro_elemento)
    {
        var_tabindex++;
        string var_valor_actual = "";
        string var_nombre_checkbox = "chk_" + var_matriz_campos[par_nro_elemento, 2].Trim();
        if (var_matriz_campos[par_nro_elemento, 11] != null) { if (var_matriz_campos[par_nro_elemento, 11] != "") { var_valor_actual = var_matriz_campos[par_nro_elemento, 11].Trim(); } }

        obj_rad_checkbox[par_nro_elemento] = funciones_publicas.crea_rad_checkbox(var_nombre_checkbox, var_tabindex, 50, 24, var_arriba, 190, "", "Arial", 10, FontStyle.Regular, ContentAlignment.MiddleLeft, ContentAlignment.MiddleLeft);
        //si es que viene algún valor lo asignamos
        if (var_valor_actual != string.Empty) { obj_rad_checkbox[par_nro_elemento].Checked = Convert.ToBoolean(var_valor_actual); }

        string var_funcion_ejecutar_al_seleccionar = var_matriz_campos[par_nro_elemento, 23].Trim();
        if (var_funcion_ejecutar_al_seleccionar != string.Empty) {
            // Runs the column-23 method on each check state change.
            obj_rad_checkbox[par_nro_elemento].CheckStateChanged += delegate (object s, EventArgs e) { CheckStateChanged(s, e, var_funcion_ejecutar_al_seleccionar); };
        }

        if (var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "N" || var_matriz_campos[par_nro_elemento, 17].ToUpper().Trim() == "X") { obj_rad_checkbox[par_nro_elemento].Enabled = false; }

        obj_panel_principal.Controls.Add(obj_rad_checkbox[par_nro_elemento]);

        if (obj_primer_objeto is null) { obj_primer_objeto = obj_rad_checkbox[par_nro_elemento]; }
        //guardamos el valor en el arreglo tipo string, de donde tomara los valores para guardar en el evento button_click
        var_valores[par_nro_elemento] = "'false'";
    }

    /// <summary>
    /// Main panel 680 high at the top with scrollbars hidden, and the button panel 40 high starting
    /// at 684; ajusta_ancho_alto_formulario later resizes both to the real content.
    /// </summary>
    void crea_paneles()
    {
        obj_panel_principal = funciones_publicas.crea_radscrollbarpanel("obj_panel_principal", 0, 1014, 680, 1, 1, ScrollState.AlwaysHide, ScrollState.AlwaysHide);
        Controls.Add(obj_panel_principal);

        obj_panel_botones = funciones_publicas.crea_radpanel("obj_panel_botones", 0, 1014, 40, 684, 1, ElementVisibility.Visible);
        Controls.Add(obj_panel_botones);
    }

    void crea_botones()
    {
        var_tabindex++;
        // Only button on the form; it sits in the button panel and triggers validation and save.
        RadButton obj_rad_button = funciones_publicas.crea_rad_button("obj_boton_aceptar", var_tabindex, 100, 30, 5, 6, "&Aceptar", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleCenter);
        obj_rad_button.Click += click_en_aceptar;
        obj_panel_botones.Controls.Add(obj_rad_button);
    }

    /// <summary>
    /// Counts rows from 0 until the first one whose column 0 is null, so rows must be contiguous:
    /// anything after a gap is ignored.
    /// </summary>
    int cantidad_elementos_utiles_matriz(string[,] par_matriz)
    {
        //funcion que retorna la cantidad de elementos utilizados en la matriz
        int var_contador = 0;

        for (int a = 0; a < par_matriz.Length; a++) {
            if (par_matriz[a, 0] is null) { break; } else { var_contador++; }
        }
        return var_contador;
    }

    /// <summary>
    /// Sizes come from the widest control plus room for the label column. With a widest width of
    /// 300 and var_arriba at 88, the form is 530 by 178, the main panel 520 by 98, and the button
    /// panel moves to 104.
    /// </summary>
    void ajusta_ancho_alto_formulario()
    {
        //ajustamos el tamaño del formulario y de los paneles
        this.Width = var_ancho_formulario + 230;
        this.Height = var_arriba + 90;

        obj_panel_principal.Width = var_ancho_formulario + 220;
        obj_panel_principal.Height = var_arriba + 10;

        obj_panel_botones.Width = var_ancho_formulario + 220;
        obj_panel_botones.Top = var_arriba + 16;
    }

    /// <summary>
    /// Takes database, table and column from the first row with column 5 equal to S and stops
    /// there; later S rows are ignored. With none, the three stay empty and the SQL is built with
    /// empty names.
    /// </summary>
    void localiza_datos_clave()
    {
        //funcion que localiza el campo 5 que indica si es campo clave
        for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
        {
            if (var_matriz_campos[a, 5].ToUpper().Trim() == "S")
            {
                var_base_clave = var_matriz_campos[a, 0].Trim();
                var_tabla_clave = var_matriz_campos[a, 1].Trim();
                var_campo_clave = var_matriz_campos[a, 2].Trim();
                break;
            }
        }
    }

    /// <summary>
    /// Looks up the type class_altas_modif_cons by that bare name in the executing assembly, makes
    /// a fresh instance on each event, and calls the named public method that takes (int, string)
    /// with the operation and the id. The return value is ignored. A missing type, a missing method
    /// or an exception inside the method all end in the same message naming the method.
    /// </summary>
    void dropdown_evento_selectedindexchanged(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e, string par_funcion_ejecutar_al_seleccionar)
    {
        //esta funcion recibe y ejecuta las clases 
        Type tipo;
        object ve;

        try
        {
            Telerik.WinControls.UI.RadDropDownList rd_dropdown = (RadDropDownList)sender;

            tipo = Assembly.GetExecutingAssembly().GetType("class_altas_modif_cons");
            ve = Activator.CreateInstance(tipo);

            MethodInfo obj_func = tipo.GetMethod(par_funcion_ejecutar_al_seleccionar, new Type[] { typeof(System.Int32), typeof(System.String) });
            obj_func.Invoke(ve, new object[] { var_operacion, var_id_modificar });
        }
        catch
        {
            funciones_publicas.mensaje_informacion("Error en la clase " + par_funcion_ejecutar_al_seleccionar.Trim(), "");
        }
    }

    /// <summary>
    /// Wired to LostFocus on text, masked, spin and date controls. It uses the same reflection
    /// contract as the combo handler and calls the method once for each of the four sender types
    /// tested; any other sender does nothing.
    /// </summary>
    void txt_textChanged(object sender, EventArgs e, string par_funcion_ejecutar_al_seleccionar)
    {
        //esta funcion recibe y ejecuta las clases 
        Type tipo;
        object ve;

        try
        {
            tipo = Assembly.GetExecutingAssembly().GetType("class_altas_modif_cons");
            ve = Activator.CreateInstance(tipo);

            MethodInfo obj_func = tipo.GetMethod(par_funcion_ejecutar_al_seleccionar, new Type[] { typeof(System.Int32), typeof(System.String) });

            if (sender is RadMaskedEditBox)
            {
                Telerik.WinControls.UI.RadMaskedEditBox obj_text_masked = (RadMaskedEditBox)sender;
                obj_func.Invoke(ve, new object[] { var_operacion, var_id_modificar });
            }

            if (sender is RadTextBox)
            {
                Telerik.WinControls.UI.RadTextBox obj_text = (RadTextBox)sender;
                obj_func.Invoke(ve, new object[] { var_operacion, var_id_modificar });
            }

            if (sender is RadSpinEditor || sender is RadDateTimePicker)
            {
                obj_func.Invoke(ve, new object[] { var_operacion, var_id_modificar });
            }
        }
        catch
        {
            funciones_publicas.mensaje_informacion("Error en la clase " + par_funcion_ejecutar_al_seleccionar.Trim(), "");
        }
    }

    /// <summary>
    /// Checkbox version of the same reflection call, run on each check state change.
    /// </summary>
    void CheckStateChanged(object sender, EventArgs e, string par_funcion_ejecutar_al_seleccionar)
    {
        //esta funcion recibe y ejecuta las clases 
        Type tipo;
        object ve;

        try
        {
            tipo = Assembly.GetExecutingAssembly().GetType("class_altas_modif_cons");
            ve = Activator.CreateInstance(tipo);

            MethodInfo obj_func = tipo.GetMethod(par_funcion_ejecutar_al_seleccionar, new Type[] { typeof(System.Int32), typeof(System.String) });
            obj_func.Invoke(ve, new object[] { var_operacion, var_id_modificar });
        }
        catch
        {
            funciones_publicas.mensaje_informacion("Error en la clase " + par_funcion_ejecutar_al_seleccionar.Trim(), "");
        }
    }

    /// <summary>
    /// Insert mode only preselects combos whose column 11 has a value, using the same row filter as
    /// arma_objetos. Modify mode loads the record into the controls, focuses the first control and
    /// re-centres the form. Any error in the insert branch is shown as a message.
    /// </summary>
    void evento_shown(object sender, EventArgs e)
    {
        if (var_operacion == 1)
        {
            try
            {
                //recorremos los objetos comboboxex y les decimos que se posicionen en el ID entregado en la consultasql

                for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
                {
                    if (var_matriz_campos[a, 17].ToUpper().Trim() != "I" && var_matriz_campos[a, 17].ToUpper().Trim() != "V" && var_matriz_campos[a, 17].ToUpper().Trim() != "X" && var_operacion == 1) {
                        if (var_matriz_campos[a, 4].ToUpper().Trim() == "C")
                        {
                            if (var_matriz_campos[a, 11] != null)
                            {
                                if (var_matriz_campos[a, 11] != string.Empty)
                                {
                                    // Column 11 must be integer text here, or the conversion
                                    // throws and the catch reports it.
                                    asigna_valores_dropdowlist(a);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_error(ex.Message, "");
            }
        }
        else
        {
            // Loading happens here rather than in the constructor, after all controls exist.
            if (var_operacion == 3) { consulta_datos_modificar(); }

            if (obj_primer_objeto != null) { obj_primer_objeto.Focus(); }

            //nos aseguramos de que este en la posicion correcta
            this.CenterToParent();
        }
    }

    void asigna_valores_dropdowlist(int par_nro_elemento)
    {
        // Selects the item whose value equals column 11 read as an integer.
        obj_rad_dropdownlist[par_nro_elemento].SelectedValue = (Convert.ToInt32(var_matriz_campos[par_nro_elemento, 11]));
    }

    /// <summary>
    /// Validation runs first because it also writes the entered values into var_valores, which the
    /// insert and update then read; a failed check stops the save.
    /// </summary>
    void click_en_aceptar(object sender, EventArgs e)
    {
        if (!valida_campos_vacios()) { return; }

        if (var_operacion == 1) { guarda_datos(); }
        if (var_operacion == 3) { modifica_datos(); }
    }

    /// <summary>
    /// Checks rows in matrix order and returns false at the first failure, after showing a message
    /// and focusing that control. Only rows with column 18 S and a mode other than I, V or X are
    /// checked, and their entered values are stored in var_valores as SQL literals; other rows are
    /// read straight from their controls when saving. Checkbox rows are always handled. Any
    /// unexpected exception is shown and counts as failure.
    /// </summary>
    bool valida_campos_vacios()
    {
        try
        {
            string var_campo_validar = "";
            string var_tipo_dato = "";
            string var_tipo_control = "";
            string var_mascara = "";
            string var_valor_original = "";
            string var_validador_externo = "";
            string var_llamar_otra_clase = "";
            string var_tipo_funcion = "";

            for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
            {
                var_tipo_control = var_matriz_campos[a, 4].ToUpper().Trim();
                var_tipo_dato = var_matriz_campos[a, 6].ToUpper().Trim();
                var_mascara = var_matriz_campos[a, 10].ToUpper().Trim();
                // Despite its name this holds column 12, which is used below as the name of a
                // method that supplies the value to save.
                var_valor_original = var_matriz_campos[a, 12].Trim();
                var_tipo_funcion = var_matriz_campos[a, 17].ToUpper().Trim();
                var_validador_externo = var_matriz_campos[a, 18].ToUpper().Trim();
                var_llamar_otra_clase = var_matriz_campos[a, 22].Trim();

                // Column 18 S marks a row whose value must be validated and prepared here.
                if (var_validador_externo == "S")
                {
                    if (var_tipo_funcion != "I" && var_tipo_funcion != "V" && var_tipo_funcion != "X") {
                        if (var_matriz_campos[a, 3].Trim() != string.Empty)
                        {
                            // Colons are dropped from the label for messages, so Nombre: becomes
                            // Nombre.
                            var_campo_validar = var_matriz_campos[a, 3].Trim().Replace(":", "");
                        }

                        if (var_tipo_control == "T" || var_tipo_control == "P")
                        {
                            // An empty column 22 means the row is validated in place, without
                            // calling another class.
                            if (var_llamar_otra_clase == string.Empty)
                            {
                                //caso de que el control sea caja de texto común o caja de texto con mascara
                                if (var_tipo_dato == "C" && var_mascara == string.Empty)
                                {
                                    if (obj_rad_textbox[a].Text.Trim() == string.Empty)
                                    {
                                        funciones_publicas.mensaje_informacion("No puede estar vacio el campo " + var_campo_validar, "");
                                        obj_rad_textbox[a].Focus();
                                        return false;
                                    }

                                    // Stored quoted and passed through
                                    // reemplaza_caracteres_especiales_sql before it goes into the
                                    // SQL text.
                                    var_valores[a] = "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_textbox[a].Text.Trim()) + "'";
                                }

                                if (var_tipo_dato == "C" && var_mascara != string.Empty)
                                {
                                    if (obj_rad_mask_textbox[a].Text.Trim() == string.Empty)
                                    {
                                        funciones_publicas.mensaje_informacion("No puede estar vacio el campo " + var_campo_validar, "");
                                        obj_rad_mask_textbox[a].Focus();
                                        return false;
                                    }

                                    var_valores[a] = "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_mask_textbox[a].Text.Trim()) + "'";
                                }

                                //sino, caso de que sea un numero
                                if (var_tipo_dato == "I")
                                {
                                    // Limits default to 0 when columns 7 or 8 are empty; the value
                                    // is read from the editor text.
                                    decimal var_valor_minimo = 0, var_valor_maximo = 0, var_convertir_a_valor_numerico = 0;

                                    if (var_matriz_campos[a, 7].ToString().Trim() != string.Empty) { var_valor_minimo = Convert.ToDecimal(var_matriz_campos[a, 7]); }
                                    if (var_matriz_campos[a, 8].ToString().Trim() != string.Empty) { var_valor_maximo = Convert.ToDecimal(var_matriz_campos[a, 8]); }
                                    if (var_matriz_campos[a, 8].ToString().Trim() != string.Empty) { var_valor_maximo = Convert.ToDecimal(var_matriz_campos[a, 8]); }
                                    if (obj_rad_spin_editor[a].Text != string.Empty) { var_convertir_a_valor_numerico = Convert.ToDecimal(obj_rad_spin_editor[a].Text); }

                                    // With a minimum of 1 and a maximum of 10, an entry of 0 or 11
                                    // shows the range message and stops validation.
                                    if (var_convertir_a_valor_numerico < var_valor_minimo || var_convertir_a_valor_numerico > var_valor_maximo)
                                    {
                                        funciones_publicas.mensaje_informacion("El campo " + var_campo_validar + " no puede ser menor que " + var_valor_minimo.ToString() + " ni mayor que " + var_valor_maximo.ToString(), "");
                                        obj_rad_spin_editor[a].Focus();
                                        return false;
                                    }
                                    // Decimal separators are turned into dots for SQL, so 12,5 in
                                    // a comma culture is stored as 12.5.
                                    var_valores[a] = var_convertir_a_valor_numerico.ToString().Replace(",", ".");
                                }

                                //caso de que el campo es de tipo fecha o fecha más hora
                                if (var_tipo_dato == "D" || var_tipo_dato == "T")
                                {
                                    if (obj_rad_fecha[a].Text.Trim() == string.Empty)
                                    {
                                        funciones_publicas.mensaje_informacion("No puede estar vacio el campo " + var_campo_validar, "");
                                        obj_rad_fecha[a].Focus();
                                        return false;
                                    }

                                    // Dates are stored as quoted text; the SET DATEFORMAT dmy in
                                    // the statement makes SQL Server read them day first.
                                    var_valores[a] = "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_fecha[a].Text.Trim()) + "'";
                                }
                            }
                            else
                            {
                                try
                                {
                                    //algunos campos son desarrollados y manejados en clases, a estas se les debe enviar la operacion y el id de modificar
                                    //a las clases de los campos con validaciones propias sean o no la de todo el formulario, son funciones que retornan un string con el resultado del comando

                                    Type tipo = Assembly.GetExecutingAssembly().GetType("class_altas_modif_cons");
                                    object ve = Activator.CreateInstance(tipo);

                                    MethodInfo obj_func = tipo.GetMethod(var_llamar_otra_clase, new Type[] { typeof(System.Int32), typeof(System.String) });
                                    object[] Params = new object[] { var_operacion, var_id_modificar };
                                    // The method's result must convert to bool; false stops
                                    // validation without any message from this method.
                                    object retorna_valor = obj_func.Invoke(ve, Params);

                                    if (!Convert.ToBoolean(retorna_valor)) { return false; }

                                    //con la siguiente funcion podemos cambiar el valor a guardar por otro que devuelva la funcion indicada (ej: cambiar el texto del tipo de identificador por el identificador en el arreglo)
                                    if (var_valor_original != string.Empty)
                                    {
                                        //la funcion recibe como parametron la operacion y el id que se esta modificando
                                        obj_func = tipo.GetMethod(var_valor_original, new Type[] { typeof(System.Int32), typeof(System.String) });

                                        // The returned string is stored verbatim, so the method
                                        // must return a complete SQL literal, quotes included.
                                        var_valores[a] = obj_func.Invoke(ve, Params).ToString();
                                    }
                                    else
                                    {
                                        //caso de que el campo sea de tipo que no tiene validaciones propies
                                        //caso de que el control sea caja de texto común o caja de texto con mascara
                                        if (var_tipo_dato == "C" && var_mascara == string.Empty)
                                        {
                                            if (obj_rad_textbox[a].Text.Trim() == string.Empty)
                                            {
                                                funciones_publicas.mensaje_informacion("No puede estar vacio el campo " + var_campo_validar, "");
                                                obj_rad_textbox[a].Focus();
                                                return false;
                                            }

                                            var_valores[a] = "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_textbox[a].Text.Trim()) + "'";
                                        }
                                        if (var_tipo_dato == "C" && var_mascara != string.Empty)
                                        {
                                            if (obj_rad_mask_textbox[a].Text.Trim() == string.Empty)
                                            {
                                                funciones_publicas.mensaje_informacion("No puede estar vacio el campo " + var_campo_validar, "");
                                                obj_rad_mask_textbox[a].Focus();
                                                return false;
                                            }

                                            var_valores[a] = "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_mask_textbox[a].Text.Trim()) + "'";
                                        }

                                        //sino, caso de que sea un numero
                                        if (var_tipo_dato == "I" || var_tipo_dato == "F")
                                        {
                                            // Unlike the branch above, this path accepts F as well
                                            // as I, reads the numeric Value, and converts columns
                                            // 7 and 8 without an empty check, so they must hold
                                            // numbers.
                                            decimal var_valor_minimo = 0, var_valor_maximo = 0;

                                            var_valor_minimo = Convert.ToDecimal(var_matriz_campos[a, 7]);
                                            var_valor_maximo = Convert.ToDecimal(var_matriz_campos[a, 8]);

                                            decimal var_valor_final = obj_rad_spin_editor[a].Value;
                                            if (var_valor_final < var_valor_minimo || var_valor_final > var_valor_maximo)
                                            {
                                                funciones_publicas.mensaje_informacion("El campo " + var_campo_validar + " no puede ser menor que " + var_valor_minimo.ToString() + " ni mayor que " + var_valor_maximo.ToString(), "");
                                                obj_rad_spin_editor[a].Focus();
                                                return false;
                                            }

                                            var_valores[a] = var_valor_final.ToString().Replace(",", ".");
                                        }

                                        //caso de que el campo es de tipo fecha o fecha más hora
                                        if (var_tipo_dato == "D" || var_tipo_dato == "T")
                                        {
                                            if (obj_rad_fecha[a].Text.Trim() == string.Empty)
                                            {
                                                funciones_publicas.mensaje_informacion("No puede estar vacio el campo " + var_campo_validar, "");
                                                obj_rad_fecha[a].Focus();
                                                return false;
                                            }

                                            var_valores[a] = "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_fecha[a].Text.Trim()) + "'";
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Any failure in the reflected call or in these checks is
                                    // reported and stops validation.
                                    funciones_publicas.mensaje_informacion("Error en la clase: " + ex.Message.Trim(), "");
                                    return false;
                                }
                            }
                        }

                        //caso de que los campos sean de selección Radiobuttons Checkbox ComboBox
                        if (var_tipo_control == "C")
                        {
                            // Index 0 counts as empty, so the first item of each list acts as the
                            // no-selection entry.
                            if (obj_rad_dropdownlist[a].SelectedIndex <= 0)
                            {
                                funciones_publicas.mensaje_informacion("No puede estar vacio el campo " + var_campo_validar, "");
                                obj_rad_dropdownlist[a].Focus();
                                return false;
                            }

                            // The key is stored unquoted, so combo keys are written as numbers.
                            var_valores[a] = obj_rad_dropdownlist[a].SelectedValue.ToString();
                        }
                    }
                }

                if (var_tipo_control == "B")
                {
                    if (var_tipo_funcion != "I" && var_tipo_funcion != "V" && var_tipo_funcion != "X")
                    {
                        if (obj_rad_checkbox[a].Checked) { var_valores[a] = "'true'"; } else { var_valores[a] = "'false'"; }
                    }
                    else
                    {
                        if (var_tipo_funcion == "V")
                        {
                            if (var_matriz_campos[a, 11] != null)
                            {
                                if (var_matriz_campos[a, 11] != "")
                                {
                                    var_valores[a] = var_matriz_campos[a, 11].Trim();
                                }
                            }
                        }
                    }
                    
                }
            }
            // Reached only when every checked row passed.
            return true;
        }
        catch (Exception ex)
        {
            funciones_publicas.mensaje_error(ex.Message,"");
            return false;
        }
    }

    /// <summary>
    /// Asks for confirmation, then builds the column list and values in matrix order. Rows in mode
    /// I, X or V are left out of the normal list; V rows add column 11 verbatim, and the extra
    /// names and values from the constructor are appended. The statement runs with dmy date order
    /// in the key database. On success the form stays open and is cleared for the next entry.
    /// </summary>
    void guarda_datos()
    {
        //caso de que se opte por no guardar, sale de la funcion
        if (funciones_publicas.mensaje_pregunta("Está seguro en guardar los datos ingresados", "") == System.Windows.Forms.DialogResult.No) { return; }

        //caso de que se opte por si guardar, comenzamos a crear la consulta de guarda
        string var_campos_query = "", var_valores_query = "";

        for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
        {
            // Normal rows name combos by column 14 and all others by column 2, and take their
            // value from valor_control_guardar.
            if (var_matriz_campos[a, 17].ToUpper().Trim() != "I" && var_matriz_campos[a, 17].ToUpper().Trim() != "X" && var_matriz_campos[a, 17].ToUpper().Trim() != "V") {
                if (var_matriz_campos[a, 4].ToUpper().Trim() == "C")
                {
                    var_campos_query += var_matriz_campos[a, 14] + ", ";
                }
                else
                {
                    var_campos_query += var_matriz_campos[a, 2] + ", ";
                }

                var_valores_query += valor_control_guardar(a) + ", ";
            }

            // V rows have no control, so column 11 must already be a complete SQL literal.
            if (var_matriz_campos[a, 17].ToUpper().Trim() == "V") {
                if (var_matriz_campos[a, 4].ToUpper().Trim() == "C") {
                    var_campos_query += var_matriz_campos[a, 14] + ", ";
                }
                else {
                    var_campos_query += var_matriz_campos[a, 2] + ", ";
                }

                var_valores_query += var_matriz_campos[a, 11].Trim() + ", ";
            }
        }

        // Trim removes the trailing space, then the last character, the comma, is cut, so nombre,
        // edad, becomes nombre, edad.
        var_campos_query = var_campos_query.Trim().Substring(0, var_campos_query.Trim().Length - 1); //para eliminar la coma al final
        var_valores_query = var_valores_query.Trim().Substring(0, var_valores_query.Trim().Length - 1); //para eliminar la coma al final

        //ahora recorremos adiciones para guardar que vienen en la llamada a los forms
        string var_campos_adicionales = "", var_valores_adicionales = "";
        // Extras are read in pairs until the first null name.
        if (var_nombres_campos_adiciones_guardar.Length != 0)
        {
            for (int a = 0; a < var_nombres_campos_adiciones_guardar.Length; a++)
            {
                if (var_nombres_campos_adiciones_guardar[a] != null)
                {
                    var_campos_adicionales = var_campos_adicionales + var_nombres_campos_adiciones_guardar[a].ToString().Trim() + ",";
                    var_valores_adicionales = var_valores_adicionales + var_valores_campos_adiciones_guardar[a].ToString().Trim() + ",";
                }
                else { break; }
            }

            // Two extras usuario and fecha give , usuario,fecha, which joins straight after the
            // main column list.
            if (var_campos_adicionales != string.Empty) { var_campos_adicionales = ", " + var_campos_adicionales.Substring(0, var_campos_adicionales.Trim().Length - 1); }
            if (var_valores_adicionales != string.Empty) { var_valores_adicionales = ", " + var_valores_adicionales.Substring(0, var_valores_adicionales.Trim().Length - 1); }
        }

        //ejecutamos la consulta de guarda de datos
        SqlConnection conn = funciones_publicas.abre_sql(false);
        SqlCommand cmd = funciones_publicas.crea_command(conn);

        try
        {
            // Both lists must have the same number of entries, in the same order.
            string var_sql = "SET DATEFORMAT dmy use " + var_base_clave + " insert into " + var_tabla_clave + " ( " + var_campos_query + var_campos_adicionales + ") values ( " + var_valores_query + var_valores_adicionales + ") ";

            funciones_publicas.libins1(cmd, var_sql);
            conn.Close();

            funciones_publicas.mensaje_informacion("Los datos han sido dados de galtenix con éxito", "");
            // Clears the rows marked in column 19 and focuses the first editable one, ready for
            // another entry.
            limpia_datos();
        }
        catch (Exception ex)
        {
            conn.Close();
            funciones_publicas.mensaje_error(ex.Message.Trim(), "Error al guardar los datos");
        }
    }

    /// <summary>
    /// Asks for confirmation, then builds a SET list that pairs each column with a value. Validator
    /// rows use var_valores, and the rest read their controls directly. The update targets the row
    /// whose key column equals the stored id, and the form closes on success. Errors while building
    /// the list stop before any connection is opened.
    /// </summary>
    void modifica_datos()
    {
        //caso de que se opte por no modificar, sale de la funcion
        if (funciones_publicas.mensaje_pregunta("Está seguro en modificar los datos seleccionados", "") == System.Windows.Forms.DialogResult.No) { return; }

        //caso de que se opte por si guardar, comenzamos a crear la consulta de modificar
        string var_hacer_update_campos = "";
        SqlConnection conn;

        //preparamos los campos para la consulta a realizar
        try
        {
            for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
            {
                // Columns 17, 4 and 18 are compared here without ToUpper, so the matrix must use
                // uppercase codes for them.
                if (var_matriz_campos[a, 17].Trim() != "I" && var_matriz_campos[a, 17].Trim() != "X" && var_matriz_campos[a, 17].Trim() != "V") {
                    if (var_matriz_campos[a, 4].Trim() == "C")
                    {
                        //en el caso especial del primer campo del primer formulario de cada codigo, son campos nombrados diferentes, este validador me permite usar los campos nombrados en la consulta dinamica

                        if (var_matriz_campos[a, 18].Trim() == "S")
                        {
                            // Validator combos reuse the literal prepared by valida_campos_vacios;
                            // the others write the selected key unquoted.
                            var_hacer_update_campos += var_matriz_campos[a, 14].Trim() + " = " + var_valores[a].Trim() + ", ";
                        }
                        else
                        {
                            var_hacer_update_campos += var_matriz_campos[a, 14].Trim() + " = " + obj_rad_dropdownlist[a].SelectedValue.ToString().Trim() + ", ";
                        }
                    }

                    if (var_matriz_campos[a, 4].Trim() == "T" || var_matriz_campos[a, 4].Trim() == "P")
                    {
                        //en el caso especial del primer campo del primer formulario de cada codigo, son campos nombrados diferentes, este validador me permite usar los campos nombrados en la consulta dinamica

                        if (var_matriz_campos[a, 18].Trim() == "S")
                        {
                            var_hacer_update_campos += var_matriz_campos[a, 2].Trim() + " = " + var_valores[a].Trim() + ", ";
                        }
                        else
                        {
                            if (var_matriz_campos[a, 6].ToUpper().Trim() == "C")
                            {
                                if (var_matriz_campos[a, 10].ToUpper().Trim() == "") { var_hacer_update_campos += var_matriz_campos[a, 2].Trim() + " = '" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_textbox[a].Text.Trim()) + "', "; }
                                else { var_hacer_update_campos += var_matriz_campos[a, 2].Trim() + " = '" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_mask_textbox[a].Text.Trim()) + "', "; }
                            }
                            // InvariantCulture always writes a dot, so 1234.5 is written that way
                            // in any culture.
                            if (var_matriz_campos[a, 6].ToUpper().Trim() == "I" || var_matriz_campos[a, 6].ToUpper().Trim() == "F") { var_hacer_update_campos += var_matriz_campos[a, 2].Trim() + " = " + obj_rad_spin_editor[a].Value.ToString(CultureInfo.InvariantCulture) + ", "; }
                            if (var_matriz_campos[a, 6].ToUpper().Trim() == "D") { var_hacer_update_campos += var_matriz_campos[a, 2].Trim() + " = '" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_fecha[a].Text.Trim()) + "', "; }
                            if (var_matriz_campos[a, 6].ToUpper().Trim() == "T") { var_hacer_update_campos += var_matriz_campos[a, 2].Trim() + " = '" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_fecha[a].Text.Trim()) + "', "; }
                        }
                    }

                    if (var_matriz_campos[a, 4].Trim() == "B")
                    {
                        if (var_matriz_campos[a, 18].Trim() == "S")
                        {
                            // var_valores[a] is wrapped in another pair of quotes here.
                            var_hacer_update_campos += var_matriz_campos[a, 2].Trim() + " = '" + var_valores[a].Trim() + "', ";
                        }
                        else
                        {
                            // Checked.ToString gives True or False, which is written quoted.
                            var_hacer_update_campos += var_matriz_campos[a, 2].Trim() + " = '" + obj_rad_checkbox[a].Checked.ToString().Trim() + "', ";
                        }
                    }
                }
            }

            // Same trailing-comma removal as in guarda_datos.
            var_hacer_update_campos = var_hacer_update_campos.Trim().Substring(0, var_hacer_update_campos.Trim().Length - 1); //para eliminar la coma al final |
        }
        catch (Exception ex)
        {
            funciones_publicas.mensaje_error(ex.Message.Trim(), "Error al modificar los datos");
            return;
        }

        //ejecutamos la consulta de modifica datos
        conn = funciones_publicas.abre_sql(false);
        // If no connection is returned, the method exits without a message.
        if (conn == null) { return; }

        SqlCommand cmd = funciones_publicas.crea_command(conn);

        try
        {
            // The id is appended verbatim as the value compared with the key column.
            string var_sql = "SET DATEFORMAT dmy use " + var_base_clave + " update " + var_tabla_clave + " set " + var_hacer_update_campos + " where " + var_campo_clave + " = " + var_id_modificar;

            funciones_publicas.libins1(cmd, var_sql);
            conn.Close();

            funciones_publicas.mensaje_informacion("Los datos han sido modificados con éxito", "");
            // Modify mode closes the form after a successful update, unlike insert mode, which
            // clears it.
            this.Close();
        }
        catch (Exception ex)
        {
            conn.Close();
            funciones_publicas.mensaje_error(ex.Message.Trim(), "Error al modificar los datos");
        }
    }

    /// <summary>
    /// Gives the SQL literal for one row when inserting. Validator rows and checkboxes use
    /// var_valores. The others take the first non-null control slot for that row. A blank date
    /// picker or a combo with no selected value falls through to the row's default literal, so an
    /// empty date is saved as 01/01/1900 and an empty combo as 0.
    /// </summary>
    private string valor_control_guardar(int a)
    {
        //los campos sin validador toman el valor directamente desde su control
        if (var_matriz_campos[a, 18].ToUpper().Trim() == "S" || var_matriz_campos[a, 4].ToUpper().Trim() == "B") { return var_valores[a]; }
        if (obj_rad_textbox[a] != null) { return "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_textbox[a].Text.Trim()) + "'"; }
        if (obj_rad_mask_textbox[a] != null) { return "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_mask_textbox[a].Text.Trim()) + "'"; }
        if (obj_rad_spin_editor[a] != null) { return obj_rad_spin_editor[a].Value.ToString(CultureInfo.InvariantCulture); }
        if (obj_rad_fecha[a] != null && obj_rad_fecha[a].Text.Trim() != string.Empty) { return "'" + funciones_publicas.reemplaza_caracteres_especiales_sql(obj_rad_fecha[a].Text.Trim()) + "'"; }
        if (obj_rad_dropdownlist[a] != null && obj_rad_dropdownlist[a].SelectedValue != null) { return obj_rad_dropdownlist[a].SelectedValue.ToString(); }
        return var_valores[a];
    }

    /// <summary>
    /// Resets only rows whose column 19 is S, then focuses the first row in matrix order that has a
    /// control and a column 17 of S.
    /// </summary>
    void limpia_datos()
    {
        //luego de guardar limpia los textbox
        for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
        {
            if (var_matriz_campos[a, 19].Trim().ToUpper() == "S")
            {
                if (obj_rad_textbox[a] != null)
                {
                    obj_rad_textbox[a].Text = "";
                }

                if (obj_rad_spin_editor[a] != null)
                {
                    obj_rad_spin_editor[a].Value = 0;
                }

                if (obj_rad_mask_textbox[a] != null)
                {
                    //para mostrar la mascara en blanco
                    string var_cambiar_mascara = var_matriz_campos[a, 10].Trim();
                    // The mask is reapplied, and its 9 and # positions are turned into spaces, so
                    // 999-9999 shows as three blanks, a dash and four blanks.
                    obj_rad_mask_textbox[a].Mask = var_cambiar_mascara;
                    string var_blanco = var_cambiar_mascara.Replace("9", " ");
                    var_blanco = var_blanco.Replace("#", " ");

                    obj_rad_mask_textbox[a].Text = var_blanco;
                }

                if (obj_rad_fecha[a] != null)
                {
                    obj_rad_fecha[a].Text = "";
                }

                if (obj_rad_dropdownlist[a] != null)
                {
                    // Index 0 is the entry that validation treats as empty.
                    obj_rad_dropdownlist[a].SelectedIndex = 0;
                }

                if (obj_rad_checkbox[a] != null)
                {
                    obj_rad_checkbox[a].Checked = false;
                }
            }
        }

        //finalmente entregamos el foco al primer elemento que pueda ir con datos
        for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
        {
            // Each control type is tested in turn for the same row, so the earliest matching row
            // wins whatever its control type.
            if (obj_rad_textbox[a] != null)
            {
                if (var_matriz_campos[a, 17].Trim().ToUpper() == "S")
                {
                    obj_rad_textbox[a].Focus();
                    return;
                }
            }
            if (obj_rad_mask_textbox[a] != null)
            {
                if (var_matriz_campos[a, 17].Trim().ToUpper() == "S")
                {
                    obj_rad_mask_textbox[a].Focus();
                    return;
                }
            }
            if (obj_rad_spin_editor[a] != null)
            {
                if (var_matriz_campos[a, 17].Trim().ToUpper() == "S")
                {
                    obj_rad_spin_editor[a].Focus();
                    return;
                }
            }
            if (obj_rad_fecha[a] != null)
            {
                if (var_matriz_campos[a, 17].Trim().ToUpper() == "S")
                {
                    obj_rad_fecha[a].Focus();
                    return;
                }
            }
            if (obj_rad_dropdownlist[a] != null)
            {
                if (var_matriz_campos[a, 17].Trim().ToUpper() == "S")
                {
                    obj_rad_dropdownlist[a].Focus();
                    return;
                }
            }
            if (obj_rad_checkbox[a] != null)
            {
                if (var_matriz_campos[a, 17].Trim().ToUpper() == "S")
                {
                    obj_rad_checkbox[a].Focus();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Reads the row whose key column equals the stored id and fills each existing control from it.
    /// Combos use the column named in column 14, and all other controls the column in column 2.
    /// Only the first returned row is used, so the id must select a record.
    /// </summary>
    void consulta_datos_modificar()
    {
        //funcion para traer los datos desde la base y mostrarlos para su modificacion
        string var_sql = "SET DATEFORMAT dmy use " + var_base_clave + " select * from " + var_tabla_clave + " where " + var_campo_clave + " = " + var_id_modificar;
        SqlConnection cnn = funciones_publicas.abre_sql(false);

        DataTable dt = funciones_publicas.libcon1_a_datatable(cnn, var_sql, true);
        // The connection is closed as soon as the table has been read; the controls are filled
        // from the DataTable afterwards.
        cnn.Close();

        for (int a = 0; a < var_cantidad_real_elementos_matriz; a++)
        {
            if (obj_rad_dropdownlist[a] != null)
            {
                // The stored key must convert to Int32 to select the combo item.
                obj_rad_dropdownlist[a].SelectedValue = Convert.ToInt32(dt.Rows[0][var_matriz_campos[a, 14].Trim()]);
            }
            if (obj_rad_textbox[a] != null)
            {
                obj_rad_textbox[a].Text = dt.Rows[0][var_matriz_campos[a, 2].Trim()].ToString().Trim();
            }
            if (obj_rad_spin_editor[a] != null)
            {
                obj_rad_spin_editor[a].Value = Convert.ToDecimal(dt.Rows[0][var_matriz_campos[a, 2].Trim()]);
            }
            if (obj_rad_mask_textbox[a] != null)
            {
                //agregamos este caso ya que en algunos carga el valor con mascara ej: 1000,05
                //cuando requerimos el valor corrido para poder cargar el codigo en el objeto 1000.05
                //ya que estamos trabajando con texto el objeto no lo convierte, respetando el codigo orifinal en el campo

                if (var_matriz_campos[a,6].ToUpper().Trim() == "F")
                {
                    obj_rad_mask_textbox[a].Text = dt.Rows[0][var_matriz_campos[a, 2].Trim()].ToString().Replace(",", ".").Trim();
                }
                else
                {
                    obj_rad_mask_textbox[a].Text = dt.Rows[0][var_matriz_campos[a, 2].Trim()].ToString().Trim();
                }
            }
            if (obj_rad_fecha[a] != null)
            {
                //verificamos que al traer el dato la fecha no sea la distinta a la inicial para cargarla con el valor null
                string var_valida_fecha = dt.Rows[0][var_matriz_campos[a, 2].Trim()].ToString().Trim();
                // The 01/01/1900 default written when saving is shown as an empty picker instead
                // of a real date.
                if (var_valida_fecha == "01/01/1900" || var_valida_fecha == "01/01/1900 00:00:00") { obj_rad_fecha[a].SetToNullValue(); }
                else { obj_rad_fecha[a].Text = var_valida_fecha; }
            }
            if (obj_rad_checkbox[a] != null)
            {
                obj_rad_checkbox[a].Checked = Convert.ToBoolean(dt.Rows[0][var_matriz_campos[a, 2].Trim()]);
            }
        }
    }

    /// <summary>
    /// Recovers the row index from the button name, so rad_button_limpia_fecha_7 clears the picker
    /// in row 7 and leaves it empty.
    /// </summary>
    void click_en_limpiar_fecha(object sender, EventArgs e)
    {
        //buscamos el PK del boton
        int var_PK_control = Convert.ToInt32(((RadButton)sender).Name.Replace("rad_button_limpia_fecha_", ""));

        //cargamos el control relacionado con el boton
        obj_rad_fecha[var_PK_control].SetToNullValue();
    }

    /// <summary>
    /// Disposes the components container when one exists, then lets the base form release its
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Sets only the base form properties; the constructor then replaces Name, Text and size and
    /// builds every control itself.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(lib_altas_modif));
        ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
        this.SuspendLayout();
        // 
        // lib_altas_modif
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(685, 606);
        this.Name = "lib_altas_modif";
        this.RootElement.ApplyShapeToControl = true;
        this.Text = "";
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);

    }
    #endregion
}
}
