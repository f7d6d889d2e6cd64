/// <summary>
/// Two color effects that each rebuild an ArgbColor, keeping three channels and setting one from
/// the effect amount, clamped to a byte.
/// </summary>
internal class ScaleSecondChannelEffect : ColorEffect {
	public override ArgbColor Transform(ArgbColor A_0) {
		// A second channel of 200 with amount 0.5 gives 100 to ClampToByte.
		return new ArgbColor(A_0.GetFirst(), ColorMath.ClampToByte(((float)A_0.GetSecond()) * GetAmount().GetValue()), A_0.GetThird(), A_0.GetFourth());
	}

	protected override ColorEffect Clone() {
		return new ScaleSecondChannelEffect();
	}
}

internal class FixedThirdChannelEffect : ColorEffect {
	public override ArgbColor Transform(ArgbColor A_0) {
		// The incoming third channel is ignored.
		return new ArgbColor(A_0.GetFirst(), A_0.GetSecond(), ColorMath.ClampToByte(255d * GetAmount().GetValue()), A_0.GetFourth());
	}

	protected override ColorEffect Clone() {
		return new FixedThirdChannelEffect();
	}
}
