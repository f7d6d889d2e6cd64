/*
 * Groups page elements into one run made of a main collection plus optional leading and trailing
 * collections, which the class summary calls the superscript and subscript parts. Every change to
 * the contents goes through UpdateBounds, which keeps a cached bounding rectangle covering all
 * three parts. Each change also resets the cached style to Undefined, and the Style getter later
 * rebuilds it from the main elements' text lengths. SplitIntoLines gathers images and text
 * elements into one sorted list and joins neighbouring fragments into strings, padding the gaps
 * with spacing. Text, Render and Translate also cover all three collections.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;

/// <summary>
/// A run of text elements with optional leading (superscript) and trailing (subscript) parts
/// </summary>
internal partial class StyledTextRun : ElementCollection2
{
    /// <summary>
    /// Copies each element of source into the main collection and recomputes bounds after every
    /// add, so the cached rectangle grows with the run; style is left Undefined to be computed on
    /// first read.
    /// </summary>
    internal StyledTextRun(ElementCollection2 source)
    {
        for (int i = 0; i < source.Count; i++)
        {
            Add(source.GetElement(i));
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// For each node, its element is added to the main collection before node.Release() is called,
    /// then bounds are recomputed.
    /// </summary>
    internal StyledTextRun(ElementCollection nodes)
    {
        foreach (ElementNode node in nodes)
        {
            Add(node.Element);
            node.Release();
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the list, so bounds are recomputed once after it has run.
    /// </summary>
    internal StyledTextRun(ArrayList elements) : base(elements)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Builds a run whose main collection starts with the single image element.
    /// </summary>
    internal StyledTextRun(IImageElement image) : base((Element)image)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements framed with RunPen, then the trailing and leading parts, each framed
    /// in its own pen; trailing is drawn before leading.
    /// </summary>
    internal override void Render(RenderContext context)
    {
        base.Render(context);
        RenderHelper.DrawFrame(context, Bounds, RenderHelper.RunPen);
        if (hasTrailing)
        {
            trailing.Render(context);
            RenderHelper.DrawFrame(context, trailing.Bounds, RenderHelper.TrailingPen);
        }
        if (hasLeading)
        {
            leading.Render(context);
            RenderHelper.DrawFrame(context, leading.Bounds, RenderHelper.LeadingPen);
        }
    }

    /// <summary>
    /// Images and text elements go to base.TryMerge and count as merged whatever that call returns;
    /// the other accepted kinds are unpacked element by element.
    /// </summary>
    internal override bool TryMerge(Element element)
    {
        bool merged = true;
        if (element is IImageElement || element is ITextElement)
        {
            base.TryMerge(element);
        }
        else
        {
            // Another run keeps its structure: its main elements join this main collection, and
            // its trailing and leading parts go through AddTrailing and AddLeading.
            StyledTextRun run = element as StyledTextRun;
            if (run != null)
            {
                for (int i = 0; i < run.Count; i++)
                {
                    Add(run.GetElement(i));
                }
                if (run.hasTrailing)
                {
                    for (int i = 0; i < run.trailing.Count; i++)
                    {
                        AddTrailing(run.trailing.GetElement(i));
                    }
                }
                if (run.hasLeading)
                {
                    for (int i = 0; i < run.leading.Count; i++)
                    {
                        AddLeading(run.leading.GetElement(i));
                    }
                }
            }
            else
            {
                // Plain collections and content items have no leading or trailing parts, so all
                // their elements join the main collection.
                ElementCollection2 collection = element as ElementCollection2;
                if (collection != null)
                {
                    foreach (ElementNode node in collection)
                    {
                        Add(node.Element);
                    }
                }
                else
                {
                    ContentItem item = element as ContentItem;
                    if (item != null)
                    {
                        foreach (ElementNode node in item)
                        {
                            Add(node.Element);
                        }
                    }
                    else
                    {
                        // Any other element type is refused, and bounds and style stay as they
                        // were.
                        merged = false;
                    }
                }
            }
        }
        // After a successful merge the cached rectangle is rebuilt and the cached style cleared,
        // so the next Style read recomputes it.
        if (merged)
        {
            UpdateBounds();
            style = FontStyle.Undefined;
        }
        return merged;
    }

    /// <summary>
    /// Sets the flag and creates the collection on first use. An image is stored as is, while a run
    /// is flattened: its main, trailing and leading elements all land in leading. Any other element
    /// throws InvalidOperationException after the flag is set.
    /// </summary>
    internal void AddLeading(Element element)
    {
        hasLeading = true;
        if (leading == null)
        {
            leading = new ElementCollection2();
        }
        if (element is IImageElement)
        {
            leading.Add(element);
        }
        else
        {
            if (!(element is StyledTextRun))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            }
            StyledTextRun run = (StyledTextRun)element;
            for (int i = 0; i < run.Count; i++)
            {
                leading.Add(run.GetElement(i));
            }
            if (run.hasTrailing)
            {
                for (int i = 0; i < run.trailing.Count; i++)
                {
                    leading.Add(run.trailing.GetElement(i));
                }
            }
            if (run.hasLeading)
            {
                for (int i = 0; i < run.leading.Count; i++)
                {
                    leading.Add(run.leading.GetElement(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddLeading for the trailing part: images are stored directly, a run is flattened
    /// into trailing, and other types throw.
    /// </summary>
    internal void AddTrailing(Element element)
    {
        hasTrailing = true;
        if (trailing == null)
        {
            trailing = new ElementCollection2();
        }
        if (element is IImageElement)
        {
            trailing.Add(element);
        }
        else
        {
            if (!(element is StyledTextRun))
            {
                throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }
            StyledTextRun run = (StyledTextRun)element;
            for (int i = 0; i < run.Count; i++)
            {
                trailing.Add(run.GetElement(i));
            }
            if (run.hasTrailing)
            {
                for (int i = 0; i < run.trailing.Count; i++)
                {
                    trailing.Add(run.trailing.GetElement(i));
                }
            }
            if (run.hasLeading)
            {
                for (int i = 0; i < run.leading.Count; i++)
                {
                    trailing.Add(run.leading.GetElement(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the main elements' extent and then widens it. Leading elements can only raise
    /// the top or extend left and right, and trailing elements can only lower the bottom or extend
    /// left and right. Example: main top 10, height 20 (bottom 30); a leading element with top 6
    /// gives Y 6 and height 24; a trailing element with bottom 34 then adds 4, giving height 28.
    /// </summary>
    private void UpdateBounds()
    {
        // Invalidate runs before extent is read, so the new rectangle is based on the current main
        // elements.
        base.Invalidate();
        bounds = extent.ToRectangle();
        if (hasLeading)
        {
            for (int i = 0; i < leading.Count; i++)
            {
                RectangleF rect = leading.GetElement(i).Bounds;
                if (bounds.Top > rect.Top)
                {
                    // Height grows by exactly the amount Y moves up, so Bottom stays where it was.
                    bounds.Height += bounds.Top - rect.Top;
                    bounds.Y = rect.Y;
                }
                if (bounds.Left > rect.Left)
                {
                    // The same compensation keeps Right fixed while X moves left.
                    bounds.Width += bounds.Left - rect.Left;
                    bounds.X = rect.X;
                }
                if (bounds.Right < rect.Right)
                {
                    bounds.Width += rect.Right - bounds.Right;
                }
            }
        }
        if (hasTrailing)
        {
            for (int i = 0; i < trailing.Count; i++)
            {
                RectangleF rect = trailing.GetElement(i).Bounds;
                if (bounds.Bottom < rect.Bottom)
                {
                    bounds.Height += rect.Bottom - bounds.Bottom;
                }
                if (bounds.Left > rect.Left)
                {
                    bounds.Width += bounds.Left - rect.Left;
                    bounds.X = rect.X;
                }
                if (bounds.Right < rect.Right)
                {
                    bounds.Width += rect.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Weighs each style flag by the character count of the main elements carrying it; leading and
    /// trailing parts are not counted. One element can count towards several flags. Each share is
    /// divided by the total length, and every flag above StyleThreshold is OR'd in. Example: 10
    /// bold-italic characters and 2 regular ones give bold 0.83, italic 0.83 and regular 0.17, so
    /// the result is Bold|Italic.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int total = 0;
        for (int i = 0; i < Count; i++)
        {
            Element element = base.GetElement(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += element.Text.Length;
            }
            total += element.Text.Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= total;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > StyleThreshold)
            {
                switch (i)
                {
                    case 0:
                        style |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        style |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        style |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        // When no flag reaches the threshold, the style becomes Mixed and any OR'd value is
        // replaced.
        if (!found)
        {
            style = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached rectangle, which includes leading and trailing parts, not only the main
    /// elements.
    /// </summary>
    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Builds a list of output items from the sorted fragments. Text for neighbouring fragments
    /// that Match accumulates in a buffer along with spacing, and a fragment is added to the list
    /// once the next one no longer matches. The remainder is passed by ref to every GetSpacing
    /// call, so it carries across the whole split.
    /// </summary>
    internal ArrayList SplitIntoLines(bool option, RecognitionMode mode, float lineStart, float charWidth)
    {
        ArrayList lines = new ArrayList();
        // When HasEmptyChild is true, nothing is split and an empty list is returned.
        if (HasEmptyChild)
        {
            return lines;
        }
        ArrayList fragments = CollectFragments(option);
        StringBuilder text = new StringBuilder(Count);
        TextFragment current = null;
        TextFragment previous = null;
        int padding = 0;
        float remainder = 0f;
        for (int index = 0; index < fragments.Count; index++)
        {
            TextFragment fragment = fragments[index] as TextFragment;
            if (fragment != null)
            {
                if (index == 0)
                {
                    // Only the first fragment gets spacing for its distance from lineStart, which
                    // is prepended to its text.
                    string lead = fragment.GetSpacing(lineStart, charWidth, ref remainder);
                    if (lead.Length > 0)
                    {
                        fragment.Text = lead + fragment.Text;
                    }
                }
                if (current != null)
                {
                    text.Append(current.Text);
                    // The gap is measured from where the previous fragment ends (X plus width),
                    // and padding counts the spacing characters added so far.
                    string gap = fragment.GetSpacing(current.X + current.Size.Width, charWidth, ref remainder);
                    padding += gap.Length;
                    if (gap.Length > 0)
                    {
                        text.Append(gap);
                    }
                    if (!fragment.Matches(current))
                    {
                        // The buffer becomes the finished text of the previous fragment, its
                        // ExtraLength absorbs the padding, and both counters restart for the next
                        // group.
                        current.Text = text.ToString();
                        current.ExtraLength = current.ExtraLength + padding;
                        text.Length = 0;
                        padding = 0;
                        // A superscript or subscript fragment takes the following fragment's
                        // baseline so it lines up with the text after it.
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }
                        lines.Add(current);
                    }
                }
            }
            else
            {
                // A plain text element ends the current group: pending text is flushed, the
                // element is added as its own item, and all accumulation state is reset.
                ITextElement element = fragments[index] as ITextElement;
                if (element != null)
                {
                    if (current != null)
                    {
                        text.Append(current.Text);
                        if (mode == RecognitionMode.Default)
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gapWidth = element.Bounds.Right - current.TextBounds.Right;
                            float spaceWidth = current.SpaceWidth;
                            // Spaces are counted by dividing the gap by the space width and
                            // rounding up only past 0.6. Example: a gap of 25 with space width 10
                            // gives 2.5, so 2 spaces; 27 gives 2.7, so 3; 5 gives 0.5, so none.
                            double spaceCount = gapWidth / spaceWidth;
                            if (spaceCount > 0.6f)
                            {
                                int whole = (int)Math.Floor(spaceCount);
                                int count = spaceCount - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.Text = text.ToString();
                        current.ExtraLength = current.ExtraLength + padding;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }
                        lines.Add(current);
                    }
                    previous = null;
                    current = null;
                    lines.Add(element);
                    text.Length = 0;
                    padding = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // After a plain text element, fragment is null, so current is cleared and the next
            // fragment starts a new group.
            current = fragment;
        }
        // Reached with nothing pending when the list was empty or ended in a plain text element.
        if (current == null)
        {
            return lines;
        }
        // Remaining buffered text is joined in front of the last fragment's own text with the
        // spacing between them. When that spacing equals the string returned by PdfNamedAction.b
        // for 11, one more character is counted in padding.
        if (text.Length != 0 && previous != null)
        {
            string gap = previous.GetSpacing(current.X + current.Size.Width, charWidth, ref remainder);
            if (gap == LanvoDex.Actions.PdfNamedAction.b("", 11))
            {
                padding++;
            }
            current.ExtraLength = current.ExtraLength + padding;
            current.Text = text.ToString() + gap + current.Text;
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Only images in the leading and trailing parts become fragments, tagged Superscript and
    /// Subscript; text elements there are skipped. Main images are tagged Regular, and main text
    /// elements are added unwrapped. Sorting with the shared FragmentComparer makes the order of
    /// the adds irrelevant.
    /// </summary>
    private ArrayList CollectFragments(bool option)
    {
        ArrayList fragments = new ArrayList();
        if (hasLeading)
        {
            foreach (ElementNode node in leading)
            {
                IImageElement image = node.Element as IImageElement;
                if (image != null)
                {
                    fragments.Add(new TextFragment(image, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasTrailing)
        {
            foreach (ElementNode node in trailing)
            {
                IImageElement image = node.Element as IImageElement;
                if (image != null)
                {
                    fragments.Add(new TextFragment(image, option, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementNode node in this)
        {
            IImageElement image = node.Element as IImageElement;
            if (image != null)
            {
                fragments.Add(new TextFragment(image, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                ITextElement textElement = node.Element as ITextElement;
                if (textElement != null)
                {
                    fragments.Add(textElement);
                }
            }
        }
        fragments.Sort(FragmentComparer);
        return fragments;
    }

    /// <summary>
    /// Returns only the trailing nodes followed by the leading nodes; main elements are not
    /// included.
    /// </summary>
    internal ElementCollection GetElements()
    {
        ElementCollection result = new ElementCollection();
        if (hasTrailing)
        {
            foreach (ElementNode node in trailing)
            {
                result.Append(node);
            }
        }
        if (hasLeading)
        {
            foreach (ElementNode node in leading)
            {
                result.Append(node);
            }
        }
        return result;
    }

    /// <summary>
    /// Without leading or trailing parts, the base text is returned directly. Otherwise all
    /// elements are merged into one list, reordered by ElementUtil.Sort, and their texts are
    /// concatenated with a fixed suffix from PdfNamedAction.b appended.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasTrailing || hasLeading))
            {
                return base.Text;
            }
            ArrayList elements = new ArrayList();
            for (int i = 0; i < Count; i++)
            {
                elements.Add(base.GetElement(i));
            }
            if (hasTrailing)
            {
                for (int i = 0; i < trailing.Count; i++)
                {
                    elements.Add(trailing.GetElement(i));
                }
            }
            if (hasLeading)
            {
                for (int i = 0; i < leading.Count; i++)
                {
                    elements.Add(leading.GetElement(i));
                }
            }
            ElementUtil.Sort(elements);
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                builder.Append(((Element)elements[i]).Text);
            }
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
            return builder.ToString();
        }
    }

    /// <summary>
    /// Unlike Bounds, this comes from base.Frame rather than the cached rectangle that leading and
    /// trailing parts widen.
    /// </summary>
    internal RectangleF LayoutBounds
    {
        get { return base.Frame; }
    }

    internal override FontStyle Style
    {
        get
        {
            // Undefined marks the cache as stale; every constructor and successful merge sets it.
            if (style == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return style;
        }
    }

    internal override PointF Location
    {
        get
        {
            // The main elements take priority; when there are none, the first trailing element and
            // then the first leading element are used, and a run with none of these throws.
            if (Count != 0)
            {
                return base.Location;
            }
            if (hasTrailing)
            {
                return trailing.GetElement(0).Location;
            }
            if (hasLeading)
            {
                return leading.GetElement(0).Location;
            }
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }
    }

    /// <summary>
    /// The offset runs from the main elements' location to the target and is applied to all three
    /// collections. Example: location (10,20) moved to (15,18) gives an offset of (5,-2). The
    /// cached bounds are shifted by the same offset instead of being recomputed.
    /// </summary>
    internal override void Translate(PointF location)
    {
        PointF offset = new PointF(location.X - base.Location.X, location.Y - base.Location.Y);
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

    internal bool HasTrailing
    {
        get { return hasTrailing; }
    }

    internal bool HasLeading
    {
        get { return hasLeading; }
    }

    /// <summary>
    /// Sets the 0.7 share a style flag must exceed in ComputeStyle, and builds the one comparer
    /// every CollectFragments call sorts with.
    /// </summary>
    static StyledTextRun()
    {
        StyleThreshold = 0.7f;
        FragmentComparer = TextFragment.CreateComparer();
    }
}
