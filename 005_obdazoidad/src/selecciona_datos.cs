/*
 * Asks the user to pick one entry from a drop-down list, filled either from a query or from a
 * given DataTable. It then closes and leaves the pick in index_retornado, codigo_retornado and
 * detalle_retornado. Index 0 of the list is never accepted as a choice, and both Aceptar and
 * closing reset the list back to it. The caller reads the three properties after the form closes;
 * 0 and empty strings mean nothing was picked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;

namespace obdazoidad
{
    public class selecciona_datos : RadForm
    {
      private RadDropDownList obj_drop_datos;
      private RadButton btn_aceptar;
      private int var_index_retornado;
      private string var_codigo_retornado;
      private string var_detalle_retornado;
      private funciones_publicas funciones_publicas;
      private DataTable obj_datatable;


      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Selected list index, left at 0 when nothing was chosen.
      /// </summary>
      public int index_retornado
      {
        get { return var_index_retornado; }
        set { var_index_retornado = value; }
      }

      public string codigo_retornado
      {
        get { return var_codigo_retornado; }
        set { var_codigo_retornado = value; }
      }

      public string detalle_retornado
      {
        get { return var_detalle_retornado; }
        set { var_detalle_retornado = value; }
      }

      public selecciona_datos(string par_titulo, 
                              string par_campo_codigo, 
                              string par_campo_detalle, 
                              string par_texto,
                              string par_consulta,
                              Boolean permite_cerrar,
                              System.Data.DataTable par_datatable)
      {
        InitializeComponent();
        funciones_publicas = new funciones_publicas();
        funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);
        this.Shown += new System.EventHandler(this.evento_shown);
        this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(cierra_formulario);
        
        index_retornado = 0;
        codigo_retornado = "";
        detalle_retornado = "";

        this.Size = new Size(310,130);
        this.Name = "selecciona_datos";
        this.Text = par_titulo;
        this.MaximizeBox = false;
        this.MinimizeBox = false;

        // Without the control box the window has no title-bar close button, which leaves Aceptar
        // as the button that closes it.
        if (permite_cerrar == false)
        {
          this.ControlBox = false;
        }

        // A null table leaves obj_datatable null, and the null is passed on to the helper that
        // fills the list.
        if (par_datatable != null)
        {
          obj_datatable = par_datatable;
        }


        obj_drop_datos = this.funciones_publicas.crea_rad_dropdownlist("obj_drop_datos", 0, 280, 40, 10, 10, "Arial",12, System.Drawing.FontStyle.Bold);
        obj_drop_datos.DropDownHeight = 100;
        obj_drop_datos.ListElement.ItemHeight = 20; 
        this.Controls.Add(obj_drop_datos); 
        // The helper fills the list from par_consulta or obj_datatable, using the code and detail
        // fields and par_texto. click_aceptar treats whatever sits at index 0 as no choice.
        this.funciones_publicas.arma_datos_drop_downlist(obj_drop_datos, par_campo_codigo, par_campo_detalle, par_texto, par_consulta, obj_datatable, null,"");

        btn_aceptar = this.funciones_publicas.crea_rad_button("btn_aceptar",1,280,30,60,10,"&Aceptar", "Arial",10,System.Drawing.FontStyle.Bold,ContentAlignment.MiddleCenter,null);
        btn_aceptar.Click += new System.EventHandler(click_aceptar);
        this.Controls.Add(btn_aceptar);
      }

      /// <summary>
      /// Runs on every close, whatever closed the form, and puts the list back on index 0.
      /// </summary>
      private void cierra_formulario(object sender, FormClosedEventArgs e)
      {
        if (obj_drop_datos != null)
        {
          obj_drop_datos.SelectedIndex = 0;
        }

      }

      private void click_aceptar(object sender, System.EventArgs e)
      {
        if (obj_datatable == null)
        {
          // Index 0 and no selection (-1) both fail this check; the form stays open with focus on
          // the list.
          if (obj_drop_datos.SelectedIndex <= 0)
          {
            this.funciones_publicas.mensaje_informacion("Debe seleccionar una opción de la lista", "");
            obj_drop_datos.Focus();
            return;
          }
        }
        else
        {
          if (obj_drop_datos.SelectedIndex <= 0)
          {
            this.funciones_publicas.mensaje_informacion("Debe seleccionar una opción de la lista", "");
            obj_drop_datos.Focus();
            return;
          }
        }

        index_retornado = obj_drop_datos.SelectedIndex;
        // Code is the selected value and detail is the item's string form, both trimmed; a null
        // SelectedValue would throw on ToString.
        codigo_retornado = obj_drop_datos.SelectedValue.ToString().Trim();
        detalle_retornado = obj_drop_datos.SelectedItem.ToString().Trim();
        // Resetting to 0 after reading keeps the returned values but clears the list's choice
        // before closing.
        obj_drop_datos.SelectedIndex = 0;
        this.Close();
      }

      private void evento_shown(Object sender, System.EventArgs e)
      {
        // An empty list closes the form right after a message. The three results are reset to 0
        // and empty strings, so the caller sees no pick.
        if (obj_drop_datos.Items.Count <= 0)
        {
          this.funciones_publicas.mensaje_informacion("No hay información para mostrar","");
          index_retornado = 0;
          codigo_retornado = "";
          detalle_retornado = "";
          obj_drop_datos.SelectedIndex = -1;
          this.Close();
        };

        obj_drop_datos.Focus();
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
        // 
        // selecciona_datos
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Name = "selecciona_datos";
        this.Text = "selecciona_datos";
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);

      }

    }
}
