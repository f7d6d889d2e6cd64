/*
 * Parses richness into a BookmarkLevelValue as a plain number from 0 to 100 inclusive, starting
 * from 50. A parse failure, any unit other than Number, or an out-of-range value each raises
 * UrlParseException.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class RichnessProperty : TypedCssProperty<BookmarkLevelValue>
{
	[SpecialName]
	public static RichnessProperty CreateInitial()
	{
		// The initial 50 is paired with CssTokenReader.zcy() instead of a parsed token.
		return new RichnessProperty(new BookmarkLevelValue(CssTokenReader.zcy(), new ComputedLength(50f, CssUnitType.Number)));
	}

	internal RichnessProperty(CssTokenReader name, IList<CssTokenReader> values) : base(PropertyType.Richness, name, values)
	{
	}

	internal RichnessProperty(BookmarkLevelValue value) : base(PropertyType.Richness, value)
	{
	}

	private RichnessProperty()
	{
	}

	internal override BookmarkLevelValue Parse(IList<CssTokenReader> tokens)
	{
		TokenReader reader = new TokenReader(this.jrp(), tokens);
		ComputedLength length;
		if (!new NumberParser2(true).__n5feceb66ffc86f38d952786c(reader.adwj(), out length))
		{
			throw new UrlParseException(reader.adwj());
		}
		// Only a unitless number passes, and any other unit type that NumberParser2 reports is
		// rejected.
		if (length.kbv() != CssUnitType.Number)
		{
			throw new UrlParseException(reader.adwj());
		}
		// Both ends are inclusive, so 0 and 100 pass while -1 and 100.5 fail.
		if (length.kbx() < 0f || length.kbx() > 100f)
		{
			throw new UrlParseException(reader.adwj());
		}
		return new BookmarkLevelValue(reader.adwj(), length);
	}

	protected override TypedCssProperty<BookmarkLevelValue> CreateDefault()
	{
		return new RichnessProperty();
	}
}
