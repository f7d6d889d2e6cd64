/// <summary>
/// An item that is compared by its key.
/// </summary>
internal abstract class KeyedItem
{
	public abstract string Key { get; }

	public override bool Equals(object obj)
	{
		KeyedItem other = obj as KeyedItem;
		if (other != null)
		{
			return string.Compare(Key, other.Key) == 0;
		}
		return base.Equals(obj);
	}

	public int GetHashCode2()
	{
		return Key.GetHashCode();
	}

	protected KeyedItem()
	{
	}
}
