/// <summary>
/// Rotates a color's polar angle by half a turn, giving its opposite hue.
/// </summary>
internal class ComplementaryHueStage : ColorStage {
	public override Color Apply(Color color) {
		PolarPoint obj = new PolarPoint(color);
		double num = obj.GetAngle() + 0.5;
		// Wraps values above one, e.g. 0.7 becomes 1.2, then 0.2.
		if (num > 1.0) {
			num--;
		}
		obj.SetAngle(num);
		return obj.ToColor();
	}

	public override Stage Create() {
		return new ComplementaryHueStage();
	}
}
