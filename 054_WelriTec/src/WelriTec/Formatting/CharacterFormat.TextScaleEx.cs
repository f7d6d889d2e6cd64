// Written from its callers (CharacterFormatAdapter.GetTextScale and its value cache; the layout renderings
// TextMeasurer.2 / DocumentPainter.20 test it against 1 and > 0 and multiply measured widths by it): the horizontal character
// scaling as a ratio, TextScale (w:w, percent, default 100) over 100. No twin states the division; no TextScaleEx is held elsewhere.
namespace WelriTec.Formatting
{
	public partial class CharacterFormat
	{
		// Horizontal scaling of the characters as a ratio (1 for 100 %).
		internal float TextScaleEx
		{
			get { return TextScale / 100f; }
		}
	}
}
