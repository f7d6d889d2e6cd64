/*
 * Lays out and draws a polar chart plane. ConvertPoint treats one data value as an angle and the
 * other as a radius, and the sides are swapped when IsAxisSwapped is set. Spokes, grid-circle
 * points and label anchors go through the same angle-and-radius-to-point conversion. LayoutAxes
 * reserves margins so angle labels fit around the circle, and _AdjustMargins then centres the
 * circle when there is spare room. The shape builders push an element onto RenderContext and pop
 * it afterwards; labels are added to whichever group is current.
 */
using System;



using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;



class PolarChartRenderer : ChartRendererBase

{

    #region 构造函数



    /// <summary>

    /// 初始化我的画图区域

    /// </summary>

    /// <param name="chartContext">图表上下文</param>

    /// <param name="plotArea">绘图区</param>

    /// <param name="degreePlaneRect">图表画图区域</param>

    internal PolarChartRenderer(ChartContext chartContext, PlotArea plotArea, System.Drawing.RectangleF degreePlaneRect,

        bool IsEvenly)

        : base(chartContext.GetPrimaryAxis(), chartContext.GetSecondaryAxis(), plotArea, degreePlaneRect, IsEvenly)

    { 

        Initialize();

    }

    #endregion



    #region 重写



    public override System.Drawing.PointF ConvertPoint(float xValue, float yValue)

    {

        float _newPolarValue;

        float _newAngleValue;



        // With swapped axes, x is the angle value and y the radius value; otherwise y is the angle
        // and x the radius.
        if (IsAxisSwapped)

            _newAngleValue = xValue;

        else

            _newAngleValue = yValue;



        if (IsAxisSwapped)

            _newPolarValue = yValue;

        else

            _newPolarValue = xValue;



        return _GetPointByAngleValuePolarValue(_newAngleValue, _newPolarValue);

    }

    //获取坐标点

    private System.Drawing.PointF _GetPointByAngleValuePolarValue(float angleValue, float polarValue)

    {

        // Both values become offsets from their axis minimum, so the minimum angle sits at the
        // start of the sweep and the minimum radius at the centre.
        angleValue -= AngleAxis.GetScale().GetMinimum();

        polarValue -= RadiusAxis.GetScale().GetMinimum();



        // A radius at the axis minimum returns the centre directly, without building a zero-size
        // arc rectangle.
        if (NumberHelper.IsZero(polarValue))

            return GetCenterPoint();



        // For example, an angle axis spanning 12 gives AngleStride 30, so an offset of 3 becomes
        // 90 degrees. A radius axis spanning 100 with MaxRadius 150 gives PolarStride 1.5, so an
        // offset of 50 becomes 75 pixels.
        float _ertValue = angleValue * AngleStride;

        float _newPolarValue = polarValue * PolarStride;



        //求角值和极值对应的坐标点

        System.Drawing.PointF _New = GetCenterPoint();



        // This is the square bounding a circle of that pixel radius around the centre. For
        // example, a radius of 75 gives a 150 by 150 square whose corner is 75 up and 75 left of
        // the centre.
        System.Drawing.RectangleF _arcRect = new System.Drawing.RectangleF(_New.X - _newPolarValue,

            _New.Y - _newPolarValue, _newPolarValue * 2, _newPolarValue * 2);



        // The arc starts at -90 degrees and sweeps by the computed angle, and its end point is
        // returned as the point for that angle on the circle.
        ArcSegment _arc = new ArcSegment(_arcRect, (double)(-90), (double)(_ertValue));



        return _arc.GetEndPoint();

    }



    /// <summary>

    /// 轴的起始坐标

    /// </summary>

    public override System.Drawing.PointF GetCenterPoint()

    {

        // Gives the centre of the plane: the left and top margins plus half the width and half the
        // height.
        return new System.Drawing.PointF(LeftMargin + Width / 2f, TopMargin + Height / 2f);

    }



    protected override ChartElement CreateDataShapes()

    {

        System.Drawing.PointF _CenterPoint = GetCenterPoint();



        ChartElement _GridListPath = new ChartElement();

        // Pushing the new element makes it the target for the spokes and labels below; the
        // matching Pop restores the previous group.
        RenderContext.Push(_GridListPath);



        #region 内径向刻度线

        ChartSeries[] _TagArr = AngleAxis.GetScale().GetMajorTicks();



        for (int i = 0; i < _TagArr.Length; i++)

        {

            ChartSeries ert = _TagArr[i];



            // Each angle major tick gets a spoke from the centre to the point at the radius axis
            // maximum, plus that tick's label.
            System.Drawing.PointF _RadialPoint = _GetPointByAngleValuePolarValue(ert.GetValue(),

                RadiusAxis.GetScale().GetMaximum());



            //打印内角度轴刻度线

            _PrintGridLine(_CenterPoint, _RadialPoint, RadiusAxis.GetFormat());

            //打印内角度轴刻度标签

            _PrintAxisTag(ert, false);

        }

        #endregion



        RenderContext.Pop();

        return _GridListPath;

    }



    protected override ChartElement CreateLabelShapes()

    {

        ChartElement _MainGridListPath = new ChartElement();

        RenderContext.Push(_MainGridListPath);



        for (int i = 0; i < RadiusAxis.GetScale().GetMajorTicks().Length; i++)

        {

            // Only every MainStrideCount-th radius tick is labelled; an interval of 2, for
            // example, labels ticks 0, 2 and 4 and skips the rest.
            if (i % MainStrideCount != 0)

                continue;



            _PrintAxisTag(RadiusAxis.GetScale().GetMajorTicks()[i], true);

        }



        RenderContext.Pop();

        return _MainGridListPath;

    }





    /// <summary>

    /// 轴标签

    /// </summary>



    protected override void PlaceAxisLabel(ChartSeries tag, bool isPolar)

    {

        AxisModel _axis;

        float _angleValue;

        float _polarValue;



        if (isPolar)

            _axis = RadiusAxis;

        else

            _axis = AngleAxis;



        // A radius label sits on the spoke at the angle axis maximum, which is 360 degrees past
        // the minimum and so the same spoke. An angle label sits on the outer circle at its own
        // angle.
        if (isPolar)

            _angleValue = AngleAxis.GetScale().GetMaximum();

        else

            _angleValue = tag.GetValue();



        if (isPolar)

            _polarValue = tag.GetValue();

        else

            _polarValue = RadiusAxis.GetScale().GetMaximum();



        System.Drawing.PointF _RadialPoint = _GetPointByAngleValuePolarValue(_angleValue, _polarValue);

        System.Drawing.PointF _LabelPoint = _RadialPoint;



        DataLabel _label = tag.CreateLabel(RenderContext.GetGraphics(), _axis.GetLabelFont(),

            _axis.GetFormat(), RenderContext);



        // Radius labels go to the left of their point, set off by the label spacing and centred
        // vertically.
        if (isPolar)

        {

            _LabelPoint = new System.Drawing.PointF(_RadialPoint.X - (_label.GetBounds().Width + RadiusAxis.GetLabelSpacing()),

                _RadialPoint.Y - _label.GetBounds().Height / 2f);

        }

        else

        {

            float _angle = (tag.GetValue() - AngleAxis.GetScale().GetMinimum()) * AngleStride;



            // Angle labels are kept outside the circle: centred above at 0 degrees, to the right
            // between 0 and 180, centred below at 180, and to the left between 180 and 360. Any
            // other angle, such as exactly 360, leaves the label at the point itself.
            if (_angle == 0)

                _LabelPoint = new System.Drawing.PointF(_RadialPoint.X - _label.GetBounds().Width / 2f,

                    _RadialPoint.Y - (_label.GetBounds().Height + AngleAxis.GetLabelSpacing()));

            else if (_angle > 0 && _angle < 180)

                _LabelPoint = new System.Drawing.PointF(_RadialPoint.X + AngleAxis.GetLabelSpacing(),

                    _RadialPoint.Y - _label.GetBounds().Height / 2f);

            else if (_angle == 180)

                _LabelPoint = new System.Drawing.PointF(_RadialPoint.X - _label.GetBounds().Width / 2f,

                    _RadialPoint.Y + AngleAxis.GetLabelSpacing());

            else if (_angle > 180 && _angle < 360)

                _LabelPoint = new System.Drawing.PointF(_RadialPoint.X - _label.GetBounds().Width - AngleAxis.GetLabelSpacing(),

                    _RadialPoint.Y - _label.GetBounds().Height / 2f);

        }

       

    

        //打印轴标签

        _label.GetShape().GetTransform().Translate(_LabelPoint.X, _LabelPoint.Y);

        // The label lands in whichever group is pushed on RenderContext when this runs.
        RenderContext.GetCurrentGroup().Add((Drawable)_label.GetShape());

    }



    protected override void ResetLayout()

    { }



    /// <summary>

    /// 绘制网格线

    /// </summary>

    protected override void LayoutSeries()

    {

        // Minor circles are produced before major ones, and each kind only when the radius axis
        // has that grid set.
        if (RadiusAxis.GetMinorGrid() != null)

            _PrintCircles(false);



        if (RadiusAxis.GetMajorGrid() != null)

            _PrintCircles(true);

    }



    /// <summary>

    /// 

    /// </summary>

    /// <param name="Is">是否为主网格线</param>

    private void _PrintCircles(bool Is)

    {

        ChartSeries[] _TagArr;

        SeriesData _Grid;



        if (Is)

        {

            _TagArr = RadiusAxis.GetScale().GetMajorTicks();

            _Grid = RadiusAxis.GetMajorGrid();

        }

        else

        {

            _TagArr = RadiusAxis.GetScale().GetMinorTicks();

            _Grid = RadiusAxis.GetMinorGrid();

        }



        // For each radius tick, one point per angle major tick is collected at that radius and
        // handed to _PrintCircle with the grid settings.
        for (int i = 0; i < _TagArr.Length; i++)

        {

            ChartSeries _PolarTag = _TagArr[i];



            System.Drawing.PointF[] _CirclePointArr = new System.Drawing.PointF[AngleAxis.GetScale().GetMajorTicks().Length];



            for (int j = 0; j < AngleAxis.GetScale().GetMajorTicks().Length; j++)

            {

                ChartSeries _AngleTag = AngleAxis.GetScale().GetMajorTicks()[j];



                _CirclePointArr[j] = _GetPointByAngleValuePolarValue(_AngleTag.GetValue(),

                    _PolarTag.GetValue());

            }



            _PrintCircle(_CirclePointArr, _Grid, Is);

        }

    }



    protected override void LayoutAxes()

    {

        // The top margin is reserved for the label at angle 0, which sits above the outer circle.
        float _LabelHeight = AngleAxis.GetLabelHeight() + AngleAxis.GetLabelSpacing();

        TopMargin = _LabelHeight;



        ChartSeries[] _TagArr = AngleAxis.GetScale().GetMajorTicks();



        for (int i = 0; i < _TagArr.Length; i++)

        {

            ChartSeries _AngleTag = _TagArr[i];



            // The tick offset is converted to degrees as in _GetPointByAngleValuePolarValue, then
            // to radians for the sine and cosine below.
            float _angle = (_AngleTag.GetValue() - AngleAxis.GetScale().GetMinimum()) * AngleStride;

            double _radians = NumberHelper.ToRadians(_angle);



            DataLabel _label = _AngleTag.CreateLabel(RenderContext.GetGraphics(), AngleAxis.GetLabelFont(),

                AngleAxis.GetFormat(), RenderContext);

            float _LabelWidth = _label.GetBounds().Width + AngleAxis.GetLabelSpacing();



            // Labels at 0 and 180 degrees are centred on the vertical spoke, so they need side
            // margin only when half their width exceeds the radius.
            if (_angle == 0 || _angle == 180)

            {

                LeftMargin = Math.Max(LeftMargin, _LabelWidth / 2f - MaxRadius);

                RightMargin = Math.Max(RightMargin, _LabelWidth / 2f - MaxRadius);

            }



            // The horizontal room between the label's point and the square around the circle is
            // MaxRadius minus |sin| times MaxRadius. With MaxRadius 100 at 90 degrees the room is
            // 0, so a 40-wide label needs 40; at 30 degrees the room is 50, so it needs none.
            float _overflow = _LabelWidth - (MaxRadius - (float)Math.Abs(Math.Sin(_radians)) * MaxRadius);



            // Right-half angles can grow the right margin and left-half angles the left margin;
            // Math.Max means margins only increase here.
            if (_angle > 0 && _angle < 180)

                RightMargin = Math.Max(RightMargin, _overflow);

            else if (_angle > 180 && _angle < 360)

                LeftMargin = Math.Max(LeftMargin, _overflow);



            // The point sits MaxRadius plus cos times MaxRadius above the bottom of the square. At
            // 180 degrees a label therefore needs its full height plus spacing below, and near 0
            // degrees it needs none.
            float _bottom = _LabelHeight - (MaxRadius + (float)Math.Cos(_radians) * MaxRadius);

            BottomMargin = Math.Max(BottomMargin, _bottom);

        }



        _AdjustMargins();

    }



    private void _AdjustMargins()

    {

        // A negative radius zeroes all four margins, and the centring checks below still run
        // afterwards.
        if (MaxRadius < 0)

        {

            LeftMargin = 0f;

            RightMargin = 0f;

            TopMargin = 0f;

            BottomMargin = 0f;

        }



        // This is the spare space on each side when the circle's diameter is centred in
        // PlotBounds; a width of 400 with MaxRadius 150 gives 50.
        float _horizontal = (PlotBounds.Width - MaxRadius * 2f) / 2f;

        float _vertical = (PlotBounds.Height - MaxRadius * 2f) / 2f;



        // When both side margins are below that slack, both are set to it, which centres the
        // circle; margins of 10 and 20 both become 50. If either margin already exceeds the slack,
        // neither changes; the vertical check works the same way.
        if (LeftMargin < _horizontal && RightMargin < _horizontal)

        {

            LeftMargin = _horizontal;

            RightMargin = _horizontal;

        }



        if (TopMargin < _vertical && BottomMargin < _vertical)

        {

            TopMargin = _vertical;

            BottomMargin = _vertical;

        }

    }



    public override DmlChartPlaneType PlaneKind

    {

        get { return DmlChartPlaneType.Polar; }

    }



    internal float MaxRadius

    {

        get

        {

            // Returns half the smaller of Width and Height, so the circle fits both ways; 300 by
            // 200 gives 100.
            if (Width > Height)

                return Height / 2f;

            return Width / 2f;

        }

    }



    private float TickStride

    {

        // MaxRadius is shared among the gaps between radius major ticks; 100 with 5 ticks gives 25
        // pixels per gap.
        get { return MaxRadius / (RadiusAxis.GetScale().GetMajorTicks().Length - 1); }

    }



    private int MainStrideCount

    {

        // ChartRenderHelper chooses this label interval from that tick spacing and the radius
        // label font; CreateLabelShapes uses it to thin radius labels.
        get { return ChartRenderHelper.GetLabelInterval(TickStride, RadiusAxis.GetLabelFont(), RenderContext); }

    }



    private float PolarStride

    {

        // Pixels per radius-axis unit, so the full radius span reaches MaxRadius.
        get { return MaxRadius / RadiusAxis.GetScale().GetSpan(); }

    }



    private float AngleStride

    {

        // Degrees per angle-axis unit, so the whole angle span covers one full turn.
        get { return 360f / AngleAxis.GetScale().GetSpan(); }

    }



    #endregion

}
