/*
 * Page size CSS property whose value PageSizeValue builds from the full token list; the default is
 * PageSizeValue.Default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class SizeProperty : TypedStyleProperty<PageSizeValue>
{
	internal SizeProperty(TokenReader token, IList<TokenReader> tokens)
		: base(PropertyType.Size, token, tokens)
	{
	}

	internal SizeProperty(PageSizeValue value)
		: base(PropertyType.Size, value)
	{
	}

	private SizeProperty()
	{
	}

	internal override PageSizeValue TypedValue(IList<TokenReader> tokens)
	{
		// There is no ValueTokenParser step here, so this class records no important flag.
		return new PageSizeValue(tokens);
	}

	protected override TypedStyleProperty<PageSizeValue> CreateInstance()
	{
		return new SizeProperty();
	}

	public static SizeProperty Initial
	{
		get
		{
			return new SizeProperty(PageSizeValue.Default);
		}
	}
}
