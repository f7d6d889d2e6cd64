using System;
using System.Drawing;


internal class FillStyle
{
    private ProcessingOptions settings;
    internal object fill;
    private BoxLayout altBox;
    internal bool isVisible;
    private StyleCollection3 stops;
    private LayoutMode mode;
    private object owner;
    internal Workbook3 palette;
    internal FillStyle(object owner, Workbook3 palette)
    {
        this.owner = owner;
        this.palette = palette;
        this.stops = new StyleCollection3(this);
        this.mode = LayoutMode.None;
        this.isVisible = true;
    }
    /// <summary>
    /// Copies the fill, the alternate box, the settings and the stops into new objects, so later
    /// edits to either style leave the other one unchanged.
    /// </summary>
    internal void CopyFrom(FillStyle source)
    {
        if (source.fill != null)
        {
            // Any fill that is not an AngleFill is cast to BoxLayout. The fill field must hold
            // only these two types.
            if (source.fill is AngleFill)
            {
                this.fill = new AngleFill();
                ((AngleFill)this.fill).CopyFrom((AngleFill)source.fill);
            }
            else
            {
                this.fill = new BoxLayout();
                ((BoxLayout)this.fill).CopyFrom((BoxLayout)source.fill);
            }
        }
        else
        {
            this.fill = null;
        }
        if (source.altBox != null)
        {
            this.altBox = new BoxLayout();
            this.altBox.CopyFrom(source.altBox);
        }
        else
        {
            this.altBox = null;
        }
        if (source.settings != null)
        {
            this.settings = new ProcessingOptions();
            this.settings.Binding = source.settings.Binding;
            this.settings.Scale = source.settings.Scale;
            this.settings.Orientation = source.settings.Orientation;
            this.settings.Level = source.settings.Level;
        }
        else
        {
            this.settings = null;
        }
        if (source.stops != null)
        {
            this.stops = new StyleCollection3(this);
            this.stops.CopyFrom(source.stops);
        }
        else
        {
            this.stops = null;
        }
        this.mode = source.mode;
        this.isVisible = source.isVisible;
    }
    /// <summary>
    /// Returns the live collection, not a copy. After CopyFrom from a style without stops this can
    /// be null.
    /// </summary>
    public StyleCollection3 Stops()
    {
        return this.stops;
    }
    internal bool IsAngleOrEmpty()
    {
        return ((this.fill == null) || (this.fill is AngleFill));
    }
    internal AngleFill AngleFill()
    {
        if ((this.fill != null) && (this.fill is AngleFill))
        {
            return (AngleFill)this.fill;
        }
        return null;
    }
    internal BoxLayout BoxFill()
    {
        if ((this.fill != null) && (this.fill is BoxLayout))
        {
            return (BoxLayout)this.fill;
        }
        return null;
    }
    /// <summary>
    /// Creates the alternate box on first use. Use AltBoxOrNull to test for one without creating
    /// it.
    /// </summary>
    internal BoxLayout AltBox()
    {
        if (this.altBox == null)
        {
            this.altBox = new BoxLayout();
        }
        return this.altBox;
    }
    internal BoxLayout AltBoxOrNull()
    {
        return this.altBox;
    }
    /// <summary>
    /// Dropping the settings makes the next read rebuild them from the new fill through
    /// EnsureSettings.
    /// </summary>
    public void Apply(EdgeMode kind, double angle, HitZone zone)
    {
        this.settings = null;
        switch (kind)
        {
            case EdgeMode.Linear:
            {
                // The angle is scaled by the same constant that Angle divides by. The result is
                // cast to int, so any fraction left after scaling is cut off.
                this.fill = new AngleFill() { Offset = (int)(angle * SpreadsheetConstants.MillisecondsPerMinute) };
                break;
            }
            case EdgeMode.Radial:
            case EdgeMode.Rectangular:
            {
                BoxLayout box = new BoxLayout();
                this.fill = box;
                box.Format = (kind == EdgeMode.Rectangular) ? BorderStyle6.Rectangle : BorderStyle6.Circle;
                // Corner zones also set an alternate box with the opposite edges at -100000.
                // FromCenter leaves any earlier alternate box in place.
                switch (zone)
                {
                    case HitZone.TopLeft:
                    {
                        box.Row = box.Column = 50000;
                        this.altBox = new BoxLayout();
                        this.altBox.ColumnSpan = this.altBox.RowSpan = -100000;
                        break;
                    }
                    case HitZone.BottomLeft:
                    {
                        box.RowSpan = box.Row = 50000;
                        this.altBox = new BoxLayout();
                        this.altBox.ColumnSpan = this.altBox.Column = -100000;
                        break;
                    }
                    case HitZone.TopRight:
                    {
                        box.ColumnSpan = box.Column = 50000;
                        this.altBox = new BoxLayout();
                        this.altBox.RowSpan = this.altBox.Row = -100000;
                        break;
                    }
                    case HitZone.BottomRight:
                    {
                        box.ColumnSpan = box.RowSpan = 50000;
                        this.altBox = new BoxLayout();
                        this.altBox.Row = this.altBox.Column = -100000;
                        break;
                    }
                    case HitZone.Center:
                    {
                        box.Row = box.ColumnSpan = box.RowSpan = box.Column = 50000;
                        break;
                    }
                }
                break;
            }
            case EdgeMode.Path:
            {
                BoxLayout box = new BoxLayout();
                this.fill = box;
                box.Format = BorderStyle6.Shape;
                box.ColumnSpan = box.Row = box.RowSpan = box.Column = 50000;
                break;
            }
        }
    }
    /// <summary>
    /// Anything that is not a box fill, null included, reads as Linear.
    /// </summary>
    public EdgeMode GetFillKind()
    {
        if (!(this.fill is BoxLayout))
        {
            return EdgeMode.Linear;
        }
        switch (((BoxLayout)this.fill).Format)
        {
            case BorderStyle6.Circle:
            {
                return EdgeMode.Radial;
            }
            case BorderStyle6.Rectangle:
            {
                return EdgeMode.Rectangular;
            }
            case BorderStyle6.Shape:
            {
                return EdgeMode.Path;
            }
        }
        return EdgeMode.Linear;
    }
#if MELLARIO_FILLSTYLE_UNUSED // GetHitZone is named by no other file
    /// <summary>
    /// Only circle and rectangle boxes map to a zone. The corner tests run before the center test,
    /// and the first match wins.
    /// </summary>
    public HitZone GetHitZone()
    {
        if ((this.fill != null) && (this.fill is BoxLayout))
        {
            BoxLayout box = (BoxLayout)this.fill;
            const int full = 100000;
            if ((box.Kind == Orientation4.Circle) || (box.Kind == Orientation4.Rectangle))
            {
                if ((box.Left == full) && (box.Top == full))
                {
                    return HitZone.FromBottomRight;
                }
                if ((box.Left == full) && (box.Bottom == full))
                {
                    return HitZone.FromTopRight;
                }
                if ((box.Top == (full / 2)) && (box.Bottom == (full / 2)) && (box.Left == (full / 2)) && (box.Right == (full / 2)))
                {
                    return HitZone.FromCenter;
                }
                if ((box.Right == full) && (box.Top == full))
                {
                    return HitZone.FromBottomLeft;
                }
                if ((box.Right == full) && (box.Bottom == full))
                {
                    return HitZone.FromTopLeft;
                }
            }
        }
        return HitZone.None;
    }
#endif
    /// <summary>
    /// Integer division drops any remainder of the stored angle. Non-angle fills give 0.
    /// </summary>
    public int Angle()
    {
        if ((this.fill != null) && (this.fill is AngleFill))
        {
            return (((AngleFill)this.fill).Offset / SpreadsheetConstants.MillisecondsPerMinute);
        }
        return 0;
    }
    /// <summary>
    /// Has no effect unless the fill is already an AngleFill.
    /// </summary>
    public void SetAngle(int angle)
    {
        if ((this.fill != null) && (this.fill is AngleFill))
        {
            ((AngleFill)this.fill).Offset = angle * SpreadsheetConstants.MillisecondsPerMinute;
        }
    }
    /// <summary>
    /// Passes the two end colors and the style to the shape. Stops 0 and 1 are indexed, so at least
    /// two stops must exist.
    /// </summary>
    internal void Paint(SheetShape shape, Workbook3 workbook)
    {
        ColorSpec first;
        ColorSpec second;
        this.EnsureSettings(workbook);
        // FromCorner always keeps the stored order. Other styles swap the colors for levels 2 and
        // 4, which store the second color first.
        if (this.settings.Orientation == Orientation3.FromCorner)
        {
            first = this.stops[0].Color;
            second = this.stops[1].Color;
        }
        else
        {
            switch (this.settings.Level)
            {
                case 1:
                case 3:
                {
                    first = this.stops[0].Color;
                    second = this.stops[1].Color;
                    break;
                }
                case 2:
                case 4:
                {
                    first = this.stops[1].Color;
                    second = this.stops[0].Color;
                    break;
                }
                default:
                {
                    // Levels outside 1 to 4, including the default from EnsureSettings, hand the
                    // shape a pair of new ColorSpec values instead of stop colors.
                    first = new ColorSpec(false);
                    second = new ColorSpec(false);
                    break;
                }
            }
        }
        shape.SetAppearance(first, second, (ColorMode2)this.settings.Orientation, this.settings.Level);
    }
    /// <summary>
    /// Returns Color.Empty when there are no stops or the level is outside 1 to 4.
    /// </summary>
    internal Color StartColor()
    {
        if ((this.stops == null) || (this.stops.Count == 0))
        {
            return Color.Empty;
        }
        this.EnsureSettings(this.palette);
        if (this.settings.Orientation == Orientation3.FromCorner)
        {
            return this.stops[0].Color.ToColor(this.palette);
        }
        switch (this.settings.Level)
        {
            case 1:
            case 3:
            {
                return this.stops[0].Color.ToColor(this.palette);
            }
            case 2:
            case 4:
            {
                return this.stops[1].Color.ToColor(this.palette);
            }
        }
        // Also reached for FromCenter fills with a level other than 1 to 4.
        return Color.Empty;
    }
    internal Color EndColor()
    {
        if ((this.stops == null) || (this.stops.Count == 0))
        {
            return Color.Empty;
        }
        this.EnsureSettings(this.palette);
        if (this.settings.Orientation == Orientation3.FromCorner)
        {
            return this.stops[1].Color.ToColor(this.palette);
        }
        switch (this.settings.Level)
        {
            case 1:
            case 3:
            {
                return this.stops[1].Color.ToColor(this.palette);
            }
            case 2:
            case 4:
            {
                return this.stops[0].Color.ToColor(this.palette);
            }
        }
        return Color.Empty;
    }
    internal double Ratio()
    {
        if (this.settings != null)
        {
            return this.settings.Scale;
        }
        return 0.0;
    }
    /// <summary>
    /// Sets a preset look: the stops come from PaletteBuilder for the layout mode, and the flags
    /// select the variant.
    /// </summary>
    internal void Configure(LayoutMode kind, ColorMode2 style, int variant)
    {
        this.mode = kind;
        this.settings = new ProcessingOptions() { Binding = FrameKind.Preset, Orientation = (Orientation3)style, Level = variant };
        switch (style)
        {
            case ColorMode2.DiagonalUp:
            case ColorMode2.DiagonalDown:
            case ColorMode2.Horizontal:
            case ColorMode2.Vertical:
            {
                AngleFill angleFill = new AngleFill();
                this.fill = angleFill;
                switch (style)
                {
                    case ColorMode2.DiagonalUp:
                    {
                        angleFill.Offset = 315 * SpreadsheetConstants.MillisecondsPerMinute;
                        break;
                    }
                    case ColorMode2.DiagonalDown:
                    {
                        angleFill.Offset = 45 * SpreadsheetConstants.MillisecondsPerMinute;
                        break;
                    }
                    case ColorMode2.Horizontal:
                    {
                        angleFill.Offset = 5400000;
                        break;
                    }
                    case ColorMode2.Vertical:
                    {
                        angleFill.Offset = 0;
                        break;
                    }
                }
                // Scaled is set for every angle style, whatever the variant.
                angleFill.HasValue = true;
                // A variant outside 1 to 4 leaves the previous stops in place.
                switch (variant)
                {
                    case 1:
                    {
                        this.stops = PaletteBuilder.CreateFromKind(this, kind, false, false);
                        break;
                    }
                    case 2:
                    {
                        this.stops = PaletteBuilder.CreateFromKind(this, kind, true, false);
                        break;
                    }
                    case 3:
                    {
                        this.stops = PaletteBuilder.CreateFromKind(this, kind, false, true);
                        break;
                    }
                    case 4:
                    {
                        this.stops = PaletteBuilder.CreateFromKind(this, kind, true, true);
                        break;
                    }
                }
                break;
            }
            case ColorMode2.FromCenter:
            {
                // Only variant 1 passes true, so every other variant builds the same stops.
                this.stops = PaletteBuilder.CreateFromKind(this, kind, variant == 1, false);
                BoxLayout box = new BoxLayout();
                box.Format = BorderStyle6.Rectangle;
                this.fill = box;
                box.ColumnSpan = box.Row = box.RowSpan = box.Column = 50000;
                break;
            }
            case ColorMode2.FromCorner:
            {
                BoxLayout box = new BoxLayout();
                box.Format = BorderStyle6.Rectangle;
                this.fill = box;
                this.stops = PaletteBuilder.CreateFromKind(this, kind, false, false);
                switch (variant)
                {
                    case 1:
                    {
                        box.ColumnSpan = box.RowSpan = 100000;
                        break;
                    }
                    case 2:
                    {
                        box.ColumnSpan = box.Column = 100000;
                        break;
                    }
                    case 3:
                    {
                        box.RowSpan = box.Row = 100000;
                        break;
                    }
                    case 4:
                    {
                        box.Row = box.Column = 100000;
                        break;
                    }
                }
                break;
            }
        }
    }
    /// <summary>
    /// Builds the stops from stored bytes. The look is reported as two-color only when the stop
    /// count matches the variant: two stops for variants 1 and 2, three for variants 3 and 4.
    /// </summary>
    internal void LoadFromBytes(byte[] data, ColorMode2 style, int variant)
    {
        // Level is not set here. Unless the two-color test below passes, it keeps the ProcessingOptions
        // default.
        this.settings = new ProcessingOptions() { Binding = FrameKind.Preset, Orientation = (Orientation3)style };
        switch (style)
        {
            case ColorMode2.DiagonalUp:
            case ColorMode2.DiagonalDown:
            case ColorMode2.Horizontal:
            case ColorMode2.Vertical:
            {
                AngleFill angleFill = new AngleFill();
                this.fill = angleFill;
                switch (style)
                {
                    case ColorMode2.DiagonalUp:
                    {
                        angleFill.Offset = 315 * SpreadsheetConstants.MillisecondsPerMinute;
                        break;
                    }
                    case ColorMode2.DiagonalDown:
                    {
                        angleFill.Offset = 45 * SpreadsheetConstants.MillisecondsPerMinute;
                        break;
                    }
                    case ColorMode2.Horizontal:
                    {
                        angleFill.Offset = 5400000;
                        break;
                    }
                    case ColorMode2.Vertical:
                    {
                        angleFill.Offset = 0;
                        break;
                    }
                }
                angleFill.HasValue = true;
                bool twoColor = false;
                switch (variant)
                {
                    case 1:
                    {
                        this.stops = PaletteBuilder.BuildFromBytes(this, data, false, false);
                        twoColor = this.stops.Count == 2;
                        break;
                    }
                    case 2:
                    {
                        this.stops = PaletteBuilder.BuildFromBytes(this, data, true, false);
                        twoColor = this.stops.Count == 2;
                        break;
                    }
                    case 3:
                    {
                        this.stops = PaletteBuilder.BuildFromBytes(this, data, false, true);
                        twoColor = this.stops.Count == 3;
                        break;
                    }
                    case 4:
                    {
                        this.stops = PaletteBuilder.BuildFromBytes(this, data, true, true);
                        twoColor = this.stops.Count == 3;
                        break;
                    }
                }
                if (twoColor)
                {
                    this.settings.Binding = FrameKind.TwoColor;
                    this.settings.Level = variant;
                }
                break;
            }
            case ColorMode2.FromCenter:
            {
                this.stops = PaletteBuilder.BuildFromBytes(this, data, variant == 1, false);
                BoxLayout box = new BoxLayout();
                box.Format = BorderStyle6.Rectangle;
                this.fill = box;
                box.ColumnSpan = box.Row = box.RowSpan = box.Column = 50000;
                break;
            }
            case ColorMode2.FromCorner:
            {
                this.stops = PaletteBuilder.BuildFromBytes(this, data, false, false);
                BoxLayout box = new BoxLayout();
                box.Format = BorderStyle6.Rectangle;
                this.fill = box;
                switch (variant)
                {
                    case 1:
                    {
                        box.ColumnSpan = box.RowSpan = 100000;
                        break;
                    }
                    case 2:
                    {
                        box.ColumnSpan = box.Column = 100000;
                        break;
                    }
                    case 3:
                    {
                        box.RowSpan = box.Row = 100000;
                        break;
                    }
                    case 4:
                    {
                        box.Row = box.Column = 100000;
                        break;
                    }
                }
                break;
            }
        }
    }
#if MELLARIO_FILLSTYLE_UNUSED // ApplyOneColor/ApplyTwoColors are named by no other file
    public void ApplyOneColor(Color color, double ratio, ColorMode2 style, int variant)
    {
        this.ApplyColors(FrameKind.OneColor, color, ratio, color, style, variant);
    }
    public void ApplyTwoColors(Color first, Color second, ColorMode2 style, int variant)
    {
        this.ApplyColors(FrameKind.TwoColor, first, 0.0, second, style, variant);
    }
#endif
    /// <summary>
    /// Same layout as ApplyColors, but takes ColorSpec values directly and applies no blending.
    /// </summary>
    internal void Build(FrameKind kind, ColorSpec first, double ratio, ColorSpec second, ColorMode2 style, int variant)
    {
        ColorEntry entry;
        this.settings = new ProcessingOptions() { Orientation = (Orientation3)style, Level = variant, Scale = ratio, Binding = kind };
        switch (style)
        {
            case ColorMode2.DiagonalUp:
            case ColorMode2.DiagonalDown:
            case ColorMode2.Horizontal:
            case ColorMode2.Vertical:
            {
                AngleFill angleFill = new AngleFill();
                this.fill = angleFill;
                switch (style)
                {
                    case ColorMode2.DiagonalUp:
                    {
                        angleFill.Offset = 315 * SpreadsheetConstants.MillisecondsPerMinute;
                        break;
                    }
                    case ColorMode2.DiagonalDown:
                    {
                        angleFill.Offset = 45 * SpreadsheetConstants.MillisecondsPerMinute;
                        break;
                    }
                    case ColorMode2.Horizontal:
                    {
                        angleFill.Offset = 5400000;
                        break;
                    }
                    case ColorMode2.Vertical:
                    {
                        angleFill.Offset = 0;
                        break;
                    }
                }
                angleFill.HasValue = true;
                switch (variant)
                {
                    case 1:
                    {
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(0.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(100.0);
                        this.stops.Add(entry);
                        break;
                    }
                    case 2:
                    {
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(0.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(100.0);
                        this.stops.Add(entry);
                        break;
                    }
                    case 3:
                    {
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(0.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(50.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(100.0);
                        this.stops.Add(entry);
                        break;
                    }
                    case 4:
                    {
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(0.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(50.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(100.0);
                        this.stops.Add(entry);
                        break;
                    }
                }
                break;
            }
            case ColorMode2.FromCenter:
            {
                // Any variant other than 1 swaps the colors, so stop 0 gets the second color.
                if (variant != 1)
                {
                    ColorSpec swap = first;
                    first = second;
                    second = swap;
                }
                entry = new ColorEntry(this.stops);
                entry.Color = first;
                entry.SetPosition(0.0);
                this.stops.Add(entry);
                entry = new ColorEntry(this.stops);
                entry.Color = second;
                entry.SetPosition(100.0);
                this.stops.Add(entry);
                BoxLayout box = new BoxLayout();
                box.Format = BorderStyle6.Rectangle;
                this.fill = box;
                box.ColumnSpan = box.Row = box.RowSpan = box.Column = 50000;
                break;
            }
            case ColorMode2.FromCorner:
            {
                entry = new ColorEntry(this.stops);
                entry.Color = first;
                entry.SetPosition(0.0);
                this.stops.Add(entry);
                entry = new ColorEntry(this.stops);
                entry.Color = second;
                entry.SetPosition(100.0);
                this.stops.Add(entry);
                BoxLayout box = new BoxLayout();
                box.Format = BorderStyle6.Rectangle;
                this.fill = box;
                // Variant 1 leaves every box edge at its default.
                switch (variant)
                {
                    case 2:
                    {
                        box.RowSpan = box.Column = 100000;
                        break;
                    }
                    case 3:
                    {
                        box.ColumnSpan = box.Row = 100000;
                        break;
                    }
                    case 4:
                    {
                        box.ColumnSpan = box.RowSpan = 100000;
                        box.Row = box.Column = 100000;
                        break;
                    }
                }
                break;
            }
        }
    }
#if MELLARIO_FILLSTYLE_UNUSED // ApplyColors is called only by ApplyOneColor/ApplyTwoColors (under #if above)
    /// <summary>
    /// Builds stops from plain colors. In one-color mode the second stop is the first color run
    /// through Blend with ratio, so ratio 0 gives black, 0.5 the same color and 1 white.
    /// </summary>
    private void ApplyColors(FrameKind kind, Color firstColor, double ratio, Color secondColor, ColorMode2 style, int variant)
    {
        ColorEntry entry;
        // Settings are stored as given rather than derived, so later reads of Level and
        // CurrentColorMode return these exact values.
        this.settings = new ProcessingOptions() { Orientation = (Orientation3)style, Level = variant, Scale = ratio, Binding = kind };
        ColorSpec first = new ColorSpec(true);
        ColorSpec second = new ColorSpec(true);
        first.SetMode(ColorMode.Rgb, firstColor.ToArgb());
        if (kind != FrameKind.OneColor)
        {
            second.SetMode(ColorMode.Rgb, secondColor.ToArgb());
        }
        else
        {
            // Example: red channel 200 with ratio 0.25 gives factor 0.5 and a second-stop red of
            // 100.
            second.SetMode(ColorMode.Rgb, Blend(firstColor, ratio).ToArgb());
        }
        switch (style)
        {
            case ColorMode2.DiagonalUp:
            case ColorMode2.DiagonalDown:
            case ColorMode2.Horizontal:
            case ColorMode2.Vertical:
            {
                AngleFill angleFill = new AngleFill();
                this.fill = angleFill;
                switch (style)
                {
                    case ColorMode2.DiagonalUp:
                    {
                        angleFill.Angle = 315 * SpreadsheetConstants.MillisecondsPerMinute;
                        break;
                    }
                    case ColorMode2.DiagonalDown:
                    {
                        angleFill.Angle = 45 * SpreadsheetConstants.MillisecondsPerMinute;
                        break;
                    }
                    case ColorMode2.Horizontal:
                    {
                        angleFill.Angle = 5400000;
                        break;
                    }
                    case ColorMode2.Vertical:
                    {
                        angleFill.Angle = 0;
                        break;
                    }
                }
                angleFill.Scaled = true;
                // Entries are appended to the current stops without clearing them, so the
                // collection is expected to be empty on entry, or the new stops follow the old
                // ones.
                switch (variant)
                {
                    case 1:
                    {
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(0.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(100.0);
                        this.stops.Add(entry);
                        break;
                    }
                    // Variants 2 and 4 put the second color at position 0. Paint, StartColor and
                    // EndColor swap stops 0 and 1 for these levels so the first color still comes
                    // out as the start color.
                    case 2:
                    {
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(0.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(100.0);
                        this.stops.Add(entry);
                        break;
                    }
                    // Variants 3 and 4 mirror the gradient with three stops at 0, 50 and 100.
                    // EnsureSettings recognises exactly this layout as two-color level 3 or 4.
                    case 3:
                    {
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(0.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(50.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(100.0);
                        this.stops.Add(entry);
                        break;
                    }
                    case 4:
                    {
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(0.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = first;
                        entry.SetPosition(50.0);
                        this.stops.Add(entry);
                        entry = new ColorEntry(this.stops);
                        entry.Color = second;
                        entry.SetPosition(100.0);
                        this.stops.Add(entry);
                        break;
                    }
                }
                break;
            }
            case ColorMode2.FromCenter:
            {
                // Any variant other than 1 swaps the colors, so the first color sits at the outer
                // end.
                if (variant != 1)
                {
                    ColorSpec swap = first;
                    first = second;
                    second = swap;
                }
                entry = new ColorEntry(this.stops);
                entry.Color = first;
                entry.SetPosition(0.0);
                this.stops.Add(entry);
                entry = new ColorEntry(this.stops);
                entry.Color = second;
                entry.SetPosition(100.0);
                this.stops.Add(entry);
                BoxLayout box = new BoxLayout();
                box.Kind = Orientation4.Rectangle;
                this.fill = box;
                box.Right = box.Left = box.Bottom = box.Top = 50000;
                break;
            }
            case ColorMode2.FromCorner:
            {
                entry = new ColorEntry(this.stops);
                entry.Color = first;
                entry.SetPosition(0.0);
                this.stops.Add(entry);
                entry = new ColorEntry(this.stops);
                entry.Color = second;
                entry.SetPosition(100.0);
                this.stops.Add(entry);
                BoxLayout box = new BoxLayout();
                box.Kind = Orientation4.Rectangle;
                this.fill = box;
                switch (variant)
                {
                    case 1:
                    {
                        box.Right = box.Bottom = 100000;
                        break;
                    }
                    case 2:
                    {
                        box.Right = box.Top = 100000;
                        break;
                    }
                    case 3:
                    {
                        box.Bottom = box.Left = 100000;
                        break;
                    }
                    case 4:
                    {
                        box.Left = box.Top = 100000;
                        break;
                    }
                }
                break;
            }
        }
    }
#endif
    /// <summary>
    /// Returns the stored kind, deriving it from the fill first if needed.
    /// </summary>
    internal FrameKind Render()
    {
        this.EnsureSettings(this.palette);
        return this.settings.Binding;
    }
    internal LayoutMode Mode()
    {
        return this.mode;
    }
    /// <summary>
    /// Changing the layout mode turns existing settings into a preset and replaces the stops with
    /// the default variant for that mode.
    /// </summary>
    internal void SetMode(LayoutMode kind)
    {
        this.mode = kind;
        if (this.settings != null)
        {
            this.settings.Binding = FrameKind.Preset;
        }
        this.stops = PaletteBuilder.CreateFromKind(this, kind, false, false);
    }
    internal int Level()
    {
        this.EnsureSettings(this.palette);
        return this.settings.Level;
    }
    internal ColorMode2 CurrentColorMode()
    {
        this.EnsureSettings(this.palette);
        return (ColorMode2)this.settings.Orientation;
    }
    /// <summary>
    /// Works the settings back out of a stored fill only when none exist yet. Apply clears settings
    /// so the next read comes through here again.
    /// </summary>
    private void EnsureSettings(Workbook3 workbook)
    {
        if (this.settings != null)
        {
            return;
        }
        this.settings = new ProcessingOptions();
        // With no fill the settings stay at their defaults.
        if (this.fill == null)
        {
            return;
        }
        if (this.fill is AngleFill)
        {
            AngleFill angleFill = (AngleFill)this.fill;
            int angle = angleFill.Offset;
            // Stored angles other than the recognised ones fall back to Horizontal.
            if (angle > 2700000)
            {
                if (angle == 5400000)
                {
                    this.settings.Orientation = Orientation3.Horizontal;
                }
                else if (angle == 18900000)
                {
                    this.settings.Orientation = Orientation3.DiagonalUp;
                }
                else
                {
                    this.settings.Orientation = Orientation3.Horizontal;
                }
            }
            else if (angle == 0)
            {
                this.settings.Orientation = Orientation3.Vertical;
            }
            else if (angle == 2700000)
            {
                this.settings.Orientation = Orientation3.DiagonalDown;
            }
            else
            {
                this.settings.Orientation = Orientation3.Horizontal;
            }
            // Without stops the fill is treated as a preset with a transparent layout.
            if (this.stops == null)
            {
                this.settings.Binding = FrameKind.Preset;
                this.mode = LayoutMode.None;
                return;
            }
            switch (this.stops.Count)
            {
                // Zero or one stop leaves Kind and Level at their defaults.
                case 0:
                case 1:
                {
                    return;
                }
                case 2:
                {
                    this.settings.Level = 1;
                    this.settings.Binding = FrameKind.TwoColor;
                    return;
                }
                case 3:
                {
                    // Three stops count as two-color level 3 only when they lie at 0, 50 and 100
                    // and the outer two have the same RGB in this workbook.
                    if ((this.stops[0].Position() == 0.0) && (this.stops[1].Position() == 50.0) && (this.stops[2].Position() == 100.0)
                        && (this.stops[0].Color.ToRgb(workbook) == this.stops[2].Color.ToRgb(workbook)))
                    {
                        this.settings.Binding = FrameKind.TwoColor;
                        this.settings.Level = 3;
                        return;
                    }
                    // The level-4 test expects the stop at position 50 to come first in the
                    // collection, and compares the colors of the second and third stops.
                    if ((this.stops[0].Position() == 50.0) && (this.stops[1].Position() == 0.0) && (this.stops[2].Position() == 100.0)
                        && (this.stops[1].Color.ToRgb(workbook) == this.stops[2].Color.ToRgb(workbook)))
                    {
                        this.settings.Binding = FrameKind.TwoColor;
                        this.settings.Level = 4;
                        return;
                    }
                    // Any other three-stop layout is handled as a preset.
                    this.settings.Binding = FrameKind.Preset;
                    this.mode = LayoutMode.None;
                    return;
                }
                default:
                {
                    this.settings.Binding = FrameKind.Preset;
                    this.mode = LayoutMode.None;
                    return;
                }
            }
        }
        if (!(this.fill is BoxLayout))
        {
            return;
        }
        // Box fills count as two-color only with exactly two stops. Any other count, or no stops
        // at all, makes them a preset.
        bool twoStops = (this.stops != null) && (this.stops.Count == 2);
        BoxLayout box = (BoxLayout)this.fill;
        // A box with all four edges at 50000 reads back as FromCenter level 1, whatever the stop
        // order.
        if ((box.ColumnSpan == 50000) && (box.Column == 50000) && (box.Row == 50000) && (box.RowSpan == 50000))
        {
            this.settings.Orientation = Orientation3.FromCenter;
            this.settings.Level = 1;
            this.settings.Binding = twoStops ? FrameKind.TwoColor : FrameKind.Preset;
            return;
        }
        this.settings.Orientation = Orientation3.FromCorner;
        this.settings.Binding = twoStops ? FrameKind.TwoColor : FrameKind.Preset;
        // Level comes only from Top and Left. If Top is neither 0 nor 100000, Level keeps its
        // default.
        if (box.Column == 0)
        {
            this.settings.Level = (box.Row == 0) ? 1 : 3;
        }
        else if (box.Column == 100000)
        {
            this.settings.Level = (box.Row == 0) ? 2 : 4;
        }
    }
    /// <summary>
    /// Darkens toward black below 0.5 and lightens toward white above it. Exactly 0.5 returns the
    /// input unchanged, alpha included, while other levels return an opaque color.
    /// </summary>
    internal static Color Blend(Color color, double level)
    {
        int red = color.R;
        int green = color.G;
        int blue = color.B;
        if (level < 0.5)
        {
            // Example: level 0.25 gives factor 0.5, so red 200 becomes 100. Level must not go
            // below 0, or the components turn negative and Color.FromArgb throws.
            double factor = level * 2.0;
            color = Color.FromArgb((int)(red * factor), (int)(green * factor), (int)(blue * factor));
        }
        else if (level > 0.5)
        {
            // Example: level 0.75 gives factor 0.5, so red 55 becomes 55 + 200 * 0.5 = 155. Levels
            // above 1 push the components past 255, and Color.FromArgb throws.
            double factor = (level - 0.5) * 2.0;
            color = Color.FromArgb((int)(red + ((0xff - red) * factor)), (int)(green + ((0xff - green) * factor)), (int)(blue + ((0xff - blue) * factor)));
        }
        return color;
    }
}
