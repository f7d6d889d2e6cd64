/// <summary>
/// XMP schema over the paged-text kind; every accessor looks up its property by a key string from
/// PdfNamedAction.b and delegates the read or write to the XmpSchema base.
/// </summary>
internal class XmpPagedTextSchema : LanvoDex.Xmp.XmpSchema {
    public override LanvoDex.Xmp.XmpSchemaType SchemaKind() { return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema; }
    protected override string PrefixName() { return LanvoDex.Actions.PdfNamedAction.b("", 17); }
    protected override string LabelText() { return LanvoDex.Actions.PdfNamedAction.b("", 15); }
    /// <summary>
    /// Returns null when the structure found under the key is not an XmpDimensionsValue, because
    /// the cast uses "as".
    /// </summary>
    public XmpDimensionsValue GetDimensions() {
        LanvoDex.Xmp.XmpStructure structure = GetStructure(LanvoDex.Actions.PdfNamedAction.b("", 0), LanvoDex.Xmp.XmpStructureType.Dimensions);
        return structure as XmpDimensionsValue;
    }
    public int GetPageCount() {
        XmpIntegerProperty property = GetIntegerProperty(LanvoDex.Actions.PdfNamedAction.b("", 17));
        return property.GetValue();
    }
    public void SetPageCount(int count) {
        XmpIntegerProperty property = GetIntegerProperty(LanvoDex.Actions.PdfNamedAction.b("", 18));
        property.SetValue(count);
    }
    /// <summary>
    /// The bag and both sequence arrays are each fetched by their own key and array type through
    /// the base GetArray.
    /// </summary>
    public XmpArrayValue GetBagArray() {
        return GetArray(LanvoDex.Actions.PdfNamedAction.b("", 3), LanvoDex.Xmp.XmpArrayType.Bag);
    }
    public XmpArrayValue GetSeqArray() {
        return GetArray(LanvoDex.Actions.PdfNamedAction.b("", 5), LanvoDex.Xmp.XmpArrayType.Seq);
    }
    public XmpArrayValue GetPageList() {
        return GetArray(LanvoDex.Actions.PdfNamedAction.b("", 12), LanvoDex.Xmp.XmpArrayType.Seq);
    }
    protected internal XmpPagedTextSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata) { }
}
internal partial class PathSegmentList : ElementGroup {
    /// <summary>
    /// lastY starts at the UnsetY sentinel, so the first FormattedText added fixes the line height
    /// that later texts snap to.
    /// </summary>
    internal PathSegmentList() { lastY = UnsetY; }
    /// <summary>
    /// The list becomes one sub-path as is, bypassing Add, so its text items are not aligned to a
    /// common Y.
    /// </summary>
    internal PathSegmentList(System.Collections.ArrayList list) {
        lastY = UnsetY; subPaths.Add(list);
    }
    /// <summary>
    /// A PathSegmentList argument is flattened: its nodes are re-added one at a time through Add,
    /// so text among them is realigned. Any other element is added as a single node.
    /// </summary>
    internal PathSegmentList(PageElement element) {
        lastY = UnsetY;
        PathSegmentList other = element as PathSegmentList;
        if (other != null) {
            for (int i = 0; i < other.GetNodeCount(); i++) {
                Add(other[i]);
            }
            return;
        }
        Add(element);
    }
    internal ContentElement GetSubPath(int index) { return new ContentElement(0, index, subPaths); }
    internal override bool Add(PageElement element) {
        FormattedText text = element as FormattedText;
        if (text != null) {
            AlignToLine(text);
        }
        return base.Add(element);
    }
    /// <summary>
    /// The first text records its Y, and later texts keep their X but take that Y. For example,
    /// anchors (10,50) then (30,52) become (10,50) and (30,50). A first anchor whose Y equals -1
    /// leaves lastY at the sentinel, so the next text sets it instead.
    /// </summary>
    private void AlignToLine(FormattedText text) {
        if (lastY == UnsetY) {
            lastY = text.Anchor().Y;
            return;
        }
        System.Drawing.PointF anchor = text.Anchor();
        if (anchor.Y != lastY) {
            text.SetAnchor(new System.Drawing.PointF(anchor.X, lastY));
        }
    }
    /// <summary>
    /// Moves every node's anchor by the same offset, so the nodes keep their spacing relative to
    /// each other.
    /// </summary>
    internal void OffsetBy(System.Drawing.PointF offset) {
        for (int i = 0; i < GetNodeCount(); i++) {
            System.Drawing.PointF anchor = this[i].Anchor();
            this[i].SetAnchor(new System.Drawing.PointF(anchor.X + offset.X, anchor.Y + offset.Y));
        }
    }
    /// <summary>
    /// Averages n node widths together with the n-1 gaps between neighbours, dividing by 2n-1.
    /// Widths 4 and 6 with a gap of 2 give (6+4+2)/3 = 4. An empty list gives 0.
    /// </summary>
    internal override float AverageWidth() {
        float total = GetNodeCount() > 0 ? this[GetNodeCount() - 1].AverageWidth() : 0f;
        for (int i = 0; i < GetNodeCount() - 1; i++) {
            total += (float)GeometryHelper.GetGap(this[i], this[i + 1]);
            total += this[i].AverageWidth();
        }
        if (GetNodeCount() > 0) {
            return total / (2 * GetNodeCount() - 1);
        }
        return 0f;
    }
    /// <summary>
    /// The index counts across all sub-paths in order. With sub-paths of sizes 3 and 2, index 4
    /// becomes 4-3=1 in the second sub-path. A negative or too-large index, or no sub-paths at all,
    /// throws.
    /// </summary>
    internal PageElement this[int index] {
        get {
            if (GetSubPathCount() == 1) {
                if (index < 0 || index >= subPaths[0].Count) {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
                }
                return (PageElement)subPaths[0][index];
            }
            if (GetSubPathCount() <= 1) {
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }
            for (int i = 0; i < subPaths.GetCount(); i++) {
                if (index < 0) {
                    throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
                }
                if (index < subPaths[i].Count) {
                    return (PageElement)subPaths[i][index];
                }
                index -= subPaths[i].Count;
            }
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
    }
    /// <summary>
    /// Sums the MaxWidth of each enumerated element's group rather than taking a maximum.
    /// </summary>
    internal override float MaxWidth() {
        float total = 0f;
        foreach (ContentElement element in this) {
            total += element.GetGroup().MaxWidth();
        }
        return total;
    }
    internal int GetSubPathCount() { return Count(); }
    /// <summary>
    /// Uses the first node's anchor, so calling it on an empty list throws through the indexer.
    /// </summary>
    internal override System.Drawing.PointF Anchor() { return this[0].Anchor(); }
    internal override void SetAnchor(System.Drawing.PointF anchor) { base.SetAnchor(anchor); }
    /// <summary>
    /// With a single sub-path this returns its size directly; otherwise it sums the sizes of all
    /// sub-paths.
    /// </summary>
    internal int GetNodeCount() {
        if (subPaths.GetCount() == 1) {
            return subPaths[0].Count;
        }
        int count = 0;
        for (int i = 0; i < subPaths.GetCount(); i++) {
            count += subPaths[i].Count;
        }
        return count;
    }
    static PathSegmentList() { UnsetY = -1f; }
}
internal partial class TextItem : FillStyle {
    public TextItem() { }
    public TextItem(string value) { text = value; }
    /// <summary>
    /// A null text, from the default constructor or SetText(null), is replaced by an empty string
    /// here, so callers never receive null.
    /// </summary>
    public string GetText() {
        if (text == null) {
            text = string.Empty;
        }
        return text;
    }
    public void SetText(string value) { text = value; }
    protected override StyleResult BuildResult(ThemeResolver resolver) { return ResultFactory.Create(GetText()); }
    /// <summary>
    /// Copies the text first, then CopyTo carries the remaining FillStyle state into the new
    /// instance.
    /// </summary>
    public override Brush2 Clone() {
        TextItem copy = new TextItem();
        copy.SetText(GetText());
        CopyTo(copy);
        return copy;
    }
}
