/*
 * Groups text runs and inline objects into one element that also keeps separate superscript and
 * subscript lists, and merges all three into its text, style and bounds. Constructors and
 * TryAppend fill the main list, while AddToMain and AddToSubscript fill the script lists; each of
 * these paths then calls RecalculateBounds and leaves style as Undefined so that Style() works it
 * out again on the next read. BuildFragments turns the sorted contents from CollectFragments into
 * merged TextFragment objects, adding gap text between them. Text, Origin and Shift read or move
 * all three lists together.
 */
using System;
using System.Collections;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal partial class CompositeTextElement : ElementList {
    /// <summary>
    /// Bounds are recalculated after each copied item, so they are current once the loop ends,
    /// including for an empty source.
    /// </summary>
    internal CompositeTextElement(ElementList source) {
        for (int i = 0; i < source.Count(); i++)
        {
            Add(source.GetItem(i));
            RecalculateBounds();
        }
        // Undefined tells Style() to run DetermineStyle on its next call.
        style = FontStyle.Undefined;
    }

    internal CompositeTextElement(ContentItemCollection source) {
        foreach (ContentItem item in source)
        {
            Add(item.Element());
            item.Bounds();
            RecalculateBounds();
        }
        style = FontStyle.Undefined;
    }

    internal CompositeTextElement(ArrayList source)
        : base(source) {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    internal CompositeTextElement(TextRun source)
        : base((LayoutElement)source) {
        RecalculateBounds();
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main content and its outline with MainPen, then each script list and its outline
    /// with its own pen, but only when that list has been started.
    /// </summary>
    internal override void Render(RenderContext2 context) {
        base.Render(context);
        Painter.DrawBounds(context, Bounds(), Painter.MainPen);

        if (hasSubscript)
        {
            subscripts.Render(context);
            Painter.DrawBounds(context, subscripts.Bounds(), Painter.SubscriptPen);
        }

        if (hasSuperscript)
        {
            superscripts.Render(context);
            Painter.DrawBounds(context, superscripts.Bounds(), Painter.SuperscriptPen);
        }
    }

    /// <summary>
    /// A TextRun or InlineObject goes to the base list and counts as a match whatever
    /// base.TryAppend returns. A composite is merged part by part: main items here, subscripts
    /// through AddToSubscript and superscripts through AddToMain. An ElementList or ElementSource
    /// gives up each item's element. Any other type returns false and changes nothing.
    /// </summary>
    internal override bool TryAppend(LayoutElement element) {
        bool isMatch = true;
        if (element is TextRun || element is InlineObject)
        {
            base.TryAppend(element);
        }
        else
        {
            CompositeTextElement composite = element as CompositeTextElement;
            if (composite != null)
            {
                for (int i = 0; i < composite.Count(); i++)
                {
                    Add(composite.GetItem(i));
                }

                if (composite.hasSubscript)
                {
                    for (int i = 0; i < composite.subscripts.Count(); i++)
                    {
                        AddToSubscript(composite.subscripts.GetItem(i));
                    }
                }

                if (composite.hasSuperscript)
                {
                    for (int i = 0; i < composite.superscripts.Count(); i++)
                    {
                        AddToMain(composite.superscripts.GetItem(i));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ContentItem item in list)
                    {
                        Add(item.Element());
                    }
                }
                else
                {
                    ElementSource collection = element as ElementSource;
                    if (collection != null)
                    {
                        foreach (ContentItem item in collection)
                        {
                            Add(item.Element());
                        }
                    }
                    else
                    {
                        isMatch = false;
                    }
                }
            }
        }

        // Only a match recomputes bounds and clears the cached style, so a rejected element leaves
        // both as they were.
        if (isMatch)
        {
            RecalculateBounds();
            style = FontStyle.Undefined;
        }
        return isMatch;
    }

    /// <summary>
    /// Sets the superscript flag and creates the list on first use. A TextRun is added as it is. A
    /// composite is flattened, so its main, subscript and superscript items all land in the
    /// superscript list. Any other type throws.
    /// </summary>
    internal void AddToMain(LayoutElement element) {
        hasSuperscript = true;
        if (superscripts == null) {
            superscripts = new ElementList();
        }

        if (element is TextRun) {
            superscripts.Add(element);
        } else {
            if (!(element is CompositeTextElement)) {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("#*|.7?02jaawaw/tqd0-<dmsyam9-=.%0>./", 4));
            }

            CompositeTextElement composite = (CompositeTextElement)element;
            for (int i = 0; i < composite.Count(); i++) {
                superscripts.Add(composite.GetItem(i));
            }

            if (composite.hasSubscript) {
                for (int i = 0; i < composite.subscripts.Count(); i++) {
                    superscripts.Add(composite.subscripts.GetItem(i));
                }
            }

            if (composite.hasSuperscript) {
                for (int i = 0; i < composite.superscripts.Count(); i++) {
                    superscripts.Add(composite.superscripts.GetItem(i));
                }
            }
        }

        RecalculateBounds();
    }

    /// <summary>
    /// Works like AddToMain but fills the subscript list. A composite's main, subscript and
    /// superscript items all become subscripts, and any type other than TextRun or
    /// CompositeTextElement throws.
    /// </summary>
    internal void AddToSubscript(LayoutElement element) {
        hasSubscript = true;
        if (subscripts == null) {
            subscripts = new ElementList();
        }

        if (element is TextRun) {
            subscripts.Add(element);
        } else {
            if (!(element is CompositeTextElement)) {
                throw new InvalidOperationException(PdfNamedAction.DecodeString("#*|.7?02jaawaw/tqd0-<dmsyam9-=.%0>./", 9));
            }

            CompositeTextElement composite = (CompositeTextElement)element;
            for (int i = 0; i < composite.Count(); i++) {
                subscripts.Add(composite.GetItem(i));
            }

            if (composite.hasSubscript) {
                for (int i = 0; i < composite.subscripts.Count(); i++) {
                    subscripts.Add(composite.subscripts.GetItem(i));
                }
            }

            if (composite.hasSuperscript) {
                for (int i = 0; i < composite.superscripts.Count(); i++) {
                    subscripts.Add(composite.superscripts.GetItem(i));
                }
            }
        }

        RecalculateBounds();
    }

    /// <summary>
    /// Starts from GeometryUtil.EmptyRectangle() and grows the box to take in script items.
    /// Superscripts can move the top, left and right edges, while subscripts can move the bottom,
    /// left and right edges. For example, with bounds.Top at 10 and a superscript top at 6, Height
    /// grows by 4 and Y becomes 6.
    /// </summary>
    private void RecalculateBounds() {
        base.UpdateBounds();
        bounds = GeometryUtil.EmptyRectangle();

        if (hasSuperscript) {
            for (int i = 0; i < superscripts.Count(); i++) {
                if (bounds.Top > superscripts.GetItem(i).Bounds().Top) {
                    bounds.Height = bounds.Height + (bounds.Top - superscripts.GetItem(i).Bounds().Top);
                    bounds.Y = superscripts.GetItem(i).Bounds().Y;
                }

                if (bounds.Left > superscripts.GetItem(i).Bounds().Left) {
                    bounds.Width = bounds.Width + (bounds.Left - superscripts.GetItem(i).Bounds().Left);
                    bounds.X = superscripts.GetItem(i).Bounds().X;
                }

                if (bounds.Right < superscripts.GetItem(i).Bounds().Right) {
                    bounds.Width = bounds.Width + (superscripts.GetItem(i).Bounds().Right - bounds.Right);
                }
            }
        }

        if (hasSubscript) {
            for (int i = 0; i < subscripts.Count(); i++) {
                // Only the height grows here, because subscripts extend the box downward and the
                // top stays fixed.
                if (bounds.Bottom < subscripts.GetItem(i).Bounds().Bottom) {
                    bounds.Height = bounds.Height + (subscripts.GetItem(i).Bounds().Bottom - bounds.Bottom);
                }

                if (bounds.Left > subscripts.GetItem(i).Bounds().Left) {
                    bounds.Width = bounds.Width + (bounds.Left - subscripts.GetItem(i).Bounds().Left);
                    bounds.X = subscripts.GetItem(i).Bounds().X;
                }

                if (bounds.Right < subscripts.GetItem(i).Bounds().Right) {
                    bounds.Width = bounds.Width + (subscripts.GetItem(i).Bounds().Right - bounds.Right);
                }
            }
        }
    }

    /// <summary>
    /// Adds up the text length of main items carrying each flag: Regular, Bold and Italic. Each sum
    /// is divided by the total length, and a flag is set when its share is above StyleThreshold.
    /// For example, 8 bold characters out of 10 gives 0.8, which is above 0.7, so Bold is set. If
    /// no share passes the threshold the style becomes Mixed. With no text the division gives NaN,
    /// every comparison is false, and the result is Mixed.
    /// </summary>
    private void DetermineStyle() {
        float[] ratios = new float[3];
        int totalLength = 0;
        for (int i = 0; i < Count(); i++) {
            // One item can count toward more than one flag, so the three shares can add up to more
            // than 1.
            if ((base.GetItem(i).Style() & FontStyle.Regular) == FontStyle.Regular) {
                ratios[0] += base.GetItem(i).Text().Length;
            }

            if ((base.GetItem(i).Style() & FontStyle.Bold) == FontStyle.Bold) {
                ratios[1] += base.GetItem(i).Text().Length;
            }

            if ((base.GetItem(i).Style() & FontStyle.Italic) == FontStyle.Italic) {
                ratios[2] += base.GetItem(i).Text().Length;
            }

            totalLength += base.GetItem(i).Text().Length;
        }

        for (int j = 0; j < 3; j++) {
            ratios[j] /= totalLength;
        }

        bool found = false;
        for (int k = 0; k < 3; k++) {
            if (ratios[k] > StyleThreshold) {
                switch (k) {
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

        if (found) {
            return;
        }

        style = FontStyle.Mixed;
    }

    /// <summary>
    /// Returns the cached field that RecalculateBounds and Shift keep up to date; nothing is
    /// recomputed here.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds() {
        return bounds;
    }

    /// <summary>
    /// An empty element gives an empty list.
    /// </summary>
    internal ArrayList BuildFragments(bool option, RecognitionMode mode, float startX, float spaceWidth) {
        ArrayList result = new ArrayList();
        if (IsEmpty())
        {
            return result;
        }

        // Fragments arrive sorted by FragmentComparer. Each one is held in current until the next
        // item shows whether it continues the same run. Consecutive fragments of one run collect
        // their text and gap text in pending, and addedSpaces counts the gap characters.
        ArrayList items = CollectFragments(option);
        StringBuilder pending = new StringBuilder(Count());
        TextFragment current = null;
        TextFragment previous = null;
        int addedSpaces = 0;
        float position = 0f;
        for (int index = 0; index < items.Count; index++)
        {
            TextFragment fragment = items[index] as TextFragment;
            if (fragment != null)
            {
                // Only the first fragment gets leading gap text, measured from startX.
                if (index == 0)
                {
                    string leading = fragment.GetGapText(startX, spaceWidth, ref position);
                    if (leading.Length > 0)
                    {
                        fragment.SetText(leading + fragment.Text());
                    }
                }

                if (current != null)
                {
                    pending.Append(current.Text());
                    string gap = fragment.GetGapText(current.Left() + current.Size().Width, spaceWidth, ref position);
                    addedSpaces += gap.Length;
                    if (gap.Length > 0)
                    {
                        pending.Append(gap);
                    }

                    // When the run changes, the pending text goes into current, its space count
                    // grows by the spaces added, and it is emitted. A superscript or subscript
                    // fragment takes the next fragment's baseline.
                    if (!fragment.IsSameRun(current))
                    {
                        current.SetText(pending.ToString());
                        current.SetSpaceCount(current.SpaceCount() + addedSpaces);
                        pending.Length = 0;
                        addedSpaces = 0;
                        if (current.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(fragment.Baseline());
                        }
                        result.Add(current);
                    }
                }
            }
            else
            {
                // An inline object ends the current fragment, which is emitted before the object.
                // The collected state is then cleared so that text after the object starts fresh.
                InlineObject inline = items[index] as InlineObject;
                if (inline != null)
                {
                    if (current != null)
                    {
                        pending.Append(current.Text());
                        // In Flow mode, spaces pad the text up to the object's right edge, counted
                        // in character widths. With a distance of 25 and a character width of 10
                        // the ratio is 2.5, giving 2 spaces; at 2.7 the fraction is above 0.6,
                        // giving 3. A ratio of 0.6 or less adds nothing.
                        if (mode == RecognitionMode.Flow)
                        {
                            StringBuilder padding = new StringBuilder();
                            float distance = inline.Bounds().Right - current.Box().Right;
                            double ratio = distance / current.CharWidth();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            pending.Append(padding.ToString());
                        }

                        current.SetText(pending.ToString());
                        current.SetSpaceCount(current.SpaceCount() + addedSpaces);
                        if (current.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(fragment.Baseline());
                        }
                        result.Add(current);
                    }

                    previous = null;
                    current = null;
                    result.Add(inline);
                    pending.Length = 0;
                    addedSpaces = 0;
                }
            }

            // The fragment being replaced becomes previous, which the tail step needs in order to
            // measure a final gap. After an inline object, fragment is null, so current becomes
            // null.
            if (current != null)
            {
                previous = current;
            }
            current = fragment;
        }

        if (current == null)
        {
            return result;
        }

        // The last fragment is always emitted. When earlier text of its run is still pending, that
        // text and a gap measured by previous are placed before its own text.
        if (pending.Length != 0 && previous != null)
        {
            string gap = previous.GetGapText(current.Left() + current.Size().Width, spaceWidth, ref position);
            if (gap == PdfNamedAction.DecodeString("", 9))
            {
                addedSpaces++;
            }
            current.SetSpaceCount(current.SpaceCount() + addedSpaces);
            current.SetText(pending.ToString() + gap + current.Text());
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Wraps superscript runs, then subscript runs, then main runs in TextFragment objects tagged
    /// with their script state. Inline objects are taken only from the main list. The final sort
    /// decides the order, not the order in which items were added.
    /// </summary>
    private ArrayList CollectFragments(bool option) {
        ArrayList arrayList = new ArrayList();
        TextRun run;
        if (hasSuperscript) {
            foreach (ContentItem item in superscripts)
            {
                run = item.Element() as TextRun;
                if (run != null) {
                    arrayList.Add(new TextFragment(run, option, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasSubscript) {
            foreach (ContentItem item in subscripts)
            {
                run = item.Element() as TextRun;
                if (run != null) {
                    arrayList.Add(new TextFragment(run, option, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ContentItem item in this)
        {
            run = item.Element() as TextRun;

            if (run != null) {
                arrayList.Add(new TextFragment(run, option, SuperscriptStateEnum.Regular));
            } else {
                InlineObject inline;

                if ((inline = item.Element() as InlineObject) != null) {
                    arrayList.Add(inline);
                }
            }
        }

        arrayList.Sort(FragmentComparer);
        return arrayList;
    }

    /// <summary>
    /// Returns subscript items followed by superscript items; main items are left out.
    /// </summary>
    internal ContentItemCollection FlattenedLines() {
        ContentItemCollection lines = new ContentItemCollection();
        if (hasSubscript) {
            foreach (ContentItem item in subscripts) {
                lines.AddItem(item);
            }
        }

        if (hasSuperscript) {
            foreach (ContentItem item in superscripts)
            {
                lines.AddItem(item);
            }
        }
        return lines;
    }

    /// <summary>
    /// With script content, main, subscript and superscript items are sorted by position, their
    /// texts are joined and a decoded suffix is added. Without script content the base text is
    /// used.
    /// </summary>
    internal override string Text() {
        string result;
        if (hasSubscript | hasSuperscript) {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < Count(); i++) {
                arrayList.Add(base.GetItem(i));
            }
            if (hasSubscript) {
                for (int j = 0; j < subscripts.Count(); j++) {
                    arrayList.Add(subscripts.GetItem(j));
                }
            }
            if (hasSuperscript) {
                for (int k = 0; k < superscripts.Count(); k++) {
                    arrayList.Add(superscripts.GetItem(k));
                }
            }
            ElementSorter.SortByPosition(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int l = 0; l < arrayList.Count; l++) {
                stringBuilder.Append(((LayoutElement)arrayList[l]).Text());
            }
            stringBuilder.Append(PdfNamedAction.DecodeString("tpw1d", 12));
            result = stringBuilder.ToString();
        } else {
            result = base.Text();
        }
        return result;
    }

    /// <summary>
    /// The style is computed lazily and cached until an add or append resets it to Undefined.
    /// </summary>
    internal override FontStyle Style() {
        if (style == FontStyle.Undefined) {
            DetermineStyle();
        }
        return style;
    }

    /// <summary>
    /// Uses the main content when there is any, otherwise the first subscript, otherwise the first
    /// superscript. With all three empty it throws.
    /// </summary>
    internal override System.Drawing.PointF Origin() {
        System.Drawing.PointF result;
        if (Count() != 0) {
            result = base.Origin();
        } else if (hasSubscript) {
            result = subscripts.GetItem(0).Origin();
        } else if (hasSuperscript) {
            result = superscripts.GetItem(0).Origin();
        } else {
            throw new InvalidOperationException(PdfNamedAction.DecodeString("#*|.7?02jaawaw/tqd0-<dmsyam9-=.%0>./", 12));
        }
        return result;
    }

    /// <summary>
    /// The offset comes from the main content's origin and is applied to all three lists. The
    /// cached bounds are moved by the same amount instead of being recomputed.
    /// </summary>
    internal override void Shift(System.Drawing.PointF location) {
        System.Drawing.PointF offset = new System.Drawing.PointF(location.X - base.Origin().X, location.Y - base.Origin().Y);
        Translate(offset);

        if (hasSubscript) {
            subscripts.Translate(offset);
        }

        if (hasSuperscript) {
            superscripts.Translate(offset);
        }

        bounds.X = bounds.X + offset.X;
        bounds.Y = bounds.Y + offset.Y;
    }

    internal bool HasSubscript() {
        return hasSubscript;
    }

    /// <summary>
    /// Reports only whether superscripts have been added.
    /// </summary>
    internal bool IsComposite() {
        return hasSuperscript;
    }

    /// <summary>
    /// StyleThreshold is the share a style needs in DetermineStyle, and FragmentComparer orders the
    /// output of CollectFragments.
    /// </summary>
    static CompositeTextElement() {
        StyleThreshold = 0.7f;
        FragmentComparer = TextFragment.CreateComparer();
    }
}
