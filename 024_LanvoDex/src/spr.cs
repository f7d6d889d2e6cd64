using System;
using System.Collections;
using System.IO;

internal class NodeSelector : ComponentBase3
{
    private const int FirstBackgroundFillIndex = 1001;
    private const int FirstFillIndex = 1;
    private const int LastFillIndex = 999;

    private int position;

    public int Position()
    {
        return position;
    }

    public void SetPosition(int value)
    {
        position = value;
    }

    public AxisDefinition CreateNode(StyleContext context)
    {
        AxisDefinition chartSpace;
        chartSpace = ResolveNode(context);
        chartSpace.SetContext(Context());
        return chartSpace;
    }

    private AxisDefinition ResolveNode(StyleContext context)
    {
        AxisDefinition result = null;
        if (Position() >= FirstFillIndex && Position() <= LastFillIndex)
        {
            result = ResolveFill(context.Theme);
        }
        else if (Position() >= FirstBackgroundFillIndex)
        {
            result = ResolveBackgroundFill(context.Theme);
        }
        if (result == null)
        {
            result = new EmptyBrush();
        }
        return result;
    }

    private AxisDefinition ResolveBackgroundFill(IThemeResolver theme)
    {
        if (theme == null)
        {
            return null;
        }
        int num = Position() - FirstBackgroundFillIndex;
        return theme.ResolveBackgroundFillFormat(num);
    }

    private AxisDefinition ResolveFill(IThemeResolver theme)
    {
        if (theme == null)
        {
            return null;
        }
        int num = Position() - FirstFillIndex;
        return theme.ResolveFillFormat(num);
    }
}

internal class ShadowEffect : ShadowEffectBase
{
    internal ShadowEffect(OuterShadowFormat shadow, IThemeResolver theme)
    {
        shadowType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Shadow.BasicShadowType.Offset;
        colors = new ArrayList();
        colors.Add(shadow.Color().ToColor(theme, (ChartAxis2)null));
        double num = shadow.Distance() * Math.Cos(shadow.Direction().ToRadians());
        double num2 = shadow.Distance() * Math.Sin(shadow.Direction().ToRadians());
        offsetsX = DoubleList.Create();
        offsetsY = DoubleList.Create();
        offsetsX.Add(num);
        offsetsY.Add(num2);
        scaleX = shadow.ScaleX().Value();
        skewX = Math.Tan(shadow.SkewX().ToRadians());
        skewY = Math.Tan(shadow.SkewY().ToRadians());
        scaleY = shadow.ScaleY().Value();
        System.Drawing.PointF alignment = GetAlignmentOffset(shadow.Alignment());
        alignX = alignment.X;
        alignY = alignment.Y;
        extraOffsetY = 0.0;
        extraOffsetX = 0.0;
    }

    private System.Drawing.PointF GetAlignmentOffset(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment alignment)
    {
        switch (alignment)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopLeft:
                {
                    return new System.Drawing.PointF(-0.5f, -0.5f);
                }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Top:
                {
                    return new System.Drawing.PointF(0.0f, -0.5f);
                }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.TopRight:
                {
                    return new System.Drawing.PointF(0.5f, -0.5f);
                }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Left:
                {
                    return new System.Drawing.PointF(-0.5f, 0.0f);
                }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Center:
                {
                    return new System.Drawing.PointF(0.0f, 0.0f);
                }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Right:
                {
                    return new System.Drawing.PointF(0.5f, 0.0f);
                }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomLeft:
                {
                    return new System.Drawing.PointF(-0.5f, 0.5f);
                }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom:
                {
                    return new System.Drawing.PointF(0.0f, 0.5f);
                }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight:
                {
                    return new System.Drawing.PointF(0.5f, 0.5f);
                }
        }
        return System.Drawing.PointF.Empty;
    }

    public override bool RotatesWithShape()
    {
        return true;
    }
}

internal class MaterialSettings
{
    private BackdropSettings topBevel;
    private BackdropSettings bottomBevel;
    private AxisCollection camera;
    private AxisCollection lightRig;
    private double extrusionDepth;
    private double contourWidth;
    private double zOffset;
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType materialPreset;
    private Camera3D renderOptions;

    internal BackdropSettings TopBevel()
    {
        return topBevel;
    }

    internal void SetTopBevel(BackdropSettings value)
    {
        topBevel = value;
    }

    internal BackdropSettings BottomBevel()
    {
        return bottomBevel;
    }

    internal void SetBottomBevel(BackdropSettings value)
    {
        bottomBevel = value;
    }

    internal AxisCollection Camera()
    {
        return camera;
    }

    internal void SetCamera(AxisCollection value)
    {
        camera = value;
    }

    internal AxisCollection LightRig()
    {
        return lightRig;
    }

    internal void SetLightRig(AxisCollection value)
    {
        lightRig = value;
    }

    internal double ExtrusionDepth()
    {
        return extrusionDepth;
    }

    internal void SetExtrusionDepth(double value)
    {
        extrusionDepth = value;
    }

    internal double ContourWidth()
    {
        return contourWidth;
    }

    internal void SetContourWidth(double value)
    {
        contourWidth = value;
    }

    internal double ZOffset()
    {
        return zOffset;
    }

    internal void SetZOffset(double value)
    {
        zOffset = value;
    }

    internal Camera3D RenderOptions()
    {
        return renderOptions;
    }

    internal void SetRenderOptions(Camera3D value)
    {
        renderOptions = value;
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType MaterialPreset()
    {
        return materialPreset;
    }

    internal void SetMaterialPreset(LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType value)
    {
        materialPreset = value;
    }
}

internal class NamedDestination
{
    private readonly string text;

    internal NamedDestination(double value)
    {
        text = NumberFormatter2.Format(value);
    }

    internal NamedDestination(string value)
    {
        if (!GeneralUtils.HasText(value))
        {
            text = "";
        }
        else
        {
            text = value;
        }
    }

    internal string Name()
    {
        return text;
    }

    internal double EvaluateAs(NumberFormat3 format)
    {
        return NumberParser.Parse(text, format);
    }

    internal double EvaluateAsRounded(NumberFormat3 format)
    {
        return UnitConverter.SixtyThousandthsToDegrees(EvaluateAs(format));
    }
}

internal class DoubleMaximum : IBinaryOperator
{
    public double Apply(double left, double right)
    {
        if (left > right)
        {
            return left;
        }
        return right;
    }
}

// 024's DrawingML duotone/alpha-modulation/container effects on the 024 effect base EffectBase.cs (not compiled; the compiled
// 015 EffectBase is a brush-fill base): named by no compiled file (024 ActionReader.2.cs, which is out, reads EffectContainerWriter).
#if LANVODEX_024_DML_EFFECT_COPIES
internal class EffectContainerWriter : EffectBase, ActionResult
{
    private AxisCollection glow;
    private AxisCollection softEdge;

    public EffectContainerWriter(IThemeResolver theme) : base(theme) { }

    public AxisCollection Glow()
    {
        return glow;
    }

    public void SetGlow(AxisCollection value)
    {
        glow = value;
    }

    public AxisCollection SoftEdge()
    {
        return softEdge;
    }

    public void SetSoftEdge(AxisCollection value)
    {
        softEdge = value;
    }

    public override void WriteDocument(ImageEditor editor, LanvoDex.General.Paper.Base.FileFormat format, ChartAxis2 axis)
    {
        ActionResult effect;
        effect = new BareAction(themeResolver);
        effect.Apply(editor, format, axis);
        editor.get_RenderState().ApplyColorMatrix(BuildColorMatrix(axis));
    }

    public override void WriteShape(LineShape shape, ChartAxis2 axis)
    {
        ActionResult effect;
        effect = new BareAction(themeResolver);
        effect.Apply(shape, axis);
        base.Apply(shape, axis);
    }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder ActionResult.Order()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder.Duotone;
    }

    protected override ChildInfo ApplyEffects(ChildInfo result, ChartAxis2 axis)
    {
        return new ChildInfo(ColorMatrix2.Multiply(result.ColorMatrix(), BuildColorMatrix(axis)));
    }

    private ColorMatrix2 BuildColorMatrix(ChartAxis2 axis)
    {
        return AdjustmentFactory.CreateDuotone(axis, themeResolver, Glow(), SoftEdge());
    }
}

internal class AmountHolder : EffectBase
{
    private FixedDecimal amount = new FixedDecimal(0.0);

    public AmountHolder(IThemeResolver theme) : base(theme) { }

    public FixedDecimal Amount()
    {
        return amount;
    }

    public void SetAmount(FixedDecimal value)
    {
        amount = value;
    }
}

internal class PassthroughContainer : EffectBase
{
    public PassthroughContainer(IThemeResolver theme) : base(theme) { }
}

#endif

internal class RowLayout2
{
    private readonly ChartLayoutEngine layoutEngine;
    private readonly ChartSeries series;
    private readonly ChartLayoutResult layoutResult;
    private readonly int index;
    private float rowHeight;
    private readonly ArrayList labels = new ArrayList();

    internal RowLayout2(
        ChartLayoutEngine layoutEngine,
        ChartSeries series,
        ChartLayoutResult layoutResult,
        int index
        )
    {
        this.layoutEngine = layoutEngine;
        this.series = series;
        this.layoutResult = layoutResult;
        this.index = index;
        rowHeight = layoutResult.Size().Height;
    }

    internal void ArrangeItems(float width, DataPoint[] points, bool reverse)
    {
        for (int num = 0; num < points.Length; num++)
        {
            DataPoint point = reverse ? points[points.Length - (num + 1)] : points[num];
            if (point.State() == 0)
            {
                continue;
            }
            DataPoint source = series.Points().FindPoint(point.Key());
            LabelLayout2 item = layoutEngine.CreateLabel(width, source);
            labels.Add(item);
            rowHeight = Math.Max(rowHeight, item.Bounds().Height);
        }
    }

    internal LayoutElement2 BuildLayout(float width, float start)
    {
        LayoutElement2 result;
        result = new LayoutElement2();
        result.Add3((TreeNode)layoutResult.Group());
        float num = start;
        foreach (LabelLayout2 item in labels)
        {
            if (!item.IsBoundsEmpty())
            {
                float num2 = (width - item.Bounds().Width) / 2f;
                float num3 = (rowHeight - item.Bounds().Height) / 2f;
                item.Group().Page().Offset(num + num2, num3);
                result.Add3((TreeNode)item.Group());
            }
            num += width;
        }
        return result;
    }

    internal int Index()
    {
        return index;
    }

    internal float RowHeight()
    {
        return rowHeight;
    }
}

internal class LineChartModel : ChartBase, IChannelPair
{
    internal override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType GetChartType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.LineChart;
    }

    internal ChartLines DropLines()
    {
        return (ChartLines)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.DropLines);
    }

    internal bool DropLinesVisible()
    {
        return (bool)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsDropLinesVisible);
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping Grouping()
    {
        return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping);
    }

    internal void SetGrouping(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping value)
    {
        GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping, value);
    }

    internal ChartLines HiLowLines()
    {
        return (ChartLines)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.HiLowLines);
    }

    internal bool HiLowLinesVisible()
    {
        return (bool)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.IsHiLowLinesVisible);
    }

    internal bool MarkerVisible()
    {
        return (bool)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowMarker);
    }

    internal void SetMarkerVisible(bool value)
    {
        GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.ShowMarker, value);
    }

    internal bool Smooth()
    {
        return (bool)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Smooth);
    }

    internal void SetSmooth(bool value)
    {
        GetAttributes().SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Smooth, value);
    }

    internal ChartAttributeValue UpDownBars()
    {
        return (ChartAttributeValue)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.UpDownBars);
    }

    public ChartAxis get_Primary()
    {
        return GetPlotArea().GetAxisById((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdX));
    }

    public ChartAxis get_Secondary()
    {
        return GetPlotArea().GetAxisById((int)GetAttributes().GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdY));
    }
}
