/// <summary>
/// A BlockSpacing subclass adding stored Text and Weight values; the constructors optionally pass a
/// LayoutMode2 to the base.
/// </summary>
internal class SpacingAdjuster : BlockSpacing
{
	private string text;

	private float weight;

	internal float Weight
	{
		get
		{
			return weight;
		}
		set
		{
			weight = value;
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public SpacingAdjuster(LayoutMode2 A_0)
		: base(A_0)
	{
	}

	public SpacingAdjuster()
	{
	}
}
