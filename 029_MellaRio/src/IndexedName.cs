/// <summary>
/// Holds a title together with a first and a last index value.
/// </summary>
internal class IndexedName
{
	internal int FirstIndex;
	internal int LastIndex;
	internal string Title;
}
