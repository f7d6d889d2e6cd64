internal partial class RecordKinds
{
	/// <summary>
	/// Each constant's value equals the number in its name, so callers can read either one
	/// directly.
	/// </summary>
	internal const int KindOne = 1;

	internal const int KindTwo = 2;

	internal const int KindThree = 3;

	internal const int KindFour = 4;

	internal const int KindFive = 5;

	internal const int KindNine = 9;

	internal const int KindFifteen = 15;

	internal const int KindSeventeen = 17;
}
