/*
 * TextBlock gathers text runs and annotations into one block and keeps two optional side lists,
 * primary and secondary items, along with a combined bounding rectangle. The constructors and
 * TryAddElement fill the main list, and AddPrimary and AddSecondary fill the side lists. Each of
 * these paths ends in UpdateBounds, which widens the base content bounds: primary items can push
 * it upward and sideways, secondary items downward and sideways. Wrap merges runs from all three
 * lists, sorted by a shared comparer, into ScriptRun pieces split at format changes and
 * annotations. The font style is cached: every change resets it to Undefined, and the Style getter
 * recomputes it on demand.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextBlock : ElementList
{
    internal TextBlock(ElementList elements)
    {
        // Bounds are recomputed after every single addition. For an empty list UpdateBounds is
        // never called, so the bounds field keeps whatever value it already had.
        for (int i = 0; i < elements.Count(); i++)
        {
            this.AddElement(elements.GetAt(i));
            this.UpdateBounds();
        }
        // Undefined marks the style as not yet computed, so the first read of Style runs
        // ComputeStyle.
        this.fontStyle = FontStyle.Undefined;
    }

    internal TextBlock(ElementBag bag)
    {
        foreach (ElementWrapper wrapper in bag)
        {
            this.AddElement(wrapper.Element);
            // Each wrapper is marked consumed as soon as its element has been taken into this
            // block.
            wrapper.MarkConsumed();
            this.UpdateBounds();
        }
        this.fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor fills the main list, so bounds only need one recalculation afterwards.
    /// </summary>
    internal TextBlock(ArrayList elements) : base(elements)
    {
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    internal TextBlock(Run run) : base(run)
    {
        this.UpdateBounds();
        this.fontStyle = FontStyle.Undefined;
    }

    internal override void Render(RenderContext context)
    {
        // The main content is drawn and framed with BlockPen around the combined bounds. The
        // secondary list and then the primary list are each drawn and framed with their own pen
        // around their own bounds.
        base.Render(context);
        ElementWriter.DrawFrame(context, this.Bounds, ElementWriter.BlockPen);
        if (this.hasSecondary)
        {
            this.secondaryItems.Render(context);
            ElementWriter.DrawFrame(context, this.secondaryItems.Bounds, ElementWriter.SecondaryPen);
        }
        if (this.hasPrimary)
        {
            this.primaryItems.Render(context);
            ElementWriter.DrawFrame(context, this.primaryItems.Bounds, ElementWriter.PrimaryPen);
        }
    }

    internal override bool TryAddElement(LayoutElement element)
    {
        bool result = true;
        // Runs and annotations go to the base list. A TextBlock is merged list by list, with its
        // main, secondary and primary items going to the matching lists here. Other ElementList or
        // LayoutBlock elements are flattened into the main list. Anything else is rejected.
        if (element is Run)
        {
            base.TryAddElement(element);
        }
        else if (element is Annotation)
        {
            base.TryAddElement(element);
        }
        else
        {
            TextBlock textBlock = element as TextBlock;
            if (textBlock != null)
            {
                for (int i = 0; i < textBlock.Count(); i++)
                {
                    this.AddElement(textBlock.GetAt(i));
                }
                if (textBlock.hasSecondary)
                {
                    // Going through AddSecondary sets hasSecondary and creates the list on first
                    // use, and the same holds for AddPrimary below.
                    for (int k = 0; k < textBlock.secondaryItems.Count(); k++)
                    {
                        this.AddSecondary(textBlock.secondaryItems.GetAt(k));
                    }
                }
                if (textBlock.hasPrimary)
                {
                    for (int j = 0; j < textBlock.primaryItems.Count(); j++)
                    {
                        this.AddPrimary(textBlock.primaryItems.GetAt(j));
                    }
                }
            }
            else if (element is ElementList)
            {
                foreach (ElementWrapper wrapper in (ElementList)element)
                {
                    this.AddElement(wrapper.Element);
                }
            }
            else if (element is LayoutBlock)
            {
                foreach (ElementWrapper wrapper in (LayoutBlock)element)
                {
                    this.AddElement(wrapper.Element);
                }
            }
            else
            {
                // For a rejected element the method returns false and leaves the bounds and the
                // cached style untouched.
                result = false;
            }
        }
        if (result)
        {
            // Only a successful add refreshes the bounds and clears the cached style so it is
            // computed again.
            this.UpdateBounds();
            this.fontStyle = FontStyle.Undefined;
        }
        return result;
    }

    internal void AddPrimary(LayoutElement element)
    {
        // The flag and the list are set up before the type check.
        this.hasPrimary = true;
        if (this.primaryItems == null)
        {
            this.primaryItems = new ElementList();
        }
        if (element is Run)
        {
            this.primaryItems.AddElement(element);
        }
        else if (element is TextBlock)
        {
            // A nested TextBlock is flattened here: its main, secondary and primary items all land
            // in this block's primary list, so their original grouping is not kept.
            TextBlock textBlock = (TextBlock)element;
            for (int i = 0; i < textBlock.Count(); i++)
            {
                this.primaryItems.AddElement(textBlock.GetAt(i));
            }
            if (textBlock.hasSecondary)
            {
                for (int j = 0; j < textBlock.secondaryItems.Count(); j++)
                {
                    this.primaryItems.AddElement(textBlock.secondaryItems.GetAt(j));
                }
            }
            if (textBlock.hasPrimary)
            {
                for (int k = 0; k < textBlock.primaryItems.Count(); k++)
                {
                    this.primaryItems.AddElement(textBlock.primaryItems.GetAt(k));
                }
            }
        }
        else
        {
            // Only a Run or a TextBlock is accepted; any other element type throws.
            throw new InvalidOperationException("");
        }
        this.UpdateBounds();
    }

    internal void AddSecondary(LayoutElement element)
    {
        this.hasSecondary = true;
        if (this.secondaryItems == null)
        {
            this.secondaryItems = new ElementList();
        }
        if (element is Run)
        {
            this.secondaryItems.AddElement(element);
        }
        else if (element is TextBlock)
        {
            // This mirrors AddPrimary: all three lists of the nested block are poured into this
            // block's secondary list.
            TextBlock textBlock = (TextBlock)element;
            for (int i = 0; i < textBlock.Count(); i++)
            {
                this.secondaryItems.AddElement(textBlock.GetAt(i));
            }
            if (textBlock.hasSecondary)
            {
                for (int j = 0; j < textBlock.secondaryItems.Count(); j++)
                {
                    this.secondaryItems.AddElement(textBlock.secondaryItems.GetAt(j));
                }
            }
            if (textBlock.hasPrimary)
            {
                for (int k = 0; k < textBlock.primaryItems.Count(); k++)
                {
                    this.secondaryItems.AddElement(textBlock.primaryItems.GetAt(k));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
        this.UpdateBounds();
    }

    private void UpdateBounds()
    {
        // The rectangle starts from the base content region and is only ever grown by the
        // side-list items that follow.
        base.RecalculateBounds();
        this.bounds = this.contentRegion.GetBounds();
        if (this.hasPrimary)
        {
            for (int i = 0; i < this.primaryItems.Count(); i++)
            {
                RectangleF itemBounds = this.primaryItems.GetAt(i).Bounds;
                // Primary items may move the top edge up, but they never extend the bottom.
                if (this.bounds.Top > itemBounds.Top)
                {
                    // Height grows by the gap before Y moves, so the bottom stays fixed. For
                    // example, with Top 100 and Height 20, an item at Top 90 gives Height 30 and Y
                    // 90, and the bottom stays at 120.
                    this.bounds.Height = this.bounds.Height + (this.bounds.Top - itemBounds.Top);
                    this.bounds.Y = itemBounds.Y;
                }
                if (this.bounds.Left > itemBounds.Left)
                {
                    // Width grows by the left gap before X moves, so the right edge stays where it
                    // was.
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - itemBounds.Left);
                    this.bounds.X = itemBounds.X;
                }
                if (this.bounds.Right < itemBounds.Right)
                {
                    this.bounds.Width = this.bounds.Width + (itemBounds.Right - this.bounds.Right);
                }
            }
        }
        if (this.hasSecondary)
        {
            for (int j = 0; j < this.secondaryItems.Count(); j++)
            {
                RectangleF itemBounds = this.secondaryItems.GetAt(j).Bounds;
                // Secondary items may only push the bottom edge down; the top is left as it is.
                if (this.bounds.Bottom < itemBounds.Bottom)
                {
                    this.bounds.Height = this.bounds.Height + (itemBounds.Bottom - this.bounds.Bottom);
                }
                if (this.bounds.Left > itemBounds.Left)
                {
                    this.bounds.Width = this.bounds.Width + (this.bounds.Left - itemBounds.Left);
                    this.bounds.X = itemBounds.X;
                }
                if (this.bounds.Right < itemBounds.Right)
                {
                    this.bounds.Width = this.bounds.Width + (itemBounds.Right - this.bounds.Right);
                }
            }
        }
    }

    private void ComputeStyle()
    {
        // The three slots count characters of Regular, Bold and Italic text. Only main-list
        // elements are counted. An element whose style carries several flags counts in several
        // slots, so two styles can pass the threshold together.
        float[] array = new float[3];
        int num = 0;
        for (int num2 = 0; num2 < this.Count(); num2++)
        {
            if ((base.GetAt(num2).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += base.GetAt(num2).Text.Length;
            }
            if ((base.GetAt(num2).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += base.GetAt(num2).Text.Length;
            }
            if ((base.GetAt(num2).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += base.GetAt(num2).Text.Length;
            }
            num += base.GetAt(num2).Text.Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // Each count becomes a share of all characters. For example, 10 characters with 8 bold
            // give Bold 0.8 and Regular 0.2.
            array[j] /= num;
        }
        bool flag = false;
        for (int i = 0; i < 3; i++)
        {
            // Any share above threshold, 0.7, ORs its flag into fontStyle. In the 8-of-10 example
            // only Bold passes.
            if (array[i] > TextBlock.threshold)
            {
                switch (i)
                {
                    case 0:
                        this.fontStyle |= FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.fontStyle |= FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.fontStyle |= FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            // When no single style holds more than the threshold, the block is marked Mixed.
            this.fontStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            // The cached rectangle is returned as is; it is only kept current by UpdateBounds and
            // Translate.
            return this.bounds;
        }
    }

    internal ArrayList Wrap(bool useStyle, RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList arrayList = new ArrayList();
        if (this.IsEmpty())
        {
            return arrayList;
        }
        // The runs come back sorted, so the loop below walks them in comparer order, not in
        // insertion order.
        ArrayList runs = this.CollectRuns(useStyle);
        StringBuilder stringBuilder = new StringBuilder(this.Count());
        // current is the run waiting to be written out, and previous is the one before it. The
        // text of merged runs piles up in stringBuilder, and num counts the spacing characters
        // inserted, which is later added to the emitted run's offset.
        ScriptRun current = null;
        ScriptRun previous = null;
        int num = 0;
        // spacingState is passed by reference through every ComputeSpacing call, so each call sees
        // the state left by the one before.
        float spacingState = 0f;
        for (int i = 0; i < runs.Count; i++)
        {
            ScriptRun run = runs[i] as ScriptRun;
            if (run != null)
            {
                if (i == 0)
                {
                    // Only the first run gets leading spacing, measured from lineStart, and it is
                    // prepended to its text.
                    string leading = run.ComputeSpacing(lineStart, spaceWidth, ref spacingState);
                    if (leading.Length > 0)
                    {
                        run.SetText(leading + run.GetText());
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.GetText());
                    // The gap is measured from the pending run's right edge, which is its X plus
                    // its width.
                    string spacing = run.ComputeSpacing(current.GetX() + current.GetSize().Width, spaceWidth, ref spacingState);
                    num += spacing.Length;
                    if (spacing.Length > 0)
                    {
                        stringBuilder.Append(spacing);
                    }
                    // While the format stays the same, nothing is emitted: the text keeps building
                    // up and the new run becomes current. A format change writes the built text
                    // into current and emits it.
                    if (!run.IsSameFormat(current))
                    {
                        current.SetText(stringBuilder.ToString());
                        current.SetOffset(current.GetOffset() + num);
                        stringBuilder.Length = 0;
                        num = 0;
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            // A run that is not Regular, that is superscript or subscript, takes
                            // on the format of the run that follows it.
                            current.SetFormat(run.GetFormat());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                Annotation annotation = runs[i] as Annotation;
                if (annotation != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.GetText());
                        if (mode == RecognitionMode.Default)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The ratio is the gap to the annotation's right edge, measured in
                            // character widths. Padding starts only above 0.6, and the count is
                            // rounded up when the fractional part is over 0.6. For example, 2.7
                            // gives 3 spaces, 2.5 gives 2, 0.8 gives 1 and 0.5 gives none.
                            double ratio = (annotation.Bounds.Right - current.GetBounds().Right) / current.GetCharWidth();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetOffset(current.GetOffset() + num);
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetFormat(run.GetFormat());
                        }
                        arrayList.Add(current);
                    }
                    // After an annotation, all pending state is cleared so the next run starts a
                    // fresh piece.
                    previous = null;
                    current = null;
                    arrayList.Add(annotation);
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // For an annotation entry run is null, so current becomes null here.
            current = run;
        }
        if (current != null)
        {
            // Text built from earlier runs is placed in front of the last run's text, joined by
            // spacing computed from previous. An empty spacing string still adds one to the
            // offset. If nothing was built, the last run is emitted as it is.
            if (stringBuilder.Length != 0 && previous != null)
            {
                string trailing = previous.ComputeSpacing(current.GetX() + current.GetSize().Width, spaceWidth, ref spacingState);
                if (trailing == "")
                {
                    num++;
                }
                current.SetOffset(current.GetOffset() + num);
                current.SetText(stringBuilder.ToString() + trailing + current.GetText());
            }
            arrayList.Add(current);
        }
        return arrayList;
    }

    private ArrayList CollectRuns(bool useStyle)
    {
        // Primary runs are wrapped as Superscript, secondary runs as Subscript and main-list runs
        // as Regular. Annotations are kept only from the main list, and other elements are left
        // out.
        ArrayList arrayList = new ArrayList();
        if (this.hasPrimary)
        {
            foreach (ElementWrapper wrapper in this.primaryItems)
            {
                Run run = wrapper.Element as Run;
                if (run != null)
                {
                    arrayList.Add(new ScriptRun(run, useStyle, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSecondary)
        {
            foreach (ElementWrapper wrapper in this.secondaryItems)
            {
                Run run = wrapper.Element as Run;
                if (run != null)
                {
                    arrayList.Add(new ScriptRun(run, useStyle, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementWrapper wrapper in this)
        {
            Run run = wrapper.Element as Run;
            if (run != null)
            {
                arrayList.Add(new ScriptRun(run, useStyle, SuperscriptStateEnum.Regular));
            }
            else
            {
                Annotation annotation = wrapper.Element as Annotation;
                if (annotation != null)
                {
                    arrayList.Add(annotation);
                }
            }
        }
        arrayList.Sort(TextBlock.sortComparer);
        return arrayList;
    }

    internal ElementBag FlattenedElements
    {
        get
        {
            // The bag holds the secondary wrappers first and then the primary wrappers; main-list
            // elements are not included.
            ElementBag elementBag = new ElementBag();
            if (this.hasSecondary)
            {
                foreach (ElementWrapper wrapper in this.secondaryItems)
                {
                    elementBag.Add(wrapper);
                }
            }
            if (this.hasPrimary)
            {
                foreach (ElementWrapper wrapper in this.primaryItems)
                {
                    elementBag.Add(wrapper);
                }
            }
            return elementBag;
        }
    }

    internal override string Text
    {
        get
        {
            string result;
            // When side lists exist, all three lists are joined and put in order with
            // ElementSorter before their text is concatenated. Without side lists the base text is
            // used directly.
            if (this.hasSecondary | this.hasPrimary)
            {
                ArrayList elements = new ArrayList();
                for (int i = 0; i < this.Count(); i++)
                {
                    elements.Add(base.GetAt(i));
                }
                if (this.hasSecondary)
                {
                    for (int j = 0; j < this.secondaryItems.Count(); j++)
                    {
                        elements.Add(this.secondaryItems.GetAt(j));
                    }
                }
                if (this.hasPrimary)
                {
                    for (int k = 0; k < this.primaryItems.Count(); k++)
                    {
                        elements.Add(this.primaryItems.GetAt(k));
                    }
                }
                ElementSorter.Sort(elements);
                StringBuilder stringBuilder = new StringBuilder();
                for (int num = 0; num < elements.Count; num++)
                {
                    stringBuilder.Append(((LayoutElement)elements[num]).Text);
                }
                stringBuilder.Append("");
                result = stringBuilder.ToString();
            }
            else
            {
                result = base.Text;
            }
            return result;
        }
    }

    /// <summary>
    /// This hides the base member and gives only the main content's bounds, without the side-list
    /// extension that Bounds includes.
    /// </summary>
    internal new RectangleF ContentBounds
    {
        get
        {
            return base.ContentBounds;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            // The style is computed lazily, and again after any change has reset it to Undefined.
            if (this.fontStyle == FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return this.fontStyle;
        }
    }

    internal override PointF Origin
    {
        get
        {
            // With an empty main list, the origin falls back to the first secondary item and then
            // to the first primary item. It throws when neither side list has been set up.
            if (this.Count() == 0)
            {
                if (this.hasSecondary)
                {
                    return this.secondaryItems.GetAt(0).Origin;
                }
                if (this.hasPrimary)
                {
                    return this.primaryItems.GetAt(0).Origin;
                }
                throw new InvalidOperationException("");
            }
            return base.Origin;
        }
    }

    internal override void Translate(PointF location)
    {
        // The offset is the move from the current main origin to the target. For example, from
        // (10,20) to (15,18) it is (5,-2). The same offset moves every list.
        PointF pointF = new PointF(location.X - base.Origin.X, location.Y - base.Origin.Y);
        this.Offset(pointF);
        if (this.hasSecondary)
        {
            this.secondaryItems.Offset(pointF);
        }
        if (this.hasPrimary)
        {
            this.primaryItems.Offset(pointF);
        }
        // The cached bounds are shifted by the same offset rather than recomputed.
        this.bounds.X += pointF.X;
        this.bounds.Y += pointF.Y;
    }

    internal bool HasSecondaryChildren
    {
        get
        {
            return this.hasSecondary;
        }
    }

    internal bool HasPrimaryChildren
    {
        get
        {
            return this.hasPrimary;
        }
    }

    static TextBlock()
    {
        // threshold is the share ComputeStyle needs before a style counts as dominant. One
        // comparer is shared by every CollectRuns call.
        TextBlock.threshold = 0.7f;
        TextBlock.sortComparer = ScriptRun.CreateComparer();
    }
}
