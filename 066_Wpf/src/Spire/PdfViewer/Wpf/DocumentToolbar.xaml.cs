/*
 * A WPF toolbar that drives a PdfDocumentViewer held in m_pv: its buttons and boxes call the
 * viewer's navigation, zoom, print, search and hand-tool methods, and viewer events flow back to
 * update button states, page numbers and the zoom text. Assigning ActiveView runs Initialize,
 * which wires the control handlers and subscribes to the viewer's events, so a viewer must be set
 * before any handler that touches m_pv runs. Opening a file closes the current document, loads the
 * new one through the dispatcher, asks for a password when needed, and then enables the document
 * controls.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using LanvoDex.Exceptions;
using System.Windows;

namespace Spire.PdfViewer.Wpf
{
    /// <summary>
    /// DocumentToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class DocumentToolbar : UserControl
    {
        #region constructor
        public DocumentToolbar()
        {
            InitializeComponent();
        }
        #endregion

        #region fields
        /// <summary>
        /// The viewer every handler acts on, shared through ActiveView; it stays null until a
        /// viewer is assigned.
        /// </summary>
        PdfDocumentViewer m_pv;
        /// <summary>
        /// Ascending zoom steps in percent, used by the zoom in and zoom out buttons when the
        /// current zoom text has no matching combo box entry.
        /// </summary>
        int[] m_zoomModeArray= { 10,25,50,75,100,125,150,200,400,800,1600,2400,3200,6400};
        /// <summary>
        /// Compared by exact string equality with PdfDocumentException.Message to tell a wrong or
        /// missing password apart from other load failures.
        /// </summary>
        const string m_passwordErrorMessage = "can not open an encrypted document. The password is invalid.";
        /// <summary>
        /// Current on/off state of the hand tool, flipped on each Hand_Click.
        /// </summary>
        bool m_IsHand;
        #endregion

        #region dothings
        private void FitPage_Click(object sender, RoutedEventArgs e)
        {
            m_pv.ZoomMode = ZoomMode.FitPage;
        }

        private void FitWidth_Click(object sender, RoutedEventArgs e)
        {
            m_pv.ZoomMode = ZoomMode.FitWidth;
        }
        private void firstPageButton_Click(object sender, System.EventArgs e)
        {
            m_pv.GoToFirstPage();
        }

        /// <summary>
        /// Swaps the button's image between its enabled and disabled resources whenever
        /// ActiveView_NavigationButtonStatesChanged changes IsEnabled; the three handlers below do
        /// the same for their own buttons.
        /// </summary>
        private void firstPageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image image;
            image = (FirstPageButton.Content as Image);
            image.Source = (FirstPageButton.IsEnabled) ? (Resources["FirstPageEnabled"] as ImageSource) : (Resources["FirstPageDisabled"] as ImageSource);
        }

        private void lastPageButton_Click(object sender, System.EventArgs e)
        {
            m_pv.GoToLastPage();
        }

        private void lastPageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image image;
            image = (LastPageButton.Content as Image);
            image.Source = (LastPageButton.IsEnabled) ? (Resources["LastPageEnabled"] as ImageSource) : (Resources["LastPageDisabled"] as ImageSource);
        }

        private void nextButton_Click(object sender, System.EventArgs e)
        {
            m_pv.GoToNextPage();
        }

        private void nextButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image image;
            image = (NextPageButton.Content as Image);
            image.Source = (NextPageButton.IsEnabled) ? (Resources["NextPageEnabled"] as ImageSource) : (Resources["NextPageDisabled"] as ImageSource);
        }

        private void preButton_Click(object sender, System.EventArgs e)
        {
            m_pv.GoToPreviousPage();
        }

        private void preButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image image;
            image = (PreviousPageButton.Content as Image);
            image.Source = (PreviousPageButton.IsEnabled) ? (Resources["PreviousPageEnabled"] as ImageSource) : (Resources["PreviousPageDisabled"] as ImageSource);
        }

        /// <summary>
        /// Shows a single-file picker; on cancel nothing changes, otherwise the current document is
        /// closed before the new one is loaded.
        /// </summary>
        private void openPdf_Click(object sender, RoutedEventArgs e)
        {
            bool? dialogResult;
            Microsoft.Win32.OpenFileDialog dialog;
            // Initializing dialog
            dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.Filter = "Files (*.pdf,*.fdf,*.xml,*.xfdf)|*.pdf;*.fdf;*.xml;*.xfdf";
            dialog.Title = "Files (*.pdf,*.fdf,*.xml,*.xfdf)|*.pdf;*.fdf;*.xml;*.xfdf";
            dialog.Multiselect = false;
            // Opening dialog and checking result
            dialogResult = dialog.ShowDialog();
            // ShowDialog returns false on cancel, so only an accepted dialog reaches
            // CloseDocument.
            if (!dialogResult.Value) return;
            m_pv.CloseDocument();
            // Loading is queued on the dispatcher at Loaded priority, so it runs after this
            // handler returns rather than inside it.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                new LoadFileDelegate(openFormatFile), dialog.FileName);
            this.InvalidateVisual();
        }

        private delegate void LoadFileDelegate(string filename);
        /// <summary>
        /// Loads the file and enables the toolbar; if the load throws the password message, the
        /// password dialog takes over, and any other PdfDocumentException leaves the toolbar as it
        /// was.
        /// </summary>
        private void openFormatFile(string filename)
        {
            // An empty name is skipped without touching the viewer.
            if(filename.Length>0)
            {
                try
                {
                    m_pv.LoadFromFile(filename);
                    EnableDocumentToolbarButton();
                }
                catch (PdfDocumentException Ex)
                {
                    // Only the exact password message leads to a prompt; other load errors fall
                    // through to the return.
                    if (Ex.Message == m_passwordErrorMessage)
                    {
                        if (!doInputPassword(filename))
                        {
                            return;
                        }
                    }
                    return;//没有做任何打开pdf文件以外的工作
                }
            }
        }

        /// <summary>
        /// Puts the toolbar into its document-open state: shows the page count from m_pv.Pages,
        /// enables the page, search and zoom inputs, clears the search text and sets the label
        /// colour and button images.
        /// </summary>
        private void EnableDocumentToolbarButton()
        {
            Image buttonImage;
            this.PageCountText.Text = m_pv.Pages.Length.ToString();
            this.PageNumberBox.IsEnabled = true;
            this.SearchBox.IsEnabled = true;
            this.SearchBox.Text = string.Empty;
            this.ZoomComboBox.IsEnabled = true;
            this.PageLabel.Foreground = new SolidColorBrush(Color.FromArgb(255,28,68,105));
            this.PageCountText.Foreground = new SolidColorBrush(Color.FromArgb(255, 28, 68, 105));
            buttonImage = PrintButton.Content as Image;
            buttonImage.Source = Resources["PrintEnabled"] as ImageSource;
            buttonImage = ZoomInButton.Content as Image;
            buttonImage.Source = Resources["ZoomInDisabled"] as ImageSource;
            buttonImage = ZoomOutButton.Content as Image;
            buttonImage.Source = Resources["ZoomOutDisabled"] as ImageSource;
            buttonImage = FitPageButton.Content as Image;
            buttonImage.Source = Resources["FitPageEnabled"] as ImageSource;
            buttonImage = FitWidthButton.Content as Image;
            buttonImage.Source = Resources["FitWidthEnabled"] as ImageSource;
            buttonImage = HandToolButton.Content as Image;
            buttonImage.Source = Resources["HandEnabled"] as ImageSource;
        }

        /// <summary>
        /// Repeats the password prompt until a load succeeds or the user cancels; returns true only
        /// after a successful load, which also switches the viewer to FitWidth and enables the
        /// toolbar.
        /// </summary>
        private bool doInputPassword(string filename)
        {
            bool ret=false;
            PasswordDlg passwordDlg;
            Nullable<bool> Rus;
            do
            {
                try
                {
                    passwordDlg = new PasswordDlg();
                    Rus = passwordDlg.ShowDialog();
                    // Cancelling the dialog ends the loop with false and leaves the document
                    // unloaded.
                    if (!Rus.Value)
                    {
                        return false;
                    }
                    m_pv.LoadFromFile(filename, passwordDlg.getPass());
                    m_pv.ZoomMode = ZoomMode.FitWidth;
                    EnableDocumentToolbarButton();
                    ret = true;
                    break;
                }
                catch (PdfDocumentException Ex)
                {
                    if (Ex.Message == m_passwordErrorMessage)
                    {
                        MessageBox.Show(m_passwordErrorMessage, m_passwordErrorMessage, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
            }
            while (true);
            return ret;
        }

        /// <summary>
        /// Prints the document.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.Windows.RoutedEventArgs"/> that contains the event data.</param>
        private void printImage_Click(object sender, RoutedEventArgs e)
        {
            PrintDocument();
        }

        /// <summary>
        /// Shows the print dialog and prints the document.
        /// </summary>
        private void PrintDocument()
        {
            // Page range limits run from 1 to the viewer's page count, or 0 when no viewer is set.
            Nullable<bool> nbDialogResult;
            System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
            printDlg.MinPage = 1;
            printDlg.MaxPage = (uint)(ActiveView != null ? ActiveView.PageCount : 0);
            printDlg.UserPageRangeEnabled = true;
            nbDialogResult = printDlg.ShowDialog();
            // A cancelled print dialog prints nothing.
            if (!nbDialogResult.Value) return;
            // The configured dialog is handed to the viewer before its PrintDocument paginator is
            // requested and printed under the job name "PDF".
            m_pv.PrintDialog = printDlg;
            printDlg.PrintDocument(m_pv.PrintDocument.DocumentPaginator, "PDF");
        }

        /// <summary>
        /// Updates the page number components' values.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="totalPages">The total number of pages.</param>
        private void UpdatePagesNumbers(int pageNumber, int totalPages)
        {
            PageNumberBox.Text = pageNumber.ToString();
            PageCountText.Text = totalPages.ToString();
        }

        /// <summary>
        /// Mirrors the viewer's Can... flags onto the four navigation buttons; each IsEnabled
        /// change fires the matching IsEnabledChanged handler that swaps the image.
        /// </summary>
        private void ActiveView_NavigationButtonStatesChanged(object sender, System.EventArgs e)
        {
            // updating button states
            FirstPageButton.IsEnabled = m_pv.CanGoToFirstPage;
            LastPageButton.IsEnabled = m_pv.CanGoToLastPage;
            NextPageButton.IsEnabled = m_pv.CanGoToNextPage;
            PreviousPageButton.IsEnabled = m_pv.CanGoToPreviousPage;
        }

        /// <summary>
        /// Refreshes both the current page box and the page count from the viewer whenever its page
        /// changes.
        /// </summary>
        private void ActiveView_PageNumberChanged(object sender, System.EventArgs e)
        {
            // updating pages numbers
            UpdatePagesNumbers(m_pv.CurrentPageNumber, m_pv.PageCount);
        }

        /// <summary>
        /// Shows the viewer's new zoom percentage.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="zoomPercent">The zoom percentage.</param>
        private void ActiveView_ZoomChanged(object sender, int zoomPercent)
        {
            // Example: a zoomPercent of 150 shows as "150%" in the combo box text.
            string pagepercent = string.Format("{0}%", zoomPercent);
            ZoomComboBox.Text = pagepercent;
        }
        #endregion

        #region pageNumberChanged
        /// <summary>
        /// On Enter, jumps to the typed page if it lies in 1..PageCount; other keys are filtered to
        /// digits and Backspace.
        /// </summary>
        private void pageNumberBox_KeyDown(object sender, KeyEventArgs e)
        {
            int num = 0;
            switch(e.Key)
            {
                case Key.Enter:
                    num = 0;
                    // TryParse leaves num at 0 on non-numeric text, so that case fails the range
                    // check and is ignored; example: with 10 pages, "12" and "abc" do nothing and
                    // "7" goes to page 7.
                    int.TryParse(PageNumberBox.Text, out num);
                    if (num > m_pv.PageCount || num < 1)
                    {
                        return; 
                    }
                    // The text already passed the range check, so getPageNumber returns the same
                    // parsed number here.
                    m_pv.GoToPage(getPageNumber());
                    break;
                default:
                    // Top-row and keypad digits and Backspace pass through unchanged; every other
                    // key is marked as handled.
                    if(e.Key == Key.NumPad0 || e.Key == Key.NumPad1 || e.Key == Key.NumPad2 || e.Key == Key.NumPad3
                        || e.Key == Key.NumPad4||e.Key == Key.NumPad5||e.Key == Key.NumPad6||e.Key == Key.NumPad7
                        ||e.Key == Key.NumPad8||e.Key == Key.NumPad9||e.Key == Key.D0||e.Key == Key.D1||e.Key == Key.D2
                        ||e.Key == Key.D3||e.Key == Key.D4||e.Key == Key.D5|| e.Key == Key.D6||e.Key == Key.D7||e.Key == Key.D8
                        ||e.Key == Key.D9|| e.Key == Key.Back)
                    {

                    }
                    else
                    {
                        e.Handled = true;
                    }
                    break;
            }
        }
        #endregion

        #region ZoomComBox
        /// <summary>
        /// Any selection change, including one made by the zoom buttons setting SelectedIndex,
        /// zooms the viewer to the percentage read back from the combo box.
        /// </summary>
        private void ZoomComBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_pv.ZoomTo(getZoomPercentage());
        }

        private void ZoomComBox_KeyDown(object sender, KeyEventArgs e)
        {
            int percentage = 0;
            string pagepercent;
            switch(e.Key)
            {
                case Key.Enter:
                    // A trailing or embedded "%" is removed before parsing, so "125" and "125%"
                    // both give 125.
                    pagepercent = ZoomComboBox.Text.Replace("%","");
                    percentage = 0;
                    int.TryParse(pagepercent, out percentage);
                    // Zero, negative or unparsable input leaves zoom and text unchanged.
                    if (percentage <= 0) return;
                    // The text is rewritten with a single "%" so it matches the format of the
                    // combo box entries and of ActiveView_ZoomChanged.
                    pagepercent = string.Format("{0}%", pagepercent);
                    ZoomComboBox.SelectedValue = pagepercent;
                    ZoomComboBox.Text = pagepercent;
                    m_pv.ZoomTo(percentage);
                    break;
                default:
                    // Same key filter as the page box, with Enter also listed; Enter is handled by
                    // the case above before reaching here.
                    if (e.Key == Key.NumPad0 || e.Key == Key.NumPad1 || e.Key == Key.NumPad2 || e.Key == Key.NumPad3
                    || e.Key == Key.NumPad4 || e.Key == Key.NumPad5 || e.Key == Key.NumPad6 || e.Key == Key.NumPad7
                    || e.Key == Key.NumPad8 || e.Key == Key.NumPad9 || e.Key == Key.D0 || e.Key == Key.D1 || e.Key == Key.D2
                    || e.Key == Key.D3 || e.Key == Key.D4 || e.Key == Key.D5 || e.Key == Key.D6 || e.Key == Key.D7 || e.Key == Key.D8
                    || e.Key == Key.D9 || e.Key == Key.Enter || e.Key == Key.Back)
                    {

                    }
                    else 
                    {
                        e.Handled=true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the Click event of the zoomInButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.Windows.RoutedEventArgs"/> that contains the event data.</param>
        private void zoomInButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves to the next zoom step: the combo box index of the current value is tried
            // first, and failing that the first m_zoomModeArray entry above the current zoom is
            // selected by its array index.
            int i, zoomMode;
            int indexSelect;
            zoomMode = getZoomPercentage();
            indexSelect = getZoomIndex(string.Format("{0}%", zoomMode));
            // The index branch is taken only when a next entry exists and the current index is at
            // least 2; otherwise the array search below runs.
            if (indexSelect + 1 < ZoomComboBox.Items.Count && indexSelect - 1 > 0)
            {
                ZoomComboBox.SelectedIndex = indexSelect + 1;
                return;
            }
            // Example: at 130% with no "130%" entry, the search starts at i = 1 and stops at i = 6
            // (150 > 130), so combo index 6 is selected; selecting it fires
            // ZoomComBox_SelectionChanged, which applies the zoom.
            for (i = 0; i < m_zoomModeArray.Length; i++)
            {
                if (i - 1 < 0)
                {
                    continue;
                }
                // When the zoom is already at or above the last step, no entry is larger and the
                // selection does not change.
                if (m_zoomModeArray[i] > zoomMode)
                {
                    ZoomComboBox.SelectedIndex = i;
                    return;
                }
            }
        }

        /// <summary>
        /// Moves to the previous zoom step: the entry before the current combo box entry if one
        /// exists, else the array step just below an off-list zoom value.
        /// </summary>
        private void zoomOutButton_Click(object sender, RoutedEventArgs e)
        {
            int i, zoomMode;
            int indexSelect;
            zoomMode = getZoomPercentage();
            indexSelect = getZoomIndex(string.Format("{0}%", zoomMode));
            // A found index of 0 or a missing value (-1) falls through to the array search.
            if (indexSelect - 1 >= 0)
            {
                ZoomComboBox.SelectedIndex = indexSelect - 1;
                return;
            }
            for (i = 0; i < m_zoomModeArray.Length; i++)
            {
                // Picks the i with m_zoomModeArray[i] <= zoom < m_zoomModeArray[i + 1]; example:
                // 130% gives i = 5 (125), so combo index 5 is selected. Values below 10 or at
                // least 6400 match nothing and leave the selection unchanged.
                if (i + 1 >= m_zoomModeArray.Length || zoomMode < m_zoomModeArray[i] || zoomMode >= m_zoomModeArray[i + 1])
                {
                    continue;
                }
                ZoomComboBox.SelectedIndex = i;
                return;
            }
        }
        #endregion

        #region Hand
        /// <summary>
        /// Toggles the viewer's hand tool; does nothing while no viewer is set.
        /// </summary>
        private void Hand_Click(object sender, RoutedEventArgs e)
        {
            Image imageHand;
            if (ActiveView == null)
            {
                return;
            }
            m_IsHand = m_IsHand == false ? true : false;
            ActiveView.EnableHandTools = m_IsHand;
            // While the tool is on, the button shows the HandDisabled image; turning it off
            // restores HandEnabled.
            if (m_IsHand)
            {
                imageHand = HandToolButton.Content as Image;
                imageHand.Source = Resources["HandDisabled"] as ImageSource;
            }
            else
            {
                imageHand = HandToolButton.Content as Image;
                imageHand.Source = Resources["HandEnabled"] as ImageSource;
            }
        }

        #endregion

        #region SearchTxt
        /// <summary>
        /// On Enter, searches the viewer for the trimmed search text, but only while the page
        /// number box holds a page within 1..PageCount; other keys do nothing.
        /// </summary>
        private void SearchTxt_KeyDown(object sender, KeyEventArgs e)
        {
            int num = 0;
            switch (e.Key)
            {
                case Key.Enter:
                    int.TryParse(PageNumberBox.Text, out num);
                    if (num < 1 || num > m_pv.PageCount)
                    {
                        break;
                    }
                    m_pv.Search(SearchBox.Text.Trim());
                    break;
                default:

                    break;
            }
        }
        #endregion



        #region  public
        /// <summary>
        /// Gets or sets the viewer that this toolbar controls.
        /// </summary>
        public PdfDocumentViewer ActiveView
        {
            get
            {
                return m_pv;
            }
            set
            {
                // Assigning the viewer that is already set returns early, so Initialize does not
                // run again for it.
                if (object.ReferenceEquals(m_pv, value))
                {
                    return;
                }
                m_pv = value;
                Initialize(value);
            }
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="view">The view.</param>
        public void Initialize(PdfDocumentViewer view)
        {
            // initializing components
            AdoptionEventHandler();
            this.m_pv = view;
            m_pv.NavigationButtonStatesChanged += new NavigationStatesChangedHandler(ActiveView_NavigationButtonStatesChanged);
            // updating components
            PageCountText.Text = m_pv.PageCount.ToString();
            // Calls the viewer's EnableHandOrbit before the initial button state sync.
            m_pv.EnableHandOrbit();
            // Called directly with null arguments so the navigation buttons match the viewer's
            // state before any viewer event fires.
            ActiveView_NavigationButtonStatesChanged(null, null);
            m_pv.ZoomChanged+=new ZoomChangedEventHandler(ActiveView_ZoomChanged);
            m_pv.PageNumberChanged += new PageNumberChangedEventHandler(ActiveView_PageNumberChanged);
        }
        #endregion

        #region const method
        /// <summary>
        /// One hover handler shared by every toolbar button: the sender is cast to Button and given
        /// a half-transparent wheat background; FirstPageButton_MouseLeave clears it.
        /// </summary>
        private void FirstPageButton_MouseEnter(object sender, MouseEventArgs e)
        {
            Button btn;
            btn = ((Button)sender);
            SolidColorBrush r;
            r = new SolidColorBrush(Colors.Wheat);
            r.Opacity = .5;
            btn.Background = r;
        }

        private void FirstPageButton_MouseLeave(object sender, MouseEventArgs e)
        {
            Button btn;
            btn = ((Button)sender);
            btn.Background = null;
        }

        /// <summary>
        /// Connects each toolbar button to its click handler and to the shared hover handlers, the
        /// page and search boxes to their key filters, the navigation buttons to their image swaps,
        /// and the zoom combo box to its selection and key handlers.
        /// </summary>
        private void AdoptionEventHandler()
        {
            FirstPageButton.Click += new RoutedEventHandler(firstPageButton_Click);
            FirstPageButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            FirstPageButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);
            PreviousPageButton.Click += new RoutedEventHandler(preButton_Click);
            PreviousPageButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            PreviousPageButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);
            NextPageButton.Click += new RoutedEventHandler(nextButton_Click);
            NextPageButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            NextPageButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);
            LastPageButton.Click += new RoutedEventHandler(lastPageButton_Click);
            LastPageButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            LastPageButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);
            PrintButton.Click += new RoutedEventHandler(printImage_Click);
            PrintButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            PrintButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);

            PageNumberBox.KeyDown += new KeyEventHandler(pageNumberBox_KeyDown);
            SearchBox.KeyDown += new KeyEventHandler(SearchTxt_KeyDown);

            FirstPageButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(firstPageButton_IsEnabledChanged);
            LastPageButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(lastPageButton_IsEnabledChanged);
            NextPageButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(nextButton_IsEnabledChanged);
            PreviousPageButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(preButton_IsEnabledChanged);

            FitPageButton.Click += new RoutedEventHandler(FitPage_Click);
            FitPageButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            FitPageButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);
            FitWidthButton.Click += new RoutedEventHandler(FitWidth_Click);
            FitWidthButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            FitWidthButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);

            ZoomInButton.Click += new RoutedEventHandler(zoomInButton_Click);
            ZoomInButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            ZoomInButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);
            ZoomOutButton.Click += new RoutedEventHandler(zoomOutButton_Click);
            ZoomOutButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            ZoomOutButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);
            OpenButton.Click += new RoutedEventHandler(openPdf_Click);
            OpenButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            OpenButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);
            HandToolButton.Click += new RoutedEventHandler(Hand_Click);
            HandToolButton.MouseEnter += new MouseEventHandler(FirstPageButton_MouseEnter);
            HandToolButton.MouseLeave += new MouseEventHandler(FirstPageButton_MouseLeave);

            ZoomComboBox.SelectionChanged += new SelectionChangedEventHandler(ZoomComBox_SelectionChanged);
            ZoomComboBox.KeyDown += new KeyEventHandler(ZoomComBox_KeyDown);
        }

        /// <summary>
        /// Reads the page box: empty text gives 1, a number gives that number, anything else gives
        /// -1.
        /// </summary>
        private int getPageNumber()
        {
            int pagenum;
            if (string.IsNullOrEmpty(PageNumberBox.Text))
            {
                return 1;
            }
            pagenum = 1;
            if (int.TryParse(PageNumberBox.Text, out pagenum))
            {
                return pagenum;
            }
            return -1;
        }

        /// <summary>
        /// Returns the zoom percent shown in the combo box, or 100 when it can't be parsed.
        /// </summary>
        private int getZoomPercentage()
        {
            int percent;
            string temp;
            temp = "";
            percent = 100;
            if (string.IsNullOrEmpty(ZoomComboBox.Text))
            {
                temp = "";
            }
            else
            {
                temp = ZoomComboBox.Text;
            }
            // A selected item wins over the typed text: its Content string is used instead, so
            // typed text counts only while nothing is selected.
            if (ZoomComboBox.SelectedValue != null)
            {
                temp = (ZoomComboBox.SelectedValue as ComboBoxItem).Content.ToString();
            }
            // Only trailing "%" characters are trimmed; example: "150%" gives 150, "abc" and ""
            // give the 100 fallback.
            temp = temp.TrimEnd(new char[] { '%' });
            if (int.TryParse(temp, out percent))
            {
                return percent;
            }
            return 100;
        }

        /// <summary>
        /// Finds the first combo box item whose Content equals the given string, such as "150%",
        /// and returns its index, or -1 when none matches.
        /// </summary>
        private int getZoomIndex(string value)
        {
            int i;
            for (i = 0; i < ZoomComboBox.Items.Count; i++)
            {
                if (object.Equals((ZoomComboBox.Items[i] as ComboBoxItem).Content, value))
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }
}
