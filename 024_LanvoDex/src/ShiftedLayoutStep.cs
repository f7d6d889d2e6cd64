	/// <summary>
	/// Rotates a colour's angle in polar form by the angle offset from the settings and keeps the
	/// original alpha; CreateInstance returns a new instance of the same type.
	/// </summary>
	internal class ShiftedLayoutStep : ShadowEffectBase
	{
		public override ColorValue Transform(ColorValue color)
		{
			PolarPosition position = new PolarPosition(color);
			position.SetAngle(position.GetAngle() + GetSettings().GetAngleOffset());
			return new ColorValue(color.GetAlpha(), position.ToRgb());
		}

		protected override ShadowEffectBase CreateInstance()
		{
			return new ShiftedLayoutStep();
		}

		public ShiftedLayoutStep()
		{
		}
	}
