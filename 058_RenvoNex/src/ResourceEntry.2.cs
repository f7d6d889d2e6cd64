/// <summary>
/// Holds a resource's title, path, kind and locked flag as settable properties with no checks.
/// Reset returns all four to their defaults: null strings, the default kind and unlocked.
/// </summary>
internal class ResourceEntry {
    private string title;
    private string path;
    private ResourceKind kind;
    private bool isLocked;
    internal string Title {
        get {
            return title;
        }
        set {
            title = value;
        }
    }
    internal string Path {
        get {
            return path;
        }
        set {
            path = value;
        }
    }
    internal ResourceKind Kind {
        get {
            return kind;
        }
        set {
            kind = value;
        }
    }
    internal bool IsLocked {
        get {
            return isLocked;
        }
        set {
            isLocked = value;
        }
    }
    internal void Reset() {
        title = null;
        path = null;
        kind = default(ResourceKind);
        isLocked = false;
    }
}
