// Written from its callers (the RTF readers' \pnlvlcont handling, RtfDocumentReader.ResolveStyleName:310).
using WelriTec.Documents;

namespace WelriTec.Formatting
{
	public partial class ListFormat
	{
		/// <summary>
		/// Puts the paragraph in the list of the nearest earlier paragraph of its body that is in a list, at that
		/// paragraph's level, so its numbering goes on from there.
		/// </summary>
		public void ContinueListNumbering()
		{
			Paragraph owner = OwnerParagraph;
			if (owner == null)
			{
				return;
			}
			for (Paragraph previous = owner.PreviousSibling as Paragraph; previous != null; previous = previous.PreviousSibling as Paragraph)
			{
				ListFormat format = previous.ListFormat;
				if (format.CustomStyleName == null && format.LFOStyleName == null)
				{
					continue;
				}
				if (format.CustomStyleName != null)
				{
					CustomStyleName = format.CustomStyleName;
				}
				if (format.LFOStyleName != null)
				{
					LFOStyleName = format.LFOStyleName;
				}
				ListLevelNumber = format.ListLevelNumber;
				ListType = format.ListType;
				IsEmptyList = false;
				return;
			}
		}
	}
}
