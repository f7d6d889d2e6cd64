/*
 * Wraps a six-byte record whose fields sit in one FlagStorage object: three short values, a byte
 * Kind and a ushort flag word, each reached through paired getter and setter methods. The bit
 * accessors pass a bit index from 0 to 3 to cjf together with the flag word. Storage gives that
 * same object to the base class.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class BitFieldRecord:RecordBase3
{
	private const int EnabledBit = 0;
	private const int LockedBit = 1;
	private const int HiddenBit = 2;
	private const int DefaultBit = 3;
	internal const int StorageSize = 6;
	/// <summary>
	/// One instance per record, shared by every accessor and by Storage, so values set here are the
	/// ones the base class sees through Storage.
	/// </summary>
	private FlagStorage storage = new FlagStorage();
	internal BitFieldRecord()
	{
	}
	internal BitFieldRecord(byte[] data)
		: base(data)
	{
	}
	internal BitFieldRecord(byte[] data, int offset)
		: base(data, offset)
	{
	}
	internal BitFieldRecord(byte[] data, int offset, int count)
		: base(data, offset, count)
	{
	}
	internal BitFieldRecord(Stream istream, int count)
		: base(istream, count)
	{
	}
	internal short StartIndex()
	{
		return storage.pwa;
	}
	internal void StartIndex(short value)
	{
		storage.pwa = value;
	}
	internal short EndIndex()
	{
		return storage.pwb;
	}
	internal void EndIndex(short value)
	{
		storage.pwb = value;
	}
	internal short Offset()
	{
		return storage.pwc;
	}
	internal void Offset(short value)
	{
		storage.pwc = value;
	}
	internal ushort Flags()
	{
		return storage.pwe;
	}
	internal byte Kind()
	{
		return storage.pwd;
	}
	internal void Kind(byte value)
	{
		storage.pwd = value;
	}
	internal bool IsEnabled()
	{
		return cjf((int)Flags(), 0);
	}
	internal void IsLocked(bool value)
	{
		// The result is cast to byte before it is stored, so only the low eight bits of the flag
		// word are kept after any setter runs.
		storage.pwe = (byte)cjf((int)storage.pwe, 0, value);
	}
	internal bool IsLocked()
	{
		return cjf((int)Flags(), 1);
	}
	internal void IsLocked3(bool value)
	{
		storage.pwe = (byte)cjf((int)storage.pwe, 1, value);
	}
	internal bool IsHidden()
	{
		return cjf((int)Flags(), 2);
	}
	internal void IsLocked2(bool value)
	{
		storage.pwe = (byte)cjf((int)storage.pwe, 1, value);
	}
	internal bool IsDefault()
	{
		return cjf((int)Flags(), 3);
	}
	internal void IsDefault(bool value)
	{
		storage.pwe = (byte)cjf((int)storage.pwe, 3, value);
	}
	internal bool IsHiddenAlt()
	{
		return cjf((int)Flags(), 2);
	}
	internal void IsLocked4(bool value)
	{
		storage.pwe = (byte)cjf((int)storage.pwe, 1, value);
	}
	protected override BinaryCodec Storage()
	{
		return storage;
	}
	/// <summary>
	/// Returns the fixed size 6, the same as StorageSize, whatever the field values are.
	/// </summary>
	internal override int RecordSize()
	{
		return 6;
	}
}
