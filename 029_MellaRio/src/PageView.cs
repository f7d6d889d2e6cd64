/// <summary>
/// Holds the state of one item in an EntryCollection3: a border style, zoom, offsets, flags, text,
/// row, level, a TrendType and a PageOverlay renderer. Most members are plain get/set pairs over
/// private fields. While the dirty flag is clear, GetText returns the stored string. When the flag
/// is set, GetText builds the text from the worksheet's source series name and the TrendType
/// instead. SetText stores a string and clears that flag, SetOffsetY alone raises the modified
/// flag, and Dispose releases the renderer once.
/// </summary>
internal class PageView : ItemBase {
    private ChartView workbook;
    private ElementStyle viewOptions;
    private EntryCollection3 worksheet;
    private double zoom;
    private bool isEnabled;
    private bool hidden;
    private double offsetX;
    private double offsetY;
    private bool isDirty;
    private string text;
    private int row;
    private int level;
    private TrendType alignment;
    private PageOverlay renderer;
    private double[] columnWidths;
    private double ratio;
    private bool modified;
    private int position;
    private bool selected;
    internal System.Drawing.PointF Origin;
    private bool disposed;
    internal PageView(ChartView A_0, EntryCollection3 A_1) {
        Origin = System.Drawing.PointF.Empty;
        workbook = A_0;
        // The border style is bound to the same ChartView and starts with a segment width of 2.
        viewOptions = new ElementStyle(A_0);
        viewOptions.GetSegments().Width(2d);
        worksheet = A_1;
        zoom = 0d;
        isEnabled = false;
        hidden = false;
        offsetX = 0d;
        offsetY = 0d;
        isDirty = false;
        text = "";
        // Row and level both default to 2, and level is what the MovingAverage branch of GetText
        // puts at the front of its text.
        row = 2;
        level = 2;
        alignment = TrendType.Exponential;
        // The renderer is created with this view as its owner and the TrendLineLabel area kind,
        // and only Dispose(true) releases it.
        renderer = new PageOverlay(A_0, this, AreaKind.TrendLineLabel);
    }
    internal ChartView GetWorkbook() {
        return workbook;
    }
    internal ElementStyle GetViewOptions() {
        return viewOptions;
    }
    public BorderWriter GetBorder() {
        return viewOptions;
    }
    internal EntryCollection3 GetWorksheet() {
        return worksheet;
    }
    public IItemCollection ExposeWorksheet() {
        return worksheet;
    }
    public double GetZoom() {
        return zoom;
    }
    public void SetZoom(double A_0) {
        zoom = A_0;
    }
    public bool GetIsEnabled() {
        return isEnabled;
    }
    public void SetIsEnabled(bool A_0) {
        isEnabled = A_0;
    }
    public bool GetHidden() {
        return hidden;
    }
    public void SetHidden(bool A_0) {
        hidden = A_0;
    }
    public double GetOffsetX() {
        return offsetX;
    }
    public void SetOffsetX(double A_0) {
        offsetX = A_0;
    }
    public double GetOffsetY() {
        return offsetY;
    }
    public void SetOffsetY(double A_0) {
        offsetY = A_0;
        // Only the vertical offset sets the modified flag; SetOffsetX leaves it as it is, and no
        // shown member sets it back to false.
        modified = true;
    }
    internal bool IsModified() {
        return modified;
    }
    public bool GetIsDirty() {
        return isDirty;
    }
    public void SetIsDirty(bool A_0) {
        isDirty = A_0;
    }
    /// <summary>
    /// Once the dirty flag is set, the result is the source series name between two strings from
    /// RecordTableEnumerator.b with seed 12, laid out according to GetAlignment.
    /// </summary>
    public string GetText() {
        int seed = 12;
        if (!GetIsDirty()) {
            return text;
        }
        // The worksheet's Source is read only on this path, so a view with the flag clear never
        // touches the series.
        ChartSeriesGroup series = worksheet.Source;
        TrendType type = GetAlignment();
        switch (type) {
        case TrendType.Exponential:
            return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
        case TrendType.Linear:
            return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
        case TrendType.Logarithmic:
            return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
        case TrendType.MovingAverage:
            // This is the one case that puts the level first: with the default level of 2, the
            // result is "2" followed by the same prefix, series name and suffix calls as the other
            // cases.
            object[] parts = new object[4];
            parts[0] = level;
            parts[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed);
            parts[2] = series.Name();
            parts[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed);
            return string.Concat(parts);
        case TrendType.Polynomial:
            return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
        case TrendType.Power:
            return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed));
        }
        // Any TrendType value not listed in the switch gives an empty string.
        return "";
    }
    public void SetText(string A_0) {
        // Storing text clears the dirty flag, so GetText returns this string until
        // SetIsDirty(true) is called again.
        text = A_0;
        SetIsDirty(false);
    }
    public int GetRow() {
        return row;
    }
    public void SetRow(int A_0) {
        row = A_0;
    }
    public int GetLevel() {
        return level;
    }
    public void SetLevel(int A_0) {
        level = A_0;
    }
    public TrendType GetAlignment() {
        return alignment;
    }
    public void SetAlignment(TrendType A_0) {
        alignment = A_0;
    }
    internal PageOverlay GetRenderer() {
        return renderer;
    }
    public IWorkbookStream ExposeRenderer() {
        return renderer;
    }
    internal double[] GetColumnWidths() {
        return columnWidths;
    }
    internal void SetColumnWidths(double[] A_0) {
        columnWidths = A_0;
    }
    internal double GetRatio() {
        return ratio;
    }
    internal void SetRatio(double A_0) {
        ratio = A_0;
    }
    /// <summary>
    /// Looks up the view's place in the owning worksheet's Items on each call, apart from the
    /// position field set through SetPosition.
    /// </summary>
    internal int IndexInSheet() {
        return GetWorksheet().Items.IndexOf(this);
    }
    public int GetPosition() {
        return position;
    }
    public void SetPosition(int A_0) {
        position = A_0;
    }
    internal bool IsSelected() {
        return selected;
    }
    internal void SetSelected(bool A_0) {
        selected = A_0;
    }
    /// <summary>
    /// The finalizer passes false, so the renderer, which may already have been finalized, is not
    /// touched here.
    /// </summary>
    ~PageView() {
        Dispose(false);
    }
    public void Dispose() {
        Dispose(true);
        // Once the renderer has been released, SuppressFinalize stops the finalizer from running a
        // second, needless cleanup.
        System.GC.SuppressFinalize(this);
    }
    protected virtual void Dispose(bool A_0) {
        // The disposed flag turns any later Dispose call into a no-op, so the renderer is disposed
        // at most once.
        if (disposed) {
            return;
        }
        if (A_0 && renderer != null) {
            renderer.Dispose();
        }
        disposed = true;
    }
}
