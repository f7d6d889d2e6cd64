/*
 * Draws ellipse sectors, either flat or with depth, as styled ChartPath shapes added to the
 * context's current state, and provides angle helpers that find where half of a slice's area is
 * reached. DrawSector builds one flat wedge or ring segment. DrawArcs splits a sweep into quadrant
 * pieces and emits two side walls per piece, with a paint order from NextOrder. It then draws one
 * band over the pieces that start in [0, 180), and finally the top outline. The order counters are
 * instance fields that are never reset, so all calls on one drawer share one ordering sequence.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

internal class SectorDrawer
{
	readonly ChartSeries series;
	readonly ChartContext3 context;

	/// <summary>
	/// Counters behind NextOrder: nextOrder grows by 2 for every wall pair drawn. frontOffset and
	/// backOffset grow by 2 for pairs starting in [-90, 90) and [90, 270) respectively.
	/// </summary>
	int frontOffset;
	int backOffset;
	int nextOrder;

	internal SectorDrawer(ChartSeries series, ChartContext3 context)
	{
		this.series = series;
		this.context = context;
	}

	/// <summary>
	/// With an empty innerBounds, the outline is the outer arc followed by straight segments to the
	/// ellipse center and back to the arc start. Otherwise the inner arc runs backwards
	/// (start+sweep, -sweep), so the outer end joins the inner start and the inner end joins the
	/// outer start, giving a ring segment with no crossing edge.
	/// </summary>
	internal void DrawSector(double startAngle, double sweepAngle, RectangleF outerBounds, RectangleF innerBounds, int index)
	{
		ChartPath poly;
		PathFigure2 gPath;

		EllipseArc fr;
		EllipseArc fr1;

        poly = new ChartPath();
        gPath = new PathFigure2();
        fr = new EllipseArc(outerBounds, startAngle, sweepAngle);

        gPath.olh(fr);

        if (innerBounds.IsEmpty)
        {
            gPath.olg(new PointF[] { fr.GetPointAtEnd(), fr.GetCenter(), fr.GetPointAtStart() 
        });
        }
        else
        {
            fr1 = new EllipseArc(innerBounds, startAngle + sweepAngle, -1 * sweepAngle);

            gPath.oli(fr.GetPointAtEnd(), fr1.GetPointAtStart());
            gPath.olh(fr1);
            gPath.oli(fr1.GetPointAtEnd(), fr.GetPointAtStart());
        }

        gPath.olh(true);
        poly.__n454f63ac30c8322997ef025e(gPath);

        NumberFormatter.RenderSeriesSource(poly, this.series.aqnk().rtq(index), this.GetTopStyle(), index);
        this.context.CurrentState().__n454f63ac30c8322997ef025e(poly);
    }

	/// <summary>
	/// depth feeds the matrix that maps each piece's rectangle to the rectangle of its second face.
	/// </summary>
	internal void DrawArcs(float depth, double startAngle, double sweepAngle, RectangleF bounds, int index)
	{
        
		AngleRange arc;
		AngleRange[] arcs = SplitByQuadrant(new AngleRange(startAngle, sweepAngle));

		TransformMatrix mat = new TransformMatrix();
		mat.alhv(0, depth);

		EllipseArc[] positionalRectangles = new EllipseArc[arcs.Length];
		double prevHeightRatio = Double.NaN;
		double second = 0;

		for(int i = 0; i < arcs.Length; i++)
		{
			arc = arcs[i];
			// Pieces starting outside [0, 180) get the vertically inset rectangle described at
			// InsetVertically.
			RectangleF internalRect = InsetVertically(bounds, arc.Start);
			RectangleF externalRect = mat.alhv(internalRect);
			EllipseArc fr = new EllipseArc(internalRect, arc.Start, arc.Sweep);
			EllipseArc fr1 = new EllipseArc(externalRect, arc.Start + arc.Sweep, -1 * arc.Sweep);

			DrawSideWalls(arc, fr, fr1, index);

			// prevHeightRatio keeps the first start found in [0, 180), and second sums those
			// pieces' sweeps. The band is therefore drawn as one continuous arc from that start
			// over the summed sweep. NaN means no piece qualified.
			if (arc.Start >= 0 && arc.Start < 180)
			{
				second += arc.Sweep;
				if (Double.IsNaN(prevHeightRatio))
				{
					prevHeightRatio = arc.Start;
				}
			}

			positionalRectangles[i] = fr;
		}
		// Band and top are issued only after every wall; positionalRectangles holds the first-face
		// arcs in piece order for the top outline.
		DrawOuterBand(bounds, mat, index, prevHeightRatio, second);
		DrawTop(positionalRectangles, index);
	}

	/// <summary>
	/// Each wall is a quadrilateral joining a radial edge of the first-face arc to the same edge of
	/// the second face. Because outerArc runs backwards, its end point lies at the piece's start
	/// angle and its start point at the end angle.
	/// </summary>
	void DrawSideWalls(AngleRange arc, EllipseArc innerArc, EllipseArc outerArc, int index)
	{
	    ChartPath[] polygons = new ChartPath[2];

		PointF[] pts = new PointF[]{innerArc.GetPointAtStart(), innerArc.GetCenter(), outerArc.GetCenter(), outerArc.GetPointAtEnd()
        };
		ChartPath poly = CreateSideWall(pts, index, 50);

		PointF[] pts1 = new PointF[]{innerArc.GetPointAtEnd(), innerArc.GetCenter(), outerArc.GetCenter(), outerArc.GetPointAtStart()
        };
		ChartPath poly1 = CreateSideWall(pts1, index, 75);

		// Pieces starting in [90, 270) list the end-edge wall first; all other pieces list the
		// start-edge wall first.
		if( ! (arc.Start >= 90 && arc.Start < 270))
		{
			polygons[0] = poly;
			polygons[1] = poly1;
		}
		else
		{
			polygons[0] = poly1;
			polygons[1] = poly;
		}

		// Both walls are already built here, but on this early return NextOrder is never called,
		// so the order counters stay unchanged.
		if (AngleMath.ajrg(arc.Sweep))
		{
			return;
		}

		int order = this.NextOrder(arc);
		this.context.CurrentState().airk(order, polygons);
	}

	/// <summary>
	/// Trace from zero counters: start 0 gives 0 (front 2, next 2); start 90 gives 2-(2+0)=0 (back
	/// 2, next 4); start 180 gives 4-4=0 (next 6); start 270 gives 6-2=4. Starts below -90 always
	/// get 0.
	/// </summary>
	int NextOrder(AngleRange arc)
	{
		int r;
		if(arc.Start >= -90 && arc.Start < 90)
		{
			r = nextOrder;
			frontOffset += 2;
		}
		else if(arc.Start >= 90 && arc.Start < 270)
		{
			r = nextOrder - (frontOffset + backOffset);
			backOffset += 2;
		}
		else if(arc.Start >= 270)
		{
			r = nextOrder - frontOffset;
		}
		else
		{
			r = 0;
		}

		nextOrder += 2;
		return r;
	}

	/// <summary>
	/// Styles the polygon with the side style, then feeds its points and the tension through
	/// BezierSpline.aowx back into poly.izx before the line style is applied.
	/// </summary>
	ChartPath CreateSideWall(PointF[] points, int index, float tension)
	{
		ChartPath poly = ChartPath.izx(points, true);
		
		NumberFormatter.RenderSeriesSource(poly, this.series.aqnk().rtq(index), this.GetSideStyle(), index);
		poly.izx(BezierSpline.aowx(poly.izy(), tension));

		NumberFormatter.ApplyLineStyle(poly);

		return poly;
	}

	/// <summary>
	/// Nothing is drawn when no piece started in [0, 180). Unlike the walls, the band uses the
	/// uninset bounds and their matrix image, and the union of both rectangles goes to
	/// BezierSpline.aowx.
	/// </summary>
	void DrawOuterBand(RectangleF bounds, TransformMatrix matrix, int index, double startAngle, double sweepAngle)
	{
		if(Double.IsNaN(startAngle))
		{
			return;
		}

		RectangleF re1 = bounds;
		RectangleF re2 = matrix.alhv(re1);

		ChartPath poly = CreateBand(re1, re2, startAngle, sweepAngle);

		NumberFormatter.RenderSeriesSource(poly, this.series.aqnk().rtq(index), this.GetSideStyle(), index);
		poly.izx(BezierSpline.aowx(poly.izy(), true, RectangleF.Union(re1, re2)));

		this.context.CurrentState().__n454f63ac30c8322997ef025e(poly);
	}

	/// <summary>
	/// Same ring outline as the two-rectangle case of DrawSector: the second arc is reversed so
	/// that the connecting segments join neighbouring ends.
	/// </summary>
	static ChartPath CreateBand(RectangleF innerBounds, RectangleF outerBounds, double startAngle, double sweepAngle)
	{
		EllipseArc fr = new EllipseArc(innerBounds, startAngle, sweepAngle);
		EllipseArc fr1 = new EllipseArc(outerBounds, startAngle + sweepAngle, -1 * sweepAngle);

		ChartPath poly = new ChartPath();
		PathFigure2 gPath = new PathFigure2();

		gPath.olh(fr);
		gPath.oli(fr.GetPointAtEnd(), fr1.GetPointAtStart());
		gPath.olh(fr1);
		gPath.oli(fr1.GetPointAtEnd(), fr.GetPointAtStart());
		gPath.olh(true);

		poly.__n454f63ac30c8322997ef025e(gPath);
        return poly;
	}

	/// <summary>
	/// Needs at least one arc, which SplitByQuadrant returns for any non-negative sweep. The arcs
	/// are appended in order, then closed through the first arc's center back to its start. The
	/// side style is used here, with a bevel line join.
	/// </summary>
	void DrawTop(EllipseArc[] arcs, int index)
	{
		ChartPath poly = new ChartPath();
		PathFigure2 gPath = new PathFigure2();

		gPath.olh(true);
		poly.__n454f63ac30c8322997ef025e(gPath);

		for(int i = 0; i < arcs.Length; i++)
		{
			EllipseArc fr = arcs[i];
			gPath.olh(fr);
		}

		gPath.olg(new PointF[]{ arcs[arcs.Length - 1].GetPointAtEnd(), arcs[0].GetCenter(), arcs[0].GetPointAtStart()
        });

		NumberFormatter.RenderSeriesSource(poly, this.series.aqnk().rtq(index), this.GetSideStyle(), index);
		NumberFormatter.ApplyLineStyle(poly);

		poly.izw().yzf(LineJoin.Bevel);
		this.context.CurrentState().__n454f63ac30c8322997ef025e(poly);
	}

	/// <summary>
	/// % keeps the sign of a negative start, and sweep here holds the end angle. Pieces break at
	/// each multiple of 90, with starts and sweeps wrapped by 360. For example, (300, 100) ends at
	/// 400, spans quadrants 3 to 4, and yields (300, 60) and (0, 40). An end exactly on a multiple
	/// of 90 adds a zero-sweep piece: (0, 90) yields (0, 90) and (90, 0).
	/// </summary>
	static AngleRange[] SplitByQuadrant(AngleRange range)
	{
        double start = range.Start % 360;
        double sweep = start + range.Sweep;
        int startQuad = (int)Math.Floor(start / 90);
        int endQuad = (int)Math.Floor(sweep / 90);

        if (startQuad == endQuad)
        {
            return new AngleRange[] { new AngleRange(start, range.Sweep)
        };
		}

        AngleRange[] arcs = new AngleRange[(endQuad - startQuad) + 1];
        double hold = start;
        
        int i = startQuad;

        while (i <= endQuad)
        {
            double plush = (i + 1) * 90;

            if (plush > sweep)
            {
                plush = sweep;
            }

            arcs[i - startQuad] = new AngleRange(hold, (plush - hold) % 360);
            hold = plush % 360;
            i++;
        }

        return arcs;
        
	}

    /// <summary>
    /// Angles in [0, 180) keep the bounds unchanged; other angles shrink the height by 2·diff,
    /// keeping it centered. For width 200 and height 100, diff = 0.5·100/6 ≈ 8.33. A circle (height
    /// equal to width) gives 0, and a height above the width gives a negative diff, which enlarges
    /// the rectangle.
    /// </summary>
    internal static RectangleF InsetVertically(RectangleF bounds, double angle)
	{
        if (angle >= 0 && angle < 180)
        {
            return bounds;
        }

        float diff = (1 - (bounds.Height / bounds.Width)) * bounds.Height / 6;

        return new RectangleF(bounds.X, bounds.Y + diff, bounds.Width,
                               bounds.Height - diff * 2);
    }

	/// <summary>
	/// Computes 360 one-degree steps from startAngle; each value is the area of the triangle formed
	/// by the step's two arc points and the center, using Heron's formula.
	/// </summary>
	internal static double[] ComputeTriangleAreas(double startAngle, RectangleF bounds)
	{
        double[] widths = new double[360];
        double st = startAngle;
        int k = 0;

        while (k < 360)
        {
            EllipseArc fr = new EllipseArc(bounds, st, 1);
            PointF pt1 = fr.GetPointAtStart();
            PointF pt2 = fr.GetPointAtEnd();
            PointF pt3 = fr.GetCenter();
            double a = Math.Sqrt(Math.Pow((double)(pt2.X - pt1.X), 2) + Math.Pow((double)(pt2.Y - pt1.Y), 2));
            double b = Math.Sqrt(Math.Pow((double)(pt2.X - pt3.X), 2) + Math.Pow((double)(pt2.Y - pt3.Y), 2));
            double c = Math.Sqrt(Math.Pow((double)(pt3.X - pt1.X), 2) + Math.Pow((double)(pt3.Y - pt1.Y), 2));
            double s = (a + b + c) / 2;

            double area = Math.Sqrt(s * (s - a) * (s - b) * (s - c));

            widths[k] = area;
            st++;
            k++;
		}

        return widths;
    }

	/// <summary>
	/// Sweeps of 10 or more use Ceiling(sweep) one-degree slices, so 12.5 gives 13 slices covering
	/// 13 degrees. Smaller sweeps use 10 equal slices, e.g. a sweep of 4 gives 0.4 each. Each
	/// slice's area is computed the same way as in ComputeTriangleAreas.
	/// </summary>
	internal static double[] ComputeSliceAreas(double startAngle, double sweepAngle, RectangleF bounds)
	{
        if (AngleMath.ajrg(sweepAngle)) return new double[1];

        int width;
        double division;

        if (sweepAngle >= 10)
        {
            division = 1;
            width = (int)Math.Ceiling(sweepAngle);
        }
        else
        {
            width = 10;
            division = sweepAngle / width;
        }
                
        double[] widths = new double[width];

        double st = startAngle;
        int k = 0;

        while (k < width)
        {
            EllipseArc fr = new EllipseArc(bounds, st, division);
            PointF pt1 = fr.GetPointAtStart();
            PointF pt2 = fr.GetPointAtEnd();
            PointF pt3 = fr.GetCenter();
            double a = Math.Sqrt(Math.Pow((double)(pt2.X - pt1.X), 2) + Math.Pow((double)(pt2.Y - pt1.Y), 2));
            double b = Math.Sqrt(Math.Pow((double)(pt2.X - pt3.X), 2) + Math.Pow((double)(pt2.Y - pt3.Y), 2));
            double c = Math.Sqrt(Math.Pow((double)(pt3.X - pt1.X), 2) + Math.Pow((double)(pt3.Y - pt1.Y), 2));
            double s = (a + b + c) / 2;

            double area = Math.Sqrt(s * (s - a) * (s - b) * (s - c));

            widths[k] = area;
            st += division;
            k++;
        }

        return widths;
    }

	/// <summary>
	/// m is the first slice where the running area reaches half the total, and the result is start
	/// + (m+1)·sweep/count. For example, a sweep of 40 gives 40 slices, and m = 19 gives start +
	/// 20. The single zero entry from ComputeSliceAreas stops at m = 0, giving start + sweep.
	/// </summary>
	internal static double InterpolateAngle(double startAngle, double sweepAngle, RectangleF bounds)
	{
        double retValue;

        if(AngleMath.ajrg((double)bounds.Width, (double)bounds.Height, 1))
        {
            return AngleMath.ajrj(startAngle + (sweepAngle / 2));
        }
				        
        double[] perimeters = ComputeSliceAreas(startAngle, sweepAngle, bounds);

        double length = 0;
        int k = 0;
        while (k < perimeters.Length)
        {
            length += perimeters[k];
            k++;
        }

        double end = length / 2;

        double buffer = 0;
        int m = 0;

        while (m < perimeters.Length)
        {
            buffer += perimeters[m];
            if (buffer >= end) break;
            m++;
        }

        retValue = (m + 1) * (sweepAngle / perimeters.Length);
                
        return AngleMath.ajrj(startAngle + retValue);
        
    }

	/// <summary>
	/// The side style serves the walls, the band and DrawTop; the top style is used only by
	/// DrawSector.
	/// </summary>
	ChartAxisGridLayout GetSideStyle()
	{
		return context.StyleResolver().oxe();
	}

	ChartAxisGridLayout GetTopStyle()
	{
		return context.StyleResolver().oxd();
	}
}

/// <summary>
/// Start and Sweep are in degrees, as the 90 and 360 arithmetic in SplitByQuadrant shows.
/// </summary>
internal struct AngleRange
{
	public double Start;
	public double Sweep;

	public AngleRange(double start, double sweep)
	{
		Start = start;
		Sweep = sweep;
	}
}
