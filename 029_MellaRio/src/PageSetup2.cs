/*
 * Holds a worksheet's page-layout settings: margins, paper, scaling, print order, print titles,
 * print area, header and footer text for default, even and first pages, and header and footer
 * pictures. ParseSetupRecord reads a fixed 34-byte setup record into these fields, and
 * GetSetupRecord writes them back with the same offsets and bits. ParseHeaderRecord and
 * ParseFooterRecord decode header and footer text and split it into three sections with
 * SplitSections. Several setters share state: turning on HasPrinterSettings resets printer
 * defaults, Zoom and the FitToPages setters switch isPercentScale, and OnColumnsRemoved and
 * OnRowsRemoved rewrite title and area ranges when the sheet shrinks. Pictures live in a
 * ShapeCollection built on first use and are found by a stored name.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PageSetup2
{
    /// <summary>
    /// Print title column ranges as text. OnColumnsRemoved parses and rewrites this string, and
    /// sets it to null once every range has been removed.
    /// </summary>
    private string printTitleColumns;
    private string printTitleRows;
    /// <summary>
    /// Set when either title string is assigned through its public setter, or rewritten after a
    /// column or row removal; callers read and clear it through IsPrintTitlesChanged.
    /// </summary>
    private bool printTitlesChanged;
    private bool isModified;
    /// <summary>
    /// Static, so all instances share it; the FormatCodeRegex getter builds it on first use.
    /// </summary>
    private static Regex formatCodeRegex;
    private Worksheet2 worksheet;
    private bool isBlackAndWhite;
    private bool centerHorizontally;
    private bool centerVertically;
    private bool isDraft;
    /// <summary>
    /// Raw printer bytes kept exactly as assigned; CopyFrom gives the copy its own array.
    /// </summary>
    private byte[] printerData;
    private PrintOrder printOrder;
    private bool isNoOrientation;
    private bool printGridlines;
    private bool printHeadings;
    /// <summary>
    /// Each holds three slots, indexed 0, 1 and 2 for the sections that GetSectionCode names 'L',
    /// 'C' and 'R'. The constructor allocates only the default header and footer arrays; the
    /// even-page and first-page arrays stay null until one of their setters creates them.
    /// </summary>
    internal string[] headerSections;
    internal string[] footerSections;
    internal string[] evenPageHeaderSections;
    internal string[] evenPageFooterSections;
    internal string[] firstPageHeaderSections;
    internal string[] firstPageFooterSections;
    /// <summary>
    /// Print area range list as text. OnColumnsRemoved and OnRowsRemoved rewrite it, and the
    /// PrintArea setter marks it changed.
    /// </summary>
    private string printArea;
    private bool printAreaChanged;
    private ShapeCollection headerFooterShapes;

    /// <summary>
    /// Margins are kept in inches: each ...Cm property multiplies by 2.54 on read and divides by
    /// 2.54 on write, so setting LeftMarginCm to 2.54 stores 1.0.
    /// </summary>
    private double footerMargin = 0.5;
    private double headerMargin = 0.5;
    private double leftMargin = 0.75;
    private double rightMargin = 0.75;
    private double topMargin = 1d;
    private double bottomMargin = 1d;
    /// <summary>
    /// GetSetupRecord writes this number together with autoFirstPageNumber; any value other than 1
    /// sets the manual-numbering bit.
    /// </summary>
    private int firstPageNumber = 1;
    private int fitToPagesTall = 1;
    private int fitToPagesWide = 1;
    /// <summary>
    /// True when the page is scaled by zoom and false when it is fitted to a page count. Zoom(int)
    /// sets it, and the FitToPagesTall and FitToPagesWide setters clear it.
    /// </summary>
    private bool isPercentScale = true;
    private PaperSize3 paperSize = PaperSize3.A4;
    private FlagKind orientation = FlagKind.Portrait;
    private Alignment5 printComments = Alignment5.None;
    private HAlign printErrors = HAlign.Displayed;
    private int zoom = 100;
    /// <summary>
    /// A value of -1 means no raw paper number is held and paperSize applies; any other value is
    /// what PaperSizeValue and GetSetupRecord report instead.
    /// </summary>
    private int rawPaperSize = -1;
    private bool autoFirstPageNumber = true;
    /// <summary>
    /// ParseSetupRecord assigns this field directly, so the default reset done by the
    /// HasPrinterSettings setter is skipped there.
    /// </summary>
    private bool hasPrinterSettings = true;
    /// <summary>
    /// Set from hasPrinterSettings when a setup record carries a positive resolution, and cleared
    /// by the PrintQuality setter.
    /// </summary>
    internal bool isAutomaticScale = true;
    private int horizontalResolution = 300;
    private int verticalResolution = 300;
    private int copies = 1;
    /// <summary>
    /// Bit flags read by DifferentOddEven (1), DifferentFirst (2), ScaleWithDocument (4) and
    /// AlignWithMargins (8). The default of 4 turns on only ScaleWithDocument.
    /// </summary>
    private byte headerFooterFlags = 4;

    /// <summary>
    /// Allocates only the default header and footer arrays. SetHeader and SetFooter rely on this,
    /// because they index those arrays without a null check.
    /// </summary>
    internal PageSetup2(Worksheet2 sheet)
    {
        headerSections = new string[3];
        footerSections = new string[3];
        worksheet = sheet;
        paperSize = PaperSize3.A4;
    }

    /// <summary>
    /// Created on the first read and then reused. GetHeaderText and the other ...Text getters
    /// delete every match from the stored section text.
    /// </summary>
    private static Regex FormatCodeRegex
    {
        get
        {
            if (formatCodeRegex == null)
            {
                formatCodeRegex = new Regex(RecordTableEnumerator.b("", 13));
            }
            return formatCodeRegex;
        }
    }

    internal bool IsModified
    {
        get { return isModified; }
        set { isModified = value; }
    }

    /// <summary>
    /// Copies another setup's page settings into this one, one field at a time. Of the section
    /// arrays, only the default header and footer arrays are copied; header and footer pictures are
    /// rebuilt through options.
    /// </summary>
    internal void CopyFrom(PageSetup2 source, PropertyBag options)
    {
        printTitleColumns = source.printTitleColumns;
        printTitleRows = source.printTitleRows;
        printTitlesChanged = source.printTitlesChanged;
        isBlackAndWhite = source.isBlackAndWhite;
        bottomMargin = source.bottomMargin;
        centerHorizontally = source.centerHorizontally;
        centerVertically = source.centerVertically;
        isDraft = source.isDraft;
        firstPageNumber = source.firstPageNumber;
        fitToPagesTall = source.fitToPagesTall;
        fitToPagesWide = source.fitToPagesWide;
        isPercentScale = source.isPercentScale;
        headerMargin = source.headerMargin;
        footerMargin = source.footerMargin;
        autoFirstPageNumber = source.autoFirstPageNumber;
        leftMargin = source.leftMargin;
        printOrder = source.printOrder;
        orientation = source.orientation;
        isNoOrientation = source.isNoOrientation;
        paperSize = source.paperSize;

        // The printer bytes go into a new array, so the two setups never share one. When the
        // source has no bytes, this setup keeps whatever printerData it already had.
        if (source.printerData != null && source.printerData.Length > 0)
        {
            printerData = new byte[source.printerData.Length];
            Array.Copy(source.printerData, printerData, source.printerData.Length);
        }

        printComments = source.printComments;
        printErrors = source.printErrors;
        printHeadings = source.printHeadings;
        printGridlines = source.printGridlines;
        rightMargin = source.rightMargin;
        topMargin = source.topMargin;
        zoom = source.zoom;
        headerFooterFlags = source.headerFooterFlags;

        // New three-slot arrays are made so that a later SetHeader or SetFooter on one setup
        // cannot change the other. The loops read three entries, which matches every array this
        // class allocates.
        if (source.headerSections != null)
        {
            headerSections = new string[3];
            for (int i = 0; i < 3; i++)
            {
                headerSections[i] = source.headerSections[i];
            }
        }

        if (source.footerSections != null)
        {
            footerSections = new string[3];
            for (int i = 0; i < 3; i++)
            {
                footerSections[i] = source.footerSections[i];
            }
        }

        printAreaChanged = source.printAreaChanged;
        printArea = source.printArea;
        // Cleared first, so the HeaderFooterShapes getter below builds a new collection owned by
        // this setup instead of adding to the old one.
        headerFooterShapes = null;

        if (source.headerFooterShapes != null && source.headerFooterShapes.Count != 0)
        {
            // Each source shape is cast to PictureShape, so a shape of any other type throws
            // InvalidCastException. Each copy is created against this setup's collection and then
            // added to it.
            foreach (DrawingObject shape in source.headerFooterShapes)
            {
                PictureShape sourcePicture = (PictureShape)shape;
                PictureShape picture = new PictureShape(HeaderFooterShapes);
                picture.CopyFrom(sourcePicture, options);
                HeaderFooterShapes.trq(picture);
            }
        }

        horizontalResolution = source.horizontalResolution;
        verticalResolution = source.verticalResolution;
        isAutomaticScale = source.isAutomaticScale;
    }

    /// <summary>
    /// Adjusts the print title columns and the print area after count columns starting at index are
    /// removed. RangeUtilities.AdjustColumnSpan shifts or trims each range and reports through
    /// removed when nothing of it is left; such ranges are dropped from the list.
    /// </summary>
    internal void OnColumnsRemoved(int index, int count)
    {
        if (printTitleColumns != null)
        {
            ArrayList ranges = RangeUtilities.ParseColumnRanges(printTitleColumns);
            for (int i = 0; i < ranges.Count; i++)
            {
                RangeBounds range = (RangeBounds)ranges[i];
                bool removed = false;
                range = RangeUtilities.AdjustColumnSpan(range, index, count, ref removed);
                if (removed)
                {
                    // The i-- makes the loop look at the same position again, because after
                    // RemoveAt it holds the next range.
                    ranges.RemoveAt(i--);
                }
                else
                {
                    ranges[i] = range;
                }
            }
            // When at least one range survives, the list is formatted back to text and the titles
            // are marked changed; when none survive, the string becomes null.
            if (ranges.Count != 0)
            {
                printTitleColumns = RangeUtilities.FormatColumnRanges(ranges, true);
                printTitlesChanged = true;
            }
            else
            {
                printTitleColumns = null;
            }
        }

        // With no print area, only the titles needed updating.
        if (printArea == null)
        {
            return;
        }

        ArrayList areas = RangeUtilities.ParseRangeList(printArea);
        for (int i = 0; i < areas.Count; i++)
        {
            RangeBounds area = (RangeBounds)areas[i];
            // An area whose FirstY or LastY is -1 is left as it is and stays in the list.
            if (area.FirstY == -1 || area.LastY == -1)
            {
                continue;
            }
            bool removed = false;
            area = RangeUtilities.AdjustColumnSpan(area, index, count, ref removed);
            if (removed)
            {
                areas.RemoveAt(i--);
            }
            else
            {
                areas[i] = area;
            }
        }
        // An empty result clears both the area and its changed flag, so the area is no longer
        // reported as changed.
        if (areas.Count != 0)
        {
            printArea = RangeUtilities.FormatRanges(areas, true);
            printAreaChanged = true;
        }
        else
        {
            printArea = null;
            printAreaChanged = false;
        }
    }

    /// <summary>
    /// Row counterpart of OnColumnsRemoved: title rows and print areas go through AdjustRowSpan,
    /// and ranges whose FirstX is -1 are skipped in both lists.
    /// </summary>
    internal void OnRowsRemoved(int index, int count)
    {
        if (printTitleRows != null)
        {
            ArrayList ranges = RangeUtilities.ParseRowRanges(printTitleRows);
            for (int i = 0; i < ranges.Count; i++)
            {
                RangeBounds range = (RangeBounds)ranges[i];
                // Title ranges with FirstX of -1 are kept unchanged.
                if (range.FirstX == -1)
                {
                    continue;
                }
                bool removed = false;
                range = RangeUtilities.AdjustRowSpan(range, index, count, ref removed);
                if (removed)
                {
                    ranges.RemoveAt(i--);
                }
                else
                {
                    ranges[i] = range;
                }
            }
            if (ranges.Count != 0)
            {
                printTitleRows = RangeUtilities.FormatRowRanges(ranges, true);
                printTitlesChanged = true;
            }
            else
            {
                printTitleRows = null;
            }
        }

        if (printArea == null)
        {
            return;
        }

        ArrayList areas = RangeUtilities.ParseRangeList(printArea);
        for (int i = 0; i < areas.Count; i++)
        {
            RangeBounds area = (RangeBounds)areas[i];
            if (area.FirstX == -1)
            {
                continue;
            }
            bool removed = false;
            area = RangeUtilities.AdjustRowSpan(area, index, count, ref removed);
            if (removed)
            {
                areas.RemoveAt(i--);
            }
            else
            {
                areas[i] = area;
            }
        }
        if (areas.Count != 0)
        {
            printArea = RangeUtilities.FormatRanges(areas, true);
            printAreaChanged = true;
        }
        else
        {
            printArea = null;
            printAreaChanged = false;
        }
    }

    public string PrintTitleColumns()
    { return printTitleColumns; }

    /// <summary>
    /// Any assigned value, null included, marks the titles as changed.
    /// </summary>
    public void PrintTitleColumns(string value)
    {
            printTitleColumns = value;
            printTitlesChanged = true;
        }

    public string PrintTitleRows()
    { return printTitleRows; }

    public void PrintTitleRows(string value)
    {
            printTitleRows = value;
            printTitlesChanged = true;
        }

    /// <summary>
    /// Reports whether either title string was assigned or rewritten since the flag was last
    /// cleared.
    /// </summary>
    internal bool IsPrintTitlesChanged
    {
        get { return printTitlesChanged; }
        set { printTitlesChanged = value; }
    }

    public bool BlackAndWhite()
    { return isBlackAndWhite; }

    public void BlackAndWhite(bool value)
    { isBlackAndWhite = value; }

    public bool CenterHorizontally()
    { return centerHorizontally; }

    public void CenterHorizontally(bool value)
    { centerHorizontally = value; }

    public bool CenterVertically()
    { return centerVertically; }

    public void CenterVertically(bool value)
    { centerVertically = value; }

    public bool Draft()
    { return isDraft; }

    public void Draft(bool value)
    { isDraft = value; }

    /// <summary>
    /// Reads and writes the same field as Draft() and Draft(bool).
    /// </summary>
    public bool DraftQuality
    {
        get { return isDraft; }
        set { isDraft = value; }
    }

    /// <summary>
    /// footerMargin holds inches, so the default 0.5 reads here as 1.27.
    /// </summary>
    public double FooterMarginCm
    {
        get { return footerMargin * 2.54; }
        set { footerMargin = value / 2.54; }
    }

    public double FooterMargin()
    { return footerMargin; }

    public void FooterMargin(double value)
    { footerMargin = value; }

    public double HeaderMarginCm
    {
        get { return headerMargin * 2.54; }
        set { headerMargin = value / 2.54; }
    }

    public double HeaderMargin()
    { return headerMargin; }

    public void HeaderMargin(double value)
    { headerMargin = value; }

    /// <summary>
    /// Returns and stores the array itself, without copying it.
    /// </summary>
    internal byte[] PrinterData
    {
        get { return printerData; }
        set { printerData = value; }
    }

    public double LeftMarginCm
    {
        get { return leftMargin * 2.54; }
        set { leftMargin = value / 2.54; }
    }

    public double LeftMargin()
    { return leftMargin; }

    public void LeftMargin(double value)
    { leftMargin = value; }

    public double RightMarginCm
    {
        get { return rightMargin * 2.54; }
        set { rightMargin = value / 2.54; }
    }

    public double RightMargin()
    { return rightMargin; }

    public void RightMargin(double value)
    { rightMargin = value; }

    public double TopMarginCm
    {
        get { return topMargin * 2.54; }
        set { topMargin = value / 2.54; }
    }

    public double TopMargin()
    { return topMargin; }

    public void TopMargin(double value)
    { topMargin = value; }

    public double BottomMarginCm
    {
        get { return bottomMargin * 2.54; }
        set { bottomMargin = value / 2.54; }
    }

    public double BottomMargin()
    { return bottomMargin; }

    public void BottomMargin(double value)
    { bottomMargin = value; }

    public int FirstPageNumber()
    { return firstPageNumber; }

    /// <summary>
    /// An explicit first page number turns off automatic numbering, and GetSetupRecord then sets
    /// bit 128 of byte 10.
    /// </summary>
    public void FirstPageNumber(int value)
    {
            firstPageNumber = value;
            autoFirstPageNumber = false;
        }

    /// <summary>
    /// Values outside 0 to 65535 are ignored without an error. A valid value first turns on
    /// HasPrinterSettings, which may reset paper, copies and resolution to their defaults, and then
    /// switches scaling from zoom to fit-to-pages.
    /// </summary>
    public int FitToPagesTall
    {
        get { return fitToPagesTall; }
        set
        {
            if (value < 0 || value > 65535)
            {
                return;
            }
            HasPrinterSettings = true;
            fitToPagesTall = value;
            isPercentScale = false;
        }
    }

    /// <summary>
    /// Stores the value with no range check and leaves isPercentScale and HasPrinterSettings
    /// unchanged.
    /// </summary>
    internal void SetFitToPagesTall(int value)
    {
        fitToPagesTall = value;
    }

    internal void SetFitToPagesWide(int value)
    {
        fitToPagesWide = value;
    }

    /// <summary>
    /// Same rules as FitToPagesTall: out-of-range values are ignored, and a valid one switches to
    /// fit-to-pages scaling.
    /// </summary>
    public int FitToPagesWide
    {
        get { return fitToPagesWide; }
        set
        {
            if (value < 0 || value > 65535)
            {
                return;
            }
            HasPrinterSettings = true;
            fitToPagesWide = value;
            isPercentScale = false;
        }
    }

    public bool IsPercentScale
    {
        get { return isPercentScale; }
        set { isPercentScale = value; }
    }

    public PrintOrder Order
    {
        get { return printOrder; }
        set { printOrder = value; }
    }

    public PaperSize3 PaperSize()
    { return paperSize; }

    /// <summary>
    /// HasPrinterSettings is set before paperSize, so a reset to A4 caused by turning it on cannot
    /// overwrite the new size. Clearing rawPaperSize makes the enum value the one reported.
    /// </summary>
    public void PaperSize(PaperSize3 value)
    {
            HasPrinterSettings = true;
            paperSize = value;
            rawPaperSize = -1;
        }

    /// <summary>
    /// Sets Landscape and clears the no-orientation flag.
    /// </summary>
    internal void ResetOrientation()
    {
        orientation = FlagKind.Landscape;
        isNoOrientation = false;
    }

    /// <summary>
    /// The getter prefers rawPaperSize whenever one is held. The setter maps 1 to 41 onto
    /// PaperSize3 and leaves rawPaperSize as it is; any other value, including 0 and negatives, is
    /// stored only as the raw number. For example, setting 9 changes paperSize, while setting 70
    /// leaves paperSize unchanged and stores 70 as raw.
    /// </summary>
    internal int PaperSizeValue
    {
        get
        {
            if (rawPaperSize != -1)
            {
                return rawPaperSize;
            }
            return (int)paperSize;
        }
        set
        {
            if (value > 0 && value < 42)
            {
                paperSize = (PaperSize3)value;
                return;
            }
            rawPaperSize = value;
        }
    }

    /// <summary>
    /// Set from bit 64 of a setup record; while it is true, ParseSetupRecord reports Portrait.
    /// </summary>
    internal bool IsNoOrientation
    {
        get { return isNoOrientation; }
        set { isNoOrientation = value; }
    }

    public FlagKind Orientation()
    { return orientation; }

    /// <summary>
    /// Uses the same order as PaperSize: HasPrinterSettings is turned on before the value is
    /// stored, then the no-orientation flag is cleared.
    /// </summary>
    public void Orientation(FlagKind value)
    {
            HasPrinterSettings = true;
            orientation = value;
            isNoOrientation = false;
        }

    public Alignment5 PrintComments
    {
        get { return printComments; }
        set { printComments = value; }
    }

    public HAlign PrintErrors
    {
        get { return printErrors; }
        set { printErrors = value; }
    }

    public bool PrintGridlines
    {
        get { return printGridlines; }
        set { printGridlines = value; }
    }

    public bool PrintHeadings
    {
        get { return printHeadings; }
        set { printHeadings = value; }
    }

    public int Zoom()
    { return zoom; }

    /// <summary>
    /// Values outside 10 to 400 throw ArgumentException, while the FitToPages setters drop bad
    /// values silently. A valid zoom switches scaling back to percentage.
    /// </summary>
    public void Zoom(int value)
    {
            if (value < 10 || value > 400)
            {
                throw new ArgumentException(RecordTableEnumerator.b("", 8));
            }
            HasPrinterSettings = true;
            zoom = value;
            isPercentScale = true;
        }

    /// <summary>
    /// Stores the value with no range check, and changes neither isPercentScale nor
    /// HasPrinterSettings.
    /// </summary>
    internal void SetZoom(int value)
    {
        zoom = value;
    }

    /// <summary>
    /// Returns -1 when no raw paper number is held.
    /// </summary>
    internal int RawPaperSize
    {
        get { return rawPaperSize; }
    }

    public bool AutoFirstPageNumber
    {
        get { return autoFirstPageNumber; }
        set { autoFirstPageNumber = value; }
    }

    /// <summary>
    /// Reads a setup record of at least 34 bytes; a shorter array is ignored and changes no
    /// setting. Layout: paper at 0, scale at 2, first page number at 4, fit width at 6, fit height
    /// at 8, flag bytes at 10 and 11, resolutions at 12 and 14, header and footer margins as
    /// doubles at 16 and 24, and copies at 32.
    /// </summary>
    internal void ParseSetupRecord(byte[] data)
    {
        if (data.Length < 34)
        {
            return;
        }

        ushort paper = BitConverter.ToUInt16(data, 0);
        // A paper value of 0, or of 256 and above, leaves the current size as it was. Values 1 to
        // 118 become PaperSize3, and 119 to 255 go to rawPaperSize, leaving paperSize unchanged.
        if (paper > 0 && paper < 256)
        {
            if (paper <= 118)
            {
                paperSize = (PaperSize3)paper;
            }
            else
            {
                rawPaperSize = paper;
            }
        }

        // The first page number is read as signed 16-bit, while the two fit counts are unsigned.
        firstPageNumber = BitConverter.ToInt16(data, 4);
        fitToPagesWide = BitConverter.ToUInt16(data, 6);
        fitToPagesTall = BitConverter.ToUInt16(data, 8);

        // Bit 1 of byte 10 chooses the print order and bit 2 the orientation; a set orientation
        // bit means Portrait.
        printOrder = (data[10] & 1) != 0 ? PrintOrder.OverThenDown : PrintOrder.DownThenOver;
        orientation = (data[10] & 2) != 0 ? FlagKind.Portrait : FlagKind.Landscape;

        // Bit 4 set means the record has no printer settings. The scale at offset 2 is used only
        // when that bit is clear, and only when it lies between 10 and 400, so a scale of 5 leaves
        // zoom unchanged. The field is assigned directly, which avoids the default reset in the
        // HasPrinterSettings setter.
        if ((data[10] & 4) == 0)
        {
            hasPrinterSettings = true;
            ushort scale = BitConverter.ToUInt16(data, 2);
            if (scale >= 10 && scale <= 400)
            {
                zoom = scale;
            }
        }
        else
        {
            // With bit 4 set, orientation becomes Portrait unless the worksheet's PrintMode()
            // returns BoundSheetType.Chart. With a null worksheet, the orientation from bit 2
            // stays.
            hasPrinterSettings = false;
            if (worksheet != null && worksheet.PrintMode() != BoundSheetType.Chart)
            {
                orientation = FlagKind.Portrait;
            }
        }

        isBlackAndWhite = (data[10] & 8) != 0;
        isDraft = (data[10] & 16) != 0;
        // A clear bit 128 means automatic numbering, the reverse of the bit GetSetupRecord writes.
        autoFirstPageNumber = (data[10] & 128) == 0;

        // The no-orientation bit 64 replaces any orientation read above with Portrait, so this
        // check must come after the bit 2 and bit 4 handling.
        isNoOrientation = (data[10] & 64) != 0;
        if (isNoOrientation)
        {
            orientation = FlagKind.Portrait;
        }

        // Comments print only when bit 32 of byte 10 is set; bit 2 of byte 11 then chooses AtEnd
        // over InPlace. For example, byte 10 = 32 and byte 11 = 2 give AtEnd.
        if ((data[10] & 32) == 0)
        {
            printComments = Alignment5.None;
        }
        else if ((data[11] & 2) != 0)
        {
            printComments = Alignment5.AtEnd;
        }
        else
        {
            printComments = Alignment5.InPlace;
        }

        // Bits 2 and 3 of byte 11 form a two-bit value: byte 11 = 4 gives 1, Blank, and byte 11 =
        // 12 gives 3, NotAvailable.
        switch ((data[11] & 12) >> 2)
        {
            case 0:
                printErrors = HAlign.Displayed;
                break;
            case 1:
                printErrors = HAlign.Blank;
                break;
            case 2:
                printErrors = HAlign.Dashes;
                break;
            case 3:
                printErrors = HAlign.NotAvailable;
                break;
        }

        // Only positive resolutions are taken. Each one also sets isAutomaticScale to the opposite
        // of hasPrinterSettings, which is why that flag is settled earlier in the method.
        int resolution = BitConverter.ToInt16(data, 12);
        if (resolution > 0)
        {
            isAutomaticScale = !hasPrinterSettings;
            horizontalResolution = resolution;
        }
        resolution = BitConverter.ToInt16(data, 14);
        if (resolution > 0)
        {
            isAutomaticScale = !hasPrinterSettings;
            verticalResolution = resolution;
        }

        // These fixed offsets fall inside the 34-byte minimum checked at the top.
        headerMargin = BitConverter.ToDouble(data, 16);
        footerMargin = BitConverter.ToDouble(data, 24);
        copies = BitConverter.ToUInt16(data, 32);
    }

    /// <summary>
    /// Builds the 34-byte record that ParseSetupRecord reads, using the same offsets and bits.
    /// rawPaperSize takes precedence over paperSize, the ushort casts keep only the low 16 bits of
    /// each number, and the flag bytes start at zero, so only options that are on add bits.
    /// </summary>
    internal byte[] GetSetupRecord()
    {
        byte[] data = new byte[34];
        ushort paper;
        if (rawPaperSize != -1)
        {
            paper = (ushort)rawPaperSize;
        }
        else
        {
            paper = (ushort)paperSize;
        }

        // The paper number is written first, from rawPaperSize when one is held and from the enum
        // otherwise.
        Array.Copy(BitConverter.GetBytes(paper), 0, data, 0, 2);
        Array.Copy(BitConverter.GetBytes((ushort)zoom), 0, data, 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)firstPageNumber), 0, data, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)fitToPagesWide), 0, data, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)fitToPagesTall), 0, data, 8, 2);

        if (printOrder == PrintOrder.OverThenDown)
        {
            data[10] |= 1;
        }
        if (orientation == FlagKind.Portrait)
        {
            data[10] |= 2;
        }
        // Reads the same field through the property getter; an unset flag writes bit 4, which
        // ParseSetupRecord treats as no printer settings.
        if (!HasPrinterSettings)
        {
            data[10] |= 4;
        }
        if (isBlackAndWhite)
        {
            data[10] |= 8;
        }
        if (isDraft)
        {
            data[10] |= 16;
        }
        if (printComments != Alignment5.None)
        {
            data[10] |= 32;
        }
        if (isNoOrientation)
        {
            data[10] |= 64;
        }
        // Bit 128 is also set when automatic numbering is on but firstPageNumber is not 1, so
        // parsing such a record yields autoFirstPageNumber false.
        if (!autoFirstPageNumber || firstPageNumber != 1)
        {
            data[10] |= 128;
        }
        if (printComments == Alignment5.AtEnd)
        {
            data[11] |= 2;
        }

        // Displayed adds no bits, which matches case 0 in ParseSetupRecord.
        switch (printErrors)
        {
            case HAlign.Blank:
                data[11] |= 4;
                break;
            case HAlign.Dashes:
                data[11] |= 8;
                break;
            case HAlign.Displayed:
                break;
            case HAlign.NotAvailable:
                data[11] |= 12;
                break;
        }

        // Resolutions are written as ushort, and the margins as 8-byte doubles at 16 and 24.
        Array.Copy(BitConverter.GetBytes((ushort)horizontalResolution), 0, data, 12, 2);
        Array.Copy(BitConverter.GetBytes((ushort)verticalResolution), 0, data, 14, 2);
        Array.Copy(BitConverter.GetBytes(headerMargin), 0, data, 16, 8);
        Array.Copy(BitConverter.GetBytes(footerMargin), 0, data, 24, 8);
        Array.Copy(BitConverter.GetBytes((ushort)copies), 0, data, 32, 2);
        return data;
    }

    /// <summary>
    /// Turning the flag on from off first restores the defaults: A4, no raw size, one copy, and 300
    /// by 300 resolution. Setting the same value, or turning it off, changes only the flag.
    /// </summary>
    internal bool HasPrinterSettings
    {
        get { return hasPrinterSettings; }
        set
        {
            if (hasPrinterSettings != value && !hasPrinterSettings)
            {
                paperSize = PaperSize3.A4;
                rawPaperSize = -1;
                copies = 1;
                verticalResolution = 300;
                horizontalResolution = 300;
            }
            hasPrinterSettings = value;
        }
    }

    internal int HorizontalResolution
    {
        get { return horizontalResolution; }
        set { horizontalResolution = value; }
    }

    internal int VerticalResolution
    {
        get { return verticalResolution; }
        set { verticalResolution = value; }
    }

    /// <summary>
    /// The getter returns only the horizontal resolution. The setter ignores zero and negative
    /// values, sets both resolutions to the value, and turns off automatic scale.
    /// </summary>
    public int PrintQuality
    {
        get { return horizontalResolution; }
        set
        {
            if (value <= 0)
            {
                return;
            }
            horizontalResolution = value;
            verticalResolution = value;
            isAutomaticScale = false;
        }
    }

    public int Copies
    {
        get { return copies; }
        set { copies = value; }
    }

    /// <summary>
    /// Replaces the default header and footer arrays with empty ones. Even-page and first-page
    /// sections and the header and footer pictures stay as they are.
    /// </summary>
    public void ClearHeaderFooter()
    {
        headerSections = new string[3];
        footerSections = new string[3];
    }

    /// <summary>
    /// The section must be 0 to 2, or ArgumentException is thrown. Returns the stored text with its
    /// codes, or null when the array is null.
    /// </summary>
    public string GetHeader(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 5));
        }
        if (headerSections == null)
        {
            return null;
        }
        return headerSections[section];
    }

    /// <summary>
    /// Turns header text into rich-text runs. Null or empty text returns null, and so does text
    /// that is left empty once its leading section codes are stripped.
    /// </summary>
    public RichTextRun[] ParseHeaderRuns(string text)
    {
        if (text == null)
        {
            return null;
        }
        if (text.Length == 0)
        {
            return null;
        }

        int pos = 0;
        bool found;
        // Strips a run of leading section codes &L, &C or &R in either case. A code is taken only
        // when at least one character follows it, so "&L&CHi" becomes "Hi" while "&L" on its own
        // stays as it is.
        do
        {
            found = false;
            if (pos + 2 >= text.Length || text[pos] != '&')
            {
                break;
            }
            char code = text[pos + 1];
            if (code == 'L' || code == 'C' || code == 'R' || code == 'l' || code == 'c' || code == 'r')
            {
                found = true;
                pos += 2;
            }
        } while (found);

        if (pos != 0)
        {
            text = text.Substring(pos);
        }
        if (text.Length == 0)
        {
            return null;
        }

        // The runs are parsed with Records().rgl() from the worksheet records. Every run that has
        // no Style and is not a picture gets the same FontInfo2 instance, copied from
        // Records().rid().
        ArrayList parsed = RichTextRun.ParseRuns(worksheet.Records().rgl(), text);
        RichTextRun[] runs = new RichTextRun[parsed.Count];
        FontInfo2 defaultFont = new FontInfo2(worksheet.Records(), null, false);
        defaultFont.CopyFrom(worksheet.Records().rid());
        for (int i = 0; i < parsed.Count; i++)
        {
            runs[i] = (RichTextRun)parsed[i];
            if (runs[i].Style == null && runs[i].Kind != OutlineLevel.Picture)
            {
                runs[i].Formatting = defaultFont;
            }
        }
        return runs;
    }

    /// <summary>
    /// Like GetHeader, but with every FormatCodeRegex match removed, leaving only the display text;
    /// a null slot stays null.
    /// </summary>
    internal string GetHeaderText(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 6));
        }
        if (headerSections == null)
        {
            return null;
        }
        string text = headerSections[section];
        if (text != null)
        {
            text = FormatCodeRegex.Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Checks the section the same way as GetHeader and returns the raw footer text.
    /// </summary>
    public string GetFooter(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 19));
        }
        if (footerSections == null)
        {
            return null;
        }
        return footerSections[section];
    }

    internal string GetFooterText(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 16));
        }
        if (footerSections == null)
        {
            return null;
        }
        string text = footerSections[section];
        if (text != null)
        {
            text = FormatCodeRegex.Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Null or "" clears the slot. Any other text gets a fixed prefix string placed in front of it
    /// unless it already starts with that string; each switch case does this for its own slot.
    /// </summary>
    public void SetHeader(int section, string value)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 0));
        }
        if (value == null || value == "")
        {
            headerSections[section] = null;
            return;
        }
        switch (section)
        {
            case 0:
                if (value.IndexOf(RecordTableEnumerator.b("", 0)) != 0)
                {
                    headerSections[0] = RecordTableEnumerator.b("", 0) + value;
                }
                else
                {
                    headerSections[0] = value;
                }
                break;
            case 1:
                if (value.IndexOf(RecordTableEnumerator.b("", 0)) != 0)
                {
                    headerSections[1] = RecordTableEnumerator.b("", 0) + value;
                }
                else
                {
                    headerSections[1] = value;
                }
                break;
            case 2:
                if (value.IndexOf(RecordTableEnumerator.b("", 0)) != 0)
                {
                    headerSections[2] = RecordTableEnumerator.b("", 0) + value;
                }
                else
                {
                    headerSections[2] = value;
                }
                break;
        }
    }

    /// <summary>
    /// Same pattern as SetHeader, with its own prefix string, applied to the footer array.
    /// </summary>
    public void SetFooter(int section, string value)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 17));
        }
        if (value == null || value == "")
        {
            footerSections[section] = null;
            return;
        }
        switch (section)
        {
            case 0:
                if (value.IndexOf(RecordTableEnumerator.b("", 17)) != 0)
                {
                    footerSections[0] = RecordTableEnumerator.b("", 17) + value;
                }
                else
                {
                    footerSections[0] = value;
                }
                break;
            case 1:
                if (value.IndexOf(RecordTableEnumerator.b("", 17)) != 0)
                {
                    footerSections[1] = RecordTableEnumerator.b("", 17) + value;
                }
                else
                {
                    footerSections[1] = value;
                }
                break;
            case 2:
                if (value.IndexOf(RecordTableEnumerator.b("", 17)) != 0)
                {
                    footerSections[2] = RecordTableEnumerator.b("", 17) + value;
                }
                else
                {
                    footerSections[2] = value;
                }
                break;
        }
    }

    internal byte HeaderFooterFlags
    {
        get { return headerFooterFlags; }
        set { headerFooterFlags = value; }
    }

    /// <summary>
    /// When the array does not exist yet, clearing does nothing; a non-empty value creates the
    /// array first.
    /// </summary>
    public void SetEvenPageHeader(int section, string value)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 7));
        }
        if (value == null || value == "")
        {
            if (evenPageHeaderSections != null)
            {
                evenPageHeaderSections[section] = null;
            }
            return;
        }
        if (evenPageHeaderSections == null)
        {
            evenPageHeaderSections = new string[3];
        }
        switch (section)
        {
            case 0:
                if (value.IndexOf(RecordTableEnumerator.b("", 7)) != 0)
                {
                    evenPageHeaderSections[0] = RecordTableEnumerator.b("", 7) + value;
                }
                else
                {
                    evenPageHeaderSections[0] = value;
                }
                break;
            case 1:
                if (value.IndexOf(RecordTableEnumerator.b("", 7)) != 0)
                {
                    evenPageHeaderSections[1] = RecordTableEnumerator.b("", 7) + value;
                }
                else
                {
                    evenPageHeaderSections[1] = value;
                }
                break;
            case 2:
                if (value.IndexOf(RecordTableEnumerator.b("", 7)) != 0)
                {
                    evenPageHeaderSections[2] = RecordTableEnumerator.b("", 7) + value;
                }
                else
                {
                    evenPageHeaderSections[2] = value;
                }
                break;
        }
    }

    /// <summary>
    /// Returns null while no even-page header has been set, and otherwise the slot with its format
    /// codes removed.
    /// </summary>
    internal string GetEvenPageHeaderText(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 13));
        }
        if (evenPageHeaderSections == null)
        {
            return null;
        }
        string text = evenPageHeaderSections[section];
        if (text != null)
        {
            text = FormatCodeRegex.Replace(text, "");
        }
        return text;
    }

    public string GetEvenPageHeader(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 10));
        }
        if (evenPageHeaderSections == null)
        {
            return null;
        }
        return evenPageHeaderSections[section];
    }

    internal string GetEvenPageFooterText(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 9));
        }
        if (evenPageFooterSections == null)
        {
            return null;
        }
        string text = evenPageFooterSections[section];
        if (text != null)
        {
            text = FormatCodeRegex.Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Unlike SetEvenPageHeader, this creates the array before the empty check, so clearing a slot
    /// also allocates the array.
    /// </summary>
    public void SetEvenPageFooter(int section, string value)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 5));
        }
        if (evenPageFooterSections == null)
        {
            evenPageFooterSections = new string[3];
        }
        if (value == null || value == "")
        {
            evenPageFooterSections[section] = null;
            return;
        }
        switch (section)
        {
            case 0:
                if (value.IndexOf(RecordTableEnumerator.b("", 5)) != 0)
                {
                    evenPageFooterSections[0] = RecordTableEnumerator.b("", 5) + value;
                }
                else
                {
                    evenPageFooterSections[0] = value;
                }
                break;
            case 1:
                if (value.IndexOf(RecordTableEnumerator.b("", 5)) != 0)
                {
                    evenPageFooterSections[1] = RecordTableEnumerator.b("", 5) + value;
                }
                else
                {
                    evenPageFooterSections[1] = value;
                }
                break;
            case 2:
                if (value.IndexOf(RecordTableEnumerator.b("", 5)) != 0)
                {
                    evenPageFooterSections[2] = RecordTableEnumerator.b("", 5) + value;
                }
                else
                {
                    evenPageFooterSections[2] = value;
                }
                break;
        }
    }

    public string GetEvenPageFooter(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 6));
        }
        if (evenPageFooterSections == null)
        {
            return null;
        }
        return evenPageFooterSections[section];
    }

    /// <summary>
    /// Follows SetEvenPageHeader: clearing leaves a missing array missing, and a non-empty value
    /// creates the array.
    /// </summary>
    public void SetFirstPageFooter(int section, string value)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 12));
        }
        if (value == null || value == "")
        {
            if (firstPageFooterSections != null)
            {
                firstPageFooterSections[section] = null;
            }
            return;
        }
        if (firstPageFooterSections == null)
        {
            firstPageFooterSections = new string[3];
        }
        switch (section)
        {
            case 0:
                if (value.IndexOf(RecordTableEnumerator.b("", 12)) != 0)
                {
                    firstPageFooterSections[0] = RecordTableEnumerator.b("", 12) + value;
                }
                else
                {
                    firstPageFooterSections[0] = value;
                }
                break;
            case 1:
                if (value.IndexOf(RecordTableEnumerator.b("", 12)) != 0)
                {
                    firstPageFooterSections[1] = RecordTableEnumerator.b("", 12) + value;
                }
                else
                {
                    firstPageFooterSections[1] = value;
                }
                break;
            case 2:
                if (value.IndexOf(RecordTableEnumerator.b("", 12)) != 0)
                {
                    firstPageFooterSections[2] = RecordTableEnumerator.b("", 12) + value;
                }
                else
                {
                    firstPageFooterSections[2] = value;
                }
                break;
        }
    }

    public string GetFirstPageFooter(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 7));
        }
        if (firstPageFooterSections == null)
        {
            return null;
        }
        return firstPageFooterSections[section];
    }

    /// <summary>
    /// Follows SetEvenPageFooter: the array is created before the empty check.
    /// </summary>
    public void SetFirstPageHeader(int section, string value)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 1));
        }
        if (firstPageHeaderSections == null)
        {
            firstPageHeaderSections = new string[3];
        }
        if (value == null || value == "")
        {
            firstPageHeaderSections[section] = null;
            return;
        }
        switch (section)
        {
            case 0:
                if (value.IndexOf(RecordTableEnumerator.b("", 1)) != 0)
                {
                    firstPageHeaderSections[0] = RecordTableEnumerator.b("", 1) + value;
                }
                else
                {
                    firstPageHeaderSections[0] = value;
                }
                break;
            case 1:
                if (value.IndexOf(RecordTableEnumerator.b("", 1)) != 0)
                {
                    firstPageHeaderSections[1] = RecordTableEnumerator.b("", 1) + value;
                }
                else
                {
                    firstPageHeaderSections[1] = value;
                }
                break;
            case 2:
                if (value.IndexOf(RecordTableEnumerator.b("", 1)) != 0)
                {
                    firstPageHeaderSections[2] = RecordTableEnumerator.b("", 1) + value;
                }
                else
                {
                    firstPageHeaderSections[2] = value;
                }
                break;
        }
    }

    internal string GetFirstPageHeaderText(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 17));
        }
        if (firstPageHeaderSections == null)
        {
            return null;
        }
        string text = firstPageHeaderSections[section];
        if (text != null)
        {
            text = FormatCodeRegex.Replace(text, "");
        }
        return text;
    }

    /// <summary>
    /// Returns null until a first-page footer has been set.
    /// </summary>
    internal string GetFirstPageFooterText(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 11));
        }
        if (firstPageFooterSections == null)
        {
            return null;
        }
        string text = firstPageFooterSections[section];
        if (text != null)
        {
            text = FormatCodeRegex.Replace(text, "");
        }
        return text;
    }

    public string GetFirstPageHeader(int section)
    {
        if (section < 0 || section > 2)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 16));
        }
        if (firstPageHeaderSections == null)
        {
            return null;
        }
        return firstPageHeaderSections[section];
    }

    /// <summary>
    /// Tests bit 1 of headerFooterFlags.
    /// </summary>
    public bool DifferentOddEven()
    { return (headerFooterFlags & 1) != 0; }

    /// <summary>
    /// Turning the option on ORs bit 1 into the flags; turning it off ANDs with 254, which keeps
    /// the other three flags.
    /// </summary>
    public void DifferentOddEven(bool value)
    {
            if (value)
            {
                headerFooterFlags |= 1;
                return;
            }
            headerFooterFlags &= 254;
        }

    public bool DifferentFirst()
    { return (headerFooterFlags & 2) != 0; }

    /// <summary>
    /// Same bit handling for bit 2; the mask 253 clears only that bit.
    /// </summary>
    public void DifferentFirst(bool value)
    {
            if (value)
            {
                headerFooterFlags |= 2;
                return;
            }
            headerFooterFlags &= 253;
        }

    public bool ScaleWithDocument()
    { return (headerFooterFlags & 4) != 0; }

    /// <summary>
    /// Bit 4; the mask 251 clears only that bit, and the default flags have it set.
    /// </summary>
    public void ScaleWithDocument(bool value)
    {
            if (value)
            {
                headerFooterFlags |= 4;
                return;
            }
            headerFooterFlags &= 251;
        }

    public bool AlignWithMargins()
    { return (headerFooterFlags & 8) != 0; }

    /// <summary>
    /// Bit 8; the mask 247 clears only that bit.
    /// </summary>
    public void AlignWithMargins(bool value)
    {
            if (value)
            {
                headerFooterFlags |= 8;
                return;
            }
            headerFooterFlags &= 247;
        }

    /// <summary>
    /// Splits header or footer text into left, center and right slots by its &amp;L, &amp;C and
    /// &amp;R codes in either case. Each slot keeps its leading code, "&amp;&amp;" is skipped as an
    /// escaped ampersand, and slots that the text does not fill keep their previous contents. For
    /// example, "&amp;LA&amp;CB&amp;RC" gives "&amp;LA", "&amp;CB" and "&amp;RC", and
    /// "abc&amp;Rxyz" puts "abc" in the center slot and "&amp;Rxyz" in the right one.
    /// </summary>
    internal static void SplitSections(string text, string[] sections)
    {
        int section = -1;
        int start = 0;
        int pos = 0;
        while (pos < text.Length)
        {
            if (text[pos] == '&' && pos + 1 < text.Length)
            {
                int code = -1;
                char next = text[pos + 1];
                switch (next)
                {
                    case 'L':
                    case 'l':
                        code = 0;
                        break;
                    case 'C':
                    case 'c':
                        code = 1;
                        break;
                    case 'R':
                    case 'r':
                        code = 2;
                        break;
                    case '&':
                        // Stepping over the second '&' here, plus the pos++ at the end of the
                        // loop, keeps "&&L" from being read as a code.
                        pos++;
                        break;
                }
                if (code != -1)
                {
                    if (pos - start > 0)
                    {
                        // Text that comes before the first code goes one slot to the left of that
                        // code, clamped at slot 0.
                        if (start == 0 && section == -1)
                        {
                            section = code - 1 < 0 ? 0 : code - 1;
                        }
                        // The text from the previous code up to this one, including that previous
                        // code, goes into the current slot.
                        sections[section] = text.Substring(start, pos - start);
                    }
                    section = code;
                    start = pos;
                }
            }
            pos++;
        }
        // The tail after the last code is stored, or the whole text when it had no codes (in the
        // center slot). Empty text writes nothing.
        if (start < text.Length)
        {
            sections[section == -1 ? 1 : section] = text.Substring(start);
        }
    }

    /// <summary>
    /// Decodes a header record; a record of two bytes or fewer is ignored. The first two bytes are
    /// not read, and byte 2 selects how the text starting at byte 3 is encoded.
    /// </summary>
    internal void ParseHeaderRecord(byte[] data)
    {
        if (data.Length <= 2)
        {
            return;
        }
        string text;
        // A nonzero byte 2 means UTF-16 text. A zero means one byte per character: each byte
        // becomes the low byte of a UTF-16 unit, so the bytes 'A' and 'B' become A,0,B,0 and
        // decode to "AB".
        if (data[2] != 0)
        {
            text = Encoding.Unicode.GetString(data, 3, data.Length - 3);
        }
        else
        {
            byte[] wide = new byte[(data.Length - 3) * 2];
            for (int i = 0; i < wide.Length / 2; i++)
            {
                wide[2 * i] = data[3 + i];
            }
            text = Encoding.Unicode.GetString(wide);
        }
        // The array is created only if needed, so slots that this record does not fill keep their
        // earlier text.
        if (headerSections == null)
        {
            headerSections = new string[3];
        }
        SplitSections(text, headerSections);
    }

    /// <summary>
    /// Same decoding as ParseHeaderRecord, with the result split into footerSections.
    /// </summary>
    internal void ParseFooterRecord(byte[] data)
    {
        if (data.Length <= 2)
        {
            return;
        }
        string text;
        if (data[2] != 0)
        {
            text = Encoding.Unicode.GetString(data, 3, data.Length - 3);
        }
        else
        {
            byte[] wide = new byte[(data.Length - 3) * 2];
            for (int i = 0; i < wide.Length / 2; i++)
            {
                wide[2 * i] = data[3 + i];
            }
            text = Encoding.Unicode.GetString(wide);
        }
        if (footerSections == null)
        {
            footerSections = new string[3];
        }
        SplitSections(text, footerSections);
    }

    /// <summary>
    /// Any assigned value, null included, marks the area as changed.
    /// </summary>
    public string PrintArea
    {
        get { return printArea; }
        set
        {
            printArea = value;
            printAreaChanged = true;
        }
    }

    internal bool IsPrintAreaChanged
    {
        get { return printAreaChanged; }
        set { printAreaChanged = value; }
    }

    /// <summary>
    /// Built on the first read from the worksheet's records, so it needs a worksheet.
    /// FindImageIndex reads the field instead, so a lookup never creates an empty collection.
    /// </summary>
    internal ShapeCollection HeaderFooterShapes
    {
        get
        {
            if (headerFooterShapes == null)
            {
                headerFooterShapes = new ShapeCollection(worksheet.Records(), worksheet, worksheet.Records().ris(), this, -1);
            }
            return headerFooterShapes;
        }
    }

    /// <summary>
    /// Replaces the collection with the one given, without copying it.
    /// </summary>
    internal void SetHeaderFooterShapes(ShapeCollection shapes)
    {
        headerFooterShapes = shapes;
    }

    internal ShapeCollection GetExistingHeaderFooterShapes()
    {
        return headerFooterShapes;
    }

    /// <summary>
    /// Maps 0, 1 and 2 to 'L', 'C' and 'R', the letters that begin image names; any other section
    /// throws.
    /// </summary>
    internal static char GetSectionCode(int section)
    {
        switch (section)
        {
            case 0:
                return 'L';
            case 1:
                return 'C';
            case 2:
                return 'R';
        }
        throw new ArgumentException(RecordTableEnumerator.b("", 5));
    }

    /// <summary>
    /// The image name is the section letter followed by a fixed suffix. A picture that already
    /// carries that name is removed before the new one is added, so a repeated call replaces the
    /// picture instead of adding a second one. An invalid section throws in GetSectionCode before
    /// anything changes.
    /// </summary>
    public PictureShape SetHeaderImage(int section, byte[] data)
    {
        string name = string.Concat(GetSectionCode(section), RecordTableEnumerator.b("", 14));
        int index = FindImageIndex(name);
        if (index != -1)
        {
            HeaderFooterShapes.RemoveShapeAt(index);
        }
        return AddImage(name, data);
    }

    /// <summary>
    /// Same replacement steps as SetHeaderImage, with its own suffix.
    /// </summary>
    public PictureShape SetFooterImage(int section, byte[] data)
    {
        string name = string.Concat(GetSectionCode(section), RecordTableEnumerator.b("", 19));
        int index = FindImageIndex(name);
        if (index != -1)
        {
            HeaderFooterShapes.RemoveShapeAt(index);
        }
        return AddImage(name, data);
    }

    /// <summary>
    /// Builds the name from the section letter and a suffix and returns null when no shape matches.
    /// HeaderFooterShapes is read only after a match, so a miss does not create a collection.
    /// </summary>
    public PictureShape GetImage(bool isHeader, int section)
    {
        string name = string.Concat(GetSectionCode(section));
        if (isHeader)
        {
            name += RecordTableEnumerator.b("", 18);
        }
        else
        {
            name += RecordTableEnumerator.b("", 18);
        }
        int index = FindImageIndex(name);
        if (index == -1)
        {
            return null;
        }
        return (PictureShape)HeaderFooterShapes.trj(index);
    }

    /// <summary>
    /// Builds a picture in this setup's collection from the given bytes. The stream content is
    /// registered with the collection, the result is passed to PartCount, and the stream is closed.
    /// The name goes into property id 50048, the first id that FindImageIndex compares. Span and
    /// Count receive the width and height of the picture's last image part.
    /// </summary>
    internal PictureShape AddImage(string name, byte[] data)
    {
        PictureShape picture = new PictureShape(HeaderFooterShapes);
        MemoryStream stream = new MemoryStream(data);
        picture.PartCount(HeaderFooterShapes.RegisterWithData(picture, stream));
        picture.set_Link(null);
        stream.Close();
        picture.get_Context().aubf().axqi(50048, PropertyKind.String, name);
        picture.get_Context().aubk().Kind(ScaleMode.None);
        picture.get_Context().aubk().Index(0);
        picture.get_Context().aubk().Level(0);
        picture.get_Context().aubk().Span(picture.LastImagePart().GetWidth());
        picture.get_Context().aubk().Count(picture.LastImagePart().GetHeight());
        return picture;
    }

    /// <summary>
    /// Builds a name from the section letter plus a suffix and forwards it to the string overload.
    /// </summary>
    internal int FindImageIndex(bool isHeader, int section)
    {
        string name = string.Concat(GetSectionCode(section));
        if (isHeader)
        {
            name += RecordTableEnumerator.b("", 3);
        }
        else
        {
            name += RecordTableEnumerator.b("", 3);
        }
        return FindImageIndex(name);
    }

    /// <summary>
    /// Returns the zero-based position, in enumeration order, of the first shape whose name
    /// matches, or -1 when none does or no collection exists. The name is read from property 50048,
    /// and from 33664 when that one is null or empty.
    /// </summary>
    internal int FindImageIndex(string name)
    {
        if (headerFooterShapes == null || headerFooterShapes.Count == 0)
        {
            return -1;
        }
        int index = 0;
        foreach (DrawingObject shape in headerFooterShapes)
        {
            string shapeName = shape.get_Context().aubf().axqi(50048);
            if (shapeName == null || shapeName == "")
            {
                shapeName = shape.get_Context().aubf().axqi(33664);
            }
            if (shapeName == name)
            {
                return index;
            }
            index++;
        }
        return -1;
    }
}
