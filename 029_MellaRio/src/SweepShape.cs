/*
 * Draws a shape of kind Type40 from fixed static path tables and three adjust values. Render
 * collects the adjust values from the canvas tokens by their code, then builds a PathGeometry2
 * with them and no segment table. It draws the path through ShapeRenderer9, with rotation and
 * flips taken from the shape. Unlike ArcShape4 it leaves the smoothing mode alone and does not
 * call RenderContent.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class SweepShape : ShapeRenderer4
{
	private static readonly Point[] shapePoints;

	private static readonly ushort[] shapeSegInfo;

	private static readonly ShapeGuide[] shapeParam;

	private static readonly Point[] shapeAdj;

	/// <summary>
	/// Starts as {0, 0, 0}. It is kept between calls whenever AdjustValues is empty.
	/// </summary>
	private int[] mAdjData = new int[3];

	/// <summary>
	/// Equals int.MinValue.
	/// </summary>
	internal const int MinSentinel = -2147483648;

	internal SweepShape(Canvas canvas, float x, float y, Shape shape) : base(canvas, x, y, shape)
	{
	}

	internal override void Render()
	{
		int num = (int)base.Shape.getX();
		int num2 = (int)base.Shape.getY();
		int w = (int)base.Shape.getWidth();
		int h = (int)base.Shape.getHeight();
		RectangleF bounds = new RectangleF((float)num, (float)num2, (float)w, (float)h);
		ArrayList mAryAdjData = base.Shape.canvas.AdjustValues;
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		if (mAryAdjData.Count > 0)
		{
			// Each token is matched by code, so order doesn't matter. A repeated code keeps its
			// last value and other codes are skipped. For example, tokens (328, 4000) then (328,
			// 6000) give {0, 6000, 0}.
			foreach (PathToken token in mAryAdjData)
			{
				if (token.Code == 327)
				{
					num3 = Convert.ToInt32(token.Value);
				}
				else if (token.Code == 328)
				{
					num4 = Convert.ToInt32(token.Value);
				}
				else if (token.Code == 329)
				{
					num5 = Convert.ToInt32(token.Value);
				}
			}
			// Slots whose code never appeared become 0 here, not the previous call's values.
			this.mAdjData = new int[]
			{
				num3,
				num4,
				num5
			};
		}
		// Passes null for the segment table and int.MinValue for the two arguments where ArcShape4
		// passes 10800.
		PathGeometry2 shapePath = new PathGeometry2(SweepShape.shapePoints, SweepShape.shapeSegInfo, SweepShape.shapeParam, this.mAdjData, null, 21600, 21600, int.MinValue, int.MinValue, SweepShape.shapeAdj);
		ShapeRenderer9 shapeRenderer = new ShapeRenderer9(ShapeKind3.Type40, num, num2, w, h, base.Shape.getHandleStyle().BorderColor(), base.Shape.getHandleStyle().BorderWidth(), base.Shape.getSelectionHandler().OutlineColor, shapePath);
		shapeRenderer.Rotation = base.Shape.getAngle();
		// The flips are taken from getIsHidden and getIsLocked as they stand.
		shapeRenderer.FlipHorizontal = base.Shape.getIsHidden();
		shapeRenderer.FlipVertical = base.Shape.getIsLocked();
		shapeRenderer.Draw(base.Canvas, base.Shape, bounds);
	}

	/// <summary>
	/// Builds the 13 path points, a two-entry command stream and the guide list. shapeAdj is left
	/// empty, so no adjust-handle points reach PathGeometry2.
	/// </summary>
	static SweepShape()
	{
		Point[] array = new Point[13];
		array[0] = new Point(0, 0);
		array[1] = new Point(-2147483648, 0);
		array[2] = new Point(-2147483647, -2147483646);
		array[3] = new Point(-2147483647, -2147483645);
		array[4] = new Point(-2147483647, -2147483644);
		array[5] = new Point(-2147483643, -2147483642);
		array[6] = new Point(-2147483641, -2147483642);
		array[7] = new Point(-2147483640, -2147483642);
		array[8] = new Point(-2147483639, -2147483638);
		array[9] = new Point(-2147483639, -2147483637);
		array[10] = new Point(-2147483639, -2147483636);
		array[11] = new Point(-2147483635, 21600);
		array[12] = new Point(21600, 21600);
		SweepShape.shapePoints = array;
		SweepShape.shapeSegInfo = new ushort[]
		{
			8196,
			32768
		};
		SweepShape.shapeParam = new ShapeGuide[]
		{
			new ShapeGuide(8193, 327, 1, 2),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8193, 328, 1, 4),
			new ShapeGuide(8193, 328, 1, 2),
			new ShapeGuide(8193, 328, 3, 4),
			new ShapeGuide(24578, 1031, 327, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(24578, 327, 329, 0),
			new ShapeGuide(24578, 1031, 329, 0),
			new ShapeGuide(8192, 329, 0, 0),
			new ShapeGuide(24578, 328, 1035, 0),
			new ShapeGuide(8194, 328, 21600, 0),
			new ShapeGuide(8194, 1035, 21600, 0),
			new ShapeGuide(8194, 329, 21600, 0)
		};
		SweepShape.shapeAdj = new Point[0];
	}
}
