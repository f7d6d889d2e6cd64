/*
 * Turns a stored theme scheme colour into a concrete colour by fetching the host's list for it and
 * resolving that list with the same host.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

class ThemeColorEffect : ActionItem
{
    private ThemeColor schemeColor;

    public ThemeColor SchemeColor
    {
        get
        {
            return schemeColor;
        }
        set
        {
            schemeColor = value;
        }
    }

    protected override ColorValue Render(ChartHost host)
    {
        IItemList list = host.GetColorList(SchemeColor);
        return list.Resolve(host, null);
    }

    public override IItemList CreateCopy()
    {
        ThemeColorEffect copy = new ThemeColorEffect();
        copy.SchemeColor = SchemeColor;
        // Copies the inherited settings too, so the clone matches the original beyond the scheme
        // colour.
        CopyTo(copy);
        return copy;
    }
}
