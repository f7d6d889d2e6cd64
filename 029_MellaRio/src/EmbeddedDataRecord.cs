/*
 * Holds the raw bytes of a drawing record without interpreting them. The one-stream WriteContent
 * overload fills the buffer with m_iLength bytes from the stream, and the four-argument overload
 * writes those same bytes out again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[MsoRecordType(MsoRecords.msoUnknown)]
[CLSCompliant(false)]
internal class EmbeddedDataRecord : MsoRecordBase
{
	public EmbeddedDataRecord(MsoRecordBase _msoBase)
		: base(_msoBase)
	{
	}

	public EmbeddedDataRecord(MsoRecordBase _msoBase, byte[] _data, int iOffset)
		: base(_msoBase, _data, iOffset)
	{
	}

	public override void WriteContent(Stream _stream)
	{
		if (m_iLength > 0)
		{
			// On a seekable stream, refuses a length larger than what is left, instead of leaving
			// the buffer partly filled.
			if (_stream.CanSeek && m_iLength > _stream.Length - _stream.Position)
			{
				throw new EndOfStreamException("Record length exceeds stream data.");
			}
			m_data = new byte[m_iLength];
			_stream.Read(m_data, 0, m_iLength);
		}
	}

	public override void WriteContent(Stream _stream, int iVersion, List<int> drawingIdList, List<List<BiffRecordRaw>> _recordPositions)
	{
		if (m_iLength > 0)
		{
			_stream.Write(m_data, 0, m_iLength);
		}
	}

	public override bool NeedDataArray => HasRawData;
	public bool HasRawData
	{
		get
		{
			return true;
		}
	}
}
