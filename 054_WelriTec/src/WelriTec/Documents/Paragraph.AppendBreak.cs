// Written from its callers (RtfDocumentReader.ApplySectionSetting line break with the pending \lbr clear; twin ListFormatter.15:133).

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		/// <summary>
		/// Adds a break of the given kind at the end of the paragraph, the text after it restarting where
		/// <paramref name="clearType" /> says (RTF \lbrN, w:br clear).
		/// </summary>
		public Break AppendBreak(BreakType breakType, LineBreakClear clearType)
		{
			Break item = AppendBreak(breakType);
			item.ClearType = clearType;
			return item;
		}
	}
}
