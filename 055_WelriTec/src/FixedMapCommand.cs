/*
 * Plain mutable holder of numbered ints, a MapType, a FixedCommandType and text, with no behaviour
 * or validation.
 */
using WelriTec.Documents.Converters;

internal class FixedMapCommand
{
	internal int Value0;

	internal int Value1;

	internal int Value2;

	internal int Value3;

	internal MapType MapType;

	internal int Value5;

	internal FixedCommandType CommandType;

	internal int Value7;

	internal string Text;

	internal int Value9;
}
