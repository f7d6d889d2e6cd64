/// <summary>
/// Groups page elements into one unit made of a main run plus optional side collections, where the
/// left side is read as superscript and the right side as subscript. Elements enter through the
/// constructors, Add, AddToLeft or AddToRight, and nested composites are flattened into these three
/// collections. After each insertion, UpdateBounds recomputes a cached rectangle that covers the
/// main elements and both sides. Style() works out the dominant font style on demand and caches it
/// until the next Add. BuildTextRuns turns the content into a position-sorted list of TextRun and
/// InlineElement objects, filling the gaps between them with generated text.
/// </summary>
internal class CompositeElement : ElementCollection {
    /// <summary>
    /// Set by the first AddToLeft call; every reader checks this flag before touching leftElements,
    /// which stays null until then.
    /// </summary>
    private bool hasLeft;
    /// <summary>
    /// Set by the first AddToRight call; guards every access to rightElements in the same way.
    /// </summary>
    private bool hasRight;
    private ElementCollection leftElements;
    private ElementCollection rightElements;
    /// <summary>
    /// Cached union rectangle, rebuilt by UpdateBounds and shifted directly by the origin setter
    /// rather than recomputed.
    /// </summary>
    private System.Drawing.RectangleF bounds;
    /// <summary>
    /// Lazily computed style; Undefined means "not yet computed", and Style() calls ComputeStyle
    /// when it sees that value.
    /// </summary>
    private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle style;
    /// <summary>
    /// Minimum share of text length that a style flag needs before ComputeStyle reports it; set to
    /// 0.7 in the static constructor.
    /// </summary>
    private static float styleThreshold;
    private static System.Collections.IComparer runComparer;

    /// <summary>
    /// Copies each element through Add, so nested composites and collections are flattened. Bounds
    /// are refreshed after every insertion.
    /// </summary>
    internal CompositeElement(ElementCollection elements) {
        for (int i0 = 0; i0 < elements.wcv(); i0++) {
            Add(elements.__n5feceb66ffc86f38d952786c(i0));
            UpdateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Adds the element held by each item and calls msq() on the item after adding it, then
    /// refreshes bounds.
    /// </summary>
    internal CompositeElement(ChildElementList elements) {
        foreach (ElementItem current in elements) {
            Add(current.msv());
            current.msq();
            UpdateBounds();
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal CompositeElement(System.Collections.ArrayList elements) : base(elements) {
        UpdateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    internal CompositeElement(TextSpan span) : base((PageElement2)span) {
        UpdateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }

    /// <summary>
    /// Renders the base content and outlines the composite's full bounds. It then renders the right
    /// side and the left side, each outlined with its own style, and only when that side exists.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(RenderContext context) {
        base.kiv(context);
        RenderHelper.aizx(context, Bounds(), RenderHelper.aizr);
        if (hasRight) {
            rightElements.__n5feceb66ffc86f38d952786c(context);
            RenderHelper.aizx(context, rightElements.Bounds(), RenderHelper.aizs);
        }
        if (hasLeft) {
            leftElements.__n5feceb66ffc86f38d952786c(context);
            RenderHelper.aizx(context, leftElements.Bounds(), RenderHelper.aizt);
        }
    }

    /// <summary>
    /// Returns true only for types it can absorb. TextSpan and InlineElement go straight into the
    /// main collection. A CompositeElement is split so its main, right and left parts keep their
    /// roles. Any other collection or sequence is unpacked item by item through recursive Add. The
    /// CompositeElement test must come before the ElementCollection test: a composite also passes
    /// the collection test, and that branch would copy only its main items and drop its side
    /// elements.
    /// </summary>
    internal override bool Add(PageElement2 element) {
        bool added = true;
        if (element is TextSpan || element is InlineElement) {
            base.Add(element);
        } else {
            CompositeElement composite = element as CompositeElement;
            if (composite != null) {
                for (int i0 = 0; i0 < composite.wcv(); i0++) {
                    Add(((ElementCollection)composite).__n5feceb66ffc86f38d952786c(i0));
                }
                if (composite.hasRight) {
                    for (int i0 = 0; i0 < composite.rightElements.wcv(); i0++) {
                        AddToRight(composite.rightElements.__n5feceb66ffc86f38d952786c(i0));
                    }
                }
                if (composite.hasLeft) {
                    for (int i0 = 0; i0 < composite.leftElements.wcv(); i0++) {
                        AddToLeft(composite.leftElements.__n5feceb66ffc86f38d952786c(i0));
                    }
                }
            } else {
                ElementCollection collection = element as ElementCollection;
                if (collection != null) {
                    foreach (ElementItem item in collection) {
                        Add(item.msv());
                    }
                } else {
                    ElementSequence sequence = element as ElementSequence;
                    if (sequence != null) {
                        foreach (ElementItem item in sequence) {
                            Add(item.msv());
                        }
                    } else {
                        // Unsupported types leave the bounds and cached style untouched.
                        added = false;
                    }
                }
            }
        }
        if (added) {
            UpdateBounds();
            // Resets the cached style because new main elements change the length shares that
            // ComputeStyle counts.
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return added;
    }

    /// <summary>
    /// Accepts only a TextSpan or a CompositeElement and throws for any other type. A composite's
    /// main, right and left elements are all placed on the left side together, so their own roles
    /// are not kept. The style cache is not reset here because ComputeStyle counts only main
    /// elements.
    /// </summary>
    internal void AddToLeft(PageElement2 element) {
        hasLeft = true;
        if (leftElements == null) {
            leftElements = new ElementCollection();
        }
        if (element is TextSpan) {
            leftElements.Add(element);
        } else {
            if (!(element is CompositeElement)) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            CompositeElement composite = (CompositeElement)element;
            for (int i0 = 0; i0 < composite.wcv(); i0++) {
                leftElements.Add(((ElementCollection)composite).__n5feceb66ffc86f38d952786c(i0));
            }
            if (composite.hasRight) {
                for (int i0 = 0; i0 < composite.rightElements.wcv(); i0++) {
                    leftElements.Add(composite.rightElements.__n5feceb66ffc86f38d952786c(i0));
                }
            }
            if (composite.hasLeft) {
                for (int i0 = 0; i0 < composite.leftElements.wcv(); i0++) {
                    leftElements.Add(composite.leftElements.__n5feceb66ffc86f38d952786c(i0));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Mirrors AddToLeft for the right side: all parts of a given composite are merged into
    /// rightElements, and any type other than TextSpan or CompositeElement throws.
    /// </summary>
    internal void AddToRight(PageElement2 element) {
        hasRight = true;
        if (rightElements == null) {
            rightElements = new ElementCollection();
        }
        if (element is TextSpan) {
            rightElements.Add(element);
        } else {
            if (!(element is CompositeElement)) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 4));
            }
            CompositeElement composite = (CompositeElement)element;
            for (int i0 = 0; i0 < composite.wcv(); i0++) {
                rightElements.Add(((ElementCollection)composite).__n5feceb66ffc86f38d952786c(i0));
            }
            if (composite.hasRight) {
                for (int i0 = 0; i0 < composite.rightElements.wcv(); i0++) {
                    rightElements.Add(composite.rightElements.__n5feceb66ffc86f38d952786c(i0));
                }
            }
            if (composite.hasLeft) {
                for (int i0 = 0; i0 < composite.leftElements.wcv(); i0++) {
                    rightElements.Add(composite.leftElements.__n5feceb66ffc86f38d952786c(i0));
                }
            }
        }
        UpdateBounds();
    }

    /// <summary>
    /// Starts from the rectangle produced by the base recomputation and kis.aopg(). Left elements
    /// may push the top upward and widen the sides, but never move the bottom. Right elements may
    /// push the bottom downward and widen the sides, but never move the top. For example, with Y=10
    /// and Height=20 (bottom 30), a left element whose top is 6 gives Height=24 and Y=6, so the
    /// bottom stays at 30.
    /// </summary>
    private void UpdateBounds() {
        base.__neb1e33e8a81b697b75855af6();
        bounds = kis.aopg();
        if (hasLeft) {
            for (int i0 = 0; i0 < leftElements.wcv(); i0++) {
                if (bounds.Top > leftElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Top) {
                    // The height grows by the same amount that Y moves up, so the bottom edge
                    // keeps its position.
                    bounds.Height += bounds.Top - leftElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Top;
                    bounds.Y = leftElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Y;
                }
                if (bounds.Left > leftElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Left) {
                    // Same pattern horizontally: the width grows as X moves left, so the right
                    // edge stays fixed.
                    bounds.Width += bounds.Left - leftElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Left;
                    bounds.X = leftElements.__n5feceb66ffc86f38d952786c(i0).Bounds().X;
                }
                if (bounds.Right < leftElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Right) {
                    bounds.Width += leftElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Right - bounds.Right;
                }
            }
        }
        if (!hasRight) {
            return;
        }
        for (int i0 = 0; i0 < rightElements.wcv(); i0++) {
            // Right elements extend only the bottom; growing Height with Y unchanged moves the
            // bottom edge down.
            if (bounds.Bottom < rightElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Bottom) {
                bounds.Height += rightElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Bottom - bounds.Bottom;
            }
            if (bounds.Left > rightElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Left) {
                bounds.Width += bounds.Left - rightElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Left;
                bounds.X = rightElements.__n5feceb66ffc86f38d952786c(i0).Bounds().X;
            }
            if (bounds.Right < rightElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Right) {
                bounds.Width += rightElements.__n5feceb66ffc86f38d952786c(i0).Bounds().Right - bounds.Right;
            }
        }
    }

    /// <summary>
    /// Measures, for each flag, the share of main-element text length whose style includes Regular,
    /// Bold or Italic. Any flag whose share exceeds styleThreshold is OR-ed into the style. For
    /// example, 10 characters with 8 bold gives a bold share of 0.8, which is above 0.7, so Bold is
    /// set. If no share passes the threshold, the result is Mixed. One span can count toward
    /// several flags.
    /// </summary>
    private void ComputeStyle() {
        float[] shares = new float[3];
        int total = 0;
        for (int i0 = 0; i0 < wcv(); i0++) {
            if ((base.__n5feceb66ffc86f38d952786c(i0).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                shares[0] += base.__n5feceb66ffc86f38d952786c(i0).Text().Length;
            }
            if ((base.__n5feceb66ffc86f38d952786c(i0).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                shares[1] += base.__n5feceb66ffc86f38d952786c(i0).Text().Length;
            }
            if ((base.__n5feceb66ffc86f38d952786c(i0).Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                shares[2] += base.__n5feceb66ffc86f38d952786c(i0).Text().Length;
            }
            total += base.__n5feceb66ffc86f38d952786c(i0).Text().Length;
        }
        for (int i0 = 0; i0 < 3; i0++) {
            shares[i0] /= total;
        }
        bool found = false;
        for (int i0 = 0; i0 < 3; i0++) {
            if (shares[i0] > styleThreshold) {
                if (i0 == 0) {
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    found = true;
                } else if (i0 == 1) {
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    found = true;
                } else if (i0 == 2) {
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    found = true;
                }
            }
        }
        if (!found) {
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }

    internal override System.Drawing.RectangleF Bounds() {
        return bounds;
    }

    /// <summary>
    /// Returns an empty list when kji() is true. Otherwise it walks the sorted runs and keeps two
    /// things: pending, the text built up for the next run to be emitted, and addedLength, the
    /// number of generated gap characters in that text. A run is emitted when an inline element
    /// follows it, or when run.piv(previous) returns false for the run after it. The text of runs
    /// that are not emitted builds up in pending and is written into the next emitted run. The
    /// carry value is passed by reference so each gap calculation can see what earlier calculations
    /// left over.
    /// </summary>
    internal System.Collections.ArrayList BuildTextRuns(bool option, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startPosition, float spacing) {
        System.Collections.ArrayList result = new System.Collections.ArrayList();
        if (kji()) {
            return result;
        }
        System.Collections.ArrayList runs = CollectRuns(option);
        System.Text.StringBuilder pending = new System.Text.StringBuilder(wcv());
        TextRun previous = null;
        TextRun earlier = null;
        int addedLength = 0;
        float carry = 0f;
        for (int index = 0; index < runs.Count; index++) {
            TextRun run = runs[index] as TextRun;
            if (run == null) {
                InlineElement inline = runs[index] as InlineElement;
                if (inline != null) {
                    // An inline element closes the current text run: the pending text and the
                    // run's own text are written into that run, and then the run and the inline
                    // element are emitted in that order.
                    if (previous != null) {
                        pending.Append(previous.piy());
                        // Only the default recognition mode adds spaces for the gap before the
                        // inline element.
                        if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode)) {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            float gapWidth = inline.Bounds().Right - previous.pjf().Right;
                            float charWidth = previous.pji();
                            // The number of spaces is estimated from how many character widths fit
                            // in the gap, rounding up only when the fractional part is above 0.6.
                            // Examples: a ratio of 2.5 gives 2 spaces, 2.7 gives 3, 0.7 gives 1,
                            // and 0.5 gives none.
                            double ratio = gapWidth / charWidth;
                            if (ratio > 0.6000000238418579) {
                                int whole = (int)System.Math.Floor(ratio);
                                int count = ratio - whole > 0.6000000238418579 ? whole + 1 : whole;
                                for (int k = 0; k < count; k++) {
                                    spaces.Append(' ');
                                }
                            }
                            pending.Append(spaces.ToString());
                        }
                        previous.piv(pending.ToString());
                        // Adds the count of generated gap characters to the run's pix() value.
                        previous.piv(previous.pix() + addedLength);
                        if (previous.pjb() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            previous.piv(run.piw());
                        }
                        result.Add(previous);
                    }
                    // Clearing both run references and the pending buffer starts the next text run
                    // from scratch after the inline element.
                    earlier = null;
                    previous = null;
                    result.Add(inline);
                    pending.Length = 0;
                    addedLength = 0;
                }
            } else {
                // Only the first sorted entry gets leading text, computed from startPosition and
                // then placed before its own text.
                if (index == 0) {
                    string leading = run.piv(startPosition, spacing, ref carry);
                    if (leading.Length > 0) {
                        run.piv(string.Concat(leading, run.piy()));
                    }
                }
                if (previous != null) {
                    pending.Append(previous.piy());
                    // The gap is measured from the previous run's pja() plus its pjh() width,
                    // which is where that run ends; addedLength records how many characters the
                    // gap adds.
                    string gap = run.piv(previous.pja() + previous.pjh().Width, spacing, ref carry);
                    addedLength += gap.Length;
                    if (gap.Length > 0) {
                        pending.Append(gap);
                    }
                    // When this call returns false, the previous run is finished and emitted.
                    // Otherwise its text stays in pending and is carried forward to a later run.
                    if (!run.piv(previous)) {
                        previous.piv(pending.ToString());
                        previous.piv(previous.pix() + addedLength);
                        pending.Length = 0;
                        addedLength = 0;
                        if (previous.pjb() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            previous.piv(run.piw());
                        }
                        result.Add(previous);
                    }
                }
            }
            if (previous != null) {
                earlier = previous;
            }
            previous = run;
        }
        // Closes the last run. When text is still pending, the final gap is computed from the run
        // before the last one. The pending text, the gap and the last run's text are then joined
        // into the last run.
        if (previous != null) {
            if (pending.Length != 0 && earlier != null) {
                string gap = earlier.piv(previous.pja() + previous.pjh().Width, spacing, ref carry);
                if (gap == LanvoDex.Actions.PdfNamedAction.b("", 3)) {
                    addedLength++;
                }
                previous.piv(previous.pix() + addedLength);
                previous.piv(string.Concat(pending.ToString(), gap, previous.piy()));
            }
            result.Add(previous);
        }
        return result;
    }

    /// <summary>
    /// Wraps left-side spans as Superscript runs, right-side spans as Subscript runs and main spans
    /// as Regular runs, and adds main InlineElements unchanged. Other element types are skipped.
    /// The combined list is sorted with runComparer, so the original collection order does not
    /// carry into BuildTextRuns.
    /// </summary>
    private System.Collections.ArrayList CollectRuns(bool option) {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (hasLeft) {
            foreach (ElementItem item in leftElements) {
                TextSpan span = item.msv() as TextSpan;
                if (span != null) {
                    arrayList.Add(new TextRun(span, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                }
            }
        }
        if (hasRight) {
            foreach (ElementItem item in rightElements) {
                TextSpan span = item.msv() as TextSpan;
                if (span != null) {
                    arrayList.Add(new TextRun(span, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                }
            }
        }
        foreach (ElementItem item in this) {
            TextSpan span = item.msv() as TextSpan;
            if (span != null) {
                arrayList.Add(new TextRun(span, option, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
            } else {
                InlineElement inline = item.msv() as InlineElement;
                if (inline != null) {
                    arrayList.Add(inline);
                }
            }
        }
        arrayList.Sort(runComparer);
        return arrayList;
    }

    /// <summary>
    /// Returns only the side elements, right side first and then left side; main elements are not
    /// included.
    /// </summary>
    internal ChildElementList Children() {
        ChildElementList list = new ChildElementList();
        if (hasRight) {
            foreach (ElementItem current in rightElements) {
                list.Add(current);
            }
        }
        if (hasLeft) {
            foreach (ElementItem current in leftElements) {
                list.Add(current);
            }
        }
        return list;
    }

    /// <summary>
    /// Without side elements it returns the base text directly. Otherwise it passes the main, right
    /// and left elements together through ElementListUtil.adqa before joining their texts, and then
    /// appends a fixed suffix.
    /// </summary>
    internal override string Text() {
        if (!hasRight && !hasLeft) {
            return base.Text();
        }
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        for (int i0 = 0; i0 < wcv(); i0++) {
            arrayList.Add(base.__n5feceb66ffc86f38d952786c(i0));
        }
        if (hasRight) {
            for (int i0 = 0; i0 < rightElements.wcv(); i0++) {
                arrayList.Add(rightElements.__n5feceb66ffc86f38d952786c(i0));
            }
        }
        if (hasLeft) {
            for (int i0 = 0; i0 < leftElements.wcv(); i0++) {
                arrayList.Add(leftElements.__n5feceb66ffc86f38d952786c(i0));
            }
        }
        ElementListUtil.adqa(arrayList);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int i0 = 0; i0 < arrayList.Count; i0++) {
            stringBuilder.Append(((PageElement2)arrayList[i0]).Text());
        }
        stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 15));
        return stringBuilder.ToString();
    }

    internal System.Drawing.RectangleF Frame() {
        return this.wct();
    }

    /// <summary>
    /// Computed on first request and cached; Add resets the cache, so the next call recomputes it.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style() {
        if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
            ComputeStyle();
        }
        return style;
    }

    /// <summary>
    /// Takes the first main element's origin through the base class when one exists, then falls
    /// back to the first right-side element and then the first left-side element. It throws when
    /// all three collections are empty.
    /// </summary>
    internal override System.Drawing.PointF Origin() {
        if (wcv() != 0) {
            return base.__nd4735e3a265e16eee03f5971();
        }
        if (hasRight) {
            return rightElements.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        if (hasLeft) {
            return leftElements.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
        }
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
    }

    /// <summary>
    /// Moves the whole composite by the offset between the new origin and the current base origin,
    /// shifting the main elements, both sides and the cached bounds by that offset. For example,
    /// moving from (5,5) to (8,4) shifts everything by (3,-1).
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(System.Drawing.PointF value) {
        System.Drawing.PointF pointF = new System.Drawing.PointF(value.X - base.__nd4735e3a265e16eee03f5971().X, value.Y - base.__nd4735e3a265e16eee03f5971().Y);
        this.wcs(pointF);
        if (hasRight) {
            rightElements.wcs(pointF);
        }
        if (hasLeft) {
            leftElements.wcs(pointF);
        }
        bounds.X += pointF.X;
        bounds.Y += pointF.Y;
    }

    internal bool GetHasRightChildren() {
        return hasRight;
    }

    internal bool GetHasLeftChildren() {
        return hasLeft;
    }

    /// <summary>
    /// Sets up the style threshold and the comparer that CollectRuns uses to order runs.
    /// </summary>
    static CompositeElement() {
        styleThreshold = 0.7f;
        runComparer = TextRun.piv();
    }
}
