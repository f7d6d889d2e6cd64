/*
 * Formula operand holding one error code byte, mapped to and from its name through static lookup
 * tables. It is filled either from a name in values[0] or from a single byte in a buffer.
 * Serialize places the code at byte 1 of the base token bytes.
 */
using System.Collections;
using Spire.DataExport.XLS.Formula;

internal class ErrorCodeToken: FormulaTokenBase
{
	
	/// <summary>
	/// Keys are boxed bytes, so a lookup only finds an entry when it is keyed with a byte, not an
	/// int.
	/// </summary>
	public static readonly Hashtable CodeToName;
	
	public static readonly Hashtable NameToCode;
	
	public static readonly ArrayList AllNames;
	
	private byte code;

	public byte Code2
	{
		get
		{
			return code;
		}
	}

	static ErrorCodeToken()
	{
		CodeToName = new Hashtable();
		NameToCode = new Hashtable();
		AllNames = new ArrayList();
		CodeToName[(byte)0] = "";
		CodeToName[(byte)7] = "";
		CodeToName[(byte)15] = "";
		CodeToName[(byte)23] = "";
		CodeToName[(byte)29] = "";
		CodeToName[(byte)36] = "";
		CodeToName[(byte)42] = "";
		NameToCode[""] = (byte)0;
		NameToCode[""] = (byte)7;
		NameToCode[""] = (byte)15;
		NameToCode[""] = (byte)23;
		NameToCode[""] = (byte)29;
		NameToCode[""] = (byte)36;
		NameToCode[""] = (byte)42;
		AllNames.AddRange(new string[] { "", "", "", "", "", "", "" });
	}
	
	public ErrorCodeToken()
	: base(FormulaTokenCode.PtgErr, 2, FormulaTokenType.Operand)
	{
	}
	
	public override void __n5feceb66ffc86f38d952786c(object[] values)
	{
		// An unknown name makes the Hashtable return null, and unboxing null to byte throws
		// NullReferenceException.
		code = (byte)NameToCode[(string)values[0]];
	}
	
	public override void __n5feceb66ffc86f38d952786c(byte[] buffer, int offset)
	{
		code = buffer[offset];
	}
	
	public override byte[] Serialize()
	{
		byte[] array = base.Serialize();
		array[1] = code;
		return array;
	}
	
	public override string __n5feceb66ffc86f38d952786c()
	{
		// Returns null for a code with no entry, because the as cast turns the missing value into
		// null.
		return CodeToName[code] as string;
	}
}
