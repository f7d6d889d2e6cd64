internal class AlphaScaleFilter : ParameterColorFilter {
	public override Color Apply(Color A_0) {
		HslColor hSL = new HslColor(A_0);
		// Multiplies HSL lightness by the parameter value, so a value of 0.5 halves the lightness
		// and leaves hue and saturation unchanged.
		hSL.SetLightness(hSL.GetLightness() * GetParameter().GetValue());
		// Keeps the input's alpha and takes the remaining channels from the converted HSL color.
		return new Color(A_0.GetAlpha(), hSL.ToColor());
	}

	protected override ParameterColorFilter Clone() {
		return new AlphaScaleFilter();
	}
}


internal class GrayscaleFilter : ColorFilter {
	public override Color Apply(Color A_0) {
		// Weighted sum of the channels. The casts below drop the fractional part, so 100.9 becomes
		// 100.
		double num = 0.299 * A_0.GetRed() + 0.587 * A_0.GetGreen() + 0.114 * A_0.GetBlue();
		return new Color(A_0.GetAlpha(), (int)num, (int)num, (int)num);
	}

	public override FilterDescriptor CreateCopy() {
		return new GrayscaleFilter();
	}
}


internal class AlphaOffsetFilter : ParameterColorFilter {
	public override Color Apply(Color A_0) {
		// Scales the parameter to the 0–255 channel range and adds it to the alpha, so 0.2 adds
		// 51.
		return new Color(A_0.GetAlpha() + MathUtil.Round(255.0 * GetParameter().GetValue()), A_0);
	}

	protected override ParameterColorFilter Clone() {
		return new AlphaOffsetFilter();
	}
}
