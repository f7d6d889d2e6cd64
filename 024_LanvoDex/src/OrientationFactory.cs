/*
 * Parses an orientation keyword once, in the constructor, from the property reader, and later
 * accepts a CSS value only if its orientation equals that keyword.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;

internal partial class OrientationFactory : GenericPropertyFactory, IValueFactory
{
	public OrientationFactory(CssTokenReader context, CssTokenReader property)
		: base(context, property)
	{
		_value = EnumCodecRegistry.Get<Orientation>().Parse(property.ReadString());
	}

	public override bool Validate(CssValue value)
	{
		return _value == value.GetOrientation();
	}
}
