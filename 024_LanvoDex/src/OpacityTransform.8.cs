/*
 * Color transform that keeps red, green and blue and sets another channel from its value scaled by
 * 255.
 */
using System.Xml.Serialization;
using System.Drawing.Imaging;
internal class OpacityTransform : ColorTransform
{
	public override ColorValue Apply(ColorValue color)
	{
		// A value of 0.5 gives 127.5 before the byte conversion.
		return new ColorValue(color.GetRed(), color.GetGreen(), ColorConvert.ToByte(255.0 * GetValue().ToDouble()), color.GetBlue());
	}

	protected override ColorTransform Create()
	{
		return new OpacityTransform();
	}
}
