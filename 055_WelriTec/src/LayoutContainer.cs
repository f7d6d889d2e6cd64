/*
 * Keeps a list of tab stops for a layout container and computes how far a tab at a given position
 * advances. ApplyParagraphTabs fills the stops from a paragraph's style and its own tabs, AddTab
 * and RemoveTab edit them, and MeasureTabPosition sorts them and picks the next stop after the
 * position or falls back to default stops spaced Width apart. The chosen stop is left in
 * CurrentTab, which Leader and Justification expose, so those properties reflect the most recent
 * MeasureTabPosition call.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;

internal class LayoutContainer : ChildContainer, IDisposable
{
	protected double TotalWidth;

	protected double IndentAmount;

	private float firstLineOffset;

	internal List<TabStop> TabStopItems = new List<TabStop>();

	internal List<Tab> TabList = new List<Tab>();

	/// <summary>
	/// Reset to a default TabStop whenever MeasureTabPosition falls back to default spacing.
	/// </summary>
	internal TabStop CurrentTab = new TabStop();

	public double Width
	{
		get
		{
			return TotalWidth;
		}
	}

	internal List<TabStop> TabStops
	{
		get
		{
			return TabStopItems;
		}
	}

	internal List<Tab> Tabs
	{
		get
		{
			return TabList;
		}
	}

	internal double Indent
	{
		get
		{
			return IndentAmount;
		}
		set
		{
			IndentAmount = value;
		}
	}

	internal float FirstLineOffset
	{
		get
		{
			return firstLineOffset;
		}
		set
		{
			firstLineOffset = value;
		}
	}

	public TabLeader Leader
	{
		get
		{
			return CurrentTab.Leader;
		}
	}

	public TabJustification Justification
	{
		get
		{
			return CurrentTab.Justification;
		}
	}

	public LayoutContainer(ChildrenLayoutDirection direction)
		: base(direction)
	{
	}

	/// <summary>
	/// Each list is cleared and set to null only when it held items, so afterward TabStops or Tabs
	/// may return null while an empty list is left in place.
	/// </summary>
	public void Dispose()
	{
		if (TabStopItems.Count > 0)
		{
			TabStopItems.Clear();
			TabStopItems = null;
		}
		if (TabList.Count > 0)
		{
			TabList.Clear();
			TabList = null;
		}
	}

	/// <summary>
	/// Returns the distance from position to the next tab target. Example with stops 72 and 144 and
	/// position 100: the backward scan stops at index 0, the next stop 144 becomes the target and
	/// 44 is returned; a Bar stop in that place is never used as a target.
	/// </summary>
	public double MeasureTabPosition(double position, Paragraph paragraph = null)
	{
		double num = position;
		bool flag = false;
		SortTabStops();
		if (TabStopItems.Count > 0)
		{
			int index = TabStopItems.Count - 1;
			// Scans from the end for the last stop at or before position; if every stop lies after
			// it, flag stays false.
			while (index > -1)
			{
				if (TabStopItems[index].Position > position || (index > 0 && TabStopItems[index - 1].Position > position))
				{
					index--;
					continue;
				}
				// When that stop is the last one there is no following stop, so num keeps position
				// and the default spacing below applies.
				if (index != TabStopItems.Count - 1)
				{
					if (TabStopItems[index + 1].Justification == TabJustification.Bar)
					{
						num = position;
					}
					else
					{
						num = TabStopItems[index + 1].Position;
						CurrentTab = TabStopItems[index + 1];
					}
				}
				flag = true;
				break;
			}
			// Position lies before all stops, so the first stop is the target unless it is a bar.
			if (!flag && TabStopItems[0].Justification != TabJustification.Bar)
			{
				num = TabStopItems[0].Position;
				CurrentTab = TabStopItems[0];
			}
		}
		// No stop chosen: step to the next multiple of Width counted from the indent. With Width
		// 36, indent 0 and position 50, 50 % 36 is 14, num2 is (50 - 14) / 36 = 1, num is 72 and
		// 22 is returned; for position -10, num2 is 0 with a negative position, so num is 0 and 10
		// is returned.
		if (num == position)
		{
			CurrentTab = new TabStop();
			position -= IndentAmount;
			if (Width > 0.0)
			{
				double num2 = (Math.Round(position, 2) - Math.Round(position, 2) % Math.Round(Width, 2)) / Math.Round(Width, 2);
				if (num2 > 0.0 || (num2 == 0.0 && position >= 0.0))
				{
					num = (num2 + 1.0) * Width;
				}
				else
				{
					num = 0.0;
				}
			}
			// With exactly one stop, its distance past the larger of Indent and Width is added to
			// position when Width rounds above 36, which shrinks the result.
			if (TabStopItems.Count == 1)
			{
				float firstPosition = Math.Abs(TabStopItems[0].Position);
				float offset = (float)((Indent > Width) ? (firstPosition - Indent) : (firstPosition - Width));
				if (offset > 0f && Math.Round(Width) > 36.0)
				{
					position += offset;
				}
			}
		}
		// A zero advance, judged after rounding to two decimals, is replaced by a full Width.
		if (Math.Round(num, 2) == Math.Round(position, 2))
		{
			return Width;
		}
		return num - position;
	}

	/// <summary>
	/// Ascending exchange sort by Position in place; MeasureTabPosition relies on this order for
	/// its backward scan.
	/// </summary>
	internal void SortTabStops()
	{
		for (int i = 0; i < TabStopItems.Count - 1; i++)
		{
			for (int j = i + 1; j < TabStopItems.Count; j++)
			{
				if (TabStopItems[i].Position > TabStopItems[j].Position)
				{
					TabStop tabStop = TabStopItems[i];
					TabStopItems[i] = TabStopItems[j];
					TabStopItems[j] = tabStop;
				}
			}
		}
	}

	public void AddTab(float position, TabJustification justification, TabLeader leader)
	{
		TabStop tabStop = new TabStop(position, justification, leader);
		if (!ContainsTab(tabStop))
		{
			TabStopItems.Add(tabStop);
		}
	}

	/// <summary>
	/// Removes every stop whose position is exactly equal, walking backward so removals do not skip
	/// items.
	/// </summary>
	internal void RemoveTab(float position)
	{
		for (int i = TabStopItems.Count - 1; i >= 0; i--)
		{
			if (TabStopItems[i].Position == position)
			{
				TabStopItems.Remove(TabStopItems[i]);
			}
		}
	}

	/// <summary>
	/// Positions compare after rounding to two decimals, and justification and leader must also
	/// match, so AddTab keeps two stops at one position if their alignment or leader differ.
	/// </summary>
	private bool ContainsTab(TabStop tabStop)
	{
		foreach (TabStop item in TabStopItems)
		{
			if (Math.Round((double)item.Position, 2) == Math.Round((double)tabStop.Position, 2) && item.Justification == tabStop.Justification && item.Leader == tabStop.Leader)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears and refills the lists of the container argument, which need not be this instance.
	/// </summary>
	internal void ApplyParagraphTabs(Paragraph paragraph, float offset, LayoutContainer container)
	{
		container.Tabs.Clear();
		container.TabStopItems.Clear();
		ParagraphFormat format = paragraph.Format;
		bool flag = paragraph.Document.Settings.Compatibility.GetOption(CompatibilityOptions.NoTabForInd);
		// Unless the NoTabForInd option is set, a hanging indent adds an implicit left stop at the
		// left indent.
		if (!flag && format.FirstLineIndent < 0f)
		{
			container.AddTab(offset + format.LeftIndent, TabJustification.Left, TabLeader.NoLeader);
		}
		IParagraphStyle paragraphStyle = paragraph.GetStyle();
		// Falls back to the document's Normal style, then to a newly created built-in Normal.
		if (paragraphStyle == null)
		{
			paragraphStyle = paragraph.Document.Styles.FindByName("Normal", StyleType.ParagraphStyle) as IParagraphStyle;
			if (paragraphStyle == null)
			{
				paragraphStyle = (ParagraphStyle)Style.CreateBuiltinStyle(BuiltinStyle.Normal, paragraph.Document);
			}
		}
		// Without style tabs, format stays the paragraph's own, so the first loop reads the
		// paragraph's tabs and the second loop then matches them against the stops just added.
		if (paragraphStyle.ParagraphFormat.Tabs.Count > 0)
		{
			format = paragraphStyle.ParagraphFormat;
		}
		int i = 0;
		for (int count = format.Tabs.Count; i < count; i++)
		{
			Tab tab = format.Tabs[i];
			// A tab with Position 0 and a nonzero DeletePosition becomes no stop here yet is still
			// recorded in Tabs; when Position is 0, DeletePosition divided by 20 is used.
			if (tab.Position != 0f || tab.DeletePosition == 0f)
			{
				container.AddTab(((tab.Position != 0f) ? tab.Position : (tab.DeletePosition / 20f)) + offset, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
			}
			container.Tabs.Add(tab);
		}
		format = paragraph.Format;
		int j = 0;
		for (int count2 = format.Tabs.Count; j < count2; j++)
		{
			Tab tab2 = format.Tabs[j];
			bool flag2 = false;
			bool flag3 = false;
			int num2 = 0;
			double num3 = tab2.DeletePosition / 20f + offset;
			double num4 = tab2.Position + offset;
			// Matches by truncated whole-number position: a matching stop is overridden, or, for a
			// tab carrying only a DeletePosition, the stop at that position is removed.
			for (int k = 0; k < container.TabStopItems.Count; k++)
			{
				if (Math.Truncate((double)container.TabStopItems[k].Position) == Math.Truncate(num4))
				{
					flag2 = true;
					num2 = k;
					break;
				}
				if (Math.Truncate((double)container.TabStopItems[k].Position) == Math.Truncate(num3) && tab2.DeletePosition != 0f && tab2.Position == 0f)
				{
					flag3 = true;
					num2 = k;
					break;
				}
			}
			if (flag3)
			{
				container.TabStopItems.RemoveAt(num2);
			}
			else if (flag2)
			{
				container.TabStopItems[num2].Justification = tab2.Justification;
				container.TabStopItems[num2].Position = ((tab2.Position != 0f) ? tab2.Position : (tab2.DeletePosition / 20f)) + offset;
				container.TabStopItems[num2].Leader = tab2.TabLeader;
			}
			else if (tab2.Position != 0f || tab2.DeletePosition == 0f)
			{
				container.AddTab(((tab2.Position != 0f) ? tab2.Position : (tab2.DeletePosition / 20f)) + offset, (TabJustification)tab2.Justification, (TabLeader)tab2.TabLeader);
				container.Tabs.Add(tab2);
			}
		}
	}

	/// <summary>
	/// Mutable stop record; the parameterless constructor gives a left-aligned stop with no leader
	/// at position 0, which MeasureTabPosition stores in CurrentTab when no stop is chosen.
	/// </summary>
	internal class TabStop
	{
		private TabJustification justification;

		private TabLeader leader;

		private float position;

		public TabJustification Justification
		{
			get
			{
				return justification;
			}
			set
			{
				if (value != justification)
				{
					justification = value;
				}
			}
		}

		public TabLeader Leader
		{
			get
			{
				return leader;
			}
			set
			{
				if (value != leader)
				{
					leader = value;
				}
			}
		}

		public float Position
		{
			get
			{
				return position;
			}
			set
			{
				if (value != position)
				{
					position = value;
				}
			}
		}

		internal TabStop()
			: this(0f, TabJustification.Left, TabLeader.NoLeader)
		{
		}

		internal TabStop(float position, TabJustification justification, TabLeader leader)
		{
			this.position = position;
			this.justification = justification;
			this.leader = leader;
		}
	}
}
