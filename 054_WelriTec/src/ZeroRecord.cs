/// <summary>
/// A RecordBase2 whose base constructor receives 0; it adds no members of its own.
/// </summary>
internal class ZeroRecord : RecordBase2
{
	internal ZeroRecord()
		: base(0)
	{
	}
}
