/*
 * Hosts a document viewer and a toolbar inside a fixed-size Canvas, and exposes load, save,
 * export-to-image, navigation and print members that forward to the viewer. The constructor builds
 * both children and places the viewer 30 units below the top so the toolbar sits above it. It also
 * hooks resizing so both widths follow the control and the viewer's height fills the space under
 * the toolbar. Toolbar visibility and scroll bar settings are dependency properties whose
 * callbacks copy the value into static fields and push it to the viewer, so every instance shares
 * those copies. Load methods and the viewer's own loaded and page events are relayed to
 * subscribers through the DocumentLoaded and CurrentPageChange events.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using WelriTec;
using System.Windows.Documents;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;

namespace Spire.DorveLioer.Wpf
{
    /// <summary>
    /// Word Documents Reader Windows Presentation Foundation control
    /// </summary>
    public class DorveLioer : Canvas
    {
        #region Private Member Variables

        /// <summary>
        /// Toolbar drawn above the viewer; it is bound to the viewer through ActiveView, and its
        /// ActualHeight sets the viewer's top offset on resize.
        /// </summary>
        DocumentToolbar m_toolbar;
        /// <summary>
        /// Viewer that owns the loaded document; nearly every public member forwards to it.
        /// </summary>
        DocDocumentViewer m_documentView;

        /// <summary>
        /// Toolbar-shown flag read by the resize handler and the visibility layout; being static,
        /// one value serves all instances.
        /// </summary>
        private static bool m_onoff = true;
        /// <summary>
        /// Last horizontal scroll bar setting taken from the property callback, starting as Auto to
        /// match the viewer's initial setting.
        /// </summary>
        private static ScrollBarVisibility ScrollBarHorizontal = ScrollBarVisibility.Auto;
        private static ScrollBarVisibility ScrollBarVertical = ScrollBarVisibility.Auto;

        #endregion

        #region Event Handlers

        /// <summary>
        /// Document loaded event
        /// </summary>
        /// <param name="sender">owner</param>
        /// <param name="args">passing arguments throught the event</param>
        public delegate void DocumentLoadedEventHandler(object sender, EventArgs args);

        /// <summary>
        /// Backing delegates for the two public events; the add and remove accessors combine
        /// handlers into these fields and take them out again.
        /// </summary>
        private DocumentLoadedEventHandler DocLoaded;
        private PageNumberChangedEventHandler PageChanged;

        /// <summary>
        /// Occurs when the document is loaded
        /// </summary>
        public event DocumentLoadedEventHandler DocumentLoaded
        {
            add
            {
                this.DocLoaded += value;
            }
            remove
            {
                this.DocLoaded -= value;
            }
        }

        /// <summary>
        /// Raised with this control as sender whenever the viewer reports a page number change.
        /// </summary>
        public event PageNumberChangedEventHandler CurrentPageChange
        {
            add
            {
                this.PageChanged += value;
            }
            remove
            {
                this.PageChanged -= value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize the control
        /// </summary>
        public DorveLioer()
        {
            // A default size of 320 by 240 applies until the host sets its own; ClipToBounds keeps
            // a viewer larger than the canvas from drawing outside it.
            this.Height = 240;
            this.Width = 320;
            this.ClipToBounds = true;
            this.Background = Brushes.LightGray;
            // Subscribed before InitViewer creates the children, which is why the handler checks
            // for a null viewer.
            this.SizeChanged += DorveLioer_SizeChanged;
            InitViewer();
        }

        #endregion

        #region Dependency Properties

        #region ShowToolbar
        /// <summary>
        /// Registered with a default of true, matching the visible toolbar and the viewer's 30 unit
        /// top margin set in InitViewer.
        /// </summary>
        public static readonly DependencyProperty ShowToolbarProperty = DependencyProperty.Register
            (
                Graphics.WpfFontFamily.TransformAndIntern("", 10),
                typeof(bool),
                typeof(DorveLioer),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnVisionStatusChanged)
            );

        /// <summary>
        /// Turns the new value's text into the shared flag, stores it back as the current value,
        /// then rearranges the toolbar and viewer.
        /// </summary>
        private static void OnVisionStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue.ToString() == Graphics.WpfFontFamily.TransformAndIntern("", 9))
            {
                m_onoff = false;
            }
            else
            {
                m_onoff = true;
            }

            OnValueChanged(d, e.Property, m_onoff);
            OnVisionStatusChanged(d);
        }
        /// <summary>
        /// Applies the shared flag to layout. A visible toolbar pushes the viewer down 30 units and
        /// shrinks it by 30; a hidden one removes the offset and gives the 30 back, so a viewer 210
        /// high becomes 240. The change is relative to the current height, so each call shifts it
        /// again.
        /// </summary>
        private static void OnVisionStatusChanged(DependencyObject d)
        {
            if (m_onoff)
            {
                ((DorveLioer)d).m_toolbar.Visibility = System.Windows.Visibility.Visible;
                double height = 30.0;
                ((DorveLioer)d).m_documentView.Margin = new Thickness(0, height, 0, 0);
                ((DorveLioer)d).m_documentView.Height = ((DorveLioer)d).m_documentView.Height - height;
            }
            else
            {
                ((DorveLioer)d).m_toolbar.Visibility = System.Windows.Visibility.Hidden;
                double top = 0.0;
                ((DorveLioer)d).m_documentView.Margin = new Thickness(0, top, 0, 0);
                ((DorveLioer)d).m_documentView.Height = ((DorveLioer)d).m_documentView.Height + 30.0;
            }
        }
        /// <summary>
        /// SetCurrentValue changes the effective value without replacing a binding or local value
        /// the host has set.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyProperty prop, object value)
        {
            d.SetCurrentValue(prop, value);
        }

        /// <summary>
        /// Show/Hide Toolbar
        /// </summary>
        public bool ShowToolbar
        {
            get { return (bool)GetValue(ShowToolbarProperty); }
            set
            {
                // SetValue runs the change callback when the value differs; the setter then stores
                // the flag and lays out again itself.
                SetValue(ShowToolbarProperty, value);
                m_onoff = value;
                OnVisionStatusChanged(this);
            }
        }
        #endregion ShowToolbar

        #region ScrollBarHorizontal
        /// <summary>
        /// Registered with a default of Auto; both its callback and the CLR setter forward the
        /// value to the viewer.
        /// </summary>
        public static readonly DependencyProperty DorveLioerHorizontalScrollBarVisibility = DependencyProperty.Register
            (
                Graphics.WpfFontFamily.TransformAndIntern("", 10),
                typeof(ScrollBarVisibility),
                typeof(DorveLioer),
                new FrameworkPropertyMetadata(ScrollBarVisibility.Auto, FrameworkPropertyMetadataOptions.AffectsRender, OnScrollBarHorizontalChanged)
            );

        private static void OnScrollBarHorizontalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Maps the value's text to a visibility setting; when no case matches, the previously
            // stored setting is kept and applied.
            switch (e.NewValue.ToString())
            {
                case "DISABLED":
                    ScrollBarHorizontal = ScrollBarVisibility.Disabled;
                    break;
                case "HIDDEN":
                    ScrollBarHorizontal = ScrollBarVisibility.Hidden;
                    break;
                case "AUTO":
                    ScrollBarHorizontal = ScrollBarVisibility.Auto;
                    break;
                case "VISIBLE":
                    ScrollBarHorizontal = ScrollBarVisibility.Visible;
                    break;
            }
            // Writes the chosen setting back as the current value, then passes it to the viewer.
            OnValueChanged(d, e.Property, ScrollBarHorizontal);
            ((DorveLioer)d).m_documentView.HorizontalScrollBarVisibility = ScrollBarHorizontal;
        }
        /// <summary>
        /// Sets whether or not a horizontal scroll bar is visible.
        /// </summary>
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(DorveLioerHorizontalScrollBarVisibility); }
            set
            {
                // The setter updates the viewer directly as well as through the change callback.
                SetValue(DorveLioerHorizontalScrollBarVisibility, value);
                ScrollBarHorizontal = value;
                m_documentView.HorizontalScrollBarVisibility = value;
            }
        }
        #endregion ScrollBarHorizontal

        #region ScrollBarVertical
        /// <summary>
        /// Same pattern as the horizontal property, applied to the vertical scroll bar.
        /// </summary>
        public static readonly DependencyProperty DorveLioerVerticalScrollBarVisibility = DependencyProperty.Register
            (
                Graphics.WpfFontFamily.TransformAndIntern("", 10),
                typeof(ScrollBarVisibility),
                typeof(DorveLioer),
                new FrameworkPropertyMetadata(ScrollBarVisibility.Auto, FrameworkPropertyMetadataOptions.AffectsRender, OnScrollBarVerticalChanged)
            );

        private static void OnScrollBarVerticalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Mirrors the horizontal mapping; an unmatched value leaves the stored vertical
            // setting as it was.
            switch (e.NewValue.ToString())
            {
                case "DISABLED":
                    ScrollBarVertical = ScrollBarVisibility.Disabled;
                    break;
                case "HIDDEN":
                    ScrollBarVertical = ScrollBarVisibility.Hidden;
                    break;
                case "AUTO":
                    ScrollBarVertical = ScrollBarVisibility.Auto;
                    break;
                case "VISIBLE":
                    ScrollBarVertical = ScrollBarVisibility.Visible;
                    break;
            }
            OnValueChanged(d, e.Property, ScrollBarVertical);
            ((DorveLioer)d).m_documentView.VerticalScrollBarVisibility = ScrollBarVertical;
        }
        /// <summary>
        /// Sets whether or not a vertical scroll bar is visible.
        /// </summary>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(DorveLioerVerticalScrollBarVisibility); }
            set
            {
                SetValue(DorveLioerVerticalScrollBarVisibility, value);
                ScrollBarVertical = value;
                m_documentView.VerticalScrollBarVisibility = value;
            }
        }
        #endregion ScrollBarVertical

        #endregion

        #region Control Methods

        /// <summary>
        /// Builds the viewer and toolbar once. The viewer starts 30 units down with both scroll
        /// bars on Auto, and its loaded and page events are forwarded to this control's events.
        /// </summary>
        private void InitViewer()
        {
            m_documentView = new DocDocumentViewer();
            m_documentView.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            m_documentView.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            m_documentView.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            m_documentView.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            m_documentView.Margin = new Thickness(0, 30, 0, 0);
            m_documentView.DocLoaded += new DocumentOpenedEventHandler(m_documentView_DocLoaded);
            m_documentView.PageNumberChanged += new PageNumberChangedEventHandler(m_documentView_PageNumberChanged);

            m_toolbar = new DocumentToolbar();
            m_toolbar.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            m_toolbar.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // Binds the toolbar to this viewer so its controls act on it.
            m_toolbar.ActiveView = m_documentView;

            // The toolbar is added after the viewer, so it comes later in the child order and
            // renders on top where they overlap; both keep the Canvas default position at the top
            // left.
            Children.Add(m_documentView);
            Children.Add(m_toolbar);
        }

        void m_documentView_PageNumberChanged(object sender, EventArgs e)
        {
            OnCurrentPageChange(EventArgs.Empty);
        }

        /// <summary>
        /// Relays the viewer's loaded notification with this control as sender.
        /// </summary>
        void m_documentView_DocLoaded(object sender, EventArgs e)
        {
            OnLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Raises DocumentLoaded only when at least one handler is attached.
        /// </summary>
        private void OnLoaded(EventArgs e)
        {
            if (DocLoaded != null)
            {
                DocLoaded(this, e);
            }
        }

        private void OnCurrentPageChange(EventArgs e)
        {
            if (PageChanged != null)
            {
                PageChanged(this, e);
            }
        }

        /// <summary>
        /// Keeps the children sized to the control. Both take the new width, and with the toolbar
        /// on, the viewer starts at the toolbar's measured height and fills the rest: a control 240
        /// high with a 30 high toolbar gives a 210 high viewer at offset 30.
        /// </summary>
        private void DorveLioer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (m_documentView == null)
            {
                return;
            }
            m_documentView.Width = e.NewSize.Width;
            m_toolbar.Width = e.NewSize.Width;
            if (m_onoff)
            {
                double margin = m_toolbar.ActualHeight;
                m_documentView.Margin = new Thickness(0, margin, 0, 0);
                // A control shorter than the toolbar gives a negative height, which WPF rejects
                // with an exception; the exception is swallowed and the viewer keeps its previous
                // height.
                try
                {
                    m_documentView.Height = e.NewSize.Height - m_toolbar.ActualHeight;
                }
                catch
                {
                }
            }
            else
            {
                // Without the toolbar the viewer takes the full height; its margin stays as the
                // visibility layout set it.
                m_documentView.Height = e.NewSize.Height;
            }
        }

        /// <summary>
        /// Save the document as word.
        /// </summary>
        /// <param name="filename">the specific file name</param>
        public void SaveToFile(string filename)
        {
            // An empty file name is ignored without saving.
            if (m_documentView != null && filename.Length > 0)
            {
                m_documentView.SaveAs(filename);
            }
        }

        /// <summary>
        /// Save document with the specific format.
        /// </summary>
        /// <param name="stream">the specific stream</param>
        /// <param name="fileFormat">the specific file format</param>
        public void SaveToFile(Stream stream, FileFormat fileFormat)
        {
            // A null stream is ignored; the format is passed to the viewer unchanged.
            if (m_documentView != null && stream != null)
            {
                m_documentView.SaveAs(stream, fileFormat);
            }
        }

        /// <summary>
        /// Save the opened document as image.
        /// </summary>
        /// <param name="pageIndex">the specific page index </param>
        /// <returns>document image</returns>
        public BitmapSource SaveAsImage(ushort pageIndex)
        {
            // The page index goes straight to the viewer with no range check here.
            return m_documentView.SaveImage(pageIndex);
        }

        /// <summary>
        ///  Save the opened document as a series images.
        /// </summary>
        /// <param name="startIndex">the specific start index</param>
        /// <param name="endIndex">the specific end index</param>
        /// <returns>a set of images</returns>
        public BitmapSource[] SaveAsImage(ushort startIndex, ushort endIndex)
        {
            // Start and end index go to the viewer as given; this method does not check their
            // order or range.
            return m_documentView.SaveImage(startIndex, endIndex);
        }

        /// <summary>
        /// Navigate the pages base on its index number.
        /// </summary>
        /// <param name="index">the specific page index number</param>
        public void GoToPage(int index)
        {
            m_documentView.GoToPage(index);
        }

        /// <summary>
        /// Sets an already built document on the viewer, starts rendering its pages and raises
        /// DocumentLoaded; a null document throws before the viewer is touched.
        /// </summary>
        internal void LoadDocument(Document document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(Graphics.WpfFontFamily.TransformAndIntern("", 18));
            }
            m_documentView.LoadedDocument = document;
            m_documentView.StartPageRendering();
            OnLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Load the document from the specific file path.
        /// </summary>
        /// <param name="filePath">the specific file path</param>
        public void LoadFromFile(string filePath)
        {
            // A missing file throws before any state changes. Otherwise the toolbar is reattached
            // if its view was cleared, the viewer loads the file, and DocumentLoaded is raised.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(Graphics.WpfFontFamily.TransformAndIntern("", 6));
            }
            if (m_toolbar.ActiveView == null)
            {
                m_toolbar.ActiveView = m_documentView;
            }
            m_documentView.LoadFromFile(filePath);
            OnLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Load the document from the specific file path with the requird password.
        /// </summary>
        /// <param name="filePath">the specific file path</param>
        /// <param name="password">required password</param>
        public void LoadFromFile(string filePath, string password)
        {
            // Same checks and order as the single-argument overload, with the password handed to
            // the viewer.
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(Graphics.WpfFontFamily.TransformAndIntern("", 8));
            }
            if (m_toolbar.ActiveView == null)
            {
                m_toolbar.ActiveView = m_documentView;
            }
            m_documentView.LoadFromFile(filePath, password);
            OnLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Load document from the specific stream.
        /// </summary>
        /// <param name="stream">the specific document stream</param>
        public void LoadFromStream(Stream stream)
        {
            // Rejects null, unreadable or empty streams; reading Length requires a seekable
            // stream.
            if (stream == null || !stream.CanRead || stream.Length == 0)
            {
                throw new Exception(Graphics.WpfFontFamily.TransformAndIntern("", 12));
            }
            // Rewinds so bytes the caller has already read don't hide the start of the document.
            stream.Position = 0;
            if (m_toolbar.ActiveView == null)
            {
                m_toolbar.ActiveView = m_documentView;
            }
            // Format detection is left to the viewer through FileFormat.Auto.
            m_documentView.LoadFromStream(stream, WelriTec.FileFormat.Auto);
            OnLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Close the current document.
        /// </summary>
        public void CloseDocument()
        {
            // Does nothing when no viewer exists or no document is loaded.
            if (m_documentView != null)
            {
                if (m_documentView.LoadedDocument != null)
                {
                    m_documentView.CloseDocument();
                }
            }
        }

        /// <summary>
        /// Get current page number
        /// </summary>
        public int CurrentPageNumber
        {
            get
            {
                return m_documentView.CurrentPageNumber;
            }
        }

        /// <summary>
        /// Get pages number
        /// </summary>
        public int PageCount
        {
            get
            {
                // Zero when there is no viewer; otherwise the viewer's count.
                if (m_documentView == null)
                {
                    return 0;
                }
                return m_documentView.PageCount;
            }
        }

        /// <summary>
        /// Get printdocument
        /// </summary>
        public FixedDocument PrintDocument
        {
            get
            {
                // Null when there is no viewer; otherwise the viewer's fixed document.
                if (m_documentView == null)
                {
                    return null;
                }
                return m_documentView.PrintDocument;
            }
        }

        /// <summary>
        /// Sets the printdialog for the viewer
        /// </summary>
        public PrintDialog PrintDialog
        {
            // Write-only: the dialog is stored on the viewer, and there is no getter to read it
            // back.
            set
            {
                if (m_documentView != null)
                {
                    m_documentView.PrintDialog = value;
                }
            }
        }

        #endregion
    }
}
