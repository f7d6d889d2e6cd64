/// <summary>
/// Holds a line weight plus a set of style, arrow, alignment and unit settings behind plain get/set
/// properties, and can be compared or copied as one unit. Most setters store values unchanged, but
/// Weight raises any value strictly between 0 and 1 up to 1. IsEqualTo checks every property and
/// also treats any style that has an arrow set as unequal. Clone builds a new instance and copies
/// each property across through the setters.
/// </summary>
internal class ShapeStyle4 : System.ICloneable, IPageLayout {
    private double weight;
    private Alignment7 palette;
    private ItemStyle theme;
    private LineStyle2 lineStyle;
    private ViewMode2 brush;
    private ArrowHead arrow;
    private Alignment3 alignment;
    private AlignmentMode4 unit;
    private ArrowHead flow;
    private Alignment3 anchor;
    private AlignmentMode4 scale;

    internal ShapeStyle4() {
        // lineStyle and brush are not set here, so they keep their field default values.
        weight = 1d;
        palette = default(Alignment7);
        theme = ItemStyle.Solid;
        arrow = ArrowHead.None;
        alignment = default(Alignment3);
        unit = default(AlignmentMode4);
        flow = ArrowHead.None;
        anchor = default(Alignment3);
        scale = default(AlignmentMode4);
    }

    public double Weight {
        get {
            return weight;
        }
        set {
            // Only the open range (0, 1) is raised, so 0.5 becomes 1. Zero, negative values and
            // values of 1 or more are stored as given: 0 stays 0 and 2.5 stays 2.5. NaN fails both
            // comparisons and is stored as is.
            if (value > 0d && value < 1d) {
                weight = 1d;
                return;
            }
            weight = value;
        }
    }

    public Alignment7 Palette {
        get {
            return palette;
        }
        set {
            palette = value;
        }
    }

    public ItemStyle Theme {
        get {
            return theme;
        }
        set {
            theme = value;
        }
    }

    public LineStyle2 LineStyle {
        get {
            return lineStyle;
        }
        set {
            lineStyle = value;
        }
    }

    public ViewMode2 Brush {
        get {
            return brush;
        }
        set {
            brush = value;
        }
    }

    public ArrowHead Arrow {
        get {
            return arrow;
        }
        set {
            arrow = value;
        }
    }

    public Alignment3 Alignment {
        get {
            return alignment;
        }
        set {
            alignment = value;
        }
    }

    public AlignmentMode4 Unit {
        get {
            return unit;
        }
        set {
            unit = value;
        }
    }

    public ArrowHead Flow {
        get {
            return flow;
        }
        set {
            flow = value;
        }
    }

    public Alignment3 Anchor {
        get {
            return anchor;
        }
        set {
            anchor = value;
        }
    }

    public AlignmentMode4 Scale {
        get {
            return scale;
        }
        set {
            scale = value;
        }
    }

    internal bool IsEqualTo(ShapeStyle4 other) {
        // other must not be null, or this throws. Weight is compared as an exact double, so 1.0
        // and 1.0000001 differ.
        if (Weight != other.Weight)
            return false;
        if (Palette != other.Palette)
            return false;
        if (Theme != other.Theme)
            return false;
        if (LineStyle != other.LineStyle)
            return false;
        if (Brush != other.Brush)
            return false;
        if (Arrow != other.Arrow)
            return false;
        if (Alignment != other.Alignment)
            return false;
        if (Unit != other.Unit)
            return false;
        if (Flow != other.Flow)
            return false;
        if (Anchor != other.Anchor)
            return false;
        if (Scale != other.Scale)
            return false;
        // Even when every property matches, the result is true only when both Arrow and Flow are
        // None. Two identical styles with Arrow set therefore compare as unequal.
        if (Arrow != ArrowHead.None)
            return false;
        return Flow == ArrowHead.None;
    }

    public object Clone() {
        var copy = new ShapeStyle4();
        // Weight passes through its setter again, but any stored weight is already outside (0, 1),
        // so the copy gets the same value.
        copy.Weight = Weight;
        copy.Palette = Palette;
        copy.Theme = Theme;
        copy.LineStyle = LineStyle;
        copy.Brush = Brush;
        copy.Arrow = Arrow;
        copy.Alignment = Alignment;
        copy.Unit = Unit;
        copy.Flow = Flow;
        copy.Anchor = Anchor;
        copy.Scale = Scale;
        return copy;
    }
}
