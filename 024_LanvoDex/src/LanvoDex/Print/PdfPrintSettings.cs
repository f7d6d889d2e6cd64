using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LanvoDex.Print
{
    /// <summary>
    /// Represents a container for pdf printing parameter.
    /// </summary>
    public class PdfPrintSettings : IDisposable
    {
        #region Fields
        PrintDocument printDocument;
        PdfPageLayoutMode pageLayoutMode;
        SinglePageLayout singlePageLayout;
        MultiPageLayoutOptions multiPageLayout;
        SplitPageLayoutOptions splitPageLayout;
        int[] pages;

        PdfPaperSettingsEventHandler paperSettingsHandler;
        PrintEventHandler beginPrintHandler;
        PrintEventHandler endPrintHandler;
        PrintPageEventHandler printPageHandler;
        QueryPageSettingsEventHandler queryPageSettingsHandler;
        #endregion

        #region Properties
        /// <summary>
        /// Get the System.Drawing.Printing.PrintDocument for printing.
        /// </summary>
        internal PrintDocument PrintDocument
        {
            get { return printDocument; }
        }
        /// <summary>
        /// Gets or sets the printer name.
        /// </summary>
        public String PrinterName
        {
            get { return printDocument.PrinterSettings.PrinterName; }
            set { printDocument.PrinterSettings.PrinterName = value; }
        }
        /// <summary>
        /// Gets or sets the document name to display while printing the document.
        /// </summary>
        public String DocumentName
        {
            get { return printDocument.DocumentName; }
            set { printDocument.DocumentName = value; }
        }
        /// <summary>
        /// Gets or sets the paper sizes that are associated with the document being printed.
        /// </summary>
        public PaperSize PaperSize
        {
            get { return printDocument.DefaultPageSettings.PaperSize; }
            set { printDocument.DefaultPageSettings.PaperSize = value; }
        }
        /// <summary>
        /// Gets or sets the number of copies of the document to print.
        /// </summary>
        public short Copies
        {
            get { return printDocument.PrinterSettings.Copies; }
            set { printDocument.PrinterSettings.Copies = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the document is to be printed in color.
        /// </summary>
        public bool Color
        {
            get { return printDocument.DefaultPageSettings.Color; }
            set { printDocument.DefaultPageSettings.Color = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the printed document is collated.
        /// </summary>
        public bool Collate
        {
            get { return printDocument.PrinterSettings.Collate; }
            set { printDocument.PrinterSettings.Collate = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether pages should be oriented in landscape mode.
        /// </summary>
        public bool Landscape
        {
            get { return printDocument.DefaultPageSettings.Landscape; }
            set { printDocument.DefaultPageSettings.Landscape = value; }
        }
        /// <summary>
        /// Gets or sets the print controller used to print a document.
        /// </summary>
        public PrintController PrintController
        {
            get
            {
                return printDocument.PrintController;
            }
            set
            {
                printDocument.PrintController = value;
            }
        }

        public bool CanDuplex
        {
            get { return printDocument.PrinterSettings.CanDuplex; }
        }
        
        /// <summary>
        /// Get or sets a value that specifies the kind of duplex printing <see cref="System.Drawing.Printing.Duplex"/> to use.
        /// </summary>
        public Duplex Duplex
        {
            get
            {
                return printDocument.PrinterSettings.Duplex;
            }
            set
            {
                printDocument.PrinterSettings.Duplex = value;
            }
        }
       
        /// <summary>
        /// Gets the starting page to print if the <see cref="LanvoDex.Print.PdfPrintSettings.SelectPageRange(int, int)"/> method specified
        /// that a print range was selected and if the <see cref="LanvoDex.Print.PdfPrintSettings.SelectSomePages(Int32[])"/> method specified
        /// that some pages were selected; otherwise, this property returns 0.
        /// </summary>
        public int PrintFromPage
        {
            get 
            {
                if (pages == null || pages.Length == 0)
                    return 0;

                return pages[0];
            }
        }
        /// <summary>
        /// Gets the ending page to print if the <see cref="LanvoDex.Print.PdfPrintSettings.SelectPageRange(int, int)"/> method specified
        /// that a print range was selected and if the <see cref="LanvoDex.Print.PdfPrintSettings.SelectSomePages(Int32[])"/> method specified
        /// that some pages were selected; otherwise, this property returns 0.
        /// </summary>
        public int PrintToPage
        {
            get 
            {
                if (pages == null || pages.Length == 0)
                    return 0;

                return pages[pages.Length-1];
            }
        }
        /// <summary>
        /// Gets the pages to be printed in respect to the filter.
        /// </summary>
        public int[] PrintPages
        {
            get { return pages; }
        }

        /// <summary>
        /// Gets the selected page layout.
        /// </summary>
        internal PdfPageLayoutMode PageLayoutMode
        {
            get { return pageLayoutMode; }
        }
        /// <summary>
        /// Gets the selected single page layout.
        /// </summary>
        internal SinglePageLayout SinglePageLayout
        {
            get { return singlePageLayout; }
        }
        /// <summary>
        /// Gets the selected multi page layout.
        /// </summary>
        internal MultiPageLayoutOptions MultiPageLayout
        {
            get { return multiPageLayout; }
        }
        /// <summary>
        /// Gets the selected split page layout.
        /// </summary>
        internal SplitPageLayoutOptions SplitPageLayout
        {
            get { return splitPageLayout; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs before a page is printed.
        /// </summary>
        public event PdfPaperSettingsEventHandler PaperSettings
        {
            add
            {
                PdfPaperSettingsEventHandler handler;
                PdfPaperSettingsEventHandler assumed;

                do
                {
                    handler = paperSettingsHandler;
                    assumed = handler;
                    PdfPaperSettingsEventHandler added = (PdfPaperSettingsEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref paperSettingsHandler, added, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                PdfPaperSettingsEventHandler handler;
                PdfPaperSettingsEventHandler assumed;

                do
                {
                    handler = paperSettingsHandler;
                    assumed = handler;
                    PdfPaperSettingsEventHandler removed = (PdfPaperSettingsEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref paperSettingsHandler, removed, assumed);
                }
                while (handler != assumed);
            }
        }

        internal void OnPaperSettings(Object sender, PdfPaperSettingsEventArgs e)
        {
            if (paperSettingsHandler != null)
                paperSettingsHandler(sender, e);
        }
        
        /// <summary>
        /// Occurs when the doc is printed.
        /// </summary>
        public event PrintEventHandler BeginPrint
        {
            add
            {
                PrintEventHandler handler;
                PrintEventHandler assumed;

                do
                {
                    handler = beginPrintHandler;
                    assumed = handler;
                    PrintEventHandler added = (PrintEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref beginPrintHandler, added, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                PrintEventHandler handler;
                PrintEventHandler assumed;

                do
                {
                    handler = beginPrintHandler;
                    assumed = handler;
                    PrintEventHandler removed = (PrintEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref beginPrintHandler, removed, assumed);
                }
                while (handler != assumed);
            }
        }

        internal void OnBeginPrint(Object sender, PrintEventArgs e)
        {
            if (beginPrintHandler != null)
                beginPrintHandler(sender, e);
        }

        /// <summary>
        /// Occurs when the last page of the doc has been printed.
        /// </summary>
        public event PrintEventHandler EndPrint
        {
            add
            {
                PrintEventHandler handler;
                PrintEventHandler assumed;

                do
                {
                    handler = endPrintHandler;
                    assumed = handler;
                    PrintEventHandler added = (PrintEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref endPrintHandler, added, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                PrintEventHandler handler;
                PrintEventHandler assumed;

                do
                {
                    handler = endPrintHandler;
                    assumed = handler;
                    PrintEventHandler removed = (PrintEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref endPrintHandler, removed, assumed);
                }
                while (handler != assumed);
            }
        }

        internal void OnEndPrint(Object sender, PrintEventArgs e)
        {
            if (endPrintHandler != null)
                endPrintHandler(sender, e);
        }

        /// <summary>
        /// Occurs when a doc should be printed.
        /// </summary>
        public event PrintPageEventHandler PrintPage
        {
            add
            {
                PrintPageEventHandler handler;
                PrintPageEventHandler assumed;

                do
                {
                    handler = printPageHandler;
                    assumed = handler;
                    PrintPageEventHandler added = (PrintPageEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref printPageHandler, added, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                PrintPageEventHandler handler;
                PrintPageEventHandler assumed;

                do
                {
                    handler = printPageHandler;
                    assumed = handler;
                    PrintPageEventHandler removed = (PrintPageEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref printPageHandler, removed, assumed);
                }
                while (handler != assumed);
            }
        }

        internal void OnPrintPage(Object sender, PrintPageEventArgs e)
        {
            if (printPageHandler != null)
                printPageHandler(sender, e);
        }

        /// <summary>
        /// Occurs before a page is printed.
        /// </summary>
        public event QueryPageSettingsEventHandler QueryPageSettings
        {
            add
            {
                QueryPageSettingsEventHandler handler;
                QueryPageSettingsEventHandler assumed;

                do
                {
                    handler = queryPageSettingsHandler;
                    assumed = handler;
                    QueryPageSettingsEventHandler added = (QueryPageSettingsEventHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref queryPageSettingsHandler, added, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                QueryPageSettingsEventHandler handler;
                QueryPageSettingsEventHandler assumed;

                do
                {
                    handler = queryPageSettingsHandler;
                    assumed = handler;
                    QueryPageSettingsEventHandler removed = (QueryPageSettingsEventHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref queryPageSettingsHandler, removed, assumed);
                }
                while (handler != assumed);
            }
        }

        internal void OnQueryPageSettings(Object sender, QueryPageSettingsEventArgs e)
        {
            if (queryPageSettingsHandler != null)
                queryPageSettingsHandler(sender, e);
        }

        #endregion
        
        #region Constructors
        internal PdfPrintSettings()
        {
            printDocument = new PrintDocument();

            //Set the margins to zero.
            printDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

            // Set the default values
            this.pageLayoutMode = PdfPageLayoutMode.SinglePage;
            this.singlePageLayout = new SinglePageLayout();
            this.multiPageLayout = new MultiPageLayoutOptions();
            this.splitPageLayout = new SplitPageLayoutOptions();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Specify that only pages from the page range, includes the specified first page and last page, of the pdf docs are printed.
        /// </summary>
        /// <param name="fromPage">The first page to print.</param>
        /// <param name="toPage">The last page to print.</param>
        public void SelectPageRange(int fromPage, int toPage)
        {
            if (fromPage < 1)
                throw new ArgumentOutOfRangeException("fromPage");
            if (toPage < 1)
                throw new ArgumentOutOfRangeException("toPage");
            if (fromPage > toPage)
                throw new ArgumentOutOfRangeException("fromPage");

            this.pages = new Int32[toPage - fromPage + 1];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = fromPage + i;
            }
        }
        /// <summary>
        /// Specify that only some pages of the pdf docs are printed.
        /// </summary>
        /// <param name="pages">An array of page numbers to print.</param>
        public void SelectSomePages(int[] pages)
        {
            this.pages = pages;
        }
        
        /// <summary>
        /// Specify to use the single page layout.
        /// </summary>
        public void SelectSinglePageLayout()
        {
            SelectSinglePageLayout(PdfSinglePageScalingMode.FitSize, true, 100f);
        }
        /// <summary>
        /// Specify to use the single page layout with the specified scaling mode.
        /// </summary>
        /// <param name="pageScalingMode"></param>
        public void SelectSinglePageLayout(PdfSinglePageScalingMode pageScalingMode)
        {
            SelectSinglePageLayout(pageScalingMode, true, 100f);
        }
        /// <summary>
        /// Specify to use the single page layout with the specified scaling mode and whether or not auto-detect the portrait or landscape.
        /// </summary>
        /// <param name="pageScalingMode"></param>
        /// <param name="autoPortraitOrLandscape"></param>
        public void SelectSinglePageLayout(PdfSinglePageScalingMode pageScalingMode, bool autoPortraitOrLandscape)
        {
            SelectSinglePageLayout(pageScalingMode, autoPortraitOrLandscape, 100f);
        }
        /// <summary>
        /// Specify to use the single page layout with the specified scaling mode, whether or not auto-detect the portrait or landscape and custom scaling percent.
        /// </summary>
        /// <param name="pageScalingMode"></param>
        /// <param name="autoPortraitOrLandscape"></param>
        /// <param name="customScaling"></param>
        public void SelectSinglePageLayout(PdfSinglePageScalingMode pageScalingMode, bool autoPortraitOrLandscape, float customScaling)
        {
            this.pageLayoutMode = PdfPageLayoutMode.SinglePage;
            this.singlePageLayout.PageScalingMode = pageScalingMode;
            this.singlePageLayout.AutoPortraitOrLandscape = autoPortraitOrLandscape;
            this.singlePageLayout.CustomScaling = customScaling;
        }

        /// <summary>
        /// Specify to use the multi page layout.
        /// </summary>
        public void SelectMultiPageLayout()
        {
            SelectMultiPageLayout(2, 2, false, PdfMultiPageOrder.Horizontal);
        }
        /// <summary>
        /// Specify to use the multi page layout and with the specified number of pages per column.
        /// </summary>
        /// <param name="rows"></param>
        public void SelectMultiPageLayout(Int32 rows)
        {
            SelectMultiPageLayout(rows, 2, false, PdfMultiPageOrder.Horizontal);
        }
        /// <summary>
        /// Specify to use the multi page layout with the specified number of pages per column and the pages per row.
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        public void SelectMultiPageLayout(Int32 rows, Int32 columns)
        {
            SelectMultiPageLayout(rows, columns, false, PdfMultiPageOrder.Horizontal);
        }
        /// <summary>
        /// Specify to use the multi page layout with the specified number of pages per column and the pages per row
        /// and whether or not displaying a border arount each printed page.
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <param name="hasPageBorder"></param>
        public void SelectMultiPageLayout(Int32 rows, Int32 columns, bool hasPageBorder)
        {
            SelectMultiPageLayout(rows, columns, hasPageBorder, PdfMultiPageOrder.Horizontal);
        }
        /// <summary>
        /// Specify to use the multi page layout with the specified number of pages per column and the pages per row
        /// and whether or not displaying a border arount each printed page and the page order.
        /// </summary>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <param name="hasPageBorder"></param>
        /// <param name="pageOrder"></param>
        public void SelectMultiPageLayout(Int32 rows, Int32 columns, bool hasPageBorder, PdfMultiPageOrder pageOrder)
        {
            this.pageLayoutMode = PdfPageLayoutMode.MultiPage;
            this.multiPageLayout.Rows = rows;
            this.multiPageLayout.Columns = columns;
            this.multiPageLayout.HasPageBorder = hasPageBorder;
            this.multiPageLayout.PageOrder = pageOrder;
        }

       /// <summary>
        /// Specify to use the split page layout.
       /// </summary>
        public void SelectSplitPageLayout()
        {
            this.pageLayoutMode = PdfPageLayoutMode.SplitPage;
        }

        /// <summary>
        /// Set the paper desired margins, in hundredths of an inch.
        /// </summary>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public void SetPaperMargins(Int32 top, Int32 bottom, Int32 left, Int32 right)
        {
            printDocument.DefaultPageSettings.Margins.Top = top;
            printDocument.DefaultPageSettings.Margins.Bottom = bottom;
            printDocument.DefaultPageSettings.Margins.Left = left;
            printDocument.DefaultPageSettings.Margins.Right = right;
        }

        /// <summary>
        /// Specify to print to file.
        /// </summary>
        /// <param name="fileName">The full path including filename of the output file.</param>
        public void PrintToFile(string fileName)
        {
            this.printDocument.PrinterSettings.PrintToFile = true;
            this.printDocument.PrinterSettings.PrintFileName = fileName;
        }
        #endregion

        #region IDisposable Members

        private bool disposed = false;

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed) 
            {
                if (disposing)
                {
                    if (printDocument != null)
                    {
                        this.printDocument.Dispose();
                    }
                }

                disposed = true;
            }
        }
        #endregion
    }
}
