/*
 * A layout span with no state of its own that always reports the Space span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceLayoutSpan : sprᴘ
{
    public SpaceLayoutSpan()
        : base()
    {

    }

    public override BasicLayoutSpanType ᜊ
    {
        get { return BasicLayoutSpanType.Space; }
    }
}
