/// <summary>
/// Scales the red, green and blue channels in linear light by the scale value, passing alpha
/// through unchanged; the parameterless constructor sets no scale itself.
/// </summary>
internal class LinearScaleProcessor : ColorProcessor
{
	public LinearScaleProcessor()
	{
	}

	public LinearScaleProcessor(ScaleValue A_0)
	{
		SetScale(A_0);
	}

	public override ColorValue2 Transform(ColorValue2 A_0)
	{
		var num = ScaleChannel(A_0.Red());
		var num2 = ScaleChannel(A_0.Green());
		var num3 = ScaleChannel(A_0.Blue());
		return new ColorValue2(A_0.Alpha(), num, num2, num3);
	}

	private int ScaleChannel(int A_0)
	{
		var num = SrgbConverter.ToLinearChannel(A_0);
		num *= GetScale().GetValue();
		// Clamping to 0..1 before gamma conversion keeps scales above one from pushing a channel
		// past full intensity.
		return SrgbConverter.ToGammaByte(MathUtil.Clamp(num, 0.0, 1.0));
	}

	protected override ColorProcessor CreateEmpty()
	{
		return new LinearScaleProcessor();
	}
} // class LinearScaleProcessor
