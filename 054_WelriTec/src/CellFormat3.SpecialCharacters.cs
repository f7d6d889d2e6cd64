// The names ChunkWriter uses on its character properties (BookmarkRef): egg()/ego(bool) save, set and restore IsEnabled beside the
// paragraph format's IsEnabled; eet(bool) brackets each special character (field marks, footnote and picture anchors) with sprm 2133 (fSpec).
internal partial class CellFormat3
{
	internal bool egg()
	{
		return IsEnabled;
	}

	internal void ego(bool value)
	{
		IsEnabled = value;
	}

	internal void eet(bool value)
	{
		Visible = value;
	}
}
