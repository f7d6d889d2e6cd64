using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

#pragma warning disable
/// <summary>
/// A class represents an effect that takes its color from a theme color.
/// </summary>
internal class ThemeColorEffect : lk
{
	/// <summary>
	/// Gets and sets color theme property.
	/// </summary>
	public ThemeColor ThemeColor
	{
		get
		{
			return themeColor;
		}
		set
		{
			themeColor = value;
		}
	} private ThemeColor themeColor;

	/// <summary>
	/// Apply an effect to a shape.
	/// </summary>
	/// <param name="shape">The shape to apply effect.</param>
	/// <returns>A shape after the effect applied.</returns>
	protected override Color Paint(sprᢘ shape)
	{
		sprᴄ color = shape.ᜀ(ThemeColor);

		return color.ᜀ(shape, null);
	}

	/// <summary>
	/// Clone a new effect with the same properties.
	/// </summary>
	/// <returns>Cloned effect.</returns>
	public override sprᴄ Clone()
	{
		ThemeColorEffect effect = new ThemeColorEffect();
		effect.ThemeColor = ThemeColor;
		ᜀ(effect);
		return effect;
	}
}
#pragma warning restore
