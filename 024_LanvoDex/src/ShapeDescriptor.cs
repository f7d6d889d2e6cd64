/*
 * Plain holder for an axis group, chart options, an axis collection, a layout and an enabled flag.
 * Model and Metrics are built empty on first read, so they never return null, while Context and
 * Layout stay null until set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ShapeDescriptor {
    private AxisGroup model;
    private ChartOptions metrics;
    private AxisCollection context;
    private bool enabled;
    private Layout2 layout;

    internal AxisCollection Context {
        get {
            return context;
        }

        set {
            context = value;
        }
    }

    internal virtual bool Enabled {
        get {
            return enabled;
        }

        set {
            enabled = value;
        }
    }

    internal AxisGroup Model {
        get {
            if (model == null)
                model = new AxisGroup();
            return model;
        }

        set {
            // Assigning null is allowed: the next read of Model builds a fresh empty group.
            model = value;
        }
    }

    internal Layout2 Layout {
        get {
            return layout;
        }

        set {
            layout = value;
        }
    }

    internal ChartOptions Metrics {
        get {
            if (metrics == null)
                metrics = new ChartOptions();
            return metrics;
        }
    }
}
