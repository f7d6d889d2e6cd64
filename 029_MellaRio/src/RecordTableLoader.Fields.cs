// Written from its callers: the fields of RecordTableLoader (the CFF top-dictionary probe of the
// XlsWorkbookLoader font rendering), declared in no file. Types from the constructor's own statements: recordReader =
// new RecordStream(reader), recordTable = recordReader.CreateCursor() (a RecordChunk: one INDEX), cursor = new
// RecordCodeTable(...); the twin SheetReader4 (m_wsReader, m_BOFStart, m_records) held them at the same statements.
// The loader and RecordChunk call RecordStream's own members in its declaration order, which the twins' BlockSource
// names follow: ReadInt16 = aqxo (header byte), ReadUInt16 = aqxp (INDEX count), ReadInt16Copy = aqxq (offset size),
// ReadBitRows = aqxr (offsets), CreateCursor = aqxs (next INDEX) (SheetReader4.ReadBOF, RecordBlock's constructor).
internal partial class RecordTableLoader
{
	private RecordStream recordReader;

	private RecordChunk recordTable;

	private RecordCodeTable cursor;
}
