/*
 * Groups integer code constants that are used by name; the private constructor keeps the class
 * from being instantiated, so the constants are reached only through the type.
 */
namespace WelriTec.Fields.OMath
{
	internal class EscherCodes
	{
		private EscherCodes()
		{
		}

		public const int Code1 = 1;

		public const int Code2 = 2;

		public const int Code3 = 3;

		public const int Code4 = 4;

		public const int Code5 = 5;

		public const int Code6 = 6;

		public const int Code7 = 7;

		public const int Code8 = 8;

		public const int Code9 = 9;

		public const int Code10 = 10;

		public const int Code11 = 11;

		public const int Code12 = 12;

		public const int Code13 = 13;

		public const int Code14 = 14;

		public const int Code15 = 15;

		public const int Code16 = 16;

		public const int Code17 = 17;

		/// <summary>
		/// The sequence skips 18 here, and 25 further on, so neither value has a named constant in
		/// this class.
		/// </summary>
		public const int Code19 = 19;

		public const int Code20 = 20;

		public const int Code21 = 21;

		public const int Code22 = 22;

		public const int Code23 = 23;

		public const int Code24 = 24;

		public const int Code26 = 26;

		public const int Code27 = 27;

		public const int Code28 = 28;

		public const int Code29 = 29;
	}
}
