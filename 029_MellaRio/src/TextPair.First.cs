internal partial class TextPair
{
	public string First;

	public string Second;

	/// <summary>
	/// Copies both string references from the source.
	/// </summary>
	public void CopyFrom(TextPair source)
	{
		First = source.First;
		Second = source.Second;
	}
}
