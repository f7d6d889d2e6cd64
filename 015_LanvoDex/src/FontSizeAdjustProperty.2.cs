/*
 * Declares font-size-adjust as a typed property holding a plain number value. CreateValue builds
 * it from the first value a ValueReader yields, and CreateDefault wraps CssNumberValue.ina().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty : PropertyBase<CssNumberValue>
{
	internal FontSizeAdjustProperty(CssToken owner, IList<CssToken> tokens) : base(PropertyType.FontSizeAdjust, owner, tokens)
	{
	}

	internal FontSizeAdjustProperty(CssNumberValue value) : base(PropertyType.FontSizeAdjust, value)
	{
	}

	private FontSizeAdjustProperty()
	{
	}

	internal override CssNumberValue CreateValue(IList<CssToken> tokens)
	{
		// Any tokens after the first value are not inspected.
		ValueReader reader = new ValueReader(this.GetOwner(), tokens);
		return new CssNumberValue(reader.FirstValue());
	}

	protected override PropertyBase<CssNumberValue> CreateInstance()
	{
		return new FontSizeAdjustProperty();
	}

	public static FontSizeAdjustProperty CreateDefault()
	{
		return new FontSizeAdjustProperty(CssNumberValue.ina());
	}
}
