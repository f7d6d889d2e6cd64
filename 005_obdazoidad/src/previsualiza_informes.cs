/*
 * Shows a Telerik report in a preview window. The report is either passed in ready-made or
 * unpacked from a report file. One DataTable is bound to the report body, and any further
 * DataTables are bound to tables found in the report by name. The constructor does all the work in
 * order: load the report, set up to three parameters, bind data, size the form by orientation,
 * then build the ReportViewer and add it. Printing goes through the viewer unless a printer name
 * was given; in that case reportViewer_Print cancels the viewer's print and sends the report
 * straight to that printer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.Reporting.Processing;
using Telerik.Reporting;
using Telerik.WinControls;
using Telerik.ReportViewer.WinForms;
using System.ComponentModel;
using System.IO;
using System.Drawing.Printing;
namespace obdazoidad
{
  public class previsualiza_informes : RadForm
  {
    private funciones_publicas funciones_publicas;
    private Telerik.Reporting.Report var_obj_reporte;
    private ReportViewer obj_ReportViewer;
    /// <summary>
    /// Printer name read by reportViewer_Print; the default empty string leaves printing to the
    /// viewer itself.
    /// </summary>
    private string var_nombre_dispositivo;


    private System.ComponentModel.IContainer components;
     
    public previsualiza_informes(
                                 Telerik.Reporting.Report par_obj_reporte, 
                                 string par_ruta_archivo_reporte, 
                                 System.Data.DataTable par_datatable_reporte_principal, 
                                 int par_orientacion,
                                 System.Data.DataTable[] par_datatable_tablas,
                                 string par_titulo,
                                 string par_parametro_1,
                                 string par_parametro_2,
                                 string par_parametro_3,
                                 string par_nombre_dispositivo = ""
                                )
    {
      InitializeComponent();
      // A null title throws here, before anything else is built.
      this.Text = par_titulo.Trim();

      funciones_publicas = new funciones_publicas();
      funciones_publicas.propiedades_generales_formulario(this, Globales.var_icono);

      var_nombre_dispositivo = par_nombre_dispositivo;

      // A supplied report takes precedence; par_ruta_archivo_reporte is only read when
      // par_obj_reporte is null.
      if (par_obj_reporte != null)
      {
        // El reporte viene listo para asignar el datasource 
        var_obj_reporte = par_obj_reporte;
      }
      else 
      {
        // El reporte viene por la ruta del archivo y se deberá cargar
        var_obj_reporte = new Telerik.Reporting.Report();
        var reportPackager = new Telerik.Reporting.ReportPackager();
        // The stream is closed as soon as the package is unpacked; a missing or unreadable file
        // throws out of the constructor.
        using (System.IO.FileStream fileStream = System.IO.File.OpenRead(par_ruta_archivo_reporte))  
        {                               
          var_obj_reporte = (Telerik.Reporting.Report)reportPackager.UnpackageDocument(fileStream);
        }    
      }

      // Asigna parámetros 
      asigna_parametros_a_reporte(var_obj_reporte, par_parametro_1, par_parametro_2, par_parametro_3);

      // Asigna datasource al reporte principal
      var objectDataSource = new ObjectDataSource();
      // With a null main table the report still gets an ObjectDataSource, just one without data.
      if (par_datatable_reporte_principal != null)
      { 
        objectDataSource.DataSource = par_datatable_reporte_principal;
      }
      var_obj_reporte.DataSource = objectDataSource;


      // Asigna datasource a cada tabla del reporte 
      if (par_datatable_tablas != null)
      {
        try
        {
          for (int var_i=0;var_i<par_datatable_tablas.Length;var_i++)
          {
            // Entry i of par_datatable_tablas goes to the report item named tabla_i, searched
            // through nested items, so two tables bind to tabla_0 and tabla_1. When no item has
            // that name, Find returns an empty array and [0] throws, which lands in the catch.
            Telerik.Reporting.Table var_tabla = var_obj_reporte.Items.Find("tabla_" + var_i.ToString().Trim(), true)[0] as Telerik.Reporting.Table;

            // An item with the right name that is not a Table becomes null through the cast and is
            // skipped.
            if (var_tabla != null)
            {
              var_tabla.DataSource = par_datatable_tablas[var_i];
            }   
          }  
        }
        catch (System.Exception f)
        { 
          this.funciones_publicas.mensaje_error(f.Message, "");
          // Returning here leaves the constructor before sizing and before the viewer is created,
          // so the form then has no viewer control.
          return; 
        }                   
      }

      // Asigna orientación de hoja 
      if (par_orientacion == 1)
      {
        // Vertical 
        this.Width=875;
        this.Height=700;         
      }

      // Any orientation other than 1 or 2 keeps the size set in InitializeComponent.
      if (par_orientacion == 2)
      {
        // Horizontal 
        this.Width=1200;
        this.Height=700;         
      }

      // Se crea el visor del reporte 
      obj_ReportViewer = new ReportViewer();
      obj_ReportViewer.Name = "obj_ReportViewer";

      InstanceReportSource instanceReportSource = new InstanceReportSource();
      instanceReportSource.ReportDocument = var_obj_reporte;

      // Asigna reporte que será visualizado
      obj_ReportViewer.ReportSource = instanceReportSource;
      obj_ReportViewer.ZoomMode = Telerik.ReportViewer.WinForms.ZoomMode.PageWidth;
      obj_ReportViewer.AutoSize = false;
      obj_ReportViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      obj_ReportViewer.Top = 7;
      obj_ReportViewer.Left = 5;
      // The viewer follows the form size just chosen; for orientation 2 it is 1185 wide and 660
      // high.
      obj_ReportViewer.Height = this.Height - 40;
      obj_ReportViewer.Width = this.Width - 15;
      obj_ReportViewer.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      obj_ReportViewer.Visible = true;
      // The viewer opens in print-preview layout, and with its toggle button hidden the user
      // cannot switch out of it.
      obj_ReportViewer.ViewMode = Telerik.ReportViewer.WinForms.ViewMode.PrintPreview;
      obj_ReportViewer.ShowPrintPreviewButton = false;
      // Every print started from the viewer passes through reportViewer_Print first.
      obj_ReportViewer.PrintBegin += new Telerik.ReportViewer.Common.PrintBeginEventHandler(reportViewer_Print);
      obj_ReportViewer.RefreshReport();
      this.Controls.Add(obj_ReportViewer); 

      this.CenterToScreen();
    }

    /// <summary>
    /// Sets the report parameters parametro_1 to parametro_3 to the trimmed arguments. A blank or
    /// whitespace-only argument leaves that parameter at the report's own value, and a null
    /// argument throws on Trim.
    /// </summary>
    private void asigna_parametros_a_reporte(Telerik.Reporting.Report par_obj_reporte, 
                                             string par_parametro_1,
                                             string par_parametro_2,
                                             string par_parametro_3
                                            )
    {
      if (par_parametro_1.Trim() != string.Empty)
      {
        par_obj_reporte.ReportParameters["parametro_1"].Value =  par_parametro_1.Trim();
      } 


      if (par_parametro_2.Trim() != string.Empty)
      {
        par_obj_reporte.ReportParameters["parametro_2"].Value = par_parametro_2.Trim();
      } 

      if (par_parametro_3.Trim() != string.Empty)
      {
        par_obj_reporte.ReportParameters["parametro_3"].Value = par_parametro_3.Trim();
      } 
    }

    private void reportViewer_Print(object sender, CancelEventArgs eventArgs)
    {
      // Only a non-empty device name takes over: the viewer's print is cancelled and
      // ReportProcessor prints the same report source to that printer, with only the printer name
      // set in the settings.
      if (var_nombre_dispositivo != "")
      { 
        eventArgs.Cancel = true;

        ReportProcessor reportProcessor = new ReportProcessor();    

        System.Drawing.Printing.PrinterSettings printerSettings = new System.Drawing.Printing.PrinterSettings();
        printerSettings.PrinterName = var_nombre_dispositivo;
        reportProcessor.PrintReport(obj_ReportViewer.ReportSource, printerSettings);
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
      // previsualiza_informes
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(859, 719);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "previsualiza_informes";
      this.RootElement.ApplyShapeToControl = true;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Previsualización de informes";
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
      this.ResumeLayout(false);

    }

  }
}
