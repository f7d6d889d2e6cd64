// Written from its callers (CellFormat3.Rank): whether the character properties carry the value of sprm 26759 (0x6887),
// read as the twin StyleLayer reads it (StyleLayer.Indent over 26759 is gated by StyleLayer.AutoKern, sprm 18568 (0x4888), inherited
// from the parent). CellFormat3 sets 18568 as Selected.

internal partial class CellFormat3
{
	internal bool HasRank()
	{
		bool defaultValue = parent != null ? parent.HasRank() : false;
		return Entries.GetValue(18568, defaultValue);
	}
}
