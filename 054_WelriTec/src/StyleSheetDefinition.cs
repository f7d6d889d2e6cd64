/*
 * Describes a named style sheet that decides whether a style name applies and looks up its style
 * entries. Matches checks excluded names first, then included names, both case-insensitively, and
 * only then asks the StyleMatcher. AddStyles must run before FindStyle, which upper-cases the
 * requested name, so only upper-case keys can be found.
 */
using System.Collections.Generic;
using WelriTec.Formatting;

internal class StyleSheetDefinition
{
	private string name;

	private bool primaryFlag;

	private bool secondaryFlag;

	private StyleMatcher matcher;

	private string[] includedNames;

	private string[] excludedNames;

	private Dictionary<string, StyleEntry> styles;

	public string Name => name;

	public StyleMatcher Matcher => matcher;

	public bool SecondaryFlag => secondaryFlag;

	public bool PrimaryFlag => primaryFlag;

	public StyleEntry FindStyle(string styleName)
	{
		if (styles == null)
		{
			throw new System.InvalidOperationException("This style sheet has not been initialized as yet!");
		}
		styles.TryGetValue(styleName.ToUpperInvariant(), out StyleEntry value);
		return value;
	}

	public void AddStyles(Dictionary<string, StyleEntry> newStyles)
	{
		if (newStyles == null)
		{
			throw new System.ArgumentNullException("value");
		}
		// The first dictionary is adopted as is; later ones only add entries whose GetKey value is
		// not yet present, so existing entries win.
		if (styles != null)
		{
			foreach (StyleEntry item in newStyles.Values)
			{
				if (!styles.ContainsKey(item.GetKey()))
				{
					styles.Add(item.GetKey(), item);
				}
			}
			return;
		}
		styles = newStyles;
	}

	public bool Matches(string styleName, StyleMatchContext context)
	{
		// Exclusion is checked first, so a name in both lists yields false.
		if (excludedNames != null)
		{
			string[] array = excludedNames;
			foreach (string text in array)
			{
				if (string.Equals(text, styleName, System.StringComparison.OrdinalIgnoreCase))
				{
					return false;
				}
			}
		}
		if (includedNames != null)
		{
			string[] array2 = includedNames;
			foreach (string text2 in array2)
			{
				if (string.Equals(text2, styleName, System.StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
		}
		return matcher.Matches(styleName, context);
	}

	public StyleSheetDefinition(string name, bool primaryFlag, bool secondaryFlag, StyleMatcher matcher, string[] includedNames, string[] excludedNames)
	{
		this.name = name;
		this.primaryFlag = primaryFlag;
		this.secondaryFlag = secondaryFlag;
		this.matcher = matcher;
		this.includedNames = includedNames;
		this.excludedNames = excludedNames;
	}
}
