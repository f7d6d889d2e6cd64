// Rest of NumberFormatCell (src/NumberFormatCell.cs), written from its caller FormatTable: the format's number and
// code in the call form the table uses, the same values as its INumberFormat Index and FormatString.
internal partial class NumberFormatCell
{
    internal int Index()
    {
        return m_formatRecord.Code();
    }

    internal string FormatString()
    {
        return m_formatRecord.Text();
    }
}
