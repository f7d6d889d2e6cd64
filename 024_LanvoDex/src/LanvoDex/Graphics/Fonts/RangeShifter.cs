/*
 * Shifts a color's hue by the adjuster's amount through an HSL conversion, keeping the input's
 * alpha.
 */
namespace LanvoDex.Graphics.Fonts
{
    using LanvoDex.Primitives;

    internal class RangeShifter : ColorAdjuster
    {
        public override ColorValue Shift(ColorValue color)
        {
            HslColor hsl = new HslColor(color);
            // The amount is added to the current hue with no range check in this method.
            hsl.SetHue(hsl.GetHue() + GetAmount().GetValue());
            return new ColorValue(color.GetAlpha(), hsl.ToColor());
        }

        protected override ColorAdjuster CreateInstance()
        {
            return new RangeShifter();
        }

        public RangeShifter()
        {
        }
    }
}
