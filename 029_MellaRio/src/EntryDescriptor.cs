/// <summary>
/// Pairs an EntryNode2 with a name; it holds data only and has no behavior.
/// </summary>
internal class EntryDescriptor
{
	internal EntryNode2 Node;

	internal string Name;
}
