/*
 * Inverts red, green and blue as 255 minus each value and keeps alpha. For example, red 200
 * becomes 55.
 */
namespace LanvoDex.General.Paper.Imaging
{
	internal class InvertColorFilter : ColorFilter
	{
		public override ColorValue2 Apply(ColorValue2 color)
		{
			return new ColorValue2(color.Alpha(), 255 - color.Red(), 255 - color.Green(), 255 - color.Blue());
		}

		public override IFilter Clone()
		{
			return new InvertColorFilter();
		}
	}
}
