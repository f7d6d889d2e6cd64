/// <summary>
/// Gives access to items by index.
/// </summary>
internal interface FillFormatCollection
{
	/// <summary>
	/// Gets the item at the specified index.
	/// </summary>
	/// <param name="index">specified index.</param>
	/// <returns>item at the specified index.</returns>
	object GetItem(int index);
}
