using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;

/// <summary>
/// Represents collection of tab stops.
/// </summary>
internal class TabLayout : BreakStyleInfo, IDisposable
{
	/// <summary>
	/// Gets the default tab width.
	/// </summary>
	/// <value>The default tab width.</value>
	public double Width
	{
		get
		{   
			return this.BaseWidth;
		}
	}

	/// <summary>
	/// Gets the list of tab stops.
	/// </summary>
	/// <value>A list of tab stops.</value>
	internal List<TabLayout.TabStop> StopList
	{
		get
		{       
			return this.Stops;
		}
	}
	
	/// <summary>
	/// Gets a list of tabs.
	/// </summary>
	/// <value>A list of tabs.</value>
	internal List<Tab> TabList
	{
		get 
		{       
			return this.Tabs;
		}
	}

	/// <summary>
	/// Gets or sets the base offset.
	/// </summary>
	/// <value>The base offset.</value>
	internal double Offset
	{
		get
		{
			return this.BaseOffset;
		}
		set
		{
			this.BaseOffset = value;
		}
	}
	
	/// <summary>
	/// Gets or sets the margin.
	/// </summary>
	/// <value>The margin.</value>
	internal float Margin
	{
		get
		{
			return this.margin;
		}
		set
		{
			this.margin = value;
		}
	}
	
	/// <summary>
	/// Gets the tab leader style of the active tab stop.
	/// </summary>
	/// <value>The leader style.</value>
	public LineMode Leader
	{
		get
		{
			return this.ActiveStop.Leader;
		}
	}
	
	/// <summary>
	/// Gets the alignment of the active tab stop.
	/// </summary>
	/// <value>The alignment of the tab stop.</value>
	public ItemKind Justification
	{
		get
		{
			return this.ActiveStop.Justification;
		}
	}
	
	// Fields
	protected double BaseWidth;
	protected double BaseOffset;
	internal List<TabLayout.TabStop> Stops = new List<TabLayout.TabStop>();
	internal List<Tab> Tabs = new List<Tab>();
	internal TabLayout.TabStop ActiveStop = new TabLayout.TabStop();
	private float margin;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="TabLayout"/> class.
	/// </summary>
	/// <param name="context">The layout context.</param>
	public TabLayout(LayoutParentContext context) : base(context)
	{
	}
	
	/// <summary>
	/// Releases all resources used by <see cref="TabLayout"/> .
	/// </summary>
	public void Dispose()
	{
		if (this.Stops.Count > 0)
		{
			this.Stops.Clear();
			this.Stops = null;
		}
		if (this.Tabs.Count > 0)
		{
			this.Tabs.Clear();
			this.Tabs = null;
		}
	}
	
	/// <summary>
	/// Calculates the closest tab position for a given position.
	/// </summary>
	/// <param name="position">The position.</param>
	/// <param name="paragraph">The paragraph.</param>
	/// <returns>The tab width.</returns>
	public double ResolvePosition(double position, Paragraph paragraph = null)
	{
		return ResolvePosition(position, 0f, paragraph);
	}

	/// <summary>
	/// Calculates the closest tab position for a given position.
	/// </summary>
	/// <returns>The distance to the next tab stop.</returns>
	/// <param name="position">The position.</param>
	/// <param name="indent">The indent.</param>
	/// <param name="paragraph">The paragraph.</param>
	public double ResolvePosition(double position, float indent, Paragraph paragraph = null)
	{
		double num1 = position;
		bool flag = false;
		this.SortStops();
		if (this.Stops.Count > 0)
		{
			int index = this.Stops.Count - 1;
			while (index > -1)
			{
				if (this.Stops[index].Position > position || (index > 0 && this.Stops[index - 1].Position > position))
				{
					--index;
					continue;
				}
				if (index != this.Stops.Count - 1 && this.Stops[index + 1].Justification != ItemKind.Decimal)
				{
					num1 = this.Stops[index + 1].Position;
					this.ActiveStop = this.Stops[index + 1];
				}
				flag = true;
				break;
			}
			if (!flag && this.Stops[0].Justification != ItemKind.Decimal)
			{
				num1 = this.Stops[0].Position;
				this.ActiveStop = this.Stops[0];
			}
		}
		if (num1 == position)
		{
			this.ActiveStop = new TabLayout.TabStop();
			float num2 = 0.0f;
			position -= this.BaseOffset + indent;
			if (this.Width > 0.0)
			{
				double d = (Math.Round(position, 2) - Math.Round(position, 2) % Math.Round(this.Width, 2)) / Math.Round(this.Width, 2);
				if (d > 0.0 || (d == 0.0 && position >= 0.0))
					num1 = (d + 1.0) * this.Width;
				else
					num1 = 0.0;
			}
			if (this.Stops.Count == 1)
			{
				float first = Math.Abs(this.Stops[0].Position);
				if (this.Offset > this.Width)
					num2 = (float)(first - this.Offset);
				else
					num2 = (float)(first - this.Width);
				if (num2 > 0.0f && Math.Round(this.Width) > 36.0)
					position += num2;
			}
		}
		if (Math.Round(num1, 2) != Math.Round(position, 2))
			return num1 - position;
		return this.Width;
	}
	
	/// <summary>
	/// Sorts the tab stops by position.
	/// </summary>
	internal void SortStops()
	{
		for (int index1 = 0; index1 < this.Stops.Count - 1; ++index1)
		{
			for (int index2 = index1 + 1; index2 < this.Stops.Count; ++index2)
			{
				if (this.Stops[index1].Position > this.Stops[index2].Position)
				{
					TabLayout.TabStop u = this.Stops[index1];
					this.Stops[index1] = this.Stops[index2];
					this.Stops[index2] = u;
				}
			}
		}
	}
	
	/// <summary>
	/// Adds a tab into the list of tabs.
	/// </summary>
	/// <param name="position">The Tab Stop position.</param>
	/// <param name="alignment">The Tab Stop Alignment.</param>
	/// <param name="leader">The Tab Stop leader.</param>
	public void AddStop(float position, ItemKind alignment, LineMode leader)
	{
		TabLayout.TabStop u = new TabLayout.TabStop(position, alignment, leader);
		if (!this.ContainsStop(u))
			this.Stops.Add(u);
	}
	
	/// <summary>
	/// Clears a tab from the list of tabs.
	/// </summary>
	/// <param name="position">The tab stop position.</param>
	internal void RemoveStop(float position)
	{
		for (int index = this.Stops.Count - 1;index >= 0; --index)
		{
			if (this.Stops[index].Position == position)
				this.Stops.Remove(this.Stops[index]);
		}
	}
	
	/// <summary>
	/// Checks if a tab stop, equal to the specified tab stop, exists in the list.
	/// </summary>
	/// <param name="tabStop">The tabstop.</param>
	private bool ContainsStop(TabLayout.TabStop tabStop)
	{
		foreach (TabLayout.TabStop u in this.Stops)
		{
			if (Math.Round((double)u.Position, 2) == Math.Round((double)tabStop.Position, 2) && u.Leader == tabStop.Leader)
			{
				if (u.Justification == tabStop.Justification)
					return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Sets the tab collection.
	/// </summary>
	/// <param name="paragraph">The paragraph.</param>
	/// <param name="indent">The indent.</param>
	/// <param name="layout">The target tab layout.</param>
	internal void ApplyTabs(Paragraph paragraph, float indent, TabLayout layout)
	{
		const float num = 20f;
		layout.Tabs.Clear();
		layout.Stops.Clear();
		ParagraphFormat format = paragraph.Format;
		bool defaultTabWidthInDocument = paragraph.Document.Settings.zka().zkj(SettingKind.DefaultTabWidthInDocument);
		if (format.FirstLineIndent < 0.0f && !defaultTabWidthInDocument)
			layout.AddStop(indent + format.LeftIndent, ItemKind.Left, LineMode.NoLeader);
		IParagraphStyle paragraphStyle1 = paragraph.GetStyle();
		if (paragraphStyle1 == null)
		{
			paragraphStyle1 = paragraph.Document.Styles.FindByName(BuiltinStyle.Normal.ToString(), StyleType.ParagraphStyle) as IParagraphStyle;
			if (paragraphStyle1 == null)
				paragraphStyle1 = Style.CreateBuiltinStyle(BuiltinStyle.Normal, paragraph.Document) as ParagraphStyle;
		}
		if (paragraphStyle1.ParagraphFormat.Tabs.Count > 0)
			format = paragraph.GetStyle().ParagraphFormat;
		int index1 = 0;
		for (int count = format.Tabs.Count; index1 < count; ++index1)
		{
			Tab tab1 = format.Tabs[index1];
			if ((double)tab1.Position != 0.0 || (double)tab1.DeletePosition == 0.0)
				layout.AddStop(((double)tab1.Position != 0.0 ? tab1.Position : tab1.DeletePosition / num) + indent, (ItemKind)tab1.Justification, (LineMode)tab1.TabLeader);
			layout.TabList.Add(tab1);
		}
		format = paragraph.Format;
		for (int index2 = 0; index2 < format.Tabs.Count; ++index2)
		{
			Tab tab = format.Tabs[index2];
			double num2 = (float)(tab.DeletePosition / num) + indent;
			double num3 = tab.Position + indent;
			bool flag1 = false;
			bool flag2 = false;
			int matchIndex = 0;
			int index3 = 0;
			if (layout.Stops.Count > 0)
			{
				for (; index3 < layout.Stops.Count; ++index3)
				{
					if (Math.Truncate((double)layout.Stops[index3].Position) == Math.Truncate(num3))
					{
						flag1 = true;
						matchIndex = index3;
						break;
					}
					else if (Math.Truncate((double)layout.Stops[index3].Position) == Math.Truncate(num2) && tab.DeletePosition != 0.0 && tab.Position == 0.0)
					{
						flag2 = true;
						matchIndex = index3;
						break;
					}
				}
			}
			bool isDeletion = (double)tab.Position == 0.0 && (double)tab.DeletePosition != 0.0;
			if (!isDeletion && !flag1 && !flag2)
			{
				layout.AddStop(((double)tab.Position != 0.0 ? tab.Position : tab.DeletePosition / num) + indent, (ItemKind)tab.Justification, (LineMode)tab.TabLeader);
				layout.TabList.Add(tab);
			}
			else if (flag2)
				layout.Stops.RemoveAt(matchIndex);
			else if (flag1)
			{
				layout.Stops[matchIndex].Justification = (ItemKind)tab.Justification;
				layout.Stops[matchIndex].Position = ((double)tab.Position != 0.0 ? tab.Position : tab.DeletePosition / num) + indent;
				layout.Stops[matchIndex].Leader = (LineMode)tab.TabLeader;
			}
		}
	}
	
	internal class TabStop
	{
		private ItemKind justification;
		private LineMode leader;
		private float position;
		/// <summary>
		/// Gets or sets the tab justification.
		/// </summary>
		/// <value>The tab justification.</value>
		public ItemKind Justification
		{
			get
			{
				return this.justification;
			}
			set
			{
				if (value != this.justification)
					this.justification = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the leader style.
		/// </summary>
		/// <value>The leader style.</value>
		public LineMode Leader
		{
			get
			{
				return this.leader;
			}
			set
			{
				if (value != this.leader)
					this.leader = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		public float Position
		{
			get
			{
				return this.position;
			}
			set
			{
				if ((double) value != (double) this.position)
					this.position = value;
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TabLayout.TabStop"/> class.
		/// </summary>
		internal TabStop() : this(0.0f, ItemKind.Left, LineMode.NoLeader)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="TabLayout.TabStop"/> class.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="alignment">The alignment.</param>
		/// <param name="leader">The leader.</param>
		internal TabStop(float position, ItemKind alignment, LineMode leader)
		{
			this.position = position;
			this.justification = alignment;
			this.leader = leader;
		}
	}
}
