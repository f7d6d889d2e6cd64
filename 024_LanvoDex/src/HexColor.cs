/// <summary>
/// Colour node built from a hexadecimal string: ResolveVisit maps an empty value to ArgbColor.Empty
/// and otherwise parses it through FromHex.
/// </summary>
internal class HexColor : ShapeContainerBase
{
    #region prop
    private string value;
    #endregion

    #region contructors
    public HexColor()
    {
    }

    public HexColor(string value)
    {
        this.Value = value;
    }
    #endregion

    #region Properties
    public string Value
    {
        get
        {
            // A null backing field is replaced by an empty string, so Value never returns null and
            // the Length test in ResolveVisit works on an unset node.
            if (this.value == null)
            {
                this.value = string.Empty;
            }
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
    #endregion

    #region methods
    protected override ArgbColor ResolveVisit(IThemeResolver resolver)
    {
        if (this.Value.Length == 0)
        {
            return ArgbColor.Empty;
        }
        return FromHex(this.Value);
    }

    public override AxisCollection Clone()
    {
        HexColor node = new HexColor();
        node.Value = this.Value;
        this.CopyChildrenFrom(node);
        return node;
    }
    #endregion

    #region static methoda
    internal static ArgbColor FromHex(string hex)
    {
        // ORing 0xFF000000 forces the top byte on, e.g. a parsed 0x00336699 becomes 0xFF336699.
        int argb = NumberFormatter2.ParseHex(hex) | unchecked((int)0xFF000000);
        return new ArgbColor(argb);
    }
    #endregion
}
