using System.Collections.Generic;

/// <summary>
/// The names the package writers and readers of the FolderNode/FolderTree renderings give the package folder
/// (Document.DocxPackage's tree): its parts, sub-folders and links as method calls, a part or link by key, and
/// adding a part from an archive entry or a link to a part.
/// </summary>
internal partial class PartContainer
{
	internal Dictionary<string, DocumentPart> Files() { return EnsureFiles(); }
	internal Dictionary<string, PartContainer> Folders() { return EnsureFolders(); }
	internal Dictionary<string, ContentPart> Links() { return EnsureLinks(); }

	internal DocumentPart FindFile(string key) { return GetFile(key); }
	internal ContentPart FindLink(string key) { return GetLink(key); }

	internal void AddSource(ArchiveEntry entry) { AddFileFromResource(entry); }
	internal void AddFileLink(DocumentPart part) { AddLinkForFile(part); }

	/// <summary>
	/// Every part under this folder with its full name and content type set: GetParts (the rendering in
	/// FolderNode.cs names it FindFiles, FolderTree CollectFiles).
	/// </summary>
	internal List<DocumentPart> FindFiles(string basePath) { return GetParts(basePath); }
	internal List<DocumentPart> CollectFiles(string basePath) { return GetParts(basePath); }
}
