/*
 * Holds one line of layout elements plus two optional side groups, head elements and tail
 * elements, and keeps a bounding rectangle that covers all three. CollectRuns tags head containers
 * as superscript and tail containers as subscript. Every way of adding content goes through Add,
 * InsertHeadElement or InsertTailElement, and each of these ends in RecalculateBounds, so the
 * cached bounds follow the contents. The font style is computed lazily by FontStyle and cleared
 * whenever content changes. The list method that takes a recognition mode sorts all runs by
 * position and merges neighbouring script runs into combined text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using PageFontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal partial class TextLine : ElementList2 {
    /// <summary>
    /// Each element goes through Add, so nested lines, lists and groups are flattened exactly as
    /// Add does it. Setting the style to Undefined makes FontStyle compute it on first use.
    /// </summary>
    internal TextLine(ElementList2 elements) {
        for (int index = 0; index < elements.eef(); index++) {
            this.Add(elements.__n5feceb66ffc86f38d952786c(index));
            this.RecalculateBounds();
        }
        currentFontStyle = PageFontStyle.Undefined;
    }
    /// <summary>
    /// Each wrapper's element is added through Add and zoc is then called on that wrapper, in that
    /// order.
    /// </summary>
    internal TextLine(ItemList items) {
        foreach (ElementWrapper element in items){
            this.Add(element.zog());
            element.zoc();
            this.RecalculateBounds();
        }
        currentFontStyle = PageFontStyle.Undefined;
    }
    /// <summary>
    /// The base constructor takes the elements, so bounds must be recalculated here to include them
    /// before Bounds is used.
    /// </summary>
    internal TextLine(System.Collections.ArrayList elements) : base(elements) {
        this.RecalculateBounds();
        currentFontStyle = PageFontStyle.Undefined;
    }
    internal TextLine(ContainerElement container) : base((LayoutElement)container) {
        this.RecalculateBounds();
        currentFontStyle = PageFontStyle.Undefined;
    }
    /// <summary>
    /// Passes the target to the base edg call and then to the head and tail lists. Each group's
    /// bounds go to DrawingHelper.abgl with its own constant: abgf for the whole line, abgg for
    /// tail and abgh for head.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(SizedElement target) {
        base.edg(target);
        DrawingHelper.abgl(target, this.Bounds(), DrawingHelper.abgf);
        if (this.hasTailItems) {
            this.tailElements.__n5feceb66ffc86f38d952786c(target);
            DrawingHelper.abgl(target, this.tailElements.Bounds(), DrawingHelper.abgg);
        }
        if (this.hasHeadItems) {
            this.headElements.__n5feceb66ffc86f38d952786c(target);
            DrawingHelper.abgl(target, this.headElements.Bounds(), DrawingHelper.abgh);
        }
    }
    /// <summary>
    /// Returns false and changes nothing for an unsupported type. On success the bounds are
    /// recomputed and the cached font style is cleared.
    /// </summary>
    internal override bool Add(LayoutElement element) {
        bool flag = true;
        TextLine line = element as TextLine;
        if (element is ContainerElement || element is TextElement) {
            base.Add(element);
        } else if (line != null) {
            for (int index = 0; index < line.eef(); ++index) {
                this.Add(((ElementList2)line).__n5feceb66ffc86f38d952786c(index));
            }
            if (line.hasTailItems) {
                for (int index = 0; index < line.tailElements.eef(); ++index) {
                    this.InsertTailElement(line.tailElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (line.hasHeadItems) {
                for (int index = 0; index < line.headElements.eef(); ++index) {
                    this.InsertHeadElement(line.headElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
        } else if (element is ElementList2) {
            IEnumerator enumerator = ((ElementList2)element).GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
                    this.Add(wrapper.zog());
                }
            }
            finally {
                if (enumerator is IDisposable disposable)
                    disposable.Dispose();
            }
        } else if (element is ElementGroup) {
            IEnumerator enumerator = ((ElementGroup)element).GetEnumerator();
            try {
                while (enumerator.MoveNext()) {
                    ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
                    this.Add(wrapper.zog());
                }
            }
            finally {
                if (enumerator is IDisposable disposable)
                    disposable.Dispose();
            }
        } else {
            flag = false;
        }
        if (flag) {
            this.RecalculateBounds();
            this.currentFontStyle = PageFontStyle.Undefined;
        }
        return flag;
    }
    /// <summary>
    /// Lazily creates the head list. A TextLine is flattened so that its main, tail and head
    /// elements all land in this line's head group. Anything other than a container or a TextLine
    /// throws.
    /// </summary>
    internal void InsertHeadElement(LayoutElement element) {
        this.hasHeadItems = true;
        if (this.headElements == null) {
            this.headElements = new ElementList2();
        }
        if (element is ContainerElement) {
            this.headElements.Add(element);
        } else {
            if (!(element is TextLine)) {
                throw new InvalidOperationException("PdfFontImperator_MustBeAll");
            }
            TextLine line = (TextLine)element;
            for (int index = 0; index < line.eef(); ++index) {
                this.headElements.Add(((ElementList2)line).__n5feceb66ffc86f38d952786c(index));
            }
            if (line.hasTailItems) {
                for (int index = 0; index < line.tailElements.eef(); ++index) {
                    this.headElements.Add(line.tailElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (line.hasHeadItems) {
                for (int index = 0; index < line.headElements.eef(); ++index) {
                    this.headElements.Add(line.headElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Mirrors InsertHeadElement for the tail group. A flattened TextLine's main, head and tail
    /// elements all become tail elements here.
    /// </summary>
    internal void InsertTailElement(LayoutElement element) {
        this.hasTailItems = true;
        if (this.tailElements == null) {
            this.tailElements = new ElementList2();
        }
        if (element is ContainerElement) {
            this.tailElements.Add(element);
        } else {
            if (!(element is TextLine)) {
                throw new InvalidOperationException("PdfFontImperator_MustBeAll");
            }
            TextLine line = (TextLine)element;
            for (int index = 0; index < line.eef(); ++index) {
                this.tailElements.Add(((ElementList2)line).__n5feceb66ffc86f38d952786c(index));
            }
            if (line.hasTailItems) {
                for (int index = 0; index < line.tailElements.eef(); ++index) {
                    this.tailElements.Add(line.tailElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
            if (line.hasHeadItems) {
                for (int index = 0; index < line.headElements.eef(); ++index) {
                    this.tailElements.Add(line.headElements.__n5feceb66ffc86f38d952786c(index));
                }
            }
        }
        this.RecalculateBounds();
    }

    /// <summary>
    /// Starts from the rectangle of the main elements and widens it. Head elements can only raise
    /// the top and widen left or right. Tail elements can only lower the bottom and widen left or
    /// right. For example, bounds X=10 Y=20 W=100 H=12 with a head element whose top is 15 and left
    /// is 5 become Y=15 H=17, then X=5 W=105.
    /// </summary>
    private void RecalculateBounds() {
        base.__neb1e33e8a81b697b75855af6();
        this.bounds = this.edd.pry();
        if (this.hasHeadItems) {
            for (int index1 = 0; index1 < this.headElements.eef(); ++index1) {
                if (this.bounds.Top > this.headElements.__n5feceb66ffc86f38d952786c(index1).Bounds().Top) {
                    // Height grows by the same amount the top moves up, so the bottom edge stays
                    // put.
                    this.bounds.Height += this.bounds.Top - this.headElements.__n5feceb66ffc86f38d952786c(index1).Bounds().Top;
                    this.bounds.Y = this.headElements.__n5feceb66ffc86f38d952786c(index1).Bounds().Y;
                }
                if (this.bounds.Left > this.headElements.__n5feceb66ffc86f38d952786c(index1).Bounds().Left) {
                    this.bounds.Width += this.bounds.Left - this.headElements.__n5feceb66ffc86f38d952786c(index1).Bounds().Left;
                    this.bounds.X = this.headElements.__n5feceb66ffc86f38d952786c(index1).Bounds().X;
                }
                if (this.bounds.Right < this.headElements.__n5feceb66ffc86f38d952786c(index1).Bounds().Right) {
                    this.bounds.Width += this.headElements.__n5feceb66ffc86f38d952786c(index1).Bounds().Right - this.bounds.Right;
                }
            }
        }
        if (this.hasTailItems) {
            for (int index2 = 0; index2 < this.tailElements.eef(); ++index2) {
                if (this.bounds.Bottom < this.tailElements.__n5feceb66ffc86f38d952786c(index2).Bounds().Bottom) {
                    // Only the height changes, so the top edge stays where the main and head
                    // elements put it.
                    this.bounds.Height += this.tailElements.__n5feceb66ffc86f38d952786c(index2).Bounds().Bottom - this.bounds.Bottom;
                }
                if (this.bounds.Left > this.tailElements.__n5feceb66ffc86f38d952786c(index2).Bounds().Left) {
                    this.bounds.Width += this.bounds.Left - this.tailElements.__n5feceb66ffc86f38d952786c(index2).Bounds().Left;
                    this.bounds.X = this.tailElements.__n5feceb66ffc86f38d952786c(index2).Bounds().X;
                }
                if (this.bounds.Right < this.tailElements.__n5feceb66ffc86f38d952786c(index2).Bounds().Right) {
                    this.bounds.Width += this.tailElements.__n5feceb66ffc86f38d952786c(index2).Bounds().Right - this.bounds.Right;
                }
            }
        }
    }

    /// <summary>
    /// Counts characters of the main elements per style flag, not of head or tail elements, and
    /// divides by the total length. A style whose share exceeds splitThreshold (0.7) is ORed in.
    /// For example, 80 bold of 100 characters gives 0.8, which sets Bold; a 60/40 split sets none,
    /// so the result is Mixed.
    /// </summary>
    private void ComputeFontStyle() {
        float[] numArray = new float[3];
        int num1 = 0;
        int index1 = 0;
        while (index1 < this.eef()) {
            if ((base.__n5feceb66ffc86f38d952786c(index1).FontStyle() & PageFontStyle.Regular) == PageFontStyle.Regular) {
                numArray[0] += base.__n5feceb66ffc86f38d952786c(index1).Text().Length;
            }
            if ((base.__n5feceb66ffc86f38d952786c(index1).FontStyle() & PageFontStyle.Bold) == PageFontStyle.Bold) {
                numArray[1] += base.__n5feceb66ffc86f38d952786c(index1).Text().Length;
            }
            if ((base.__n5feceb66ffc86f38d952786c(index1).FontStyle() & PageFontStyle.Italic) == PageFontStyle.Italic) {
                numArray[2] += base.__n5feceb66ffc86f38d952786c(index1).Text().Length;
            }
            num1 += base.__n5feceb66ffc86f38d952786c(index1).Text().Length;
            ++index1;
        }
        // With zero total characters each share becomes 0/0, which is NaN. No comparison with NaN
        // is true, so the result falls through to Mixed.
        int index2 = 0;
        while (index2 < 3) {
            numArray[index2] /= num1;
            ++index2;
        }
        bool flag1 = false;
        for (int index3 = 0; index3 < 3; ++index3) {
            if (numArray[index3] > splitThreshold) {
                switch (index3) {
                    case 0:
                        this.currentFontStyle |= PageFontStyle.Regular;
                        flag1 = true;
                        break;
                    case 1:
                        this.currentFontStyle |= PageFontStyle.Bold;
                        flag1 = true;
                        break;
                    case 2:
                        this.currentFontStyle |= PageFontStyle.Italic;
                        flag1 = true;
                        break;
                }
            }
        }
        if (!flag1)
            this.currentFontStyle = PageFontStyle.Mixed;
    }
    /// <summary>
    /// Returns the cached rectangle from RecalculateBounds, which includes the head and tail
    /// groups.
    /// </summary>
    internal override RectangleF Bounds() {
        return this.bounds;
    }
    /// <summary>
    /// Walks the position-sorted runs and builds a result list of script runs and text elements. A
    /// script run that run.hpw(current) accepts is merged: its predecessor's text and gap text pile
    /// up in the builder until a run is rejected. The builder then goes to the last run of the
    /// chain, that run's count is raised by the gap characters via hpy, and it is emitted.
    /// </summary>
    internal ArrayList __n5feceb66ffc86f38d952786c(
        bool runFlag,
        RecognitionMode mode,
        float leading,
        float spacing)
    {
        ArrayList result = new ArrayList();
        // An edt() line yields an empty list without building any runs.
        if (this.edt())
            return result;
        ArrayList runs = this.CollectRuns(runFlag);
        StringBuilder stringBuilder1 = new StringBuilder(this.eef());
        ScriptRun current = null;
        ScriptRun previous = null;
        int length = 0;
        float offset = 0.0f;
        int index1 = 0;
        while (index1 < runs.Count) {
            ScriptRun run = runs[index1] as ScriptRun;
            if (run != null) {
                // Only the first run gets leading text, computed from leading and spacing; offset
                // carries state across all later gap calls.
                if (index1 == 0) {
                    string prefix = run.hpw(leading, spacing, ref offset);
                    if (prefix.Length > 0)
                        run.hpw(string.Concat(prefix, run.hpz()));
                }
                if (current != null) {
                    stringBuilder1.Append(current.hpz());
                    // The gap is measured from current's hqb plus its hqi width. It is appended
                    // before the merge test, so even a flushed run keeps the gap that follows it.
                    string gapText = run.hpw(current.hqb() + current.hqi().Width, spacing, ref offset);
                    length += gapText.Length;
                    if (gapText.Length > 0)
                        stringBuilder1.Append(gapText);
                    if (!run.hpw((object)current)) {
                        current.hpw(stringBuilder1.ToString());
                        current.hpw(current.hpy() + length);
                        stringBuilder1.Length = 0;
                        length = 0;
                        if (current.hqc() != SuperscriptStateEnum.Regular)
                            current.hpw(run.hpx());
                        result.Add(current);
                    }
                }
            } else {
                // A plain text element ends any pending run and is emitted as is. Both current and
                // previous are cleared, so no merge reaches across it.
                TextElement textElement = runs[index1] as TextElement;
                if (textElement != null) {
                    if (current != null) {
                        stringBuilder1.Append(current.hpz());
                        if (mode == RecognitionMode.AutoDetect) {
                            StringBuilder stringBuilder2 = new StringBuilder();
                            // The distance is divided by current's hqj unit and rounded so that a
                            // fraction above 0.6 counts as one more space. For example, 25/10 =
                            // 2.5 gives two spaces, 27/10 = 2.7 gives three, and 5/10 = 0.5 gives
                            // none.
                            float distance = textElement.Bounds().Right - current.hqg().Right;
                            float unit = current.hqj();
                            double num3 = distance / unit;
                            if (num3 > 0.6000000238418579) {
                                int num4 = (int)Math.Floor(num3);
                                int num5 = num3 - num4 > 0.6000000238418579 ? num4 + 1 : num4;
                                for (int num6 = 0; num6 < num5; ++num6) {
                                    stringBuilder2.Append(' ');
                                }
                            }
                            stringBuilder1.Append(stringBuilder2.ToString());
                        }
                        current.hpw(stringBuilder1.ToString());
                        current.hpw(current.hpy() + length);
                        if (current.hqc() != SuperscriptStateEnum.Regular)
                            current.hpw(run.hpx());
                        result.Add(current);
                    }
                    previous = null;
                    current = null;
                    result.Add(textElement);
                    stringBuilder1.Length = 0;
                    length = 0;
                }
            }
            if (current != null)
                previous = current;
            current = run;
            ++index1;
        }

        // Flushes the last run. If runs were still being merged, the builder holds the earlier
        // texts without current's own, so the gap from previous and current's text are appended.
        // An empty gap still adds one to the length.
        if (current != null) {
            if (stringBuilder1.Length != 0 && previous != null) {
                string tailText = previous.hpw(current.hqb() + current.hqi().Width, spacing, ref offset);
                if (tailText == "")
                    ++length;
                current.hpw(current.hpy() + length);
                current.hpw(string.Concat(stringBuilder1.ToString(), tailText, current.hpz()));
            }
            result.Add(current);
        }
        return result;
    }
    /// <summary>
    /// Wraps head containers as superscript runs, tail containers as subscript runs and main
    /// containers as regular runs. Main text elements are kept as they are; other element types,
    /// and text elements in head or tail, are dropped.
    /// </summary>
    private ArrayList CollectRuns(bool runFlag) {
        ArrayList arrayList = new ArrayList();
        if (this.hasHeadItems) {
            foreach (ElementWrapper wrapper in this.headElements) {
                ContainerElement container = wrapper.zog() as ContainerElement;
                if (container != null)
                    arrayList.Add(new ScriptRun(container, runFlag, SuperscriptStateEnum.Superscript));
            }
        }
        if (this.hasTailItems) {
            foreach (ElementWrapper wrapper in this.tailElements) {
                ContainerElement container = wrapper.zog() as ContainerElement;
                if (container != null)
                    arrayList.Add(new ScriptRun(container, runFlag, SuperscriptStateEnum.Subscript));
            }
        }
        foreach (ElementWrapper wrapper in this) {
            ContainerElement container = wrapper.zog() as ContainerElement;
            if (container != null) {
                arrayList.Add(new ScriptRun(container, runFlag, SuperscriptStateEnum.Regular));
                continue;
            }
            TextElement textElement = wrapper.zog() as TextElement;
            if (textElement != null) {
                arrayList.Add(textElement);
            }
        }
        // Sorting with the shared positionComparer puts head, tail and main items into one
        // positional order, which the run-merging loop relies on.
        arrayList.Sort(positionComparer);
        return arrayList;
    }
    /// <summary>
    /// Returns only the tail wrappers followed by the head wrappers; main elements are not
    /// included.
    /// </summary>
    internal ItemList Items() {
        ItemList itemList = new ItemList();
        if (this.hasTailItems) {
            foreach (ElementWrapper wrapper in this.tailElements) {
                itemList.Add(wrapper);
            }
        }
        if (this.hasHeadItems) {
            foreach (ElementWrapper wrapper in this.headElements) {
                itemList.Add(wrapper);
            }
        }
        return itemList;
    }
    internal override string Text() {
        string str;

        // With side groups present, main, tail and head elements are pooled. RunNormalizer.jak is
        // run on the pooled list before the texts are concatenated, and a line feed (char 10) is
        // appended.
        if (this.hasTailItems || this.hasHeadItems) {
            ArrayList arrayList = new ArrayList();
            int index1 = 0;
            while (index1 < this.eef()) {
                arrayList.Add(base.__n5feceb66ffc86f38d952786c(index1));
                ++index1;
            }
            if (this.hasTailItems) {
                int index2 = 0;
                while (index2 < this.tailElements.eef()) {
                    arrayList.Add(this.tailElements.__n5feceb66ffc86f38d952786c(index2));
                    ++index2;
                }
            }
            if (this.hasHeadItems) {
                int index2 = 0;
                while (index2 < this.headElements.eef()) {
                    arrayList.Add(this.headElements.__n5feceb66ffc86f38d952786c(index2));
                    ++index2;
                }
            }
            RunNormalizer.jak(arrayList);
            StringBuilder stringBuilder = new StringBuilder();
            int index3 = 0;
            while (index3 < arrayList.Count) {
                stringBuilder.Append(((LayoutElement)arrayList[index3]).Text());
                ++index3;
            }
            stringBuilder.Append(Convert.ToChar(10));

            str = stringBuilder.ToString();
        } else
            str = base.Text();
        return str;
    }
    /// <summary>
    /// Returns eed() instead of the cached bounds field, which is widened for head and tail.
    /// </summary>
    internal RectangleF LayoutBounds() {
        return this.eed();
    }
    /// <summary>
    /// Undefined marks the cached style as stale; Add and every constructor reset it to that value.
    /// </summary>
    internal override PageFontStyle FontStyle() {
        if (this.currentFontStyle == PageFontStyle.Undefined) {
            this.ComputeFontStyle();
        }
        return this.currentFontStyle;
    }
    /// <summary>
    /// Prefers the main elements' start point, then the first tail element's, then the first head
    /// element's, and throws when the line has none of these.
    /// </summary>
    internal override PointF StartPoint() {
        if (eef() != 0) {
            return base.__nd4735e3a265e16eee03f5971();
        }
        if (this.hasTailItems) {
            return this.tailElements.__n5feceb66ffc86f38d952786c(0).
                __nd4735e3a265e16eee03f5971();
        }
        else if (!this.hasHeadItems)
            throw new InvalidOperationException("PdfFontImperator_MasterImperatorIsNull");

        return this.headElements.__n5feceb66ffc86f38d952786c(0).
            __nd4735e3a265e16eee03f5971();

    }
    /// <summary>
    /// Moves everything by the offset that brings the main start point onto point. For example, a
    /// start of (10,20) and a point of (15,18) shift the main, tail and head elements and the
    /// cached bounds by (5,-2).
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(PointF point) {
        PointF pointF = new PointF(
            point.X - base.__nd4735e3a265e16eee03f5971().X,
            point.Y - base.__nd4735e3a265e16eee03f5971().Y);
        this.eec(pointF);
        if (this.hasTailItems) {
            this.tailElements.eec(pointF);
        }
        if (this.hasHeadItems) {
            this.headElements.eec(pointF);
        }
        // The cached bounds are shifted by hand, without calling RecalculateBounds, so they move
        // together with the elements.
        this.bounds.X += pointF.X;
        this.bounds.Y += pointF.Y;
    }
    internal bool HasTailItems() {
        return this.hasTailItems;
    }
    internal bool HasHeadItems() {
        return this.hasHeadItems;
    }
    /// <summary>
    /// Sets the 0.7 share that ComputeFontStyle needs before a style counts as dominant, and the
    /// comparer that CollectRuns sorts by.
    /// </summary>
    static TextLine() {
        splitThreshold = 0.7f;
        positionComparer = ScriptRun.hpw();
    }
}
