/// <summary>
/// Adds Amount's A divided by 360 to a pixel's H without wrapping, so an A of 90 adds 0.25. The new
/// pixel keeps the input's X, and Clone assigns this Amount to the copy.
/// </summary>
internal class RotateHueTransform : ColorFilter
{
	private Hue _amount = new Hue();

     
	public Hue Amount { get { return _amount; } set { _amount = value; } }


	public override IPixel Apply(IPixel pixel)
	{
		Deflater hsv = new Deflater(pixel);
		hsv.SetH(hsv.GetH() + Amount.GetA () / 360.0);

        return new IPixel (pixel.GetX(), hsv.MakePixel());
	}

	public override ColorCopy Clone()
	{
		RotateHueTransform result = new RotateHueTransform();

		result.Amount = Amount;

		return result;
	}

       

}
