/*
 * Read checks the stream against a template record from CreateDefault through
 * ActionRecord.ReadAndCheck and throws if that fails, then reads the header and a length into
 * Size. Write overwrites Size with the template's Length, then writes the header followed by that
 * length.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class RecordEntry3 : RecordBase2
{
	#region Variables
	private RecordHeader header = new RecordHeader();
	private long size = 0;
	#endregion

	#region Properties
	[System.Runtime.CompilerServices.SpecialName]
	public RecordHeader Header()
	{
		return header;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Header(RecordHeader value)
	{
		header = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long Size()
	{
		return size;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Size(long value)
	{
		size = value;
	}

	/// <summary>
	/// Builds a new template on each call, so a caller changing the returned record does not affect
	/// later calls.
	/// </summary>
	public static ActionRecord CreateDefault() {
		var obj = new ActionRecord();
		obj.Version(0);
		obj.Instance((short) 0);
		obj.RecordType(0xF00C);
		obj.Length(0x8L);
		return obj;
	}

	#endregion
	protected override void Read(BinaryReader reader) {
		var obj = 2;
		
		if (!ActionRecord.ReadAndCheck(CreateDefault(), reader)) {
			throw new Exception(PdfNamedAction.GetString("", obj));
		}
		Header().Read(reader);
		Size(StreamUtility.ReadLength(reader));
	}
	protected override void Write(BinaryWriter writer) {
		// Any Size set by a caller or by Read is replaced here.
		Size(CreateDefault().Length());
		Header().Write(writer);
		StreamUtility.WriteLength(writer, Size());
	}
}
