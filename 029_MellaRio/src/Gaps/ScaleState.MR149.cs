// Written from its callers (ScaledNumberParser.ParseSegments, TransformScaled and the Format override) for MR149: what a
// number format section's digit part says, read as ParseSegments walks it: the factor the value is multiplied by
// (percent x100, each trailing thousands comma /1000), where the decimal point and the exponent sit in the output,
// how many fraction digits, whether the integer digits are grouped by thousands, and whether the integer and
// fraction parts have a required '0' digit. Nothing is seen yet at the start: factor 1, no point, no exponent.
internal class ScaleState
{
	private double scale = 1.0;

	private int decimalPosition = -1;

	private int exponentPosition = -1;

	private int fractionDigits;

	private bool grouped;

	private bool integerOptional = true;

	private bool fractionOptional = true;

	// The factor the value is multiplied by before it is formatted.
	internal double aaxd()
	{
		return this.scale;
	}

	internal void aaxe(double value)
	{
		this.scale = value;
	}

	// The output position of the decimal point; below 0 while none is seen.
	internal int aaxg()
	{
		return this.decimalPosition;
	}

	internal void aaxd(int value)
	{
		this.decimalPosition = value;
	}

	// The count of fraction digit placeholders.
	internal void aaxg(int value)
	{
		this.fractionDigits = value;
	}

	// The output position of the exponent mark.
	internal void aaxi(int value)
	{
		this.exponentPosition = value;
	}

	// Whether the integer digits get thousands separators.
	internal bool aaxh()
	{
		return this.grouped;
	}

	internal void aaxi(bool value)
	{
		this.grouped = value;
	}

	// Cleared when the integer part has a '0' placeholder.
	internal void aaxg(bool value)
	{
		this.integerOptional = value;
	}

	// Cleared when the fraction part has a '0' placeholder.
	internal void aaxe(bool value)
	{
		this.fractionOptional = value;
	}
}
