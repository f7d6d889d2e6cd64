// RtfColor members under the names the RTF reader (RtfDocumentReader .14/.16/.20) calls: red/green/blue setters, colour, empty test.
internal partial class RtfColor
{
    // \red, \green, \blue of a colour-table entry (same order as the 055 RtfDocumentReader.14 rendering).
    public void wpi(int A_0)
    {
        SetRed(A_0);
    }

    public void wpj(int A_0)
    {
        SetGreen(A_0);
    }

    public void wph(int A_0)
    {
        SetBlue(A_0);
    }

    public System.Drawing.Color wpm()
    {
        return ToColor();
    }

    public bool IsEmpty()
    {
        return GetIsEmpty();
    }
}
