/*
 * A Windows Forms user control that hosts a tool strip of open, save, print, page-navigation and
 * zoom items and drives a PdfDocumentViewer through them. The constructor builds the items, and
 * ResetToolbar then attaches their handlers and disables them. Initialize must then be given a
 * viewer: it subscribes to the viewer's navigation, page and zoom events and enables the controls.
 * Clicks call into the viewer held in pdfViewer, while the viewer's events flow back to refresh
 * the page box, the total count, the arrow buttons and the zoom text. Opening a file falls back to
 * a password prompt when loading throws a PdfDocumentException with a matching message.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex.Exceptions;

namespace Spire.PdfViewer.Forms
{
    /// <summary>
    /// Represents the toolbar for a <see cref="Spire.PdfViewer.Forms.PdfDocumentViewer"/>.
    /// </summary>
    [ToolboxItem(false)]
    public class PdfViewerToolbar : UserControl
    {
        private const string ENCRYPTED_DOCUMENT_EXCEPTION_MESSAGE = "can not open an encrypted document. The password is invalid.";

        private ToolStripButton goFitPage;
        private ToolStripButton goFitWidth;
        private ToolStripButton goFirstPage;
        private ToolStripButton goLastPage;
        private ToolStripButton goNextPage;
        private ToolStripButton goPreviousPage;
        internal ToolStripButton PrintButton;
        private ToolStripButton zoomInButton;
        private ToolStripButton zoomOutButton;
        private ToolStripComboBox comboZoomRates;
        private IContainer components;
        private ToolStripLabel textTotalCount;
        /// <summary>
        /// The viewer that every handler acts on. Initialize assigns it directly, and ActiveView
        /// assigns it only while it is null. The handlers use it without a null check.
        /// </summary>
        private PdfDocumentViewer pdfViewer;
        private ToolStrip toolStrip1;
        internal ToolStripButton OpenButton;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripLabel toolStripLabel1;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripTextBox textPageIndex;
        private ToolStripLabel toolStripLabel2;
        internal ToolStripButton SaveButton;
        /// <summary>
        /// Backing flags for AllowPrint and AllowSave. Both start true, so print and save are
        /// offered after a load unless turned off.
        /// </summary>
        private bool _isPrintOrder = true;
        private bool _isSaveOrder = true;
        /// <summary>
        /// The zoom buttons use an index into this array as an index into comboZoomRates. Both must
        /// therefore hold seven ascending rates in the same order, matching the seven items added
        /// in InitializeComponent.
        /// </summary>
        private int[] _zoomRates = new int[] { 50, 75, 100, 125, 150, 200, 400 };

        public PdfViewerToolbar()
        {
            // ResetToolbar must come after InitializeComponent, because it subscribes to and
            // disables the items that InitializeComponent creates.
            InitializeComponent();
            ResetToolbar();
        }

        private void goFitPage_Click(object sender, EventArgs e)
        {
            ActiveView.ZoomMode = Spire.PdfViewer.Forms.ZoomMode.FitPage;
        }

        private void goFitWidth_Click(object sender, EventArgs e)
        {
            ActiveView.ZoomMode = Spire.PdfViewer.Forms.ZoomMode.FitWidth;
        }

        private void goFirstPage_Click(object sender, EventArgs e)
        {
            ActiveView.GoToFirstPage();
        }

        /// <summary>
        /// Runs whenever Enabled changes, including through
        /// pdfViewer_NavigationButtonStatesChanged. It swaps the icon so a disabled arrow shows its
        /// greyed image; the other three arrows use the same pattern.
        /// </summary>
        private void goFirstPage_EnabledChanged(object sender, EventArgs e)
        {
            goFirstPage.Image = this.goFirstPage.Enabled ? Spire.PdfViewer.Forms.Properties.Resources.GoToFirstPage_Enabled : Spire.PdfViewer.Forms.Properties.Resources.GoToFirstPage_Disabled;
        }

        private void goLastPage_Click(object sender, EventArgs e)
        {
            ActiveView.GoToLastPage();
        }

        private void goLastPage_EnabledChanged(object sender, EventArgs e)
        {
            goLastPage.Image = this.goLastPage.Enabled ? Spire.PdfViewer.Forms.Properties.Resources.GoToLastPage_Enabled : Spire.PdfViewer.Forms.Properties.Resources.GoToLastPage_Disabled;
        }

        private void goNextPage_Click(object sender, EventArgs e)
        {
            ActiveView.GoToNextPage();
        }

        private void goNextPage_EnabledChanged(object sender, EventArgs e)
        {
            goNextPage.Image = this.goNextPage.Enabled ? Spire.PdfViewer.Forms.Properties.Resources.GoToNextPage_Enabled : Spire.PdfViewer.Forms.Properties.Resources.GoToNextPage_Disabled;
        }

        private void goPreviousPage_Click(object sender, EventArgs e)
        {
            ActiveView.GoToPreviousPage();
        }

        private void goPreviousPage_EnabledChanged(object sender, EventArgs e)
        {
            goPreviousPage.Image = this.goPreviousPage.Enabled ? Spire.PdfViewer.Forms.Properties.Resources.GoToPreviousPage_Enabled : Spire.PdfViewer.Forms.Properties.Resources.GoToPreviousPage_Disabled;
        }

        private void printButton_Click(object sender, EventArgs e)
        {
            ActiveView.Print();
        }

        /// <summary>
        /// Moves to the next larger preset. It first looks up the combo item formatted from the
        /// current rate; IndexOf gives -1 when no item matches. A matched item that is not last
        /// selects the following one, and that raises SelectedIndexChanged, which applies the zoom.
        /// </summary>
        private void zoomInButton_Click(object sender, EventArgs e)
        {
            int val = 19;
            int currentRate = GetCurrentZoomRate();
            int selectedIndex = 0;
            // Below 50 the lookup is skipped and selectedIndex stays 0, so the item at index 1 is
            // chosen.
            if (currentRate >= 50)
            {
                selectedIndex = comboZoomRates.Items.IndexOf(string.Format(DecryptString("", val), currentRate));
            }
            if (selectedIndex >= 0 && selectedIndex + 1 < comboZoomRates.Items.Count)
            {
                comboZoomRates.SelectedIndex = selectedIndex + 1;
                return;
            }
            // Fallback for a rate with no matching item. It picks the first preset i where
            // _zoomRates[i-1] < rate <= _zoomRates[i]; for example, a rate of 110 gives i = 3
            // because 100 < 110 <= 125. A rate above 400 fits no interval, so nothing changes.
            for (int i = 0; i < _zoomRates.Length; i++)
            {
                if (i - 1 >= 0 && currentRate <= _zoomRates[i] && currentRate > _zoomRates[i - 1])
                {
                    comboZoomRates.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Moves to the next smaller preset. A matched item at index 1 or higher selects the item
        /// before it. Otherwise the loop picks the interval where _zoomRates[i] &lt;= rate &lt;
        /// _zoomRates[i+1]; for example, 60 gives i = 0.
        /// </summary>
        private void zoomOutButton_Click(object sender, EventArgs e)
        {
            int val = 1;
            int currentRate = GetCurrentZoomRate();
            int selectedIndex = comboZoomRates.Items.IndexOf(String.Format(DecryptString("", val), currentRate));
            if (selectedIndex - 1 >= 0)
            {
                comboZoomRates.SelectedIndex = selectedIndex - 1;
                return;
            }
            for (int i = 0; i < _zoomRates.Length; i++)
            {
                if (i + 1 < _zoomRates.Length && currentRate >= _zoomRates[i] && currentRate < _zoomRates[i + 1])
                {
                    // When the target index is already selected, assigning it would not change the
                    // selection. The handler is called directly so the zoom is still reapplied.
                    if (i != comboZoomRates.SelectedIndex)
                    {
                        comboZoomRates.SelectedIndex = i;
                    }
                    else
                    {
                        zoomRateCombo_SelectedIndexChanged(comboZoomRates, EventArgs.Empty);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Applies a zoom from the combo. It prefers the selected item and falls back to the typed
        /// text, strips any trailing '%' characters, and zooms only if the rest parses as an
        /// integer. Text that does not parse is ignored without a message. zoomOutButton_Click and
        /// zoomRateCombo_KeyUp also call this handler.
        /// </summary>
        private void zoomRateCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            string str;
            if (comboZoomRates.SelectedItem != null)
            {
                string item = comboZoomRates.SelectedItem.ToString();
                str = item.TrimEnd(new char[] { '%' });
            }
            else
            {
                str = comboZoomRates.Text.TrimEnd(new char[] { '%' });
            }
            int rate = 100;
            if (int.TryParse(str, out rate))
            {
                ActiveView.ZoomTo(rate);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reads the page box. Empty text counts as page 1, an integer is returned as typed, and
        /// anything else gives -1.
        /// </summary>
        private int GetTextBoxValue()
        {
            int rate = 0;
            if (string.IsNullOrEmpty(textPageIndex.Text))
            {
                return 1;
            }
            if (int.TryParse(textPageIndex.Text, out rate))
            {
                return rate;
            }
            return -1;
        }

        /// <summary>
        /// Reads the zoom percentage back from the combo text, which zoomChanged keeps in step with
        /// the viewer. Text that does not parse falls back to 100.
        /// </summary>
        private int GetCurrentZoomRate()
        {
            string str = comboZoomRates.Text.TrimEnd(new char[] { '%' });
            int rate = 100;
            if (int.TryParse(str, out rate))
            {
                return rate;
            }
            return 100;
        }

        /// <summary>
        /// Initializes a Spire.PdfViewer.Forms.PdfViewerToolbar with the specified
        /// Spire.PdfViewer.Forms.PdfDocumentViewer.
        /// </summary>
        /// <param name="view">
        /// A Spire.PdfViewer.Forms.PdfDocumentViewer to be controlled.
        /// </param>
        public void Initialize(PdfDocumentViewer view)
        {
            // Reset before the first page-number event; pdfViewer_PageNumberChanged shows
            // AltPageCount + 1 when the viewer is not in multi-page mode.
            view.AltPageCount = 0;
            pdfViewer = view;
            // Each subscription is removed before it is added. openButton_Click calls Initialize
            // after every load, and this keeps exactly one copy of each handler.
            pdfViewer.NavigationButtonStatesChanged -= new NavigationButtonStatesChangedHandler(pdfViewer_NavigationButtonStatesChanged);
            pdfViewer.NavigationButtonStatesChanged += new NavigationButtonStatesChangedHandler(pdfViewer_NavigationButtonStatesChanged);
            pdfViewer.PageNumberChanged -= new PageNumberChangedEventHandler(pdfViewer_PageNumberChanged);
            pdfViewer.PageNumberChanged += new PageNumberChangedEventHandler(pdfViewer_PageNumberChanged);
            // Save is not enabled here; openButton_Click enables it after a load when AllowSave is
            // true.
            if (_isPrintOrder)
            {
                PrintButton.Enabled = true;
            }
            textPageIndex.Enabled = true;
            zoomInButton.Enabled = true;
            zoomOutButton.Enabled = true;
            comboZoomRates.Enabled = true;
            goFitWidth.Enabled = true;
            goFitPage.Enabled = true;
            SetCurrentPageIndexText(pdfViewer.PageIndex);
            textTotalCount.Text = pdfViewer.PageCount.ToString();
            // Asks the viewer to recompute its navigation flags, then copies them into the arrows
            // at once. The nulls are harmless because the handler ignores its arguments.
            pdfViewer.UpdateNavigationButtons();
            pdfViewer_NavigationButtonStatesChanged(null, null);
            pdfViewer.ZoomChanged -= new ZoomChangedEventHandler(zoomChanged);
            pdfViewer.ZoomChanged += new ZoomChangedEventHandler(zoomChanged);
        }

        /// <summary>
        /// Creates every tool strip item, sets its image, size and key-11 strings, and adds the
        /// items in the order they appear left to right. Layout is suspended while the properties
        /// are set and resumed at the end. No handlers are attached here; RegisterEvents does that.
        /// </summary>
        private void InitializeComponent()
        {
            int val = 11;
            toolStrip1 = new ToolStrip();
            OpenButton = new ToolStripButton();
            SaveButton = new ToolStripButton();
            toolStripSeparator7 = new ToolStripSeparator();
            PrintButton = new ToolStripButton();
            toolStripSeparator8 = new ToolStripSeparator();
            goFirstPage = new ToolStripButton();
            goPreviousPage = new ToolStripButton();
            toolStripLabel2 = new ToolStripLabel();
            textPageIndex = new ToolStripTextBox();
            toolStripLabel1 = new ToolStripLabel();
            textTotalCount = new ToolStripLabel();
            goNextPage = new ToolStripButton();
            goLastPage = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            zoomInButton = new ToolStripButton();
            zoomOutButton = new ToolStripButton();
            comboZoomRates = new ToolStripComboBox();
            toolStripSeparator9 = new ToolStripSeparator();
            goFitWidth = new ToolStripButton();
            goFitPage = new ToolStripButton();
            toolStrip1.SuspendLayout();
            this.SuspendLayout();
            toolStrip1.Items.AddRange(new ToolStripItem[] { OpenButton, SaveButton, toolStripSeparator7, PrintButton, toolStripSeparator8, goFirstPage, goPreviousPage, toolStripLabel2, textPageIndex, toolStripLabel1, textTotalCount, goNextPage, goLastPage, toolStripSeparator1, zoomInButton, zoomOutButton, comboZoomRates, toolStripSeparator9, goFitWidth, goFitPage });
            toolStrip1.Location = new System.Drawing.Point(0, 0);
            toolStrip1.Name = DecryptString("", val);
            toolStrip1.RenderMode = ToolStripRenderMode.Professional;
            toolStrip1.Size = new System.Drawing.Size(523, 25);
            toolStrip1.TabIndex = 0;
            toolStrip1.Text = DecryptString("", val);
            OpenButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            OpenButton.Image = Properties.Resources.OpenDocument;
            OpenButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            OpenButton.Name = DecryptString("", val);
            OpenButton.Size = new System.Drawing.Size(23, 22);
            OpenButton.Text = DecryptString("", val);
            OpenButton.ToolTipText = DecryptString("", val);
            SaveButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            SaveButton.Image = Properties.Resources.Save;
            SaveButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            SaveButton.Name = DecryptString("", val);
            SaveButton.Size = new System.Drawing.Size(23, 22);
            SaveButton.Text = DecryptString("", val);
            SaveButton.ToolTipText = DecryptString("", val);
            toolStripSeparator7.Name = DecryptString("", val);
            toolStripSeparator7.Size = new System.Drawing.Size(6, 25);
            PrintButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            PrintButton.Image = Properties.Resources.PrintDocument;
            PrintButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            PrintButton.Name = DecryptString("", val);
            PrintButton.Size = new System.Drawing.Size(23, 22);
            PrintButton.Text = DecryptString("", val);
            toolStripSeparator8.Name = DecryptString("", val);
            toolStripSeparator8.Size = new System.Drawing.Size(6, 25);
            goFirstPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            goFirstPage.Image = Properties.Resources.GoToFirstPage_Disabled;
            goFirstPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            goFirstPage.Name = DecryptString("", val);
            goFirstPage.Size = new System.Drawing.Size(23, 22);
            goFirstPage.Text = DecryptString("", val);
            goFirstPage.ToolTipText = DecryptString("", val);
            goPreviousPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            goPreviousPage.Image = Properties.Resources.GoToPreviousPage_Disabled;
            goPreviousPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            goPreviousPage.Name = DecryptString("", val);
            goPreviousPage.Size = new System.Drawing.Size(23, 22);
            goPreviousPage.Text = DecryptString("", val);
            goPreviousPage.ToolTipText = DecryptString("", val);
            toolStripLabel2.Name = DecryptString("", val);
            toolStripLabel2.Size = new System.Drawing.Size(29, 22);
            toolStripLabel2.Text = DecryptString("", val);
            textPageIndex.Name = DecryptString("", val);
            textPageIndex.Size = new System.Drawing.Size(40, 25);
            textPageIndex.Text = DecryptString("", val);
            textPageIndex.TextBoxTextAlign = HorizontalAlignment.Center;
            toolStripLabel1.Name = DecryptString("", val);
            toolStripLabel1.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            toolStripLabel1.Size = new System.Drawing.Size(16, 22);
            toolStripLabel1.Text = DecryptString("", val);
            textTotalCount.Name = DecryptString("", val);
            textTotalCount.Size = new System.Drawing.Size(23, 22);
            textTotalCount.Text = DecryptString("", val);
            goNextPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            goNextPage.Image = Properties.Resources.GoToNextPage_Enabled;
            goNextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            goNextPage.Name = DecryptString("", val);
            goNextPage.Size = new System.Drawing.Size(23, 22);
            goNextPage.Text = DecryptString("", val);
            goNextPage.ToolTipText = DecryptString("", val);
            goLastPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            goLastPage.Image = Properties.Resources.GoToLastPage_Enabled;
            goLastPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            goLastPage.Name = DecryptString("", val);
            goLastPage.Size = new System.Drawing.Size(23, 22);
            goLastPage.Text = DecryptString("", val);
            goLastPage.ToolTipText = DecryptString("", val);
            toolStripSeparator1.Name = DecryptString("", val);
            toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            zoomInButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            zoomInButton.Image = Properties.Resources.ZoomIn;
            zoomInButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            zoomInButton.Name = DecryptString("", val);
            zoomInButton.Size = new System.Drawing.Size(23, 22);
            zoomInButton.Text = DecryptString("", val);
            zoomInButton.ToolTipText = DecryptString("", val);
            zoomOutButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            zoomOutButton.Image = Properties.Resources.ZoomOut;
            zoomOutButton.ImageTransparentColor = Color.Magenta;
            zoomOutButton.Name = DecryptString("", val);
            zoomOutButton.Size = new System.Drawing.Size(23, 22);
            zoomOutButton.ToolTipText = DecryptString("", val);
            comboZoomRates.Items.AddRange(new object[] {
            DecryptString("", val),
            DecryptString("", val),
            DecryptString("", val),
            DecryptString("", val),
            DecryptString("", val),
            DecryptString("", val),
            DecryptString("", val)});
            comboZoomRates.Name = DecryptString("", val);
            comboZoomRates.Size = new System.Drawing.Size(75, 25);
            comboZoomRates.Text = DecryptString("", val);
            toolStripSeparator9.Name = DecryptString("", val);
            toolStripSeparator9.Size = new System.Drawing.Size(6, 25);
            goFitWidth.DisplayStyle = ToolStripItemDisplayStyle.Image;
            goFitWidth.Image = Spire.PdfViewer.Forms.Properties.Resources.Sidebar;
            goFitWidth.ImageTransparentColor = System.Drawing.Color.Magenta;
            goFitWidth.Name = DecryptString("", val);
            goFitWidth.Size = new System.Drawing.Size(23, 22);
            goFitWidth.Text = DecryptString("", val);
            goFitWidth.ToolTipText = DecryptString("", val);
            goFitPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            goFitPage.Image = Spire.PdfViewer.Forms.Properties.Resources.ShowOnePage;
            goFitPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            goFitPage.Name = DecryptString("", val);
            goFitPage.Size = new System.Drawing.Size(23, 22);
            goFitPage.Text = DecryptString("", val);
            goFitPage.ToolTipText = DecryptString("", val);
            this.AutoSize = true;
            this.Controls.Add(this.toolStrip1);
            this.Name = DecryptString("", val);
            this.Size = new System.Drawing.Size(523, 30);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Puts the toolbar into its no-document state. The constructor calls it once.
        /// </summary>
        internal void ResetToolbar()
        {
            int val = 19;
            // Handlers are attached before Enabled is cleared, so the four arrows raise
            // EnabledChanged with their handlers in place. This swaps the next and last icons,
            // which InitializeComponent set to their enabled images.
            RegisterEvents();
            // OpenButton is not touched here, so it stays enabled as the way to load a document.
            SaveButton.Enabled = false;
            textPageIndex.Text = DecryptString("", val);
            textPageIndex.Enabled = false;
            textTotalCount.Text = DecryptString("", val);
            textTotalCount.Enabled = false;
            goNextPage.Enabled = false;
            goLastPage.Enabled = false;
            goPreviousPage.Enabled = false;
            goFirstPage.Enabled = false;
            zoomInButton.Enabled = false;
            zoomOutButton.Enabled = false;
            comboZoomRates.Enabled = false;
            goFitWidth.Enabled = false;
            goFitPage.Enabled = false;
            PrintButton.Enabled = false;
        }

        /// <summary>
        /// The text shown depends on the viewer's mode: AltPageCount + 1 in single-page mode and
        /// PageIndex in multi-page mode.
        /// </summary>
        private void pdfViewer_PageNumberChanged(object sender, EventArgs e)
        {
            if (!pdfViewer.IsMultiPageMode)
            {
                SetCurrentPageIndexText(pdfViewer.AltPageCount + 1);
            }
            else
            {
                SetCurrentPageIndexText(pdfViewer.PageIndex);
            }
        }

        /// <summary>
        /// Mirrors the viewer's four Can* flags. Each change of Enabled then triggers that button's
        /// icon swap.
        /// </summary>
        private void pdfViewer_NavigationButtonStatesChanged(object sender, EventArgs e)
        {
            goFirstPage.Enabled = pdfViewer.CanGoToFirstPage;
            goLastPage.Enabled = pdfViewer.CanGoToLastPage;
            goNextPage.Enabled = pdfViewer.CanGoToNextPage;
            goPreviousPage.Enabled = pdfViewer.CanGoToPreviousPage;
        }

        private void zoomChanged(object sender, int zoomRate)
        {
            int val = 14;
            // Formats the new rate with the key-14 pattern into the combo text, which
            // GetCurrentZoomRate later parses back.
            comboZoomRates.Text = String.Format(DecryptString("", val), zoomRate);
        }

        /// <summary>
        /// Shows a file dialog and loads the chosen file; cancelling leaves everything unchanged.
        /// After a successful load, including one through the password prompt, the toolbar is
        /// re-initialized and save and print are enabled according to AllowSave and AllowPrint.
        /// </summary>
        private void openButton_Click(object sender, EventArgs e)
        {
            int val = 14;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = DecryptString("", val);
            dlg.Title = DecryptString("", val);
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                pdfViewer.LoadFromFile(dlg.FileName);
            }
            catch (PdfDocumentException ex)
            {
                // Only an exception whose message matches the decrypted text leads to the password
                // prompt. Any other PdfDocumentException ends the click silently.
                if (ex.Message != DecryptString("", val))
                {
                    return;
                }
                if (!LoadPdfDocument(dlg.FileName))
                {
                    return;
                }
            }
            Initialize(pdfViewer);
            // Overwrites the count that Initialize took from PageCount with the length of Pages.
            textTotalCount.Text = pdfViewer.Pages.Length.ToString();
            if (AllowSave)
            {
                SaveButton.Enabled = true;
            }
            if (AllowPrint)
            {
                PrintButton.Enabled = true;
            }
            pdfViewer.Focus();
        }

        /// <summary>
        /// Prompts for a password until loading succeeds, which returns true, or the dialog is
        /// cancelled, which returns false. A PdfDocumentException with the matching message shows a
        /// message box before the next prompt; one with another message loops again without a box.
        /// Exceptions of other types leave this method.
        /// </summary>
        private bool LoadPdfDocument(String path)
        {
            int val = 1;
            while (true)
            {
                try
                {
                    // A new dialog is created on each attempt, so no earlier entry carries over.
                    PasswordDlg dlg = new PasswordDlg();
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    pdfViewer.LoadFromFile(path, dlg.getPass());
                    return true;
                }
                catch (LanvoDex.Exceptions.PdfDocumentException ex)
                {
                    if (ex.Message == DecryptString("", val))
                    {
                        MessageBox.Show(this, DecryptString("", val), DecryptString("", val), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the loaded document to the chosen path; cancelling the dialog returns without
        /// saving. Exceptions from SaveToFile are not caught here.
        /// </summary>
        private void saveButton_Click(object sender, EventArgs e)
        {
            int val = 9;
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = DecryptString("", val);
            dlg.Title = DecryptString("", val);
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            pdfViewer.SaveToFile(dlg.FileName);
            pdfViewer.Focus();
        }

        /// <summary>
        /// Any exception raised while setting the text is swallowed, so a page-number event never
        /// fails because of the page box.
        /// </summary>
        private void SetCurrentPageIndexText(int index)
        {
            try
            {
                textPageIndex.Text = index.ToString();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts only on Enter. The value is checked only against the upper bound Pages.Length; for
        /// example, with 10 pages, 3 goes to page 3 while 12 shows a message and restores the text
        /// from PageIndex.
        /// </summary>
        private void textPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            int val = 19;
            if (e.KeyCode != Keys.Return)
            {
                return;
            }
            int num = this.GetTextBoxValue();
            if (num <= this.pdfViewer.Pages.Length)
            {
                this.pdfViewer.GoToPage(num);
                this.textPageIndex.Text = num.ToString();
                return;
            }
            MessageBox.Show(string.Format(DecryptString("", val), num), DecryptString("", val), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            this.textPageIndex.Text = this.pdfViewer.PageIndex.ToString();
        }

        /// <summary>
        /// Attaches every item handler with +=. Each call adds one further subscription of every
        /// handler.
        /// </summary>
        private void RegisterEvents()
        {
            this.OpenButton.Click += new System.EventHandler(this.openButton_Click);
            this.SaveButton.Click += new System.EventHandler(this.saveButton_Click);
            this.goFirstPage.Click += new System.EventHandler(this.goFirstPage_Click);
            this.goPreviousPage.Click += new System.EventHandler(this.goPreviousPage_Click);
            this.goNextPage.Click += new System.EventHandler(this.goNextPage_Click);
            this.goLastPage.Click += new System.EventHandler(this.goLastPage_Click);
            this.PrintButton.Click += new System.EventHandler(this.printButton_Click);
            this.textPageIndex.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textPageIndex_KeyDown);
            this.goFirstPage.EnabledChanged += new System.EventHandler(this.goFirstPage_EnabledChanged);
            this.goLastPage.EnabledChanged += new System.EventHandler(this.goLastPage_EnabledChanged);
            this.goNextPage.EnabledChanged += new System.EventHandler(this.goNextPage_EnabledChanged);
            this.goPreviousPage.EnabledChanged += new System.EventHandler(this.goPreviousPage_EnabledChanged);
            this.goFitWidth.Click += new System.EventHandler(this.goFitWidth_Click);
            this.goFitPage.Click += new System.EventHandler(this.goFitPage_Click);
            this.comboZoomRates.SelectedIndexChanged += new System.EventHandler(this.zoomRateCombo_SelectedIndexChanged);
            this.comboZoomRates.KeyUp += new System.Windows.Forms.KeyEventHandler(this.zoomRateCombo_KeyUp);
            this.zoomInButton.Click += new System.EventHandler(this.zoomInButton_Click);
            this.zoomOutButton.Click += new System.EventHandler(this.zoomOutButton_Click);
        }

        private void zoomRateCombo_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter applies the typed zoom text through the same path as choosing an item.
            if (e.KeyCode == Keys.Return)
            {
                zoomRateCombo_SelectedIndexChanged(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 获取或设置<see cref="Spire.PdfViewer.Forms.PdfViewerToolbar"/>控件的活动视图.
        /// </summary>
        public PdfDocumentViewer ActiveView
        {
            get
            {
                return pdfViewer;
            }
            // Assignment takes effect only while no viewer is held; once pdfViewer is set, later
            // values are ignored.
            set
            {
                if (pdfViewer != null)
                {
                    return;
                }
                pdfViewer = value;
            }
        }
        /// <summary>
        /// 获取或设置是否可以打印PDF
        /// </summary>
        public bool AllowPrint
        {
            get
            {
                return this._isPrintOrder;
            }
            // Affects only the next enabling, in Initialize or after a load. Clearing the flag
            // does not disable a print button that is already enabled.
            set
            {
                this._isPrintOrder = value;
            }
        }
        /// <summary>
        /// 获取或设置是否可以保存
        /// </summary>
        public bool AllowSave
        {
            get
            {
                return this._isSaveOrder;
            }
            // Clearing the flag disables the save button at once. Setting it back to true enables
            // the button only after the next load.
            set
            {
                this._isSaveOrder = value;
                if (!this._isSaveOrder)
                {
                    this.SaveButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Transforms each character with a running mask that starts at 694579554 + key and is
        /// incremented twice per character. The low byte is XORed with one mask value and the high
        /// byte with the next, and then the two bytes swap places. Only the low eight bits of the
        /// mask take effect, because each result is cast to byte. The result is interned, so equal
        /// results share one string instance.
        /// </summary>
        internal static string DecryptString(string encrypted, int key)
        {
            char[] chars = encrypted.ToCharArray();
            int mask = 694579554 + key;
            for (int i = 0; i < chars.Length; i++)
            {
                short value = (short)chars[i];
                byte low = (byte)((value & 255) ^ mask++);
                byte high = (byte)((value >> 8) ^ mask++);
                chars[i] = (char)((low << 8) | high);
            }
            return string.Intern(new string(chars));
        }
    }
}
