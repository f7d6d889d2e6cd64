// Written from its caller (DocumentTableWriter's text-box story tables PlcftxbxTxt/PlcfHdrtxbxTxt): the 22-byte FTXBXS record, [MS-DOC] 2.9.88, under the names the caller uses.
using System;
using System.IO;

[CLSCompliant(false)]
internal partial class CharacterPropertyList : BinaryIoHelper
{
	// Record size in bytes: reusable01 (4), reusable02 (4), fReusable (2), reserved (4), lid (4), txidUndo (4).
	internal const int pvj = 22;

	private int reusable01;
	private int reusable02;
	private short reusable;
	private int reserved;
	private int lid;
	private int txidUndo;

	internal CharacterPropertyList(Stream stream)
	{
		reusable01 = ReadInt32(stream);
		reusable02 = ReadInt32(stream);
		reusable = ReadInt16(stream);
		reserved = ReadInt32(stream);
		lid = ReadInt32(stream);
		txidUndo = ReadInt32(stream);
	}

	// Writes the record in the order the constructor reads it.
	internal void pvq(Stream stream)
	{
		WriteInt32(stream, reusable01);
		WriteInt32(stream, reusable02);
		WriteInt16(stream, reusable);
		WriteInt32(stream, reserved);
		WriteInt32(stream, lid);
		WriteInt32(stream, txidUndo);
	}

	// The lid: the id of the shape whose text box this story is.
	internal int pvs()
	{
		return lid;
	}
}
