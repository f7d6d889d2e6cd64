/// <summary>
/// Holds groups of named rectangles plus loaded, dirty and busy flags that callers set and read. It
/// sends warning-sink requests to the parent, or to a shared default when none was given.
/// BuildPointIndex maps each rectangle's top-left corner to its name, walking the groups in order
/// so the first name at a corner wins: two regions both at (10, 20) keep the earlier name. The
/// index is built once and cached, so later changes to RegionGroups don't reach it, and it stays
/// null until groups are set. Dispose empties both collections, so the cached index then comes back
/// empty.
/// </summary>
internal class LayoutCache : IWarningSource, System.IDisposable {
    private readonly IWarningSource parent;

    private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>> regionGroups;

    private System.Collections.Generic.Dictionary<System.Drawing.PointF, string> pointIndex;

    private bool isLoaded;

    private bool isDirty;

    private bool isBusy;

    public LayoutCache() : 
            this(null) {
    }

    public void Dispose() {
        if ((this.regionGroups != null)) {
            this.regionGroups.Clear();
        }
        if ((this.pointIndex != null)) {
            this.pointIndex.Clear();
        }
    }

    public LayoutCache(IWarningSource parent) {
        this.parent = parent;
    }

    public bool IsLoaded {
        get {
            return this.isLoaded;
        }
        set {
            this.isLoaded = value;
        }
    }

    public bool IsDirty {
        get {
            return this.isDirty;
        }
        set {
            this.isDirty = value;
        }
    }

    public bool IsBusy {
        get {
            return this.isBusy;
        }
        set {
            this.isBusy = value;
        }
    }

    public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>> RegionGroups {
        get {
            return this.regionGroups;
        }
        set {
            this.regionGroups = value;
        }
    }

    public System.Collections.Generic.Dictionary<System.Drawing.PointF, string> BuildPointIndex() {
        if ((this.pointIndex != null)) {
            return this.pointIndex;
        }
        if ((this.regionGroups == null)) {
            return this.pointIndex;
        }
        this.pointIndex = new System.Collections.Generic.Dictionary<System.Drawing.PointF, string>();
        for (int i = 0; (i < this.RegionGroups.Count); i++) {
            foreach (System.Collections.Generic.KeyValuePair<string, System.Drawing.RectangleF> entry in this.RegionGroups[i]) {
                System.Drawing.RectangleF bounds = entry.Value;
                string name = entry.Key;
                System.Drawing.PointF point = new System.Drawing.PointF(bounds.X, bounds.Y);
                if (!this.pointIndex.ContainsKey(point)) {
                    this.pointIndex.Add(point, name);
                }
            }
        }
        return this.pointIndex;
    }

    public WarningSink GetWarningSink() {
        if ((this.parent == null)) {
            return SharedDefaults.DefaultWarningSink;
        }
        return this.parent.GetWarningSink();
    }
}
