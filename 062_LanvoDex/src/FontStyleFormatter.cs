/*
 * Walks indexed entries from the base class and, for each, appends an optional prefix, up to three
 * values as rounded percentages of a caller-given total, and a terminator. A separator for a
 * missing earlier value is still written when a later value follows, so each value keeps its
 * position.
 */
using System;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal class FontStyleFormatter : spr᳜.Cmap
{
	static CultureInfo culture = new CultureInfo(PdfNamedAction.DecryptString("", 0));
	internal FontStyleFormatter(spr᳜ owner) : base(owner) { }

	string FormatPercent(float _s, float _e)
	{
		// Rounds to four decimals; for example, 25 of 200 gives 12.5. A zero _e gives infinity or
		// NaN instead of throwing, because this is float division.
		double p = Math.Round((double)(_s * 100f / _e), 4);
		return p.ToString(PdfNamedAction.DecryptString("派", 14), culture);
	}

	internal string BuildReport(float _s)
	{
		spr᳜.SubfamilyName fontMetric;
		float ascent = 0, descent = 0, cp = 0;

		StringBuilder str = new StringBuilder();

		for (int i = 0; i < dgp(); i++)
		{
			fontMetric = ᜃ(i);

			if (fontMetric != null)
			{
				if (fontMetric.ᜁ() != 1)
				{
					str.Append(
						PdfNamedAction.DecryptString("ᴴ", 4) +
						fontMetric.ᜁ());

					if (fontMetric.dgz() != 1)
					{
						str.Append(
							PdfNamedAction.DecryptString("༴", 4) +
							fontMetric.dgz());
					}

					str.Append(
						PdfNamedAction.DecryptString("ᰴ", 4));
				}

				str.Append(fontMetric.ᜀ());
			}

			ascent = ᜁ(i);
			descent = ᜂ(i);
			cp = dgp(i);

			// The first value counts as absent at -1, and the other two count as absent at 0.
			if (ascent != -1f)
			{
				str.Append(
					PdfNamedAction.DecryptString("ᤴ", 4) +
					FormatPercent(ascent, _s));
			}
			else if (descent != 0 || cp != 0)
			{
				str.Append(
					PdfNamedAction.DecryptString("ᤴ", 4));
			}

			if (descent != 0)
			{
				str.Append(
					PdfNamedAction.DecryptString("ᤴ", 4) +
					FormatPercent(descent, _s));
			}
			else if (cp != 0)
			{
				str.Append(
					PdfNamedAction.DecryptString("ᤴ", 4));
			}

			if (cp != 0)
			{
				str.Append(
					PdfNamedAction.DecryptString("ᤴ", 4) +
					FormatPercent(cp, _s));
			}

			str.Append(
				PdfNamedAction.DecryptString("ิ", 4));
		}

		// Only semicolons at the very end of the whole report are removed.
		return str.ToString().TrimEnd(';');
	}
}
