// Written from its callers: the VBA project of a macro-enabled document as read (VbaProjectReader.ReadVbaProject,
// the storage tree of the decompressed vbaProject.bin: CompoundStorage.Root(), as the twins VbaStorageReader/WordMlDocumentReader
// set it); DocumentSerializer.2 tests it for null.
namespace WelriTec
{
	public partial class Document
	{
		// The VBA project storage (names -> streams and sub-storages); null when the document has none.
		internal EmbeddedStorage VbaMacros { get; set; }
	}
}
