/// <summary>
/// Groups three strings in public mutable fields; the constructor stores them unchecked, nulls
/// included.
/// </summary>
internal class StringTriple
{
	internal string Primary;

	internal string Secondary;

	internal string Tertiary;

	internal StringTriple(string primary, string secondary, string tertiary)
	{
		Primary = primary;
		Secondary = secondary;
		Tertiary = tertiary;
	}
}
