internal partial class StyledTextBlock : ElementCollection {
    /// <summary>
    /// Copies each item of A_0 into this block one at a time and recomputes the bounds after every
    /// addition. The block starts with no upper or lower items, so only the main items count toward
    /// the bounds.
    /// </summary>
    internal StyledTextBlock(ElementCollection A_0) {
        int num = 0;
        while (true) {
            if (num >= A_0.Count()) {
                break;
            }
            ((IElementContainer)this).AddElement(A_0.ItemAt(num));
            UpdateBounds();
            num++;
        }
        // Undefined marks the style as not yet computed, so the first read of Style runs
        // ComputeStyle over the items now in place. Every constructor and every accepted TryVisit
        // resets the style this way.
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    internal StyledTextBlock(ElementSequence A_0) {
        IContentEntry entry;
        System.Collections.IEnumerator enumerator = A_0.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                // Each entry of the sequence is unwrapped to its element before it is added.
                // Release is called only after AddElement has taken the element, so the entry is
                // given up once its content has been copied.
                entry = (IContentEntry)enumerator.Current;
                ((IElementContainer)this).AddElement(entry.GetElement());
                entry.Release();
                UpdateBounds();
            }
        } finally {
            // The non-generic IEnumerator may or may not be disposable, so it is disposed only
            // when the cast succeeds. The same pattern guards every enumeration in this class.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// The base collection takes the whole list at once, so the bounds are computed a single time
    /// after construction instead of once per item.
    /// </summary>
    internal StyledTextBlock(System.Collections.ArrayList A_0) : base(A_0) {
        UpdateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Wraps a single text element as the only main item of a new block.
    /// </summary>
    internal StyledTextBlock(TextElement A_0) : base((LayoutElement)A_0) {
        UpdateBounds();
        style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
    }
    /// <summary>
    /// Paints the main items through the base class and frames the block's whole bounds. Lower and
    /// upper items live in separate collections, so each set is painted and framed on its own, with
    /// its own pen.
    /// </summary>
    internal override void Paint(PaintContext A_0) {
        base.Paint(A_0);
        DrawHelper.DrawFrame(A_0, Bounds, DrawHelper.BlockPen);
        if (hasLower) {
            ((LayoutElement)lowerItems).Paint(A_0);
            DrawHelper.DrawFrame(A_0, lowerItems.Bounds, DrawHelper.LowerPen);
        }
        if (hasUpper) {
            ((LayoutElement)upperItems).Paint(A_0);
            DrawHelper.DrawFrame(A_0, upperItems.Bounds, DrawHelper.UpperPen);
        }
    }
    /// <summary>
    /// Returns true and absorbs A_0 when its type is one this block can merge, and returns false,
    /// changing nothing, for any other type.
    /// </summary>
    internal override bool TryVisit(LayoutElement A_0) {
        bool accepted = true;
        // Single text or shape elements go to the base collection unchanged.
        if (A_0 is TextElement || A_0 is ShapeElement) {
            base.TryVisit(A_0);
        } else {
            // This test must come before the ElementCollection test below. A StyledTextBlock is
            // also an ElementCollection, and the generic branch would copy only its main items and
            // lose its lower and upper items.
            StyledTextBlock block = A_0 as StyledTextBlock;
            if (block != null) {
                int num = 0;
                while (num < block.Count()) {
                    ((IElementContainer)this).AddElement(((ElementCollection)block).ItemAt(num));
                    num++;
                }
                // The other block's lower and upper items go through AddLowerElement and
                // AddUpperElement, so they keep their position relative to the main line in the
                // merged block.
                if (block.hasLower) {
                    int num2 = 0;
                    while (num2 < block.lowerItems.Count()) {
                        AddLowerElement(block.lowerItems.ItemAt(num2));
                        num2++;
                    }
                }
                if (block.hasUpper) {
                    int num3 = 0;
                    while (num3 < block.upperItems.Count()) {
                        AddUpperElement(block.upperItems.ItemAt(num3));
                        num3++;
                    }
                }
            } else {
                // Plain collections and paragraph layouts are flattened. Every entry's element
                // becomes a main item, whatever it was placed as before.
                ElementCollection collection = A_0 as ElementCollection;
                if (collection != null) {
                    System.Collections.IEnumerator enumerator = collection.GetEnumerator();
                    try {
                        while (enumerator.MoveNext()) {
                            IContentEntry entry = (IContentEntry)enumerator.Current;
                            ((IElementContainer)this).AddElement(entry.GetElement());
                        }
                    } finally {
                        System.IDisposable disposable = enumerator as System.IDisposable;
                        if (disposable != null) {
                            disposable.Dispose();
                        }
                    }
                } else {
                    ParagraphLayout paragraph = A_0 as ParagraphLayout;
                    if (paragraph != null) {
                        System.Collections.IEnumerator enumerator2 = paragraph.GetEnumerator();
                        try {
                            while (enumerator2.MoveNext()) {
                                IContentEntry entry2 = (IContentEntry)enumerator2.Current;
                                ((IElementContainer)this).AddElement(entry2.GetElement());
                            }
                        } finally {
                            System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                            if (disposable2 != null) {
                                disposable2.Dispose();
                            }
                        }
                    } else {
                        accepted = false;
                    }
                }
            }
        }
        // Bounds and style are refreshed only when something was merged, so a rejected visit
        // leaves the block as it was.
        if (accepted) {
            UpdateBounds();
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
        }
        return accepted;
    }
    /// <summary>
    /// Adds A_0 to the upper collection, creating the collection on first use. A text element goes
    /// in as is. A StyledTextBlock is flattened, so its main, lower and upper items all end up as
    /// upper items of this block. Any other type raises InvalidOperationException.
    /// </summary>
    internal void AddUpperElement(LayoutElement A_0) {
        hasUpper = true;
        if (upperItems == null) {
            upperItems = new ElementCollection();
        }
        if (A_0 is TextElement) {
            ((IElementContainer)upperItems).AddElement(A_0);
        } else {
            if (!(A_0 is StyledTextBlock)) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 14));
            }
            StyledTextBlock block = (StyledTextBlock)A_0;
            int num = 0;
            while (num < block.Count()) {
                ((IElementContainer)upperItems).AddElement(((ElementCollection)block).ItemAt(num));
                num++;
            }
            if (block.hasLower) {
                int num2 = 0;
                while (num2 < block.lowerItems.Count()) {
                    ((IElementContainer)upperItems).AddElement(block.lowerItems.ItemAt(num2));
                    num2++;
                }
            }
            if (block.hasUpper) {
                int num3 = 0;
                while (num3 < block.upperItems.Count()) {
                    ((IElementContainer)upperItems).AddElement(block.upperItems.ItemAt(num3));
                    num3++;
                }
            }
        }
        UpdateBounds();
    }
    /// <summary>
    /// Mirrors AddUpperElement for the lower collection. A StyledTextBlock passed here has its
    /// main, upper and lower items all placed among this block's lower items.
    /// </summary>
    internal void AddLowerElement(LayoutElement A_0) {
        hasLower = true;
        if (lowerItems == null) {
            lowerItems = new ElementCollection();
        }
        if (A_0 is TextElement) {
            ((IElementContainer)lowerItems).AddElement(A_0);
        } else {
            if (!(A_0 is StyledTextBlock)) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
            StyledTextBlock block = (StyledTextBlock)A_0;
            int num = 0;
            while (num < block.Count()) {
                ((IElementContainer)lowerItems).AddElement(((ElementCollection)block).ItemAt(num));
                num++;
            }
            if (block.hasLower) {
                int num2 = 0;
                while (num2 < block.lowerItems.Count()) {
                    ((IElementContainer)lowerItems).AddElement(block.lowerItems.ItemAt(num2));
                    num2++;
                }
            }
            if (block.hasUpper) {
                int num3 = 0;
                while (num3 < block.upperItems.Count()) {
                    ((IElementContainer)lowerItems).AddElement(block.upperItems.ItemAt(num3));
                    num3++;
                }
            }
        }
        UpdateBounds();
    }
    /// <summary>
    /// Recomputes the cached bounds. The base recalculation runs first, then the field starts from
    /// RectangleHelper.Empty() and grows to take in the upper and lower items.
    /// </summary>
    private void UpdateBounds() {
        base.RecalculateBounds();
        bounds = RectangleHelper.Empty();
        // Upper items can widen the box to the left or right and move its top up, but they never
        // move its bottom.
        if (hasUpper) {
            for (int i = 0; i < upperItems.Count(); i++) {
                if (bounds.Top > upperItems.ItemAt(i).Bounds.Top) {
                    ref System.Drawing.RectangleF ptr = ref bounds;
                    float height = ptr.Height;
                    // Growing the height by the gap and then moving Y up keeps the bottom edge
                    // fixed. For example, with Y = 10 and Height = 20 the bottom is 30. An upper
                    // item whose top is 4 gives Height = 26 and Y = 4, and the bottom stays at 30.
                    ptr.Height = height + (bounds.Top - upperItems.ItemAt(i).Bounds.Top);
                    bounds.Y = upperItems.ItemAt(i).Bounds.Y;
                }
                if (bounds.Left > upperItems.ItemAt(i).Bounds.Left) {
                    ref System.Drawing.RectangleF ptr3 = ref bounds;
                    float width = ptr3.Width;
                    // Same idea along X: the width grows by the gap before X moves left, so the
                    // right edge stays where it was.
                    ptr3.Width = width + (bounds.Left - upperItems.ItemAt(i).Bounds.Left);
                    bounds.X = upperItems.ItemAt(i).Bounds.X;
                }
                if (bounds.Right < upperItems.ItemAt(i).Bounds.Right) {
                    ref System.Drawing.RectangleF ptr6 = ref bounds;
                    float width4 = ptr6.Width;
                    ptr6.Width = width4 + (upperItems.ItemAt(i).Bounds.Right - bounds.Right);
                }
            }
        }
        // Lower items can move only the bottom, left and right edges. Their tops are never
        // compared, so a lower item cannot raise the top edge.
        if (!hasLower) {
            return;
        }
        for (int j = 0; j < lowerItems.Count(); j++) {
            if (bounds.Bottom < lowerItems.ItemAt(j).Bounds.Bottom) {
                ref System.Drawing.RectangleF ptr2 = ref bounds;
                float height2 = ptr2.Height;
                ptr2.Height = height2 + (lowerItems.ItemAt(j).Bounds.Bottom - bounds.Bottom);
            }
            if (bounds.Left > lowerItems.ItemAt(j).Bounds.Left) {
                ref System.Drawing.RectangleF ptr4 = ref bounds;
                float width2 = ptr4.Width;
                ptr4.Width = width2 + (bounds.Left - lowerItems.ItemAt(j).Bounds.Left);
                bounds.X = lowerItems.ItemAt(j).Bounds.X;
            }
            if (bounds.Right < lowerItems.ItemAt(j).Bounds.Right) {
                ref System.Drawing.RectangleF ptr5 = ref bounds;
                float width3 = ptr5.Width;
                ptr5.Width = width3 + (lowerItems.ItemAt(j).Bounds.Right - bounds.Right);
            }
        }
    }
    /// <summary>
    /// Adds up the text length of the main items that carry each of the Regular, Bold and Italic
    /// flags, and divides each sum by the total length of all main items. Every flag whose share is
    /// above StyleThreshold (0.7) is OR-ed into style, and Mixed is used when none passes. For
    /// example, 10 characters with 8 in bold items gives a bold share of 0.8, so Bold is set. Upper
    /// and lower items are not counted.
    /// </summary>
    private void ComputeStyle() {
        float[] array = new float[3];
        int num = 0;
        for (int num2 = 0; num2 < Count(); num2++) {
            if ((base.ItemAt(num2).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) {
                array[0] += base.ItemAt(num2).Text.Length;
            }
            if ((base.ItemAt(num2).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) {
                array[1] += base.ItemAt(num2).Text.Length;
            }
            if ((base.ItemAt(num2).Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) {
                array[2] += base.ItemAt(num2).Text.Length;
            }
            num += base.ItemAt(num2).Text.Length;
        }
        for (int i = 0; i < 3; i++) {
            // Turns each character count into a share of all main-item characters.
            array[i] /= num;
        }
        bool flag = false;
        for (int num3 = 0; num3 < 3; num3++) {
            if (!(array[num3] > StyleThreshold)) {
                continue;
            }
            switch (num3) {
                case 0:
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
                    flag = true;
                    break;
                case 1:
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
                    flag = true;
                    break;
                case 2:
                    style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
                    flag = true;
                    break;
            }
        }
        if (!flag) {
            style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
        }
    }
    internal override System.Drawing.RectangleF Bounds {
        get {
            return bounds;
        }
    }
    /// <summary>
    /// Turns the block into an ordered list of output items. Runs of neighbouring text segments are
    /// merged into one segment whose text carries padding between the pieces, and shapes are passed
    /// through in place. A_0 is handed to every TextSegment, A_1 decides whether spaces are added
    /// before shapes, and A_2 is the starting x used to pad the first segment. A_3 and num2 are
    /// passed to every GetPadding call, and num2 is carried by reference from call to call.
    /// </summary>
    internal System.Collections.ArrayList Layout(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3) {
        System.Collections.ArrayList arrayList2 = new System.Collections.ArrayList();
        if (IsEmpty()) {
            return arrayList2;
        }
        // Segments come back sorted by the TextSegment comparer, with upper, lower and main items
        // mixed together. That sort order is what makes current and segment neighbours in the loop
        // below.
        System.Collections.ArrayList arrayList = CollectSegments(A_0);
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(Count());
        TextSegment current = null;
        TextSegment previous = null;
        // num counts the padding characters added to the run being built, and the run's last
        // segment has its offset moved by that many when the run is emitted.
        int num = 0;
        float num2 = 0f;
        for (int i = 0; i < arrayList.Count; i++) {
            TextSegment segment = arrayList[i] as TextSegment;
            if (segment != null) {
                if (i == 0) {
                    // Only the first item in sort order gets leading padding, measured from A_2 to
                    // its own position.
                    string lead = segment.GetPadding(A_2, A_3, ref num2);
                    if (lead.Length > 0) {
                        segment.SetText(lead + segment.GetText());
                    }
                }
                if (current != null) {
                    stringBuilder.Append(current.GetText());
                    // Padding is measured from the right edge of the previous segment, its left
                    // plus its width, to the next segment.
                    string text = segment.GetPadding(current.GetLeft() + current.GetSize().Width, A_3, ref num2);
                    num += text.Length;
                    if (text.Length > 0) {
                        stringBuilder.Append(text);
                    }
                    // When the next segment does not continue the run, the buffered text becomes
                    // the text of current, the last segment of the run. The buffer and padding
                    // count are then cleared for the next run.
                    if (!segment.Continues((object)current)) {
                        current.SetText(stringBuilder.ToString());
                        current.SetOffset(current.GetOffset() + num);
                        stringBuilder.Length = 0;
                        num = 0;
                        // A superscript or subscript segment that closes a run takes the baseline
                        // of the segment that follows it, so it lines up with the text after it.
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.SetBaseline(segment.GetBaseline());
                        }
                        arrayList2.Add(current);
                    }
                }
            } else {
                ShapeElement shape = arrayList[i] as ShapeElement;
                if (shape != null) {
                    if (current != null) {
                        stringBuilder.Append(current.GetText());
                        // Only in the zero value of RecognitionMode does the text before a shape
                        // get trailing spaces. Their count comes from the distance between the
                        // shape's right edge and the segment's right edge, measured in the
                        // segment's character width.
                        if (A_1 == 0) {
                            System.Text.StringBuilder spaces = new System.Text.StringBuilder();
                            float distance = shape.Bounds.Right - current.GetBounds().Right;
                            double ratio = distance / current.GetCharWidth();
                            if (ratio > 0.6f) {
                                int whole = (int)System.Math.Floor(ratio);
                                // A ratio of 0.6 or less adds no spaces. Otherwise the ratio is
                                // rounded down, and one more space is added when the fraction is
                                // above 0.6. For example, 2.5 gives 2 spaces, 2.7 gives 3 and 0.5
                                // gives none.
                                int count = (ratio - whole > 0.6f) ? whole + 1 : whole;
                                for (int k = 0; k < count; k++) {
                                    spaces.Append(' ');
                                }
                            }
                            stringBuilder.Append(spaces.ToString());
                        }
                        current.SetText(stringBuilder.ToString());
                        current.SetOffset(current.GetOffset() + num);
                        if (current.GetScriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular) {
                            current.SetBaseline(segment.GetBaseline());
                        }
                        arrayList2.Add(current);
                    }
                    // A shape always ends the current run. The pending segment is emitted first,
                    // then the shape, and the next text starts a fresh run.
                    previous = null;
                    current = null;
                    arrayList2.Add(shape);
                    stringBuilder.Length = 0;
                    num = 0;
                }
            }
            if (current != null) {
                previous = current;
            }
            // For a shape, segment is null, so current becomes null and no run carries across the
            // shape.
            current = segment;
        }
        // Emits the last segment. If earlier pieces of its run are still buffered, they are put in
        // front of its text with a padding string between, and one more offset is added when that
        // padding equals a fixed string constant.
        if (current != null) {
            if (stringBuilder.Length != 0 && previous != null) {
                string text2 = previous.GetPadding(current.GetLeft() + current.GetSize().Width, A_3, ref num2);
                if (text2 == LanvoDex.Actions.PdfNamedAction.b("", 12)) {
                    num++;
                }
                current.SetOffset(current.GetOffset() + num);
                current.SetText(stringBuilder.ToString() + text2 + current.GetText());
            }
            arrayList2.Add(current);
        }
        return arrayList2;
    }
    /// <summary>
    /// Wraps upper items as Superscript segments, lower items as Subscript segments, and main text
    /// items as Regular segments. Main shapes are kept as they are, and any other element type is
    /// left out. The final sort decides the order Layout sees, not the order the items were added.
    /// </summary>
    private System.Collections.ArrayList CollectSegments(bool A_0) {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        if (hasUpper) {
            System.Collections.IEnumerator enumerator = upperItems.GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    IContentEntry entry = (IContentEntry)enumerator.Current;
                    TextElement textElement = entry.GetElement() as TextElement;
                    if (textElement != null) {
                        arrayList.Add(new TextSegment(textElement, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
                    }
                }
            } finally {
                System.IDisposable disposable = enumerator as System.IDisposable;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }
        if (hasLower) {
            System.Collections.IEnumerator enumerator2 = lowerItems.GetEnumerator();
            try {
                while (enumerator2.MoveNext()) {
                    IContentEntry entry2 = (IContentEntry)enumerator2.Current;
                    TextElement textElement2 = entry2.GetElement() as TextElement;
                    if (textElement2 != null) {
                        arrayList.Add(new TextSegment(textElement2, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
                    }
                }
            } finally {
                System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                if (disposable2 != null) {
                    disposable2.Dispose();
                }
            }
        }
        System.Collections.IEnumerator enumerator3 = GetEnumerator();
        try {
            while (enumerator3.MoveNext()) {
                IContentEntry entry3 = (IContentEntry)enumerator3.Current;
                TextElement textElement3 = entry3.GetElement() as TextElement;
                if (textElement3 != null) {
                    arrayList.Add(new TextSegment(textElement3, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
                    continue;
                }
                ShapeElement shape = entry3.GetElement() as ShapeElement;
                if (shape != null) {
                    arrayList.Add(shape);
                }
            }
        } finally {
            System.IDisposable disposable3 = enumerator3 as System.IDisposable;
            if (disposable3 != null) {
                disposable3.Dispose();
            }
        }
        arrayList.Sort(segmentComparer);
        return arrayList;
    }
    /// <summary>
    /// Returns the lower items followed by the upper items. Main items are not part of this
    /// sequence.
    /// </summary>
    internal ElementSequence Children {
        get {
            ElementSequence sequence = new ElementSequence();
            if (hasLower) {
                System.Collections.IEnumerator enumerator = lowerItems.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        IContentEntry item = (IContentEntry)enumerator.Current;
                        sequence.Add(item);
                    }
                } finally {
                    System.IDisposable disposable = enumerator as System.IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }
            }
            if (hasUpper) {
                System.Collections.IEnumerator enumerator2 = upperItems.GetEnumerator();
                try {
                    while (enumerator2.MoveNext()) {
                        IContentEntry item2 = (IContentEntry)enumerator2.Current;
                        sequence.Add(item2);
                    }
                } finally {
                    System.IDisposable disposable2 = enumerator2 as System.IDisposable;
                    if (disposable2 != null) {
                        disposable2.Dispose();
                    }
                }
            }
            return sequence;
        }
    }
    /// <summary>
    /// With no upper or lower items this is just the base text. Otherwise the main, lower and upper
    /// items are gathered into one list, sorted with ElementSorter, and their texts are joined,
    /// with a fixed suffix appended at the end.
    /// </summary>
    internal override string Text {
        get {
            string text = null;
            if (hasLower || hasUpper) {
                System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                for (int j = 0; j < Count(); j++) {
                    arrayList.Add(base.ItemAt(j));
                }
                if (hasLower) {
                    for (int k = 0; k < lowerItems.Count(); k++) {
                        arrayList.Add(lowerItems.ItemAt(k));
                    }
                }
                if (hasUpper) {
                    for (int i = 0; i < upperItems.Count(); i++) {
                        arrayList.Add(upperItems.ItemAt(i));
                    }
                }
                ElementSorter.Sort(arrayList);
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                for (int l = 0; l < arrayList.Count; l++) {
                    stringBuilder.Append(((LayoutElement)arrayList[l]).Text);
                }
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 7));
                text = stringBuilder.ToString();
            } else {
                text = base.Text;
            }
            return text;
        }
    }
    /// <summary>
    /// The style is computed lazily. Undefined means it is stale, and any change that resets it to
    /// Undefined causes a new computation on the next read.
    /// </summary>
    internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style {
        get {
            if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined) {
                ComputeStyle();
            }
            return style;
        }
    }
    /// <summary>
    /// With no main items, the origin comes from the first lower item, or failing that the first
    /// upper item. If there are no items of either kind, InvalidOperationException is raised.
    /// </summary>
    internal override System.Drawing.PointF Origin {
        get {
            if (Count() == 0) {
                if (hasLower) {
                    return lowerItems.ItemAt(0).Origin;
                }
                if (hasUpper) {
                    return upperItems.ItemAt(0).Origin;
                }
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
            return base.Origin;
        }
        set {
            // The move is worked out as the difference between the new origin and the base origin.
            // The main, lower and upper items are all shifted by that amount, and the cached
            // bounds are shifted the same way without being recomputed.
            System.Drawing.PointF pointF = default(System.Drawing.PointF);
            pointF.X = value.X - base.Origin.X;
            pointF.Y = value.Y - base.Origin.Y;
            Offset(pointF);
            if (hasLower) {
                lowerItems.Offset(pointF);
            }
            if (hasUpper) {
                upperItems.Offset(pointF);
            }
            bounds.X += pointF.X;
            bounds.Y += pointF.Y;
        }
    }
    internal bool HasLowerItems {
        get {
            return hasLower;
        }
    }
    internal bool HasUpperItems {
        get {
            return hasUpper;
        }
    }
    static StyledTextBlock() {
        // StyleThreshold is the share of characters, between 0 and 1, that a flag must exceed in
        // ComputeStyle. segmentComparer is the single comparer used to sort segments in
        // CollectSegments.
        StyleThreshold = 0.7f;
        segmentComparer = TextSegment.CreateComparer();
    }
}
