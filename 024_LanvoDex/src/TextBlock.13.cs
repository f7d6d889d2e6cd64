/*
 * A text block that groups document elements into one unit and keeps separate lists of superscript
 * and subscript elements beside its main elements. Constructors and MergeElement fill the main
 * list, and AddSuperscript and AddSubscript fill the script lists. Each change recomputes a cached
 * rectangle that encloses all three lists. SplitWords sorts the main and script elements together
 * into WordRun objects and joins runs that continue one another into words, inserting spaces for
 * gaps. The font style is worked out lazily from character counts and cleared whenever elements
 * are merged.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock : ElementList
{
    /// <summary>
    /// A style wins in DetermineStyle only when more than this fraction of the block's characters
    /// carry it; it is set to 0.7 in the static constructor.
    /// </summary>
    private static readonly float styleThreshold;

    /// <summary>
    /// Sort order for the mixed list of WordRun objects and fragments built by GetWords; it is
    /// created once by WordRun.CreateComparer.
    /// </summary>
    private static readonly IComparer wordComparer;

    private ElementList subscripts;

    private ElementList superscripts;

    /// <summary>
    /// Set to true by AddSubscript just before the subscripts list is created, so when it is true
    /// the list exists.
    /// </summary>
    private bool hasSubscripts;

    private bool hasSuperscripts;

    /// <summary>
    /// Cached outer rectangle of the main elements widened by every script element; UpdateBounds
    /// rebuilds it and the Location setter shifts it.
    /// </summary>
    private RectangleF bounds;

    /// <summary>
    /// Holds FontStyle.Undefined until the Style getter asks DetermineStyle to fill it, and goes
    /// back to Undefined whenever elements are merged.
    /// </summary>
    private FontStyle style;

    internal TextBlock(ElementList A_0)
    {
        for (int i = 0; i < A_0.Count; i++)
        {
            ((IElementContainer)this).Add(A_0.GetElement(i));
            // The cached bounds are recomputed after each element is added, not once at the end.
            this.UpdateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    internal TextBlock(HolderCollection A_0)
    {
        foreach (IElementHolder holder in A_0)
        {
            ((IElementContainer)this).Add(holder.Element);
            // Each holder is detached once its element has been copied into this block.
            holder.Detach();
            this.UpdateBounds();
        }
        this.style = FontStyle.Undefined;
    }

    internal TextBlock(ArrayList A_0) : base(A_0)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    internal TextBlock(IStyledElement A_0) : base((DocumentElement)A_0)
    {
        this.UpdateBounds();
        this.style = FontStyle.Undefined;
    }

    /// <summary>
    /// Draws the main elements and a frame around the whole block, then each script list followed
    /// by a frame around that list's own bounds in its own pen.
    /// </summary>
    internal override void Render(IRenderContext A_0)
    {
        base.Render(A_0);
        RenderHelper.DrawRectangle(A_0, this.Bounds, RenderHelper.BlockPen);
        if (this.hasSuperscripts)
        {
            this.superscripts.Render(A_0);
            RenderHelper.DrawRectangle(A_0, this.superscripts.Bounds, RenderHelper.SuperscriptPen);
        }
        if (this.hasSubscripts)
        {
            this.subscripts.Render(A_0);
            RenderHelper.DrawRectangle(A_0, this.subscripts.Bounds, RenderHelper.SubscriptPen);
        }
    }

    /// <summary>
    /// A styled element or a text fragment goes to the base merge, whose result is ignored, so the
    /// method still returns true. A TextBlock gives up its main elements and passes its script
    /// elements through AddSuperscript and AddSubscript. ElementList and ElementArray contents are
    /// added one element at a time. Any other type returns false and leaves the block unchanged.
    /// </summary>
    internal override bool MergeElement(DocumentElement A_0)
    {
        bool merged = true;
        if (A_0 is IStyledElement || A_0 is TextFragment)
        {
            base.MergeElement(A_0);
        }
        else
        {
            TextBlock block = A_0 as TextBlock;
            if (block != null)
            {
                for (int i = 0; i < block.Count; i++)
                {
                    ((IElementContainer)this).Add(block.GetElement(i));
                }
                if (block.hasSuperscripts)
                {
                    for (int j = 0; j < block.superscripts.Count; j++)
                    {
                        this.AddSuperscript(block.superscripts.GetElement(j));
                    }
                }
                if (block.hasSubscripts)
                {
                    for (int k = 0; k < block.subscripts.Count; k++)
                    {
                        this.AddSubscript(block.subscripts.GetElement(k));
                    }
                }
            }
            else
            {
                ElementList list = A_0 as ElementList;
                if (list != null)
                {
                    foreach (IElementHolder holder in list)
                    {
                        ((IElementContainer)this).Add(holder.Element);
                    }
                }
                else
                {
                    ElementArray array = A_0 as ElementArray;
                    if (array != null)
                    {
                        foreach (IElementHolder holder in array)
                        {
                            ((IElementContainer)this).Add(holder.Element);
                        }
                    }
                    else
                    {
                        merged = false;
                    }
                }
            }
        }
        // After a merge the bounds are rebuilt, and the style is cleared so the next Style read
        // measures it again.
        if (merged)
        {
            this.UpdateBounds();
            this.style = FontStyle.Undefined;
        }
        return merged;
    }

    /// <summary>
    /// Adds a styled element directly. A TextBlock is flattened instead: its main, superscript and
    /// subscript elements all land in this block's subscripts list. Any other type throws
    /// InvalidOperationException.
    /// </summary>
    internal void AddSubscript(DocumentElement A_0)
    {
        this.hasSubscripts = true;
        if (this.subscripts == null)
        {
            this.subscripts = new ElementList();
        }
        if (A_0 is IStyledElement)
        {
            ((IElementContainer)this.subscripts).Add(A_0);
        }
        else
        {
            TextBlock block = A_0 as TextBlock;
            if (block == null)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 16));
            }
            for (int i = 0; i < block.Count; i++)
            {
                ((IElementContainer)this.subscripts).Add(block.GetElement(i));
            }
            if (block.hasSuperscripts)
            {
                for (int j = 0; j < block.superscripts.Count; j++)
                {
                    ((IElementContainer)this.subscripts).Add(block.superscripts.GetElement(j));
                }
            }
            if (block.hasSubscripts)
            {
                for (int k = 0; k < block.subscripts.Count; k++)
                {
                    ((IElementContainer)this.subscripts).Add(block.subscripts.GetElement(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Works like AddSubscript but fills the superscripts list, so all three lists of a TextBlock
    /// argument become superscripts of this block.
    /// </summary>
    internal void AddSuperscript(DocumentElement A_0)
    {
        this.hasSuperscripts = true;
        if (this.superscripts == null)
        {
            this.superscripts = new ElementList();
        }
        if (A_0 is IStyledElement)
        {
            ((IElementContainer)this.superscripts).Add(A_0);
        }
        else
        {
            TextBlock block = A_0 as TextBlock;
            if (block == null)
            {
                throw new InvalidOperationException(PdfNamedAction.b("", 11));
            }
            for (int i = 0; i < block.Count; i++)
            {
                ((IElementContainer)this.superscripts).Add(block.GetElement(i));
            }
            if (block.hasSuperscripts)
            {
                for (int j = 0; j < block.superscripts.Count; j++)
                {
                    ((IElementContainer)this.superscripts).Add(block.superscripts.GetElement(j));
                }
            }
            if (block.hasSubscripts)
            {
                for (int k = 0; k < block.subscripts.Count; k++)
                {
                    ((IElementContainer)this.superscripts).Add(block.subscripts.GetElement(k));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Refreshes the base layout and starts from a fresh rectangle. Subscripts can move the top and
    /// the left edge and widen the right edge, and superscripts can push the bottom and widen both
    /// sides. For example, with X=10 and Width=50 (Right 60), a script spanning 5 to 70 first gives
    /// X=5 and Width=55, then Width=65, so the block now runs from 5 to 70.
    /// </summary>
    private void UpdateBounds()
    {
        base.RefreshLayout();
        this.bounds = RectangleFactory.Create();
        if (this.hasSubscripts)
        {
            for (int i = 0; i < this.subscripts.Count; i++)
            {
                // Moving Y to the script's top while adding the difference to Height keeps the
                // bottom edge where it was.
                if (this.bounds.Top > this.subscripts.GetElement(i).Bounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - this.subscripts.GetElement(i).Bounds.Top;
                    this.bounds.Y = this.subscripts.GetElement(i).Bounds.Y;
                }
                if (this.bounds.Left > this.subscripts.GetElement(i).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.subscripts.GetElement(i).Bounds.Left;
                    this.bounds.X = this.subscripts.GetElement(i).Bounds.X;
                }
                if (this.bounds.Right < this.subscripts.GetElement(i).Bounds.Right)
                {
                    this.bounds.Width += this.subscripts.GetElement(i).Bounds.Right - this.bounds.Right;
                }
            }
        }
        if (this.hasSuperscripts)
        {
            for (int j = 0; j < this.superscripts.Count; j++)
            {
                if (this.bounds.Bottom < this.superscripts.GetElement(j).Bounds.Bottom)
                {
                    this.bounds.Height += this.superscripts.GetElement(j).Bounds.Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.superscripts.GetElement(j).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.superscripts.GetElement(j).Bounds.Left;
                    this.bounds.X = this.superscripts.GetElement(j).Bounds.X;
                }
                if (this.bounds.Right < this.superscripts.GetElement(j).Bounds.Right)
                {
                    this.bounds.Width += this.superscripts.GetElement(j).Bounds.Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters per style flag, so one element can count for several flags. Each count is
    /// divided by the total length, and every flag whose share is above styleThreshold is OR'd into
    /// style. For example, 8 regular and 2 bold characters out of 10 give 0.8 and 0.2, so only
    /// Regular is set. With 6 and 4 neither share passes, and the style becomes Mixed.
    /// </summary>
    private void DetermineStyle()
    {
        float[] array = new float[3];
        int totalLength = 0;
        for (int i = 0; i < this.Count; i++)
        {
            DocumentElement element = base.GetElement(i);
            if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
            {
                array[0] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
            {
                array[1] += element.Text.Length;
            }
            if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
            {
                array[2] += element.Text.Length;
            }
            totalLength += element.Text.Length;
        }
        for (int k = 0; k < 3; k++)
        {
            array[k] /= totalLength;
        }
        bool found = false;
        for (int l = 0; l < 3; l++)
        {
            if (array[l] > styleThreshold)
            {
                switch (l)
                {
                    case 0:
                        this.style |= FontStyle.Regular;
                        found = true;
                        break;
                    case 1:
                        this.style |= FontStyle.Bold;
                        found = true;
                        break;
                    case 2:
                        this.style |= FontStyle.Italic;
                        found = true;
                        break;
                }
            }
        }
        if (!found)
        {
            this.style = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    /// <summary>
    /// Returns an empty list for an empty block. Otherwise it walks the sorted runs and collects
    /// words by adding the current run's text, plus any spacing, to a builder. When the next run
    /// does not continue the current one, the builder becomes the current run's content and that
    /// run is output. A TextFragment ends the current word and is passed through as it is.
    /// </summary>
    internal ArrayList SplitWords(bool A_0, RecognitionMode A_1, float A_2, float A_3)
    {
        ArrayList arrayList = new ArrayList();
        if (this.IsEmpty())
        {
            return arrayList;
        }
        ArrayList words = this.GetWords(A_0);
        StringBuilder stringBuilder = new StringBuilder(this.Count);
        WordRun current = null;
        WordRun previous = null;
        int spaceCount = 0;
        float position = 0f;
        for (int i = 0; i < words.Count; i++)
        {
            WordRun word = words[i] as WordRun;
            if (word != null)
            {
                if (i == 0)
                {
                    // Only the first run gets leading spacing, measured from A_2, put in front of
                    // its content.
                    string leading = word.GetSpacing(A_2, A_3, ref position);
                    if (leading.Length > 0)
                    {
                        word.Content = leading + word.Content;
                    }
                }
                if (current != null)
                {
                    stringBuilder.Append(current.Content);
                    // The gap is measured from the right edge of the previous run (X plus width)
                    // to this run, and its spaces are added to the pending count.
                    string spacing = word.GetSpacing(current.X + current.Size.Width, A_3, ref position);
                    spaceCount += spacing.Length;
                    if (spacing.Length > 0)
                    {
                        stringBuilder.Append(spacing);
                    }
                    if (!word.Continues(current))
                    {
                        current.Content = stringBuilder.ToString();
                        current.SpaceCount += spaceCount;
                        stringBuilder.Length = 0;
                        spaceCount = 0;
                        // A run that is not regular takes the baseline of the run that follows it.
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = word.Baseline;
                        }
                        arrayList.Add(current);
                    }
                }
            }
            else
            {
                TextFragment fragment = words[i] as TextFragment;
                if (fragment != null)
                {
                    if (current != null)
                    {
                        stringBuilder.Append(current.Content);
                        if (A_1 == RecognitionMode.Normal)
                        {
                            StringBuilder spaces = new StringBuilder();
                            // The gap to the fragment's right edge is measured in character widths
                            // of the current run. Whole widths count as spaces, and a fraction
                            // above 0.6 adds one more. For example, a gap of 2.7 gives 3 spaces,
                            // 3.0 gives 3, and 0.5 gives none.
                            double gap = (fragment.Bounds.Right - current.GlyphBounds.Right) / current.CharWidth;
                            if (gap > 0.6f)
                            {
                                int whole = (int)Math.Floor(gap);
                                int count = gap - whole > 0.6f ? whole + 1 : whole;
                                for (int k = 0; k < count; k++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.Content = stringBuilder.ToString();
                        current.SpaceCount += spaceCount;
                        if (current.SuperscriptState != SuperscriptStateEnum.Regular)
                        {
                            current.Baseline = word.Baseline;
                        }
                        arrayList.Add(current);
                    }
                    previous = null;
                    current = null;
                    arrayList.Add(fragment);
                    stringBuilder.Length = 0;
                    spaceCount = 0;
                }
            }
            // previous keeps the run before the new current one, for the final join after the
            // loop.
            if (current != null)
            {
                previous = current;
            }
            current = word;
        }
        if (current == null)
        {
            return arrayList;
        }
        // Text still left in the builder belongs to the last word, so it is placed in front of the
        // last run's content with the computed spacing between them.
        if (stringBuilder.Length != 0 && previous != null)
        {
            string spacing = previous.GetSpacing(current.X + current.Size.Width, A_3, ref position);
            // When the spacing equals the string from PdfNamedAction.b, the space count grows by
            // one.
            if (spacing == PdfNamedAction.b("", 5))
            {
                spaceCount++;
            }
            current.SpaceCount += spaceCount;
            current.Content = string.Concat(stringBuilder.ToString(), spacing, current.Content);
        }
        arrayList.Add(current);
        return arrayList;
    }

    /// <summary>
    /// Wraps each styled element of the two script lists and of the main list in a WordRun, each
    /// tagged with its own SuperscriptStateEnum value. Fragments from the main list are added
    /// unchanged, and the combined list is sorted with wordComparer, so SplitWords sees all runs in
    /// one order.
    /// </summary>
    private ArrayList GetWords(bool A_0)
    {
        ArrayList arrayList = new ArrayList();
        if (this.hasSubscripts)
        {
            foreach (IElementHolder holder in this.subscripts)
            {
                IStyledElement styled = holder.Element as IStyledElement;
                if (styled != null)
                {
                    arrayList.Add(new WordRun(styled, A_0, SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.hasSuperscripts)
        {
            foreach (IElementHolder holder in this.superscripts)
            {
                IStyledElement styled = holder.Element as IStyledElement;
                if (styled != null)
                {
                    arrayList.Add(new WordRun(styled, A_0, SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (IElementHolder holder in this)
        {
            IStyledElement styled = holder.Element as IStyledElement;
            if (styled != null)
            {
                arrayList.Add(new WordRun(styled, A_0, SuperscriptStateEnum.Regular));
            }
            else
            {
                TextFragment fragment = holder.Element as TextFragment;
                if (fragment != null)
                {
                    arrayList.Add(fragment);
                }
            }
        }
        arrayList.Sort(wordComparer);
        return arrayList;
    }

    /// <summary>
    /// Builds a new collection of only the superscript holders followed by the subscript holders;
    /// main elements are left out.
    /// </summary>
    internal HolderCollection Children
    {
        get
        {
            HolderCollection children = new HolderCollection();
            if (this.hasSuperscripts)
            {
                foreach (IElementHolder holder in this.superscripts)
                {
                    children.Add(holder);
                }
            }
            if (this.hasSubscripts)
            {
                foreach (IElementHolder holder in this.subscripts)
                {
                    children.Add(holder);
                }
            }
            return children;
        }
    }

    /// <summary>
    /// Without scripts this is the base text. With scripts, the main and script elements are sorted
    /// together by ElementWriter.SortElements, their texts are joined, and a semicolon is added at
    /// the end.
    /// </summary>
    internal override string Text
    {
        get
        {
            if (!this.hasSuperscripts && !this.hasSubscripts)
            {
                return base.Text;
            }
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < this.Count; i++)
            {
                arrayList.Add(base.GetElement(i));
            }
            if (this.hasSuperscripts)
            {
                for (int j = 0; j < this.superscripts.Count; j++)
                {
                    arrayList.Add(this.superscripts.GetElement(j));
                }
            }
            if (this.hasSubscripts)
            {
                for (int k = 0; k < this.subscripts.Count; k++)
                {
                    arrayList.Add(this.subscripts.GetElement(k));
                }
            }
            ElementWriter.SortElements(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            for (int num = 0; num < arrayList.Count; num++)
            {
                stringBuilder.Append(((DocumentElement)arrayList[num]).Text);
            }
            stringBuilder.Append(";");
            return stringBuilder.ToString();
        }
    }

    /// <summary>
    /// Exposes the base layout rectangle, which does not include the script elements that Bounds
    /// takes in.
    /// </summary>
    internal new RectangleF LayoutBounds
    {
        get
        {
            return base.LayoutBounds;
        }
    }

    internal override FontStyle Style
    {
        get
        {
            if (this.style == FontStyle.Undefined)
            {
                this.DetermineStyle();
            }
            return this.style;
        }
    }

    /// <summary>
    /// An empty main list falls back to the first superscript and then the first subscript, and
    /// throws when there are neither.
    /// </summary>
    internal override PointF Location
    {
        get
        {
            if (this.Count != 0)
            {
                return base.Location;
            }
            if (this.hasSuperscripts)
            {
                return this.superscripts.GetElement(0).Location;
            }
            if (this.hasSubscripts)
            {
                return this.subscripts.GetElement(0).Location;
            }
            throw new InvalidOperationException(PdfNamedAction.b("ㅦစဣ႟㩦ສຣ", 7));
        }
        set
        {
            // The move is the difference between the new point and the current base location. For
            // example, going from (10,20) to (15,18) gives (5,-2), which is applied to the main
            // elements, both script lists and the cached bounds without recomputing them.
            float x = value.X;
            PointF pointF = base.Location;
            float num = x - pointF.X;
            float y = value.Y;
            PointF pointF2 = base.Location;
            PointF pointF3 = new PointF(num, y - pointF2.Y);
            this.Offset(pointF3);
            if (this.hasSuperscripts)
            {
                this.superscripts.Offset(pointF3);
            }
            if (this.hasSubscripts)
            {
                this.subscripts.Offset(pointF3);
            }
            this.bounds.X += pointF3.X;
            this.bounds.Y += pointF3.Y;
        }
    }

    internal bool HasSuperscripts
    {
        get
        {
            return this.hasSuperscripts;
        }
    }

    internal bool HasSubscripts
    {
        get
        {
            return this.hasSubscripts;
        }
    }

    static TextBlock()
    {
        styleThreshold = 0.7f;
        wordComparer = WordRun.CreateComparer();
    }
}
