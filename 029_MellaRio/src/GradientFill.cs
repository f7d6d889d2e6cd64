/*
 * Describes and builds a gradient fill that a cell format can draw, with four parts of shared
 * state: a brush, a list of colour stops, optional derived options and a preset mode. The brush is
 * either a linear BorderStyle whose Offset holds the angle, or a shaped CellFormatSnapshot with a
 * Format and four edge values. The builders Initialize, InitializeFromBytes, SetGradient and
 * ApplyPlacement write the brush and the stops, and the builders other than ApplyPlacement also
 * store options. The readers Placement, Pick, Angle, the colour getters, DrawGradient, Shape, Size
 * and Kind read that state back. When options is null, EnsureOptions rebuilds it from the brush
 * and stops on the next read, so ApplyPlacement clears options to force that rebuild.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;


internal partial class GradientFill
{
    /// <summary>
    /// Orientation, Level (variant 1 to 4), Scale and Binding of the fill. Null means these have
    /// not been set or derived yet, and EnsureOptions fills them in lazily from brush and stops.
    /// </summary>
    private ProcessingOptions options;
    /// <summary>
    /// Holds either a BorderStyle (linear fill, angle in Offset) or a CellFormatSnapshot (circle,
    /// rectangle or shape, with Row, Column, RowSpan and ColumnSpan edges), or null. Every reader
    /// tells the kinds apart with `is`.
    /// </summary>
    internal object brush;
    /// <summary>
    /// Second snapshot that ApplyPlacement fills with -100000 edge values for the corner reasons.
    /// Gradient() creates it on demand; PeekGradient() does not.
    /// </summary>
    private CellFormatSnapshot gradient;
    internal bool isActive;
    /// <summary>
    /// Colour stops owned by this fill. Each ColorTint carries Styles (its colour) and a position
    /// set through SetSeconds on a 0 to 100 scale.
    /// </summary>
    private DataPointCollection stops;
    /// <summary>
    /// Preset the stops were built from. EnsureOptions resets it to None when the stops cannot be
    /// read as a two-colour layout.
    /// </summary>
    private BorderStyle5 mode;
    private object owner;

    /// <summary>
    /// Workbook used to resolve stop colours in GetStartColor and GetEndColor, and passed to
    /// EnsureOptions from Shape, Size and Kind.
    /// </summary>
    internal Workbook2 context;

    /// <summary>
    /// A new fill starts with an empty stop list, no brush, no options (so they are derived on
    /// first read), mode None and isActive true.
    /// </summary>
    internal GradientFill(object owner, Workbook2 context)
    {

        this.owner = owner;
        this.context = context;
        this.stops = new DataPointCollection(this);
        this.mode = BorderStyle5.None;
        this.isActive = true;
    }

    /// <summary>
    /// Deep copy: the brush, options, gradient and stops are each rebuilt so that the two fills
    /// never share a mutable object. Null parts in the source stay null here.
    /// </summary>
    internal void CopyFrom(GradientFill source)
    {
        this.mode = source.mode;
        this.isActive = source.isActive;
        if (source.brush == null)
        {
            this.brush = null;
        }
        else if (source.brush is BorderStyle)
        {
            this.brush = new BorderStyle();
            ((BorderStyle)this.brush).CopyFrom((BorderStyle)source.brush);
        }
        else
        {
            this.brush = new CellFormatSnapshot();
            ((CellFormatSnapshot)this.brush).CopyFrom((CellFormatSnapshot)source.brush);
        }

        if (source.options == null)
        {
            this.options = null;
        }
        else
        {
            // All four option fields are copied by value, so a copied fill reports the same
            // orientation, level, scale and binding without re-deriving them.
            this.options = new ProcessingOptions();
            this.options.Binding = source.options.Binding;
            this.options.Scale = source.options.Scale;
            this.options.Orientation = source.options.Orientation;
            this.options.Level = source.options.Level;
        }

        if (source.gradient == null)
        {
            this.gradient = null;
        }
        else
        {
            this.gradient = new CellFormatSnapshot();
            this.gradient.CopyFrom(source.gradient);
        }

        if (source.stops == null)
        {
            this.stops = null;
            return;
        }
        // The new collection is parented to this fill, not to the source, before its items are
        // copied in.
        this.stops = new DataPointCollection(this);
        this.stops.CopyFrom(source.stops);
    }

    /// <summary>
    /// Returns the live collection, not a copy, so appending to it changes this fill. It can be
    /// null after CopyFrom from a fill whose stops were null.
    /// </summary>
    public DataPointCollection Stops()
    {
        return this.stops;
    }

    /// <summary>
    /// True for no brush or a linear brush, false for any shaped CellFormatSnapshot brush.
    /// </summary>
    internal bool IsSolidOrEmpty()
    {
        if (this.brush == null)
        {
            return true;
        }
        return this.brush is BorderStyle;
    }

    /// <summary>
    /// Typed view of a linear brush. It returns null instead of throwing when the brush is shaped
    /// or absent.
    /// </summary>
    internal BorderStyle GetSolidBrush()
    {
        if (this.brush == null || !(this.brush is BorderStyle))
        {
            return null;
        }
        return (BorderStyle)this.brush;
    }

    /// <summary>
    /// Typed view of a shaped brush. It returns null when the brush is linear or absent.
    /// </summary>
    internal CellFormatSnapshot GetGradientBrush()
    {
        if (this.brush == null || !(this.brush is CellFormatSnapshot))
        {
            return null;
        }
        return (CellFormatSnapshot)this.brush;
    }

    /// <summary>
    /// Creates the gradient snapshot on first use, so callers always get an object they can write
    /// to.
    /// </summary>
    internal CellFormatSnapshot Gradient()
    {
        if (this.gradient == null)
        {
            this.gradient = new CellFormatSnapshot();
        }
        return this.gradient;
    }

    /// <summary>
    /// Unlike Gradient(), this never allocates, so a null result tells the caller that no gradient
    /// snapshot has been set.
    /// </summary>
    internal CellFormatSnapshot PeekGradient()
    {
        return this.gradient;
    }

    /// <summary>
    /// Replaces the brush according to placement and leaves the stops alone. Options are dropped
    /// first, so the next Shape, Size or Kind call re-derives orientation and level from the new
    /// brush.
    /// </summary>
    public void ApplyPlacement(SizeMode placement, double angle, ReasonKind reason)
    {
        this.options = null;
        if (placement == SizeMode.Linear)
        {
            BorderStyle linear = new BorderStyle();
            // The angle is scaled by MsPerMinute and the product is truncated to int, so any
            // fractional part of the product is lost. Angle() divides by the same constant.
            linear.Offset = (int)(angle * ExcelConstants.MsPerMinute);
            this.brush = linear;
            return;
        }
        if (placement == SizeMode.Path)
        {
            // A path fill is a Shape-format snapshot with all four edges at 50000. The reason
            // argument is not used for it.
            CellFormatSnapshot shape = new CellFormatSnapshot();
            this.brush = shape;
            shape.Format = BorderStyle6.Shape;
            shape.RowSpan = 50000;
            shape.Column = 50000;
            shape.ColumnSpan = 50000;
            shape.Row = 50000;
            return;
        }
        // Any other placement keeps the current brush, but options has already been cleared.
        if (placement != SizeMode.Radial && placement != SizeMode.Rectangular)
        {
            return;
        }

        CellFormatSnapshot rect = new CellFormatSnapshot();
        this.brush = rect;
        // Rectangular gives a Rectangle format; Radial gives a Circle format.
        rect.Format = (placement == SizeMode.Rectangular) ? BorderStyle6.Rectangle : BorderStyle6.Circle;
        // Each corner reason sets two of rect's edges to 50000 and replaces the gradient snapshot
        // with two edges at -100000. Center sets all four edges and leaves the gradient as it was.
        // Any other reason leaves rect with only its Format set.
        switch (reason)
        {
            // TopLeft example: Column and Row become 50000, while RowSpan and ColumnSpan stay
            // unset on rect and are set to -100000 on the gradient snapshot.
            case ReasonKind.TopLeft:
                rect.Column = 50000;
                rect.Row = 50000;
                this.gradient = new CellFormatSnapshot();
                this.gradient.RowSpan = -100000;
                this.gradient.ColumnSpan = -100000;
                return;
            case ReasonKind.TopRight:
                rect.ColumnSpan = 50000;
                rect.Column = 50000;
                this.gradient = new CellFormatSnapshot();
                this.gradient.RowSpan = -100000;
                this.gradient.Row = -100000;
                return;
            case ReasonKind.BottomLeft:
                rect.RowSpan = 50000;
                rect.Row = 50000;
                this.gradient = new CellFormatSnapshot();
                this.gradient.ColumnSpan = -100000;
                this.gradient.Column = -100000;
                return;
            case ReasonKind.BottomRight:
                rect.RowSpan = 50000;
                rect.ColumnSpan = 50000;
                this.gradient = new CellFormatSnapshot();
                this.gradient.Column = -100000;
                this.gradient.Row = -100000;
                return;
            case ReasonKind.Center:
                rect.Column = 50000;
                rect.RowSpan = 50000;
                rect.ColumnSpan = 50000;
                rect.Row = 50000;
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Reads the placement back from the brush Format: Circle gives Radial, Rectangle gives
    /// Rectangular, Shape gives Path. A linear brush, no brush or any other format reports Linear.
    /// </summary>
    public SizeMode Placement()
    {
        if (this.brush == null || !(this.brush is CellFormatSnapshot))
        {
            return SizeMode.Linear;
        }
        CellFormatSnapshot a = (CellFormatSnapshot)this.brush;
        BorderStyle6 b = a.Format;
        switch (b)
        {
            case BorderStyle6.Circle:
                return SizeMode.Radial;
            case BorderStyle6.Rectangle:
                return SizeMode.Rectangular;
            case BorderStyle6.Shape:
                return SizeMode.Path;
            default:
                return SizeMode.Linear;
        }
    }

    /// <summary>
    /// Classifies a circle or rectangle brush by which edges are at 100000, or all four at 50000
    /// for Center. Tests run in order and the first match wins, so Column, Row and RowSpan all at
    /// 100000 reports BottomRight.
    /// </summary>
    public ReasonKind Pick()
    {
        if (this.brush == null || !(this.brush is CellFormatSnapshot))
        {
            return ReasonKind.None;
        }
        int num = 100000;
        CellFormatSnapshot a = (CellFormatSnapshot)this.brush;
        BorderStyle6 b = a.Format;
        if (b != BorderStyle6.Circle && b != BorderStyle6.Rectangle)
        {
            return ReasonKind.None;
        }
        // Matches the corner snapshots that Initialize builds. Variant 4 sets Column and Row,
        // which gives BottomRight; variant 3 sets Column and ColumnSpan, which gives BottomLeft;
        // variant 2 sets RowSpan and Row, which gives TopRight; variant 1 sets RowSpan and
        // ColumnSpan, which gives TopLeft.
        if (a.Column == num && a.Row == num)
        {
            return ReasonKind.BottomRight;
        }
        if (a.Column == num && a.ColumnSpan == num)
        {
            return ReasonKind.BottomLeft;
        }
        if (a.Row == num / 2 && a.ColumnSpan == num / 2 && a.Column == num / 2 && a.RowSpan == num / 2)
        {
            return ReasonKind.Center;
        }
        if (a.RowSpan == num && a.Row == num)
        {
            return ReasonKind.TopRight;
        }
        if (a.RowSpan == num && a.ColumnSpan == num)
        {
            return ReasonKind.TopLeft;
        }
        return ReasonKind.None;
    }

    /// <summary>
    /// Inverse of SetLength for linear brushes. Integer division truncates toward zero, and 0 is
    /// returned when the brush is absent or shaped.
    /// </summary>
    public int Angle()
    {
        if (this.brush == null || !(this.brush is BorderStyle))
        {
            return 0;
        }

        return ((BorderStyle)this.brush).Offset / ExcelConstants.MsPerMinute;
    }

    /// <summary>
    /// Writes the linear brush Offset as value times MsPerMinute, so SetLength(30) followed by
    /// Angle() gives 30 back. Shaped or missing brushes are left untouched.
    /// </summary>
    public void SetLength(int value)
    {
        if (this.brush != null && this.brush is BorderStyle)
        {
            ((BorderStyle)this.brush).Offset = value * ExcelConstants.MsPerMinute;
        }
    }

    /// <summary>
    /// Picks the two colours to hand to format.SetProps, using options derived against the given
    /// workbook rather than the stored context. FromCorner always takes stops 0 and 1 in order.
    /// Levels 2 and 4 swap them. An unknown level sends two ColorValue2(false) values. Stops 0 and
    /// 1 must exist whenever a stop is read.
    /// </summary>
    internal void DrawGradient(CellFormat7 format, Workbook2 workbook)
    {
        ColorValue2 first;
        ColorValue2 second;
        this.EnsureOptions(workbook);
        if (this.options.Orientation == Orientation3.FromCorner)
        {
            first = this.stops.GetItem(0).Styles;
            second = this.stops.GetItem(1).Styles;
        }
        else
        {
            switch (this.options.Level)
            {
                case 1:
                case 3:
                    first = this.stops.GetItem(0).Styles;
                    second = this.stops.GetItem(1).Styles;
                    break;
                case 2:
                case 4:
                    first = this.stops.GetItem(1).Styles;
                    second = this.stops.GetItem(0).Styles;
                    break;
                default:
                    first = new ColorValue2(false);
                    second = new ColorValue2(false);
                    break;
            }
        }
        format.SetProps(first, second, this.options.Orientation, this.options.Level);
    }

    /// <summary>
    /// Resolves the start colour against context. Null or empty stops give Color.Empty before any
    /// options are derived. With levels 2 and 4 it reads stop 1 because SetGradient stores those
    /// variants with the second colour first. For example, variant 2 appends (second, first), so
    /// stop 1 is the first colour.
    /// </summary>
    internal Color GetStartColor()
    {
        if (this.stops == null || this.stops.Count == 0)
        {
            return Color.Empty;
        }
        this.EnsureOptions(this.context);
        if (this.options.Orientation == Orientation3.FromCorner)
        {
            return this.stops.GetItem(0).Styles.ResolveColor(this.context);
        }
        // Level 3 reads stop 0. In the three-stop layout (first, second, first) at positions 0, 50
        // and 100, that stop holds the first colour.
        switch (this.options.Level)
        {
            case 1:
            case 3:
                return this.stops.GetItem(0).Styles.ResolveColor(this.context);
            case 2:
            case 4:
                return this.stops.GetItem(1).Styles.ResolveColor(this.context);
            default:
                return Color.Empty;
        }

    }

    /// <summary>
    /// Mirror of GetStartColor. For level 3 it reads stop 1, the middle stop that holds the second
    /// colour. For level 4 it reads stop 0, which is the second colour in the layout (second,
    /// first, second). Any other non-corner level yields Color.Empty.
    /// </summary>
    internal Color GetEndColor()
    {
        if (this.stops == null || this.stops.Count == 0)
        {
            return Color.Empty;
        }
        this.EnsureOptions(this.context);
        if (this.options.Orientation == Orientation3.FromCorner)
        {
            return this.stops.GetItem(1).Styles.ResolveColor(this.context);
        }
        switch (this.options.Level)
        {
            case 1:
            case 3:
                return this.stops.GetItem(1).Styles.ResolveColor(this.context);
            case 2:
            case 4:
                return this.stops.GetItem(0).Styles.ResolveColor(this.context);
            default:
                return Color.Empty;
        }

    }

    /// <summary>
    /// Returns the stored Scale without triggering EnsureOptions. Only the SetGradient overloads
    /// write Scale, so derived or preset options report the value their ProcessingOptions holds.
    /// </summary>
    internal double Weight()
    {
        if (this.options == null)
        {
            return 0.0;
        }
        return this.options.Scale;
    }

    /// <summary>
    /// Builds preset stops through TrackCodec.BuildTrack, marks the binding as Preset and records
    /// style and variant directly, so later reads need no derivation.
    /// </summary>
    internal void Initialize(BorderStyle5 preset, Orientation3 style, int variant)
    {
        this.mode = preset;
        this.options = new ProcessingOptions();
        this.options.Binding = BindingMode.Preset;
        this.options.Orientation = style;
        this.options.Level = variant;
        switch (style)
        {
            case Orientation3.FromCenter:
                {
                    // For FromCenter the first BuildTrack flag is true only for variant 1. The
                    // brush is a centred rectangle with all four edges at 50000.
                    this.stops = TrackCodec.BuildTrack(this, preset, variant == 1, false);
                    CellFormatSnapshot center = new CellFormatSnapshot();
                    center.Format = BorderStyle6.Rectangle;
                    this.brush = center;
                    center.RowSpan = 50000;
                    center.Column = 50000;
                    center.ColumnSpan = 50000;
                    center.Row = 50000;
                    return;
                }
            case Orientation3.FromCorner:
                {
                    CellFormatSnapshot corner = new CellFormatSnapshot();
                    corner.Format = BorderStyle6.Rectangle;
                    this.brush = corner;
                    this.stops = TrackCodec.BuildTrack(this, preset, false, false);
                    // Each variant sets two edges to 100000, and Pick maps these back to TopLeft,
                    // TopRight, BottomLeft and BottomRight for variants 1 to 4. Other variants
                    // leave the rectangle with only its Format.
                    switch (variant)
                    {
                        case 1:
                            corner.RowSpan = 100000;
                            corner.ColumnSpan = 100000;
                            return;
                        case 2:
                            corner.RowSpan = 100000;
                            corner.Row = 100000;
                            return;
                        case 3:
                            corner.ColumnSpan = 100000;
                            corner.Column = 100000;
                            return;
                        case 4:
                            corner.Column = 100000;
                            corner.Row = 100000;
                            return;
                        default:
                            return;
                    }
                }
            case Orientation3.DiagonalUp:
            case Orientation3.DiagonalDown:
            case Orientation3.Horizontal:
            case Orientation3.Vertical:
                {
                    BorderStyle linear = new BorderStyle();
                    this.brush = linear;
                    // Offsets per direction: DiagonalUp 315 and DiagonalDown 45 times MsPerMinute,
                    // Horizontal the literal 5400000 and Vertical 0. EnsureOptions maps 5400000
                    // and 0 back to Horizontal and Vertical.
                    switch (style)
                    {
                        case Orientation3.DiagonalUp:
                            linear.Offset = 315 * ExcelConstants.MsPerMinute;
                            break;
                        case Orientation3.DiagonalDown:
                            linear.Offset = 45 * ExcelConstants.MsPerMinute;
                            break;
                        case Orientation3.Horizontal:
                            linear.Offset = 5400000;
                            break;
                        case Orientation3.Vertical:
                            linear.Offset = 0;
                            break;
                    }
                    linear.HasValue = true;
                    // Variants map to BuildTrack flag pairs (false,false), (true,false),
                    // (false,true) and (true,true) for 1 to 4. Any other variant leaves the
                    // earlier stops in place.
                    switch (variant)
                    {
                        case 1:
                            this.stops = TrackCodec.BuildTrack(this, preset, false, false);
                            return;
                        case 2:
                            this.stops = TrackCodec.BuildTrack(this, preset, true, false);
                            return;
                        case 3:
                            this.stops = TrackCodec.BuildTrack(this, preset, false, true);
                            return;
                        case 4:
                            this.stops = TrackCodec.BuildTrack(this, preset, true, true);
                            return;
                        default:
                            return;
                    }
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Same brush layout as Initialize, but the stops are decoded from data, mode is not changed
    /// and Level is not set up front.
    /// </summary>
    internal void InitializeFromBytes(byte[] data, Orientation3 style, int variant)
    {
        this.options = new ProcessingOptions();
        this.options.Binding = BindingMode.Preset;
        this.options.Orientation = style;
        switch (style)
        {
            case Orientation3.FromCenter:
                {
                    this.stops = TrackCodec.BuildTrack(this, data, variant == 1, false);
                    CellFormatSnapshot center = new CellFormatSnapshot();
                    center.Format = BorderStyle6.Rectangle;
                    this.brush = center;
                    center.RowSpan = 50000;
                    center.Column = 50000;
                    center.ColumnSpan = 50000;
                    center.Row = 50000;
                    return;
                }
            case Orientation3.FromCorner:
                {
                    this.stops = TrackCodec.BuildTrack(this, data, false, false);
                    CellFormatSnapshot corner = new CellFormatSnapshot();
                    corner.Format = BorderStyle6.Rectangle;
                    this.brush = corner;
                    switch (variant)
                    {
                        case 1:
                            corner.RowSpan = 100000;
                            corner.ColumnSpan = 100000;
                            return;
                        case 2:
                            corner.RowSpan = 100000;
                            corner.Row = 100000;
                            return;
                        case 3:
                            corner.ColumnSpan = 100000;
                            corner.Column = 100000;
                            return;
                        case 4:
                            corner.Column = 100000;
                            corner.Row = 100000;
                            return;
                        default:
                            return;
                    }
                }
            case Orientation3.DiagonalUp:
            case Orientation3.DiagonalDown:
            case Orientation3.Horizontal:
            case Orientation3.Vertical:
                {
                    BorderStyle linear = new BorderStyle();
                    this.brush = linear;
                    switch (style)
                    {
                        case Orientation3.DiagonalUp:
                            linear.Offset = 315 * ExcelConstants.MsPerMinute;
                            break;
                        case Orientation3.DiagonalDown:
                            linear.Offset = 45 * ExcelConstants.MsPerMinute;
                            break;
                        case Orientation3.Horizontal:
                            linear.Offset = 5400000;
                            break;
                        case Orientation3.Vertical:
                            linear.Offset = 0;
                            break;
                    }
                    linear.HasValue = true;
                    // Binding is raised from Preset to TwoColor, and Level is recorded, only when
                    // the decoded stop count matches the plain two-colour layout. That layout has
                    // 2 stops for variants 1 and 2 and 3 stops for variants 3 and 4. Otherwise
                    // Level keeps whatever the new ProcessingOptions holds.
                    bool twoColor = false;
                    switch (variant)
                    {
                        case 1:
                            this.stops = TrackCodec.BuildTrack(this, data, false, false);
                            twoColor = this.stops.Count == 2;
                            break;
                        case 2:
                            this.stops = TrackCodec.BuildTrack(this, data, true, false);
                            twoColor = this.stops.Count == 2;
                            break;
                        case 3:
                            this.stops = TrackCodec.BuildTrack(this, data, false, true);
                            twoColor = this.stops.Count == 3;
                            break;
                        case 4:
                            this.stops = TrackCodec.BuildTrack(this, data, true, true);
                            twoColor = this.stops.Count == 3;
                            break;
                    }
                    if (twoColor)
                    {
                        this.options.Binding = BindingMode.TwoColor;
                        this.options.Level = variant;
                    }
                    return;
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Stores the colour as both ends. The private overload replaces the second end with
    /// AdjustLightness(color, weight).
    /// </summary>
    public void SetSingleColor(Color color, double weight, Orientation3 style, int variant)
    {
        this.SetGradient(BindingMode.OneColor, color, weight, color, style, variant);
    }

    /// <summary>
    /// Passes a weight of 0.0, so Weight() reports 0 for an explicit colour pair.
    /// </summary>
    public void SetColorPair(Color first, Color second, Orientation3 style, int variant)
    {
        this.SetGradient(BindingMode.TwoColor, first, 0.0, second, style, variant);
    }

    /// <summary>
    /// Unlike the Color overload, this appends to the existing stops instead of replacing the
    /// collection, so any earlier stops stay ahead of the new ones.
    /// </summary>
    internal void SetGradient(BindingMode binding, ColorValue2 first, double weight, ColorValue2 second, Orientation3 style, int variant)
    {
        this.options = new ProcessingOptions();
        this.options.Orientation = style;
        this.options.Level = variant;
        this.options.Scale = weight;
        this.options.Binding = binding;
        ColorTint stop = null;
        switch (style)
        {
            case Orientation3.FromCenter:
                {
                    // For FromCenter, any variant other than 1 swaps the colours, so the second
                    // colour sits at position 0.
                    if (variant != 1)
                    {
                        ColorValue2 swap = first;
                        first = second;
                        second = swap;
                    }
                    stop = new ColorTint(this.stops);
                    stop.Styles = first;
                    stop.SetSeconds(0.0);
                    this.stops.Append(stop);
                    stop = new ColorTint(this.stops);
                    stop.Styles = second;
                    stop.SetSeconds(100.0);
                    this.stops.Append(stop);
                    CellFormatSnapshot center = new CellFormatSnapshot();
                    center.Format = BorderStyle6.Rectangle;
                    this.brush = center;
                    center.RowSpan = 50000;
                    center.Column = 50000;
                    center.ColumnSpan = 50000;
                    center.Row = 50000;
                    return;
                }
            case Orientation3.FromCorner:
                {
                    stop = new ColorTint(this.stops);
                    stop.Styles = first;
                    stop.SetSeconds(0.0);
                    this.stops.Append(stop);
                    stop = new ColorTint(this.stops);
                    stop.Styles = second;
                    stop.SetSeconds(100.0);
                    this.stops.Append(stop);
                    CellFormatSnapshot corner = new CellFormatSnapshot();
                    corner.Format = BorderStyle6.Rectangle;
                    this.brush = corner;
                    // Here variant 2 sets ColumnSpan and Row, variant 3 sets RowSpan and Column,
                    // and variant 4 sets all four edges. Variant 1 sets none.
                    switch (variant)
                    {
                        case 2:
                            corner.ColumnSpan = 100000;
                            corner.Row = 100000;
                            return;
                        case 3:
                            corner.RowSpan = 100000;
                            corner.Column = 100000;
                            return;
                        case 4:
                            corner.RowSpan = 100000;
                            corner.ColumnSpan = 100000;
                            corner.Column = 100000;
                            corner.Row = 100000;
                            return;
                        default:
                            return;
                    }
                }
            case Orientation3.DiagonalUp:
            case Orientation3.DiagonalDown:
            case Orientation3.Horizontal:
            case Orientation3.Vertical:
                {
                    BorderStyle linear = new BorderStyle();
                    this.brush = linear;
                    switch (style)
                    {
                        case Orientation3.DiagonalUp:
                            linear.Offset = 315 * ExcelConstants.MsPerMinute;
                            break;
                        case Orientation3.DiagonalDown:
                            linear.Offset = 45 * ExcelConstants.MsPerMinute;
                            break;
                        case Orientation3.Horizontal:
                            linear.Offset = 5400000;
                            break;
                        case Orientation3.Vertical:
                            linear.Offset = 0;
                            break;
                    }
                    linear.HasValue = true;
                    // Linear layouts: variant 1 runs first to second, variant 2 runs second to
                    // first, variant 3 is (first, second, first) at 0, 50 and 100, and variant 4
                    // is (second, first, second). The variant 3 layout is the one EnsureOptions
                    // recognises as level 3.
                    switch (variant)
                    {
                        case 1:
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(0.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(100.0);
                            this.stops.Append(stop);
                            return;
                        case 2:
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(0.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(100.0);
                            this.stops.Append(stop);
                            return;
                        case 3:
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(0.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(50.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(100.0);
                            this.stops.Append(stop);
                            return;
                        case 4:
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(0.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(50.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(100.0);
                            this.stops.Append(stop);
                            return;
                        default:
                            return;
                    }
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Converts both colours to RGB ColorValue2 values via ToArgb. In OneColor mode the second
    /// colour comes from AdjustLightness. The stop list is then replaced with a fresh collection,
    /// so a second call starts clean.
    /// </summary>
    private void SetGradient(BindingMode binding, Color firstColor, double weight, Color secondColor, Orientation3 style, int variant)
    {
        this.options = new ProcessingOptions();
        this.options.Orientation = style;
        this.options.Level = variant;
        this.options.Scale = weight;
        this.options.Binding = binding;
        ColorValue2 first = new ColorValue2(true);
        ColorValue2 second = new ColorValue2(true);
        first.SetColor(FormulaErrorKind.Rgb, firstColor.ToArgb());
        if (binding == BindingMode.OneColor)
        {
            // Example: firstColor (200,100,50) with weight 0.25 gives h = 0.5 and a second colour
            // of (100,50,25).
            second.SetColor(FormulaErrorKind.Rgb, GradientFill.AdjustLightness(firstColor, weight).ToArgb());
        }
        else
        {
            second.SetColor(FormulaErrorKind.Rgb, secondColor.ToArgb());
        }

        this.stops = new DataPointCollection(this);
        ColorTint stop = null;
        switch (style)
        {
            case Orientation3.FromCenter:
                {
                    if (variant != 1)
                    {
                        ColorValue2 swap = first;
                        first = second;
                        second = swap;
                    }
                    stop = new ColorTint(this.stops);
                    stop.Styles = first;
                    stop.SetSeconds(0.0);
                    this.stops.Append(stop);
                    stop = new ColorTint(this.stops);
                    stop.Styles = second;
                    stop.SetSeconds(100.0);
                    this.stops.Append(stop);
                    CellFormatSnapshot center = new CellFormatSnapshot();
                    center.Format = BorderStyle6.Rectangle;
                    this.brush = center;
                    center.RowSpan = 50000;
                    center.Column = 50000;
                    center.ColumnSpan = 50000;
                    center.Row = 50000;
                    return;
                }
            case Orientation3.FromCorner:
                {
                    stop = new ColorTint(this.stops);
                    stop.Styles = first;
                    stop.SetSeconds(0.0);
                    this.stops.Append(stop);
                    stop = new ColorTint(this.stops);
                    stop.Styles = second;
                    stop.SetSeconds(100.0);
                    this.stops.Append(stop);
                    CellFormatSnapshot corner = new CellFormatSnapshot();
                    corner.Format = BorderStyle6.Rectangle;
                    this.brush = corner;
                    // This overload uses the same corner edge layout as Initialize, so Pick reads
                    // variants 1 to 4 back as TopLeft, TopRight, BottomLeft and BottomRight.
                    switch (variant)
                    {
                        case 1:
                            corner.RowSpan = 100000;
                            corner.ColumnSpan = 100000;
                            return;
                        case 2:
                            corner.RowSpan = 100000;
                            corner.Row = 100000;
                            return;
                        case 3:
                            corner.ColumnSpan = 100000;
                            corner.Column = 100000;
                            return;
                        case 4:
                            corner.Column = 100000;
                            corner.Row = 100000;
                            return;
                        default:
                            return;
                    }
                }
            case Orientation3.DiagonalUp:
            case Orientation3.DiagonalDown:
            case Orientation3.Horizontal:
            case Orientation3.Vertical:
                {
                    BorderStyle linear = new BorderStyle();
                    this.brush = linear;
                    switch (style)
                    {
                        case Orientation3.DiagonalUp:
                            linear.Offset = 315 * ExcelConstants.MsPerMinute;
                            break;
                        case Orientation3.DiagonalDown:
                            linear.Offset = 45 * ExcelConstants.MsPerMinute;
                            break;
                        case Orientation3.Horizontal:
                            linear.Offset = 5400000;
                            break;
                        case Orientation3.Vertical:
                            linear.Offset = 0;
                            break;
                    }
                    linear.HasValue = true;
                    switch (variant)
                    {
                        case 1:
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(0.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(100.0);
                            this.stops.Append(stop);
                            return;
                        case 2:
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(0.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(100.0);
                            this.stops.Append(stop);
                            return;
                        case 3:
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(0.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(50.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(100.0);
                            this.stops.Append(stop);
                            return;
                        case 4:
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(0.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = first;
                            stop.SetSeconds(50.0);
                            this.stops.Append(stop);
                            stop = new ColorTint(this.stops);
                            stop.Styles = second;
                            stop.SetSeconds(100.0);
                            this.stops.Append(stop);
                            return;
                        default:
                            return;
                    }
                }
            default:
                return;
        }
    }

    /// <summary>
    /// Returns the binding, deriving options from brush and stops against context first if none are
    /// stored.
    /// </summary>
    internal BindingMode Shape()
    {
        this.EnsureOptions(this.context);
        return this.options.Binding;
    }

    internal BorderStyle5 Mode()
    {
        return this.mode;
    }

    /// <summary>
    /// Rebuilds the stops from the preset with both flags false, discarding any custom stops.
    /// Binding is forced to Preset only when options exist; otherwise EnsureOptions will infer it
    /// later from the new stops.
    /// </summary>
    internal void SetMode(BorderStyle5 value)
    {
        this.mode = value;
        if (this.options != null)
        {
            this.options.Binding = BindingMode.Preset;
        }
        this.stops = TrackCodec.BuildTrack(this, value, false, false);
    }

    /// <summary>
    /// Returns the level after any lazy derivation. It can be 0 or another unset value when
    /// EnsureOptions finds no matching layout.
    /// </summary>
    internal int Size()
    {
        this.EnsureOptions(this.context);
        return this.options.Level;
    }

    internal Orientation3 Kind()
    {
        this.EnsureOptions(this.context);
        return this.options.Orientation;
    }

    /// <summary>
    /// Runs only while options is null, and the result is kept until something clears it again.
    /// With no brush the fresh defaults stay as they are. A linear brush is classified by its
    /// offset and stop count; a shaped brush by its edges.
    /// </summary>
    private void EnsureOptions(Workbook2 workbook)
    {
        if (this.options != null)
        {
            return;
        }
        this.options = new ProcessingOptions();
        if (this.brush == null)
        {
            return;
        }

        if (this.brush is BorderStyle)
        {
            // Unrecognised offsets fall back to Horizontal, so a custom angle still gets an
            // orientation here while Angle() keeps the exact value.
            int angle = ((BorderStyle)this.brush).Offset;
            if (angle == 5400000)
            {
                this.options.Orientation = Orientation3.Horizontal;
            }
            else if (angle == 18900000)
            {
                this.options.Orientation = Orientation3.DiagonalUp;
            }
            else if (angle == 0)
            {
                this.options.Orientation = Orientation3.Vertical;
            }
            else if (angle == 2700000)
            {
                this.options.Orientation = Orientation3.DiagonalDown;
            }
            else
            {
                this.options.Orientation = Orientation3.Horizontal;
            }

            if (this.stops == null)
            {
                this.options.Binding = BindingMode.Preset;
                this.mode = BorderStyle5.None;
                return;
            }
            // 0 or 1 stops leave binding and level at their defaults. Exactly 2 stops are read as
            // a plain two-colour level 1. More than 3 stops cannot be a two-colour layout, so the
            // fill is treated as a preset with mode None.
            switch (this.stops.Count)
            {
                case 0:
                case 1:
                    return;
                case 2:
                    this.options.Level = 1;
                    this.options.Binding = BindingMode.TwoColor;
                    return;
                case 3:
                    break;
                default:
                    this.options.Binding = BindingMode.Preset;
                    this.mode = BorderStyle5.None;
                    return;
            }

            ColorTint start = this.stops.GetItem(0);
            ColorTint middle = this.stops.GetItem(1);
            ColorTint end = this.stops.GetItem(2);
            // Level 3 test: positions 0, 50 and 100 with equal ARGB at both ends, as SetGradient
            // variant 3 writes for (first, second, first). Colours are compared after resolving
            // against the workbook.
            if (start.GetSeconds() == 0.0 && middle.GetSeconds() == 50.0 && end.GetSeconds() == 100.0
                && start.Styles.ResolveArgb(workbook) == end.Styles.ResolveArgb(workbook))
            {
                this.options.Binding = BindingMode.TwoColor;
                this.options.Level = 3;
                return;
            }
            // Level 4 test: the first stop sits at 50 and the middle at 0, and the middle and end
            // colours must resolve to the same ARGB.
            if (start.GetSeconds() == 50.0 && middle.GetSeconds() == 0.0 && end.GetSeconds() == 100.0
                && middle.Styles.ResolveArgb(workbook) == end.Styles.ResolveArgb(workbook))
            {
                this.options.Binding = BindingMode.TwoColor;
                this.options.Level = 4;
                return;
            }
            // Any other three-stop layout is treated as a preset and the mode is cleared.
            this.options.Binding = BindingMode.Preset;
            this.mode = BorderStyle5.None;
            return;
        }

        // A brush that is neither linear nor a snapshot keeps the default options.
        if (!(this.brush is CellFormatSnapshot))
        {
            return;
        }
        bool twoStops = this.stops != null && this.stops.Count == 2;
        CellFormatSnapshot rect = (CellFormatSnapshot)this.brush;
        // A centred rectangle is recognised by RowSpan, Row and Column at 50000. ColumnSpan is not
        // checked. Binding is TwoColor only when there are exactly two stops.
        if (rect.RowSpan == 50000 && rect.Row == 50000 && rect.Column == 50000)
        {
            this.options.Orientation = Orientation3.FromCenter;
            this.options.Level = 1;
            this.options.Binding = twoStops ? BindingMode.TwoColor : BindingMode.Preset;
            return;
        }

        // Any other shaped brush is read as a corner fill. Row 0 gives level 1, or 3 if Column is
        // non-zero; Row 100000 gives level 2, or 4 if Column is non-zero. Any other Row leaves
        // Level unset. Example: Column and Row both at 100000 gives level 4.
        this.options.Orientation = Orientation3.FromCorner;
        this.options.Binding = twoStops ? BindingMode.TwoColor : BindingMode.Preset;
        if (rect.Row == 0)
        {
            this.options.Level = (rect.Column != 0) ? 3 : 1;
            return;
        }
        if (rect.Row == 100000)
        {
            this.options.Level = (rect.Column != 0) ? 4 : 2;
        }
    }

    /// <summary>
    /// Moves a colour toward black below 0.5 and toward white above 0.5, and returns it unchanged
    /// at exactly 0.5. The result uses three-argument FromArgb, so it is opaque. Lightness outside
    /// 0 to 1 produces channels outside 0 to 255, which Color.FromArgb rejects with an
    /// ArgumentException.
    /// </summary>
    internal static Color AdjustLightness(Color color, double lightness)
    {
        int r = color.R;
        int g = color.G;
        int b = color.B;
        if (lightness < 0.5)
        {
            // Darkening scales each channel by 2 × lightness and truncates the result. For
            // example, lightness 0.25 halves (200,100,50) to (100,50,25).
            double h = lightness * 2.0;
            return Color.FromArgb((int) (((double)r) * h), (int) (((double)g) * h), (int) (((double)b) * h));
        }
        if (lightness > 0.5)
        {
            // Lightening closes the gap to 255 by a fraction 2 × (lightness − 0.5). For example,
            // lightness 0.75 turns a channel of 100 into 100 + 155 × 0.5 = 177.5, which truncates
            // to 177.
            double h = (lightness - 0.5) * 2.0;
            return Color.FromArgb((int) (((double)r) + ((double) (((int)byte.MaxValue) - r)) * h), (int) (((double)g) + ((double) (((int)byte.MaxValue) - g)) * h), (int) (((double)b) + ((double) (((int)byte.MaxValue) - b)) * h));
        }
        return color;
    }
}
