/// <summary>
/// Tab stops are kept in TabStops and the tabs they came from in DocTabs; ComputeTabOffset turns a
/// horizontal position into the distance to the next stop, falling back to default stops every
/// Width units when no explicit stop applies.
/// </summary>
internal class TabLayoutContainer : LayoutContainer, System.IDisposable {
    protected double Width;
    protected double LeftOffset;
    private float margin;
    internal System.Collections.Generic.List<TabStop> TabStops = new System.Collections.Generic.List<TabStop>();
    internal System.Collections.Generic.List<WelriTec.Tab> DocTabs = new System.Collections.Generic.List<WelriTec.Tab>();
    /// <summary>
    /// Updated as a side effect of ComputeTabOffset, so GetCurrentLeader and
    /// GetCurrentJustification describe the stop chosen by the most recent offset computation.
    /// </summary>
    internal TabStop CurrentStop = new TabStop();

    public double GetWidth()
    {
        return Width;
    }

    internal System.Collections.Generic.List<TabStop> GetTabStops()
    {
        return TabStops;
    }

    internal System.Collections.Generic.List<WelriTec.Tab> GetDocTabs()
    {
        return DocTabs;
    }

    internal double GetLeftOffset()
    {
        return LeftOffset;
    }

    internal void SetLeftOffset(double value)
    {
        LeftOffset = value;
    }

    internal float GetMargin()
    {
        return margin;
    }

    internal void SetMargin(float value)
    {
        margin = value;
    }

    public WelriTec.Documents.TabLeader GetCurrentLeader()
    {
        return CurrentStop.GetLeader();
    }

    public WelriTec.Documents.TabJustification GetCurrentJustification()
    {
        return CurrentStop.GetJustification();
    }

    public TabLayoutContainer(Spire.Layouting.ChildrenLayoutDirection direction) : base(direction)
    {
    }

    /// <summary>
    /// Only non-empty lists are cleared and set to null; empty lists are left in place.
    /// </summary>
    public void Dispose()
    {
        if (TabStops.Count > 0)
        {
            TabStops.Clear();
            TabStops = null;
        }

        if (DocTabs.Count > 0)
        {
            DocTabs.Clear();
            DocTabs = null;
        }
    }

    public double ComputeTabOffset(double position, WelriTec.Documents.Paragraph paragraph = null)
    {
        return ComputeTabOffset(position, 0f, paragraph);
    }

    /// <summary>
    /// Returns how far to advance from position. Example with stops 72 and 144 and position 100:
    /// scanning from the end skips 144, stops at 72, takes the following stop 144, and returns 44.
    /// </summary>
    public double ComputeTabOffset(double position, float indent, WelriTec.Documents.Paragraph paragraph = null)
    {
        double result = position;
        bool found = false;

        // The scan below relies on ascending order, because AddTabStop appends without sorting.
        SortTabStops();

        if (TabStops.Count > 0)
        {
            for (int index = TabStops.Count - 1; index > -1; index--)
            {
                // Stops beyond the position are skipped, so the loop settles on the last stop at
                // or before it.
                if (TabStops[index].GetPosition() > position)
                    continue;

                if (index > 0 && TabStops[index - 1].GetPosition() > position)
                    continue;

                // When that stop is the last one, there is no later stop and result stays equal to
                // position, which sends control to the default-stop branch.
                if (index != TabStops.Count - 1)
                {
                    // A following Bar stop is not a target, so the default-stop branch handles it.
                    if (TabStops[index + 1].GetJustification() == WelriTec.Documents.TabJustification.Bar)
                    {
                        result = position;
                    }
                    else
                    {
                        result = TabStops[index + 1].GetPosition();
                        CurrentStop = TabStops[index + 1];
                    }
                }

                found = true;
                break;
            }

            // Every stop lies beyond the position, so the first stop becomes the target unless it
            // is a Bar stop.
            if (!found && TabStops[0].GetJustification() != WelriTec.Documents.TabJustification.Bar)
            {
                result = TabStops[0].GetPosition();
                CurrentStop = TabStops[0];
            }
        }

        // No explicit stop was chosen, so CurrentStop is reset to a left stop with no leader and
        // the next multiple of Width is used instead.
        if (result == position)
        {
            CurrentStop = new TabStop();
            float distance = 0f;
            // From here position is measured from LeftOffset plus indent, and result is on that
            // same scale.
            position -= LeftOffset + indent;

            if (GetWidth() > 0)
            {
                // Counts the whole widths already passed, using values rounded to two decimals.
                // With Width 36 and position 50: (50 - 14) / 36 = 1, so result becomes 72 and the
                // offset is 22.
                double count = (System.Math.Round(position, 2) - (System.Math.Round(position, 2) % System.Math.Round(GetWidth(), 2))) / System.Math.Round(GetWidth(), 2);

                // C# remainder keeps the sign, so a position of -10 gives count 0; with a negative
                // position result becomes 0 and the offset is 10.
                if (count > 0 || (count == 0 && position >= 0))
                    result = (count + 1) * GetWidth();
                else
                    result = 0;
            }

            // With exactly one explicit stop, the gap between that stop and the larger of
            // LeftOffset and Width is added to position when it is positive and Width rounds above
            // 36.
            if (TabStops.Count == 1)
            {
                float first = System.Math.Abs(TabStops[0].GetPosition());
                double difference = GetLeftOffset() > GetWidth() ? first - GetLeftOffset() : first - GetWidth();
                distance = (float)difference;

                if (distance > 0 && System.Math.Round(GetWidth()) > 36)
                    position += distance;
            }
        }

        // If the target equals the position, a zero advance would be returned, so a full Width is
        // returned instead.
        if (System.Math.Round(result, 2) != System.Math.Round(position, 2))
            return result - position;

        return GetWidth();
    }

    /// <summary>
    /// Exchange sort in place by ascending position; stops with equal positions may change relative
    /// order.
    /// </summary>
    internal void SortTabStops()
    {
        for (int i = 0; i < TabStops.Count - 1; ++i)
        for (int j = i + 1; j < TabStops.Count; ++j)
        if (TabStops[i].GetPosition() > TabStops[j].GetPosition())
        {
            TabStop stop = TabStops[i];
            TabStops[i] = TabStops[j];
            TabStops[j] = stop;
        }
    }

    /// <summary>
    /// A stop is a duplicate only when its position, rounded to two decimals, and its leader and
    /// justification all match, so the same position with a different justification is added.
    /// </summary>
    public void AddTabStop(float position, WelriTec.Documents.TabJustification justification, WelriTec.Documents.TabLeader leader)
    {
        var newTab = new TabStop(position, justification, leader);

        if (ContainsTabStop(newTab) == false) TabStops.Add(newTab);
    }

    /// <summary>
    /// The loop runs backwards so removals do not shift stops that are still to be checked.
    /// Positions are compared exactly, with no rounding.
    /// </summary>
    internal void RemoveTabStops(float position)
    {
        for (int index = TabStops.Count - 1; index >= 0; index--)
        if (TabStops[index].GetPosition() == position)
        {
            TabStops.Remove(TabStops[index]);
        }
    }

    private bool ContainsTabStop(TabStop tabStop)
    {
        foreach (TabStop stop in TabStops)
        if (System.Math.Round((double)stop.GetPosition(), 2) == System.Math.Round((double)tabStop.GetPosition(), 2) &&
        stop.GetLeader() == tabStop.GetLeader() &&
        stop.GetJustification() == tabStop.GetJustification())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rebuilds the stops of container, which can differ from this instance. Style tabs are loaded
    /// first, and then the paragraph's own tabs adjust, delete or add stops.
    /// </summary>
    internal void ApplyParagraphTabs(WelriTec.Documents.Paragraph paragraph, float indent, TabLayoutContainer container)
    {
        // DeletePosition is divided by this before use, so 1440 becomes 72.
        float scale = 20f;
        container.GetDocTabs().Clear();
        container.TabStops.Clear();

        var placedFormat = paragraph.Format;
        var noTabsForInd = paragraph.Document.Settings.ᜃ().ᜁ(WelriTec.Documents.CompatibilityOptions.NoTabForInd);

        // With a negative first-line indent, and unless the compatibility option is set, a left
        // stop is added at the left indent.
        if (!noTabsForInd)
        {
            if (placedFormat.FirstLineIndent < 0)
                container.AddTabStop(indent + placedFormat.LeftIndent, WelriTec.Documents.TabJustification.Left, WelriTec.Documents.TabLeader.NoLeader);
        }

        WelriTec.Interface.IParagraphStyle style = paragraph.GetStyle();

        if (style == null)
        {
            style = paragraph.Document.Styles.FindByName(WelriTec.BookmarkStart.b("", 5), WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
            if (style == null)
                style = (WelriTec.Documents.ParagraphStyle)WelriTec.Documents.Style.CreateBuiltinStyle(WelriTec.Documents.StyleIdentifier.Normal, paragraph.Document);
        }

        // The style's tabs are loaded when it has any. Otherwise the paragraph's tabs are loaded
        // here and processed again below, where each one matches its own stop.
        if (style.ParagraphFormat.Tabs.Count > 0)
        {
            placedFormat = paragraph.GetStyle().ParagraphFormat;
        }

        for (int i = 0; i < placedFormat.Tabs.Count; i++)
        {
            WelriTec.Tab tab = placedFormat.Tabs[i];

            // A tab with Position 0 and a non-zero DeletePosition creates no stop, but it is still
            // recorded in DocTabs.
            if (tab.Position != 0 || tab.DeletePosition == 0)
            {
                container.AddTabStop((tab.Position != 0 ? tab.Position : (tab.DeletePosition / scale)) + indent, (WelriTec.Documents.TabJustification)tab.Justification, (WelriTec.Documents.TabLeader)tab.TabLeader);
            }

            container.GetDocTabs().Add(tab);
        }

        placedFormat = paragraph.Format;

        for (int i = 0; i < placedFormat.Tabs.Count; i++)
        {
            WelriTec.Tab tab = placedFormat.Tabs[i];
            bool positionMatch = false;
            bool deletionMatch = false;
            int matchIndex = 0;
            double deletePosition = (tab.DeletePosition / scale) + indent;
            double tabPosition = tab.Position + indent;

            for (int j = 0; j < container.TabStops.Count; j++)
            {
                // Matching uses only the integer part, so a stop at 72.4 matches a tab at 72.9. A
                // position match wins over a deletion match and ends the scan.
                if (System.Math.Truncate((double)container.TabStops[j].GetPosition()) == System.Math.Truncate(tabPosition))
                {
                    positionMatch = true;
                    matchIndex = j;
                    break;
                }
                else if (System.Math.Truncate((double)container.TabStops[j].GetPosition()) == System.Math.Truncate(deletePosition))
                {
                    // Only a tab that has a DeletePosition and no Position counts as a deletion of
                    // the matched stop.
                    if (tab.DeletePosition != 0)
                    {
                        if (tab.Position == 0)
                        {
                            deletionMatch = true;
                            matchIndex = j;
                            break;
                        }
                    }
                }
            }

            if (deletionMatch)
            {
                container.TabStops.RemoveAt(matchIndex);
                continue;
            }

            // A matched stop is overwritten in place with the tab's justification, position and
            // leader, and DocTabs is not extended.
            if (positionMatch)
            {
                container.TabStops[matchIndex].SetJustification((WelriTec.Documents.TabJustification)tab.Justification);
                container.TabStops[matchIndex].SetPosition((tab.Position != 0 ? tab.Position : (tab.DeletePosition / scale)) + indent);
                container.TabStops[matchIndex].SetLeader((WelriTec.Documents.TabLeader)tab.TabLeader);
                continue;
            }

            // An unmatched tab is added as a new stop and also recorded in DocTabs. AddTabStop may
            // still skip the stop as a duplicate, while the tab is recorded either way.
            if (tab.Position != 0 || tab.DeletePosition == 0)
            {
                container.AddTabStop((tab.Position != 0 ? tab.Position : (tab.DeletePosition / scale)) + indent, (WelriTec.Documents.TabJustification)tab.Justification, (WelriTec.Documents.TabLeader)tab.TabLeader);
                container.GetDocTabs().Add(tab);
            }
        }
    }

    internal class TabStop
    {
        private WelriTec.Documents.TabJustification justification;

        private WelriTec.Documents.TabLeader leader;

        private float position;

        public WelriTec.Documents.TabJustification GetJustification()
        {
            return justification;
        }

        public void SetJustification(WelriTec.Documents.TabJustification value)
        {
            if (value != justification)
                justification = value;
        }

        public WelriTec.Documents.TabLeader GetLeader()
        {
            return leader;
        }

        public void SetLeader(WelriTec.Documents.TabLeader value)
        {
            if (value != leader) leader = value;
        }

        public float GetPosition()
        {
            return position;
        }

        public void SetPosition(float value)
        {
            if (value != position)
                position = value;
        }

        /// <summary>
        /// The default stop, at position 0 with left justification and no leader, is what
        /// ComputeTabOffset installs when it falls back to default stops.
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
    }
}

internal class OdsoFieldMapData {

    private int recordNumber = 0;

    private bool enabled;

    private WelriTec.LocaleIDs locale = WelriTec.LocaleIDs.en_US;

    private string sourcePath = "";

    private string tableName = "";

    private WelriTec.OdsoFieldMappingType mappingType = WelriTec.OdsoFieldMappingType.Null;

    public OdsoFieldMapData()
    {
    }

    /// <summary>
    /// A shallow memberwise copy. All fields are value types or strings, so later setter calls on
    /// either object leave the other unchanged.
    /// </summary>
    public OdsoFieldMapData Clone()
    {
        return (OdsoFieldMapData)MemberwiseClone();
    }

    public int GetRecordNumber()
    {
        return recordNumber;
    }

    /// <summary>
    /// Negative numbers throw here, while AssignRecordNumber ignores them and keeps the previous
    /// value.
    /// </summary>
    public void SetRecordNumber(int value)
    {
        if (!IsValidRecordNumber(value))
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 12));

        recordNumber = value;
    }

    internal void AssignRecordNumber(int value)
    {
        if (IsValidRecordNumber(value))
            recordNumber = value;
    }

    private static bool IsValidRecordNumber(int value)
    {
        return value >= 0;
    }

    internal bool GetEnabled()
    {
        return enabled;
    }

    internal void SetEnabled(bool value)
    {
        enabled = value;
    }

    internal WelriTec.LocaleIDs GetLocale()
    {
        return locale;
    }

    internal void SetLocale(WelriTec.LocaleIDs value)
    {
        locale = value;
    }

    public string GetSourcePath()
    {
        return sourcePath;
    }

    public void SetSourcePath(string value)
    {
        StringHelper.ᜀ(value, WelriTec.BookmarkStart.b("", 8));

        sourcePath = value;
    }

    public string GetTableName()
    {
        return tableName;
    }

    public void SetTableName(string value)
    {
        StringHelper.ᜀ(value, WelriTec.BookmarkStart.b("", 19));

        tableName = value;
    }

    public WelriTec.OdsoFieldMappingType GetMappingType()
    {
        return mappingType;
    }

    public void SetMappingType(WelriTec.OdsoFieldMappingType value)
    {
        mappingType = value;
    }
}
