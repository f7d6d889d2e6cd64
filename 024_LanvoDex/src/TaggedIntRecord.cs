/// <summary>
/// Serialises one integer between fixed markers, writing 0, Value, 64, 0, 10 through
/// BinaryHelper.hxg. On read it checks the same four constants around Value through
/// BinaryHelper.hxi and throws on any mismatch, so both methods must change together.
/// </summary>
internal class TaggedIntRecord : Node
{
	internal int Value { get; set; }

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		if (BinaryHelper.hxi(reader) != 0)
		{
			throw new System.Exception(" ");
		}
		Value = BinaryHelper.hxi(reader);
		if (BinaryHelper.hxi(reader) != 64)
		{
			throw new System.Exception(" ");
		}
		if (BinaryHelper.hxi(reader) != 0)
		{
			throw new System.Exception(" ");
		}
		if (BinaryHelper.hxi(reader) != 10)
		{
			throw new System.Exception(" ");
		}
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hxg(writer, 0);
		BinaryHelper.hxg(writer, Value);
		BinaryHelper.hxg(writer, 64);
		BinaryHelper.hxg(writer, 0);
		BinaryHelper.hxg(writer, 10);
	}

	public TaggedIntRecord()
	{
	}
}
