/*
 * Builds a horizontal tab-stop layout from the last section's default tab width plus the tabs of a
 * list level and of a paragraph, where an entry either adds a stop or removes one.
 */
using System.Collections.Generic;

using WelriTec.Documents;

internal class MergeTabs : TabStopLayout
{
	internal List<float> DeletedTabPositions = new List<float>();

	public MergeTabs(Paragraph A_0, ListLevel A_1)
		: base(Spire.Layouting.ChildrenLayoutDirection.Horizontal)
	{
		baseWidth = A_0.Document.LastSection.PageSetup.DefaultTabWidth;
		// List-level tabs go in first so the paragraph's entries, applied after, can remove or
		// override them.
		AddTabs(A_1.ParagraphFormat.Tabs);
		AddTabs(A_0.Format.Tabs);
	}

	internal void AddTabs(WelriTec.Collections.TabCollection A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		int num = 0;
		int count = A_0.Count;
		while (true)
		{
			if (num >= count)
			{
				return;
			}
			WelriTec.Tab tab = A_0[num];
			// A nonzero DeletePosition marks a removal entry; it is divided by 20 before removal,
			// while added stops use Position unchanged.
			if (tab.DeletePosition != 0f)
			{
				RemoveStop(tab.DeletePosition / 20f);
			}
			else
			{
				AddStop(tab.Position, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
			}
			num++;
		}
	}
}
