using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace obdazoidad
{
public partial class concede_permisos_usuario : RadForm
{
    /// <summary>
    /// Container for designer-created components; Dispose releases it only when disposing managed
    /// resources and it was created.
    /// </summary>
    private IContainer components;

    private RadListControl list_usuarios_disp;

    private RadButton cmd_aceptar;

    private RadButton cmd_salir;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.list_usuarios_disp = new Telerik.WinControls.UI.RadListControl();
        this.cmd_aceptar = new Telerik.WinControls.UI.RadButton();
        this.cmd_salir = new Telerik.WinControls.UI.RadButton();
        ((System.ComponentModel.ISupportInitialize)(this.list_usuarios_disp)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_aceptar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_salir)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
        this.SuspendLayout();
        // 
        // list_usuarios_disp
        // 
        this.list_usuarios_disp.ItemHeight = 30;
        this.list_usuarios_disp.Location = new System.Drawing.Point(8, 11);
        this.list_usuarios_disp.Margin = new System.Windows.Forms.Padding(4);
        this.list_usuarios_disp.Name = "list_usuarios_disp";
        this.list_usuarios_disp.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
        this.list_usuarios_disp.Size = new System.Drawing.Size(286, 407);
        this.list_usuarios_disp.TabIndex = 0;
        // 
        // cmd_aceptar
        // 
        this.cmd_aceptar.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
        this.cmd_aceptar.Location = new System.Drawing.Point(16, 428);
        this.cmd_aceptar.Margin = new System.Windows.Forms.Padding(4);
        this.cmd_aceptar.Name = "cmd_aceptar";
        this.cmd_aceptar.Size = new System.Drawing.Size(104, 30);
        this.cmd_aceptar.TabIndex = 1;
        this.cmd_aceptar.Text = "Aceptar";
        this.cmd_aceptar.Click += new System.EventHandler(this.cmd_aceptar_Click);
        // 
        // cmd_salir
        // 
        this.cmd_salir.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
        this.cmd_salir.Location = new System.Drawing.Point(178, 428);
        this.cmd_salir.Margin = new System.Windows.Forms.Padding(4);
        this.cmd_salir.Name = "cmd_salir";
        this.cmd_salir.Size = new System.Drawing.Size(104, 30);
        this.cmd_salir.TabIndex = 2;
        this.cmd_salir.Text = "Salir";
        this.cmd_salir.Click += new System.EventHandler(this.cmd_salir_Click);
        // 
        // concede_permisos_usuario
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(305, 467);
        this.ControlBox = false;
        this.Controls.Add(this.cmd_salir);
        this.Controls.Add(this.cmd_aceptar);
        this.Controls.Add(this.list_usuarios_disp);
        this.Name = "concede_permisos_usuario";
        this.RootElement.ApplyShapeToControl = true;
        this.Text = "Conceder permisos";
        ((System.ComponentModel.ISupportInitialize)(this.list_usuarios_disp)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_aceptar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.cmd_salir)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        this.ResumeLayout(false);

    }
}
}
