/*
 * Color modifier whose Copy simply returns a new, default-constructed CopyableNode instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;


internal class CopyableNode : CssValue2, ColorModifier
{
    public override ColorModifier Copy()
    {
        return new CopyableNode();
    }
}
