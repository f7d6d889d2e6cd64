using System;
using System.Drawing;
using Telerik.WinControls.UI;

namespace obdazoidad
{
    /// <summary>
    /// The account range and currency picker with a date range inside the fiscal year; the report
    /// receives the two dates as the pickers show them.
    /// </summary>
    public class selecciona_cuenta_moneda_fecha : selecciona_cuenta_moneda
    {
        private RadDateTimePicker txt_fecha_desde;
        private RadDateTimePicker txt_fecha_hasta;

        public selecciona_cuenta_moneda_fecha(RadForm par_radform_mdi, string par_titulo, string par_clase_punto_funcion_ejecutar)
            : base(par_radform_mdi, par_titulo, par_clase_punto_funcion_ejecutar)
        {
            this.Height += 70;
            txt_fecha_desde = agrega_fecha("desde", "Fecha desde:", Globales.var_fecha_inicio_ejercicio);
            txt_fecha_hasta = agrega_fecha("hasta", "Fecha hasta:", Globales.var_fecha_fin_ejercicio);
        }

        private RadDateTimePicker agrega_fecha(string par_nombre, string par_texto, DateTime par_valor)
        {
            this.Controls.Add(funciones_publicas.crea_rad_label("lbl_fecha_" + par_nombre, var_tab_index++, 130, 24, var_arriba, 5, par_texto, "Arial", 10, FontStyle.Bold, ContentAlignment.MiddleRight));
            RadDateTimePicker fecha = funciones_publicas.crea_Rad_DateTime_Picker("txt_fecha_" + par_nombre, var_tab_index++, 100, 24, var_arriba, 140, "", "Arial", 10, FontStyle.Regular, true);
            fecha.MinDate = Globales.var_fecha_inicio_ejercicio;
            fecha.MaxDate = Globales.var_fecha_fin_ejercicio;
            fecha.Value = par_valor;
            this.Controls.Add(fecha);
            var_arriba += 35;
            return fecha;
        }

        protected override object[] argumentos_adicionales()
        {
            if (txt_fecha_desde.Value > txt_fecha_hasta.Value)
            {
                funciones_publicas.mensaje_informacion("El campo fecha desde no puede ser mayor que el campo fecha hasta", "");
                return null;
            }
            return new object[] { txt_fecha_desde.Text, txt_fecha_hasta.Text };
        }
    }
}
