/// <summary>
/// Parses text with NumberFormatter first and, when that yields NaN, falls back to the conversion
/// context's parser.
/// </summary>
internal class NumberParser
{
	public static double ParseNumber(string text, ConversionContext2 context)
	{
		double num = NumberFormatter.anxj(text);
		if (!double.IsNaN(num))
		{
			return num;
		}
		return context.__n5feceb66ffc86f38d952786c(text);
	}
}
