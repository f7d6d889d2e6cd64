/*
 * Computes how far layout must advance from a position to reach the next tab stop, using a list of
 * explicit stops and falling back to a fixed default interval. CopyParagraphTabs fills a layout's
 * stops from the paragraph's style and then applies the paragraph's own tabs on top.
 * AlignToNextTab sorts those stops, picks one and stores it as the current stop. The leader and
 * justification getters report that stop, so they reflect only the most recent alignment call.
 */
using System;
using System.Collections.Generic;
using Spire.Layouting;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Interface;
using TabJustification = Spire.Layouting.TabJustification;
using TabLeader = Spire.Layouting.TabLeader;

internal class TabStopLayout : ChildLayoutBase, IDisposable
{
	protected double tabInterval;
	/// <summary>
	/// Subtracted from the position before stepping by the default interval, so interval stops are
	/// counted from the indent rather than from zero.
	/// </summary>
	protected double indentOffset;
	private float baseSpacing;

	public double GetTabInterval()
	{
		return tabInterval;
	}

	internal List<TabStopEntry> GetTabStops()
	{
		return tabStops;
	}

	internal List<Tab> GetTabs()
	{
		return tabs;
	}

	internal double GetIndentOffset()
	{
		return indentOffset;
	}

	internal void SetIndentOffset(double value)
	{
		indentOffset = value;
	}

	internal float GetBaseSpacing()
	{
		return baseSpacing;
	}

	internal void SetBaseSpacing(float value)
	{
		baseSpacing = value;
	}

	public TabLeader GetCurrentLeader()
	{
		return currentStop.GetLeader();
	}

	public TabJustification GetCurrentJustification()
	{
		return currentStop.GetJustification();
	}

	/// <summary>
	/// Stops are not one-to-one with tabs: tabs also keeps deletion markers, and a paragraph tab
	/// that updates an existing stop is not appended.
	/// </summary>
	internal List<TabStopEntry> tabStops = new List<TabStopEntry>();
	internal List<Tab> tabs = new List<Tab>();
	/// <summary>
	/// A default entry (0, Left, NoLeader) stands for "no explicit stop chosen".
	/// </summary>
	internal TabStopEntry currentStop = new TabStopEntry();

	public TabStopLayout(ChildrenLayoutDirection direction)
		: base(direction)
	{

	}

	public void Dispose()
	{
		if (tabStops.Count > 0)
		{
			tabStops.Clear();
			tabStops = null;
		}
		if (tabs.Count > 0)
		{
			tabs.Clear();
			tabs = null;
		}
	}

	/// <summary>
	/// Returns a width, not a position. With a stop found, it returns the stop minus the position.
	/// </summary>
	public double AlignToNextTab(double position, Paragraph paragraph = null)
	{
		double target = position;
		bool found = false;
		SortTabStops();
		if (tabStops.Count > 0)
		{
			int index = tabStops.Count - 1;
			while (index > -1)
			{
				// Skips downward until index is the last stop at or before position; after
				// sorting, stops[index + 1] is then the first stop beyond it.
				if (tabStops[index].GetPosition() > position
					|| (index > 0 && tabStops[index - 1].GetPosition() > position))
				{
					index--;
					continue;
				}
				if (index != tabStops.Count - 1)
				{
					// A bar stop does not receive text, so it leaves target equal to position and
					// drops through to the interval fallback.
					if (tabStops[index + 1].GetJustification() == TabJustification.Bar)
					{
						target = position;
					}
					else
					{
						target = tabStops[index + 1].GetPosition();
						currentStop = tabStops[index + 1];
					}
				}
				found = true;
				break;
			}
			// Every stop lies beyond the position, so the first one is used unless it is a bar.
			if (!found && tabStops[0].GetJustification() != TabJustification.Bar)
			{
				target = tabStops[0].GetPosition();
				currentStop = tabStops[0];
			}
		}
		if (target == position)
		{
			currentStop = new TabStopEntry();
			position -= indentOffset;
			if (GetTabInterval() > 0.0)
			{
				// Whole intervals already passed, using 2-decimal values: position 50 and interval
				// 36 give (50 - 14) / 36 = 1, so target becomes 72 and the width 22. C# remainder
				// keeps the sign, so -50 gives -1 and a target of 0.
				double count = (Math.Round(position, 2) - Math.Round(position, 2) % Math.Round(GetTabInterval(), 2)) / Math.Round(GetTabInterval(), 2);
				if (count > 0.0 || (count == 0.0 && position >= 0.0))
				{
					target = (count + 1.0) * GetTabInterval();
				}
				else
				{
					target = 0.0;
				}
			}
			// With a single stop and a rounded interval above 36, the position moves forward by
			// the stop minus the larger of indent and interval. Stop 100 and interval 48 add 52,
			// which shrinks the returned width.
			if (tabStops.Count == 1)
			{
				float firstStop = Math.Abs(tabStops[0].GetPosition());
				double difference = GetIndentOffset() > GetTabInterval()
					? firstStop - GetIndentOffset()
					: firstStop - GetTabInterval();
				float shift = (float)difference;
				if (shift > 0f && Math.Round(GetTabInterval()) > 36.0)
				{
					position += shift;
				}
			}
		}
		// A gap under one point would make an almost invisible tab, so a full interval is used
		// instead.
		if (Math.Abs(target - position) < 1.0)
		{
			return GetTabInterval();
		}
		return target - position;
	}

	/// <summary>
	/// In-place exchange sort, ascending by position; entries with equal positions are never
	/// swapped.
	/// </summary>
	internal void SortTabStops()
	{
		for (int i = 0; i < tabStops.Count - 1; i++)
		{
			for (int j = i + 1; j < tabStops.Count; j++)
			{
				if (tabStops[i].GetPosition() > tabStops[j].GetPosition())
				{
					TabStopEntry temp = tabStops[i];
					tabStops[i] = tabStops[j];
					tabStops[j] = temp;
				}
			}
		}
	}

	public void AddTabStop(float position, TabJustification justification, TabLeader leader)
	{
		tabStops.Add(new TabStopEntry(position, justification, leader));
	}

	/// <summary>
	/// Rebuilds the given layout, not this one. If the resolved style has no tabs, the paragraph's
	/// tabs run through both passes, and the second pass matches and updates them in place.
	/// </summary>
	internal void CopyParagraphTabs(Paragraph paragraph, float offset, TabStopLayout layout)
	{
		float divisor = 20f;
		int styleNameKey = 8;
		layout.GetTabs().Clear();
		layout.tabStops.Clear();
		ParagraphFormat format = paragraph.Format;
		IParagraphStyle style = paragraph.GetStyle();
		if (style == null)
		{
			style = paragraph.Document.Styles.FindByName(Spire.CompoundFile.Doc.ClipboardData.b("", styleNameKey), StyleType.ParagraphStyle) as IParagraphStyle;
		}
		if (style == null)
		{
			style = (ParagraphStyle)Style.CreateBuiltinStyle(BuiltinStyle.Normal, paragraph.Document);
		}
		if (style.ParagraphFormat.Tabs.Count > 0)
		{
			format = style.ParagraphFormat;
		}

		int styleTabCount = format.Tabs.Count;
		for (int i = 0; i < styleTabCount; i++)
		{
			Tab tab = format.Tabs[i];
			// A tab with zero Position and nonzero DeletePosition is a clearing marker. It adds no
			// stop but is still recorded in tabs.
			if (tab.Position != 0f || tab.DeletePosition == 0f)
			{
				layout.AddTabStop((tab.Position != 0f ? tab.Position : tab.DeletePosition / divisor) + offset,
					(TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
			}
			layout.GetTabs().Add(tab);
		}

		format = paragraph.Format;
		int paragraphTabCount = format.Tabs.Count;
		for (int i = 0; i < paragraphTabCount; i++)
		{
			Tab tab = format.Tabs[i];
			bool matchesPosition = false;
			bool matchesDeleted = false;
			int matchIndex = 0;
			double deletedPosition = tab.DeletePosition / divisor + offset;
			double tabPosition = tab.Position + offset;
			for (int j = 0; j < layout.tabStops.Count; j++)
			{
				// Positions are compared after truncation, so a stop at 72.4 and a tab at 72.9
				// match. The entry is then moved to 72.9.
				double stopPosition = Math.Truncate((double)layout.tabStops[j].GetPosition());
				if (stopPosition == Math.Truncate(tabPosition))
				{
					matchesPosition = true;
					matchIndex = j;
					break;
				}
				if (stopPosition == Math.Truncate(deletedPosition) && tab.DeletePosition != 0f && tab.Position == 0f)
				{
					matchesDeleted = true;
					matchIndex = j;
					break;
				}
			}

			// A clearing marker that matches no existing stop is ignored.
			if ((tab.Position != 0f || tab.DeletePosition == 0f) && !matchesDeleted && !matchesPosition)
			{
				layout.AddTabStop((tab.Position != 0f ? tab.Position : tab.DeletePosition / divisor) + offset,
					(TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
				layout.GetTabs().Add(tab);
			}
			else if (matchesDeleted)
			{
				layout.tabStops.RemoveAt(matchIndex);
			}
			else if (matchesPosition)
			{
				TabStopEntry entry = layout.tabStops[matchIndex];
				entry.SetJustification((TabJustification)tab.Justification);
				entry.SetPosition((tab.Position != 0f ? tab.Position : tab.DeletePosition / divisor) + offset);
				entry.SetLeader((TabLeader)tab.TabLeader);
			}
		}
	}

	/// <summary>
	/// A mutable stop record that AlignToNextTab reads and that CopyParagraphTabs updates in place
	/// when positions match.
	/// </summary>
	internal class TabStopEntry
	{
		private TabJustification justification;
		private TabLeader leader;
		private float position;

		public TabJustification GetJustification()
		{
			return justification;
		}

		public void SetJustification(TabJustification value)
		{
			justification = value;
		}

		public TabLeader GetLeader()
		{
			return leader;
		}

		public void SetLeader(TabLeader value)
		{
			leader = value;
		}

		public float GetPosition()
		{
			return position;
		}

		public void SetPosition(float value)
		{
			position = value;
		}

		internal TabStopEntry()
			: this(0f, TabJustification.Left, TabLeader.NoLeader)
		{
		}

		internal TabStopEntry(float position, TabJustification justification, TabLeader leader)
		{
			this.position = position;
			this.justification = justification;
			this.leader = leader;
		}
	}
}
