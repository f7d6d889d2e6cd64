/*
 * Holds a line's tab stops and works out how far a given position must advance to reach the next
 * stop, falling back to default stops spaced Width apart. LoadParagraphTabs fills a target
 * context: it first takes the style's tabs, or the paragraph's own tabs when the style has none,
 * and then merges the paragraph's tabs, which add, override or delete stops. ComputeTabPositionAt
 * sorts the stops first and records the chosen stop in CurrentTab, which Leader and Justification
 * read. Dispose can release the lists, so the context must not be used afterwards.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class TabLayoutContext : LayoutContainer2, IDisposable
{
	/// <summary>
	/// BaseWidth is used as the default tab interval. CurrentOffset is subtracted from a position
	/// before the default stops are computed.
	/// </summary>
	protected double BaseWidth, CurrentOffset;

	public double Width
	{
		get
		{
			return BaseWidth;
		}
	}

	internal List<TabStop> TabStopList = new List<TabStop>();

	internal List<TabStop> TabStops
	{
		get
		{
			return TabStopList;
		}
	}

	internal List<WelriTec.Tab> TabCollection = new List<WelriTec.Tab>();

	internal List<WelriTec.Tab> Tabs
	{
		get
		{
			return TabCollection;
		}
	}

	internal double Offset
	{
		get
		{
			return CurrentOffset;
		}
		set
		{
			CurrentOffset = value;
		}
	}

	/// <summary>
	/// Holds the stop chosen by the last ComputeTabPositionAt call, or a fresh left tab at 0 when
	/// default spacing was used.
	/// </summary>
	internal TabStop CurrentTab = new TabStop();
	private float tabSpacing;

	internal float TabSpacing
	{
		get
		{
			return tabSpacing;
		}
		set
		{
			tabSpacing = value;
		}
	}

	public WelriTec.Documents.TabLeader Leader
	{
		get
		{
			return CurrentTab.Leader;
		}
	}

	public WelriTec.Documents.TabJustification Justification
	{
		get
		{
			return CurrentTab.Justification;
		}
	}

	public TabLayoutContext(Spire.Layouting.ChildrenLayoutDirection direction) : base(direction)
	{
	}

	/// <summary>
	/// An empty list is kept; a non-empty one is cleared and set to null.
	/// </summary>
	public void Dispose()
	{
		if (TabStopList.Count > 0)
		{
			TabStopList.Clear();
			TabStopList = null;
		}

		if (TabCollection.Count > 0)
		{
			TabCollection.Clear();
			TabCollection = null;
		}
	}

	public double ComputeTabPosition(double position, Paragraph paragraph = null)
	{
		return ComputeTabPositionAt(position, 0f, paragraph);
	}

	/// <summary>
	/// Returns a distance, not a position. It finds the last stop at or before position and takes
	/// the stop after it. For example, with stops 36 and 72 and position 50, it picks 72 and
	/// returns 22. A following bar stop, or no stop after the match, leaves result equal to
	/// position, so the default spacing is used.
	/// </summary>
	public double ComputeTabPositionAt(double position, float startOffset, Paragraph paragraph = null)
	{
		double result = position;
		bool found = false;
		SortTabs();

		if (TabStopList.Count > 0)
		{
			int index = TabStopList.Count - 1;
			while (index > -1)
			{
				if (TabStopList[index].Position > position || (index > 0 && TabStopList[index - 1].Position > position))
				{
					index--;
					continue;
				}

				if (index != TabStopList.Count - 1)
				{
					TabStop next = TabStopList[index + 1];
					if (next.Justification == WelriTec.Documents.TabJustification.Bar)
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

			// When every stop lies beyond position, the first stop is used unless it is a bar tab.
			if (!found && TabStopList[0].Justification != WelriTec.Documents.TabJustification.Bar)
			{
				result = TabStopList[0].Position;
				CurrentTab = TabStopList[0];
			}
		}

		// Default spacing: count is the number of whole Width intervals already passed, and the
		// next multiple is taken. With Width 36 and position 50, count is 1 and result is 72, so
		// 22 is returned. A negative position gives 0.
		if (result == position)
		{
			CurrentTab = new TabStop();
			float indentShift = 0f;
			position -= CurrentOffset + startOffset;

			if (Width > 0d)
			{
				double roundedPosition = Math.Round(position, 2);
				double roundedWidth = Math.Round(Width, 2);
				double count = (roundedPosition - roundedPosition % roundedWidth) / roundedWidth;

				if (count > 0d || (count == 0d && position >= 0d))
				{
					result = (count + 1d) * Width;
				}
				else
				{
					result = 0d;
				}
			}

			// With exactly one stop, if that stop lies more than Width (or Offset, if larger)
			// beyond them and Width rounds above 36, position moves forward by the excess, which
			// shortens the returned distance.
			if (TabStopList.Count == 1)
			{
				float firstPosition = Math.Abs(TabStopList[0].Position);
				double shift = Offset > Width ? firstPosition - Offset : firstPosition - Width;
				indentShift = (float)shift;

				if (indentShift > 0f && Math.Round(Width) > 36d)
				{
					position += indentShift;
				}
			}
		}

		// If the chosen stop coincides with position to two decimals, a full Width is returned
		// instead of a zero advance.
		if (Math.Round(result, 2) != Math.Round(position, 2))
		{
			return result - position;
		}

		return Width;
	}

	/// <summary>
	/// In-place exchange sort, ascending by Position, quadratic in the number of stops.
	/// </summary>
	internal void SortTabs()
	{
		for (int i = 0; i < TabStopList.Count - 1; i++)
		{
			for (int j = i + 1; j < TabStopList.Count; j++)
			{
				if (TabStopList[i].Position > TabStopList[j].Position)
				{
					TabStop swap = TabStopList[i];
					TabStopList[i] = TabStopList[j];
					TabStopList[j] = swap;
				}
			}
		}
	}

	/// <summary>
	/// A stop counts as a duplicate only if its position matches to two decimals and its
	/// justification and leader are equal. A differing justification at the same position adds a
	/// second stop.
	/// </summary>
	public void AddTab(float position, WelriTec.Documents.TabJustification justification, WelriTec.Documents.TabLeader leader)
	{
		TabStop tab = new TabStop(position, justification, leader);

		if (!ContainsTab(tab))
		{
			TabStopList.Add(tab);
		}
	}

	/// <summary>
	/// Removes every stop whose position is exactly equal; walking backward keeps the remaining
	/// indices valid.
	/// </summary>
	internal void RemoveTab(float position)
	{
		for (int i = TabStopList.Count - 1; i >= 0; i--)
		{
			if (TabStopList[i].Position == position)
			{
				TabStopList.Remove(TabStopList[i]);
			}
		}
	}

	private bool ContainsTab(TabStop tab)
	{
		foreach (TabStop existing in TabStopList)
		{
			if (Math.Round(existing.Position, 2) == Math.Round(tab.Position, 2)
				&& existing.Justification == tab.Justification
				&& existing.Leader == tab.Leader)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Clears target, then adds a hanging-indent stop at offset plus LeftIndent when the first line
	/// indent is negative, unless the NoTabForInd compatibility option is set.
	/// </summary>
	internal void LoadParagraphTabs(Paragraph paragraph, float offset, TabLayoutContext target)
	{
		// DeletePosition is divided by this to give points, while Position is used as given.
		float twipsPerPoint = 20f;

		target.Tabs.Clear();
		target.TabStopList.Clear();

		ParagraphFormat format = paragraph.Format;
		bool noTabForIndent = paragraph.Document.Settings.ᜃ().ᜁ(CompatibilityOptions.NoTabForInd);

		if (!noTabForIndent && format.FirstLineIndent < 0f)
		{
			target.AddTab(offset + format.LeftIndent, WelriTec.Documents.TabJustification.Left, WelriTec.Documents.TabLeader.NoLeader);
		}

		// With no paragraph style, a named style is looked up, and a newly created built-in Normal
		// style is the last fallback.
		IParagraphStyle style = paragraph.GetStyle();
		if (style == null)
		{
			style = paragraph.Document.Styles.FindByName(BookmarkStart.b("", 17), StyleType.ParagraphStyle) as IParagraphStyle;
			if (style == null)
			{
				style = (ParagraphStyle)WelriTec.Documents.Style.CreateBuiltinStyle(BuiltinStyle.Normal, paragraph.Document);
			}
		}

		if (style.ParagraphFormat.Tabs.Count > 0)
		{
			format = style.ParagraphFormat;
		}

		int styleTabCount = format.Tabs.Count;
		for (int i = 0; i < styleTabCount; i++)
		{
			WelriTec.Tab tab = format.Tabs[i];

			// A tab with Position 0 and a nonzero DeletePosition only marks a deletion, so it adds
			// no stop but is still recorded in Tabs.
			if (tab.Position != 0f || tab.DeletePosition == 0f)
			{
				target.AddTab((tab.Position != 0f ? tab.Position : tab.DeletePosition / twipsPerPoint) + offset, (WelriTec.Documents.TabJustification)tab.Justification, (WelriTec.Documents.TabLeader)tab.TabLeader);
			}

			target.Tabs.Add(tab);
		}

		format = paragraph.Format;
		int paragraphTabCount = format.Tabs.Count;
		for (int i = 0; i < paragraphTabCount; i++)
		{
			WelriTec.Tab tab = format.Tabs[i];
			bool positionMatched = false;
			bool deletionMatched = false;
			int matchIndex = 0;
			double deletedPosition = tab.DeletePosition / twipsPerPoint + offset;
			double tabPosition = tab.Position + offset;

			// Positions are compared truncated to whole units, and the first matching index wins.
			// At each index a position match is checked before a deletion match.
			for (int j = 0; j < target.TabStopList.Count; j++)
			{
				double existingPosition = Math.Truncate(target.TabStopList[j].Position);

				if (existingPosition == Math.Truncate(tabPosition))
				{
					positionMatched = true;
					matchIndex = j;
					break;
				}

				if (existingPosition == Math.Truncate(deletedPosition) && tab.DeletePosition != 0f && tab.Position == 0f)
				{
					deletionMatched = true;
					matchIndex = j;
					break;
				}
			}

			float newPosition = (tab.Position != 0f ? tab.Position : tab.DeletePosition / twipsPerPoint) + offset;

			// Unmatched tabs add a stop. For example, a style stop at 36 (offset 0) is removed by
			// a paragraph tab with Position 0 and DeletePosition 720, since 720 / 20 = 36. A
			// position match overwrites the existing stop in place. In both matched cases Tabs is
			// left unchanged.
			if ((tab.Position != 0f || tab.DeletePosition == 0f) && !deletionMatched && !positionMatched)
			{
				target.AddTab(newPosition, (WelriTec.Documents.TabJustification)tab.Justification, (WelriTec.Documents.TabLeader)tab.TabLeader);
				target.Tabs.Add(tab);
			}
			else if (deletionMatched)
			{
				target.TabStopList.RemoveAt(matchIndex);
			}
			else if (positionMatched)
			{
				TabStop existingTab = target.TabStopList[matchIndex];
				existingTab.Justification = (WelriTec.Documents.TabJustification)tab.Justification;
				existingTab.Position = newPosition;
				existingTab.Leader = (WelriTec.Documents.TabLeader)tab.TabLeader;
			}
		}
	}

	/// <summary>
	/// Mutable stop whose setters assign only on change, which gives the same result as plain
	/// assignment. The parameterless constructor gives a left tab at 0 with no leader.
	/// </summary>
	internal class TabStop
	{
		private WelriTec.Documents.TabJustification justification;

		public WelriTec.Documents.TabJustification Justification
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

		private WelriTec.Documents.TabLeader leader;

		public WelriTec.Documents.TabLeader Leader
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

		private float position;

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

		internal TabStop() : this(0f, WelriTec.Documents.TabJustification.Left, WelriTec.Documents.TabLeader.NoLeader)
		{
		}

		internal TabStop(float position, WelriTec.Documents.TabJustification justification, WelriTec.Documents.TabLeader leader)
		{
			this.position = position;
			this.justification = justification;
			this.leader = leader;
		}
	}
}
