/*
 * Wraps a group of page layout elements together with two optional side groups: leading elements,
 * which become superscript runs, and trailing elements, which become subscript runs. Constructors
 * and MergeElement add elements to the main group, while AppendLeading and AppendTrailing fill the
 * side groups. Each change calls UpdateBounds, which rebuilds a cached bounding box that Bounds
 * returns. The flags isGrouped and hasLeading record whether the trailing and leading groups are
 * in use. BuildRuns then sorts text and image pieces by position and joins neighbouring text into
 * runs, inserting computed spacing between them; Style derives a dominant font style on demand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Collections;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
    internal partial class WrapperElement : ElementGroup
    {
        /// <summary>
        /// Copies each element of the given group into this wrapper, recomputing the bounds after
        /// every single add instead of once at the end. The style is reset to Undefined so the
        /// first read of Style computes it from the copied elements.
        /// </summary>
        internal WrapperElement(ElementGroup A_0)
        {
            int num = 0;
            while (true)
            {
                if (num >= A_0.Count)
                {
                    break;
                }
                base.Add(A_0.GetElement(num));
                this.UpdateBounds();
                num++;
            }
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// Takes the element out of each entry of the collection, calls Refresh on the entry, then
        /// recomputes the bounds. The enumerator is disposed in the finally block even if an add
        /// throws.
        /// </summary>
        internal WrapperElement(ElementCollection2 A_0)
        {
            ElementEntry current;
            IEnumerator enumerator = A_0.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    current = (ElementEntry)enumerator.Current;
                    base.Add(current.Element);
                    current.Refresh();
                    this.UpdateBounds();
                }
            }
            finally
            {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// The list is handed to the base constructor; the bounds are computed once afterwards.
        /// </summary>
        internal WrapperElement(ArrayList A_0)
            : base(A_0)
        {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// Wraps one text element as the only member of the main group.
        /// </summary>
        internal WrapperElement(TextElement A_0)
            : base((LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.LayoutElement)A_0)
        {
            this.UpdateBounds();
            this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }

        /// <summary>
        /// Draws the main group and then a debug frame around the combined bounds. The trailing and
        /// leading groups are drawn only when their flags are set, each with its own frame and pen,
        /// so the three areas can be told apart.
        /// </summary>
        internal override void Render(GraphicsState A_0)
        {
            base.Render(A_0);
            DebugPainter.DrawFrame(A_0, this.Bounds, DebugPainter.GroupPen);
            if (this.isGrouped)
            {
                this.trailingElements.Render(A_0);
                DebugPainter.DrawFrame(A_0, this.trailingElements.Bounds, DebugPainter.TrailingPen);
            }
            if (this.hasLeading)
            {
                this.leadingElements.Render(A_0);
                DebugPainter.DrawFrame(A_0, this.leadingElements.Bounds, DebugPainter.LeadingPen);
            }
        }

        /// <summary>
        /// Returns true when the element's type is handled here, and false for any other type,
        /// which leaves the bounds and style unchanged. WrapperElement is tested before
        /// ElementGroup because it derives from ElementGroup. Tested the other way round, a merged
        /// wrapper would be flattened by the ElementGroup branch and lose its trailing and leading
        /// elements.
        /// </summary>
        internal override bool MergeElement(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.LayoutElement A_0)
        {
            WrapperElement obj;
            int num;
            int num2;
            int num3;
            ElementGroup group;
            ColumnLayout columns;
            IEnumerator enumerator;
            bool flag = true;
            if (A_0 is WrapperElement)
            {
                obj = (WrapperElement)A_0;
                num = 0;
                while (true)
                {
                    if (num >= obj.Count)
                    {
                        break;
                    }
                    // The main elements of the other wrapper go into this main group unchanged.
                    base.Add(obj.GetElement(num));
                    num++;
                }
                // Trailing and leading elements keep their roles by going through AppendTrailing
                // and AppendLeading, which set this wrapper's flags and create its side groups
                // when needed.
                if (obj.isGrouped)
                {
                    for (num2 = 0; num2 < obj.trailingElements.Count; num2++)
                    {
                        this.AppendTrailing(obj.trailingElements.GetElement(num2));
                    }
                }
                if (obj.hasLeading)
                {
                    for (num3 = 0; num3 < obj.leadingElements.Count; num3++)
                    {
                        this.AppendLeading(obj.leadingElements.GetElement(num3));
                    }
                }
            }
            else if (A_0 is TextElement)
            {
                base.MergeElement(A_0);
            }
            else if (A_0 is ImageElement)
            {
                base.MergeElement(A_0);
            }
            else if (A_0 is ElementGroup)
            {
                // A plain group or a column layout is flattened: only the element of each entry is
                // added to the main group.
                group = A_0 as ElementGroup;
                foreach (ElementEntry entry in group)
                {
                    base.Add(entry.Element);
                }
            }
            else if (A_0 is ColumnLayout)
            {
                columns = A_0 as ColumnLayout;
                enumerator = columns.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ElementEntry current = (ElementEntry)enumerator.Current;
                        base.Add(current.Element);
                    }
                }
                finally
                {
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            else
            {
                flag = false;
            }
            // Bounds and style are refreshed only after a successful merge. Resetting the style to
            // Undefined makes the next Style read recompute it over the enlarged group.
            if (flag)
            {
                this.UpdateBounds();
                this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
            }
            return flag;
        }

        /// <summary>
        /// Adds an element to the leading group, creating the group on first use. The flag and the
        /// group are set before the type check, so they stay set even when the element's type
        /// causes the exception below.
        /// </summary>
        internal void AppendLeading(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.LayoutElement A_0)
        {
            WrapperElement obj;
            int num;
            int num2;
            int num3;
            this.hasLeading = true;
            if (this.leadingElements == null)
            {
                this.leadingElements = new ElementGroup();
            }
            // A wrapper is flattened into the leading group: its main, trailing and leading
            // elements all become leading elements here, and their earlier roles are not kept.
            if (A_0 is WrapperElement)
            {
                obj = (WrapperElement)A_0;
                num = 0;
                while (true)
                {
                    if (num >= obj.Count)
                    {
                        break;
                    }
                    this.leadingElements.Add(obj.GetElement(num));
                    num++;
                }
                if (obj.isGrouped)
                {
                    num2 = 0;
                    while (true)
                    {
                        if (num2 >= obj.trailingElements.Count)
                        {
                            break;
                        }
                        this.leadingElements.Add(obj.trailingElements.GetElement(num2));
                        num2++;
                    }
                }
                if (obj.hasLeading)
                {
                    num3 = 0;
                    while (true)
                    {
                        if (num3 >= obj.leadingElements.Count)
                        {
                            break;
                        }
                        this.leadingElements.Add(obj.leadingElements.GetElement(num3));
                        num3++;
                    }
                }
                this.UpdateBounds();
            }
            else if (A_0 is TextElement)
            {
                this.leadingElements.Add(A_0);
                this.UpdateBounds();
            }
            else
            {
                // Only wrappers and text elements are accepted as leading elements; any other type
                // throws.
                throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DRendermode.GetString("", 14));
            }
        }

        /// <summary>
        /// Mirrors AppendLeading for the trailing group: sets isGrouped, creates the group on first
        /// use and flattens a wrapper's main, trailing and leading elements into it. Like
        /// AppendLeading, it throws for any type other than a wrapper or text element.
        /// </summary>
        internal void AppendTrailing(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.LayoutElement A_0)
        {
            WrapperElement obj;
            int num;
            int num2;
            int num3;
            this.isGrouped = true;
            if (this.trailingElements == null)
            {
                this.trailingElements = new ElementGroup();
            }
            if (A_0 is WrapperElement)
            {
                obj = (WrapperElement)A_0;
                num = 0;
                while (true)
                {
                    if (num >= obj.Count)
                    {
                        break;
                    }
                    this.trailingElements.Add(obj.GetElement(num));
                    num++;
                }
                if (obj.isGrouped)
                {
                    num2 = 0;
                    while (true)
                    {
                        if (num2 >= obj.trailingElements.Count)
                        {
                            break;
                        }
                        this.trailingElements.Add(obj.trailingElements.GetElement(num2));
                        num2++;
                    }
                }
                if (obj.hasLeading)
                {
                    num3 = 0;
                    while (true)
                    {
                        if (num3 >= obj.leadingElements.Count)
                        {
                            break;
                        }
                        this.trailingElements.Add(obj.leadingElements.GetElement(num3));
                        num3++;
                    }
                }
                this.UpdateBounds();
            }
            else if (A_0 is TextElement)
            {
                this.trailingElements.Add(A_0);
                this.UpdateBounds();
            }
            else
            {
                throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DRendermode.GetString("", 13));
            }
        }

        /// <summary>
        /// Starts from the box the base computes for the main group, then widens it to take in the
        /// side groups. Leading elements can move only the top, left and right edges, and trailing
        /// elements only the bottom, left and right edges.
        /// </summary>
        private void UpdateBounds()
        {
            int index;
            RectangleF rect;
            base.ComputeBounds();
            this.boundingBox = this.extent.ToRectangleF();
            if (this.hasLeading)
            {
                for (index = 0; index < this.leadingElements.Count; index++)
                {
                    rect = this.leadingElements.GetElement(index).Bounds;
                    // When a leading rect starts higher, the box grows by the difference and its
                    // top moves up. For example, a box with top 100 and height 20 and a leading
                    // rect with top 92 give height 28 and top 92, so the bottom stays at 120.
                    if (this.boundingBox.Top > rect.Top)
                    {
                        this.boundingBox.Height += this.boundingBox.Top - rect.Top;
                        this.boundingBox.Y = rect.Y;
                    }
                    if (this.boundingBox.Left > rect.Left)
                    {
                        this.boundingBox.Width += this.boundingBox.Left - rect.Left;
                        this.boundingBox.X = rect.X;
                    }
                    if (this.boundingBox.Right < rect.Right)
                    {
                        this.boundingBox.Width += rect.Right - this.boundingBox.Right;
                    }
                }
            }
            if (this.isGrouped)
            {
                for (index = 0; index < this.trailingElements.Count; index++)
                {
                    rect = this.trailingElements.GetElement(index).Bounds;
                    // A trailing rect that reaches lower than the box makes the box taller by the
                    // difference while its top stays put.
                    if (this.boundingBox.Bottom < rect.Bottom)
                    {
                        this.boundingBox.Height += rect.Bottom - this.boundingBox.Bottom;
                    }
                    if (this.boundingBox.Left > rect.Left)
                    {
                        this.boundingBox.Width += this.boundingBox.Left - rect.Left;
                        this.boundingBox.X = rect.X;
                    }
                    if (this.boundingBox.Right < rect.Right)
                    {
                        this.boundingBox.Width += rect.Right - this.boundingBox.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Works out the style from the share of characters, over all main elements, that carry
        /// each of Regular, Bold and Italic. A style whose share exceeds overlapRatio is added to
        /// fontStyle. For example, 8 bold characters out of 10 gives 0.8, which is above 0.7, so
        /// Bold is set. When no share passes the threshold, the style is set to Mixed.
        /// </summary>
        private void DetermineStyle()
        {
            float[] numArray = new float[3];
            int num = 0;
            int index;
            bool flag;
            LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.LayoutElement element;
            for (index = 0; index < this.Count; index++)
            {
                element = base.GetElement(index);
                if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
                {
                    numArray[0] += element.Text.Length;
                }
                if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
                {
                    numArray[1] += element.Text.Length;
                }
                if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
                {
                    numArray[2] += element.Text.Length;
                }
                // The total counts each element's characters once, whatever styles it has, so the
                // three shares can add up to more than 1.
                num += element.Text.Length;
            }
            for (index = 0; index < 3; index++)
            {
                numArray[index] /= num;
            }
            flag = false;
            for (index = 0; index < 3; index++)
            {
                if (!(numArray[index] > overlapRatio))
                {
                    continue;
                }
                switch (index)
                {
                    case 0:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
            if (!flag)
            {
                this.fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
            }
        }

        /// <summary>
        /// Returns the cached box from UpdateBounds as moved by the Origin setter; it is not
        /// recomputed on read.
        /// </summary>
        internal override System.Drawing.RectangleF Bounds
        {
            get
            {
                return this.boundingBox;
            }
        }

        /// <summary>
        /// Turns the wrapper's pieces into a list of text runs and images in position order. A_2 is
        /// the x position used for the spacing in front of the first run. Each later gap is
        /// measured from the right edge of the previous run, with carry passed by reference across
        /// all GetSpacing calls. Text from runs that continue one another builds up in the builder;
        /// when a run does not continue the current one, the built text is stored in the current
        /// run, which is then added. An empty wrapper gives an empty list.
        /// </summary>
        internal ArrayList BuildRuns(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
        {
            ArrayList list;
            ArrayList runs;
            StringBuilder builder;
            StringBuilder spaces;
            TextRun current;
            TextRun previous;
            TextRun run;
            ImageElement image;
            int padding;
            float carry;
            int index;
            string prefix;
            string gap;
            string tail;
            double ratio;
            int whole;
            int count;
            int spaceIndex;
            list = new ArrayList();
            if (this.IsEmpty())
            {
                return list;
            }
            runs = this.CollectRuns(A_0);
            builder = new StringBuilder(this.Count);
            current = null;
            previous = null;
            padding = 0;
            carry = 0f;
            for (index = 0; index < runs.Count; index++)
            {
                run = runs[index] as TextRun;
                if (run != null)
                {
                    if (index == 0)
                    {
                        // Only the first run gets leading spacing from the starting position, and
                        // that spacing is added to the front of its own text.
                        prefix = run.GetSpacing(A_2, A_3, ref carry);
                        if (prefix.Length > 0)
                        {
                            run.Text = prefix + run.Text;
                        }
                    }
                    if (current != null)
                    {
                        builder.Append(current.Text);
                        gap = run.GetSpacing(current.X + current.Size.Width, A_3, ref carry);
                        // The number of spacing characters inserted is tracked in padding and
                        // added to the run's Padding when the built text is flushed.
                        padding += gap.Length;
                        if (gap.Length > 0)
                        {
                            builder.Append(gap);
                        }
                        if (!run.IsContinuationOf(current))
                        {
                            current.Text = builder.ToString();
                            current.Padding += padding;
                            builder.Length = 0;
                            padding = 0;
                            // A flushed superscript or subscript run takes the anchor of the run
                            // that follows it.
                            if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            {
                                current.Anchor = run.Anchor;
                            }
                            list.Add(current);
                        }
                    }
                }
                else
                {
                    image = runs[index] as ImageElement;
                    if (image != null)
                    {
                        if (current != null)
                        {
                            builder.Append(current.Text);
                            // In Default mode, the distance between the image's right edge and the
                            // run's right edge, divided by the run's character width, becomes a
                            // number of spaces. A ratio of 0.6 or less adds none. Above that, the
                            // whole part is used, plus one when the fraction exceeds 0.6. For
                            // example, 3.7 gives 4 spaces, and 3.5 gives 3.
                            if (A_1 == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Default)
                            {
                                spaces = new StringBuilder();
                                ratio = (image.Bounds.Right - current.Bounds.Right) / current.CharWidth;
                                if (ratio > 0.6f)
                                {
                                    whole = (int)Math.Floor(ratio);
                                    if (ratio - whole > 0.6f)
                                    {
                                        count = whole + 1;
                                    }
                                    else
                                    {
                                        count = whole;
                                    }
                                    for (spaceIndex = 0; spaceIndex < count; spaceIndex++)
                                    {
                                        spaces.Append(' ');
                                    }
                                }
                                builder.Append(spaces.ToString());
                            }
                            current.Text = builder.ToString();
                            current.Padding += padding;
                            if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                            {
                                current.Anchor = run.Anchor;
                            }
                            list.Add(current);
                        }
                        // An image ends the pending text: the run is flushed before it, the image
                        // is added, and the builder, padding and run tracking all start over.
                        previous = null;
                        current = null;
                        list.Add(image);
                        builder.Length = 0;
                        padding = 0;
                    }
                }
                // previous keeps the run before current, for the final tail spacing after the
                // loop.
                if (current != null)
                {
                    previous = current;
                }
                current = run;
            }
            if (current == null)
            {
                return list;
            }
            // Text still left in the builder at the end is combined with the last run. The spacing
            // measured from the last run's right edge is placed between the built text and that
            // run's own text. When the spacing equals one fixed string, padding is counted one
            // higher.
            if (builder.Length != 0 && previous != null)
            {
                tail = previous.GetSpacing(current.X + current.Size.Width, A_3, ref carry);
                if (tail == LanvoDex.Annotations.Pdf3DRendermode.GetString("", 8))
                {
                    padding++;
                }
                current.Padding += padding;
                current.Text = builder.ToString() + tail + current.Text;
            }
            list.Add(current);
            return list;
        }

        /// <summary>
        /// Builds the unsorted piece list from all three groups: leading text becomes superscript
        /// runs, trailing text subscript runs, and main text regular runs. Images are taken only
        /// from the main group; non-text entries of the side groups are skipped. Sorting with the
        /// shared position comparer puts everything in reading order, whichever group it came from.
        /// </summary>
        private ArrayList CollectRuns(bool A_0)
        {
            ArrayList list = new ArrayList();
            TextElement textElement;
            ImageElement imageElement;
            if (this.hasLeading)
            {
                foreach (ElementEntry entry in this.leadingElements)
                {
                    textElement = entry.Element as TextElement;
                    if (textElement == null)
                    {
                        continue;
                    }
                    list.Add(new TextRun(textElement, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
            if (this.isGrouped)
            {
                foreach (ElementEntry entry in this.trailingElements)
                {
                    textElement = entry.Element as TextElement;
                    if (textElement == null)
                    {
                        continue;
                    }
                    list.Add(new TextRun(textElement, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
            foreach (ElementEntry entry in this)
            {
                textElement = entry.Element as TextElement;
                if (textElement != null)
                {
                    list.Add(new TextRun(textElement, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                    continue;
                }
                imageElement = entry.Element as ImageElement;
                if (imageElement == null)
                {
                    continue;
                }
                list.Add(imageElement);
            }
            list.Sort(positionComparer);
            return list;
        }

        /// <summary>
        /// Returns a new collection holding the trailing entries followed by the leading entries.
        /// Main elements are not included, so the result is empty when neither side group is in
        /// use.
        /// </summary>
        internal ElementCollection2 Items
        {
            get
            {
                ElementCollection2 result = new ElementCollection2();
                if (this.isGrouped)
                {
                    foreach (ElementEntry entry in this.trailingElements)
                    {
                        result.Add(entry);
                    }
                }
                if (this.hasLeading)
                {
                    foreach (ElementEntry entry in this.leadingElements)
                    {
                        result.Add(entry);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Without side groups, this is the base text. Otherwise the main, trailing and leading
        /// elements are merged, sorted by ElementSorter, concatenated, and a fixed suffix string is
        /// appended.
        /// </summary>
        internal override string Text
        {
            get
            {
                string text;
                ArrayList list;
                int index;
                StringBuilder builder;
                if (!this.isGrouped && !this.hasLeading)
                {
                    text = base.Text;
                    return text;
                }
                list = new ArrayList();
                for (index = 0; index < this.Count; index++)
                {
                    list.Add(base.GetElement(index));
                }
                if (this.isGrouped)
                {
                    for (index = 0; index < this.trailingElements.Count; index++)
                    {
                        list.Add(this.trailingElements.GetElement(index));
                    }
                }
                if (this.hasLeading)
                {
                    for (index = 0; index < this.leadingElements.Count; index++)
                    {
                        list.Add(this.leadingElements.GetElement(index));
                    }
                }
                ElementSorter.Sort(list);
                builder = new StringBuilder();
                for (index = 0; index < list.Count; index++)
                {
                    builder.Append(((LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.LayoutElement)list[index]).Text);
                }
                builder.Append(LanvoDex.Annotations.Pdf3DRendermode.GetString("", 14));
                text = builder.ToString();
                return text;
            }
        }

        /// <summary>
        /// The style is computed lazily: Undefined, which the constructors and successful merges
        /// set, triggers DetermineStyle, and its result is kept until the next reset.
        /// </summary>
        internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
        {
            get
            {
                if (this.fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
                {
                    this.DetermineStyle();
                }
                return this.fontStyle;
            }
        }

        /// <summary>
        /// Falls back from the main group to the first trailing element, then to the first leading
        /// element. When all three are empty, it throws.
        /// </summary>
        internal override System.Drawing.PointF Origin
        {
            get
            {
                if (this.Count != 0)
                {
                    return base.Origin;
                }
                if (this.isGrouped)
                {
                    return this.trailingElements.GetElement(0).Origin;
                }
                if (this.hasLeading)
                {
                    return this.leadingElements.GetElement(0).Origin;
                }
                throw new InvalidOperationException(LanvoDex.Annotations.Pdf3DRendermode.GetString("", 13));
            }
            set
            {
                // The move is measured against the main group's origin and applied equally to all
                // three groups and to the cached box. For example, an origin of (10,20) set to
                // (15,18) moves everything by (5,-2). The box is shifted directly rather than
                // rebuilt by UpdateBounds.
                float x = value.X - base.Origin.X;
                PointF tf = new PointF(x, value.Y - base.Origin.Y);
                this.Translate(tf);
                if (this.isGrouped)
                {
                    this.trailingElements.Translate(tf);
                }
                if (this.hasLeading)
                {
                    this.leadingElements.Translate(tf);
                }
                this.boundingBox.X += tf.X;
                this.boundingBox.Y += tf.Y;
            }
        }

        internal bool IsGrouped
        {
            get
            {
                return this.isGrouped;
            }
        }

        internal bool HasLeading
        {
            get
            {
                return this.hasLeading;
            }
        }

        /// <summary>
        /// overlapRatio is the share of characters above which DetermineStyle counts a style as
        /// dominant. The position comparer is created once and shared by every CollectRuns call.
        /// </summary>
        static WrapperElement()
        {
            overlapRatio = 0.7f;
            positionComparer = TextRun.CreateComparer();
        }
    }
}
