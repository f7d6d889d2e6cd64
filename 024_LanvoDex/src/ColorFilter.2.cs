/// <summary>
/// Filter builds an Angle from the color, passes ᜂ().ᜀ() to its ᜁ, then recombines it with
/// color.ᜁ().
/// </summary>
internal class ColorFilter : BoxTransform
	{
	public override Color Filter(Color color)
		{
			Angle angle = new Angle(color);
			angle.ᜁ(ᜂ().ᜀ());
			return new Color(color.ᜁ(), angle.ᜁ());
		}

	protected override BoxTransform Create()
		{
			return new ColorFilter();
		}
	}
