/*
 * A Canvas control that stacks a DocumentToolbar above a PdfDocumentViewer and forwards most
 * public calls (loading, page navigation, image export, saving, closing) to the viewer. The
 * constructor builds both children once, and from then on the viewer's PdfLoaded and
 * PageNumberChanged events are re-raised as this control's DocumentLoaded and CurrentPageChange.
 * Size changes resize both children, and the static showToolbar flag decides whether the viewer
 * sits below the toolbar or fills the full height. Toolbar and scroll bar settings are dependency
 * properties whose change callbacks copy the new value into static fields, so those fields are
 * shared by every PdfViewer instance.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Spire.PdfViewer.SL
{
    public class PdfViewer : Canvas
    {
        private DocumentToolbar toolbar;
        private PdfDocumentViewer documentViewer;
        internal bool isReady;
        /// <summary>
        /// Static, so a toolbar setting made on one PdfViewer changes how OnSizeChanged lays out
        /// every instance.
        /// </summary>
        private static bool showToolbar;
        /// <summary>
        /// Static fields written by the scroll bar change callbacks and shared by all instances.
        /// </summary>
        private static ScrollBarVisibility horizontalScrollBarVisibility;
        private static ScrollBarVisibility verticalScrollBarVisibility;
        public static readonly DependencyProperty ShowToolbarProperty;
        /// <summary>
        /// Registered under the name HorizontalScrollBarVisibility (and the next one as
        /// VerticalScrollBarVisibility), which is the name XAML and bindings use, not the field
        /// name.
        /// </summary>
        public static readonly DependencyProperty PdfViewerHorizontalScrollBarVisibility;
        public static readonly DependencyProperty PdfViewerVerticalScrollBarVisibility;
        /// <summary>
        /// The getter returns this cached copy rather than asking the viewer, so it holds the enum
        /// default until ViewMode is first set.
        /// </summary>
        private PDFViewMode viewMode;

        public event PageNumberChangedEventHandler CurrentPageChange;

        public event DocumentOpenedEventHandler DocumentLoaded;

        /// <summary>
        /// Sets the shared defaults and registers the three dependency properties; each registered
        /// default (true, Auto, Auto) matches its static field's starting value.
        /// </summary>
        static PdfViewer()
        {
            showToolbar = true;
            horizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            verticalScrollBarVisibility = ScrollBarVisibility.Auto;
            ShowToolbarProperty = DependencyProperty.Register("ShowToolbar", typeof(bool), typeof(PdfViewer), new PropertyMetadata(true, OnShowToolbarChanged));
            PdfViewerHorizontalScrollBarVisibility = DependencyProperty.Register("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(PdfViewer), new PropertyMetadata(ScrollBarVisibility.Auto, OnHorizontalScrollBarVisibilityChanged));
            PdfViewerVerticalScrollBarVisibility = DependencyProperty.Register("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(PdfViewer), new PropertyMetadata(ScrollBarVisibility.Auto, OnVerticalScrollBarVisibilityChanged));
        }

        /// <summary>
        /// Starts at 320 by 240 with a light grey background and a bitmap cache rendered at scale
        /// 1. SizeChanged is hooked before the children exist, which is why OnSizeChanged returns
        /// early while documentViewer is null.
        /// </summary>
        public PdfViewer()
        {
            Height = 240d;
            Width = 320d;
            Background = new SolidColorBrush(Colors.LightGray);
            BitmapCache cache = new BitmapCache();
            cache.RenderAtScale = 1d;
            CacheMode = cache;
            SizeChanged += OnSizeChanged;
            InitializobvoVia();
        }

        public PDFViewMode ViewMode
        {
            get
            {
                return viewMode;
            }
            set
            {
                // The chained assignment pushes the mode to the viewer and keeps the same value in
                // viewMode for the getter.
                viewMode = documentViewer.ViewMode = value;
            }
        }

        public string FileName
        {
            get
            {
                return documentViewer.FileName;
            }
        }

        public int PageCount
        {
            get
            {
                // Reports 0 pages when no viewer exists yet, instead of throwing.
                if (documentViewer == null)
                {
                    return 0;
                }
                return documentViewer.PageCount;
            }
        }

        public bool IsToolBarVisible
        {
            get
            {
                return (bool)GetValue(ShowToolbarProperty);
            }
            set
            {
                // Setting the property runs OnShowToolbarChanged, which recomputes showToolbar;
                // the next line then sets the flag directly to value.
                SetValue(ShowToolbarProperty, value);
                showToolbar = value;
            }
        }

        public int CurrentPageNumber
        {
            get
            {
                return documentViewer.CurrentPageNumber;
            }
        }

        private void InitializobvoVia()
        {
            // The viewer is built first because the toolbar's ActiveView is pointed at it below.
            documentViewer = new PdfDocumentViewer();
            ((ScrollViewer)documentViewer.Content).VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            ((ScrollViewer)documentViewer.Content).HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            documentViewer.HorizontalAlignment = HorizontalAlignment.Stretch;
            documentViewer.VerticalAlignment = VerticalAlignment.Stretch;
            // This fixed 30-unit top margin leaves room for the toolbar until OnSizeChanged
            // replaces it with the toolbar's measured ActualHeight.
            documentViewer.Margin = new Thickness(0d, 30d, 0d, 0d);
            documentViewer.PdfLoaded += OnPdfLoaded;
            documentViewer.PageNumberChanged += OnPageNumberChanged;
            // NaN means automatic size, so layout sizes the viewer until OnSizeChanged sets
            // explicit values.
            documentViewer.Width = double.NaN;
            documentViewer.Height = double.NaN;

            toolbar = new DocumentToolbar();
            toolbar.VerticalAlignment = VerticalAlignment.Top;
            toolbar.HorizontalAlignment = HorizontalAlignment.Stretch;
            toolbar.ActiveView = documentViewer;

            // The toolbar is added first, so the viewer comes later in the child order and draws
            // over it wherever they overlap.
            Children.Add(toolbar);
            Children.Add(documentViewer);
        }

        /// <summary>
        /// Re-raises the viewer's page change as CurrentPageChange, with this control as sender and
        /// empty event args.
        /// </summary>
        private void OnPageNumberChanged(object sender, EventArgs e)
        {
            OnCurrentPageChange(EventArgs.Empty);
        }

        private void OnPdfLoaded(object sender, EventArgs e)
        {
            OnDocumentLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Both SaveAsImage overloads pass straight to the viewer, using 96 dpi on each axis unless
        /// other values are given.
        /// </summary>
        public BitmapSource SaveAsImage(int pageIndex, double dpiX = 96d, double dpiY = 96d)
        {
            return documentViewer.SaveAsImage(pageIndex, dpiX, dpiY);
        }

        public BitmapSource[] SaveAsImage(int startIndex, int endIndex, double dpiX = 96d, double dpiY = 96d)
        {
            return documentViewer.SaveAsImage(startIndex, endIndex, dpiX, dpiY);
        }

        public void GoToPage(int pageNumber)
        {
            documentViewer.GoToPage(pageNumber);
        }

        /// <summary>
        /// Attaches an already built spr៉ document, loads its pages and raises DocumentLoaded; a
        /// null document throws ArgumentNullException before the viewer is touched.
        /// </summary>
        internal void LoadDocument(spr៉ document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(DocumentToolbar.DecodeString("", 15));
            }
            documentViewer.LoadedDocument = document;
            documentViewer.LoadPages();
            OnDocumentLoaded(EventArgs.Empty);
        }

        public void LoadFromStream(Stream stream)
        {
            // Null, unreadable or empty streams are rejected with a plain Exception; null is
            // tested first, so CanRead and Length are never read from a null stream.
            if (stream == null || !stream.CanRead || stream.Length == 0L)
            {
                throw new Exception(DocumentToolbar.DecodeString("", 9));
            }
            // Rewinds so a stream that was just written or partly read is parsed from byte 0; this
            // needs a seekable stream.
            stream.Position = 0L;
            // Re-links the toolbar to the viewer if its ActiveView has been cleared.
            if (toolbar.ActiveView == null)
            {
                toolbar.ActiveView = documentViewer;
            }
            // Loads with the viewer's own current ViewMode, not the cached viewMode field.
            documentViewer.LoadFromStream(stream, documentViewer.ViewMode);
            OnDocumentLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Raises DocumentLoaded only when at least one handler is attached, with this control as
        /// sender.
        /// </summary>
        private void OnDocumentLoaded(EventArgs e)
        {
            if (DocumentLoaded != null)
            {
                DocumentLoaded(this, e);
            }
        }

        private void OnCurrentPageChange(EventArgs e)
        {
            if (CurrentPageChange != null)
            {
                CurrentPageChange(this, e);
            }
        }

        /// <summary>
        /// Gives both children the new width. With the toolbar shown, the viewer is pushed down by
        /// the toolbar's ActualHeight and gets the remaining height; for example, a control 600
        /// high with a toolbar 30 high leaves 570 for the viewer and its ScrollViewer.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (documentViewer == null)
            {
                return;
            }
            documentViewer.Width = e.NewSize.Width;
            toolbar.Width = e.NewSize.Width;
            if (showToolbar)
            {
                double toolbarHeight = toolbar.ActualHeight;
                documentViewer.Margin = new Thickness(0d, toolbarHeight, 0d, 0d);
                // Any exception from setting these heights is swallowed, so the layout keeps
                // whatever was assigned before the failure.
                try
                {
                    documentViewer.Height = e.NewSize.Height - toolbar.ActualHeight;
                    double contentHeight = e.NewSize.Height - toolbar.ActualHeight;
                    ((ScrollViewer)documentViewer.Content).Height = contentHeight;
                }
                catch
                {
                }
            }
            else
            {
                // Without the toolbar, the viewer takes the control's full height.
                documentViewer.Height = e.NewSize.Height;
            }
        }

        /// <summary>
        /// Helper that all three change callbacks use to write the resulting value back to the
        /// property.
        /// </summary>
        private static void SetPropertyValue(DependencyObject target, DependencyProperty property, object value)
        {
            target.SetValue(property, value);
        }

        /// <summary>
        /// Chooses the static flag by comparing the new value's text with a decoded string, then
        /// writes the flag back to the property.
        /// </summary>
        private static void OnShowToolbarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue.ToString() == DocumentToolbar.DecodeString("", 15))
            {
                showToolbar = false;
            }
            else
            {
                showToolbar = true;
            }
            SetPropertyValue(d, e.Property, showToolbar);
        }

        /// <summary>
        /// Maps the new value's text to a ScrollBarVisibility by comparing it with decoded strings;
        /// if nothing matches, the earlier static value is kept and written back.
        /// </summary>
        private static void OnHorizontalScrollBarVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string value = e.NewValue.ToString();
            if (value != null)
            {
                if (value == DocumentToolbar.DecodeString("", 17))
                {
                    horizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else if (value == DocumentToolbar.DecodeString("", 17))
                {
                    horizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
                else if (value == DocumentToolbar.DecodeString("", 17))
                {
                    horizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
                else if (value == DocumentToolbar.DecodeString("", 17))
                {
                    horizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
            }
            SetPropertyValue(d, e.Property, horizontalScrollBarVisibility);
        }

        /// <summary>
        /// Same mapping for the vertical bar, stored in its own static field.
        /// </summary>
        private static void OnVerticalScrollBarVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string value = e.NewValue.ToString();
            if (value != null)
            {
                if (value == DocumentToolbar.DecodeString("", 9))
                {
                    verticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else if (value == DocumentToolbar.DecodeString("", 9))
                {
                    verticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
                else if (value == DocumentToolbar.DecodeString("", 9))
                {
                    verticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                }
                else if (value == DocumentToolbar.DecodeString("", 9))
                {
                    verticalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
            }
            SetPropertyValue(d, e.Property, verticalScrollBarVisibility);
        }

        /// <summary>
        /// Does nothing, rather than throwing, when there is no viewer or no stream.
        /// </summary>
        public void SaveToFile(Stream stream)
        {
            if (documentViewer != null && stream != null)
            {
                documentViewer.SaveToFile(stream);
            }
        }

        public void Print()
        {
        }

        /// <summary>
        /// Closes through the viewer only when one exists; no event is raised here.
        /// </summary>
        public void CloseDocument()
        {
            if (documentViewer != null)
            {
                documentViewer.CloseDocument();
            }
        }
    }
}
