internal class AlphaOperation : ColorOperation {
	public override ColorValue Apply(ColorValue source) {
		return new ColorValue(source.GetRed(), source.GetGreen(), source.GetBlue(), ColorHelper.ToComponent(255.0 * GetArgument().GetValue()));
	}

	/// <summary>
	/// 同じものを複製
	/// </summary>
	protected override ColorOperation CreateOperation() {
		return new AlphaOperation();
	}
}
