/*
 * Groups page elements into one text line that keeps its main runs, plus separate subscript and
 * superscript lists, under a single bounding rectangle. Runs are merged in through Add,
 * AddSubscript and AddSuperscript, and each of these updates the bounds so the rectangle takes in
 * the script lists. BuildSegments sorts all text and non-text runs with one comparer and merges
 * neighbouring text segments into strings. It pads those strings with spacing computed from the
 * gaps between runs. The line's font style is computed lazily from character counts and cached;
 * any successful Add resets the cache.
 */
using System;
using System.Collections;
using System.Drawing;

internal class FlowLine : ElementList {
    /// <summary>
    /// Fraction of the main runs' characters, set to 0.7 in the static constructor, that one style
    /// flag must strictly exceed to count as the line's style.
    /// </summary>
    private static float StyleShareThreshold;
    /// <summary>
    /// One comparer orders text segments and non-text runs together in CollectSegments.
    /// </summary>
    private static IComparer SegmentComparer;

    private bool hasSuperscripts;
    private bool hasSubscripts;
    private ElementList superscripts;
    private ElementList subscripts;
    /// <summary>
    /// Cached union of the content rectangle and the script rectangles, refreshed by UpdateBounds
    /// and shifted directly by SetPosition.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined means stale; GetFontStyle recomputes it on the next read.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

    static FlowLine() {
        StyleShareThreshold = 0.7f;
        SegmentComparer = TextSegment.CreateComparer();
    }

    internal FlowLine(ElementList elements) {
        int i = 0;
        while (i < elements.GetCount()) {
            Add(elements.GetItem(i));
            UpdateBounds();
            i++;
        }
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal FlowLine(RunList runs) {
        foreach (TextRun textElement in runs) {
            Add(textElement.GetElement());
            // Each run is detached after its element has been copied into this line.
            textElement.Detach();
            UpdateBounds();
        }
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal FlowLine(System.Collections.ArrayList elements) : base(elements) {
        UpdateBounds();
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal FlowLine(ScriptRun run) : base((PageElement2)run) {
        UpdateBounds();
        fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal override void Draw(RenderContext2 context) {
        base.DrawContent(context);
        Painter.DrawRectangle(context, GetBounds(), Painter.LineStyle);
        if (hasSubscripts)
        {
            subscripts.Draw(context);
            Painter.DrawRectangle(context, subscripts.GetBounds(), Painter.SubscriptStyle);
        }
        if (hasSuperscripts)
        {
            superscripts.Draw(context);
            Painter.DrawRectangle(context, superscripts.GetBounds(), Painter.SuperscriptStyle);
        }
    }

    /// <summary>
    /// Merges an element into the line and returns false, with no state changed, when its type is
    /// not handled. The FlowLine test must come before the ElementList test. A nested line is also
    /// a list, so testing it as a list first would unwrap it and drop its subscripts and
    /// superscripts.
    /// </summary>
    internal override bool Add(PageElement2 element) {
        bool added = true;
        if (element is ScriptRun || element is NonTextRun)
        {
            base.Add(element);
        }
        else
        {
            FlowLine line = element as FlowLine;
            if (line != null)
            {
                for (int i = 0; i < line.GetCount(); i++)
                {
                    // The nested line's items go back through Add, so nested groups are unwrapped
                    // recursively.
                    Add(line.GetItem(i));
                }
                if (line.hasSubscripts)
                {
                    for (int j = 0; j < line.subscripts.GetCount(); j++)
                    {
                        AddSubscript(line.subscripts.GetItem(j));
                    }
                }
                if (line.hasSuperscripts)
                {
                    for (int k = 0; k < line.superscripts.GetCount(); k++)
                    {
                        AddSuperscript(line.superscripts.GetItem(k));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    // Lists and groups are unwrapped through each TextRun's element.
                    foreach (TextRun item in list)
                    {
                        Add(item.GetElement());
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (TextRun item in group)
                        {
                            Add(item.GetElement());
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
            // Content changed, so the cached style is cleared and recomputed lazily by
            // GetFontStyle.
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Accepts a ScriptRun, or a FlowLine whose main, subscript and superscript items are all
    /// flattened into the superscript list. Any other type throws.
    /// </summary>
    internal void AddSuperscript(PageElement2 element) {
        hasSuperscripts = true;
        if (superscripts == null)
        {
            superscripts = new ElementList();
        }
        if (element is ScriptRun)
        {
            superscripts.Add(element);
        }
        else if (element is FlowLine)
        {
            FlowLine line = (FlowLine)element;
            for (int i = 0; i < line.GetCount(); i++)
            {
                superscripts.Add(line.GetItem(i));
            }
            if (line.hasSubscripts)
            {
                for (int j = 0; j < line.subscripts.GetCount(); j++)
                {
                    superscripts.Add(line.subscripts.GetItem(j));
                }
            }
            if (line.hasSuperscripts)
            {
                for (int k = 0; k < line.superscripts.GetCount(); k++)
                {
                    superscripts.Add(line.superscripts.GetItem(k));
                }
            }
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 13));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddSuperscript, but every flattened item goes into the subscript list.
    /// </summary>
    internal void AddSubscript(PageElement2 element) {
        hasSubscripts = true;
        if (subscripts == null)
        {
            subscripts = new ElementList();
        }
        if (element is ScriptRun)
        {
            subscripts.Add(element);
        }
        else if (element is FlowLine)
        {
            FlowLine line = (FlowLine)element;
            for (int i = 0; i < line.GetCount(); i++)
            {
                subscripts.Add(line.GetItem(i));
            }
            if (line.hasSubscripts)
            {
                for (int j = 0; j < line.subscripts.GetCount(); j++)
                {
                    subscripts.Add(line.subscripts.GetItem(j));
                }
            }
            if (line.hasSuperscripts)
            {
                for (int k = 0; k < line.superscripts.GetCount(); k++)
                {
                    subscripts.Add(line.superscripts.GetItem(k));
                }
            }
        }
        else
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
        UpdateBounds();
    }

    /// <summary>
    /// Takes the base content rectangle, read through GeometryHelper.GetLastBounds after
    /// base.UpdateContentBounds has run, then grows it to cover the scripts. Superscripts can only
    /// push the top up and the sides out, and subscripts only the bottom down and the sides out.
    /// For example, a top of 100 with height 20 and a superscript at top 95 gives Y 95 and height
    /// 25.
    /// </summary>
    private void UpdateBounds() {
        base.UpdateContentBounds();
        bounds = GeometryHelper.GetLastBounds();
        if (hasSuperscripts)
        {
            for (int i = 0; i < superscripts.GetCount(); i++)
            {
                RectangleF item = superscripts.GetItem(i).GetBounds();
                if (bounds.Top > item.Top)
                {
                    // Height grows before Y moves, so the bottom edge stays fixed.
                    bounds.Height += bounds.Top - item.Top;
                    bounds.Y = item.Y;
                }
                if (bounds.Left > item.Left)
                {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }
                if (bounds.Right < item.Right)
                {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
        if (hasSubscripts)
        {
            for (int j = 0; j < subscripts.GetCount(); j++)
            {
                RectangleF item = subscripts.GetItem(j).GetBounds();
                if (bounds.Bottom < item.Bottom)
                {
                    bounds.Height += item.Bottom - bounds.Bottom;
                }
                if (bounds.Left > item.Left)
                {
                    bounds.Width += bounds.Left - item.Left;
                    bounds.X = item.X;
                }
                if (bounds.Right < item.Right)
                {
                    bounds.Width += item.Right - bounds.Right;
                }
            }
        }
    }

    private void ComputeFontStyle() {
        // The slots hold the character counts for Regular, Bold and Italic, in that order. The
        // flag tests are independent, so one run can count toward more than one slot.
        float[] shares = new float[3];
        int totalLength = 0;
        // Only the main runs are counted; subscripts and superscripts are ignored.
        for (int i = 0; i < GetCount(); i++)
        {
            if ((base.GetItem(i).GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                shares[0] += base.GetItem(i).GetText().Length;
            }
            if ((base.GetItem(i).GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                shares[1] += base.GetItem(i).GetText().Length;
            }
            if ((base.GetItem(i).GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                shares[2] += base.GetItem(i).GetText().Length;
            }
            totalLength += base.GetItem(i).GetText().Length;
        }
        for (int k = 0; k < 3; k++)
        {
            // Turns each count into a share of the total. For example, 8 bold characters out of 10
            // gives 0.8.
            shares[k] /= totalLength;
        }
        bool found = false;
        for (int l = 0; l < 3; l++)
        {
            // The test is strictly greater than the threshold. Flags are ORed, so a line with 0.8
            // bold and 0.9 italic gets both. Bold at 5 of 11 with regular at 6 of 11 gives 0.45
            // and 0.55, neither passes, and the style becomes Mixed.
            if (!(shares[l] > StyleShareThreshold))
            {
                continue;
            }
            switch (l)
            {
                case 0:
                    fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    found = true;
                    break;
            }
        }
        if (!found)
        {
            fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override RectangleF GetBounds() {
        return bounds;
    }

    /// <summary>
    /// Turns the line into an ordered list of merged TextSegments and NonTextRuns. Consecutive text
    /// segments that Continues accepts are concatenated, with gap spacing from GetSpacing between
    /// them. The by-ref carry value is threaded through every GetSpacing call, so calls depend on
    /// the ones before them. A non-text run ends the current text group. num counts the spacing
    /// characters added to the group, and that count is added to the segment's padding length when
    /// the group is flushed.
    /// </summary>
    internal System.Collections.ArrayList BuildSegments(bool segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float charWidth) {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (IsEmpty())
        {
            return arrayList;
        }
        // Combines the main, superscript and subscript runs and sorts them by SegmentComparer.
        System.Collections.ArrayList arrayList2 = CollectSegments(segmentOption);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(GetCount());
        TextSegment current = null;
        TextSegment previous = null;
        int num = 0;
        float carry = 0f;
        for (int i = 0; i < arrayList2.Count; i++)
        {
            TextSegment segment = arrayList2[i] as TextSegment;
            if (segment != null)
            {
                if (i == 0)
                {
                    // Only the first item gets leading spacing, measured from lineStart.
                    string leading = segment.GetSpacing(lineStart, charWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        segment.SetText(string.Concat(leading, segment.GetText()));
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.GetText());
                    // The gap is measured from the right edge of the current segment, its left
                    // plus its width.
                    string spacing = segment.GetSpacing(current.GetLeft() + current.GetSize().Width, charWidth, ref carry);
                    num += spacing.Length;
                    if (spacing.Length > 0)
                    {
                        stringBuilder.Append(spacing);
                    }
                    // A break in continuity flushes the accumulated text into the current segment
                    // and resets the builder and the padding count.
                    if (!segment.Continues(current))
                    {
                        current.SetText(stringBuilder.ToString());
                        current.SetPaddingLength(current.GetPaddingLength() + num);
                        stringBuilder.Length = 0;
                        num = 0;
                        // A script segment takes the baseline of the segment that follows it.
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(segment.GetBaseline());
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                NonTextRun run = arrayList2[i] as NonTextRun;
                if (run != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.GetText());
                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Normal)
                        {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            // The spaces are based on the distance between the right edges of the
                            // run and the text, in units of the text's space width. A whole unit
                            // is added only when the fractional part is over 0.6. For example, 13
                            // over 5 gives 2.6, which is 2 spaces, while 14 over 5 gives 2.8,
                            // which is 3. A ratio of 0.6 or less adds none.
                            float distance = run.GetBounds().Right - current.GetRectangle().Right;
                            float spaceWidth = current.GetSpaceWidth();
                            double ratio = distance / spaceWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)System.Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int j = 0; j < count; j++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetPaddingLength(current.GetPaddingLength() + num);
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetBaseline(segment.GetBaseline());
                        }
                        arrayList.Add(current);
                    }
                    // The non-text run is emitted as it is, right after the flushed text, and the
                    // merge state starts over.
                    previous = null;
                    current = null;
                    arrayList.Add(run);
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }
            // previous keeps the last text segment. current becomes this item, which is null when
            // the item is not a TextSegment.
            if (current != null)
            {
                previous = current;
            }
            current = segment;
        }
        // Flushes the last group. Pending builder text is joined to the final segment through
        // spacing computed from previous. The padding count rises by one more when that spacing
        // equals the fixed string returned by PdfNamedAction.b.
        if (current != null)
        {
            if (stringBuilder.Length != 0 && previous != null)
            {
                string text = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, charWidth, ref carry);
                if (text == LanvoDex.Actions.PdfNamedAction.b("", 13))
                {
                    num++;
                }
                current.SetPaddingLength(current.GetPaddingLength() + num);
                current.SetText(string.Concat(stringBuilder.ToString(), text, current.GetText()));
            }
            arrayList.Add(current);
        }
        return arrayList;
    }

    /// <summary>
    /// Wraps superscripts, subscripts and main ScriptRuns in TextSegments tagged with their script
    /// state. NonTextRuns are kept as they are, and other element types are dropped.
    /// </summary>
    private System.Collections.ArrayList CollectSegments(bool segmentOption) {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (hasSuperscripts)
        {
            foreach (TextRun item in superscripts)
            {
                ScriptRun script = item.GetElement() as ScriptRun;
                if (script != null)
                {
                    arrayList.Add(new TextSegment(script, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasSubscripts)
        {
            foreach (TextRun item2 in subscripts)
            {
                ScriptRun script2 = item2.GetElement() as ScriptRun;
                if (script2 != null)
                {
                    arrayList.Add(new TextSegment(script2, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (TextRun textRun in this)
        {
            ScriptRun script3 = textRun.GetElement() as ScriptRun;
            if (script3 != null)
            {
                arrayList.Add(new TextSegment(script3, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                NonTextRun other = textRun.GetElement() as NonTextRun;
                if (other != null)
                {
                    arrayList.Add(other);
                }
            }
        }
        arrayList.Sort(SegmentComparer);
        return arrayList;
    }

    /// <summary>
    /// Returns only the script runs, subscripts first and then superscripts. The main runs are not
    /// included.
    /// </summary>
    internal RunList CollectRuns() {
        RunList runList = new RunList();
        if (hasSubscripts)
        {
            foreach (TextRun item in subscripts)
            {
                runList.Add(item);
            }
        }
        if (hasSuperscripts)
        {
            foreach (TextRun item2 in superscripts)
            {
                runList.Add(item2);
            }
        }
        return runList;
    }

    /// <summary>
    /// A line without scripts uses the base text. Otherwise all main and script elements are
    /// ordered with ElementUtil.SortElements, their texts are concatenated, and a fixed string from
    /// PdfNamedAction.b is appended.
    /// </summary>
    internal override string GetText() {
        string text;
        if (!hasSubscripts && !hasSuperscripts)
        {
            text = base.GetText();
        }
        else
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            for (int i = 0; i < GetCount(); i++)
            {
                arrayList.Add(base.GetItem(i));
            }
            if (hasSubscripts)
            {
                for (int j = 0; j < subscripts.GetCount(); j++)
                {
                    arrayList.Add(subscripts.GetItem(j));
                }
            }
            if (hasSuperscripts)
            {
                for (int k = 0; k < superscripts.GetCount(); k++)
                {
                    arrayList.Add(superscripts.GetItem(k));
                }
            }
            ElementUtil.SortElements(arrayList);
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            for (int l = 0; l < arrayList.Count; l++)
            {
                stringBuilder.Append(((PageElement2)arrayList[l]).GetText());
            }
            stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 3));
            text = stringBuilder.ToString();
        }
        return text;
    }

    /// <summary>
    /// Uses the base content bounds, which exclude the script lists that GetBounds includes.
    /// </summary>
    internal RectangleF GetOuterBounds() {
        return GetContentBounds();
    }

    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle() {
        if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
        {
            ComputeFontStyle();
        }
        return fontStyle;
    }

    /// <summary>
    /// Uses the main runs' location when there are any. Otherwise it falls back to the first
    /// subscript, then the first superscript, and throws when all three are empty.
    /// </summary>
    internal override PointF GetPosition() {
        if (GetCount() != 0)
        {
            return base.GetLocation();
        }

        if (hasSubscripts)
        {
            return subscripts.GetItem(0).GetLocation();
        }
        if (hasSuperscripts)
        {
            return superscripts.GetItem(0).GetLocation();
        }
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 15));
    }

    /// <summary>
    /// Moves everything by the difference between the target and the base location. For example,
    /// (10,20) to (15,18) gives an offset of (5,-2). The cached bounds are shifted by the same
    /// amount instead of being recomputed.
    /// </summary>
    internal override void SetPosition(PointF position) {
        PointF origin = base.GetLocation();
        PointF point = new PointF(position.X - origin.X, position.Y - origin.Y);
        Offset(point);
        if (hasSubscripts)
        {
            subscripts.Offset(point);
        }
        if (hasSuperscripts)
        {
            superscripts.Offset(point);
        }
        bounds.X += point.X;
        bounds.Y += point.Y;
    }

    internal bool GetHasSubscripts() {
        return hasSubscripts;
    }

    internal bool GetHasSuperscripts() {
        return hasSuperscripts;
    }
}
