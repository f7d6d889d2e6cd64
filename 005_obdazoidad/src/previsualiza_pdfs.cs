/*
 * Shows the first row of a DataTable of digitised vouchers as a PDF in a RadPdfViewer with a
 * navigator bar. The constructor builds the viewer and the bar, and the PDF itself is loaded only
 * when the form's Shown event fires. Loading runs the stored bytes through LanvoDex and a
 * temporary file, then feeds the result to the viewer from memory.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using System.Data;
using System.Data.SqlClient;
using System.ComponentModel;
using LanvoDex;
using System.IO;


namespace obdazoidad
{
    public class previsualiza_pdfs : RadForm
    {
      private int var_tab_index;
      private System.Data.DataTable obj_datatable_comprobantes_digitalizados;
      private funciones_publicas funciones_publicas;
      private RadPdfViewer obj_pdf;
      private RadPdfViewerNavigator obj_barra_pdf;

      private System.ComponentModel.IContainer components;



      public previsualiza_pdfs (System.Data.DataTable par_datatable_comprobantes_digitalizados)
      {
        InitializeComponent();
        this.Shown += new System.EventHandler(this.evento_shown);

        funciones_publicas = new funciones_publicas();
        funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);

        this.Size = new Size(900,700);
        this.Name = "previsualiza_pdfs";
        this.Text = "PREVISUALIZACION DE COMPROBANTES DIGITALIZADOS";

        var_tab_index = 0;
        obj_datatable_comprobantes_digitalizados = new System.Data.DataTable();

        obj_pdf = new RadPdfViewer();
        obj_barra_pdf = new RadPdfViewerNavigator();

        // The caller's table replaces the empty one made just above; only its first row is ever
        // read.
        obj_datatable_comprobantes_digitalizados = par_datatable_comprobantes_digitalizados;

        crea_objetos_visor_pdf();
      }


      private void evento_shown(Object sender, System.EventArgs e)
      {
        // The PDF is read only once the form is on screen, and the form is centred after the
        // document loads.
        arma_datos_comprobante();
        this.CenterToScreen();
      }


      private void arma_datos_comprobante()
      {
        var tempDirectory = System.IO.Path.GetTempPath();
        var randomFileName = System.IO.Path.GetRandomFileName();
        // Temporary path in the system temp folder with a random name and a .pdf extension, so
        // separate previews are unlikely to collide.
        string ruta_aqua = tempDirectory + "\\" + randomFileName + ".pdf";
        
        
        // The table needs at least one row and a byte[] in column digitalizado; an empty table or
        // another value type throws here.
        byte[] bytes = (byte[])obj_datatable_comprobantes_digitalizados.Rows[0]["digitalizado"];

        PdfDocument document = new PdfDocument();
        document.LoadFromBytes(bytes);
        // The bytes pass through LanvoDex and a temporary file, and the viewer loads what
        // LanvoDex saved rather than the stored bytes.
        document.SaveToFile(ruta_aqua, LanvoDex.FileFormat.PDF);

        byte[] aqua_bytes = System.IO.File.ReadAllBytes(ruta_aqua);
        // The temp file is removed right after its bytes are read, before the viewer loads them
        // from memory.
        System.IO.File.Delete(ruta_aqua);
        MemoryStream stream = new MemoryStream(aqua_bytes);
        obj_pdf.LoadDocument(stream);


      }

      private void crea_objetos_visor_pdf()
      {
        // The sizes come from the 900x700 set in the constructor, so 885 and 665 are passed.
        obj_pdf = this.funciones_publicas.crea_rad_pdfviewer("obj_pdf", 0, this.Width - 15, this.Height -35, 40, 5, false);
        // Cancelling every DropDownOpening keeps the viewer's context menu from appearing.
        obj_pdf.RadContextMenu.DropDownOpening +=new CancelEventHandler(RadContextMenu_DropDownOpening);
        this.Controls.Add(obj_pdf);

        obj_barra_pdf = this.funciones_publicas.crea_Rad_PdfViewerNavigator("obj_barra_pdf", var_tab_index, this.Width - 15, 30, 5, 5, DockStyle.Top, obj_pdf);
        // With these collapsed, the user cannot save the PDF or open another file from the bar.
        obj_barra_pdf.SaveButton.Visibility = Telerik.WinControls.ElementVisibility.Collapsed; 
        obj_barra_pdf.OpenButton.Visibility = Telerik.WinControls.ElementVisibility.Collapsed; 
        obj_barra_pdf.Rows[0].Strips[0].OverflowButton.Visibility = Telerik.WinControls.ElementVisibility.Collapsed;
        this.Controls.Add(obj_barra_pdf);
      }

      private void RadContextMenu_DropDownOpening(object sender, CancelEventArgs e)
      {
        e.Cancel = true;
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
            // previsualiza_pdfs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "previsualiza_pdfs";
            this.Text = "previsualiza_pdfs";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
