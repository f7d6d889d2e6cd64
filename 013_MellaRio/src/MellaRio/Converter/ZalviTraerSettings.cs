/*
 * Holds the options a caller passes to the workbook-to-PDF conversion. These cover grid line
 * visibility, font embedding, bookmark and document property export, a template PDF, fit-to-page
 * mode and page break handling, plus two internal values for page setup use and scaling. It is a
 * plain property bag with no validation, and each property reads and writes one backing field.
 */
using System;
using LanvoDex;

namespace MellaRio.Converter
{
    public class ZalviTraerSettings
    {
        #region Fields

        /// <summary>
        /// On a plain new instance this is Auto, the enum's first member; Default switches it to
        /// Invisible.
        /// </summary>
        private GridLinesDisplayStyle _displayGridLines;

        /// <summary>
        /// False on a plain new instance but true on the instance from Default.
        /// </summary>
        private bool _embedFonts = false;

        private bool _exportBookmarks = true;

        private bool _writeDocumentProperties = true;

        /// <summary>
        /// Each settings object creates its own template document, so TemplateDocument is not null
        /// unless a caller assigns null.
        /// </summary>
        private LanvoDex.PdfDocument _templateDocument = new LanvoDex.PdfDocument();

        private FitToPageType _fitSheetToOnePage = FitToPageType.None;
        private bool _enableExcelPageBreak;

        private bool _usingExcelPageSetup;

        /// <summary>
        /// Null means no scale has been set.
        /// </summary>
        private float? _multiplier;

        #endregion

        #region Properties

        /// <summary>
        /// Builds a new instance on every read, so changes to one result, including its
        /// TemplateDocument, do not reach later callers. It differs from a plain new instance only
        /// in embedding fonts and hiding grid lines.
        /// </summary>
        public static ZalviTraerSettings Default
        {
            get
            {
                ZalviTraerSettings setting = new ZalviTraerSettings();
                setting.EmbedFonts = true;
                setting.DisplayGridLines = ZalviTraerSettings.GridLinesDisplayStyle.Invisible;
                return setting;
            }
        }

        public GridLinesDisplayStyle DisplayGridLines
        {
            get
            {
                return _displayGridLines;
            }
            set
            {
                _displayGridLines = value;
            }
        }

        public bool EmbedFonts
        {
            get
            {
                return _embedFonts;
            }
            set
            {
                _embedFonts = value;
            }
        }

        public bool ExportBookmarks
        {
            get
            {
                return _exportBookmarks;
            }
            set
            {
                _exportBookmarks = value;
            }
        }

        public bool ExportDocumentProperties
        {
            get
            {
                return _writeDocumentProperties;
            }
            set
            {
                _writeDocumentProperties = value;
            }
        }

        public LanvoDex.PdfDocument TemplateDocument
        {
            get { return _templateDocument; }
            set { _templateDocument = value; }
        }

        public FitToPageType FitSheetToOnePage
        {
            get
            {
                return _fitSheetToOnePage;
            }
            set
            {
                _fitSheetToOnePage = value;
            }
        }

        
        public bool EnableExcelPageBreak
        {
            get
            {
                return _enableExcelPageBreak;
            }
            set
            {
                _enableExcelPageBreak = value;
            }
        }

        internal bool IsUsingExcelPageSetup
        {
            get
            {
                return _usingExcelPageSetup;
            }
            set
            {
                _usingExcelPageSetup = value;
            }
        }

        internal float? ScalePage
        {
            get
            {
                return _multiplier;
            }
            set
            {
                _multiplier = value;
            }
        }

        #endregion

        #region Nested Types

        public enum GridLinesDisplayStyle
        {
            Auto,
            Visible,
            Invisible
        }

        #endregion
    }

    /// <summary>
    /// None is the first member and also the initial value of the FitSheetToOnePage field.
    /// </summary>
    public enum FitToPageType
    {
        None,
        /// <summary>
        /// No Scale
        /// </summary>
        NoScale,
        /// <summary>
        /// Scale Width and Height with the same factor
        /// </summary>
        ScaleWithSameFactor,
        /// <summary>
        /// Scale Width and Height with different factor  
        /// </summary>
        ScaleWidthDifferentFactor
    }
}
