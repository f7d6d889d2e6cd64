namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    partial class MechatronicTaskPane
    {
        private System.ComponentModel.IContainer components = null;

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
            this.SuspendLayout();
            // 
            // MechatronicTaskPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MelnotroSWTaskPane";
            this.Size = new System.Drawing.Size(527, 671);
            this.ResumeLayout(false);
        }
    }
}
