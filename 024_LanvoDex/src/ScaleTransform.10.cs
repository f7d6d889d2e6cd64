/*
 * Builds a new color whose second component is multiplied by the parameter's value and converted
 * through ColorMath.ToComponent, copying the other three components unchanged.
 */
using LanvoDex;

internal class ScaleTransform : ColorTransform
{
	public override Color Rescale(Color color)
	{
		return new Color(color.GetFirstComponent(), ColorMath.ToComponent(color.GetSecondComponent() * GetParameter().GetValue()), color.GetThirdComponent(), color.GetFourthComponent());
	}

	protected override ColorTransform CreateInstance()
	{
		// Returns a fresh ScaleTransform each call, so no state is shared with this instance.
		return new ScaleTransform();
	}
}
