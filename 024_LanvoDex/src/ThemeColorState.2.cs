/*
 * Stores a theme color, resolves it to an ARGB color through the host, and can clone itself with
 * the same theme color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ThemeColorState : ActionObject
{
    public ThemeColor ThemeColor
    {
        get
        {
            return this.uas;
        }
        set
        {
            this.uas = value;
        }
    }

    protected override ArgbColor uau(Host host)
    {
        // The host maps the stored theme color to a style value, which is then evaluated against
        // that same host with a null second argument.
        IStyleValue style = host.__n5feceb66ffc86f38d952786c(this.ThemeColor);
        return style.__n6b86b273ff34fce19d6b804e(host, null);
    }

    public override IStyleValue uau()
    {
        ThemeColorState copy = new ThemeColorState();
        copy.ThemeColor = this.ThemeColor;
        // ThemeColor is set on the copy before the copy is passed to the inherited helper.
        this.__n3fdba35f04dc8c462986c992(copy);
        return copy;
    }

    public ThemeColorState()
    {
    }
}
