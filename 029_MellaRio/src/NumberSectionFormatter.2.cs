/*
 * Formats a date section by passing each value to a LocaleDateFormatter built once in the
 * constructor. It appends that formatter's characters to the output, or in one locale case only
 * the last character.
 */
using System;
using System.Text;

internal partial class NumberSectionFormatter : ISegment
{
	internal NumberSectionFormatter(ColorTagParser A_0, string A_1, string A_2, bool A_3) : base(A_0, A_1, A_2)
	{
		this.gnc = new LocaleDateFormatter(A_0, A_3 ? FormatSections.amwz() : FormatSections.amwy(), false);
		// gnd is set only when A_3 is false and the language code, taken from A_0.woo() if nonzero
		// and otherwise from A_0.wop().ahqz(), matches 2052. In that case only the final character
		// is appended.
		if (!A_3 && LocaleCodes.AreLanguagesEqual((short)2052, (A_0.woo() != 0) ? A_0.woo() : A_0.wop().ahqz()))
		{
			this.gnd = true;
			return;
		}
		this.gnd = false;
	}

	protected override void __n5feceb66ffc86f38d952786c(ParseSettings A_0, DateTime A_1, double A_2, StringBuilder A_3)
	{
		StyledText text = this.gnc.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, false);
		char[] array = text.Chars();
		// Null or empty formatter output appends nothing in either mode.
		if (array == null || array.Length < 1)
		{
			return;
		}
		if (!this.gnd)
		{
			A_3.Append(array);
			return;
		}
		A_3.Append(array[array.Length - 1]);
	}
}
