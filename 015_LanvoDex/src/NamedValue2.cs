/// <summary>
/// Adds a string label that two overloaded Label methods read and write.
/// </summary>
internal class NamedValue2 : NamedValueBase
{
    private string label;

    #region Public Properties

    public string Label()
    {
        return label;
    }

    public void Label(string value)
    {
        label = value;
    }
    #endregion
}
