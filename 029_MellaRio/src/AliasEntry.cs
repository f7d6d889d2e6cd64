/// <summary>
/// Holds an alias string and its description as two plain fields.
/// </summary>
internal class AliasEntry
{
	internal string Alias;

	internal string Description;
}
