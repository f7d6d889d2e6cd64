using System;
using System.Windows.Forms;
using System.Drawing;
using LanvoDex;
using LanvoDex.General;
using LanvoDex.General.Find;
using LanvoDex.Graphics;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Globalization;
using System.Drawing.Printing;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Drawing2D;
using Spire.PdfViewer.Forms.PdfViewerMode;
using Spire.PdfViewer.Forms.PdfThumbnails;
using LanvoDex.General.Render;
using LanvoDex.Annotations;
using LanvoDex.Exporting;
using Spire.License;

namespace Spire.PdfViewer.Forms
{
    [ToolboxBitmap(typeof(PdfViewer), "pdfviewer.bmp")]
    public class PdfViewer : Control
    {
        public PdfViewer()
        {
            InitializeComponent();
            m_findToolBar = new ViewerStatusBar();
            m_findToolBar.SetViewer(this);
            m_panel.ColumnCount = 1;
            m_panel.RowCount = 3;
            m_panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            m_panel.Location = new Point(3, 3);
            m_panel.Name = "mainPNLE1";
            m_panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            m_panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 0F));
            m_panel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            m_panel.AutoSize = true;
            m_panel.Dock = DockStyle.Fill;
            m_toolBar = new PdfViewerToolbar();
            m_toolBar.Dock = DockStyle.Fill;
            m_panel.Controls.Add(m_toolBar, 0, 0);
            m_panel.Controls.Add(m_findToolBar, 0, 1);
            documentViewer = new PdfDocumentViewer();
            documentViewer.Dock = DockStyle.Fill;
            this.m_toolBar.ActiveView = documentViewer;
            this.documentViewer.Focus();
            m_panel.Controls.Add(this.documentViewer, 0, 2);
            this.Controls.Add(m_panel);
            this.m_panel.Parent = this;
            m_panel.PerformLayout();
            documentViewer.SizeChanged += new EventHandler(PdfViewerControl_SizeChanged);
            documentViewer.PdfLoaded += new DocumentOpenedEventHandler(OnDocLoaded);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>        
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        internal void ShowPanel(Control c, string fileName)
        {
            if (c is PdfViewerToolbar && !this.m_toolBar.Visible && this.isTBarVisible)
            {
                c.Visible = true;
                this.m_panel.RowStyles[0].Height = 30;
            }
            if (c is ViewerStatusBar)
            {
                m_findToolBar = new ViewerStatusBar(fileName);
                if (ViewerStatusBar.textChanged)
                {
                    this.m_findToolBar.Dock = DockStyle.Fill;
                    if (this.m_panel.RowStyles[1].Height == 0)
                    {
                        this.m_panel.RowStyles[1].Height = 38;
                        m_panel.Controls.Add(m_findToolBar, 0, 1);
                    }
                    this.m_findToolBar.Visible = true;
                }
                else
                {
                    this.m_findToolBar.Visible = false;
                    this.m_panel.RowStyles[1].Height = 0;
                }
            }
        }

        internal void HidePanel(Control c)
        {
            if (c is PdfViewerToolbar)
            {
                c.Visible = false;
                this.m_panel.RowStyles[0].Height = 0;
            }
            if (c is ViewerStatusBar)
            {
                ViewerStatusBar.textChanged = false;
                m_panel.RowStyles[1].Height = 0;
            }
        }

        public void Dispose()
        {
            CloseDocument();
            Dispose(true);
        }

        protected override void Dispose(bool disposing)
        {
            CloseDocument();
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Saves the loaded pdf document as an image.
        /// </summary>
        /// <param name="pageNumber">The page number to save.</param>
        /// <returns>A <see cref="System.Drawing.Image"/> representing a snap-shot for the page at the specified index.</returns>
        public Image SaveAsImage(int pageNumber)
        {
            return documentViewer.SaveAsImage(pageNumber);
        }

        /// <summary>
        /// Saves the loaded pdf document as an image.
        /// </summary>
        /// <param name="startPageNumber">The start index of the page to save.</param>
        /// <param name="endPageNumber">The end index of the page to save.</param>
        /// <returns>An array for <see cref="System.Drawing.Image"/> instances.</returns>
        public Image[] SaveAsImage(int startPageNumber, int endPageNumber)
        {
            return documentViewer.SaveAsImage(startPageNumber, endPageNumber);
        }

        /// <summary>
        /// Goes to a specified page.
        /// </summary>
        /// <param name="pageNumber">The page to go.</param>
        public void GoToPage(int pageNumber)
        {
            documentViewer.GoToPage(pageNumber);
        }


        private void OnImageRendering(object sender, ImageRenderEventArgs e)
        {
            if ((this.m_imageRender != null) == false)
                return;
            this.m_imageRender(sender, e);
        }

        internal void LoadDocument(PdfDocument loadedDocument)
        {
            if (loadedDocument == null)
                throw new ArgumentNullException("loadedDocument");
            this.documentViewer.LoadedDocument = loadedDocument;
            this.documentViewer.SetDocument(loadedDocument);
            this.m_toolBar.Initialize(this.documentViewer);
        }

        /// <summary>
        /// Loads a pdf document from a stream.
        /// </summary>
        /// <param name="stream">The stream to load from.</param>
        public void LoadFromStream(Stream stream)
        {
            if (stream == null || !stream.CanRead || stream.Length == 0)
                throw new Exception("Error");
            stream.Position = 0;
            documentViewer.LoadFromStream(stream);
            this.m_toolBar.Initialize(this.documentViewer);
        }

        /// <summary>
        /// Loads a pdf document from a file.
        /// </summary>
        /// <param name="filePath">The path of the file to load.</param>
        public void LoadFromFile(string filePath)
        {
            try
            {
                this.HidePanel(m_findToolBar);
                if (!File.Exists(filePath))
                    throw new FileNotFoundException(filePath);
                if (this.m_toolBar.ActiveView == null)
                    this.m_toolBar.ActiveView = this.documentViewer;
                this.documentViewer.LoadFromFile(filePath);
                this.m_toolBar.Initialize(this.documentViewer);
            }
            catch (Exception ex)
            {
                this.m_messageBuffer.GetBuffer().Append(ex.Message);
                ViewerStatusBar.textChanged = true;
                this.m_findToolBar.SetStatusText("The file is Null or invalid, can't use find & Goto function");
            }
        }

        public void LoadFromFile(string fileName, string password)
        {
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }
            if (this.m_toolBar.ActiveView == null)
                this.m_toolBar.ActiveView = this.documentViewer;
            documentViewer.LoadFromFile(fileName, password);
        }

        /// <summary>
        /// Saves the pdf document to a file.
        /// </summary>
        /// <param name="filename">File path to save the pdf file.</param>
        public void SaveToFile(string filename)
        {
            if (this.documentViewer != null && filename.Length > 0)
            {
                this.documentViewer.SaveToFile(filename);
            }
        }

        /// <summary>
        /// Saves the pdf document to a stream.
        /// </summary>
        /// <param name="stream">The stream to save to.</param>
        public void SaveToFile(Stream stream)
        {
            if (this.documentViewer != null && stream != null)
            {
                this.documentViewer.SaveToFile(stream);
            }
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        public void Print()
        {
            documentViewer.Print();
        }

        private void PdfViewerControl_SizeChanged(object sender, EventArgs e)
        {
            documentViewer.Invalidate();
        }

        private void OnDocLoaded(object sender, EventArgs e)
        {
            documentViewer.Focus();
            if (this.m_documentOpened != null)
                this.m_documentOpened(this, e);
            if (this.m_imageRender != null)
                RenderHooks.RegisterImageRenderHandler(new ImageRenderEventHandler(OnImageRendering));
        }

        /// <summary>
        /// Closes the PDF document if opened.
        /// </summary>
        public void CloseDocument()
        {
            if (this.documentViewer != null)
            {
                this.documentViewer.CloseDocument();
            }
            if (this.m_documentClosed != null)
            {
                this.m_documentClosed(this, EventArgs.Empty);
            }
        }

        public Boolean IsDocumentLoaded
        {
            get
            {
                return this.documentViewer.IsDocumentLoaded;
            }
        }
        public int MultiPagesThreshold
        {
            get
            {
                return documentViewer.MultiPagesThreshold;
            }
            set
            {
                documentViewer.MultiPagesThreshold = value;
            }
        }

        public int Threshold
        {
            get
            {
                return documentViewer.MultiPagesThreshold;
            }
            set
            {
                documentViewer.MultiPagesThreshold = value;
            }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        DocumentOpenedEventHandler m_documentOpened;
        long m_openedDocCount;
        DocumentClosedEventHandler m_documentClosed;
        LanvoDex.General.Render.ImageRenderEventHandler m_imageRender;
        long[] m_renderSynRecord;
        PdfViewerToolbar m_toolBar;
        internal PdfDocumentViewer documentViewer;
        int m_printPage;
        long m_printDocCount;
        float[] m_zoomPlan = null;
        ViewerStatusBar m_findToolBar;
        CopyBuffer m_messageBuffer = new CopyBuffer();

        /// <summary>
        /// Gets the file name of the document loaded in the viewer.
        /// </summary>
        public string FileName
        {
            get
            {
                return this.documentViewer.FileName;
            }
        }

        /// <summary>
        /// Gets the amount of pages in the document loaded in the viewer.
        /// </summary>
        public int PageCount
        {
            get
            {
                if (this.documentViewer != null)
                {
                    return this.documentViewer.PageCount;
                }
                return 0;
            }
        }

        private TableLayoutPanel m_panel = new TableLayoutPanel();

        private bool isTBarVisible = true;

        /// <summary>
        /// Gets or sets a value indicating whether the control's toolbar is visible.<b/>
        /// true if the toolbar is visible to the user; otherwise, false.The default value is true.
        /// </summary>
        public bool IsToolBarVisible
        {
            get
            {
                return isTBarVisible;
            }
            set
            {
                isTBarVisible = value;
                if (!isTBarVisible)
                {
                    this.HidePanel(m_toolBar);
                }
                else
                    this.ShowPanel(m_toolBar, "");
            }
        }

        /// <summary>
        /// Gets the System.Drawing.Printing.PrintDocument, which describes how to print.
        /// </summary>

        [Browsable(false)]
        public PrintDocument PrintDocument
        {
            get
            {
                CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                return this.documentViewer.PrintDocument;
            }
        }

        public int CurrentPageNumber
        {
            get
            {
                return this.documentViewer.CurrentPageNumber;
            }
        }
        public event PageNumberChangedEventHandler PageNumberChanged
        {
            add
            {
                documentViewer.PageNumberChanged += value;
            }
            remove
            {
                documentViewer.PageNumberChanged -= value;
            }
        }

        public event DocumentOpenedEventHandler DocumentOpened
        {
            add
            {
                m_documentOpened += value;
            }
            remove
            {
                m_documentOpened -= value;
            }
        }

        /// <summary>
        /// Occurs after a document closed.
        /// </summary>
        public event DocumentClosedEventHandler DocumentClosed
        {
            add
            {
                m_documentClosed += value;
            }
            remove
            {
                m_documentClosed -= value;
            }
        }

        public event LanvoDex.General.Render.ImageRenderEventHandler ImageRender
        {
            add
            {
                this.m_imageRender += value;
            }
            remove
            {
                this.m_imageRender -= value;
            }
        }

        /// <summary>
        /// Occurs after the zoom of the document changed.
        /// </summary>
        public event ZoomChangedEventHandler ZoomChanged
        {
            add
            {
                documentViewer.ZoomChanged += value;
            }
            remove
            {
                documentViewer.ZoomChanged -= value;
            }
        }



        /// <summary>
        /// Gets/Sets a flag indicating if the pdf document loaded 
        /// in the viewer can be printed.The default value is true.
        /// </summary>
        [DefaultValue(true)]
        [Category("Security Settings")]
        [Description("Gets or sets a flag indicating if the the document loaded in the viewer can be printed.")]
        public bool CanPrint
        {
            set
            {
                this.m_toolBar.AllowPrint = value;
            }
            get
            {
                return this.m_toolBar.AllowPrint;
            }
        }

        /// <summary>
        /// Gets/Sets a flag indicating if the the document loaded in the viewer can be saved.
        /// </summary>
        [Category("Security Settings")]
        [Description("Gets or sets a flag indicating if the the document loaded in the viewer can be saved.")]
        [DefaultValue(true)]
        public bool CanSave
        {
            set
            {
                this.m_toolBar.AllowSave = value;
            }
            get
            {
                return this.m_toolBar.AllowSave;
            }
        }

        public void EnableHandTool()
        {
            if (this.IsDocumentLoaded)
            {
                documentViewer.EnableHandTool();
            }
        }

        /// <summary>
        /// Disables handtool in Spire.PdfViewer.Forms.PdfViewer
        /// </summary>
        public void EscapeHandTool()
        {
            documentViewer.EscapeHandTool();
        }
        #region GetThumbnailControl
        /// <summary>
        /// Gets PdfDocumentThumbnail object, which displays thumbnails of all document pages from
        /// PdfDocumentViewer object.
        /// </summary>
        /// <returns>PdfDocumentThumbnail object.</returns>
        #endregion
        public PdfDocumentThumbnail GetThumbnailControl()
        {
            return this.documentViewer.GetThumbnailControl();
        }

        /// <summary>
        /// Rotates the pdf document in the pdf viewer.
        /// </summary>
        /// <param name="angle">The rotation angle.</param>
        public void Rotate(RotateAngle angle)
        {
            if (this.IsDocumentLoaded)
                this.documentViewer.Rotate(angle);
        }

        /// <summary>
        /// Gets the bookmark container of the pdf document, all of the bookmarks in the document can be accessed from this container.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// A pdf document may has multiple bookmarks in it, the bookmarks are displayed in the document's viewer as a list.
        /// </remarks>
        public PdfDocumentBookmarkContainer GetBookmarkContainer()
        {
            return this.IsDocumentLoaded ? this.documentViewer.GetBookmarkContainer() : new PdfDocumentBookmarkContainer();
        }

        /// <summary>
        /// Gets the attachments in the document.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// A pdf document may contain multiple attachments bound with it.
        /// </remarks>
        public PdfDocumentAttachment[] GetDocumentAttachments()
        {
            return this.IsDocumentLoaded ? this.documentViewer.GetAttachments() : null;
        }

        /// <summary>
        /// Gets the collection of the attachment annotations in the document.
        /// </summary>
        /// <returns></returns>
        public PdfDocumentAttachmentAnnotation[] GetDocumentAttachmentAnnotations()
        {
            return this.IsDocumentLoaded ? this.documentViewer.GetAttachmentAnnotaions() : null;
        }

        /// <summary>
        /// Sets the mode of the viewer.
        /// </summary>
        /// <param name="mode"></param>
        public void SetViewerMode(Spire.PdfViewer.Forms.PdfViewerMode.PdfViewerMode mode)
        {
            if (this.IsDocumentLoaded)
                this.documentViewer.SetViewerMode(mode);
        }

        /// <summary>
        /// Sets the pdf document's page layout mode in the viewer,
        /// the mode is the continus or the none-countinus style.
        /// </summary>
        /// <param name="mode"></param>
        public void SetPageLayouMode(PageLayoutMode mode)
        {
            if (this.IsDocumentLoaded)
                this.documentViewer.SetPageLayoutMode(mode);
        }
    }
}
