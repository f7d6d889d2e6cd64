internal partial class TextBlock : sprṇ {
    /// <summary>
    /// Copies each element of source into this block one at a time, recomputing mxb after every
    /// add. mxc is then set to Undefined, so the first GetFontStyle call computes the style from
    /// the copied children.
    /// </summary>
    internal TextBlock(sprṇ source) {
        for (int index = 0; index < source.ᜍ(); index++) {
            ((sprᮁ)this).ᜀ(source.ᜀ(index));
            this.UpdateBounds();
        }
        this.mxc = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Works like the sprṇ constructor but takes a NodeList. Each wrapper's element is added, then
    /// wrapper.ᜆ() is called on that wrapper before the bounds are refreshed.
    /// </summary>
    internal TextBlock(NodeList elements) {
        foreach (ElementWrapper wrapper in elements) {
            ((sprᮁ)this).ᜀ(wrapper.ᜇ());
            wrapper.ᜆ();
            this.UpdateBounds();
        }
        this.mxc = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// The base constructor takes the items. mxb is then computed once and the style cache is
    /// cleared.
    /// </summary>
    internal TextBlock(global::System.Collections.ArrayList items)
        : base(items) {
        this.UpdateBounds();
        this.mxc = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal TextBlock(sprố text)
        : base(text) {
        this.UpdateBounds();
        this.mxc = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Runs the base render first, then passes the combined mxb rectangle to spr᪻.ᜀ with spr᪻.mip.
    /// Each side list that has been filled (mxa when mwz is set, ᜆ when mwy is set) is rendered in
    /// turn, and its own bounds go to spr᪻.ᜀ with a different spr᪻ member.
    /// </summary>
    internal override void Render(RenderContext context) {
        base.Render(context);
        spr᪻.ᜀ(context, this.GetBounds(), spr᪻.mip);

        if (this.mwz) {
            ((sprΏ)this.mxa).Render(context);
            spr᪻.ᜀ(context, this.mxa.GetBounds(), spr᪻.ᜁ);
        }

        if (this.mwy) {
            ((sprΏ)this.ᜆ).Render(context);
            spr᪻.ᜀ(context, this.ᜆ.GetBounds(), spr᪻.ᜂ);
        }
    }

    /// <summary>
    /// Adds an element by kind and returns whether anything was taken. sprố and sprἤ go straight to
    /// the base list. A TextBlock is merged: its main children join this list, its mxa entries go
    /// through CollectFontInto and its ᜆ entries go through CollectInto, so each keeps its side.
    /// sprṇ and sprḎ are unwrapped element by element. Any other kind returns false and leaves mxb
    /// and mxc untouched.
    /// </summary>
    internal override bool ᜀ(sprΏ element) {
        bool added = true;

        if (element is sprố || element is sprἤ) {
            base.ᜀ(element);
        }
        else {
            TextBlock block = element as TextBlock;
            if (block != null) {
                for (int i = 0; i < block.ᜍ(); i++) {
                    ((sprᮁ)this).ᜀ(((sprṇ)block).ᜀ(i));
                }
                if (block.mwz) {
                    for (int i = 0; i < block.mxa.ᜍ(); i++) {
                        this.CollectFontInto(block.mxa.ᜀ(i));
                    }
                }
                if (block.mwy) {
                    for (int i = 0; i < block.ᜆ.ᜍ(); i++) {
                        this.CollectInto(block.ᜆ.ᜀ(i));
                    }
                }
            }
            else {
                sprṇ list = element as sprṇ;
                if (list != null) {
                    foreach (ElementWrapper wrapper in list) {
                        ((sprᮁ)this).ᜀ(wrapper.ᜇ());
                    }
                }
                else {
                    sprḎ other = element as sprḎ;
                    if (other != null) {
                        foreach (ElementWrapper wrapper in other) {
                            ((sprᮁ)this).ᜀ(wrapper.ᜇ());
                        }
                    }
                    else {
                        added = false;
                    }
                }
            }
        }

        // Only a successful add refreshes mxb and clears mxc, so the cached style is recomputed on
        // the next GetFontStyle call.
        if (added) {
            this.UpdateBounds();
            this.mxc = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Puts an element into the ᜆ side list, creating the list on first use. A sprố is stored as
    /// is. A TextBlock is flattened one level deep: its main children and both of its side lists
    /// all land in ᜆ. Any other element type throws InvalidOperationException, after mwy has
    /// already been set to true.
    /// </summary>
    internal void CollectInto(sprΏ element) {
        this.mwy = true;
        if (this.ᜆ == null) {
            this.ᜆ = new sprṇ();
        }

        if (element is sprố) {
            ((sprᮁ)this.ᜆ).ᜀ(element);
        }
        else {
            if (!(element is TextBlock)) {
                throw new global::System.InvalidOperationException(global::LanvoDex.Actions.PdfNamedAction.b("", 15));
            }
            TextBlock block = (TextBlock)element;
            for (int i = 0; i < block.ᜍ(); i++) {
                ((sprᮁ)this.ᜆ).ᜀ(((sprṇ)block).ᜀ(i));
            }
            if (block.mwz) {
                for (int i = 0; i < block.mxa.ᜍ(); i++) {
                    ((sprᮁ)this.ᜆ).ᜀ(block.mxa.ᜀ(i));
                }
            }
            if (block.mwy) {
                for (int i = 0; i < block.ᜆ.ᜍ(); i++) {
                    ((sprᮁ)this.ᜆ).ᜀ(block.ᜆ.ᜀ(i));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirrors CollectInto for the mxa side list and the mwz flag. A sprố is stored directly, a
    /// TextBlock is flattened one level (main children, mxa and ᜆ entries all go into mxa), and
    /// anything else throws.
    /// </summary>
    internal void CollectFontInto(sprΏ element) {
        this.mwz = true;
        if (this.mxa == null) {
            this.mxa = new sprṇ();
        }

        if (element is sprố) {
            ((sprᮁ)this.mxa).ᜀ(element);
        }
        else {
            if (!(element is TextBlock)) {
                throw new global::System.InvalidOperationException(global::LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
            TextBlock block = (TextBlock)element;
            for (int i = 0; i < block.ᜍ(); i++) {
                ((sprᮁ)this.mxa).ᜀ(((sprṇ)block).ᜀ(i));
            }
            if (block.mwz) {
                for (int i = 0; i < block.mxa.ᜍ(); i++) {
                    ((sprᮁ)this.mxa).ᜀ(block.mxa.ᜀ(i));
                }
            }
            if (block.mwy) {
                for (int i = 0; i < block.ᜆ.ᜍ(); i++) {
                    ((sprᮁ)this.mxa).ᜀ(block.ᜆ.ᜀ(i));
                }
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Rebuilds mxb from the rectangle that RectangleFactory.ᜌ() returns, widening it only by
    /// side-list entries. ᜆ entries can pull the top up and push the left and right edges out, but
    /// never move the bottom. mxa entries can push the bottom down and widen left and right, but
    /// never move the top. Example: mxb with Y 10 and Height 20, plus a ᜆ entry whose Top is 4,
    /// gives Height 26 and Y 4, so Bottom stays at 30.
    /// </summary>
    private void UpdateBounds() {
        this.mxb = RectangleFactory.ᜌ();

        if (this.mwy) {
            for (int index = 0; index < this.ᜆ.ᜍ(); index++) {
                if (this.mxb.Top > this.ᜆ.ᜀ(index).GetBounds().Top) {
                    this.mxb.Height = this.mxb.Height + (this.mxb.Top - this.ᜆ.ᜀ(index).GetBounds().Top);
                    this.mxb.Y = this.ᜆ.ᜀ(index).GetBounds().Y;
                }
                // Moving X left on its own would shift Right as well, so Width first grows by the
                // same amount to keep the right edge fixed.
                if (this.mxb.Left > this.ᜆ.ᜀ(index).GetBounds().Left) {
                    this.mxb.Width = this.mxb.Width + (this.mxb.Left - this.ᜆ.ᜀ(index).GetBounds().Left);
                    this.mxb.X = this.ᜆ.ᜀ(index).GetBounds().X;
                }
                if (this.mxb.Right < this.ᜆ.ᜀ(index).GetBounds().Right) {
                    this.mxb.Width = this.mxb.Width + (this.ᜆ.ᜀ(index).GetBounds().Right - this.mxb.Right);
                }
            }
        }

        if (this.mwz) {
            for (int index = 0; index < this.mxa.ᜍ(); index++) {
                if (this.mxb.Bottom < this.mxa.ᜀ(index).GetBounds().Bottom) {
                    this.mxb.Height = this.mxb.Height + (this.mxa.ᜀ(index).GetBounds().Bottom - this.mxb.Bottom);
                }
                if (this.mxb.Left > this.mxa.ᜀ(index).GetBounds().Left) {
                    this.mxb.Width = this.mxb.Width + (this.mxb.Left - this.mxa.ᜀ(index).GetBounds().Left);
                    this.mxb.X = this.mxa.ᜀ(index).GetBounds().X;
                }
                if (this.mxb.Right < this.mxa.ᜀ(index).GetBounds().Right) {
                    this.mxb.Width = this.mxb.Width + (this.mxa.ᜀ(index).GetBounds().Right - this.mxb.Right);
                }
            }
        }
    }

    /// <summary>
    /// Measures each style by characters, not by element count. Every main child's text length is
    /// added to each of the Regular, Bold and Italic buckets whose flag it carries, and also to the
    /// total. Side-list entries are not counted.
    /// </summary>
    private void ComputeFontStyle() {
        float[] ratios = new float[3];
        int total = 0;

        for (int index = 0; index < this.ᜍ(); index++) {
            if ((base.ᜀ(index).GetFontStyle() & global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                ratios[0] = ratios[0] + base.ᜀ(index).GetText().Length;
            }
            if ((base.ᜀ(index).GetFontStyle() & global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                ratios[1] = ratios[1] + base.ᜀ(index).GetText().Length;
            }
            if ((base.ᜀ(index).GetFontStyle() & global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                ratios[2] = ratios[2] + base.ᜀ(index).GetText().Length;
            }
            total = total + base.ᜀ(index).GetText().Length;
        }

        // Turns the sums into shares of the total. With no text the total is 0, so every share
        // becomes NaN, no comparison below passes and the style ends as Mixed.
        for (int index = 0; index < 3; index++) {
            ratios[index] = ratios[index] / total;
        }

        bool found = false;
        // A style is kept only if its share exceeds ᜊ, which the static constructor sets to 0.7.
        // For example, 80 bold characters out of 100 gives 0.8 and sets Bold, while 60 out of 100
        // does not. Several flags can pass, and they are ORed together.
        for (int index = 0; index < 3; index++) {
            if (!(ratios[index] > ᜊ)) {
                continue;
            }
            switch (index) {
                case 0:
                    this.mxc = this.mxc | global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    found = true;
                    break;
                case 1:
                    this.mxc = this.mxc | global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    found = true;
                    break;
                case 2:
                    this.mxc = this.mxc | global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    found = true;
                    break;
            }
        }

        // When no style passes the threshold, the result is Mixed.
        if (!found) {
            this.mxc = global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal override global::System.Drawing.RectangleF GetBounds() {
        return this.mxb;
    }

    /// <summary>
    /// Joins the sorted segments into line items. A sprἤ element breaks the run: the pending
    /// segment is closed and added, then the element itself is added. Between text segments, gap
    /// text is inserted. If segment.ᜀ(current) returns false, the run closes with the buffered
    /// text; otherwise text keeps gathering and is merged into a later segment. extraLength counts
    /// the inserted characters by which the closed segment's ᜅ value is shifted.
    /// </summary>
    internal global::System.Collections.ArrayList SplitIntoLines(bool includeScripts, global::LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float spaceLimit) {
        global::System.Collections.ArrayList lines = new global::System.Collections.ArrayList();
        // When this.ᜡ() is true, an empty list is returned and no segments are built.
        if (this.ᜡ()) {
            return lines;
        }

        global::System.Collections.ArrayList items = this.CollectSegments(includeScripts);
        global::System.Text.StringBuilder text = new global::System.Text.StringBuilder(this.ᜍ());
        TextSegment current = null;
        TextSegment previous = null;
        int extraLength = 0;
        float position = 0f;

        for (int index = 0; index < items.Count; index++) {
            TextSegment segment = items[index] as TextSegment;
            if (segment == null) {
                sprἤ element = items[index] as sprἤ;
                if (element != null) {
                    if (current != null) {
                        text.Append(current.ᜊ());
                        // In the default RecognitionMode, the horizontal gap is divided by
                        // current.ᜆ() and turned into space characters. Nothing is added unless
                        // the ratio exceeds 0.6. Otherwise the count is the whole part, plus one
                        // when the remainder exceeds 0.6. Example: gap 25 over 10 gives 2.5, so 2
                        // spaces; 1.7 gives 2; 0.5 gives none.
                        if (mode == default(global::LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)) {
                            global::System.Text.StringBuilder padding = new global::System.Text.StringBuilder();
                            float gap = element.GetBounds().Right - current.ᜋ().Right;
                            float spaceWidth = current.ᜆ();
                            double spaces = gap / spaceWidth;
                            if (spaces > 0.6f) {
                                int whole = (int)global::System.Math.Floor(spaces);
                                int count = spaces - whole > 0.6f ? whole + 1 : whole;
                                for (int i = 0; i < count; i++) {
                                    padding.Append(' ');
                                }
                            }
                            text.Append(padding.ToString());
                        }
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + extraLength);
                        if (current.ᜃ() != global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.ᜀ(segment.ᜁ());
                        }
                        lines.Add(current);
                    }
                    // Resets all run state, so the next text segment starts a new run after the
                    // element.
                    previous = null;
                    current = null;
                    lines.Add(element);
                    text.Length = 0;
                    extraLength = 0;
                }
            }
            else {
                // Only the first item gets leading text, taken from segment.ᜀ with lineStart and
                // spaceLimit. The same position variable is passed by ref to every later gap call.
                if (index == 0) {
                    string leading = segment.ᜀ(lineStart, spaceLimit, ref position);
                    if (leading.Length > 0) {
                        segment.ᜀ(string.Concat(leading, segment.ᜊ()));
                    }
                }
                if (current != null) {
                    text.Append(current.ᜊ());
                    // Gap text is measured from current.ᜌ() plus current.ᜄ().Width. It is counted
                    // in extraLength even before the run is flushed.
                    string gapText = segment.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceLimit, ref position);
                    extraLength = extraLength + gapText.Length;
                    if (gapText.Length > 0) {
                        text.Append(gapText);
                    }
                    if (!segment.ᜀ((object)current)) {
                        current.ᜀ(text.ToString());
                        current.ᜀ(current.ᜅ() + extraLength);
                        text.Length = 0;
                        extraLength = 0;
                        if (current.ᜃ() != global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.ᜀ(segment.ᜁ());
                        }
                        lines.Add(current);
                    }
                }
            }

            // previous remembers the last non-null segment, so the tail step after the loop has a
            // segment to measure from.
            if (current != null) {
                previous = current;
            }
            current = segment;
        }

        if (current == null) {
            return lines;
        }

        // Any text still buffered is folded into the last segment in this order: the buffered
        // text, then the tail text from previous, then the segment's own text. extraLength gains
        // one more when the tail equals the string returned by PdfNamedAction.b("", 1).
        if (text.Length != 0 && previous != null) {
            string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, spaceLimit, ref position);
            if (tail == global::LanvoDex.Actions.PdfNamedAction.b("", 1)) {
                extraLength++;
            }
            current.ᜀ(current.ᜅ() + extraLength);
            current.ᜀ(string.Concat(text.ToString(), tail, current.ᜊ()));
        }
        lines.Add(current);
        return lines;
    }

    /// <summary>
    /// Wraps ᜆ entries as Superscript, mxa entries as Subscript and main sprố children as Regular
    /// TextSegments. Main sprἤ children are added unwrapped, and other kinds are dropped. The final
    /// order comes from sorting with the comparer ᜋ set in the static constructor.
    /// </summary>
    private global::System.Collections.ArrayList CollectSegments(bool includeScripts) {
        global::System.Collections.ArrayList segments = new global::System.Collections.ArrayList();

        if (this.mwy) {
            foreach (ElementWrapper wrapper in this.ᜆ) {
                sprố text = wrapper.ᜇ() as sprố;
                if (text != null) {
                    segments.Add(new TextSegment(text, includeScripts, global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }

        if (this.mwz) {
            foreach (ElementWrapper wrapper in this.mxa) {
                sprố text = wrapper.ᜇ() as sprố;
                if (text != null) {
                    segments.Add(new TextSegment(text, includeScripts, global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }

        foreach (ElementWrapper wrapper in this) {
            sprố text = wrapper.ᜇ() as sprố;
            if (text != null) {
                segments.Add(new TextSegment(text, includeScripts, global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                continue;
            }
            sprἤ other = wrapper.ᜇ() as sprἤ;
            if (other != null) {
                segments.Add(other);
            }
        }

        segments.Sort(ᜋ);
        return segments;
    }

    /// <summary>
    /// Returns only the side-list wrappers, mxa first and then ᜆ. Main children are not included.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal NodeList GetChildren() {
        NodeList children = new NodeList();

        if (this.mwz) {
            foreach (ElementWrapper wrapper in this.mxa) {
                children.ᜄ(wrapper);
            }
        }
        if (this.mwy) {
            foreach (ElementWrapper wrapper in this.ᜆ) {
                children.ᜄ(wrapper);
            }
        }

        return children;
    }

    /// <summary>
    /// When either side list is present, the main children and the side entries are merged, passed
    /// through sprỏ.ᜁ, concatenated and followed by the string returned by PdfNamedAction.b("", 1).
    /// Otherwise the base text is returned unchanged.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal override string GetText() {
        if (this.mwz || this.mwy) {
            global::System.Collections.ArrayList items = new global::System.Collections.ArrayList();
            for (int index = 0; index < this.ᜍ(); index++) {
                items.Add(base.ᜀ(index));
            }
            if (this.mwz) {
                for (int i = 0; i < this.mxa.ᜍ(); i++) {
                    items.Add(this.mxa.ᜀ(i));
                }
            }
            if (this.mwy) {
                for (int i = 0; i < this.ᜆ.ᜍ(); i++) {
                    items.Add(this.ᜆ.ᜀ(i));
                }
            }
            sprỏ.ᜁ(items);

            global::System.Text.StringBuilder builder = new global::System.Text.StringBuilder();
            for (int i = 0; i < items.Count; i++) {
                builder.Append(((sprΏ)items[i]).GetText());
            }
            builder.Append(global::LanvoDex.Actions.PdfNamedAction.b("", 1));
            global::System.String result = builder.ToString();
            return result;
        }
        return base.GetText();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal global::System.Drawing.RectangleF GetLayoutBounds() {
        return base.ᜃ();
    }

    /// <summary>
    /// The style is computed lazily: mxc stays cached until a constructor or a successful add
    /// resets it to Undefined.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal override global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle() {
        if (this.mxc == global::LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
            this.ComputeFontStyle();
        }
        return this.mxc;
    }

    /// <summary>
    /// Uses the base location when base.ᜍ() is positive, else the first mxa entry, else the first ᜆ
    /// entry. A block with none of these throws InvalidOperationException.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal override global::System.Drawing.PointF GetLocation() {
        if (base.ᜍ() > 0) {
            return base.GetLocation();
        }
        else if (this.mwz) {
            return this.mxa.ᜀ(0).GetLocation();
        }
        else if (this.mwy) {
            return this.ᜆ.ᜀ(0).GetLocation();
        }
        else {
            throw new System.InvalidOperationException(global::LanvoDex.Actions.PdfNamedAction.b("", 18));
        }
    }

    /// <summary>
    /// The offset is taken from base.GetLocation(), not from this override, and is applied to the
    /// main children, both side lists and mxb alike. Example: a base at (10, 20) moved to (15, 18)
    /// gives an offset of (5, -2). mxb is shifted in place rather than rebuilt, because every part
    /// moves by the same amount.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal override void SetLocation(global::System.Drawing.PointF location) {
        global::System.Drawing.PointF offset = new global::System.Drawing.PointF(location.X - base.GetLocation().X, location.Y - base.GetLocation().Y);
        this.ᜁ(offset);
        if (this.mwz) {
            this.mxa.ᜁ(offset);
        }
        if (this.mwy) {
            this.ᜆ.ᜁ(offset);
        }
        this.mxb.X = this.mxb.X + offset.X;
        this.mxb.Y = this.mxb.Y + offset.Y;
    }

    /// <summary>
    /// Reports mwz, which CollectFontInto sets when it fills mxa.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal bool HasSuperscripts() {
        return this.mwz;
    }

    /// <summary>
    /// Reports mwy, which CollectInto sets when it fills ᜆ.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal bool HasSubscripts() {
        return this.mwy;
    }

    /// <summary>
    /// ᜊ is the share threshold used by ComputeFontStyle, and ᜋ is the comparer used to sort
    /// segments in CollectSegments.
    /// </summary>
    static TextBlock() {
        ᜊ = 0.7f;
        ᜋ = TextSegment.ᜀ();
    }
}
