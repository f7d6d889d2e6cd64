namespace obdazoidad
{
    public partial class agregar_modificar_item_plan_cuentas : Telerik.WinControls.UI.RadForm
    {
        private System.ComponentModel.IContainer components = null;

        public bool Salir
        {
            get { return var_salir; }
            set { var_salir = value; }
        }
        public int Codigo { get; set; }
        public string Detalle { get; set; }
        public int Moneda { get; set; }
        public string Det_moneda { get; set; }
        public bool Ajustable { get; set; }
        public bool Asientos_paralelos_empresa_local { get; set; }
        public int Asientos_paralelos_cod_empresa_remota { get; set; }
        public string Asientos_paralelos_tipo_asiento { get; set; }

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
            // agregar_modificar_item_plan_cuentas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(492, 170);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "agregar_modificar_item_plan_cuentas";
            // 
            // 
            // 
            this.RootElement.ApplyShapeToControl = true;
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
