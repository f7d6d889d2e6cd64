/*
 * Formats a date section through a LocaleDateFormatter chosen in the constructor and appends the
 * result to a StringBuilder, or only its last character when a non-invariant writer's locale
 * matches code 2052.
 */
using System;
using System.Text;


internal class FormatSectionWriter : PrefixSuffixFormatter {
	internal FormatSectionWriter(ColorParser parser, string prefix, string suffix, bool invariant)
		: base(parser, prefix, suffix) {

			dateFormatter = new LocaleDateFormatter(parser, invariant ? FormatPatternSource.GetInvariantPatterns() : FormatPatternSource.GetLocalPatterns(), false);

			if (invariant == false) {
				// The parser's HexValue is compared unless it is 0, in which case the palette's
				// locale id is compared instead.
				if (LocaleIdMapper.AreLocaleCodesEqual((short)2052, parser.HexValue() == 0 ? parser.Palette().GetLocaleId() : parser.HexValue())) {
					useLastCharOnly = true;
					return;
				}
			}
			useLastCharOnly = false;
	}

	protected override void AppendValue(FormatContext setting, DateTime time, double value, StringBuilder stringBuilder) {
		char[] arr = dateFormatter.Format(setting, time, value, false).Buffer();
		// Null or empty formatter output appends nothing.
		if (arr == null || arr.Length < 1)
			return;
		if (useLastCharOnly) {
			stringBuilder.Append(arr[arr.Length - 1]);
			return;
		}
		stringBuilder.Append(arr);
	}
}
