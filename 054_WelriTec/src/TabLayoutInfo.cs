/*
 * Keeps the tab stops and tab objects that apply to a paragraph, and turns a horizontal position
 * into the distance to the next tab. ApplyParagraphTabs fills the given instance's lists from the
 * paragraph's style and then lays the paragraph's own tabs over them. ComputeTabPosition sorts the
 * stops and picks the first one past the position. Failing that, it falls back to multiples of the
 * total width counted from indent plus offset. The stop it picks is kept in currentTab, which
 * GetLeader and GetJustification read.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;
using System;
using System.Collections.Generic;
using TabJustification = WelriTec.Documents.TabJustification;
using TabLeader = WelriTec.Documents.TabLeader;

internal class TabLayoutInfo : LayoutElement, IDisposable
{
	internal class TabStop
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
			if (value != justification)
			{
				justification = value;
			}
		}

		public TabLeader GetLeader()
		{
			return leader;
		}

		public void SetLeader(TabLeader value)
		{
			if (value != leader)
			{
				leader = value;
			}
		}

		public float GetPosition()
		{
			return position;
		}

		public void SetPosition(float value)
		{
			if (value != position)
			{
				position = value;
			}
		}

		/// <summary>
		/// This is the default stop: position 0, left-aligned, no leader. ComputeTabPosition resets
		/// currentTab to one of these when it falls back to default intervals.
		/// </summary>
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

	protected double totalWidth;

	protected double indent;

	private float spacing;

	internal List<TabStop> tabStops = new List<TabStop>();

	internal List<Tab> tabs = new List<Tab>();

	internal TabStop currentTab = new TabStop();

	public double GetTotalWidth()
	{
		return totalWidth;
	}

	internal List<TabStop> GetTabStops()
	{
		return tabStops;
	}

	internal List<Tab> GetTabs()
	{
		return tabs;
	}

	internal double GetIndent()
	{
		return indent;
	}

	internal void SetIndent(double value)
	{
		indent = value;
	}

	internal float GetSpacing()
	{
		return spacing;
	}

	internal void SetSpacing(float value)
	{
		spacing = value;
	}

	public TabLeader GetLeader()
	{
		return currentTab.GetLeader();
	}

	public TabJustification GetJustification()
	{
		return currentTab.GetJustification();
	}

	public TabLayoutInfo(ChildrenLayoutDirection direction)
		: base(direction)
	{
	}

	/// <summary>
	/// Each list is cleared and set to null only when it holds items; empty lists are left as they
	/// are.
	/// </summary>
	public void Dispose()
	{
		if (tabs.Count > 0)
		{
			tabs.Clear();
			tabs = null;
		}
		if (tabStops.Count > 0)
		{
			tabStops.Clear();
			tabStops = null;
		}
	}

	public double ComputeTabPosition(double position, Paragraph paragraph = null)
	{
		return ComputeTabPosition(position, 0f, paragraph);
	}

	/// <summary>
	/// Returns a distance, not a position. Example: with stops at 72 and 144 and position 80, the
	/// scan ends at index 0, stop 144 is chosen and 64 is returned.
	/// </summary>
	public double ComputeTabPosition(double position, float offset, Paragraph paragraph = null)
	{
		double num = position;
		bool flag = false;
		SortTabStops();
		if (tabStops.Count > 0)
		{
			int num3 = tabStops.Count - 1;
			// The list is sorted ascending, so this ends at the last stop at or before position,
			// or at -1 when every stop lies beyond it; a stop exactly at position counts as
			// passed.
			while (num3 > -1 && (tabStops[num3].GetPosition() > position || (num3 > 0 && tabStops[num3 - 1].GetPosition() > position)))
			{
				num3--;
			}
			if (num3 > -1)
			{
				// When that stop is the last one, num stays equal to position and the
				// default-interval branch runs; a Bar stop ahead has the same effect.
				if (num3 != tabStops.Count - 1)
				{
					if (tabStops[num3 + 1].GetJustification() == TabJustification.Bar)
					{
						num = position;
					}
					else
					{
						num = tabStops[num3 + 1].GetPosition();
						currentTab = tabStops[num3 + 1];
					}
				}
				flag = true;
			}
			// Every stop lies beyond position, so the first one is used unless it is a bar.
			if (!flag && tabStops[0].GetJustification() != TabJustification.Bar)
			{
				num = tabStops[0].GetPosition();
				currentTab = tabStops[0];
			}
		}
		// Example: with total width 36, indent and offset 0 and position 50, the quotient is (50 -
		// 14) / 36 = 1, num becomes 72 and 22 is returned; a position of -10 gives num 0 and
		// returns 10.
		if (num == position)
		{
			currentTab = new TabStop();
			float num4 = 0f;
			position -= indent + offset;
			if (GetTotalWidth() > 0.0)
			{
				double num2 = (Math.Round(position, 2) - Math.Round(position, 2) % Math.Round(GetTotalWidth(), 2)) / Math.Round(GetTotalWidth(), 2);
				num = ((num2 > 0.0 || (num2 == 0.0 && position >= 0.0)) ? ((num2 + 1.0) * GetTotalWidth()) : 0.0);
			}
			// With exactly one stop, its distance beyond the larger of indent and total width is
			// added to position when the total width rounds above 36, which shortens the returned
			// distance.
			if (tabStops.Count == 1)
			{
				double p = Math.Abs(tabStops[0].GetPosition());
				num4 = (float)((GetIndent() > GetTotalWidth()) ? (p - GetIndent()) : (p - GetTotalWidth()));
				if (num4 > 0f && Math.Round(GetTotalWidth()) > 36.0)
				{
					position += (double)num4;
				}
			}
		}
		// A zero distance at two-decimal precision is replaced by a full total width, so a
		// position already on a tab boundary still advances.
		if (Math.Round(num, 2) != Math.Round(position, 2))
		{
			return num - position;
		}
		return GetTotalWidth();
	}

	/// <summary>
	/// Sorts in place, ascending by position; ComputeTabPosition calls this on every use because
	/// its scan depends on the order.
	/// </summary>
	internal void SortTabStops()
	{
		for (int i = 0; i < tabStops.Count - 1; i++)
		{
			for (int j = i + 1; j < tabStops.Count; j++)
			{
				if (tabStops[i].GetPosition() > tabStops[j].GetPosition())
				{
					TabStop value = tabStops[i];
					tabStops[i] = tabStops[j];
					tabStops[j] = value;
				}
			}
		}
	}

	public void AddTabStop(float position, TabJustification justification, TabLeader leader)
	{
		TabStop item = new TabStop(position, justification, leader);
		if (!ContainsTabStop(item))
		{
			tabStops.Add(item);
		}
	}

	/// <summary>
	/// Walks backwards so a removal does not shift items not yet visited; positions are compared
	/// exactly, without the rounding ContainsTabStop uses.
	/// </summary>
	internal void RemoveTabStop(float position)
	{
		for (int num = tabStops.Count - 1; num >= 0; num--)
		{
			if (tabStops[num].GetPosition() == position)
			{
				tabStops.Remove(tabStops[num]);
			}
		}
	}

	/// <summary>
	/// A stop counts as present only when its position rounded to two decimals, its leader and its
	/// justification all match, so a stop at the same place with another alignment is still added.
	/// </summary>
	private bool ContainsTabStop(TabStop tabStop)
	{
		foreach (TabStop item in tabStops)
		{
			if (Math.Round(item.GetPosition(), 2) == Math.Round(tabStop.GetPosition(), 2) && item.GetLeader() == tabStop.GetLeader() && item.GetJustification() == tabStop.GetJustification())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Writes only into info's lists, which are cleared first. DeletePosition is divided by 20
	/// before use, Position is used as it is, and offset is added to each.
	/// </summary>
	internal void ApplyParagraphTabs(Paragraph paragraph, float offset, TabLayoutInfo info)
	{
		float num = 20f;
		info.GetTabs().Clear();
		info.tabStops.Clear();
		ParagraphFormat format = paragraph.Format;
		bool flag = paragraph.Document.Settings.ᜃ().ᜁ(CompatibilityOptions.NoTabForInd);
		// Unless the NoTabForInd check returns true, a negative first-line indent adds a left stop
		// at offset plus left indent.
		if (!flag && format.FirstLineIndent < 0f)
		{
			info.AddTabStop(offset + format.LeftIndent, TabJustification.Left, TabLeader.NoLeader);
		}
		IParagraphStyle paragraphStyle = paragraph.GetStyle();
		// Falls back to the document's Normal style found by name, then to a newly created
		// built-in Normal style.
		if (paragraphStyle == null)
		{
			paragraphStyle = (paragraph.Document.Styles.FindByName(BuiltinStyle.Normal.ToString(), StyleType.ParagraphStyle) as IParagraphStyle);
			if (paragraphStyle == null)
			{
				paragraphStyle = (ParagraphStyle)WelriTec.Documents.Style.CreateBuiltinStyle(BuiltinStyle.Normal, paragraph.Document);
			}
		}
		// If the style has no tabs, format stays the paragraph's own, so those tabs load here and
		// are matched again in the second loop, which rewrites them with the same values.
		if (paragraphStyle.ParagraphFormat.Tabs.Count > 0)
		{
			format = paragraphStyle.ParagraphFormat;
		}
		int num2 = 0;
		int count = format.Tabs.Count;
		while (num2 < count)
		{
			Tab tab = format.Tabs[num2];
			// A tab with only a DeletePosition gives no stop, yet it is still appended to the tab
			// list; a tab with both values 0 gives a stop at offset.
			if (tab.Position != 0f || tab.DeletePosition == 0f)
			{
				info.AddTabStop(((tab.Position != 0f) ? tab.Position : (tab.DeletePosition / num)) + offset, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
			}
			info.GetTabs().Add(tab);
			num2++;
		}
		// The paragraph's own tabs now override the stops loaded from the style.
		format = paragraph.Format;
		int num3 = 0;
		int count2 = format.Tabs.Count;
		while (num3 < count2)
		{
			Tab tab2 = format.Tabs[num3];
			bool flag2 = false;
			bool flag3 = false;
			int num4 = 0;
			float num5 = (float)(tab2.DeletePosition / num) + offset;
			float num6 = (float)tab2.Position + offset;
			int num7 = 0;
			while (num7 < info.tabStops.Count)
			{
				// Positions are matched by their whole part only. For example, a stop at 72.4 and
				// a paragraph tab at 72.9 with offset 0 match, and the stop moves to 72.9.
				if (Math.Truncate((double)info.tabStops[num7].GetPosition()) == Math.Truncate((double)num6))
				{
					flag2 = true;
					num4 = num7;
					break;
				}
				// A removal-only tab whose scaled DeletePosition matches a stop removes that stop.
				if (Math.Truncate((double)info.tabStops[num7].GetPosition()) == Math.Truncate((double)num5) && tab2.DeletePosition != 0f && tab2.Position == 0f)
				{
					flag3 = true;
					num4 = num7;
					break;
				}
				num7++;
			}
			// A removal-only tab with no match is dropped, and an unmatched ordinary tab becomes a
			// new stop and is appended to the tab list; an overwritten stop leaves the tab list
			// unchanged.
			if ((tab2.Position == 0f && tab2.DeletePosition != 0f) || flag3 || flag2)
			{
				if (flag3)
				{
					info.tabStops.RemoveAt(num4);
				}
				else if (flag2)
				{
					info.tabStops[num4].SetJustification((TabJustification)tab2.Justification);
					info.tabStops[num4].SetPosition(((tab2.Position != 0f) ? tab2.Position : (tab2.DeletePosition / num)) + offset);
					info.tabStops[num4].SetLeader((TabLeader)tab2.TabLeader);
				}
			}
			else
			{
				info.AddTabStop(((tab2.Position != 0f) ? tab2.Position : (tab2.DeletePosition / num)) + offset, (TabJustification)tab2.Justification, (TabLeader)tab2.TabLeader);
				info.GetTabs().Add(tab2);
			}
			num3++;
		}
	}
}
