/*
 * Keeps the print and page-layout settings of one worksheet and moves them between object form and
 * BIFF records. Most options live in a PrintSetupRecord (m_setup). Margins, centering flags and
 * the three-part header/footer texts live in fields, and their setters compare before calling
 * SetChanged, which forwards to the owning sheet that FindParents locates at construction. Parse
 * hands consecutive records to ParseRecord until one is not recognised. SerializeDataToList and
 * FillStream both emit start hook, header, footer, centering, non-default margins, printer
 * settings, setup, HeaderFooter record and end hook, in that order. GetStoreSize predicts
 * FillStream's byte count, so the two must change together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Base class for page setups.
    /// </summary>
    public partial class XlsPageSetupBase : XlsObject, MellaRio.Core.Interfaces.IPageSetupBase, IRecordStorage
    {
        /// <summary>
        /// Describes size of the paper.
        /// </summary>
        public sealed class PaperSizeEntry
        {
            /// <summary>
            /// Width in points.
            /// </summary>
            public double Width;

            /// <summary>
            /// Height in points.
            /// </summary>
            public double Height;

            /// <summary>
            /// Default constructor is hidden.
            /// </summary>
            private PaperSizeEntry()
            {
            }

            /// <summary>
            /// Creates new entry by automatically converting specified measurements to points.
            /// </summary>
            ///
            /// <param name="width">Width to convert from.</param>
            /// <param name="height">Height to convert from.</param>
            /// <param name="units">Measurement units.</param>
            public PaperSizeEntry(double width, double height, MeasureUnits units)
            {
                // Both sides are stored in points whatever units the table declares them in, so
                // PageWidth and PageHeight can return points without knowing whether an entry was
                // given in inches or millimetres.
                Width = UnitConverter.ConvertLength(width, units, MeasureUnits.Point);
                Height = UnitConverter.ConvertLength(height, units, MeasureUnits.Point);
            }
        }

        /// <summary>
        /// Default top margin.
        /// </summary>
        public const double DEFAULT_TOP_MARGIN = .75 / 0.75;

        /// <summary>
        /// Default bottom margin.
        /// </summary>
        public const double DEFAULT_BOTTOM_MARGIN = .75 / 0.75;

        /// <summary>
        /// Default left margin.
        /// </summary>
        public const double DEFAULT_LEFT_MARGIN = 0.75;

        /// <summary>
        /// Default right margin.
        /// </summary>
        public const double DEFAULT_RIGHT_MARGIN = 0.75;

        /// <summary>
        /// Names of the header image shapes.
        /// </summary>
        private static readonly string[] s_arrHeaderNames;

        /// <summary>
        /// Names of the footer image shapes.
        /// </summary>
        private static readonly string[] s_arrFooterNames;

        /// <summary>
        /// All supported paper sizes.
        /// </summary>
        private static readonly Dictionary<int, PaperSizeEntry> s_paperSizes;

        /// <summary>
        /// Header/footer part position.
        /// </summary>
        protected enum THeaderSide
        {
            /// <summary>
            /// Left part.
            /// </summary>
            Left,

            /// <summary>
            /// Center part.
            /// </summary>
            Center,

            /// <summary>
            /// Right part.
            /// </summary>
            Right
        }

        /// <summary>
        /// Determines whether margins are aligned with page setup.
        /// </summary>
        protected byte m_alignWithMargins = 1;

        /// <summary>
        /// Determines whether the pages are different in the odd and even page headers and footers..
        /// </summary>
        protected byte m_differentOddEven;

        /// <summary>
        /// Determines whether scaling margins to the document.
        /// </summary>
        protected byte m_scaleWithDoc = 1;

        /// <summary>
        /// Determines whether the first header and footer are different.
        /// </summary>
        protected byte m_differentFirst;

        /// <summary>
        /// Determines whether page is centered horizontally and not.
        /// </summary>
        protected bool m_bHCenter;

        /// <summary>
        /// Determines whether page is centered vertically or not.
        /// </summary>
        protected bool m_bVCenter;

        /// <summary>
        /// Bottom margin.
        /// </summary>
        [System.CLSCompliant(false)]
        protected double m_dBottomMargin = DEFAULT_BOTTOM_MARGIN;

        /// <summary>
        /// Left margin.
        /// </summary>
        [System.CLSCompliant(false)]
        protected double m_dLeftMargin = DEFAULT_LEFT_MARGIN;

        /// <summary>
        /// Right margin.
        /// </summary>
        [System.CLSCompliant(false)]
        protected double m_dRightMargin = DEFAULT_RIGHT_MARGIN;

        /// <summary>
        /// Top margin.
        /// </summary>
        [System.CLSCompliant(false)]
        protected double m_dTopMargin = DEFAULT_TOP_MARGIN;

        /// <summary>
        /// Header fields.
        /// </summary>
        protected string[] m_arrHeaders = { string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// Footer fields.
        /// </summary>
        protected string[] m_arrFooters = { string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// First page header fields.
        /// </summary>
        protected string[] m_arrFirstHeaders = { string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// First page footer fields.
        /// </summary>
        protected string[] m_arrFirstFooters = { string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// Odd pages header fields.
        /// </summary>
        protected string[] m_arrOddHeaders = { string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// Odd pages footer fields.
        /// </summary>
        protected string[] m_arrOddFooters = { string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// Even pages header fields.
        /// </summary>
        protected string[] m_arrEvenHeaders = { string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// Even pages footer fields.
        /// </summary>
        protected string[] m_arrEvenFooters = { string.Empty, string.Empty, string.Empty };

        /// <summary>
        /// Determines whether current pafe setup is fit to page.
        /// </summary>
        private bool m_bFitToPage;

        /// <summary>
        /// Printer settings.
        /// </summary>
        [System.CLSCompliant(false)]
        internal PrinterSettingsRecord m_printerSettings;

        /// <summary>
        /// Print setup.
        /// </summary>
        [System.CLSCompliant(false)]
        internal PrintSetupRecord m_setup;

        /// <summary>
        /// Actual worksheet.
        /// </summary>
        private MellaRio.Core.Spreadsheet.XlsWorksheetBase m_sheet;

        #region Properties

        /// <summary>
        /// Gets or sets whether should Excel align header/footer margins with current page setup.
        /// </summary>
        public byte AlignWithMargins
        {
            // Stored as a byte rather than a bool. BuildHeaderFooterRecord sets bit 0x08 only when
            // this equals exactly 1, so 2 or any other nonzero value is written as clear. The
            // field starts at 1, and ParseRecord can only lower it to 0.
            get
            {
                return m_alignWithMargins;
            }
            set
            {
                m_alignWithMargins = value;
            }
        }

        /// <summary>
        /// Gets or sets whether header and footer on even and odd should be different.
        /// </summary>
        public Byte DifferentOddEven
        {
            // Starts at 0, and only the value 1 sets bit 0x01 in BuildHeaderFooterRecord.
            // ParseRecord only ever raises it to 1 when that bit is present, so a freshly parsed
            // sheet relies on the 0 initializer for the cleared case.
            get
            {
                return m_differentOddEven;
            }
            set
            {
                m_differentOddEven = value;
            }
        }

        /// <summary>
        /// Gets or sets whether header and footer should scale with document scaling.
        /// </summary>
        public Byte ScaleWithDoc
        {
            // Starts at 1 and maps to bit 0x04 of the HeaderFooter record options. ParseRecord
            // only lowers it to 0 when that bit is absent, so the initializer supplies the set
            // case.
            get
            {
                return m_scaleWithDoc;
            }
            set
            {
                m_scaleWithDoc = value;
            }
        }

        /// <summary>
        /// Gets or sets whether header and footer on the first page should be different.
        /// </summary>
        public Byte DifferentFirst
        {
            // Starts at 0 and maps to bit 0x02. Its first-page texts travel in the HeaderFooter
            // record's Center slots, as BuildHeaderFooterRecord and ParseRecord show.
            get
            {
                return m_differentFirst;
            }
            set
            {
                m_differentFirst = value;
            }
        }

        /// <summary>
        /// Gets or sets whether current pafe setup is fit to page.
        /// </summary>
        public virtual bool IsFitToPage
        {
            // A plain flag with no record field behind it in this class. The FitToPagesTall and
            // FitToPagesWide setters switch it on outside of loading, and because it is virtual a
            // derived setup can redirect it.
            get
            {
                return m_bFitToPage;
            }
            set
            {
                this.m_bFitToPage = value;
            }
        }

        /// <summary>
        /// Gets or sets the FitToPagesTall property.
        /// </summary>
        public int FitToPagesTall
        {
            // Reads the FitToHeight count straight from the setup record, so after ParseRecord
            // replaces m_setup this returns the file's value.
            get { return m_setup.FitToHeight; }
            set
            {
                // The cast keeps only the low 16 bits of the int, so -1 is stored as 65535 and
                // 70000 as 4464. The comparison against the stored value is made after truncation.
                ushort num = (ushort)value;
                if (num != this.m_setup.FitToHeight)
                {
                    this.m_setup.FitToHeight = num;
                    this.SetChanged();
                }
                // Fit-to-page is switched on even when the count did not change, but not while the
                // workbook is loading. Reading a file therefore does not force the mode on a sheet
                // that merely carries fit counts.
                if (!this.m_sheet.ParentWorkbook.Loading)
                    this.IsFitToPage = true;
            }
        }

        /// <summary>
        /// Gets or sets the FitToPagesWide property.
        /// </summary>
        public int FitToPagesWide
        {
            get
            {
                return this.m_setup.FitToWidth;
            }
            set
            {
                // Same truncation and loading rule as FitToPagesTall, applied to FitToWidth. A
                // change marks the sheet dirty.
                ushort num2 = (ushort)value;
                if (num2 != this.m_setup.FitToWidth)
                {
                    this.m_setup.FitToWidth = num2;
                    this.SetChanged();
                }
                if (!this.m_sheet.ParentWorkbook.Loading)
                    this.IsFitToPage = true;
            }
        }

        /// <summary>
        /// Gets or sets whether setting of printed pages are not typed manually therefore are invalid
        /// (Valid only if excel document).
        /// </summary>
        public bool IsSettingsNotValid
        {
            // Mirrors the setup record's IsUnchanged flag. The Copies, Orientation, PaperSize,
            // PrintQuality and Zoom setters clear it, so after any of them this reads false.
            get
            {
                return this.m_setup.IsUnchanged;
            }
            internal set
            {
                this.m_setup.IsUnchanged = value;
            }
        }

        /// <summary>
        /// Gets or sets whether first page number should be automatically.
        /// </summary>
        public bool AutoFirstPageNumber
        {
            // Inverse of the record's UsePage flag: true means the record's own PageStart is not
            // used. The setter neither compares nor calls SetChanged, and FirstPageNumber drives
            // it to false whenever the start page actually changes.
            get
            {
                return !this.m_setup.UsePage;
            }
            set
            {
                this.m_setup.UsePage = !value;
            }
        }

        /// <summary>
        /// Gets or sets whether images whould be printed in black ans white color.
        /// </summary>
        public bool BlackAndWhite
        {
            get
            {
                return this.m_setup.IsNoPls;
            }
            set
            {
                // Stored in the IsNoPls flag of the setup record. An unchanged value returns
                // early, so the sheet is not marked dirty for a no-op assignment.
                if (this.m_setup.IsNoPls == value)
                    return;
                this.m_setup.IsNoPls = value;
                this.SetChanged();
            }
        }

        /// <summary>
        /// Gets or sets bottom margin in inches.
        /// </summary>
        public double BottomMargin
        {
            get
            {
                return m_dBottomMargin;
            }
            set
            {
                // Exact double comparison with no range check. The value is written as a
                // BottomMargin record only when it differs from DEFAULT_BOTTOM_MARGIN, which
                // evaluates to 1.0.
                if (m_dBottomMargin == value)
                    return;
                m_dBottomMargin = value;
                SetChanged();
            }
        }

        /// <summary>
        /// Gets or sets center footer.
        /// </summary>
        public string CenterFooter
        {
            get
            {
                // Slot 1 of the three-element footer array. THeaderSide values double as the slot
                // indices, and ParseHeaderFooterString always returns three slots, so this index
                // is valid after any parse.
                return m_arrFooters[(int)THeaderSide.Center];
            }
            set
            {
                if (m_arrFooters[(int)THeaderSide.Center] != value)
                {
                    m_arrFooters[(int)THeaderSide.Center] = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets center footer image.
        /// </summary>
        public Image CenterFooterImage
        {
            get
            {
                // Looks the shape up in the sheet's header/footer shapes by the center footer
                // name. A missing shape yields null, and the explicit cast throws
                // InvalidCastException if a shape of another type carries that name.
                XlsBitmapShape shape = (XlsBitmapShape)m_sheet.HeaderFooterShapes[s_arrFooterNames[(int)THeaderSide.Center]];
                if (shape == null)
                    return null;
                else
                    return shape.Picture;
            }
            set
            {
                // Delegates storage to the shape collection; this setter does not call SetChanged
                // itself.
                m_sheet.HeaderFooterShapes.SetPicture(s_arrFooterNames[(int)THeaderSide.Center], value);
            }
        }


        /// <summary>
        /// Gets or sets center header image.
        /// </summary>
        public Image CenterHeaderImage
        {
            get
            {
                // Same lookup as the footer images but keyed by the center header name from
                // s_arrHeaderNames.
                XlsBitmapShape shape = (XlsBitmapShape)m_sheet.HeaderFooterShapes[s_arrHeaderNames[(int)THeaderSide.Center]];
                if (shape == null)
                    return null;
                else
                    return shape.Picture;
            }
            set
            {
                m_sheet.HeaderFooterShapes.SetPicture(s_arrHeaderNames[(int)THeaderSide.Center], value);
            }
        }

        /// <summary>
        /// Gets or sets center header.
        /// </summary>
        public string CenterHeader
        {
            get
            {
                // Slot 1 of the header array. Its text is serialized through FullHeaderString,
                // whose length also feeds GetStoreSize.
                return m_arrHeaders[(int)THeaderSide.Center];
            }
            set
            {
                if (m_arrHeaders[(int)THeaderSide.Center] != value)
                {
                    m_arrHeaders[(int)THeaderSide.Center] = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether page is centered horizontally on page.
        /// </summary>
        public bool CenterHorizontally
        {
            get
            {
                return m_bHCenter;
            }
            set
            {
                // Serialized as an HCenter record with Options 1 or 0; ParseRecord treats any
                // nonzero Options as centered.
                if (m_bHCenter != value)
                {
                    m_bHCenter = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether page is centered vertically on page.
        /// </summary>
        public bool CenterVertically
        {
            get
            {
                return m_bVCenter;
            }
            set
            {
                // Serialized as a VCenter record with the same 1/0 encoding as horizontal
                // centering.
                if (m_bVCenter != value)
                {
                    m_bVCenter = value;
                    SetChanged();
                }
            }
        }
        /// <summary>
        /// Gets or sets number of copies to be printed.
        /// </summary>
        public int Copies
        {
            get
            {
                return m_setup.Copies;
            }
            set
            {
                // Counts below 1 throw for callers, but are clamped to 1 while the workbook loads,
                // so a file carrying 0 copies still opens. The loading flag is read through
                // m_sheet.Workbook here, not ParentWorkbook.
                if (value < 1)
                {
                    if (!((XlsWorkbook)m_sheet.Workbook).Loading)
                        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("escxDnk4hRxylsNo9yB3Fu8pA7n6Kzp1eev7v2dTZt", 5));

                    value = 1;
                }

                // Compared and stored as ushort, so values above 65535 wrap: 65537 stores 1. A
                // real change also clears IsUnchanged so the count counts as explicitly set.
                if (m_setup.Copies != (ushort)value)
                {
                    m_setup.Copies = (ushort)value;
                    m_setup.IsUnchanged = false;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the sheet is printed in draft quality.
        /// </summary>
        public bool Draft
        {
            get
            {
                // Backed by the setup record's IsNoColor flag, not IsDraft; IsDraft is shared by
                // PrintNotes and PrintComments.
                return m_setup.IsNoColor;
            }
            set
            {
                if (m_setup.IsNoColor != value)
                {
                    m_setup.IsNoColor = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets first page number. Also sets the <see cref="AutoFirstPageNumber"/> to false if value is not
        /// automatic (-1).
        /// </summary>
        public int FirstPageNumber
        {
            get
            {
                return m_setup.PageStart;
            }
            set
            {
                // The value is truncated to 16 bits before comparing. Any actual change, including
                // -1, switches UsePage on through AutoFirstPageNumber = false. Re-assigning the
                // current value leaves UsePage as it was.
                if (m_setup.PageStart != (short)value)
                {
                    m_setup.PageStart = (short)value;
                    AutoFirstPageNumber = false;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets margin of footer from bottom border of the page in inches.
        /// </summary>
        public double FooterMarginInch
        {
            get
            {
                // Unlike the four page margins, this lives inside the setup record and is written
                // with it rather than as a separate margin record.
                return m_setup.FooterMargin;
            }
            set
            {
                if (m_setup.FooterMargin != value)
                {
                    m_setup.FooterMargin = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets margin of header from top border of the page in inches.
        /// </summary>
        public double HeaderMarginInch
        {
            get
            {
                return m_setup.HeaderMargin;
            }
            set
            {
                // Header distance is held in the setup record; an exact double comparison avoids
                // marking the sheet dirty for the same value.
                if (m_setup.HeaderMargin != value)
                {
                    m_setup.HeaderMargin = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets left footer
        /// </summary>
        public string LeftFooter
        {
            get
            {
                // Slot 0 of the footer array, THeaderSide.Left.
                return m_arrFooters[(int)THeaderSide.Left];
            }
            set
            {
                if (m_arrFooters[(int)THeaderSide.Left] != value)
                {
                    m_arrFooters[(int)THeaderSide.Left] = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets left header.
        /// </summary>
        public string LeftHeader
        {
            get
            {
                return m_arrHeaders[(int)THeaderSide.Left];
            }
            set
            {
                if (m_arrHeaders[(int)THeaderSide.Left] != value)
                {
                    m_arrHeaders[(int)THeaderSide.Left] = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets left footer image.
        /// </summary>
        public Image LeftFooterImage
        {
            get
            {
                // Reads the shape registered under the left footer name; null when no such shape
                // exists.
                XlsBitmapShape shape = (XlsBitmapShape)m_sheet.HeaderFooterShapes[s_arrFooterNames[(int)THeaderSide.Left]];
                if (shape == null)
                    return null;
                else
                    return shape.Picture;
            }
            set
            {
                m_sheet.HeaderFooterShapes.SetPicture(s_arrFooterNames[(int)THeaderSide.Left], value);
            }
        }

        /// <summary>
        /// Gets or sets left header image.
        /// </summary>
        public Image LeftHeaderImage
        {
            get
            {
                XlsBitmapShape shape = (XlsBitmapShape)m_sheet.HeaderFooterShapes[s_arrHeaderNames[(int)THeaderSide.Left]];
                if (shape == null)
                    return null;
                else
                    return shape.Picture;
            }
            set
            {
                m_sheet.HeaderFooterShapes.SetPicture(s_arrHeaderNames[(int)THeaderSide.Left], value);
            }
        }

        /// <summary>
        /// Gets or sets left margin in inches.
        /// </summary>
        public double LeftMargin
        {
            get
            {
                return m_dLeftMargin;
            }
            set
            {
                // Same exact-compare rule as the other margins; written only when it differs from
                // DEFAULT_LEFT_MARGIN of 0.75.
                if (m_dLeftMargin != value)
                {
                    m_dLeftMargin = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets order type.
        /// </summary>
        public OrderType Order
        {
            get
            {
                // A set IsLeftToRight flag means OverThenDown, a cleared one DownThenOver.
                return ((!m_setup.IsLeftToRight) ? OrderType.DownThenOver : OrderType.OverThenDown);
            }
            set
            {
                // Any value other than OverThenDown clears the flag, so an undefined OrderType is
                // stored as DownThenOver.
                bool bValue = (value == OrderType.OverThenDown);

                if (m_setup.IsLeftToRight != bValue)
                {
                    m_setup.IsLeftToRight = bValue;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets page orientation.
        /// </summary>
        public PageOrientationType Orientation
        {
            get
            {
                // A cleared IsPortrait flag reads as Landscape.
                return ((!m_setup.IsPortrait) ? PageOrientationType.Landscape : PageOrientationType.Portrait);
            }
            set
            {
                // No comparison is made, so every assignment marks the sheet changed and clears
                // IsUnchanged and IsNoOrientation. Any value other than Portrait stores landscape.
                m_setup.IsPortrait = value == PageOrientationType.Portrait;
                m_setup.IsUnchanged = false;
                m_setup.IsNoOrientation = false;
                SetChanged();
            }
        }

        /// <summary>
        /// Gets or sets size of the printed paper.
        /// </summary>
        public PaperSizeType PaperSize
        {
            get
            {
                // Returns the raw code from the record. Codes with no table entry are returned
                // unchanged, while PageWidth and PageHeight fall back to entry 9 for them.
                return (PaperSizeType)m_setup.PaperSize;
            }
            set
            {
                // Cast to ushort with no validation and no equality check, so re-assigning the
                // current size still clears IsUnchanged and marks the sheet changed.
                m_setup.PaperSize = (ushort)value;
                m_setup.IsUnchanged = false;
                SetChanged();
            }
        }

        /// <summary>
        /// Gets or sets how and wheather comments will be printed.
        /// </summary>
        public PrintCommentType PrintComments
        {
            get
            {
                // Two setup flags encode three states. A cleared IsDraft gives NoComments whatever
                // IsNoCollate holds. With IsDraft set, a set IsNoCollate gives InPlace and a
                // cleared one gives SheetEnd.
                if (m_setup.IsDraft)
                {
                    return (!m_setup.IsNoCollate) ? PrintCommentType.SheetEnd : PrintCommentType.InPlace;
                }
                return PrintCommentType.NoComments;
            }
            set
            {
                switch (value)
                {
                    case PrintCommentType.InPlace:
                        m_setup.IsDraft = true;
                        m_setup.IsNoCollate = true;
                        break;

                    // IsNoCollate is left as it was, so a later PrintNotes = true brings back the
                    // earlier InPlace or SheetEnd choice.
                    case PrintCommentType.NoComments:
                        m_setup.IsDraft = false;
                        break;

                    case PrintCommentType.SheetEnd:
                        m_setup.IsDraft = true;
                        m_setup.IsNoCollate = false;
                        break;
                }
                // Runs for every assignment, including the same value or an unrecognised enum
                // value that changed no flag.
                SetChanged();
            }
        }

        /// <summary>
        /// Gets or sets how error will be printed.
        /// </summary>
        public PrintErrorsType PrintErrors
        {
            get
            {
                return m_setup.PrintErrors;
            }
            set
            {
                if (m_setup.PrintErrors != value)
                {
                    m_setup.PrintErrors = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether cell note should be printed.
        /// </summary>
        public bool PrintNotes
        {
            get
            {
                // Shares IsDraft with PrintComments. Turning notes off reads back as NoComments,
                // and turning them on yields InPlace or SheetEnd depending on the untouched
                // IsNoCollate flag.
                return m_setup.IsDraft;
            }
            set
            {
                if (m_setup.IsDraft != value)
                {
                    m_setup.IsDraft = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets print quality.
        /// </summary>
        public int PrintQuality
        {
            get
            {
                // Reports only the horizontal resolution, so it differs from VResolution once the
                // two are set separately.
                return m_setup.HorizontalResolution;
            }
            set
            {
                // Both resolutions receive the same value truncated to 16 bits. There is no
                // equality check, so IsUnchanged is cleared and the sheet marked changed every
                // time.
                m_setup.HorizontalResolution = (ushort)value;
                m_setup.VerticalResolution = (ushort)value;
                m_setup.IsUnchanged = false;
                SetChanged();
            }
        }

        /// <summary>
        /// Gets or sets right footer.
        /// </summary>
        public string RightFooter
        {
            get
            {
                // Slot 2 of the footer array, THeaderSide.Right.
                return m_arrFooters[(int)THeaderSide.Right];
            }
            set
            {
                if (m_arrFooters[(int)THeaderSide.Right] != value)
                {
                    m_arrFooters[(int)THeaderSide.Right] = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets right footer image.
        /// </summary>
        public Image RightFooterImage
        {
            get
            {
                // Uses the right footer shape name; a missing shape gives null.
                XlsBitmapShape shape = (XlsBitmapShape)m_sheet.HeaderFooterShapes[s_arrFooterNames[(int)THeaderSide.Right]];
                if (shape == null)
                    return null;
                else
                    return shape.Picture;
            }
            set
            {
                m_sheet.HeaderFooterShapes.SetPicture(s_arrFooterNames[(int)THeaderSide.Right], value);
            }
        }

        /// <summary>
        /// Gets or sets right header.
        /// </summary>
        public string RightHeader
        {
            get
            {
                // Slot 2 of the header array.
                return m_arrHeaders[(int)THeaderSide.Right];
            }
            set
            {
                if (m_arrHeaders[(int)THeaderSide.Right] != value)
                {
                    m_arrHeaders[(int)THeaderSide.Right] = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets right header image.
        /// </summary>
        public Image RightHeaderImage
        {
            get
            {
                // Uses the right header shape name; the cast throws for a non-bitmap shape with
                // that name.
                XlsBitmapShape shape = (XlsBitmapShape)m_sheet.HeaderFooterShapes[s_arrHeaderNames[(int)THeaderSide.Right]];
                if (shape == null)
                    return null;
                else
                    return shape.Picture;
            }
            set
            {
                m_sheet.HeaderFooterShapes.SetPicture(s_arrHeaderNames[(int)THeaderSide.Right], value);
            }
        }

        /// <summary>
        /// Gets or sets right margin in inches.
        /// </summary>
        public double RightMargin
        {
            get
            {
                return m_dRightMargin;
            }
            set
            {
                if (m_dRightMargin != value)
                {
                    m_dRightMargin = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets top margin in inches.
        /// </summary>
        public double TopMargin
        {
            get
            {
                return m_dTopMargin;
            }
            set
            {
                if (m_dTopMargin != value)
                {
                    m_dTopMargin = value;
                    SetChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets zoom factor.
        /// </summary>
        public int Zoom
        {
            get
            {
                return m_setup.Scale;
            }
            set
            {
                // The 10 to 400 range is inclusive and enforced even during loading, unlike
                // Copies, which clamps: 400 is stored and 401 throws.
                if ((value < 10) || (value > 400))
                {
                    throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("lp7y1i06lkvKhC2rxrSM7vTWm5b9vuQZg", 8));
                }

                // A valid scale clears IsUnchanged, and with no equality check SetChanged runs on
                // every assignment.
                m_setup.Scale = (ushort)value;
                m_setup.IsUnchanged = false;
                SetChanged();
            }
        }

        /// <summary>
        /// Gets or sets background image of worksheet page.
        /// </summary>
        public Bitmap BackgoundImage
        {
            get
            {
                // Without a Bitmap record there is no image; otherwise the image is produced from
                // the stored record on each read.
                if (m_backgroundImage == null)
                    return null;
                return this.m_backgroundImage.GetImage();
            }
            set
            {
                // Null drops the record, so SerializeEndRecords and FillStreamEnd write nothing. A
                // non-null image reuses an existing Bitmap record or creates one first. No
                // SetChanged call is made in either branch.
                if (value == null)
                {
                    this.m_backgroundImage = null;
                }
                else
                {
                    if (this.m_backgroundImage == null)
                        this.m_backgroundImage = (BitmapRecord)RecordFactory.CreateRecord(TBIFFRecord.Bitmap);
                    m_backgroundImage.SetImage(value);
                }
            }
        }

        /// <summary>
        /// Width of the printed page in points.
        /// </summary>
        public double PageWidth
        {
            get
            {
                PaperSizeEntry entry;
                // Codes absent from the table, such as 48, 71 or 85, fall back to entry 9,
                // declared as 210 by 297 millimetres.
                if (s_paperSizes.ContainsKey((int)PaperSize))
                    entry = s_paperSizes[(int)PaperSize];
                else
                    entry = s_paperSizes[9];

                // Landscape swaps the table's sides. PaperSize 9 in landscape reports the 297 mm
                // side, converted to points, as the width.
                if (Orientation == PageOrientationType.Portrait)
                    return entry.Width;
                else
                    return entry.Height;
            }
        }

        /// <summary>
        /// Height of the printed page in points.
        /// </summary>
        public double PageHeight
        {
            get
            {
                PaperSizeEntry entry;
                // Same lookup and fallback as PageWidth, so the pair always describes one table
                // entry.
                if (s_paperSizes.ContainsKey((int)PaperSize))
                    entry = s_paperSizes[(int)PaperSize];
                else
                    entry = s_paperSizes[9];

                // Portrait returns the entry's height and landscape its width, the mirror image of
                // PageWidth.
                if (Orientation == PageOrientationType.Portrait)
                    return entry.Height;
                else
                    return entry.Width;
            }
        }

        /// <summary>
        /// Gets or sets horizontal print resolution.
        /// </summary>
        public int HResolution
        {
            get
            {
                // Raw access to the record. Unlike PrintQuality, setting it neither clears
                // IsUnchanged nor calls SetChanged.
                return m_setup.HorizontalResolution;
            }
            set
            {
                m_setup.HorizontalResolution = (ushort)value;
            }
        }

        /// <summary>
        /// Gets or sets vertical print resolution.
        /// </summary>
        public int VResolution
        {
            get
            {
                // Raw vertical resolution; the setter likewise skips IsUnchanged and SetChanged.
                return m_setup.VerticalResolution;
            }
            set
            {
                m_setup.VerticalResolution = (ushort)value;
            }
        }

        /// <summary>
        /// Gets or sets full header.
        /// </summary>
        public string FullHeaderString
        {
            get
            {
                // Rebuilt from the three parts on every read by CreateHeaderFooterString, so
                // repeated reads cost a concatenation each time.
                return CreateHeaderFooterString(m_arrHeaders);
            }
            set
            {
                // Replaces the whole array with a freshly split one. Null throws
                // ArgumentNullException from ParseHeaderFooterString, and the sheet is not marked
                // changed.
                m_arrHeaders = ParseHeaderFooterString(value);
            }
        }

        /// <summary>
        /// Gets or sets full footer.
        /// </summary>
        public string FullFooterString
        {
            get
            {
                // Footer counterpart of FullHeaderString; its length is what GetStoreSize and
                // WriteStringRecord size the Footer record from.
                return CreateHeaderFooterString(m_arrFooters);
            }
            set
            {
                m_arrFooters = ParseHeaderFooterString(value);
            }
        }

        /// <summary>
        /// Gets or sets full first header.
        /// </summary>
        public string FirstHeaderString
        {
            get
            {
                // Built from the first-page parts that BuildHeaderFooterRecord writes into the
                // HeaderFooter record's CenterHeader slot.
                return CreateHeaderFooterString(m_arrFirstHeaders);
            }
            set
            {
                m_arrFirstHeaders = ParseHeaderFooterString(value);
            }
        }
        /// <summary>
        /// Gets or sets full first footer.
        /// </summary>
        public string FirstFooterString
        {
            get
            {
                return CreateHeaderFooterString(m_arrFirstFooters);
            }
            // Assignment splits the text into three first-page footer parts; an empty string gives
            // three empty parts.
            set
            {
                m_arrFirstFooters = ParseHeaderFooterString(value);
            }
        }

        /// <summary>
        /// Gets or sets full odd header.
        /// </summary>
        public string OddHeaderString
        {
            get
            {
                return CreateHeaderFooterString(m_arrOddHeaders);
            }
            set
            {
                m_arrOddHeaders = ParseHeaderFooterString(value);
            }
        }
        /// <summary>
        /// Gets or sets full odd footer.
        /// </summary>
        public string OddFooterString
        {
            get
            {
                return CreateHeaderFooterString(m_arrOddFooters);
            }
            set
            {
                m_arrOddFooters = ParseHeaderFooterString(value);
            }
        }

        /// <summary>
        /// Gets or sets full even header.
        /// </summary>
        public string EvenHeaderString
        {
            get
            {
                // Even-page parts are the ones BuildHeaderFooterRecord places in the HeaderFooter
                // record's LeftHeader slot.
                return CreateHeaderFooterString(m_arrEvenHeaders);
            }
            set
            {
                m_arrEvenHeaders = ParseHeaderFooterString(value);
            }
        }
        /// <summary>
        /// Gets or sets full even footer.
        /// </summary>
        public string EvenFooterString
        {
            get
            {
                return CreateHeaderFooterString(m_arrEvenFooters);
            }
            // Splitting replaces the array object, so any earlier reference to the old array no
            // longer sees updates.
            set
            {
                m_arrEvenFooters = ParseHeaderFooterString(value);
            }
        }

        #endregion

        static XlsPageSetupBase()
        {
            // Shape names for the three header positions, indexed by THeaderSide. The image
            // properties look shapes up in the sheet's HeaderFooterShapes by these names.
            s_arrHeaderNames = new string[3] { RecordTableEnumerator.b("lzgy6ex4E9Ub12TJ4tj2wAYnzw==", 5), RecordTableEnumerator.b("lzgy6ex4E9Ub12THYnzwxW4YU/", 5), RecordTableEnumerator.b("lzgy6exDsueh22QFpWHFm5i01u", 5) };
            // Footer shape names, indexed the same way and used by the footer image properties.
            s_arrFooterNames = new string[3] { RecordTableEnumerator.b("lzgy6ex4E9Ub12TJ4tj2wAYnzw==", 5), RecordTableEnumerator.b("lzgy6ex4E9Ub12THYnzwxW4YU/", 5), RecordTableEnumerator.b("lzgy6exDsueh22QFpWHFm5i01u", 5) };

            // Keys are the PaperSizeType codes stored in the setup record. Codes with no entry,
            // such as 0, 48, 49, 71 to 74, 84 to 87 and above 90, are resolved to entry 9 by
            // PageWidth and PageHeight.
            s_paperSizes = new Dictionary<int, PaperSizeEntry>();
            // Each entry is declared width first, then height, in its own units. Inches and
            // millimetres can be mixed because the PaperSizeEntry constructor converts both to
            // points.
            s_paperSizes.Add(1, new PaperSizeEntry(8.5, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(2, new PaperSizeEntry(8.5, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(3, new PaperSizeEntry(11f, 17f, MeasureUnits.Inch));
            // Some entries, like 4, are declared wider than tall. PageWidth returns Width in
            // portrait, so such a code in portrait reports its long side as the width.
            s_paperSizes.Add(4, new PaperSizeEntry(17f, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(5, new PaperSizeEntry(8.5, 14f, MeasureUnits.Inch));
            s_paperSizes.Add(6, new PaperSizeEntry(5.5, 8.5, MeasureUnits.Inch));
            s_paperSizes.Add(7, new PaperSizeEntry(7.25, 10.5, MeasureUnits.Inch));
            s_paperSizes.Add(8, new PaperSizeEntry(297f, 420f, MeasureUnits.Millimeter));
            s_paperSizes.Add(9, new PaperSizeEntry(210f, 297f, MeasureUnits.Millimeter));
            s_paperSizes.Add(10, new PaperSizeEntry(210f, 297f, MeasureUnits.Millimeter));
            s_paperSizes.Add(11, new PaperSizeEntry(148f, 210f, MeasureUnits.Millimeter));
            s_paperSizes.Add(12, new PaperSizeEntry(257f, 368f, MeasureUnits.Millimeter));
            s_paperSizes.Add(13, new PaperSizeEntry(182f, 257f, MeasureUnits.Millimeter));
            s_paperSizes.Add(14, new PaperSizeEntry(8.5, 13f, MeasureUnits.Inch));
            s_paperSizes.Add(15, new PaperSizeEntry(215f, 275f, MeasureUnits.Millimeter));
            s_paperSizes.Add(16, new PaperSizeEntry(10f, 14f, MeasureUnits.Inch));
            s_paperSizes.Add(17, new PaperSizeEntry(11f, 17f, MeasureUnits.Inch));
            s_paperSizes.Add(18, new PaperSizeEntry(8.5, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(19, new PaperSizeEntry(3.875, 8.875, MeasureUnits.Inch));
            s_paperSizes.Add(20, new PaperSizeEntry(4.125, 9.5, MeasureUnits.Inch));
            s_paperSizes.Add(21, new PaperSizeEntry(4.5, 10.375, MeasureUnits.Inch));
            s_paperSizes.Add(22, new PaperSizeEntry(4.75, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(23, new PaperSizeEntry(5f, 11.5, MeasureUnits.Inch));
            s_paperSizes.Add(24, new PaperSizeEntry(17f, 22f, MeasureUnits.Inch));
            s_paperSizes.Add(25, new PaperSizeEntry(22f, 34f, MeasureUnits.Inch));
            s_paperSizes.Add(26, new PaperSizeEntry(34f, 44f, MeasureUnits.Inch));
            s_paperSizes.Add(27, new PaperSizeEntry(110f, 220f, MeasureUnits.Millimeter));
            s_paperSizes.Add(28, new PaperSizeEntry(162f, 229f, MeasureUnits.Millimeter));
            s_paperSizes.Add(29, new PaperSizeEntry(324f, 458f, MeasureUnits.Millimeter));
            s_paperSizes.Add(30, new PaperSizeEntry(229f, 324f, MeasureUnits.Millimeter));
            s_paperSizes.Add(31, new PaperSizeEntry(114f, 162f, MeasureUnits.Millimeter));
            s_paperSizes.Add(32, new PaperSizeEntry(114f, 229f, MeasureUnits.Millimeter));
            s_paperSizes.Add(33, new PaperSizeEntry(250f, 353f, MeasureUnits.Millimeter));
            s_paperSizes.Add(34, new PaperSizeEntry(176f, 250f, MeasureUnits.Millimeter));
            s_paperSizes.Add(35, new PaperSizeEntry(125f, 176f, MeasureUnits.Millimeter));
            s_paperSizes.Add(36, new PaperSizeEntry(110f, 230f, MeasureUnits.Millimeter));
            s_paperSizes.Add(37, new PaperSizeEntry(3.875, 7.5, MeasureUnits.Inch));
            s_paperSizes.Add(38, new PaperSizeEntry(3.625, 6.5, MeasureUnits.Inch));
            s_paperSizes.Add(39, new PaperSizeEntry(14.875, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(40, new PaperSizeEntry(8.5, 12f, MeasureUnits.Inch));
            s_paperSizes.Add(41, new PaperSizeEntry(8.5, 13f, MeasureUnits.Inch));
            s_paperSizes.Add(42, new PaperSizeEntry(250f, 353f, MeasureUnits.Millimeter));
            s_paperSizes.Add(43, new PaperSizeEntry(100f, 148f, MeasureUnits.Millimeter));
            s_paperSizes.Add(44, new PaperSizeEntry(9f, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(45, new PaperSizeEntry(10f, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(46, new PaperSizeEntry(15f, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(47, new PaperSizeEntry(220f, 220f, MeasureUnits.Millimeter));
            s_paperSizes.Add(50, new PaperSizeEntry(9.5, 12f, MeasureUnits.Inch));
            s_paperSizes.Add(51, new PaperSizeEntry(9.5, 15f, MeasureUnits.Inch));
            s_paperSizes.Add(52, new PaperSizeEntry(11.6875, 18f, MeasureUnits.Inch));
            s_paperSizes.Add(53, new PaperSizeEntry(235f, 322f, MeasureUnits.Millimeter));
            s_paperSizes.Add(54, new PaperSizeEntry(8.5, 11f, MeasureUnits.Inch));
            s_paperSizes.Add(55, new PaperSizeEntry(210f, 297f, MeasureUnits.Millimeter));
            s_paperSizes.Add(56, new PaperSizeEntry(9.5, 12f, MeasureUnits.Inch));
            s_paperSizes.Add(57, new PaperSizeEntry(227f, 356f, MeasureUnits.Millimeter));
            s_paperSizes.Add(58, new PaperSizeEntry(305f, 487f, MeasureUnits.Millimeter));
            s_paperSizes.Add(59, new PaperSizeEntry(8.5, 12.6875, MeasureUnits.Inch));
            s_paperSizes.Add(60, new PaperSizeEntry(210f, 330f, MeasureUnits.Millimeter));
            s_paperSizes.Add(61, new PaperSizeEntry(148f, 210f, MeasureUnits.Millimeter));
            s_paperSizes.Add(62, new PaperSizeEntry(182f, 257f, MeasureUnits.Millimeter));
            s_paperSizes.Add(63, new PaperSizeEntry(322f, 445f, MeasureUnits.Millimeter));
            s_paperSizes.Add(64, new PaperSizeEntry(174f, 235f, MeasureUnits.Millimeter));
            s_paperSizes.Add(65, new PaperSizeEntry(201f, 276f, MeasureUnits.Millimeter));
            s_paperSizes.Add(66, new PaperSizeEntry(420f, 594f, MeasureUnits.Millimeter));
            s_paperSizes.Add(67, new PaperSizeEntry(297f, 420f, MeasureUnits.Millimeter));
            s_paperSizes.Add(68, new PaperSizeEntry(322f, 445f, MeasureUnits.Millimeter));
            s_paperSizes.Add(69, new PaperSizeEntry(200f, 148f, MeasureUnits.Millimeter));
            s_paperSizes.Add(70, new PaperSizeEntry(105f, 148f, MeasureUnits.Millimeter));
            s_paperSizes.Add(75, new PaperSizeEntry(11f, 8.5, MeasureUnits.Inch));
            s_paperSizes.Add(76, new PaperSizeEntry(420f, 297f, MeasureUnits.Millimeter));
            s_paperSizes.Add(77, new PaperSizeEntry(297f, 210f, MeasureUnits.Millimeter));
            s_paperSizes.Add(78, new PaperSizeEntry(210f, 148f, MeasureUnits.Millimeter));
            s_paperSizes.Add(79, new PaperSizeEntry(364f, 257f, MeasureUnits.Millimeter));
            s_paperSizes.Add(80, new PaperSizeEntry(257f, 182f, MeasureUnits.Millimeter));
            s_paperSizes.Add(81, new PaperSizeEntry(148f, 100f, MeasureUnits.Millimeter));
            s_paperSizes.Add(82, new PaperSizeEntry(148f, 200f, MeasureUnits.Millimeter));
            s_paperSizes.Add(83, new PaperSizeEntry(148f, 105f, MeasureUnits.Millimeter));
            s_paperSizes.Add(88, new PaperSizeEntry(128f, 182f, MeasureUnits.Millimeter));
            s_paperSizes.Add(89, new PaperSizeEntry(182f, 128f, MeasureUnits.Millimeter));
            s_paperSizes.Add(90, new PaperSizeEntry(12f, 11f, MeasureUnits.Inch));
        }

        /// <summary>
        /// Creates default instance of PrintSetupImpl.
        /// </summary>
        ///
        /// <param name="parent">Parent object.</param>
        internal XlsPageSetupBase(IApplicationContext parent, object _event)
            : base(parent, _event)
        {
            // A fresh setup record supplies defaults until ParseRecord replaces it with the file's
            // own PrintSetup record.
            m_setup = (PrintSetupRecord)RecordFactory.CreateRecord(TBIFFRecord.PrintSetup);
            // FindParents is virtual and runs from the base constructor, so an override executes
            // before the derived constructor body has assigned its fields.
            FindParents();
        }

        /// <summary>
        /// Finds all parents for current header/footer.
        /// </summary>
        protected virtual void FindParents()
        {
            // Walks the parent chain for a worksheet ancestor. SetChanged, the Fit setters and the
            // image properties all dereference this reference.
            m_sheet = FindParent(Parent, typeof(MellaRio.Core.Spreadsheet.XlsWorksheetBase), true) as MellaRio.Core.Spreadsheet.XlsWorksheetBase;

            // With no worksheet ancestor, construction fails, so a page setup never exists without
            // a sheet to notify.
            if (m_sheet == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("awg3uxHZ/wMTUAxDX8apLDsIbBxhB34dS9h15pIF3WVy55Qk66kkCS4=", 12));
        }

        /// <summary>
        /// Parses full header/footer string into three header/footer parts.
        /// </summary>
        /// <param name="strToSplit">Full header/footer string.</param>
        protected string[] ParseHeaderFooterString(string strToSplit)
        {
            string[] strResult;

            // Null is rejected, while an empty string is valid and yields three empty parts.
            if (strToSplit == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("awg3uxHZ/wMTUAxDX8apLDsIbBxhB34dS9h15pIF3WVy55Qk66kkCS4=", 12));
            }

            // Every result has exactly three non-null slots, the shape CreateHeaderFooterString
            // and the index-based properties expect.
            strResult = new string[3] { string.Empty, string.Empty, string.Empty };
            int nLen = strToSplit.Length;
            if (nLen == 0)
                return strResult;

            // First occurrences of the left, center and right section markers. The Substring calls
            // below skip two characters after each found position.
            int nIndex = strToSplit.IndexOf(RecordTableEnumerator.b("YZebj0Tg8Q==", 12));
            int nIndex2 = strToSplit.IndexOf(RecordTableEnumerator.b("YZebj0To8g==", 12));
            int nIndex3 = strToSplit.IndexOf(RecordTableEnumerator.b("YZebj0Tg", 12));

            // Text with no marker at all goes whole into the center slot.
            if ((nIndex < 0) && (nIndex2 < 0) && (nIndex3 < 0))
            {
                strResult[(int)THeaderSide.Center] = strToSplit;
                return strResult;
            }

            int nMaxIndex;

            // The left part ends at a following center marker, else at a following right marker,
            // else at the end. With markers at 0, 10 and 20 in a 30-character string, Left is
            // Substring(2, 10 - 0 - 2), eight characters.
            if (nIndex >= 0) // Left
            {
                if (nIndex2 > nIndex)
                    nMaxIndex = nIndex2;
                else if (nIndex3 > nIndex)
                    nMaxIndex = nIndex3;
                else
                    nMaxIndex = nLen;

                // Further copies of the left marker inside the part are stripped, so only one left
                // section survives.
                strResult[(int)THeaderSide.Left] = strToSplit.Substring(nIndex + 2, nMaxIndex - nIndex - 2).Replace(RecordTableEnumerator.b("YZebj0Tg8Q==", 12), "");
            }

            if (nIndex2 >= 0)
            {
                // The center part runs to a following right marker or to the end: Substring(12, 20
                // - 10 - 2) in the example.
                if (nIndex3 > nIndex2) nMaxIndex = nIndex3; else nMaxIndex = nLen;
                strResult[(int)THeaderSide.Center] = strToSplit.Substring(nIndex2 + 2, nMaxIndex - nIndex2 - 2).Replace(RecordTableEnumerator.b("YZebj0To8g==", 12), "");

                // Text before a center marker counts as left only when no left marker exists. With
                // the center marker at 5 and no left marker, characters 0 to 4 become the left
                // part.
                if ((nIndex2 > 0) && (nIndex < 0))
                {
                    strResult[(int)THeaderSide.Left] = strToSplit.Substring(0, nIndex2).Replace(RecordTableEnumerator.b("YZebj0Tg8Q==", 12), "");
                }
            }

            if (nIndex3 >= 0)
            {
                // The right part always runs to the end of the string: Substring(22, 8) in the
                // example.
                nMaxIndex = nLen;
                strResult[(int)THeaderSide.Right] = strToSplit.Substring(nIndex3 + 2, nMaxIndex - nIndex3 - 2).Replace(RecordTableEnumerator.b("YZebj0Tg", 12), "");

                // Leading text becomes center only when a right marker exists with neither other
                // marker. With the right marker at 6, characters 0 to 5 fill the center slot.
                if ((nIndex3 > 0) && (nIndex2 < 0) && (nIndex < 0))
                {
                    strResult[(int)THeaderSide.Center] = strToSplit.Substring(0, nIndex3).Replace(RecordTableEnumerator.b("YZebj0To8g==", 12), "");
                }
            }

            return strResult;
        }

        /// <summary>
        /// Creates string by three parts.
        /// </summary>
        /// <param name="parts">Three parts of footer.</param>
        protected string CreateHeaderFooterString(string[] parts)
        {
            // Joins non-empty parts in left, center, right order, each after its own marker. Null
            // or empty parts add nothing, so three empty parts give an empty string and a Header
            // record with length field 0.
            string value = string.Empty;

            if (parts != null)
            {
                if (parts.Length == 3)
                {
                    if ((parts[(int)THeaderSide.Left] != null) && (parts[(int)THeaderSide.Left].Length > 0))
                    {
                        value += RecordTableEnumerator.b("YZebj0Tg", 5) + parts[(int)THeaderSide.Left];
                    }

                    if ((parts[(int)THeaderSide.Center] != null) && (parts[(int)THeaderSide.Center].Length > 0))
                    {
                        value += RecordTableEnumerator.b("YZebj0To8g==", 5) + parts[(int)THeaderSide.Center];
                    }

                    if ((parts[(int)THeaderSide.Right] != null) && (parts[(int)THeaderSide.Right].Length > 0))
                    {
                        value += RecordTableEnumerator.b("YZebj0Tg8Q==", 5) + parts[(int)THeaderSide.Right];
                    }
                }
                else
                {
                    // Any array length other than three is rejected, the same count
                    // ParseHeaderFooterString produces and the properties index into.
                    throw new ArgumentException(RecordTableEnumerator.b("p9mxGc6afTi7fUhogZj70glh94zxkOYH1+x6x7iEPbek6bfYH8hqnYs9zOxpcxNN", 5), RecordTableEnumerator.b("p9mxGc6afTi7fUhogZj70glh94zxkOYH1+x6x7iEPQ==", 5));
                }
            }
            else
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("p9mxGc6afTi7fUhogZj70glh94zxkOYH1+x6x7iEPQ==", 5));
            }

            return value;
        }

        /// <summary>
        /// Serializes object into list.
        /// </summary>
        /// <param name="records">List to serialize object to.</param>
        internal virtual void SerializeDataToList(RecordArrayList records)
        {
            // The order below matches FillStream and GetStoreSize: start hook, Header, Footer,
            // HCenter, VCenter, margins, printer settings, setup, HeaderFooter, end hook.
            if (records == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("aNo0nVpJJ/StrM62ErR8shhlgNfYYBpDEVIhskKGRCA=", 12));

            // The setup record is added unconditionally further down, so a null one is refused
            // here rather than producing a null list entry.
            if (m_setup == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("pVfwlTGTMUURWVLgHfHm9Of08hQLp92RCVDHCW5bOs", 12));

            // Hook for derived setups to insert leading records; the base version adds nothing.
            SerializeStartRecords(records);

            // Header and Footer records are added even when their text is empty.
            HeaderFooterStringRecord header = (HeaderFooterStringRecord)RecordFactory.CreateRecord(TBIFFRecord.Header);
            header.SetValue(CreateHeaderFooterString(m_arrHeaders));
            records.AddRecord(header);

            HeaderFooterStringRecord footer = (HeaderFooterStringRecord)RecordFactory.CreateRecord(TBIFFRecord.Footer);
            footer.SetValue(CreateHeaderFooterString(m_arrFooters));
            records.AddRecord(footer);

            PrintCenterRecord recHCenter = (PrintCenterRecord)RecordFactory.CreateRecord(TBIFFRecord.HCenter);
            // Centering is written as Options 1 or 0, which ParseRecord reads back as nonzero or
            // zero.
            recHCenter.Options = (ushort)(m_bHCenter ? 1 : 0);
            records.AddRecord(recHCenter);

            PrintCenterRecord recVCenter = (PrintCenterRecord)RecordFactory.CreateRecord(TBIFFRecord.VCenter);
            recVCenter.Options = (ushort)(m_bVCenter ? 1 : 0);
            records.AddRecord(recVCenter);

            // Margins equal to their defaults produce no record. Parse then leaves the defaults in
            // place, so a round trip gives the same values.
            SerializeMarginRecord(records, TBIFFRecord.LeftMargin, m_dLeftMargin, DEFAULT_LEFT_MARGIN);
            SerializeMarginRecord(records, TBIFFRecord.RightMargin, m_dRightMargin, DEFAULT_RIGHT_MARGIN);
            SerializeMarginRecord(records, TBIFFRecord.TopMargin, m_dTopMargin, DEFAULT_TOP_MARGIN);
            SerializeMarginRecord(records, TBIFFRecord.BottomMargin, m_dBottomMargin, DEFAULT_BOTTOM_MARGIN);

            // Printer settings exist only after a PrinterSettings record was parsed; otherwise
            // nothing is emitted for them.
            if (m_printerSettings != null)
            {
                records.AddRecord(m_printerSettings);
            }
            records.AddRecord(m_setup);

            // Rebuilt from the current flag bytes and part arrays on each call, so it always
            // reflects the latest values.
            HeaderFooterRecord hf = BuildHeaderFooterRecord();
            records.AddRecord(hf);

            // Base end hook appends the background bitmap when one with an image exists.
            SerializeEndRecords(records);
        }

        /// <summary>
        /// Serializes header and footer strings to record.
        /// </summary>
        /// <returns>Header/footer record.</returns>
        internal HeaderFooterRecord BuildHeaderFooterRecord()
        {
            // Each flag byte sets its bit only when it equals 1: odd/even 0x01, first page 0x02,
            // scale 0x04, align 0x08. With the defaults 0, 0, 1, 1, the bits ORed in are 0x04 |
            // 0x08 = 0x0C.
            HeaderFooterRecord footer = (HeaderFooterRecord)RecordFactory.CreateRecord(TBIFFRecord.HeaderFooter);

            if (DifferentOddEven == 1)
                footer.Options = (Byte)(footer.Options | 0x01);
            if (DifferentFirst == 1)
                footer.Options = (Byte)(footer.Options | 0x02);
            if (ScaleWithDoc == 1)
                footer.Options = (Byte)(footer.Options | 0x04);
            if (AlignWithMargins == 1)
                footer.Options = (Byte)(footer.Options | 0x08);

            // Even-page parts go to the record's LeftHeader/LeftFooter and first-page parts to
            // CenterHeader/CenterFooter. ParseRecord reads the same slots back, so the two
            // mappings must change together.
            footer.LeftHeader = CreateHeaderFooterString(m_arrEvenHeaders);
            footer.LeftFooter = CreateHeaderFooterString(m_arrEvenFooters);
            footer.CenterHeader = CreateHeaderFooterString(m_arrFirstHeaders);
            footer.CenterFooter = CreateHeaderFooterString(m_arrFirstFooters);

            return footer;
        }

        /// <summary>
        /// Serializes start records.
        /// </summary>
        /// <param name="records">List of records to serialize to.</param>
        internal virtual void SerializeStartRecords(RecordArrayList records)
        {
        }

        /// <summary>
        /// Serializes end recrds.
        /// </summary>
        /// <param name="records">List of records to serialize to.</param>
        internal virtual void SerializeEndRecords(RecordArrayList records)
        {
            // A null list is refused before the optional background record is added.
            if (records == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("g73oJ7CTMUURWVLgHfHm9Of08hQLp92R/MyDp+dwZmA=", 12));

            // Both a record and a non-null image are required; a Bitmap record whose image is null
            // is skipped.
            if (m_backgroundImage != null)
            {
                if (m_backgroundImage.GetImage() != null)
                    records.AddRecord(m_backgroundImage);
            }
        }
        /// <summary>
        /// Parses list of data into this object.
        /// </summary>
        /// <param name="data">List of input data to parse object from.</param>
        /// <param name="position">Position from which data should be parsed.</param>
        /// <returns>New starting position.</returns>
        internal virtual int Parse(IList<BiffRecordRaw> data, int position)
        {
            // Null input is rejected before any bounds check.
            if (data == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("aNo0nVpJJ/StrM62ErR8shhlgNfYYBpDEVIhskKGRCA=", 11));

            // The position must index an existing record, 0 through Count - 1, so an empty list
            // always throws.
            if (position < 0)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("aM0woUcE4H6E11Dt9QD3ZjP63Of1C2E024DSYkl5WSo=", 11), RecordTableEnumerator.b("d7gt5G0ohMt+7fSIUNlbIjSnnw3XZDrNaFMZkNpqp++XoPTU2d8QMg==", 11));

            int nMaxIndex = data.Count - 1;
            if (position > nMaxIndex)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("aM0woUcE4H6E11Dt9QD3ZjP63Of1C2E024DSYkl5WSo=", 11), RecordTableEnumerator.b("d7gt5G0ohMt+7fSIUNlbIjSnnw3XZDrNaFMZkNpqp++XoPTU2d8QMg==", 11));

            int iLastIndex = data.Count;

            // Consumes consecutive records for as long as ParseRecord recognises them.
            while (position < iLastIndex)
            {
                BiffRecordRaw rec = data[position];

                if (!ParseRecord(rec))
                {
                    // Steps back so the returned index is the last consumed record, not the
                    // rejected one. From position 1 in five records with record 4 rejected, the
                    // result is 3. If the first record is rejected, the result is position - 1.
                    position--;
                    break;
                }

                position++;
            }

            // When the loop runs off the end, the result is data.Count, one past the last index,
            // rather than the index of the last consumed record.
            return position;
        }

        /// <summary>
        /// Parses single record.
        /// </summary>
        /// <param name="record">Record to parse.</param>
        internal virtual bool ParseRecord(BiffRecordRaw record)
        {
            // A null record is refused with ArgumentNullException.
            if (record == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("g73oJ7CTMUURWVLgHfHm9Of08hQLp92R/MyDp+dwZmA=", 10));

            DoubleRecord flMargin = null;
            HeaderFooterRecord hf = null;
            TBIFFRecord typecode = record.TypeCode;


            // The explicit casts throw InvalidCastException if a record's runtime type does not
            // match its type code.
            switch (typecode)
            {
                case TBIFFRecord.Header:
                    HeaderFooterStringRecord service = (HeaderFooterStringRecord)record;
                    // Header text replaces all three header parts; a missing marker puts
                    // everything in the center.
                    m_arrHeaders = ParseHeaderFooterString(service.GetValue());
                    break;

                case TBIFFRecord.Footer:
                    HeaderFooterStringRecord service2 = (HeaderFooterStringRecord)record;
                    m_arrFooters = ParseHeaderFooterString(service2.GetValue());
                    break;

                case TBIFFRecord.HCenter:
                    var service3 = (PrintCenterRecord)record;
                    // Any nonzero Options value counts as centered.
                    m_bHCenter = (service3.Options != 0);
                    break;

                case TBIFFRecord.VCenter:
                    var service4 = (PrintCenterRecord)record;
                    m_bVCenter = (service4.Options != 0);
                    break;

                case TBIFFRecord.LeftMargin:
                    flMargin = (DoubleRecord)record;
                    // Margin records overwrite the defaults; without one the field keeps its
                    // initializer value.
                    m_dLeftMargin = flMargin.Value;
                    break;

                case TBIFFRecord.RightMargin:
                    flMargin = (DoubleRecord)record;
                    m_dRightMargin = flMargin.Value;
                    break;

                case TBIFFRecord.TopMargin:
                    flMargin = (DoubleRecord)record;
                    m_dTopMargin = flMargin.Value;
                    break;

                case TBIFFRecord.BottomMargin:
                    flMargin = (DoubleRecord)record;
                    m_dBottomMargin = flMargin.Value;
                    break;

                case TBIFFRecord.PrinterSettings:
                    // The record object is kept and later handed back by both serialization paths
                    // unchanged.
                    m_printerSettings = (PrinterSettingsRecord)record;
                    break;

                case TBIFFRecord.PrintSetup:
                    // Replaces the constructor's default record, so every property backed by
                    // m_setup now reflects the file.
                    m_setup = (PrintSetupRecord)record;
                    break;

                case TBIFFRecord.HeaderFooter:
                    hf = (HeaderFooterRecord)record;
                    // The bits can only raise DifferentOddEven and DifferentFirst to 1 and only
                    // lower ScaleWithDoc and AlignWithMargins to 0. The outcome is correct only on
                    // top of the field initializers.
                    if ((hf.Options & 0x01) != 0)
                        DifferentOddEven = 1;
                    if ((hf.Options & 0x02) != 0)
                        DifferentFirst = 1;
                    if ((hf.Options & 0x04) == 0)
                        ScaleWithDoc = 0;
                    if ((hf.Options & 0x08) == 0)
                        AlignWithMargins = 0;
                    // Same slot mapping as BuildHeaderFooterRecord: the Left slots carry even-page
                    // text and the Center slots first-page text.
                    m_arrEvenHeaders = ParseHeaderFooterString(hf.LeftHeader);
                    m_arrEvenFooters = ParseHeaderFooterString(hf.LeftFooter);
                    m_arrFirstHeaders = ParseHeaderFooterString(hf.CenterHeader);
                    m_arrFirstFooters = ParseHeaderFooterString(hf.CenterFooter);
                    break;

                case TBIFFRecord.Bitmap:
                    // The parsed bitmap record becomes the background image returned by
                    // BackgoundImage.
                    m_backgroundImage = (BitmapRecord)record;
                    break;

                // An unrecognised record ends the page setup block; Parse uses this false result
                // to stop.
                default: return false;

            }

            return true;
        }

        /// <summary>
        /// Takes the record at the current position if it has the specified type,
        /// otherwise creates a new record of that type.
        /// </summary>
        internal BiffRecordRaw TakeOrCreateRecord(System.Collections.IList records, ref int position, TBIFFRecord type)
        {
            // Advances only when the record at the position has the requested type. Otherwise a
            // new default record is returned and the position stays, so the caller can supply a
            // record the list lacks.
            BiffRecordRaw ret = (BiffRecordRaw)records[position];
            if (ret.TypeCode == type)
                position++;
            else
                ret = RecordFactory.CreateRecord(type);
            return ret;
        }

        internal BiffRecordRaw TakeNextRecord(System.Collections.IList records, ref int position)
        {
            // Returns the record at the position and advances past it; the position must be within
            // the list.
            return (BiffRecordRaw)records[position++];
        }

        /// <summary>
        /// Searches for the next record of the specified type forward.
        /// </summary>
        internal BiffRecordRaw TakeNextRecordOfType(System.Collections.IList records, ref int position, TBIFFRecord type)
        {
            BiffRecordRaw ret;
            do
            {
                // Each step moves past the inspected record. Once the position reaches Count the
                // method returns null, and on a match it leaves the position just after the found
                // record.
                ret = (BiffRecordRaw)records[position];
                position++;
                if (position >= records.Count)
                    return null;
            }
            while (ret.TypeCode != type);
            return ret;
        }

        /// <summary>
        /// Serializes margin.
        /// </summary>
        /// <param name="records">List to serialize to.</param>
        /// <param name="type">Type of TBIFF record to serialize.</param>
        /// <param name="margin">Margin to serialize.</param>
        /// <param name="DEFAULT">Margin.</param>
        private void SerializeMarginRecord(RecordArrayList records, TBIFFRecord type, double margin, double DEFAULT)
        {
            // Exact equality with the default suppresses the record, matching WriteMarginRecord
            // and the 12-byte margin terms in GetStoreSize.
            if (margin != DEFAULT)
            {
                DoubleRecord recMargin = (DoubleRecord)RecordFactory.CreateRecord(type);
                recMargin.Value = margin;
                records.AddRecord(recMargin);
            }
        }

        /// <summary>
        /// Marks the parent worksheet as changed.
        /// </summary>
        protected void SetChanged()
        {
            // Every setter's change notification goes to the worksheet resolved by FindParents.
            m_sheet.SetChanged();
        }

        #region IRecordStorage Members

        /// <summary>
        /// Gets object's TBIFF record code.
        /// </summary>
        public TBIFFRecord TypeCode
        {
            get
            {
                // The page setup stands for a group of records, so it reports Unknown instead of a
                // single type code.
                return TBIFFRecord.Unknown;
            }
        }

        /// <summary>
        /// Gets sub-records count.
        /// </summary>
        public int RecordCode
        {
            get
            {
                // Reported as 0 regardless of how many records the setup writes.
                return 0;
            }
        }

        /// <summary>
        /// Gets whether record needs additional data array to be serialized/parsed.
        /// </summary>
        public bool NeedDataArray
        {
            get
            {
                // No extra data array is used; the records are produced directly by FillStream.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets stream position, where record begins.
        /// </summary>
        public long StreamPos
        {
            get
            {
                // Always -1, and the setter discards its value, since the group has no single
                // stream position.
                return -1;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets data size provided by object.
        /// </summary>
        public virtual int GetStoreSize(ExcelVersion version)
        {
            // Each record costs a 4-byte header plus its data. The 12 covers HCenter and VCenter
            // at 6 bytes each, the setup and printer settings add 4 to their data size, and each
            // non-default margin adds 12.
            int nSize = 0;

            nSize += 12 + m_setup.GetStoreSize(version) + 4 +
                        ((m_printerSettings != null) ? m_printerSettings.GetStoreSize(version) + 4 : 0) +
                        ((m_dBottomMargin != DEFAULT_BOTTOM_MARGIN) ? 12 : 0) +
                        ((m_dTopMargin != DEFAULT_TOP_MARGIN) ? 12 : 0) +
                        ((m_dRightMargin != DEFAULT_RIGHT_MARGIN) ? 12 : 0) +
                        ((m_dLeftMargin != DEFAULT_LEFT_MARGIN) ? 12 : 0);

            // Header and Footer data take two bytes per character plus 3 when non-empty. A
            // 10-character header costs 10 * 2 + 3 + 4 = 27 bytes, the count WriteStringRecord
            // returns for it.
            int nHeaderLen = FullHeaderString.Length;
            int nFooterLen = FullFooterString.Length;
            if (nHeaderLen > 0)
                nSize += nHeaderLen * 2 + 3;
            // The 4-byte record header is counted even for an empty string, which
            // WriteStringRecord writes with length 0.
            nSize += 4;

            if (nFooterLen > 0)
                nSize += nFooterLen * 2 + 3;
            nSize += 4;

            // Adds the background bitmap record plus its 4-byte header.
            if (m_backgroundImage != null)
                nSize += m_backgroundImage.GetStoreSize(version) + 4;

            // Rebuilds the HeaderFooter record to size it, the same way FillStream builds the one
            // it writes.
            HeaderFooterRecord Footer = BuildHeaderFooterRecord();
            nSize += Footer.GetStoreSize(version) + 4;
            // This method does not call FillStreamStart, so a derived class whose hooks write
            // extra bytes must override this too.
            return nSize;
        }

        /// <summary>
        /// Fills output array with own data as the BIFf record,
        /// provider should be used to get all the necessary data(fonts,extended formats,rows,columns,etc.).
        /// </summary>
        ///
        /// <returns>Actual array size.</returns>
        internal int FillStream(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor,
            int streamPosition)
        {
            // pos is both the running byte count returned and, added to streamPosition, the
            // absolute offset each record passes to the encryptor.
            int pos = FillStreamStart(writer, provider, encryptor, streamPosition);

            // The full strings are rebuilt from the part arrays here, exactly as GetStoreSize
            // measures them.
            pos += WriteStringRecord(writer, provider, encryptor, TBIFFRecord.Header, FullHeaderString, streamPosition + pos);
            pos += WriteStringRecord(writer, provider, encryptor, TBIFFRecord.Footer, FullFooterString, streamPosition + pos);

            // Centering records are always written, 6 bytes each, with value 1 or 0.
            pos += WriteUInt16Record(writer, provider, encryptor, TBIFFRecord.HCenter, (ushort)(m_bHCenter ? 1 : 0), streamPosition + pos);
            pos += WriteUInt16Record(writer, provider, encryptor, TBIFFRecord.VCenter, (ushort)(m_bVCenter ? 1 : 0), streamPosition + pos);

            // Default margins write nothing and add 0 to pos.
            pos += WriteMarginRecord(writer, provider, encryptor, TBIFFRecord.LeftMargin, m_dLeftMargin, DEFAULT_LEFT_MARGIN, streamPosition + pos);
            pos += WriteMarginRecord(writer, provider, encryptor, TBIFFRecord.RightMargin, m_dRightMargin, DEFAULT_RIGHT_MARGIN, streamPosition + pos);
            pos += WriteMarginRecord(writer, provider, encryptor, TBIFFRecord.TopMargin, m_dTopMargin, DEFAULT_TOP_MARGIN, streamPosition + pos);
            pos += WriteMarginRecord(writer, provider, encryptor, TBIFFRecord.BottomMargin, m_dBottomMargin, DEFAULT_BOTTOM_MARGIN, streamPosition + pos);

            // Printer settings are written only when a record was parsed, matching the conditional
            // term in GetStoreSize.
            if (m_printerSettings != null)
                pos += m_printerSettings.FillStream(writer, provider, encryptor, streamPosition + pos);

            // The setup record writes itself and reports its own length.
            pos += m_setup.FillStream(writer, provider, encryptor, streamPosition + pos);

            HeaderFooterRecord hf = BuildHeaderFooterRecord();
            // A fresh HeaderFooter record carries the current flag bytes and even/first-page
            // texts.
            pos += hf.FillStream(writer, provider, encryptor, streamPosition + pos);

            // The base end hook writes the background bitmap when present.
            pos += FillStreamEnd(writer, provider, encryptor, streamPosition + pos);

            return pos;
        }

        /// <summary>
        /// Serializes string record.
        /// </summary>
        /// <returns>Stream position.</returns>
        private int WriteStringRecord(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor, TBIFFRecord type, string value, int streamPosition)
        {
            // The record is assembled at offset 0 of the provider: a 2-byte type, a 2-byte length,
            // then the text.
            int pos = 0;
            provider.WriteUInt16(pos, (ushort)type);
            pos += 2;

            int strLen;
            // The length field is two bytes per character plus 3 when text is present. "abc" gives
            // 9, and an empty or null string gives 0.
            if (value != null)
                strLen = value.Length * 2;
            else
                strLen = 0;

            if (strLen > 0)
            {
                strLen += 3;
            }

            provider.WriteInt16(pos, (short)strLen);
            pos += 2;

            // The string writer advances pos past whatever it wrote.
            provider.WriteString16BitUpdateOffset(ref pos, value);
            // Adds the 4 header bytes to the returned size, so "abc" returns 13 and empty text
            // returns 4.
            strLen += 4;

            // The cast requires a ByteArrayDataProvider and throws InvalidCastException for any
            // other provider type.
            ByteArrayDataProvider byteProvider = (ByteArrayDataProvider)provider;

            // Encryption starts at offset 4, after the type and length fields, with the matching
            // absolute stream position.
            if (encryptor != null)
            {
                encryptor.Encrypt(provider, 4, strLen, streamPosition + 4);
            }

            // Copies the assembled bytes from the provider into the writer.
            provider.WriteInto(writer, 0, strLen, byteProvider.Find());
            return strLen;
        }

        /// <summary>
        /// Serializes ushort record.
        /// </summary>
        /// <returns>Stream position.</returns>
        [System.CLSCompliant(false)]
        internal int WriteUInt16Record(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor, TBIFFRecord type, ushort value, int streamPosition)
        {
            // A fixed 6-byte record: type, length 2, then the value.
            int pos = 0;

            provider.WriteUInt16(pos, (ushort)type);
            pos += 2;

            provider.WriteUInt16(pos, 2);
            pos += 2;

            provider.WriteUInt16(pos, value);
            // Only the 2 data bytes after the header are encrypted, at streamPosition + 4.
            if (encryptor != null)
            {
                encryptor.Encrypt(provider, 4, 2, streamPosition + 4);

            }
            provider.WriteInto(writer, 0, 6, null);
            return 6;
        }

        /// <summary>
        /// Serializes margin.
        /// </summary>
        /// <returns>Stream position.</returns>
        private int WriteMarginRecord(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor, TBIFFRecord type, double margin, double defaultMargin, int streamPosition)
        {
            // A default margin produces no bytes and returns 0, mirroring SerializeMarginRecord
            // and GetStoreSize.
            if (margin == defaultMargin)
                return 0;

            int pos = 0;
            provider.WriteUInt16(pos, (ushort)type);
            pos += 2;

            // A data length of 8 for the double makes the whole record 12 bytes.
            provider.WriteUInt16(pos, 8);
            pos += 2;

            provider.WriteDouble(pos, margin);
            if (encryptor != null)
            {
                // Encrypts the 8 data bytes, leaving the 4-byte header as written.
                encryptor.Encrypt(provider, 4, 8, streamPosition + 4);
            }
            provider.WriteInto(writer, 0, 12, null);
            return 12;
        }

        /// <summary>
        /// Writes records that precede the page setup records.
        /// </summary>
        /// <returns>Number of written bytes.</returns>
        internal virtual int FillStreamStart(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor,
            int streamPosition)
        {
            // Hook for derived setups to write leading records; the base writes nothing and
            // returns 0.
            return 0;
        }

        /// <summary>
        /// Writes records that follow the page setup records.
        /// </summary>
        /// <returns>Number of written bytes.</returns>
        internal virtual int FillStreamEnd(System.IO.BinaryWriter writer, DataProvider provider, IEncryptor encryptor,
            int streamPosition)
        {
            // Writes the background bitmap only when both the record and its image exist, and
            // returns 0 otherwise.
            int pos = 0;
            if (m_backgroundImage != null)
            {
                if (m_backgroundImage.GetImage() != null)
                    pos = m_backgroundImage.FillStream(writer, provider, encryptor, streamPosition);
            }
            return pos;
        }

        #endregion
    }
}
