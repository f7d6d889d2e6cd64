/*
 * Holds long constants: a run of seven values, each one less than the one before, starting at
 * LimitTop, plus one separate seed value.
 */
#nullable disable

internal sealed partial class ConstantHolder
{
	internal class LongConstants
	{
		public const long LimitTop = 9223372036854774808L;

		public const long LimitTopMinus1 = 9223372036854774807L;

		public const long LimitTopMinus2 = 9223372036854774806L;

		public const long LimitTopMinus3 = 9223372036854774805L;

		public const long LimitTopMinus4 = 9223372036854774804L;

		public const long LimitTopMinus5 = 9223372036854774803L;

		public const long LimitTopMinus6 = 9223372036854774802L;

		public const long MagicSeed = 269025310L;
	}
}
