/*
 * Builds one text line out of layout elements and keeps two side collections, leading and
 * trailing, which are raised or lowered text kept apart from the main spans. Each way of adding
 * content flattens nested lines and groups into the main spans or into a side collection, then
 * refreshes the cached bounds and clears the cached style. WrapText turns the line into a list of
 * merged text fragments and spacing elements, taking leading runs as superscript and trailing runs
 * as subscript. Text, Anchor, SetAnchor and Render all read the side collections as well as the
 * main spans, and they use the flags, never null checks, to know whether a side collection exists.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word;

namespace FenteRa
{
    /// <summary>
    /// A line of text spans, plus optional leading and trailing collections that are created lazily
    /// and are only touched when the matching flag is set.
    /// </summary>
    internal class TextLine : LineCollection
    {
        /// <summary>
        /// Share of the line's characters that a style must exceed to count as the line's style;
        /// set to 0.7 in the static constructor.
        /// </summary>
        private static readonly float dominanceThreshold;
        /// <summary>
        /// Orders the mixed list of TextFragment and SpacingElement items built by CollectFragments
        /// before WrapText walks it.
        /// </summary>
        private static readonly IComparer fragmentComparer;
        /// <summary>
        /// Cached style of the line; Undefined means not yet computed, and every content change
        /// sets it back to Undefined so TextStyle recomputes it.
        /// </summary>
        private PageElement.FontStyle textStyle;
        /// <summary>
        /// Set once the first leading element is added and never cleared; it guards every use of
        /// the leading collection.
        /// </summary>
        private bool hasLeading;
        private bool hasTrailing;
        private LineCollection leading;
        private LineCollection trailing;
        /// <summary>
        /// Cached extent returned by Bounds, rebuilt by UpdateBounds and shifted directly by
        /// SetAnchor.
        /// </summary>
        private RectangleF bounds;

        /// <summary>
        /// Copies each span of the source into this line, refreshing the bounds after each one.
        /// </summary>
        internal TextLine(LineCollection source)
            : base()
        {
            for (int i = 0; i < source.Count2(); i++)
            {
                ((PageElementGroup)this).AddElement(source.GetSpan(i));
                UpdateBounds();
            }
            textStyle = PageElement.FontStyle.Undefined;
        }
        /// <summary>
        /// Moves each element out of the source line: the element is added here and its slot is
        /// then detached from the source, so the source is emptied as it is read.
        /// </summary>
        internal TextLine(ElementLine source)
            : base()
        {
            foreach(ElementSlot slot in source)
            {
                ((PageElementGroup)this).AddElement(slot.Element());
                slot.Detach();
                UpdateBounds();
            }
            textStyle = PageElement.FontStyle.Undefined;
        }
        internal TextLine(ArrayList elements)
            : base(elements)
        {
            UpdateBounds();
            textStyle = PageElement.FontStyle.Undefined;
        }
        internal TextLine(TextRun run)
            :base(run)
        {
            UpdateBounds();
            textStyle = PageElement.FontStyle.Undefined;
        }
        /// <summary>
        /// Draws the main spans and the line outline first, then each side collection with its own
        /// outline pen, trailing before leading.
        /// </summary>
        internal override void Render(RenderContext context)
        {
            base.Render(context);
            LayoutRenderer.DrawOutline(context, Bounds(), LayoutRenderer.LinePen);
            if (hasTrailing)
            {
                ((LayoutElement)trailing).Render(context);
                LayoutRenderer.DrawOutline(context, trailing.Bounds(), LayoutRenderer.TrailingPen);
            }
            if (hasLeading)
            {
                ((LayoutElement)leading).Render(context);
                LayoutRenderer.DrawOutline(context, leading.Bounds(), LayoutRenderer.LeadingPen);
            }
        }
        /// <summary>
        /// Text runs and spacing elements go straight into the main spans. A TextLine is flattened:
        /// its spans join the main spans and its own trailing and leading parts go through
        /// AddTrailing and AddLeading. LineCollection and AlignedGroup are flattened into the main
        /// spans. Any other element is refused and false is returned. The bounds are refreshed and
        /// the style is cleared only when something was added.
        /// </summary>
        internal override bool AddElement(LayoutElement element)
        {
            bool added = true;
            if (element is TextRun || element is SpacingElement)
            {
                base.AddElement(element);
            }
            else
            {
                // TextLine is tested before LineCollection, so that a TextLine keeps its leading
                // and trailing parts rather than being flattened as a plain LineCollection.
                TextLine line = element as TextLine;
                if (line != null)
                {
                    for (int i = 0; i < line.Count2(); i++)
                    {
                        ((PageElementGroup)this).AddElement(line.GetSpan(i));
                    }
                    if (line.hasTrailing)
                    {
                        for (int i = 0; i < line.trailing.Count2(); i++)
                        {
                            AddTrailing(line.trailing.GetSpan(i));
                        }
                    }
                    if (line.hasLeading)
                    {
                        for (int i = 0; i < line.leading.Count2(); i++)
                        {
                            AddLeading(line.leading.GetSpan(i));
                        }
                    }
                }
                else
                {
                    LineCollection lines = element as LineCollection;
                    if (lines != null)
                    {
                        foreach (ElementSlot slot in lines)
                        {
                            ((PageElementGroup)this).AddElement(slot.Element());
                        }
                    }
                    else
                    {
                        AlignedGroup group = element as AlignedGroup;
                        if (group != null)
                        {
                            foreach (ElementSlot slot in group)
                            {
                                ((PageElementGroup)this).AddElement(slot.Element());
                            }
                        }
                        else
                        {
                            added = false;
                        }
                    }
                }
            }
            if (added)
            {
                UpdateBounds();
                textStyle = PageElement.FontStyle.Undefined;
            }
            return added;
        }
        /// <summary>
        /// Puts a text run, or every span of a TextLine, into the leading collection. A TextLine's
        /// main, trailing and leading spans all become leading spans here, so their own roles are
        /// lost. Any other element type throws.
        /// </summary>
        internal void AddLeading(LayoutElement element)
        {
            hasLeading = true;
            if (leading == null)
            {
                leading = new LineCollection();
            }
            TextLine line = element as TextLine;
            if (element is TextRun)
            {
                ((PageElementGroup)leading).AddElement(element);
            }
            else if (line != null)
            {
                for (int i = 0; i < line.Count2(); i++)
                {
                    ((PageElementGroup)leading).AddElement(line.GetSpan(i));
                }
                if (line.hasTrailing)
                {
                    for (int i = 0; i < line.trailing.Count2(); i++)
                    {
                        ((PageElementGroup)leading).AddElement(line.trailing.GetSpan(i));
                    }
                }
                if (line.hasLeading)
                {
                    for (int i = 0; i < line.leading.Count2(); i++)
                    {
                        ((PageElementGroup)leading).AddElement(line.leading.GetSpan(i));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
            }
            UpdateBounds();
        }
        /// <summary>
        /// Mirrors AddLeading for the trailing collection. A TextLine's main, leading and trailing
        /// spans all become trailing spans, and any other element type throws.
        /// </summary>
        internal void AddTrailing(LayoutElement element)
        {
            hasTrailing = true;
            if (trailing == null)
            {
                trailing = new LineCollection();
            }
            TextLine line = element as TextLine;
            if (element is TextRun)
            {
                ((PageElementGroup)trailing).AddElement(element);
            }
            else if (line != null)
            {
                for (int i = 0; i < line.Count2(); i++)
                {
                    ((PageElementGroup)trailing).AddElement(line.GetSpan(i));
                }
                if (line.hasTrailing)
                {
                    for (int i = 0; i < line.trailing.Count2(); i++)
                    {
                        ((PageElementGroup)trailing).AddElement(line.trailing.GetSpan(i));
                    }
                }
                if (line.hasLeading)
                {
                    for (int i = 0; i < line.leading.Count2(); i++)
                    {
                        ((PageElementGroup)trailing).AddElement(line.leading.GetSpan(i));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 0));
            }
            UpdateBounds();
        }
        /// <summary>
        /// Invalidates the base layout, then starts from the empty bounds and grows them with the
        /// side collections only. A leading span can raise the top and widen left or right; a
        /// trailing span can lower the bottom and widen left or right. For example, with a top of
        /// 100 and a leading span whose top is 92, the height grows by 8 and Y becomes 92. With a
        /// bottom of 120 and a trailing span whose bottom is 126, the height grows by 6.
        /// </summary>
        private void UpdateBounds()
        {
            int i;
            base.InvalidateLayout();
            bounds = LayoutHelper.EmptyBounds();
            if (hasLeading)
            {
                for (i = 0; i < leading.Count2(); i++)
                {
                    // Y is moved up together with the height increase, so the bottom edge stays
                    // where it was.
                    if (bounds.Top > leading.GetSpan(i).Bounds().Top)
                    {
                        bounds.Height += bounds.Top - leading.GetSpan(i).Bounds().Top;
                        bounds.Y = leading.GetSpan(i).Bounds().Y;
                    }
                    if (bounds.Left > leading.GetSpan(i).Bounds().Left)
                    {
                        bounds.Width += bounds.Left - leading.GetSpan(i).Bounds().Left;
                        bounds.X = leading.GetSpan(i).Bounds().X;
                    }
                    if (bounds.Right < leading.GetSpan(i).Bounds().Right)
                    {
                        bounds.Width += leading.GetSpan(i).Bounds().Right - bounds.Right;
                    }
                }
            }
            if (hasTrailing)
            {
                for (i = 0; i < trailing.Count2(); i++)
                {
                    if (bounds.Bottom < trailing.GetSpan(i).Bounds().Bottom)
                    {
                        bounds.Height += trailing.GetSpan(i).Bounds().Bottom - bounds.Bottom;
                    }
                    if (bounds.Left > trailing.GetSpan(i).Bounds().Left)
                    {
                        bounds.Width += bounds.Left - trailing.GetSpan(i).Bounds().Left;
                        bounds.X = trailing.GetSpan(i).Bounds().X;
                    }
                    if (bounds.Right < trailing.GetSpan(i).Bounds().Right)
                    {
                        bounds.Width += trailing.GetSpan(i).Bounds().Right - bounds.Right;
                    }
                }
            }
        }
        /// <summary>
        /// Weighs each style by character count over the main spans. A span with several style
        /// flags counts toward each of them. For example, 12 characters with 10 bold gives a bold
        /// share of 0.83, which is above 0.7, so Bold is set. If no share exceeds the threshold,
        /// the style becomes Mixed.
        /// </summary>
        private void ComputeTextStyle()
        {
            int i = 0;
            // Index 0 is Regular, 1 is Bold and 2 is Italic; the switch below relies on this
            // order.
            float[] shares = new float[3];
            int total = 0;
            for (int k = 0; k < Count2(); k++)
            {
                if ((GetSpan(k).TextStyle() & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
                {
                    shares[0] += GetSpan(k).Text().Length;
                }
                if ((GetSpan(k).TextStyle() & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
                {
                    shares[1] += GetSpan(k).Text().Length;
                }
                if ((GetSpan(k).TextStyle() & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
                {
                    shares[2] += GetSpan(k).Text().Length;
                }
                total += GetSpan(k).Text().Length;
            }
            // Turns the character counts into fractions of the total length of the main spans.
            for (i = 0; i < 3; i++)
            {
                shares[i] /= total;
            }
            bool dominant = false;
            for (i = 0; i < 3; i++)
            {
                if (shares[i] > TextLine.dominanceThreshold)
                {
                    switch (i)
                    {
                        case 0:
                        // Styles are ORed into the cached value, so more than one style can be set
                        // only when several flags each exceed the threshold on the same spans.
                        textStyle |= PageElement.FontStyle.Regular;
                        dominant = true;
                        break;
                        case 1:
                        textStyle |= PageElement.FontStyle.Bold;
                        dominant = true;
                        break;
                        case 2:
                        textStyle |= PageElement.FontStyle.Italic;
                        dominant = true;
                        break;
                    }
                }
            }
            if (!dominant)
            {
            textStyle = PageElement.FontStyle.Mixed;
            }
        }
        internal override RectangleF Bounds()
        {
            return bounds;
        }
        /// <summary>
        /// Returns an empty list when every element is empty. Otherwise it walks the sorted
        /// fragments and joins each chain of fragments for which Continues holds into the last
        /// fragment of the chain, putting the computed gap strings between the pieces. A spacing
        /// element closes the open chain and is itself added to the result. The carry value is
        /// passed by reference through every SpacingBefore call, so the spacing left over from one
        /// gap affects the next.
        /// </summary>
        internal ArrayList WrapText(bool flag, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spaceWidth)
        {
            ArrayList result = new System.Collections.ArrayList();
            if (AllElementsEmpty())
            {
                return result;
            }
            ArrayList items = CollectFragments(flag);
            StringBuilder pending = new System.Text.StringBuilder(Count2());
            TextFragment current = null;
            TextFragment previous = null;
            int added = 0;
            float carry = 0.0F;
            string lead;
            string gap;
            SpacingElement spacing;
            StringBuilder spaces;
            for (int index = 0; index < items.Count; index++)
            {
                TextFragment fragment = items[index] as TextFragment;
                if (fragment != null)
                {
                    // Only the first item is given leading spacing measured from lineStart.
                    if (index == 0)
                    {
                        lead = fragment.SpacingBefore(lineStart, spaceWidth, ref carry);
                        if (lead.Length > 0)
                        {
                            fragment.SetText(lead + fragment.Text());
                        }
                    }
                    if (current != null)
                    {
                        // The pending buffer collects the text of each chain member followed by
                        // the gap to the next fragment; added counts the gap characters so they
                        // can be recorded as extra characters.
                        pending.Append(current.Text());
                        gap = fragment.SpacingBefore(current.Left() + current.Size().Width, spaceWidth, ref carry);
                        added += gap.Length;
                        if (gap.Length > 0)
                        {
                            pending.Append(gap);
                        }
                        // When the chain breaks, the previous fragment takes all of the pending
                        // text and is emitted, and the buffer and counter start again for the new
                        // chain.
                        if (!fragment.Continues(current))
                        {
                            current.SetText(pending.ToString());
                            current.SetExtraChars(current.ExtraChars() + added);
                            pending.Length = 0;
                            added = 0;
                            if (current.ScriptState() != PageElement.SuperscriptStateEnum.Regular)
                            {
                                current.AttachScript(fragment.Script());
                            }
                            result.Add(current);
                        }
                    }
                }
                else
                {
                    spacing = items[index] as SpacingElement;
                    if (spacing != null)
                    {
                        if (current != null)
                        {
                            pending.Append(current.Text());
                            // Spaces are estimated from distances only in the default recognition
                            // mode; in the other modes nothing is inserted before the spacing
                            // element.
                            if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                            {
                                spaces = new StringBuilder();
                                float distance = spacing.Bounds().Right - current.Bounds().Right;
                                float charWidth = current.CharWidth();
                                double ratio = distance / charWidth;
                                // The distance is measured in character widths. A space is added
                                // only above 0.6 of a width, and a fractional part above 0.6
                                // rounds up. For example, a distance of 25 with a width of 10
                                // gives a ratio of 2.5 and 2 spaces, a ratio of 2.7 gives 3
                                // spaces, and a ratio of 0.5 gives none.
                                if (ratio > 0.6f)
                                {
                                    int whole = (int)Math.Floor(ratio);
                                    int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                    for (int n = 0; n < count; n++)
                                    {
                                        spaces.Append(' ');
                                    }
                                }
                                pending.Append(spaces.ToString());
                            }
                            current.SetText(pending.ToString());
                            current.SetExtraChars(current.ExtraChars() + added);
                            if (current.ScriptState() != PageElement.SuperscriptStateEnum.Regular)
                            {
                                current.AttachScript(fragment.Script());
                            }
                            result.Add(current);
                        }
                        // Clearing both references here means the next fragment starts a new chain
                        // and gets no gap computed against text before the spacing element.
                        previous = null;
                        current = null;
                        result.Add(spacing);
                        pending.Length = 0;
                        added = 0;
                    }
                }
                if (current != null)
                {
                    previous = current;
                }
                // For a spacing item fragment is null, so current also becomes null here.
                current = fragment;
            }
            // The last fragment is emitted after the loop. If a chain is still pending, its text
            // and a final gap are put in front of the fragment's own text, and one more extra
            // character is counted when that gap matches a fixed string.
            if (current != null)
            {
                if (pending.Length != 0 && previous != null)
                {
                    string tail = previous.SpacingBefore(current.Left() + current.Size().Width, spaceWidth, ref carry);
                    if (tail == LanvoDex.Actions.PdfNamedAction.b("", 13))
                    {
                        added++;
                    }
                    current.SetExtraChars(current.ExtraChars() + added);
                    current.SetText(pending.ToString() + tail + current.Text());
                }
                result.Add(current);
            }
            return result;
        }
        /// <summary>
        /// Leading runs are wrapped as superscript fragments, trailing runs as subscript fragments
        /// and main runs as regular fragments. Main spacing elements are added as they are, and
        /// elements of other types are skipped. The list is then sorted so that the side fragments
        /// fall into place among the main ones.
        /// </summary>
        private ArrayList CollectFragments(bool flag)
        {
            ArrayList fragments = new ArrayList();
            TextRun leadingRun = null;
            TextRun trailingRun = null;
            if (hasLeading)
            {
                foreach (ElementSlot slot in leading)
                {
                    leadingRun = slot.Element() as TextRun;
                    if (leadingRun != null)
                    {
                        fragments.Add(new TextFragment(leadingRun, flag, PageElement.SuperscriptStateEnum.Superscript));
                    }
                }
            }
            if (hasTrailing)
            {
                foreach (ElementSlot slot in trailing)
                {
                    trailingRun = slot.Element() as TextRun;
                    if (trailingRun != null)
                    {
                        fragments.Add(new TextFragment(trailingRun, flag, PageElement.SuperscriptStateEnum.Subscript));
                    }
                }
            }
            TextRun run = null;
            SpacingElement spacing = null;
            foreach (ElementSlot slot in this)
            {
                run = slot.Element() as TextRun;
                if (run != null)
                {
                    fragments.Add(new TextFragment(run, flag, PageElement.SuperscriptStateEnum.Regular));
                }
                else
                {
                    spacing = slot.Element() as SpacingElement;
                    if (spacing != null)
                    {
                        fragments.Add(spacing);
                    }
                }
            }
            fragments.Sort(TextLine.fragmentComparer);
            return fragments;
        }
        /// <summary>
        /// Returns the slots of the side collections only, trailing first and then leading; main
        /// spans are never included.
        /// </summary>
        internal ElementLine Items()
        {
            ElementLine items = new ElementLine();
            if (hasTrailing)
            {
                foreach (ElementSlot slot in trailing)
                {
                    items.Append(slot);
                }
            }
            if (hasLeading)
            {
                foreach (ElementSlot slot in leading)
                {
                    items.Append(slot);
                }
            }
            return items;
        }
        /// <summary>
        /// With no side collections this gives the base text. Otherwise the main and side spans are
        /// merged, sorted by position and joined, and a fixed string is added at the end.
        /// </summary>
        internal override string Text()
        {
            string text = null;
            if ((hasTrailing | hasLeading))
            {
            ArrayList spans = new ArrayList();
            for (int k = 0; k < Count2(); k++)
            {
            spans.Add(GetSpan(k));
            }
            if (hasTrailing)
            {
            for (int k = 0; k < trailing.Count2(); k++)
            {
            spans.Add(trailing.GetSpan(k));
            }
            }
            if (hasLeading)
            {
            for (int k = 0; k < leading.Count2(); k++)
            {
            spans.Add(leading.GetSpan(k));
            }
            }
            ListHelper.SortByPosition(spans);
            StringBuilder builder = new StringBuilder();
            for (int k = 0; k < spans.Count; k++)
            {
                    builder.Append(((LayoutElement)spans[k]).Text());
            }
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 18));
            text = builder.ToString();
            }
            else
            {
            text = base.Text();
            }
            return text;
        }
        /// <summary>
        /// Computes the style lazily on first use, and again after any content change.
        /// </summary>
        internal override PageElement.FontStyle TextStyle()
        {
            if (textStyle == PageElement.FontStyle.Undefined)
            {
            ComputeTextStyle();
            }
            return textStyle;
        }
        /// <summary>
        /// Prefers the base anchor of the main spans, then the first trailing span, then the first
        /// leading span. It throws when the line has none of these.
        /// </summary>
        internal override PointF Anchor()
        {
            if (Count2() != 0)
            {
            return base.Anchor();
            }
            else if (hasTrailing)
            {
                return trailing.GetSpan(0).Anchor();
            }
            else if (hasLeading)
            {
                return leading.GetSpan(0).Anchor();
            }
            else
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 9));
            }
        }
        /// <summary>
        /// The offset is taken from the base anchor of the main spans, and the same offset is
        /// applied to both side collections. The cached bounds are shifted, not rebuilt, so they
        /// stay in step without a call to UpdateBounds.
        /// </summary>
        internal override void SetAnchor(PointF anchor)
        {
            PointF offset = new PointF(anchor.X - base.Anchor().X, anchor.Y - base.Anchor().Y);
            Offset(offset);
            if (hasTrailing)
            {
                trailing.Offset(offset);
            }
            if (hasLeading)
            {
                leading.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
        internal bool HasTrailing()
        {
            return hasTrailing;
        }
        internal bool HasLeading()
        {
            return hasLeading;
        }
        /// <summary>
        /// The comparer is created once for all lines, and the threshold is set here.
        /// </summary>
        static TextLine()
        {
            dominanceThreshold = 0.7f;
            fragmentComparer = TextFragment.CreateComparer();
        }
    }

}
