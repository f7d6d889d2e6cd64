/*
 * Shows a borderless window that browses sample projects on disk, displays each sample's HTML
 * description, and builds and runs the chosen sample with a Visual Studio found in the registry.
 * The constructor builds the navigation tree by scanning each demo category's folder for
 * directories that hold .csproj files, and Form1_Load then shows either the default page or a
 * configured node. Selecting a node loads the matching .htm into the embedded WebBrowser. The Run
 * link collects the project files and picks an install through the GetVS*InstallPath probes, which
 * also set vsVersion; it then compiles with devenv on a background delegate and starts the built
 * exe or a local web server. Header picture boxes act as buttons whose Tag selects both their
 * hover images and their action, with link targets read from config by the static constructor.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;

using SampleCenter.Win;
using SampleCenter;
using UtilityLibrary.WinControls;
using UtilityLibrary.General;
using System.Configuration;

namespace MellaRio.Demos.WinForms
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region private
        /// <summary>
        /// Filled once by the static constructor under the keys Purchase, Contact, Tutorials, Forum
        /// and Home; pictureBoxButton_Click and pictureBoxLogo_Click look entries up by a picture
        /// box Tag, so a Tag with no key here does nothing on click.
        /// </summary>
        private static Dictionary<string, string> uriConfig;
        private OutlookBarBand outlookBarBand1;
        private Panel pnlBackground;
        private LinkLabel lblView;
        #endregion

        #region private- -Navigation Tree

        /// <summary>
        /// Created in code by InitializeTreeControl, not by the designer, so it stays null until
        /// the constructor has called that method; every tree handler and link handler depends on
        /// that order.
        /// </summary>
        private SampleCenter.TreeViewEx treeView1;

        private Panel pnlTop;

        #endregion
        #region Private- - Move Form



        private Point mouseOffset;

        private bool isMouseDown;
        #endregion

        #region Private - Run Demos
        /// <summary>
        /// Suffixes stripped from project names in GetNodeName and from exe paths in StartProcess.
        /// It is static and replaced by RunDemo(string[]) with a merged copy, so tags added there
        /// affect every later lookup. Each suffix is seven characters long, which RunDemo relies on
        /// when it cuts a tag out of a file name.
        /// </summary>
        static string[] IDEVersions = new string[] { "-VS2005", "-VS2008", "-VS2010", "-VS2012", "-VS2013", "-VS2015" };
        /// <summary>
        /// Image index that marks a runnable demo node, meaning a folder that directly holds a
        /// .csproj. InitializeTreeControl sets it to 8. Node images come in groups: n for closed,
        /// n+1 for selected, and n+2 for expanded (see AfterExpand).
        /// </summary>
        private int demoNodeImageIndex = 0;
        /// <summary>
        /// Static constructor, run once before the first use of Form1. Each link takes its
        /// appSettings value when that value is non-empty and otherwise the built-in default, so
        /// later edits to config are not seen until restart.
        /// </summary>
        static Form1()
        {
            uriConfig = new Dictionary<string, string>();
            string homeUri = "http://www.vendor.example";
            string homePurchaseUri = "http://www.vendor.example/Download/product-list.html";
            string homeContactUri = "http://www.vendor.example/Misc/maillist.html";
            string homeTutorialsUri = "http://www.vendor.example/Tutorials.html";
            string homeForumUri = "http://www.vendor.example/forum/";
            //Purchase
            string value = ConfigurationManager.AppSettings["PurchaseUri"];
            // A missing key yields null and an empty value yields ""; IsNullOrEmpty sends both to
            // the default. The same test repeats for each of the five keys below.
            if (string.IsNullOrEmpty(value))
            {
                value = homePurchaseUri;
            }
            uriConfig["Purchase"] = value;

            //Contact
            value = ConfigurationManager.AppSettings["ContactUri"];
            if (string.IsNullOrEmpty(value))
            {
                value = homeContactUri;
            }
            uriConfig["Contact"] = value;

            //Tutorials
            value = ConfigurationManager.AppSettings["TutorialsUri"];
            if (string.IsNullOrEmpty(value))
            {
                value = homeTutorialsUri;
            }
            uriConfig["Tutorials"] = value;

            //Forum
            value = ConfigurationManager.AppSettings["ForumUri"];
            if (string.IsNullOrEmpty(value))
            {
                value = homeForumUri;
            }
            uriConfig["Forum"] = value;

            //Home
            value = ConfigurationManager.AppSettings["HomeUri"];
            if (string.IsNullOrEmpty(value))
            {
                value = homeUri;
            }
            uriConfig["Home"] = value;
        }
        private Panel pnlClient;
        /// <summary>
        /// Content area for the sample descriptions and the default page; its DocumentCompleted
        /// handler rewrites the body margins after every navigation.
        /// </summary>
        private WebBrowser rtbContext;
        private Label lblSampleName;
        private Panel pnlComment;
        private LinkLabel linkViewVB;
        private LinkLabel lklview;
        private LinkLabel lklRun;
        private PictureBox picUpdate;
        /// <summary>
        /// Shown, together with picUpdate, only while BuildSample is compiling; BuildSample's
        /// finally block hides both again.
        /// </summary>
        private Label lblCompile;
        /// <summary>
        /// Starts at "10.0" and is overwritten as a side effect by the GetVS*InstallPath probes and
        /// by RunDemo. StartProcess reads it to choose a web server, so it reflects whichever probe
        /// last set it.
        /// </summary>
        private string vsVersion = "10.0";
        private string htmlPath = String.Empty;
        #endregion

        #region Conigure
        /// <summary>
        /// Read once when the instance is created. It labels the band, the window title and the
        /// root tree node; a missing key leaves it null, which string concatenation and Format
        /// render as empty text.
        /// </summary>
        private string productName = ConfigurationManager.AppSettings["ProductName"];
        #endregion
        #region Private - Set Default Page
        /// <summary>
        /// Its HasPage flag decides whether SelectDefaultDocument shows the landing page or selects
        /// a tree node.
        /// </summary>
        private DefaultPage defaultPage = new DefaultPage();
        private Panel PnlMain;
        private Splitter splitter1;
        private PictureBox pictureBoxLogo;
        private OutlookBar olbNavigator;
        private Panel pnlLeft;
        private OutlookBar outlookBar1;
        private PictureBox pictureBoxTitle;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTop;
        private PictureBox pictureBoxAPI;
        private PictureBox pictureBoxPurchase;
        private PictureBox pictureBoxTutorials;
        private PictureBox pictureBoxForum;
        private PictureBox pictureBoxContact;
        private PictureBox pictureBoxMinimize;
        private PictureBox pictureBoxClose;
        private LinkLabel linkLabelHome;
        #endregion

        /// <summary>
        /// Disposed in Dispose(true) when non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 初始化窗体组件
        /// </summary>
        public Form1()
        {
            //初始化VS风格的控件颜色
            //for TreeView
            InitializeComponent();
            // Must run after InitializeComponent, which creates the band; the same product name
            // also forms the window title below.
            this.outlookBarBand1.Text = this.productName;
            this.outlookBarBand1.Visible = true;
            // ColorUtil is used through static members, so these colours apply to the whole
            // process, not only to this form's controls.
            ColorUtil.VSNetControlColor = Color.FromArgb(33, 165, 214);
            ColorUtil.VSNetBorderColor = Color.White;
            ColorUtil.VSNetPressedColor = Color.FromArgb(33, 165, 214);
            ColorUtil.VSNetCheckedColor = Color.FromArgb(33, 165, 214);
            ColorUtil.VSNetSelectionColor = Color.FromArgb(33, 165, 214);
            this.outlookBarBand1.TextColor = Color.FromArgb(33, 165, 214);
            ColorUtil.VSNetBackgroundColor = Color.Red;
            this.Text = "SampleCenter" + " - " + this.productName;
            
            // Must follow InitializeComponent because it restyles olbNavigator, pnlComment and
            // pnlTop, and it adds the tree into pnlLeft.
            InitializeTreeControl();
        }

        /// <summary>
        /// Cleans up resources used by the Form1 class.
        /// </summary>
        /// <param name="disposing">Whether the method is explicitly or implicitly
        ///     called</param>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose; on the finalizer path
            // managed objects are left alone.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.pnlClient = new System.Windows.Forms.Panel();
            this.rtbContext = new System.Windows.Forms.WebBrowser();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lblSampleName = new System.Windows.Forms.Label();
            this.pnlComment = new System.Windows.Forms.Panel();
            this.linkLabelHome = new System.Windows.Forms.LinkLabel();
            this.picUpdate = new System.Windows.Forms.PictureBox();
            this.lblCompile = new System.Windows.Forms.Label();
            this.linkViewVB = new System.Windows.Forms.LinkLabel();
            this.lklview = new System.Windows.Forms.LinkLabel();
            this.lklRun = new System.Windows.Forms.LinkLabel();
            this.lblView = new System.Windows.Forms.LinkLabel();
            this.PnlMain = new System.Windows.Forms.Panel();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.olbNavigator = new UtilityLibrary.WinControls.OutlookBar();
            this.tableLayoutPanelTop = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBoxTitle = new System.Windows.Forms.PictureBox();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.pictureBoxAPI = new System.Windows.Forms.PictureBox();
            this.pictureBoxPurchase = new System.Windows.Forms.PictureBox();
            this.pictureBoxTutorials = new System.Windows.Forms.PictureBox();
            this.pictureBoxForum = new System.Windows.Forms.PictureBox();
            this.pictureBoxContact = new System.Windows.Forms.PictureBox();
            this.pictureBoxMinimize = new System.Windows.Forms.PictureBox();
            this.pictureBoxClose = new System.Windows.Forms.PictureBox();
            this.outlookBarBand1 = new UtilityLibrary.WinControls.OutlookBarBand();
            this.outlookBar1 = new UtilityLibrary.WinControls.OutlookBar();
            this.pnlBackground.SuspendLayout();
            this.pnlClient.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.pnlComment.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picUpdate)).BeginInit();
            this.PnlMain.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.tableLayoutPanelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAPI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPurchase)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTutorials)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxForum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxContact)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMinimize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlBackground
            // 
            this.pnlBackground.BackColor = System.Drawing.Color.White;
            this.pnlBackground.Controls.Add(this.pnlClient);
            this.pnlBackground.Controls.Add(this.pnlTop);
            this.pnlBackground.Controls.Add(this.pnlComment);
            this.pnlBackground.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBackground.Location = new System.Drawing.Point(241, 0);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Size = new System.Drawing.Size(655, 616);
            this.pnlBackground.TabIndex = 9;
            // 
            // pnlClient
            // 
            this.pnlClient.Controls.Add(this.rtbContext);
            this.pnlClient.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlClient.Location = new System.Drawing.Point(0, 69);
            this.pnlClient.Name = "pnlClient";
            this.pnlClient.Size = new System.Drawing.Size(655, 547);
            this.pnlClient.TabIndex = 10;
            // 
            // rtbContext
            // 
            this.rtbContext.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbContext.Location = new System.Drawing.Point(0, 0);
            this.rtbContext.MinimumSize = new System.Drawing.Size(20, 20);
            this.rtbContext.Name = "rtbContext";
            this.rtbContext.Size = new System.Drawing.Size(655, 547);
            this.rtbContext.TabIndex = 2;
            this.rtbContext.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.rtbContext_DocumentCompleted);
            // 
            // pnlTop
            // 
            this.pnlTop.BackColor = System.Drawing.SystemColors.Info;
            this.pnlTop.Controls.Add(this.lblSampleName);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 34);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(655, 35);
            this.pnlTop.TabIndex = 9;
            // 
            // lblSampleName
            // 
            this.lblSampleName.BackColor = System.Drawing.Color.White;
            this.lblSampleName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSampleName.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.lblSampleName.Font = new System.Drawing.Font("Tahoma", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSampleName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(163)))), ((int)(((byte)(215)))));
            this.lblSampleName.Location = new System.Drawing.Point(0, 0);
            this.lblSampleName.Name = "lblSampleName";
            this.lblSampleName.Size = new System.Drawing.Size(655, 35);
            this.lblSampleName.TabIndex = 0;
            this.lblSampleName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlComment
            // 
            this.pnlComment.BackColor = System.Drawing.SystemColors.Control;
            this.pnlComment.Controls.Add(this.linkLabelHome);
            this.pnlComment.Controls.Add(this.picUpdate);
            this.pnlComment.Controls.Add(this.lblCompile);
            this.pnlComment.Controls.Add(this.linkViewVB);
            this.pnlComment.Controls.Add(this.lklview);
            this.pnlComment.Controls.Add(this.lklRun);
            this.pnlComment.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlComment.ForeColor = System.Drawing.Color.Transparent;
            this.pnlComment.Location = new System.Drawing.Point(0, 0);
            this.pnlComment.Name = "pnlComment";
            this.pnlComment.Size = new System.Drawing.Size(655, 34);
            this.pnlComment.TabIndex = 13;
            // 
            // linkLabelHome
            // 
            this.linkLabelHome.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(204)))), ((int)(((byte)(255)))));
            this.linkLabelHome.Font = new System.Drawing.Font("Arial", 9F);
            this.linkLabelHome.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLabelHome.LinkColor = System.Drawing.Color.White;
            this.linkLabelHome.Location = new System.Drawing.Point(609, 6);
            this.linkLabelHome.Name = "linkLabelHome";
            this.linkLabelHome.Size = new System.Drawing.Size(41, 22);
            this.linkLabelHome.TabIndex = 9;
            this.linkLabelHome.TabStop = true;
            this.linkLabelHome.Text = "Home";
            this.linkLabelHome.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkLabelHome.VisitedLinkColor = System.Drawing.Color.White;
            this.linkLabelHome.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelHome_LinkClicked);
            // 
            // picUpdate
            // 
            this.picUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.picUpdate.BackColor = System.Drawing.Color.Transparent;
            this.picUpdate.Image = ((System.Drawing.Image)(resources.GetObject("picUpdate.Image")));
            this.picUpdate.Location = new System.Drawing.Point(9, 10);
            this.picUpdate.Name = "picUpdate";
            this.picUpdate.Size = new System.Drawing.Size(14, 15);
            this.picUpdate.TabIndex = 8;
            this.picUpdate.TabStop = false;
            this.picUpdate.Visible = false;
            // 
            // lblCompile
            // 
            this.lblCompile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCompile.BackColor = System.Drawing.Color.Transparent;
            this.lblCompile.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(98)))), ((int)(((byte)(145)))));
            this.lblCompile.Location = new System.Drawing.Point(29, 10);
            this.lblCompile.Name = "lblCompile";
            this.lblCompile.Size = new System.Drawing.Size(53, 15);
            this.lblCompile.TabIndex = 7;
            this.lblCompile.Text = "Compile...";
            this.lblCompile.Visible = false;
            // 
            // linkViewVB
            // 
            this.linkViewVB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.linkViewVB.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(136)))), ((int)(((byte)(178)))));
            this.linkViewVB.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkViewVB.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkViewVB.LinkColor = System.Drawing.Color.White;
            this.linkViewVB.Location = new System.Drawing.Point(456, 6);
            this.linkViewVB.Name = "linkViewVB";
            this.linkViewVB.Size = new System.Drawing.Size(147, 22);
            this.linkViewVB.TabIndex = 8;
            this.linkViewVB.TabStop = true;
            this.linkViewVB.Text = "View VB.NET soure code";
            this.linkViewVB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.linkViewVB.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkViewVB_LinkClicked);
            // 
            // lklview
            // 
            this.lklview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lklview.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(136)))), ((int)(((byte)(178)))));
            this.lklview.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lklview.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lklview.LinkColor = System.Drawing.Color.White;
            this.lklview.Location = new System.Drawing.Point(330, 6);
            this.lklview.Name = "lklview";
            this.lklview.Size = new System.Drawing.Size(120, 22);
            this.lklview.TabIndex = 7;
            this.lklview.TabStop = true;
            this.lklview.Text = "View C# soure code";
            this.lklview.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lklview.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lklview_LinkClicked);
            // 
            // lklRun
            // 
            this.lklRun.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lklRun.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(136)))), ((int)(((byte)(178)))));
            this.lklRun.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lklRun.ForeColor = System.Drawing.SystemColors.Control;
            this.lklRun.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.lklRun.LinkColor = System.Drawing.Color.White;
            this.lklRun.Location = new System.Drawing.Point(255, 6);
            this.lklRun.Name = "lklRun";
            this.lklRun.Size = new System.Drawing.Size(69, 22);
            this.lklRun.TabIndex = 6;
            this.lklRun.TabStop = true;
            this.lklRun.Text = "Run demo";
            this.lklRun.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lklRun.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lklRun_LinkClicked);
            // 
            // lblView
            // 
            this.lblView.Location = new System.Drawing.Point(0, 0);
            this.lblView.Name = "lblView";
            this.lblView.Size = new System.Drawing.Size(100, 23);
            this.lblView.TabIndex = 0;
            // 
            // PnlMain
            // 
            this.PnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PnlMain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(136)))), ((int)(((byte)(178)))));
            this.PnlMain.Controls.Add(this.pnlBackground);
            this.PnlMain.Controls.Add(this.splitter1);
            this.PnlMain.Controls.Add(this.pnlLeft);
            this.PnlMain.Location = new System.Drawing.Point(2, 103);
            this.PnlMain.Margin = new System.Windows.Forms.Padding(1);
            this.PnlMain.Name = "PnlMain";
            this.PnlMain.Size = new System.Drawing.Size(896, 616);
            this.PnlMain.TabIndex = 3;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(214)))), ((int)(((byte)(214)))));
            this.splitter1.Location = new System.Drawing.Point(240, 0);
            this.splitter1.MinSize = 1;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(1, 616);
            this.splitter1.TabIndex = 12;
            this.splitter1.TabStop = false;
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.olbNavigator);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 0);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(240, 616);
            this.pnlLeft.TabIndex = 13;
            // 
            // olbNavigator
            // 
            this.olbNavigator.AnimationSpeed = 20;
            this.olbNavigator.BackColor = System.Drawing.SystemColors.Control;
            this.olbNavigator.BackgroundBitmap = null;
            this.olbNavigator.BorderType = UtilityLibrary.WinControls.BorderType.None;
            this.olbNavigator.Dock = System.Windows.Forms.DockStyle.Left;
            this.olbNavigator.FlatArrowButtons = false;
            this.olbNavigator.Font = new System.Drawing.Font("Times New Roman", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.olbNavigator.ForeColor = System.Drawing.SystemColors.ControlText;
            this.olbNavigator.LeftTopColor = System.Drawing.Color.SteelBlue;
            this.olbNavigator.Location = new System.Drawing.Point(0, 0);
            this.olbNavigator.Name = "olbNavigator";
            this.olbNavigator.RightBottomColor = System.Drawing.Color.SteelBlue;
            this.olbNavigator.Size = new System.Drawing.Size(0, 616);
            this.olbNavigator.TabIndex = 10;
            // 
            // tableLayoutPanelTop
            // 
            this.tableLayoutPanelTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tableLayoutPanelTop.BackgroundImage")));
            this.tableLayoutPanelTop.ColumnCount = 18;
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 19F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 379F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 66F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxTitle, 3, 0);
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxLogo, 1, 0);
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxAPI, 5, 0);
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxPurchase, 7, 0);
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxTutorials, 9, 0);
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxForum, 11, 0);
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxContact, 13, 0);
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxMinimize, 15, 0);
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxClose, 16, 0);
            this.tableLayoutPanelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanelTop.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelTop.Name = "tableLayoutPanelTop";
            this.tableLayoutPanelTop.RowCount = 1;
            this.tableLayoutPanelTop.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelTop.Size = new System.Drawing.Size(900, 101);
            this.tableLayoutPanelTop.TabIndex = 17;
            this.tableLayoutPanelTop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.formTitle_MouseDown);
            // 
            // pictureBoxTitle
            // 
            this.pictureBoxTitle.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxTitle.Image = global::MellaRio.Demos.WinForms.Properties.Resources.Logo_Word;
            this.pictureBoxTitle.Location = new System.Drawing.Point(69, 29);
            this.pictureBoxTitle.Margin = new System.Windows.Forms.Padding(3, 29, 3, 3);
            this.pictureBoxTitle.Name = "pictureBoxTitle";
            this.pictureBoxTitle.Size = new System.Drawing.Size(373, 43);
            this.pictureBoxTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxTitle.TabIndex = 10;
            this.pictureBoxTitle.TabStop = false;
            this.pictureBoxTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.formTitle_MouseDown);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pictureBoxLogo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
            this.pictureBoxLogo.Location = new System.Drawing.Point(22, 31);
            this.pictureBoxLogo.Margin = new System.Windows.Forms.Padding(3, 31, 3, 3);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(37, 39);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxLogo.TabIndex = 9;
            this.pictureBoxLogo.TabStop = false;
            this.pictureBoxLogo.Click += new System.EventHandler(this.pictureBoxLogo_Click);
            // 
            // pictureBoxAPI
            // 
            this.pictureBoxAPI.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxAPI.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxAPI.Image = global::MellaRio.Demos.WinForms.Properties.Resources.API_1;
            this.pictureBoxAPI.Location = new System.Drawing.Point(478, 20);
            this.pictureBoxAPI.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.pictureBoxAPI.Name = "pictureBoxAPI";
            this.pictureBoxAPI.Size = new System.Drawing.Size(60, 61);
            this.pictureBoxAPI.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxAPI.TabIndex = 11;
            this.pictureBoxAPI.TabStop = false;
            this.pictureBoxAPI.Tag = "API";
            this.pictureBoxAPI.Click += new System.EventHandler(this.pictureBoxButton_Click);
            this.pictureBoxAPI.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseDown);
            this.pictureBoxAPI.MouseEnter += new System.EventHandler(this.pictureBoxButton_MouseEnter);
            this.pictureBoxAPI.MouseLeave += new System.EventHandler(this.pictureBoxButton_MouseLeave);
            this.pictureBoxAPI.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseUp);
            // 
            // pictureBoxPurchase
            // 
            this.pictureBoxPurchase.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxPurchase.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxPurchase.Image = global::MellaRio.Demos.WinForms.Properties.Resources.Purchase_1;
            this.pictureBoxPurchase.Location = new System.Drawing.Point(553, 20);
            this.pictureBoxPurchase.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.pictureBoxPurchase.Name = "pictureBoxPurchase";
            this.pictureBoxPurchase.Size = new System.Drawing.Size(60, 61);
            this.pictureBoxPurchase.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxPurchase.TabIndex = 11;
            this.pictureBoxPurchase.TabStop = false;
            this.pictureBoxPurchase.Tag = "Purchase";
            this.pictureBoxPurchase.Click += new System.EventHandler(this.pictureBoxButton_Click);
            this.pictureBoxPurchase.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseDown);
            this.pictureBoxPurchase.MouseEnter += new System.EventHandler(this.pictureBoxButton_MouseEnter);
            this.pictureBoxPurchase.MouseLeave += new System.EventHandler(this.pictureBoxButton_MouseLeave);
            this.pictureBoxPurchase.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseUp);
            // 
            // pictureBoxTutorials
            // 
            this.pictureBoxTutorials.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxTutorials.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxTutorials.Image = global::MellaRio.Demos.WinForms.Properties.Resources.Tutorials_1;
            this.pictureBoxTutorials.Location = new System.Drawing.Point(628, 20);
            this.pictureBoxTutorials.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.pictureBoxTutorials.Name = "pictureBoxTutorials";
            this.pictureBoxTutorials.Size = new System.Drawing.Size(60, 61);
            this.pictureBoxTutorials.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxTutorials.TabIndex = 11;
            this.pictureBoxTutorials.TabStop = false;
            this.pictureBoxTutorials.Tag = "Tutorials";
            this.pictureBoxTutorials.Click += new System.EventHandler(this.pictureBoxButton_Click);
            this.pictureBoxTutorials.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseDown);
            this.pictureBoxTutorials.MouseEnter += new System.EventHandler(this.pictureBoxButton_MouseEnter);
            this.pictureBoxTutorials.MouseLeave += new System.EventHandler(this.pictureBoxButton_MouseLeave);
            this.pictureBoxTutorials.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseUp);
            // 
            // pictureBoxForum
            // 
            this.pictureBoxForum.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxForum.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxForum.Image = global::MellaRio.Demos.WinForms.Properties.Resources.Forum_1;
            this.pictureBoxForum.Location = new System.Drawing.Point(703, 20);
            this.pictureBoxForum.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.pictureBoxForum.Name = "pictureBoxForum";
            this.pictureBoxForum.Size = new System.Drawing.Size(60, 61);
            this.pictureBoxForum.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxForum.TabIndex = 11;
            this.pictureBoxForum.TabStop = false;
            this.pictureBoxForum.Tag = "Forum";
            this.pictureBoxForum.Click += new System.EventHandler(this.pictureBoxButton_Click);
            this.pictureBoxForum.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseDown);
            this.pictureBoxForum.MouseEnter += new System.EventHandler(this.pictureBoxButton_MouseEnter);
            this.pictureBoxForum.MouseLeave += new System.EventHandler(this.pictureBoxButton_MouseLeave);
            this.pictureBoxForum.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseUp);
            // 
            // pictureBoxContact
            // 
            this.pictureBoxContact.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxContact.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxContact.Image = global::MellaRio.Demos.WinForms.Properties.Resources.Contact_1;
            this.pictureBoxContact.Location = new System.Drawing.Point(778, 20);
            this.pictureBoxContact.Margin = new System.Windows.Forms.Padding(3, 20, 3, 3);
            this.pictureBoxContact.Name = "pictureBoxContact";
            this.pictureBoxContact.Size = new System.Drawing.Size(60, 61);
            this.pictureBoxContact.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxContact.TabIndex = 11;
            this.pictureBoxContact.TabStop = false;
            this.pictureBoxContact.Tag = "Contact";
            this.pictureBoxContact.Click += new System.EventHandler(this.pictureBoxButton_Click);
            this.pictureBoxContact.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseDown);
            this.pictureBoxContact.MouseEnter += new System.EventHandler(this.pictureBoxButton_MouseEnter);
            this.pictureBoxContact.MouseLeave += new System.EventHandler(this.pictureBoxButton_MouseLeave);
            this.pictureBoxContact.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseUp);
            // 
            // pictureBoxMinimize
            // 
            this.pictureBoxMinimize.Image = global::MellaRio.Demos.WinForms.Properties.Resources.Minimize_1;
            this.pictureBoxMinimize.Location = new System.Drawing.Point(847, 10);
            this.pictureBoxMinimize.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.pictureBoxMinimize.Name = "pictureBoxMinimize";
            this.pictureBoxMinimize.Size = new System.Drawing.Size(19, 19);
            this.pictureBoxMinimize.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxMinimize.TabIndex = 12;
            this.pictureBoxMinimize.TabStop = false;
            this.pictureBoxMinimize.Tag = "Minimize";
            this.pictureBoxMinimize.Click += new System.EventHandler(this.pictureBoxButton_Click);
            this.pictureBoxMinimize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseDown);
            this.pictureBoxMinimize.MouseEnter += new System.EventHandler(this.pictureBoxButton_MouseEnter);
            this.pictureBoxMinimize.MouseLeave += new System.EventHandler(this.pictureBoxButton_MouseLeave);
            this.pictureBoxMinimize.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseUp);
            // 
            // pictureBoxClose
            // 
            this.pictureBoxClose.Image = global::MellaRio.Demos.WinForms.Properties.Resources.Close_1;
            this.pictureBoxClose.Location = new System.Drawing.Point(872, 10);
            this.pictureBoxClose.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
            this.pictureBoxClose.Name = "pictureBoxClose";
            this.pictureBoxClose.Size = new System.Drawing.Size(19, 19);
            this.pictureBoxClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBoxClose.TabIndex = 12;
            this.pictureBoxClose.TabStop = false;
            this.pictureBoxClose.Tag = "Close";
            this.pictureBoxClose.Click += new System.EventHandler(this.pictureBoxButton_Click);
            this.pictureBoxClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseDown);
            this.pictureBoxClose.MouseEnter += new System.EventHandler(this.pictureBoxButton_MouseEnter);
            this.pictureBoxClose.MouseLeave += new System.EventHandler(this.pictureBoxButton_MouseLeave);
            this.pictureBoxClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxButton_MouseUp);
            // 
            // outlookBarBand1
            // 
            this.outlookBarBand1.BackColor = System.Drawing.Color.PowderBlue;
            this.outlookBarBand1.Background = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            this.outlookBarBand1.IconView = UtilityLibrary.WinControls.IconView.Large;
            this.outlookBarBand1.LargeImageList = null;
            this.outlookBarBand1.Location = new System.Drawing.Point(0, 0);
            this.outlookBarBand1.Name = "outlookBarBand1";
            this.outlookBarBand1.Size = new System.Drawing.Size(0, 0);
            this.outlookBarBand1.SmallImageList = null;
            this.outlookBarBand1.TabIndex = 0;
            this.outlookBarBand1.TextColor = System.Drawing.Color.Red;
            // 
            // outlookBar1
            // 
            this.outlookBar1.AnimationSpeed = 20;
            this.outlookBar1.BackgroundBitmap = null;
            this.outlookBar1.BorderType = UtilityLibrary.WinControls.BorderType.None;
            this.outlookBar1.Dock = System.Windows.Forms.DockStyle.Left;
            this.outlookBar1.FlatArrowButtons = false;
            this.outlookBar1.Font = new System.Drawing.Font("Microsoft YaHei", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.outlookBar1.LeftTopColor = System.Drawing.Color.Empty;
            this.outlookBar1.Location = new System.Drawing.Point(0, 0);
            this.outlookBar1.Name = "outlookBar1";
            this.outlookBar1.RightBottomColor = System.Drawing.Color.Empty;
            this.outlookBar1.Size = new System.Drawing.Size(100, 10);
            this.outlookBar1.TabIndex = 0;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(900, 721);
            this.Controls.Add(this.tableLayoutPanelTop);
            this.Controls.Add(this.PnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Main";
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(239)))), ((int)(((byte)(0)))));
            this.Load += new System.EventHandler(this.Form1_Load);
            this.pnlBackground.ResumeLayout(false);
            this.pnlClient.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.pnlComment.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picUpdate)).EndInit();
            this.PnlMain.ResumeLayout(false);
            this.pnlLeft.ResumeLayout(false);
            this.tableLayoutPanelTop.ResumeLayout(false);
            this.tableLayoutPanelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAPI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPurchase)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTutorials)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxForum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxContact)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMinimize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClose)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Blocks until the form closes; closing this form therefore ends the program.
            // STAThread is needed by WinForms and by the WebBrowser control.
            Application.Run(new Form1());
        }

        #region TreeView Initialize
        /// <summary>
        /// Initialize Navigation Tree and Context Panel
        /// </summary>
        private void InitializeTreeControl()
        {
            this.treeView1 = new SampleCenter.TreeViewEx();
            // Icons come from an embedded resource strip cut into 16x16 images. The indexes used
            // below (0, 4, 8 and their +1 and +2 neighbours) must exist in this list.
            ImageList imageList = ResourceUtil.LoadImageListResource(Type.GetType("MellaRio.Demos.WinForms.Form1"),
                "MellaRio.Demos.WinForms.TreeViewImages", "TreeIcons", new Size(16, 16), true, new Point(0, 0));
            // Fixed index of the demo icon; this value is compared in AfterSelect and
            // NodeMouseClick to tell demo nodes from folder nodes.
            demoNodeImageIndex = 8;
            // Pairs with ResumeLayout(false) at the end of the method, so the restyling and the
            // tree insertion lay out once.
            this.SuspendLayout();

            this.olbNavigator.LeftTopColor = Color.FromArgb(140, 116, 110);
            this.olbNavigator.RightBottomColor = Color.FromArgb(140, 116, 110);
            this.pnlComment.BackColor = Color.FromArgb(247, 245, 241);
            this.pnlTop.BackColor = Color.FromArgb(247, 245, 241);


            // 
            // treeView1
            // 
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.ImageIndex = -1;
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = -1;
            this.treeView1.Size = new System.Drawing.Size(199, 537);
            this.treeView1.TabIndex = 0;
            this.treeView1.Scrollable = true;
            // With no lines, no plus/minus glyphs and zero indent, nodes open and close through
            // the click handling in treeView1_NodeMouseClick.
            this.treeView1.ShowLines = false;
            this.treeView1.ShowRootLines = false;
            this.treeView1.ShowPlusMinus = false;
            this.treeView1.ItemHeight = 25;

            this.treeView1.ImageList = imageList;
            this.treeView1.Indent = 0;
            // Both AfterSelect and NodeMouseClick are wired. NodeMouseClick calls AfterSelect
            // again by hand in one case, because re-clicking the selected node does not raise
            // AfterSelect.
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterExpand);
            this.treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCollapse);
            this.treeView1.NodeMouseClick += new TreeNodeMouseClickEventHandler(treeView1_NodeMouseClick);
            // The root node always exists, even when no categories are installed;
            // SelectDefaultDocument reads treeView1.Nodes[0] on that basis.
            TreeNode node = new TreeNode(string.Format("{0} examples", this.productName));
            node.ImageIndex = 0;
            // The selected image is always the next index after the normal one; the expand and
            // collapse handlers keep that pairing.
            node.SelectedImageIndex = node.ImageIndex + 1;
            this.treeView1.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            node});
            node.Expand();

            // With exactly one category, the root takes the category as its Tag and gets its
            // folders directly. With several, each category gets its own node (image 4) under the
            // root. With none, the root stays childless and has no Tag.
            IList<DemoCategory> demoCategoryInstalled = DemoCategory.GetAllDemoCategories();
            if (demoCategoryInstalled.Count == 1)//Only one Spire installed
            {
                node.Tag = demoCategoryInstalled[0];
                SearchDemoProject(demoCategoryInstalled[0].DemoPath, node);
            }
            else if (demoCategoryInstalled.Count > 1)//muti-Spire installed
            {
                foreach (DemoCategory demoCategory in demoCategoryInstalled)
                {
                    TreeNode project = new TreeNode(demoCategory.Name);
                    project.Tag = demoCategory;
                    project.ImageIndex = 4;
                    project.SelectedImageIndex = project.ImageIndex + 1;
                    project.BackColor = Color.LightSteelBlue;
                    node.Nodes.Add(project);
                    // Fills the category node from the category's demo folder on disk; this can
                    // throw if DemoPath does not exist.
                    SearchDemoProject(demoCategory.DemoPath, project);
                }
            }
            // Added after olbNavigator with Dock Fill, so it takes the rest of the left panel.
            this.pnlLeft.Controls.Add(this.treeView1);
            this.ResumeLayout(false);
        }
        #endregion
        /// <summary>
        /// Gives accordion behaviour for non-root nodes. A click toggles the clicked node and
        /// collapses all its siblings, so one branch per level stays open. The root is never
        /// toggled here.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Parent != null)
            {
                if (e.Node.IsExpanded)
                {
                    e.Node.Collapse();
                }
                else
                {
                    e.Node.Expand();
                }

                foreach (TreeNode node in e.Node.Parent.Nodes)
                {
                    if (node != e.Node)
                    {
                        node.Collapse();
                    }
                }
            }

            // While the default page is showing, pnlComment is hidden. Clicking the
            // already-selected demo node raises no AfterSelect, so the handler is called directly
            // to bring the sample view back.
            if (e.Node.ImageIndex == demoNodeImageIndex && !pnlComment.Visible)
                this.treeView1_AfterSelect(sender, new TreeViewEventArgs(e.Node, TreeViewAction.ByMouse));
        }

        #region Private - Load Sample

        /// <summary>
        /// Search the first leaf TreeNode below the given node
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private TreeNode GetFirstChildrenNode(TreeNode node)
        {
            // Descends through FirstNode, expanding each level on the way, and returns the first
            // leaf. For example, Category > Folder > Demo returns Demo, and a node without
            // children returns itself. Each Expand fires AfterExpand, which shifts that node's
            // image.
            if (node.Nodes.Count > 0)
            {
                node.Expand();
                return GetFirstChildrenNode(node.FirstNode);
            }
            else
                return node;
        }

        /// <summary>
        /// Load sample description document to rich text box
        /// </summary>
        /// <param name="node"></param>
        /// <param name="category"></param>
        private void LoadSampleDocument(TreeNode node, DemoCategory category)
        {
            //Check if the htm file exists on the path demoname.htm
            string htmFileName = string.Format("{0}.htm", node.Text);

            // Tries "<node text>.htm" under HtmlPath first, then prefixes one ancestor's text per
            // loop. For a node "Merge" under "Basic" it tries HtmlPath\Merge.htm, then
            // HtmlPath\Basic\Merge.htm, then adds the root's text, and it stops at the root even
            // if nothing matched.
            string htmFile = Path.Combine(category.HtmlPath, htmFileName);
            TreeNode tempNode = node;
            while (!File.Exists(htmFile))
            {
                if (tempNode.Parent == null)
                {
                    break;
                }
                tempNode = tempNode.Parent;
                htmFileName = Path.Combine(tempNode.Text, htmFileName);
                htmFile = Path.Combine(category.HtmlPath, htmFileName);
            }

            // If no candidate existed, htmFile holds the last path tried and the overload below
            // shows a blank page instead.
            LoadSampleDocument(htmFile, node.Tag.ToString());
        }

        /// <summary>
        /// Load document to pnlContext
        /// </summary>
        /// <param name="fileName"></param>
        private void LoadSampleDocument(string fileName, string projectPath)
        {
            // The page is shown only when the file exists; a missing file or any error while
            // navigating leaves the view at about:blank.
            try
            {
                if (File.Exists(fileName))
                {
                    this.rtbContext.Navigate(fileName);
                }
                else
                {
                    this.rtbContext.Navigate("about:blank");
                }
            }
            catch
            {
                this.rtbContext.Navigate("about:blank");
            }
        }
        #endregion

        #region Initial TreeView
        /// <summary>
        /// A directory counts as a project only when it directly contains a .csproj file; project
        /// files deeper down do not count here.
        /// </summary>
        private static bool ShouldUse(string path)
        {
            return (Directory.Exists(path) && (Directory.GetFiles(path, "*.csproj").Length > 0));
        }

        /// <summary>
        /// For folder nodes, strips a two-digit order prefix such as "03_Charts" → "Charts"; the
        /// name must be longer than three characters. For project nodes, the name comes from the
        /// first .csproj returned, minus the first matching IDE suffix: "Merge-VS2010" → "Merge".
        /// The project branch assumes at least one .csproj exists.
        /// </summary>
        private static string GetNodeName(string path, bool isDirectory)
        {
            string name = string.Empty;
            if (isDirectory)
            {
                //Remove Order prefix
                name = Path.GetFileNameWithoutExtension(path);
                if (name.Length > 3 && Char.IsDigit(name[0]) && Char.IsDigit(name[1]))
                {
                    if (name[2].Equals('_'))
                    {
                        name = name.Substring(3, name.Length - 3);
                    }
                }
            }
            else
            {
                name = Directory.GetFiles(path, "*.csproj")[0];
                name = Path.GetFileNameWithoutExtension(name);
                if (name != null)
                {
                    foreach (string ide in Form1.IDEVersions)
                    {
                        if (name.EndsWith(ide))
                        {
                            name = name.Substring(0, name.Length - ide.Length);
                            break;
                        }
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// Depth-first search that returns true at the first descendant folder that is a project;
        /// the folder itself is not tested. An empty folder, or one without projects below it,
        /// gives false.
        /// </summary>
        private static bool ShouldAddFolder(string path)
        {
            string[] strDirectorys = Directory.GetDirectories(path);
            bool shouldUse = false;
            foreach (string subpath in strDirectorys)
            {
                if (ShouldUse(subpath))
                {
                    return true;
                }
                shouldUse = ShouldAddFolder(subpath);
                if (shouldUse)
                {
                    return shouldUse;
                }
            }
            return shouldUse;
        }

        /// <summary>
        /// Thin wrapper; isDirectory true means the name comes from the folder, false means it
        /// comes from the project file.
        /// </summary>
        private string FoundDirProcess(string dir, bool isDirectory)
        {
            return GetNodeName(dir, isDirectory);
        }

        /// <summary>
        /// Search two level directory structure
        /// </summary>
        /// <param name="path"></param>
        /// <param name="node"></param>
        private void SearchDemoProject(string path, TreeNode node)
        {
            // The directories are sorted so that the tree follows the on-disk names, which lets
            // the "NN_" prefixes set the display order before GetNodeName strips them.
            string[] strDirectorys = Directory.GetDirectories(path);
            System.Array.Sort(strDirectorys);
            TreeNode parent = null;

            foreach (string strDir in strDirectorys)
            {
                string fullPath = Path.GetFullPath(strDir);
                // Folders with no project in them or anywhere below them get no node at all.
                if (ShouldAddFolder(strDir) || ShouldUse(strDir))
                {
                    bool shouldUse = ShouldUse(fullPath);
                    // Project folders are named after their .csproj file and other folders after
                    // the folder name, hence the negated flag.
                    parent = new TreeNode(FoundDirProcess(strDir, !shouldUse));
                    parent.ImageIndex = 4;// pagefolder_documents.ico
                    if (shouldUse)
                    {
                        // Only project folders get the demo icon; the AfterSelect and
                        // NodeMouseClick handlers depend on this to tell them apart.
                        parent.ImageIndex = this.demoNodeImageIndex;
                    }
                    parent.SelectedImageIndex = parent.ImageIndex + 1;
                    // The full path in Tag is what the Run, View C# and View VB links later read
                    // through Tag.ToString().
                    parent.Tag = fullPath;
                    node.Nodes.Add(parent);
                    // Recursion also enters project folders, so a project nested inside another
                    // project's folder appears as its child.
                    SearchDemoProject(fullPath, parent);
                }
            }
        }

        #endregion
        #region Get Visual Studio install path
        /// <summary>
        /// Visual Studio 2002
        /// </summary>
        /// <returns></returns>
        protected string GetVS70InstallPath()
        {
            // Checks the Wow6432Node key first. vsVersion is set to "7.0" only on the branch where
            // that key is absent and the plain key is used instead.
            string keyName = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\7.0";
            if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName) == null)
            {
                this.vsVersion = "7.0";
                keyName = @"SOFTWARE\Microsoft\VisualStudio\7.0";
            }
            return InternalGetInstallPath(keyName);
        }
        /// <summary>
        /// Visual Studio 2003
        /// </summary>
        /// <returns></returns>
        protected string GetVS71InstallPath()
        {
            string keyName = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\7.1";
            if (Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName) == null)
            {
                this.vsVersion = "7.1";
                keyName = @"SOFTWARE\Microsoft\VisualStudio\7.1";
            }
            return InternalGetInstallPath(keyName);
        }

        /// <summary>
        /// Reads LocalMachine first and then CurrentUser, swallowing registry errors on both.
        /// Trailing backslashes are trimmed so GetPath can append "\exe"; a missing key or a value
        /// that is not a string gives "".
        /// </summary>
        public static string LookupKeyValue(string keyName, string valueName)
        {
            Microsoft.Win32.RegistryKey key = null;

            try
            {
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            }
            catch (System.Exception)
            {
            }

            try
            {
                if (key == null)
                {
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(keyName);
                }

                if (key != null)
                {
                    string vsInstallDir = key.GetValue(valueName) as string;

                    if (vsInstallDir != null)
                        return vsInstallDir.TrimEnd(new char[] { '\\' });
                }
            }
            catch (System.Exception)
            {

            }

            return string.Empty;
        }

        /// <summary>
        /// Visual Studio 2008
        /// </summary>
        /// <returns></returns>
        protected string GetVS90InstallPath()
        {
            // When the Wow6432Node key exists it is used alone and vsVersion is left untouched.
            // Otherwise the full product and each Express product are tried in order, and the
            // first non-empty path wins and sets vsVersion to "9.0". When none matches, the result
            // is the "" of the last try.
            string keyName = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\9.0";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            string vsInstallPath = null;
            if (key == null)
            {
                string[] keyNames = { @"SOFTWARE\Microsoft\VisualStudio\9.0", @"SOFTWARE\Microsoft\VCSExpress\9.0", @"SOFTWARE\Microsoft\VBExpress\9.0", @"SOFTWARE\Microsoft\VCExpress\9.0", @"SOFTWARE\Microsoft\VWDExpress\9.0" };
                foreach (string name in keyNames)
                {
                    vsInstallPath = InternalGetInstallPath(name);
                    if (vsInstallPath != null && vsInstallPath != string.Empty && vsInstallPath != "")
                    {
                        this.vsVersion = "9.0";
                        return vsInstallPath;
                    }
                }
                return vsInstallPath;
            }
            else
            {
                return InternalGetInstallPath(keyName);
            }
        }
        /// <summary>
        /// Accepts only digits and dots, so "9.0" passes while "9.0_Config" is rejected; an empty
        /// string also passes.
        /// </summary>
        private bool IsNumber(string str)
        {
            foreach (char c in str)
            {
                if (!(c >= '0' && c <= '9' || c == '.'))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Keeps the numeric subkey names and sorts them from highest to lowest with a pairwise
        /// swap: {"10.0","9.0","14.0"} → {"14.0","10.0","9.0"}. Values are compared with
        /// float.Parse, so ordering is numeric, not textual.
        /// </summary>
        private string[] GetSortListVersion(string[] subKyeNames)
        {
            List<string> listVersion = new List<string>();
            for (int i = 0; i < subKyeNames.Length; i++)
            {
                if (IsNumber(subKyeNames[i]))
                {
                    listVersion.Add(subKyeNames[i]);
                }
            }

            string[] NVersions = listVersion.ToArray();
            string tempStr = string.Empty;
            for (int i = 0; i < NVersions.Length; i++)
            {
                for (int j = i + 1; j < NVersions.Length; j++)
                {
                    if (float.Parse(NVersions[j]) > float.Parse(NVersions[i]))
                    {
                        tempStr = NVersions[j];
                        NVersions[j] = NVersions[i];
                        NVersions[i] = tempStr;
                    }
                }
            }
            return NVersions;
        }
        /// <summary>
        /// Returns {version, exe path} for the newest numeric version whose install folder really
        /// contains the exe, and sets vsVersion to match; returns null when none does. Without
        /// Wow6432Node, the version list comes from the plain VisualStudio key, but each version is
        /// tried against the full product and every Express product.
        /// </summary>
        protected string[] GetVSSeniorInstallPath()
        {
            string VS = string.Empty;
            string fullPath = string.Empty;
            string keyName = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            string[] vsInstallPath = null;
            if (key == null)
            {
                keyName = @"SOFTWARE\Microsoft\VisualStudio\";
                string[] keyNames = { @"SOFTWARE\Microsoft\VisualStudio\", @"SOFTWARE\Microsoft\VCSExpress\", @"SOFTWARE\Microsoft\VBExpress\", @"SOFTWARE\Microsoft\VCExpress\", @"SOFTWARE\Microsoft\VWDExpress\" };
                key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
                if (key != null)
                {
                    string[] subKyeNames = key.GetSubKeyNames();
                    if (subKyeNames != null)
                    {
                        string[] sortVersionList = GetSortListVersion(subKyeNames);
                        foreach (string version in sortVersionList)
                        {
                            foreach (string name in keyNames)
                            {
                                fullPath = InternalGetInstallPath(name + version);
                                // GetPath returns "" when the exe is missing, and File.Exists("")
                                // is false, so such versions fall through to the next one.
                                if (File.Exists(fullPath))
                                {
                                    this.vsVersion = version;
                                    string[] result = new string[] { vsVersion, fullPath };
                                    return result;
                                }
                            }
                        }
                    }
                }
                return vsInstallPath;
            }
            else
            {
                string[] subKyeNames = key.GetSubKeyNames();
                if (subKyeNames != null)
                {
                    string[] sortVersionList = GetSortListVersion(subKyeNames);
                    foreach (string version in sortVersionList)
                    {

                        fullPath = InternalGetInstallPath(keyName + version);
                        if (File.Exists(fullPath))
                        {
                            this.vsVersion = version;
                            string[] result = new string[] { vsVersion, fullPath };
                            return result;
                        }
                    }
                }
                return null;
            }
        }
       
        /// <summary>
        /// Same scheme as GetVS90InstallPath for version 10.0: Wow6432Node first, then the full
        /// product and the Express keys, setting vsVersion only on the second route.
        /// </summary>
        protected string GetVS10InstallPath()
        {
            string keyName = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\10.0";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            string vsInstallPath = null;
            if (key == null)
            {
                string[] keyNames = { @"SOFTWARE\Microsoft\VisualStudio\10.0", @"SOFTWARE\Microsoft\VCSExpress\10.0", @"SOFTWARE\Microsoft\VBExpress\10.0", @"SOFTWARE\Microsoft\VCExpress\10.0", @"SOFTWARE\Microsoft\VWDExpress\10.0" };
                foreach (string name in keyNames)
                {
                    vsInstallPath = InternalGetInstallPath(name);
                    if (vsInstallPath != null && vsInstallPath != string.Empty && vsInstallPath != "")
                    {
                        this.vsVersion = "10.0";
                        return vsInstallPath;
                    }
                }
                return vsInstallPath;
            }
            else
            {
                return InternalGetInstallPath(keyName);
            }
        }
        /// <summary>
        /// Same probe for 11.0.
        /// </summary>
        protected string GetVS11InstallPath()
        {
            string keyName = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\11.0";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            string vsInstallPath = null;
            if (key == null)
            {
                string[] keyNames = { @"SOFTWARE\Microsoft\VisualStudio\11.0", @"SOFTWARE\Microsoft\VCSExpress\11.0", @"SOFTWARE\Microsoft\VBExpress\11.0", @"SOFTWARE\Microsoft\VCExpress\11.0", @"SOFTWARE\Microsoft\VWDExpress\11.0" };
                foreach (string name in keyNames)
                {
                    vsInstallPath = InternalGetInstallPath(name);
                    if (vsInstallPath != null && vsInstallPath != string.Empty && vsInstallPath != "")
                    {
                        this.vsVersion = "11.0";
                        return vsInstallPath;
                    }
                }
                return vsInstallPath;
            }
            else
            {
                return InternalGetInstallPath(keyName);
            }
        }

        /// <summary>
        /// Same probe for 12.0.
        /// </summary>
        protected string GetVS12InstallPath()
        {
            string keyName = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\12.0";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            string vsInstallPath = null;
            if (key == null)
            {
                string[] keyNames = { @"SOFTWARE\Microsoft\VisualStudio\12.0", @"SOFTWARE\Microsoft\VCSExpress\12.0", @"SOFTWARE\Microsoft\VBExpress\12.0", @"SOFTWARE\Microsoft\VCExpress\12.0", @"SOFTWARE\Microsoft\VWDExpress\12.0" };
                foreach (string name in keyNames)
                {
                    vsInstallPath = InternalGetInstallPath(name);
                    if (vsInstallPath != null && vsInstallPath != string.Empty && vsInstallPath != "")
                    {
                        this.vsVersion = "12.0";
                        return vsInstallPath;
                    }
                }
                return vsInstallPath;
            }
            else
            {
                return InternalGetInstallPath(keyName);
            }
        }
        /// <summary>
        /// Visual Studio 2005
        /// </summary>
        /// <returns></returns>
        protected string GetVS80InstallPath()
        {
            // Same probe for 8.0.
            string keyName = @"SOFTWARE\Wow6432Node\Microsoft\VisualStudio\8.0";
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyName);
            string vsInstallPath = null;
            if (key == null)
            {
                string[] keyNames = { @"SOFTWARE\Microsoft\VisualStudio\8.0", @"SOFTWARE\Microsoft\VCSExpress\8.0", @"SOFTWARE\Microsoft\VBExpress\8.0", @"SOFTWARE\Microsoft\VCExpress\8.0", @"SOFTWARE\Microsoft\VWDExpress\8.0" };
                foreach (string name in keyNames)
                {
                    vsInstallPath = InternalGetInstallPath(name);
                    if (vsInstallPath != null && vsInstallPath != string.Empty && vsInstallPath != "")
                    {
                        this.vsVersion = "8.0";
                        return vsInstallPath;
                    }
                }
                return vsInstallPath;
            }
            else
            {
                return InternalGetInstallPath(keyName);
            }
        }
        /// <summary>
        /// Appends the exe to the InstallDir value: "...\Common7\IDE\" is trimmed, then becomes
        /// "...\Common7\IDE\devenv.exe". Returns that path only if the file exists, otherwise "". A
        /// missing InstallDir yields "\devenv.exe", which is still checked.
        /// </summary>
        public string GetPath(string keyName, string exeFile)
        {
            string fullPath = LookupKeyValue(keyName, "InstallDir");
            fullPath = String.Format("{0}\\{1}", fullPath, exeFile);
            if (File.Exists(fullPath))
            {
                return fullPath;
            }
            return string.Empty;
        }
        /// <summary>
        /// Picks the executable by the product name inside the key, for example a key containing
        /// "VBExpress" → VBExpress.exe. Any key without an Express name uses devenv.exe.
        /// </summary>
        protected string InternalGetInstallPath(string keyName)
        {
            string vsInstallPath = null;
            string vsFileName = "devenv.exe";
            string expressVsFileName = "VCSExpress.exe";
            string vcExpressVsFileName = "VCExpress.exe";
            string vbExpressVsFileName = "VBExpress.exe";
            string vwdExpressVsFileName = "VWDExpress.exe";
            if (keyName.IndexOf(expressVsFileName.Replace(".exe", "")) != -1)
            {
                vsInstallPath = GetPath(keyName, expressVsFileName);
                return vsInstallPath;
            }
            else if (keyName.IndexOf(vcExpressVsFileName.Replace(".exe", "")) != -1)
            {
                vsInstallPath = GetPath(keyName, vcExpressVsFileName);
                return vsInstallPath;
            }
            else if (keyName.IndexOf(vbExpressVsFileName.Replace(".exe", "")) != -1)
            {
                vsInstallPath = GetPath(keyName, vbExpressVsFileName);
                return vsInstallPath;
            }
            else if (keyName.IndexOf(vwdExpressVsFileName.Replace(".exe", "")) != -1)
            {
                vsInstallPath = GetPath(keyName, vwdExpressVsFileName);
                return vsInstallPath;
            }
            else
            {
                return GetPath(keyName, vsFileName);
            }

        }


        #endregion

        /// <summary>
        /// When error ocurrs when compiler, prompt user to view the log file.
        /// </summary>
        /// <param name="logFileName"></param>
        private void DisplayGeneralCompilerErrorMessage(string logFileName)
        {
            // Yes hands the log path to the shell, which opens it with the associated program.
            if (MessageBox.Show(
                string.Format("Error ocurrs when compile demo project. Do you want to view log file?"),
                "Compile",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Asterisk) == DialogResult.Yes)
            {
                Process.Start(logFileName);
            }
        }

        /// <summary>
        /// startup exe and working directory
        /// </summary>
        /// <param name="exePath"></param>
        /// <param name="projectPath"></param>
        /// <param name="args"></param>
        private void StartProcess(string exePath, string projectPath, string args)
        {
            // When the built exe is missing, IDE tags are stripped from its name:
            // "Merge-VS2010.exe" → "Merge.exe", removing the 7-character tag plus 4 characters for
            // ".exe". The loop does not break, so every tag is tested against the shortened path.
            if (!File.Exists(exePath))
            {
                foreach (string tag in IDEVersions)
                {
                    if (exePath.EndsWith(string.Format("{0}.exe", tag)))
                    {
                        exePath = exePath.Substring(0, exePath.Length - (tag.Length + 4)) + ".exe";
                    }
                }
            }
            // Still no exe, so the project is treated as a web project: a development web server
            // hosts the project's folder on a random port from 10000 to 10999 (Next excludes the
            // upper bound), and a browser opens at that port.
            if (!File.Exists(exePath))
            {  //Begin Start ASP.NET with VS.NET 2005 Build-in web server
                string devEnv = @"\Common Files\Microsoft Shared\DevServer\";
                Random random = new Random();
                int serverPort = random.Next(10000, 11000);
                // Position of the last backslash; the text before it is the folder that holds the
                // .csproj and becomes the server's root path.
                int iPos = projectPath.LastIndexOf('\\');
                StringBuilder strArg = new StringBuilder();
                strArg.Append("/port:" + serverPort + " /path:");
                //问题: webdev.webserver.exe 开启的端口从 10000 - ???
                //解决: 重新计算端口，端口范围设定在 10000 - 11000 之间
                strArg.Append("\"");
                strArg.Append(projectPath.Substring(0, iPos));
                strArg.Append("\" ");
                strArg.Append("/vpath:");
                strArg.Append("\"");
                strArg.Append("/");
                strArg.Append("\"");
                // vsVersion, left by the last registry probe, picks the server executable.
                // Versions 12.0 and 14.0 rebuild the arguments in the IIS Express form, with /path
                // first and then /port.
                switch (vsVersion)
                {
                    case "7.0":
                        devEnv += @"7.0\WebDev.WebServer.exe";
                        break;
                    case "7.1":
                        devEnv += @"7.1\WebDev.WebServer.exe";
                        break;
                    case "8.0":
                        devEnv += @"8.0\WebDev.WebServer.exe";
                        break;
                    case "9.0":
                        devEnv += @"9.0\WebDev.WebServer.exe";
                        break;
                    case "10.0":
                        devEnv += @"10.0\WebDev.WebServer40.exe";
                        break;
                    case "11.0":
                        devEnv += @"11.0\WebDev.WebServer40.exe";
                        break;
                    case "12.0":
				    case "14.0":
                        strArg.Clear();
                        strArg.Append("/path:");
                        strArg.Append("\"");
                        strArg.Append(projectPath.Substring(0, iPos));
                        strArg.Append("\"");
                        strArg.Append(" /port:" + serverPort);
                        devEnv = @"\IIS Express\iisexpress.exe";
                        break;
                }
                //Begin start Visual studio .net build-in web server >= > 2005
                if (System.IO.File.Exists("C:\\Program Files" + devEnv))
                {
                    // The Program Files path is preferred when the server exists there; otherwise
                    // the x86 folder is used without checking.
                    devEnv = "C:\\Program Files" + devEnv;
                }
                else
                {
                    devEnv = "C:\\Program Files (x86)" + devEnv;
                }
                Process.Start(devEnv, strArg.ToString());
                Process.Start("http://localhost:" + serverPort + "/");
            }
            //End

            else
            {
                // A desktop sample starts with its own folder as working directory, so relative
                // files next to the exe resolve.
                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo(exePath, args);
                startInfo.WorkingDirectory = Path.GetDirectoryName(exePath);
                process.StartInfo = startInfo;
                process.Start();
            }
        }

        /// <summary>
        /// Use Visual Studio to build sample project
        /// </summary>
        /// <param name="DevEnvLocation"></param>
        /// <param name="projectPath"></param>
        /// <returns></returns>
        private bool BuildSample(string DevEnvLocation, string projectPath)
        {
            // Builds only when bin\release\<project name>.exe is missing; an exe already there is
            // run without rebuilding. Returns false when devenv is missing or the build fails, and
            // true otherwise, even after an exception has been reported in a message box.
            try
            {
                string strCsProject = projectPath;
                String strExecutable = null;
                if (!System.IO.File.Exists(DevEnvLocation))
                {
                    MessageBox.Show(
                    string.Format("This demo cannot be compiled, The VS.NET has not installed on this machine.."),
                    projectPath,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                    return false;
                }

                //Startup Devenv process to build program
                strCsProject = "\"" + strCsProject + "\"";
                // The log lives in the temp folder and is deleted first, so after a failure it
                // holds only this build's output.
                string logFileName = Path.Combine(System.IO.Path.GetTempPath(), "spire-compile.log");

                // Example: "\"C:\d\Merge\Merge-VS2010.csproj\" /build release /out
                // \"<temp>\<log>\"" builds the Release configuration and writes the output to the
                // log file.
                string devenvArgs = strCsProject + " /build release /out \"" + logFileName + "\"";
                if (File.Exists(logFileName))
                {
                    File.Delete(logFileName);
                }

                strExecutable = Path.GetDirectoryName(projectPath) + "\\bin";
                // For C:\d\Merge\Merge-VS2010.csproj this is
                // C:\d\Merge\bin\release\Merge-VS2010.exe; StartProcess strips the tag later if
                // that name does not exist.
                string targetProgram = Path.Combine(strExecutable + "\\release", Path.GetFileNameWithoutExtension(projectPath) + ".exe");
                if (!File.Exists(targetProgram))
                {
                    lblCompile.Visible = true;
                    picUpdate.Visible = true;
                    // Lets the "Compile..." label and icon paint before the long wait starts.
                    Application.DoEvents();
                    // File.Exists is false for a directory, so CreateDirectory runs every time; it
                    // does nothing when the folder already exists.
                    if (!File.Exists(strExecutable))
                    {
                        System.IO.Directory.CreateDirectory(strExecutable);
                    }
                    //Inovke Programe By Append
                    MyMethodDelegate mdlg = new MyMethodDelegate(StartProcessAndWait);
                    // BeginInvoke runs StartProcessAndWait on a thread-pool thread while the UI
                    // thread polls IsCompleted, pumping messages every 1000 spins so the window
                    // keeps repainting during the build.
                    System.Runtime.Remoting.Messaging.AsyncResult asyncResult =
                        (System.Runtime.Remoting.Messaging.AsyncResult)mdlg.BeginInvoke(DevEnvLocation, devenvArgs, null, null);
                    int i = 0;
                    while (!asyncResult.IsCompleted)
                    {
                        i++;
                        if (i % 1000 == 0)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            i = 0;
                        }
                    }
                    // EndInvoke returns the delegate's bool; false means devenv failed to start or
                    // exited non-zero, and the user is offered the log.
                    if (!mdlg.EndInvoke(asyncResult))
                    {
                        DisplayGeneralCompilerErrorMessage(logFileName);
                        return false;
                    }
                }
                StartProcess(targetProgram, projectPath, string.Empty);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Run sample error : " + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs on success, on failure and after an exception, so the compile indicators
                // never stay visible.
                lblCompile.Visible = false;
                picUpdate.Visible = false;
                Application.DoEvents();
            }
            return true;
        }

        /// <summary>
        /// Start a hidden process and wait until it exits successfully
        /// </summary>
        /// <param name="exePath"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        private bool StartProcessAndWait(string exePath, string args)
        {
            // Runs with a hidden window and blocks the calling thread, here the pool thread, until
            // exit; only exit code 0 counts as success.
            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo(exePath, args);
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo = startInfo;
            if (!process.Start())
            {
                return false;
            }
            process.WaitForExit();
            if (process.ExitCode != 0)
            {
                return false;
            }
            return true;
        }
        #region Private - Run Demo Sample
        /// <summary>
        /// Choose the matching project version and Visual Studio to build and run the sample
        /// </summary>
        /// <param name="projectPath"></param>
        private void RunDemo(string[] projectPath)
        {

            // Sorts the demo's project files by IDE suffix. dict maps a registry version ("12.0",
            // "14.0") to a project for matching against GetVSSeniorInstallPath. VS2012 and VS2013
            // projects share one slot: the first of them fills dict, and the last one read stays
            // in selectV2012.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            string selectV2005 = null;
            string selectV2008 = null;
            string selectV2010 = null;
            string selectV2012 = null;
            string selectV2015 = null;
            int iPos = 0;

            List<string> Versions = new List<string>();//Support VS2017 , VS2019
            foreach (string n in projectPath)
            {
                iPos = -1;
                if (n.EndsWith("-VS2005.csproj"))
                {
                    selectV2005 = n;
                    iPos = n.LastIndexOf("-VS2005.csproj");
                }
                else if (n.EndsWith("-VS2008.csproj"))
                {
                    selectV2008 = n;
                    iPos = n.LastIndexOf("-VS2008.csproj");
                }
                else if (n.EndsWith("-VS2010.csproj"))
                {
                    selectV2010 = n;
                    iPos = n.LastIndexOf("-VS2010.csproj");
                }
                else if (n.EndsWith("-VS2012.csproj"))
                {
                    selectV2012 = n;
                    if (!dict.ContainsKey("12.0"))
                    {
                        dict.Add("12.0", n);
                    }
                    iPos = n.LastIndexOf("-VS2012.csproj");
                }
                else if (n.EndsWith("-VS2013.csproj"))
                {
                    selectV2012 = n;
                    if (!dict.ContainsKey("12.0"))
                    {
                        dict.Add("12.0", n);
                    }
                    iPos = n.LastIndexOf("-VS2013.csproj");
                }
                else if (n.EndsWith("-VS2015.csproj"))// VS2015
                {
                    dict.Add("14.0", n);
                    iPos = n.LastIndexOf("-VS2015.csproj");
                }
                else if (n.EndsWith("-VS2017.csproj"))
                {
                }

                if (iPos >= 0)
                {
                    // Cuts the 7-character tag starting at the suffix: "Merge-VS2013.csproj" →
                    // "-VS2013".
                    string strTag = n.Substring(iPos, "-VS2005".Length);
                    Versions.Add(strTag);
                }
            }
            // This adds the tags of this demo's projects to the static suffix list that
            // GetNodeName and StartProcess strip.
            List<string> mergedVersions = new List<string>(IDEVersions);
            foreach (string tag in Versions)
            {
                if (!mergedVersions.Contains(tag))
                {
                    mergedVersions.Add(tag);
                }
            }
            IDEVersions = mergedVersions.ToArray();
            

            string VSInstallPath = string.Empty;

            // First choice is the newest installed version that has a matching project, for
            // example an installed "14.0" with a -VS2015 project. Otherwise the fallbacks run in
            // turn: 10.0 with the 2010 project, 12.0 and then 11.0 with the 2012/2013 project, 9.0
            // with 2008, and 8.0 with 2005, stopping at the first pair found.
            string[] result = GetVSSeniorInstallPath();
            if (result != null && dict.ContainsKey(result[0]))
            {
                VSInstallPath = result[1];
                selectV2012 = dict[result[0]];
                if (!string.IsNullOrEmpty(VSInstallPath) && !string.IsNullOrEmpty(selectV2012))
                {
                    this.BuildSample(VSInstallPath, selectV2012);
                    return;
                }
            }

            VSInstallPath = GetVS10InstallPath();
            if (!string.IsNullOrEmpty(VSInstallPath) && selectV2010 != null)
            {
                this.BuildSample(VSInstallPath, selectV2010);
                return;
            }

            // Each later probe runs only if every earlier one found no install. For example, if
            // 10.0 is installed but there is no -VS2010 project, the path is non-empty, so the
            // code skips straight to the final fallback below.
            if (string.IsNullOrEmpty(VSInstallPath))
            {
                VSInstallPath = GetVS12InstallPath();
                if (!string.IsNullOrEmpty(VSInstallPath) && selectV2012 != null)
                {
                    this.vsVersion = "12.0";
                    this.BuildSample(VSInstallPath, selectV2012);
                    return;
                }
            }

            if (string.IsNullOrEmpty(VSInstallPath))
            {
                VSInstallPath = GetVS11InstallPath();
                if (!string.IsNullOrEmpty(VSInstallPath) && selectV2012 != null)
                {
                    this.BuildSample(VSInstallPath, selectV2012);
                    return;
                }
            }

            if (string.IsNullOrEmpty(VSInstallPath))
            {
                VSInstallPath = GetVS90InstallPath();
                if (!string.IsNullOrEmpty(VSInstallPath) && selectV2008 != null)
                {
                    this.BuildSample(VSInstallPath, selectV2008);
                    return;
                }
            }
            if (string.IsNullOrEmpty(VSInstallPath))
            {
                VSInstallPath = GetVS80InstallPath();
                if (!string.IsNullOrEmpty(VSInstallPath) && selectV2005 != null)
                {
                    this.BuildSample(VSInstallPath, selectV2005);
                    return;
                }
            }
            // 7.1 and 7.0 are probed only here. The build then uses the -VS2005 project if there
            // is one, otherwise the first project, with whatever path was found; an empty path
            // makes BuildSample report that no install exists.
            if (VSInstallPath == null || VSInstallPath == string.Empty)
            {
                VSInstallPath = GetVS71InstallPath();
            }
            if (VSInstallPath == null || VSInstallPath == string.Empty)
            {
                VSInstallPath = GetVS70InstallPath();
            }
            if (null != selectV2005)
            {
                this.BuildSample(VSInstallPath, selectV2005);
                return;
            }
            this.BuildSample(VSInstallPath, projectPath[0]);
        }

        /// <summary>
        /// Single-project version: the first non-empty install path in the order 10.0, 12.0, 11.0,
        /// 9.0, 8.0, 7.1, 7.0 is used, with no matching of project suffixes.
        /// </summary>
        private void RunDemo(string projectPath)
        {
            string VSInstallPath = string.Empty;

            VSInstallPath = GetVS10InstallPath();
            if (VSInstallPath == null || VSInstallPath == string.Empty)
            {
                VSInstallPath = GetVS12InstallPath();
            }

            if (VSInstallPath == null || VSInstallPath == string.Empty)
            {
                VSInstallPath = GetVS11InstallPath();
            }

            if (VSInstallPath == null || VSInstallPath == string.Empty)
            {
                VSInstallPath = GetVS90InstallPath();
            }
            if (VSInstallPath == null || VSInstallPath == string.Empty)
            {
                VSInstallPath = GetVS80InstallPath();
            }
            if (VSInstallPath == null || VSInstallPath == string.Empty)
            {
                VSInstallPath = GetVS71InstallPath();
            }
            if (VSInstallPath == null || VSInstallPath == string.Empty)
            {
                VSInstallPath = GetVS70InstallPath();
            }
            this.BuildSample(VSInstallPath, projectPath);
        }
        #endregion
        #region private - Initialize Form Controls

        /// <summary>
        /// when form is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Runs after the constructor has built the tree, so SelectDefaultDocument can select
            // nodes in it.
            this.SelectDefaultDocument();
        }

        #endregion

        /// <summary>
        /// Search the finest category of TreeNode
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private DemoCategory SearchCategory(TreeNode node)
        {
            // Walks up the parents until it finds a node whose Tag is a DemoCategory; with a
            // single category, that is the root. Returns null when no such node exists, and the
            // callers then load no document.
            if (node.Tag != null && node.Tag is DemoCategory)
            {
                return node.Tag as DemoCategory;
            }
            else if (node.Parent != null && node.Parent != node)
            {
                return SearchCategory(node.Parent);
            }
            return null; ;
        }

        /// <summary>
        /// Select Current Sample
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Shows the link bar and header again, since the default page hides pnlComment. A demo
            // node loads its own document; any other node loads the first leaf's, expanding the
            // path to it on the way.
            pnlComment.Visible = true;
            pnlTop.Visible = true;
            if (e.Node.ImageIndex == demoNodeImageIndex)
            {
                this.lblSampleName.Text = e.Node.Text;
                DemoCategory category = SearchCategory(e.Node);
                if (category != null)
                {
                    this.LoadSampleDocument(e.Node, category);
                }
            }
            else
            {
                TreeNode node = GetFirstChildrenNode(e.Node);
                this.lblSampleName.Text = node.Text;
                DemoCategory category = SearchCategory(node);
                if (category != null)
                {
                    this.LoadSampleDocument(node, category);
                }
            }
        }

        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Images are laid out as closed, closed-selected, open and open-selected, so
            // collapsing subtracts 2 and expanding adds 2. For example, a folder at 4/5 becomes
            // 6/7 when expanded.
            e.Node.ImageIndex = e.Node.ImageIndex - 2;
            e.Node.SelectedImageIndex = e.Node.ImageIndex + 1;
        }

        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            e.Node.ImageIndex = e.Node.ImageIndex + 2;
            e.Node.SelectedImageIndex = e.Node.ImageIndex + 1;
        }

        private void lklview_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                // For a folder node, the first leaf below it is used, so the link acts on a
                // concrete demo.
                TreeNode node = GetFirstChildrenNode(treeView1.SelectedNode);
                // Starting a folder path hands it to the shell, which opens the demo's folder.
                Process.Start(node.Tag.ToString());
            }
        }
        private void lklRun_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                TreeNode node = GetFirstChildrenNode(treeView1.SelectedNode);
                // Collects the project files in the leaf's folder. Exactly one goes to the
                // single-project RunDemo; any other count goes to the suffix-matching overload.
                string[] projectPath = Directory.GetFiles(node.Tag.ToString(), "*.csproj");
                if (projectPath.Length == 1)
                {
                    RunDemo(projectPath[0]);
                }
                else
                {
                    RunDemo(projectPath);
                }
            }
        }

        private void linkViewVB_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                TreeNode node = GetFirstChildrenNode(treeView1.SelectedNode);
                string path = node.Tag.ToString();
                // Replace changes every "\CS\" segment to "\VB\", so this works only when the VB
                // samples sit in a parallel folder tree.
                path = path.Replace(@"\CS\", @"\VB\");
                Process.Start(path);
            }
        }
        private void rtbContext_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Keeps any inline style the page already has and appends the margin rules after a ';'
            // separator.
            string style = this.rtbContext.Document.Body.Style == null ? "" : this.rtbContext.Document.Body.Style.Trim();
            if (style.Length > 0) style += ";";
            this.rtbContext.Document.Body.Style = style + "margin-left: 0px; margin-top: 5px; margin-right: 0px; margin-bottom: 0px";
        }

        private void pictureBoxButton_MouseEnter(object sender, EventArgs e)
        {
            ChangeButtonImageState(sender as PictureBox, true);
        }

        private void pictureBoxButton_MouseLeave(object sender, EventArgs e)
        {
            ChangeButtonImageState(sender as PictureBox, false);
        }

        /// <summary>
        /// Looks the image up by reflection on the generated Resources class: Tag "Forum" gives
        /// Forum_2 while hovered and Forum_1 otherwise. Resource properties are internal static,
        /// hence NonPublic | Static. A missing property or a value that is not an image leaves the
        /// picture unchanged.
        /// </summary>
        private void ChangeButtonImageState(PictureBox button, bool active)
        {
            Type type = typeof(MellaRio.Demos.WinForms.Properties.Resources);
            string propertyName = active ? String.Format("{0}_2", button.Tag) : String.Format("{0}_1", button.Tag);
            System.Reflection.PropertyInfo property = type.GetProperty(propertyName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            if (property != null)
            {
                Image image = property.GetValue(null, null) as Image;
                if (image != null)
                {
                    button.Image = image;
                }
            }
        }

        /// <summary>
        /// On left press the _1 image is shown; on release the hover image (_2) returns, since the
        /// pointer is still over the button.
        /// </summary>
        private void pictureBoxButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ChangeButtonImageState(sender as PictureBox, false);
            }
        }

        private void pictureBoxButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ChangeButtonImageState(sender as PictureBox, true);
            }
        }

        /// <summary>
        /// Dispatches on the Tag set in the designer; the same Tag also names the images used in
        /// ChangeButtonImageState.
        /// </summary>
        private void pictureBoxButton_Click(object sender, EventArgs e)
        {
            PictureBox pictureBox = sender as PictureBox;
            switch (pictureBox.Tag.ToString())
            {
                case "API":
                    // The base folder is the one holding the app's config file, falling back to
                    // the current directory when that file does not exist.
                    FileInfo baseFile = new FileInfo(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                    string baseDir = Directory.GetCurrentDirectory();
                    if (baseFile.Exists)
                    {
                        baseDir = baseFile.DirectoryName;
                    }
                    string helpSource = ConfigurationManager.AppSettings["APIPath"];

                    // APIPath is resolved against the base folder. If it is unset or the file is
                    // missing, the first .chm in ..\Help is used instead; when neither exists the
                    // click does nothing.
                    if (!string.IsNullOrEmpty(helpSource))
                    {
                        helpSource = Path.Combine(baseDir, helpSource);
                        FileInfo fileInfo = new FileInfo(helpSource);
                        if (!fileInfo.Exists)
                        {
                            helpSource = null;
                        }
                    }

                    if (string.IsNullOrEmpty(helpSource))
                    {
                        helpSource = Path.Combine(baseDir, @".\..\Help");
                        string[] chms = Directory.Exists(helpSource) ? Directory.GetFiles(helpSource, "*.chm") : null;
                        if (chms != null && chms.Length > 0)
                        {
                            helpSource = new FileInfo(chms[0]).FullName;
                        }
                        else
                        {
                            return;
                        }
                    }
                    Process.Start(helpSource);
                    break;
                // This is the form passed to Application.Run, so closing it ends the program.
                case "Close":
                    this.Close();      // --Program run end
                    break;
                case "Minimize":
                    this.WindowState = FormWindowState.Minimized;  // --Form minimize
                    break;
                // Purchase, Tutorials, Forum and Contact resolve through uriConfig, and the shell
                // opens the address in the default browser.
                default:
                    String targetTag = pictureBox.Tag.ToString();
                    if (uriConfig.ContainsKey(targetTag))
                    {
                        string uri = uriConfig[targetTag];
                        Process.Start(uri);
                    }
                    break;
            }
        }

        /// <summary>
        /// The logo has no Tag and is not wired to the shared button handlers, so it opens the Home
        /// entry directly.
        /// </summary>
        private void pictureBoxLogo_Click(object sender, EventArgs e)
        {
            String targetTag = "Home";
            if (uriConfig.ContainsKey(targetTag))
            {
                string uri = uriConfig[targetTag];
                Process.Start(uri);
            }
        }

        /// <summary>
        /// Select Default Demo
        /// </summary>
        private void SelectDefaultDocument()
        {
            // With a default page, that page is shown and the link bar hidden. Otherwise the Home
            // link is hidden and the three other links shift right by its width, so no gap is left
            // where it was.
            if (this.defaultPage.HasPage)
            {
                this.lblSampleName.Text = "";
                this.lblSampleName.Refresh();
                this.defaultPage.Navigate(this.rtbContext);
                pnlComment.Visible = false;
            }
            else
            {
                int width = this.linkLabelHome.Width;
                this.linkLabelHome.Hide();
                this.lklRun.Left = this.lklRun.Left + width;
                this.lklview.Left = this.lklview.Left + width;
                this.linkViewVB.Left = this.linkViewVB.Left + width;
                // DefaultSelected holds node names separated by '/', matched child by child from
                // the root against the displayed Text. For example, "Charts/Merge" goes root →
                // "Charts" → "Merge". Because display names are used, "NN_" prefixes and IDE
                // suffixes are not written in the path, and any miss falls back to the root.
                string strLocation = ConfigurationManager.AppSettings["DefaultSelected"];
                TreeNode defaultNode = this.treeView1.Nodes[0];
                if (strLocation != null && strLocation.Length > 0)
                {
                    string[] arrPath = strLocation.Split('/');
                    TreeNode parentNode = this.treeView1.Nodes[0];
                    TreeNode selectedNode = parentNode;
                    foreach (string path in arrPath)
                    {
                        bool exist = false;
                        foreach (TreeNode child in selectedNode.Nodes)
                        {
                            if (child.Text == path)
                            {
                                selectedNode = child;
                                exist = true;
                                break;
                            }
                        }
                        if (!exist)
                        {
                            selectedNode = null;
                            break;
                        }
                    }
                    if (selectedNode != null)
                    {
                        defaultNode = selectedNode;
                    }
                }
                // Setting SelectedNode raises AfterSelect, which loads the chosen sample's
                // document.
                this.treeView1.SelectedNode = defaultNode;
                this.Activate();
            }
        }

        #region Delegate
        /// <summary>
        /// Matches StartProcessAndWait so BuildSample can run it through BeginInvoke and EndInvoke.
        /// </summary>
        private delegate bool MyMethodDelegate(string dev, string args);
        #endregion

        /// <summary>
        /// Returns to the landing page with the same steps as the first branch of
        /// SelectDefaultDocument, hiding the link bar until a node is picked again.
        /// </summary>
        private void linkLabelHome_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.lblSampleName.Text = "";
            this.lblSampleName.Refresh();
            this.defaultPage.Navigate(this.rtbContext);
            pnlComment.Visible = false;
        }

        private void formTitle_MouseDown(object sender, MouseEventArgs e)
        {
            // The form has no border, so a press on the header picture or the header panel hands
            // the window handle to MoveForm, which lets the user drag the window.
            MoveForm.Move(this.Handle);
        }
    }
}
