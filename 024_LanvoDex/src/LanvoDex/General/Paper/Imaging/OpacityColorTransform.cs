/*
 * Adds the parameter times 255, rounded, to the red channel and passes the other channels through.
 * For example, a parameter of 0.2 adds 51.
 */
namespace LanvoDex.General.Paper.Imaging
{
	internal class OpacityColorTransform : ColorTransform
	{
		public override ColorValue2 Apply(ColorValue2 color)
		{
			return new ColorValue2(color.Alpha(), color.Red() + MathUtil.Round(255.0 * Parameter().Value()), color.Green(), color.Blue());
		}

		protected override ColorTransform Clone()
		{
			return new OpacityColorTransform();
		}
	}
}
