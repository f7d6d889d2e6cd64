internal class AxisRenderer : CartesianChartLayout 
{
    /// <summary>
    ///   Initializes a new instance of the <see cref="T:AxisRenderer" /> class.
    /// </summary>
    /// <param name="context">Render context.</param>
    /// <param name="chartSpace">Chart space.</param>
    /// <param name="axisPosition">Axis position.</param>
    /// <param name="plotRect">Plot rect.</param>
    /// <param name="hasMajorGridlines">If set to <c>true</c> has major gridlines.</param>
    internal AxisRenderer(  ChartModel context,  ChartLayout chartSpace,  RenderOptions axisPosition,  System.Drawing.RectangleF plotRect,  bool hasMajorGridlines) :  base( context,  chartSpace,  axisPosition,  plotRect,  hasMajorGridlines)
    {
        // Margins are clamped in the constructor, so before any later adjustment each side already
        // holds at least the depth extent or the base minimum.
        this.ChartContext().ᜂ();
        
        this.EnsureMinimumMargins();
        
    }

    /// <summary>
    ///   Draw.
    ///   </summary>
    public override void LayoutSeries()
    {
        System.Drawing.PointF pointF1 = base.MapToPlane(kzs.ᜬ().ᜋ(), kzt.ᜬ().ᜋ());
        System.Drawing.PointF pointF2 = base.MapToPlane(kzs.ᜬ().ᜈ(), kzt.ᜬ().ᜋ());
        System.Drawing.PointF pointF3 = base.MapToPlane(kzs.ᜬ().ᜋ(), kzt.ᜬ().ᜈ());
        System.Drawing.PointF pointF4 = base.MapToPlane(kzs.ᜬ().ᜈ(), kzt.ᜬ().ᜈ());
        System.Drawing.PointF point1 = this.OffsetTransform().ᜀ(pointF1);
        System.Drawing.PointF point2 = this.OffsetTransform().ᜀ(pointF2);
        System.Drawing.PointF point3 = this.OffsetTransform().ᜀ(pointF3);
        System.Drawing.PointF point4 = this.OffsetTransform().ᜀ(pointF4);
        // Walls are drawn back wall first, then side wall, then floor, so later paths cover
        // earlier ones where they overlap.
        if (this.BackWallSettings() != null)
        {
            ItemKey pdfCanvasPath1 = this.CreateWallPath(point1, point2, point4, point3, this.BackWallSettings().ᜀ(), this.BackWallSettings().ᜂ(), true);
            // Each wall path gets a different value, 100 for the back wall, 50 for the side wall
            // and 75 for the floor.
            pdfCanvasPath1.ᜀ(sprṴ.ᜀ(pdfCanvasPath1.ᜈ(), 100f));
        }
        if (this.SideWallSettings() != null)
        {
            // The side wall mixes two unshifted corners and two shifted corners, spanning the
            // front face and the depth along one edge.
            ItemKey pdfCanvasPath2 = this.CreateWallPath(pointF1, pointF3, point3, point1, this.SideWallSettings().ᜀ(), this.SideWallSettings().ᜂ(), true);
            pdfCanvasPath2.ᜀ(sprṴ.ᜀ(pdfCanvasPath2.ᜈ(), 50f));
        }
        System.Drawing.PointF pointF8;
        // kzu selects which axis the floor lies along; both floor corners use the ᜄ end of the
        // other axis.
        if (base.kzu)
        {
            pointF8 = base.MapToPlane(kzs.ᜬ().ᜋ(), kzt.ᜬ().ᜄ());
        }
        else
        {
            pointF8 = base.MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜋ());
        }
        System.Drawing.PointF pointF9;
        if (base.kzu)
        {
            pointF9 = base.MapToPlane(kzs.ᜬ().ᜈ(), kzt.ᜬ().ᜄ());
        }
        else
        {
            pointF9 = base.MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜈ());
        }
        System.Drawing.PointF pointF10 = this.OffsetTransform().ᜀ(pointF8);
        System.Drawing.PointF pointF11 = this.OffsetTransform().ᜀ(pointF9);
        if (this.FloorSettings() != null)
        {
            ItemKey pdfCanvasPath3 = this.CreateWallPath(pointF8, pointF9, pointF11, pointF10, this.FloorSettings().ᜀ(), this.FloorSettings().ᜂ(), true);
            pdfCanvasPath3.ᜀ(sprṴ.ᜀ(pdfCanvasPath3.ᜈ(), 75f));
        }
    }

    /// <summary>
    ///   Measure oneself in sequence.
    /// </summary>
    /// <returns>Areas on a canvas.</returns>
    public override System.Drawing.RectangleF GetBounds()
    {
        float x;
        float y;
        // A negative lav pushes the depth to the left, so the bounds start that far left of kzo; a
        // positive law raises the top by the vertical depth.
        if (this.lav < 0f)
        {
            x = this.kzo + this.lav * this.CategoryCount();
        }
        else
        {
            x = this.kzo;
        }
        if (this.law > 0f)
        {
            y = this.kzq - this.law * this.CategoryCount();
        }
        else
        {
            y = this.kzq;
        }
        // Width and height grow by the absolute depth over all categories whichever way the depth
        // runs.
        float width = this.ᜯ() + System.Math.Abs(this.lav) * this.CategoryCount();
        float height = this.laa() + System.Math.Abs(this.law) * this.CategoryCount();
        return new System.Drawing.RectangleF(x, y, width, height);
    }

    /// <summary>
    ///   Return the width and height of the correction ratio.
    ///   </summary>
    /// <param name="index">Index.</param>
    /// <param name="borderPadding">Border padding.</param>
    internal ChartOutline ComputeOffset(int index, int borderPadding)
    {
        // borderPadding / 100f keeps the fraction, so padding 50 gives a divisor of 1.5. With lav 10
        // and index 2: 10 / 1.5 * 0.25 + 20, about 21.67.
        float num1 = this.lav / (1 + borderPadding / 100f) * (borderPadding / 200f) + this.lav * index;
        float num2 = this.law / (1 + borderPadding / 100f) * (borderPadding / 200f) + this.law * index;
        ChartOutline str = new ChartOutline();
        str.ᜀ(num1, -num2);
        return str;
    }

    /// <summary>
    ///   Gets corrected width height.
    ///   </summary>
    /// <returns>Size.</returns>
    /// <param name="borderPadding">Border padding.</param>
    internal ChartOutline ComputeOffset(int borderPadding)
    {
        // Same divisor as the indexed overload: padding 0 leaves lav and law unchanged, padding 100
        // halves them.
        float num1 = this.lav / (1 + borderPadding / 100f);
        float num2 = this.law / (1 + borderPadding / 100f);
        ChartOutline str = new ChartOutline();
        str.ᜀ(num1, -num2);
        return str;
    }

    /// <summary>
    ///   Adjust the size.
    ///   </summary>
    protected override void ApplyHorizontalMargins()
    {
        base.ApplyHorizontalMargins();
        this.UpdateScale();
        this.AddDepthMargins();
    }

    /// <summary>
    ///   Adjust the size.
    ///   </summary>
    protected override void ApplyVerticalMargins()
    {
        base.ApplyVerticalMargins();
        // The depth margins from the previous horizontal pass are taken off before the scale is
        // recomputed, so they are not added twice; RemoveDepthMargins must mirror AddDepthMargins
        // exactly, using the same lav and cached label width.
        this.RemoveDepthMargins();
        this.UpdateScale();
        this.AddDepthMargins();
        this.AddVerticalDepthMargin();
    }

    /// <summary>
    ///   Get the rotation matrix in the header display area.
    ///   </summary>
    /// <returns>Rotation matrix.</returns>
    protected override AxisFormat BuildPrimaryTicks()
    {
        AxisFormat pdfTransformationMatrix = base.BuildPrimaryTicks();
        // With a negative start offset and a bottom axis, the primary tick matrix gets an extra
        // adjustment.
        if (this.StartOffset() < 0 && kzs.ᜪ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom)
        {
            pdfTransformationMatrix.ᜉ();
        }
        if (kzs.ᜪ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
        {
            pdfTransformationMatrix.ᜀ(new ChartOutline());
            pdfTransformationMatrix.ᜀ().ᜁ(this.OffsetTransform());
        }
        return pdfTransformationMatrix;
    }

    /// <summary>
    ///   Get the rotation matrix of scale values.
    ///   </summary>
    /// <returns>This matrix.</returns>
    protected override AxisFormat BuildSecondaryTicks()
    {
        AxisFormat pdfTransformationMatrix = base.BuildSecondaryTicks();
        // Past 180 degrees the view turns, so the left value axis takes the depth offset instead
        // of the right.
        if (this.RotationAngle() >= 180)
        {
            if (kzt.ᜪ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
            {
                pdfTransformationMatrix.ᜀ(new ChartOutline());
                pdfTransformationMatrix.ᜀ().ᜁ(this.OffsetTransform());
            }
        }
        else if (kzt.ᜪ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right)
        {
            pdfTransformationMatrix.ᜀ(new ChartOutline());
            pdfTransformationMatrix.ᜀ().ᜁ(this.OffsetTransform());
        }
        return pdfTransformationMatrix;
    }

    /// <summary>
    ///   Draw the grid lines of the axis across the depth.
    ///   </summary>
    /// <param name="lineProperty">Axis whose grid lines are drawn.</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    /// <param name="isAxisBorderStyle">Whether the lines run vertically.</param>
    /// <param name="isBackWall">Whether the major grid lines are drawn.</param>
    protected override void DrawAxisTicks(  AxisModel lineProperty,  System.Drawing.PointF startPoint,  System.Drawing.PointF endPoint,  bool isAxisBorderStyle,  bool isBackWall)
    {
        ChartSeries[] abcArray1;
        if (isBackWall)
        {
            abcArray1 = lineProperty.ᜬ().ᜇ();
        }
        else
        {
            abcArray1 = lineProperty.ᜬ().ᜊ();
        }
        AxisLabelInfo ael1;
        if (isBackWall)
        {
            ael1 = lineProperty.ldi();
        }
        else
        {
            ael1 = lineProperty.ᜧ();
        }
        for (int index = 0; index < abcArray1.Length; index++)
        {
            ChartSeries dmlPoint = abcArray1[index];
            System.Drawing.PointF pointF8 = base.MapToPlane(dmlPoint.ᜀ(), dmlPoint.ᜀ());
            System.Drawing.PointF pointF9;
            System.Drawing.PointF pointF10;
            if (isAxisBorderStyle)
            {
                pointF9 = new System.Drawing.PointF(pointF8.X, startPoint.Y);
                pointF10 = new System.Drawing.PointF(pointF8.X, endPoint.Y);
            }
            else
            {
                pointF9 = new System.Drawing.PointF(startPoint.X, pointF8.Y);
                pointF10 = new System.Drawing.PointF(endPoint.X, pointF8.Y);
            }
            System.Drawing.PointF pointF11 = this.OffsetTransform().ᜀ(pointF9);
            System.Drawing.PointF pointF12 = this.OffsetTransform().ᜀ(pointF10);
            // When the view is at or past 180 degrees and the axis flag is set, the line runs from the
            // shifted pair to the unshifted end; otherwise from the unshifted start through the
            // shifted pair.
            if (lineProperty.ᜋ() && this.RotationAngle() >= 180)
            {
                this.ᜁ(new System.Drawing.PointF[] { pointF11, pointF12, pointF10 }, ael1, isBackWall);
            }
            else
            {
                this.ᜁ(new System.Drawing.PointF[] { pointF9, pointF11, pointF12 }, ael1, isBackWall);
            }
        }
    }

    /// <summary>
    ///   Draw the axis.
    ///   </summary>
    protected override void DrawTickMarks()
    {
        // A negative start offset hides ticks and labels of this axis altogether.
        if (this.StartOffset() < 0)
        {
            return;
        }
        if (this.PrimaryAxis() == null || this.PrimaryAxis().ldg())
        {
            return;
        }
        System.Drawing.PointF pointF1 = base.MapToPlane(kzs.ᜬ().ᜋ(), kzt.ᜬ().ᜄ());
        System.Drawing.PointF pointF2 = base.MapToPlane(kzs.ᜬ().ᜈ(), kzt.ᜬ().ᜄ());
        System.Drawing.PointF startPoint;
        System.Drawing.PointF endPoint;
        // startPoint and endPoint are the leftmost and rightmost floor corners regardless of axis
        // direction.
        if (pointF1.X < pointF2.X)
        {
            startPoint = pointF1;
        }
        else
        {
            startPoint = pointF2;
        }
        if (pointF1.X > pointF2.X)
        {
            endPoint = pointF1;
        }
        else
        {
            endPoint = pointF2;
        }
        System.Drawing.PointF pointF;
        if (this.IsLeftSide())
        {
            pointF = endPoint;
        }
        else
        {
            pointF = startPoint;
        }
        ChartOutline step = new ChartOutline();
        step.ᜀ(this.lav, -this.law);
        System.Drawing.PointF tickPoint = pointF;
        // The loop runs CategoryCount plus one times, one tick per category boundary.
        for (int start = 0; start <= this.CategoryCount(); start++)
        {
            if (this.PrimaryAxis().ldj() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
            {
                float num1 = tickPoint.X;
                float right = tickPoint.X;
                switch (this.PrimaryAxis().ldj())
                {
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
                        num1 += this.kzt.ᜑ();
                        right -= this.kzt.ᜑ();
                        break;
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
                        num1 += this.IsLeftSide() ? -this.kzt.ᜑ() : this.kzt.ᜑ();
                        break;
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
                        num1 += this.IsLeftSide() ? this.kzt.ᜑ() : -this.kzt.ᜑ();
                        break;
                }
                this.ᜀ(new System.Drawing.PointF(num1, tickPoint.Y), new System.Drawing.PointF(right, tickPoint.Y), this.kzt.ᜅ());
            }
            System.Drawing.PointF baseLinePos = tickPoint;
            // tickPoint moves one depth step before the label is placed, so the label sits between
            // this tick and the next.
            tickPoint = step.ᜀ(tickPoint);
            // LabelSkip must not be zero, or the modulo throws.
            if (start % this.LabelSkip() == 0)
            {
                int tickIndex;
                if (this.PrimaryAxis().ᜈ().ᜁ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelSkip.None)
                {
                    // Without skipping, labels are taken in reverse order from the end of the
                    // list; indices that fall outside are rejected in DrawTickLabel.
                    tickIndex = this.lae.ᜏ().Count - (start + 1);
                }
                else
                {
                    tickIndex = start;
                }
                this.DrawTickLabel(tickIndex, baseLinePos, tickPoint);
            }
        }
    }

    /// <summary>
    ///   Draw the grid lines of the value axis.
    ///   </summary>
    protected override void DrawDataLabels()
    {
        if (this.PrimaryAxis() == null || this.PrimaryAxis().ldg())
        {
            return;
        }
        double top;
        if (double.IsNaN(this.PrimaryAxis().ᜊ()))
        {
            top = 1d;
        }
        else
        {
            top = this.PrimaryAxis().ᜊ();
        }
        double bottom;
        if (double.IsNaN(this.PrimaryAxis().ᜟ()))
        {
            // Missing major interval defaults to 1 and missing minor interval to half of the
            // major.
            bottom = top / 2d;
        }
        else
        {
            bottom = this.PrimaryAxis().ᜟ();
        }
        if (this.PrimaryAxis().ᜧ() != null)
        {
            this.DrawGridLines(this.PrimaryAxis().ᜧ(), bottom, false);
        }
        if (this.PrimaryAxis().ldi() != null)
        {
            this.DrawGridLines(this.PrimaryAxis().ldi(), top, true);
        }
        base.DrawDataLabels();
    }

    /// <summary>
    ///   Draw grid lines along the depth.
    ///   </summary>
    /// <param name="lineFormat">Line format.</param>
    /// <param name="interval">Interval between lines.</param>
    /// <param name="isMajor">Whether the major grid lines are drawn.</param>
    private void DrawGridLines(  AxisLabelInfo lineFormat,  double interval,  bool isMajor)
    {
        if (lineFormat == null)
        {
            return;
        }
        ChartOutline str = new ChartOutline();
        str.ᜀ(this.lav * (float) interval, -this.law * (float) interval);
        System.Drawing.PointF startPoint1 = base.MapToPlane(kzs.ᜬ().ᜋ(), kzt.ᜬ().ᜄ());
        System.Drawing.PointF endPoint1 = base.MapToPlane(kzs.ᜬ().ᜈ(), kzt.ᜬ().ᜄ());
        System.Drawing.PointF startPoint2 = base.MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜋ());
        System.Drawing.PointF endPoint2 = base.MapToPlane(kzs.ᜬ().ᜄ(), kzt.ᜬ().ᜈ());
        // Truncating cast: 5 categories with interval 2 gives 2, so 3 line pairs at 0, 2 and 4.
        int num1 = (int) (this.CategoryCount() / interval);
        for (int num2 = 0; num2 <= num1; num2++)
        {
            this.ᜀ(startPoint1, endPoint1, lineFormat, isMajor);
            this.ᜀ(startPoint2, endPoint2, lineFormat, isMajor);
            startPoint1 = str.ᜀ(startPoint1);
            endPoint1 = str.ᜀ(endPoint1);
            startPoint2 = str.ᜀ(startPoint2);
            endPoint2 = str.ᜀ(endPoint2);
        }
    }

    /// <summary>
    ///   Sets a par.
    ///   </summary>
    protected virtual void UpdateScale()
    {
        float num1;
        if (!this.kzu)
        {
            num1 = this.laa();
        }
        else
        {
            num1 = this.ᜯ();
        }
        // Length per unit along the chosen plot side; ghy must not be zero.
        float num2 = num1 / this.lae.ghy();
        float width = AxisMath.ᜀ(this.lae, num2, this.ChartContext().ᜃ());
        this.SetLength(width);
    }

    /// <summary>
    ///   Sets a par.
    ///   </summary>
    /// <param name="width">Width.</param>
    protected void SetLength(  float width)
    {
        // lav is the horizontal shift per category and law the vertical shift per category, both
        // from one depth length. With width 20, rotation 30 and start offset 15, lav = 10 and law
        // is about 5.18.
        this.lav = width * (float) System.Math.Sin(ColorConverter.ᜅ(this.RotationAngle()));
        this.law = width * (float) System.Math.Sin(ColorConverter.ᜅ(this.StartOffset()));
        // Caps the total vertical depth at three quarters of the plot height; both components
        // scale by the same factor so the direction is kept. Example: height 200 over 5 categories
        // gives a cap of 30 per category.
        if (System.Math.Abs(this.MaxDepth()) < System.Math.Abs(this.law))
        {
            float num = this.MaxDepth() / System.Math.Abs(this.law);
            this.law *= num;
            this.lav *= num;
        }
    }

    /// <summary>
    ///   Adds the label width and the depth to the horizontal margins.
    ///   </summary>
    private void AddDepthMargins()
    {
        float num1;
        if (this.HasVisibleLabels())
        {
            num1 = this.MaxLabelWidth();
        }
        else
        {
            num1 = 0f;
        }
        float num2 = num1;
        // Labels go on the side opposite the depth: on the right side they widen the left margin
        // and on the left side the right margin.
        if (!this.IsLeftSide())
        {
            this.kzo += num2;
        }
        else
        {
            this.kzp += num2;
        }
        // The depth margin goes on the side the depth points to; a negative lav is subtracted to
        // add its magnitude.
        if (this.lav > 0f)
        {
            this.kzp += this.lav * this.CategoryCount();
            return;
        }
        this.kzo -= this.lav * this.CategoryCount();
    }

    /// <summary>
    ///   Removes the label width and the depth from the horizontal margins.
    ///   </summary>
    private void RemoveDepthMargins()
    {
        float num1;
        if (this.HasVisibleLabels())
        {
            num1 = this.MaxLabelWidth();
        }
        else
        {
            num1 = 0f;
        }
        float num2 = num1;
        if (!this.IsLeftSide())
        {
            this.kzo -= num2;
        }
        else
        {
            this.kzp -= num2;
        }
        if (this.lav > 0f)
        {
            this.kzp -= this.lav * this.CategoryCount();
            return;
        }
        this.kzo += this.lav * this.CategoryCount();
    }

    /// <summary>
    ///   Adjust the length.
    ///   </summary>
    private void AddVerticalDepthMargin()
    {
        // Positive law means depth rises, so the top margin grows; otherwise the bottom margin
        // grows by the magnitude.
        if (this.law > 0f)
        {
            this.kzq += this.law * this.CategoryCount();
            return;
        }
        this.kzr -= this.law * this.CategoryCount();
    }

    /// <summary>
    ///   Adjusts based on agreements and default value.
    ///   </summary>
    private void EnsureMinimumMargins()
    {
        this.kzo = System.Math.Max(this.kzo, this.MinLeftMargin());
        this.kzp = System.Math.Max(this.kzp, this.MinRightMargin());
        this.kzq = System.Math.Max(this.kzq, this.MinTopMargin());
        this.kzr = System.Math.Max(this.kzr, this.MinBottomMargin());
    }

    /// <summary>
    ///   Gets a path.
    ///   </summary>
    /// <returns>Path.</returns>
    /// <param name="p1">Point1.</param>
    /// <param name="p2">Point2.</param>
    /// <param name="p3">Point3.</param>
    /// <param name="p4">Point4.</param>
    /// <param name="fillMode">Fill mode.</param>
    /// <param name="lineMode">Line mode.</param>
    /// <param name="isFillOperation">Whether the filling operation.</param>
    private ItemKey CreateWallPath(  System.Drawing.PointF p1,  System.Drawing.PointF p2,  System.Drawing.PointF p3,  System.Drawing.PointF p4,  AxisLabelInfo fillMode,  Transform lineMode,  bool isFillOperation)
    {
        ItemKey pdfCanvasPath = ItemKey.ᜀ(new System.Drawing.PointF[4]
        {
          p1,
          p2,
          p3,
          p4
        }, true);
        if (isFillOperation)
        {
            AxisMath.ᜀ(pdfCanvasPath, fillMode, lineMode, (sprὬ) this.kzv.ᜄ().ᜎ(), 0);
        }
        else
        {
            AxisMath.ᜀ(pdfCanvasPath, fillMode, lineMode, (sprὬ) this.kzv.ᜄ().iqh(), 0);
        }
        this.kzv.ᜅ().ᜁ((ChartDrawingItem) pdfCanvasPath);
        return pdfCanvasPath;
    }

    /// <summary>
    ///   Draw the label.
    ///   </summary>
    /// <param name="tickIndex">Tick index.</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    private void DrawTickLabel(  int tickIndex,  System.Drawing.PointF startPoint,  System.Drawing.PointF endPoint)
    {
        if (!this.HasVisibleLabels())
        {
            return;
        }
        if (tickIndex < 0 || tickIndex >= this.lae.ᜏ().Count)
        {
            return;
        }
        sprỘ pdfTextLine = this.CreateLabelText((sprↄ) this.lae.ᜏ()[tickIndex]);
        float offset;
        if (this.IsLeftSide())
        {
            offset = this.PrimaryAxis().ᜆ();
        }
        else
        {
            System.Drawing.RectangleF boundary = pdfTextLine.ᜂ();
            // On the right side the label is shifted left by its own width plus the gap so it ends
            // at the tick.
            offset = -(boundary.Width + this.PrimaryAxis().ᜆ());
        }
        System.Drawing.PointF point;
        if (this.IsStacked())
        {
            point = new System.Drawing.PointF(startPoint.X + offset, startPoint.Y);
        }
        else
        {
            point = new System.Drawing.PointF((startPoint.X + endPoint.X) / 2f + offset, (startPoint.Y + endPoint.Y) / 2f);
        }
        ChartOutline location = pdfTextLine.ᜃ().ᜀ();
        System.Drawing.RectangleF rectangleF = pdfTextLine.ᜂ();
        // The label is centred vertically on the anchor point.
        location.ᜀ(point.X, point.Y - rectangleF.Height / 2f);
        this.kzv.ᜅ().ᜁ((ChartDrawingItem) pdfTextLine.ᜃ());
    }

    /// <summary>
    ///   Gets a maximum width of text.
    ///   </summary>
    /// <returns>Maximum width.</returns>
    private float GetMaxLabelWidth()
    {
        float num1 = 0.0f;
        foreach (sprↄ tickLabel in this.lae.ᜏ())
        {
            sprỘ pdfTextLine = this.CreateLabelText(tickLabel);
            num1 = System.Math.Max(num1, pdfTextLine.ᜂ().Width);
        }
        return num1;
    }

    /// <summary>
    ///   Gets an instance of a class that represents the text used to draw along the axis.
    ///   </summary>
    /// <returns>The axis text.</returns>
    /// <param name="tickLabel">Tick label.</param>
    private sprỘ CreateLabelText(  sprↄ tickLabel)
    {
        TextStyle richTextFragment = AxisMath.ᜃ(tickLabel.ᜇ());
        return sprỘ.ᜀ(richTextFragment, this.PrimaryAxis().ldo(), this.PrimaryAxis().ᜅ(), this.kzv.ᜄ().ᜑ().ᜁ(), this.kzv.ᜄ().ᜑ().ᜀ(), this.kzv.ᜈ(), this.kzv, (sprὬ) this.kzv.ᜄ().ᜊ(), false);
    }

    /// <summary>
    ///   Gets the X of starting point.
    ///   </summary>
    internal float ExtentX()
    {
        return this.lav;
    }

    /// <summary>
    ///   Gets the Y of starting point.
    ///   </summary>
    internal float ExtentY()
    {
        return this.law;
    }

    /// <summary>
    ///   Gets the corresponding value axis.
    ///   </summary>
    /// <value>The value axis.</value>
    internal AxisModel PrimaryAxis()
    {
        int id = (int) this.lae.ᜐ().ᜀ(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ);
        return this.laf.ᜈ().ᜀ(id);
    }

    /// <summary>
    ///   Gets transformation matrix.
    ///   </summary>
    private ChartOutline OffsetTransform()
    {
        // The offset is built once and cached; it is the full depth shift, lav and law times the
        // category count, so it must not be read before SetLength has set them or the cache holds
        // stale values.
        if (ChartOutline.ᜁ(this.lau, (ChartOutline) null))
        {
            this.lau = new ChartOutline();
            this.lau.ᜀ(this.lav * this.CategoryCount(), -this.law * this.CategoryCount());
        }
        return this.lau;
    }

    /// <summary>
    ///   Gets a count of tick on axis.
    ///   </summary>
    protected virtual int CategoryCount()
    {
        // Without a value axis the count is 1, which keeps MaxDepth and the depth products from
        // dividing by zero.
        if (this.PrimaryAxis() != null)
        {
            return this.lae.ᜏ().Count;
        }
        return 1;
    }

    /// <summary>
    ///   Gets whether labels are placed at the tick instead of between ticks.
    ///   </summary>
    protected virtual bool IsStacked()
    {
        return false;
    }

    /// <summary>
    ///   Gets the scale rotation angle.
    ///   </summary>
    /// <value>The rotation.</value>
    protected virtual int StartOffset()
    {
        return this.ChartContext().ᜄ();
    }

    /// <summary>
    ///   Gets the rotation angle of the view.
    ///   </summary>
    protected virtual int RotationAngle()
    {
        return this.ChartContext().ᜁ();
    }

    /// <summary>
    ///   Gets print options for the chart axis.
    ///   </summary>
    protected ChartInfo ChartContext()
    {
        return this.laf.ᜄ();
    }

    /// <summary>
    ///   Gets corrected width.
    ///   </summary>
    private float MaxDepth()
    {
        // Three quarters of the plot height shared across categories.
        return this.laa() * 3f / 4f / this.CategoryCount();
    }

    /// <summary>
    ///   Gets the minimum margin on the left.
    ///   </summary>
    private float MinLeftMargin()
    {
        // Each minimum margin is the depth extent on the side the depth points to, and the base
        // minimum on the other side.
        if (!(this.lav > 0f))
        {
            return System.Math.Abs(this.lav * this.CategoryCount());
        }
        return this.ᜰ();
    }

    /// <summary>
    ///   Gets the minimum margin on the right.
    ///   </summary>
    private float MinRightMargin()
    {
        if (!(this.lav < 0f))
        {
            return System.Math.Abs(this.lav * this.CategoryCount());
        }
        return this.ᜰ();
    }

    /// <summary>
    ///   Gets the minimum margin at the top.
    ///   </summary>
    private float MinTopMargin()
    {
        if (!(this.law < 0f))
        {
            return System.Math.Abs(this.law * this.CategoryCount());
        }
        return this.lab();
    }

    /// <summary>
    ///   Gets the minimum margin at the bottom.
    ///   </summary>
    private float MinBottomMargin()
    {
        if (!(this.law > 0f))
        {
            return System.Math.Abs(this.law * this.CategoryCount());
        }
        return this.lab();
    }

    /// <summary>
    ///   Gets the settings of the floor.
    ///   </summary>
    private AxisSettings FloorSettings()
    {
        return this.laf.ᜌ();
    }

    /// <summary>
    ///   Gets the settings of the back wall.
    ///   </summary>
    private AxisSettings BackWallSettings()
    {
        return this.laf.ᜇ();
    }

    /// <summary>
    ///   Gets the settings of the side wall.
    ///   </summary>
    private AxisSettings SideWallSettings()
    {
        return this.laf.ᜆ();
    }

    /// <summary>
    ///   Gets whether the situation is to the left of the chart area.
    ///   </summary>
    /// <returns><c>true</c> if is left; otherwise, <c>false</c>.</returns>
    private bool IsLeftSide()
    {
        return this.RotationAngle() < 180;
    }

    /// <summary>
    ///   Gets the width of the maximum scale.
    ///   </summary>
    /// <value>The max width of the tick label.</value>
    private float MaxLabelWidth()
    {
        // The label width is computed once and cached; RemoveDepthMargins relies on getting the
        // same value AddDepthMargins used.
        if (!this.lay)
        {
            this.lax = this.GetMaxLabelWidth();
            this.lay = true;
        }
        return this.lax;
    }

    /// <summary>
    ///   Gets whether the tick labels are shown.
    ///   </summary>
    /// <value><c>true</c> if labels are shown; otherwise, <c>false</c>.</value>
    private bool HasVisibleLabels()
    {
        if (this.StartOffset() < 0)
        {
            return false;
        }
        if (this.PrimaryAxis() == null)
        {
            return false;
        }
        if (this.PrimaryAxis().ᜀ())
        {
            return false;
        }
        return !this.PrimaryAxis().ldg();
    }

    /// <summary>
    ///   Gets the interval between drawn labels.
    ///   </summary>
    private int LabelSkip()
    {
        return AxisMath.ᜀ(this.law, this.PrimaryAxis().ldo(), this.kzv);
    }
}
