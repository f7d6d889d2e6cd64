/*
 * A bar with an icon, a text label, a copy link and a delete button, tied to one PdfViewer held in
 * a static field. The copy link puts the shared CopyBuffer text on the system clipboard; the
 * delete button empties that text and asks the viewer to hide the bar; SetStatusText changes the
 * label and asks the viewer to show it. Calls into the viewer rely on SetViewer having run first.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Spire.PdfViewer.Forms;
using Spire.PdfViewer.Forms.PdfViewerMode;
using System;

[ToolboxItem(false)]
class ViewerStatusBar : UserControl
{
    /// <summary>
    /// Set to true by SetStatusText; nothing in this class clears it.
    /// </summary>
    internal static bool textChanged;

    private Button deleteFileBtn;
    private System.ComponentModel.IContainer components;
    private System.Drawing.Graphics paintsurface;
    private CopyBuffer copyBuffer;
    private static PdfViewer pViewerTemp = null;
    private PictureBox pictureBox1;

    private LinkLabel saveFileLinkLbl;
    private Label textLbl;
    private System.Drawing.Rectangle viewingpoint;

    public ViewerStatusBar()
    {
        copyBuffer = new CopyBuffer();
        InitializeComponent();
        viewingpoint = this.Bounds;
        paintsurface = this.CreateGraphics();
        this.Paint += new PaintEventHandler(this.FrmFindPanl_Paint);
        paintsurface.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.FromArgb(241, 246, 252), 1), viewingpoint);
        deleteFileBtn.Text = PdfViewer_ZH_CHS.DelFileUcForm;
        deleteFileBtn.Dock = DockStyle.Right;
        textLbl.ForeColor = System.Drawing.Color.FromArgb(0, 50, 105);
        textLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        deleteFileBtn.Size = new System.Drawing.Size(50, 30);
        deleteFileBtn.BackColor = System.Drawing.Color.Transparent;
        // Click clears the shared text, while the Paint handler of the same name, hooked in
        // InitializeComponent, draws the button.
        deleteFileBtn.Click += new EventHandler(this.BtnOpenPanlDelete_Click);
        saveFileLinkLbl.Click += new EventHandler(this.BtnPanlCopy_Click);

        paintsurface.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Red, 1), viewingpoint);
        // If a viewer was set earlier and the shared text is non-empty, the new bar shows itself
        // through the viewer with empty text; if the shared text is empty, the bar is hidden
        // instead.
        if (pViewerTemp != null && copyBuffer.GetBuffer().Length != 0)
        {
            pViewerTemp.ShowPanel(this, "");
        }
        if (copyBuffer.GetBuffer().Length == 0)
        {
            this.Visible = false;
        }

        paintsurface.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Red), viewingpoint);
    }

    /// <summary>
    /// Sets the label to str_type, uses a 35-pixel delete button and skips the visibility check on
    /// the shared text; it calls Focus on the static viewer, so SetViewer must already have run.
    /// </summary>
    public ViewerStatusBar(string str_type)
    {
        copyBuffer = new CopyBuffer();
        InitializeComponent();
        viewingpoint = this.Bounds;
        paintsurface = this.CreateGraphics();
        this.Paint += new PaintEventHandler(this.FrmFindPanl_Paint);

        deleteFileBtn.Text = PdfViewer_ZH_CHS.DelFileUcForm;
        deleteFileBtn.Dock = DockStyle.Right;
        deleteFileBtn.BackColor = System.Drawing.Color.Transparent;
        deleteFileBtn.Size = new System.Drawing.Size(35, 30);
        textLbl.Text = str_type;
        textLbl.ForeColor = System.Drawing.Color.FromArgb(0, 50, 105);
        deleteFileBtn.Click += new EventHandler(this.BtnOpenPanlDelete_Click);
        saveFileLinkLbl.Click += new EventHandler(this.BtnPanlCopy_Click);

        paintsurface.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.Red), viewingpoint);
        pViewerTemp.Focus();
    }

    /// <summary>
    /// Paint handler for the delete button: it does nothing for an empty clip, and otherwise fills
    /// the clip with a vertical gradient, writes the resource text 15 and 11 pixels in, and draws
    /// top, bottom and right border lines.
    /// </summary>
    private void BtnOpenPanlDelete_Click(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        if (e.ClipRectangle != System.Drawing.Rectangle.Empty)
        {
            System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(180, 203, 255), 1);
            System.Drawing.Drawing2D.LinearGradientBrush vlg1 =
                new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Point(e.ClipRectangle.X, e.ClipRectangle.Y),
                                                                 new System.Drawing.Point(e.ClipRectangle.X,
                                                                                          e.ClipRectangle.Y +
                                                                                          e.ClipRectangle.Height),
                                                                 System.Drawing.Color.FromArgb(207, 223, 244),
                                                                 System.Drawing.Color.FromArgb(180, 203, 232));
            e.Graphics.FillRectangle(vlg1, e.ClipRectangle);
            e.Graphics.DrawString(PdfViewer_ZH_CHS.DelFileUcForm, new System.Drawing.Font(PdfViewer_ZH_CHS.DelFileUcForm, 10),
                                  System.Drawing.Brushes.DarkBlue, e.ClipRectangle.X + 15, e.ClipRectangle.Y + 11);
            e.Graphics.DrawLine(p,
                                new System.Drawing.Point(e.ClipRectangle.X, 0),
                                new System.Drawing.Point(e.ClipRectangle.X + e.ClipRectangle.Width, 0));
            e.Graphics.DrawLine(p, new System.Drawing.Point(e.ClipRectangle.X, e.ClipRectangle.Height - 1),
                                new System.Drawing.Point(e.ClipRectangle.X + e.ClipRectangle.Width,
                                                         e.ClipRectangle.Height - 1));
            e.Graphics.DrawLine(p, new System.Drawing.Point(e.ClipRectangle.X + e.ClipRectangle.Width - 1, 0),
                                new System.Drawing.Point(e.ClipRectangle.X + e.ClipRectangle.Width - 1,
                                                         e.ClipRectangle.Height - 1));
        }
    }

    /// <summary>
    /// Setting Length to 0 empties the static builder, so every CopyBuffer sees no text; the bar
    /// then hides, the viewer hides its panel for this bar, and focus returns to the viewer.
    /// </summary>
    private void BtnOpenPanlDelete_Click(object sender, System.EventArgs e)
    {
        copyBuffer.GetBuffer().Length = 0;
        this.Visible = false;
        pViewerTemp.HidePanel(this);
        pViewerTemp.Focus();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Clears the clipboard, then copies the shared text with copy set to true so it stays after
    /// the application exits, retrying up to 5 times 50 ms apart; any exception, such as the
    /// clipboard staying locked, is caught and ignored.
    /// </summary>
    private void BtnPanlCopy_Click(object sender, EventArgs e)
    {
        try
        {
            Clipboard.Clear();
            Clipboard.SetDataObject(copyBuffer.GetBuffer().ToString(), true, 5, 50);
            pViewerTemp.Focus();
        }
        catch (Exception)
        {
        }
    }
    #region

    /// <summary>
    /// The delete button and link label both dock right, and the last control added docks first, so
    /// the button takes the edge at x 436 (486 minus 50) and the link label ends at it, starting at
    /// 203 (436 minus 233).
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewerStatusBar));
        this.deleteFileBtn = new System.Windows.Forms.Button();
        this.textLbl = new System.Windows.Forms.Label();
        this.saveFileLinkLbl = new System.Windows.Forms.LinkLabel();
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // deleteFileBtn
        // 
        this.deleteFileBtn.BackColor = System.Drawing.Color.FromArgb(207, 223, 244);
        this.deleteFileBtn.Dock = System.Windows.Forms.DockStyle.Right;
        this.deleteFileBtn.Location = new System.Drawing.Point(436, 0);
        this.deleteFileBtn.Name = PdfViewer_ZH_CHS.DelFileUcForm;
        this.deleteFileBtn.Size = new System.Drawing.Size(50, 38);
        this.deleteFileBtn.TabIndex = 2;
        this.deleteFileBtn.Text = PdfViewer_ZH_CHS.DelFileUcForm;
        this.deleteFileBtn.UseVisualStyleBackColor = false;
        this.deleteFileBtn.Paint += new System.Windows.Forms.PaintEventHandler(this.BtnOpenPanlDelete_Click);
        // 
        // textLbl
        // 
        this.textLbl.BackColor = System.Drawing.Color.Transparent;
        this.textLbl.Font = new System.Drawing.Font(PdfViewer_ZH_CHS.DelFileUcForm, 11F);
        this.textLbl.Location = new System.Drawing.Point(37, 0);
        this.textLbl.Name = PdfViewer_ZH_CHS.DelFileUcForm;
        this.textLbl.Size = new System.Drawing.Size(446, 38);
        this.textLbl.TabIndex = 3;
        this.textLbl.Text = PdfViewer_ZH_CHS.DelFileUcForm;
        this.textLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // saveFileLinkLbl
        // 
        this.saveFileLinkLbl.BackColor = System.Drawing.Color.Transparent;
        this.saveFileLinkLbl.Dock = System.Windows.Forms.DockStyle.Right;
        this.saveFileLinkLbl.Font = new System.Drawing.Font(PdfViewer_ZH_CHS.DelFileUcForm, 9F);
        this.saveFileLinkLbl.Location = new System.Drawing.Point(203, 0);
        this.saveFileLinkLbl.Name = PdfViewer_ZH_CHS.DelFileUcForm;
        this.saveFileLinkLbl.Size = new System.Drawing.Size(233, 38);
        this.saveFileLinkLbl.TabIndex = 4;
        this.saveFileLinkLbl.TabStop = true;
        this.saveFileLinkLbl.Text = PdfViewer_ZH_CHS.DelFileUcForm;
        this.saveFileLinkLbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // pictureBox1
        // 
        this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
        this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject(PdfViewer_ZH_CHS.DelFileUcForm)));
        this.pictureBox1.Location = new System.Drawing.Point(0, 0);
        this.pictureBox1.Name = PdfViewer_ZH_CHS.DelFileUcForm;
        this.pictureBox1.Size = new System.Drawing.Size(30, 38);
        this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
        this.pictureBox1.TabIndex = 5;
        this.pictureBox1.TabStop = false;
        // 
        // ViewerStatusBar
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.BackColor = System.Drawing.Color.Transparent;
        this.Controls.Add(this.pictureBox1);
        this.Controls.Add(this.saveFileLinkLbl);
        this.Controls.Add(this.textLbl);
        this.Controls.Add(this.deleteFileBtn);
        this.Name = PdfViewer_ZH_CHS.DelFileUcForm;
        this.Size = new System.Drawing.Size(486, 38);
        this.Paint += new System.Windows.Forms.PaintEventHandler(this.FrmFindPanl_Paint);
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.ResumeLayout(false);
    }
    #endregion
    /// <summary>
    /// Paints the bar itself with a vertical gradient over the clip, then top and bottom lines and
    /// a left line at x 0; an empty clip draws nothing.
    /// </summary>
    private void FrmFindPanl_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
    {
        if (e.ClipRectangle != System.Drawing.Rectangle.Empty)
        {
            System.Drawing.Pen p = new System.Drawing.Pen(System.Drawing.Color.FromArgb(180, 203, 255), 1);
            System.Drawing.Drawing2D.LinearGradientBrush vlg1 =
                new System.Drawing.Drawing2D.LinearGradientBrush(new System.Drawing.Point(e.ClipRectangle.X, e.ClipRectangle.Y),
                                                                 new System.Drawing.Point(e.ClipRectangle.X,
                                                                                          e.ClipRectangle.Y +
                                                                                          e.ClipRectangle.Height),
                                                                 System.Drawing.Color.FromArgb(207, 223, 244),
                                                                 System.Drawing.Color.FromArgb(180, 203, 232));
            e.Graphics.FillRectangle(vlg1, e.ClipRectangle);
            e.Graphics.DrawLine(p,
                                new System.Drawing.Point(e.ClipRectangle.X, 0),
                                new System.Drawing.Point(e.ClipRectangle.X + e.ClipRectangle.Width, 0));
            e.Graphics.DrawLine(p, new System.Drawing.Point(e.ClipRectangle.X, e.ClipRectangle.Height - 1),
                                new System.Drawing.Point(e.ClipRectangle.X + e.ClipRectangle.Width,
                                                         e.ClipRectangle.Height - 1));
            e.Graphics.DrawLine(p, new System.Drawing.Point(0, 0),
                                new System.Drawing.Point(0, e.ClipRectangle.Height));
        }
    }

    /// <summary>
    /// Sets the flag and asks the viewer to show this bar with the label's new text.
    /// </summary>
    public void SetStatusText(string s)
    {
        textLbl.Text = s;
        textChanged = true;
        pViewerTemp.ShowPanel(this, textLbl.Text);
    }

    internal PdfViewer GetViewer()
    {
        return pViewerTemp;
    }

    /// <summary>
    /// Assigns the static field, so the new viewer applies to every bar, existing or future.
    /// </summary>
    internal void SetViewer(PdfViewer value)
    {
        pViewerTemp = value;
    }
}
