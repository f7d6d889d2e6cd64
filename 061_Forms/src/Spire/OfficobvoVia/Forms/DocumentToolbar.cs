/*
 * Provides a Windows Forms toolbar that drives a DocumentViewer: opening Word, Excel, PowerPoint,
 * PDF and other files, saving to PDF or XPS, printing, page navigation, zoom and a hand tool. The
 * constructor builds the controls and calls ResetToolbar, which wires the click and key handlers
 * and disables the document tools. A viewer must be attached through ActiveView or Initialize
 * before most handlers run, because they call the stored view directly. OpenDocument loads a file
 * into the view and asks for a password when the load fails with one of four known messages. It
 * then calls Initialize, which subscribes to the view's page, zoom, search and load events so the
 * view can push page numbers, navigation states and zoom values back into the toolbar.
 */
namespace Spire.OfficobvoVia.Forms
{
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;
    using System.IO;
    using Spire.OfficobvoVia;
    using Spire.OfficobvoVia.Forms;
    using System.Drawing.Printing;
    using System.ComponentModel;
    
    
    /// <summary>
    /// This is a general toolbar control containing the basic functionality 
    /// to interface with a document viewer.
    /// </summary>
    public class DocumentToolbar : UserControl
    {
        /// <summary>
        /// Each filter is a "label|patterns" pair; OpenDocument joins five of them with "|", in an
        /// order chosen by filterIndex.
        /// </summary>
        private const string WORD_FILTER = "Word Document(*.docx;*.doc;*.docm;*.dotx;*.dotm;*.dot;*.rtf)|*.docm;*.dotx;*.dotm;*.dot;*.rtf;*.docx;*.doc";
        private const string EXCEL_FILTER = "Excel Files(*.xlsx;*.xls;*.xlsm;*.xlsb;*.xltx;*.xltm;*.xlt;*.xla)|*.xla;*.xlt;*.xltm;*.xltx;*.xlsb;*.xlsm;*.xlsx;*.xls";
        private const string PDF_FILTER = "Pdf Files(*.pdf)|*.pdf";
        private const string PPT_FILTER = "Ppt Files(*.ppt;*.pptx;*.potm;*.ppsm;*.ppsx;*.pot;*.pps;*.pptm;*.potx)|*.potx;*.pptm;*.pps;*.pot;*.ppsx;*.ppsm;*.potm;*.ppt;*.pptx";
        private const string OTHERS_FILTER = "All files (*.*)|*.*";

        private ToolStripButton btnFitPage;
        private ToolStripButton btnFitWidth;
        private ToolStripButton btnGoToFirstPage;
        private ToolStripButton btnGoToLastPage;
        private ToolStripButton btnGoToNextPage;
        private ToolStripButton btnGoToPreviousPage;
        internal ToolStripButton PrintButton;
        private ToolStripButton btnZoomIn;
        private ToolStripButton btnZoomOut;
        /// <summary>
        /// Its items are the zoomLevels values followed by a percent sign, in the same order; the
        /// zoom in and zoom out handlers rely on item i matching zoomLevels[i], and OpenDocument
        /// picks index 2 as 100%.
        /// </summary>
        private ToolStripComboBox cmbCurrentZoomLevel;
        private IContainer components;
        private ToolStripLabel lblTotalPageCount;
        private ToolStrip toolStrip;
        internal ToolStripButton OpenButton;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripLabel lblPageSeparator;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// Shows the view's current page and takes the page number the user types;
        /// OnViewUpdated(int, int) overwrites it on each page change, and the Enter key sends the
        /// typed value to the view.
        /// </summary>
        private ToolStripTextBox txtCurrentPageIndex;
        private ToolStripLabel lblPage;
        private ToolStripButton btnHandTool;
        internal ToolStripButton SaveButton;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripLabel toolStripLabel3;

        /// <summary>
        /// The document viewer object this tool bar is currently attached to.
        /// </summary>
        private DocumentViewer view;
        /// <summary>
        /// Index of the filter shown first in the open dialog.
        /// </summary>
        private int filterIndex;
        /// <summary>
        /// Is printing allowed.
        /// </summary>
        private bool allowPrint = true;
        /// <summary>
        /// Is save allowed.
        /// </summary>
        private bool allowSave = true;
        /// <summary>
        /// Available zoom levels.
        /// </summary>
        private int[] zoomLevels = new int[] { 50, 75, 100, 125, 150, 200, 400 };
        /// <summary>
        /// Currently selected match in search result
        /// </summary>
        private int currChar = -1;
        /// <summary>
        /// Currently opened file type
        /// </summary>
        private FileType fileType = FileType.UnKnow;
        /// <summary>
        /// Initialize a new instance.
        /// </summary>
        public DocumentToolbar()
        {
            // InitializeComponent must run first because ResetToolbar subscribes to and disables
            // the controls it creates.
            InitializeComponent();
            ResetToolbar();
        }
        void FitPageClick(object sender, EventArgs e)
        {
            // Clearing the preset selection means that a later pick of any preset raises
            // SelectedIndexChanged again, even the one chosen last.
            this.cmbCurrentZoomLevel.SelectedIndex = -1;
            this.view.ZoomMode = ZoomMode.FitPage;
        }
        /// <summary>
        /// On the specific Document toolbar button clicked, the document zoom type changed to the ZoomMode.FitWidth.
        /// </summary>
        void FitWidthClick(object sender, EventArgs e)
        {
                // As in FitPageClick, the preset selection is cleared before the view switches to
                // fitting the page width.
                this.cmbCurrentZoomLevel.SelectedIndex = -1;
                this.view.ZoomMode = ZoomMode.FitWidth;
        }
        /// <summary>
        /// On the specific Document toolbar button clicked, the document's first page will be shown.
        /// </summary>
        void GoToFirstPageClick(object sender, EventArgs e)
        {
                // The navigation click handlers assume a view is attached; these buttons are
                // enabled only when OnPageEnabledStateChanged copies the view's CanGoTo flags.
                this.view.GoToFirstPage();
        }
        /// <summary>
        /// Updates the first page button image when its enabled state changes.
        /// </summary>
        void GoToFirstPage(object sender, EventArgs e)
        {
            // Runs on the EnabledChanged event wired in InvokeEvents, so the icon follows every
            // change of Enabled, whichever code made it.
            this.btnGoToFirstPage.Image = this.btnGoToFirstPage.Enabled ? (Image)ImageResources.GoToFirstPageEnabled : (Image)ImageResources.GoToFirstPageDisabled;
        }
        /// <summary>
        /// On the specific Document toolbar button clicked, the document's last page will be shown.
        /// </summary>
        void GoToLastPageClick(object sender, EventArgs e)
        {
                this.view.GoToLastPage();
        }
        /// <summary>
        /// Updates the last page button image when its enabled state changes.
        /// </summary>
        void GoToLastPage(object sender, EventArgs e)
        {
            this.btnGoToLastPage.Image = this.btnGoToLastPage.Enabled ? (Image)ImageResources.GoToLastPageEnabled : (Image)ImageResources.GoToLastPageDisabled;
        }
        /// <summary>
        /// On the specific Document toolbar button clicked, the document's next page will be shown.
        /// </summary>
        void GoToNextPageClick(object sender, EventArgs e)
        {
                this.view.GoToNextPage();
        }
        /// <summary>
        /// Updates the next page button image when its enabled state changes.
        /// </summary>
        void GoToNextPage(object sender, EventArgs e)
        {
            this.btnGoToNextPage.Image = this.btnGoToNextPage.Enabled ? ImageResources.GoToNextPageEnabled
                : ImageResources.GoToNextPageDisabled;
        }
        /// <summary>
        /// On the specific Document toolbar button clicked, the document's previous page will be shown.
        /// </summary>
        void GoToPreviousPageClick(object sender, EventArgs e)
        {
            this.view.GoToPreviousPage();
        }
        /// <summary>
        /// Updates the previous page button image when its enabled state changes.
        /// </summary>
        void GoToPreviousPage(object sender, EventArgs e)
        {
            this.btnGoToPreviousPage.Image = this.btnGoToPreviousPage.Enabled ? ImageResources.GoToPreviousPageEnabled
                : ImageResources.GoToPreviousPageDisabled;
        }
        /// <summary>
        /// On the specific Document toolbar button clicked, the Print form will be showed. And customers can print this document with customed printsetting and printdocument
        /// </summary>
        void printClick(object sender, EventArgs e)
        {
            // The dialog offers all pages, the current page or a range; the range runs from 1 to
            // the page count, or to 0 when no view is attached.
            PrintDialog pdialog = new PrintDialog();
            pdialog.AllowCurrentPage = true;
            pdialog.AllowSomePages = true;
            pdialog.UseEXDialog = true;
            // PrinterSettings is a class, so curPrinterSettings is the same object the dialog
            // holds, and setting ToPage through it sets the dialog's range.
            PrinterSettings curPrinterSettings = pdialog.PrinterSettings;
            pdialog.PrinterSettings.MinimumPage = 1;
            pdialog.PrinterSettings.MaximumPage = ActiveView == null ? 0 : ActiveView.PageCount;
            pdialog.PrinterSettings.FromPage = 1;
            curPrinterSettings.ToPage = ActiveView == null ? 0 : ActiveView.PageCount;
            DialogResult dialogResult = pdialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                // The view holds the dialog, with the chosen printer and range, by the time its
                // PrintDocument is read and printed; keep this order.
                view.PrintDialog = pdialog;
                try
                {
                    pdialog.Document = view.PrintDocument;
                    pdialog.Document.Print();
                }
                catch (Exception ex)
                {
                    // A failure while building or printing the document is shown in a message box
                    // and goes no further than this handler.
                    MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

        }
        /// <summary>
        /// On the ToolStripComboBox SelectedIndex changed, the document will change its zoom Value
        /// </summary>
        void CmbZoomSelectedIndexChanged(object sender, EventArgs e)
        {
            string s = "";
            int v;
            // SelectedItem is null when the text was typed rather than picked, for example when
            // CmbZoomKeyUp calls in after Enter; the typed text is then used, so "130%" becomes
            // 130.
            if (cmbCurrentZoomLevel.SelectedItem != null)
            {
                s = cmbCurrentZoomLevel.SelectedItem.ToString().TrimEnd(new char[] { '%' });
            }
            else
            {
                s = cmbCurrentZoomLevel.Text.TrimEnd(new char[] { '%' });
            }
            // The 100 is overwritten by TryParse; when parsing fails, for example for "abc",
            // ZoomTo is not called and the view keeps its zoom.
            v = 100;
            if (int.TryParse(s, out v))
            {
                this.view.ZoomTo(v);
            }
        }
        /// <summary>
        /// On the specific Document toolbar button clicked, the document will be shown with its zoom increasing
        /// </summary>
        void BtnZoomInClick(object sender, EventArgs e)
        {
            int i;
            // Example: at 100% the item "100%" is at index 2, so index 3 (125%) is selected, and
            // SelectedIndexChanged applies it.
            int currval = GetCurrentZoomVal();
            int index = 0;
            // Below 50 the lookup is skipped and index stays 0, so the next step selects 75%; for
            // example, 30% goes to 75%.
            if (currval >= 50)
            {
                index = cmbCurrentZoomLevel.Items.IndexOf(string.Format("{0}%", currval));
            }
            if (index >= 0 && index + 1 < cmbCurrentZoomLevel.Items.Count)
            {
                cmbCurrentZoomLevel.SelectedIndex = index + 1;
                return;
            }
            // Values that are not presets reach this loop and move to the next larger preset.
            // Example: 110 is above 100 and at most 125, so i = 3 selects 125%. Above 400 nothing
            // matches and the zoom stays.
            for (i = 1; i < zoomLevels.Length; i++)
            {
                if (currval > zoomLevels[i - 1] && currval <= zoomLevels[i])
                {
                    cmbCurrentZoomLevel.SelectedIndex = i;
                    return;
                }
            }
        }
        /// <summary>
        /// On the specific Document toolbar button clicked, the document will be shown with its zoom decreasing
        /// </summary>
        void BtnZoomOutClick(object sender, EventArgs e)
        {
            int i;
            int currval = GetCurrentZoomVal();
            // Example: at 100% the item is at index 2, so 75% at index 1 is selected. At 50%, or
            // for a value not in the list, IndexOf gives 0 or -1 and the loop below decides.
            int index = cmbCurrentZoomLevel.Items.IndexOf(string.Format("{0}%", currval));
            if (index - 1 >= 0)
            {
                cmbCurrentZoomLevel.SelectedIndex = index - 1;
                return;
            }
            // Values between two presets move down to the lower one. Example: 60 is at least 50
            // and below 75, so index 0 (50%) is chosen. Below 50 or above 400 nothing changes.
            for (i = 0; i + 1 < zoomLevels.Length; i++)
            {
                if (currval >= zoomLevels[i] && currval < zoomLevels[i + 1])
                {
                    // Setting SelectedIndex to the value it already has raises no
                    // SelectedIndexChanged, so the handler is then called directly; this applies
                    // the preset again after the text was changed away from it, for example by
                    // typing 60%.
                    if (cmbCurrentZoomLevel.SelectedIndex != i)
                    {
                        cmbCurrentZoomLevel.SelectedIndex = i;
                    }
                    else
                    {
                        CmbZoomSelectedIndexChanged(cmbCurrentZoomLevel, EventArgs.Empty);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Enter applies a typed zoom value, because typing alone does not change the selected
        /// item.
        /// </summary>
        void CmbZoomKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                CmbZoomSelectedIndexChanged(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Dispose of this Document toolbar instance, freeing up any resources used.
        /// </summary>
        /// <param name="disposing">Whether the resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only when disposing from code, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The page number typed into the page box.
        /// </summary>
        private int GetCurrentPageIndex()
        {
            // Empty text counts as page 1, text that is not a number gives -1, and any other
            // number is returned as is, even 0 or a negative one; the caller checks the range.
            int num;
            if (string.IsNullOrEmpty(this.txtCurrentPageIndex.Text))
            {
                return 1;
            }
            num = 1;
            if (int.TryParse(this.txtCurrentPageIndex.Text, out num))
            {
                return num;
            }
            return -1;
        }

        /// <summary>
        /// The current zoom value shown in the zoom box.
        /// </summary>
        private int GetCurrentZoomVal()
        {
            string s = "";
            int v;
            // Reads the text rather than the selected item, so it also sees values written by
            // OnZoomChanged or typed by the user; anything that does not parse counts as 100.
            s = this.cmbCurrentZoomLevel.Text.TrimEnd(new char[] { '%' });
            v = 100;
            if (int.TryParse(s, out v))
            {
                return v;
            }
            return 100;
        }

        /// <summary>
        /// Initialize the tool bar with document viewer attached
        /// </summary>
        /// <param name="view">Document viewer outside</param>
        public void Initialize(DocumentViewer view)
        {
            view.AltPageCount = 0;
            this.view = view;
            // Handlers from an earlier call are removed before adding, because OpenDocument calls
            // this method after each successful load.
            this.view.NavigationButtonStatesChanged -= new GenericEventHandler(this.OnPageEnabledStateChanged);
            this.view.NavigationButtonStatesChanged += new GenericEventHandler(this.OnPageEnabledStateChanged);
            this.view.PageNumberChanged -= new PageNumberChangedEventHandler(this.OnPageNumberChanged);
            this.view.PageNumberChanged += new PageNumberChangedEventHandler(this.OnPageNumberChanged);
            if (AllowPrint)
            {
                PrintButton.Enabled = true;
            }
            if (AllowSave)
            {
                SaveButton.Enabled = true;
            }
            this.txtCurrentPageIndex.Enabled = true;
            this.btnZoomIn.Enabled = true;
            this.btnZoomOut.Enabled = true;
            this.cmbCurrentZoomLevel.Enabled = true;
            this.btnFitWidth.Enabled = true;
            this.btnFitPage.Enabled = true;
            // Copies the view's current page and page count into the page box and label before the
            // navigation buttons are synced.
            this.OnViewUpdated(this.view.PageCount, this.view.PageIndex);
            this.lblTotalPageCount.Text = this.view.PageCount.ToString();
            btnHandTool.Enabled = true;
            // The view recomputes its navigation states, and the direct call to
            // OnPageEnabledStateChanged that follows copies them into the buttons even if no event
            // was raised.
            this.view.UpdateNavigationButtons();
            this.OnPageEnabledStateChanged(null, null);
            this.view.ZoomChanged -= new ZoomChangedEventHandler(this.OnZoomChanged);
            this.view.ZoomChanged += new ZoomChangedEventHandler(this.OnZoomChanged);
            this.view.FoundCharEvent -= new FoundCharHandler(this.OnFoundChar);
            this.view.FoundCharEvent += new FoundCharHandler(this.OnFoundChar);
            this.view.DocClosed -= OnDocClosed;
            this.view.DocClosed += OnDocClosed;
            this.view.DocLoaded -= OnDocLoaded;
            this.view.DocLoaded += OnDocLoaded;
            // This leaves the document buttons disabled until DocLoaded fires. OpenDocument
            // re-enables them itself right after calling this method.
            OnViewUpdated(false);
        }
		
		/// <summary>
		/// DocLoaded and DocClosed from the view switch the document tools on and off after
		/// Initialize has subscribed them.
		/// </summary>
		private void OnDocLoaded(object sender, EventArgs e)
        {
            OnViewUpdated(true);
        }

        private void OnDocClosed(object sender, EventArgs e)
        {
            OnViewUpdated(false);
        }
		
		private void OnFoundChar(object sender, EventArgs e)
        {
            // Only the first search result moves the view: once currChar is 0, later FoundChar
            // events leave the position alone. With no results nothing happens.
            if (currChar == -1 && DocumentViewer.searchTerm.StringPosition.Count > 0)
            {
                // searchTerm is reached through the DocumentViewer type, so it is a static member
                // and the results belong to the class, not to this toolbar's view instance.
                view.SetPageBounds(DocumentViewer.searchTerm.StringPosition[0].PageNum,
                DocumentViewer.searchTerm.StringPosition[0].Bounds);
                currChar = 0;
            }

        }
        /// <summary>
        /// Reset the tool bar to the state without an opened document.
        /// </summary>
        internal void ResetToolbar()
        {
            // Attaches every click, key and EnabledChanged handler; the constructor reaches it
            // through this call.
            InvokeEvents();
            SaveButton.Enabled = false;
            // The page box and total label show 0 until a document reports its pages.
            txtCurrentPageIndex.Text = "0";
            txtCurrentPageIndex.Enabled = false;
            lblTotalPageCount.Text = "0";
            lblTotalPageCount.Enabled = true;
            btnGoToNextPage.Enabled = false;
            btnGoToLastPage.Enabled = false;
            btnGoToPreviousPage.Enabled = false;
            btnGoToFirstPage.Enabled = false;
            btnZoomIn.Enabled = false;
            btnZoomOut.Enabled = false;
            cmbCurrentZoomLevel.Enabled = false;
            btnFitPage.Enabled = false;
            btnFitWidth.Enabled = false;
            PrintButton.Enabled = false;
            btnHandTool.Enabled = false;

            OnViewUpdated(false);
        }
        /// <summary>
        /// Switches the tools that need a loaded document; the page navigation buttons are left to
        /// OnPageEnabledStateChanged, and the page box to Initialize and ResetToolbar.
        /// </summary>
        void OnViewUpdated(bool loaded)
        {

            try
            {
                SaveButton.Enabled = loaded;
                PrintButton.Enabled = loaded;
                btnFitPage.Enabled = loaded;
                btnFitWidth.Enabled = loaded;
                btnZoomIn.Enabled = loaded;
                btnZoomOut.Enabled = loaded;
                btnHandTool.Enabled = loaded;
                cmbCurrentZoomLevel.Enabled = loaded;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This method is used to handle "NavigationButtonStatesChanged" event.
        /// </summary>
        private void OnPageEnabledStateChanged(object sender, EventArgs e)
        {
            // Mirrors the view's four CanGoTo flags; each change of Enabled also swaps the button
            // icon through the EnabledChanged handlers.
            this.btnGoToFirstPage.Enabled = this.view.CanGoToFirstPage;
            this.btnGoToLastPage.Enabled = this.view.CanGoToLastPage;
            this.btnGoToNextPage.Enabled = this.view.CanGoToNextPage;
            this.btnGoToPreviousPage.Enabled = this.view.CanGoToPreviousPage;
        }

        /// <summary>
        /// This method is used to handle "PageNumberChanged" event.
        /// </summary>
        private void OnPageNumberChanged(object sender, EventArgs e)
        {
            // Reads the count and index from the view rather than from the event arguments.
            this.OnViewUpdated(this.view.PageCount, this.view.PageIndex);
        }

        /// <summary>
        /// This method is used to handle "ZoomChanged" event.
        /// </summary>
        private void OnZoomChanged(object sender, int zoomValue)
        {
            // Example: a zoom of 125 shows as "125%", the same form as the preset items, so the
            // zoom buttons can find it with IndexOf.
            this.cmbCurrentZoomLevel.Text = String.Format("{0}%", zoomValue);
        }
        /// <summary>
        /// This method is used to implement the function that opens a document file.
        /// </summary>
        private void OpenDocument(object sender, EventArgs e)
        {
            FileType dt = FileType.UnKnow;
            OpenFileDialog openDialog = new OpenFileDialog();
            {
                // The filter for the file type opened last goes first, so the dialog, which starts
                // on the first filter by default, opens on it. Example: after a .xlsx file,
                // filterIndex is 1 and Excel files are listed first.
                if (filterIndex == 0)
                {
                    openDialog.Filter = WORD_FILTER + "|" + EXCEL_FILTER + "|" + PPT_FILTER + "|" + PDF_FILTER + "|" + OTHERS_FILTER;
                }
                else if (filterIndex == 1)
                {
                    openDialog.Filter = EXCEL_FILTER + "|" + WORD_FILTER + "|" + PPT_FILTER + "|" + PDF_FILTER + "|" + OTHERS_FILTER;
                }
                else if (filterIndex == 2)
                {
                    openDialog.Filter = PPT_FILTER + "|" + WORD_FILTER + "|" + EXCEL_FILTER + "|" + PDF_FILTER + "|" + OTHERS_FILTER;
                }
                else if (filterIndex == 3)
                {
                    openDialog.Filter = PDF_FILTER + "|" + WORD_FILTER + "|" + EXCEL_FILTER + "|" + PPT_FILTER + "|" + OTHERS_FILTER;
                }
                else
                {
                    openDialog.Filter = OTHERS_FILTER + "|" + WORD_FILTER + "|" + EXCEL_FILTER + "|" + PPT_FILTER + "|" + PDF_FILTER;
                }

                // Set OpenFileDialog's Title
                openDialog.Title = "Select a  file.";
                if (openDialog.ShowDialog() == DialogResult.OK)
                {
                    // An extension that the viewer maps to none of the four types sets filterIndex
                    // to 4, which puts "All files" first next time.
                    dt = DocumentViewer.GetFileTypeFromExtension(Path.GetExtension(openDialog.FileName));
                    if (dt == FileType.Word)
                    {
                        filterIndex = 0;
                    }
                    else if (dt == FileType.Excel)
                    {
                        filterIndex = 1;
                    }
                    else if (dt == FileType.Ppt)
                    {
                        filterIndex = 2;
                    }
                    else if (dt == FileType.PDF)
                    {
                        filterIndex = 3;
                    }
                    else
                    {
                        filterIndex = 4;
                    }
                    fileType = dt;
                    try
                    {
                        // Close current opened file which in view control.
                        this.view.CloseDocument();
                        // Selects the 100% preset before loading; unless it was already selected,
                        // SelectedIndexChanged fires and calls ZoomTo(100) on the view.
                        cmbCurrentZoomLevel.SelectedIndex = 2;
                        // Load file into view control
                        view.LoadFromFile(openDialog.FileName,dt);                
                                
                    }
                    catch (Exception ex)
                    {
						// Only the four password messages known to OpenEncryptFile(string) lead to
						// a password prompt; any other error is shown and the open is abandoned.
						if (!OpenEncryptFile(ex.Message))
                        {
                            MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        // When the password prompt is cancelled or ends in another error, the open
                        // stops before the toolbar is initialised.
                        if (!(OpenEncryptFile(openDialog.FileName, dt)))
                            return;
                    }

                    // Initialize subscribes to the view's events and ends by disabling the
                    // document tools, so they are enabled again just below.
                    Initialize(view);
                    OnViewUpdated(true);
                    SaveButton.Enabled = AllowSave;
                    PrintButton.Enabled = AllowPrint;

                    // The total page label is taken from Pages.Length, overwriting the PageCount
                    // text that Initialize wrote.
                    this.lblTotalPageCount.Text = view.Pages.Length.ToString();
                    if (AllowSave)
                    {
                        SaveButton.Enabled = true;
                    }
                    if (AllowPrint)
                    {
                        PrintButton.Enabled = true;
                    }
              
                    view.Focus();
                }
            }
        }
        /// <summary>
        /// Judge the exception when open a encrypt file.
        /// </summary>
        private bool OpenEncryptFile(string mes)
        {
            // These are exact, case-sensitive comparisons: a message with other wording or extra
            // text returns false and is treated as an ordinary error.
            if (mes == "Document is encrypted, Open the password needs password.")
                return true;
            if (mes == "can not open an encrypted document. The password is invalid.")
                return true;
            if (mes == "Presentation is encrypted")
                return true;
            if (mes == "Workbook is protected and password wasn't specified.")
                return true;
            return false;
        }
        /// <summary>
        /// Open the file which should enter password.
        /// </summary>
        private bool OpenEncryptFile(string path, FileType type)
        {
            bool check_result = false;
            PassWord pw;
            // This repeats until a load succeeds or the password dialog is cancelled. A recognised
            // password message asks again; any other failure is shown and ends the attempt.
            while (true)
            {
                try
                {
                    // A new dialog is shown on each pass; cancelling it returns false without
                    // loading.
                    pw = new PassWord();
                    if (pw.ShowDialog() == DialogResult.OK)
                    {
                        view.LoadFromFile(path, type, pw.GetPassWord());
                        // A load with a password resets the zoom mode to Default, while the load
                        // without one selects the 100% preset instead.
                        view.ZoomMode = ZoomMode.Default;
                        check_result = true;
                        return check_result;
                    }
                    else
                        return false;
                }
                catch (Exception ex)
                {
                    // A wrong password produces one of the known messages, so the user is told and
                    // the loop shows the dialog again; any other error ends the attempt with
                    // false.
                    if (OpenEncryptFile(ex.Message))
                    {
                        MessageBox.Show(this, "The password which you entered is invalid...", "Password", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// This method is used to implement the function that save a document file.
        /// </summary>
        void SaveAsPdf(object sender, EventArgs e)
        {
            SaveFileDialog Save = new SaveFileDialog();
            // The filter the user picks is not read; TrySaveFile gets only the file name,
            // including the extension that was chosen.
            SaveFileDialog sfdDocument = new SaveFileDialog
            {
                Filter = "Pdf files (*.Pdf)|*.Pdf|Xps Files( *.xps)|*.xps",
                Title = "Save to a  file."
            };
            Save = sfdDocument;
            if (Save.ShowDialog() == DialogResult.OK)
            {
                string Path = Save.FileName;
                SaveAction xml = new SaveAction(view.TrySaveFile);
                // BeginInvoke runs TrySaveFile on a thread-pool thread, so the dialog returns at
                // once; the callback is given the delegate so it can call EndInvoke.
                xml.BeginInvoke(Path, ar => OnSaveCompleted(xml, ar), null);
                // Focus goes back to the view at once, while the save may still be running.
                view.Focus();
            }
        }

        /// <summary>
        /// Collects the result of an asynchronous save and reports a failure on the UI thread.
        /// </summary>
        private void OnSaveCompleted(SaveAction action, IAsyncResult ar)
        {
            string message = null;
            try
            {
                // EndInvoke returns TrySaveFile's result or throws again the exception it raised;
                // false and exceptions both produce a message.
                if (!action.EndInvoke(ar))
                {
                    message = "The file could not be saved.";
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            // This callback runs on the worker thread, so the message box is posted to the UI
            // thread with Control.BeginInvoke, which needs a live window handle; if the toolbar
            // has no handle or is disposed, the failure is not shown.
            if (message != null && IsHandleCreated && !IsDisposed)
            {
                BeginInvoke(new MethodInvoker(() => MessageBox.Show(this, message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error)));
            }
        }

        /// <summary>
        /// Update the pages numbers on the tool bar.
        /// </summary>
        /// <param name="totalPageNumber">Total page number of the document.</param>
        /// <param name="currentPageNumber">Current page number.</param>
        private void OnViewUpdated(int totalPageNumber, int currentPageNumber)
        {
            try
            {
                this.txtCurrentPageIndex.Text = currentPageNumber.ToString();
                this.lblTotalPageCount.Text = totalPageNumber.ToString();
            }
            catch
            {
            }
        }
        /// <summary>
        /// On the specific Document toolbar txtCurrentPageIndex KeyDown, and you can manully type in a PageNum to show this document
        /// </summary>
        void txtCurrentPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            int pageIndex;
            if (e.KeyCode == Keys.Enter)
            {
                pageIndex = this.GetCurrentPageIndex();

                // Valid pages run from 1 to Pages.Length. Example: with 10 pages, "12" or "abc"
                // (read as -1) shows the message and puts the view's PageIndex back in the box.
                if (pageIndex > 0 && pageIndex <= this.view.Pages.Length)
                {
                    this.view.GoToPage(pageIndex);
                    this.txtCurrentPageIndex.Text = pageIndex.ToString();
                }
                else
                {
                    MessageBox.Show(string.Format("The page number '{0}' is incorrect in this document.", pageIndex), "Spire.PdfViewer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    this.txtCurrentPageIndex.Text = this.view.PageIndex.ToString();
                    return;
                }
            }
        }

        /// <summary>
        /// Invoke and bind the needed events.
        /// </summary>
        void InvokeEvents()
        {
            this.OpenButton.Click += new System.EventHandler(this.OpenDocument);
            this.SaveButton.Click += new System.EventHandler(this.SaveAsPdf);
            this.btnGoToFirstPage.Click += new System.EventHandler(this.GoToFirstPageClick);
            this.btnGoToPreviousPage.Click += new System.EventHandler(this.GoToPreviousPageClick);
            this.btnGoToNextPage.Click += new System.EventHandler(this.GoToNextPageClick);
            this.btnGoToLastPage.Click += new System.EventHandler(this.GoToLastPageClick);
            this.PrintButton.Click += new System.EventHandler(this.printClick);
            this.txtCurrentPageIndex.KeyDown += new KeyEventHandler(this.txtCurrentPageIndex_KeyDown);
            this.btnGoToFirstPage.EnabledChanged += new System.EventHandler(this.GoToFirstPage);
            this.btnGoToLastPage.EnabledChanged += new System.EventHandler(this.GoToLastPage);
            this.btnGoToNextPage.EnabledChanged += new System.EventHandler(this.GoToNextPage);
            this.btnGoToPreviousPage.EnabledChanged += new System.EventHandler(this.GoToPreviousPage);
            this.btnFitWidth.Click += new System.EventHandler(this.FitWidthClick);
            this.btnFitPage.Click += new System.EventHandler(this.FitPageClick);
            this.cmbCurrentZoomLevel.SelectedIndexChanged += new EventHandler(this.CmbZoomSelectedIndexChanged);
            this.cmbCurrentZoomLevel.KeyUp += new KeyEventHandler(this.CmbZoomKeyUp);
            this.btnZoomIn.Click += new System.EventHandler(this.BtnZoomInClick);
            this.btnZoomOut.Click += new System.EventHandler(this.BtnZoomOutClick);
            btnHandTool.Click += toolstripBtnHandTool_Click;
        }

        /// <summary>
        /// Toggles the view's hand tool and shows the matching icon; without an attached view the
        /// click does nothing.
        /// </summary>
        void toolstripBtnHandTool_Click(object sender, EventArgs e)
        {
            if (ActiveView == null)
                return;
            ActiveView.EnableHandTools = !ActiveView.EnableHandTools;
            this.btnHandTool.Image = (ActiveView.EnableHandTools ? ImageResources.HandCursorEnabled :
                ImageResources.HandCursorDisabled);
        }

        /// <summary>
        /// Builds the toolbar's controls in display order and sets their look; the handlers are
        /// attached separately in InvokeEvents, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip = new ToolStrip();
            this.OpenButton = new ToolStripButton();
            this.SaveButton = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.PrintButton = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btnGoToFirstPage = new ToolStripButton();
            this.btnGoToPreviousPage = new ToolStripButton();
            this.lblPage = new ToolStripLabel();
            this.txtCurrentPageIndex = new ToolStripTextBox();
            this.lblPageSeparator = new ToolStripLabel();
            this.lblTotalPageCount = new ToolStripLabel();
            this.btnGoToNextPage = new ToolStripButton();
            this.btnGoToLastPage = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.btnZoomIn = new ToolStripButton();
            this.btnZoomOut = new ToolStripButton();
            this.cmbCurrentZoomLevel = new ToolStripComboBox();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.btnFitWidth = new ToolStripButton();
            this.btnFitPage = new ToolStripButton();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.btnHandTool = new ToolStripButton();
            this.toolStripLabel3 = new ToolStripLabel();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.BackColor = Color.FromArgb(191, 191, 191);
            this.toolStrip.Dock = DockStyle.Fill;
            this.toolStrip.GripMargin = new Padding(0);
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] {
                this.OpenButton,
                this.SaveButton,
                this.toolStripSeparator2,
                this.PrintButton,
                this.toolStripSeparator1,
                this.btnGoToFirstPage,
                this.btnGoToPreviousPage,
                this.lblPage,
                this.txtCurrentPageIndex,
                this.lblPageSeparator,
                this.lblTotalPageCount,
                this.btnGoToNextPage,
                this.btnGoToLastPage,
                this.toolStripSeparator4,
                this.btnZoomIn,
                this.btnZoomOut,
                this.cmbCurrentZoomLevel,
                this.toolStripSeparator3,
                this.btnFitWidth,
                this.btnFitPage,
                this.toolStripSeparator5,
                this.btnHandTool,
                this.toolStripLabel3});
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip1";
            this.toolStrip.Size = new Size(761, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip1";
            // 
            // OpenButton
            // 
            this.OpenButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.OpenButton.Image = ImageResources.OpenDocument;
            this.OpenButton.ImageTransparentColor = Color.Magenta;
            this.OpenButton.Margin = new Padding(15, 0, 3, 0);
            this.OpenButton.Name = "btnOpen";
            this.OpenButton.Size = new Size(24, 24);
            this.OpenButton.Text = "btnOpenFile";
            this.OpenButton.ToolTipText = "Load a DOC document from disk.";
            // 
            // SaveButton
            // 
            this.SaveButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.SaveButton.Image = ImageResources.Save;
            this.SaveButton.ImageTransparentColor = Color.Magenta;
            this.SaveButton.Margin = new Padding(3, 0, 3, 0);
            this.SaveButton.Name = "btnSave";
            this.SaveButton.Size = new Size(24, 24);
            this.SaveButton.Text = "Save";
            this.SaveButton.ToolTipText = "Save As  pdf file to disk.";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.AutoSize = false;
            this.toolStripSeparator2.Margin = new Padding(3, 0, 3, 0);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 24);
            // 
            // PrintButton
            // 
            this.PrintButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.PrintButton.Image = ImageResources.PrintDocument;
            this.PrintButton.ImageTransparentColor = Color.Magenta;
            this.PrintButton.Margin = new Padding(3, 0, 3, 0);
            this.PrintButton.Name = "btnPrint";
            this.PrintButton.Size = new Size(24, 24);
            this.PrintButton.Text = "Print the PDF document.";
            this.PrintButton.ToolTipText = "Print the Office document.";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.AutoSize = false;
            this.toolStripSeparator1.Margin = new Padding(3, 0, 3, 0);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 24);
            // 
            // btnGoToFirstPage
            // 
            this.btnGoToFirstPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnGoToFirstPage.Image = ImageResources.GoToFirstPageEnabled;
            this.btnGoToFirstPage.ImageTransparentColor = Color.Magenta;
            this.btnGoToFirstPage.Margin = new Padding(3, 0, 3, 0);
            this.btnGoToFirstPage.Name = "btnGoToFirstPage";
            this.btnGoToFirstPage.Size = new Size(24, 24);
            this.btnGoToFirstPage.Text = "toolStripButton2";
            this.btnGoToFirstPage.ToolTipText = "Go to first page.";
            // 
            // btnGoToPreviousPage
            // 
            this.btnGoToPreviousPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnGoToPreviousPage.Image = ImageResources.GoToPreviousPageEnabled;
            this.btnGoToPreviousPage.ImageTransparentColor = Color.Magenta;
            this.btnGoToPreviousPage.Margin = new Padding(3, 0, 3, 0);
            this.btnGoToPreviousPage.Name = "btnGoToPreviousPage";
            this.btnGoToPreviousPage.Size = new Size(24, 24);
            this.btnGoToPreviousPage.Text = "toolStripButton3";
            this.btnGoToPreviousPage.ToolTipText = "Go to previous page.";
            // 
            // lblPage
            // 
            this.lblPage.ForeColor = Color.FromArgb(28, 67, 105);
            this.lblPage.Margin = new Padding(3, 0, 0, 0);
            this.lblPage.Name = "lblPage";
            this.lblPage.Size = new Size(31, 40);
            this.lblPage.Text = "Page";
            // 
            // txtCurrentPageIndex
            // 
            this.txtCurrentPageIndex.AutoSize = false;
            this.txtCurrentPageIndex.ForeColor = Color.FromArgb(28, 67, 105);
            this.txtCurrentPageIndex.Margin = new Padding(0, 10, 0, 0);
            this.txtCurrentPageIndex.Name = "txtCurrentPageIndex";
            this.txtCurrentPageIndex.Size = new Size(40, 20);
            this.txtCurrentPageIndex.Text = "1";
            this.txtCurrentPageIndex.TextBoxTextAlign = HorizontalAlignment.Center;
            // 
            // lblPageSeparator
            // 
            this.lblPageSeparator.ForeColor = Color.FromArgb(28, 67, 105);
            this.lblPageSeparator.Margin = new Padding(1, 1, 0, 2);
            this.lblPageSeparator.Name = "toolStripLabel1";
            this.lblPageSeparator.Size = new Size(11, 37);
            this.lblPageSeparator.Text = "/";
            // 
            // lblTotalPageCount
            // 
            this.lblTotalPageCount.ForeColor = Color.FromArgb(28, 67, 105);
            this.lblTotalPageCount.Margin = new Padding(0);
            this.lblTotalPageCount.Name = "lblTotalPageCount";
            this.lblTotalPageCount.Size = new Size(25, 40);
            this.lblTotalPageCount.Text = "100";
            // 
            // btnGoToNextPage
            // 
            this.btnGoToNextPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnGoToNextPage.Image = ImageResources.GoToNextPageEnabled;
            this.btnGoToNextPage.ImageTransparentColor = Color.Magenta;
            this.btnGoToNextPage.Margin = new Padding(3, 0, 3, 0);
            this.btnGoToNextPage.Name = "btnGoToNextPage";
            this.btnGoToNextPage.Size = new Size(24, 24);
            this.btnGoToNextPage.Text = "toolStripButton4";
            this.btnGoToNextPage.ToolTipText = "Go to next page.";
            // 
            // btnGoToLastPage
            // 
            this.btnGoToLastPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnGoToLastPage.Image = ImageResources.GoToLastPageEnabled;
            this.btnGoToLastPage.ImageTransparentColor = Color.Magenta;
            this.btnGoToLastPage.Margin = new Padding(3, 0, 3, 0);
            this.btnGoToLastPage.Name = "btnGoToLastPage";
            this.btnGoToLastPage.Size = new Size(24, 24);
            this.btnGoToLastPage.Text = "toolStripButton5";
            this.btnGoToLastPage.ToolTipText = "Go to last page.";
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.AutoSize = false;
            this.toolStripSeparator4.Margin = new Padding(3, 0, 3, 0);
            this.toolStripSeparator4.Name = "toolStripButton3";
            this.toolStripSeparator4.Size = new Size(6, 24);
            // 
            // btnZoomIn
            // 
            this.btnZoomIn.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnZoomIn.Image = ImageResources.ZoomIn;
            this.btnZoomIn.ImageTransparentColor = Color.Magenta;
            this.btnZoomIn.Margin = new Padding(3, 0, 3, 0);
            this.btnZoomIn.Name = "btnZoomIn";
            this.btnZoomIn.Size = new Size(24, 24);
            this.btnZoomIn.Text = "toolStripButton4";
            this.btnZoomIn.ToolTipText = "Zoom in.";
            // 
            // btnZoomOut
            // 
            this.btnZoomOut.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnZoomOut.Image = ImageResources.ZoomOut;
            this.btnZoomOut.ImageTransparentColor = Color.Magenta;
            this.btnZoomOut.Margin = new Padding(3, 0, 3, 0);
            this.btnZoomOut.Name = "btnZoomOut";
            this.btnZoomOut.Size = new Size(24, 24);
            this.btnZoomOut.ToolTipText = "Zoom out.";
            // 
            // cmbCurrentZoomLevel
            // 
            this.cmbCurrentZoomLevel.AutoSize = false;
            this.cmbCurrentZoomLevel.ForeColor = Color.FromArgb(28, 67, 105);
            this.cmbCurrentZoomLevel.Items.AddRange(new object[] {
                "50%",
                "75%",
                "100%",
                "125%",
                "150%",
                "200%",
                "400%"});
            this.cmbCurrentZoomLevel.Name = "cmbCurrentZoomLevel";
            this.cmbCurrentZoomLevel.Margin = new Padding(1, 10, 1, 0);
            this.cmbCurrentZoomLevel.Size = new Size(60, 21);
            this.cmbCurrentZoomLevel.Text = "100%";
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.AutoSize = false;
            this.toolStripSeparator3.Margin = new Padding(3, 0, 3, 0);
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new Size(6, 24);
            // 
            // btnFitWidth
            // 
            this.btnFitWidth.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnFitWidth.Image = ImageResources.FitWindow;
            this.btnFitWidth.ImageTransparentColor = Color.Magenta;
            this.btnFitWidth.Margin = new Padding(3, 0, 3, 0);
            this.btnFitWidth.Name = "btnFitWidth";
            this.btnFitWidth.Size = new Size(24, 24);
            this.btnFitWidth.Text = "toolStripButton1";
            this.btnFitWidth.ToolTipText = "Fit into the imageable area of a page in current document.";
            // 
            // btnFitPage
            // 
            this.btnFitPage.AutoSize = false;
            this.btnFitPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnFitPage.Image = ImageResources.FitPage;
            this.btnFitPage.ImageTransparentColor = Color.Magenta;
            this.btnFitPage.Margin = new Padding(3, 0, 3, 0);
            this.btnFitPage.Name = "btnFitPage";
            this.btnFitPage.Size = new Size(24, 24);
            this.btnFitPage.Text = "toolStripButton2";
            this.btnFitPage.ToolTipText = "Show one page.";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.AutoSize = false;
            this.toolStripSeparator5.Margin = new Padding(3, 0, 3, 0);
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new Size(6, 24);
            // 
            // btnHandTool
            // 
            this.btnHandTool.AutoSize = false;
            this.btnHandTool.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btnHandTool.Image = ImageResources.HandCursorEnabled;
            this.btnHandTool.ImageTransparentColor = Color.Magenta;
            this.btnHandTool.Margin = new Padding(3, 0, 3, 0);
            this.btnHandTool.Name = "btnHandTool";
            this.btnHandTool.Size = new Size(24, 24);
            this.btnHandTool.Text = "HandTools";
            this.btnHandTool.ToolTipText = "Hand Tools";
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new Size(0, 37);
            // 
            // DocumentToolbar
            // 
            this.AutoSize = true;
            this.BackColor = SystemColors.ActiveBorder;
            this.Controls.Add(this.toolStrip);
            this.Name = "DocumentToolbar";
            this.Size = new Size(761, 30);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// The document viewer object this tool bar is currently attached to.
        /// </summary>
        public DocumentViewer ActiveView
        {
            get
            {
                return view;
            }
            set
            {
                // Only the first assignment is kept: once a view is stored, later sets are
                // ignored, though Initialize can still replace it directly.
                if (view == null)
                {
                    view = value;
                }
            }
        }

        /// <summary>
        /// Is printing allowed.
        /// </summary>
        public bool AllowPrint
        {
            get
            {
                return allowPrint;
            }
            set
            {
                // Read when Initialize and OpenDocument enable the Print button; changing it does
                // not update a button that is already enabled or disabled.
                allowPrint = value;
            }
        }

        /// <summary>
        /// Is Save allowed.
        /// </summary>
        public bool AllowSave
        {
            get
            {
                return allowSave;
            }
            set
            {
                // Read when Initialize and OpenDocument enable the Save button; changing it later
                // has no effect until the next open or Initialize.
                allowSave = value;
            }
        }

        /// <summary>
        /// Matches view.TrySaveFile, so SaveAsPdf can start the save with BeginInvoke and
        /// OnSaveCompleted can collect its bool result.
        /// </summary>
        private delegate bool SaveAction(string fileName);
    }
}
