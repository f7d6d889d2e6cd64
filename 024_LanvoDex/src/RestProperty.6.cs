using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class RestProperty : FontBaseProperty
{
	internal RestProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
		: base(PropertyType.Rest, value, values) { }

	private RestProperty() { }

	/// <summary>
	/// Expands a shorthand into two parts, spr4899 then spr5438. One value fills both parts, and
	/// two values are assigned in order. An empty list throws with ivs(), and any list longer than
	/// two throws at its third value.
	/// </summary>
	protected override CssValueList Expand(
		System.Collections.Generic.IList<CssValue> values, CssValueList result)
	{
		if (values.Count == 0)
			throw new CssParseException(ivs());
		if (values.Count == 1)
		{
			result.Add(new spr4899(ivs(), new CssValue[1]
			{
				values[0]
			}));
			result.Add(new spr5438(ivs(), new CssValue[1]
			{
				values[0]
			}));
		}
		else
		{
			if (values.Count != 2)
				throw new CssParseException(values[2]);
			result.Add(new spr4899(ivs(), new CssValue[1]
			{
				values[0]
			}));
			result.Add(new spr5438(ivs(), new CssValue[1]
			{
				values[1]
			}));
		}
		return result;
	}

	/// <summary>
	/// When the shorthand is absent, the initial pair comes from spr4899.iwg() and spr5438.ajjm(),
	/// in the same order that Expand uses.
	/// </summary>
	protected override CssValueList GetInitialValues() => new CssValueList
	{
		spr4899.iwg(),
		spr5438.ajjm()
	};

	protected override CssProperty2<CssValueBase> CreateInstance() => new RestProperty();
}
