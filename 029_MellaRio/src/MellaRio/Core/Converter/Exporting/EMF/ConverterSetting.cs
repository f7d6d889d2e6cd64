// Class held by no folder: the settings a workbook hands to its image, print and page converters, written from the
// members the converters read and the callers set (resolution, image format and quality, paging, fitting a sheet
// to one page, and what to draw).
using System.Drawing.Imaging;
using System.Drawing.Printing;

namespace MellaRio.Core.Converter.Exporting.EMF
{
    public class ConverterSetting
    {
        public int XDpi { get; set; } = 96;

        public int YDpi { get; set; } = 96;

        public ImageFormat ImageFormat { get; set; } = ImageFormat.Png;

        public int JPEGQuality { get; set; } = 100;

        public bool IsPaginated { get; set; }

        public bool SheetFitToPage { get; set; }

        public bool IsRegionClip { get; set; }

        public bool BlackAndWhite { get; set; }

        public bool ResampleAtDpi { get; set; }

        public bool IncludeBehindSheetObjects { get; set; } = true;

        public bool IsReCalculateOnConvert { get; set; }

        public bool UseMetafile { get; set; }

        public bool ConvertToProfessional { get; set; }

        public bool UseStandardPrintController { get; set; }

        public bool ImageWysiwyg { get; set; }

        public bool ClearCacheOnConverted { get; set; }

        public PrintPageEventHandler PrintPageEventHandler { get; set; }

        // the output the conversion is for (PDF, XPS, a bitmap, TIFF, ...), set by the workbook before it converts
        internal BuiltinFormat SaveFormat { get; set; }

        // the format charts on the pages are drawn in (EMF, as the page renderer's own default)
        internal ImageFormat ChartImageType { get; set; } = ImageFormat.Emf;

        // whether the sheets' rows are fitted to their cells again before the pages are laid out
        internal bool IsCellAutoFit { get; set; }

        // which pages are kept: every page (Default, 0), pages with text or a drawn style (IgnoreBlank), pages with
        // text only (IgnoreStyle); otherwise a page is kept when a shape overlaps it (the page layout builder's filter)
        internal PrintingPageType PrintingPage { get; set; }
    }
}
