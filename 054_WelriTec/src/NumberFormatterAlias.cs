// Aliases, as CoordinatePair: one WelriTec class under the name its callers use, reached before the
// inaccessible LanvoDex class of that name.
// NumberFormatter = ValueConverter2: FormatHelper.cs (out: its name is the built list-pattern FormatHelper of WelriTec.9.cs) renders
// the same number/date text class; DocumentValueCodec and EmbeddedObjectExporter call it.
global using NumberFormatter = ValueConverter2;
// FileEntry = StreamHolder, LeafNode = LabeledStream, FileSystemEntry = ZipEntry: the part, the link to a part and the zip entry of
// the package folder DirectoryNode, as the built folder VirtualFolder (Core.WeOnlyXmlNodeReader.cs) names them.
global using FileEntry = StreamHolder;
global using LeafNode = LabeledStream;
global using FileSystemEntry = ZipEntry;
// CodePointEnumerable = CodePointEnumerator (CodePointEnumerator.2.cs): the code points of a string, surrogate pairs joined, as
// ArchiveStreamWriter, SupportUtils and XmlContentWriter iterate them.
global using CodePointEnumerable = CodePointEnumerator;
