/*
 * Buffers PDF objects in memory and writes them out as the content of one stream, preceded by a
 * textual index. WriteObject saves each object into _objectData and records its position under its
 * object number in _objectTable. Write2 then builds the content as the index followed by the
 * object bytes, sets dictionary entries and writes the stream through the base class. Every
 * WriteObject call must come before Write2.
 */
using System;
using System.IO;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;

internal partial class PdfFileWriter : PdfStream
{
	MemoryStream _objectData;
	StreamWriter _writer;
	IDocumentStream _documentStream;
	PdfDocumentBase _document;

	internal int ObjectCount
	{
		get { return _objectTable.Count; }
	}

	internal PdfFileWriter(PdfDocumentBase document)
	{
		if (document == null)
			throw new ArgumentNullException(PdfNamedAction.b("", 1));

		_document = document;
		_objectData = new MemoryStream(1000);
		_documentStream = new PdfStreamWriter(_objectData);
		_documentStream.Document = _document;
		_objectTable = new PdfObjectTable(16);
	}

	public void WriteObject(PdfObject obj, PdfReference reference)
	{
		// The position is relative to the start of _objectData, not to the final stream content.
		long position = _documentStream.Position;
		_objectTable.Add(position, reference.ObjectNumber);

		PdfSecurity security = _document.Security;
		bool enabled = security.Enabled;
		// Objects are saved with document security off, and the earlier setting is restored
		// afterwards.
		security.Enabled = false;
		obj.Save(_documentStream);
		security.Enabled = enabled;

		_documentStream.Write(PdfNamedAction.b("", 13));
	}

	public int GetObjectIndex(long position)
	{
		return _objectTable.IndexOfKey(position);
	}

	public override void Write2(IDocumentStream writer)
	{
		using (MemoryStream buffer = new MemoryStream((int)_objectData.Length + 100))
		{
			_writer = new StreamWriter(buffer);
			WriteIndices();
			// Flushing first makes BaseStream.Position cover the whole index, so the stored value
			// is the offset where the object bytes begin.
			_writer.Flush();
			SetValue2(PdfNamedAction.b("", 6), new PdfNumber(_writer.BaseStream.Position));
			WriteObjects();
			_writer.Flush();
			Content = buffer.ToArray();
		}

		SetValue2(PdfNamedAction.b("", 6), new PdfNumber(_objectTable.Count));
		SetValue2(PdfNamedAction.b("", 6), new PdfName(PdfNamedAction.b("", 6)));
		base.WriteTo(writer);
	}

	void WriteObjects()
	{
		byte[] data = _objectData.ToArray();
		_writer.BaseStream.Write(data, 0, data.Length);
	}

	void WriteIndices()
	{
		// Each entry is the object number, a separator, its position and another separator, in the
		// order GetKeys returns.
		foreach (long position in _objectTable.GetKeys())
		{
			_writer.Write(_objectTable.GetValue(position));
			_writer.Write(PdfNamedAction.b("", 15));
			_writer.Write(position);
			_writer.Write(PdfNamedAction.b("", 15));
		}
	}
}
