namespace ZalviTraer
{
    partial class FormMain
    {
        /// <summary>
        /// 设计器方法  - 勿修改方法内容
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miDeleteAll = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonAdd2 = new System.Windows.Forms.Button();
            this.labelTotal = new System.Windows.Forms.Label();
            this.buttonDelete2 = new System.Windows.Forms.Button();
            this.buttonTop = new System.Windows.Forms.Button();
            this.buttonUP = new System.Windows.Forms.Button();
            this.buttonDOWN = new System.Windows.Forms.Button();
            this.buttonBottom = new System.Windows.Forms.Button();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxDes = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonConvert = new System.Windows.Forms.Button();
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.buttonNone = new System.Windows.Forms.Button();
            this.buttonClear = new System.Windows.Forms.Button();
            this.buttonAdd1 = new System.Windows.Forms.Button();
            this.buttonAdd3 = new System.Windows.Forms.Button();
            this.tablePlot = new System.Windows.Forms.TableLayoutPanel();
            this.windowTitleBoxes = new ZalviTraer.WindowTitleBoxes();
            this.panel2 = new System.Windows.Forms.Panel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.contextMenuStrip.SuspendLayout();
            this.tablePlot.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miDelete,
            this.miDeleteAll});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.contextMenuStrip.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            resources.ApplyResources(this.miDelete, "miDelete");
            this.miDelete.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // miDeleteAll
            // 
            this.miDeleteAll.Name = "miDeleteAll";
            resources.ApplyResources(this.miDeleteAll, "miDeleteAll");
            this.miDeleteAll.Click += new System.EventHandler(this.deleteAllToolStripMenuItem_Click);
            // 
            // buttonAdd2
            // 
            this.buttonAdd2.BackColor = System.Drawing.Color.Transparent;
            this.buttonAdd2.FlatAppearance.BorderSize = 0;
            this.buttonAdd2.Image = global::ZalviTraer.Properties.Resources.button_bg2;
            resources.ApplyResources(this.buttonAdd2, "buttonAdd2");
            this.buttonAdd2.Name = "buttonAdd2";
            this.buttonAdd2.UseVisualStyleBackColor = false;
            this.buttonAdd2.Click += new System.EventHandler(this.deleteAllToolStripMenuItem_Click);
            // 
            // labelTotal
            // 
            resources.ApplyResources(this.labelTotal, "labelTotal");
            this.labelTotal.BackColor = System.Drawing.Color.Transparent;
            this.labelTotal.Name = "labelTotal";
            // 
            // buttonDelete2
            // 
            this.buttonDelete2.Image = global::ZalviTraer.Properties.Resources.button_bg3;
            resources.ApplyResources(this.buttonDelete2, "buttonDelete2");
            this.buttonDelete2.Name = "buttonDelete2";
            this.buttonDelete2.UseVisualStyleBackColor = true;
            this.buttonDelete2.Click += new System.EventHandler(this.buttonDelete2_Click);
            // 
            // buttonTop
            // 
            this.buttonTop.Image = global::ZalviTraer.Properties.Resources.button_bg2;
            resources.ApplyResources(this.buttonTop, "buttonTop");
            this.buttonTop.Name = "buttonTop";
            this.buttonTop.UseVisualStyleBackColor = true;
            this.buttonTop.Click += new System.EventHandler(this.buttonTop_Click);
            // 
            // buttonUP
            // 
            this.buttonUP.Image = global::ZalviTraer.Properties.Resources.button_bg2;
            resources.ApplyResources(this.buttonUP, "buttonUP");
            this.buttonUP.Name = "buttonUP";
            this.buttonUP.UseVisualStyleBackColor = true;
            this.buttonUP.Click += new System.EventHandler(this.buttonBottom_Click);
            // 
            // buttonDOWN
            // 
            this.buttonDOWN.Image = global::ZalviTraer.Properties.Resources.button_bg2;
            resources.ApplyResources(this.buttonDOWN, "buttonDOWN");
            this.buttonDOWN.Name = "buttonDOWN";
            this.buttonDOWN.UseVisualStyleBackColor = true;
            this.buttonDOWN.Click += new System.EventHandler(this.buttonUP_Click);
            // 
            // buttonBottom
            // 
            this.buttonBottom.Image = global::ZalviTraer.Properties.Resources.button_bg2;
            resources.ApplyResources(this.buttonBottom, "buttonBottom");
            this.buttonBottom.Name = "buttonBottom";
            this.buttonBottom.UseVisualStyleBackColor = true;
            this.buttonBottom.Click += new System.EventHandler(this.buttonDown_Click);
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Maximum = 1000;
            this.progressBar.Name = "progressBar";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Name = "label1";
            // 
            // textBoxDes
            // 
            resources.ApplyResources(this.textBoxDes, "textBoxDes");
            this.textBoxDes.Name = "textBoxDes";
            this.textBoxDes.Leave += new System.EventHandler(this.textBoxDes_Leave);
            this.textBoxDes.Enter += new System.EventHandler(this.textBoxDes_Enter);
            this.textBoxDes.MouseEnter += new System.EventHandler(this.textBoxDes_MouseEnter);
            // 
            // button1
            // 
            this.button1.Image = global::ZalviTraer.Properties.Resources.button_bg3;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // buttonConvert
            // 
            this.buttonConvert.Image = global::ZalviTraer.Properties.Resources.button_bg3;
            resources.ApplyResources(this.buttonConvert, "buttonConvert");
            this.buttonConvert.Name = "buttonConvert";
            this.buttonConvert.UseVisualStyleBackColor = true;
            this.buttonConvert.Click += new System.EventHandler(this.buttonOut_Click);
            // 
            // listViewFiles
            // 
            this.listViewFiles.ContextMenuStrip = this.contextMenuStrip;
            resources.ApplyResources(this.listViewFiles, "listViewFiles");
            this.listViewFiles.FullRowSelect = true;
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            this.listViewFiles.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView_DragDrop);
            this.listViewFiles.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView_DragEnter);
            // 
            // buttonNone
            // 
            resources.ApplyResources(this.buttonNone, "buttonNone");
            this.buttonNone.Image = global::ZalviTraer.Properties.Resources.button_bg1;
            this.buttonNone.Name = "buttonNone";
            this.buttonNone.UseVisualStyleBackColor = true;
            this.buttonNone.Enabled = false;
            this.buttonNone.Click += new System.EventHandler(this.buttonNone_Click);
            // 
            // buttonClear
            // 
            resources.ApplyResources(this.buttonClear, "buttonClear");
            this.buttonClear.Image = global::ZalviTraer.Properties.Resources.button_bg1;
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.UseVisualStyleBackColor = true;
            this.buttonClear.Enabled = false;
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // buttonAdd1
            // 
            resources.ApplyResources(this.buttonAdd1, "buttonAdd1");
            this.buttonAdd1.Image = global::ZalviTraer.Properties.Resources.button_bg1;
            this.buttonAdd1.Name = "buttonAdd1";
            this.buttonAdd1.UseVisualStyleBackColor = true;
            this.buttonAdd1.Click += new System.EventHandler(this.buttonAdd1_Click);
            // 
            // buttonAdd3
            // 
            this.buttonAdd3.BackgroundImage = global::ZalviTraer.Properties.Resources.button_bg2;
            resources.ApplyResources(this.buttonAdd3, "buttonAdd3");
            this.buttonAdd3.Name = "buttonAdd3";
            this.buttonAdd3.UseVisualStyleBackColor = true;
            this.buttonAdd3.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // tablePlot
            // 
            this.tablePlot.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(199)))));
            resources.ApplyResources(this.tablePlot, "tablePlot");
            this.tablePlot.Controls.Add(this.windowTitleBoxes, 0, 0);
            this.tablePlot.Controls.Add(this.panel2, 0, 1);
            this.tablePlot.Controls.Add(this.listViewFiles, 0, 2);
            this.tablePlot.Controls.Add(this.panel3, 0, 3);
            this.tablePlot.Controls.Add(this.progressBar, 0, 4);
            this.tablePlot.Controls.Add(this.panel4, 0, 5);
            this.tablePlot.Name = "tablePlot";
            // 
            // windowTitleBoxes
            // 
            resources.ApplyResources(this.windowTitleBoxes, "windowTitleBoxes");
            this.windowTitleBoxes.MaximumSize = new System.Drawing.Size(65535, 27);
            this.windowTitleBoxes.MinimumSize = new System.Drawing.Size(0, 27);
            this.windowTitleBoxes.Name = "windowTitleBoxes";
            this.windowTitleBoxes.MoveBy += new MoveByHandler(this.windowTitleBoxes_MoveBy);
            this.windowTitleBoxes.Close += new System.EventHandler(this.windowTitleBoxes_Close);
            this.windowTitleBoxes.Minimum += new System.EventHandler(this.windowTitleBoxes_Minimum);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BackgroundImage = global::ZalviTraer.Properties.Resources.body1_bg;
            this.panel2.Controls.Add(this.linkLabel1);
            this.panel2.Controls.Add(this.buttonAdd1);
            this.panel2.Controls.Add(this.buttonClear);
            this.panel2.Controls.Add(this.buttonNone);
            this.panel2.Controls.Add(this.labelTotal);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.Transparent;
            this.panel3.BackgroundImage = global::ZalviTraer.Properties.Resources.body2_bg;
            this.panel3.Controls.Add(this.buttonAdd2);
            this.panel3.Controls.Add(this.buttonAdd3);
            this.panel3.Controls.Add(this.buttonBottom);
            this.panel3.Controls.Add(this.buttonDOWN);
            this.panel3.Controls.Add(this.buttonUP);
            this.panel3.Controls.Add(this.buttonTop);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.BackgroundImage = global::ZalviTraer.Properties.Resources.body3_bg;
            this.panel4.Controls.Add(this.label1);
            this.panel4.Controls.Add(this.textBoxDes);
            this.panel4.Controls.Add(this.buttonDelete2);
            this.panel4.Controls.Add(this.buttonConvert);
            this.panel4.Controls.Add(this.button1);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // imageList
            // 
            this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            resources.ApplyResources(this.imageList, "imageList");
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = global::ZalviTraer.Properties.Resources.main_bg;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.tablePlot);
            this.panel1.Name = "panel1";
            // 
            // FormMain
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "FormMain";
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView_DragEnter);
            this.contextMenuStrip.ResumeLayout(false);
            this.tablePlot.ResumeLayout(false);
            this.tablePlot.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem miDelete;
        private System.Windows.Forms.Button buttonNone;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.Label labelTotal;
        private System.Windows.Forms.Button buttonAdd1;
        private System.Windows.Forms.ToolStripMenuItem miDeleteAll;
        private System.Windows.Forms.Button buttonAdd2;
        private System.Windows.Forms.Button buttonAdd3;
        private System.Windows.Forms.Button buttonTop;
        private System.Windows.Forms.Button buttonUP;
        private System.Windows.Forms.Button buttonDOWN;
        private System.Windows.Forms.Button buttonBottom;
        private System.Windows.Forms.Button buttonDelete2;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxDes;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button buttonConvert;
        private System.Windows.Forms.ListView listViewFiles;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.TableLayoutPanel tablePlot;
        private System.Windows.Forms.ImageList imageList;
        private WindowTitleBoxes windowTitleBoxes;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.LinkLabel linkLabel1;
    }
}
