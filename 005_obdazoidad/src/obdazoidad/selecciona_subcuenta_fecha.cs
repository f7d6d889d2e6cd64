/*
 * Builds a dialog for choosing a range of sub accounts and a date range, then runs a method that
 * is named by a "Clase.Metodo" string. The constructor stores the parent form and that string, and
 * crea_objetos places the controls row by row. crea_objetos adds to var_arriba for each row, and
 * the constructor then uses that total as the form height. Each sub-account row has two ways to
 * fill it: leaving the code box looks the code up, and the Buscar button opens a picker dialog.
 * Both handlers share one method per event and tell the rows apart by the sender's Name.
 * click_cmd_aceptar checks the inputs, then finds the target type and method by reflection and
 * calls it with the chosen range.
 */
using System;
using Telerik.WinControls.UI;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace obdazoidad
{
    public class selecciona_subcuenta_fecha  : Telerik.WinControls.UI.RadForm
    {
        /// <summary>
        /// Counter for the controls' tab order; each label, box and picker takes the next value
        /// through var_tab_index++.
        /// </summary>
        private int var_tab_index = 0;
        /// <summary>
        /// Running offset that starts at 10 and grows by 30 for each row, 10 after the divider and
        /// 65 after the button, so it ends at 10+30+30+30+30+10+65 = 205, the height given to the
        /// form.
        /// </summary>
        private int var_arriba = 10;
        //****//
        private string var_clase_punto_funcion_ejecutar = "";
        /// <summary>
        /// Replaced by the constructor argument, and passed as the first argument to the method
        /// invoked on Aceptar.
        /// </summary>
        private RadForm var_radform_mdi = new RadForm();
        //****//
        private RadMaskedEditBox txt_numero_sub_cuenta_desde = new RadMaskedEditBox();
        private RadTextBox txt_detalle_sub_cuenta_desde = new RadTextBox();
        private RadButton cmd_buscar_sub_cuenta_desde = new RadButton();
        //****//
        private RadMaskedEditBox txt_numero_sub_cuenta_hasta = new RadMaskedEditBox();
        private RadTextBox txt_detalle_sub_cuenta_hasta = new RadTextBox();
        private RadButton cmd_buscar_sub_cuenta_hasta = new RadButton();
        //****//
        private RadDateTimePicker txt_fecha_desde = new RadDateTimePicker();
        private RadDateTimePicker txt_fecha_hasta = new RadDateTimePicker();
        private RadButton cmd_aceptar = new RadButton();
        private funciones_publicas funciones_publicas = new funciones_publicas();

        /// <summary>
        /// Order matters here: crea_objetos must run before the Size line, because the height comes
        /// from var_arriba, which only reaches 205 once every row has been added. Calling Trim on
        /// the title and the method string throws if either is null.
        /// </summary>
        public selecciona_subcuenta_fecha(Telerik.WinControls.UI.RadForm par_radform_mdi, string par_titulo, string par_clase_punto_funcion_ejecutar)
        {
            InitializeComponent();
            funciones_publicas.propiedades_generales_formulario(this, obdazoidad.Properties.Resources.icono);
            //****//
            var_radform_mdi = par_radform_mdi;
            var_clase_punto_funcion_ejecutar = par_clase_punto_funcion_ejecutar.Trim();
            // Replaces the placeholder Text that InitializeComponent sets.
            this.Text = par_titulo.Trim();
            crea_objetos();
            this.Size = new Size(1020, var_arriba);
            this.CenterToScreen();
        }

        /// <summary>
        /// Both Buscar buttons get the fixed tab index 1000 rather than var_tab_index++, so they
        /// sit outside the running sequence that the other controls follow.
        /// </summary>
        private void crea_objetos()
        {
            RadLabel lbl_sub_cuenta_desde = funciones_publicas.crea_rad_label("lbl_sub_cuenta_desde", var_tab_index++, 150, 24, var_arriba, 10, "Desde sub cuenta: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_sub_cuenta_desde);
            //****//
            txt_numero_sub_cuenta_desde = funciones_publicas.crea_rad_mask_editbox("txt_numero_sub_cuenta_desde", var_tab_index++, 80, 24, var_arriba, 160, "0", Telerik.WinControls.UI.MaskType.Numeric, "D", "Arial", 10, FontStyle.Regular, HorizontalAlignment.Right, ImeMode.Alpha, false, ' ');
            // Wired to LostFocus, not to Click, so the lookup runs every time the code box loses
            // focus, including when focus moves to the Buscar button beside it.
            this.txt_numero_sub_cuenta_desde.LostFocus += new System.EventHandler(click_cmd_buscar_sub_cuenta_contable_por_codigo);
            this.Controls.Add(txt_numero_sub_cuenta_desde);
            //****//
            cmd_buscar_sub_cuenta_desde = funciones_publicas.crea_rad_button("cmd_buscar_sub_cuenta_desde", 1000, 60, 24, var_arriba - 2, 250, "B&uscar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_buscar_sub_cuenta_desde.Click += new System.EventHandler(click_cmd_consultar_sub_cuenta);
            this.Controls.Add(this.cmd_buscar_sub_cuenta_desde); 
            //****//
            txt_detalle_sub_cuenta_desde = funciones_publicas.crea_rad_textbox("txt_detalle_sub_cuenta_desde ", var_tab_index++, 680, 24, var_arriba, 320, "", 60, "Arial", 8, FontStyle.Bold, HorizontalAlignment.Left, false);
            // The description box is disabled, so the user can't type in it; only the lookup and
            // picker handlers fill it.
            txt_detalle_sub_cuenta_desde.Enabled = false;
            this.Controls.Add(txt_detalle_sub_cuenta_desde);
            //****// 
            var_arriba = var_arriba + 30; 
            RadLabel lbl_sub_cuenta_hasta = funciones_publicas.crea_rad_label("lbl_sub_cuenta_hasta", var_tab_index++, 150, 24, var_arriba, 10, "Hasta sub cuenta: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_sub_cuenta_hasta);
            //****//
            txt_numero_sub_cuenta_hasta = funciones_publicas.crea_rad_mask_editbox("txt_numero_sub_cuenta_hasta", var_tab_index++, 80, 24, var_arriba, 160, "0", Telerik.WinControls.UI.MaskType.Numeric, "D", "Arial", 10, FontStyle.Regular, HorizontalAlignment.Right, ImeMode.Alpha, false, ' ');
            // Shares the same handler as the "desde" box, which tells the two apart by the
            // sender's Name, so the name passed on creation must match the literal tested there.
            this.txt_numero_sub_cuenta_hasta.LostFocus += new System.EventHandler(click_cmd_buscar_sub_cuenta_contable_por_codigo);
            this.Controls.Add(txt_numero_sub_cuenta_hasta);
             //****//
            cmd_buscar_sub_cuenta_hasta = funciones_publicas.crea_rad_button("cmd_buscar_sub_cuenta_hasta", 1000, 60, 24, var_arriba - 2, 250, "Bus&car", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_buscar_sub_cuenta_hasta.Click += new System.EventHandler(click_cmd_consultar_sub_cuenta);
            this.Controls.Add(this.cmd_buscar_sub_cuenta_hasta);
            //****//
            txt_detalle_sub_cuenta_hasta = funciones_publicas.crea_rad_textbox("txt_detalle_sub_cuenta_hasta ", var_tab_index++, 680, 24, var_arriba, 320, "", 60, "Arial", 8, FontStyle.Bold, HorizontalAlignment.Left, false);
            txt_detalle_sub_cuenta_hasta.Enabled = false;
            this.Controls.Add(txt_detalle_sub_cuenta_hasta);
            var_arriba = var_arriba + 30;
            //****//
            RadLabel lbl_fecha_desde = funciones_publicas.crea_rad_label("lbl_fecha_desde", var_tab_index++, 150, 24, var_arriba, 10, "Desde fecha: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_fecha_desde);
            //****//
            this.txt_fecha_desde = funciones_publicas.crea_Rad_DateTime_Picker("txt_fecha_desde", var_tab_index++, 90, 24, var_arriba, 160, "", "Arial", 10, FontStyle.Regular, true);
            DateTime var_fecha_desde = Globales.var_fecha_inicio_ejercicio;
            DateTime var_fecha_hasta = Globales.var_fecha_fin_ejercicio;
            // Both date pickers are limited to the range between
            // Globales.var_fecha_inicio_ejercicio and Globales.var_fecha_fin_ejercicio. The
            // "desde" picker starts at the first of these and the "hasta" picker at the last.
            this.txt_fecha_desde.MinDate = var_fecha_desde;
            this.txt_fecha_desde.MaxDate = var_fecha_hasta;
            this.txt_fecha_desde.Value = Globales.var_fecha_inicio_ejercicio;
            this.Controls.Add(this.txt_fecha_desde);
            var_arriba = var_arriba + 30;
            //****//
            RadLabel lbl_fecha_hasta = funciones_publicas.crea_rad_label("lbl_fecha_hasta", var_tab_index++, 150, 24, var_arriba, 10, "Hasta fecha: ", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight);
            this.Controls.Add(lbl_fecha_hasta);
            //****//
            this.txt_fecha_hasta = funciones_publicas.crea_Rad_DateTime_Picker("txt_fecha_hasta", var_tab_index++, 90, 24, var_arriba, 160, "", "Arial", 10, FontStyle.Regular, true);
            this.txt_fecha_hasta.MinDate = var_fecha_desde;
            this.txt_fecha_hasta.MaxDate = var_fecha_hasta;
            this.txt_fecha_hasta.Value = Globales.var_fecha_fin_ejercicio;
            this.Controls.Add(this.txt_fecha_hasta);
            var_arriba = var_arriba + 30;
            //****//
            RadPanel panel_divisor_00 = funciones_publicas.crea_radpanel("panel_divisor_00", var_tab_index++, 1020, 3, var_arriba, 0, Telerik.WinControls.ElementVisibility.Visible);
            Controls.Add(panel_divisor_00);
            var_arriba = var_arriba + 10; 
            //****//
            this.cmd_aceptar = funciones_publicas.crea_rad_button("cmd_aceptar", var_tab_index++, 110, 24, var_arriba, 10, "&Aceptar", "Arial", 9, FontStyle.Bold, ContentAlignment.MiddleCenter, null);
            this.cmd_aceptar.Click += new System.EventHandler(click_cmd_aceptar);
            this.Controls.Add(this.cmd_aceptar);
            var_arriba = var_arriba + 65;

        }

        /// <summary>
        /// Looks up the code typed in whichever box lost focus, under the current company, and
        /// fills in that row's description. On an error it shows the message, resets the code to
        /// "0", clears the description and puts focus back, so the user can't leave a code that is
        /// unknown or fails the lookup.
        /// </summary>
        private void click_cmd_buscar_sub_cuenta_contable_por_codigo(object sender, EventArgs e)
        {
            //*****//
            string var_control_name = ((Telerik.WinControls.UI.RadMaskedEditBox)sender).Name.Trim();
            string var_id_empresa = Globales.var_id_empresa.ToString().Trim();
            string var_id_sub_cuenta = "";
            //*****//
            if (var_control_name == "txt_numero_sub_cuenta_desde")
            {
                // The description is cleared before the lookup, so a failed query can't leave the
                // text of a previous code on screen.
                txt_detalle_sub_cuenta_desde.Text = "";
                var_id_sub_cuenta = this.txt_numero_sub_cuenta_desde.Text.Trim();
            }
            //*****//
            if (var_control_name == "txt_numero_sub_cuenta_hasta")
            {
                txt_detalle_sub_cuenta_hasta.Text = "";
                var_id_sub_cuenta = this.txt_numero_sub_cuenta_hasta.Text.Trim();
            }
            //*****//
            consulta_sub_cuenta_contable_por_codigo consulta_sub_cuenta_contable_por_codigo = new consulta_sub_cuenta_contable_por_codigo();
            // A non-empty Error string is the only failure signal read here; on success the result
            // is read from Detalle.
            consulta_sub_cuenta_contable_por_codigo.consultar(var_id_sub_cuenta, var_id_empresa, null); 
            if (consulta_sub_cuenta_contable_por_codigo.Error.Trim() != String.Empty)
            {
                funciones_publicas.mensaje_informacion(consulta_sub_cuenta_contable_por_codigo.Error.Trim(), "");
                if (var_control_name == "txt_numero_sub_cuenta_desde")
                {
                    txt_numero_sub_cuenta_desde.Text = "0";
                    txt_detalle_sub_cuenta_desde.Text = "";
                    txt_numero_sub_cuenta_desde.Focus();
                }
                //*****//
                if (var_control_name == "txt_numero_sub_cuenta_hasta")
                {
                    txt_numero_sub_cuenta_hasta.Text = "0";
                    txt_detalle_sub_cuenta_hasta.Text = "";
                    txt_numero_sub_cuenta_hasta.Focus();
                }
            }
            else
            {
                if (var_control_name == "txt_numero_sub_cuenta_desde")
                {
                    // Writes back the trimmed code that was queried, so any spaces around the code
                    // are removed from the box.
                    txt_numero_sub_cuenta_desde.Text = var_id_sub_cuenta;
                    txt_detalle_sub_cuenta_desde.Text = consulta_sub_cuenta_contable_por_codigo.Detalle;
                }
                //*****//
                if (var_control_name == "txt_numero_sub_cuenta_hasta")
                {
                    txt_numero_sub_cuenta_hasta.Text = var_id_sub_cuenta;
                    txt_detalle_sub_cuenta_hasta.Text = consulta_sub_cuenta_contable_por_codigo.Detalle;
                }
            }
        }

        /// <summary>
        /// Opens the account picker as a modal dialog and copies the chosen code and its four-part
        /// description into the row of the button that was pressed. If the user leaves with Salir
        /// set, that row's code and description are emptied instead.
        /// </summary>
        private void click_cmd_consultar_sub_cuenta(object sender, EventArgs e)
        {
            string var_id_empresa = Globales.var_id_empresa.ToString().Trim();
            string var_nombre_control = ((Telerik.WinControls.UI.RadButton)sender).Name.Trim();
            //****//
            consulta_cuentas_contables consulta_cuentas_contables = new consulta_cuentas_contables(true, var_id_empresa, true);
            consulta_cuentas_contables.ShowDialog();
            bool var_salir  = consulta_cuentas_contables.Salir;
            //****//
            if (!var_salir)
            {
                string var_id_cuenta_0 = consulta_cuentas_contables.Codigo;
                // The four detail levels are trimmed and joined with " - ", for example "A - B - C
                // - D". The same string also becomes the tooltip, so text too long for the box can
                // still be read.
                string var_cuenta_cod_contable = consulta_cuentas_contables.Detalle_0.Trim() + " - " + consulta_cuentas_contables.Detalle_1.Trim() + " - " + consulta_cuentas_contables.Detalle_2.Trim() + " - " + consulta_cuentas_contables.Detalle_3.Trim();
                //****//
                if (var_nombre_control == "cmd_buscar_sub_cuenta_desde")
                {
                    txt_numero_sub_cuenta_desde.Text = var_id_cuenta_0;
                    txt_detalle_sub_cuenta_desde.Text = var_cuenta_cod_contable;
                    txt_detalle_sub_cuenta_desde.TextBoxElement.TextBoxItem.ToolTipText = var_cuenta_cod_contable;
                }
                if (var_nombre_control == "cmd_buscar_sub_cuenta_hasta")
                {
                    txt_numero_sub_cuenta_hasta.Text = var_id_cuenta_0;
                    txt_detalle_sub_cuenta_hasta.Text = var_cuenta_cod_contable;
                    txt_detalle_sub_cuenta_hasta.TextBoxElement.TextBoxItem.ToolTipText = var_cuenta_cod_contable;
                }
            }
            else
            {
                if (var_nombre_control == "cmd_buscar_sub_cuenta_desde")
                {
                    // Leaving the code empty here means Aceptar will refuse to proceed until the
                    // row is filled again.
                    txt_numero_sub_cuenta_desde.Text = "";
                    txt_detalle_sub_cuenta_desde.Text = "";
                }
                if (var_nombre_control == "cmd_buscar_sub_cuenta_hasta")
                {
                    txt_numero_sub_cuenta_hasta.Text = "";
                    txt_detalle_sub_cuenta_hasta.Text = "";
                }
            }
            // Disposed only after Codigo, Detalle_0 to Detalle_3 and Salir have been read.
            consulta_cuentas_contables.Dispose();
        }
        
        //****//
        private void click_cmd_aceptar(object sender, EventArgs e)
        {
            //****//
            if (txt_numero_sub_cuenta_desde.Text.Trim() == String.Empty)
            {
                funciones_publicas.mensaje_informacion("No puede estar vacio el campo numero de sub cuenta desde", "");
                txt_numero_sub_cuenta_desde.Text = "0";
                txt_numero_sub_cuenta_desde.Focus();
            }
            else if (txt_numero_sub_cuenta_hasta.Text.Trim() == String.Empty)
            {
                funciones_publicas.mensaje_informacion("No puede estar vacio el campo numero de sub cuenta hasta", "");
                txt_numero_sub_cuenta_hasta.Text = "0";
                txt_numero_sub_cuenta_hasta.Focus();
            }
            else
            {
                // Convert.ToInt32 is reached only after both boxes were found non-empty. Text that
                // is not a valid number would throw here, and no try block covers this line.
                int var_desde = Convert.ToInt32(txt_numero_sub_cuenta_desde.Text);
                int var_hasta = Convert.ToInt32(txt_numero_sub_cuenta_hasta.Text);
                // Because this comparison runs first, desde = -1 and hasta = 5 passes it and is
                // caught by the negative check that follows.
                if (var_desde > var_hasta)
                {
                    funciones_publicas.mensaje_informacion("El campo numero de sub cuenta desde no puede ser mayor que el campo numero de sub cuenta hasta","");
                    txt_numero_sub_cuenta_desde.Focus();
                }
                else if (var_desde < 0)
                {
                    funciones_publicas.mensaje_informacion("El campo numero de sub cuenta desde no puede ser menor que 0", "");
                    txt_numero_sub_cuenta_desde.Focus();
                }
                else if (var_hasta < 0)
                {
                    funciones_publicas.mensaje_informacion("El campo numero de sub cuenta hasta no puede ser menor que 0", "");
                    txt_numero_sub_cuenta_hasta.Focus();
                }
                else if (var_desde == 0 && var_hasta > 0)
                {
                    funciones_publicas.mensaje_informacion("El campo numero de sub cuenta desde no puede ser igual que 0 y el campo numero de sub cuenta hasta mayor que cero", "");
                    txt_numero_sub_cuenta_desde.Focus();
                }
                else if (var_desde > 0 && var_hasta == 0)
                {
                    funciones_publicas.mensaje_informacion("El campo numero de sub cuenta desde no puede ser mayor que 0 y el campo numero de sub cuenta hasta igual que cero", "");
                    txt_numero_sub_cuenta_desde.Focus();
                }
                else
                {
                    //****//
                     DateTime var_fecha_desde = txt_fecha_desde.Value;
                     DateTime var_fecha_hasta = txt_fecha_hasta.Value;
                     if (var_fecha_desde > var_fecha_hasta)
                     {
                         funciones_publicas.mensaje_informacion("El campo fecha desde no puede ser mayor que el campo fecha hasta","");
                         txt_fecha_desde.Focus();
                     }
                     else
                     {
                         // When the method string is empty, a valid Aceptar click does nothing and
                         // shows no message.
                         if (var_clase_punto_funcion_ejecutar != String.Empty)
                         {
                             try
                             {
                                 // The string is split on "." with getwordnum, taking piece 0 as
                                 // the class name and piece 1 as the method name.
                                 string var_detalle_clase = funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 0, ".").Trim();
                                 string var_funcion_ejecutar = funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 1, ".").Trim();
                                 // The type is looked up only in the executing assembly, under the
                                 // namespace prefix Globales.var_detalle_sistema. If the name
                                 // doesn't match, type is null and CreateInstance throws, and the
                                 // catch below shows that message.
                                 Type type = Assembly.GetExecutingAssembly().GetType(Globales.var_detalle_sistema.Trim() + "." + var_detalle_clase);
                                 // Activator.CreateInstance needs a public parameterless
                                 // constructor on the target class.
                                 Object instance = Activator.CreateInstance(type);
                                 // GetMethod finds the method by name alone, so it must be public.
                                 // A null result makes Invoke throw, and an overloaded name makes
                                 // GetMethod throw an ambiguous-match error.
                                 MethodInfo metodo = type.GetMethod(var_funcion_ejecutar);
                                 // The target method must accept seven arguments in this order:
                                 // the parent form, the "desde" number, its description, the
                                 // "hasta" number, its description, and the two dates as the
                                 // pickers' display text rather than as DateTime values.
                                 metodo.Invoke(instance, new Object[] { var_radform_mdi, var_desde, txt_detalle_sub_cuenta_desde.Text.Trim(), var_hasta,
                                                                        txt_detalle_sub_cuenta_hasta.Text.Trim(), 
                                                                        txt_fecha_desde.Text, 
                                                                        txt_fecha_hasta.Text }); 
                             }
                             catch (Exception ex)
                             {
                                 // Exceptions thrown inside the invoked method arrive wrapped in a
                                 // TargetInvocationException, so the message shown here is the
                                 // wrapper's, not the inner one.
                                 funciones_publicas.mensaje_informacion(ex.Message, "");
                             }
                         }
                     }
                }
            }
        }

        /// <summary>
        /// Disposes the components container when it exists and disposal is explicit, then hands
        /// off to the base form's disposal.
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
        /// Sets only the form's scaling and a placeholder Name and Text; every control is created
        /// in crea_objetos.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // selecciona_cuenta_moneda_fecha
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "selecciona_cuenta_moneda_fecha";
            this.Text = "selecciona_cuenta_moneda_fecha";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
    }
}
