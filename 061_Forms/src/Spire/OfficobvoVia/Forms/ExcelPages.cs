// The Excel page front of 061 held by no folder, written from its callers in DocumentViewer: InitializeForFileType gives
// the workbook a page handler (WorkbookEventHandler), LoadWorkbookPages asks it for its page count and pages
// (ExcelPageData: width and height), has it write each page's image to a stream and hands each page's data
// (ExcelDocumentData) back to it to raise the handler; ShowExcelPage reads that data. Written over MellaRio's public
// front: a page is a worksheet, drawn by Worksheet.ToImage over its used range (MellaRio's paged sheet export is not
// public). MellaRio's public Workbook holds no licence, so the licence the viewer hands it is not kept.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Converter.Exporting.EMF;
using Spire.License;

namespace Spire.OfficobvoVia.Forms
{
    internal delegate void WorkbookEventHandler(object sender, ExcelDocumentData data);

    /// <summary>One page of a workbook: its width and height in pixels.</summary>
    internal class ExcelPageData
    {
        public double Width;
        public double Height;
    }

    /// <summary>One rendered page of a workbook: its index, all page sizes, its image, its areas, the page count and the pages.</summary>
    internal class ExcelDocumentData
    {
        private int index;
        private int count;
        private SizeF[] sizes;
        private Image image;
        private List<Dictionary<string, PageBoundsData>> bounds;
        private List<Dictionary<string, RectangleF>> regions;
        private List<ExcelPageData> pages;

        internal void SetIndex(int value) { index = value; }
        internal void SetSizes(SizeF[] value) { sizes = value; }
        internal void SetImage(Image value) { image = value; }
        internal void SetBounds(List<Dictionary<string, PageBoundsData>> value) { bounds = value; }
        internal void SetRegions(List<Dictionary<string, RectangleF>> value) { regions = value; }
        internal void SetPages(List<ExcelPageData> value) { pages = value; }
        internal void SetCount(int value) { count = value; }

        internal int GetIndex() { return index; }
        internal List<ExcelPageData> GetPages() { return pages; }
        internal Image GetImage() { return image; }
        internal SizeF[] GetSizes() { return sizes; }
        internal List<Dictionary<string, RectangleF>> GetRegions() { return regions; }
    }

    internal static class WorkbookCalls
    {
        private static readonly ConditionalWeakTable<Workbook, List<WorkbookEventHandler>> handlers = new ConditionalWeakTable<Workbook, List<WorkbookEventHandler>>();

        /// <summary>Adds a handler called for each page the viewer hands back (RaisePageLoaded).</summary>
        internal static void AddPageHandler(this Workbook workbook, WorkbookEventHandler handler)
        {
            handlers.GetOrCreateValue(workbook).Add(handler);
        }

        /// <summary>Calls the workbook's page handlers with a rendered page.</summary>
        internal static void RaisePageLoaded(this Workbook workbook, ExcelDocumentData data)
        {
            foreach (WorkbookEventHandler handler in handlers.GetOrCreateValue(workbook).ToArray())
                handler(workbook, data);
        }

        /// <summary>The number of pages: one a worksheet.</summary>
        internal static int GetPageCount(this Workbook workbook)
        {
            return workbook.Worksheets.Count;
        }

        /// <summary>The pages, each worksheet drawn over its used range.</summary>
        internal static List<ExcelPageData> GetPages(this Workbook workbook)
        {
            List<ExcelPageData> pages = new List<ExcelPageData>();
            foreach (Worksheet sheet in workbook.Worksheets)
            {
                ExcelPageData page = new ExcelPageData();
                using (Image image = sheet.ToImage(0, 0, 0, 0))
                {
                    page.Width = image.Width;
                    page.Height = image.Height;
                }
                pages.Add(page);
            }
            return pages;
        }

        /// <summary>Writes the image of the page at index to the stream (PNG) and rewinds the stream.</summary>
        internal static void SavePageImage(this Workbook workbook, int index, Stream stream, ConverterSetting setting)
        {
            workbook.ConverterSetting = setting;
            workbook.Worksheets[index].ToImage(0, 0, 0, 0).Save(stream, ImageFormat.Png);
            stream.Position = 0;
        }

        /// <summary>MellaRio's public workbook has no licence entry point: the licence is not kept.</summary>
        internal static void __n5feceb66ffc86f38d952786c(this Workbook workbook, InternalLicense license)
        {
        }
    }
}
