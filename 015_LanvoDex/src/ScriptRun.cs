/*
 * ScriptRun is a text run that keeps its main items plus a separate superscript run and subscript
 * run, each marked present by hasSuperscripts or hasSubscripts. Content arrives through the
 * constructors, TryAppendRange, AddSuperscripts and AddSubscripts, and each of these paths
 * rebuilds the cached bounds rectangle with UpdateBounds. Style() works out the font style lazily
 * through DetermineStyle, and the constructors and TryAppendRange reset fontStyle. BreakIntoLines
 * merges main and script content into one list ordered by the shared SegmentComparer, joins
 * segments that lie on the same line with computed spaces, and emits images as separate entries.
 * Accept, Text, Origin and Elements walk the script runs alongside the main items or instead of
 * them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class ScriptRun : TextRun
{
    #region constructors

    /// <summary>
    /// Copies each main item of the other run by index and recomputes bounds after every addition;
    /// only the items returned by ItemAt are taken.
    /// </summary>
    internal ScriptRun(TextRun other)
    {
        for (int pos = 0; pos < other.ItemCount(); pos++)
        {
            AddElement(other.ItemAt(pos));
            UpdateBounds();
        }

        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Unlike the TextRun constructor, this one detaches every source entry right after taking its
    /// element, and it rebuilds bounds after each addition.
    /// </summary>
    internal ScriptRun(EntryList other)
    {
        foreach (ElementEntry pdfCharacter in other)
        {
            AddElement(pdfCharacter.Element());
            pdfCharacter.Detach();
            UpdateBounds();
        }

        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor fills the main items from the list; only bounds and style are set here.
    /// </summary>
    internal ScriptRun(ArrayList arrayListOfPdfText)
        : base(arrayListOfPdfText)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// The cast to LayoutItem selects the base constructor overload that takes a single LayoutItem.
    /// </summary>
    internal ScriptRun(Container text)
        : base((LayoutItem)text)
    {
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
    }

    #endregion

    #region overrides

    /// <summary>
    /// Reports in a fixed order: first the base run, then this run's bounds, then each script run
    /// that is present, followed by its own bounds under a separate tag.
    /// </summary>
    internal override void Accept(ILayoutSink visitor)
    {
        base.Accept(visitor);

        LayoutReporter.Report(visitor, Bounds(), LayoutReporter.RunBounds);

        if (hasSubscripts)
        {
            ((LayoutItem)subscripts).Accept(visitor);
            LayoutReporter.Report(visitor, subscripts.Bounds(), LayoutReporter.SubscriptBounds);
        }

        if (hasSuperscripts)
        {
            ((LayoutItem)superscripts).Accept(visitor);
            LayoutReporter.Report(visitor, superscripts.Bounds(), LayoutReporter.SuperscriptBounds);
        }
    }

    /// <summary>
    /// Merges obj into this run. It returns false, with nothing changed, only when obj is none of
    /// the handled types.
    /// </summary>
    internal override bool TryAppendRange(LayoutItem obj)
    {
        var appended = true;
        int i, j, count;

        // Containers and images are handed to the base. Its return value is ignored, so this
        // branch always ends in true.
        if (obj is Container || obj is ImageElement)
        {
            base.TryAppendRange(obj);
        }
        else
        {
            var object2 = obj as ScriptRun;

            if (object2 == null)
            {
                // A plain TextRun, one that is not a ScriptRun, contributes only its main entries.
                var object3 = obj as TextRun;

                if (object3 != null)
                {
                    foreach (ElementEntry pdfCharacter in object3)
                    {
                        AddElement(pdfCharacter.Element());
                    }
                }
                else
                {
                    var object4 = obj as ContentWalker;

                    if (object4 != null)
                    {
                        foreach (ElementEntry pdfCharacter in object4)
                        {
                            AddElement(pdfCharacter.Element());
                        }
                    }
                    else
                    {
                        appended = false;
                    }
                }
            }
            else
            {
                // A ScriptRun keeps its levels: its main items join these main items, and its
                // scripts go through AddSubscripts and AddSuperscripts. Those throw on any item
                // that is neither a Container nor a ScriptRun.
                for (i = 0; i < object2.ItemCount(); i++)
                {
                    AddElement(object2.ItemAt(i));
                }

                if (object2.hasSubscripts)
                {
                    for (j = 0; j < object2.subscripts.ItemCount(); j++)
                    {
                        AddSubscripts(object2.subscripts.ItemAt(j));
                    }
                }

                if (object2.hasSuperscripts)
                {
                    for (count = 0; count < object2.superscripts.ItemCount(); count++)
                    {
                        AddSuperscripts(object2.superscripts.ItemAt(count));
                    }
                }
            }
        }

        if (!appended)
        {
            return false;
        }

        // Bounds are rebuilt and the style is reset after every successful merge.
        UpdateBounds();
        fontStyle = FontStyle.Undefined;
        return true;
    }

    /// <summary>
    /// Adds one item to the superscript run and creates that run on first use. A Container is added
    /// as it is. A ScriptRun is flattened, so its main items, subscripts and superscripts all land
    /// on the superscript level. Any other type throws InvalidOperationException.
    /// </summary>
    internal void AddSuperscripts(LayoutItem barelyPdfCharacter)
    {
        ScriptRun anotherPdfText;
        int i, j, count;

        hasSuperscripts = true;

        if (superscripts == null) superscripts = new TextRun();

        if (barelyPdfCharacter is Container)
        {
            superscripts.AddElement(barelyPdfCharacter);
        }
        else
        {
            if (!(barelyPdfCharacter is ScriptRun))
            {
                throw new InvalidOperationException("I don't think so");
            }

            anotherPdfText = (ScriptRun)barelyPdfCharacter;

            for (i = 0; i < anotherPdfText.ItemCount(); i++)
            {
                superscripts.AddElement(anotherPdfText.ItemAt(i));
            }

            if (anotherPdfText.hasSubscripts)
            {
                for (j = 0; j < anotherPdfText.subscripts.ItemCount(); j++)
                {
                    superscripts.AddElement(anotherPdfText.subscripts.ItemAt(j));
                }
            }

            if (anotherPdfText.hasSuperscripts)
            {
                for (count = 0; count < anotherPdfText.superscripts.ItemCount(); count++)
                {
                    superscripts.AddElement(anotherPdfText.superscripts.ItemAt(count));
                }
            }
        }

        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddSuperscripts for the subscript run: a ScriptRun is flattened into this one level
    /// in the same way, and other non-Container types throw.
    /// </summary>
    internal void AddSubscripts(LayoutItem barelyPdfCharacter)
    {
        ScriptRun anotherPdfText;
        int i, j, count;

        hasSubscripts = true;

        if (subscripts == null) subscripts = new TextRun();

        if (barelyPdfCharacter is Container)
        {
            subscripts.AddElement(barelyPdfCharacter);
        }
        else
        {
            if (!(barelyPdfCharacter is ScriptRun))
            {
                throw new InvalidOperationException("nope..");
            }

            anotherPdfText = (ScriptRun)barelyPdfCharacter;

            for (i = 0; i < anotherPdfText.ItemCount(); i++)
            {
                subscripts.AddElement(anotherPdfText.ItemAt(i));
            }

            if (anotherPdfText.hasSubscripts)
            {
                for (j = 0; j < anotherPdfText.subscripts.ItemCount(); j++)
                {
                    subscripts.AddElement(anotherPdfText.subscripts.ItemAt(j));
                }
            }

            if (anotherPdfText.hasSuperscripts)
            {
                for (count = 0; count < anotherPdfText.superscripts.ItemCount(); count++)
                {
                    subscripts.AddElement(anotherPdfText.superscripts.ItemAt(count));
                }
            }
        }

        UpdateBounds();
    }

    /// <summary>
    /// Rebuilds the cached rectangle, starting from GeometryHelper.EmptyRectangle() and widening it
    /// only by script items. Superscripts can lift the top edge, subscripts can lower the bottom
    /// edge, and both can push the left and right edges out.
    /// </summary>
    private void UpdateBounds()
    {
        int i, count;

        base.InvalidateLayout();
        bounds = GeometryHelper.EmptyRectangle();

        if (hasSuperscripts)
        {
            for (i = 0; i < superscripts.ItemCount(); i++)
            {
                // Raising the top: the height grows by the gap first and then Y moves, so the
                // bottom stays put. Example: top 10, height 20 and item top 4 give height 26 and Y
                // 4, with the bottom still at 30.
                if (bounds.Top > superscripts.ItemAt(i).Bounds().Top)
                {
                    bounds.Height += bounds.Top - superscripts.ItemAt(i).Bounds().Top;
                    bounds.Y = superscripts.ItemAt(i).Bounds().Y;
                }

                // The left edge works the same way: X 5, width 50 and item left 2 give width 53
                // and X 2, so the right edge stays at 55.
                if (bounds.Left > superscripts.ItemAt(i).Bounds().Left)
                {
                    bounds.Width += bounds.Left - superscripts.ItemAt(i).Bounds().Left;
                    bounds.X = superscripts.ItemAt(i).Bounds().X;
                }

                // Only the width grows here, because Right is X plus Width. A right edge of 55
                // against an item right of 60 adds 5.
                if (bounds.Right < superscripts.ItemAt(i).Bounds().Right)
                {
                    bounds.Width += superscripts.ItemAt(i).Bounds().Right - bounds.Right;
                }
            }
        }

        if (hasSubscripts)
        {
            for (count = 0; count < subscripts.ItemCount(); count++)
            {
                // Subscripts only ever move the bottom down; their tops never change bounds.Top.
                if (bounds.Bottom < subscripts.ItemAt(count).Bounds().Bottom)
                {
                    bounds.Height += subscripts.ItemAt(count).Bounds().Bottom - bounds.Bottom;
                }

                if (bounds.Left > subscripts.ItemAt(count).Bounds().Left)
                {
                    bounds.Width += bounds.Left - subscripts.ItemAt(count).Bounds().Left;
                    bounds.X = subscripts.ItemAt(count).Bounds().X;
                }

                if (bounds.Right < subscripts.ItemAt(count).Bounds().Right)
                {
                    bounds.Width += subscripts.ItemAt(count).Bounds().Right - bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Sets fontStyle from the share of characters that carry each flag. An item with several flags
    /// counts toward each of them, so more than one flag can pass the threshold.
    /// </summary>
    private void DetermineStyle()
    {
        var csums = new float[3];
        int total = 0;
        bool found;
        int i, j, pos;

        for (pos = 0; pos < ItemCount(); pos++)
        {
            // regular stuffs
            if ((ItemAt(pos).Style() & FontStyle.Regular) == FontStyle.Regular)
            {
                csums[0] += ItemAt(pos).Text().Length;
            }

            // bold ones..
            if ((ItemAt(pos).Style() & FontStyle.Bold) == FontStyle.Bold)
            {
                csums[1] += ItemAt(pos).Text().Length;
            }

            // italic ones
            if ((ItemAt(pos).Style() & FontStyle.Italic) == FontStyle.Italic)
            {
                csums[2] += ItemAt(pos).Text().Length;
            }

            // The total counts every item's characters, including items that carry none of the
            // three flags.
            total += ItemAt(pos).Text().Length;
        }

        for (i = 0; i < 3; i++)
        {
            // With no characters the total is zero and each share becomes NaN. NaN fails the
            // threshold test below, so the result is Mixed.
            csums[i] /= total;
        }

        found = false;

        for (j = 0; j < 3; j++)
        {
            // A share must be strictly above StyleThreshold (0.7). Example: 5 bold and 2 regular
            // characters give bold 5/7 ≈ 0.714, so Bold is set; regular at 0.286 is dropped.
            if (!(csums[j] > StyleThreshold))
            {
                continue;
            }

            switch (j)
            {
                case 0:
                    // Flags are ORed into the current value; Style() calls this only while
                    // fontStyle holds the enum's zero value.
                    fontStyle |= FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    fontStyle |= FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    fontStyle |= FontStyle.Italic;
                    found = true;
                    break;
            }
        }

        // Mixed replaces the whole value when no style reaches the threshold.
        if (!found)
        {
            fontStyle = FontStyle.Mixed;
        }
    }

    #endregion

    #region properties

    /// <summary>
    /// Returns the rectangle cached by UpdateBounds and shifted by Origin(PointF); nothing is
    /// recomputed here.
    /// </summary>
    internal override RectangleF Bounds()
    {
        return bounds;
    }

    #endregion

    #region internal methods

    /// <summary>
    /// Turns the ordered content into a list of lines and images. Segments that share a line are
    /// merged into the last of them, whose text receives the earlier contents plus the computed
    /// spaces. A segment is emitted once the next segment falls on another line or an image is met.
    /// The list is empty when AreAllFilled() is true.
    /// </summary>
    internal ArrayList BreakIntoLines(bool detailed, RecognitionMode recognitionMode, float fontHeightExact,
        float fontHeightApproximate)
    {
        var list = new ArrayList();
        StringBuilder text;
        ScriptSegment latestaivePdfLine, item;
        int spacesToAdd;
        float spaceWidth;
        int count;
        ScriptSegment relevantRuntaiveLine;
        string spaces, stuffInBetween;
        ImageElement aw;

        if (AreAllFilled())
        {
            return list;
        }

        // Holds the main, superscript and subscript segments plus the images, sorted together.
        var finalrelevantContent = OrderedContent(detailed);

        text = new StringBuilder(ItemCount());

        item = null;
        latestaivePdfLine = null;
        spacesToAdd = 0;
        spaceWidth = 0;

        // item is the pending segment, text the content gathered for it so far, spacesToAdd the
        // spaces inserted for it, and latestaivePdfLine the segment before item.
        for (count = 0; count < finalrelevantContent.Count; count++)
        {
            relevantRuntaiveLine = finalrelevantContent[count] as ScriptSegment;

            if (relevantRuntaiveLine == null)
            {
                aw = finalrelevantContent[count] as ImageElement;

                // An image ends the pending segment. That segment is flushed first, then the image
                // is added on its own and all gathering state is reset.
                if (aw != null)
                {
                    if (item != null)
                    {
                        text.Append(item.Content());

                        // Spaces before the image are added only in the default recognition mode.
                        if (recognitionMode == default(RecognitionMode))
                        {
                            var gap = new StringBuilder();
                            // Measures the distance from the segment's box to the image's right
                            // edge in space widths of that segment. A ratio above 0.6 yields
                            // floor(ratio) spaces, plus one when the fraction also exceeds 0.6.
                            // Example: 3.7 gives 4 spaces, 3.5 gives 3 and 0.5 gives none.
                            double ratio = (aw.Bounds().Right - item.Box().Right) / item.SpaceWidth();

                            if (ratio > 0.6f)
                            {
                                var whole = (int)Math.Floor(ratio);
                                var countii = ratio - whole > 0.6f ? whole + 1 : whole;

                                for (var pos = 0; pos < countii; pos++)
                                {
                                    gap.Append(' ');
                                }
                            }

                            text.Append(gap.ToString());
                        }

                        item.SetText(text.ToString());
                        item.SetAddedSpaces(item.AddedSpaces() + spacesToAdd);

                        list.Add(item);
                    }

                    latestaivePdfLine = null;
                    item = null;
                    list.Add(aw);
                    text.Length = 0;
                    spacesToAdd = 0;
                }
            }
            else
            {
                // Only the very first entry in the sorted list gets leading spaces, which are put
                // in front of its own content.
                if (count == 0)
                {
                    spaces = relevantRuntaiveLine.SpacesBefore(fontHeightExact, fontHeightApproximate, ref spaceWidth);

                    if (spaces.Length > 0)
                    {
                        relevantRuntaiveLine.SetText(spaces + relevantRuntaiveLine.Content());
                    }
                }

                if (item != null)
                {
                    text.Append(item.Content());

                    // Counts the spaces between the previous segment's right edge (Left plus
                    // width) and this segment. They are appended and counted whether or not both
                    // segments lie on the same line.
                    stuffInBetween = relevantRuntaiveLine.SpacesBefore(item.Left() + item.Size().Width,
                        fontHeightApproximate, ref spaceWidth);

                    spacesToAdd += stuffInBetween.Length;

                    text.Append(stuffInBetween);

                    // On a new line the pending segment is emitted with everything gathered so
                    // far, including the gap just appended. On the same line the gathered text
                    // carries over into this segment.
                    if (!relevantRuntaiveLine.SharesLineWith(item))
                    {
                        item.SetText(text.ToString());
                        item.SetAddedSpaces(item.AddedSpaces() + spacesToAdd);

                        text.Length = 0;
                        spacesToAdd = 0;

                        // figuring out super/sub scripts..
                        if (item.ScriptState() != SuperscriptStateEnum.Regular)
                        {
                            // A script segment takes the line reference of the segment that
                            // follows it in the sorted order.
                            item.SetLineReference(relevantRuntaiveLine.LineReference());
                        }

                        list.Add(item);
                    }
                }
            }

            if (item != null)
            {
                latestaivePdfLine = item;
            }

            // After an image relevantRuntaiveLine is null, so item becomes null and the next
            // segment starts fresh.
            item = relevantRuntaiveLine;
        }

        // Nothing is pending when the content ended with an image or was empty.
        if (item == null)
        {
            return list;
        }

        // Earlier same-line content that is still gathered is put in front of the last segment. A
        // gap that yields no spaces still counts as one added space.
        if (text.Length != 0 && latestaivePdfLine != null)
        {
            stuffInBetween = latestaivePdfLine.SpacesBefore(item.Left() + item.Size().Width,
                fontHeightApproximate, ref spaceWidth);

            if (stuffInBetween == "")
            {
                spacesToAdd++;
            }

            item.SetAddedSpaces(item.AddedSpaces() + spacesToAdd);
            item.SetText(text.ToString() + stuffInBetween + item.Content());
        }

        // The last segment is always emitted, holding only its own content when nothing was
        // gathered.
        list.Add(item);

        return list;
    }

    /// <summary>
    /// Wraps each Container from the superscript, subscript and main runs in a ScriptSegment tagged
    /// with its level. Images from the main run are kept as they are, and the mix is sorted with
    /// the shared SegmentComparer. Script entries that are not Containers are left out.
    /// </summary>
    private ArrayList OrderedContent(bool detailed)
    {
        var allTheWords = new ArrayList();

        if (hasSuperscripts)
        {
            foreach (ElementEntry pdfCharacter in superscripts)
            {
                var k = pdfCharacter.Element() as Container;

                if (k != null)
                {
                    allTheWords.Add(new ScriptSegment(k, detailed, SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (hasSubscripts)
        {
            foreach (ElementEntry pdfCharacter in subscripts)
            {
                var k = pdfCharacter.Element() as Container;

                if (k != null)
                {
                    allTheWords.Add(new ScriptSegment(k, detailed, SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementEntry pdfCharacter in this)
        {
            var k1 = pdfCharacter.Element() as Container;

            if (k1 != null)
            {
                allTheWords.Add(new ScriptSegment(k1, detailed, SuperscriptStateEnum.Regular));
            }
            else
            {
                var test = pdfCharacter.Element() as ImageElement;

                if (test != null)
                {
                    allTheWords.Add(test);
                }
            }
        }

        allTheWords.Sort(SegmentComparer);

        return allTheWords;
    }

    #endregion

    #region properties

    /// <summary>
    /// This hides the base method rather than overriding it, so callers holding a TextRun reference
    /// get the base version. It returns only the script entries, subscripts first and then
    /// superscripts, without the main items.
    /// </summary>
    internal new EntryList Elements()
    {
        var text = new EntryList();

        if (hasSubscripts)
        {
            foreach (ElementEntry pdfCharacter in subscripts)
            {
                text.AddEntry(pdfCharacter);
            }
        }

        if (hasSuperscripts)
        {
            foreach (ElementEntry pdfCharacter in superscripts)
            {
                text.AddEntry(pdfCharacter);
            }
        }

        return text;
    }

    /// <summary>
    /// With scripts present, the main, subscript and superscript items are sorted together by
    /// position, so script characters appear where they sit on the page. Their texts are then
    /// joined.
    /// </summary>
    internal override string Text()
    {
        if (!hasSubscripts && !hasSuperscripts)
        {
            return base.Text();
        }

        var list = new ArrayList();
        int i;

        for (i = 0; i < ItemCount(); i++)
        {
            list.Add(ItemAt(i));
        }

        if (hasSubscripts)
        {
            for (i = 0; i < subscripts.ItemCount(); i++)
            {
                list.Add(subscripts.ItemAt(i));
            }
        }

        if (hasSuperscripts)
        {
            for (i = 0; i < superscripts.ItemCount(); i++)
            {
                list.Add(superscripts.ItemAt(i));
            }
        }

        ElementOrdering.SortByPosition(list);
        var sb = new StringBuilder();
        for (i = 0; i < list.Count; i++)
        {
            sb.Append(((LayoutItem)list[i]).Text());
        }

        sb.Append("");

        return sb.ToString();
    }

    /// <summary>
    /// Hides the base method only to forward to it; the script runs are not included.
    /// </summary>
    internal new RectangleF Frame()
    {
        return base.Frame();
    }

    /// <summary>
    /// Worked out lazily: DetermineStyle runs only while fontStyle holds the enum's zero value.
    /// </summary>
    internal override FontStyle Style()
    {
        if (fontStyle == default(FontStyle)) DetermineStyle();
        return fontStyle;
    }

    /// <summary>
    /// Takes the main items' origin. With no main items it falls back to the first subscript, then
    /// to the first superscript, and it throws when the run holds nothing.
    /// </summary>
    internal override PointF Origin()
    {
        if (ItemCount() != 0)
        {
            return base.Origin();
        }

        if (hasSubscripts)
        {
            return subscripts.ItemAt(0).Origin();
        }

        if (hasSuperscripts)
        {
            return superscripts.ItemAt(0).Origin();
        }

        throw new InvalidOperationException("empty pdfText found");
    }

    /// <summary>
    /// Moves the whole run by the offset from the main items' current origin, shifting the main
    /// items and both script runs by the same delta. Example: moving the origin from (10, 20) to
    /// (15, 18) gives a delta of (5, -2). The cached bounds are shifted by that delta, not
    /// recomputed.
    /// </summary>
    internal override void Origin(PointF newLetterLocation)
    {
        var delta = new PointF(newLetterLocation.X - base.Origin().X, newLetterLocation.Y - base.Origin().Y);

        Offset(delta);

        if (hasSubscripts)
        {
            subscripts.Offset(delta);
        }

        if (hasSuperscripts)
        {
            superscripts.Offset(delta);
        }

        bounds.X += delta.X;
        bounds.Y += delta.Y;
    }

    internal bool HasSubscript()
    {
        return hasSubscripts;
    }

    internal bool HasSuperscript()
    {
        return hasSuperscripts;
    }

    #endregion

    #region fields

    /// <summary>
    /// StyleThreshold is the share above which DetermineStyle adopts a flag. SegmentComparer is one
    /// comparer shared by every instance for the sort in OrderedContent.
    /// </summary>
    static ScriptRun()
    {
        StyleThreshold = 0.7f;
        SegmentComparer = ScriptSegment.CreateComparer();
    }

    #endregion
}
