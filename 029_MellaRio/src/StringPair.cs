/// <summary>
/// Holds two strings; CopyFrom copies both references from another pair.
/// </summary>
internal class StringPair
{
	public string First;
	public string Second;
	public void CopyFrom(StringPair source)
	{
		First = source.First;
		Second = source.Second;
	}
}
