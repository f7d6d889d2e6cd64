/*
 * Turns a shape's theme style references into concrete pens, brushes and line formats, choosing
 * colors and fill styles for a series position by cycling through the reference's arrays. Effects
 * must be assigned before nearly every member runs, because the reference checks, color lookups
 * and style creation all read it. The shared Transform element is created lazily from a style
 * built from Effects at that moment, then reused. CreateOutline and Render each overwrite its
 * Fill, and Render also its Bounds, before passing it to the theme's builders.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal abstract class ThemedShapeBase : IProviderSource
{
    private readonly ChartContext2 context;
    private BoundsVisitor measurer;
    private ChartElement transform;
    private ShapeStyle style;
    private ShapeStyleReference effects;

    internal ThemedShapeBase(ChartContext2 context)
    {
        this.context = context;
    }

    internal ChartElement Transform
    {
        get
        {
            // Created once, so a later change to Effects does not rebuild the style captured here.
            if (this.transform == null)
            {
                this.transform = new ChartElement(this, this.context.DataSet, this.Style);
                this.transform.Spacing = 1d;
                this.transform.Padding = 1d;
            }

            return this.transform;
        }
    }

    private ShapeStyle Style
    {
        get
        {
            if (this.style == null)
            {
                this.style = this.CreateStyle();
            }

            return this.style;
        }
    }

    internal ShapeStyleReference Effects
    {
        get
        {
            return this.effects;
        }

        set
        {
            this.effects = value;
        }
    }

    private BoundsVisitor Measurer
    {
        get
        {
            if (this.measurer == null)
            {
                this.measurer = new BoundsVisitor();
            }

            return this.measurer;
        }
    }

    FillBuilder IProviderSource.Provide()
    {
        // No fill builder is supplied through this source.
        return null;
    }

    internal void ApplyElement(DrawingElement element, int index)
    {
        LineFormat line = element as LineFormat;
        if (line == null)
        {
            return;
        }

        // Only missing values are filled in: a color that is already set, or a non-zero width on
        // the element, is kept.
        LineFormat template = this.BuildLine(index);
        if (line.Color == null && template != null)
        {
            line.Color = template.Color;
        }

        if (template != null && MathUtil.IsZero(line.Width))
        {
            line.Width = template.Width;
        }
    }

    internal PenSpec CreateOutline(int index)
    {
        if (this.Effects.LineReference == null)
        {
            return null;
        }

        LineFormat line = this.BuildLine(index);
        if (line == null)
        {
            return null;
        }

        // The fill style for this index is stored on the shared transform before the pen is built
        // from it.
        this.Transform.Fill = this.GetFillStyle(index);
        return line.CreatePen(this.Transform);
    }

    private LineFormat BuildLine(int index)
    {
        if (this.Effects.LineReference == null)
        {
            return null;
        }

        LineFormat line = this.context.DataSet().Theme.CreateLine(this.Effects.LineReference.Index);
        // A zero or negative reference width keeps the theme line's own width.
        if (this.Effects.LineReference.Width > 0d)
        {
            line.Width = this.Effects.LineReference.Width;
        }

        // This may be null when the line reference lists no colors.
        line.Color = this.GetFillColor(index);
        return line;
    }

    internal PsBrush Render(int index, ShapeNode shape)
    {
        if (this.Effects.FillReference == null)
        {
            return null;
        }

        FillBuilder builder = this.context.DataSet().Theme.CreateFill(this.Effects.FillReference.Index);
        builder.Paint(this.GetLineColor(index));
        // Bounds come from measuring this shape on each call, so the shared transform reflects the
        // shape rendered most recently.
        this.Transform.Bounds = this.Measurer.MeasureBounds(shape);
        this.Transform.Fill = this.GetLineStyle(index);
        return builder.CreateBrush(this.Transform);
    }

    internal virtual IHierarchy GetFillColor(int index)
    {
        if (this.Effects.LineReference.Colors == null)
        {
            return null;
        }

        // The index wraps around the color list: index 5 with three colors picks position 2.
        int position = index % this.Effects.LineReference.Colors.Length;
        ThemeColor color = this.Effects.LineReference.Colors[position];
        return this.context.DataSet().Theme.ResolveColor(color);
    }

    internal virtual FillFormat GetFillStyle(int index)
    {
        if (this.Effects.LineReference.Styles == null)
        {
            return null;
        }

        int position = index % this.Effects.LineReference.Styles.Length;
        return this.Effects.LineReference.Styles[position];
    }

    internal virtual IHierarchy GetLineColor(int index)
    {
        // This and GetLineStyle have no null check, so the fill reference must carry Colors and
        // Styles; an empty array makes the remainder throw a divide-by-zero exception.
        int position = index % this.Effects.FillReference.Colors.Length;
        ThemeColor color = this.Effects.FillReference.Colors[position];
        return this.context.DataSet().Theme.ResolveColor(color);
    }

    internal virtual FillFormat GetLineStyle(int index)
    {
        int position = index % this.Effects.FillReference.Styles.Length;
        return this.Effects.FillReference.Styles[position];
    }

    internal static FillFormat PickStyle(int index, FillFormat[] styles)
    {
        if (styles != null)
        {
            return styles[index % styles.Length];
        }

        // Without styles, the percentage rises with the index. Index 0 gives about -46.7, so
        // ColorWithPercent(53.3) is used. Index 2 gives 0 and returns null. Index 5 gives 70, so
        // SchemeColorWithPercent(30) is used.
        double percent = -70d + 140d * ((index + 1) / 6d);
        if (percent > 0d)
        {
            return SchemeColorTable.SchemeColorWithPercent(Math.Abs(100d - percent));
        }

        if (percent < 0d)
        {
            return SchemeColorTable.ColorWithPercent(Math.Abs(100d + percent));
        }

        return null;
    }

    private ShapeStyle CreateStyle()
    {
        // Each reference that is present contributes its theme index: the line reference to
        // Shadow, the fill reference to Fill, and the effect reference to Outline's level. A
        // reference that is absent leaves its slot unset.
        ShapeStyle result = new ShapeStyle();
        if (this.Effects.LineReference != null)
        {
            result.Shadow = new IndexedElement();
            result.Shadow.Index = this.Effects.LineReference.Index;
        }

        if (this.Effects.FillReference != null)
        {
            result.Fill = new TextRunFactory();
            result.Fill.Index = this.Effects.FillReference.Index;
        }

        if (this.Effects.EffectReference != null)
        {
            result.Outline = new LevelReference();
            result.Outline.Level = this.Effects.EffectReference.Index;
        }

        return result;
    }
}
