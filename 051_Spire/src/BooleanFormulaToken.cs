/*
 * Formula operand token that holds one boolean. The value is loaded from an object array or from
 * raw bytes, written back after the bytes the base class produces, and shown as the static
 * TrueText or FalseText set in the static constructor.
 */
using System;
using Spire.DataExport.CollectionEditors;
using Spire.DataExport.XLS.Formula;

internal class BooleanFormulaToken : FormulaTokenBase
{
	public static string TrueText;

	public static string FalseText;

	private bool flag;

	public BooleanFormulaToken()
		: base(FormulaTokenCode.tBool, 2, FormulaTokenType.Operand)
	{
	}

	public bool FlagValue
	{
		get
		{
			return flag;
		}
	}

	public override void __n5feceb66ffc86f38d952786c(object[] values)
	{
		flag = (bool)values[0];
	}

	public override void __n5feceb66ffc86f38d952786c(byte[] data, int offset)
	{
		flag = BitConverter.ToBoolean(data, offset);
	}

	public override byte[] Serialize()
	{
		byte[] array = base.Serialize();
		// BitConverter.GetBytes on a bool yields a single byte, which is placed at offset 1 of the
		// base buffer.
		BitConverter.GetBytes(flag).CopyTo(array, 1);
		return array;
	}

	public override string __n5feceb66ffc86f38d952786c()
	{
		if (!flag)
		{
			return FalseText;
		}
		return TrueText;
	}

	static BooleanFormulaToken()
	{
		int num = 7;
		TrueText = HyperlinksCollectionEditor.b("", num);
		FalseText = HyperlinksCollectionEditor.b("", num);
	}
}
