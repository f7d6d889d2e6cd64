/*
 * Models one line of laid-out text made of runs and images, with separate superscript and
 * subscript collections kept beside the main elements. Every way of adding content (the
 * constructors, the element override, AddSuperscript and AddSubscript) flattens nested lines,
 * collections and groups into plain elements and then rebuilds a cached bounding rectangle that
 * widens the main box by the script boxes. Rendering, moving, text extraction and segment building
 * each handle the main elements and then the script collections. The line's dominant font style is
 * worked out lazily from character shares, and adding an element resets it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class FlowTextLine : ElementCollection
{
    /// <summary>
    /// Share of the line's characters (strictly above 0.7) that one style flag needs before
    /// DetectStyle reports it as the line's style.
    /// </summary>
    private static readonly float ratioThreshold = 0.7f;
    /// <summary>
    /// Comparer from TextSegment that CollectSegments uses to sort the mixed segment and image list
    /// into its final order.
    /// </summary>
    private static readonly IComparer segmentComparer = TextSegment.ᜀ();

    /// <summary>
    /// The flags are set on the first AddSuperscript or AddSubscript call, and the matching
    /// collection is created at the same time. Every reader checks the flag before touching a
    /// collection, because the collection stays null until then.
    /// </summary>
    private bool hasSuperscript;
    private bool hasSubscript;
    private ElementCollection superscriptElements;
    private ElementCollection subscriptElements;
    /// <summary>
    /// Cached result of UpdateBounds, returned as-is by the ᜇ() override and shifted in place when
    /// the line is moved.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cached style; the ᜊ() override calls DetectStyle only when this holds the default FontStyle
    /// value.
    /// </summary>
    private FontStyle style;

    #region Constructor

    /// <summary>
    /// Copies the source elements one index at a time and recomputes the bounds after each copy, so
    /// the bounds are current even while the line is still being filled.
    /// </summary>
    internal FlowTextLine(ElementCollection elements)
    {
        for (int i = 0; i < elements.mgn(); i++)
        {
            ((IElementList)this).ᜀ(elements.ᜀ(i));
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// Works like the collection constructor, but also calls ᜆ() on each source node right after
    /// its element has been copied.
    /// </summary>
    internal FlowTextLine(ElementNodeList nodes)
    {
        foreach (ElementNode node in nodes)
        {
            ((IElementList)this).ᜀ(node.ᜇ());
            node.ᜆ();
            UpdateBounds();
        }
        style = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the elements here, so the bounds are computed once at the end
    /// rather than per element.
    /// </summary>
    internal FlowTextLine(ArrayList elements) : base(elements)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    internal FlowTextLine(TextRun run) : base((TextElement)run)
    {
        UpdateBounds();
        style = FontStyle.Undefined;
    }

    #endregion

    #region Properties

    internal bool HasSubscript
    {
        get { return hasSubscript; }
    }

    internal bool HasSuperscript
    {
        get { return hasSuperscript; }
    }

    internal RectangleF ContentBounds
    {
        get { return base.ᜃ(); }
    }

    /// <summary>
    /// Builds a new list on each read: subscript nodes come first, then superscript nodes. The
    /// stored collections are not returned directly.
    /// </summary>
    internal ElementNodeList ScriptNodes
    {
        get
        {
            ElementNodeList nodes = new ElementNodeList();
            if (hasSubscript)
            {
                foreach (ElementNode node in subscriptElements)
                {
                    nodes.ᜄ(node);
                }
            }
            if (hasSuperscript)
            {
                foreach (ElementNode node in superscriptElements)
                {
                    nodes.ᜄ(node);
                }
            }
            return nodes;
        }
    }

    #endregion

    #region Render

    /// <summary>
    /// Draws the main elements through the base class, then passes each part's rectangle to
    /// RenderHelper with a different helper field: the line bounds use rxs, subscripts use ᜁ and
    /// superscripts use ᜂ.
    /// </summary>
    internal override void ᜀ(sprἼ target)
    {
        base.ᜀ(target);
        RenderHelper.ᜀ(target, ᜇ(), RenderHelper.rxs);
        if (hasSubscript)
        {
            subscriptElements.ᜀ(target);
            RenderHelper.ᜀ(target, subscriptElements.ᜇ(), RenderHelper.ᜁ);
        }
        if (hasSuperscript)
        {
            superscriptElements.ᜀ(target);
            RenderHelper.ᜀ(target, superscriptElements.ᜇ(), RenderHelper.ᜂ);
        }
    }

    #endregion

    #region Elements

    /// <summary>
    /// Returns whether the element was taken. Runs and images go straight to the base collection. A
    /// FlowTextLine is tested before ElementCollection because it is itself an ElementCollection,
    /// and testing it first lets its script parts be kept as scripts. Plain collections and groups
    /// contribute each node's element. Anything else returns false and leaves the bounds and style
    /// untouched.
    /// </summary>
    internal override bool ᜀ(TextElement element)
    {
        bool added = true;
        if (element is TextRun || element is ImageElement)
        {
            base.ᜀ(element);
        }
        else
        {
            FlowTextLine line = element as FlowTextLine;
            if (line != null)
            {
                for (int i = 0; i < line.mgn(); i++)
                {
                    ((IElementList)this).ᜀ(line.ᜀ(i));
                }
                if (line.hasSubscript)
                {
                    for (int i = 0; i < line.subscriptElements.mgn(); i++)
                    {
                        AddSubscript(line.subscriptElements.ᜀ(i));
                    }
                }
                if (line.hasSuperscript)
                {
                    for (int i = 0; i < line.superscriptElements.mgn(); i++)
                    {
                        AddSuperscript(line.superscriptElements.ᜀ(i));
                    }
                }
            }
            else
            {
                ElementCollection collection = element as ElementCollection;
                if (collection != null)
                {
                    foreach (ElementNode node in collection)
                    {
                        ((IElementList)this).ᜀ(node.ᜇ());
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementNode node in group)
                        {
                            ((IElementList)this).ᜀ(node.ᜇ());
                        }
                    }
                    else
                    {
                        added = false;
                    }
                }
            }
        }
        // Any accepted element changes the line's extent and character mix, so the bounds are
        // rebuilt and the cached style is reset for later detection.
        if (added)
        {
            UpdateBounds();
            style = FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// A TextRun is appended directly. A FlowTextLine is flattened so that its main, subscript and
    /// superscript elements all land in superscriptElements. Any other type throws, but only after
    /// the flag and collection have been set up, so those remain in place after the exception.
    /// </summary>
    internal void AddSuperscript(TextElement element)
    {
        hasSuperscript = true;
        if (superscriptElements == null)
        {
            superscriptElements = new ElementCollection();
        }
        if (element is TextRun)
        {
            ((IElementList)superscriptElements).ᜀ(element);
        }
        else
        {
            FlowTextLine line = element as FlowTextLine;
            if (line == null)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 10));
            }
            for (int i = 0; i < line.mgn(); i++)
            {
                ((IElementList)superscriptElements).ᜀ(line.ᜀ(i));
            }
            if (line.hasSubscript)
            {
                for (int i = 0; i < line.subscriptElements.mgn(); i++)
                {
                    ((IElementList)superscriptElements).ᜀ(line.subscriptElements.ᜀ(i));
                }
            }
            if (line.hasSuperscript)
            {
                for (int i = 0; i < line.superscriptElements.mgn(); i++)
                {
                    ((IElementList)superscriptElements).ᜀ(line.superscriptElements.ᜀ(i));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddSuperscript: a nested line's main and both script collections are all flattened
    /// into subscriptElements, and any type other than TextRun or FlowTextLine throws after the
    /// flag is already set.
    /// </summary>
    internal void AddSubscript(TextElement element)
    {
        hasSubscript = true;
        if (subscriptElements == null)
        {
            subscriptElements = new ElementCollection();
        }
        if (element is TextRun)
        {
            ((IElementList)subscriptElements).ᜀ(element);
        }
        else
        {
            FlowTextLine line = element as FlowTextLine;
            if (line == null)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 14));
            }
            for (int i = 0; i < line.mgn(); i++)
            {
                ((IElementList)subscriptElements).ᜀ(line.ᜀ(i));
            }
            if (line.hasSubscript)
            {
                for (int i = 0; i < line.subscriptElements.mgn(); i++)
                {
                    ((IElementList)subscriptElements).ᜀ(line.subscriptElements.ᜀ(i));
                }
            }
            if (line.hasSuperscript)
            {
                for (int i = 0; i < line.superscriptElements.mgn(); i++)
                {
                    ((IElementList)subscriptElements).ᜀ(line.superscriptElements.ᜀ(i));
                }
            }
        }
        UpdateBounds();
    }

    #endregion

    #region Layout

    /// <summary>
    /// Runs the base method first, then starts from GeometryHelper.ᜌ() and widens it by the script
    /// boxes. Superscripts can extend the top, left and right edges; subscripts can extend the
    /// bottom, left and right edges. For example, a box with Y=100 and height 20 plus a superscript
    /// whose top is 95 becomes Y=95 and height 25. A subscript whose bottom is 124 then raises the
    /// height to 29.
    /// </summary>
    private void UpdateBounds()
    {
        base.__n8e460346e8391531988bbcb9();
        bounds = GeometryHelper.ᜌ();
        if (hasSuperscript)
        {
            for (int i = 0; i < superscriptElements.mgn(); i++)
            {
                RectangleF itemBounds = superscriptElements.ᜀ(i).ᜇ();
                if (bounds.Top > itemBounds.Top)
                {
                    // Height is increased before Y is moved, so the bottom edge stays where it
                    // was.
                    bounds.Height += bounds.Top - itemBounds.Top;
                    bounds.Y = itemBounds.Y;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
        if (hasSubscript)
        {
            for (int i = 0; i < subscriptElements.mgn(); i++)
            {
                RectangleF itemBounds = subscriptElements.ᜀ(i).ᜇ();
                if (bounds.Bottom < itemBounds.Bottom)
                {
                    bounds.Height += itemBounds.Bottom - bounds.Bottom;
                }
                if (bounds.Left > itemBounds.Left)
                {
                    bounds.Width += bounds.Left - itemBounds.Left;
                    bounds.X = itemBounds.X;
                }
                if (bounds.Right < itemBounds.Right)
                {
                    bounds.Width += itemBounds.Right - bounds.Right;
                }
            }
        }
    }

    internal override RectangleF ᜇ()
    {
        return bounds;
    }

    /// <summary>
    /// Uses the main elements' point when there are any. Otherwise it falls back to the first
    /// subscript, then the first superscript, and it throws if the line holds nothing at all.
    /// </summary>
    internal override PointF ᜂ()
    {
        if (mgn() != 0)
        {
            return base.ᜂ();
        }
        if (hasSubscript)
        {
            return subscriptElements.ᜀ(0).ᜂ();
        }
        if (hasSuperscript)
        {
            return superscriptElements.ᜀ(0).ᜂ();
        }
        throw new InvalidOperationException(PdfNamedAction.b("", 3));
    }

    /// <summary>
    /// The offset is measured from the base point of the main elements. The same offset is applied
    /// to the main elements, both script collections and the cached bounds, so the bounds stay
    /// consistent without a full UpdateBounds.
    /// </summary>
    internal override void ᜀ(PointF location)
    {
        PointF offset = new PointF(location.X - base.ᜂ().X, location.Y - base.ᜂ().Y);
        ᜁ(offset);
        if (hasSubscript)
        {
            subscriptElements.ᜁ(offset);
        }
        if (hasSuperscript)
        {
            superscriptElements.ᜁ(offset);
        }
        bounds.X += offset.X;
        bounds.Y += offset.Y;
    }

    #endregion

    #region Style

    /// <summary>
    /// Adds up character counts per style flag and divides by the total length. Each flag whose
    /// share is above ratioThreshold is ORed into style. If no flag qualifies, style becomes Mixed.
    /// A run carrying both Bold and Italic counts toward both shares, so the shares can add up to
    /// more than 1. For example, 8 bold and 2 regular characters give a bold share of 0.8, which
    /// yields Bold; 6 bold and 4 italic give 0.6 and 0.4, which yields Mixed.
    /// </summary>
    private void DetectStyle()
    {
        float[] shares = new float[3];
        int totalLength = 0;
        for (int i = 0; i < mgn(); i++)
        {
            TextElement element = base.ᜀ(i);
            if ((element.ᜊ() & FontStyle.Regular) == FontStyle.Regular)
            {
                shares[0] += element.ᜍ().Length;
            }
            if ((element.ᜊ() & FontStyle.Bold) == FontStyle.Bold)
            {
                shares[1] += element.ᜍ().Length;
            }
            if ((element.ᜊ() & FontStyle.Italic) == FontStyle.Italic)
            {
                shares[2] += element.ᜍ().Length;
            }
            totalLength += element.ᜍ().Length;
        }
        for (int i = 0; i < 3; i++)
        {
            shares[i] /= totalLength;
        }
        bool found = false;
        for (int i = 0; i < 3; i++)
        {
            if (shares[i] > ratioThreshold)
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
        if (!found)
        {
            style = FontStyle.Mixed;
        }
    }

    internal override FontStyle ᜊ()
    {
        if (style == default(FontStyle))
        {
            DetectStyle();
        }
        return style;
    }

    #endregion

    #region Text

    /// <summary>
    /// Without scripts this is the base text. With scripts, it gathers main, subscript and
    /// superscript elements into one list and lets RunMerger.ᜁ process that list before
    /// concatenating each element's text. A fixed trailing string from PdfNamedAction.b is appended
    /// at the end.
    /// </summary>
    internal override string ᜍ()
    {
        if (!(hasSubscript || hasSuperscript))
        {
            return base.ᜍ();
        }
        ArrayList parts = new ArrayList();
        for (int i = 0; i < mgn(); i++)
        {
            parts.Add(base.ᜀ(i));
        }
        if (hasSubscript)
        {
            for (int i = 0; i < subscriptElements.mgn(); i++)
            {
                parts.Add(subscriptElements.ᜀ(i));
            }
        }
        if (hasSuperscript)
        {
            for (int i = 0; i < superscriptElements.mgn(); i++)
            {
                parts.Add(superscriptElements.ᜀ(i));
            }
        }
        RunMerger.ᜁ(parts);
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < parts.Count; i++)
        {
            builder.Append(((TextElement)parts[i]).ᜍ());
        }
        builder.Append(PdfNamedAction.b("", 9));
        return builder.ToString();
    }

    /// <summary>
    /// Returns an empty list when ᜡ() is true. Otherwise it walks the sorted items from
    /// CollectSegments. Text from segments that ᜀ(object) accepts is collected in a buffer, along
    /// with the gap text between them. A segment that ᜀ(object) rejects, or an image, closes the
    /// pending segment: it receives the buffered text and has its ᜅ() value raised by the count of
    /// inserted gap characters. The variable carry is passed by reference through every gap
    /// computation, so each gap depends on the earlier ones.
    /// </summary>
    internal ArrayList BuildSegments(bool segmentOption, RecognitionMode mode, float startX, float threshold)
    {
        ArrayList result = new ArrayList();
        if (ᜡ())
        {
            return result;
        }
        ArrayList items = CollectSegments(segmentOption);
        StringBuilder text = new StringBuilder(mgn());
        TextSegment current = null;
        TextSegment previous = null;
        int added = 0;
        float carry = 0f;
        for (int i = 0; i < items.Count; i++)
        {
            TextSegment segment = items[i] as TextSegment;
            if (segment == null)
            {
                ImageElement image = items[i] as ImageElement;
                if (image != null)
                {
                    if (current != null)
                    {
                        text.Append(current.ᜊ());
                        // Space padding before an image is added only in the default recognition
                        // mode. The count is the gap divided by the segment's ᜆ() value, rounded
                        // up when the fractional part exceeds 0.6. For example, a gap of 25 with a
                        // width of 10 gives a ratio of 2.5 and two spaces; 27 gives 2.7 and three
                        // spaces; 5 gives 0.5 and none.
                        if (mode == default(RecognitionMode))
                        {
                            StringBuilder spaces = new StringBuilder();
                            float gap = image.ᜇ().Right - current.ᜋ().Right;
                            float charWidth = current.ᜆ();
                            double ratio = gap / charWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            text.Append(spaces.ToString());
                        }
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + added);
                        if (current.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(segment.ᜁ());
                        }
                        result.Add(current);
                    }
                    // After an image nothing is pending, so the next segment starts a fresh buffer
                    // and gap count.
                    previous = null;
                    current = null;
                    result.Add(image);
                    text.Length = 0;
                    added = 0;
                }
            }
            else
            {
                // Only a segment in the very first position gets leading text computed from
                // startX; it is prepended to that segment's own text.
                if (i == 0)
                {
                    string leading = segment.ᜀ(startX, threshold, ref carry);
                    if (leading.Length > 0)
                    {
                        segment.ᜀ(string.Concat(leading, segment.ᜊ()));
                    }
                }
                if (current != null)
                {
                    text.Append(current.ᜊ());
                    // The gap is measured from the pending segment's ᜌ() value plus the width of
                    // its ᜋ() rectangle to the new segment, and the generated characters are
                    // counted in added.
                    string gapText = segment.ᜀ(current.ᜌ() + current.ᜋ().Width, threshold, ref carry);
                    added += gapText.Length;
                    if (gapText.Length > 0)
                    {
                        text.Append(gapText);
                    }
                    if (!segment.ᜀ((object)current))
                    {
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + added);
                        text.Length = 0;
                        added = 0;
                        if (current.ᜃ() != SuperscriptStateEnum.Regular)
                        {
                            current.ᜀ(segment.ᜁ());
                        }
                        result.Add(current);
                    }
                }
            }
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }
        // If the last item was an image, it has already been added, so nothing is pending.
        if (current == null)
        {
            return result;
        }
        // Buffered text left over from merged segments is placed in front of the final segment's
        // own text, with one more gap string between them. The added count grows by one only when
        // that gap equals a specific fixed string.
        if (text.Length != 0 && previous != null)
        {
            string gapText = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, threshold, ref carry);
            if (gapText == PdfNamedAction.b("", 15))
            {
                added++;
            }
            current.ᜀ(current.ᜅ() + added);
            current.ᜀ(string.Concat(text.ToString(), gapText, current.ᜊ()));
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Superscript runs are added first, then subscript runs, then the main runs and images. Each
    /// run is wrapped in a TextSegment tagged with its script state. Non-run, non-image script
    /// elements are skipped. The final order comes from segmentComparer, and ArrayList.Sort is not
    /// stable, so the insertion order decides nothing when items compare as equal.
    /// </summary>
    private ArrayList CollectSegments(bool segmentOption)
    {
        ArrayList segments = new ArrayList();
        if (hasSuperscript)
        {
            foreach (ElementNode node in superscriptElements)
            {
                TextRun run = node.ᜇ() as TextRun;
                if (run != null)
                {
                    segments.Add(new TextSegment(run, segmentOption, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscript)
        {
            foreach (ElementNode node in subscriptElements)
            {
                TextRun run = node.ᜇ() as TextRun;
                if (run != null)
                {
                    segments.Add(new TextSegment(run, segmentOption, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementNode node in this)
        {
            TextRun run = node.ᜇ() as TextRun;
            if (run != null)
            {
                segments.Add(new TextSegment(run, segmentOption, SuperscriptStateEnum.Regular));
            }
            else
            {
                ImageElement image = node.ᜇ() as ImageElement;
                if (image != null)
                {
                    segments.Add(image);
                }
            }
        }
        segments.Sort(segmentComparer);
        return segments;
    }

    #endregion
}
