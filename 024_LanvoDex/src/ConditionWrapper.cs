/*
 * Wraps an Expression operand and serializes it in binary, followed by a two-byte trailer.
 */
using System.IO;
internal partial class ConditionWrapper:RecordBase
{
	internal Expression Operand
	{
		get
		{
			return operand;
		}
		set
		{
			operand=value;
		}
	}
	protected override void Read(BinaryReader reader)
	{
		Operand.Read(reader);
		// Skips the two trailer bytes that Write emits as zero.
		reader.ReadBytes(2);
	}
	protected override void Write(BinaryWriter writer)
	{
		Operand.Write(writer);
		BinaryHelper.WriteShort(writer,0);
	}
	public ConditionWrapper()
	{
		operand=new Expression();
	}
}
