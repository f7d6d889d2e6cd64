// Written from its callers (WT183): BlipStoreEntry's own state (BlipStoreEntry.7.cs uses the fields but declares none).
// header: the 36-byte OfficeArtFBSE body (MS-ODRAW: btWin32, btMacOS, rgbUid, tag, size, cRef, foDelay, ...), built as RecordHeader;
// blipData: the blip the entry holds (embedded or read at foDelay); isLoaded: the blip is embedded in the entry.
internal partial class BlipStoreEntry
{
	private RecordHeader header;

	private EscherBlipRecord blipData;

	private bool isLoaded;
}
