/*
 * Base for CSS properties whose value is a struct keyword of type T wrapped in PropertyValue<T>. A
 * property can be built from parsed expressions, from a ready value, or from a bare keyword paired
 * with an empty expression. ParseValue runs ValueParser, passes its parsed values to the base, and
 * then turns the term list into T with KeywordConverter<T>.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal abstract class CssValueProperty<T> : PropertyBase<PropertyValue<T>> where T : struct
{
	internal CssValueProperty(PropertyType type, CssExpression expression, IList<CssExpression> backgroundExps)
		: base(type, expression, backgroundExps)
	{
	}

	internal CssValueProperty(PropertyType type, PropertyValue<T> primitive)
		: base(type, primitive)
	{
	}

	internal CssValueProperty(PropertyType type, T keyWord)
		: this(type, new PropertyValue<T>(CssExpression.Empty(), keyWord))
	{
	}

	protected CssValueProperty()
	{
	}

	internal override PropertyValue<T> ParseValue(IList<CssExpression> valueExps)
	{
		var exp = new ValueParser(GetBoxProperties(), valueExps);
		exp.Parse();
		base.Assign(exp.ParsedValues);
		T v;

		// A term list that no keyword of T matches throws ParseException rather than yielding a
		// default value.
		if (!new KeywordConverter<T>().TryParse(exp.Termlist, out v))
		{
			throw new ParseException(exp.Termlist);
		}

		return new PropertyValue<T>(exp.Termlist, v);
	}
}
