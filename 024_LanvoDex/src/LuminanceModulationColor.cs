/*
 * Replaces the color's third channel with 255 times this transform's amount, clamped to a byte,
 * and passes the other channels through.
 */
using LanvoDex.General.Paper.Drawing;

internal class LuminanceModulationColor : ColorTransformBase
{
    public override ColorValue ApplyLuminanceModulation(ColorValue color)
    {
        return new ColorValue(color.Channel1() , color.Channel2() , AngleConverter.ClampToByte(255d*this.Amount().Value()) , color.Channel4() );
    }

    protected override ColorTransformBase Clone()
    {
        return new LuminanceModulationColor();
    }
}
