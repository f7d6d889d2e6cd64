/*
 * Builds a new color from the input color and the parameter times 255, rounded.
 */
namespace LanvoDex.General.Paper.Imaging
{
	internal class AlphaColorTransform : ColorTransform
	{
		public override ColorValue2 Apply(ColorValue2 color)
		{
			return new ColorValue2(MathUtil.Round(255.0 * Parameter().Value()), color);
		}

		protected override ColorTransform Clone()
		{
			// The new instance is created without the current parameter.
			return new AlphaColorTransform();
		}
	}
}
