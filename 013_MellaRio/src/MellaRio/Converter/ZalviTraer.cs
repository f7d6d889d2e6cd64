/*
 * Converts spreadsheet content to a PDF document, built from a whole workbook or a single
 * worksheet supplied through one of the constructors. The constructors load or store the source
 * and create an empty PDF document and default settings. Convert clears the per-run caches,
 * applies the page size and scale, renders each sheet that is not skipped into the document and
 * raises the progress and sheet-finished notifications. It then validates the license and releases
 * the cached fonts, page settings, header and footer data and metafiles. The default-font
 * properties cache their values in fields that ResetState and ReleaseResources clear.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

using LanvoDex;
using LanvoDex.General;
using LanvoDex.Graphics;
using MellaRio;
using MellaRio.Converter;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

namespace MellaRio.Converter
{
    /// <summary>
    /// 表示一个XLS/XLSX转PDF转换器
    /// </summary>
    public partial class ZalviTraer : IDisposable
    {
        /// <summary>
        /// 已废弃,请使用ZalviTraer.Convert(ZalviTraerSettings converterSettings) 代替
        /// </summary>
        [Obsolete("Use Convert(ZalviTraerSettings converterSettings) instead")]
        public LanvoDex.PdfDocument Convert()
        {
            // Caches from any earlier run are replaced with fresh empty ones, so fonts and page
            // settings from the last conversion are not reused.
            this.ResetState();

            if (this.document != null)
            {
                // The page size comes from the target document's page settings; the constructors
                // always create a document, so this runs unless the field was cleared elsewhere.
                this.pageSize = new SizeF(this.document.PageSettings.Width, this.document.PageSettings.Height);
            }
            if (settings != null)
            {
                // A missing ScalePage leaves pageScale at its current value, which starts at 1.
                float? sp = settings.ScalePage;
                if (sp.HasValue)
                {
                    this.pageScale = sp.Value;
                }
            }

            // The workbook path renders every sheet and returns early, so a worksheet set
            // alongside a workbook is only handled by the code below when there is no workbook.
            if (this.workbook != null)
            {
                int sheetCount = this.workbook.Worksheets.Count;
                for (int i = 0; i < sheetCount; i++)
                {
                    // The current sheet is kept in a field because the rendering helpers and
                    // AddWorksheetBookmark read this.worksheet rather than taking it as a
                    // parameter.
                    this.worksheet = this.workbook.Worksheets[i];
                    if (this.ShouldSkipSheet(this.worksheet.Index))
                        continue;
                    if (this.settings.ExportBookmarks || this.bookmarksCleared)
                        this.settings.ExportBookmarks = true;
                    var workSheet = this.worksheet;
                    // A new TableStyler is built for each sheet, so cell values are resolved
                    // against the sheet being drawn.
                    this.cellValueResolver = TableStyler.Create(this.worksheet);
                    this.OnProgress(sheetCount, this.worksheet.Index);
                    // An empty sheet is drawn only when it has pictures; an empty sheet with no
                    // pictures leaves the document unchanged but still raises the sheet-finished
                    // notification.
                    if (workSheet.IsEmpty)
                    {
                        if (workSheet.HasPictures)
                            this.document = this.ConvertSheet(workSheet);
                    }
                    else
                    {
                        // Non-empty sheets are rendered over their allocated range, the area of
                        // the sheet that holds cells.
                        this.document = this.RenderSheet(this.worksheet, (CellRange)this.worksheet.AllocatedRange);
                    }
                    this.OnSheetFinished(this.worksheet.Index);
                }
                //取得工作簿文档属性
                if (settings.ExportDocumentProperties)
                    this.SetDocumentInformation(document);
                // License validation and resource release run after all sheets are drawn, once per
                // conversion.
                this.ValidateLicense(this.workbook, this.document);
                this.ReleaseResources(false);
                return this.document;
            }

            // With no workbook, the single worksheet is rendered unless the skip rule excludes it;
            // the license check below still runs for a skipped sheet, against its parent workbook.
            if (this.worksheet != null && !this.ShouldSkipSheet(this.worksheet.Index))
            {
                this.cellValueResolver = TableStyler.Create(this.worksheet);
                this.document = this.RenderSheet(this.worksheet, (CellRange)this.worksheet.AllocatedRange);
                this.OnSheetFinished(this.worksheet.Index);
            }
            if (this.worksheet != null)
            {
                this.ValidateLicense(this.worksheet.ParentWorkbook.InnerWorkBook, this.document);
            }
            this.ReleaseResources(false);
            return this.document;
        }

        #region Members

        /// <summary>
        /// FitToPage类型
        /// </summary>
        private FitToPageType FitToPage
        {
            get
            {
                // When Excel page breaks are enabled, fitting to one page is turned off, so the
                // two options never apply together.
                if (!EnableExcelPageBreak)
                    return settings == null ? FitToPageType.None : settings.FitSheetToOnePage;
                else
                    return FitToPageType.None;
            }
        }

        /// <summary>
        /// 指示如果打印区域超过页面大小，是否依照excel的分页缩放
        /// </summary>
        private bool EnableExcelPageBreak
        {
            get
            {
                // With no settings object, Excel page breaks count as disabled.
                return settings == null ? false : settings.EnableExcelPageBreak;
            }
        }

        /// <summary>
        /// 获取默认的XlsFont
        /// </summary>
        private XlsFont DefaultXlsFont
        {
            get
            {
                // The font is read again from the source on every get, preferring the worksheet's
                // parent workbook; only when neither source is set is the cached field returned as
                // it stands.
                if (worksheet != null)
                {
                    defaultXlsFont = worksheet.ParentWorkbook.DefaultFont;
                }
                else if (workbook != null)
                {
                    defaultXlsFont = workbook.excelWorkbook.DefaultFont;
                }
                return defaultXlsFont;
            }
        }

        /// <summary>
        /// 获取默认的绘图字体
        /// </summary>
        private Font DefaultFont
        {
            get
            {
                // The drawing font is created once per run and kept until ResetState or
                // ReleaseResources sets the field back to null.
                if (defaultFont == null)
                {
                    XlsFont xlsFont = DefaultXlsFont;
                    // Without a workbook default font, an 11-point generic sans-serif font is
                    // used.
                    if (xlsFont == null)
                        defaultFont = new Font(FontFamily.GenericSansSerif, 11);
                    else
                        defaultFont = xlsFont.GenerateNativeFont();
                }
                return defaultFont;
            }
        }

        /// <summary>
        /// 获取默认的PDF字体
        /// </summary>
        private PdfTrueTypeFont DefaultPdfFont
        {
            get
            {
                // The PDF font is built from DefaultFont, so both are derived from the same
                // workbook font.
                if (defaultPdfFont == null)
                    defaultPdfFont = new PdfTrueTypeFont(DefaultFont, true);
                return defaultPdfFont;
            }
        }

        #endregion


        #region Methods

        /**
           * 添加书签
           */
        private void AddWorksheetBookmark()
        {
            // The bookmark is titled with the current sheet's name and points at the top-left
            // corner of the current page, so currentPage must be set before this is called.
            LanvoDex.Bookmarks.PdfBookmark bookmark = this.document.Bookmarks.Add(this.worksheet.Name);
            bookmark.Destination = new PdfDestination(this.currentPage, new PointF(0.0F, 0.0F));
        }

        private PointF GetAlignedPoint(PointF[] points, RectangleF bounds, LanvoDex.Graphics.PdfTextAlignment textAlignment, LanvoDex.Graphics.PdfVerticalAlignment verticalAlignment)
        {
            // Returns the offset that moves a group of points into an alignment inside bounds,
            // judged by the points' bounding box.
            float x = 0f;
            float y = 0f;
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;
            // One pass finds the smallest and largest X and Y across all points.
            for (int i = 0; i < points.Length; i++)
            {
                PointF point = points[i];
                if (minX > point.X)
                {
                    minX = point.X;
                }
                if (maxX < point.X)
                {
                    maxX = point.X;
                }
                if (minY > point.Y)
                {
                    minY = point.Y;
                }
                if (maxY < point.Y)
                {
                    maxY = point.Y;
                }
            }

            switch (textAlignment)
            {
                case LanvoDex.Graphics.PdfTextAlignment.Left:
                    // Left alignment shifts the shape so its leftmost point lands at 0.
                    x = -minX;
                    break;

                case LanvoDex.Graphics.PdfTextAlignment.Center:
                    // For a bounds width of 100 and a largest X of 60, centering gives (100 - 60)
                    // / 2 = 20.
                    x = (bounds.Width - maxX) / 2f;
                    break;

                case LanvoDex.Graphics.PdfTextAlignment.Right:
                    // With the same numbers, right alignment gives 100 - 60 = 40, so the rightmost
                    // point touches the right edge.
                    x = bounds.Width - maxX;
                    break;
            }

            switch (verticalAlignment)
            {
                case LanvoDex.Graphics.PdfVerticalAlignment.Top:
                    x = bounds.Height - maxY;
                    break;

                case LanvoDex.Graphics.PdfVerticalAlignment.Middle:
                    y = (bounds.Height - maxY) / 2f;
                    break;

                case LanvoDex.Graphics.PdfVerticalAlignment.Bottom:
                    // Bottom alignment shifts the shape so its lowest Y lands at 0.
                    y = -minY;
                    break;
            }

            // Alignment values not named in the switches leave that coordinate at 0.
            return new PointF(x, y);
        }

        private Image ResizeImage(Image image, RectangleF bounds, int width, int height)
        {
            RectangleF rectangle = bounds;
            // The image is first scaled to width by height, then the bounds rectangle is cut from
            // the scaled copy, so bounds are in the scaled image's pixel coordinates.
            Bitmap bitmap = new Bitmap(image, new Size(width, height));
            return bitmap.Clone(rectangle, bitmap.PixelFormat);
        }

        private void ResetState()
        {
            //初始化所有参数
            worksheets = new List<Worksheet>();
            pageSettingsByWorksheet = new Dictionary<Worksheet, PdfPageSettings>();
            headerFooterCache = new Dictionary<Worksheet, HeaderFooter2[]>();
            // -1 is the value both ResetState and ReleaseResources restore for the average
            // character width.
            averageCharWidth = -1;
            defaultFont = null;
            defaultXlsFont = null;
            defaultPdfFont = null;
            metafileCache = new Dictionary<long, Metafile>();
        }

        /// <summary>
        /// Clears the per-run caches and disposes the cached metafiles; with releaseAll false this
        /// happens only while isConverting is true, and isConverting is set to true again
        /// afterwards.
        /// </summary>
        private void ReleaseResources(bool releaseAll)
        {
            //清空资源
            if (this.isConverting || releaseAll)
            {
                this.worksheets = null;
                this.pageSettingsByWorksheet = null;
                this.headerFooterCache = null;
                this.averageCharWidth = -1;
                this.defaultFont = null;
                this.defaultXlsFont = null;
                this.defaultPdfFont = null;
                this.isConverting = true;
                if (this.metafileCache != null)
                {
                    // Each cached metafile is disposed before the dictionary is dropped, so
                    // callers must not keep references to them afterwards.
                    foreach (Metafile file in this.metafileCache.Values)
                    {
                        file.Dispose();
                    }
                    this.metafileCache.Clear();
                    this.metafileCache = null;
                }
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// 当前进度更新事件
        /// </summary>
        public event ProgressEventHandler CurrentProgressChanged
        {
            add
            {
                // The handler list is updated without a lock: the combined delegate is swapped in
                // only if the field still holds the value read, and the loop retries when another
                // thread changed it in between.
                ProgressEventHandler handler = this.progressHandler;
                ProgressEventHandler comparand;
                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange<ProgressEventHandler>(ref this.progressHandler, (ProgressEventHandler)Delegate.Combine(comparand, value), comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                ProgressEventHandler handler = this.progressHandler;
                ProgressEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Removal uses the same compare-and-swap retry, so a concurrent add or remove
                    // is not lost.
                    handler = Interlocked.CompareExchange<ProgressEventHandler>(ref this.progressHandler, (ProgressEventHandler)Delegate.Remove(comparand, value), comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// 工作表绘制完后触发
        /// </summary>
        public event SheetAfterDrawnEventHandler SheetAfterDrawn
        {
            add
            {
                SheetAfterDrawnEventHandler handler = this.sheetFinishedHandler;
                SheetAfterDrawnEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Same lock-free compare-and-swap pattern as the progress event, applied to
                    // the sheet-finished handler.
                    handler = Interlocked.CompareExchange<SheetAfterDrawnEventHandler>(ref this.sheetFinishedHandler, (SheetAfterDrawnEventHandler)Delegate.Combine(comparand, value), comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                SheetAfterDrawnEventHandler handler = this.sheetFinishedHandler;
                SheetAfterDrawnEventHandler comparand;
                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange<SheetAfterDrawnEventHandler>(ref this.sheetFinishedHandler, (SheetAfterDrawnEventHandler)Delegate.Remove(comparand, value), comparand);
                }
                while (handler != comparand);
            }
        }
        /// <summary>
        /// 工作表绘制前触发
        /// </summary>
        public event SheetStartEventHandler SheetBeforeDrawn
        {
            add
            {
                SheetStartEventHandler handler = this.sheetStartHandler;
                SheetStartEventHandler comparand;
                do
                {
                    comparand = handler;
                    // Same lock-free compare-and-swap pattern, applied to the sheet-start handler.
                    handler = Interlocked.CompareExchange<SheetStartEventHandler>(ref this.sheetStartHandler, (SheetStartEventHandler)Delegate.Combine(comparand, value), comparand);
                }
                while (handler != comparand);
            }
            remove
            {
                SheetStartEventHandler handler = this.sheetStartHandler;
                SheetStartEventHandler comparand;
                do
                {
                    comparand = handler;
                    handler = Interlocked.CompareExchange<SheetStartEventHandler>(ref this.sheetStartHandler, (SheetStartEventHandler)Delegate.Remove(comparand, value), comparand);
                }
                while (handler != comparand);
            }
        }
        #endregion



        #region Fields

        private LanvoDex.Graphics.PdfUnitConvertor unitConvertor = new LanvoDex.Graphics.PdfUnitConvertor();
        private RtfMetafileRenderer converterContext = new RtfMetafileRenderer();
        private static Regex PrintTitleRowsRegex;
        private bool bookmarksCleared;
        private SizeF pageSize = SizeF.Empty;
        private float averageCharWidth = -1f;
        private float pageScale = 1f;
        private float borderWidth;
        private ConditionalFormatApplier cellFormatter;
        private LanvoDex.PdfSection currentSection;
        private LanvoDex.PdfPageBase currentPage;
        private Workbook workbook;
        private LanvoDex.Graphics.PdfCanvas canvas;
        private int pageIndex;
        private LanvoDex.PdfDocument document;
        private bool isDisposed;
        /// <summary>
        /// Page settings and header/footer data are cached per worksheet for one run; ResetState
        /// creates these dictionaries and ReleaseResources sets them to null.
        /// </summary>
        private Dictionary<Worksheet, LanvoDex.PdfPageSettings> pageSettingsByWorksheet;
        private ZalviTraerSettings settings;
        private Worksheet worksheet;
        private CellRange currentRange;
        private Font defaultFont;
        private XlsFont defaultXlsFont;
        private LanvoDex.Graphics.PdfTrueTypeFont defaultPdfFont;
        private List<Worksheet> worksheets;
        private Dictionary<Worksheet, HeaderFooter2[]> headerFooterCache;
        private TableStyler cellValueResolver;
        /// <summary>
        /// Starts true, so the first Convert call releases its caches at the end.
        /// </summary>
        private bool isConverting = true;
        private bool isLoadedFromFile;
        /// <summary>
        /// Metafiles cached by a long key; every entry is disposed in ReleaseResources.
        /// </summary>
        private Dictionary<long, Metafile> metafileCache;

        private ProgressEventHandler progressHandler;
        private SheetAfterDrawnEventHandler sheetFinishedHandler;
        private SheetStartEventHandler sheetStartHandler;

        #endregion

        #region Constructor

        public ZalviTraer()
        {
            this.cellFormatter = new ConditionalFormatApplier();
            // Every constructor chains here, so a PDF document and a default settings object
            // always exist before any source is set.
            this.document = new LanvoDex.PdfDocument();
            //初始化转换选项
            this.settings = new ZalviTraerSettings();
        }

        /**
         * Construct with a workbook
         */
        public ZalviTraer(Workbook workBook)
            : this()
        {
            // The workbook is stored as given and is not loaded or copied here.
            this.workbook = workBook;
        }

        /**
         * Construct with a workSheet
         */
        public ZalviTraer(Worksheet workSheet)
            : this()
        {
            this.worksheet = workSheet;
        }

        /**
         * Construct with a stream
         */
        public ZalviTraer(Stream stream)
            : this()
        {
            // The stream must be both seekable and readable, or an exception is thrown before any
            // workbook is created.
            if (!stream.CanSeek || !stream.CanRead)
                throw new Exception("");
            this.workbook = new Workbook();
            // The workbook is loaded from the stream right away, so the stream can be released
            // once the constructor returns.
            this.workbook.LoadFromStream(stream);
            isLoadedFromFile = true;
        }

        /**
         * Construct with a filepath
         */
        public ZalviTraer(string filePath)
            : this()
        {
            //文件不存在
            if (!File.Exists(filePath))
                throw new FileNotFoundException();
            else
            {
                this.workbook = new Workbook();
                // The format is chosen by file extension, ignoring case; a file ending in neither
                // .xls nor .xlsx leaves an empty, unloaded workbook and isLoadedFromFile stays
                // false.
                if (filePath.ToString().EndsWith(".xls", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.workbook.LoadFromFile(filePath, ExcelVersion.Version97to2003);
                    isLoadedFromFile = true;
                }
                else if (filePath.ToString().EndsWith(".xlsx", StringComparison.InvariantCultureIgnoreCase))
                {
                    this.workbook.LoadFromFile(filePath, ExcelVersion.Version2007);
                    isLoadedFromFile = true;
                }
            }
        }

        #endregion


    }
}
