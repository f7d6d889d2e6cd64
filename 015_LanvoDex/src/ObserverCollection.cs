/// <summary>
/// Keeps font-cache observers in insertion order; Add does not check for duplicates.
/// </summary>
internal class ObserverCollection : System.Collections.CollectionBase
{
	public void AddObserver(IFontCache observer)
	{
		base.List.Add(observer);
	}

	public void RemoveObserver(IFontCache observer)
	{
		base.List.Remove(observer);
	}
}
