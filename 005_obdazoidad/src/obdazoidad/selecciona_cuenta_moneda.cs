using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace obdazoidad
{
    /// <summary>
    /// Picks an account range and a currency, then runs the report given as "clase.funcion" with
    /// (MDI form, account from, its detail, account to, its detail, currency code, its detail).
    /// </summary>
    public class selecciona_cuenta_moneda : RadForm
    {
        protected funciones_publicas funciones_publicas = new funciones_publicas();
        protected RadForm var_radform_mdi;
        protected string var_clase_punto_funcion_ejecutar;
        protected RadSpinEditor txt_numero_cuenta_desde;
        protected RadSpinEditor txt_numero_cuenta_hasta;
        protected RadDropDownList drop_moneda;
        protected RadButton cmd_aceptar;
        protected int var_arriba = 10;
        protected int var_tab_index = 0;

        public selecciona_cuenta_moneda(RadForm par_radform_mdi, string par_titulo, string par_clase_punto_funcion_ejecutar)
        {
            var_radform_mdi = par_radform_mdi;
            var_clase_punto_funcion_ejecutar = par_clase_punto_funcion_ejecutar.Trim();
            funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
            this.Text = par_titulo.Trim();
            this.Size = new Size(460, 270);

            txt_numero_cuenta_desde = agrega_cuenta("desde", "Cuenta desde:", 0);
            txt_numero_cuenta_hasta = agrega_cuenta("hasta", "Cuenta hasta:", 9999999);

            this.Controls.Add(funciones_publicas.crea_rad_label("lbl_moneda", var_tab_index++, 130, 24, var_arriba, 5, "Moneda:", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight));
            drop_moneda = funciones_publicas.crea_rad_dropdownlist("drop_moneda", var_tab_index++, 280, 24, var_arriba, 140, "Arial", 10, FontStyle.Regular);
            funciones_publicas.arma_datos_drop_downlist(drop_moneda, "codigo", "detalle", "Seleccione una moneda",
                "use " + funciones_publicas.lee_configuracion_sistema("base_complementos").ToString().Trim() + " select monedas.codigo, monedas.detalle from monedas order by monedas.codigo", null);
            this.Controls.Add(drop_moneda);
            var_arriba += 35;
            // Named as its class: the annual trial balance finds this form by name.
            this.Name = GetType().Name;
        }

        private RadSpinEditor agrega_cuenta(string par_nombre, string par_texto, decimal par_valor)
        {
            this.Controls.Add(funciones_publicas.crea_rad_label("lbl_cuenta_" + par_nombre, var_tab_index++, 130, 24, var_arriba, 5, par_texto, "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight));
            RadSpinEditor spin = funciones_publicas.crea_rad_spineditor("txt_numero_cuenta_" + par_nombre, var_tab_index++, 100, 24, var_arriba, 140, par_valor, 0, 9999999, 0, "Arial", 10, FontStyle.Regular, false, HorizontalAlignment.Right);
            this.Controls.Add(spin);
            var_arriba += 35;
            return spin;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            cmd_aceptar = funciones_publicas.crea_rad_button("cmd_aceptar", var_tab_index++, 100, 30, var_arriba, 170, "Aceptar", "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleCenter);
            cmd_aceptar.Click += (s, a) => acepta();
            this.Controls.Add(cmd_aceptar);
            // The annual trial balance shows its progress here.
            this.Controls.Add(funciones_publicas.crea_rad_progressbar("obj_RadProgressBar", var_tab_index++, 415, 24, var_arriba + 40, 10, "Arial", 8, FontStyle.Regular));
        }

        /// <summary>Arguments after the currency; the date picker adds the two dates.</summary>
        protected virtual object[] argumentos_adicionales() { return new object[0]; }

        protected void acepta()
        {
            int var_desde = Convert.ToInt32(txt_numero_cuenta_desde.Value);
            int var_hasta = Convert.ToInt32(txt_numero_cuenta_hasta.Value);
            if (var_desde > var_hasta)
            {
                funciones_publicas.mensaje_informacion("El campo cuenta desde no puede ser mayor que el campo cuenta hasta", "");
                return;
            }
            if (drop_moneda.SelectedValue == null || Convert.ToInt32(drop_moneda.SelectedValue) == 0)
            {
                funciones_publicas.mensaje_informacion("Debe seleccionar una moneda", "");
                return;
            }
            object[] adicionales = argumentos_adicionales();
            if (adicionales == null)
            {
                return;
            }
            try
            {
                Type type = Assembly.GetExecutingAssembly().GetType(Globales.var_detalle_sistema.Trim() + "." + funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 0, ".").Trim());
                MethodInfo metodo = type.GetMethod(funciones_publicas.getwordnum(var_clase_punto_funcion_ejecutar, 1, ".").Trim());
                object[] argumentos = new object[] { var_radform_mdi, var_desde, var_desde.ToString(), var_hasta, var_hasta.ToString(), Convert.ToInt32(drop_moneda.SelectedValue), drop_moneda.Text.Trim() };
                object[] todos = new object[argumentos.Length + adicionales.Length];
                argumentos.CopyTo(todos, 0);
                adicionales.CopyTo(todos, argumentos.Length);
                metodo.Invoke(Activator.CreateInstance(type), todos);
            }
            catch (Exception ex)
            {
                funciones_publicas.mensaje_informacion(ex.Message, "");
            }
        }
    }
}
