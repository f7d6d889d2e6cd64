using System.IO;

/// <summary>
/// The names the package readers and writers give the zip archive (OpcPackage2, and the readers' source archive):
/// reading it from a stream, counting and taking its entries, adding an entry (name, data, close the stream when
/// saved, attributes) and closing it.
/// </summary>
internal partial class ZipArchive
{
	internal ZipEntry tjb(string name, Stream stream, bool closeStream, FileAttributes attributes)
	{
		return AddEntry(name, stream, closeStream, attributes);
	}

	internal ZipEntry AddPart(string name, Stream stream, bool closeStream, FileAttributes attributes)
	{
		return AddEntry(name, stream, closeStream, attributes);
	}

	internal void Load(Stream stream, bool closeStream) { ReadArchive(stream, closeStream); }
	internal void Close() { ReleaseEntries(); }
	internal int GetCount() { return Count; }
	internal ZipEntry GetItem(int index) { return this[index]; }
}
