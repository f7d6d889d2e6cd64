// Written from its callers (ShapeRecordBuilder.ApplyTextBoxDefaults, as its twins ShapeContainer2/055 ShapeContainer clear
// IsOleShape/SetOleShape): flag bit 4 of the sp record, fOleShape of [MS-ODRAW] OfficeArtFSP.
internal partial class ShapeRecord
{
	internal void SetOleShape(bool value)
	{
		flags = InsertIntBits(flags, 16, 4, value ? 1 : 0);
	}
}
