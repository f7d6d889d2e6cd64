/*
 * Finds four-bar entries in the document's current run row and records each one as an item with a
 * scan direction. FindEntry slides an eight-run window along the row: a quiet run, then four bars
 * separated by three spaces. It classes each bar as wide or narrow against the narrowest bar. A
 * window matches when exactly two bars are wide, the spaces are consistent, the '0'/'1' pattern
 * appears in Patterns, and both neighbouring runs are wide enough. BuildItem then builds the item
 * from the Values text at the same index.
 */
using System;
using System.Drawing;

internal class TableDecoder
{
	private const int EntryRunCount = 7;

	/// <summary>
	/// Values[i] is the text returned for a window whose pattern equals Patterns[i]; the static
	/// constructor fills both arrays once.
	/// </summary>
	private static string[] Values;

	private static string[] Patterns;

	internal static int CountEntries(Document2 document)
	{
		int count = 0;
		int start = 0;
		BarcodeItem item = null;
		int row = document.GetRowIndex();
		RunList runs = document.GetRow(row);
		// Rows with fewer than six runs are skipped before any search.
		if (runs.Count < 6)
		{
			return count;
		}
		while ((item = FindEntry(document, start, runs)) != null)
		{
			start = item.Span + 1;
			document.AddItem(item);
			count++;
		}
		return count;
	}

	private static BarcodeItem FindEntry(Document2 document, int start, RunList runs)
	{
		// A row whose shortest run exceeds 17 yields no entry.
		if (runs.GetMinRun() > 17)
		{
			return null;
		}
		while (start + 7 < runs.Count)
		{
			int quietZone = runs.Get(start);
			int[] spaces = new int[]
			{
				runs.Get(start + 2),
				runs.Get(start + 4),
				runs.Get(start + 6)
			};
			int[] bars = new int[]
			{
				runs.Get(start + 1),
				runs.Get(start + 3),
				runs.Get(start + 5),
				runs.Get(start + 7)
			};
			int minBar = bars[0];
			for (int i = 1; i < bars.Length; i++)
			{
				minBar = Math.Min(minBar, bars[i]);
			}
			int minSpace = spaces[0];
			for (int i = 0; i < spaces.Length; i++)
			{
				minSpace = Math.Min(minSpace, spaces[i]);
			}
			char[] pattern = new char[4];
			bool valid = true;
			if (minBar < 2 || minSpace < 2)
			{
				valid = false;
			}
			// The narrowest space must lie between half the narrowest bar and the narrowest bar
			// itself.
			if (minSpace * 2 < minBar || minSpace > minBar)
			{
				valid = false;
			}
			int wide = 0;
			int narrow = 0;
			for (int i = 0; i < spaces.Length; i++)
			{
				if (spaces[i] > minSpace * 1.25)
				{
					valid = false;
				}
			}
			// Example: bars 3, 6, 3, 6 give diffs 0, 3, 0, 3. Since 3 times 1.1 exceeds 3, those
			// bars are wide, and since 0 is below 3/1.9, those bars are narrow, giving "0101". A
			// bar that falls between the two thresholds rejects the window.
			for (int i = 0; i < bars.Length; i++)
			{
				int diff = Math.Abs(bars[i] - minBar);
				pattern[i] = 'F';
				if (diff * 1.1f > minBar)
				{
					pattern[i] = '1';
					wide++;
				}
				else if (diff < minBar / 1.9f)
				{
					pattern[i] = '0';
					narrow++;
				}
				else
				{
					valid = false;
					break;
				}
			}
			if (valid)
			{
				for (int i = 0; i < spaces.Length; i++)
				{
					if (Math.Abs(spaces[i] - minBar) > minBar)
					{
						valid = false;
					}
				}
			}
			// Only patterns with exactly two wide and two narrow bars are looked up.
			if (valid && wide == 2 && narrow == 2)
			{
				int[] wideBars = new int[2];
				int wideSum = 0;
				int wideCount = 0;
				for (int i = 0; i < 4; i++)
				{
					if (pattern[i] == '1')
					{
						wideBars[wideCount] = bars[i];
						wideSum += bars[i];
						wideCount++;
					}
				}
				// The two wide bars must differ by less than half the narrowest bar.
				if (Math.Abs(wideBars[0] - wideBars[1]) < minBar / 2f)
				{
					for (int i = 0; i < Patterns.Length; i++)
					{
						if (Patterns[i].Equals(new string(pattern)))
						{
							string text = Values[i];
							bool leadingQuiet = false;
							bool trailingQuiet = false;
							// A side counts as quiet at the row edge or when its run is longer
							// than twice the total of the wide bars; with wide bars of 6 and 6,
							// that run must exceed 24.
							if (start <= 0 || quietZone > wideSum * 2)
							{
								leadingQuiet = true;
							}
							if (start + 8 >= runs.Count || runs.Get(start + 8) > wideSum * 2)
							{
								trailingQuiet = true;
							}
							if (leadingQuiet && trailingQuiet)
							{
								return BuildItem(document, text, start);
							}
							// A matched pattern without quiet zones ends the table search, and the
							// window moves on by one run.
							break;
						}
					}
				}
			}
			start++;
		}
		return null;
	}

	private static BarcodeItem BuildItem(Document2 document, string text, int start)
	{
		// The span covers the seven runs after the leading quiet run.
		BarcodeItem item = new BarcodeItem(text.ToCharArray(), start + 1, start + 7, '\u0080', '\u0081', EncodingMode.FourBar);
		Point startPoint = document.GetStartPoint();
		Point endPoint = document.GetEndPoint();
		int dx = Math.Abs(startPoint.X - endPoint.X);
		Point startPoint2 = document.GetStartPoint();
		Point endPoint2 = document.GetEndPoint();
		int dy = Math.Abs(startPoint2.Y - endPoint2.Y);
		// The axis with the larger distance from start to end decides between horizontal and
		// vertical; equal distances count as vertical.
		if (dx > dy)
		{
			if (document.GetStartPoint().X <= document.GetEndPoint().X)
			{
				item.Mode(ScanDirection.LeftToRight);
			}
			else
			{
				item.Mode(ScanDirection.RightToLeft);
			}
		}
		else if (document.GetStartPoint().Y <= document.GetEndPoint().Y)
		{
			item.Mode(ScanDirection.TopToBottom);
		}
		else
		{
			item.Mode(ScanDirection.BottomToTop);
		}
		return item;
	}

	static TableDecoder()
	{
		int key = 14;
		Values = new string[]
		{
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)
		};
		Patterns = new string[]
		{
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key),
			GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key)
		};
	}
}
