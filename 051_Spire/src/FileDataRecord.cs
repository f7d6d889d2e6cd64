/*
 * Writes an embedded file as a cell record whose type is 0xF018 plus a status code, followed by 17
 * zero bytes and then the file data. The data comes from the given stream when it holds bytes,
 * otherwise from the file at the URI, which is opened through CellBinaryUtils in a web context.
 * GetDataLength sizes the data for both the record header and RecordSize, and status 7 drops the
 * first 14 bytes.
 */
using System;
using System.IO;

class FileDataRecord : RecordBase
{
	private string m_sUri = string.Empty;
	private int m_nStatus;
	private Stream m_tmpStream;
	
	public FileDataRecord(ushort offset, ushort nRow, string sUri, Stream tmpStream, int nStatus)
		:base(offset, nRow)
	{
		m_sUri = sUri;
		m_tmpStream = tmpStream;
		m_nStatus = nStatus;
	}

	/// <summary>
	/// Uses the stream length when the stream is non-empty, else the file size, else 0. Status 7
	/// then subtracts 14, so a 1000-byte file gives 986 and a missing source gives -14.
	/// </summary>
	protected int GetDataLength()
	{
		int nSize = 0;

		if (m_tmpStream != null && m_tmpStream.Length > 0)
		{
			nSize = (int)m_tmpStream.Length;
		}
		else 
		{
			if (File.Exists(m_sUri))
			{
				FileInfo oInfo = new FileInfo(m_sUri);
				nSize = (int)oInfo.Length;
			}
		}

		if (m_nStatus == 0x07)
			nSize -= 14;

		return nSize;
	}

	public override void __n5feceb66ffc86f38d952786c(TransferStream writer)
	{
		int nStartDataOffset = 0;
		int nStatus = m_nStatus;

		// Each listed status picks an options value, and other statuses leave the options
		// unchanged. The record type follows the status, so status 6 gives 0xF01E.
		switch (nStatus)
		{
			case 0x02:
				SetOptions(534);
				break;
			case 0x03:
				SetOptions(980);
				break;
			case 0x05:
				SetOptions(1130);
				break;
			case 0x06:
				SetOptions(1760);
				break;
			case 0x07:
				SetOptions(1960);
				nStartDataOffset = 14;
				break;
		}

		int nRecordLength = GetDataLength();
		
		CellBinaryUtils.WriteCellRecord((ushort)(0xF018 + m_nStatus), GetCode(), GetOptions(), nRecordLength + 17, writer);

		// These 17 zero bytes sit between the record header and the data.
		byte[] editID = new byte[17];

		writer.__n5feceb66ffc86f38d952786c(editID, 17);
		
		// The stream is used when it holds data, else the file at the URI; the seek skips the 14
		// bytes dropped for type 7.
		if (m_tmpStream != null && m_tmpStream.Length > 0)
		{
			m_tmpStream.Seek(nStartDataOffset, SeekOrigin.Begin);
			writer.__n5feceb66ffc86f38d952786c(m_tmpStream, m_tmpStream.Length - m_tmpStream.Position);
		}
		else
		{
			using (FileStream fStream = CellBinaryUtils.IsWebContext() ? CellBinaryUtils.GetFileStreamFromUrl(this.m_sUri) : new FileStream(this.m_sUri, FileMode.Open))
			{
				fStream.Seek(nStartDataOffset, SeekOrigin.Begin);
				writer.__n5feceb66ffc86f38d952786c(fStream, fStream.Length - fStream.Position);
			}
		}
	}
	
	
	/// <summary>
	/// Writes the same bytes as the stream overload into data at offset, and leaves offset just
	/// after the last byte.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(byte[] data, ref int offset)
	{
		int nStartDataOffset = 0;
		int nStatus = m_nStatus;

		switch (nStatus)
		{
			case 0x02:
				SetOptions(534);
				break;
			case 0x03:
				SetOptions(980);
				break;
			case 0x05:
				SetOptions(1130);
				break;
			case 0x06:
				SetOptions(1760);
				break;
			case 0x07:
				SetOptions(1960);
				nStartDataOffset = 14;
				break;
		}

		int nRecordLength = GetDataLength();
		// The record length here counts the 17 zero bytes, as in the stream overload.
		CellBinaryUtils.WriteCellRecord((ushort)(0xF018 + m_nStatus), GetCode(), GetOptions(), nRecordLength + 17, data, ref offset);
		Array.Clear(data, offset, 17);
		offset += 17;

		// When a stream was given, its data is copied into the buffer after the header and
		// zero bytes.
		if (m_tmpStream != null && m_tmpStream.Length > 0)
		{
			m_tmpStream.Seek(nStartDataOffset, SeekOrigin.Begin);
			int nCopied;
			// Reads repeat until the stream returns 0, so a short read still copies the rest; the
			// buffer must have the room that RecordSize reports.
			while ((nCopied = m_tmpStream.Read(data, offset, (int)(m_tmpStream.Length - m_tmpStream.Position))) > 0)
				offset += nCopied;
			return;
		}

		int nRead;
		if (!CellBinaryUtils.IsWebContext())
		{
			using (FileStream fStream = new FileStream(this.m_sUri, FileMode.Open))
			{
				fStream.Seek(nStartDataOffset, SeekOrigin.Begin);
				nRead = fStream.Read(data, offset, (int)(fStream.Length - fStream.Position));
			}
		}
		else
		{
			using (FileStream fStream = CellBinaryUtils.GetFileStreamFromUrl(this.m_sUri))
			{
				fStream.Seek(nStartDataOffset, SeekOrigin.Begin);
				nRead = fStream.Read(data, offset, (int)(fStream.Length - fStream.Position));
			}
		}
		offset += nRead;
	}

	public override unsafe int RecordSize
	{
		get
		{
			int recordLength = this.GetDataLength();
			// For example, 986 data bytes give 1003 plus the BiffHeader size.
			return recordLength + 17 + sizeof(BiffHeader);
		}
	}

	public int GetContentType
	{
		get { return m_nStatus; }
	}
}
