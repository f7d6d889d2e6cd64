/// <summary>
/// Keeps the source's red, green and alpha and replaces blue with 255 times the argument value,
/// converted through ColorHelper.ToComponent; CreateOperation returns a new instance.
/// </summary>
internal class BlueOperation : ColorOperation {
    public override ColorValue Apply(ColorValue source) {
        return new ColorValue(source.GetRed(), source.GetGreen(), ColorHelper.ToComponent(255.0 * GetArgument().GetValue()), source.GetAlpha());
    }

    /**
	 * 複製
	 */
    protected override ColorOperation CreateOperation() {
        return new BlueOperation();
    }
}
