/// <summary>
/// Holds four font naming strings: a preferred family and style, and a Mac family and style. Each
/// is read and written through its own getter and setter, and none is set until its setter runs.
/// </summary>
internal class FontIdentity
{
    private string preferredFamily;
    private string preferredStyle;
    private string macFamily;
    private string macStyle;
    public string PreferredFamily()
    {
        return preferredFamily;
    }
    public void SetPreferredFamily(string value)
    {
        preferredFamily = value;
    }
    public string PreferredStyle()
    {
        return preferredStyle;
    }
    public void SetPreferredStyle(string value)
    {
        preferredStyle = value;
    }
    public string MacFamily()
    {
        return macFamily;
    }
    public void SetMacFamily(string value)
    {
        macFamily = value;
    }
    public string MacStyle()
    {
        return macStyle;
    }
    public void SetMacStyle(string value)
    {
        macStyle = value;
    }
}
