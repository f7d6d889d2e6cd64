internal partial struct AngleSectorFinder {
    /// <summary>
    /// Lays out a two-pie chart for one series. The left pie holds the leading points plus one
    /// aggregate slice that stands for the trailing points, and those trailing points are spread
    /// over the right pie. Passes run in order: fill and outline for each pie, then connector
    /// lines, then labels. Each pass recomputes its start angle from the aggregate's share, so
    /// every pass must keep the same angle formula to stay aligned with the others.
    /// </summary>
    private static void LayOutPieLabels(Canvas context, PageRenderer2 renderer, System.Drawing.Rectangle bounds, DataSeries2 series) {
        int firstRadius = renderer.BorderWidth();
        int secondRadius = renderer.RowCount();
        int gapWidth = renderer.HeaderHeight();
        DataPoint otherPoint = series.OtherPoint();
        // Horizontal space left after both diameters and the gap, split equally on each side. E.g.
        // width 500, radii 100 and 60, gap 40 give margin 140, so the first center is at X+170 and
        // the second at Right-130. Both centers share the vertical middle of bounds.
        int margin = bounds.Width - (2 * firstRadius + gapWidth + 2 * secondRadius);
        int firstCenterX = bounds.X + margin / 2 + firstRadius;
        int firstCenterY = bounds.Y + bounds.Height / 2;
        int secondCenterX = bounds.Right - margin / 2 - secondRadius;
        int secondCenterY = firstCenterY;
        renderer.Sheets();
        int seriesIndex = series.SeriesIndex();
        PointCollection points = series.Points();
        int count = points.Count;
        int firstCount = 0;
        int secondCount = 0;
        // A single point becomes the only slice of the second pie. The first pie then holds just
        // the aggregate slot, which carries that same value.
        if (count == 1) {
            firstCount = 1;
            secondCount = 1;
        }
        else {
            // The second pie gets a third of the points, rounded, unless the series gives a
            // positive split value. That value is truncated to a point count and capped at count.
            if (series.SplitType() == 0) {
                secondCount = GeometryHelper2.RoundToInt(count / 3f);
            }
            else if (series.SplitValue() <= 0d) {
                secondCount = GeometryHelper2.RoundToInt(count / 3f);
            }
            else {
                secondCount = (int)series.SplitValue();
                if (secondCount > count) {
                    secondCount = count;
                }
            }

            // The extra first-pie slot is index 0, reserved for the aggregate of the second group.
            // E.g. 6 points with 2 in the second pie give firstCount 5: points 0-3 fill slots 1-4
            // and points 4-5 fill the second array.
            firstCount = count - secondCount + 1;
        }

        double[] firstValues = new double[firstCount];
        double[] secondValues = new double[secondCount];
        double firstTotal = 0d;
        double secondTotal = 0d;
        double total = 0d;
        // Values are taken as absolute, so negative points size slices by magnitude. total sums
        // every point and later gives label percentages.
        for (int valueIndex = 0; valueIndex < count; valueIndex++) {
            if (valueIndex + 1 < firstCount) {
                firstValues[valueIndex + 1] = System.Math.Abs(points[valueIndex].Value());
                firstTotal += firstValues[valueIndex + 1];
            }
            else {
                secondValues[valueIndex + 1 - firstCount] = System.Math.Abs(points[valueIndex].Value());
                secondTotal += secondValues[valueIndex + 1 - firstCount];
            }

            total += System.Math.Abs(points[valueIndex].Value());
        }

        // Slot 0 becomes the aggregate slice, and firstTotal must include it so that first-pie
        // sweeps cover the whole circle.
        firstValues[0] = secondTotal;
        firstTotal += secondTotal;

        // Minus half the aggregate's sweep, so the aggregate slice is centered on 0 degrees, the
        // side facing the second pie. GDI+ angles run clockwise from the positive X axis. E.g.
        // aggregate 30 of firstTotal 120 is a 90 degree slice starting at -45.
        double startAngle;
        if (firstTotal != 0d) {
            startAngle = -System.Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
        }
        else {
            startAngle = 0d;
        }

        // With only the aggregate slot, the first pie is one full slice and needs no centering.
        if (firstCount == 1) {
            startAngle = 0d;
        }

        double sweepAngle = 0d;
        // The radius shrinks by the series explosion percentage so exploded slices stay inside the
        // allotted radius. E.g. radius 100 with explosion 25 gives 80.
        double firstPieRadius = (double)firstRadius / (double)(1f + series.Explosion() / 100f);
        System.Drawing.RectangleF firstBounds = new System.Drawing.RectangleF((float)(firstCenterX - firstPieRadius), (float)(firstCenterY - firstPieRadius), (float)(2d * firstPieRadius), (float)(2d * firstPieRadius));
        // reverseAngle mirrors startAngle in the opposite direction and is stepped with it; both
        // go to RotateAroundCenter for exploded slices.
        double reverseAngle = -startAngle;
        // Fill pass for the first pie. Slot i draws point i-1, and slot 0 draws the aggregate
        // point when the series has one.
        for (int sliceIndex = 0; sliceIndex < firstValues.Length; sliceIndex++) {
            DataPoint point = null;
            // Zero slices are skipped without advancing the angles, which changes nothing because
            // their sweep would be zero.
            if (firstValues[sliceIndex] == 0d) {
                continue;
            }

            if (sliceIndex != 0) {
                point = points.Get(sliceIndex - 1);
            }
            else if (otherPoint != null) {
                // The aggregate point takes the palette entry just past the real points: count+1
                // colors are requested and index count is used.
                System.Drawing.Color[] colors = renderer.ColorScheme().Palette().GetColors(renderer.Scale(), count + 1);
                System.Drawing.Color color = colors[count];
                otherPoint.Appearance().Apply(color);
                point = otherPoint;
            }

            sweepAngle = AngleFraction(firstValues[sliceIndex], firstTotal);
            // A zero sweep from AngleFraction is raised to a tiny positive value so the slice
            // still yields a path.
            if (sweepAngle == 0d) {
                sweepAngle = 0.001;
            }

            // Slot 0 without an aggregate point draws nothing, but it still advances both angles
            // so the remaining slices keep their positions.
            if (point == null) {
                startAngle += sweepAngle;
                reverseAngle -= sweepAngle;
                continue;
            }

            // RotateAroundCenter runs before the path is built, and context.Refresh runs after it
            // is applied, only for slices with a positive explosion.
            if (point.Explosion() > 0f) {
                RotateAroundCenter(point, firstBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }

            System.Drawing.Drawing2D.GraphicsPath slicePath = new System.Drawing.Drawing2D.GraphicsPath();
            slicePath.AddPie(firstBounds.X, firstBounds.Y, firstBounds.Width, firstBounds.Height, (float)startAngle, (float)sweepAngle);
            point.Appearance().Apply(slicePath);
            if (point.Explosion() > 0f) {
                context.Refresh();
            }

            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // The outline pass repeats the fill pass's angle setup exactly. The two loops must stay in
        // step so each outline matches its filled slice.
        if (firstTotal != 0d) {
            startAngle = -System.Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
        }
        else {
            startAngle = 0d;
        }

        if (firstCount == 1) {
            startAngle = 0d;
        }

        reverseAngle = -startAngle;
        // Outline pass for the first pie. Unlike the fill pass, it does not recolor the aggregate
        // point.
        for (int sliceIndex = 0; sliceIndex < firstValues.Length; sliceIndex++) {
            DataPoint point = null;
            if (firstValues[sliceIndex] == 0d) {
                continue;
            }

            if (sliceIndex != 0) {
                point = points.Get(sliceIndex - 1);
            }
            else if (otherPoint != null) {
                point = otherPoint;
            }

            sweepAngle = AngleFraction(firstValues[sliceIndex], firstTotal);
            if (sweepAngle == 0d) {
                sweepAngle = 0.001;
            }

            if (point == null) {
                startAngle += sweepAngle;
                reverseAngle -= sweepAngle;
                continue;
            }

            if (point.Explosion() > 0f) {
                RotateAroundCenter(point, firstBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }

            System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
            // A slice covering the whole circle is outlined as an arc only, so no radius line is
            // drawn from the center to the rim.
            if (sweepAngle == 360d) {
                outline.AddArc(firstBounds, (float)startAngle, (float)sweepAngle);
            }
            else {
                outline.AddPie(firstBounds.X, firstBounds.Y, firstBounds.Width, firstBounds.Height, (float)startAngle, (float)sweepAngle);
            }

            point.Outlines().Add(outline);
            if (point.Explosion() > 0f) {
                context.Refresh();
            }

            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // The second pie starts at plus half the aggregate sweep, the clockwise angle where the
        // aggregate slice ends. E.g. a 90 degree aggregate gives 45.
        if (firstTotal != 0d) {
            startAngle = System.Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
        }
        else {
            startAngle = 0d;
        }

        if (firstCount == 1) {
            startAngle = 0d;
        }

        // The same explosion shrink is applied to the second radius.
        double secondPieRadius = (double)secondRadius / (double)(1f + series.Explosion() / 100f);
        System.Drawing.RectangleF secondBounds = new System.Drawing.RectangleF((float)(secondCenterX - secondPieRadius), (float)(secondCenterY - secondPieRadius), (float)(2d * secondPieRadius), (float)(2d * secondPieRadius));
        reverseAngle = -startAngle;
        // Fill pass for the second pie. Slice i maps to point firstCount-1+i, right after the
        // points the first pie drew. With 6 points and firstCount 5, slices 0 and 1 are points 4
        // and 5.
        for (int sliceIndex = 0; sliceIndex < secondValues.Length; sliceIndex++) {
            if (secondValues[sliceIndex] == 0d) {
                continue;
            }

            int pointIndex = firstValues.Length - 1 + sliceIndex;
            DataPoint point = points.Get(pointIndex);
            sweepAngle = AngleFraction(secondValues[sliceIndex], secondTotal);
            if (sweepAngle == 0d) {
                sweepAngle = 0.001;
            }

            if (point.Explosion() > 0f) {
                RotateAroundCenter(point, secondBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }

            System.Drawing.Drawing2D.GraphicsPath slicePath = new System.Drawing.Drawing2D.GraphicsPath();
            slicePath.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweepAngle);
            point.Appearance().Apply(slicePath);
            if (point.Explosion() > 0f) {
                context.Refresh();
            }

            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Outline pass for the second pie, with the same angle setup as its fill pass.
        if (firstTotal != 0d) {
            startAngle = System.Math.Abs(firstValues[0]) / firstTotal * 360d / 2d;
        }
        else {
            startAngle = 0d;
        }

        if (firstCount == 1) {
            startAngle = 0d;
        }

        reverseAngle = -startAngle;
        // Start and sweep of each second-pie slice, kept for the connector-line lookups. Skipped
        // zero slices leave both entries at 0.
        double[] sectorStarts = new double[secondValues.Length];
        double[] sectorSweeps = new double[secondValues.Length];
        for (int sliceIndex = 0; sliceIndex < secondValues.Length; sliceIndex++) {
            if (secondValues[sliceIndex] == 0d) {
                continue;
            }

            int pointIndex = firstValues.Length - 1 + sliceIndex;
            DataPoint point = points.Get(pointIndex);
            sweepAngle = AngleFraction(secondValues[sliceIndex], secondTotal);
            if (sweepAngle == 0d) {
                sweepAngle = 0.001;
            }

            if (point.Explosion() > 0f) {
                RotateAroundCenter(point, secondBounds, startAngle, (float)(sweepAngle == 0d ? 0.01 : sweepAngle), reverseAngle);
            }

            System.Drawing.Drawing2D.GraphicsPath outline = new System.Drawing.Drawing2D.GraphicsPath();
            if (sweepAngle == 360d) {
                outline.AddArc(secondBounds, (float)startAngle, (float)sweepAngle);
            }
            else {
                outline.AddPie(secondBounds.X, secondBounds.Y, secondBounds.Width, secondBounds.Height, (float)startAngle, (float)sweepAngle);
            }

            point.Outlines().Add(outline);
            if (point.Explosion() > 0f) {
                context.Refresh();
            }

            sectorStarts[sliceIndex] = startAngle;
            sectorSweeps[sliceIndex] = sweepAngle;
            startAngle += sweepAngle;
            reverseAngle -= sweepAngle;
        }

        // Connector lines are built only when the series asks for them and the first pie has a
        // nonzero total.
        if (series.HasSeriesLines() && firstTotal != 0d) {
            // The aggregate share times 2π is its sweep in radians. Above π, the aggregate covers
            // more than half the first pie, and the lines become the outer common tangents of the
            // two circles instead of starting at the slice edges.
            if (System.Math.Abs(firstValues[0]) / firstTotal * 2d * System.Math.PI > System.Math.PI) {
                // For two circles on one horizontal line, an outer common tangent touches each
                // circle at acos((r1-r2)/d) from the line of centers. E.g. r1 80, r2 40 and d 200
                // give acos(0.2), about 78.5 degrees.
                double angle = System.Math.Acos((firstPieRadius - secondPieRadius) / (secondCenterX - firstCenterX));
                // Points use counterclockwise math angles with Y subtracted, so +angle lies above
                // the centers and -angle below.
                System.Drawing.PointF upperStart = new System.Drawing.PointF((float)(firstCenterX + firstPieRadius * System.Math.Cos(angle)), (float)(firstCenterY - firstPieRadius * System.Math.Sin(angle)));
                System.Drawing.PointF upperEnd = new System.Drawing.PointF((float)(secondCenterX + secondPieRadius * System.Math.Cos(angle)), (float)(secondCenterY - secondPieRadius * System.Math.Sin(angle)));
                System.Drawing.PointF lowerStart = new System.Drawing.PointF((float)(firstCenterX + firstPieRadius * System.Math.Cos(-angle)), (float)(firstCenterY - firstPieRadius * System.Math.Sin(-angle)));
                System.Drawing.PointF lowerEnd = new System.Drawing.PointF((float)(secondCenterX + secondPieRadius * System.Math.Cos(-angle)), (float)(secondCenterY - secondPieRadius * System.Math.Sin(-angle)));
                // The start points shift right, the direction the aggregate slice faces, by its
                // explosion share of the first radius. E.g. radius 80 at explosion 10 gives 8.
                if (otherPoint != null && otherPoint.Explosion() > 0f) {
                    float offset = (float)(firstPieRadius * otherPoint.Explosion() / 100d);
                    upperStart.X += offset;
                    lowerStart.X += offset;
                }

                // In GDI+ clockwise degrees the lower end sits at +angle. The second-pie slice
                // containing that angle decides whether the lower end follows an explosion.
                int sectorIndex = FindSectorIndex(sectorStarts, sectorSweeps, angle * 180d / System.Math.PI);
                DataPoint sectorPoint = series.Points().Get(firstValues.Length - 1 + sectorIndex);
                if (sectorPoint.Explosion() > 0f) {
                    float explosionOffset = (float)(secondPieRadius * sectorPoint.Explosion() / 100d);
                    // The slice's mid-angle is converted from clockwise degrees to
                    // counterclockwise radians, so the shift uses the same cos and minus-sin
                    // convention as the points. E.g. start 30 and sweep 60 give 300 degrees.
                    double midAngle = (360d - sectorStarts[sectorIndex] - sectorSweeps[sectorIndex] / 2d) * System.Math.PI / 180d % (2d * System.Math.PI);
                    lowerEnd.X += (float)(explosionOffset * System.Math.Cos(midAngle));
                    lowerEnd.Y -= (float)(explosionOffset * System.Math.Sin(midAngle));
                }

                // The upper end sits at 360-angle clockwise, mirroring the lower one above the
                // centers.
                sectorIndex = FindSectorIndex(sectorStarts, sectorSweeps, 360d - angle * 180d / System.Math.PI);
                sectorPoint = series.Points().Get(firstValues.Length - 1 + sectorIndex);
                if (sectorPoint.Explosion() > 0f) {
                    float explosionOffset = (float)(secondPieRadius * sectorPoint.Explosion() / 100d);
                    double midAngle = (360d - sectorStarts[sectorIndex] - sectorSweeps[sectorIndex] / 2d) * System.Math.PI / 180d % (2d * System.Math.PI);
                    upperEnd.X += (float)(explosionOffset * System.Math.Cos(midAngle));
                    upperEnd.Y -= (float)(explosionOffset * System.Math.Sin(midAngle));
                }

                series.SeriesLines().Add(upperStart, upperEnd);
                series.SeriesLines().Add(lowerStart, lowerEnd);
            }
            else {
                // Otherwise each line starts at an edge of the aggregate slice. startAngle is
                // reused here as half the aggregate sweep in radians, e.g. π/4 for a 90 degree
                // slice.
                if (firstTotal != 0d) {
                    startAngle = System.Math.Abs(firstValues[0]) / firstTotal * System.Math.PI;
                }
                else {
                    startAngle = 0d;
                }

                if (firstCount == 1) {
                    startAngle = 0d;
                }

                // Upper edge point of the aggregate slice on the first circle. centerDistance is
                // its distance to the second center.
                double tangentX = firstCenterX + firstPieRadius * System.Math.Cos(startAngle);
                double tangentY = firstCenterY - firstPieRadius * System.Math.Sin(startAngle);
                double centerDistance = System.Math.Sqrt(System.Math.Pow(tangentY - secondCenterY, 2d) + System.Math.Pow(tangentX - secondCenterX, 2d));
                // The first acos is the angle of the line from the edge point down to the second
                // center, measured from horizontal. The second is the angle at the second center
                // between that line and the radius to the tangent point. Their sum puts the upper
                // tangent point at π-angle on the second circle.
                double angle = System.Math.Acos((secondCenterX - tangentX) / centerDistance) + System.Math.Acos(secondPieRadius / centerDistance);
                System.Drawing.PointF upperStart = new System.Drawing.PointF((float)tangentX, (float)tangentY);
                System.Drawing.PointF upperEnd = new System.Drawing.PointF((float)(secondCenterX + secondPieRadius * System.Math.Cos(System.Math.PI - angle)), (float)(secondCenterY - secondPieRadius * System.Math.Sin(System.Math.PI - angle)));
                // The lower line mirrors the upper one about the horizontal through both centers,
                // starting at the slice's other edge.
                System.Drawing.PointF lowerStart = new System.Drawing.PointF((float)(firstCenterX + firstPieRadius * System.Math.Cos(-startAngle)), (float)(firstCenterY - firstPieRadius * System.Math.Sin(-startAngle)));
                System.Drawing.PointF lowerEnd = new System.Drawing.PointF((float)(secondCenterX + secondPieRadius * System.Math.Cos(angle + System.Math.PI)), (float)(secondCenterY - secondPieRadius * System.Math.Sin(angle + System.Math.PI)));
                if (otherPoint != null && otherPoint.Explosion() > 0f) {
                    float offset = (float)(firstPieRadius * otherPoint.Explosion() / 100d);
                    upperStart.X += offset;
                    lowerStart.X += offset;
                }

                // The same two lookups as in the branch above pick the second-pie slices whose
                // explosion moves each end point.
                int sectorIndex = FindSectorIndex(sectorStarts, sectorSweeps, angle * 180d / System.Math.PI);
                DataPoint sectorPoint = series.Points().Get(firstValues.Length - 1 + sectorIndex);
                if (sectorPoint.Explosion() > 0f) {
                    float explosionOffset = (float)(secondPieRadius * sectorPoint.Explosion() / 100d);
                    double midAngle = (360d - sectorStarts[sectorIndex] - sectorSweeps[sectorIndex] / 2d) * System.Math.PI / 180d % (2d * System.Math.PI);
                    lowerEnd.X += (float)(explosionOffset * System.Math.Cos(midAngle));
                    lowerEnd.Y -= (float)(explosionOffset * System.Math.Sin(midAngle));
                }

                sectorIndex = FindSectorIndex(sectorStarts, sectorSweeps, 360d - angle * 180d / System.Math.PI);
                sectorPoint = series.Points().Get(firstValues.Length - 1 + sectorIndex);
                if (sectorPoint.Explosion() > 0f) {
                    float explosionOffset = (float)(secondPieRadius * sectorPoint.Explosion() / 100d);
                    double midAngle = (360d - sectorStarts[sectorIndex] - sectorSweeps[sectorIndex] / 2d) * System.Math.PI / 180d % (2d * System.Math.PI);
                    upperEnd.X += (float)(explosionOffset * System.Math.Cos(midAngle));
                    upperEnd.Y -= (float)(explosionOffset * System.Math.Sin(midAngle));
                }

                series.SeriesLines().Add(upperStart, upperEnd);
                series.SeriesLines().Add(lowerStart, lowerEnd);
            }
        }

        // Label pass over both pies. The series' own label is the starting label, so slot 0 keeps
        // it when there is no aggregate point.
        LabelElement label = series.DataLabels();
        // Labels use counterclockwise math angles and flip Y at the end. The first pie therefore
        // starts at plus half the aggregate sweep, which is the drawn -45 in the earlier example
        // seen as +45.
        if (firstTotal != 0d) {
            startAngle = System.Math.Abs(firstValues[0]) / firstTotal * 180d;
        }
        else {
            startAngle = 0d;
        }

        // labelAngle is taken before the single-slot reset below, so it keeps the aggregate's half
        // sweep even when startAngle drops to 0.
        double labelAngle = -startAngle;
        if (firstCount == 1) {
            startAngle = 0d;
        }

        sweepAngle = 0d;
        float contentHeight = renderer.ContentHeight();
        // index runs through the first pie's slots, then the second pie's. index-1 gives the right
        // point in both, because second-pie slot i sits at index firstCount+i and maps to point
        // firstCount-1+i.
        for (int index = 0; index < firstValues.Length + secondValues.Length; index++) {
            DataPoint labelPoint = null;
            double explosionRatio = 0d;
            if (index != 0) {
                labelPoint = points.Get(index - 1);
            }
            else if (otherPoint != null) {
                labelPoint = otherPoint;
            }

            if (labelPoint != null) {
                label = labelPoint.DataLabel();
                explosionRatio = labelPoint.Explosion() / 100f;
            }

            float fontSize;
            // Auto-sized label frames get a slightly smaller font: 0.175 of the renderer font size
            // instead of 0.2.
            if (label.TextFrame().Format().IsAutoSize()) {
                fontSize = renderer.FontSize() * 0.175f;
            }
            else {
                fontSize = renderer.FontSize() * 0.2f;
            }

            // percentage is a fraction of the whole series, not of one pie. E.g. 15 of a total 120
            // gives 0.125, and a zero total uses 0.01.
            double percentage = firstValues[0];
            System.Drawing.SizeF labelSize = new System.Drawing.SizeF(0f, 0f);
            double labelX = 0d;
            double labelY = 0d;
            double offsetRadius = 0d;
            double radius;
            if (index < firstCount) {
                if (total != 0d) {
                    percentage = firstValues[index] / total;
                }
                else {
                    percentage = 0.01;
                }

                if (firstTotal != 0d) {
                    // The sweep is computed directly in degrees from the pie's own total, not
                    // through AngleFraction.
                    sweepAngle = firstValues[index] / firstTotal * 360d;
                }
                else {
                    sweepAngle = 0d;
                }

                radius = firstPieRadius;
                // An exploded slice pushes its label out by its explosion share of the radius.
                // E.g. radius 80 at 25 percent adds 20.
                offsetRadius = firstPieRadius * explosionRatio;
            }
            else {
                if (total != 0d) {
                    percentage = secondValues[index - firstCount] / total;
                }
                else {
                    percentage = 0.01;
                }

                // On the first second-pie slot the angles restart at minus half the aggregate
                // sweep, matching that pie's drawn start of plus half clockwise.
                if (index == firstCount) {
                    if (firstTotal != 0d) {
                        startAngle = -System.Math.Abs(firstValues[0]) / firstTotal * 180d;
                    }
                    else {
                        startAngle = 0d;
                    }

                    labelAngle = -startAngle;
                    if (firstCount == 1) {
                        startAngle = 0d;
                    }
                }

                if (secondTotal != 0d) {
                    sweepAngle = secondValues[index - firstCount] / secondTotal * 360d;
                }
                else {
                    sweepAngle = 0d;
                }

                radius = secondPieRadius;
                offsetRadius = secondPieRadius * explosionRatio;
            }

            // Text is measured with index-1 as the point index, so the aggregate slot passes -1.
            // The aggregate value is passed along with it.
            labelSize = MeasureFormattedText(context, renderer.Sheets(), seriesIndex, index - 1, percentage, fontSize, contentHeight, firstValues[0]);
            // Zero-sweep slices get no label and do not advance the angles.
            if (sweepAngle != 0d) {
                // The mid-angle lies half a sweep back from startAngle, because angles decrease as
                // slices run clockwise on screen. E.g. start 45 and sweep 90 give 0.
                double midDegrees = (startAngle - sweepAngle / 2d) % 360d;
                double angle = midDegrees * System.Math.PI / 180d;
                bool placed = false;
                LabelPosition4 position = label.Position();
                // The loop repeats only when the default case finds no clear spot. It then retries
                // as OutsideEnd, so it always ends on the second pass.
                while (!placed) {
                    double distance;
                    switch (position) {
                        case LabelPosition4.Center:
                            distance = offsetRadius + radius * 0.5;
                            // Offsets are relative to the pie center with Y pointing up. Half the
                            // label size is taken off so the label centers on the point.
                            labelX = distance * System.Math.Cos(angle);
                            labelY = distance * System.Math.Sin(angle);
                            labelX -= labelSize.Width / 2f;
                            labelY += labelSize.Height / 2f;
                            placed = true;
                            break;
                        case LabelPosition4.InsideEnd:
                            distance = offsetRadius + radius * 0.96;
                            labelX = distance * System.Math.Cos(angle);
                            labelY = distance * System.Math.Sin(angle);
                            AlignLabelToAngle(ref labelX, ref labelY, midDegrees, labelSize);
                            placed = true;
                            break;
                        case LabelPosition4.OutsideEnd:
                            distance = offsetRadius + radius * 1.04;
                            labelX = distance * System.Math.Cos(angle);
                            labelY = distance * System.Math.Sin(angle);
                            PlaceLabelAtAngle(ref labelX, ref labelY, midDegrees, labelSize);
                            placed = true;
                            break;
                        case LabelPosition4.Manual:
                            distance = offsetRadius + radius * 1.04;
                            labelX = distance * System.Math.Cos(angle);
                            labelY = distance * System.Math.Sin(angle);
                            PlaceLabelAtAngle(ref labelX, ref labelY, midDegrees, labelSize);
                            placed = true;
                            break;
                        // Any other position first tries the InsideEnd placement and keeps it if
                        // IsLabelClear accepts the center-relative rectangle.
                        default:
                            distance = offsetRadius + radius * 0.96;
                            labelX = distance * System.Math.Cos(angle);
                            labelY = distance * System.Math.Sin(angle);
                            AlignLabelToAngle(ref labelX, ref labelY, midDegrees, labelSize);
                            System.Drawing.RectangleF candidate = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                            bool clear = IsLabelClear(context, (float)labelAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offsetRadius, candidate, label);
                            if (clear) {
                                placed = true;
                            }
                            else {
                                System.Drawing.PointF fallback = ComputeLabelPoint(context, (float)labelAngle, (float)startAngle, (float)sweepAngle, (float)radius, (float)offsetRadius, labelSize, label);
                                // The point from ComputeLabelPoint is used unless it is empty.
                                // PointF.IsEmpty is also true for a point at exactly (0,0), so
                                // that point falls through to OutsideEnd as well.
                                if (!fallback.IsEmpty) {
                                    labelX = fallback.X;
                                    labelY = fallback.Y;
                                    placed = true;
                                }
                                else {
                                    placed = false;
                                    position = LabelPosition4.OutsideEnd;
                                }
                            }

                            break;
                    }
                }

                // Offsets become page coordinates; Y is subtracted because page Y grows downward.
                if (index < firstCount) {
                    labelX = firstCenterX + labelX;
                    labelY = firstCenterY - labelY;
                }
                else {
                    labelX = secondCenterX + labelX;
                    labelY = secondCenterY - labelY;
                }

                // A manual label is handed to its text frame as rounded bounds and laid out, and
                // the frame's resulting location replaces the computed one.
                if (label.Position() == LabelPosition4.Manual) {
                    label.TextFrame().Bounds = new System.Drawing.Rectangle(GeometryHelper2.RoundToInt(labelX), GeometryHelper2.RoundToInt(labelY), GeometryHelper2.RoundToInt(labelSize.Width), GeometryHelper2.RoundToInt(labelSize.Height));
                    label.TextFrame().Layout();
                    labelX = label.TextFrame().Location.X;
                    labelY = label.TextFrame().Location.Y;
                }

                System.Drawing.RectangleF labelBounds = new System.Drawing.RectangleF((float)labelX, (float)labelY, labelSize.Width, labelSize.Height);
                DrawWrappedCellText(context, renderer, seriesIndex, index - 1, percentage, labelBounds, firstValues[0]);
                // Steps clockwise to the next slice; labelAngle moves the opposite way, mirroring
                // it.
                startAngle -= sweepAngle;
                labelAngle += sweepAngle;
            }
        }
    }
}
