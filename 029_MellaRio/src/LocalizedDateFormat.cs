/*
 * Formats a date with a DateTimeFormatter2 built from either the sixteen or the ten pattern and
 * appends the text to the builder. With the ten pattern and a locale that shares its primary
 * language with LCID 2052, only the last character is appended.
 */
using System;
using System.Text;

internal class LocalizedDateFormat : AffixedFormulaPart
{
	private DateTimeFormatter2 formatter;

	private bool lastCharOnly;

	internal LocalizedDateFormat(ColorTagParser parser, string prefix, string suffix, bool useSixteenPattern)
		: base(parser, prefix, suffix)
	{
		formatter = new DateTimeFormatter2(parser, useSixteenPattern ? DateTimeHelper.GetDefaultSixteenPattern() : DateTimeHelper.GetTenPattern(), false);
		if (!useSixteenPattern)
		{
			// A parser Index of zero falls back to the source's Lcid.
			if (LocaleIdentifiers.HasSamePrimaryLanguage(2052, (parser.Index == 0) ? parser.Source.Lcid() : parser.Index))
			{
				lastCharOnly = true;
				return;
			}
		}
		lastCharOnly = false;
	}

	protected override void __n5feceb66ffc86f38d952786c(ParseSettings settings, DateTime date, double value, StringBuilder builder)
	{
		StyledText styledText = formatter.FormatDateTime(settings, date, value, false);
		char[] array = styledText.Chars();
		// Null or empty output appends nothing.
		if (array != null && array.Length >= 1)
		{
			if (lastCharOnly)
			{
				builder.Append(array[array.Length - 1]);
			}
			else
			{
				builder.Append(array);
			}
		}
	}
}
