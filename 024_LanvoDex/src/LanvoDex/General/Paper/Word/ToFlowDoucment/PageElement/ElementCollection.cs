/*
 * Groups page elements into one unit with a main list of TableBlock and Chunk items and two side
 * lists, leading and trailing, whose TableBlocks become superscript and subscript runs when spans
 * are generated. Each constructor and successful Add recomputes the cached bounds, and so do
 * AddLeading and AddTrailing. The bounds start from the main items' geometry and are stretched to
 * cover the side lists. Each constructor and successful Add also resets the cached style to
 * Undefined, so the Style getter derives it again from text lengths on the next read.
 * GenerateSpans turns the group into an ordered mix of ScriptRun and Chunk objects, merging
 * neighbouring runs that match and filling gaps with spaces. Text, Location and drawing all take
 * the side lists into account.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Collections;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    /// <summary>
    /// Main items live in the inherited list, while leading and trailing are separate lists outside
    /// Count and GetItem, so members that must cover the whole group visit all three.
    /// </summary>
    internal class ElementCollection : ElementList
    {
        #region constructor

        /// <summary>
        /// Copies each item through the overriding Add, so nested groups are flattened and items of
        /// unsupported types make Add return false and are left out.
        /// </summary>
        internal ElementCollection(ElementList groupMember)
        {
            for (int i = 0; i < groupMember.Count; i++)
            {
                Add(groupMember.GetItem(i));
                UpdateBounds();
            }
            this.style = FontStyle.Undefined;
        }

        /// <summary>
        /// Each wrapper gives up its element first and is detached only after that element has been
        /// added here.
        /// </summary>
        internal ElementCollection(NodeCollection groupMember)
        {
            foreach (ElementWrapper item in groupMember)
            {
                this.Add(item.GetElement());
                item.Detach();
                this.UpdateBounds();
            }
            this.style = FontStyle.Undefined;
        }

        /// <summary>
        /// Bounds are computed once after the base constructor has filled the list, and style is
        /// reset so it is derived lazily.
        /// </summary>
        internal ElementCollection(ArrayList groupMember)
            : base(groupMember)
        {
            UpdateBounds();
            this.style = FontStyle.Undefined;
        }

        /// <summary>
        /// Passes the TableBlock to the base as a plain Element, then derives bounds from whatever
        /// the base now holds.
        /// </summary>
        internal ElementCollection(TableBlock baseLine)
            : base((Element)baseLine)
        {
            UpdateBounds();
            this.style = FontStyle.Undefined;
        }
        #endregion

        /// <summary>
        /// The base draws the main items first, then a base-colour frame goes around the whole
        /// group's bounds, which already include the side lists; each side list is then drawn and
        /// framed in its own colour, trailing before leading.
        /// </summary>
        internal override void GenerateBlock(RenderContext2 A_0)
        {
            #region
            base.GenerateBlock(A_0);
            DrawingUtil.DrawFrame(A_0, this.Bounds, DrawingUtil.BaseColor);

            if (this.hasTrailing)
            {
                this.trailing.GenerateBlock(A_0);
                DrawingUtil.DrawFrame(A_0, trailing.Bounds, DrawingUtil.TrailingColor);
            }

            if (this.hasLeading)
            {
                this.leading.GenerateBlock(A_0);
                DrawingUtil.DrawFrame(A_0, leading.Bounds, DrawingUtil.LeadingColor);
            }
            #endregion
        }

        /// <summary>
        /// Returns false, changing nothing, for an element that is not a TableBlock, Chunk,
        /// ElementCollection, ElementList or LayoutGroup. Containers are flattened: their contents
        /// are re-added one by one through this method, so only TableBlocks and Chunks reach the
        /// base list by this route.
        /// </summary>
        internal override bool Add(Element A_0)
        {
            #region

            bool bollReturn = true;

            if (A_0 is TableBlock)
            {
                base.Add(A_0);
            }
            else if (A_0 is Chunk)
            {
                base.Add(A_0);
            }
            else if (A_0 is ElementCollection)
            {
                // This branch must come before the ElementList one, since an ElementCollection is
                // also an ElementList and that branch would not carry its leading and trailing
                // lists across; here side items keep their side.
                ElementCollection temp = (ElementCollection)A_0;
                for (int i = 0; i < temp.Count; i++)
                {
                    this.Add(temp.GetItem(i));
                }
                if (temp.hasTrailing)
                {
                    for (int i = 0; i < temp.trailing.Count; i++)
                    {
                        this.AddTrailing(temp.trailing.GetItem(i));
                    }
                }
                if (temp.hasLeading)
                {
                    for (int i = 0; i < temp.leading.Count; i++)
                    {
                        this.AddLeading(temp.leading.GetItem(i));
                    }
                }
            }
            else
            {
                // Nested containers inside are flattened recursively by the call to Add.
                ElementList temp = A_0 as ElementList;
                if (temp != null)
                {
                    foreach (ElementWrapper item in temp)
                    {
                        this.Add(item.GetElement());
                    }
                }
                else
                {
                    LayoutGroup temp2 = A_0 as LayoutGroup;
                    if (temp2 != null)
                    {
                        foreach (ElementWrapper item in temp2)
                        {
                            this.Add(item.GetElement());
                        }
                    }
                    else
                    {
                        bollReturn = false;
                    }
                }
            }
            // Bounds and style are refreshed only on success, so a rejected element leaves the
            // group as it was.
            if (bollReturn)
            {
                this.UpdateBounds();
                this.style = FontStyle.Undefined;
            }
            return bollReturn;
            #endregion
        }

        /// <summary>
        /// A TableBlock goes straight onto the leading list. An ElementCollection is flattened into
        /// it, and its main, trailing and leading items all become leading items here, so the
        /// nested group's side distinctions are lost. Any other element throws, after hasLeading
        /// has already been set and the list created.
        /// </summary>
        internal void AddLeading(Element groupMember)
        {
            #region
            this.hasLeading = true;

            if (this.leading == null)
            {
                this.leading = new ElementList();
            }

            if (groupMember is TableBlock)
            {
                this.leading.Add(groupMember);
            }
            else
            {
                ElementCollection temp = groupMember as ElementCollection;
                if (temp == null)
                {
                    throw new System.InvalidOperationException();
                }

                for (int i = 0; i < temp.Count; i++)
                {
                    this.leading.Add(temp.GetItem(i));
                }

                if (temp.hasTrailing)
                {
                    for (int i = 0; i < temp.trailing.Count; i++)
                    {
                        this.leading.Add(temp.trailing.GetItem(i));
                    }
                }

                if (temp.hasLeading)
                {
                    for (int i = 0; i < temp.leading.Count; i++)
                    {
                        this.leading.Add(temp.leading.GetItem(i));
                    }
                }
            }
            UpdateBounds();
            #endregion
        }

        /// <summary>
        /// Works like AddLeading for the trailing list, so a nested group's main, trailing and
        /// leading items all become trailing items here.
        /// </summary>
        internal void AddTrailing(Element groupMember)
        {
            #region
            this.hasTrailing = true;

            if (this.trailing == null)
            {
                this.trailing = new ElementList();
            }

            if (groupMember is TableBlock)
            {
                this.trailing.Add(groupMember);
            }
            else
            {
                ElementCollection temp = groupMember as ElementCollection;
                if (temp == null)
                {
                    throw new System.InvalidOperationException();
                }

                for (int i = 0; i < temp.Count; i++)
                {
                    this.trailing.Add(temp.GetItem(i));
                }

                if (temp.hasTrailing)
                {
                    for (int i = 0; i < temp.trailing.Count; i++)
                    {
                        this.trailing.Add(temp.trailing.GetItem(i));
                    }
                }

                if (temp.hasLeading)
                {
                    for (int i = 0; i < temp.leading.Count; i++)
                    {
                        this.trailing.Add(temp.leading.GetItem(i));
                    }
                }
            }
            UpdateBounds();
            #endregion
        }

        /// <summary>
        /// Starts from the bounding box of the main items and stretches it. Leading items may widen
        /// it left or right and raise its top; trailing items may widen it left or right and lower
        /// its bottom. Example: box X=10, W=50, Y=20, H=10 with a leading item spanning 5 to 30 and
        /// top 15 gives X=5, W=55, Y=15, H=15, keeping right edge 60 and bottom 30.
        /// </summary>
        private void UpdateBounds()
        {
            #region
            int i;
            // Geometry is refreshed before it is read so the box covers the current main items.
            base.RefreshGeometry();
            this.bounds = Geometry.GetBoundingBox();

            if (this.hasLeading)
            {
                for (i = 0; i < this.leading.Count; i++)
                {
                    if (this.bounds.Right < this.leading.GetItem(i).Bounds.Right)
                        this.bounds.Width += this.leading.GetItem(i).Bounds.Right - this.bounds.Right;
                    // Moving X left keeps the right edge fixed because the width grows by the same
                    // amount.
                    if (this.bounds.Left > this.leading.GetItem(i).Bounds.Left)
                    {
                        this.bounds.Width += this.bounds.Left - this.leading.GetItem(i).Bounds.Left;
                        this.bounds.X = this.leading.GetItem(i).Bounds.X;
                    }
                    if (this.bounds.Top > this.leading.GetItem(i).Bounds.Top)
                    {
                        this.bounds.Height += this.bounds.Top - this.leading.GetItem(i).Bounds.Top;
                        this.bounds.Y = this.leading.GetItem(i).Bounds.Y;
                    }
                }
            }
            if (this.hasTrailing)
            {
                for (i = 0; i < this.trailing.Count; i++)
                {
                    if (this.bounds.Right < this.trailing.GetItem(i).Bounds.Right)
                        this.bounds.Width += this.trailing.GetItem(i).Bounds.Right - this.bounds.Right;
                    if (this.bounds.Left > this.trailing.GetItem(i).Bounds.Left)
                    {
                        this.bounds.Width += this.bounds.Left - this.trailing.GetItem(i).Bounds.Left;
                        this.bounds.X = this.trailing.GetItem(i).Bounds.X;
                    }
                    if (this.bounds.Bottom < this.trailing.GetItem(i).Bounds.Bottom)
                        this.bounds.Height += this.trailing.GetItem(i).Bounds.Bottom - this.bounds.Bottom;
                }
            }
            #endregion
        }

        /// <summary>
        /// Uses only main items, weighted by text length: for Regular, Bold and Italic it sums the
        /// lengths of items carrying that flag and divides by the total. Every share above
        /// styleThreshold is OR-ed into style, and since flags overlap, several can pass. Example:
        /// 10 characters, 8 of them bold, gives a bold share of 0.8, so Bold is set. If none
        /// passes, style becomes Mixed; with no text each share is 0/0, a float NaN that fails the
        /// comparison, so that also gives Mixed.
        /// </summary>
        private void ComputeStyle()
        {
            #region
            int i;
            int num2 = 3;
            float[] numArray = new float[num2];
            int num3 = 0;
            for (int index = 0; index < this.Count; index++)
            {
                Element item = this.GetItem(index);
                if ((item.Style & FontStyle.Regular) == FontStyle.Regular)
                    numArray[0] += (float)item.Text.Length;
                if ((item.Style & FontStyle.Bold) == FontStyle.Bold)
                    numArray[1] += (float)item.Text.Length;
                if ((item.Style & FontStyle.Italic) == FontStyle.Italic)
                    numArray[2] += (float)item.Text.Length;
                num3 += item.Text.Length;
            }
            for (i = 0; i < num2; ++i)
            {
                numArray[i] /= (float)num3;
            }
            bool found = false;
            for (i = 0; i < num2; ++i)
            {
                if (numArray[i] > styleThreshold)
                {
                    if (i == 0)
                    {
                        this.style |= FontStyle.Regular;
                    }
                    else if (i == 1)
                    {
                        this.style |= FontStyle.Bold;
                    }
                    else
                    {
                        this.style |= FontStyle.Italic;
                    }
                    found = true;
                }
            }
            if (!found)
            {
                this.style = FontStyle.Mixed;
            }
            #endregion
        }

        internal override System.Drawing.RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
        }

        /// <summary>
        /// Walks the sorted runs and chunks from SplitByZoneWidth. Consecutive matching ScriptRuns
        /// are merged: their texts and the gap text between them collect in last and end up in the
        /// final run of the group, whose char count grows by the gap characters counted in
        /// precision. A non-matching run flushes the buffer, which ends with the gap to that run,
        /// into the previous run before adding it. offset is threaded by reference through every
        /// GetGapText call.
        /// </summary>
        internal ArrayList GenerateSpans(bool clone, RecognitionMode mode, float spaceSum, float spaceNum)
        {
            #region
            ArrayList res = new ArrayList();
            if (IsEmpty())
                return res;
            ArrayList al = SplitByZoneWidth(clone);
            StringBuilder last = new StringBuilder(Count);
            ScriptRun lastSpan = null;
            ScriptRun previousSpan = null;
            int precision = 0;
            float offset = 0f;
            for (int i = 0; i < al.Count; i++)
            {
                ScriptRun span = al[i] as ScriptRun;
                if (span != null)
                {
                    // Only a run in first position gets leading gap text; spaceSum takes the place
                    // that later calls give to the previous run's right edge.
                    if (i == 0)
                    {
                        string lead = span.GetGapText(spaceSum, spaceNum, ref offset);
                        if (lead.Length > 0)
                            span.SetText(lead + span.GetText());
                    }
                    if (lastSpan != null)
                    {
                        last.Append(lastSpan.GetText());
                        string s = span.GetGapText(lastSpan.GetX() + lastSpan.GetSize().Width, spaceNum, ref offset);
                        precision += s.Length;
                        if (s.Length > 0)
                            last.Append(s);
                        if (!span.Matches(lastSpan))
                        {
                            lastSpan.SetText(last.ToString());
                            lastSpan.SetCharCount(lastSpan.GetCharCount() + precision);
                            last.Length = 0;
                            precision = 0;
                            // A run whose script state is not Regular takes the frame of the run
                            // that follows it.
                            if (lastSpan.GetScriptState() != SuperscriptStateEnum.Regular)
                                lastSpan.SetFrame(span.GetFrame());
                            res.Add(lastSpan);
                        }
                    }
                }
                else
                {
                    // A Chunk closes any open run: the run is flushed with its buffered text, then
                    // the chunk is added and tracking restarts, so runs never merge across a
                    // chunk.
                    Chunk chunk = al[i] as Chunk;
                    if (chunk != null)
                    {
                        if (lastSpan != null)
                        {
                            last.Append(lastSpan.GetText());
                            // Spaces are padded only in Undefined mode, measured from the run's
                            // right edge to the chunk's right edge in units of the run's space
                            // width. A ratio of 0.6 or less adds none; otherwise the whole part is
                            // used, plus one if the fraction exceeds 0.6. Example: 2.7 gives 3
                            // spaces, 2.4 gives 2, 0.7 gives 1.
                            if (mode == RecognitionMode.Undefined)
                            {
                                StringBuilder sb = new StringBuilder();
                                double ratio = (chunk.Bounds.Right - lastSpan.GetBounds().Right) / lastSpan.GetSpaceWidth();
                                if (ratio > 0.6f)
                                {
                                    int whole = (int)Math.Floor(ratio);
                                    int spaceCount = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                    for (int k = 0; k < spaceCount; k++)
                                        sb.Append(' ');
                                }
                                last.Append(sb.ToString());
                            }
                            lastSpan.SetText(last.ToString());
                            lastSpan.SetCharCount(lastSpan.GetCharCount() + precision);
                            if (lastSpan.GetScriptState() != SuperscriptStateEnum.Regular)
                                lastSpan.SetFrame(span.GetFrame());
                            res.Add(lastSpan);
                        }
                        previousSpan = null;
                        lastSpan = null;
                        res.Add(chunk);
                        last.Length = 0;
                        precision = 0;
                    }
                }
                // After each step lastSpan is the current element's run, or null after a chunk,
                // and previousSpan holds the run before it, cleared by a chunk.
                if (lastSpan != null)
                    previousSpan = lastSpan;
                lastSpan = span;
            }
            // Ending on a chunk means every run has already been flushed.
            if (lastSpan == null)
                return res;
            // The final run is still open. If text from matching runs is buffered, it is prepended
            // with one more gap text taken from previousSpan, and an empty gap still adds one to
            // the char count; with nothing buffered the run is added as it stands.
            if ((last.Length != 0) && (previousSpan != null))
            {
                string gap = previousSpan.GetGapText(lastSpan.GetX() + lastSpan.GetSize().Width, spaceNum, ref offset);
                if (gap == "")
                    precision++;
                lastSpan.SetCharCount(lastSpan.GetCharCount() + precision);
                lastSpan.SetText(last.ToString() + gap + lastSpan.GetText());
            }
            res.Add(lastSpan);
            return res;
            #endregion
        }

        #region 鏂规硶
        /// <summary>
        /// Wraps leading TableBlocks as Superscript runs, trailing ones as Subscript and main
        /// TableBlocks as Regular, and passes main Chunks through unchanged. Other main element
        /// types and any non-TableBlock side items are dropped. ArrayList.Sort is not stable, so
        /// the insertion order here is not guaranteed to survive among ties under RunComparer.
        /// </summary>
        private ArrayList SplitByZoneWidth(bool clone)
        {
            ArrayList lists = new ArrayList();
            TableBlock b = null;
            if (this.hasLeading)
            {
                foreach (ElementWrapper baseLine in this.leading)
                {
                    b = baseLine.GetElement() as TableBlock;
                    if (b != null)
                        lists.Add(new ScriptRun(b, clone, SuperscriptStateEnum.Superscript));
                }
            }
            if (this.hasTrailing)
            {
                foreach (ElementWrapper baseLine in this.trailing)
                {
                    b = baseLine.GetElement() as TableBlock;
                    if (b != null)
                        lists.Add(new ScriptRun(b, clone, SuperscriptStateEnum.Subscript));
                }
            }
            foreach (ElementWrapper baseLine in this)
            {
                b = baseLine.GetElement() as TableBlock;
                if (b != null)
                {
                    lists.Add(new ScriptRun(b, clone, SuperscriptStateEnum.Regular));
                }
                else
                {
                    Chunk chunk = baseLine.GetElement() as Chunk;
                    if (chunk != null)
                        lists.Add(chunk);
                }
            }
            lists.Sort(RunComparer);
            return lists;
        }

        /// <summary>
        /// Collects only the side-list wrappers, trailing first then leading; main items are not
        /// included, and the result is empty when neither side list has been used.
        /// </summary>
        internal NodeCollection GetLeaves()
        {
            NodeCollection groupMember = new NodeCollection();
            if (hasTrailing)
            {
                foreach (ElementWrapper note in trailing)
                {
                    groupMember.Add(note);
                }
            }
            if (hasLeading)
            {
                foreach (ElementWrapper note in leading)
                {
                    groupMember.Add(note);
                }
            }
            return groupMember;
        }

        /// <summary>
        /// Without side lists this is the base text. Otherwise main, trailing and leading elements
        /// are pooled, ordered by ElementSorter.mergeSort and concatenated, so side text is placed
        /// by that sort rather than appended at the end.
        /// </summary>
        internal override string Text
        {
            get
            {
                string returnText;
                System.Collections.ArrayList lists;
                int j = 0;

                if (!(hasTrailing | hasLeading))
                {
                    returnText = base.Text;
                }
                else
                {
                    lists = new ArrayList();
                    for (j = 0; j < Count; j++)
                        lists.Add(this.GetItem(j));
                    if (hasTrailing)
                    {
                        for (j = 0; j < trailing.Count; j++)
                            lists.Add(trailing.GetItem(j));
                    }
                    if (hasLeading)
                    {
                        for (j = 0; j < leading.Count; j++)
                            lists.Add(leading.GetItem(j));
                    }
                    ElementSorter.mergeSort(lists);
                    System.Text.StringBuilder buf = new System.Text.StringBuilder();
                    for (j = 0; j < lists.Count; j++)
                    {
                        buf.Append(((Element)lists[j]).Text);
                    }
                    buf.Append("");
                    returnText = buf.ToString();
                }
                return returnText;
            }
        }

        #endregion
        /// <summary>
        /// Computed on each read by GetExtent, unlike Bounds, which returns the cached box that
        /// includes the side lists.
        /// </summary>
        internal System.Drawing.RectangleF Extent
        {
            get
            {
                return GetExtent();
            }
        }

        /// <summary>
        /// Recomputed only while style is Undefined, which each constructor and successful Add
        /// sets, so repeated reads reuse the result.
        /// </summary>
        internal override FontStyle Style
        {
            get
            {
                if (this.style == FontStyle.Undefined)
                    this.ComputeStyle();
                return this.style;
            }
        }

        /// <summary>
        /// With no main items, falls back to the first trailing item, then the first leading item,
        /// and throws InvalidOperationException when all three lists are empty.
        /// </summary>
        internal override System.Drawing.PointF Location
        {
            get
            {
                if (this.Count != 0)
                    return base.Location;
                if (hasTrailing)
                {
                    return this.trailing.GetItem(0).Location;
                }
                if (hasLeading)
                {
                    return this.leading.GetItem(0).Location;
                }
                throw new System.InvalidOperationException();
            }
            set
            {
                #region
                // All three lists move by the difference between the new point and the main items'
                // location, and the cached bounds shift by the same amount instead of being
                // recomputed. Example: location (10,20) set to (15,18) moves everything by (5,-2).
                System.Drawing.PointF pointF1 = new System.Drawing.PointF(value.X - base.Location.X, value.Y - base.Location.Y);
                this.Offset(pointF1);
                if (this.hasTrailing)
                {
                    this.trailing.Offset(pointF1);
                }
                if (this.hasLeading)
                {
                    this.leading.Offset(pointF1);
                }
                bounds.X += pointF1.X;
                this.bounds.Y += pointF1.Y;
                #endregion
            }
        }

        internal bool HasTrailing
        {
            get
            {
                return this.hasTrailing;
            }
        }

        internal bool HasLeading
        {
            get
            {
                return this.hasLeading;
            }
        }
        #region field
        /// <summary>
        /// Side lists are created lazily by AddLeading and AddTrailing. hasLeading and hasTrailing
        /// guard every read of them, and nothing in this class clears those flags.
        /// </summary>
        ElementList leading;
        ElementList trailing;
        /// <summary>
        /// Share of total text length a style flag needs before ComputeStyle adopts it; set to 0.7
        /// in the static constructor.
        /// </summary>
        private static float styleThreshold;
        bool hasTrailing;
        bool hasLeading;
        /// <summary>
        /// Cached box maintained by UpdateBounds and the Location setter; Bounds returns it without
        /// recomputing.
        /// </summary>
        System.Drawing.RectangleF bounds;
        /// <summary>
        /// Orders the mixed ScriptRun and Chunk list built in SplitByZoneWidth.
        /// </summary>
        public static IComparer RunComparer;
        /// <summary>
        /// Undefined marks the style as not yet computed, which the Style getter checks before
        /// calling ComputeStyle.
        /// </summary>
        FontStyle style;
        #endregion
        static ElementCollection()
        {
            styleThreshold = 0.7f;
            RunComparer = ScriptRun.CreateComparer();
        }
    }
}
