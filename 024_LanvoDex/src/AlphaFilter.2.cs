/// <summary>
/// ApplyAlpha rebuilds the color, adding MathHelper.ᜂ of 255 times ᜂ().ᜀ() to its third component;
/// Create returns a new AlphaFilter.
/// </summary>
internal class AlphaFilter : BoxTransform
	{
	public override Color ApplyAlpha(Color color)
		{
			return new Color(color.ᜁ(), color.ᜃ(), color.ᜇ() + MathHelper.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜄ());
		}

	protected override BoxTransform Create()
		{
			return new AlphaFilter();
		}
	}
