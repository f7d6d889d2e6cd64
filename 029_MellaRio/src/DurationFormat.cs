/*
 * Writes a day-based number as a whole count of hours, minutes, seconds or days, padded with
 * leading zeros to minDigits.
 */
using System;
using System.Text;

internal class DurationFormat : ISegment {
	private double unitsPerDay;
	private int minDigits;

	internal DurationFormat(ColorTagParser iwb, string protype, string outype, int union, int mandatory) : base(iwb, protype, outype) {
		this.minDigits = mandatory;
		int num = union;
		switch (num)
		{
		case 1:
			this.unitsPerDay = 24.0 * 60.0;
			break;
		case 0:
			this.unitsPerDay = 24.0;
			break;
		case 2:
			this.unitsPerDay = 86400.0;
			break;
		default:
			this.unitsPerDay = 1.0;
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsFixedWidth() {
		return true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool __n5feceb66ffc86f38d952786c() {
		return false;
	}

	protected override void __n5feceb66ffc86f38d952786c(FormatContext2 ic, DateTime d, double v, StringBuilder buf) {
		int units;
		// Only the 86400 scale rounds half away from zero, e.g. 1.5 seconds gives 2 and -1.5 gives
		// -2. The other scales round v to the millisecond and then truncate, so 0.75 hour gives 0.
		if (this.unitsPerDay > 72000.0)
		{
			units = (v < 0.0) ? (int)(v * this.unitsPerDay - 0.5) : (int)(v * this.unitsPerDay + 0.5);
		}
		else
		{
			units = (int)(Math.Round(v * 86400000.0, 0) / 86400000.0 * this.unitsPerDay);
		}
		string text = Math.Abs(units).ToString();
		if (units < 0)
		{
			buf.Append('-');
		}
		// Padding counts digits only, so -5 with minDigits 2 prints -05.
		for (int length = text.Length; length < this.minDigits; length++)
		{
			buf.Append('0');
		}
		buf.Append(text);
	}
}
