// The kinds of footnote and endnote separator stories.

namespace WelriTec
{
	/// <summary>
	/// A footnote or endnote separator story. The values are the separators' places at the start of the binary
	/// format's header story table (HeaderFooterTable.GetSeparator reads entry (int)type); Normal is a note that is
	/// no separator.
	/// </summary>
	public enum FootnoteSeparatorType
	{
		Normal = -1,
		FootnoteSeparator = 0,
		FootnoteContinuation = 1,
		FootnoteContinuationNotice = 2,
		EndnoteSeparator = 3,
		EndnoteContinuation = 4,
		EndnoteContinuationNotice = 5
	}
}
