/*
 * Color effect that replaces channel 2 with 255 times the effect's parameter, keeping channels 0,
 * 1 and 3.
 */
using System.Drawing;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Exporting;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Fields;
using LanvoDex.General.Find;
using LanvoDex.Security;
using LanvoDex.Lists;

internal class ChannelFillEffect : Effect
{
    public override Color Apply(Color color)
    {
        // The input's channel 2 is ignored: a parameter of 0.2 gives 255 × 0.2 = 51.
        return new Color(color.GetChannel0(), color.GetChannel1(), AngleMath.RoundToInt(((255d) * (GetParameter().GetValue()))), color.GetChannel3());
    }
    
    protected override Effect CreateNew()
    {
        return new ChannelFillEffect();
    }
}
