/*
 * Renders the shape through a generic path-geometry renderer. Fixed static tables are combined
 * with one adjustment value read from the canvas and wrapped in a PathGeometry2. A ShapeRenderer9
 * then draws it, built from the shape's integer-truncated box, border and outline settings,
 * rotation and flip flags.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PresetGeometryShape : ShapeRenderer4
{
	internal const int MinimumValue = int.MinValue;

	/// <summary>
	/// These tables are static, shared by every instance and passed unchanged into each new
	/// PathGeometry2. Only the adjustment array differs between renders.
	/// </summary>
	private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[7]
	{
		new System.Drawing.Point(0, 0),
		new System.Drawing.Point(int.MinValue, 0),
		new System.Drawing.Point(int.MinValue + 1, 5400),
		new System.Drawing.Point(int.MinValue + 1, 10800),
		new System.Drawing.Point(int.MinValue + 1, 16200),
		new System.Drawing.Point(int.MinValue + 2, 21600),
		new System.Drawing.Point(21600, 21600)
	};

	private static readonly ushort[] segments = new ushort[2] { 8194, 32768 };

	private static readonly ShapeGuide[] guides = new ShapeGuide[4]
	{
		new ShapeGuide(8193, 327, 1, 2),
		new ShapeGuide(8192, 327, 0, 0),
		new ShapeGuide(8193, 1027, 1, 2),
		new ShapeGuide(8192, 327, 21600, 0)
	};

	private static readonly System.Drawing.Point[] handles = new System.Drawing.Point[0];

	private int[] adjustValues = new int[1];

	internal PresetGeometryShape(Canvas canvas, float startX, float startY, Shape shape) : base(canvas, startX, startY, shape)
	{
	}

	internal override void Render()
	{
		int x = (int)Shape.getX();
		int y = (int)Shape.getY();
		int width = (int)Shape.getWidth();
		int height = (int)Shape.getHeight();
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, y, width, height);
		int adjustValue = 0;
		System.Collections.ArrayList adjustments = Shape.canvas.adjustments;
		// Only a first adjustment whose Code is 327 is used; any other first entry, or an empty
		// list, leaves the value at 0.
		if (adjustments.Count > 0)
		{
			if (((PathToken)adjustments[0]).Code == 327)
			{
				adjustValue = System.Convert.ToInt32(((PathToken)adjustments[0]).Value);
			}
		}
		else
		{
			adjustValue = 0;
		}
		// A fresh one-element array replaces the field on every call, so no value carries over
		// from an earlier render.
		adjustValues = new int[1] { adjustValue };
		PathGeometry2 geometry = new PathGeometry2(vertices, segments, guides, adjustValues, null, 21600, 21600, int.MinValue, int.MinValue, handles);
		ShapeRenderer9 renderer = new ShapeRenderer9(ShapeKind3.CurvedConnector3, x, y, width, height, Shape.getHandleStyle().BorderColor(), Shape.getHandleStyle().BorderWidth(), Shape.getSelectionHandler().OutlineColor, geometry);
		renderer.Rotation = Shape.getAngle();
		// Horizontal flip comes from getIsHidden and vertical flip from getIsLocked.
		renderer.FlipHorizontal = Shape.getIsHidden();
		renderer.FlipVertical = Shape.getIsLocked();
		renderer.Draw(Canvas, Shape, bounds);
	}
}
