// The package tree (PartContainer, OpcPackage) names its zip archive, the archive's entries, the parts it keeps and
// the links to them OpcPackage2, ArchiveEntry, DocumentPart and ContentPart; no folder holds classes of those names.
// They are the built ZipArchive, ZipEntry, StreamHolder and LabeledStream, which the twin tree (VirtualFolder in
// Core.WeOnlyXmlNodeReader.cs) uses with the same shape (a part made from an entry's stream, a link made from an
// entry or a part).
global using OpcPackage2 = ZipArchive;
// The docx reader's field block (DocxReader.Fields) and EntryTree name the same archive ItemList3.
global using ItemList3 = ZipArchive;
global using ArchiveEntry = ZipEntry;
global using DocumentPart = StreamHolder;
global using ContentPart = LabeledStream;
// The flat-XML reader (DocxReader.LoadFromFile, DocxReader.LoadImage) and the FolderNode tree name the kept part AltChunkPart.
global using AltChunkPart = StreamHolder;
// FolderNode.cs and FolderTree.cs are two more renderings of the package folder and the package (property style,
// over part and link types no folder holds); their callers (the package writers, DocxReader.PackageParts/.LoadImage) use the
// method-style names PartContainer and OpcPackage answer to.
global using FolderNode = PartContainer;
global using FolderTree = OpcPackage;
