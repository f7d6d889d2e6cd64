/*
 * Groups the elements of one visual line of text into a main group plus two optional side groups,
 * superscripts and subscripts, and turns them into runs for a flow document. The constructors,
 * TryAppend, AppendLeft and AppendRight fill these groups, and each one refreshes a cached
 * combined rectangle. Bounds returns that rectangle and Shift moves it. BuildRuns gathers
 * fragments from all three groups, sorts them, and joins neighbouring fragments with spaces
 * inferred from their horizontal gaps, emitting inline objects as separate runs. Style is computed
 * on first request and cached until the content changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System.Linq;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
    
    internal class TextLine : ElementGroup
    {
        /// <summary>
        /// Share of a line's characters that one style must exceed before DetermineStyle assigns
        /// that style to the whole line.
        /// </summary>
        private static float styleThreshold;
        /// <summary>
        /// Shared by all lines; CollectFragments sorts with it, so BuildRuns always walks fragments
        /// in this comparer's order rather than insertion order.
        /// </summary>
        private static IComparer fragmentComparer;

        /// <summary>
        /// Created on the first AppendLeft call; it stays null until then, so every read is guarded
        /// by hasSuperscripts.
        /// </summary>
        private ElementGroup superscripts;
        /// <summary>
        /// Created on the first AppendRight call; every read is guarded by hasSubscripts.
        /// </summary>
        private ElementGroup subscripts;
        private bool hasSuperscripts;
        private bool hasSubscripts;
        /// <summary>
        /// Rectangle covering the main group and both side groups; Bounds returns this instead of
        /// the base rectangle, so it must be refreshed after any content change.
        /// </summary>
        private RectangleF bounds;
        /// <summary>
        /// Undefined means the style has not been computed yet; content changes reset it so Style
        /// recomputes it on the next call.
        /// </summary>
        private FontStyle style;

        static TextLine()
        {
            styleThreshold = 0.7f;
            fragmentComparer = TextFragment.CreateComparer();
        }

        #region 构造器
        /// <summary>
        /// Copies each element of the group by index without changing the group, and recomputes the
        /// bounds after every addition.
        /// </summary>
        internal TextLine(ElementGroup group)
        {
            int index = 0;

            while (index < group.Count())
            {
                //成员列表添加等同层级成员
                this.Add(group.ElementAt(index));
                this.RecalculateBounds();
                index++;
            }

            this.style = FontStyle.Undefined;
        }
        /// <summary>
        /// Reads each run's element before detaching the run; detaching first would lose the
        /// element.
        /// </summary>
        internal TextLine(ElementCollection runs)
        {
            foreach (IRun run in runs)
            {
                this.Add(run.Element());
                run.Detach();
                this.RecalculateBounds();
            }
            this.style = FontStyle.Undefined;
        }
        /// <summary>
        /// The base constructor takes the elements, so bounds are computed once over the whole
        /// list.
        /// </summary>
        internal TextLine(ArrayList elements)
            : base(elements)
        {
            this.RecalculateBounds();
            this.style = FontStyle.Undefined;
        }
        internal TextLine(TextElement element)
            : base(element)
        {
            this.RecalculateBounds();
            this.style = FontStyle.Undefined;
        }
        #endregion

        #region 绘制
        /// <summary>
        /// The base draws the main group; the outline uses the combined Bounds, so it also encloses
        /// the side groups, which are then drawn and outlined in their own pens.
        /// </summary>
        internal override void Draw(PageCanvas 视图)
        {
            base.Draw(视图);
            PaintHelper.DrawRectangle(视图, this.Bounds(), PaintHelper.LinePen);
            if (this.hasSubscripts)
            {
                this.subscripts.Draw(视图);
                PaintHelper.DrawRectangle(视图, this.subscripts.Bounds(), PaintHelper.SubscriptPen);
            }
            if (this.hasSuperscripts)
            {
                this.superscripts.Draw(视图);
                PaintHelper.DrawRectangle(视图, this.superscripts.Bounds(), PaintHelper.SuperscriptPen);
            }
        }
        #endregion

        #region 添加元素
        /// <summary>
        /// Text elements and inline objects go to the base TryAppend, whose result is ignored, so
        /// this path always reports success. Another TextLine is merged by role: its main elements
        /// go to the main group, its subscripts through AppendRight and its superscripts through
        /// AppendLeft. For groups and segment sources, each run's element is added. Any other
        /// element returns false and leaves the line unchanged.
        /// </summary>
        internal override bool TryAppend(LayoutElement _元素)
        {
            bool appended = true;
            if (_元素 is TextElement || _元素 is InlineObject)
            {
                base.TryAppend(_元素);
            }
            else
            {
                TextLine line = _元素 as TextLine;
                if (line != null)
                {
                    int i;
                    for (i = 0; i < line.Count(); i++)
                    {
                        this.Add(line.ElementAt(i));
                    }
                    if (line.hasSubscripts)
                    {
                        for (i = 0; i < line.subscripts.Count(); i++)
                        {
                            this.AppendRight(line.subscripts.ElementAt(i));
                        }
                    }
                    if (line.hasSuperscripts)
                    {
                        for (i = 0; i < line.superscripts.Count(); i++)
                        {
                            this.AppendLeft(line.superscripts.ElementAt(i));
                        }
                    }
                }
                else
                {
                    ElementGroup group = _元素 as ElementGroup;
                    if (group != null)
                    {
                        foreach (IRun run in group)
                        {
                            this.Add(run.Element());
                        }
                    }
                    else
                    {
                        ISegmentSource source = _元素 as ISegmentSource;
                        if (source != null)
                        {
                            foreach (IRun run in source)
                            {
                                this.Add(run.Element());
                            }
                        }
                        else
                        {
                            appended = false;
                        }
                    }
                }
            }

            // Only a successful append refreshes the bounds and clears the cached style, because
            // the style depends on the characters now in the line.
            if (appended)
            {
                this.RecalculateBounds();
                this.style = FontStyle.Undefined;
            }
            return appended;
        }

        /// <summary>
        /// Adds to the superscript group, creating it on first use. A TextLine argument is
        /// flattened: its main, subscript and superscript elements all become superscripts here.
        /// Any other element type throws.
        /// </summary>
        internal void AppendLeft(LayoutElement _元素)
        {
            int i;

            this.hasSuperscripts = true;
            if (this.superscripts == null)
            {
                this.superscripts = new ElementGroup();
            }

            if (_元素 is TextElement)
            {
                this.superscripts.Add(_元素);
            }
            else if (_元素 is TextLine)
            {
                TextLine line = (TextLine)_元素;
                for (i = 0; i < line.Count(); i++)
                {
                    this.superscripts.Add(line.ElementAt(i));
                }
                if (line.hasSubscripts)
                {
                    for (i = 0; i < line.subscripts.Count(); i++)
                    {
                        this.superscripts.Add(line.subscripts.ElementAt(i));
                    }
                }
                if (line.hasSuperscripts)
                {
                    for (i = 0; i < line.superscripts.Count(); i++)
                    {
                        this.superscripts.Add(line.superscripts.ElementAt(i));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 1));
            }

            // Superscripts widen the cached rectangle, so it is rebuilt after each call.
            this.RecalculateBounds();
        }

        /// <summary>
        /// Mirror of AppendLeft for the subscript group: a TextLine argument is flattened entirely
        /// into subscripts, and other element types throw.
        /// </summary>
        internal void AppendRight(LayoutElement _元素)
        {
            int i;

            this.hasSubscripts = true;
            if (this.subscripts == null)
            {
                this.subscripts = new ElementGroup();
            }

            if (_元素 is TextElement)
            {
                this.subscripts.Add(_元素);
            }
            else if (_元素 is TextLine)
            {
                TextLine line = (TextLine)_元素;
                for (i = 0; i < line.Count(); i++)
                {
                    this.subscripts.Add(line.ElementAt(i));
                }
                if (line.hasSubscripts)
                {
                    for (i = 0; i < line.subscripts.Count(); i++)
                    {
                        this.subscripts.Add(line.subscripts.ElementAt(i));
                    }
                }
                if (line.hasSuperscripts)
                {
                    for (i = 0; i < line.superscripts.Count(); i++)
                    {
                        this.subscripts.Add(line.superscripts.ElementAt(i));
                    }
                }
            }
            else
            {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("", 5));
            }

            this.RecalculateBounds();
        }
        #endregion

        #region 查找源数据边界
        /// <summary>
        /// Refreshes the base group's bounds, then starts from the rectangle
        /// RectangleFactory.Create returns and widens it to cover the side groups: superscripts may
        /// extend the top, left and right edges, subscripts the bottom, left and right edges.
        /// </summary>
        private void RecalculateBounds()
        {
            int i;
            base.CalculateBounds();
            this.bounds = RectangleFactory.Create();
            if (this.hasSuperscripts)
            {
                for (i = 0; i < this.superscripts.Count(); i += 1)
                {
                    // Moving the top up keeps the bottom fixed by growing the height by the same
                    // amount. For example, Top 100 and Height 12 with a superscript top of 96 give
                    // Height 16 and Y 96, so Bottom stays 112.
                    if (this.bounds.Top > this.superscripts.ElementAt(i).Bounds().Top)
                    {
                        this.bounds.Height += this.bounds.Top - this.superscripts.ElementAt(i).Bounds().Top;
                        this.bounds.Y = this.superscripts.ElementAt(i).Bounds().Y;
                    }
                    // Left is extended the same way: the width grows by the difference, then X
                    // moves, so Right stays put.
                    if (this.bounds.Left > this.superscripts.ElementAt(i).Bounds().Left)
                    {
                        this.bounds.Width += this.bounds.Left - this.superscripts.ElementAt(i).Bounds().Left;
                        this.bounds.X = this.superscripts.ElementAt(i).Bounds().X;
                    }
                    if (this.bounds.Right < this.superscripts.ElementAt(i).Bounds().Right)
                    {
                        this.bounds.Width += this.superscripts.ElementAt(i).Bounds().Right - this.bounds.Right;
                    }
                }
            }
            if (this.hasSubscripts)
            {
                for (i = 0; i < this.subscripts.Count(); i += 1)
                {
                    // Only the bottom edge is extended for subscripts, so the height grows and Y
                    // stays unchanged.
                    if (this.bounds.Bottom < this.subscripts.ElementAt(i).Bounds().Bottom)
                    {
                        this.bounds.Height += this.subscripts.ElementAt(i).Bounds().Bottom - this.bounds.Bottom;
                    }
                    if (this.bounds.Left > this.subscripts.ElementAt(i).Bounds().Left)
                    {
                        this.bounds.Width += this.bounds.Left - this.subscripts.ElementAt(i).Bounds().Left;
                        this.bounds.X = this.subscripts.ElementAt(i).Bounds().X;
                    }
                    if (this.bounds.Right < this.subscripts.ElementAt(i).Bounds().Right)
                    {
                        this.bounds.Width += this.subscripts.ElementAt(i).Bounds().Right - this.bounds.Right;
                    }
                }
            }
        }
        #endregion

        #region 字体样式
        /// <summary>
        /// 确定行内字体样式
        /// </summary>
        private void DetermineStyle()
        {
            //用于计数字体样式
            float[] counts = new float[3];
            // Total character count of the main group; side-group elements are not counted.
            int total = 0;
            bool found;
            int j;

            // An element counts toward every style flag it carries, so one element can add to both
            // the regular and the bold tallies.
            for (j = 0; j < this.Count(); j++)
            {
                if ((this.ElementAt(j).Style() & FontStyle.Regular) == FontStyle.Regular)
                {
                    counts[0] += this.ElementAt(j).Text().Length;
                }
                if ((this.ElementAt(j).Style() & FontStyle.Bold) == FontStyle.Bold)
                {
                    counts[1] += this.ElementAt(j).Text().Length;
                }
                if ((this.ElementAt(j).Style() & FontStyle.Italic) == FontStyle.Italic)
                {
                    counts[2] += this.ElementAt(j).Text().Length;
                }
                total += this.ElementAt(j).Text().Length;
            }

            // Turns the tallies into fractions of all characters.
            for (j = 0; j < 3; j++)
            {
                counts[j] /= total;
            }

            found = false;

            // Each style above the threshold is OR-ed in. For example, 10 characters with 8 bold
            // and 2 regular give bold 0.8 and regular 0.2, so only Bold is set.
            for (j = 0; j < 3; j++)
            {
                if (counts[j] > styleThreshold)
                {
                    switch (j)
                    {
                        case 0:
                            this.style |= FontStyle.Regular;
                            found = true;
                            break;
                        case 1:
                            this.style |= FontStyle.Bold;
                            found = true;
                            break;
                        case 2:
                            this.style |= FontStyle.Italic;
                            found = true;
                            break;
                    }
                }
            }

            // No single style dominates, for example 5 bold and 5 italic of 10, so the line is
            // marked Mixed.
            if (!found)
            {
                this.style = FontStyle.Mixed;
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// Returns the cached combined rectangle kept by RecalculateBounds and Shift, not the base
        /// group's own bounds.
        /// </summary>
        internal override RectangleF Bounds()
        {
            return this.bounds;
        }

        /// <summary>
        /// Returns an empty list when IsEmpty is true. Otherwise it walks the sorted fragments
        /// while holding one pending fragment in current and the text of fragments joined so far in
        /// pending. Each fragment after the first appends current's text and the spaces that fill
        /// the gap from current's right edge. If the fragment cannot join, current is emitted with
        /// the accumulated text. An inline object flushes current and is emitted as its own run.
        /// </summary>
        internal ArrayList BuildRuns(bool flag, RecognitionMode mode, float startX, float spaceWidth)
        {
            ArrayList runs = new ArrayList();
            if (this.IsEmpty())
            {
                return runs;
            }

            ArrayList items = this.CollectFragments(flag);
            StringBuilder pending = new StringBuilder(this.Count());
            TextFragment current = null;
            TextFragment previous = null;
            int spaceCount = 0;
            float remainder = 0f;

            for (int index = 0; index < items.Count; index++)
            {
                TextFragment fragment = items[index] as TextFragment;
                if (fragment != null)
                {
                    // Only the first item gets leading spaces, measured from startX; remainder
                    // carries fractional space between SpacesFrom calls.
                    if (index == 0)
                    {
                        string leading = fragment.SpacesFrom(startX, spaceWidth, ref remainder);
                        if (leading.Length > 0)
                        {
                            fragment.SetContent(string.Concat(leading, fragment.Content()));
                        }
                    }
                    if (current != null)
                    {
                        pending.Append(current.Content());
                        // Gap measured from current's left plus its width to the new fragment, in
                        // units of spaceWidth.
                        string gap = fragment.SpacesFrom(current.Left() + current.Size().Width, spaceWidth, ref remainder);
                        spaceCount += gap.Length;
                        if (gap.Length > 0)
                        {
                            pending.Append(gap);
                        }
                        // The emitted run keeps the gap spaces just appended, so separation from
                        // the next run stays in its trailing text.
                        if (!fragment.CanJoin(current))
                        {
                            current.SetContent(pending.ToString());
                            current.SetSpaceCount(current.SpaceCount() + spaceCount);
                            pending.Length = 0;
                            spaceCount = 0;
                            // A superscript or subscript run takes the baseline of the fragment
                            // that follows it.
                            if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
                            {
                                current.SetBaseline(fragment.Baseline());
                            }
                            runs.Add(current);
                        }
                    }
                }
                else
                {
                    InlineObject inline = items[index] as InlineObject;
                    if (inline != null)
                    {
                        if (current != null)
                        {
                            pending.Append(current.Content());
                            // In Flow mode the space between the inline object's right edge and
                            // current's right edge becomes spaces. For example, a 25 gap with
                            // SpaceWidth 10 gives ratio 2.5: floor 2, and the fraction 0.5 is not
                            // above 0.6, so 2 spaces; ratio 2.7 gives 3.
                            if (mode == RecognitionMode.Flow)
                            {
                                StringBuilder spaces = new StringBuilder();
                                double ratio = (inline.Bounds().Right - current.Bounds().Right) / current.SpaceWidth();
                                if (ratio > 0.6f)
                                {
                                    int whole = (int)Math.Floor(ratio);
                                    int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                    for (int k = 0; k < count; k++)
                                    {
                                        spaces.Append(' ');
                                    }
                                }
                                pending.Append(spaces.ToString());
                            }
                            current.SetContent(pending.ToString());
                            current.SetSpaceCount(current.SpaceCount() + spaceCount);
                            if (current.SuperscriptState() != SuperscriptStateEnum.Regular)
                            {
                                current.SetBaseline(fragment.Baseline());
                            }
                            runs.Add(current);
                        }
                        // An inline object breaks the chain, so joining restarts after it with
                        // empty pending text and a zero space count.
                        previous = null;
                        current = null;
                        runs.Add(inline);
                        pending.Length = 0;
                        spaceCount = 0;
                    }
                }

                // The previous fragment is remembered for the final gap. After an inline object,
                // fragment is null, so current ends up null.
                if (current != null)
                {
                    previous = current;
                }
                current = fragment;
            }

            // The last fragment is always emitted. If text is still pending, it is prefixed with
            // that text and the gap found through previous.SpacesFrom. The space count grows by
            // one only when the gap equals the string DecodeString returns for 11.
            if (current != null)
            {
                if (pending.Length != 0 && previous != null)
                {
                    string gap = previous.SpacesFrom(current.Left() + current.Size().Width, spaceWidth, ref remainder);
                    if (gap == PdfNamedAction.DecodeString("", 11))
                    {
                        spaceCount++;
                    }
                    current.SetSpaceCount(current.SpaceCount() + spaceCount);
                    current.SetContent(string.Concat(pending.ToString(), gap, current.Content()));
                }
                runs.Add(current);
            }
            return runs;
        }

        /// <summary>
        /// Wraps superscript and subscript text elements as fragments tagged with their role, and
        /// main-group text as Regular. Inline objects are taken only from the main group, and other
        /// side-group elements are skipped. The mixed list is then sorted with fragmentComparer.
        /// </summary>
        private ArrayList CollectFragments(bool flag)
        {
            ArrayList fragments = new ArrayList();
            if (this.hasSuperscripts)
            {
                foreach (IRun run in this.superscripts)
                {
                    TextElement text = run.Element() as TextElement;
                    if (text != null)
                    {
                        fragments.Add(new TextFragment(text, flag, SuperscriptStateEnum.Superscript));
                    }
                }
            }
            if (this.hasSubscripts)
            {
                foreach (IRun run in this.subscripts)
                {
                    TextElement text = run.Element() as TextElement;
                    if (text != null)
                    {
                        fragments.Add(new TextFragment(text, flag, SuperscriptStateEnum.Subscript));
                    }
                }
            }
            foreach (IRun run in this)
            {
                TextElement text = run.Element() as TextElement;
                if (text != null)
                {
                    fragments.Add(new TextFragment(text, flag, SuperscriptStateEnum.Regular));
                }
                else
                {
                    InlineObject inline = run.Element() as InlineObject;
                    if (inline != null)
                    {
                        fragments.Add(inline);
                    }
                }
            }
            fragments.Sort(fragmentComparer);
            return fragments;
        }

        /// <summary>
        /// Collects only the side-group runs, subscripts first; main-group runs are not included.
        /// </summary>
        internal ElementCollection Runs()
        {
            ElementCollection runs = new ElementCollection();
            if (this.hasSubscripts)
            {
                foreach (IRun run in this.subscripts)
                {
                    runs.Add(run);
                }
            }
            if (this.hasSuperscripts)
            {
                foreach (IRun run in this.superscripts)
                {
                    runs.Add(run);
                }
            }
            return runs;
        }

        /// <summary>
        /// With side groups present, all three groups are merged, ordered by ElementSorter and
        /// concatenated, then the string from DecodeString for 2 is appended. Otherwise the base
        /// text is returned unchanged.
        /// </summary>
        internal override string Text()
        {
            if (this.hasSubscripts || this.hasSuperscripts)
            {
                int i;
                ArrayList elements = new ArrayList();
                for (i = 0; i < this.Count(); i++)
                {
                    elements.Add(this.ElementAt(i));
                }
                if (this.hasSubscripts)
                {
                    for (i = 0; i < this.subscripts.Count(); i++)
                    {
                        elements.Add(this.subscripts.ElementAt(i));
                    }
                }
                if (this.hasSuperscripts)
                {
                    for (i = 0; i < this.superscripts.Count(); i++)
                    {
                        elements.Add(this.superscripts.ElementAt(i));
                    }
                }
                ElementSorter.Sort(elements);
                StringBuilder text = new StringBuilder();
                for (i = 0; i < elements.Count; i++)
                {
                    text.Append(((LayoutElement)elements[i]).Text());
                }
                text.Append(PdfNamedAction.DecodeString("", 2));
                return text.ToString();
            }
            return base.Text();
        }

        internal override FontStyle Style()
        {
            // Computed on the first call and cached; TryAppend and the constructors reset it to
            // Undefined.
            if (this.style == FontStyle.Undefined)
            {
                this.DetermineStyle();
            }
            return this.style;
        }

        /// <summary>
        /// Prefers the main group's origin. With an empty main group it falls back to the first
        /// subscript, then the first superscript, and throws when all three are empty.
        /// </summary>
        internal override PointF Origin()
        {
            if (this.Count() != 0)
            {
                return base.Origin();
            }
            if (this.hasSubscripts)
            {
                return this.subscripts.ElementAt(0).Origin();
            }
            if (this.hasSuperscripts)
            {
                return this.superscripts.ElementAt(0).Origin();
            }
            throw new InvalidOperationException(PdfNamedAction.DecodeString("", 10));
        }

        /// <summary>
        /// The offset is taken from the main group's origin, so position is where that origin ends
        /// up. For example, origin (10,20) moved to (15,18) gives offset (5,-2). The same offset
        /// moves both side groups and the cached rectangle, so no bounds recalculation is needed.
        /// </summary>
        internal override void Shift(PointF position)
        {
            PointF offset = new PointF(position.X - base.Origin().X, position.Y - base.Origin().Y);
            this.Offset(offset);
            if (this.hasSubscripts)
            {
                this.subscripts.Offset(offset);
            }
            if (this.hasSuperscripts)
            {
                this.superscripts.Offset(offset);
            }
            this.bounds.X += offset.X;
            this.bounds.Y += offset.Y;
        }

        /// <summary>
        /// Reports whether the subscript group has been used.
        /// </summary>
        internal bool HasLeading()
        {
            return this.hasSubscripts;
        }

        /// <summary>
        /// Reports whether the superscript group has been used.
        /// </summary>
        internal bool HasTrailing()
        {
            return this.hasSuperscripts;
        }
        #endregion
    }
}
