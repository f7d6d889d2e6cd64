using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Handles border-image-slice
/// </summary>
internal class ColorValue : TypedProperty<BorderImageSliceValue>
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ColorValue"/> class.
	/// </summary>
	/// <param name="token"></param>
	/// <param name="tokens"></param>
	internal ColorValue(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.BorderImageSlice, token, tokens)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ColorValue"/> class.
	/// </summary>
	/// <param name="slice">Slice value</param>
	internal ColorValue(BorderImageSliceValue slice) : base(PropertyType.BorderImageSlice, slice)
	{
	}

	private ColorValue()
	{
	}
	/// <summary>
	/// Makes a new instance of object from the specified array.
	/// </summary>
	/// <param name="values">Source values</param>
	/// <returns></returns>
	internal override BorderImageSliceValue Header(IList<TokenReader> values)
	{
	    if (values.Count == 0)
	    {
	        throw new CssParseException(GetSourceToken());
	    }
	    return new BorderImageSliceValue(values);
	}

	protected override TypedProperty<BorderImageSliceValue> CreateEmpty()
	{
	    return new ColorValue();
	}

	public static ColorValue Initial()
	{
	    return new ColorValue(BorderImageSliceValue.Initial());
	}
}
