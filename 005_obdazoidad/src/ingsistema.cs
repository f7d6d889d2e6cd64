/*
 * Three Telerik dialog forms that collect input and return it through public properties, which the
 * caller reads after the form closes. The first is a single text prompt and the second edits the
 * three fields of a menu entry; both are filled and read around a show. The third is a login form
 * that loads user names from SQL Server into an autocomplete box when it is shown. Its Ingresar
 * button checks the name and key against the usuarios table and stores id, name and theme on
 * success. Every form builds its controls in code through a shared helper object,
 * funciones_publicas.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Telerik.WinControls.UI;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using Telerik.WinControls.UI.Localization;
using System.Globalization;
using Telerik.WinControls;

namespace obdazoidad
{
/// <summary>
/// Text prompt that the caller builds with a title, maximum length, password flag and multiline
/// flag. After the form closes, valor_retornado holds the trimmed text, or "" if the form was
/// closed without a successful Aceptar.
/// </summary>
public class ingresa_texto_1 : Telerik.WinControls.UI.RadForm
{
    private Telerik.WinControls.UI.RadTextBox txt_texto;
    private Telerik.WinControls.UI.RadButton btn_aceptar;
    private System.ComponentModel.IContainer components = null;

    //para regresar el valor al form que accesa
    public string valor_retornado { get; set; }

    private funciones_publicas funciones_publicas = new funciones_publicas();

    /// <summary>
    /// Controls are stacked downward with posicion_y. In multiline mode the box is 100 high, so the
    /// separator lands at 10+40+70=120 and the button at 130, inside the 200-high form. In
    /// single-line mode the box is 30 high, the separator sits at 50 and the button at 60, inside a
    /// 130-high form. Each helper call receives the next value of num_not_componente: 0, 1, 2.
    /// </summary>
    public ingresa_texto_1(string par_titulo, int par_cant_max_car, bool par_password, bool par_multilinea)
    {

        InitializeComponent();
        this.valor_retornado = "";
        this.Shown += this.evento_shown;

        this.funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
        if (par_multilinea == true)
        {
            this.Size = new System.Drawing.Size(450, 200);
        }
        else
        {
            this.Size = new System.Drawing.Size(450, 130);
        }
        this.Name = "ingresa_texto_1";
        this.Text = par_titulo.Trim();
        this.MinimizeBox = false;
        int num_not_componente = 0;
        int posicion_y = 10;
        int var_salto_y = 40;

        // This replaces the culture of the whole current (UI) thread, not just this form. Number
        // and date formatting and parsing done later on this thread will use en-US.
        System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

        if (par_multilinea == true)
        {
            txt_texto = funciones_publicas.crea_rad_textbox("txt_texto", num_not_componente++, 434, 100, posicion_y, 4, "",
                60, "Arial", 10, FontStyle.Bold, HorizontalAlignment.Left, par_multilinea);

            posicion_y = posicion_y + var_salto_y + 70;
        }
        else
        {
            txt_texto = funciones_publicas.crea_rad_textbox("txt_texto", num_not_componente++, 434, 30, posicion_y, 4, "",
                    60, "Arial", 10, FontStyle.Bold, HorizontalAlignment.Left, par_multilinea);

            posicion_y = posicion_y + var_salto_y;
        }
        // MaxLength comes from the caller. The Center alignment set next overrides the Left
        // alignment passed to the helper.
        txt_texto.MaxLength = par_cant_max_car;
        txt_texto.TextAlign = HorizontalAlignment.Center;
        if (par_password == true)
        {
            this.txt_texto.PasswordChar = '#';
        }
        this.Controls.Add(this.txt_texto);

        Label obj_label_linea_1 = funciones_publicas.crea_label_linea("obj_label_linea_1", num_not_componente++, 570, posicion_y, 0);
        this.Controls.Add(obj_label_linea_1);
        posicion_y = posicion_y + 10;

        btn_aceptar = funciones_publicas.crea_rad_button("btn_aceptar", num_not_componente++, 70, 30, posicion_y, 10, "&Aceptar",
        "Arial", 10, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter);
        btn_aceptar.Click += this.click_aceptar;
        this.Controls.Add(this.btn_aceptar);
    }

    /// <summary>
    /// Text made only of whitespace counts as empty: a message is shown and the dialog stays open
    /// with focus on the box. Otherwise the trimmed text is stored before Close, so the caller
    /// reads it once ShowDialog or Show returns.
    /// </summary>
    private void click_aceptar(object sender, System.EventArgs e)
    {
        if (this.txt_texto.Text.Trim() == string.Empty)
        {
            this.funciones_publicas.mensaje_informacion("No puede estar vacio el texto", "");
            this.txt_texto.Focus();
        }
        else
        {
            this.valor_retornado = this.txt_texto.Text.Trim();
            this.Close();
        }
    }

    //limpia el texto y asigna el focus al campo
    private void evento_shown(object sender, EventArgs e)
    {
        // Clearing on Shown means a reused instance never starts with the previous text or returns
        // a stale value if closed without accepting.
        this.txt_texto.Text = "";
        this.valor_retornado = "";
        this.txt_texto.Focus();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "ingresa_texto_1";
        this.Text = "ingresa_texto_1";
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);
    }
}
/// <summary>
/// Editor for a menu entry. The caller sets the set_* properties before showing the form and reads
/// the get_* properties after it closes. The get_* properties stay null until Aceptar or Salir
/// assigns them.
/// </summary>
public class ingresa_texto_menu : Telerik.WinControls.UI.RadForm
{
    private System.ComponentModel.IContainer components = null;
    private Telerik.WinControls.UI.RadLabel lbl_texto_mostrar;
    private Telerik.WinControls.UI.RadLabel lbl_modulo_ejecutar;
    private Telerik.WinControls.UI.RadLabel lbl_no_mostrar_si;
    private Telerik.WinControls.UI.RadTextBox txt_texto_mostrar;
    private Telerik.WinControls.UI.RadTextBox txt_modulo_ejecutar;
    private Telerik.WinControls.UI.RadTextBox txt_no_mostrar_si;
    private Telerik.WinControls.UI.RadButton btn_aceptar;
    private Telerik.WinControls.UI.RadButton btn__salir;

    //para los accesos
    public string get_texto { get; set; }
    public string get_modulo { get; set; }
    public string get_no_mostrar_si { get; set; }

    public string set_texto { get; set; }
    public string set_modulo { get; set; }
    public string set_no_mostrar_si { get; set; }

    public ingresa_texto_menu()
    {
        InitializeComponent();
        this.Shown += this.evento_shown;
    }

    private void evento_shown(object sender, EventArgs e)
    {
        // Loads the caller-supplied values every time the form is shown, then puts the cursor on
        // the display-text field.
        this.txt_texto_mostrar.Text = this.set_texto;
        this.txt_modulo_ejecutar.Text = this.set_modulo;
        this.txt_no_mostrar_si.Text = this.set_no_mostrar_si;
        this.txt_texto_mostrar.Focus();
    }

    private void btn_aceptar_Click(object sender, EventArgs e)
    {
        // Only the module field and the no-show field are checked for ';'; the display text may
        // contain it. On rejection the method returns with the form still open and nothing
        // assigned.
        if (this.txt_modulo_ejecutar.Text.Contains(";") == true)
        {
            System.Windows.Forms.MessageBox.Show("El campo modulo a ejecutar no puede contener el caracter ';'", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            return;
        }

        if (this.txt_no_mostrar_si.Text.Contains(";") == true)
        {
            System.Windows.Forms.MessageBox.Show("El campo no mostrar si no puede contener el caracter ';'", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            return;
        }
        
        // The inputs are blanked after acceptance, so showing this same instance again without
        // setting them anew starts with empty fields.
        this.set_texto = "";
        this.set_modulo = "";
        this.set_no_mostrar_si = "";

        this.get_texto = this.txt_texto_mostrar.Text;
        this.get_modulo = this.txt_modulo_ejecutar.Text;
        this.get_no_mostrar_si = this.txt_no_mostrar_si.Text;

        this.Close();
    }

    /// <summary>
    /// Cancelling leaves every get_* as "". The caller cannot tell this apart from accepting three
    /// empty fields.
    /// </summary>
    private void btn__salir_Click(object sender, EventArgs e)
    {
        this.set_texto = "";
        this.set_modulo = "";
        this.set_no_mostrar_si = "";

        this.get_texto = "";
        this.get_modulo = "";
        this.get_no_mostrar_si = "";

        this.Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.lbl_texto_mostrar = new Telerik.WinControls.UI.RadLabel();
        this.lbl_modulo_ejecutar = new Telerik.WinControls.UI.RadLabel();
        this.lbl_no_mostrar_si = new Telerik.WinControls.UI.RadLabel();
        this.txt_texto_mostrar = new Telerik.WinControls.UI.RadTextBox();
        this.txt_modulo_ejecutar = new Telerik.WinControls.UI.RadTextBox();
        this.txt_no_mostrar_si = new Telerik.WinControls.UI.RadTextBox();
        this.btn_aceptar = new Telerik.WinControls.UI.RadButton();
        this.btn__salir = new Telerik.WinControls.UI.RadButton();
        ((System.ComponentModel.ISupportInitialize)(this.lbl_texto_mostrar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.lbl_modulo_ejecutar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.lbl_no_mostrar_si)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.txt_texto_mostrar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.txt_modulo_ejecutar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.txt_no_mostrar_si)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.btn_aceptar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.btn__salir)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
        this.SuspendLayout();
        // 
        // lbl_texto_mostrar
        // 
        this.lbl_texto_mostrar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
        this.lbl_texto_mostrar.Location = new System.Drawing.Point(13, 13);
        this.lbl_texto_mostrar.Name = "lbl_texto_mostrar";
        this.lbl_texto_mostrar.Size = new System.Drawing.Size(156, 18);
        this.lbl_texto_mostrar.TabIndex = 0;
        this.lbl_texto_mostrar.Text = "Texto a mostrar en el menu:";
        // 
        // lbl_modulo_ejecutar
        // 
        this.lbl_modulo_ejecutar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
        this.lbl_modulo_ejecutar.Location = new System.Drawing.Point(63, 37);
        this.lbl_modulo_ejecutar.Name = "lbl_modulo_ejecutar";
        this.lbl_modulo_ejecutar.Size = new System.Drawing.Size(106, 18);
        this.lbl_modulo_ejecutar.TabIndex = 1;
        this.lbl_modulo_ejecutar.Text = "Modulo a ejecutar:";
        // 
        // lbl_no_mostrar_si
        // 
        this.lbl_no_mostrar_si.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
        this.lbl_no_mostrar_si.Location = new System.Drawing.Point(88, 61);
        this.lbl_no_mostrar_si.Name = "lbl_no_mostrar_si";
        this.lbl_no_mostrar_si.Size = new System.Drawing.Size(81, 18);
        this.lbl_no_mostrar_si.TabIndex = 2;
        this.lbl_no_mostrar_si.Text = "No mostrar si:";
        // 
        // txt_texto_mostrar
        // 
        this.txt_texto_mostrar.AutoSize = false;
        this.txt_texto_mostrar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
        this.txt_texto_mostrar.Location = new System.Drawing.Point(167, 10);
        this.txt_texto_mostrar.MaxLength = 120;
        this.txt_texto_mostrar.Name = "txt_texto_mostrar";
        this.txt_texto_mostrar.Size = new System.Drawing.Size(692, 20);
        this.txt_texto_mostrar.TabIndex = 3;
        this.txt_texto_mostrar.WordWrap = false;
        // 
        // txt_modulo_ejecutar
        // 
        this.txt_modulo_ejecutar.AutoSize = false;
        this.txt_modulo_ejecutar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
        this.txt_modulo_ejecutar.Location = new System.Drawing.Point(167, 35);
        this.txt_modulo_ejecutar.MaxLength = 200;
        this.txt_modulo_ejecutar.Name = "txt_modulo_ejecutar";
        this.txt_modulo_ejecutar.Size = new System.Drawing.Size(692, 20);
        this.txt_modulo_ejecutar.TabIndex = 4;
        this.txt_modulo_ejecutar.WordWrap = false;
        // 
        // txt_no_mostrar_si
        // 
        this.txt_no_mostrar_si.AutoSize = false;
        this.txt_no_mostrar_si.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
        this.txt_no_mostrar_si.Location = new System.Drawing.Point(167, 61);
        this.txt_no_mostrar_si.MaxLength = 200;
        this.txt_no_mostrar_si.Name = "txt_no_mostrar_si";
        this.txt_no_mostrar_si.Size = new System.Drawing.Size(692, 20);
        this.txt_no_mostrar_si.TabIndex = 5;
        this.txt_no_mostrar_si.WordWrap = false;
        // 
        // btn_aceptar
        // 
        this.btn_aceptar.Location = new System.Drawing.Point(13, 109);
        this.btn_aceptar.Name = "btn_aceptar";
        this.btn_aceptar.Size = new System.Drawing.Size(110, 24);
        this.btn_aceptar.TabIndex = 6;
        this.btn_aceptar.Text = "&Aceptar";
        this.btn_aceptar.Click += new System.EventHandler(this.btn_aceptar_Click);
        // 
        // btn__salir
        // 
        this.btn__salir.Location = new System.Drawing.Point(749, 109);
        this.btn__salir.Name = "btn__salir";
        this.btn__salir.Size = new System.Drawing.Size(110, 24);
        this.btn__salir.TabIndex = 7;
        this.btn__salir.Text = "&Salir";
        this.btn__salir.Click += new System.EventHandler(this.btn__salir_Click);
        // 
        // ingresa_texto_menu
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(862, 140);
        this.ControlBox = false;
        this.Controls.Add(this.btn__salir);
        this.Controls.Add(this.btn_aceptar);
        this.Controls.Add(this.txt_no_mostrar_si);
        this.Controls.Add(this.txt_modulo_ejecutar);
        this.Controls.Add(this.txt_texto_mostrar);
        this.Controls.Add(this.lbl_no_mostrar_si);
        this.Controls.Add(this.lbl_modulo_ejecutar);
        this.Controls.Add(this.lbl_texto_mostrar);
        this.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
        this.Name = "ingresa_texto_menu";
        this.RootElement.ApplyShapeToControl = true;
        this.Text = "Datos del menu";
        ((System.ComponentModel.ISupportInitialize)(this.lbl_texto_mostrar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.lbl_modulo_ejecutar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.lbl_no_mostrar_si)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.txt_texto_mostrar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.txt_modulo_ejecutar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.txt_no_mostrar_si)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.btn_aceptar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.btn__salir)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
/// <summary>
/// Login form. On success id_usuario, det_usuario and tema are set and the form closes. Salir or
/// three failed attempts leave id and name as "".
/// </summary>
public class ingreso_sistema : Telerik.WinControls.UI.RadForm
{
    /// <summary>
    /// Public fields backing the properties below. Writing either the field or the property changes
    /// the same value.
    /// </summary>
    public string _id_usuario;
    public string _det_usuario;
    public string _tema;
    /// <summary>
    /// Failed login count for the life of this instance. It is never reset on success, and the
    /// third failure exits the application.
    /// </summary>
    private int var_cont_intentos;

    private funciones_publicas funciones_publicas = new funciones_publicas();

    //variables para control a nivel usuario
    private DataTable datatable_usuarios = new DataTable("usuarios");

    private Telerik.WinControls.UI.RadAutoCompleteBox txt_usuario;
    private Telerik.WinControls.UI.RadTextBox txt_clave;
    private Telerik.WinControls.UI.RadButton btn_ingresar;
    private Telerik.WinControls.UI.RadButton btn_salir;
    private System.ComponentModel.IContainer components = null;

    public string id_usuario
    {
        get { return _id_usuario; }
        set { _id_usuario = value; }
    }

    public string det_usuario
    {
        get { return _det_usuario; }
        set { _det_usuario = value; }
    }

    public string tema
    {
        get { return _tema; }
        set { _tema = value; }
    }


    /// <summary>
    /// The "usuario" column is added before the table is bound to the autocomplete box. The rows
    /// are added later, in the Shown handler, so suggestions only become available once the form is
    /// on screen.
    /// </summary>
    public ingreso_sistema()
    {
        this._id_usuario = "";
        this._det_usuario = "";
        this._tema = "";

        this.var_cont_intentos = 0;

        //datatable para traer los usuarios para el autocompletar
        this.datatable_usuarios.Columns.Add("usuario", typeof(System.String));
        //fin datatable para traer los usuarios para el autocompletar

        InitializeComponent();
        this.funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
        this.Size = new System.Drawing.Size(530, 220);

        this.Name = "ingresa_al_sistema";
        this.Text = "Ingreso al sistema";
        this.Shown += this.evento_shown;

        //usuario
        Telerik.WinControls.UI.RadLabel lbl_usuario = funciones_publicas.crea_rad_label("lbl_usuario", 1, 100, 33, 28, 9, "Usuario:",
        "Arial", 16, System.Drawing.FontStyle.Bold, System.Drawing.ContentAlignment.MiddleRight);
        this.Controls.Add(lbl_usuario);


        txt_usuario = funciones_publicas.crea_rad_autocompletebox("txt_usuario", 2, 401, 35, 27, 110, "",
            60, "Arial", 16, FontStyle.Bold, HorizontalAlignment.Left, false, "usuario", "usuario", AutoCompleteMode.Suggest);

        // The BindingSource wraps the same DataTable instance that consulta_usuarios later fills.
        // Rows added afterwards reach the autocomplete through the binding, with no rebinding
        // needed.
        txt_usuario.AutoCompleteDataSource = new BindingSource(GetAutoCompleteDataSource(), string.Empty);

        this.Controls.Add(this.txt_usuario);

        //clave
        Telerik.WinControls.UI.RadLabel lbl_clave = funciones_publicas.crea_rad_label("lbl_clave", 3, 100, 33, 68, 9, "Clave:",
        "Arial", 16, System.Drawing.FontStyle.Bold, System.Drawing.ContentAlignment.MiddleRight);
        this.Controls.Add(lbl_clave);


        txt_clave = funciones_publicas.crea_rad_textbox("txt_clave", 4, 401, 35, 67, 110, "",
            20, "Arial", 16, FontStyle.Bold, HorizontalAlignment.Left, false);
        this.txt_clave.PasswordChar = '*';
        this.Controls.Add(this.txt_clave);

        //boton ingresar
        this.btn_ingresar = funciones_publicas.crea_rad_button("btn_ingresar", 5, 134, 51, 128, 12, "&Ingresar",
        "Arial", 14, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter);
        this.btn_ingresar.Click += this.btn_ingresar_Click;
        this.Controls.Add(this.btn_ingresar);

        //boton salir
        this.btn_salir = funciones_publicas.crea_rad_button("btn_salir", 5, 134, 51, 128, 370, "&Salir",
        "Arial", 14, FontStyle.Bold, System.Drawing.ContentAlignment.MiddleCenter);
        this.btn_salir.Click += this.btn_salir_Click;
        this.Controls.Add(this.btn_salir);
    }

    /// <summary>
    /// Builds a "use &lt;database&gt; select" batch. The database name is read from the
    /// configuration key "base_" + var_detalle_sistema + "_menu". The trimmed usuario value of each
    /// returned row is then appended to datatable_usuarios. Any exception shows the message, sets
    /// the process exit code to 1 and ends the application, so the login cannot continue without
    /// the user list.
    /// </summary>
    private void consulta_usuarios()
    {
        try
        {
            //traer los usuarios a un datatable para el campo de auto completar
            string strsql = "use " + funciones_publicas.lee_configuracion_sistema("base_" + Globales.var_detalle_sistema.Trim() + "_menu").ToString().Trim() + 
                " select usuarios.* from usuarios ";
            SqlConnection objsqlconnectionusuarios = funciones_publicas.abre_sql(false, "", "");
            DataTable datatabledetalles = funciones_publicas.libcon1_a_datatable(objsqlconnectionusuarios, strsql, true);
            if (datatabledetalles.Rows.Count > 0)
            {
                for (int i = 0; i < datatabledetalles.Rows.Count; i++)
                {
                    this.datatable_usuarios.Rows.Add(new object[] {datatabledetalles.Rows[i]["usuario"].ToString().Trim() });
                }
            }
            objsqlconnectionusuarios.Close();
        }
        catch (Exception error)
        {
            this.funciones_publicas.mensaje_error(error.Message, "");
            Environment.ExitCode = 1; Application.Exit();
        }
    }

    private DataTable GetAutoCompleteDataSource()
    {
        return this.datatable_usuarios;
    }

    private void btn_salir_Click(object sender, EventArgs e)
    {
        this._id_usuario = "";
        this._det_usuario = "";
        this.Close();
    }

    /// <summary>
    /// Both fields must be non-blank after trimming. Only the user name has ';' removed, while the
    /// key is sent exactly as typed. Both values go in as parameters, but the database name is
    /// concatenated into the SQL text from configuration.
    /// </summary>
    private void btn_ingresar_Click(object sender, EventArgs e)
    {
        if (this.txt_usuario.Text.Trim() == string.Empty)
        {
            this.funciones_publicas.mensaje_informacion("No puede estar vacio el Usuario", "");
            return;
        }
        if (this.txt_clave.Text.Trim() == string.Empty)
        {
            this.funciones_publicas.mensaje_informacion("No puede estar vacia la clave", "");
            return;
        }

        string var_usuario = this.txt_usuario.Text.Replace(";", "");

        SqlConnection objsqlconnectionusuarios = funciones_publicas.abre_sql(false, "", "");
        // Both columns and both parameters are converted to varbinary, so the match is
        // byte-for-byte: letter case and trailing characters count. The left join keeps users with
        // no theme, and isnull turns their missing theme into 60 spaces, which becomes "" after
        // the Trim below.
        string strsql_usuario  = "use " + funciones_publicas.lee_configuracion_sistema("base_" + Globales.var_detalle_sistema.Trim() + "_menu")?.ToString() +
                " select usuarios.*, isnull(temas.detalle, space(60)) as det_tema " + 
                " from usuarios left join temas on temas.id = usuarios.id_tema where " +
                "CONVERT(varbinary(60), usuarios.usuario)  = CONVERT(varbinary(60), @usuario) and " +
                "CONVERT(varbinary(20), usuarios.clave) = CONVERT(varbinary(20), @clave) ";
        SqlCommand cmd_usuario = new SqlCommand(strsql_usuario, objsqlconnectionusuarios);
        // The name and key pass through espacios with widths 60 and 20, matching the VarChar sizes
        // of the parameters and the varbinary lengths in the query.
        cmd_usuario.Parameters.Add("@usuario", SqlDbType.VarChar, 60).Value = funciones_publicas.espacios(var_usuario, 60);
        cmd_usuario.Parameters.Add("@clave", SqlDbType.VarChar, 20).Value = funciones_publicas.espacios(this.txt_clave.Text, 20);
        DataTable dt_usuario = new DataTable();
        try
        {
            using (SqlDataAdapter da_usuario = new SqlDataAdapter(cmd_usuario))
            {
                // On a query error the connection is closed and the message is shown. The failure
                // is not counted as a login attempt.
                da_usuario.Fill(dt_usuario);
            }
        }
        catch (Exception error)
        {
            objsqlconnectionusuarios.Close();
            this.funciones_publicas.mensaje_error(error.Message, "");
            return;
        }
        finally
        {
            cmd_usuario.Dispose();
        }
        // No matching row counts as one failure. Starting from 0, the first and second failures
        // raise the counter to 1 and 2 and return for another try. The third raises it to 3,
        // clears id and name, and calls Application.Exit.
        if (dt_usuario.Rows.Count == 0)
        {
            objsqlconnectionusuarios.Close();
            this.funciones_publicas.mensaje_informacion("El usuario o la clave son erroneas", "");
            var_cont_intentos++;
            if (var_cont_intentos >= 3)
            {
                this.funciones_publicas.mensaje_informacion("Ha superado el limite de intentos fallidos", "");
                this._id_usuario = "";
                this._det_usuario = "";
                Application.Exit();
            }
            return;
        }
        objsqlconnectionusuarios.Close();
        // Only the first matching row is used. The values are trimmed, and the form closes so the
        // caller can read them.
        this._id_usuario = dt_usuario.Rows[0]["id"].ToString().Trim();
        this._det_usuario = dt_usuario.Rows[0]["usuario"].ToString().Trim();
        this._tema = dt_usuario.Rows[0]["det_tema"].ToString().Trim();
        this.Close();
    }

    //carga los usuarios para el autocompletar
    private void evento_shown(object sender, EventArgs e)
    {
        // The user list is loaded on Shown rather than in the constructor, so the form appears
        // before the query runs and any error message has a visible owner.
        this.consulta_usuarios();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
        this.SuspendLayout();
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "ingreso_sistema";
        this.Text = "ingreso_sistema";
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);
    }
}
}
