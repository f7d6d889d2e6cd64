/// <summary>
/// Holds a single int root column index.
/// </summary>
internal struct ItemIndex
{
	public int RootColumnIndex;
}
