// Rest of WorkbookOptions2 (src/WorkbookOptions2.cs), written from its callers: the workbook properties, file sharing,
// file version and book view settings the .xlsx/.xlsb workbook readers set, the external reference part texts, and the
// calculation settings the BIFF writer reads.
using System;

internal partial class WorkbookOptions2
{
    // The 1904 date system under the name the criteria functions give it.
    internal bool GetDate1904()
    {
        return isDate1904;
    }

    // The notifier of the workbook's package content index (ContentIndex.Notifier), which keeps the calcPr and
    // external-reference texts the workbook part reader reads and the part writers write back.
    internal ReferenceUpdater References
    {
        get { return workbook.contentIndex.Notifier; }
    }

    // The calculation mode (CALCMODE) and the maximum change (DELTA) under the names the BIFF calculation writer
    // (CacheWriter) gives them.
    internal CalcMode xji()
    {
        return protection;
    }

    internal double xjg()
    {
        return tolerance;
    }

    // The object display (HIDEOBJ: 0 all, 1 placeholders, 2 none), which the workbookPr reader parses to the same codes.
    internal void SetObjectDisplay(CalcMode value)
    {
        SaveMode((ObjectType)(int)value);
    }

    // File sharing (FILESHARING): read-only recommended and the reservation password hash (parsedValue).
    private bool readOnlyRecommended;

    internal void SetReadOnlyRecommended(bool value)
    {
        readOnlyRecommended = value;
    }

    internal void SetReservationPassword(ushort value)
    {
        ParsedValue(value);
    }

    // The fileVersion element (info).
    internal void SetFileVersion(CodeNameSet value)
    {
        Info(value);
    }

    // The book view (WINDOW1): position and size in twips, where SheetViewRecord2 writes them (left heightTwips, top
    // spacingTwips, width offsetTwips, height marginTwips), the tab ratio (padding) and the hidden and minimized flags
    // (isBatch, isLoading: bits 0 and 1). The .xlsb book view reader (SheetLoader) sets them as xiy, xkj, xjb, xjd, xjh,
    // xjb(bool) and xkg.
    internal void SetWindowLeft(int value)
    {
        HeightTwips(value);
    }

    internal void SetWindowTop(int value)
    {
        SpacingTwips(value);
    }

    internal void SetWindowWidth(int value)
    {
        OffsetTwips(value);
    }

    internal void SetWindowHeight(int value)
    {
        MarginTwips(value);
    }

    internal void SetTabRatio(int value)
    {
        Padding(value);
    }

    internal void SetHidden(bool value)
    {
        IsBatch(value);
    }

    internal void SetMinimized(bool value)
    {
        IsLoading(value);
    }

    internal void xiy(int value)
    {
        SetWindowLeft(value);
    }

    internal void xkj(int value)
    {
        SetWindowTop(value);
    }

    internal void xjb(int value)
    {
        SetWindowWidth(value);
    }

    internal void xjd(int value)
    {
        SetWindowHeight(value);
    }

    internal void xjh(int value)
    {
        SetTabRatio(value);
    }

    internal void xjb(bool value)
    {
        SetHidden(value);
    }

    internal void xkg(bool value)
    {
        SetMinimized(value);
    }

    // The other workbookPr and calcPr attributes the workbook part reader keeps.
    private bool fieldListVisible = true;
    private bool backupFile;
    private bool filterPrivacy;
    private int themeVersion;
    private double versionNumber;
    private bool updateLinks;
    private bool fullPrecision = true;

    internal void SetFieldListVisible(bool value)
    {
        fieldListVisible = value;
    }

    internal void SetBackupFile(bool value)
    {
        backupFile = value;
    }

    internal void SetFilterPrivacy(bool value)
    {
        filterPrivacy = value;
    }

    internal void SetThemeVersion(int value)
    {
        themeVersion = value;
    }

    internal void SetVersionNumber(double value)
    {
        versionNumber = value;
    }

    internal void SetUpdateLinks(bool value)
    {
        updateLinks = value;
    }

    internal void SetFullPrecision(bool value)
    {
        fullPrecision = value;
    }

    // The BIFF sheet calculation records the reader sets through Workbook2.GetCalculationSettings() and the calculation
    // writer (CacheWriter) reads back: REFMODE (R1C1 references: xiy()) and SAVERECALC (recalculate before save: xiq()).
    private bool r1c1Mode;
    private bool recalcBeforeSave = true;

    internal void SetR1C1Mode(bool value)
    {
        r1c1Mode = value;
    }

    internal bool xiy()
    {
        return r1c1Mode;
    }

    internal void SetRecalcBeforeSave(bool value)
    {
        recalcBeforeSave = value;
    }

    internal bool xiq()
    {
        return recalcBeforeSave;
    }

    // The 1904 date flag (bit 0 of the .xlsb workbook properties) under the name SheetLoader gives its setter.
    internal void xiq(bool value)
    {
        SetDate1904(value);
    }

    // The standard font height in twips (widthTwips: 200, 10 points, by default), which a font made before the workbook
    // has fonts takes (FontInfo2).
    internal ushort xjh()
    {
        return WidthTwips();
    }
}
