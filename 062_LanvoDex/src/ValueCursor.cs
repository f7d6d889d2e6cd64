/// <summary>
/// Walks a ValueList by index. MoveNext advances Index and reloads Value, and IsDone becomes true
/// once Index reaches Count.
/// </summary>
internal class ValueCursor
{
	public int Index;

	public ValueList Source;

	public int Value;

	public bool IsDone()
	{
		return Source.Count() <= Index;
	}

	public void MoveNext()
	{
		Index++;
		Value = Source.GetValue(Index);
	}

	public ValueCursor(ValueList A_0, int A_1, int A_2)
	{
		Source = A_0;
		Index = A_1;
		Value = A_2;
	}
}
