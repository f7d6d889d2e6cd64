// Written from its callers: the line measurer TextMeasurer.MeasureWidth (and the renderer's renderings FontResolver.29.2,
// DocumentPainter.20, ParagraphLayouter.30, CharacterInfo, out) ask the run whether single-byte and double-byte characters
// are balanced in width: the document's compatibility option (w:balanceSingleByteDoubleByteWidth; the readers keep its
// inverse, DontBlnSbDbWid, as the binary Dop's fDontBlnSbDbWid).
using WelriTec.Documents;

namespace WelriTec.Fields
{
	public partial class TextRange
	{
		internal bool IsBalanceWidthCharOfSingleByteAndDoubleByte
		{
			get { return !Document.Settings.GetCompatibilityOptions().GetOption(CompatibilityOptions.DontBlnSbDbWid); }
		}
	}
}
