/// <summary>
/// The names the readers and writers of the other renderings give the revision's format (the format as it was before
/// the tracked change): each returns Attributes.
/// </summary>
internal partial class FormatRevision2
{
	internal WelriTec.Formatting.WordAttrCollection ᜀ() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection GetFormat() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection abvj() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection GetOldFormat() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection GetAttributes() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection GetRevisedFormat() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection abyg() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection abui() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection GetMasterFormat() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection GetRevisionFormat() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection GetOriginalFormat() { return Attributes; }
	internal WelriTec.Formatting.WordAttrCollection abwg() { return Attributes; }
}
