// Rest of CellEditor (src/CellEditor.cs, CellEditor.Records.cs: a chart element's text settings), written from its callers (the
// chart record readers and writers): the short names they read and set the text angle, number format string and format
// index, linked-to-source flag, font, scale, background mode and reading order under.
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

    internal void aicc(int A_0)
    {
        SetAngle(A_0);
    }

    internal void aicd(CellStyle3 A_0)
    {
        SetStyle(A_0);
    }

    internal void aicd(LockMode A_0)
    {
        SetProtection(A_0);
    }

    internal void aicd(string A_0)
    {
        SetFormatString(A_0);
    }

    internal void aicg(bool A_0)
    {
        SetFormatIsAuto(A_0);
    }

    internal void aicg(int A_0)
    {
        SetFormatIndex(A_0);
    }

    internal string GetFormatCode()
    {
        return FormatString();
    }

    internal int GetFormatIndex()
    {
        return FormatIndex();
    }

    internal bool IsSourceLinked()
    {
        return FormatIsAuto();
    }

    internal FontInfo2 aiby()
    {
        return GetSelected();
    }

    internal string NumberFormat()
    {
        return FormatString();
    }

    internal int NumberFormatIndex()
    {
        return FormatIndex();
    }

    internal int GetScale()
    {
        return Scale();
    }

    internal void SetLockMode(LockMode A_0)
    {
        SetProtection(A_0);
    }
}
