/// <summary>
/// Holds named integer constants one through ten; Option6 is declared first, but each name matches
/// its value.
/// </summary>
internal class ConstantValues
{
	public const int Option6 = 6;

	public const int Option1 = 1;

	public const int Option2 = 2;

	public const int Option3 = 3;

	public const int Option4 = 4;

	public const int Option5 = 5;

	public const int Option7 = 7;

	public const int Option8 = 8;

	public const int Option9 = 9;

	public const int Option10 = 10;
}
