/// <summary>
/// Keeps the color's red, green and blue channels and sets alpha from the filter's opacity scaled
/// by 255.
/// </summary>
internal class OpacityColorFilter : ColorFilter {
	public override ColorValue Apply(ColorValue color) {
		// For example, an opacity of 0.5 gives 127.5, which ClampToByte then turns into the alpha
		// byte.
		return new ColorValue(color.GetRed(), color.GetGreen(), color.GetBlue(), ByteConverter.ClampToByte(255d * GetOpacity().GetValue()));
	}

	protected override ColorFilter CreateInstance() {
		return new OpacityColorFilter();
	}
}
