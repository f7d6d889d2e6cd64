/// <summary>
/// Scales each color's level by the inherited scale factor and rebuilds the color with its original
/// alpha.
/// </summary>
internal class ScaledSprite : SpriteBase {


	public override ArgbColor Transform(ArgbColor color) {
		Matrix2 matrix = new Matrix2(color);
		matrix.SetValue(matrix.GetLevel() * base.GetScale().GetFactor());
		return new ArgbColor(color.GetAlpha(), matrix.GetValue());
	}
	
	protected override SpriteBase Clone() {
		// Returns a fresh ScaledSprite; nothing from this instance is passed to it.
		return new ScaledSprite();
	}
}
