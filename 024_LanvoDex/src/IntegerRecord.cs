/// <summary>
/// Reads and writes a record's single int through BinaryHelper. Subclasses supply storage through
/// the abstract Value getter and setter methods.
/// </summary>
internal abstract class IntegerRecord : RecordBase
{
	protected override void ReadValue(System.IO.BinaryReader reader)
	{
		Value(BinaryHelper.hyh(reader));
	}

	protected override void WriteValue(System.IO.BinaryWriter writer)
	{
		BinaryHelper.hyf(writer, Value());
	}

	protected abstract int Value();

	protected abstract void Value(int value);
}
