// DocxPackageWriter half: the content-type and relationship entries of the package ([Content_Types].xml Default/Override, .rels
// Relationship) that its package writers call. Written after 055's rendering of this writer (spr_.32.cs: WriteDefault,
// WriteOverride, WriteRelationship), its element/attribute names kept as the hidden-string calls that rendering makes;
// WriteEntry is its WriteDefault and WriteEscapedEntry its WriteOverride under the names SavePackage (.56.3) uses.
using System.IO;
using WelriTec.Collections;

internal partial class DocxPackageWriter
{
	private void WriteEntry(MemoryStream stream, string extension, string contentType)
	{
		writer.WriteStartElement(ColumnCollection.b("", 1));
		writer.WriteAttributeString(ColumnCollection.b("", 1), extension);
		writer.WriteAttributeString(ColumnCollection.b("", 1), contentType);
		writer.WriteEndElement();
	}

	private void WriteEscapedEntry(MemoryStream stream, string partName, string contentType)
	{
		WriteOverride(stream, partName, contentType);
	}

	private void WriteOverride(MemoryStream stream, string partName, string contentType)
	{
		writer.WriteStartElement(ColumnCollection.b("", 9));
		writer.WriteAttributeString(ColumnCollection.b("", 9), ColumnCollection.b("", 9) + partName.Replace(ColumnCollection.b("", 9), ColumnCollection.b("", 9)));
		writer.WriteAttributeString(ColumnCollection.b("", 9), contentType);
		writer.WriteEndElement();
	}

	private void WriteRelationship(Stream stream, string id, string type, string target)
	{
		writer.WriteStartElement(ColumnCollection.b("", 19));
		writer.WriteAttributeString(ColumnCollection.b("", 19), id);
		writer.WriteAttributeString(ColumnCollection.b("", 19), type);
		writer.WriteAttributeString(ColumnCollection.b("", 19), target.Replace(ColumnCollection.b("", 19), ColumnCollection.b("", 19)).Replace(((char)11).ToString(), string.Empty).Replace(ColumnCollection.b("", 19), ColumnCollection.b("", 19))
			.Replace(ColumnCollection.b("", 19), ColumnCollection.b("", 19)));
		if (type == ColumnCollection.b("", 19) || target.StartsWith(ColumnCollection.b("", 19)) || target.StartsWith(ColumnCollection.b("", 19)) || string.IsNullOrEmpty(target))
		{
			writer.WriteAttributeString(ColumnCollection.b("", 19), ColumnCollection.b("", 19));
		}
		writer.WriteEndElement();
	}
}
