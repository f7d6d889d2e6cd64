/*
 * Builds one text list from the ValueWriter's entries. Each entry can add an optional source
 * prefix and up to three values, each written as a percentage of the given total. All numbers use
 * the single culture set up in the static constructor.
 */
using System;

internal class PercentListFormatter : ValueWriter.WriterBase
{
	private static System.Globalization.CultureInfo culture;

	internal PercentListFormatter(ValueWriter writer)
		: base(writer)
	{
	}

	private string FormatPercent(float value, float total)
	{
		// Converts to percent and rounds to four decimals, so value 1 with total 3 gives 33.3333.
		// The division is in float, so a zero total yields infinity or NaN rather than an
		// exception.
		double num = Math.Round(value * 100f / total, 4);
		return num.ToString("", culture);
	}

	internal string BuildValueList(float total)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < ioz(); i++)
		{
			ValueWriter.ValueSource source = ipc(i);
			if (source != null)
			{
				// Each of the two source numbers is written only when it differs from 1.
				if (source.ipr() != 1)
				{
					stringBuilder.Append("" + source.ipr());
					if (source.ipt() != 1)
					{
						stringBuilder.Append("" + source.ipt());
					}
					stringBuilder.Append("");
				}
				stringBuilder.Append(source.ips());
			}
			float firstValue = ipa(i);
			float secondValue = ipb(i);
			float thirdValue = ioz(i);
			// -1 marks a missing first value. Something is still appended when a later value
			// follows, so that value keeps its place.
			if (firstValue != -1f)
			{
				stringBuilder.Append("" + FormatPercent(firstValue, total));
			}
			else if (secondValue != 0f || thirdValue != 0f)
			{
				stringBuilder.Append("");
			}
			if (secondValue != 0f)
			{
				stringBuilder.Append("" + FormatPercent(secondValue, total));
			}
			else if (thirdValue != 0f)
			{
				stringBuilder.Append("");
			}
			if (thirdValue != 0f)
			{
				stringBuilder.Append("" + FormatPercent(thirdValue, total));
			}
			stringBuilder.Append("");
		}
		// Trailing semicolons are cut from the finished text.
		return stringBuilder.ToString().TrimEnd(';');
	}

	static PercentListFormatter()
	{
		culture = new System.Globalization.CultureInfo("");
	}
}
