/// <summary>
/// Pairs an OptionKind2 source with an int index as plain mutable fields.
/// </summary>
internal class CacheSlot
{
	internal OptionKind2 Source;

	internal int Index;

	internal CacheSlot(OptionKind2 source, int index)
	{
		Source = source;
		Index = index;
	}

	internal CacheSlot()
	{
	}
}
