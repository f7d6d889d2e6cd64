/// <summary>
/// Keeps the tab stops used to lay out one paragraph and works out how far a tab character advances
/// from a given position. LoadParagraphTabs fills TabStops and Tabs from the paragraph's style and
/// then applies the paragraph's own tabs as additions, updates or deletions. GetNextTabPosition
/// sorts the stops, picks the next stop after the position or falls back to the default interval,
/// and records the chosen stop in CurrentTab, which GetLeader and GetJustification read. After
/// Dispose, a list that held items is null, so the other methods must not run after it.
/// </summary>
internal class TabLayout : spr7265, System.IDisposable
{
    internal class TabStop
    {
        public WelriTec.Documents.TabJustification GetJustification()
        {
            return this.justification;
        }

        public void SetJustification(WelriTec.Documents.TabJustification value)
        {
            if (value != this.justification)
            {
                this.justification = value;
            }
        }

        public WelriTec.Documents.TabLeader GetLeader()
        {
            return this.leader;
        }

        public void SetLeader(WelriTec.Documents.TabLeader value)
        {
            if (value != this.leader)
            {
                this.leader = value;
            }
        }

        public float GetPosition()
        {
            return this.position;
        }

        public void SetPosition(float value)
        {
            if (value != this.position)
            {
                this.position = value;
            }
        }

        /// <summary>
        /// Default stop at position zero, left-justified with no leader; GetNextTabPosition assigns
        /// a fresh one to CurrentTab whenever it uses the default interval.
        /// </summary>
        internal TabStop() : this(0f, WelriTec.Documents.TabJustification.Left, WelriTec.Documents.TabLeader.NoLeader)
        {
        }

        internal TabStop(float position, WelriTec.Documents.TabJustification justification, WelriTec.Documents.TabLeader leader)
        {
            this.position = position;
            this.justification = justification;
            this.leader = leader;
        }

        private WelriTec.Documents.TabJustification justification;
        private WelriTec.Documents.TabLeader leader;
        private float position;
    }

    /// <summary>
    /// Spacing of default tab stops; when it is zero or negative, GetNextTabPosition skips the
    /// interval calculation.
    /// </summary>
    protected double TabInterval;
    internal System.Collections.Generic.List<TabStop> TabStops = new System.Collections.Generic.List<TabStop>();
    internal System.Collections.Generic.List<WelriTec.Tab> Tabs = new System.Collections.Generic.List<WelriTec.Tab>();
    protected double LeftIndent;
    /// <summary>
    /// Stop chosen by the most recent GetNextTabPosition call.
    /// </summary>
    internal TabStop CurrentTab = new TabStop();
    private float extraOffset;

    public double GetTabInterval()
    {
        return this.TabInterval;
    }

    internal System.Collections.Generic.List<TabStop> GetTabStops()
    {
        return this.TabStops;
    }

    internal System.Collections.Generic.List<WelriTec.Tab> GetTabs()
    {
        return this.Tabs;
    }

    internal double GetLeftIndent()
    {
        return this.LeftIndent;
    }

    internal void SetLeftIndent(double value)
    {
        this.LeftIndent = value;
    }

    internal float GetExtraOffset()
    {
        return this.extraOffset;
    }

    internal void SetExtraOffset(float value)
    {
        this.extraOffset = value;
    }

    public WelriTec.Documents.TabLeader GetLeader()
    {
        return this.CurrentTab.GetLeader();
    }

    public WelriTec.Documents.TabJustification GetJustification()
    {
        return this.CurrentTab.GetJustification();
    }

    public TabLayout(Spire.Layouting.ChildrenLayoutDirection direction) : base(direction)
    {
    }

    public void Dispose()
    {
        if (this.TabStops.Count > 0)
        {
            this.TabStops.Clear();
            this.TabStops = null;
        }

        if (this.Tabs.Count > 0)
        {
            this.Tabs.Clear();
            this.Tabs = null;
        }
    }

    /// <summary>
    /// Returns a width, not an absolute position: the chosen target minus the position passed in.
    /// The paragraph argument is not read. Example: stops at 72 and 144 with position 100 pick 144
    /// and return 44.
    /// </summary>
    public double GetNextTabPosition(double position, WelriTec.Documents.Paragraph paragraph = null)
    {
        double num = position;
        this.SortTabStops();
        bool flag = false;
        if (TabStops.Count > 0)
        {
            // Walks from the last stop down and stops at the highest index whose position is at or
            // before the given one; because the list is sorted, the second test only skips stops
            // further right. A stop exactly at the position counts as passed, so the next one is
            // used.
            for (int i = TabStops.Count - 1; i >= 0; i--)
            {
                if (TabStops[i].GetPosition() > position || (i > 0 && TabStops[i - 1].GetPosition() > position))
                {
                    continue;
                }

                // When the passed stop is the last one there is no later stop, so num stays equal
                // to position and the default interval applies; a following bar stop is not a
                // target either.
                if (i != TabStops.Count - 1)
                {
                    if (TabStops[i + 1].GetJustification() == WelriTec.Documents.TabJustification.Bar)
                    {
                        num = position;
                    }
                    else
                    {
                        num = TabStops[i + 1].GetPosition();
                        this.CurrentTab = TabStops[i + 1];
                    }
                }

                flag = true;

                break;
            }

            // Every stop lies after the position, so the first stop is the target unless it is a
            // bar.
            if (!flag && TabStops[0].GetJustification() != WelriTec.Documents.TabJustification.Bar)
            {
                num = TabStops[0].GetPosition();
                this.CurrentTab = TabStops[0];
            }
        }

        if (num == position)
        {
            this.CurrentTab = new TabStop();
            // Both num and position are now measured from the left indent, so the returned
            // difference stays correct.
            position -= this.LeftIndent;

            if (GetTabInterval() > 0)
            {
                // Counts whole intervals already passed, with values rounded to two decimals; C#
                // remainder keeps the sign of the dividend, so this truncates toward zero.
                // Example: interval 36, indent 0, position 50 gives (50 - 14) / 36 = 1, so num is
                // 72 and the width is 22.
                double num4 = (System.Math.Round(position, 2) - System.Math.Round(position, 2) % System.Math.Round(GetTabInterval(), 2)) / System.Math.Round(GetTabInterval(), 2);
                // A negative position inside the first interval also gives zero intervals but
                // targets 0, so position -10 returns a width of 10.
                if (num4 > 0 || (num4 == 0 && position >= 0))
                {
                    num = (num4 + 1) * GetTabInterval();
                }
                else
                {
                    num = 0;
                }
            }

            // With exactly one stop, if its distance past the larger of the left indent and the
            // interval is positive and the interval rounds above 36, position is moved right by
            // that distance, which shrinks the returned width.
            if (TabStops.Count == 1)
            {
                float num2 = System.Math.Abs(TabStops[0].GetPosition());
                float num3 = (float)(GetLeftIndent() > GetTabInterval() ? num2 - GetLeftIndent() : num2 - GetTabInterval());
                if (num3 > 0 && System.Math.Round(GetTabInterval()) > 36)
                {
                    position += num3;
                }
            }
        }

        // A target less than one unit away produces a full interval instead of a near-zero tab.
        if (System.Math.Abs(num - position) < 1)
        {
            return GetTabInterval();
        }

        return num - position;
    }

    /// <summary>
    /// Exchange sort putting stops in ascending order of position in place; it runs on every
    /// GetNextTabPosition call.
    /// </summary>
    internal void SortTabStops()
    {
        for (int i = 0; i < TabStops.Count - 1; i++)
        {
            for (int j = i + 1; j < TabStops.Count; j++)
            {
                if (TabStops[i].GetPosition() > TabStops[j].GetPosition())
                {
                    TabStop tab = TabStops[i];
                    TabStops[i] = TabStops[j];
                    TabStops[j] = tab;
                }
            }
        }
    }

    public void AddTabStop(float position, WelriTec.Documents.TabJustification justification, WelriTec.Documents.TabLeader leader)
    {
        TabStops.Add(new TabStop(position, justification, leader));
    }

    /// <summary>
    /// Fills the layout argument, not necessarily this instance, and adds offset to every stop
    /// position.
    /// </summary>
    internal void LoadParagraphTabs(WelriTec.Documents.Paragraph paragraph, float offset, TabLayout layout)
    {
        // Divisor applied to DeletePosition before comparing it with stop positions.
        float num = 20;
        layout.GetTabs().Clear();
        layout.TabStops.Clear();
        WelriTec.Formatting.ParagraphFormat format = paragraph.Format;
        WelriTec.Interface.IParagraphStyle paragraphStyle = paragraph.GetStyle();
        // Falls back first to a style found by name in the document, then to a newly created
        // built-in Normal style.
        if (paragraphStyle == null )
        {
            paragraphStyle = paragraph.Document.Styles.FindByName(Spire.CompoundFile.Doc.ClipboardData.b("漲澦濝濸澧澒瀕繎濊濚潞濎澚澈瀒澆澗澑澅瀉濶濇濑瀙澘濇濄瀽澺瀭濎濜瀢瀳澻瀔濺濌瀚瀂澀瀊瀏澯瀗", 3), WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
            if (paragraphStyle == null )
            {
                paragraphStyle = (WelriTec.Documents.ParagraphStyle)WelriTec.Documents.Style.CreateBuiltinStyle(WelriTec.Documents.StyleIdentifier.Normal, paragraph.Document);
            }
        }
        // If the style defines tabs they are loaded first; otherwise the paragraph's own tabs are
        // loaded here and the second pass then matches and updates them instead of adding them
        // twice.
        if (paragraphStyle.ParagraphFormat.Tabs.Count > 0)
        {
            format = paragraphStyle.ParagraphFormat;
        }
        int num3 = 0;
        int count = format.Tabs.Count;
        while (num3 < count)
        {
            WelriTec.Tab tab = format.Tabs[num3];
            // Tabs whose only value is a delete position become no stop, yet every tab is still
            // added to Tabs.
            if (tab.Position != 0 || tab.DeletePosition == 0)
            {
                layout.AddTabStop((tab.Position != 0 ? tab.Position : tab.DeletePosition / num) + offset, (WelriTec.Documents.TabJustification)tab.Justification, (WelriTec.Documents.TabLeader)tab.TabLeader);
            }
            layout.GetTabs().Add(tab);
            num3++;
        }

        format = paragraph.Format;
        count = format.Tabs.Count;
        for (int i = 0; i < count; i++)
        {
            WelriTec.Tab tab = format.Tabs[i];

            bool updateTab = false;
            bool deleteTab = false;
            int index = 0;
            // Example: DeletePosition 1440 with offset 0 gives a delete position of 72.
            double dcPos = (float)((tab.DeletePosition / num) + offset);
            double pos = (tab.Position) + offset;

            for (int j = 0; j < layout.TabStops.Count; j++)
            {
                // Positions match when their integer parts agree, so 72.4 and 72.9 refer to the
                // same stop. A position match wins over a delete match found at a later index.
                if (System.Math.Truncate((double)layout.TabStops[j].GetPosition()) == System.Math.Truncate(pos)) 
                {
                    updateTab = true;
                    index = j;
                    break;
                }
                else if (System.Math.Truncate((double)layout.TabStops[j].GetPosition()) == System.Math.Truncate(dcPos)
                    && (tab.DeletePosition != 0) && (tab.Position == 0))
                {
                    deleteTab = true;
                    index = j;
                    break;
                }
            }

            // Unmatched tabs are appended, so later tabs in this loop can match them.
            if ((tab.Position != 0 || tab.DeletePosition == 0) && !deleteTab && !updateTab)
            {
                #region  Add tab
                layout.AddTabStop((tab.Position != 0 ? tab.Position : tab.DeletePosition / num) + offset,
                    (WelriTec.Documents.TabJustification)tab.Justification, (WelriTec.Documents.TabLeader)tab.TabLeader);
                layout.GetTabs().Add(tab);
                #endregion
            }
            else if (deleteTab)
            {
                // Only the stop is removed; Tabs keeps the entry.
                layout.TabStops.RemoveAt(index);
            }
            else if (updateTab)
            {
                layout.TabStops[index].SetJustification((WelriTec.Documents.TabJustification)tab.Justification);
                layout.TabStops[index].SetPosition((tab.Position != 0 ? tab.Position : tab.DeletePosition / num) + offset);
                layout.TabStops[index].SetLeader((WelriTec.Documents.TabLeader)tab.TabLeader);
            }
        }
    }
}
