/*
 * Keeps the position and size of a chart text box, such as a data label, legend, axis title or
 * shape, in abstract layout units, and converts between those units and pixels on the chart view.
 * The setters store unit values and clear the matching auto flags. Layout starts from the pixel
 * rectangle in initialBounds and writes the result into currentBounds, applying unit offsets only
 * on axes whose auto flag is off. ComputeDisplayBounds and ComputeInitialDisplayBounds run the
 * reverse conversion from pixels back to units. The instance owns its font and fill style, which
 * Dispose releases.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Text;
using System.Windows.Forms;


internal partial class TextBoxLayout : ITextLayout
{

    /// <summary>
    /// Left, top, width and height below are layout units, not pixels; GetUnitRange gives the
    /// full-extent value (4000 or 1000) they are measured against.
    /// </summary>
    private ChartView chartView;
    private TileStyle textFlow;
    private ElementStyle formatSettings;
    private Font font;
    private Color fontColor;
    private int width;
    private int height;
    private int left;
    private int top;
    private object anchorObject;
    private AreaKind areaKind;
    /// <summary>
    /// Pixel extents used as the available area by kinds other than ChartArea, Legend and Shape
    /// when chart units are off; they must be set before any conversion for those kinds.
    /// </summary>
    private int fallbackWidth;
    private int fallbackHeight;
    private int unitRange;
    private bool useChartUnits;
    private bool disposed;

    /// <summary>
    /// Pixel result of Layout; each Layout call resets it from initialBounds first, so offsets
    /// never pile up over repeated calls.
    /// </summary>
    internal Rectangle currentBounds = Rectangle.Empty;
    internal Rectangle initialBounds = Rectangle.Empty;

    /// <summary>
    /// Each auto flag is true until the matching setter runs; Layout only moves an axis, or resizes
    /// a Shape, whose flag is false.
    /// </summary>
    private bool autoLeft = true;
    private bool autoTop = true;
    private bool autoSize = true;
    private bool isDefault = true;


    internal TextBoxLayout(ChartView view, object anchor, AreaKind kind)
    {
        chartView = view;
        left = 0;
        top = 0;

        width = 0;
        height = 0;

        textFlow = new TileStyle(view);
        formatSettings = new ElementStyle(view);
        fontColor = Color.Black;
        currentBounds = Rectangle.Empty;
        initialBounds = Rectangle.Empty;

        anchorObject = anchor;
        areaKind = kind;
    }

    internal ChartView GetSheet()
    {
        return chartView;
    }

    internal object GetAnchorObject()
    {
        return anchorObject;
    }

    public bool IsDefault()
    {
        return isDefault;
    }
    public void IsDefault(bool value)
    {
        isDefault = value;
    }

    public bool UseChartUnits()
    {
        return useChartUnits;
    }
    public void UseChartUnits(bool value)
    {
        useChartUnits = value;
    }

    internal TileStyle GetTextFlow()
    {
        return textFlow;
    }
    public BrushHost GetBrushHost()
    {
        return textFlow;
    }

    internal ElementStyle GetFormatSettings()
    {
        return formatSettings;
    }
    public BorderWriter FormatSettings()
    {
        return formatSettings;
    }

    /// <summary>
    /// Builds the font lazily on first read and also overwrites fontColor then, so a color set
    /// through FontColor before the first read is replaced by the chart color or black.
    /// </summary>
    public Font CellFont()
    {
        if (font == null)
        {
            // Kinds other than None inherit a clone of the chart font, so disposing this object's
            // font leaves the chart's own font untouched.
            if (areaKind != AreaKind.None)
            {
                font = DrawingUtils.CloneFont(chartView.GetChartFont());
                FontColor(chartView.GetChartColor());
            }
            else
            {
                font = DrawingUtils.CreateFontSafe(Encoding.GetEncoding("gb2312").GetString(new byte[] { 161, 170, 205, 168 }), 10f, System.Drawing.FontStyle.Regular);
                FontColor(Color.Black);
            }
        }
        return font;
    }
    /// <summary>
    /// The font passed in becomes owned here: ReleaseResources disposes whatever font is held, and
    /// the previous font is not disposed when replaced.
    /// </summary>
    public void CellFont(Font value)
    {
        font = value;
    }
    internal void ApplyFont(Font value)
    {
        font = value;
    }

    public Color FontColor()
    {
        return fontColor;
    }
    public void FontColor(Color value)
    {
        fontColor = value;
    }

    /// <summary>
    /// For ChartArea and Shape with auto size off, the width is cut so left plus width stays within
    /// the 4000-unit extent; for example left 3500 and width 800 give 500.
    /// </summary>
    public virtual int BoundsWidth()
    {
        AreaKind kind = areaKind;
        if (kind == AreaKind.ChartArea || kind == AreaKind.Shape)
        {
            if (IsEnabled())
                return width;
            if (width + BoundsLeft() <= 4000)
                return width;
            return 4000 - BoundsLeft();
        }
        return width;
    }
    public virtual void BoundsWidth(int value)
    {
        width = value;
        autoSize = false;
    }

    /// <summary>
    /// Same clipping as BoundsWidth on the vertical axis, using the clamped top from GetLineCount;
    /// other kinds and auto-sized boxes return the stored height as is.
    /// </summary>
    public virtual int BoundsHeight()
    {
        AreaKind kind = areaKind;
        if (kind == AreaKind.ChartArea || kind == AreaKind.Shape)
        {
            if (IsEnabled())
                return height;
            if (height + GetLineCount() <= 4000)
                return height;
            return 4000 - GetLineCount();
        }
        return height;
    }
    public virtual void BoundsHeight(int value)
    {
        height = value;
        autoSize = false;
    }

    /// <summary>
    /// ChartArea and Shape never report a negative left; it is clamped to 0, while other kinds may
    /// keep negative offsets for relative placement.
    /// </summary>
    public virtual int BoundsLeft()
    {
        AreaKind kind = areaKind;
        if (kind == AreaKind.ChartArea || kind == AreaKind.Shape)
        {
            if (left < 0)
                return 0;
            return left;
        }
        return left;
    }
    public virtual void BoundsLeft(int value)
    {
        left = value;
        autoLeft = false;
    }

    /// <summary>
    /// Returns the top offset in units, clamped to 0 for ChartArea and Shape exactly as BoundsLeft
    /// does for left.
    /// </summary>
    public virtual int GetLineCount()
    {
        AreaKind kind = areaKind;
        if (kind == AreaKind.ChartArea || kind == AreaKind.Shape)
        {
            if (top < 0)
                return 0;
            return top;
        }
        return top;
    }
    public virtual void BoundsTop(int value)
    {
        top = value;
        autoTop = false;
    }

    /// <summary>
    /// Returns the raw stored fields, without the clamping and clipping the individual getters
    /// apply.
    /// </summary>
    public virtual Rectangle GetBounds()
    {
        return new Rectangle(left, top, width, height);
    }
    /// <summary>
    /// Clears all three auto flags, so the next Layout applies left, top and, for shapes, size.
    /// </summary>
    public virtual void Bounds(Rectangle value)
    {
        left = value.X;
        top = value.Y;
        width = value.Width;
        height = value.Height;
        autoLeft = false;
        autoTop = false;
        autoSize = false;
    }

    public bool IsWrapped()
    {
        return autoLeft;
    }
    public void IsAutoWidth(bool value)
    {
        autoLeft = value;
    }

    public bool IsVisible()
    {
        return autoTop;
    }
    public void IsAutoHeight(bool value)
    {
        autoTop = value;
    }

    public bool IsEnabled()
    {
        return autoSize;
    }
    public void IsAutoSize(bool value)
    {
        autoSize = value;
    }

    /// <summary>
    /// Converts unit width and height to pixels as value times available pixels over unit range;
    /// for example width 1000 with 800 available pixels and range 4000 gives 200.
    /// </summary>
    internal System.Drawing.Size ComputeSize()
    {
        int w = DrawingUtils.RoundHalfUp((float)BoundsWidth() * (float)AvailableWidth() / GetUnitRange());
        int h = DrawingUtils.RoundHalfUp((float)BoundsHeight() * (float)AvailableHeight() / GetUnitRange());
        return new System.Drawing.Size(w, h);
    }
    internal int ComputeWidth()
    {
        return DrawingUtils.RoundHalfUp((float)BoundsWidth() * (float)AvailableWidth() / GetUnitRange());
    }
    internal int ComputeHeight()
    {
        return DrawingUtils.RoundHalfUp((float)BoundsHeight() * (float)AvailableHeight() / GetUnitRange());
    }
    /// <summary>
    /// Uses the clamped BoundsLeft, so for ChartArea and Shape a negative left scales to 0 pixels.
    /// </summary>
    internal int ComputeLeft()
    {
        return DrawingUtils.RoundHalfUp((float)BoundsLeft() * (float)AvailableWidth() / GetUnitRange());
    }
    internal int ComputeTop()
    {
        return DrawingUtils.RoundHalfUp((float)GetLineCount() * (float)AvailableHeight() / GetUnitRange());
    }


    /// <summary>
    /// Pattern stays Line unless the box is a data label, so the Bar swaps below never apply to
    /// DisplayUnit.
    /// </summary>
    internal void Layout()
    {
        currentBounds.X = initialBounds.X;
        currentBounds.Y = initialBounds.Y;
        currentBounds.Width = initialBounds.Width;
        currentBounds.Height = initialBounds.Height;
        PatternKind2 pattern = PatternKind2.Line;
        int gap = AxisScaleSolver.LargeGap;

        if (areaKind == AreaKind.DataLabel)
        {
            if (anchorObject is ChartSeriesGroup)
            {
                pattern = ((ChartSeriesGroup)anchorObject).GetBaseType();
            }
            else
            {
                pattern = ((ShapeElement)anchorObject).Owner().ncx().GetBaseType();
            }
            // Data labels on radar and surface charts stay at their initial pixel bounds with no
            // offset applied.
            if (pattern == PatternKind2.Radar || pattern == PatternKind2.Surface)
            {
                return;
            }
        }

        if (!autoLeft)
        {
            // Data labels and display units without chart units are placed relative to their
            // initial position: the unit offset is added to the initial X.
            if ((areaKind == AreaKind.DataLabel || areaKind == AreaKind.DisplayUnit) && !UseChartUnits())
            {
                int x = currentBounds.X;
                // For bar charts the axes are swapped: top is put into left for the moment so
                // ComputeLeft scales the vertical offset against the available width, it is
                // subtracted, and left is restored straight after.
                if (pattern == PatternKind2.Bar)
                {
                    int savedLeft = left;
                    left = top;
                    x -= ComputeLeft();
                    left = savedLeft;
                }
                else
                {
                    x += ComputeLeft();
                }
                // Keeps the box at least one gap from the left edge, then pulls it back if its
                // right side would come within the gap of the chart's right edge.
                currentBounds.X = x >= gap ? x : gap;
                if (currentBounds.Right + gap > chartView.GetWidth())
                {
                    currentBounds.X = chartView.GetWidth() - gap - currentBounds.Width;
                }
            }
            else if ((areaKind == AreaKind.Legend || areaKind == AreaKind.AxisTitle || areaKind == AreaKind.PlotArea) && !UseChartUnits())
            {
                int x = currentBounds.X;
                // Axis titles shift by the anchor side Palette() reports: on Left or Right the
                // sign depends on isInteractive, and on Bottom or Top the top offset is borrowed
                // as for bar labels.
                if (GetAnchorObject() is ChartLayout && areaKind == AreaKind.AxisTitle)
                {
                    ChartLayout axis = (ChartLayout)GetAnchorObject();
                    if (axis.Palette() == AnchorKind2.Left || axis.Palette() == AnchorKind2.Right)
                    {
                        if (axis.isInteractive)
                            x += ComputeLeft();
                        else
                            x -= ComputeLeft();
                    }
                    else if (axis.Palette() == AnchorKind2.Bottom || axis.Palette() == AnchorKind2.Top)
                    {
                        int savedLeft = left;
                        left = top;
                        x += ComputeLeft();
                        left = savedLeft;
                    }
                    else
                    {
                        x += ComputeLeft();
                    }
                }
                else
                {
                    x += ComputeLeft();
                }
                currentBounds.X = x >= gap ? x : gap;
                if (currentBounds.Right + gap > chartView.GetWidth())
                {
                    currentBounds.X = chartView.GetWidth() - gap - currentBounds.Width;
                }
            }
            else if (areaKind != AreaKind.ChartArea)
            {
                currentBounds.X = ComputeLeft();
                if (areaKind == AreaKind.Shape)
                {
                    currentBounds.X += gap;
                }
            }
        }

        if (!autoTop)
        {
            // Vertical counterpart of the horizontal placement above, with top and left swapped
            // and clamping against the chart height.
            if ((areaKind == AreaKind.DataLabel || areaKind == AreaKind.DisplayUnit) && !UseChartUnits())
            {
                int y = currentBounds.Y;
                if (pattern == PatternKind2.Bar)
                {
                    int savedTop = top;
                    top = left;
                    y -= ComputeTop();
                    top = savedTop;
                }
                else
                {
                    y += ComputeTop();
                }
                currentBounds.Y = y >= gap ? y : gap;
                if (currentBounds.Bottom + gap > chartView.get_Height())
                {
                    currentBounds.Y = chartView.get_Height() - gap - currentBounds.Height;
                }
            }
            else if ((areaKind == AreaKind.Legend || areaKind == AreaKind.AxisTitle || areaKind == AreaKind.PlotArea) && !UseChartUnits())
            {
                int y = currentBounds.Y;
                if (GetAnchorObject() is ChartLayout && areaKind == AreaKind.AxisTitle)
                {
                    ChartLayout axis = (ChartLayout)GetAnchorObject();
                    if (axis.Palette() == AnchorKind2.Left || axis.Palette() == AnchorKind2.Right)
                    {
                        y -= ComputeTop();
                    }
                    else if (axis.Palette() == AnchorKind2.Bottom || axis.Palette() == AnchorKind2.Top)
                    {
                        // Bottom and Top axes borrow left as the vertical offset, with
                        // isInteractive choosing the sign the other way round from the horizontal
                        // case.
                        int savedTop = top;
                        top = left;
                        if (!axis.isInteractive)
                            y += ComputeTop();
                        else
                            y -= ComputeTop();
                        top = savedTop;
                    }
                    else
                    {
                        y += ComputeTop();
                    }
                }
                else
                {
                    y += ComputeTop();
                }
                currentBounds.Y = y >= gap ? y : gap;
                if (currentBounds.Bottom + gap > chartView.get_Height())
                {
                    currentBounds.Y = chartView.get_Height() - gap - currentBounds.Height;
                }
            }
            else if (areaKind != AreaKind.ChartArea)
            {
                currentBounds.Y = ComputeTop();
                if (areaKind == AreaKind.Shape)
                {
                    currentBounds.Y += gap;
                }
            }
        }

        // Only shapes with auto size off get a size computed from units; every other box keeps its
        // initial pixel size.
        if (!autoSize && areaKind == AreaKind.Shape)
        {
            System.Drawing.Size size = ComputeSize();
            currentBounds.Width = size.Width;
            currentBounds.Height = size.Height;
        }
    }

    internal void SetFallbackWidth(int value)
    {
        fallbackWidth = value;
    }
    internal void SetFallbackHeight(int value)
    {
        fallbackHeight = value;
    }

    /// <summary>
    /// Gives how many units five pixels span; with range 4000 and 400 pixels available this is 50.
    /// </summary>
    internal int ScaledHeight()
    {
        return DrawingUtils.RoundHalfUp(5f * GetUnitRange() / AvailableHeight());
    }
    internal int ScaledWidth()
    {
        return DrawingUtils.RoundHalfUp(5f * GetUnitRange() / AvailableWidth());
    }

    /// <summary>
    /// ChartArea, Legend and Shape always measure against the chart width less a gap on each side;
    /// other kinds use fallbackWidth unless chart units are on.
    /// </summary>
    private int AvailableWidth()
    {
        int gap = AxisScaleSolver.LargeGap;
        AreaKind kind = areaKind;
        if (kind == AreaKind.ChartArea || kind == AreaKind.Legend || kind == AreaKind.Shape)
        {
            return chartView.GetWidth() - 2 * gap;
        }
        if (!UseChartUnits())
        {
            return fallbackWidth;
        }
        return chartView.GetWidth() - 2 * gap;
    }

    private int AvailableHeight()
    {
        int gap = AxisScaleSolver.LargeGap;
        AreaKind kind = areaKind;
        if (kind == AreaKind.ChartArea || kind == AreaKind.Legend || kind == AreaKind.Shape)
        {
            return chartView.get_Height() - 2 * gap;
        }
        if (!UseChartUnits())
        {
            return fallbackHeight;
        }
        return chartView.get_Height() - 2 * gap;
    }

    /// <summary>
    /// Relative kinds use a 1000-unit range unless chart units are on; ChartArea, Legend and Shape
    /// always use 4000, and any other kind uses the unitRange field.
    /// </summary>
    private int GetUnitRange()
    {
        switch (areaKind)
        {
            case AreaKind.ChartArea:
            case AreaKind.Legend:
            case AreaKind.Shape:
                return 4000;
            case AreaKind.AxisTitle:
            case AreaKind.DataLabel:
            case AreaKind.PlotArea:
            case AreaKind.DisplayUnit:
                if (!UseChartUnits())
                {
                    return 1000;
                }
                return 4000;
            default:
                return unitRange;
        }
    }

    /// <summary>
    /// Runs Layout and converts its pixel result back to units, always against a 4000-unit range
    /// and the chart size less two gaps, whatever the box's own unit range.
    /// </summary>
    internal Rectangle ComputeDisplayBounds()
    {
        Layout();
        Rectangle bounds = new Rectangle(currentBounds.X, currentBounds.Y, currentBounds.Width, currentBounds.Height);
        int gap = AxisScaleSolver.LargeGap;
        // The gap is removed only when the coordinate lies beyond it, so a box at or inside the
        // margin keeps its value instead of going to zero or below.
        if (bounds.X > gap)
        {
            bounds.X -= gap;
        }
        if (bounds.Y > gap)
        {
            bounds.Y -= gap;
        }

        int range = 4000;
        int chartHeight = chartView.get_Height() - 2 * gap;
        int chartWidth = chartView.GetWidth() - 2 * gap;
        PatternKind2 pattern = PatternKind2.Line;
        if (areaKind == AreaKind.DataLabel)
        {
            if (anchorObject is ChartSeriesGroup)
            {
                pattern = ((ChartSeriesGroup)anchorObject).GetBaseType();
            }
            else
            {
                pattern = ((ShapeElement)anchorObject).Owner().ncx().GetBaseType();
            }
        }

        // Bar data labels swap axes back: the pixel Y becomes unit X and the pixel X becomes unit
        // Y, mirroring the swap in Layout.
        if (areaKind == AreaKind.DataLabel && pattern == PatternKind2.Bar)
        {
            int x = bounds.X;
            bounds.X = DrawingUtils.RoundHalfUp((double)range * bounds.Y / chartHeight);
            bounds.Y = DrawingUtils.RoundHalfUp((double)range * x / chartWidth);
        }
        else
        {
            // For example X of 200 pixels after the gap, with 800 pixels of chart width, gives
            // 4000 times 200 over 800, which is 1000 units.
            bounds.X = DrawingUtils.RoundHalfUp((double)range * bounds.X / chartWidth);
            bounds.Y = DrawingUtils.RoundHalfUp((double)range * bounds.Y / chartHeight);
        }
        bounds.Width = DrawingUtils.RoundHalfUp((double)range * bounds.Width / chartWidth);
        bounds.Height = DrawingUtils.RoundHalfUp((double)range * bounds.Height / chartHeight);
        return bounds;
    }

    /// <summary>
    /// Converts initialBounds, not the laid-out bounds, to units using the box's own unit range and
    /// available area; Layout is not run and no Bar swap is done.
    /// </summary>
    internal Rectangle ComputeInitialDisplayBounds()
    {
        Rectangle bounds = new Rectangle(initialBounds.X, initialBounds.Y, initialBounds.Width, initialBounds.Height);
        int gap = AxisScaleSolver.LargeGap;
        if (bounds.X > gap)
        {
            bounds.X -= gap;
        }
        if (bounds.Y > gap)
        {
            bounds.Y -= gap;
        }
        bounds.X = DrawingUtils.RoundHalfUp((double)GetUnitRange() * bounds.X / AvailableWidth());
        bounds.Y = DrawingUtils.RoundHalfUp((double)GetUnitRange() * bounds.Y / AvailableHeight());
        bounds.Width = DrawingUtils.RoundHalfUp((double)GetUnitRange() * bounds.Width / AvailableWidth());
        bounds.Height = DrawingUtils.RoundHalfUp((double)GetUnitRange() * bounds.Height / AvailableHeight());
        return bounds;
    }

    /// <summary>
    /// Returns the height of the current font from the sheet's render context, rounded up; reading
    /// CellFont may create the font.
    /// </summary>
    internal float ComputeScale()
    {
        return DrawingUtils.RoundUp(GetSheet().GetRenderContext().Context().GetFontHeight(CellFont()));
    }

    /// <summary>
    /// Runs Layout and returns true when the laid-out width or height is zero or negative; only a
    /// box with both sides positive gives false.
    /// </summary>
    internal bool HasValidBounds()
    {
        Layout();
        if (currentBounds.Width <= 0)
        {
            return true;
        }
        if (currentBounds.Height > 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The finalizer passes false, so managed objects are left alone and only the disposed flag is
    /// set.
    /// </summary>
    ~TextBoxLayout()
    {
        ReleaseResources(false);
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls harmless; with disposing true it releases the held
    /// font and the fill style.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        if (disposing)
        {
            if (font != null)
            {
                font.Dispose();
            }
            if (textFlow != null)
            {
                textFlow.Dispose();
            }
        }
        disposed = true;
    }
}
