/*
 * Writes content into a memory stream as records bracketed by records 628 and 629, then stores
 * that stream in an archive under a file name.
 */
using System.Collections;
using System.IO;

internal partial class SaveWriter
{
	private SheetPartWriter partWriter;

	private MemoryStream stream;

	private OoxmlPackageWriter packageWriter;

	private Hashtable entries;

	/// <summary>
	/// The stream is closed and set to null afterwards, so the field must be given a new stream
	/// before another call.
	/// </summary>
	internal void SaveToFile(string fileName, ArchiveWriter archive)
	{
		WriteContent();
		OoxmlPackageWriter.WriteMemoryEntry(fileName, stream, archive);
		stream.Close();
		stream = null;
	}

	internal void WriteContent()
	{
		new BiffRecord(628).WriteTo((Stream)stream);
		asjf();
		asjd();
		new BiffRecord(629).WriteTo((Stream)stream);
	}

	/// <summary>
	/// Writes a node record, then a typed record only when rkd() has a name, then closing record
	/// 636.
	/// </summary>
	private void WriteFormat(CellFormat5 format)
	{
		new NodeRecord(0, format).WriteTo((Stream)stream);
		if (format.rkd().Name() != null)
		{
			TypedRecord record = new TypedRecord();
			record.vzt(format.rkd(), partWriter.Formatter);
			record.WriteTo((Stream)stream);
		}
		new BiffRecord(636).WriteTo((Stream)stream);
	}
}
