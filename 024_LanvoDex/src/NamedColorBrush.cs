/// <summary>
/// A brush whose color comes from a caption string. An empty caption resolves to ArgbColor.Empty,
/// and any other caption is parsed as hex with the alpha byte forced to 255. Clone copies the
/// caption and then the base properties.
/// </summary>
internal class NamedColorBrush : BrushBase
{
    private string caption;

    #region 构造函数
    public NamedColorBrush() { }
    public NamedColorBrush(string AName)
    {
        this.set_Caption(AName);
    }
    #endregion

    #region 属性
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Caption()
    {
        // A null caption, from the default constructor or from set_Caption(null), becomes an empty
        // string on read, so callers never get null.
        if (caption == null)
        {
            caption = string.Empty;
        }
        return caption;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Caption(string A_0)
    {
        caption = A_0;
    }
    #endregion

    protected override ArgbColor ResolveColor(RenderContext4 A_0)
    {
        if (this.get_Caption().Length == 0)
        {
            return ArgbColor.Empty;
        }
        else
        {
            return ParseColor(this.get_Caption());
        }
    }

    public override Brush Clone()
    {
        NamedColorBrush s = new NamedColorBrush();
        s.set_Caption(this.get_Caption());
        // Runs after the caption is set, which copies the remaining base-class properties.
        this.CopyPropertiesTo(s);
        return s;
    }

    internal static ArgbColor ParseColor(string A_0)
    {
        // The OR sets the top byte to 0xFF, so 0x00112233 becomes 0xFF112233. The unchecked cast
        // is needed because 0xFF000000 is too large for an int.
        int a = ColorParser.ParseHex(A_0) | unchecked((int)0xFF000000);
        return new ArgbColor(a);
    }
}
