/// <summary>
/// A token that stores one byte code beside the operand kinds handed to its base. Code and Scale
/// both return that byte as an unsigned value from 0 to 255, and IsEnabled is always true.
/// </summary>
internal class NumericToken : PackedBitVector
{
	private byte value;

	public NumericToken(OperandKind kind, byte code)
		: base(kind)
	{
		value = code;
	}

	public NumericToken(OperandKind kind, OperandKind first, OperandKind second, byte code)
		: base(kind, first, second)
	{
		value = code;
	}

	public NumericToken(OperandKind kind, OperandKind[] first, OperandKind[] second, byte code)
		: base(kind, first, second)
	{
		value = code;
	}

	public override int Code()
	{
		return value & 0xFF;
	}

	public override int Scale()
	{
		return value & 0xFF;
	}

	public override bool IsEnabled()
	{
		return true;
	}
}
