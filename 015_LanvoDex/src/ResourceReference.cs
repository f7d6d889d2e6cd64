/// <summary>
/// Holds two strings, reading a null value back as empty, and resolves a color by parsing only the
/// second string; the first is kept only so that clones carry it.
/// </summary>
internal class ResourceReference : ColorSource
{
	private string primaryText;

	private string secondaryText;

	public string PrimaryText
	{
		get
		{
			if (primaryText == null)
			{
				primaryText = string.Empty;
			}
			return primaryText;
		}
		set { primaryText = value; }
	}
	public string SecondaryText
	{
		get
		{
			if (secondaryText == null)
			{
				secondaryText = string.Empty;
			}
			return secondaryText;
		}
		set { secondaryText = value; }
	}
	protected override Color2 Resolve(ActionContext A_0)
	{
		// If the second string is empty, the result is Color2.Empty and the parser is not called.
		if ((this.SecondaryText).Length == 0)
		{
			return Color2.Empty;
		}
		return CssColorValue.ParseColor(this.SecondaryText);
	}
	public override Action Clone()
	{
		ResourceReference obj = new ResourceReference();
		obj.PrimaryText = this.PrimaryText;
		obj.SecondaryText = this.SecondaryText;
		// After both strings are set, CopyTo carries the ColorSource-level state onto the clone.
		this.CopyTo((ColorSource)obj);
		return obj;
	}
}
