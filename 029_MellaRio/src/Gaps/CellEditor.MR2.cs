// Rest of CellEditor (src/CellEditor.cs, CellEditor-2.cs: a chart element's text settings), written from its callers (the
// chart record and XML writers): the short names they read the text angle, number format string and format index under.
internal partial class CellEditor
{
    internal int aicg()
    {
        return Angle();
    }

    internal string aicc()
    {
        return FormatString();
    }

    internal int aicd()
    {
        return FormatIndex();
    }
}
