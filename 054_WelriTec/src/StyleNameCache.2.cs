/*
 * Gives each document style a name unique in a shared registry and keeps tables from style index
 * and from style id to that name. It also keeps unique names for the comma-separated list the
 * style collection returns for the style. AddStyle drives RegisterName, which cleans, uniquifies
 * and records each name.
 */
using System.Collections;
using System.Text.RegularExpressions;
using WelriTec.Documents;

internal class StyleNameCache
{
	private readonly Hashtable namesByIstd;

	private readonly Hashtable namesByStyleId;

	private readonly Hashtable partsByIstd;

	private readonly NameRegistry nameRegistry;

	private static readonly Regex namePattern;

	private void AddStyle(Style style)
	{
		int key = 12;
		string name;
		// Built-in styles get their name from the style identifier and name through two converter
		// steps; custom styles use their own name unchanged.
		if (style.BuiltIn)
		{
			name = ScreenSizeConverter.tbe(style.StyleIdentifier, style.Name);
			name = ScreenSizeConverter.tbp(name);
		}
		else
		{
			name = style.Name;
		}
		int istd = style.Istd;
		string uniqueName = RegisterName(WelriTec.Collections.ColumnCollection.b("", key), name);
		// Hashtable.Add throws if the same Istd is added twice, whereas a repeated StyleId below
		// is overwritten, so the latest style wins.
		namesByIstd.Add(istd, uniqueName);
		if (namesByStyleId.ContainsKey(style.StyleId))
		{
			namesByStyleId[style.StyleId] = uniqueName;
		}
		else
		{
			namesByStyleId.Add(style.StyleId, uniqueName);
		}
		string aliases = style.Document.Styles.mwe(style, false);
		if (StringHelper.gnq(aliases))
		{
			string[] parts = aliases.Split(',');
			// Each comma-separated piece is replaced in place by its registered unique name, with
			// the style's own unique name as fallback when a piece cleans to empty.
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				parts[i] = RegisterName(uniqueName, parts[i]);
			}
			partsByIstd.Add(istd, parts);
		}
	}

	private string RegisterName(string fallback, string name)
	{
		int key = 16;
		string text = name.Replace(WelriTec.Collections.ColumnCollection.b("", key), string.Empty);
		if (text == string.Empty)
		{
			text = fallback;
		}
		text = GetUniqueName(text);
		nameRegistry.__n5feceb66ffc86f38d952786c(text);
		return text;
	}

	private string GetUniqueName(string baseName)
	{
		int key = 4;
		StringHelper.gnm(baseName, WelriTec.Collections.ColumnCollection.b("", key));
		int index = 0;
		string text = string.Concat(baseName, index);
		while (nameRegistry.__n6b86b273ff34fce19d6b804e(text))
		{
			text = string.Concat(baseName, index);
			index++;
		}
		return text;
	}

	internal string GetStyleNameByIstd(int istd)
	{
		return (string)namesByIstd[istd];
	}

	internal string GetStyleNameById(string styleId)
	{
		return (string)namesByStyleId[styleId];
	}

	internal string[] GetStyleParts(int istd)
	{
		return (string[])partsByIstd[istd];
	}

	static StyleNameCache()
	{
		int key = 4;
		namePattern = new Regex(WelriTec.Collections.ColumnCollection.b("", key), RegexOptions.Compiled | RegexOptions.Singleline);
	}
}
