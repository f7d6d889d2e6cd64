/*
 * Reads an EMF+ record header from a MetafileReader and keeps its type, payload bit field, size
 * and flags. ReadHeader must run before the other members, because it records the start position
 * and derives the end position that RemainingBytes and SkipToEnd depend on.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Header of an EMF+ record: type, flags and size.
/// </summary>
internal class EmfRecord
{
	readonly MetafileReader _reader;
	int _flags;
	long _endPosition;
	int _dataSize;
	GdiEmfPlusRecordType _recordType;
	readonly BitField _payload = new BitField();

	public EmfRecord( MetafileReader reader )
	{
		_reader = reader;
	}

	public BitField Payload()
	{
		return _payload;
	}

	public int Flags()
	{
		return _flags;
	}

	public GdiEmfPlusRecordType RecordType()
	{
		return _recordType;
	}

	public long EndPosition()
	{
		return _endPosition;
	}

	public int DataSize()
	{
		return _dataSize;
	}

	public MetafileReader Reader()
	{
		return _reader;
	}

	/// <summary>
	/// Number of bytes remaining in the current record
	/// </summary>
	public int RemainingBytes()
	{
		return (int)( _endPosition - _reader.BaseStream.Position );
	}

	public void ReadHeader()
	{
		long position = Reader().BaseStream.Position;
		this._recordType = (GdiEmfPlusRecordType)_reader.ReadInt16();
		_payload.ReadFrom( _reader );
		this._dataSize = _reader.ReadInt32();
		this._flags = _reader.ReadInt32();

		// The size counts from the header's first byte. For example, a size of 16 read at position
		// 100 gives an end of 116, and SkipToEnd jumps there however much of the body was read.
		_endPosition = position + _dataSize;
	}

	public void SkipToEnd()
	{
		_reader.BaseStream.Position = _endPosition;
	}
}
