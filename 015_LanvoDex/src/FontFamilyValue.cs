/*
 * Holds a list of font family names, taken from token values or from given strings, with the
 * surrounding quote characters stripped. Its text is rebuilt either from those names or from the
 * original tokens.
 */
using System;
using System.Collections.Generic;

internal partial class FontFamilyValue : CssExpression
{
	internal FontFamilyValue(IList<Token> tokens)
		: base(Token.CreateEmpty())
	{
		names = new List<string>();
		terms = tokens;
		foreach (Token item in tokens)
		{
			names.Add(item.Value);
		}
		SetNames(names);
	}

	internal FontFamilyValue(IList<string> familyNames)
		: base(Token.CreateEmpty())
	{
		SetNames(familyNames);
	}

	private void SetNames(IList<string> familyNames)
	{
		for (int i = 0; i < familyNames.Count; i++)
		{
			// Trim removes any run of single or double quotes at both ends, so 'Times New Roman'
			// becomes Times New Roman; the list passed in is changed in place and then kept as
			// names.
			familyNames[i] = familyNames[i].Trim(new char[2] { '\'', '"' });
		}
		names = familyNames;
	}

	public IList<string> Names()
	{
		return names;
	}

	protected override string BuildText()
	{
		// Without this early return an empty list would reach ToString with a length of -2 and
		// throw.
		if (Names().Count == 0)
		{
			return string.Empty;
		}
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		if (terms == null)
		{
			foreach (string familyName in names)
			{
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 4), familyName);
			}
		}
		else
		{
			foreach (Token term in terms)
			{
				builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 4), term.RawValue);
			}
		}
		return builder.ToString(0, builder.Length - 2);
	}

	public static FontFamilyValue CreateEmpty()
	{
		// An empty token array yields no names, so BuildText returns an empty string.
		return new FontFamilyValue(new Token[0]);
	}
}
