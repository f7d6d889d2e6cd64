/*
 * Reads the fixed header of a WMF record: a 32-bit size counted in 16-bit words, then a 16-bit
 * record type. From these it keeps the record's end position, so callers can ask how many bytes
 * remain or jump to the next record. ReadHeader must run first, because every property depends on
 * the fields it sets.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

class WmfRecordReader
{
	#region 成员常量

	/// <summary>
	/// 4 bytes of size plus 2 bytes of type, matching what ReadHeader reads.
	/// </summary>
	public const int HeaderSize = 6;

	#endregion

	#region 成员变量

	private readonly MetafileReader2 _reader;

	private long _endPosition;
	private int _size;
	private GdiWmfRecordType _type;

	#endregion

	#region 构造方法

	public WmfRecordReader(MetafileReader2 reader)
	{
		_reader = reader;
	}

	#endregion

	#region 属性

	public GdiWmfRecordType RecordType
	{
		get
		{
		    return _type;
		}
	}

	public int RecordSize
	{
		get
		{
		    return _size;
		}
	}

	public int DataSize
	{
		get
		{
		    return _size - HeaderSize;
		}
	}

	public int RemainingBytes
	{
		get
		{
		    return (int)(_endPosition - _reader.BaseStream.Position);
		}
	}

	#endregion

	public void ReadHeader()
	{
		long startPosition = _reader.BaseStream.Position;
		
		int currentSize = _reader.ReadInt32();
		// Example: a size of 5 words gives 10 bytes, leaving a DataSize of 4.
		_size = currentSize * 2; // Convert to bytes
		_type = (GdiWmfRecordType)_reader.ReadUInt16();
		// Measured from before the size field, so the size includes the header itself.
		_endPosition = startPosition + _size;
	}

	public void SkipToEnd()
	{
		// Seeks to the computed end however much of the record was read.
		_reader.BaseStream.Position = _endPosition;
	}
}
