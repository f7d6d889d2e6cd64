/*
 * Groups positioned text and image elements into one block, which also holds two optional side
 * groups called plain and script elements, and turns them into line runs. Elements arrive through
 * the constructors, TryAppend or the two Add methods, and each of these calls UpdateBounds so the
 * cached rectangle follows the side groups. The constructors and a successful TryAppend reset the
 * cached style, so TextStyle recomputes it on its next read. BreakIntoLines collects runs from all
 * three groups and sorts them by position, then merges neighbouring runs with gap text and emits
 * images as separate entries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextBlock : ElementGroup {

    /// <summary>
    /// Share of characters a style must exceed to count as dominant in ComputeTextStyle; set to 0.7
    /// in the static constructor.
    /// </summary>
    private static readonly float StyleThreshold;
    /// <summary>
    /// Orders the mixed list of runs and images that CollectRuns builds, so BreakIntoLines can walk
    /// them in position order.
    /// </summary>
    private static readonly IComparer RunComparer;

    /// <summary>
    /// Each flag is true once its matching Add method has run; readers test the flag before
    /// touching the group, which is only created on first use.
    /// </summary>
    private bool hasPlainElements;
    private ElementGroup plainElements;
    private bool hasScriptElements;
    private ElementGroup scriptElements;
    /// <summary>
    /// Cached extent built by UpdateBounds from the side groups and returned by the Bounds
    /// override; the Location setter shifts it without recomputing.
    /// </summary>
    private RectangleF bounds;
    /// <summary>
    /// Cache for TextStyle; Undefined means it must be recomputed.
    /// </summary>
    private FontStyle textStyle;

    /// <summary>
    /// Copies each element of the source group and recomputes bounds after every add; the source
    /// group itself is not kept.
    /// </summary>
    internal TextBlock(ElementGroup source) {
       for (int index = 0; index < source.GetCount(); ++index)
        {
            this.Add(source.GetElement(index));
            this.UpdateBounds();
        }
          this.textStyle = FontStyle.Undefined;
    }

    /// <summary>
    /// Adds the content of each layout item in the collection, not the item wrapper itself.
    /// </summary>
    internal TextBlock(FlattenedCollection items) {
        foreach (LayoutItem item in items) {
            this.Add(item.GetContent());
            item.GetBounds();
            this.UpdateBounds();
        }
            this.textStyle = FontStyle.Undefined;
    }

    internal TextBlock(ArrayList elements) : base(elements) {
        this.UpdateBounds();
         this.textStyle = FontStyle.Undefined;
    }

    internal TextBlock(TextElement element) : base((FlowElement) element) {
        this.UpdateBounds();
             this.textStyle = FontStyle.Undefined;
    }

    internal override void Render(ElementVisitor visitor) {
        base.Render(visitor);
        ElementRenderer.DrawBounds(visitor, this.Bounds, ElementRenderer.BlockMarker);
        if (this.hasScriptElements) {
            ((FlowElement) this.scriptElements).Render(visitor);
            ElementRenderer.DrawBounds(visitor, this.scriptElements.Bounds, ElementRenderer.ScriptMarker);
        }
        if (!this.hasPlainElements)
            return;
        ((FlowElement) this.plainElements).Render(visitor);
        ElementRenderer.DrawBounds(visitor, this.plainElements.Bounds, ElementRenderer.PlainMarker);
    }

    /// <summary>
    /// Only text and image elements go to the base append; its result is ignored, so this path
    /// always reports success.
    /// </summary>
    internal override bool TryAppend(FlowElement element) {
        bool appended = true;
        if (element is TextElement || element is ImageFragment)
        {
            base.TryAppend(element);
        }
        else
        {
            // The TextBlock test must come before the ElementGroup test, because a TextBlock is
            // also an ElementGroup and would otherwise lose its side groups.
            TextBlock block = element as TextBlock;
            if (block != null) {
                for (int index = 0; index < block.GetCount(); ++index) {
                    this.Add(block.GetElement(index));
                }
                if (block.hasScriptElements)
                {
                    // Side groups of the merged block keep their role: its script elements stay
                    // script and its plain elements stay plain.
                    for (int index = 0; index < block.scriptElements.GetCount(); ++index) {
                        this.AddScriptElement(block.scriptElements.GetElement(index));
                    }
                }
                if (block.hasPlainElements)
                {
                    for (int index = 0; index < block.plainElements.GetCount(); ++index) {
                        this.AddPlainElement(block.plainElements.GetElement(index));
                    }
                }
            }
            else
            {
                ElementGroup group = element as ElementGroup;
                if (group != null)
                {
                    foreach (LayoutItem item in group) {
                        this.Add(item.GetContent());
                    }
                }
                else
                {
                    ChildElementList children = element as ChildElementList;
                    if (children != null)
                    {
                        foreach (LayoutItem item in children) {
                            this.Add(item.GetContent());
                        }
                    }
                    else
                    {
                        // Any other element type is refused and the block is left unchanged, with
                        // bounds and style cache untouched.
                        appended = false;
                    }
                }
            }
        }
        // After any accepted merge, bounds are rebuilt and the style cache cleared, since the main
        // element set may have changed.
        if (appended)
        {
            this.UpdateBounds();
            this.textStyle = FontStyle.Undefined;
        }
        return appended;
    }

    /// <summary>
    /// Adds to the plain group, flattening a TextBlock one level by copying its main, script and
    /// plain elements all into the plain group.
    /// </summary>
    internal void AddPlainElement(FlowElement element) {
        // The flag is set and the group created before the type check, so a rejected element still
        // leaves the plain group existing, possibly empty.
        this.hasPlainElements = true;
        if (this.plainElements == null)
            this.plainElements = new ElementGroup();

        if (element is TextElement)
        {
            this.plainElements.Add(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block == null)
                throw new InvalidOperationException(PdfNamedAction.GetString("", 17));
            for (int index = 0; index < block.GetCount(); ++index)
                this.plainElements.Add(block.GetElement(index));
            if (block.hasScriptElements) {
                for (int index = 0; index < block.scriptElements.GetCount(); ++index)
                    this.plainElements.Add(block.scriptElements.GetElement(index));
            }
            if (block.hasPlainElements) {
                for (int index = 0; index < block.plainElements.GetCount(); ++index)
                    this.plainElements.Add(block.plainElements.GetElement(index));
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Mirror of AddPlainElement for the script group: a TextBlock argument is flattened one level,
    /// with all three of its groups copied into the script group.
    /// </summary>
    internal void AddScriptElement(FlowElement element) {
        this.hasScriptElements = true;
        if (this.scriptElements == null)
            this.scriptElements = new ElementGroup();

        if (element is TextElement)
        {
            this.scriptElements.Add(element);
        }
        else
        {
            TextBlock block = element as TextBlock;
            if (block == null)
                throw new InvalidOperationException(PdfNamedAction.GetString("", 4));
            for (int index = 0; index < block.GetCount(); ++index)
                this.scriptElements.Add(block.GetElement(index));
            if (block.hasScriptElements) {
                for (int index = 0; index < block.scriptElements.GetCount(); ++index)
                    this.scriptElements.Add(block.scriptElements.GetElement(index));
            }
            if (block.hasPlainElements) {
                for (int index = 0; index < block.plainElements.GetCount(); ++index)
                    this.scriptElements.Add(block.plainElements.GetElement(index));
            }
        }
        this.UpdateBounds();
    }

    /// <summary>
    /// Grows the cached rectangle from the side groups only. Plain elements can raise the top edge
    /// and widen it left or right, while script elements can lower the bottom edge and widen it.
    /// Example: if the bounds have top 10 and height 5 and a plain element has top 8, the height
    /// becomes 7 and Y becomes 8, so the bottom stays at 15.
    /// </summary>
    private void UpdateBounds() {
        // The base group's own bounds are reset separately from the cached field built below.
        base.ResetBounds();
        this.bounds = ElementPlacer.EmptyBounds();
        if (this.hasPlainElements) {
            for (int index = 0; index < this.plainElements.GetCount(); ++index) {
                if ((double) this.bounds.Top > (double) this.plainElements.GetElement(index).Bounds.Top)
                {
                    this.bounds.Height += this.bounds.Top - this.plainElements.GetElement(index).Bounds.Top;
                    this.bounds.Y = this.plainElements.GetElement(index).Bounds.Y;
                }
                if ((double) this.bounds.Left > (double) this.plainElements.GetElement(index).Bounds.Left)
                {
                    this.bounds.Width += this.bounds.Left - this.plainElements.GetElement(index).Bounds.Left;
                    this.bounds.X = this.plainElements.GetElement(index).Bounds.X;
                }
                if ((double) this.bounds.Right < (double) this.plainElements.GetElement(index).Bounds.Right)
                    this.bounds.Width += this.plainElements.GetElement(index).Bounds.Right - this.bounds.Right;
            }
        }
        if (!this.hasScriptElements)
            return;
        for (int index = 0; index < this.scriptElements.GetCount(); ++index) {
            if ((double) this.bounds.Bottom < (double) this.scriptElements.GetElement(index).Bounds.Bottom)
                this.bounds.Height += this.scriptElements.GetElement(index).Bounds.Bottom - this.bounds.Bottom;
            if ((double) this.bounds.Left > (double) this.scriptElements.GetElement(index).Bounds.Left)
            {
                this.bounds.Width += this.bounds.Left - this.scriptElements.GetElement(index).Bounds.Left;
                this.bounds.X = this.scriptElements.GetElement(index).Bounds.X;
            }
            if ((double) this.bounds.Right < (double) this.scriptElements.GetElement(index).Bounds.Right)
                this.bounds.Width += this.scriptElements.GetElement(index).Bounds.Right - this.bounds.Right;
        }
    }

    /// <summary>
    /// Weights each style by character count over the main elements only. A style whose share
    /// exceeds StyleThreshold is OR-ed into the cache. Example: a bold element "Hello" (5
    /// characters) and a regular element "ab" (2 characters) give a bold share of 5/7, about 0.714,
    /// which is above 0.7, so the result is Bold; the regular share of 0.286 is not enough.
    /// </summary>
    private void ComputeTextStyle() {
        float[] ratios = new float[3];
        int total = 0;
        int position = 0;
        while (position < this.GetCount())
        {
            // An element can carry several flags, so its length may count toward more than one
            // ratio, and the ratios need not sum to 1.
            if ((this.GetElement(position).TextStyle & FontStyle.Regular) == FontStyle.Regular)
            {
                ratios[0] += (float) this.GetElement(position).Text.Length;
            }
            if ((this.GetElement(position).TextStyle & FontStyle.Bold) == FontStyle.Bold)
            {
                ratios[1] += (float) this.GetElement(position).Text.Length;
            }
            if ((this.GetElement(position).TextStyle & FontStyle.Italic) == FontStyle.Italic)
            {
                ratios[2] += (float) this.GetElement(position).Text.Length;
            }
            total += this.GetElement(position).Text.Length;
            ++position;
        }
        for (int index1 = 0; index1 < 3; ++index1)
        {
            // When total is zero, float division gives NaN, no comparison below succeeds, and the
            // result becomes Mixed.
            ratios[index1] /= (float) total;
        }
        bool dominant = false;
        for (int index2 = 0; index2 < 3; ++index2)
        {
            if ((double) ratios[index2] > (double) StyleThreshold)
            {
                switch (index2)
                {
                    case 0:
                        this.textStyle |= FontStyle.Regular;
                        dominant = true;
                        break;
                    case 1:
                        this.textStyle |= FontStyle.Bold;
                        dominant = true;
                        break;
                    case 2:
                        this.textStyle |= FontStyle.Italic;
                        dominant = true;
                        break;
                }
            }
        }

        // With no style above the threshold, the style is Mixed rather than a combination of the
        // minority flags.
        if (!dominant)
        {
            this.textStyle = FontStyle.Mixed;
        }
    }

    internal override RectangleF Bounds {
        get {
            return this.bounds;
        }
    }

    /// <summary>
    /// Walks the sorted runs and keeps a chain in stringBuilder1. Each run's predecessor text plus
    /// the gap before the new run is appended. When a run does not continue from the chain, the
    /// last run of the chain receives the whole accumulated text and is emitted. An empty block
    /// returns an empty list.
    /// </summary>
    internal ArrayList BreakIntoLines(
      bool keepFormatting,
      RecognitionMode mode,
      float start,
      float extent)
    {
        ArrayList arrayList = new ArrayList();
        if (this.IsEmpty())
            return arrayList;
        ArrayList runs = this.CollectRuns(keepFormatting);
        System.Text.StringBuilder stringBuilder1 = new System.Text.StringBuilder(this.GetCount());
        TextRun current = (TextRun)null;
        TextRun previous = (TextRun)null;
        // Counts the gap characters inserted into the chain, so that a run's char count covers
        // them as well as its own characters.
        int addedLength = 0;
        float position = 0.0f;
        for (int index = 0; index < runs.Count; ++index)
        {
            TextRun run = runs[index] as TextRun;
            if (run != null)
            {
                // The first run, when it is text, receives a leading gap measured from start;
                // position is updated by reference across all BuildGap calls.
                if (index == 0)
                {
                    string leading = run.BuildGap(start, extent, ref position);
                    if (leading.Length > 0)
                        run.SetText(leading + run.GetText());
                }
                if (current != null)
                {
                    stringBuilder1.Append(current.GetText());
                    string gap = run.BuildGap(current.GetLeft() + current.GetSize().Width, extent, ref position);
                    addedLength += gap.Length;
                    if (gap.Length > 0)
                        stringBuilder1.Append(gap);
                    if (!run.ContinuesFrom((object)current))
                    {
                        current.SetText(stringBuilder1.ToString());
                        current.SetCharCount(current.GetCharCount() + addedLength);
                        stringBuilder1.Length = 0;
                        addedLength = 0;
                        // Runs that are not Regular take the line info of the run that ends their
                        // chain.
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                            current.SetLineInfo(run.GetLineInfo());
                        arrayList.Add((object)current);
                    }
                }
            }
            else
            {
                ImageFragment image = runs[index] as ImageFragment;
                if (image != null)
                {
                    if (current != null)
                    {
                        stringBuilder1.Append(current.GetText());
                        // In Normal mode, the distance from the text's right edge to the image's
                        // right edge is turned into spaces, measured in run heights. Example: a
                        // distance of 2.7 heights gives floor 2, and the fraction 0.7 exceeds 0.6,
                        // so 3 spaces are added; 2.5 heights gives 2 spaces, and 0.5 heights gives
                        // none.
                        if (mode == RecognitionMode.Normal)
                        {
                            System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
                            double num1 = (double) ((image.GetBounds().Right - current.GetBounds().Right) / current.GetHeight());
                            if (num1 > 0.6000000238418579)
                            {
                                int num2 = (int) Math.Floor(num1);
                                int spaceCount = num1 - (double)num2 > 0.6000000238418579 ? num2 + 1 : num2;
                                for (int spaceIndex = 0; spaceIndex < spaceCount; ++spaceIndex)
                                    stringBuilder2.Append(' ');
                            }
                            stringBuilder1.Append(stringBuilder2.ToString());
                        }
                        current.SetText(stringBuilder1.ToString());
                        current.SetCharCount(current.GetCharCount() + addedLength);
                        if (current.GetScriptState() != SuperscriptStateEnum.Regular)
                            current.SetLineInfo(run.GetLineInfo());
                        arrayList.Add((object)current);
                    }
                    // An image always closes the current chain; both run references are cleared so
                    // the next text run starts a fresh chain.
                    previous = (TextRun)null;
                    current = (TextRun)null;
                    arrayList.Add((object)image);
                    stringBuilder1.Length = 0;
                    addedLength = 0;
                }
            }
            // Also runs after an image, where run is null, so current ends up null until the next
            // text run.
            if (current != null)
                previous = current;
            current = run;
        }
        if (current == null)
            return arrayList;
        // A non-empty builder here holds an unfinished chain without the last run's own text, so
        // that text is appended after the tail gap. When the tail equals a fixed resource string,
        // one extra character is counted.
        if (stringBuilder1.Length != 0 && previous != null)
        {
            string tail = previous.BuildGap(current.GetLeft() + current.GetSize().Width, extent, ref position);
            if (tail == PdfNamedAction.GetString("", 0))
                ++addedLength;
            current.SetCharCount(current.GetCharCount() + addedLength);
            current.SetText(stringBuilder1.ToString() + tail + current.GetText());
        }
        arrayList.Add((object)current);
        return arrayList;
    }

    /// <summary>
    /// Builds runs from all three groups: plain elements are tagged Superscript, script elements
    /// Subscript, and main elements Regular. Main-group images are passed through as they are. The
    /// list is then sorted by RunComparer, so the order in which the groups are added does not set
    /// the final order.
    /// </summary>
    private ArrayList CollectRuns(bool keepFormatting)
    {
        ArrayList arrayList = new ArrayList();

        if (this.hasPlainElements)
        {
            foreach (LayoutItem item in this.plainElements)
            {
                TextElement element = item.GetContent() as TextElement;
                if (element != null)
                    arrayList.Add((object)new TextRun(element, keepFormatting, SuperscriptStateEnum.Superscript));
            }
        }

        if (this.hasScriptElements)
        {
            foreach (LayoutItem item in this.scriptElements)
            {
                TextElement element = item.GetContent() as TextElement;
                if (element != null)
                    arrayList.Add((object)new TextRun(element, keepFormatting, SuperscriptStateEnum.Subscript));
            }
        }

        foreach (LayoutItem item in this)
        {
            TextElement element = item.GetContent() as TextElement;
            if (element != null)
            {
                arrayList.Add((object)new TextRun(element, keepFormatting, SuperscriptStateEnum.Regular));
            }
            else
            {
                ImageFragment image = item.GetContent() as ImageFragment;
                if (image != null)
                    arrayList.Add((object)image);
            }
        }
        arrayList.Sort(RunComparer);
        return arrayList;
    }

    /// <summary>
    /// Returns script items first, then plain items; the main group's elements are not included.
    /// </summary>
    internal FlattenedCollection FlattenedElements {
        get {
            FlattenedCollection elements = new FlattenedCollection();
            if (this.hasScriptElements)
            {
                foreach (LayoutItem item in this.scriptElements)
                    elements.Add(item);
            }
            if (this.hasPlainElements)
            {
                foreach (LayoutItem item in this.plainElements)
                    elements.Add(item);
            }
            return elements;
        }
    }

    internal override string Text
    {
        get {
            string str;
            // With side groups present, all three groups are merged, sorted by ElementSorter and
            // concatenated, followed by a resource suffix that the plain path does not add.
            if (this.hasScriptElements | this.hasPlainElements)
            {
                ArrayList arrayList = new ArrayList();

                for (int index = 0; index < this.GetCount(); ++index)
                    arrayList.Add((object)base.GetElement(index));
                if (this.hasScriptElements)
                {
                    for (int index = 0; index < this.scriptElements.GetCount(); ++index)
                        arrayList.Add((object)this.scriptElements.GetElement(index));
                }
                if (this.hasPlainElements)
                {
                    for (int index = 0; index < this.plainElements.GetCount(); ++index)
                        arrayList.Add((object)this.plainElements.GetElement(index));
                }
                ElementSorter.Sort(arrayList);
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                for (int index = 0; index < arrayList.Count; ++index)
                    stringBuilder.Append(((FlowElement)arrayList[index]).Text);

                stringBuilder.Append(PdfNamedAction.GetString("", 18));
                str = stringBuilder.ToString();
            }
            else
            {
                str = base.Text;
            }
            return str;
        }
    }

    /// <summary>
    /// Lazily computed; the Add methods leave the cache as it is because the style reads only the
    /// main group.
    /// </summary>
    internal override FontStyle TextStyle {
        get {
            if (this.textStyle == FontStyle.Undefined)
                this.ComputeTextStyle();
            return this.textStyle;
        }
    }

    internal override PointF Location {
        get {
            PointF pointF;
            // Falls back to the first script element, then the first plain element, and throws
            // when the block holds no elements at all.
            if (this.GetCount() != 0)
                pointF = base.Location;
            else if (this.hasScriptElements)
                pointF = this.scriptElements.GetElement(0).Location;
            else if (this.hasPlainElements)
                pointF = this.plainElements.GetElement(0).Location;
            else
                throw new InvalidOperationException(PdfNamedAction.GetString("", 1));
            return pointF;
        }
        set {
            // The shift is measured from the base location, not from the fallback used by the
            // getter, and is applied equally to every group and to the cached bounds.
            PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
            this.Offset(offset);

            if (this.hasScriptElements)
                this.scriptElements.Offset(offset);

            if (this.hasPlainElements)
                this.plainElements.Offset(offset);

            this.bounds.X += offset.X;
            this.bounds.Y += offset.Y;
        }
    }

    internal bool HasScriptElements {
        get {
            return this.hasScriptElements;
        }
    }

    internal bool HasPlainElements {
        get {
            return this.hasPlainElements;
        }
    }

    /// <summary>
    /// Sets the 0.7 dominance threshold and the run comparer before any block is used.
    /// </summary>
    static TextBlock() {
        StyleThreshold = 0.7f;
        RunComparer = TextRun.CreateComparer();
    }
}
