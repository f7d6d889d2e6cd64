/// <summary>
/// Binary record holding a start and an end integer. Deserialize reads them in the same order
/// Serialize writes them, start first, so the two methods must change together to keep stored data
/// readable.
/// </summary>
internal class RecordSpan : BinaryRecord
{
	private int start;

	private int end;

	[System.Runtime.CompilerServices.SpecialName]
	internal int Start()
	{
		return start;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Start(int value)
	{
		start = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int End()
	{
		return end;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void End(int value)
	{
		end = value;
	}

	protected override void Deserialize(System.IO.BinaryReader reader)
	{
		Start(BinaryHelper.ReadInt32(reader));
		End(BinaryHelper.ReadInt32(reader));
	}

	protected override void Serialize(System.IO.BinaryWriter writer)
	{
		BinaryHelper.WriteInt32(writer, Start());
		BinaryHelper.WriteInt32(writer, End());
	}
}
