/*
 * Multiplies the color's second channel by this transform's amount and clamps the result to a
 * byte, passing the other three channels through.
 */
using LanvoDex.General.Paper.Drawing;

internal class AlphaModulationColor : ColorTransformBase
{
    public override ColorValue ApplyAlphaModulation(ColorValue color)
    {
        return new ColorValue(color.Channel1() , AngleConverter.ClampToByte(color.Channel2()*this.Amount().Value()) , color.Channel3() , color.Channel4() );
    }

    protected override ColorTransformBase Clone()
    {
        return new AlphaModulationColor();
    }
}
