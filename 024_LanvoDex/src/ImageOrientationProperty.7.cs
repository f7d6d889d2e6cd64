/// <summary>
/// Holds image-orientation as an OrientationValue, parsed from tokens or supplied directly, with a
/// default from OrientationValue.GetDefault.
/// </summary>
internal class ImageOrientationProperty : PropertyBase<OrientationValue>
{
	internal ImageOrientationProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation, token, tokens)
	{
	}

	internal ImageOrientationProperty(OrientationValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ImageOrientation, value)
	{
	}

	private ImageOrientationProperty()
	{
	}

	internal override OrientationValue ParseValue(System.Collections.Generic.IList<CssTokenStream> tokens)
	{
		TokenReader reader = new TokenReader(GetPropertyToken(), tokens);
		// Advance is called before reading, so the value comes from the position the reader holds
		// after one step, not from the token it starts on.
		reader.Advance();
		return new OrientationValue(reader.GetCurrent());
	}

	protected override PropertyBase<OrientationValue> CreateEmpty()
	{
		return new ImageOrientationProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static ImageOrientationProperty CreateDefault()
	{
		return new ImageOrientationProperty(OrientationValue.GetDefault());
	}
}
