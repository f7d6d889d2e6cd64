/*
 * Groups page elements into one text line: a main run plus optional leading and trailing lists,
 * which CollectSegments tags as superscript and subscript, with msh holding the union of their
 * bounds. Every constructor and every content change calls UpdateBounds and resets the cached
 * style to Undefined, so Style is recomputed lazily by ComputeStyle. TryMerge, AddLeading and
 * AddTrailing bring content in. BuildLines then sorts all text segments and separators and joins
 * neighbouring segments into strings with computed gaps, closing the current string at each
 * separator. The Origin setter moves all three lists and msh by the same offset so they stay
 * aligned.
 */
using System;
using System.Drawing;
using System.Text;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : ElementList
{
    internal TextLine(ElementList elements)
    {
        for (int index = 0; index < elements.ᜌ(); index++)
        {
            ((IElementContainer)this).ᜀ(elements.ᜀ(index));
            // Bounds are refreshed after each element is added, not once after the loop.
            UpdateBounds();
        }
        // Undefined marks the cached style as stale, so the first read of Style runs ComputeStyle.
        ᜉ = FontStyle.Undefined;
    }
    internal TextLine(sprḏ items)
    {
        foreach (ElementItem item in items)
        {
            ((IElementContainer)this).ᜀ(item.ᜇ());
            // Each item is called again right after its element is added, before the bounds are
            // refreshed.
            item.ᜆ();
            UpdateBounds();
        }
        ᜉ = FontStyle.Undefined;
    }
    internal TextLine(ArrayList elements)
        : base(elements)
    {
        UpdateBounds();
        ᜉ = FontStyle.Undefined;
    }
    internal TextLine(sprῼ element)
        : base((sprὒ)element)
    {
        UpdateBounds();
        ᜉ = FontStyle.Undefined;
    }

    internal override void Render(ElementVisitor visitor)
    {
        // The main run is drawn first; each optional list is drawn only when its flag is set,
        // followed by its own bounds outline.
        base.Render(visitor);
        Renderer.ᜀ(visitor, Bounds, Renderer.mfd);
        if (ᜅ)
        {
            msf.Render(visitor);
            Renderer.ᜀ(visitor, msf.Bounds, Renderer.ᜁ);
        }
        if (msd)
        {
            mse.Render(visitor);
            Renderer.ᜀ(visitor, mse.Bounds, Renderer.ᜂ);
        }
    }
    /// <summary>
    /// For sprῼ or sprᝳ items the work goes to the base class, and merged stays true whatever that
    /// call does. For another TextLine, its main elements join this line's main run, while its
    /// trailing and leading items go through AddTrailing and AddLeading, so they stay in separate
    /// lists. ElementList and PageLayout items are flattened into the main run. Any other type
    /// returns false and leaves bounds and style untouched.
    /// </summary>
    internal override bool TryMerge(sprὒ item)
    {
        bool merged = true;
        if (item is sprῼ || item is sprᝳ)
        {
            base.TryMerge(item);
        }
        else
        {
            TextLine line = item as TextLine;
            if (line != null)
            {
                for (int index = 0; index < line.ᜌ(); index++)
                {
                    ((IElementContainer)this).ᜀ(line.ᜀ(index));
                }
                if (line.ᜅ)
                {
                    for (int index = 0; index < line.msf.ᜌ(); index++)
                    {
                        AddTrailing(line.msf.ᜀ(index));
                    }
                }
                if (line.msd)
                {
                    for (int index = 0; index < line.mse.ᜌ(); index++)
                    {
                        AddLeading(line.mse.ᜀ(index));
                    }
                }
            }
            else
            {
                ElementList list = item as ElementList;
                if (list != null)
                {
                    foreach (ElementItem element in list)
                    {
                        ((IElementContainer)this).ᜀ(element.ᜇ());
                    }
                }
                else
                {
                    PageLayout layout = item as PageLayout;
                    if (layout != null)
                    {
                        foreach (ElementItem element in layout)
                        {
                            ((IElementContainer)this).ᜀ(element.ᜇ());
                        }
                    }
                    else
                    {
                        // Nothing was added, so the bounds refresh and the style reset below are
                        // skipped.
                        merged = false;
                    }
                }
            }
        }
        if (merged)
        {
            UpdateBounds();
            ᜉ = FontStyle.Undefined;
        }
        return merged;
    }
    /// <summary>
    /// Sets the leading flag and creates mse on first use. A single sprῼ is appended as it is. A
    /// TextLine is flattened: its main, trailing and leading elements all land in mse in that
    /// order, so its own split is lost. Any other type throws.
    /// </summary>
    internal void AddLeading(sprὒ item)
    {
        msd = true;
        if (mse == null)
        {
            mse = new ElementList();
        }
        if (item is sprῼ)
        {
            ((IElementContainer)mse).ᜀ(item);
        }
        else if (item is TextLine)
        {
            TextLine line = (TextLine)item;
            for (int index = 0; index < line.ᜌ(); index++)
            {
                ((IElementContainer)mse).ᜀ(line.ᜀ(index));
            }
            if (line.ᜅ)
            {
                for (int index = 0; index < line.msf.ᜌ(); index++)
                {
                    ((IElementContainer)mse).ᜀ(line.msf.ᜀ(index));
                }
            }
            if (line.msd)
            {
                for (int index = 0; index < line.mse.ᜌ(); index++)
                {
                    ((IElementContainer)mse).ᜀ(line.mse.ᜀ(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("Element type '" + item.GetType().Name + "' cannot be added to a collection of baseline elements.");
        }
        UpdateBounds();
    }
    /// <summary>
    /// Mirrors AddLeading but fills msf and sets the trailing flag; a TextLine argument is
    /// flattened the same way, main items first, then trailing, then leading.
    /// </summary>
    internal void AddTrailing(sprὒ item)
    {
        ᜅ = true;
        if (msf == null)
        {
            msf = new ElementList();
        }
        if (item is sprῼ)
        {
            ((IElementContainer)msf).ᜀ(item);
        }
        else if (item is TextLine)
        {
            TextLine line = (TextLine)item;
            for (int index = 0; index < line.ᜌ(); index++)
            {
                ((IElementContainer)msf).ᜀ(line.ᜀ(index));
            }
            if (line.ᜅ)
            {
                for (int index = 0; index < line.msf.ᜌ(); index++)
                {
                    ((IElementContainer)msf).ᜀ(line.msf.ᜀ(index));
                }
            }
            if (line.msd)
            {
                for (int index = 0; index < line.mse.ᜌ(); index++)
                {
                    ((IElementContainer)msf).ᜀ(line.mse.ᜀ(index));
                }
            }
        }
        else
        {
            throw new InvalidOperationException("Element type '" + item.GetType().Name + "' cannot be added to a collection of superscript elements.");
        }
        UpdateBounds();
    }
    /// <summary>
    /// msh is rebuilt from RectFactory after the base call. Leading items may widen it on either
    /// side and raise its top, but never lower its bottom. Trailing items may widen it and lower
    /// its bottom, but never raise its top.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n6235e2d6b703075f237d6e78();
        msh = RectFactory.ᜌ();
        if (msd)
        {
            for (int index = 0; index < mse.ᜌ(); index++)
            {
                if (msh.Left > mse.ᜀ(index).Bounds.Left)
                {
                    // Width grows before X moves, because Left still uses the old X. Example:
                    // X=10, Width=50 and an item whose left edge is 5 give Width 55 and X 5, so
                    // Right stays 60.
                    msh.Width += msh.Left - mse.ᜀ(index).Bounds.Left;
                    msh.X = mse.ᜀ(index).Bounds.X;
                }
                if (msh.Right < mse.ᜀ(index).Bounds.Right)
                {
                    msh.Width += mse.ᜀ(index).Bounds.Right - msh.Right;
                }
                if (msh.Top > mse.ᜀ(index).Bounds.Top)
                {
                    msh.Height += msh.Top - mse.ᜀ(index).Bounds.Top;
                    msh.Y = mse.ᜀ(index).Bounds.Y;
                }
            }
        }
        if (ᜅ)
        {
            for (int index = 0; index < msf.ᜌ(); index++)
            {
                if (msh.Left > msf.ᜀ(index).Bounds.Left)
                {
                    msh.Width += msh.Left - msf.ᜀ(index).Bounds.Left;
                    msh.X = msf.ᜀ(index).Bounds.X;
                }
                if (msh.Right < msf.ᜀ(index).Bounds.Right)
                {
                    msh.Width += msf.ᜀ(index).Bounds.Right - msh.Right;
                }
                if (msh.Bottom < msf.ᜀ(index).Bounds.Bottom)
                {
                    msh.Height += msf.ᜀ(index).Bounds.Bottom - msh.Bottom;
                }
            }
        }
    }
    /// <summary>
    /// Each element's text length counts toward every style flag it carries, so one bold italic
    /// element adds to both the bold and the italic shares.
    /// </summary>
    private void ComputeStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int index = 0; index < ᜌ(); index++)
        {
            sprὒ element = ᜀ(index);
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
            totalLength += element.Text.Length;
        }
        for (int index = 0; index < 3; index++)
        {
            // Each share becomes the fraction of all text length that carries that flag.
            shares[index] /= totalLength;
        }
        bool found = false;
        for (int index = 0; index < 3; index++)
        {
            // Every share above the 0.7 threshold set in the static constructor ORs in its flag.
            // Example: 3 bold characters and 2 regular ones give shares of 0.6 and 0.4; neither
            // passes, so the style becomes Mixed.
            if (shares[index] > ᜊ)
            {
                switch (index)
                {
                    case 0:
                        ᜉ |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        ᜉ |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        ᜉ |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            ᜉ = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return msh;
        }
    }

    /// <summary>
    /// Returns TextSegments and sprᝳ separators in sorted order. Text from consecutive segments
    /// builds up in stringBuilder, together with gap strings computed from the previous segment's
    /// end position and spaceWidth. cursor is passed by reference through every gap call, so each
    /// gap depends on the ones before it.
    /// </summary>
    internal ArrayList BuildLines(bool reverse, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spaceWidth)
    {
        ArrayList arrayList = new ArrayList();
        // The line is left as an empty list when this check is true.
        if (ᜟ())
        {
            return arrayList;
        }
        ArrayList segments = CollectSegments(reverse);
        StringBuilder stringBuilder = new StringBuilder(ᜌ());
        TextSegment current = null;
        TextSegment previous = null;
        int spaceCount = 0;
        float cursor = 0f;
        for (int index = 0; index < segments.Count; index++)
        {
            TextSegment segment = segments[index] as TextSegment;
            if (segment != null)
            {
                if (index == 0)
                {
                    // Only the first segment gets a prefix, computed from lineStart.
                    string leading = segment.ᜀ(lineStart, spaceWidth, ref cursor);
                    if (leading.Length > 0)
                    {
                        segment.ᜀ(leading + segment.ᜃ());
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.ᜃ());
                    string gap = segment.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref cursor);
                    // spaceCount tracks inserted gap characters since the last flush; it is added
                    // to the segment's numeric value when that segment is emitted.
                    spaceCount += gap.Length;
                    if (gap.Length > 0)
                    {
                        stringBuilder.Append(gap);
                    }
                    // When this check on the new segment against current fails, the built-up text
                    // is written into current, current is emitted and the builder is cleared.
                    // Otherwise the text keeps growing across segments.
                    if (!segment.ᜀ((object)current))
                    {
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜈ() + spaceCount);
                        stringBuilder.Length = 0;
                        spaceCount = 0;
                        if (current.ᜊ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(segment.ᜁ());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                sprᝳ separator = segments[index] as sprᝳ;
                if (separator != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.ᜃ());
                        // Padding toward the separator is added only in the default recognition
                        // mode.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
                        {
                            StringBuilder padding = new StringBuilder();
                            // The ratio's fractional part must exceed 0.6 to round up. Example:
                            // 2.7 gives 3 spaces, 2.5 gives 2, and anything up to 0.6 gives none.
                            double ratio = (separator.Bounds.Right - current.ᜉ().Right) / current.ᜆ();
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int space = 0; space < count; space++)
                                {
                                    padding.Append(' ');
                                }
                            }
                            stringBuilder.Append(padding.ToString());
                        }
                        current.ᜀ(stringBuilder.ToString());
                        current.ᜀ(current.ᜈ() + spaceCount);
                        if (current.ᜊ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(segment.ᜁ());
                        }
                        arrayList.Add(current);
                    }
                    // A separator always ends the current run; it is emitted after any pending
                    // segment and resets all accumulators.
                    previous = null;
                    current = null;
                    arrayList.Add(separator);
                    stringBuilder.Length = 0;
                    spaceCount = 0;
                }
            }
            if (current != null)
            {
                previous = current;
            }
            // For a separator, segment is null here, so current becomes null and the next segment
            // starts a fresh run.
            current = segment;
        }
        // If the last item was a separator, there is no trailing segment to emit.
        if (current == null)
        {
            return arrayList;
        }
        // Any text still built up is joined in front of the last segment, with one more gap
        // computed from previous.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string gap = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceWidth, ref cursor);
            if (gap == LanvoDex.Actions.PdfNamedAction.b("", 18))
            {
                spaceCount++;
            }
            current.ᜀ(current.ᜈ() + spaceCount);
            current.ᜀ(string.Concat(stringBuilder.ToString(), gap, current.ᜃ()));
        }
        arrayList.Add(current);
        return arrayList;
    }
    /// <summary>
    /// Leading items become Superscript segments and trailing items become Subscript segments. Main
    /// items become Regular segments, or are kept as sprᝳ separators. Other element types are
    /// dropped. The list is then sorted with the comparer msi from the static constructor.
    /// </summary>
    private ArrayList CollectSegments(bool reverse)
    {
        ArrayList arrayList = new ArrayList();
        if (msd)
        {
            foreach (ElementItem item in mse)
            {
                sprῼ text = item.ᜇ() as sprῼ;
                if (text != null)
                {
                    arrayList.Add(new TextSegment(text, reverse, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (ᜅ)
        {
            foreach (ElementItem item in msf)
            {
                sprῼ text = item.ᜇ() as sprῼ;
                if (text != null)
                {
                    arrayList.Add(new TextSegment(text, reverse, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementItem item in this)
        {
            sprῼ text = item.ᜇ() as sprῼ;
            if (text != null)
            {
                arrayList.Add(new TextSegment(text, reverse, SuperscriptStateEnum.Regular));
                continue;
            }
            sprᝳ separator = item.ᜇ() as sprᝳ;
            if (separator != null)
                arrayList.Add(separator);
        }
        arrayList.Sort(msi);
        return arrayList;
    }

    /// <summary>
    /// Holds only the trailing items followed by the leading items; main-run elements are not
    /// included.
    /// </summary>
    internal sprḏ FlatElements
    {
        get
        {
            sprḏ elements = new sprḏ();
            if (ᜅ)
            {
                foreach (ElementItem item in msf)
                    elements.ᜄ(item);
            }
            if (msd)
            {
                foreach (ElementItem item in mse)
                    elements.ᜄ(item);
            }
            return elements;
        }
    }
    /// <summary>
    /// When either optional list exists, the main, trailing and leading elements are merged,
    /// ordered by ElementSorter, and their texts joined, with a fixed suffix added at the end.
    /// Otherwise the base text is used unchanged.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (ᜅ || msd)
            {
                ArrayList arrayList = new ArrayList();
                for (int index = 0; index < ᜌ(); index++)
                {
                    arrayList.Add(ᜀ(index));
                }
                if (ᜅ)
                {
                    for (int index = 0; index < msf.ᜌ(); index++)
                    {
                        arrayList.Add(msf.ᜀ(index));
                    }
                }
                if (msd)
                {
                    for (int index = 0; index < mse.ᜌ(); index++)
                    {
                        arrayList.Add(mse.ᜀ(index));
                    }
                }
                ElementSorter.ᜁ(arrayList);
                StringBuilder stringBuilder = new StringBuilder();
                for (int index = 0; index < arrayList.Count; index++)
                {
                    stringBuilder.Append(((sprὒ)arrayList[index]).Text);
                }
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 4));
                return stringBuilder.ToString();
            }
            return base.Text;
        }
    }
    /// <summary>
    /// The result is cached until a constructor or TryMerge resets it to Undefined.
    /// </summary>
    internal override FontStyle Style
    {
        get
        {
            if (ᜉ == FontStyle.Undefined)
            {
                ComputeStyle();
            }
            return ᜉ;
        }
    }
    /// <summary>
    /// With an empty main run, the first trailing element's origin is used, then the first leading
    /// element's. If there is none of these, the getter throws.
    /// </summary>
    internal override PointF Origin
    {
        get
        {
            if (ᜌ() != 0)
                return base.Origin;
            if (ᜅ)
                return msf.ᜀ(0).Origin;
            if (msd)
                return mse.ᜀ(0).Origin;
            throw new InvalidOperationException("Invalid superscript content detected.");
        }
        set
        {
            // The offset is taken from the main run's current origin. Example: moving from (10,20)
            // to (15,18) shifts every list and msh by (5,-2).
            PointF pointF = new PointF(value.X - base.Origin.X, value.Y - base.Origin.Y);
            ᜁ(pointF);
            if (ᜅ)
            {
                msf.ᜁ(pointF);
            }
            if (msd)
            {
                mse.ᜁ(pointF);
            }
            msh.X += pointF.X;
            msh.Y += pointF.Y;
        }
    }
    internal bool HasTrailingItems
    {
        get
        {
            return ᜅ;
        }
    }
    internal bool HasLeadingItems
    {
        get
        {
            return msd;
        }
    }
    /// <summary>
    /// ᜊ is the share threshold used by ComputeStyle; msi is the segment comparer used by
    /// CollectSegments.
    /// </summary>
    static TextLine()
    {
        ᜊ = 0.7f;
        msi = TextSegment.ᜀ();
    }
}
