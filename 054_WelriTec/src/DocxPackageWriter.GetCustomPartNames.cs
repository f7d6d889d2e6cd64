// Written from its callers (DocxPackageWriter.RegisterKeyword, DocxPackageWriter.WriteDocumentEntries WriteEntryTable, DocxPackageWriter.WriteAllProperties
// WriteAllProperties): the file extensions of the embedded objects the writer has written (RegisterKeyword adds
// each once, from the object's ProgID), and the [Content_Types].xml Default entry WriteEntryTable writes for each of them
// (its content type first, as the twin DocumentFieldWriter.58 passes it, then the extension).
using System.Collections.Generic;
using System.IO;

internal partial class DocxPackageWriter
{
	private List<string> customPartNames;

	private List<string> GetCustomPartNames()
	{
		if (customPartNames == null)
		{
			customPartNames = new List<string>();
		}
		return customPartNames;
	}

	private void WriteContentTypeEntry(MemoryStream stream, string contentType, string extension)
	{
		WriteEntry(stream, extension, contentType);
	}
}
