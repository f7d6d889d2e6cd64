/*
 * Gathers seven points into two three-point Bezier curves. Reset allocates fresh arrays and marks
 * the builder pending, AddPoint is called once per point, and BuildCurves passes each point triple
 * to CurveFactory.njx and clears the pending flag. Reset must run before AddPoint, because the
 * arrays are null until then.
 */
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts.Internal;
using LanvoDex.Exporting.XPS.Schema;

using LanvoDex.Graphics.Fonts.Opentype;

internal class CurveBuilder
	{

		private bool pending;

		private BezierCurve[] curves;

		private RenderContext context;

		private int pointIndex;

		private double[] firstY;

		private double[] firstX;

		private double[] secondY;

		private double[] secondX;

		private double startX;

		private double startY;



		public CurveBuilder(RenderContext context)
		{
			pending = false;
			this.context = context;
		}
		public bool IsPending()
		{
			return pending;
		}

		public BezierCurve[] Curves()
		{
			return curves;
		}

		public void Reset()
		{
			pending = true;
			pointIndex = 0;
			curves = new BezierCurve[2];
			firstY = new double[3];
			firstX = new double[3];
			secondY = new double[3];
			secondX = new double[3];
		}

		public void BuildCurves()
		{
			curves[0] = CurveFactory.njx(context, firstX[0], firstY[0], firstX[1], firstY[1], firstX[2], firstY[2]);
			curves[1] = CurveFactory.njx(context, secondX[0], secondY[0], secondX[1], secondY[1], secondX[2], secondY[2]);
			pending = false;
		}

		public void AddPoint(double x, double y)
		{
			// Point 0 only sets the origin, and point 1 is offset by it: origin (10,20) and point
			// (2,3) give (12,23). Points 2–3 complete the first curve and 4–6 fill the second.
			// Later points are ignored but still advance the index.
			switch (pointIndex)
			{
			case 0:
				startX = x;
				startY = y;
				break;
			case 1:
				firstX[pointIndex - 1] = x + startX;
				firstY[pointIndex - 1] = y + startY;
				break;
			case 2:
			case 3:
				firstX[pointIndex - 1] = x;
				firstY[pointIndex - 1] = y;
				break;
			case 4:
			case 5:
			case 6:
				secondX[pointIndex - 4] = x;
				secondY[pointIndex - 4] = y;
				break;
			}
			pointIndex++;
		}
		
	}
