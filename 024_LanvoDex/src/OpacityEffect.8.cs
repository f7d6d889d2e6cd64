using System.Security.Permissions;

/// <summary>
/// Colour transform that adds an opacity amount to the alpha channel of a colour
/// </summary>
internal class OpacityEffect : Transform2
{
	#region Methods

	/// <summary>
	/// Applies the opacity to the given colour
	/// </summary>
	/// <param name="colorRGB"></param>
	/// <returns></returns>
	public override GradientStop __n4e07408562bedb8b60ce05c1(GradientStop colorRGB)
	{
		// Only the fourth component changes: 255 × afry() is added, so 0.5 adds 127.5 before agkk
		// converts it.
		return new GradientStop(
			colorRGB.yqx(),
			colorRGB.yqy(),
			colorRGB.yqz(),
			colorRGB.yra() + AngleUtil.agkk(255d * ifh().afry()));
	}

	protected override Transform2 __n4e07408562bedb8b60ce05c1()
	{
		// Fresh instance; nothing is copied from this one.
		return new OpacityEffect();
	}

	#endregion
}
