// Written from its caller (WorksheetXmlWriter5.SerializeCustomProperty, the part of a sheet's custom
// property): a new part named from the start of its name, the next free number of the counter the caller keeps and its
// extension, put into the archive with an empty stream (the caller writes the property value into it), registered under
// the content type given and related from the relations given; returns the relation id.
using System.IO;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookDataHolder
{
	public string GetOrCreateRelationId(string itemStart, string extension, string contentType, RelationsCollection relations,
		string relationType, ref int itemCounter, out ZipEntry entry)
	{
		string itemPath;
		do
		{
			itemCounter++;
			itemPath = itemStart + itemCounter + extension;
		}
		while (m_archive.IndexOfEntry(itemPath) != -1);

		m_archive.SetEntryStream(itemPath, new MemoryStream(), true, FileAttributes.Archive);
		entry = m_archive[itemPath];
		m_contentTypeOverrides["/" + itemPath] = contentType;

		string relationId = relations.GenerateRelationId();
		relations[relationId] = new NamedFlag("/" + itemPath, relationType);
		return relationId;
	}
}
