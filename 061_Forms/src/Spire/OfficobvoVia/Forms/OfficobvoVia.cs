/*
 * Defines a WinForms control that stacks a document toolbar above a document viewer in a
 * one-column table layout, and passes loading, saving, printing, paging and zoom on to that
 * viewer. The constructor builds the layout and binds the toolbar's ActiveView to the viewer so
 * toolbar commands act on it. Subscriptions to page-number and zoom events go straight to the
 * viewer. DocumentOpened handlers are kept locally and raised from the viewer's DocLoaded handler
 * with this control as sender. A small fixed-size password dialog is also defined; it closes with
 * OK only for non-empty text and exposes that text through GetPassWord.
 */
#region Namespaces

using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using System.Globalization;
using System.IO;

using WelriTec;
using MellaRio;
using WordDocument = WelriTec.Document;
using System.Drawing.Imaging;
using Spire.OfficobvoVia;
using LanvoDex;
using Spire.Presentation;

#endregion

namespace Spire.OfficobvoVia.Forms
{
    /// <summary>
    /// Composite control whose only direct child is flow_panel; the toolbar and viewer live inside
    /// that panel, not in this control's own Controls collection.
    /// </summary>
    [ToolboxBitmap(typeof(OfficobvoVia), "OfficobvoVia.bmp")]
    public class OfficobvoVia : Control
    {
        #region Fields
        /// <summary>
        /// Released by Dispose(bool) when it is not null.
        /// </summary>
        private IContainer components = null;
        /// <summary>
        /// Flow control.
        /// </summary>
        private TableLayoutPanel flow_panel = new TableLayoutPanel();
        /// <summary>
        /// Document toolbar.
        /// </summary>
        private DocumentToolbar _documentToolbar;

        /// <summary>
        /// Assigned once in the constructor; FileName and CurrentPageNumber read it without a null
        /// check and rely on that.
        /// </summary>
        private DocumentViewer _documentViewer;

        /// <summary>
        /// Remembers the requested toolbar state, and ShowToolBar refuses to show the toolbar while
        /// this is false, so the flag is the gate for every later show request.
        /// </summary>
        private bool _isToolbarVisible = true;
        #endregion

        #region Properities
        /// <summary>
        /// Gets document file name.
        /// </summary>
        public string FileName
        {
            get { return _documentViewer.FileName; }
        }
        /// <summary>
        /// Gets page count of document.
        /// </summary>
        public int PageCount
        {
            // Returns 0 when there is no viewer, while FileName and CurrentPageNumber dereference
            // the viewer directly.
            get { return (_documentViewer != null) ? _documentViewer.PageCount : 0; }
        }
        /// <summary>
        /// Gets or sets whether show toolbar.
        /// </summary>
        public bool IsToolBarVisible
        {
            set
            {
                // The flag must be stored before ShowToolBar runs, because ShowToolBar checks it;
                // with true, the toolbar reappears only if it is currently hidden.
                _isToolbarVisible = value;
                if (!_isToolbarVisible)
                    HideToolBar(_documentToolbar);
                else
                    ShowToolBar(_documentToolbar, "");
            }
            get { return _isToolbarVisible; }
        }
        /// <summary>
        /// Gets print document.
        /// </summary>
        [Browsable(false)]
        public PrintDocument PrintDocument
        {
            get
            {
                // Switches the calling thread to the invariant culture before the viewer builds
                // its print document, so any number or date formatting during printing does not
                // follow the user's locale. The previous culture is saved in ct and restored
                // when this getter returns.
                System.Globalization.CultureInfo ct = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
                try
                {
                    return _documentViewer.PrintDocument;
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = ct;
                }
            }
        }
        /// <summary>
        /// Gets current page number.
        /// </summary>
        public int CurrentPageNumber
        {
            get { return _documentViewer.CurrentPageNumber; }
        }
        #endregion

        #region Events
        #region Page number changed event
        /// <summary>
        /// Page number changed event.
        /// </summary>
        public event PageNumberChangedEventHandler PageNumberChanged
        {
            // Handlers attach to the viewer's own event, so the sender they receive is whatever
            // the viewer passes, not necessarily this control.
            add { _documentViewer.PageNumberChanged += value; }
            remove { _documentViewer.PageNumberChanged -= value; }
        }
        #endregion
        #region Document opened event
        /// <summary>
        /// Document opened event.
        /// </summary>
        private DocumentOpenedEventHandler docOpened;
        /// <summary>
        /// Document opened event.
        /// </summary>
        public event DocumentOpenedEventHandler DocumentOpened
        {
            // Handlers are kept here rather than on the viewer so documentViewer_DocLoaded can
            // re-raise the viewer's DocLoaded with this control as sender.
            add { docOpened += value; }
            remove { docOpened -= value; }
        }
        #endregion
        #region Document closed event
        private DocumentClosedEventHandler docClosed;

        /// <summary>
        /// Document closed event.
        /// </summary>
        public event DocumentClosedEventHandler DocumentClosed
        {
            add { docClosed += value; }
            remove { docClosed -= value; }
        }
        #endregion
        #region ZoomChangedEventArgs
        /// <summary>
        /// Zoom changed event.
        /// </summary>
        public event ZoomChangedEventHandler ZoomChanged
        {
            add { _documentViewer.ZoomChanged += value; }
            remove { _documentViewer.ZoomChanged -= value; }
        }
        #endregion
        #endregion

        #region Construction
        /// <summary>
        /// Construction of OfficobvoVia.
        /// </summary>
        public OfficobvoVia()
        {
         

            // InitializeComponent only suspends and resumes layout; the layout is built by the
            // steps that follow.
            InitializeComponent();

            #region Flow control
            // A single 100% column makes both the toolbar and the viewer span the full width.
            this.flow_panel.ColumnCount = 1;
            this.flow_panel.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent)
            {
                Width = 100
            });
            flow_panel.Location = new System.Drawing.Point(3, 3);
            flow_panel.Name = "tableLayoutPanel1";
            // Row 0 holds the toolbar at a fixed 30 px, row 1 is fixed at 0 px and left empty, row
            // 2 auto-sizes and holds the viewer; ShowToolBar and HideToolBar resize RowStyles[0]
            // by index, so the toolbar must stay in the first row.
            this.flow_panel.RowCount = 3;
            this.flow_panel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 30));
            this.flow_panel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 0));
            this.flow_panel.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.flow_panel.AutoSize = true;
            this.flow_panel.Dock = DockStyle.Fill;
            #endregion

            #region Toolbar
            this._documentToolbar = new DocumentToolbar();
            this._documentToolbar.Dock = DockStyle.Fill;
            // Places the toolbar in column 0, row 0, the row whose height ShowToolBar and
            // HideToolBar switch between 30 and 0.
            this.flow_panel.Controls.Add(_documentToolbar, 0, 0);
            #endregion

            #region Document view
            this._documentViewer = new DocumentViewer();
            // The viewer's DocLoaded is turned into this control's DocumentOpened by
            // documentViewer_DocLoaded.
            this._documentViewer.DocLoaded += new DocumentOpenedEventHandler(documentViewer_DocLoaded);
            // Each resize of the viewer forces a repaint so the page is redrawn at the new size.
            this._documentViewer.SizeChanged += new EventHandler(_documentViewer_SizeChanged);
            this._documentViewer.Dock = DockStyle.Fill;
            // Binding here lets toolbar commands target the viewer before any document is loaded;
            // the load methods re-bind only if ActiveView has been cleared.
            this._documentToolbar.ActiveView = this._documentViewer;
            this._documentViewer.Focus();
            // Row 2 is the auto-size row, below the zero-height row 1.
            this.flow_panel.Controls.Add(_documentViewer, 0, 2);
            #endregion

            #region PDF viewer
            this.Controls.Add(flow_panel);
            flow_panel.Parent = this;
            // Forces the row sizes to be applied now rather than on the first layout pass.
            flow_panel.PerformLayout();

            #endregion
        }
        #endregion

        #region Event handler
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region Common
        /// <summary>
        /// Shows the toolbar only when the user setting allows it, ctl is a DocumentToolbar and the
        /// field _documentToolbar is hidden; the visibility test reads the field, not ctl.
        /// Restoring row 0 to 30 px matches its initial height from the constructor.
        /// </summary>
        internal void ShowToolBar(Control ctl, string sShowText)
        {
            if (_isToolbarVisible)
            {
                if (ctl is DocumentToolbar && !_documentToolbar.Visible)
                {
                    ctl.Visible = true;
                    flow_panel.RowStyles[0].Height = 30;
                }
            }
        }

        /// <summary>
        /// Hides regardless of _isToolbarVisible, and collapsing row 0 to 0 px keeps the hidden
        /// toolbar from taking any height.
        /// </summary>
        internal void HideToolBar(Control ctl)
        {
            if (ctl is DocumentToolbar)
            {
                ctl.Visible = false;
                flow_panel.RowStyles[0].Height = 0;
            }
        }
        #endregion

        #region Open/Close/Save file
        /// <summary>
        /// Close document.
        /// </summary>
        new public void Dispose()
        {
            // Closes the loaded document before the control's own resources are released. This
            // method hides Control.Dispose, so it runs only when called through an OfficobvoVia
            // reference, not through IDisposable or Component.
            this.CloseDocument();
            this.Dispose(true);
        }
        /// <summary>
        /// Releases components only on an explicit dispose, then lets Control release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Close document.
        /// </summary>
        public void CloseDocument()
        {
            // Has no effect when no document is loaded, so calling it before any load or twice in
            // a row changes nothing.
            if (this._documentViewer != null)
            {
                if (_documentViewer.LoadedDocument != null)
                {
                    this._documentViewer.CloseDocument();
                }
            }
        }
        /// <summary>
        /// Gets page image.
        /// </summary>
        /// <param name="pagenumber">Page number.</param>
        /// <returns>Page image, null for error or exception.</returns>
        internal Image GetPageImage(ushort pagenumber)
        {
            // pagenumber is a ushort, so only pages 0 through 65535 can be requested; rendering
            // itself is done by the viewer.
            return _documentViewer.RenderPage(pagenumber);
        }
        internal Image[] GetPageImages(ushort startPageNumber, ushort count)
        {
            // count is also a ushort, so a single call covers at most 65535 pages.
            return _documentViewer.RenderPages(startPageNumber, count);
        }
        /// <summary>
        /// Shows the document of the given specified location.
        /// </summary>
        /// <param name="pageNumber">Page number.</param> 
        public void GoToPage(int pageNumber)
        {
            this._documentViewer.GoToPage(pageNumber);
        }
        /// <summary>
        /// Open document from stream
        /// </summary>
        /// <param name="stream">The stream of file.</param>
        public void LoadFromStream(System.IO.Stream stream)
        {
            // Null, unreadable and zero-length streams are rejected before Position is touched;
            // Length and the Position set both need a seekable stream, and a non-seekable one
            // makes them throw NotSupportedException.
            if (stream == null || !stream.CanRead || stream.Length == 0L)
                throw new Exception("Stream cannot be read");
            // Rewinds so the viewer reads from the start even if the caller has just written the
            // stream.
            stream.Position = 0;
            this._documentViewer.LoadFromStream(stream);
            // Here the toolbar is initialized after the viewer has loaded, and ActiveView is not
            // re-bound, unlike LoadFromFile(string).
            this._documentToolbar.Initialize(this._documentViewer);
        }
        /// <summary>
        /// Open document file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public void LoadFromFile(string filePath)
        {
            // Every exception, including the FileNotFoundException thrown just below, is caught
            // and discarded, so callers get no exception for a missing or unloadable path.
            try
            {
                if (System.IO.File.Exists(filePath) == false)
                {
                    throw new System.IO.FileNotFoundException(filePath);
                }
                if (this._documentToolbar.ActiveView == null)
                    this._documentToolbar.ActiveView = this._documentViewer;
                // Here the toolbar is initialized before the viewer loads, the reverse of the
                // order in LoadFromStream.
                this._documentToolbar.Initialize(this._documentViewer);
                this._documentViewer.LoadFromFile(filePath);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Open document file
        /// </summary>
        /// <param name="fileName">The path of document file.</param>
        /// <param name="password">The password of document file if have.</param>
        public void LoadFromFile(string fileName, string password)
        {
            // FileType.UnKnow makes the three-argument overload call the viewer's load without a
            // type.
            LoadFromFile(fileName, FileType.UnKnow, password);
        }

        /// <summary>
        /// Open document file.
        /// </summary>
        /// <param name="fileName">The path of document file.</param>
        /// <param name="password">The password of document file if have.</param>
        public void LoadFromFile(string fileName, FileType type, string password)
        {
            // Unlike the single-argument overload, this one lets FileNotFoundException and any
            // load exception reach the caller, and it never calls the toolbar's Initialize.
            if (System.IO.File.Exists(fileName) == false)
                throw new System.IO.FileNotFoundException(fileName);
            if (this._documentToolbar.ActiveView == null)
                this._documentToolbar.ActiveView = this._documentViewer;
            // Any value other than UnKnow is passed to the viewer as the explicit type.
            if (type == FileType.UnKnow)
                this._documentViewer.LoadFromFile(fileName, password);
            else
                this._documentViewer.LoadFromFile(fileName, type, password);
        }

        /// <summary>
        /// Save the current document from specified path to file.
        /// </summary>
        /// <param name="filename">The specified path to save the file.</param>
        public void SaveToFile(string filename)
        {
            if (this._documentViewer != null)
            {
                // An empty name is ignored with no error; a null filename throws
                // NullReferenceException at this Length check.
                if (filename.Length > 0)
                {
                    this._documentViewer.SaveToFile(filename);
                }
            }
        }

        /// <summary>
        /// Save stream.
        /// </summary>
        /// <param name="stream">stream.</param>
        public void SaveToStream(Stream stream, FileType type)
        {
            // Only null is checked here; whether the stream is writable is left to the viewer.
            if (stream == null)
                throw new ArgumentNullException("stream", "\"stream\" parameters can't for null.");
            if (this._documentViewer != null)
            {
                this._documentViewer.SaveToStream(stream, type);
            }
        }


        /// <summary>
        /// Print document.
        /// </summary>
        public void Print()
        {
            if (this._documentViewer != null)
            {
                // Current-page and page-range choices are enabled, and the range is preset to the
                // whole document, 1 through PageCount.
                PrintDialog printDlg = new PrintDialog();
                printDlg.AllowCurrentPage = true;
                printDlg.AllowSomePages = true;
                printDlg.PrinterSettings.MinimumPage = 1;
                printDlg.PrinterSettings.MaximumPage = this._documentViewer != null ? this._documentViewer.PageCount : 0;
                printDlg.PrinterSettings.FromPage = 1;
                printDlg.PrinterSettings.ToPage = this._documentViewer != null ? this._documentViewer.PageCount : 0;
                DialogResult result = printDlg.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // The viewer receives the dialog before PrintDocument is read, so the print
                    // document is built after the user's choices exist; this reads the viewer's
                    // PrintDocument directly, not the culture-switching property above.
                    this._documentViewer.PrintDialog = printDlg;
                    try
                    {
                        printDlg.Document = this._documentViewer.PrintDocument;
                        // PrintDocument.Print runs on the calling thread and returns when the job
                        // has been sent.
                        printDlg.Document.Print();
                            
                    }
                    catch (Exception ex)
                    {
                        // Print errors are shown to the user and not rethrown, so callers of Print
                        // never see them.
                        MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                }
            }
        }
        /// <summary>
        /// Gets or sets a flag indicating if the the document loaded in the viewer 
        /// can be printed.
        /// </summary>
        [Category("Security Settings")]
        [Description("Gets or sets a flag indicating if the the document loaded in the viewer can be printed.")]
        [DefaultValue(true)]
        public bool CanPrint
        {
            // Maps to the toolbar's AllowPrint; Print() above does not read this flag.
            get { return _documentToolbar.AllowPrint; }
            set { _documentToolbar.AllowPrint = value; }
        }
        /// <summary>
        /// Gets or sets a flag indicating if the the document loaded in the viewer 
        /// can be saved.
        /// </summary>
        [Category("Security Settings")]
        [Description("Gets or sets a flag indicating if the the document loaded in the viewer can be saved.")]
        [DefaultValue(true)]
        public bool CanSave
        {
            get
            {
                return _documentToolbar.AllowSave;
            }
            set
            {
                _documentToolbar.AllowSave = value;
            }
        }
        #endregion

        #region documentViewer.Docloaded
        private void _documentViewer_SizeChanged(object sender, EventArgs e)
        {
            // Invalidate only queues a repaint, so several quick resizes collapse into fewer
            // paints.
            this._documentViewer.Invalidate();
        }
        private void documentViewer_DocLoaded(object sender, EventArgs e)
        {
            // Focus moves to the viewer first, then DocumentOpened is raised with this control as
            // sender and the viewer's event args.
            _documentViewer.Focus();
            {
                // Skipped when nobody has subscribed.
                if (docOpened != null)
                    docOpened(this, e);
            }
        }
        #endregion
    }


    #region PassWord带密码文件的密码框
    /// <summary>
    /// PassWord密码框.
    /// </summary>
    [ToolboxItem(false)]
    public class PassWord : Form
    {
        /// <summary>
        /// Holds the name last set through FineName; the label shows the same text.
        /// </summary>
        private string _fineName = "";
        private Label lableMsg;
        private Label lableFileName;
        private TextBox txtPassWord;
        private Button btnOk;
        private Button btnCancel;
        /// <summary>
        /// 构造方法
        /// </summary>
        public PassWord()
        {
            InitializeComponent();
            txtPassWord.Focus();
        }
        /// <summary>
        /// 用于显示文件名称
        /// </summary>
        public string FineName
        {
            set
            {
                _fineName = value;
                // Replaces the label's initial "Password:" text with the given name.
                lableFileName.Text = _fineName;
            }
        }
        #region private void InitializeComponent()
        /// <summary>
        /// InitializeComponent.
        /// </summary>
        private void InitializeComponent()
        {
            this.lableMsg = new System.Windows.Forms.Label();
            this.lableFileName = new System.Windows.Forms.Label();
            this.txtPassWord = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();

            this.SuspendLayout();

            //lableMsg
            this.lableMsg.AutoSize = true;
            this.lableMsg.Location = new System.Drawing.Point(3, 8);
            this.lableMsg.Name = "lableMsg";
            this.lableMsg.Size = new System.Drawing.Size(305, 12);
            this.lableMsg.TabIndex = 11;
            this.lableMsg.Text = "Please enter a password to open Office document.";

            //lableFileName
            this.lableFileName.AutoSize = true;
            this.lableFileName.Location = new System.Drawing.Point(3, 38);
            this.lableFileName.Name = "lableFileName";
            this.lableFileName.Size = new System.Drawing.Size(0, 12);
            this.lableFileName.Text = "Password:";
            this.lableFileName.TabIndex = 12;

            //txtPassWord
            this.txtPassWord.Location = new System.Drawing.Point(60, 35);
            this.txtPassWord.MaxLength = 256;
            this.txtPassWord.Name = "txtPassWord";
            this.txtPassWord.PasswordChar = '*';
            this.txtPassWord.Size = new System.Drawing.Size(235, 21);
            this.txtPassWord.TabIndex = 1;
            this.txtPassWord.KeyDown += new System.Windows.Forms.KeyEventHandler(this.passWord_KeyDown);

            //btnOk
            this.btnOk.Location = new System.Drawing.Point(132, 70);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);

            //btnCancel
            this.btnCancel.Location = new System.Drawing.Point(217, 70);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            //passWordForm
            //set fixed size for the form
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(315, 105);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtPassWord);
            this.Controls.Add(this.lableFileName);
            this.Controls.Add(this.lableMsg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PassWord";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Input PassWord";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #region 确定按钮
        /// <summary>
        /// 确定按钮.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Empty text is refused with a warning and the dialog stays open; any non-empty text
            // closes with OK unchecked, and the caller reads it through GetPassWord.
            if (txtPassWord.Text.Length == 0)
            {
                MessageBox.Show("The password is incorrect, the Word document can't open!",//密码错误，不能打开Word文档！
                    "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // For a modal dialog, setting DialogResult ends ShowDialog; the explicit Close
                // also ends a dialog shown modelessly.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }


        }
        #endregion
        #region 取消按钮
        /// <summary>
        /// 取消按钮.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cleared so GetPassWord returns an empty string after Cancel.
            this.txtPassWord.Text = "";
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();

        }
        #endregion
        #region 快捷键效果,当输入密码时按回车则模拟确定按钮执行
        /// <summary>
        /// 快捷键效果,当输入密码时按回车则模拟确定按钮执行.
        /// </summary>
        private void passWord_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same check as the OK button; null sender and args are passed because
            // btnOk_Click never reads them.
            if (e.KeyCode == Keys.Enter)
            {
                btnOk_Click(null, null);
            }
        }
        #endregion
        #region 获取密码
        /// <summary>
        /// 获取密码.
        /// </summary>
        public string GetPassWord()
        {
            // Returns the raw text, which is empty after Cancel and at most 256 characters because
            // of MaxLength.
            return this.txtPassWord.Text;
        }
        #endregion
    }
    #endregion
}
