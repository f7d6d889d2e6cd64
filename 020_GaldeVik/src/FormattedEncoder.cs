using System.Text;

using System.Runtime.CompilerServices;

internal class FormattedEncoder : DigitPairEncoder
{
	internal FormattedEncoder(BarcodeControl control) : base(control)
	{
	}

	protected internal override string FormatCode(string value)
	{
		StringBuilder stringBuilder = new StringBuilder(value.Length + 5);
		// Example: "12345678901234" becomes "12345.678.901.23 4".
		stringBuilder.Append(value.Substring(0, 5));
		stringBuilder.Append('.');
		stringBuilder.Append(value.Substring(5, 3));
		stringBuilder.Append('.');
		stringBuilder.Append(value.Substring(8, 3));
		stringBuilder.Append('.');
		stringBuilder.Append(value.Substring(11, 2));
		stringBuilder.Append(' ');
		stringBuilder.Append(value.Substring(13));
		return stringBuilder.ToString();
	}

	internal override string Transform(string value)
	{
		return EncodingTables.StripAndPad(value, EncodingTables.StartPattern, 13);
	}
}
