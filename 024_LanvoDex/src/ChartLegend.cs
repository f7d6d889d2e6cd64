/*
 * Stores a legend's position, visibility and axis collection as plain properties, builds its
 * header and footer on first read, and keeps bzv entries in an AttributeMap that Get reads back by
 * integer.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartLegend {
    private AxisGroup header;

    private ChartOptions footer;

    private AxisCollection container;

    private LegendPosition position;

    private bool visible;

    internal AxisCollection Container {
        get {
            return container;
        }
        set {
            container = value;
        }
    }

    internal LegendPosition Position {
        get {
            return position;
        }
        set {
            position = value;
        }
    }

    internal bool Visible {
        get {
            return visible;
        }
        set {
            visible = value;
        }
    }

    /// <summary>
    /// Created on first read and never replaced, so callers never see null.
    /// </summary>
    internal AxisGroup Header {
        get {
            if (header == null) {
                header = new AxisGroup();
            }
            return header;
        }
    }

    internal ChartOptions Footer {
        get {
            if (footer == null) {
                footer = new ChartOptions();
            }
            return footer;
        }
    }

    private readonly AttributeMap items = new AttributeMap();

    internal void Add(bzv A_0) {
        // Passes the entry's ᜀ() result alongside the entry itself.
        items.ᜀ(A_0.ᜀ(), A_0);
    }

    internal bzv Get(int A_0) {
        // The cast throws if the stored object is not a bzv.
        return (bzv)items.ᜅ(A_0);
    }
}
