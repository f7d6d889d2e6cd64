/*
 * Lets the user choose an application theme from the temas table of a configuration database and
 * store it for the current user. The constructor lays out a label, a drop-down, a read-only grid
 * and an Aceptar button. The Shown handler loads the visible themes into both list and grid,
 * preselects the current one, and only then hooks the change and click handlers. Picking a theme
 * applies it to the whole application at once through ThemeResolutionService, while Aceptar writes
 * its id to usuarios.id_tema for Globales.var_id_usuario. Errors while loading or saving are shown
 * as messages rather than thrown.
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
    public class seleccionar_tema : RadForm
    {
      private funciones_publicas funciones_publicas;
      private Telerik.WinControls.UI.RadGridView grilla_temas;
      private Telerik.WinControls.UI.RadDropDownList drop_temas;
      private Telerik.WinControls.UI.RadButton cmd_aceptar;
      private System.Data.DataTable obj_datatable_temas;
      /// <summary>
      /// Trimmed database name that both queries switch to with a use statement before running.
      /// </summary>
      private string var_base_configuracion;



      private System.ComponentModel.IContainer components;

      public seleccionar_tema(RadForm par_obj_form_mdi, string par_base_configuracion)
      {
        InitializeComponent();
        this.Shown += new System.EventHandler(this.evento_shown);

        funciones_publicas = new funciones_publicas();
        funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);

        this.Size = new Size(800,430);
        this.Name = "seleccionar_tema";
        this.Text = "Selección de temas";

        grilla_temas = new RadGridView();
        drop_temas = new RadDropDownList();
        cmd_aceptar = new RadButton();

        obj_datatable_temas = new DataTable();

        // A null par_base_configuracion throws on Trim.
        var_base_configuracion = par_base_configuracion.Trim();
        // crea_objetos replaces the three controls created just above with ones built by the
        // helpers.
        crea_objetos();
        this.CenterToScreen();
      }

      private void evento_shown(Object sender, System.EventArgs e)
      {
        try
        {
          // Only rows with mostrar equal to 'true' are loaded, sorted by detalle; list and grid
          // are both filled from this one table.
          string var_sql = "SET DATEFORMAT dmy "             
                           +" use "+var_base_configuracion +" "
                           +" select temas.* from temas where mostrar = 'true' order by detalle ";  

          obj_datatable_temas = this.funciones_publicas.abre_sql_consulta_a_datatable_cierra_sql(var_sql);  
          grilla_temas.DataSource = obj_datatable_temas;

          this.funciones_publicas.arma_datos_drop_downlist(drop_temas, "id", 
                                                     "detalle", "Seleccione un tema", 
                                                     "", obj_datatable_temas, null, "");

          int var_id_tema = 0;

          // Finds the row whose trimmed detalle equals the trimmed current theme name in
          // Globales.var_tema; var_id_tema stays 0 when no row matches.
          for (int i=0;i<obj_datatable_temas.Rows.Count;i++)
          {
            if (obj_datatable_temas.Rows[i]["detalle"].ToString().Trim() == Globales.var_tema.Trim())
            {
              var_id_tema = Convert.ToInt32(obj_datatable_temas.Rows[i]["id"]);
              break;
            }
          }

          // The preselection happens before SelectedIndexChanged is hooked, so opening the form
          // does not reapply the theme through cambia_tema.
          drop_temas.SelectedValue = var_id_tema;
          drop_temas.SelectedIndexChanged += new Telerik.WinControls.UI.Data.PositionChangedEventHandler(cambia_tema);
          // Because these are hooked inside the try, a failed load leaves both the list and
          // Aceptar without handlers.
          cmd_aceptar.Click += new System.EventHandler(click_enb_aceptar);
          this.CenterToScreen();
        }
        catch (System.Exception v)
        {
          this.funciones_publicas.mensaje_error(v.Message, "");
        }
      }

      private void cambia_tema(object sender, Telerik.WinControls.UI.Data.PositionChangedEventArgs e)
      {
        if (drop_temas.SelectedIndex >=0)
        {
          // The displayed text, which is the row's detalle, becomes the application theme name at
          // once, before any confirmation.
          string var_tema = drop_temas.Text.Trim();
          ThemeResolutionService.ApplicationThemeName = var_tema;
        }
      }

      private void crea_objetos()
      {
        // i numbers the tab order: label 0, list 1, grid 2, button 3.
        int i =0;
        Telerik.WinControls.UI.RadLabel lbl_temas = 
                               this.funciones_publicas.crea_rad_label("lbl_tema", i++, 100, 24, 5, 5,
                               "Tema:", "Arial",10, System.Drawing.FontStyle.Bold, System.Drawing.ContentAlignment.MiddleRight); 
        this.Controls.Add(lbl_temas);

        drop_temas = this.funciones_publicas.crea_rad_dropdownlist("drop_temas", i++, 680, 24, 5, 105,
                                                                   "Arial", 10,  System.Drawing.FontStyle.Regular);
        this.Controls.Add(drop_temas);                                                        

        // The grid is 785 wide, from the 800 width set in the constructor, and holds columns of
        // 100 and 665.
        grilla_temas = this.funciones_publicas.crea_radgridview("grilla_temas", i++, this.Width - 15, 300, 50, 5);                                                             
        grilla_temas.ReadOnly = true;
        this.Controls.Add(grilla_temas); 

        Telerik.WinControls.UI.GridViewTextBoxColumn col_id_tema = 
                  this.funciones_publicas.crea_gridviewtextboxcolumn( "col_id_tema", 
                                                                      ContentAlignment.MiddleCenter, 
                                                                      "Id.",
                                                                      "id",
                                                                      ContentAlignment.MiddleCenter, 100);
        col_id_tema.ReadOnly = true;
        grilla_temas.Columns.Add(col_id_tema);  

        Telerik.WinControls.UI.GridViewTextBoxColumn col_detalle_tema = 
                  this.funciones_publicas.crea_gridviewtextboxcolumn( "col_detalle_tema", 
                                                                      ContentAlignment.MiddleCenter, 
                                                                      "Detalle",
                                                                      "detalle",
                                                                      ContentAlignment.MiddleCenter, 665);
        col_detalle_tema.ReadOnly = true;
        grilla_temas.Columns.Add(col_detalle_tema);  


        cmd_aceptar = this.funciones_publicas.crea_rad_button("cmd_aceptar", i++, 100, 30, 360, 5,"Aceptar", "Arial", 10, 
                              System.Drawing.FontStyle.Bold, ContentAlignment.MiddleCenter, null);

        this.Controls.Add(cmd_aceptar);                                                               
      } 

      private void click_enb_aceptar(object sender, System.EventArgs e)
      {
        try
        {
          // Answering No leaves the previewed theme applied but writes nothing to the database.
          if (this.funciones_publicas.mensaje_pregunta( "¿Está seguro en modificar el tema actual por el seleccionado?", "") == DialogResult.No)
          {
            return;
          }

          // The id comes from the list's selected value; a null selection makes ToString throw,
          // and the outer catch reports it.
          string var_id_tema = drop_temas.SelectedValue.ToString().Trim();

          // Theme and user ids go in as command parameters, both as trimmed strings; only the
          // database name is part of the SQL text.
          string var_sql = "SET DATEFORMAT dmy "             
                           +" use "+var_base_configuracion +" "
                           +" update usuarios set id_tema = @id_tema "
                           +" where usuarios.id = @id_usuario";

          SqlConnection SQLc = this.funciones_publicas.abre_sql(false, "",""); 
          try
          {
            SqlCommand command = this.funciones_publicas.crea_command(SQLc);
            command.Parameters.AddWithValue("@id_tema", var_id_tema);
            command.Parameters.AddWithValue("@id_usuario", Globales.var_id_usuario.ToString().Trim());
            this.funciones_publicas.libins1(command,var_sql);
          }
          finally
          {
            // The connection closes whether or not libins1 throws; the catch shows any message.
            SQLc.Close(); 
          }

          // The success message and Close run only when the update did not throw.
          this.funciones_publicas.mensaje_informacion("El tema ha sido modificado con éxito", "");  
          this.Close();
        }
        catch (System.Exception c)
        {
          this.funciones_publicas.mensaje_error(c.Message, "");
        }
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
        // seleccionar_tema
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(689, 408);
        this.Name = "seleccionar_tema";
        this.RootElement.ApplyShapeToControl = true;
        this.Text = "seleccionar_tema";
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);
      }
    }
}
