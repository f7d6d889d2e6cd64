/*
 * Tab-stop layout for one paragraph: a list of explicit stops, a default tab interval (Width) and
 * an indent. LoadTabs fills a target instance from the paragraph style's tabs and then merges the
 * paragraph's own tabs, which can update or delete style stops. ComputePositionWithOffset sorts
 * the stops, picks the first stop past a position and returns the distance to it, falling back to
 * multiples of Width. The chosen stop is kept in CurrentStop, so Leader and Justification describe
 * the most recent computation.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;
using TabJustification = WelriTec.Documents.TabJustification;
using TabLeader = WelriTec.Documents.TabLeader;

internal class TabsLayoutInfo : ChildrenLayoutConfig, System.IDisposable
{
	internal class TabStop
	{
		private TabJustification justification;

		private TabLeader leader;

		private float position;

		public TabJustification Justification
		{
			get
			{
				return this.justification;
			}
			set
			{
				bool flag = value != this.justification;
				if (flag)
				{
					this.justification = value;
				}
			}
		}

		public TabLeader Leader
		{
			get
			{
				return this.leader;
			}
			set
			{
				bool flag = value != this.leader;
				if (flag)
				{
					this.leader = value;
				}
			}
		}

		public float Position
		{
			get
			{
				return this.position;
			}
			set
			{
				bool flag = value != this.position;
				if (flag)
				{
					this.position = value;
				}
			}
		}

		internal TabStop() : this(0f, TabJustification.Left, TabLeader.NoLeader)
		{
		}

		internal TabStop(float position, TabJustification justification, TabLeader leader)
		{
			this.position = position;
			this.justification = justification;
			this.leader = leader;
		}
	}

	/// <summary>
	/// Default tab interval returned by Width; when it is 0 or less, the fallback in
	/// ComputePositionWithOffset does not round up to a default stop.
	/// </summary>
	protected double BaseWidth;

	internal List<TabStop> StopList = new List<TabStop>();

	internal List<Tab> TabList = new List<Tab>();

	protected double BaseIndent;

	/// <summary>
	/// Replaced on each position computation, either with the chosen stop or with a new left stop
	/// without leader.
	/// </summary>
	internal TabStop CurrentStop = new TabStop();

	private float gap;

	public double Width
	{
		get
		{
			return this.BaseWidth;
		}
	}

	internal List<TabStop> Stops
	{
		get
		{
			return this.StopList;
		}
	}

	internal List<Tab> Tabs
	{
		get
		{
			return this.TabList;
		}
	}

	internal double Indent
	{
		get
		{
			return this.BaseIndent;
		}
		set
		{
			this.BaseIndent = value;
		}
	}

	internal float Gap
	{
		get
		{
			return this.gap;
		}
		set
		{
			this.gap = value;
		}
	}

	public TabLeader Leader
	{
		get
		{
			return this.CurrentStop.Leader;
		}
	}

	public TabJustification Justification
	{
		get
		{
			return this.CurrentStop.Justification;
		}
	}

	public TabsLayoutInfo(ChildrenLayoutDirection direction) : base(direction)
	{
	}

	public void Dispose()
	{
		bool flag = this.TabList.Count > 0;
		if (flag)
		{
			this.TabList.Clear();
			this.TabList = null;
		}
		bool flag2 = this.StopList.Count > 0;
		if (flag2)
		{
			this.StopList.Clear();
			this.StopList = null;
		}
	}

	public double ComputePosition(double position, Paragraph paragraph = null)
	{
		return this.ComputePositionWithOffset(position, 0f, paragraph);
	}

	/// <summary>
	/// Returns a distance, not a position: stops at 72 and 144 with position 100 select 144 and
	/// return 44.
	/// </summary>
	public double ComputePositionWithOffset(double position, float offset, Paragraph paragraph = null)
	{
		double result = position;
		bool found = false;
		this.SortStops();
		if (this.StopList.Count > 0)
		{
			int index = this.StopList.Count - 1;
			// Because the list is sorted, this walks down to the last stop at or before position;
			// the stop after it is the first one beyond position.
			while (index > -1)
			{
				if (this.StopList[index].Position > position || (index > 0 && this.StopList[index - 1].Position > position))
				{
					index--;
					continue;
				}
				// When the found stop is the last one, no stop lies beyond position, result stays
				// equal to position, and the default-interval fallback runs.
				if (index != this.StopList.Count - 1)
				{
					TabStop next = this.StopList[index + 1];
					// A bar stop is not a target, so result stays equal to position and the
					// default interval is used.
					if (next.Justification == TabJustification.Bar)
					{
						result = position;
					}
					else
					{
						result = next.Position;
						this.CurrentStop = next;
					}
				}
				found = true;
				break;
			}
			// Every stop lies beyond position, so the first one is taken unless it is a bar.
			if (!found && this.StopList[0].Justification != TabJustification.Bar)
			{
				result = this.StopList[0].Position;
				this.CurrentStop = this.StopList[0];
			}
		}
		if (result == position)
		{
			this.CurrentStop = new TabStop();
			// From here position is measured from the indent plus offset, so the default stops
			// line up with the indent.
			position -= this.BaseIndent + offset;
			if (this.Width > 0.0)
			{
				// count is the number of whole intervals before position; % keeps the sign, so for
				// width 36, position 50 gives count 1 and result 72, while -10 gives count 0 and
				// result 0.
				double count = (Math.Round(position, 2) - Math.Round(position, 2) % Math.Round(this.Width, 2)) / Math.Round(this.Width, 2);
				if (count > 0.0 || (count == 0.0 && position >= 0.0))
				{
					result = (count + 1.0) * this.Width;
				}
				else
				{
					result = 0.0;
				}
			}
			// With exactly one stop, when that stop lies beyond the larger of Indent and Width and
			// Width rounds above 36, position moves forward by the excess, which reduces the
			// returned distance.
			if (this.StopList.Count == 1)
			{
				float stopPosition = Math.Abs(this.StopList[0].Position);
				float shift = (float)((this.Indent > this.Width) ? (stopPosition - this.Indent) : (stopPosition - this.Width));
				if (shift > 0f && Math.Round(this.Width) > 36.0)
				{
					position += shift;
				}
			}
		}
		// If the target equals the position at two decimals, a full Width is returned instead of
		// zero.
		if (Math.Round(result, 2) != Math.Round(position, 2))
		{
			return result - position;
		}
		return this.Width;
	}

	/// <summary>
	/// In-place ascending exchange sort by Position, run before every computation so the order in
	/// which stops were added does not matter.
	/// </summary>
	internal void SortStops()
	{
		for (int i = 0; i < this.StopList.Count - 1; i++)
		{
			for (int j = i + 1; j < this.StopList.Count; j++)
			{
				if (this.StopList[i].Position > this.StopList[j].Position)
				{
					TabStop stop = this.StopList[i];
					this.StopList[i] = this.StopList[j];
					this.StopList[j] = stop;
				}
			}
		}
	}

	/// <summary>
	/// A stop is skipped only when one already has the same position at two decimals and the same
	/// leader and justification; same position with other settings adds a second stop.
	/// </summary>
	public void AddStop(float position, TabJustification justification, TabLeader leader)
	{
		TabStop item = new TabStop(position, justification, leader);
		bool flag = this.ContainsStop(item);
		if (!flag)
		{
			this.StopList.Add(item);
		}
	}

	internal void RemoveStop(float position)
	{
		// Walks backwards so removals do not skip entries; every stop with exactly this position
		// is removed.
		for (int i = this.StopList.Count - 1; i >= 0; i--)
		{
			bool flag = this.StopList[i].Position == position;
			if (flag)
			{
				this.StopList.Remove(this.StopList[i]);
			}
		}
	}

	private bool ContainsStop(TabStop stop)
	{
		foreach (TabStop current in this.StopList)
		{
			bool flag = Math.Round((double)current.Position, 2) == Math.Round((double)stop.Position, 2);
			if (flag)
			{
				bool flag2 = current.Leader == stop.Leader && current.Justification == stop.Justification;
				if (flag2)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Clears and refills target; the paragraph's own tabs are merged after the style's so they
	/// override them.
	/// </summary>
	internal void LoadTabs(Paragraph paragraph, float offset, TabsLayoutInfo target)
	{
		// DeletePosition is divided by 20, converting twips to points, e.g. 1440 becomes 72.
		float twips = 20f;
		target.Tabs.Clear();
		target.StopList.Clear();
		ParagraphFormat format = paragraph.Format;
		bool noTabForIndent = paragraph.Document.Settings.Compatibility.GetOption(CompatibilityOptions.NoTabForInd);
		// A negative first-line indent adds an implicit left stop at the left indent unless the
		// document's NoTabForInd option is set.
		if (!noTabForIndent && format.FirstLineIndent < 0f)
		{
			target.AddStop(offset + format.LeftIndent, TabJustification.Left, TabLeader.NoLeader);
		}
		IParagraphStyle style = paragraph.GetStyle();
		if (style == null)
		{
			style = paragraph.Document.Styles.FindByName("", StyleType.ParagraphStyle) as IParagraphStyle;
			if (style == null)
			{
				style = (ParagraphStyle)Style.CreateBuiltinStyle(BuiltinStyle.Normal, paragraph.Document);
			}
		}
		// If the style has no tabs, format still refers to the paragraph format, so this loop
		// takes the paragraph's tabs and the second loop then finds them already present.
		if (style.ParagraphFormat.Tabs.Count > 0)
		{
			format = paragraph.GetStyle().ParagraphFormat;
		}
		int styleTabCount = format.Tabs.Count;
		for (int i = 0; i < styleTabCount; i++)
		{
			Tab tab = format.Tabs[i];
			// A tab with Position 0 and a nonzero DeletePosition only marks a deletion and gets no
			// stop, but it is still added to Tabs.
			if (tab.Position != 0f || tab.DeletePosition == 0f)
			{
				target.AddStop((tab.Position != 0f ? tab.Position : tab.DeletePosition / twips) + offset, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
			}
			target.Tabs.Add(tab);
		}
		format = paragraph.Format;
		int tabCount = format.Tabs.Count;
		for (int i = 0; i < tabCount; i++)
		{
			Tab tab = format.Tabs[i];
			bool matched = false;
			bool removed = false;
			int index = 0;
			double deletePosition = (float)(tab.DeletePosition / twips) + offset;
			double position = tab.Position + offset;
			for (int j = 0; j < target.StopList.Count; j++)
			{
				// Positions are compared after truncation, so a stop at 72.4 and a tab at 72.9
				// count as the same stop.
				double stopPosition = Math.Truncate((double)target.StopList[j].Position);
				if (stopPosition == Math.Truncate(position))
				{
					matched = true;
					index = j;
					break;
				}
				// A deletion marker at 1440 twips with offset 0 removes an existing stop at 72.
				if (stopPosition == Math.Truncate(deletePosition) && tab.DeletePosition != 0f && tab.Position == 0f)
				{
					removed = true;
					index = j;
					break;
				}
			}
			// Only a tab that becomes a new stop is added to Tabs; updated or deleted stops leave
			// Tabs unchanged.
			if ((tab.Position != 0f || tab.DeletePosition == 0f) && !removed && !matched)
			{
				target.AddStop((tab.Position != 0f ? tab.Position : tab.DeletePosition / twips) + offset, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
				target.Tabs.Add(tab);
			}
			else if (removed)
			{
				target.StopList.RemoveAt(index);
			}
			else if (matched)
			{
				target.StopList[index].Justification = (TabJustification)tab.Justification;
				target.StopList[index].Position = (tab.Position != 0f ? tab.Position : tab.DeletePosition / twips) + offset;
				target.StopList[index].Leader = (TabLeader)tab.TabLeader;
			}
		}
	}
}
