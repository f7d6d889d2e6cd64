/// <summary>
/// Holds three characters, a count, and a step that defaults to one.
/// </summary>
internal class CharTriple
{
	internal char FirstChar;

	internal char SecondChar;

	internal char ThirdChar;

	internal int Count;

	internal int Step = 1;
}
