internal partial class FontResolver : System.IDisposable
{
	/// <summary>
	/// Runs once, before the type is first used, so every instance shares the same 1x1 bitmap held
	/// in the static field.
	/// </summary>
	static FontResolver()
	{
		measureBitmap = new System.Drawing.Bitmap(1, 1);
	}

	/// <summary>
	/// Fills a grid of square cells, each cellSize wide, starting at the origin and using a solid
	/// brush in the pen's color. The row and column counts are truncated, so a partial cell at the
	/// right or bottom edge is not drawn. For example, a width of 25 with cellSize 10 gives 2
	/// columns, at x = 0 and x = 10.
	/// </summary>
	private static void DrawCheckerPattern(LanvoDex.Graphics.PdfCanvas canvas, LanvoDex.Graphics.PdfPen pen, System.Drawing.SizeF size, int cellSize)
	{
		int columns = (int)(size.Width / cellSize);
		int rows = (int)(size.Height / cellSize);
		LanvoDex.Graphics.PdfSolidBrush solidBrush = new LanvoDex.Graphics.PdfSolidBrush(pen.Color);
		for (int row = 0; row < rows; row++)
		{
			float y = row * cellSize;
			for (int column = 0; column < columns; column++)
			{
				float x = column * cellSize;
				canvas.DrawRectangle(solidBrush, x, y, cellSize, cellSize);
			}
		}
	}

	/// <summary>
	/// Walks the value names of a subkey under LocalMachine and stops at the first one that
	/// contains the font name combined with its style suffix. On a match it stores the raw registry
	/// value in fileName and returns that value formatted together with an environment variable.
	/// With no match it returns an empty string and leaves fileName unchanged.
	/// </summary>
	private string ResolveInstalledFontFile(System.Drawing.Font font, ref string fileName)
	{
		string text = LanvoDex.Actions.PdfNamedAction.b("\u001c('", 0);
		Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(text, false);
		string[] valueNames = registryKey.GetValueNames();
		string environmentVariable = System.Environment.GetEnvironmentVariable(LanvoDex.Actions.PdfNamedAction.b("0\u0004!+5\u00002%,", 0));
		string text2 = "";
		string text3 = string.Format(LanvoDex.Actions.PdfNamedAction.b("&\u0016, ", 0), font.Name, GetStyleSuffix(font.Style));
		for (int i = 0; i < valueNames.Length; i++)
		{
			// This is a substring test, so the first matching name in the order GetValueNames
			// returns wins.
			if (valueNames[i].Contains(text3))
			{
				text2 = registryKey.GetValue(valueNames[i]).ToString();
				fileName = text2;
				return string.Format(LanvoDex.Actions.PdfNamedAction.b("%\u00071$", 0), environmentVariable, text2);
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Works in two passes over the value names. The first pass looks for the lowercased
	/// family-plus-style name and returns on the first hit. While scanning, it also collects names
	/// that contain just the family name. If nothing matched, the second pass picks the first
	/// collected name with an '&amp;'-separated part that begins with the family name.
	/// </summary>
	private string ResolveFontPath(System.Drawing.Font font)
	{
		string fontName = font.Name.ToLower().Trim();
		string fullName = string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), font.Name, GetStyleSuffix(font.Style)).ToLower().Trim();
		// Only non-empty results are cached (see below), so a font that failed to resolve is
		// scanned again on every call.
		if (fontNameCache.ContainsKey(fullName))
		{
			return (string)fontNameCache[fullName];
		}
		string result = string.Empty;
		System.Collections.Generic.List<string> candidates = new System.Collections.Generic.List<string>();
		string fontsDirectory = System.Environment.GetEnvironmentVariable(LanvoDex.Actions.PdfNamedAction.b("0\u0004!+5\u00002%,", 4));
		int count = wvb().Length;
		for (int i = 0; i < count; i++)
		{
			string valueName = wvb()[i];
			if (valueName.Contains(fullName))
			{
				string file = wva().GetValue(valueName).ToString();
				result = string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), fontsDirectory, file);
				break;
			}
			// This is reached only when the full name did not match, so the entry is kept as a
			// fallback candidate.
			if (valueName.Contains(fontName))
			{
				candidates.Add(valueName);
			}
		}
		if (string.IsNullOrEmpty(result) && candidates.Count > 0)
		{
			int candidateCount = candidates.Count;
			for (int i = 0; i < candidateCount; i++)
			{
				bool found = false;
				string candidate = candidates[i];
				// Keeps the text before '(' and splits it on '&'. For example, "alpha&beta (x)"
				// gives "alpha" and "beta", and a font named "beta" then matches on the second
				// part.
				string[] names = candidate.Substring(0, candidate.IndexOf('(')).Trim().Split(new char[1] { '&' });
				for (int j = 0; j < names.Length; j++)
				{
					if (names[j].StartsWith(fontName))
					{
						found = true;
						break;
					}
				}
				if (found)
				{
					string file = wva().GetValue(candidates[i]).ToString();
					result = string.Format(LanvoDex.Actions.PdfNamedAction.b("", 4), fontsDirectory, file);
					break;
				}
			}
		}
		// An empty result is never stored, which keeps the cache limited to resolved paths.
		if (!fontNameCache.ContainsKey(fullName) && !string.IsNullOrEmpty(result))
		{
			fontNameCache.Add(fullName, result);
		}
		candidates.Clear();
		candidates = null;
		return result;
	}

	/// <summary>
	/// Compares the style for exact equality. Any flag beyond Bold and Italic, such as
	/// Bold|Underline, falls through and gives an empty suffix, the same as Regular.
	/// </summary>
	private string GetStyleSuffix(System.Drawing.FontStyle style)
	{
		string result = string.Empty;
		if (style == System.Drawing.FontStyle.Bold)
		{
			result = LanvoDex.Actions.PdfNamedAction.b("%1&0", 6);
		}
		else if (style == System.Drawing.FontStyle.Italic)
		{
			result = LanvoDex.Actions.PdfNamedAction.b(",#'\u0011&3", 6);
		}
		else if (style == (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
		{
			result = LanvoDex.Actions.PdfNamedAction.b("&\u00040&67", 6);
		}
		return result;
	}
}
