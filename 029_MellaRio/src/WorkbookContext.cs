// Class held by no folder: the sheets and shared tables of a Workbook2, written from its callers
// (Workbook2 and the record readers and writers). Members: those Workbook2 calls; the members
// the other callers use (rgr(), rix(), GetStyles(), ...) are not written.
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;

internal partial class WorkbookContext
{
    // Root storage id of the compound file that wraps an encrypted package (no class id).
    internal static readonly Guid StorageVersion = Guid.Empty;

    private Workbook2 workbook;
    private List<Worksheet2> sheets = new List<Worksheet2>();
    private PageList sharedStrings;
    private NamedRangeCollection namedRanges;
    private NameCollection hyperlinks = new NameCollection();
    private CellFormat7 pageLayout;
    private CompoundDocument2 compoundDocument;
#if MELLARIO_FORMULACODEC_UNUSED // FormulaCodec's instance half (mellario.wpf.2.2.cs, out) repeats CellFormulaCodec (rhn()); no built file calls it
    private FormulaCodec formulaCodec;
#endif
    private bool projectRemoved;
    internal System.Collections.Hashtable Cache;

    internal WorkbookContext(Workbook2 workbook)
    {
        this.workbook = workbook;
        sharedStrings = new PageList(this);
        namedRanges = new NamedRangeCollection(this);
#if MELLARIO_FORMULACODEC_UNUSED // as the field above
        formulaCodec = new FormulaCodec(workbook);
#endif
    }

    internal int Count
    {
        get { return sheets.Count; }
    }

    internal Workbook2 GetWorkbook()
    {
        return workbook;
    }

    internal Worksheet2 GetSheet(int index)
    {
        return sheets[index];
    }

    internal PageList GetSharedStrings()
    {
        return sharedStrings;
    }

    internal NamedRangeCollection GetNamedRanges()
    {
        return namedRanges;
    }

    internal NameCollection GetHyperlinks()
    {
        return hyperlinks;
    }

#if MELLARIO_FORMULACODEC_UNUSED // as the field above
    internal FormulaCodec GetFormulaCodec()
    {
        return formulaCodec;
    }
#endif

    internal CellFormat7 GetPageLayout()
    {
        return pageLayout;
    }

    internal void SetPageLayout(CellFormat7 value)
    {
        pageLayout = value;
    }

    internal CompoundDocument2 GetCompoundDocument()
    {
        return compoundDocument;
    }

    internal void AttachDocument(CompoundDocument2 document)
    {
        compoundDocument = document;
    }

    // The VBA project stands in the compound file the workbook was read from.
    internal bool HasProject()
    {
        return compoundDocument != null && !projectRemoved;
    }

    internal bool IsProjectRemoved()
    {
        return projectRemoved;
    }

    internal void Release()
    {
        sheets.Clear();
        Cache = null;
        compoundDocument = null;
    }
}
