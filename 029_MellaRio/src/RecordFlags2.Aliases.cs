// Rest of RecordFlags2 (src/RecordFlags2.cs, the pivot rule SXRULE, record 240), written from its callers: the
// hashed names the rule readers (EmbeddedChartLoader, RecordParser2, SheetXmlReader.ReadChildElements/.ReadStyleSheet, PackageLoader, WorkbookPackageReader)
// and writers (PropertyRecord4, SheetRecordWriter.TraceOutline) give its fields. They follow RecordFlags2.cs's declaration order
// (aluv kind, aluw index, alux flags, aluy options, aluz items, alva mode, alvb group, alvc slot, alvd state, alve changed),
// as PropertyRecord4 writes them: aluv at offset 0 beside index at 1, alux at 2, the count of aluz at 6, and alva, group,
// slot, alvd at 8..11.
using System.Collections;

internal partial class RecordFlags2
{
    internal byte aluv
    {
        get { return this.kind; }
        set { this.kind = value; }
    }

    internal ushort alux
    {
        get { return this.flags; }
        set { this.flags = value; }
    }

    // The rule's filters (SXFILT, record 251, read as CellFormat6).
    internal ArrayList aluz
    {
        get { return this.items; }
        set { this.items = value; }
    }

    internal byte alva
    {
        get { return this.mode; }
        set { this.mode = value; }
    }

    internal byte alvd
    {
        get { return this.state; }
        set { this.state = value; }
    }

    internal bool alve
    {
        get { return this.changed; }
        set { this.changed = value; }
    }

    // The same fields under the names the .xlsx pivot-area writer WorkbookWriter2 gives them (its reader twin SheetXmlReader.ReadStyleSheet
    // reads them as alve, alva/group/slot/alvd and the reference list), and the calculated item FormulaCell4, SheetBuilder,
    // SheetXmlReader.ReadRow and PivotCacheDefinitionReader (the field index, the filters/references list).
    internal bool marked
    {
        get { return this.changed; }
        set { this.changed = value; }
    }

    internal byte first
    {
        get { return this.mode; }
        set { this.mode = value; }
    }

    internal byte last
    {
        get { return this.state; }
        set { this.state = value; }
    }

    internal byte Index
    {
        get { return this.index; }
        set { this.index = value; }
    }

    internal ArrayList references
    {
        get { return this.items; }
        set { this.items = value; }
    }

    internal ArrayList References
    {
        get { return this.items; }
        set { this.items = value; }
    }

    internal ArrayList Formats
    {
        get { return this.items; }
        set { this.items = value; }
    }
}
