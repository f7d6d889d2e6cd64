/// <summary>
/// ShapeSettings that also carries a settable string tag.
/// </summary>
internal class ExtendedSettings : ShapeSettings
{
    private string tag;

    internal string Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }
}
