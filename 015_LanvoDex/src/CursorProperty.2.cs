/*
 * Defines the cursor property. TypedValue reads the cursor kind from the first token only. A url
 * kind keeps the extracted address, and any other kind keeps the enum value and also records the
 * CSS text of the full sequence.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Represent a property of type cursor.
/// </summary>
internal class CursorProperty : TypedStyleProperty<CursorValue>
{
	internal CursorProperty(TokenReader token, IList<TokenReader> list)
		: base(PropertyType.Cursor, token, list)
	{
	}

	internal CursorProperty(CursorValue value)
		: base(PropertyType.Cursor, value)
	{
	}

	private CursorProperty()
	{
	}

	internal override CursorValue TypedValue(IList<TokenReader> list)
	{
		string url;
		CursorType type;
		// An empty list fails before list[0] is read.
		if (list.Count == 0)
		{
			throw new CssParseException(GetToken());
		}

		TokenReader token = list[0];
		// Only the first token picks the cursor kind; any later tokens do not affect it and only
		// show up in the recorded CSS text.
		if (!CssEnumRegistry.GetConverter<CursorType>().TryParse(token, out type))
		{
			throw new CssParseException(GetToken());
		}

		// For a url cursor the address must parse as well, or the same exception is thrown. This
		// branch returns before SetCssText, so no CSS text is recorded for url cursors.
		if (type == CursorType.Url)
		{
			if (new UrlValueParser().TryParse(token, out url))
			{
				return new CursorValue(token, url);
			}

			throw new CssParseException(GetToken());
		}

		// All tokens, not just the first, go into the sequence whose text is stored by SetCssText.
		TokenSequence seq = new TokenSequence(GetToken(), list);
		SetCssText(seq.GetCssText());
		return new CursorValue(token, type);
	}

	protected override TypedStyleProperty<CursorValue> CreateInstance()
	{
		return new CursorProperty();
	}

	[SpecialName]
	public static CursorProperty DefaultValue()
	{
		return new CursorProperty(CursorValue.CreateDefault());
	}
}
