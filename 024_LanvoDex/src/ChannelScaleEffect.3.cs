/*
 * Color effect that multiplies channel 1 by the effect's parameter, keeping channels 0, 2 and 3
 * unchanged.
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

internal class ChannelScaleEffect : Effect
{
    public override Color Apply(Color color)
    {
        // The result is rounded to an integer: channel 1 of 200 with a parameter of 0.5 gives 100.
        return new Color(color.GetChannel0(), AngleMath.RoundToInt(((color.GetChannel1()) * (GetParameter().GetValue()))), color.GetChannel2(), color.GetChannel3());
    }
    
    protected override Effect CreateNew()
    {
        return new ChannelScaleEffect();
    }
}
