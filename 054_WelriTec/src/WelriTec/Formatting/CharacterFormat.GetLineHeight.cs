// Written from its callers (the HTML writer CharacterFormatSerializer.ListNumbering; its renderings
// DocumentXmlWriter2.14 / 055 DocumentXmlWriter.17 call it CharacterProps.GetLineHeight() / CharacterProps.hqm()): the
// line height of the format's font, which the writer compares with the paragraph's line spacing.
using System.Drawing;

namespace WelriTec.Formatting
{
	public partial class CharacterFormat
	{
		/// <summary>
		/// The line spacing of the format's font in points (font size times the family's line spacing over its em height).
		/// </summary>
		internal float GetLineHeight()
		{
			using (Font font = Font)
			{
				FontFamily family = font.FontFamily;
				return font.SizeInPoints * family.GetLineSpacing(font.Style) / family.GetEmHeight(font.Style);
			}
		}
	}
}
