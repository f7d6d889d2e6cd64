// Written from its callers: the .doc character-property import CharacterSprmHelper.ApplyStyleProperties /
// ApplyStylePropertiesWithFlag sets it from the style sprm 18992 found after the marker sprm 10883 (CellFormat3.FindRecord), as CharStyleName
// is set from the first one; ListFormat.NewStyleName is the paragraph's like name. Nothing reads it yet.
namespace WelriTec.Formatting
{
	public partial class CharacterFormat
	{
		// The character style name the sprms after the marker give, or null.
		internal string NewCharStyleName { get; set; }
	}
}
