/*
 * Shows a month picker whose list comes from the meses table, lets the user check one or several
 * months, and then calls a method named by a "Clase.Metodo" string through reflection. The
 * constructor stores the options and builds the controls. The Shown handler binds the data and may
 * disable months not yet reached. The Aceptar click validates the checks, joins codes and names
 * with commas, and invokes the target with the MDI form, the codes and the names.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.Enumerations;
using Telerik.WinControls.UI;

namespace obdazoidad
{
    public partial class selecciona_meses : Telerik.WinControls.UI.RadForm
    {
        funciones_publicas funciones_publicas = new funciones_publicas();
        /// <summary>
        /// Replaced by the form passed to the constructor, and handed on as the first argument of
        /// the invoked method.
        /// </summary>
        RadForm obj_form_mdi = new RadForm();
        RadButton cmd_aceptar = new RadButton();
        /// <summary>
        /// This initial instance is replaced in crea_objetos, and the handlers work on the one
        /// created there.
        /// </summary>
        RadCheckedListBox obj_checked_list_meses = new RadCheckedListBox();

        bool var_multiseleccion = false;
        bool var_solo_meses_activos = false;
        /// <summary>
        /// Holds the class and method to run as "Clase.Metodo". The class is looked up in the
        /// namespace named by Globales.var_detalle_sistema.
        /// </summary>
        string var_clase_punto_funcion_ejecutar = "";
        public selecciona_meses(RadForm par_obj_form_mdi,string par_titulo,string par_clase_punto_funcion_ejecutar,Boolean par_multiseleccion,Boolean par_solo_meses_activos)
        {
            InitializeComponent();
            Shown += evento_shown;
            this.funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
            this.Size = new Size(300, 362);
            this.var_multiseleccion = par_multiseleccion;
            this.var_solo_meses_activos = par_solo_meses_activos;
            this.var_clase_punto_funcion_ejecutar = par_clase_punto_funcion_ejecutar;
            obj_form_mdi = par_obj_form_mdi;
            this.Name = "selecciona_meses";
            this.Text = par_titulo;
            // Must run after var_multiseleccion is set, since crea_objetos reads it for the label
            // text and for the list's MultiSelect.
            crea_objetos();
        }

        private void evento_shown(object sender, EventArgs e)
        {
            // The months database name comes from the system setting base_complementos, read when
            // the form is first shown.
            string var_db_libcon1 = this.funciones_publicas.lee_configuracion_sistema("base_complementos")?.ToString();
            string var_sql_tablas = "use " + var_db_libcon1 + " select meses.* from meses order by meses.codigo";
            DataTable ds_tablas = this.funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(var_sql_tablas);
            obj_checked_list_meses.DataSource = ds_tablas;
            // codigo is the month number: it is compared with the current month below and passed
            // on as the selected code.
            obj_checked_list_meses.ValueMember = "codigo";
            obj_checked_list_meses.DisplayMember = "detalle";
            //si la variable var_solo_meses_activos es true, resuelve si el año esta en curso
            //se deben desactivar los meses aun no cumplidos hasta la fecha actual
            if (var_solo_meses_activos == true)
            {
                int var_anio_inicio_ejercicio = Globales.var_fecha_inicio_ejercicio.Year;

                int var_mes_actual = DateTime.Now.Month; ;

                // Months are limited only when the fiscal year starts in the current calendar
                // year; otherwise every item keeps its default enabled state. For example, in
                // April items with codigo 1 to 4 stay enabled and 5 to 12 are disabled. A codigo
                // that does not convert to an integer throws here.
                if (var_anio_inicio_ejercicio == DateTime.Now.Year)
                {
                    for (int i = 0; i < obj_checked_list_meses.Items.Count; i++)
                    {
                        if (Convert.ToInt32(obj_checked_list_meses.Items[i].Value) > var_mes_actual)
                        {
                            obj_checked_list_meses.Items[i].Enabled = false;
                        }
                        else
                        {
                            obj_checked_list_meses.Items[i].Enabled = true;
                        }
                    }

                }
            }
            CenterToScreen();
        }

        private void crea_objetos()
        {
            // var_pos_x is post-incremented, so the label gets 0, the list 1 and the button also
            // 1.
            int var_pos_x = 0;
            string var_mensaje = "";
            if (var_multiseleccion == true)
            {
                var_mensaje = "SELECCIONE UNO O VARIOS MESES";
            }
            else
            {
                var_mensaje = "SELECCIONE UN MES";
            }

            Telerik.WinControls.UI.RadLabel lbl_titulo = funciones_publicas.crea_rad_label("lbl_titulo", var_pos_x++, 272, 24, 10, 10, var_mensaje, "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleCenter);
            this.Controls.Add(lbl_titulo);

            obj_checked_list_meses = funciones_publicas.crea_Rad_CheckedListBox("obj_check_meses", var_pos_x, 272, 245, 40, 10, "", "Arial", 12, FontStyle.Bold);
            obj_checked_list_meses.MultiSelect = var_multiseleccion;
            obj_checked_list_meses.CheckOnClickMode = CheckOnClickMode.FirstClick;
            this.Controls.Add(obj_checked_list_meses);


            cmd_aceptar = funciones_publicas.crea_rad_button("cmd_aceptar", var_pos_x++, (int)(100), (int)(30), (int)(295), (int)(10), "Aceptar", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            cmd_aceptar.Click += click_en_aceptar;
            this.Controls.Add(cmd_aceptar);

        }

        private void click_en_aceptar(object sender,EventArgs e)
        {
            try
            {
                //obtiene el codigo del mes seleccionado y su nombre

                string var_codigos_meses_seleccionados = "";
                string var_nombre_meses_seleccionados = "";
                //si no se selecciona ningun mes, rechaza el punto f.
                if (var_multiseleccion == false && obj_checked_list_meses.CheckedItems.Count==0)
                {
                    funciones_publicas.mensaje_informacion("Debe seleccionar un mes para poder continuar","");
                    return;
                }
                if (var_multiseleccion == true && obj_checked_list_meses.CheckedItems.Count == 0)
                {
                    funciones_publicas.mensaje_informacion("Debe seleccionar uno o varios meses para poder continuar","");
                    return;
                }
                if (var_multiseleccion == false && obj_checked_list_meses.CheckedItems.Count > 1)
                {
                    funciones_publicas.mensaje_informacion("Solo se puede seleccionar un mes", "");
                    return;
                }



                // Walking Items by CheckState instead of CheckedItems keeps the list's order, so
                // codes and names line up position by position.
                for (int i = 0; i < obj_checked_list_meses.Items.Count; i++) {
                    ToggleState var_seleccionado = obj_checked_list_meses.Items[i].CheckState;
                    if (var_seleccionado==ToggleState.On)
                    {
                        var_codigos_meses_seleccionados = var_codigos_meses_seleccionados + obj_checked_list_meses.Items[i].Value.ToString().Trim() + ",";
                        var_nombre_meses_seleccionados = var_nombre_meses_seleccionados + obj_checked_list_meses.Items[i].Text.Trim() + ",";
                    }
                }
                // Drops the trailing comma: codes 1 and 3 build "1,3," and become "1,3".
                var_codigos_meses_seleccionados = var_codigos_meses_seleccionados.Substring(0,var_codigos_meses_seleccionados.Length-1);
                var_nombre_meses_seleccionados = var_nombre_meses_seleccionados.Substring(0,var_nombre_meses_seleccionados.Length-1);
                //ejecuta el punto de funcion llamado, e ingresa los parámetros a ejecutar en el orden codigo y nombre del mes
                try
                {
                    // Word 0 and word 1 of the string, with "." as separator, become the class and
                    // method names.
                    string clase_funcion = this.funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 0,".").Trim();
                    string metodo = this.funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 1, ".").Trim();

                    Type Tipo;
                    object Instancia;
                    MethodInfo Metodo;
                    // If no such type exists, Tipo is null and CreateInstance throws, which the
                    // catch below reports. The class also needs a public parameterless
                    // constructor, and the public method must take the form and two strings.
                    Tipo = Assembly.GetExecutingAssembly().GetType(Globales.var_detalle_sistema.Trim() + "." + clase_funcion);
                    Instancia = Activator.CreateInstance(Tipo);
                    Metodo = Tipo.GetMethod(metodo);
                    // Exceptions raised inside the invoked method arrive wrapped in
                    // TargetInvocationException, so the message shown is that wrapper's.
                    Metodo.Invoke(Instancia, new object[] { obj_form_mdi,var_codigos_meses_seleccionados, var_nombre_meses_seleccionados });

                }
                catch (Exception error)
                {
                    funciones_publicas.mensaje_error(error.Message, "");
                }
                
            }
            catch (Exception error)
            {
                // Catches errors outside the reflection call, such as those raised while reading
                // the checked items.
                funciones_publicas.mensaje_error(error.Message,"");
            }
        }
    }
}
