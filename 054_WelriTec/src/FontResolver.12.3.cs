/*
 * Reports true only when the name matches one fixed name and the shared current paragraph exists
 * with empty text and no items.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Reporting;

internal partial class FontResolver : PageLayouter, IDisposable
{
	internal Paragraph CurrentParagraph;

	internal bool IsBookmarkedEmpty(string name)
	{
		int num = 14;
		// Other names return false before the paragraph is read.
		if (name != BookmarkStart.b("\u0322", num))
		{
			return false;
		}
		if (CurrentParagraph == null)
		{
			return false;
		}
		if (CurrentParagraph.Text != "")
		{
			return false;
		}
		if (CurrentParagraph.Items.Count != 0)
		{
			return false;
		}
		return true;
	}
}
