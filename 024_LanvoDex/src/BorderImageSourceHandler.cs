/*
 * Defines the handler for the border-image-source property, which can be built from raw tokens or
 * from a ready ComputedValue, and which turns token lists into a ComputedValue through a
 * TokenReader.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageSourceHandler : PropertyBase<ComputedValue>
{
	/// <summary>
	/// The parameterless constructor is reached only through CreateHandler.
	/// </summary>
	private BorderImageSourceHandler()
	{
	}

	internal BorderImageSourceHandler(CssToken token, IList<CssToken> tokens) : base(PropertyType.BorderImageSource, token, tokens)
	{
	}

	internal BorderImageSourceHandler(ComputedValue value) : base(PropertyType.BorderImageSource, value)
	{
	}

	internal override ComputedValue Resolve(IList<CssToken> tokens)
	{
		var reader = new TokenReader(jrx(), tokens);
		// The reader is called in a fixed order: adwt, then adws feeding jry, and last adwr, whose
		// result is wrapped in the returned value.
		reader.adwt();
		jry(reader.adws());
		return new ComputedValue(reader.adwr());
	}

	protected override PropertyBase<ComputedValue> CreateHandler()
	{
		return new BorderImageSourceHandler();
	}

	public static BorderImageSourceHandler CreateDefault()
	{
		return new BorderImageSourceHandler(ComputedValue.vgl());
	}
}
