/*
 * Draws simple line and tile patterns onto a PdfCanvas, and finds a font file path for a
 * System.Drawing.Font by matching a name built from the font name and style against the value
 * names of a registry key. ResolveFontPath keeps successful lookups in the shared cache. Both
 * lookups use GetStyleSuffix to build the name they search for.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Microsoft.Win32;

using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Barcode;
using Spire.License;
using LanvoDex;
using LanvoDex.Actions;


internal partial class sprᶚ : IDisposable
{
	private static void DrawCenterDiagonal(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// Draws one line from the centre of the area to its bottom-right corner.
		float centerX = size.Width / 2f;
		float centerY = size.Height / 2f;
		canvas.DrawLine(pen, centerX, centerY, size.Width, size.Height);
	}

	private static void DrawGridLines(PdfCanvas canvas, PdfPen pen, SizeF size)
	{
		// Draws the top, bottom and middle horizontals, a vertical from top centre down to the
		// middle, and both side edges of the lower half only.
		float centerX = size.Width / 2f;
		float centerY = size.Height / 2f;
		canvas.DrawLine(pen, 0f, 0f, size.Width, 0f);
		canvas.DrawLine(pen, 0f, size.Height, size.Width, size.Height);
		canvas.DrawLine(pen, 0f, centerY, size.Width, centerY);
		canvas.DrawLine(pen, centerX, 0f, centerX, centerY);
		canvas.DrawLine(pen, 0f, centerY, 0f, size.Height);
		canvas.DrawLine(pen, size.Width, centerY, size.Width, size.Height);
	}

	private static void FillCheckerboard(PdfCanvas canvas, PdfPen pen, SizeF size, int tileSize)
	{
		// Integer truncation drops partial tiles: a width of 100 with tileSize 30 gives 3 columns
		// covering 90, leaving a 10-unit strip unfilled.
		int columns = (int)(size.Width / tileSize);
		int rows = (int)(size.Height / tileSize);
		PdfSolidBrush brush = new PdfSolidBrush(pen.Color);
		// Fills every whole tile in the grid with the pen's colour.
		for (int row = 0; row < rows; row++)
		{
			float y = row * tileSize;
			for (int column = 0; column < columns; column++)
			{
				float x = column * tileSize;
				canvas.DrawRectangle(brush, x, y, tileSize, tileSize);
			}
		}
	}

	private string ResolveFontFile(Font font, ref string fileName)
	{
		int stringKey = 4;
		// Opens the registry key read-only.
		string keyPath = PdfNamedAction.b("", stringKey);
		RegistryKey fontsKey = Registry.LocalMachine.OpenSubKey(keyPath, false);
		string[] valueNames = fontsKey.GetValueNames();
		string fontsFolder = Environment.GetEnvironmentVariable(PdfNamedAction.b("", stringKey));
		string fileValue = "";
		string fontKey = string.Format(PdfNamedAction.b("", stringKey), font.Name, GetStyleSuffix(font.Style));
		int count = valueNames.Length;
		// The first value name containing the built name wins: fileName gets the raw registry
		// value, and the return joins it with the environment-variable folder. On no match,
		// fileName is left unchanged and an empty string is returned.
		for (int i = 0; i < count; i++)
		{
			if (valueNames[i].Contains(fontKey))
			{
				fileValue = fontsKey.GetValue(valueNames[i]).ToString();
				fileName = fileValue;
				return string.Format(PdfNamedAction.b("", stringKey), fontsFolder, fileValue);
			}
		}
		return string.Empty;
	}

	private string ResolveFontPath(Font font)
	{
		string fontName = font.Name.ToLower().Trim();
		// The cache key is lower-cased and trimmed, so lookups ignore case and surrounding spaces.
		string key = string.Format(PdfNamedAction.b("", 11), font.Name, GetStyleSuffix(font.Style)).ToLower().Trim();
		if (cache.ContainsKey(key))
		{
			return (string)cache[key];
		}
		string text = string.Empty;
		List<string> list = new List<string>();
		string environmentVariable = Environment.GetEnvironmentVariable(PdfNamedAction.b("", 11));
		int count = ᜠ().Length;
		// The first pass stops at the first value name containing the full key. Names that only
		// contain the bare font name are kept as fallbacks.
		for (int i = 0; i < count; i++)
		{
			string valueName = ᜠ()[i];
			if (valueName.Contains(key))
			{
				string value = mxx().GetValue(valueName).ToString();
				text = string.Format(PdfNamedAction.b("", 11), environmentVariable, value);
				break;
			}
			if (valueName.Contains(fontName))
			{
				list.Add(valueName);
			}
		}
		// The fallback takes the text before '(' and splits it on '&'. The first candidate with
		// any part starting with the font name is used. Substring relies on each candidate
		// containing '('.
		if (string.IsNullOrEmpty(text) && list.Count > 0)
		{
			int candidateCount = list.Count;
			for (int j = 0; j < candidateCount; j++)
			{
				bool flag = false;
				string candidate = list[j];
				string[] array = candidate.Substring(0, candidate.IndexOf('(')).Trim().Split(new char[1]
				{
					'&'
				});
				for (int k = 0; k < array.Length; k++)
				{
					if (array[k].StartsWith(fontName))
					{
						flag = true;
						break;
					}
				}
				if (flag)
				{
					string value = mxx().GetValue(list[j]).ToString();
					text = string.Format(PdfNamedAction.b("", 11), environmentVariable, value);
					break;
				}
			}
		}
		// Only non-empty results are cached, so failed lookups are searched again on later calls.
		if (!cache.ContainsKey(key) && !string.IsNullOrEmpty(text))
		{
			cache.Add(key, text);
		}
		list.Clear();
		return text;
	}

	private string GetStyleSuffix(FontStyle style)
	{
		string result = string.Empty;
		// Bold, Italic and Bold|Italic each take the value from b("", 5). Any other style, Regular
		// included, gives an empty suffix.
		switch (style)
		{
			case FontStyle.Bold:
				result = PdfNamedAction.b("", 5);
				break;
			case FontStyle.Italic:
				result = PdfNamedAction.b("", 5);
				break;
			case FontStyle.Bold | FontStyle.Italic:
				result = PdfNamedAction.b("", 5);
				break;
		}
		return result;
	}

	static sprᶚ()
	{
		// The type's static constructor creates one 1x1 bitmap, held in placeholderBitmap.
		placeholderBitmap = new Bitmap(1, 1);
	}
}
