// Written from its callers: the other names under which callers reach ColorValue2's members, joined by
// signature and twins.
internal partial class ColorValue2
{
    // fqh(other): the style merge takes the parent's font colour while the target's still equals the parent's (RecordCopier;
    // twin StyleMerger amzg), as it takes the other font parts only where the target has none of its own.
    internal bool fqh(ColorValue2 other) => this.IsSameAs(other);

    // fqi(): the 24-bit payload, compared after the kind Kind() (CellStyle7.ResolvedColor), the pair IsSameAs compares.
    internal int fqi() => this.Rgb();

    // fqf(value): the tint, set after fqe(kind, index) on a built-in style's theme colour (PageList; twin SheetItemList
    // fnp(mode, index) then fnq(value), ColorSpec Level).
    internal void fqf(double value) => this.Tint(value);

    // IsDefault/IsAutoColor: automatic, no colour of its own (WorksheetXmlWriter's tab colour; twin SheetXmlWriter9.WriteTreeNode fqf()).
    internal bool IsDefault() => this.IsSystem();

    internal bool IsAutoColor() => this.IsSystem();

    // SetModified(true) after copying a font of the workbook list (CellEditor.Records), where the twins CellFormat3 and ViewNode
    // write fqe(true), the theme-based flag.
    internal void SetModified(bool value) => this.IsThemeBased = value;

    // GetRgb(workbook): red in the low byte (StyledBrushBuilder takes the low byte as red); GetArgb(workbook): the resolved
    // colour compared with a stop's Color.ToArgb() (TrackCodec).
    internal int GetRgb(Workbook2 workbook) => this.ToBgr(workbook);

    internal int GetArgb(Workbook2 workbook) => this.ResolveArgb(workbook);
}
