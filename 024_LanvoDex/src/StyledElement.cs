/*
 * Groups text layout elements into one styled element: a main list of elements plus optional
 * superscript items (the prefix list) and subscript items (the suffix list), all covered by one
 * bounding rectangle. The constructors and Accept add content, recompute that rectangle and mark
 * the cached font style stale. AddPrefix and AddSuffix flatten nested styled elements into the
 * script lists. Style is worked out lazily from how much of the main text carries each font flag.
 * SplitRuns wraps the contents as word fragments, sorts them with a shared comparer and joins
 * neighbouring fragments into runs, inserting gap text between them, while TextElement2 items pass
 * through unchanged and end the current run.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class StyledElement : ElementList
{
    #region Constructor

    /// <summary>
    /// Copies each element of the source by index and recomputes the bounds after every append.
    /// </summary>
    internal StyledElement(ElementList source)
    {
        for (int i = 0; i < source.Count; i++)
        {
            Append(source.ElementAt(i));
            UpdateBounds();
        }
        // Undefined marks the style cache as stale, so the first read of Style runs ComputeStyle.
        currentStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Each entry is detached from the source collection right after its element is appended here.
    /// </summary>
    internal StyledElement(ElementCollection source)
    {
        foreach (ElementEntry current in source)
        {
            Append(current.Element);
            current.Detach();
            UpdateBounds();
        }
        currentStyle = FontStyle.Undefined;
    }

    internal StyledElement(ArrayList source)
        : base(source)
    {
        UpdateBounds();
        currentStyle = FontStyle.Undefined;
    }

    internal StyledElement(TextElement source)
        : base((LayoutElement)source)
    {
        UpdateBounds();
        currentStyle = FontStyle.Undefined;
    }

    #endregion

    #region Function

    /// <summary>
    /// Draws the main elements with their outline, then the subscript list and then the superscript
    /// list, each outlined with its own pen so the three groups can be told apart.
    /// </summary>
    internal override void Draw(RenderContext context)
    {
        base.Draw(context);
        RenderHelper.DrawBounds(context, Bounds, RenderHelper.ElementPen);
        if (hasSuffix)
        {
            suffixElements.Draw(context);
            RenderHelper.DrawBounds(context, suffixElements.Bounds, RenderHelper.SubscriptPen);
        }
        if (hasPrefix)
        {
            prefixElements.Draw(context);
            RenderHelper.DrawBounds(context, prefixElements.Bounds, RenderHelper.SuperscriptPen);
        }
    }

    /// <summary>
    /// Merges another element into this one and returns false only when its type is none of those
    /// handled below. On success the bounds are recomputed and the style cache is reset.
    /// </summary>
    internal override bool Accept(LayoutElement element)
    {
        bool accepted = true;
        if (element is TextElement || element is TextElement2)
        {
            // The base list's result is not used, so this branch always reports true.
            base.Accept(element);
        }
        else
        {
            // StyledElement has to be tested before ElementList, which it derives from; the
            // ElementList branch only enumerates main entries and would drop the other element's
            // scripts.
            StyledElement value = element as StyledElement;
            if (value != null)
            {
                for (int i = 0; i < value.Count; i++)
                {
                    Append(value.ElementAt(i));
                }
                if (value.hasSuffix)
                {
                    for (int j = 0; j < value.suffixElements.Count; j++)
                    {
                        // AddSuffix and AddPrefix recompute the bounds once for every item they
                        // take.
                        AddSuffix(value.suffixElements.ElementAt(j));
                    }
                }
                if (value.hasPrefix)
                {
                    for (int k = 0; k < value.prefixElements.Count; k++)
                    {
                        AddPrefix(value.prefixElements.ElementAt(k));
                    }
                }
            }
            else
            {
                ElementList value2 = element as ElementList;
                if (value2 != null)
                {
                    foreach (ElementEntry current in value2)
                    {
                        Append(current.Element);
                    }
                }
                else
                {
                    ContainerSection value3 = element as ContainerSection;
                    if (value3 != null)
                    {
                        foreach (ElementEntry current2 in value3)
                        {
                            Append(current2.Element);
                        }
                    }
                    else
                    {
                        accepted = false;
                    }
                }
            }
        }

        if (accepted)
        {
            UpdateBounds();
            currentStyle = FontStyle.Undefined;
        }

        return accepted;
    }

    /// <summary>
    /// Adds superscript content. A TextElement goes in directly. A StyledElement is flattened, so
    /// its main, subscript and superscript items all become superscripts of this element. Any other
    /// type throws InvalidOperationException. The style cache is left alone because ComputeStyle
    /// reads only the main elements.
    /// </summary>
    internal void AddPrefix(LayoutElement element)
    {
        StyledElement styledElement = element as StyledElement;
        hasPrefix = true;
        if (prefixElements == null)
        {
            // The list is created on first use.
            prefixElements = new ElementList();
        }
        if (element is TextElement)
        {
            prefixElements.Append(element);
        }
        else
        {
            if (!(element is StyledElement))
            {
                throw new InvalidOperationException("");
            }
            for (int i = 0; i < styledElement.Count; i++)
            {
                prefixElements.Append(styledElement.ElementAt(i));
            }
            if (styledElement.hasSuffix)
            {
                for (int j = 0; j < styledElement.suffixElements.Count; j++)
                {
                    prefixElements.Append(styledElement.suffixElements.ElementAt(j));
                }
            }
            if (styledElement.hasPrefix)
            {
                for (int k = 0; k < styledElement.prefixElements.Count; k++)
                {
                    prefixElements.Append(styledElement.prefixElements.ElementAt(k));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddPrefix for subscript content: a nested StyledElement's main, subscript and
    /// superscript items all become subscripts of this element.
    /// </summary>
    internal void AddSuffix(LayoutElement element)
    {
        StyledElement styledElement = element as StyledElement;
        hasSuffix = true;
        if (suffixElements == null)
        {
            suffixElements = new ElementList();
        }
        if (element is TextElement)
        {
            suffixElements.Append(element);
        }
        else
        {
            if (!(element is StyledElement))
            {
                throw new InvalidOperationException("");
            }
            for (int i = 0; i < styledElement.Count; i++)
            {
                suffixElements.Append(styledElement.ElementAt(i));
            }
            if (styledElement.hasSuffix)
            {
                for (int j = 0; j < styledElement.suffixElements.Count; j++)
                {
                    suffixElements.Append(styledElement.suffixElements.ElementAt(j));
                }
            }
            if (styledElement.hasPrefix)
            {
                for (int k = 0; k < styledElement.prefixElements.Count; k++)
                {
                    suffixElements.Append(styledElement.prefixElements.ElementAt(k));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the base list's content bounds, then widens the rectangle over the script items.
    /// Superscripts can extend it upward, left and right, and subscripts can extend it downward,
    /// left and right.
    /// </summary>
    void UpdateBounds()
    {
        base.RecalculateBounds();
        bounds = contentBounds.ToRectangle();
        if (hasPrefix)
        {
            for (int i = 0; i < prefixElements.Count; i++)
            {
                if (bounds.Top > prefixElements.ElementAt(i).Bounds.Top)
                {
                    // Height grows before Y moves, so the bottom edge stays fixed. Example: bounds
                    // Y=20, H=10 (bottom 30) and a superscript top at 15 give H=15, Y=15, with the
                    // bottom still at 30.
                    bounds.Height += bounds.Top - prefixElements.ElementAt(i).Bounds.Top;
                    bounds.Y = prefixElements.ElementAt(i).Bounds.Y;
                }
                if (bounds.Left > prefixElements.ElementAt(i).Bounds.Left)
                {
                    bounds.Width += bounds.Left - prefixElements.ElementAt(i).Bounds.Left;
                    bounds.X = prefixElements.ElementAt(i).Bounds.X;
                }
                if (bounds.Right < prefixElements.ElementAt(i).Bounds.Right)
                {
                    bounds.Width += prefixElements.ElementAt(i).Bounds.Right - bounds.Right;
                }
            }
        }
        if (hasSuffix)
        {
            for (int j = 0; j < suffixElements.Count; j++)
            {
                // Bottom is Y+Height, so growing Height alone moves the bottom edge down and keeps
                // the top where it was.
                if (bounds.Bottom < suffixElements.ElementAt(j).Bounds.Bottom)
                {
                    bounds.Height += suffixElements.ElementAt(j).Bounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > suffixElements.ElementAt(j).Bounds.Left)
                {
                    bounds.Width += bounds.Left - suffixElements.ElementAt(j).Bounds.Left;
                    bounds.X = suffixElements.ElementAt(j).Bounds.X;
                }
                if (bounds.Right < suffixElements.ElementAt(j).Bounds.Right)
                {
                    bounds.Width += suffixElements.ElementAt(j).Bounds.Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sums the text length of main elements carrying each of the Regular, Bold and Italic flags
    /// and divides each sum by the total length. Every flag whose share exceeds scriptRatio is ORed
    /// into currentStyle. When no flag passes, the style is Mixed.
    /// </summary>
    void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < Count; i++)
        {
            if ((base.ElementAt(i).Style & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += base.ElementAt(i).Text.Length;
            }
            if ((base.ElementAt(i).Style & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += base.ElementAt(i).Text.Length;
            }
            if ((base.ElementAt(i).Style & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += base.ElementAt(i).Text.Length;
            }
            totalLength += base.ElementAt(i).Text.Length;
        }
        for (int j = 0; j < 3; j++)
        {
            // With a total length of zero this is 0/0, which gives NaN for a float. NaN fails
            // every comparison below, so the result is Mixed.
            shares[j] /= totalLength;
        }
        bool flag = false;
        for (int k = 0; k < 3; k++)
        {
            // Example with 10 characters: 8 bold gives 0.8 > 0.7, so Bold is set. 6 bold and 4
            // italic give 0.6 and 0.4, neither passes, so the style becomes Mixed.
            if (!(shares[k] > scriptRatio))
            {
                continue;
            }
            int index = k;
            switch (index)
            {
                case 0:
                    currentStyle |= FontStyle.Regular;
                    flag = true;
                    break;

                case 1:
                    currentStyle |= FontStyle.Bold;
                    flag = true;
                    break;

                case 2:
                    currentStyle |= FontStyle.Italic;
                    flag = true;
                    break;
            }
        }
        if (!flag)
        {
            currentStyle = FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Wraps superscript, subscript and main TextElements as WordFragments tagged with their script
    /// state, passing the option through. TextElement2 items from the main list are added as they
    /// are. The list is sorted with the shared comparer, and SplitRuns walks it in that order.
    /// </summary>
    ArrayList CollectFragments(bool option)
    {
        ArrayList arrayList = new ArrayList();
        if (hasPrefix)
        {
            foreach (ElementEntry current in prefixElements)
            {
                TextElement textElement = current.Element as TextElement;
                if (textElement != null)
                {
                    arrayList.Add(new WordFragment(textElement, option, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSuffix)
        {
            foreach (ElementEntry current in suffixElements)
            {
                TextElement textElement = current.Element as TextElement;
                if (textElement != null)
                {
                    arrayList.Add(new WordFragment(textElement, option, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementEntry current in this)
        {
            TextElement textElement = current.Element as TextElement;
            if (textElement != null)
            {
                arrayList.Add(new WordFragment(textElement, option, SuperscriptStateEnum.Regular));
            }
            else
            {
                TextElement2 otherElement = current.Element as TextElement2;
                if (otherElement != null)
                {
                    // Leaving these items unwrapped is what lets SplitRuns tell them apart with an
                    // "as WordFragment" test.
                    arrayList.Add(otherElement);
                }
            }
        }
        arrayList.Sort(elementComparer);
        return arrayList;
    }

    /// <summary>
    /// Walks the sorted fragments and builds the text of each run in a StringBuilder: fragment
    /// texts joined by the gap text FillGap returns. A run is written into its last fragment when
    /// the next fragment is not a continuation of it, and whenever a TextElement2 is reached. The
    /// result holds those fragments and the TextElement2 items in sorted order.
    /// </summary>
    internal ArrayList SplitRuns(bool option, RecognitionMode mode, float startPosition, float spaceWidth)
    {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }
        ArrayList fragments = CollectFragments(option);
        StringBuilder stringBuilder = new StringBuilder(Count);
        WordFragment current = null;
        WordFragment previous = null;
        int addedLength = 0;
        // The same remainder is passed by ref to every FillGap call in one SplitRuns call, so
        // whatever one call leaves there carries into the next gap.
        float remainder = 0f;

        for (int i = 0; i < fragments.Count; i++)
        {
            WordFragment fragment = fragments[i] as WordFragment;
            if (fragment != null)
            {
                // Only the first item, if it is a word fragment, gets leading gap text measured
                // from startPosition.
                if (i == 0)
                {
                    string leading = fragment.FillGap(startPosition, spaceWidth, ref remainder);
                    if (leading.Length > 0)
                    {
                        fragment.Text = leading + fragment.Text;
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.Text);
                    // The gap is measured from the right edge of the fragment before it, X plus
                    // width.
                    string gap = fragment.FillGap(current.X + current.Size.Width, spaceWidth, ref remainder);
                    addedLength += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // A break ends the run. The accumulated text and the count of inserted gap
                    // characters move into the current fragment, and the builder starts empty for
                    // the next run.
                    if (!fragment.IsContinuationOf(current))
                    {
                        current.Text = stringBuilder.ToString();
                        current.InsertedLength = current.InsertedLength + addedLength;
                        stringBuilder.Length = 0;
                        addedLength = 0;
                        // A superscript or subscript fragment that ends a run takes the baseline
                        // of the fragment that follows it.
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                // A TextElement2 closes any open run and is added to the result on its own, so no
                // text is joined across it.
                TextElement2 element = fragments[i] as TextElement2;
                if (element != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.Text);
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The gap between right edges is measured in spaces and rounded with a
                            // 0.6 cut: 2.7 gives 3 spaces, 2.5 gives 2, and anything up to 0.6
                            // gives none.
                            double ratio = (element.Bounds.Right - current.Bounds.Right) / current.SpaceWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int spaceCount = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int j = 0; j < spaceCount; j++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.Text = stringBuilder.ToString();
                        current.InsertedLength = current.InsertedLength + addedLength;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = fragment.Baseline;
                        }
                        result.Add(current);
                    }
                    // Clearing current and previous means the next word fragment starts a fresh
                    // run without a gap before it.
                    previous = null;
                    current = null;
                    result.Add(element);
                    stringBuilder.Length = 0;
                    addedLength = 0;
                }
            }
            if (current != null)
            {
                // previous trails current by one word fragment; it is used only for the final gap
                // after the loop.
                previous = current;
            }
            current = fragment;
        }

        // Nothing is left to flush when the list ended on a TextElement2.
        if (current == null)
        {
            return result;
        }
        // A run still open at the end gets the builder's text, a gap from previous.FillGap at
        // current's right edge, and current's own text. An empty builder means the last fragment
        // began a new run and keeps its text as it is.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string tail = previous.FillGap(current.X + current.Size.Width, spaceWidth, ref remainder);
            // An empty tail still adds one to the inserted length recorded on the fragment.
            if (tail == "")
            {
                addedLength++;
            }
            current.InsertedLength = current.InsertedLength + addedLength;
            current.Text = stringBuilder.ToString() + tail + current.Text;
        }
        result.Add(current);
        return result;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the widened rectangle kept by UpdateBounds and the Location setter, not just the
    /// bounds of the main elements.
    /// </summary>
    internal override RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Builds a new collection on every read holding the subscript entries and then the superscript
    /// entries; main elements are not included.
    /// </summary>
    internal ElementCollection Children
    {
        get
        {
            ElementCollection children = new ElementCollection();
            if (hasSuffix)
            {
                foreach (ElementEntry current in suffixElements)
                {
                    children.Add(current);
                }
            }
            if (hasPrefix)
            {
                foreach (ElementEntry current in prefixElements)
                {
                    children.Add(current);
                }
            }
            return children;
        }
    }

    /// <summary>
    /// Without scripts this is the base text. Otherwise main, subscript and superscript items are
    /// ordered by position and their texts concatenated, so script text lands where it sits on the
    /// page.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!(hasSuffix | hasPrefix))
            {
                return base.Text;
            }
            ArrayList elements = new ArrayList();
            for (int i = 0; i < Count; i++)
            {
                elements.Add(base.ElementAt(i));
            }
            if (hasSuffix)
            {
                for (int j = 0; j < suffixElements.Count; j++)
                {
                    elements.Add(suffixElements.ElementAt(j));
                }
            }
            if (hasPrefix)
            {
                for (int k = 0; k < prefixElements.Count; k++)
                {
                    elements.Add(prefixElements.ElementAt(k));
                }
            }
            LayoutHelper.SortByPosition(elements);
            StringBuilder builder = new StringBuilder();
            for (int m = 0; m < elements.Count; m++)
            {
                builder.Append(((LayoutElement)elements[m]).Text);
            }
            builder.Append("");
            return builder.ToString();
        }
    }

    /// <summary>
    /// The style is computed on first read and cached until a constructor or Accept resets it to
    /// Undefined.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (currentStyle == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return currentStyle;
        }
    }

    /// <summary>
    /// Reads the first main element's location and falls back to the first subscript item, then the
    /// first superscript item. It throws InvalidOperationException when all three lists are empty.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (Count != 0)
            {
                return base.Location;
            }
            if (hasSuffix)
            {
                return suffixElements.ElementAt(0).Location;
            }
            if (hasPrefix)
            {
                return prefixElements.ElementAt(0).Location;
            }
            throw new InvalidOperationException("");
        }
        set
        {
            // One offset moves the main, subscript and superscript lists together, so their
            // relative placement is kept.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            Offset(offset);
            if (hasSuffix)
            {
                suffixElements.Offset(offset);
            }
            if (hasPrefix)
            {
                prefixElements.Offset(offset);
            }
            // The cached bounds are shifted by the same offset instead of recomputed, which keeps
            // them matching the moved elements.
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool HasSuffix
    {
        get
        {
            return hasSuffix;
        }
    }

    internal bool HasPrefix
    {
        get
        {
            return hasPrefix;
        }
    }

    #endregion

    /// <summary>
    /// scriptRatio is the share a font flag must exceed in ComputeStyle. The fragment comparer is
    /// created once and shared by every instance for sorting in CollectFragments.
    /// </summary>
    static StyledElement()
    {
        scriptRatio = 0.7f;
        elementComparer = WordFragment.CreateComparer();
    }
}
