/*
 * Holds the tab stops for one paragraph and measures how far a run must advance to reach the next
 * tab. BuildTabs fills a target instance from the paragraph style's tabs and then applies the
 * paragraph's own tabs on top. ResolveTabOffset sorts the stops, picks the next stop after a
 * position and otherwise falls back to evenly spaced default stops. CurrentTab is set by
 * ResolveTabOffset, and CurrentLeader and CurrentJustification read it afterward, so they reflect
 * the most recent resolution.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using ChildrenLayoutDirection = Spire.Layouting.ChildrenLayoutDirection;
using TabJustification = Spire.Layouting.TabJustification;
using TabLeader = Spire.Layouting.TabLeader;

/// <summary>
/// Child layout that keeps the tab stops of the paragraph being laid out.
/// </summary>
internal class PageCache : ChildrenLayout, IDisposable
{
	/// <summary>
	/// Width that ResolveTabOffset uses as the spacing between default stops when no explicit stop
	/// applies.
	/// </summary>
	protected double BaseContentWidth;
	/// <summary>
	/// Origin subtracted from the position before default stops are computed, so default stops
	/// count from this offset rather than from zero.
	/// </summary>
	protected double BaseTabOffset;
	private float spacing;

	/// <summary>
	/// Resolved stops in points; ResolveTabOffset sorts this list in place by position.
	/// </summary>
	internal List<TabStop> TabStops = new List<TabStop>();
	/// <summary>
	/// The source Tab objects that BuildTabs took from the style and paragraph, kept alongside the
	/// resolved stops.
	/// </summary>
	internal List<Tab> DocumentTabs = new List<Tab>();
	/// <summary>
	/// Stop chosen by the last ResolveTabOffset call; reset to a left-aligned, leaderless stop at 0
	/// when a default stop is used.
	/// </summary>
	internal TabStop CurrentTab = new TabStop();

	public PageCache(ChildrenLayoutDirection direction) : base(direction)
	{
	}

	public double ContentWidth
	{
		get { return BaseContentWidth; }
	}

	internal List<TabStop> TabStopList
	{
		get { return TabStops; }
	}

	internal List<Tab> DocumentTabList
	{
		get { return DocumentTabs; }
	}

	internal double TabOffset
	{
		get { return BaseTabOffset; }
		set { BaseTabOffset = value; }
	}

	internal float Spacing
	{
		get { return spacing; }
		set { spacing = value; }
	}

	public TabLeader CurrentLeader
	{
		get { return CurrentTab.Leader; }
	}

	public TabJustification CurrentJustification
	{
		get { return CurrentTab.Justification; }
	}

	/// <summary>
	/// A list becomes null here only when it held items; an empty list is left in place.
	/// </summary>
	public void Dispose()
	{
		if (TabStops != null && TabStops.Count > 0)
		{
			TabStops.Clear();
			TabStops = null;
		}
		if (DocumentTabs != null && DocumentTabs.Count > 0)
		{
			DocumentTabs.Clear();
			DocumentTabs = null;
		}
	}

	/// <summary>
	/// Returns the distance from the given position to the next tab position.
	/// </summary>
	public double ResolveTabOffset(double position, Paragraph paragraph = null)
	{
		// Result starts equal to position, and still being equal afterwards means no explicit stop
		// applied.
		double result = position;
		bool found = false;
		SortTabStops();

		if (TabStops.Count > 0)
		{
			// Walks from the highest stop down to the last stop at or before position.
			for (int index = TabStops.Count - 1; index > -1; index--)
			{
				if (TabStops[index].Position > position)
				{
					continue;
				}
				if (index > 0 && TabStops[index - 1].Position > position)
				{
					continue;
				}
				// The target is the stop after the one found; a bar tab there, or no next stop at
				// all, leaves result unchanged. Example: stops 72 and 144 with position 80 find
				// 72, target 144 and return 64.
				if (index != TabStops.Count - 1)
				{
					TabStop next = TabStops[index + 1];
					if (next.Justification == TabJustification.Bar)
					{
						result = position;
					}
					else
					{
						result = next.Position;
						CurrentTab = next;
					}
				}
				found = true;
				break;
			}

			// No stop lies at or before position, so the first stop is the target unless it is a
			// bar tab.
			if (!found && TabStops[0].Justification != TabJustification.Bar)
			{
				result = TabStops[0].Position;
				CurrentTab = TabStops[0];
			}
		}

		// Default stops: periods counts whole ContentWidth intervals already passed, and the next
		// multiple is the result. Example: ContentWidth 36, TabOffset 0, position 50 gives periods
		// 1, result 72 and a return of 22.
		if (result == position)
		{
			CurrentTab = new TabStop();
			float shift = 0f;
			position -= BaseTabOffset;

			if (ContentWidth > 0d)
			{
				double width = Math.Round(ContentWidth, 2);
				double rounded = Math.Round(position, 2);
				double periods = (rounded - rounded % width) / width;
				// A negative position ends with periods 0 or below, so the result becomes 0 and
				// the return is the distance up to 0; for example, -50 gives periods -1.
				if (periods > 0d || (periods == 0d && position >= 0d))
				{
					result = (periods + 1d) * ContentWidth;
				}
				else
				{
					result = 0d;
				}
			}

			// With a single explicit stop, the shift is its distance beyond the larger of
			// TabOffset and ContentWidth; position moves only when the shift is positive and
			// ContentWidth rounds above 36.
			if (TabStops.Count == 1)
			{
				float first = Math.Abs(TabStops[0].Position);
				double distance = TabOffset > ContentWidth ? first - TabOffset : first - ContentWidth;
				shift = (float)distance;
				if (shift > 0f && Math.Round(ContentWidth) > 36d)
				{
					position += shift;
				}
			}
		}

		// A distance under 1 point counts as already being at a stop, so a full ContentWidth is
		// returned instead of a near-zero advance.
		if (Math.Abs(result - position) < 1d)
		{
			return ContentWidth;
		}
		return result - position;
	}

	/// <summary>
	/// Orders stops ascending by position in place by swapping pairs.
	/// </summary>
	internal void SortTabStops()
	{
		for (int i = 0; i < TabStops.Count - 1; i++)
		{
			for (int j = i + 1; j < TabStops.Count; j++)
			{
				if (TabStops[i].Position > TabStops[j].Position)
				{
					TabStop swap = TabStops[i];
					TabStops[i] = TabStops[j];
					TabStops[j] = swap;
				}
			}
		}
	}

	public void AddTab(float position, TabJustification justification, TabLeader leader)
	{
		TabStops.Add(new TabStop(position, justification, leader));
	}

	/// <summary>
	/// Fills the target with the tab stops of the paragraph style and the paragraph itself.
	/// </summary>
	internal void BuildTabs(Paragraph paragraph, float offset, PageCache target)
	{
		// DeletePosition values are in twips, at 20 per point, and are converted to the points
		// used by stops.
		float twipsPerPoint = 20f;
		// Both target lists are emptied first, so calling this again rebuilds them rather than
		// appending.
		target.DocumentTabList.Clear();
		target.TabStops.Clear();

		ParagraphFormat format = paragraph.Format;
		IParagraphStyle style = paragraph.GetStyle();
		if (style == null)
		{
			style = paragraph.Document.Styles.FindByName(BookmarkStart.b("", 3), StyleType.ParagraphStyle) as IParagraphStyle;
			if (style == null)
			{
				style = (ParagraphStyle)Style.CreateBuiltinStyle(BuiltinStyle.Normal, paragraph.Document);
			}
		}
		// When the style defines tabs, the first pass reads them; otherwise it reads the
		// paragraph's own tabs, which the second pass then matches by position and rewrites in
		// place.
		if (style.ParagraphFormat.Tabs.Count > 0)
		{
			format = paragraph.GetStyle().ParagraphFormat;
		}

		int styleTabCount = format.Tabs.Count;
		for (int i = 0; i < styleTabCount; i++)
		{
			Tab tab = format.Tabs[i];
			// A tab with Position 0 and a nonzero DeletePosition only clears a stop, so it creates
			// no stop here, yet every tab is still recorded in DocumentTabList.
			if (tab.Position != 0f || tab.DeletePosition == 0f)
			{
				target.AddTab((tab.Position != 0f ? tab.Position : tab.DeletePosition / twipsPerPoint) + offset, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
			}
			target.DocumentTabList.Add(tab);
		}

		format = paragraph.Format;
		int tabCount = format.Tabs.Count;
		for (int i = 0; i < tabCount; i++)
		{
			Tab tab = format.Tabs[i];
			bool samePosition = false;
			bool deleted = false;
			int matchIndex = 0;
			double deletedAt = (float)(tab.DeletePosition / twipsPerPoint) + offset;
			double at = tab.Position + offset;

			// Positions are compared after truncating to whole points, so 72.4 and 72.9 match one
			// stop. A clear-only tab matches by its DeletePosition, for example 1440 twips as 72
			// points plus offset.
			for (int j = 0; j < target.TabStops.Count; j++)
			{
				double existing = Math.Truncate((double)target.TabStops[j].Position);
				if (existing == Math.Truncate(at))
				{
					samePosition = true;
					matchIndex = j;
					break;
				}
				if (existing == Math.Truncate(deletedAt) && tab.DeletePosition != 0f && tab.Position == 0f)
				{
					deleted = true;
					matchIndex = j;
					break;
				}
			}

			float stopPosition = (tab.Position != 0f ? tab.Position : tab.DeletePosition / twipsPerPoint) + offset;
			// New stops are appended, cleared stops removed and matching stops overwritten; only
			// appended tabs go into DocumentTabList.
			if ((tab.Position != 0f || tab.DeletePosition == 0f) && !deleted && !samePosition)
			{
				target.AddTab(stopPosition, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
				target.DocumentTabList.Add(tab);
			}
			else if (deleted)
			{
				target.TabStops.RemoveAt(matchIndex);
			}
			else if (samePosition)
			{
				target.TabStops[matchIndex].Justification = (TabJustification)tab.Justification;
				target.TabStops[matchIndex].Position = stopPosition;
				target.TabStops[matchIndex].Leader = (TabLeader)tab.TabLeader;
			}
		}
	}

	/// <summary>
	/// A single resolved tab stop.
	/// </summary>
	internal class TabStop
	{
		private TabJustification justification;
		private TabLeader leader;
		private float position;

		/// <summary>
		/// Empty CurrentTab value: position 0, left-aligned, no leader.
		/// </summary>
		internal TabStop() : this(0f, TabJustification.Left, TabLeader.NoLeader)
		{
		}

		internal TabStop(float position, TabJustification justification, TabLeader leader)
		{
			this.position = position;
			this.justification = justification;
			this.leader = leader;
		}

		public TabJustification Justification
		{
			get { return justification; }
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
			get { return leader; }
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
			get { return position; }
			set
			{
				if (value != position)
				{
					position = value;
				}
			}
		}
	}
}
