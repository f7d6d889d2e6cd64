/*
 * Stores one 16-bit signed value in an 8-byte slot: two value bytes, then six padding bytes that
 * are skipped on read and written as zeros.
 */
using System.IO;

internal class PaddedInt16Record : BinaryRecord
{
	#region  Properties  

	internal short Value
	{
		get
		{
			return number;
		}
		set
		{
			number = value;
		}
	}

	#endregion

	#region  Methods  

	protected override void ReadContent(BinaryReader reader)
	{
		Value = reader.ReadInt16();
		reader.ReadBytes(6);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		writer.Write(Value);
		writer.Write(new byte[6]);
	}

	#endregion

	private short number;
}
