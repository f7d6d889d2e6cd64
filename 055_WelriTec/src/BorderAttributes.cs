/*
 * Derives border padding, spacing, line-width and style strings for one Border and reports whether
 * any of them were produced. Calculate fills the string fields from Border, Distance and the two
 * flags. WriteTo then passes Spacing, Style, Padding and LineWidths, in that order, to the writer,
 * each under a key formatted from prefix. Calculate never resets the fields, so values from an
 * earlier call stay in place.
 */
using WelriTec.Formatting;

internal class BorderAttributes
{
	internal string Style;

	internal string LineWidths;

	internal string Spacing;

	internal string Padding;

	internal double Offset = double.NaN;

	internal double Distance = double.NaN;

	internal Border Border;

	internal bool Reversed;

	internal void WriteTo(sprℤ writer, string prefix)
	{
		int id = 14;
		writer.ᜃ(string.Format(WelriTec.Collections.ColumnCollection.b("", id), prefix), Spacing);
		writer.ᜃ(string.Format(WelriTec.Collections.ColumnCollection.b("", id), prefix), Style);
		writer.ᜃ(string.Format(WelriTec.Collections.ColumnCollection.b("", id), prefix), Padding);
		writer.ᜃ(string.Format(WelriTec.Collections.ColumnCollection.b("", id), prefix), LineWidths);
	}

	/// <summary>
	/// Computes a padding value (first) and a spacing value (second). With fromText, padding is
	/// Distance minus space minus line width. For example, a converted space of 4, line width of 1
	/// and Distance of 10 give padding 5 and spacing 4, or padding 4 and spacing 5 when Reversed.
	/// Without fromText, spacing is Distance minus space, and a zero result becomes NaN.
	/// </summary>
	internal bool Calculate(bool styleFlag, bool fromText)
	{
		int id = 15;
		double first;
		double second = fromText ? 0.0 : double.NaN;
		if (Border == null)
		{
			first = Distance;
		}
		else
		{
			double space = sprầ.ᜆ((double)Border.Space);
			if (fromText)
			{
				second = space;
				if (!double.IsNaN(Distance))
				{
					first = Distance - space - sprầ.ᜆ((double)Border.LineWidth);
				}
				else
				{
					first = space - sprầ.ᜆ((double)Border.LineWidth);
				}
				if (Reversed)
				{
					double temp = first;
					first = second;
					second = temp;
				}
			}
			else
			{
				if (!double.IsNaN(Distance))
				{
					second = (Distance - space == 0.0) ? double.NaN : Distance - space;
				}
				else
				{
					second = (space == 0.0) ? double.NaN : space;
				}
				first = Distance;
			}
			if (sprᜣ.ᜀ(Border.BorderType) == WelriTec.Collections.ColumnCollection.b("", id))
			{
				string p = sprầ.ᜇ(sprầ.ᜀ(Border.BorderType, (int)Border.LineWidth) / 3.0);
				LineWidths = string.Format(WelriTec.Collections.ColumnCollection.b("", id), p, p, p);
			}
			Style = sprầ.ᜀ(Border, styleFlag);
		}
		// A NaN or negative result leaves the field unset rather than writing a value.
		if (!double.IsNaN(first) && first >= 0.0)
		{
			Padding = sprầ.ᜂ(first);
		}
		if (!double.IsNaN(second) && second >= 0.0)
		{
			Spacing = sprầ.ᜂ(second);
		}
		// Returns true when Spacing, Style or Padding is set; LineWidths alone does not count.
		if (Spacing != null)
		{
			return true;
		}
		if (Style != null)
		{
			return true;
		}
		return Padding != null;
	}
}
