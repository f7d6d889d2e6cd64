internal partial class RichTextRun : ElementList
{
    /// <summary>
    /// Copies every element of the source list by index. The bounds are recomputed after each add,
    /// so Bounds2 is current at every step. Style2 is reset to Undefined so that the Style getter
    /// works out the style from the new contents the first time it is read.
    /// </summary>
    internal RichTextRun(ElementList source)
    {
        for (int i = 0; i < source.Count(); i++)
        {
            this.Add(source.GetElement(i));
            this.CalculateBounds();
        }
        this.Style2 = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal RichTextRun(EntryList entries)
    {
        foreach (ElementEntry current in entries)
        {
            // The element is added before its entry is released. Release is called on each entry
            // as soon as its element has been taken over.
            this.Add(current.Element);
            current.Release();
            this.CalculateBounds();
        }
        this.Style2 = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the whole list at once, so the bounds only need computing a
    /// single time here.
    /// </summary>
    internal RichTextRun(System.Collections.ArrayList elements) : base(elements)
    {
        this.CalculateBounds();
        this.Style2 = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal RichTextRun(TextSpan span) : base(span)
    {
        this.CalculateBounds();
        this.Style2 = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// MinSizeRatio is the share of characters that ComputeStyle requires before a font flag counts
    /// for the whole run. Comparer is the ordering that CollectPieces uses to sort its mixed list
    /// of pieces and shapes.
    /// </summary>
    static RichTextRun()
    {
        MinSizeRatio = 0.7f;
        Comparer = TextPiece.CreateComparer();
    }

    /// <summary>
    /// Draws the main content first, then an outline of the combined run bounds. Each subscript or
    /// superscript list is then drawn with its own outline colour. The Has flags guard these steps
    /// because the lists are created lazily by AddSubscript and AddSuperscript.
    /// </summary>
    internal override void Render(RenderTarget target)
    {
        base.Render(target);
        ElementPainter.DrawBounds(target, this.Bounds, ElementPainter.RunColor);
        if (this.HasSubscript2)
        {
            this.Subscripts.Render(target);
            ElementPainter.DrawBounds(target, this.Subscripts.Bounds, ElementPainter.SubscriptColor);
        }
        if (this.HasSuperscript2)
        {
            this.Superscripts.Render(target);
            ElementPainter.DrawBounds(target, this.Superscripts.Bounds, ElementPainter.SuperscriptColor);
        }
    }

    /// <summary>
    /// Merges a compatible element into this run and returns true if it was absorbed. A nested run
    /// keeps its structure: its main elements go into this list, and its subscripts and
    /// superscripts are re-added through AddSubscript and AddSuperscript. Plain lists and groups
    /// contribute the elements of their entries. Any other element type leaves the run untouched
    /// and returns false.
    /// </summary>
    internal override bool Contains(Element element)
    {
        bool result = true;
        // Spans and shapes are handed to the base class. In this branch result stays true.
        if (element is TextSpan || element is ShapeElement)
        {
            base.Contains(element);
        }
        else
        {
            RichTextRun run = element as RichTextRun;
            if (run != null)
            {
                for (int i = 0; i < run.Count(); i++)
                {
                    this.Add(run.GetElement(i));
                }
                if (run.HasSubscript2)
                {
                    for (int j = 0; j < run.Subscripts.Count(); j++)
                    {
                        this.AddSubscript(run.Subscripts.GetElement(j));
                    }
                }
                if (run.HasSuperscript2)
                {
                    for (int k = 0; k < run.Superscripts.Count(); k++)
                    {
                        this.AddSuperscript(run.Superscripts.GetElement(k));
                    }
                }
            }
            else
            {
                ElementList list = element as ElementList;
                if (list != null)
                {
                    foreach (ElementEntry current in list)
                    {
                        this.Add(current.Element);
                    }
                }
                else
                {
                    ElementGroup group = element as ElementGroup;
                    if (group != null)
                    {
                        foreach (ElementEntry current2 in group)
                        {
                            this.Add(current2.Element);
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
        }
        // Bounds are recomputed and the cached style is reset only when something was merged. A
        // rejected element therefore leaves both as they were.
        if (result)
        {
            this.CalculateBounds();
            this.Style2 = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return result;
    }

    /// <summary>
    /// The list is created on first use. A span is stored as it is. A nested run is flattened: its
    /// main elements, its subscripts and its superscripts all become superscripts of this run, so
    /// their own roles are lost. Any other type throws. The final CalculateBounds lets Bounds2 grow
    /// to cover the new element.
    /// </summary>
    internal void AddSuperscript(Element element)
    {
        this.HasSuperscript2 = true;
        if (this.Superscripts == null)
        {
            this.Superscripts = new ElementList();
        }
        if (element is TextSpan)
        {
            this.Superscripts.Add(element);
        }
        else
        {
            if (!(element is RichTextRun))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("솓ꭕ踗䦙핛ೝ纟뭡蕣童", 19));
            }
            RichTextRun run = (RichTextRun)element;
            for (int i = 0; i < run.Count(); i++)
            {
                this.Superscripts.Add(run.GetElement(i));
            }
            if (run.HasSubscript2)
            {
                for (int j = 0; j < run.Subscripts.Count(); j++)
                {
                    this.Superscripts.Add(run.Subscripts.GetElement(j));
                }
            }
            if (run.HasSuperscript2)
            {
                for (int k = 0; k < run.Superscripts.Count(); k++)
                {
                    this.Superscripts.Add(run.Superscripts.GetElement(k));
                }
            }
        }
        this.CalculateBounds();
    }

    /// <summary>
    /// Mirrors AddSuperscript for the subscript list. A nested run's main elements, subscripts and
    /// superscripts all end up as subscripts of this run.
    /// </summary>
    internal void AddSubscript(Element element)
    {
        this.HasSubscript2 = true;
        if (this.Subscripts == null)
        {
            this.Subscripts = new ElementList();
        }
        if (element is TextSpan)
        {
            this.Subscripts.Add(element);
        }
        else
        {
            if (!(element is RichTextRun))
            {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("솓ꭕ踗䦙핛ೝ纟뭡蕣童", 10));
            }
            RichTextRun run = (RichTextRun)element;
            for (int i = 0; i < run.Count(); i++)
            {
                this.Subscripts.Add(run.GetElement(i));
            }
            if (run.HasSubscript2)
            {
                for (int j = 0; j < run.Subscripts.Count(); j++)
                {
                    this.Subscripts.Add(run.Subscripts.GetElement(j));
                }
            }
            if (run.HasSuperscript2)
            {
                for (int k = 0; k < run.Superscripts.Count(); k++)
                {
                    this.Subscripts.Add(run.Superscripts.GetElement(k));
                }
            }
        }
        this.CalculateBounds();
    }

    /// <summary>
    /// Starts from the main list's refreshed bounds, taken through RectangleUtil.GetUnion.
    /// Superscripts may then extend only the top, left and right edges, and subscripts only the
    /// bottom, left and right edges. The in-place edits work because Bounds2 is a RectangleF field
    /// and not a property.
    /// </summary>
    private void CalculateBounds()
    {
        base.UpdateBounds();
        this.Bounds2 = RectangleUtil.GetUnion();
        if (this.HasSuperscript2)
        {
            for (int i = 0; i < this.Superscripts.Count(); i++)
            {
                System.Drawing.RectangleF bounds = this.Superscripts.GetElement(i).Bounds;
                // Height must grow before Y moves, because the growth is measured from the old
                // Top. This keeps the bottom fixed. For example, with Top 10 and Height 20 (Bottom
                // 30), a superscript at top 6 gives Height 24 and Y 6, and Bottom is still 30.
                if (this.Bounds2.Top > bounds.Top)
                {
                    this.Bounds2.Height = this.Bounds2.Height + (this.Bounds2.Top - bounds.Top);
                    this.Bounds2.Y = bounds.Y;
                }
                // As with the top edge, Width grows before X moves so that Right stays where it
                // was.
                if (this.Bounds2.Left > bounds.Left)
                {
                    this.Bounds2.Width = this.Bounds2.Width + (this.Bounds2.Left - bounds.Left);
                    this.Bounds2.X = bounds.X;
                }
                if (this.Bounds2.Right < bounds.Right)
                {
                    this.Bounds2.Width = this.Bounds2.Width + (bounds.Right - this.Bounds2.Right);
                }
            }
        }
        if (this.HasSubscript2)
        {
            for (int j = 0; j < this.Subscripts.Count(); j++)
            {
                System.Drawing.RectangleF bounds2 = this.Subscripts.GetElement(j).Bounds;
                // Only Height changes here, because Top stays put. For example, a Bottom of 30
                // against a subscript bottom of 34 adds 4 to Height.
                if (this.Bounds2.Bottom < bounds2.Bottom)
                {
                    this.Bounds2.Height = this.Bounds2.Height + (bounds2.Bottom - this.Bounds2.Bottom);
                }
                if (this.Bounds2.Left > bounds2.Left)
                {
                    this.Bounds2.Width = this.Bounds2.Width + (this.Bounds2.Left - bounds2.Left);
                    this.Bounds2.X = bounds2.X;
                }
                if (this.Bounds2.Right < bounds2.Right)
                {
                    this.Bounds2.Width = this.Bounds2.Width + (bounds2.Right - this.Bounds2.Right);
                }
            }
        }
    }

    /// <summary>
    /// Weights each font flag by the number of characters in the main elements. Subscripts and
    /// superscripts are not counted. Each element adds its text length to every flag it carries, so
    /// one element can count toward several flags.
    /// </summary>
    private void ComputeStyle()
    {
        float[] array = new float[3];
        int num = 0;
        for (int i = 0; i < this.Count(); i++)
        {
            Element element = this.GetElement(i);
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
            {
                array[0] += (float)element.Text.Length;
            }
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
            {
                array[1] += (float)element.Text.Length;
            }
            if ((element.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
            {
                array[2] += (float)element.Text.Length;
            }
            num += element.Text.Length;
        }
        // Turns the sums into fractions of all counted characters. For example, a bold "Hello" (5)
        // and a regular "ab" (2) give bold 5/7, about 0.714, and regular 2/7, about 0.286.
        for (int j = 0; j < 3; j++)
        {
            array[j] /= (float)num;
        }
        bool flag = false;
        for (int k = 0; k < 3; k++)
        {
            // Only fractions above MinSizeRatio (0.7) set a flag. In the example above only Bold
            // qualifies. When no flag qualifies, the run is marked Mixed.
            if (array[k] > MinSizeRatio)
            {
                switch (k)
                {
                    case 0:
                        this.Style2 |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                        flag = true;
                        break;
                    case 1:
                        this.Style2 |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                        flag = true;
                        break;
                    case 2:
                        this.Style2 |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                        flag = true;
                        break;
                }
            }
        }
        if (!flag)
        {
            this.Style2 = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    /// <summary>
    /// Returns the cached Bounds2, which includes the subscript and superscript areas, and not the
    /// main list's own bounds.
    /// </summary>
    internal override System.Drawing.RectangleF Bounds
    {
        get
        {
            return this.Bounds2;
        }
    }

    /// <summary>
    /// Builds one TextPiece per visual line, with shapes kept as separate items in between. Text
    /// pieces are visited in Comparer order. The text of a line, including generated gap text,
    /// accumulates in builder and is finally stored in the last piece of that line. The carry value
    /// is passed by reference to every GetGapText call, so it persists from one call to the next.
    /// </summary>
    internal System.Collections.ArrayList SplitLines(bool strictLayout, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float charWidth)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (this.IsEmpty())
        {
            return result;
        }
        System.Collections.ArrayList arrayList = this.CollectPieces(strictLayout);
        System.Text.StringBuilder builder = new System.Text.StringBuilder(this.Count());
        TextPiece current = null;
        TextPiece previous = null;
        int padding = 0;
        float carry = 0f;
        for (int i = 0; i < arrayList.Count; i++)
        {
            TextPiece piece = arrayList[i] as TextPiece;
            if (piece == null)
            {
                ShapeElement shape = arrayList[i] as ShapeElement;
                if (shape != null)
                {
                    // A shape ends the current line: the pending text is flushed into the current
                    // piece, and then that piece and the shape are added in order.
                    if (current != null)
                    {
                        builder.Append(current.Text);
                        if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Flow)
                        {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            float gap = shape.Bounds.Right - current.Bounds.Right;
                            // The gap is measured in space widths, and a fractional part above 0.6
                            // rounds up. For example, a gap of 13.5 with a space width of 5 gives
                            // 2.7 and three spaces. A gap of 12 gives 2.4 and two spaces. A ratio
                            // of 0.6 or less adds none.
                            double ratio = gap / current.SpaceWidth;
                            if (ratio > 0.6f)
                            {
                                int whole = (int)System.Math.Floor(ratio);
                                int count = ratio - whole > 0.6f ? whole + 1 : whole;
                                for (int j = 0; j < count; j++)
                                {
                                    spaces.Append(' ');
                                }
                            }
                            builder.Append(spaces.ToString());
                        }
                        current.Text = builder.ToString();
                        current.PaddingLength = current.PaddingLength + padding;
                        if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetLineInfo(piece.GetLineInfo());
                        }
                        result.Add(current);
                    }
                    // Clearing previous means the tail handling at the end only applies to text
                    // after the last shape.
                    previous = null;
                    current = null;
                    result.Add(shape);
                    builder.Length = 0;
                    padding = 0;
                }
            }
            else
            {
                // Only the first item of the run gets leading gap text, measured from lineStart.
                // This applies only when that item is a text piece.
                if (i == 0)
                {
                    string leading = piece.GetGapText(lineStart, charWidth, ref carry);
                    if (leading.Length > 0)
                    {
                        piece.Text = string.Concat(leading, piece.Text);
                    }
                }
                if (current != null)
                {
                    builder.Append(current.Text);
                    // The gap text is counted in padding, so PaddingLength records how many
                    // characters of the line were generated and not taken from the source text.
                    string gapText = piece.GetGapText(current.X + current.Size.Width, charWidth, ref carry);
                    padding += gapText.Length;
                    if (gapText.Length > 0)
                    {
                        builder.Append(gapText);
                    }
                    // When the next piece starts a new line, the accumulated text, which already
                    // includes the gap toward that piece, is flushed into current.
                    if (!piece.IsOnSameLine(current))
                    {
                        current.Text = builder.ToString();
                        current.PaddingLength = current.PaddingLength + padding;
                        builder.Length = 0;
                        padding = 0;
                        // A subscript or superscript piece that closes a line takes its line info
                        // from the piece that follows it.
                        if (current.SuperscriptState != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
                        {
                            current.SetLineInfo(piece.GetLineInfo());
                        }
                        result.Add(current);
                    }
                }
            }
            // After a shape both current and piece are null, so previous is kept and the next text
            // piece starts afresh.
            if (current != null)
            {
                previous = current;
            }
            current = piece;
        }
        // An empty piece list, or one ending with a shape, has nothing left to flush.
        if (current == null)
        {
            return result;
        }
        // When earlier text on the same line is still buffered, it is placed before the last
        // piece's own text. A gap string is measured from previous between the two.
        if (builder.Length != 0 && previous != null)
        {
            string tail = previous.GetGapText(current.X + current.Size.Width, charWidth, ref carry);
            // Padding is incremented by one when the tail equals the fixed string returned by this
            // call.
            if (tail == LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
                padding++;
            }
            current.PaddingLength = current.PaddingLength + padding;
            current.Text = string.Concat(builder.ToString(), tail, current.Text);
        }
        result.Add(current);
        return result;
    }

    /// <summary>
    /// Collects superscript spans, subscript spans and the main spans and shapes into one list.
    /// Each span is wrapped as a TextPiece tagged with its role. Only spans are taken from the
    /// subscript and superscript lists. Sorting with Comparer interleaves all of them into a single
    /// order for SplitLines.
    /// </summary>
    private System.Collections.ArrayList CollectPieces(bool strictLayout)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (this.HasSuperscript2)
        {
            foreach (ElementEntry current in this.Superscripts)
            {
                TextSpan span = current.Element as TextSpan;
                if (span != null)
                {
                    arrayList.Add(new TextPiece(span, strictLayout, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (this.HasSubscript2)
        {
            foreach (ElementEntry current2 in this.Subscripts)
            {
                TextSpan span = current2.Element as TextSpan;
                if (span != null)
                {
                    arrayList.Add(new TextPiece(span, strictLayout, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementEntry current3 in this)
        {
            TextSpan span = current3.Element as TextSpan;
            if (span != null)
            {
                arrayList.Add(new TextPiece(span, strictLayout, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            }
            else
            {
                ShapeElement shape = current3.Element as ShapeElement;
                if (shape != null)
                {
                    arrayList.Add(shape);
                }
            }
        }
        arrayList.Sort(Comparer);
        return arrayList;
    }

    /// <summary>
    /// Holds only the subscript entries followed by the superscript entries. The main elements of
    /// the run are not included.
    /// </summary>
    internal EntryList Flatten
    {
        get
        {
            EntryList result = new EntryList();
            if (this.HasSubscript2)
            {
                foreach (ElementEntry current in this.Subscripts)
                {
                    result.Add(current);
                }
            }
            if (this.HasSuperscript2)
            {
                foreach (ElementEntry current2 in this.Superscripts)
                {
                    result.Add(current2);
                }
            }
            return result;
        }
    }

    internal override string Text
    {
        get
        {
            string result;
            // With subscripts or superscripts present, all elements are put in position order with
            // ElementSorter before their texts are joined. A fixed suffix from PdfNamedAction.b is
            // then appended. Without them, the base text is returned.
            if (this.HasSubscript2 || this.HasSuperscript2)
            {
                System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                for (int i = 0; i < this.Count(); i++)
                {
                    arrayList.Add(this.GetElement(i));
                }
                if (this.HasSubscript2)
                {
                    for (int j = 0; j < this.Subscripts.Count(); j++)
                    {
                        arrayList.Add(this.Subscripts.GetElement(j));
                    }
                }
                if (this.HasSuperscript2)
                {
                    for (int k = 0; k < this.Superscripts.Count(); k++)
                    {
                        arrayList.Add(this.Superscripts.GetElement(k));
                    }
                }
                ElementSorter.SortByPosition(arrayList);
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                for (int l = 0; l < arrayList.Count; l++)
                {
                    stringBuilder.Append(((Element)arrayList[l]).Text);
                }
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("썵ꭗ述䦛핝ೕ纻뭍蔵端偉皕ᝋ才瑏补渱鿳堵", 10));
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
    /// Undefined serves as the marker for "not yet computed". The constructors and Contains set it,
    /// and the first read computes the style and caches it in Style2.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
    {
        get
        {
            if (this.Style2 == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
            {
                this.ComputeStyle();
            }
            return this.Style2;
        }
    }

    /// <summary>
    /// Falls back to the first subscript, then to the first superscript, when the main list is
    /// empty. It throws when the run has no elements at all.
    /// </summary>
    internal override System.Drawing.PointF Location
    {
        get
        {
            if (this.Count() != 0)
            {
                return base.Location;
            }
            if (this.HasSubscript2)
            {
                return this.Subscripts.GetElement(0).Location;
            }
            if (this.HasSuperscript2)
            {
                return this.Superscripts.GetElement(0).Location;
            }
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("솓ꭕ踗䦙핛ೝ", 8));
        }
        set
        {
            // Moves everything by the difference from the main list's position. For example,
            // moving from (10,20) to (15,18) gives an offset of (5,-2). The sub lists and Bounds2
            // shift by the same amount, so the cached bounds stay correct without a recompute.
            System.Drawing.PointF pointF = new System.Drawing.PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Offset(pointF);
            if (this.HasSubscript2)
            {
                this.Subscripts.Offset(pointF);
            }
            if (this.HasSuperscript2)
            {
                this.Superscripts.Offset(pointF);
            }
            this.Bounds2.X += pointF.X;
            this.Bounds2.Y += pointF.Y;
        }
    }

    /// <summary>
    /// Gives read-only access to the flag set by AddSubscript. Callers can check it before touching
    /// the lazily created subscript list.
    /// </summary>
    internal bool HasSubscript
    {
        get
        {
            return this.HasSubscript2;
        }
    }

    /// <summary>
    /// Gives read-only access to the flag set by AddSuperscript. Callers can check it before
    /// touching the lazily created superscript list.
    /// </summary>
    internal bool HasSuperscript
    {
        get
        {
            return this.HasSuperscript2;
        }
    }
}
