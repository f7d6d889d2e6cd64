/*
 * Checks a term's first argument against a value read from the context's declaration, or against
 * the document language when the declaration lacks that value.
 */
using System;
using System.Web;
using Spire.License;
using System.Data;
using LanvoDex.Widget;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms;
using LanvoDex.FormFields;
using System.Collections.Generic;

internal class IdentifierMatcher : ValueMatcherBase
{
	public IdentifierMatcher(CssTerm term, IList<CssTerm> arguments)
		: base(term, arguments)
	{
	}

	internal override bool MatchesName(PropertyContext context)
	{
		Declaration declaration = context.GetDeclaration();
		string text = string.Empty;
		if (ValueHelper.HasValue(declaration, LanvoDex.Actions.PdfNamedAction.b("倵倷倹倻倽倿允元充兇光해핬해쵮\uf47f\uf4b1\uf4e3\uf515\uf547\uf579\uf5ab\uf5dd\uf60f", 10)))
		{
			text = ValueHelper.GetValue(declaration, LanvoDex.Actions.PdfNamedAction.b("倵倷倹倻倽倿允元充兇光해핬해쵮\uf47f\uf4b1\uf4e3\uf515\uf547\uf579\uf5ab\uf5dd\uf60f", 10));
		}
		else
		{
			text = context.GetDocument().GetLanguage();
		}
		// A missing value never matches.
		if (text == null)
		{
			return false;
		}
		// At least one argument is required, because indexing an empty list throws.
		string name = GetArguments()[0];
		// The match ignores case and is either exact or a prefix followed by a hyphen. For
		// example, "en" matches "EN" and "en-US" but not "english" or "e".
		if (text.Length >= name.Length)
		{
			if (text.Length == name.Length)
			{
				return text.Equals(name, StringComparison.OrdinalIgnoreCase);
			}
			if (text.StartsWith(name, StringComparison.OrdinalIgnoreCase))
			{
				return text[name.Length] == '-';
			}
		}
		return false;
	}
}
