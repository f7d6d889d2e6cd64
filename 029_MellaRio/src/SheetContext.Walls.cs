// Rest of SheetContext: the short names its callers give to the 3-D floor/wall getters and the flat-walls flag.

// The chart model. Its getters are named in declaration order; GapWidth is pvf and Rotation/Elevation pvt/pvv, so the
// twelve floor/wall getters declared between them (ControlHost .. EnsuredPanel) and IsFormOption are pvg .. pvs.
internal partial class SheetContext
{
    internal ControlHost pvi() { return PeekControlHost(); }

    internal ThemedPanel pvj() { return Panel; }

    internal ThemedPanel pvk() { return FormPanel; }

    internal ThemedPanel pvo() { return PanelOrCreate; }

    internal ThemedPanel pvq() { return SecondaryPanelOrCreate; }

    internal ThemedPanel pvr() { return EnsuredPanel; }

    // MS-XLS Chart3d fWalls2D (bit 5 of the flags: SpreadsheetRecordReader.ProcessTwoFlagRecord reads it, ParameterBlock writes it): the one
    // 3-D-only option of the chart, kept only for 3-D kinds as the fWalls2D field is ignored for others.
    internal bool HasFlatWalls() { return IsFormOption; }

    internal void ptm(bool value) { IsFormOption = value; }
}

// The worksheet part writer (A): its sheet (set from PackageWriter4.Workbook by the constructor in SheetXmlWriter9.cs). The
// field is declared in SheetXmlWriter9.10.cs, the B chart-part writer of the same class name (out of the build).
internal partial class SheetXmlWriter9
{
    private Worksheet2 worksheet;
}
