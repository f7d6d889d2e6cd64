/*
 * Groups laid-out text runs and layout elements into one unit, with two optional side groups of
 * runs: a primary group whose runs become subscript segments and a secondary group whose runs
 * become superscript segments. Add flattens incoming groups into the main leaves and merges
 * another StyledTextGroup's side groups into this one's, while AppendToPrimary and
 * AppendToSecondary fill the side groups directly. Every change rebuilds a cached rectangle from
 * the side groups, and Add also clears the cached font style that the FontStyle getter recomputes
 * lazily. BuildSegments gathers all runs as sorted TextSegments and merges neighbours that can
 * join, inserting spacing text between them.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Drawing;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    internal class StyledTextGroup : ShapeGroup 
    {
        /// <summary>
        /// Cached rectangle returned by Bounds; rebuilt by RecalculateBounds only from the primary
        /// and secondary groups, not from the main leaves.
        /// </summary>
        private RectangleF bounds;
        /// <summary>
        /// Share of text length a style must exceed to be part of the group's style; set to 0.7 in
        /// the static constructor.
        /// </summary>
        private static float styleThreshold;
        /// <summary>
        /// Set on the first AppendToPrimary call and never cleared; primaryItems is created at the
        /// same time.
        /// </summary>
        private bool hasPrimary;
        private ShapeGroup primaryItems;
        /// <summary>
        /// Set on the first AppendToSecondary call and never cleared; secondaryItems is created at
        /// the same time.
        /// </summary>
        private bool hasSecondary;
        private ShapeGroup secondaryItems;
        /// <summary>
        /// Orders the mixed list of TextSegments and LayoutElements built by CollectSegments.
        /// </summary>
        private static IComparer segmentComparer;
        /// <summary>
        /// Lazily computed style; Undefined marks the cache as stale so the FontStyle getter runs
        /// ComputeFontStyle.
        /// </summary>
        private FontStyle fontStyle;

        /// <summary>
        /// Copies each leaf of the given group through Add, so nested groups are flattened and
        /// bounds are rebuilt after every item.
        /// </summary>
        internal StyledTextGroup(ShapeGroup A_0)
        {
            for (int i = 0; i < A_0.LeafCount(); i++)
            {
                Add(A_0.GetItem(i));
                RecalculateBounds();
            }
            fontStyle = FontStyle.Undefined;
        }

        /// <summary>
        /// For each wrapper, the current element is added before AddBlankItem is called on that
        /// wrapper.
        /// </summary>
        internal StyledTextGroup(ElementList3 A_0)
        {
            foreach (ElementWrapper item in A_0)
            {
                Add(item.GetCurrent());
                item.AddBlankItem();
                RecalculateBounds();
            }
            fontStyle = FontStyle.Undefined;
        }

        internal StyledTextGroup(ArrayList A_0) : base(A_0)
        {
            RecalculateBounds();
            fontStyle = FontStyle.Undefined;
        }

        internal StyledTextGroup(TextRunEnumerator A_0) : base((LayoutItem)A_0)
        {
            RecalculateBounds();
            fontStyle = FontStyle.Undefined;
        }

        internal override void DrawElements(PageSizeItem A_0)
        {
            base.DrawElements(A_0);
            ShapeColors.DrawRectangle(A_0, Bounds, ShapeColors.LightGreenColor);
            if (hasSecondary)
            {
                secondaryItems.DrawElements(A_0);
                ShapeColors.DrawRectangle(A_0, secondaryItems.Bounds, ShapeColors.SecondaryHighlightColor);
            }
            if (hasPrimary)
            {
                primaryItems.DrawElements(A_0);
                ShapeColors.DrawRectangle(A_0, primaryItems.Bounds, ShapeColors.LightSeaGreenColor);
            }
        }

        /// <summary>
        /// Accepts runs and layout elements as leaves and flattens any group into them; returns
        /// false, with no state change, for any other type.
        /// </summary>
        internal override bool Add(LayoutItem A_0)
        {
            bool result = true;
            if (A_0 is TextRunEnumerator)
            {
                base.Add(A_0);
            }
            else if (A_0 is LayoutElement)
            {
                base.Add(A_0);
            }
            else if (A_0 is StyledTextGroup)
            {
                StyledTextGroup group = (StyledTextGroup)A_0;
                for (int i = 0; i < group.LeafCount(); i++)
                {
                    Add(group.GetItem(i));
                }
                // The other group's side items go to the matching side group here, unlike
                // AppendToPrimary and AppendToSecondary, which merge all three groups into one.
                if (group.hasSecondary)
                {
                    for (int k = 0; k < group.secondaryItems.LeafCount(); k++)
                    {
                        AppendToSecondary(group.secondaryItems.GetItem(k));
                    }
                }
                if (group.hasPrimary)
                {
                    for (int j = 0; j < group.primaryItems.LeafCount(); j++)
                    {
                        AppendToPrimary(group.primaryItems.GetItem(j));
                    }
                }
            }
            else if (A_0 is ShapeGroup)
            {
                // Each wrapped item is sent back through Add, so groups nested at any depth end up
                // as flat leaves.
                foreach (ElementWrapper item2 in (ShapeGroup)A_0)
                {
                    Add(item2.GetCurrent());
                }
            }
            else if (A_0 is LayoutBlockList)
            {
                foreach (ElementWrapper item3 in (LayoutBlockList)A_0)
                {
                    Add(item3.GetCurrent());
                }
            }
            else
            {
                result = false;
            }
            // Clearing the style forces the next FontStyle read to recount it, now that the leaves
            // have changed.
            if (result)
            {
                RecalculateBounds();
                fontStyle = FontStyle.Undefined;
            }
            return result;
        }

        /// <summary>
        /// Adds a run, or every item of a StyledTextGroup (leaves, secondary and primary alike), to
        /// the primary group; any other type throws.
        /// </summary>
        internal void AppendToPrimary(LayoutItem A_0)
        {
            hasPrimary = true;
            if (primaryItems == null)
            {
                primaryItems = new ShapeGroup();
            }
            // The side group takes only runs, so nested groups are flattened here one level at a
            // time.
            if (A_0 is TextRunEnumerator)
            {
                primaryItems.Add(A_0);
            }
            else if (A_0 is StyledTextGroup)
            {
                StyledTextGroup group = (StyledTextGroup)A_0;
                for (int i = 0; i < group.LeafCount(); i++)
                {
                    primaryItems.Add(group.GetItem(i));
                }
                if (group.hasSecondary)
                {
                    for (int j = 0; j < group.secondaryItems.LeafCount(); j++)
                    {
                        primaryItems.Add(group.secondaryItems.GetItem(j));
                    }
                }
                if (group.hasPrimary)
                {
                    for (int k = 0; k < group.primaryItems.LeafCount(); k++)
                    {
                        primaryItems.Add(group.primaryItems.GetItem(k));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException(PdfNamedAction.b("\u10d76/¯脱è \u0016ä", 5));
            }
            // Bounds are refreshed because primary items can move the top, left and right edges.
            // The cached font style is not cleared, since it counts only the main leaves.
            RecalculateBounds();
        }

        /// <summary>
        /// Works like AppendToPrimary but fills the secondary group, whose items can stretch the
        /// bottom edge instead of the top.
        /// </summary>
        internal void AppendToSecondary(LayoutItem A_0)
        {
            hasSecondary = true;
            if (secondaryItems == null)
            {
                secondaryItems = new ShapeGroup();
            }
            if (A_0 is TextRunEnumerator)
            {
                secondaryItems.Add(A_0);
            }
            else if (A_0 is StyledTextGroup)
            {
                StyledTextGroup group = (StyledTextGroup)A_0;
                for (int i = 0; i < group.LeafCount(); i++)
                {
                    secondaryItems.Add(group.GetItem(i));
                }
                if (group.hasSecondary)
                {
                    for (int j = 0; j < group.secondaryItems.LeafCount(); j++)
                    {
                        secondaryItems.Add(group.secondaryItems.GetItem(j));
                    }
                }
                if (group.hasPrimary)
                {
                    for (int k = 0; k < group.primaryItems.LeafCount(); k++)
                    {
                        secondaryItems.Add(group.primaryItems.GetItem(k));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException(PdfNamedAction.b("\u10d76/¯脱è \u0016ä", 6));
            }
            RecalculateBounds();
        }

        /// <summary>
        /// Starts from LayoutHelper's default rectangle and grows it to cover the side items.
        /// Primary items can raise the top and widen it; secondary items can lower the bottom and
        /// widen it.
        /// </summary>
        private void RecalculateBounds()
        {
            base.MarkDirty();
            bounds = LayoutHelper.GetDefaultBounds();
            if (hasPrimary)
            {
                for (int i = 0; i < primaryItems.LeafCount(); i++)
                {
                    // Raising the top keeps the bottom fixed. For example, with Top 100 and Height
                    // 20, an item at Top 90 gives Y 90 and Height 30, so the bottom stays at 120.
                    if (bounds.Top > primaryItems.GetItem(i).Bounds.Top)
                    {
                        bounds.Height += bounds.Top - primaryItems.GetItem(i).Bounds.Top;
                        bounds.Y = primaryItems.GetItem(i).Bounds.Y;
                    }
                    if (bounds.Left > primaryItems.GetItem(i).Bounds.Left)
                    {
                        bounds.Width += bounds.Left - primaryItems.GetItem(i).Bounds.Left;
                        bounds.X = primaryItems.GetItem(i).Bounds.X;
                    }
                    if (bounds.Right < primaryItems.GetItem(i).Bounds.Right)
                    {
                        bounds.Width += primaryItems.GetItem(i).Bounds.Right - bounds.Right;
                    }
                }
            }
            if (hasSecondary)
            {
                for (int k = 0; k < secondaryItems.LeafCount(); k++)
                {
                    if (bounds.Bottom < secondaryItems.GetItem(k).Bounds.Bottom)
                    {
                        bounds.Height += secondaryItems.GetItem(k).Bounds.Bottom - bounds.Bottom;
                    }
                    if (bounds.Left > secondaryItems.GetItem(k).Bounds.Left)
                    {
                        bounds.Width += bounds.Left - secondaryItems.GetItem(k).Bounds.Left;
                        bounds.X = secondaryItems.GetItem(k).Bounds.X;
                    }
                    if (bounds.Right < secondaryItems.GetItem(k).Bounds.Right)
                    {
                        bounds.Width += secondaryItems.GetItem(k).Bounds.Right - bounds.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Sums the text length of main leaves per style. A run can count toward several styles,
        /// since each flag is tested on its own. Each sum is then divided by the total length.
        /// </summary>
        private void ComputeFontStyle()
        {
            float[] array = new float[3];
            int totalLength = 0;
            for (int i = 0; i < LeafCount(); i++)
            {
                if ((GetItem(i).FontStyle & FontStyle.Regular) == FontStyle.Regular)
                {
                    array[0] += GetItem(i).Text.Length;
                }
                if ((GetItem(i).FontStyle & FontStyle.Bold) == FontStyle.Bold)
                {
                    array[1] += GetItem(i).Text.Length;
                }
                if ((GetItem(i).FontStyle & FontStyle.Italic) == FontStyle.Italic)
                {
                    array[2] += GetItem(i).Text.Length;
                }
                totalLength += GetItem(i).Text.Length;
            }
            // With no leaf text this is 0/0, which gives NaN for every entry. No entry then passes
            // the threshold, and the style becomes Mixed.
            for (int j = 0; j < 3; j++)
            {
                array[j] /= totalLength;
            }
            bool flag = false;
            // Every style above 0.7 is ORed in. For example, 10 bold and 2 regular characters give
            // 0.83 bold, which yields Bold. 6 bold and 6 italic characters give 0.5 each, which
            // passes none and yields Mixed.
            for (int k = 0; k < 3; k++)
            {
                if (array[k] > styleThreshold)
                {
                    switch (k)
                    {
                        case 0:
                            fontStyle |= FontStyle.Regular;
                            flag = true;
                            break;
                        case 1:
                            fontStyle |= FontStyle.Bold;
                            flag = true;
                            break;
                        case 2:
                            fontStyle |= FontStyle.Italic;
                            flag = true;
                            break;
                    }
                }
            }
            if (!flag)
            {
                fontStyle = FontStyle.Mixed;
            }
        }

        internal override RectangleF Bounds
        {
            get
            {
                return bounds;
            }
        }

        /// <summary>
        /// Returns the sorted segments, with each run of joinable text segments folded into its
        /// last segment and layout elements kept as separate entries. A_0 is passed through to
        /// every TextSegment. A_2 and A_3 feed the spacing calls, and A_1 controls padding before
        /// elements.
        /// </summary>
        internal ArrayList BuildSegments(bool A_0, RecognitionMode A_1, float A_2, float A_3)
        {
            ArrayList result = new ArrayList();
            if (HasNoContent())
            {
                return result;
            }
            ArrayList segments = CollectSegments(A_0);
            // pending holds the text of segments already passed over that join onto the next one,
            // plus the spacing between them; it is moved into a segment when a run ends.
            StringBuilder pending = new StringBuilder(LeafCount());
            TextSegment current = null;
            TextSegment previous = null;
            // Counts the spacing characters inserted into pending so the receiving segment's
            // character count can be raised by the same amount.
            int addedLength = 0;
            // Threaded by ref through every GetSpacing call, so the order in which segments are
            // visited affects the spacing produced.
            float spacingState = 0f;
            for (int index = 0; index < segments.Count; index++)
            {
                TextSegment segment = segments[index] as TextSegment;
                if (segment != null)
                {
                    if (index == 0)
                    {
                        // Only the very first entry gets leading spacing, measured from A_2.
                        string leading = segment.GetSpacing(A_2, A_3, ref spacingState);
                        if (leading.Length > 0)
                        {
                            segment.SetText(string.Concat(leading, segment.GetText()));
                        }
                    }
                    if (current != null)
                    {
                        pending.Append(current.GetText());
                        // The gap is measured from the right edge of the previous segment (its
                        // left plus its width) to this segment.
                        string gap = segment.GetSpacing(current.GetLeft() + current.GetBounds().Width, A_3, ref spacingState);
                        addedLength += gap.Length;
                        if (gap.Length > 0)
                        {
                            pending.Append(gap);
                        }
                        // When the new segment cannot join, the run ends. pending, which already
                        // ends with the previous segment's text, becomes that segment's full text,
                        // and the segment is emitted.
                        if (!segment.CanJoin(current))
                        {
                            current.SetText(pending.ToString());
                            current.SetCharCount(current.GetCharCount() + addedLength);
                            pending.Length = 0;
                            addedLength = 0;
                            // A sub- or superscript segment that ends a run takes the reference of
                            // the segment that follows it.
                            if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                            {
                                current.SetReference(segment.GetReference());
                            }
                            result.Add(current);
                        }
                    }
                }
                else
                {
                    LayoutElement element = segments[index] as LayoutElement;
                    if (element != null)
                    {
                        if (current != null)
                        {
                            pending.Append(current.GetText());
                            // Padding before an element is added only when the recognition mode is
                            // the enum's default value.
                            if (A_1 == default(RecognitionMode))
                            {
                                StringBuilder spaces = new StringBuilder();
                                // The number of spaces follows the distance measured in space
                                // widths, rounding only when the fraction exceeds 0.6. For
                                // example, 2.5 gives 2 spaces, 2.7 gives 3, and 0.5 gives none.
                                double ratio = (element.Bounds.Right - current.GetBounds().Right) / current.GetSpaceWidth();
                                if (ratio > 0.6f)
                                {
                                    int whole = (int)Math.Floor(ratio);
                                    int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
                                    for (int k = 0; k < count; k++)
                                    {
                                        spaces.Append(' ');
                                    }
                                }
                                pending.Append(spaces.ToString());
                            }
                            current.SetText(pending.ToString());
                            current.SetCharCount(current.GetCharCount() + addedLength);
                            if (current.GetSuperscriptState() != SuperscriptStateEnum.Regular)
                            {
                                current.SetReference(segment.GetReference());
                            }
                            result.Add(current);
                        }
                        // An element breaks any text run, so both trackers are cleared before the
                        // element itself is emitted.
                        previous = null;
                        current = null;
                        result.Add(element);
                        pending.Length = 0;
                        addedLength = 0;
                    }
                }
                // After each entry, current moves to the new segment. For an element this sets
                // current to null, because the cast to TextSegment failed.
                if (current != null)
                {
                    previous = current;
                }
                current = segment;
            }
            // The last segment is always emitted. If a joined run was still open, the pending text
            // and the spacing measured by the previous segment are put in front of it.
            if (current != null)
            {
                if (pending.Length != 0 && previous != null)
                {
                    string tail = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, A_3, ref spacingState);
                    // When the tail matches the string from that call, one extra character is
                    // counted.
                    if (tail == PdfNamedAction.b("", 14))
                    {
                        addedLength++;
                    }
                    current.SetCharCount(current.GetCharCount() + addedLength);
                    current.SetText(string.Concat(pending.ToString(), tail, current.GetText()));
                }
                result.Add(current);
            }
            return result;
        }

        /// <summary>
        /// Wraps primary runs as Subscript, secondary runs as Superscript and main runs as Regular;
        /// main-leaf layout elements are kept as they are. The combined list is then sorted so that
        /// positions, not groups, decide the order.
        /// </summary>
        private ArrayList CollectSegments(bool A_0)
        {
            ArrayList arrayList = new ArrayList();
            if (hasPrimary)
            {
                foreach (ElementWrapper item in primaryItems)
                {
                    TextRunEnumerator run = item.GetCurrent() as TextRunEnumerator;
                    if (run != null)
                    {
                        arrayList.Add(new TextSegment(run, A_0, SuperscriptStateEnum.Subscript));
                    }
                }
            }
            if (hasSecondary)
            {
                foreach (ElementWrapper item2 in secondaryItems)
                {
                    TextRunEnumerator run = item2.GetCurrent() as TextRunEnumerator;
                    if (run != null)
                    {
                        arrayList.Add(new TextSegment(run, A_0, SuperscriptStateEnum.Superscript));
                    }
                }
            }
            foreach (ElementWrapper item3 in this)
            {
                TextRunEnumerator run = item3.GetCurrent() as TextRunEnumerator;
                if (run != null)
                {
                    arrayList.Add(new TextSegment(run, A_0, SuperscriptStateEnum.Regular));
                    continue;
                }
                LayoutElement element = item3.GetCurrent() as LayoutElement;
                if (element != null)
                {
                    arrayList.Add(element);
                }
            }
            arrayList.Sort(segmentComparer);
            return arrayList;
        }

        /// <summary>
        /// Builds a new list on each read, with secondary items first and then primary items; main
        /// leaves are not included.
        /// </summary>
        internal ElementList3 AllElements
        {
            get
            {
                ElementList3 list = new ElementList3();
                if (hasSecondary)
                {
                    foreach (ElementWrapper item in secondaryItems)
                    {
                        list.Add(item);
                    }
                }
                if (hasPrimary)
                {
                    foreach (ElementWrapper item2 in primaryItems)
                    {
                        list.Add(item2);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Without side groups this is the base text. Otherwise the main, secondary and primary
        /// items are merged, sorted by ListSorter, and their texts joined, followed by a fixed
        /// suffix.
        /// </summary>
        internal override string Text
        {
            get
            {
                if (!hasSecondary && !hasPrimary)
                {
                    return base.Text;
                }
                ArrayList arrayList = new ArrayList();
                for (int i = 0; i < LeafCount(); i++)
                {
                    arrayList.Add(GetItem(i));
                }
                if (hasSecondary)
                {
                    for (int j = 0; j < secondaryItems.LeafCount(); j++)
                    {
                        arrayList.Add(secondaryItems.GetItem(j));
                    }
                }
                if (hasPrimary)
                {
                    for (int num = 0; num < primaryItems.LeafCount(); num++)
                    {
                        arrayList.Add(primaryItems.GetItem(num));
                    }
                }
                ListSorter.Sort(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                for (int k = 0; k < arrayList.Count; k++)
                {
                    stringBuilder.Append(((LayoutItem)arrayList[k]).Text);
                }
                stringBuilder.Append(PdfNamedAction.b("", 0));
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Hides the inherited member and forwards to the base ContentBounds method.
        /// </summary>
        internal new RectangleF ContentBounds
        {
            get
            {
                return base.ContentBounds();
            }
        }

        internal override FontStyle FontStyle
        {
            get
            {
                if (fontStyle == FontStyle.Undefined)
                {
                    ComputeFontStyle();
                }
                return fontStyle;
            }
        }

        /// <summary>
        /// Prefers the main leaves' location, then the first secondary item's, then the first
        /// primary item's; an empty group throws.
        /// </summary>
        internal override PointF Location
        {
            get
            {
                if (LeafCount() != 0)
                {
                    return base.Location;
                }
                if (hasSecondary)
                {
                    return secondaryItems.GetItem(0).Location;
                }
                if (hasPrimary)
                {
                    return primaryItems.GetItem(0).Location;
                }
                LeafCount();
                throw new InvalidOperationException(PdfNamedAction.b("\u10d76/¯脱è \u0016ä", 5));
            }
            set
            {
                // The shift is measured from the main leaves' location and applied to all three
                // groups and the cached bounds. For example, moving from (10,20) to (15,18) shifts
                // everything by (5,-2).
                PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
                OffsetAll(offset);
                if (hasSecondary)
                {
                    secondaryItems.OffsetAll(offset);
                }
                if (hasPrimary)
                {
                    primaryItems.OffsetAll(offset);
                }
                bounds.X += offset.X;
                bounds.Y += offset.Y;
            }
        }

        internal bool HasSecondary
        {
            get
            {
                return hasSecondary;
            }
        }

        internal bool HasPrimary
        {
            get
            {
                return hasPrimary;
            }
        }

        /// <summary>
        /// Sets the shared style threshold and the segment comparer once for all instances.
        /// </summary>
        static StyledTextGroup()
        {
            styleThreshold = 0.7f;
            segmentComparer = TextSegment.GetComparer();
        }
    }
}
