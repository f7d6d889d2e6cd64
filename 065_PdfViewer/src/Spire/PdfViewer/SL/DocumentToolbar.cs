/*
 * A toolbar control that drives a PdfDocumentViewer: it turns button clicks, page-box and zoom-box
 * input into calls on the viewer, and copies the viewer's page, zoom and navigation events back
 * onto its own controls. Setting ActiveView calls Initialize, which first attaches every control
 * handler through InitializeUserInterface, then subscribes to the viewer's events and pushes the
 * current page, page count and button states into the UI. Opening a file goes through the
 * dispatcher into LoadDocument. The zoom combo, zoom text box and the zoomLevels array feed each
 * other, so changing one often fires handlers on the others and calls ZoomTo more than once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using System.IO;
using LanvoDex.Graphics;
using LanvoDex.Exceptions;

namespace Spire.PdfViewer.SL
{
    public partial class DocumentToolbar : UserControl
    {
        /// <summary>
        /// Matches LoadDocument so the opened file stream can be handed to Dispatcher.BeginInvoke
        /// as its single argument.
        /// </summary>
        private delegate void LoadStreamHandler(Stream stm);
        /// <summary>
        /// LoadDocument compares exception messages to this exact text; only a PdfDocumentException
        /// with this message lets it go on to refresh the page count and zoom.
        /// </summary>
        private const string ErrorMessage = "can not open an encrypted document. The password is invalid.";
        PdfDocumentViewer m_activeView;
        /// <summary>
        /// Current toggle state of the hand tool, flipped on each click of HandToolButton and
        /// copied to the viewer's EnableHandTools.
        /// </summary>
        bool handTool = false;
        /// <summary>
        /// Passed to the viewer's UpdateNavigationButtons during Initialize; nothing in this class
        /// changes it.
        /// </summary>
        bool updateNavigation = true;
        /// <summary>
        /// Ascending zoom percentages. The zoom in and zoom out fallback searches use an index into
        /// this array directly as the combo's SelectedIndex, so the array has to stay in step with
        /// the combo's items; index 3 here is 100.
        /// </summary>
        int[] zoomLevels = new int[] { 25, 50, 75, 100, 125, 150, 200, 400 };

        
        /// <summary>
        /// Gets / Sets the <see cref="T:PdfDocumentViewer" />
        /// which should be managed by this <see cref="T:DocumentToolbar" />.
        /// </summary>
        public PdfDocumentViewer ActiveView
        {
            get { return m_activeView; }
            set
            {
                // Assigning the same viewer again does nothing; a different viewer goes through
                // Initialize, which attaches the control handlers again without removing earlier
                // ones.
                if (m_activeView != value)
                {
                    m_activeView = value;
                    Initialize(value);                                      
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:DocumentToolbar" /> class.
        /// </summary>
        public DocumentToolbar()
        {
            // Creates the named XAML elements; every other member reads them, so nothing may touch
            // the controls before this runs.
            InitializeComponent();                      
        }

        /// <summary>
        /// Initializes the specified view.
        /// </summary>
        /// <param name="view">The view.</param>
        public void Initialize(PdfDocumentViewer view)
        {
            // Control handlers are attached before the viewer is stored, so the handlers exist by
            // the time the viewer's events and the forced state sync below run.
            InitializeUserInterface();
            this.m_activeView = view;
            this.m_activeView.NavigationButtonStatesChanged += m_activeView_NavigationButtonStatesChanged;
            this.m_activeView.PageNumberChanged += new PageNumberChangedEventHandler(m_activeView_CurrentPageChanged);
            this.CurrentPageBox.Text = this.m_activeView.CurrentPageNumber.ToString();
            this.PageCountText.Text = this.m_activeView.PageCount.ToString();
            // Asks the viewer to update its navigation state; the direct handler call that follows
            // copies that state onto the buttons now rather than waiting for an event.
            this.m_activeView.UpdateNavigationButtons(updateNavigation);
            // The handler ignores both arguments and reads only m_activeView, so nulls are fine
            // here.
            m_activeView_NavigationButtonStatesChanged(null,null);
            this.m_activeView.ZoomChanged += new ZoomChangedEventHandler(m_activeView_ZoomChanged);
            
        }

        /// <summary>
        /// Handles the Click event of the btnOpen control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog()
            {
                Filter = "PDF Files|*.pdf",               
                Multiselect = false              
            };
            // ShowDialog returns a nullable bool; the cast takes true as the user picking a file.
            if ((bool)ofd.ShowDialog())
            {
                // Queues LoadDocument on the UI dispatcher with the freshly opened read stream, so
                // the load runs after this click handler returns.
                this.Dispatcher.BeginInvoke(new LoadStreamHandler(LoadDocument), ofd.File.OpenRead());
            }
        }

        /// <summary>
        /// Loads the document.
        /// </summary>
        /// <param name="stm">The STM.</param>
        private void LoadDocument(Stream stm)
        {            
            // An empty file leaves the viewer and toolbar unchanged.
            if (stm.Length <= 0)
            {
                return;
            }
            // A PdfDocumentException whose message differs from ErrorMessage makes the method
            // return silently; a matching message falls through to the UI refresh below; any other
            // exception type propagates.
            try
            {
                m_activeView.LoadFromStream(stm, m_activeView.ViewMode);
            }
            catch (PdfDocumentException ex)
            {
                if (ex.Message != ErrorMessage)
                {
                    return;
                }
            }
            // Uses the loaded Pages array length rather than PageCount, and resets the page box to
            // the first page.
            this.PageCountText.Text = this.m_activeView.Pages.Length.ToString();
            this.CurrentPageBox.Text = "1";
            // Selecting index 3 fires SelectionChanged when the index actually changes, which
            // zooms the viewer and rewrites the zoom text box; if index 3 is already selected no
            // event fires.
            ZoomLevelComboBox.SelectedIndex = 3;
        }

        #region m_activeView Events

        /// <summary>
        /// Handles the PageNumberChanged event of the activeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void m_activeView_CurrentPageChanged(object sender, EventArgs e)
        {
            // Ignores the event arguments and reads the current page and count straight from the
            // viewer, then delegates to the two-integer overload.
            m_activeView_CurrentPageChanged(m_activeView.CurrentPageNumber, m_activeView.PageCount);
        }

        /// <summary>
        /// Handles the ZoomLevelChanged event of the activeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The new zoom level.</param>
        private void m_activeView_ZoomChanged(object sender, int e)
        {
            // Writes the bare number with no percent sign; setting the text fires
            // txtZoom_TextChanged, which calls ZoomTo again with the same value.
            string  zoomText = string.Format("{0}",e);
            this.ZoomTextBox.Text = zoomText;
        }

        /// <summary>
        /// Handles the NavigationButtonStatesChanged event of the activeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void m_activeView_NavigationButtonStatesChanged(object sender, EventArgs e)
        {
            // Changing IsEnabled fires the matching IsEnabledChanged handler, which swaps the
            // button's image.
            this.FirstPageButton.IsEnabled = m_activeView.CanGoToFirstPage;
            this.LastPageButton.IsEnabled = m_activeView.CanGoToLastPage;
            this.NextPageButton.IsEnabled = m_activeView.CanGoToNextPage;
            this.PreviousPageButton.IsEnabled = m_activeView.CanGoToPreviousPage;
        }

        /// <summary>
        /// Shows the current page number and the page count.
        /// </summary>
        /// <param name="currentPageNumber">The current page number.</param>
        /// <param name="pageCount">The page count.</param>
        private void m_activeView_CurrentPageChanged(int currentPageNumber, int pageCount)
        {
            this.CurrentPageBox.Text = currentPageNumber.ToString();
            this.PageCountText.Text = pageCount.ToString();
        }
        #endregion


        private void txtCurrentPageIndex_KeyDown(object sender, KeyEventArgs e)
        {
            // Only digit keys from either row, Enter and Backspace get through; any other key is
            // marked handled so the box never receives it.
            bool isDigit = (e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
            if (!isDigit && e.Key != Key.Enter && e.Key != Key.Back)
            {
                e.Handled = true;
                return;
            }
            if (e.Key != Key.Enter)
            {
                return;
            }
            // Parsing failure leaves 0, which the range check below rejects, as it does any number
            // outside one to PageCount; for a ten-page document, typing 12 and Enter does nothing.
            int pageNumber = 0;
            int.TryParse(CurrentPageBox.Text, out pageNumber);
            if (pageNumber < 1 || pageNumber > m_activeView.PageCount)
            {
                return;
            }
            // GetPageNumber parses the same text again, so the value passed here is the one
            // already checked.
            m_activeView.GoToPage(GetPageNumber());
        }

        private void btnFitPage_Click(object sender, RoutedEventArgs e)             
        {
            m_activeView.ZoomMode = ZoomMode.FitPage;
        }

        private void btnFitWidth_Click(object sender, RoutedEventArgs e)         
        {
            m_activeView.ZoomMode = ZoomMode.FitWidth;
        }

        private void btnGoToFirstPage_Click(object sender, EventArgs e)               
        {
            m_activeView.GoToFirstPage();
        }

        //An event handler for the IsEnabledChanged event of the first page button.
        void FirstPageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Assumes the button's content is an Image; enabled shows the FirstPage resource and
            // disabled shows FirstPage300.
            var image = FirstPageButton.Content as Image;
            image.Source = this.FirstPageButton.IsEnabled ? Resources["FirstPage"] as ImageSource : Resources["FirstPage300"] as ImageSource;
        }

        //An event handler for the IsEnabledChanged event of the last page button.
        void LastPageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var image = LastPageButton.Content as Image;
            // Same swap as the first page button, using the LastPage resources.
            image.Source = this.LastPageButton.IsEnabled ? Resources["LastPage"] as ImageSource : Resources["LastPage300"] as ImageSource;
        }

        private void btnGoToLastPage_Click(object sender, EventArgs e)               
        {
            m_activeView.GoToLastPage();
        }

        //An event handler for the IsEnabledChanged event of the next page button.
        void NextPageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var image = NextPageButton.Content as Image;
            // Same swap, using the NextPage resources.
            image.Source = this.NextPageButton.IsEnabled ? Resources["NextPage"] as ImageSource : Resources["NextPage300"] as ImageSource;
        }

        //An event handler for the IsEnabledChanged event of the previous page button.
        void PreviousPageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var image = PreviousPageButton.Content as Image;
            // Same swap, using the PreviousPage resources.
            image.Source = this.PreviousPageButton.IsEnabled ? Resources["PreviousPage"] as ImageSource : Resources["PreviousPage300"] as ImageSource;
        }

        private void btnGoToNextPage_Click(object sender, EventArgs e)              
        {
            m_activeView.GoToNextPage();
        }

        private void btnGoToPreviousPage_Click(object sender, EventArgs e)            
        {
            m_activeView.GoToPreviousPage();
        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e)             
        {
            // zoomLevel is the current level from GetZoomLevel; zoomScale is what GetLevel returns
            // for that level written as a percent string, and it is then used as a combo index.
            int zoomLevel = GetZoomLevel();
            int zoomScale = GetLevel(string.Format("{0}%", zoomLevel));
            // Steps up one combo entry only when zoomScale is 2 or more and is not the last index;
            // results 0, 1, negative or last fall through to the search below.
            if (zoomScale + 1 < this.ZoomLevelComboBox.Items.Count && zoomScale - 1 > 0)
            {
                this.ZoomLevelComboBox.SelectedIndex = zoomScale + 1;
                return;
            }
            // Picks the first array entry, from index 1 upward, larger than the current level; for
            // example 110 selects index 4 (125), and 400 or more matches nothing, so the selection
            // stays as it is.
            for (int currentLevel = 1; currentLevel < zoomLevels.Length; currentLevel++)
            {
                if (zoomLevels[currentLevel] > zoomLevel)
                {
                    this.ZoomLevelComboBox.SelectedIndex = currentLevel;
                    return;
                }
            }
        }

        private void btnZoomOut_Click(object sender, RoutedEventArgs e)             
        {
            int zoomLevel = GetZoomLevel();
            int zoomScale = GetLevel(string.Format("{0}%", zoomLevel));
            // Any zoomScale of 1 or more steps down one combo entry; 0 and negative values fall
            // through to the search.
            if (zoomScale - 1 >= 0)
            {
                this.ZoomLevelComboBox.SelectedIndex = zoomScale - 1;
                return;
            }
            // Finds the interval holding the current level and selects its lower end; 90 lies in
            // [75, 100) and selects index 2, 25 selects index 0 again, and levels below 25 or at
            // 400 and above match nothing.
            for (int currentLevel = 0; currentLevel + 1 < zoomLevels.Length; currentLevel++)
            {
                if (zoomLevel >= zoomLevels[currentLevel] && zoomLevel < zoomLevels[currentLevel + 1])
                {
                    this.ZoomLevelComboBox.SelectedIndex = currentLevel;
                    return;
                }
            }
        }

        private void btnHandTool_Click(object sender, RoutedEventArgs e)              
        {
            Image img, img2;
            // With no viewer set, the click does nothing and the toggle state is not flipped.
            if (ActiveView != null)
            {
                handTool = !handTool;
                this.ActiveView.EnableHandTools = handTool;
                if (handTool)
                {
                    img = this.HandToolButton.Content as Image;
                    // While the hand tool is on, the button shows the HandTool300 image; switching
                    // it off restores HandTool.
                    img.Source = this.Resources["HandTool300"] as ImageSource;
                }
                else
                {
                    img2 = this.HandToolButton.Content as Image;
                    img2.Source = this.Resources["HandTool"] as ImageSource;
                }
            }
        }

        private void cmbCurrentZoomLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)        
        {
            // Zooms to the level read after the selection change and shows it with a percent sign;
            // setting the text fires txtZoom_TextChanged, which calls ZoomTo a second time.
            int scale = GetZoomLevel();
            this.m_activeView.ZoomTo(scale);
            this.ZoomTextBox.Text = string.Format("{0}%", scale);
        }

        private void txtZoom_TextChanged(object sender, TextChangedEventArgs e)        
        {
            // The percent sign is stripped before parsing; empty or unparsable text leaves 0, and
            // ZoomTo is still called with that 0.
            string zoomText = ZoomTextBox.Text.Replace("%", "");
            int zoomScale = 0;
            int.TryParse(zoomText, out zoomScale);
            m_activeView.ZoomTo(zoomScale);
        }

        /// <summary>
        /// Returns 1 for an empty box, the parsed number when parsing succeeds, and -1 otherwise;
        /// the assignment of 1 before TryParse is always overwritten by it.
        /// </summary>
        private int GetPageNumber()
        {
            int pageNumber = 0;
            if (string.IsNullOrEmpty(this.CurrentPageBox.Text))
            {
                return 1;
            }
            pageNumber = 1;
            if (int.TryParse(this.CurrentPageBox.Text, out pageNumber))
            {
                return pageNumber;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Initializes the user interface.
        /// </summary>
        private void InitializeUserInterface()
        {
            // Every navigation button gets a click action plus the shared hover handlers; the
            // IsEnabledChanged handlers further down keep the button images matching their enabled
            // state.
            this.FirstPageButton.Click += new RoutedEventHandler(btnGoToFirstPage_Click);
            this.FirstPageButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.FirstPageButton.MouseLeave += new MouseEventHandler(button_MouseLeave);

            this.PreviousPageButton.Click += new RoutedEventHandler(btnGoToPreviousPage_Click);
            this.PreviousPageButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.PreviousPageButton.MouseLeave += new MouseEventHandler(button_MouseLeave);

            this.NextPageButton.Click += new RoutedEventHandler(btnGoToNextPage_Click);
            this.NextPageButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.NextPageButton.MouseLeave += new MouseEventHandler(button_MouseLeave);

            this.LastPageButton.Click += new RoutedEventHandler(btnGoToLastPage_Click);
            this.LastPageButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.LastPageButton.MouseLeave += new MouseEventHandler(button_MouseLeave);

            this.CurrentPageBox.KeyDown += new KeyEventHandler(txtCurrentPageIndex_KeyDown);

            this.FirstPageButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(FirstPageButton_IsEnabledChanged);
            this.LastPageButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(LastPageButton_IsEnabledChanged);
            this.NextPageButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(NextPageButton_IsEnabledChanged);
            this.PreviousPageButton.IsEnabledChanged += new DependencyPropertyChangedEventHandler(PreviousPageButton_IsEnabledChanged);

            this.FitPageButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.FitPageButton.MouseLeave += new MouseEventHandler(button_MouseLeave);
            this.FitPageButton.Click += new RoutedEventHandler(btnFitPage_Click);

            this.FitWidthButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.FitWidthButton.MouseLeave += new MouseEventHandler(button_MouseLeave);
            this.FitWidthButton.Click += new RoutedEventHandler(btnFitWidth_Click);

            this.ZoomInButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.ZoomInButton.MouseLeave += new MouseEventHandler(button_MouseLeave);
            this.ZoomInButton.Click += new RoutedEventHandler(btnZoomIn_Click);
            
            this.ZoomOutButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.ZoomOutButton.MouseLeave += new MouseEventHandler(button_MouseLeave);
            this.ZoomOutButton.Click += new RoutedEventHandler(btnZoomOut_Click);
           
            this.OpenButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.OpenButton.MouseLeave += new MouseEventHandler(button_MouseLeave);
            this.OpenButton.Click += new RoutedEventHandler(btnOpen_Click);

            this.HandToolButton.MouseEnter += new MouseEventHandler(button_MouseEnter);
            this.HandToolButton.MouseLeave += new MouseEventHandler(button_MouseLeave);
            this.HandToolButton.Click += new RoutedEventHandler(btnHandTool_Click);

            // Both the combo and the zoom text box share one KeyDown handler, and that handler
            // always reads ZoomTextBox no matter which control sent the key.
            this.ZoomLevelComboBox.SelectionChanged += new SelectionChangedEventHandler(cmbCurrentZoomLevel_SelectionChanged);
            this.ZoomLevelComboBox.KeyDown += new KeyEventHandler(cmbCurrentZoomLevel_KeyDown);
            this.ZoomTextBox.KeyDown += new KeyEventHandler(cmbCurrentZoomLevel_KeyDown);
            this.ZoomTextBox.TextChanged += new TextChangedEventHandler(txtZoom_TextChanged);
        }

        /// <summary>
        /// The sender must be a Button; clearing Background removes the hover highlight set on
        /// mouse enter.
        /// </summary>
        private void button_MouseLeave(object sender, MouseEventArgs e)
        {
            ((Button)sender).Background = null;
        }

        private void button_MouseEnter(object sender, MouseEventArgs e)
        {
            // A new half-transparent gray brush is created on each hover.
            Brush v = new SolidColorBrush(System.Windows.Media.Colors.Gray);
            v.Opacity = 0.5;
            ((Button)sender).Background = v;
        }

        private void cmbCurrentZoomLevel_KeyDown(object sender, KeyEventArgs e)
        {
            string str;
            int num;
            // Same key filter as the page box: digits, Enter and Backspace pass, and everything
            // else is swallowed.
            bool isDigit = (e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9);
            if (!isDigit && e.Key != Key.Enter && e.Key != Key.Back)
            {
                e.Handled = true;
                return;
            }
            str = this.ZoomTextBox.Text.Replace("%", "");
            num = 0;
            int.TryParse(str, out num);
            // Only Enter with a positive number applies the zoom; typing digits or Backspace just
            // edits the text.
            if (e.Key != Key.Enter || num <= 0)
            {
                return;
            }
            // Adds the percent sign to the stripped text, so 150 becomes 150% for both the combo's
            // SelectedValue and the text box.
            str = string.Format("{0}%", str);
            this.ZoomLevelComboBox.SelectedValue = str;
            this.ZoomTextBox.Text = str;
            // Setting the text just above already fires txtZoom_TextChanged and its ZoomTo, so the
            // viewer receives the same level twice.
            this.m_activeView.ZoomTo(num);
        }
    }
}
