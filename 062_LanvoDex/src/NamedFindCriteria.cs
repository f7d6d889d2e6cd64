/// <summary>
/// Adds a settable font name to FindCriteria, with no check for null or empty values.
/// </summary>
internal class NamedFindCriteria : FindCriteria
{
    private string fontName;

    public string FontName
    {
        get
        {
            return fontName;
        }
        set
        {
            fontName = value;
        }
    }
}
