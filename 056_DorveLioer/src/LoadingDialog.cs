/// <summary>
/// Builds a fixed 275 by 75 panel with a waiting-message label above a marquee-style progress bar,
/// laid out in InitializeComponent between SuspendLayout and ResumeLayout. The constructor then
/// attaches a 60 ms timer whose ticks only invalidate the control.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
internal class LoadingDialog : System.Windows.Forms.Control {
    private System.Windows.Forms.ProgressBar bar;
    private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
    private System.Windows.Forms.Label lb;
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// The timer is stopped on every call, even when disposing is false.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (timer != null) {
            timer.Stop();
        }
        if (disposing) {
            if (components != null) {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent() {
        bar = new System.Windows.Forms.ProgressBar();
        lb = new System.Windows.Forms.Label();
        SuspendLayout();
        bar.Location = new System.Drawing.Point(5, 42);
        bar.Name = "progressBar";
        bar.Size = new System.Drawing.Size(264, 23);
        bar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        bar.TabIndex = 0;
        lb.AutoSize = true;
        lb.Location = new System.Drawing.Point(9, 15);
        lb.Name = "lb";
        lb.Size = new System.Drawing.Size(257, 12);
        lb.TabIndex = 1;
        lb.Text = "正在处理，请稍后...";
        BackColor = System.Drawing.Color.FromArgb(212, 208, 200);
        Controls.Add(lb);
        Controls.Add(bar);
        Name = "ProgressBar";
        Size = new System.Drawing.Size(275, 75);
        ResumeLayout(false);
        PerformLayout();
    }
    public LoadingDialog() {
        InitializeComponent();
        this.timer = new System.Windows.Forms.Timer();
        timer.Interval = 60;
        timer.Tick += new System.EventHandler(this.timer_Tick);
    }
    private void timer_Tick(object sender, System.EventArgs e) {
        Invalidate();
    }
}
