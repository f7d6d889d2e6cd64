/// <summary>
/// Builds a Color4 from the input and its yal() offset by afsb(255 × hyi().aezq()); the
/// parameterless override returns a new BrightnessFilter.
/// </summary>
internal class BrightnessFilter : TransformBase
{
		public override Color4 __n4e07408562bedb8b60ce05c1(Color4 A_0)
		{
			return new Color4(A_0.yal() + MathUtils.afsb(255.0 * this.hyi().aezq()), A_0);
		}

		protected override TransformBase __n4e07408562bedb8b60ce05c1()
		{
			return new BrightnessFilter();
		}
}
