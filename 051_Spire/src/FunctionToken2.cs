/*
 * Formula token for a function call that holds the function found in FunctionRegistry and an
 * argument count. Both are filled either from parameters or from token bytes, and ToBytes writes
 * them back.
 */
using Spire.DataExport.XLS.Formula;

class FunctionToken2 : FormulaToken
{
	FormulaToken2 fixedHighAddress;
	byte highAddress;

	public FormulaToken2 GetFunction
	{
		get{return fixedHighAddress;}
	}

	public byte GetArgumentCount
	{
		get{return highAddress;}
	}

	public FunctionToken2(FormulaTokenCode tokenCode)
		:base(tokenCode, 4, FormulaTokenType.Function)
	{
		
	}

	public override void __n5feceb66ffc86f38d952786c(object[] prms)
	{
		fixedHighAddress = FunctionRegistry.Instance.FindFunction(prms[0] as string);
		// prms[1] must be a boxed byte, because unboxing to any other type throws.
		highAddress = (byte) prms[1];
	}

	public override void __n5feceb66ffc86f38d952786c(byte[] data, int start)
	{
		// The count is read at start, then the function id as a UInt16 at start + 1, the same
		// positions ToBytes writes to.
		highAddress = data[start];
		ushort constantRef = System.BitConverter.ToUInt16(data, start + 1);
		fixedHighAddress = FunctionRegistry.Instance.GetFunction(constantRef);
	}

	public override byte[] ToBytes()
	{
		byte[] buffer = base.ToBytes();
		buffer[1] = highAddress;
		System.BitConverter.GetBytes(fixedHighAddress.TokenId).CopyTo(buffer, 2);
		return buffer;
	}

	public override string __n5feceb66ffc86f38d952786c()
	{
		return fixedHighAddress.Text.ToUpper();
	}
}
