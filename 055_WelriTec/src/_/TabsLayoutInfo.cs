/*
 * Works out where tab characters land during paragraph layout. UpdateTabs rebuilds a list of
 * explicit tab stops from a paragraph's hanging indent, its style's tabs and the paragraph's own
 * tab entries, which can add, change or remove stops. GetNextTabWidth sorts that list in place and
 * returns the distance from a position to the next stop, falling back to evenly spaced default
 * stops. Each GetNextTabWidth call records the stop it chose, and the CurrentTabLeader and
 * CurrentTabJustification properties report that stop, so read them after the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;
using TabJustification = Spire.Layouting.TabJustification;
using TabLeader = Spire.Layouting.TabLeader;
namespace _
{
    internal class TabsLayoutInfo : bj,  IDisposable
    {
        /// <summary>
        /// Spacing of the default stops used when no explicit stop applies; if it is zero or less,
        /// no default stop is computed.
        /// </summary>
        protected double m_defaultTabWidth;
        /// <summary>
        /// Subtracted from the position before default stops are counted, so default stops are
        /// spaced from this offset rather than from zero.
        /// </summary>
        protected double m_leftOffset;
        private float m_indent;

        /// <summary>
        /// Explicit stops in layout units; GetNextTabWidth reorders this list by ascending position
        /// on every call.
        /// </summary>
        internal List<TabStopInfo> m_tabStops = new List<TabStopInfo>();
        /// <summary>
        /// Tab entries that UpdateTabs took from the style or added from the paragraph; entries
        /// that only updated or removed a stop are not kept here.
        /// </summary>
        internal List<Tab> m_paragraphTabs = new List<Tab>();
        /// <summary>
        /// Stop chosen by the last GetNextTabWidth call, or a default left, no-leader stop when a
        /// default stop was used.
        /// </summary>
        internal TabStopInfo m_currentTab = new TabStopInfo();
        
        public TabsLayoutInfo(ChildrenLayoutDirection direction) : base(direction) { }

        public double DefaultTabWidth
        {
            get { return m_defaultTabWidth; }
        }

        internal List<TabStopInfo> TabStops
        {
            get { return m_tabStops; }
        }

        internal List<Tab> ParagraphTabs
        {
            get { return m_paragraphTabs; }
        }

        internal double LeftOffset
        {
            get { return m_leftOffset; }
            set { m_leftOffset = value; }
        }

        internal float Indent
        {
            get { return m_indent; }
            set { m_indent = value; }
        }

        public TabLeader CurrentTabLeader
        {
            get { return m_currentTab.TabLeader; }
        }

        public TabJustification CurrentTabJustification
        {
            get { return m_currentTab.Justification; }
        }
        
        /// <summary>
        /// A list is cleared and set to null only when it holds items, so after disposal the list
        /// properties can return null while an empty list stays usable.
        /// </summary>
        public void Dispose()
        {
            if (m_paragraphTabs.Count > 0)
            {
                this.m_paragraphTabs.Clear();
                m_paragraphTabs = null;
            }
            if (m_tabStops.Count > 0)
            {
                this.m_tabStops.Clear();
                m_tabStops = null;
            }
        }

        /// <summary>
        /// Walks down the sorted stops to find the last stop at or before the position, then takes
        /// the stop after it. Example with stops 72 and 144: position 80 returns 144 - 80 = 64, and
        /// position 10 matches no stop, so the first stop is used and 62 is returned.
        /// </summary>
        public double GetNextTabWidth(double position, Paragraph paragraph = null)
        {
            double num = position;
            bool found = false;

            SortTabStops();

            if (m_tabStops.Count > 0)
            {
                int i = m_tabStops.Count - 1;
                while (i > -1)
                {
                    // On a sorted list the second test cannot hold when the first fails, so in
                    // effect this skips stops beyond the position.
                    if (m_tabStops[i].Position > position || (i > 0 && m_tabStops[i - 1].Position > position))
                    {
                        i--;
                        continue;
                    }

                    // When the matched stop is the last one, num stays equal to position and the
                    // default-stop branch below takes over.
                    if (i != m_tabStops.Count - 1)
                    {
                        // A bar stop is never a target: num stays at position, so a default stop
                        // is used instead.
                        if (m_tabStops[i + 1].Justification == TabJustification.Bar)
                            num = position;
                        else
                        {
                            num = m_tabStops[i + 1].Position;
                            this.m_currentTab = m_tabStops[i + 1];
                        }
                    }

                    found = true;
                    break;
                }

                // Every stop lies beyond the position, so the first stop is the target unless it
                // is a bar stop.
                if (!found && m_tabStops[0].Justification != TabJustification.Bar)
                {
                    num = m_tabStops[0].Position;
                    this.m_currentTab = m_tabStops[0];
                }
            }

            // No explicit stop was taken, so the next default stop is computed relative to the
            // left offset.
            if (num == position)
            {
                this.m_currentTab = new TabStopInfo();
                float shift = 0f;
                position -= m_leftOffset;

                if (DefaultTabWidth > 0)
                {
                    double tabWidth = Math.Round(DefaultTabWidth, 2);
                    // Number of whole default widths already passed. Example: width 36, offset 0,
                    // position 50 gives (50 - 14) / 36 = 1, so the next stop is at 72 and 22 is
                    // returned.
                    double count = (Math.Round(position, 2) - (Math.Round(position, 2) % tabWidth)) / tabWidth;

                    // A negative position gives count 0 and a target of 0. Example: position -10
                    // returns 10, the distance back to the offset.
                    if (count > 0 || (count == 0 && position >= 0))
                        num = (count + 1) * DefaultTabWidth;
                    else
                        num = 0;
                }

                // With exactly one explicit stop, the position is moved forward by the gap between
                // that stop and the larger of the offset or the default width. This happens only
                // when that gap is positive and the rounded default width is above 36, and it
                // shortens the returned distance.
                if (m_tabStops.Count == 1)
                {
                    float firstPosition = Math.Abs(m_tabStops[0].Position);
                    shift = (float)(LeftOffset > DefaultTabWidth ? firstPosition - LeftOffset : firstPosition - DefaultTabWidth);
                    if (shift > 0f && Math.Round(DefaultTabWidth) > 36)
                        position += shift;
                }
            }

            // The comparison uses two-decimal rounding, so a position already sitting on the
            // target returns a full default width instead of zero.
            if (Math.Round(num, 2) != Math.Round(position, 2))
                return num - position;

            return DefaultTabWidth;
        }

        /// <summary>
        /// In-place exchange sort by ascending position; stops with equal positions may change
        /// their relative order.
        /// </summary>
        internal void SortTabStops()
        {
            for (int i = 0; i <= (m_tabStops).Count - 1; i++)
            {
                for (int so = i + 1; so <= (m_tabStops).Count - 1; so++)
                {
                    if (m_tabStops[i].Position > m_tabStops[so].Position)
                    {
                        TabStopInfo temp = m_tabStops[so];
                        m_tabStops[so] = m_tabStops[i];
                        m_tabStops[i] = temp;
                    }
                }
            }
        }


        /// <summary>
        /// Duplicates are dropped only when position, justification and leader all match, so two
        /// stops at one position with different justifications are both kept.
        /// </summary>
        public void AddTabStop(float position, TabJustification justification, TabLeader leader)
        {
            TabStopInfo tabStop = new TabStopInfo(position, justification, leader);
            if ((!(ContainsTabStop(tabStop))))
            {
                (m_tabStops).Add(tabStop);
            }
        }

        private bool ContainsTabStop(TabStopInfo tabStop)
        {
            TabStopInfo dtp;
            foreach (TabStopInfo tempDtp in this.m_tabStops)
            {
                dtp = tempDtp;
                // Positions are compared after rounding to two decimals, so tiny float differences
                // do not create duplicate stops.
                if (System.Math.Round((double)dtp.Position, 2) == System.Math.Round((double)tabStop.Position, 2)
                    && dtp.TabLeader == tabStop.TabLeader && dtp.Justification == tabStop.Justification)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the passed tabLayoutInfo, not necessarily this instance, and clears its lists
        /// first. The caller's left indent is added to every stop position.
        /// </summary>
        internal void UpdateTabs(Paragraph para, float leftIndent, TabsLayoutInfo tabLayoutInfo)
        {
            float tabDivider1 = 20f;
            tabLayoutInfo.ParagraphTabs.Clear();
            tabLayoutInfo.m_tabStops.Clear();
            ParagraphFormat format = para.Format;

            bool noTabForInd = para.Document.Settings.ᜁ.ᜁ(CompatibilityOptions.NoTabForInd);
            // A negative first-line indent (a hanging indent) gets an implicit left stop at the
            // paragraph's left indent, unless the compatibility option named here is set in the
            // document settings.
            if (!noTabForInd && (format.FirstLineIndent < 0))
            {
                tabLayoutInfo.AddTabStop(leftIndent + format.LeftIndent, TabJustification.Left, TabLeader.NoLeader);
            }

            IParagraphStyle paragraphStyle = para.GetStyle();
            if (paragraphStyle == null)
            {
                paragraphStyle = para.Document.Styles.FindByName("Built-in", StyleType.ParagraphStyle) as IParagraphStyle;
                if (paragraphStyle == null)
                    paragraphStyle = (ParagraphStyle)Style.CreateBuiltinStyle(BuiltinStyle.Normal, para.Document);
            }
            // When the style has no tabs, format stays on the paragraph's own format, so the loop
            // below runs over the paragraph's tabs.
            if (paragraphStyle.ParagraphFormat.Tabs.Count > 0)
            {
                format = para.GetStyle().ParagraphFormat;
            }

            int styleTabCount = format.Tabs.Count;
            for (int i = 0; i < styleTabCount; i++)
            {
                Tab tab = format.Tabs[i];
                // A tab with a position becomes a stop. A tab with no position and no delete
                // position becomes a stop at the left indent. A tab with only a delete position
                // adds no stop but is still recorded in ParagraphTabs.
                if (tab.Position != 0)
                {
                    tabLayoutInfo.AddTabStop((tab.Position != 0 ? tab.Position : tab.DeletePosition / tabDivider1) + leftIndent,
                        (TabJustification)tab.Justification,
                        (TabLeader)tab.TabLeader);
                }
                else if (tab.DeletePosition == 0)
                {
                    tabLayoutInfo.AddTabStop((tab.Position != 0 ? tab.Position : tab.DeletePosition / tabDivider1) + leftIndent,
                        (TabJustification)tab.Justification,
                        (TabLeader)tab.TabLeader);
                }

                tabLayoutInfo.ParagraphTabs.Add(tab);
            }

            format = para.Format;

            int tabCount = format.Tabs.Count;
            for (int j = 0; j < tabCount; j++)
            {
                Tab tab = format.Tabs[j];
                // A delete position is divided by 20 before the indent is added. Example: 1440
                // with indent 0 targets the stop near 72.
                double seekPosition = ((float)(tab.DeletePosition / tabDivider1) + leftIndent);
                double position = (tab.Position + leftIndent);

                bool delete = false;
                bool update = false;
                int index = 0;
                // Positions are compared after truncation, so a stop at 72.4 matches 72. Whichever
                // matching stop comes first in the list decides between updating and deleting.
                while (index < (tabLayoutInfo.m_tabStops).Count)
                {
                    if (System.Math.Truncate((double)tabLayoutInfo.m_tabStops[index].Position) == System.Math.Truncate(position))
                    {
                        update = true;
                        break;
                    }

                    if (System.Math.Truncate((double)tabLayoutInfo.m_tabStops[index].Position) == System.Math.Truncate(seekPosition) &&
                        tab.DeletePosition != 0 && tab.Position == 0)
                    {
                        delete = true;
                        break;
                    }
                    index += 1;
                }

                // An unmatched tab with a position, or with neither position, adds a new stop. An
                // unmatched delete-only entry has no effect.
                if ((tab.Position != 0 || tab.DeletePosition == 0) && !delete && !update)
                {
                    tabLayoutInfo.AddTabStop((tab.Position != 0 ? tab.Position : tab.DeletePosition / tabDivider1) + leftIndent, (TabJustification)tab.Justification, (TabLeader)tab.TabLeader);
                    tabLayoutInfo.ParagraphTabs.Add(tab);
                }
                else if (delete)
                {
                    tabLayoutInfo.m_tabStops.RemoveAt(index);
                }
                else if (update)
                {
                    // The matched stop takes on this tab's justification, leader and exact
                    // position, and the tab is not added to ParagraphTabs.
                    tabLayoutInfo.m_tabStops[index].Justification = (TabJustification)tab.Justification;
                    tabLayoutInfo.m_tabStops[index].Position = (tab.Position != 0 ? tab.Position : tab.DeletePosition / tabDivider1) + leftIndent;
                    tabLayoutInfo.m_tabStops[index].TabLeader = (TabLeader)tab.TabLeader;
                }
            }
        }

        /// <summary>
        /// Mutable stop record; a matched stop can be changed in place, as UpdateTabs does.
        /// </summary>
        internal class TabStopInfo
        {
            private TabJustification m_justification;
            private TabLeader m_tabLeader;
            private float m_position;

            public TabJustification Justification
            {
                get { return m_justification; }
                set
                {
                    if (value != m_justification)
                        m_justification = value;
                }
            }

            public TabLeader TabLeader
            {
                get { return m_tabLeader; }
                set
                {
                    if (value != m_tabLeader)
                    {
                        m_tabLeader = value;
                    }
                }
            }

            public float Position
            {
                get { return m_position; }
                set
                {
                    if (value != m_position)
                        m_position = value;
                }
            }

            /// <summary>
            /// Left-justified stop at position 0 with no leader; GetNextTabWidth uses it to mark
            /// that a default stop was chosen.
            /// </summary>
            internal TabStopInfo() : this(0f, TabJustification.Left, TabLeader.NoLeader) { }

            internal TabStopInfo(float position, TabJustification tabJustification, TabLeader tabLeader)
            {
                m_position = position;
                m_justification = tabJustification;
                m_tabLeader = tabLeader;
            }
        }
    }
}
