/*
 * Resolves names and character maps for a font. Each map or name is built on first request and
 * cached in fields shared across the partial class. UnescapeName and NormalizeFontName turn
 * backslash escapes in names into plain characters. The static constructor sets the shared
 * defaults: a mapping file path under the system directory, an empty exclusion list and a lock
 * object.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Render.Font;

internal partial class FontResolver
{
	internal delegate void FontCallback(string name, FontResolver resolver, string value, bool flag);

	/// <summary>
	/// Scans from the end backwards so each character can check its left neighbour for a backslash.
	/// An escaped pair is emitted as one character and both positions are skipped. For example,
	/// a\(b gives a(b, and a\tb gives a, a tab, then b. An escaped letter needs index at least 2,
	/// so one starting at position 0 stays as two literal characters.
	/// </summary>
	private string UnescapeName(string value)
	{
		string result = "";
		int index = value.Length - 1;
		while (index >= 0)
		{
			char c = value[index];
			if (c == '(' || c == ')')
			{
				if (index >= 1 && value[index - 1] == '\\')
				{
					result = c + result;
					index -= 2;
				}
				else
				{
					result = c + result;
					index--;
				}
			}
			else if (c == 'r' || c == 'f' || c == 'b' || c == 't' || c == 'n' || c == '\\')
			{
				if (index >= 2 && value[index - 1] == '\\')
				{
					switch (c)
					{
					case 'r':
						c = '\r';
						break;
					case 'f':
						c = '\f';
						break;
					case 'b':
						c = '\b';
						break;
					case 't':
						c = '\t';
						break;
					case 'n':
						c = '\n';
						break;
					default:
						c = '\\';
						break;
					}
					result = c + result;
					index -= 2;
				}
				else
				{
					result = c + result;
					index--;
				}
			}
			else
			{
				result = c + result;
				index--;
			}
		}
		return result;
	}

	private string NormalizeFontName(string name)
	{
		// Repeats until the escape token no longer occurs. Each pass looks at the character after
		// the first backslash to choose a replacement, and the last branch simply drops the token.
		while (name.Contains(PdfNamedAction.DecryptString("", 11)))
		{
			int index = name.IndexOf('\\');
			string next = string.Empty;
			if (index + 1 < name.Length)
			{
				next = name.Substring(index + 1, 1);
			}
			if (next == PdfNamedAction.DecryptString("", 11))
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
			}
			else if (next == PdfNamedAction.DecryptString("", 11))
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
			}
			else if (next == PdfNamedAction.DecryptString("", 11))
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
			}
			else if (next == PdfNamedAction.DecryptString("", 11))
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
			}
			else if (next == PdfNamedAction.DecryptString("", 11))
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
			}
			else if (next == PdfNamedAction.DecryptString("", 11))
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
			}
			else if (next == PdfNamedAction.DecryptString("", 11))
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
			}
			else if (next == PdfNamedAction.DecryptString("", 11))
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), PdfNamedAction.DecryptString("", 11));
			}
			else
			{
				name = name.Replace(PdfNamedAction.DecryptString("", 11), "");
			}
		}
		return name;
	}

	internal Dictionary<double, string> GlyphNameMap()
	{
		if (glyphNameMap == null)
		{
			glyphNameMap = ParseCMap();
		}
		return glyphNameMap;
	}

	internal Dictionary<string, string> FontNameMap()
	{
		if (fontNameMap == null)
		{
			fontNameMap = ParseResourceMap();
		}
		return fontNameMap;
	}

	public string FontName()
	{
		if (fontName == null)
		{
			fontName = ResolveFontName();
		}
		return fontName;
	}

	/// <summary>
	/// Unlike the other getters, this returns a freshly resolved pair without storing it, so it
	/// resolves again on every call while the cached Value stays null.
	/// </summary>
	public KeyValuePair<string, string> FallbackEntry()
	{
		if (fallbackEntry.Value == null)
		{
			return ResolveFontPair();
		}
		return fallbackEntry;
	}

	internal bool IsResolved()
	{
		return hasViewer;
	}

	internal void SetResolved(bool value)
	{
		hasViewer = value;
	}

	internal bool IsNotType3Font()
	{
		// Also true when no viewer is set, because null is not a Type3Font.
		return !(fontViewer is Type3Font);
	}

	static FontResolver()
	{
		CachedName = System.Environment.SystemDirectory + "\\FontMapping.dat";
		FontAliases = null;
		object obj = new object();
		SyncRoot = obj;
		List<string> list = new List<string>();
		ExcludedNames = list;
	}
}
