// Rest of NumberFormatCell (src/NumberFormatCell.cs), written from its caller FormatTable (the currency format search,
// which skips formats of one section): the number of ';' sections the format code parses into, from the same section
// cache the INumberFormat members read.
internal partial class NumberFormatCell
{
    internal int SectionCount()
    {
        this.Update();
        return m_colorFormats.Count;
    }
}
