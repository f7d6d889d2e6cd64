/*
 * Matches an element when a value read through the Selector helpers, split on a separator with
 * empty parts dropped, contains this selector's jnz() text.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class HashSelector : Selector
{
	internal HashSelector(CssTokenReader token) : base(token)
	{
	}

	internal override bool Matches(SelectorContext context)
	{
		if (!Selector.joc(context.Element(), PdfNamedAction.b("乕", 5)))
		{
			return false;
		}
		string[] array = Selector.__n7902699be42c8a8e46fbbb45(context.Element(), PdfNamedAction.b("乕", 5)).Split(new string[]
		{
			PdfNamedAction.b("乕", 5)
		}, StringSplitOptions.RemoveEmptyEntries);
		foreach (string value in array)
		{
			// When viu() is true the match is exact and ordinal; otherwise case is ignored.
			if (context.LanguageTag().viu())
			{
				if (this.jnz().Equals(value))
				{
					return true;
				}
			}
			else if (this.jnz().Equals(value, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}
}
