/// <summary>
/// Pairs an integer Start and Length with a MetafileRenderingOptions object on top of ValueHolder.
/// The Config setter replaces null with a new default options object, so GetLayout never returns
/// null.
/// </summary>
internal class ConfiguredRange : ValueHolder {
    private int start;
    private int length;
    private MetafileRenderingOptions config = new MetafileRenderingOptions();

    public int Start {
        get {
            return this.start;
        }
        set {
            this.start = value;
        }
    }

    public int Length {
        get {
            return this.length;
        }
        set {
            this.length = value;
        }
    }

    public MetafileRenderingOptions GetLayout() {
        return this.config;
    }

    public MetafileRenderingOptions Config {
        set {
            this.config = value != null ? value : new MetafileRenderingOptions();
        }
    }
}
