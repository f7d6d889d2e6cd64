internal partial class TableLayoutEngine : TableLayoutBase {
    DocumentLayouter2 workspace;
    internal DocumentLayouter2 GetWorkspace() {
        return workspace;
    }
    internal void SetWorkspace(DocumentLayouter2 A_0) {
        workspace = A_0;
    }
    private System.Collections.Generic.Dictionary<LayoutItem, LayoutBox3> cellMap;
    /// <summary>
    /// Creates the dictionary on first use, so callers always get a non-null map from layout items
    /// to their boxes.
    /// </summary>
    private System.Collections.Generic.Dictionary<LayoutItem, LayoutBox3> GetCellMap() {
        if (cellMap == null) {
            cellMap = new System.Collections.Generic.Dictionary<LayoutItem, LayoutBox3>();
        }
        return cellMap;
    }
    /// <summary>
    /// Goes through GetHost, which uses an as cast and returns null when the element is not a
    /// PositionedElement; this call then throws NullReferenceException.
    /// </summary>
    public ElementBounds GetItemState() {
        return GetHost().GetItemState();
    }
    public PositionedElement GetHost() {
        return element as PositionedElement;
    }
    private int firstIndex = -1;
    private int secondIndex = -1;
    private int thirdIndex = -1;
    /// <summary>
    /// useFirstIndex picks which field is returned. Both fields start at -1 until they are
    /// assigned.
    /// </summary>
    public int GetSelectedIndex() {
        if (useFirstIndex) {
            return firstIndex;
        }
        return secondIndex;
    }
    /// <summary>
    /// Adds the leading and trailing space, in points, of the first cell in the first row. For
    /// example, 2pt leading plus 3pt trailing gives 5.
    /// </summary>
    internal float GetTotalSize() {
        return (float)(((LayoutItem)table.Rows[0].Cells[0]).GetItemState().GetLeadingSpace().ToPoints() + ((LayoutItem)table.Rows[0].Cells[0]).GetItemState().GetTrailingSpace().ToPoints());
    }
    private System.Drawing.RectangleF firstBounds;
    private System.Drawing.RectangleF secondBounds;
    private System.Collections.Stack firstStack = new System.Collections.Stack();
    private System.Collections.Stack secondStack = new System.Collections.Stack();
    private System.Collections.Stack thirdStack = new System.Collections.Stack();
    private System.Collections.Stack fourthStack = new System.Collections.Stack();
    public TableLayoutEngine(PositionedElement A_0, DataSource2 A_1) : base(A_0, A_1) {
    }
    /// <summary>
    /// Builds a measurer with no element or data source. It uses a 1x1 bitmap's device context to
    /// create an in-memory EMF+ dual metafile.
    /// </summary>
    internal TableLayoutEngine() : base(null, null) {
        using (System.Drawing.Bitmap v = new System.Drawing.Bitmap(1, 1))
        {
            System.Drawing.Image v2;
            using (System.Drawing.Graphics v3 = System.Drawing.Graphics.FromImage(v)) {
                v2 = new System.Drawing.Imaging.Metafile(new System.IO.MemoryStream(), v3.GetHdc(), new System.Drawing.RectangleF(0, 0, 1, 1), System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);
            }
            // Text is measured against a Graphics drawn on the metafile, with points as the unit.
            TextMeasurer2 v4 = new TextMeasurer2(System.Drawing.Graphics.FromImage(v2), System.Drawing.GraphicsUnit.Point, new System.Drawing.SizeF());
            measurer = v4;
            hasMeasurer = true;
        }
    }
}
