/*
 * Groups layout elements into one text block that keeps three sets apart: main elements,
 * superscripts and subscripts. Every constructor and the Add, AddToFirst and AddToSecond calls
 * route elements into these sets and then call Modify, which recomputes the cached bounds so they
 * cover all three sets. Style derives a dominant font style from character counts on first read
 * and caches it until Add resets it. ToParallex reads the block in the order set by the shared
 * comparer and merges runs on the same line into single text runs, with spacing filled in, while
 * group items are passed through as is.
 */
#region Using Directives
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;
using RecognitionMode = LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode;
using SuperscriptStateEnum = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum;
#endregion

internal class TextBlock2 : ElementCollection
{
    /// <summary>
    /// Minimum share of characters, from 0 to 1, that one style flag needs before ParseSubscript
    /// assigns that flag to the whole block.
    /// </summary>
    private static float threshold;
    /// <summary>
    /// Shared across all blocks; PrintText sorts runs and group items with it before ToParallex
    /// walks them.
    /// </summary>
    private static IComparer comparer;

    /// <summary>
    /// True once AddToFirst has run, meaning superscripts exists; every read of superscripts is
    /// guarded by this flag.
    /// </summary>
    private bool isLaidOut;
    /// <summary>
    /// True once AddToSecond has run, meaning subscripts exists; every read of subscripts is
    /// guarded by this flag.
    /// </summary>
    private bool isStacked;
    private ElementCollection superscripts;
    private ElementCollection subscripts;
    /// <summary>
    /// Cached union of the base frame and the sub/superscript extents, rebuilt by Modify and
    /// shifted in place by the Start setter.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Undefined marks the cached style as stale, so the next Style read recomputes it.
    /// </summary>
    private FontStyle fontStyle;

    static TextBlock2()
    {
        threshold = 0.7f;
        comparer = TextRun2.CreateComparer();
    }

    #region 构造函数 or 外部访问
    internal TextBlock2(ElementCollection collection)
    {
        for (int i = 0; i < collection.Count; i++)
        {
            Add(collection[i]);
            // Bounds are recomputed after each element, so they match the contents after every
            // step of the loop.
            Modify();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextBlock2(ItemGroup collection)
    {
        foreach (ComponentItem place in collection)
        {
            // The block keeps a clone and the source item is disposed, so the caller's ItemGroup
            // entries can't be used after this constructor.
            Add(place.Clone());
            place.Dispose();
            Modify();
        }
        fontStyle = FontStyle.Undefined;
    }

    internal TextBlock2(ArrayList collection) : base(collection)
    {
        Modify();
        fontStyle = FontStyle.Undefined;
    }

    internal TextBlock2(ObjectArrayKind collection) : base((LayoutElement)collection)
    {
        Modify();
        fontStyle = FontStyle.Undefined;
    }

    internal override void Draw(IContainer container)
    {
        base.DrawElements(container);
        ColorPalette2.AddFilledRectangle(container, Bounds, ColorPalette2.LightGreen);
        if (isStacked)
        {
            subscripts.Draw(container);
            ColorPalette2.AddFilledRectangle(container, subscripts.Bounds, ColorPalette2.DarkSeaGreen);
        }
        if (isLaidOut)
        {
            superscripts.Draw(container);
            ColorPalette2.AddFilledRectangle(container, superscripts.Bounds, ColorPalette2.LightSeaGreen);
        }
    }

    /// <summary>
    /// Returns false and changes nothing for types it can't route. On success it recomputes bounds
    /// and clears the cached style.
    /// </summary>
    internal override bool Add(LayoutElement element)
    {
        bool result = true;
        // Leaf elements and groups are stored directly as main elements.
        if (element is ObjectArrayKind || element is GroupItem)
        {
            base.Add(element);
        }
        else
        {
            TextBlock2 block = element as TextBlock2;
            if (block != null)
            {
                // Merging another block keeps each element's role: main items go through Add,
                // subscripts through AddToSecond and superscripts through AddToFirst.
                for (int i = 0; i < block.Count; i++)
                {
                    Add(block[i]);
                }
                if (block.isStacked)
                {
                    for (int i = 0; i < block.subscripts.Count; i++)
                    {
                        AddToSecond(block.subscripts[i]);
                    }
                }
                if (block.isLaidOut)
                {
                    for (int i = 0; i < block.superscripts.Count; i++)
                    {
                        AddToFirst(block.superscripts[i]);
                    }
                }
            }
            else
            {
                ElementCollection collection = element as ElementCollection;
                if (collection != null)
                {
                    // Generic collections are flattened by adding clones of their items, which
                    // recurses into Add for each one.
                    foreach (ComponentItem item in collection)
                    {
                        Add(item.Clone());
                    }
                }
                else
                {
                    ChildCollection children = element as ChildCollection;
                    if (children != null)
                    {
                        foreach (ComponentItem item in children)
                        {
                            Add(item.Clone());
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        if (result)
        {
            Modify();
            fontStyle = FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// Puts an element into the superscript set and sets isLaidOut. A nested block is flattened:
    /// its main, subscript and superscript elements all become superscripts here. Any other type
    /// throws.
    /// </summary>
    internal void AddToFirst(LayoutElement element)
    {
        isLaidOut = true;
        if (superscripts == null)
        {
            superscripts = new ElementCollection();
        }
        if (element is ObjectArrayKind)
        {
            superscripts.Add(element);
        }
        else if (element is TextBlock2)
        {
            TextBlock2 block = (TextBlock2)element;
            for (int i = 0; i < block.Count; i++)
            {
                superscripts.Add(block[i]);
            }
            if (block.isStacked)
            {
                for (int i = 0; i < block.subscripts.Count; i++)
                {
                    superscripts.Add(block.subscripts[i]);
                }
            }
            if (block.isLaidOut)
            {
                for (int i = 0; i < block.superscripts.Count; i++)
                {
                    superscripts.Add(block.superscripts[i]);
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.GetText("2X9uJ3Gt4qlU+wMaJLEFbQ==", 8));
        }
        Modify();
    }

    /// <summary>
    /// Mirror of AddToFirst for the subscript set. It sets isStacked, and a nested block's main,
    /// subscript and superscript elements all become subscripts.
    /// </summary>
    internal void AddToSecond(LayoutElement element)
    {
        isStacked = true;
        if (subscripts == null)
        {
            subscripts = new ElementCollection();
        }
        if (element is ObjectArrayKind)
        {
            subscripts.Add(element);
        }
        else if (element is TextBlock2)
        {
            TextBlock2 block = (TextBlock2)element;
            for (int i = 0; i < block.Count; i++)
            {
                subscripts.Add(block[i]);
            }
            if (block.isStacked)
            {
                for (int i = 0; i < block.subscripts.Count; i++)
                {
                    subscripts.Add(block.subscripts[i]);
                }
            }
            if (block.isLaidOut)
            {
                for (int i = 0; i < block.superscripts.Count; i++)
                {
                    subscripts.Add(block.superscripts[i]);
                }
            }
        }
        else
        {
            throw new InvalidOperationException(PdfNamedAction.GetText("2X9uJ3Gt4qlU+wMaJLEFbQ==", 18));
        }
        Modify();
    }
    #endregion

    #region ImprotSupper
    /// <summary>
    /// Starts from the base frame rectangle and widens it. Superscripts can extend it up, left and
    /// right. Subscripts can extend it down, left and right. Example: if the frame top is 10 and a
    /// superscript's top is 6, the height grows by 4 and Y becomes 6.
    /// </summary>
    private void Modify()
    {
        base.Detach();
        bounds = frame.ToRectangle();
        if (isLaidOut)
        {
            int i = 0;
            while (i < superscripts.Count)
            {
                if (bounds.Top > superscripts[i].Bounds.Top)
                {
                    // Height is grown before Y moves, so the bottom edge stays where it was.
                    bounds.Height = bounds.Height + (bounds.Top - superscripts[i].Bounds.Top);
                    bounds.Y = superscripts[i].Bounds.Y;
                }
                if (bounds.Left > superscripts[i].Bounds.Left)
                {
                    bounds.Width = bounds.Width + (bounds.Left - superscripts[i].Bounds.Left);
                    bounds.X = superscripts[i].Bounds.X;
                }
                if (bounds.Right < superscripts[i].Bounds.Right)
                {
                    bounds.Width = bounds.Width + (superscripts[i].Bounds.Right - bounds.Right);
                }
                i++;
            }
        }
        if (isStacked)
        {
            int j = 0;
            while (j < subscripts.Count)
            {
                if (bounds.Bottom < subscripts[j].Bounds.Bottom)
                {
                    bounds.Height = bounds.Height + (subscripts[j].Bounds.Bottom - bounds.Bottom);
                }
                if (bounds.Left > subscripts[j].Bounds.Left)
                {
                    bounds.Width = bounds.Width + (bounds.Left - subscripts[j].Bounds.Left);
                    bounds.X = subscripts[j].Bounds.X;
                }
                if (bounds.Right < subscripts[j].Bounds.Right)
                {
                    bounds.Width = bounds.Width + (subscripts[j].Bounds.Right - bounds.Right);
                }
                j++;
            }
        }
    }

    /// <summary>
    /// Measures style shares over main elements only, weighted by caption length. Example: a
    /// 2-character regular element and an 8-character bold one give a regular share of 0.2 and a
    /// bold share of 0.8, so only Bold passes the 0.7 threshold and is set. Flags can overlap, so a
    /// bold-italic element counts toward both shares.
    /// </summary>
    private void ParseSubscript()
    {
        int j = 0;
        // Slots hold character counts for Regular, Bold and Italic, in that order, and are later
        // turned into shares of wordCount.
        float[] fontSizes = new float[3];
        bool isChange = false;
        int endIndex = 0;
        int wordCount = 0;
        while (j < Count)
        {
            if ((this[j].TextStyle & FontStyle.Regular) == FontStyle.Regular)
            {
                fontSizes[0] += this[j].Caption.Length;
            }
            if ((this[j].TextStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                fontSizes[1] += this[j].Caption.Length;
            }
            if ((this[j].TextStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                fontSizes[2] += this[j].Caption.Length;
            }
            wordCount += this[j].Caption.Length;
            j++;
        }
        while (endIndex < 3)
        {
            fontSizes[endIndex] /= wordCount;
            endIndex++;
        }
        isChange = false;
        endIndex = 0;
        while (endIndex < 3)
        {
            // Each slot above the threshold ORs its flag into fontStyle. If no slot passes, the
            // block is marked Mixed.
            if (fontSizes[endIndex] > threshold)
            {
                switch (endIndex)
                {
                    case 0:
                        fontStyle |= FontStyle.Regular;
                        isChange = true;
                        break;
                    case 1:
                        fontStyle |= FontStyle.Bold;
                        isChange = true;
                        break;
                    case 2:
                        fontStyle |= FontStyle.Italic;
                        isChange = true;
                        break;
                    default:
                        break;
                }
            }
            endIndex++;
        }
        if (!isChange)
        {
            fontStyle = FontStyle.Mixed;
        }
    }
    #endregion

    #region Property
    internal override RectangleF Bounds
    {
        get { return bounds; }
    }

    /// <summary>
    /// Returns runs and groups in sorted order. Consecutive TextRun2 items on one line are
    /// collapsed into the last run of that line. That run gets the joined text and its size grows
    /// by the number of gap characters inserted. A GroupItem ends the pending line and is added as
    /// is.
    /// </summary>
    internal ArrayList ToParallex(bool IsBold, RecognitionMode Mode, float RelativeLineGap, float LineGap)
    {
        ArrayList terminals = new ArrayList();
        if (IsEmpty())
        {
            return terminals;
        }
        // Runs wrap clones of the stored elements and carry a Superscript, Subscript or Regular
        // tag.
        ArrayList pes = PrintText(IsBold);
        StringBuilder text = new StringBuilder(Count);
        TextRun2 en = null;
        TextRun2 previous = null;
        int length = 0;
        float lineOffset = 0f;
        int wordIndex = 0;
        while (wordIndex < pes.Count)
        {
            TextRun2 term = pes[wordIndex] as TextRun2;
            if (term != null)
            {
                // Only the first run gets leading spacing, computed from RelativeLineGap. Later
                // runs get gaps measured from the previous run's right edge.
                if (wordIndex == 0)
                {
                    string leading = term.ParseRelativeLineSpacing(RelativeLineGap, LineGap, ref lineOffset);
                    if (leading.Length > 0)
                    {
                        term.SetText(leading + term.GetText());
                    }
                }
                if (en != null)
                {
                    text.Append(en.GetText());
                    // The gap is measured from the previous run's right edge (X plus extent
                    // width), and its character count is added to length for the later SetSize.
                    string wordTemp = term.ParseRelativeLineSpacing(en.GetX() + en.GetExtent().Width, LineGap, ref lineOffset);
                    length += wordTemp.Length;
                    if (wordTemp.Length > 0)
                    {
                        text.Append(wordTemp);
                    }
                    // On a line change, the buffered text, including this gap, goes to the run
                    // that ends the line. That run is emitted and the buffer is cleared.
                    if (!term.IsSameLine(en))
                    {
                        en.SetText(text.ToString());
                        en.SetSize(en.GetSize() + length);
                        text.Length = 0;
                        length = 0;
                        // Superscript and subscript runs take the line info of the run that
                        // follows, so they end up on the line where reading continues.
                        if (en.QuerySubsuperState() != SuperscriptStateEnum.Regular)
                        {
                            en.SetLineInfo(term.GetLineInfo());
                        }
                        terminals.Add(en);
                    }
                }
            }
            else
            {
                GroupItem unit = pes[wordIndex] as GroupItem;
                if (unit != null)
                {
                    if (en != null)
                    {
                        text.Append(en.GetText());
                        // In the default mode, spaces pad the text out to the group's right edge.
                        // Example: a 25-unit distance with a space width of 10 gives 2.5, so floor
                        // is 2; the fraction 0.5 is not above 0.6, so 2 spaces are added. A ratio
                        // of 2.7 would give 3 spaces, and 0.5 gives none.
                        if (Mode == default(RecognitionMode))
                        {
                            StringBuilder space = new StringBuilder();
                            double max = (unit.Bounds.Right - en.GetBounds().Right) / en.GetSpaceWidth();
                            if (max > 0.6f)
                            {
                                int gap = (int)Math.Floor(max);
                                int spaceCount = max - gap > 0.6f ? gap + 1 : gap;
                                for (int i = 0; i < spaceCount; i++)
                                {
                                    space.Append(' ');
                                }
                            }
                            text.Append(space.ToString());
                        }
                        en.SetText(text.ToString());
                        en.SetSize(en.GetSize() + length);
                        if (en.QuerySubsuperState() != SuperscriptStateEnum.Regular)
                        {
                            en.SetLineInfo(term.GetLineInfo());
                        }
                        terminals.Add(en);
                    }
                    // A group breaks the chain, so no run before it can be merged with a run after
                    // it.
                    previous = null;
                    en = null;
                    terminals.Add(unit);
                    text.Length = 0;
                    length = 0;
                }
            }
            if (en != null)
            {
                previous = en;
            }
            // For a GroupItem, term is null here, so the next TextRun2 starts a fresh chain.
            en = term;
            wordIndex++;
        }
        if (en == null)
        {
            return terminals;
        }
        // If nothing is buffered or no earlier run exists, the last run is emitted unchanged.
        if (text.Length == 0 || previous == null)
        {
            terminals.Add(en);
            return terminals;
        }
        string GapWord = previous.ParseRelativeLineSpacing(en.GetX() + en.GetExtent().Width, LineGap, ref lineOffset);
        if (GapWord == PdfNamedAction.GetText(string.Empty, 0))
        {
            length++;
        }
        en.SetSize(en.GetSize() + length);
        // The final run gets the buffered text, then the gap computed from the previous run, then
        // its own text.
        en.SetText(text.ToString() + GapWord + en.GetText());
        terminals.Add(en);
        return terminals;
    }

    /// <summary>
    /// The parameter is passed into each TextRun2. Elements that are neither ObjectArrayKind nor
    /// GroupItem are dropped, and the combined list is sorted with the shared comparer.
    /// </summary>
    private ArrayList PrintText(bool isItalic)
    {
        ArrayList Texts = new ArrayList();
        if (isLaidOut)
        {
            foreach (ComponentItem pe in superscripts)
            {
                ObjectArrayKind element = pe.Clone() as ObjectArrayKind;
                if (element != null)
                {
                    Texts.Add(new TextRun2(element, isItalic, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (isStacked)
        {
            foreach (ComponentItem pe in subscripts)
            {
                ObjectArrayKind element = pe.Clone() as ObjectArrayKind;
                if (element != null)
                {
                    Texts.Add(new TextRun2(element, isItalic, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ComponentItem pe in this)
        {
            ObjectArrayKind element = pe.Clone() as ObjectArrayKind;
            if (element != null)
            {
                Texts.Add(new TextRun2(element, isItalic, SuperscriptStateEnum.Regular));
            }
            else
            {
                GroupItem group = pe.Clone() as GroupItem;
                if (group != null)
                {
                    Texts.Add(group);
                }
            }
        }
        Texts.Sort(comparer);
        return Texts;
    }

    /// <summary>
    /// Builds a new group on each read, with subscripts first and then superscripts. Main elements
    /// are not included.
    /// </summary>
    internal ItemGroup Children
    {
        get
        {
            ItemGroup group = new ItemGroup();
            if (isStacked)
            {
                foreach (ComponentItem item in subscripts)
                {
                    group.Add(item);
                }
            }
            if (isLaidOut)
            {
                foreach (ComponentItem item in superscripts)
                {
                    group.Add(item);
                }
            }
            return group;
        }
    }

    internal override string Text
    {
        get
        {
            // With any sub/superscripts present, all three sets are merged, sorted by ArrayHelper,
            // and their captions are joined. A suffix is then appended. Plain blocks defer to the
            // base text.
            if (isStacked || isLaidOut)
            {
                ArrayList elements = new ArrayList();
                for (int i = 0; i < Count; i++)
                {
                    elements.Add(this[i]);
                }
                if (isStacked)
                {
                    for (int i = 0; i < subscripts.Count; i++)
                    {
                        elements.Add(subscripts[i]);
                    }
                }
                if (isLaidOut)
                {
                    for (int i = 0; i < superscripts.Count; i++)
                    {
                        elements.Add(superscripts[i]);
                    }
                }
                ArrayHelper.Sort(elements);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < elements.Count; i++)
                {
                    sb.Append(((LayoutElement)elements[i]).Caption);
                }
                sb.Append(PdfNamedAction.GetText("2X9uJ3Gt4qlU+wMaJLEFbQ==", 10));
                return sb.ToString();
            }
            return base.Text;
        }
    }

    internal RectangleF LayoutBounds
    {
        get { return GetLayoutBounds(); }
    }

    internal override FontStyle Style
    {
        get
        {
            // Computed lazily, because constructors and Add reset fontStyle to Undefined after
            // changing contents.
            if (fontStyle == FontStyle.Undefined)
            {
                ParseSubscript();
            }
            return fontStyle;
        }
    }

    internal override PointF Start
    {
        get
        {
            // Main elements take precedence, then the first subscript, then the first superscript.
            // A block with none of these throws.
            if (Count != 0)
            {
                return base.Start;
            }
            if (isStacked)
            {
                return subscripts[0].Start;
            }
            if (isLaidOut)
            {
                return superscripts[0].Start;
            }
            throw new InvalidOperationException(PdfNamedAction.GetText("", 7));
        }
        set
        {
            // The offset is taken from the base start point and applied to all three sets. The
            // cached bounds are shifted by the same amount instead of being rebuilt through
            // Modify.
            PointF offset = new PointF(value.X - base.Start.X, value.Y - base.Start.Y);
            Offset(offset);
            if (isStacked)
            {
                subscripts.Offset(offset);
            }
            if (isLaidOut)
            {
                superscripts.Offset(offset);
            }
            bounds.X += offset.X;
            bounds.Y += offset.Y;
        }
    }

    internal bool IsStacked
    {
        get { return isStacked; }
    }

    internal bool IsLaidOut
    {
        get { return isLaidOut; }
    }
    #endregion
}
