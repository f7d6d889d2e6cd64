/*
 * Reads and writes a block made of a header length, a record count and that many FileRecord
 * entries, keeping the parsed records in a list. The constructor reads the two header integers,
 * skips any header bytes past the minimum and then parses each record in turn; Write emits the
 * header length and count first, then each record.
 */
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
internal class RecordCollection
{
	private const int MinRecordLength = 8;
	private int _recordLength = RecordCollection.MinRecordLength;
	private List<FileRecord> _recordList = new List<FileRecord>();
	private ByteReader _helper = new ByteReader();

	internal List<FileRecord> Records
	{
		get { return _recordList; }
	}

	internal RecordCollection()
	{

	}

	internal RecordCollection(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		byte[] buffer = new byte[4];
		//Чтение размер
		_recordLength = _helper.ful(stream, buffer);
		int recordCount = _helper.ful(stream, buffer);
		// Pre-sizes the list, capping the capacity at the bytes left in the stream so that a large
		// count does not reserve more slots than there are bytes left to read.
		if (recordCount > 0 && stream.CanSeek)
		{
			long available = Math.Max(stream.Length - stream.Position, 0L);
			int capacity = (int)Math.Min((long)recordCount, available);
			if (_recordList.Capacity < capacity)
				_recordList.Capacity = capacity;
		}
		//Пропуск своего размера
		if (_recordLength != RecordCollection.MinRecordLength)
			stream.Position += (_recordLength - RecordCollection.MinRecordLength);
		//Разбор
		for (int i = 0; i < recordCount; i++)
		{
			FileRecord record = new FileRecord(stream);
			_recordList.Add(record);
		}
	}

	internal void Write(Stream stream)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		//Сокраняем размер
		_helper.ful(stream, _recordLength);
		//Сокраняем число
		int recordCount = _recordList.Count;
		_helper.ful(stream, recordCount);
		//Сохранение
		for (int i = 0; i < recordCount; i++)
		{
			FileRecord record = _recordList[i];
			record.ild(stream);
		}
	}
}
