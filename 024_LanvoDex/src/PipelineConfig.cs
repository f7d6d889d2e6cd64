/// <summary>
/// Holds three replaceable settings objects. The constructor fills each one, so a fresh instance
/// starts with a new BindingOptions, a new ConfigHolder and Format set to PointD.aksw, and any
/// setter may later replace them.
/// </summary>
internal class PipelineConfig {
    private PointD format;

    private BindingOptions primary;

    private ConfigHolder secondary;

    public PipelineConfig() {
        Primary = new BindingOptions();
        format = PointD.aksw;
        Secondary = new ConfigHolder();
    }

    public PointD Format {
        get {
            return format;
        }
        set {
            format = value;
        }
    }

    public BindingOptions Primary {
        get {
            return primary;
        }
        set {
            primary = value;
        }
    }

    internal ConfigHolder Secondary {
        get {
            return secondary;
        }
        set {
            secondary = value;
        }
    }
}
