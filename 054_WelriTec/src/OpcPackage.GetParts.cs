using System.Collections.Generic;

/// <summary>
/// The names the document's package readers give the package tree (Document.DocxPackage): the parts at its root
/// (the content-type list is read there), a part by its path, a folder by its path, and adding the parts the
/// flat-XML reader made.
/// </summary>
internal partial class OpcPackage
{
	internal Dictionary<string, DocumentPart> GetParts() { return EnsureFiles(); }

	internal DocumentPart FindPart(string path) { return GetEntry(path); }
	internal DocumentPart FindEntry(string path) { return GetEntry(path); }

	internal PartContainer FindFolder(string path) { return GetFolder2(path); }
	internal PartContainer OpenFolder(string path) { return GetFolder2(path); }
	internal PartContainer FindNode(string path) { return GetFolder2(path); }

	internal void AddParts(List<DocumentPart> parts) { VisitEntries(parts); }

	// The FolderTree rendering's names (DocxPackageWriter.WriteXmlPart builds the flat-XML part list with them).
	internal void AddChildren(ZipArchive archive) { VisitItems(archive); }
	internal List<DocumentPart> ListChildItems() { return GetEntries(); }
}
