/*
 * Keeps a paragraph's tab stops and works out how far a tab advances from a given horizontal
 * position. ApplyParagraphTabs fills a layout's stop list in three steps: an optional
 * hanging-indent stop, then the style's tabs, then the paragraph's own tabs, which can override or
 * clear earlier stops. FindAlignedPosition sorts the stops and targets the next stop past the
 * given width, or else the next multiple of BaseWidth. It also sets currentStop, which
 * CurrentLeader and CurrentJustification read, so those reflect the most recent call.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Keeps the tab stops of a paragraph and finds the position a tab moves to.
/// </summary>
internal class TabStopLayout : BlockSpacing, IDisposable
{
	#region prop
	/// <summary>
	/// Default tab interval used when no explicit stop applies; at zero or below, the
	/// multiple-of-interval step is skipped.
	/// </summary>
	protected double baseWidth;

	/// <summary>
	/// Subtracted from the width before the default-interval step, and compared with BaseWidth in
	/// the single-stop adjustment.
	/// </summary>
	protected double offset;

	private float margin;

	/// <summary>
	/// Gets the width of the default tab.
	/// </summary>
	/// <value>The width of the default tab.</value>
	public double BaseWidth
	{
		get
		{
			return baseWidth;
		}
	}

	internal List<TabStop> TabStops
	{
		get
		{
			return stops;
		}
	}

	internal List<Tab> SavedTabs
	{
		get
		{
			return savedTabs;
		}
	}

	internal double Offset
	{
		get
		{
			return offset;
		}
		set
		{
			offset = value;
		}
	}

	internal float Margin
	{
		get
		{
			return margin;
		}
		set
		{
			margin = value;
		}
	}

	public TabLeader CurrentLeader
	{
		get
		{
			return currentStop.Leader;
		}
	}

	public TabJustification CurrentJustification
	{
		get
		{
			return currentStop.Justification;
		}
	}

	internal List<TabStop> stops = new List<TabStop>();

	internal List<Tab> savedTabs = new List<Tab>();

	/// <summary>
	/// Replaced on each FindAlignedPosition call, with a fresh default stop when no explicit stop
	/// is used.
	/// </summary>
	internal TabStop currentStop = new TabStop();

	#endregion

	#region con /des
	/// <summary>
	/// Initializes a new instance of the <see cref="TabStopLayout"/> class.
	/// </summary>
	/// <param name="mode">The layout mode.</param>
	public TabStopLayout(LayoutMode2 mode)
		: 
		base(mode)
	{
	}
	/// <summary>
	/// Releases unmanaged and - optionally - managed resources
	/// </summary>
	public void Dispose()
	{
		if (stops.Count > 0)
		{
			stops.Clear();
			stops = null;
		}
		if (savedTabs.Count > 0)
		{
			savedTabs.Clear();
			savedTabs = null;
		}
	}
	#endregion

	/// <summary>
	/// Finds the distance from the given width to the next tab position.
	/// </summary>
	/// <param name="dTabWidth">Width of the tab.</param>
	/// <returns></returns>
	public double Align(double dTabWidth, Paragraph currentPara = null)
	{
		return FindAlignedPosition(dTabWidth, 0f, currentPara);
	}

	public double FindAlignedPosition(double dTabWidth, float fOffset, Paragraph currentPara = null)
	{
		double da = dTabWidth;
		bool bFound = false;
		// The backward scan below relies on ascending order, so stops[i - 1] <= stops[i] holds.
		SortStops();

		if (stops.Count > 0)
		{
			// Finds the highest stop at or before the width; the stop after it is the target. If
			// that stop is the last one, da stays equal to the width and the default path runs.
			// Example: stops 36 and 72, width 50, gives i = 0 and target 72, so the method returns
			// 22.
			int i = stops.Count - 1;
			while (i > -1)
			{
				if (stops[i].Position <= dTabWidth && (i <= 0 || stops[i - 1].Position <= dTabWidth))
				{
					if (i != stops.Count - 1)
					{
						if (stops[i + 1].Justification == TabJustification.Bar)
						{
							da = dTabWidth;
						}
						else
						{
							da = stops[i + 1].Position;
							currentStop = stops[i + 1];
						}
					}
					bFound = true;
					break;
				}
				i--;
			}

			// The width lies before every stop, so the first stop is the target unless it is a bar
			// tab.
			if (!bFound && stops[0].Justification != TabJustification.Bar)
			{
				da = stops[0].Position;
				currentStop = stops[0];
			}
		}

		// no specified tab applies, use the default tab width
		if (da == dTabWidth)
		{
			currentStop = new TabStop();
			float fExtra = 0f;
			dTabWidth -= offset + fOffset;

			if (BaseWidth > 0)
			{
				// Counts the whole intervals already passed, using values rounded to 2 decimals.
				// Example: BaseWidth 36 and width 50 give dCount 1, so da = 72 and the result is
				// 22. Width 72 gives dCount 2, so da = 108. Width -10 gives dCount 0 with a
				// negative width, so da = 0 and the result is 10.
				double dCount = (Math.Round(dTabWidth, 2) - Math.Round(dTabWidth, 2) % Math.Round(BaseWidth, 2)) / Math.Round(BaseWidth, 2);
				if (dCount > 0 || (dCount == 0 && dTabWidth >= 0))
				{
					da = (dCount + 1) * BaseWidth;
				}
				else
				{
					da = 0;
				}
			}

			// fExtra is added after da is fixed, so it shortens the returned distance. This only
			// happens with exactly one stop and a BaseWidth that rounds above 36.
			if (stops.Count == 1)
			{
				float fsub = Math.Abs(stops[0].Position);
				fExtra = (float)(Offset > BaseWidth ? fsub - Offset : fsub - BaseWidth);
				if (fExtra > 0 && Math.Round(BaseWidth) > 36)
				{
					dTabWidth += fExtra;
				}
			}
		}

		// When the target coincides with the current position, a full default interval is returned
		// instead of zero.
		if (Math.Round(da, 2) == Math.Round(dTabWidth, 2))
		{
			return BaseWidth;
		}
		else
		{
			return da - dTabWidth;
		}
	}

	/// <summary>
	/// Sorts the tab stops by position.
	/// </summary>
	internal void SortStops()
	{
		// Sorts in place by swapping pairs, in O(n²) time.
		for (int i = 0; i < stops.Count - 1; i++)
		{
			for (int j = i + 1; j < stops.Count; j++)
			{
				if (stops[i].Position > stops[j].Position)
				{
					TabStop info = stops[i];
					stops[i] = stops[j];
					stops[j] = info;
				}
			}
		}
	}

	public void AddStop(float fPosition, TabJustification justification, TabLeader leader)
	{
		TabStop tab = new TabStop(fPosition, justification, leader);
		// A stop is skipped only if position (to 2 decimals), justification and leader all match
		// an existing stop. Two stops at the same place with different justifications both stay.
		if (!CheckTabs(tab))
		{
			stops.Add(tab);
		}
	}

	internal void RemoveStop(float fPosition)
	{
		// Walks backward so removing an entry does not skip the one after it. Matching uses exact
		// float equality, unlike CheckTabs.
		int i = stops.Count - 1;
		while (i >= 0)
		{
			if (stops[i].Position == fPosition)
			{
				stops.Remove(stops[i]);
			}
			i--;
		}
	}

	private Boolean CheckTabs(TabStop tab)
	{
		foreach (TabStop cti in stops)
		{
			if (Math.Round((double)cti.Position, 2) == Math.Round((double)tab.Position, 2)
				&& cti.Justification == tab.Justification
				&& cti.Leader == tab.Leader
				)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Collects the tab stops of the paragraph and its style into the given layout.
	/// </summary>
	/// <param name="paragraph"></param>
	/// <param name="fOffset"></param>
	/// <param name="layout"></param>
	internal void ApplyParagraphTabs(Paragraph paragraph, float fOffset, TabStopLayout layout)
	{
		Tab tab;
		float fTabCoeffConvert = 20.0f;
		// Fills the passed-in layout, not necessarily this instance, after clearing any stops from
		// an earlier call.
		layout.SavedTabs.Clear();
		layout.stops.Clear();
		ParagraphFormat pf = paragraph.Format;
		bool noHangingTab = paragraph.Document.Settings.Compatibility.GetOption(CompatibilityOptions.NoTabHangIndent);

		if (!noHangingTab && pf.FirstLineIndent < 0f)
		{
			layout.AddStop(fOffset + pf.LeftIndent, TabJustification.Left, TabLeader.NoLeader);
		}

		IParagraphStyle pstyle = paragraph.GetStyle();
		if (pstyle == null)
		{
			pstyle = paragraph.Document.Styles.FindByName(BuiltinStyle.Normal.ToString(), StyleType.ParagraphStyle) as IParagraphStyle;
			if (pstyle == null)
			{
				pstyle = (ParagraphStyle)Style.CreateBuiltinStyle(BuiltinStyle.Normal, paragraph.Document);
			}
		}
		// If the style has no tabs, pf stays the paragraph format. The paragraph's tabs then go
		// through both loops, and the second loop finds and rewrites its own entries.
		if (pstyle.ParagraphFormat.Tabs.Count > 0)
		{
			pf = pstyle.ParagraphFormat;
		}

		for (Int32 i = 0; i < pf.Tabs.Count; i++)
		{
			tab = pf.Tabs[i];
			// An entry with Position 0 and a nonzero DeletePosition only clears a stop, so no stop
			// is added for it, though it is still saved. DeletePosition is divided by 20, so 720
			// becomes 36.
			if (tab.Position != 0 || tab.DeletePosition == 0)
			{
				layout.AddStop((tab.Position != 0f ? tab.Position : tab.DeletePosition / fTabCoeffConvert) + fOffset, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
			}
			layout.SavedTabs.Add(tab);
		}

		pf = paragraph.Format;
		for (Int32 j = 0; j < pf.Tabs.Count; j++)
		{
			tab = pf.Tabs[j];
			bool isTabPosExist = false;
			bool isTabCleared = false;
			int position = 0;
			double delPosition = (float)(tab.DeletePosition / fTabCoeffConvert) + fOffset;
			double elePosPt = tab.Position + fOffset;

			int inde = 0;
			while (inde < layout.stops.Count)
			{
				// Positions match by integer part, so 36.4 and 36.9 count as the same stop. A
				// position match is checked before a clear match at each index.
				if (Math.Truncate((double)layout.stops[inde].Position) == Math.Truncate(elePosPt))
				{
					isTabPosExist = true;
					position = inde;
					break;
				}
				else if (Math.Truncate((double)layout.stops[inde].Position) == Math.Truncate(delPosition)
					&& tab.DeletePosition != 0f && tab.Position == 0f)
				{
					isTabCleared = true;
					position = inde;
					break;
				}
				inde++;
			}

			bool onlyCleared = tab.Position == 0f && tab.DeletePosition != 0f;
			// A clear-only entry that matches no stop is dropped. A new stop is added to
			// SavedTabs, but an overwritten one is not.
			if (!onlyCleared && !isTabCleared && !isTabPosExist)
			{
				layout.AddStop((tab.Position != 0f ? tab.Position : tab.DeletePosition / fTabCoeffConvert) + fOffset, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
				layout.SavedTabs.Add(tab);
			}
			else if (isTabCleared)
			{
				layout.stops.RemoveAt(position);
			}
			else if (isTabPosExist)
			{
				layout.stops[position].Justification = tab.Justification;
				layout.stops[position].Position = (tab.Position != 0f ? tab.Position : tab.DeletePosition / fTabCoeffConvert) + fOffset;
				layout.stops[position].Leader = tab.TabLeader;
			}
		}
	}

	/// <summary>
	/// A single tab stop with its position, justification and leader.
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
				justification = value;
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
				leader = value;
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
				position = value;
			}
		}

		/// <summary>
		/// Position 0, Left, NoLeader; FindAlignedPosition uses this as the current stop when no
		/// explicit stop applies.
		/// </summary>
		internal TabStop()
			: this(0f, TabJustification.Left, TabLeader.NoLeader)
		{
		}

		internal TabStop(float fPosition, TabJustification tabJustification, TabLeader tabLeader)
		{
			position = fPosition;
			justification = tabJustification;
			leader = tabLeader;
		}
	}
}
