/*
 * Base renderer for a shape on a Canvas. The constructor stores the canvas, shape and origin, then
 * multiplies a rotation, flip or orientation transform into the canvas according to the shape's
 * tool mode, angle and flags. Render fills and outlines the path that CreatePath returns for the
 * origin and bounds size, then RenderContent resets the transform and draws the label. The
 * renderer must be constructed before Render, because the constructor sets the transform that
 * places the path.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ShapeRenderer4 : IDisposable
{
	#region Fields

	protected const float FullTurnUnits = 21600f;
	protected Canvas Canvas;
	protected bool IsDisposed;
	protected float OriginX;
	protected float OriginY;
	protected Shape Shape;

	protected float PendingOffset;

	protected float StartX;

	protected float StartY;

	#endregion

	#region Constructor

	internal ShapeRenderer4()
	{
	}

	/// <summary>
	/// Rotate pivots on the center of the rectangle at the origin, while the matrix helpers pivot
	/// on the center taken from the shape's own X and Y. The tool mode and flags below choose
	/// between them.
	/// </summary>
	internal ShapeRenderer4(Canvas canvas, float x, float y, Shape shape)
	{
		PendingOffset = 0;
		this.Canvas = canvas;
		this.Shape = shape;
		OriginX = x;
		OriginY = y;
		StartX = OriginX;
		StartY = OriginY;
		switch (shape.getToolMode())
		{
			case CellErrorValue.NotPrimitive:
				// An angle of 270 is drawn as a 180 rotation; any other angle, including 0, goes
				// to Rotate unchanged.
				if (shape.getAngle() != 270)
				{
					Rotate(shape.getAngle());
				}
				else
				{
					Rotate(180);
				}
				break;
			case CellErrorValue.Line:
			case CellErrorValue.StraightConnector1:
				// A line no taller than its border is treated as horizontal and only rotated. One
				// no wider than its border is mirrored instead.
				if (shape.getHeight() <= shape.getHandleStyle().BorderWidth())
				{
					Rotate(shape.getAngle());
				}
				else if (shape.getWidth() <= shape.getHandleStyle().BorderWidth())
				{
					Matrix flip = this.CreateFlipMatrix(Shape);
					Canvas.MultiplyTransform(flip);
					flip.Dispose();
				}
				else
				{
					Matrix rotation = this.CreateRotationMatrix(Shape);
					Canvas.MultiplyTransform(rotation);
					rotation.Dispose();
				}
				break;
			case CellErrorValue.BentConnector2:
			case CellErrorValue.BentConnector3:
			case CellErrorValue.BentConnector4:
			case CellErrorValue.BentConnector5:
			case CellErrorValue.CurvedConnector2:
			case CellErrorValue.CurvedConnector3:
			case CellErrorValue.CurvedConnector4:
			case CellErrorValue.CurvedConnector5:
				Matrix orientation = CreateOrientationMatrix(Shape);
				Canvas.MultiplyTransform(orientation);
				orientation.Dispose();
				break;
			case CellErrorValue.Ribbon:
				// Ribbon and Ribbon2 use the locked flag in opposite ways: each adds 180 degrees
				// in the opposite case.
				if (shape.getIsLocked())
				{
					if (shape.getAngle() > 0)
					{
						Rotate(shape.getAngle());
					}
				}
				else
				{
					Rotate(shape.getAngle() + 180);
				}
				break;
			case CellErrorValue.Ribbon2:
				if (shape.getIsLocked())
				{
					Rotate(shape.getAngle() + 180);
				}
				else if (shape.getAngle() > 0)
				{
					Rotate(shape.getAngle());
				}
				break;
			default:
				// Zero or negative angles leave the canvas unchanged. Marked or grouped shapes
				// pivot on the origin-based center; all others use the rotation matrix.
				if (shape.getAngle() > 0)
				{
					if (shape.isMarked || shape.isGrouped)
					{
						Rotate(shape.getAngle());
					}
					else
					{
						Matrix shapeRotation = this.CreateRotationMatrix(Shape);
						Canvas.MultiplyTransform(shapeRotation);
						shapeRotation.Dispose();
					}
				}
				break;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// The base returns an empty path, so fill and outline draw nothing unless a subclass overrides
	/// this method.
	/// </summary>
	internal virtual GraphicsPath CreatePath(RectangleF bounds)
	{
		return new System.Drawing.Drawing2D.GraphicsPath();
	}

	internal virtual void DrawOutline(Canvas canvas, float x, float y, float width, float height)
	{
		RectangleF rect = new RectangleF(x, y, width, height);
		GraphicsPath graphicsPath = CreatePath(rect);
		Pen pen = GraphicsHelper.CreatePen(this.Shape.getHandleStyle());
		SmoothingMode smoothingMode = canvas.SmoothingMode();
		// Borders wider than 2 are drawn with high-quality smoothing. The previous mode is
		// restored afterwards, so later drawing keeps its own setting.
		if (Shape.getHandleStyle().BorderWidth() > 2f)
		{
			canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
		}
		canvas.DrawPath(pen, graphicsPath);
		canvas.SetSmoothingMode(smoothingMode);
	}

	internal virtual void FillShape(Canvas canvas, float x, float y, float width, float height)
	{
		RectangleF rect = new RectangleF(x, y, width, height);
		GraphicsPath graphicsPath = CreatePath(rect);
		Brush brush = GraphicsHelper.CreateFillBrushForPath(this.Shape.getSelectionHandler(), graphicsPath);
		SmoothingMode smoothingMode = canvas.SmoothingMode();
		if (Shape.getHandleStyle().BorderWidth() > 2f)
		{
			canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
		}
		canvas.FillPath(brush, graphicsPath);
		canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Builds a capsule. For bounds 40 wide and 100 high, the diameter is 40: the top half-circle
	/// sits at the top edge and the bottom one is moved to Y = Bottom - 40. GraphicsPath joins the
	/// two arcs with straight sides, and square bounds give a circle.
	/// </summary>
	internal GraphicsPath CreateRoundedPath(System.Drawing.RectangleF bounds)
	{
		GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		float diameter;
		System.Drawing.RectangleF arcRect;
		System.Drawing.SizeF sizeF;
		try
		{
			try
			{
				if (bounds.Width < bounds.Height)
				{
					diameter = bounds.Width;
					sizeF = new System.Drawing.SizeF(diameter, diameter);
					arcRect = new System.Drawing.RectangleF(bounds.Location, sizeF);
					path.AddArc(arcRect, 180f, 180f);
					arcRect.Y = bounds.Bottom - diameter;
					path.AddArc(arcRect, 0f, 180f);
				}
				else if (bounds.Width > bounds.Height)
				{
					diameter = bounds.Height;
					sizeF = new System.Drawing.SizeF(diameter, diameter);
					arcRect = new System.Drawing.RectangleF(bounds.Location, sizeF);
					path.AddArc(arcRect, 90f, 180f);
					arcRect.X = bounds.Right - diameter;
					path.AddArc(arcRect, 270f, 180f);
				}
				else
				{
					path.AddEllipse(bounds);
				}
			}
			catch
			{
				// If adding an arc throws, the path falls back to an ellipse; the finally step
				// closes whichever figure was built.
				path.AddEllipse(bounds);
			}
		}
		finally
		{
			path.CloseFigure();
		}
		return path;
	}

	internal virtual void Render()
	{
		// The fill runs when the selection handler reports not visible, and the outline when the
		// handle style is not active. The label is drawn last, on top of both.
		if (!Shape.getSelectionHandler().IsVisible)
		{
			FillShape(Canvas, OriginX, OriginY, Shape.getBoundsRect().Width, Shape.getBoundsRect().Height);
		}
		if (!Shape.getHandleStyle().IsActive())
		{
			DrawOutline(Canvas, OriginX, OriginY, Shape.getBoundsRect().Width, Shape.getBoundsRect().Height);
		}
		RenderContent();
	}

	internal virtual void RenderContent()
	{
		float scale;
		RectangleF rect = Shape.getBoundsRect();
		// Clearing the transform draws the text unrotated, in the rectangle from getBoundsRect
		// rather than at the origin used for the path.
		Canvas.ResetTransform();
		if (!Shape.getHandleStyle().IsActive())
		{
			// When an outline is drawn, half its width comes off each side so the text stays
			// inside the stroke.
			rect.Inflate(-(Shape.getHandleStyle().BorderWidth() / 2f), -(Shape.getHandleStyle().BorderWidth() / 2f));
		}
		scale = GraphicsHelper.GetFontScale(Shape.getFont());
		if (Shape.getStartCap() == ShapeStyleKind.Indent || Shape.getStartCap() == ShapeStyleKind.Distributed)
		{
			rect.X += scale;
		}
		else if (Shape.getStartCap() == ShapeStyleKind.Left || Shape.getStartCap() == ShapeStyleKind.Right)
		{
			rect.Width -= scale;
		}
		rect.X += (float)Shape.getShadow().GetLeft();
		rect.Y += (float)Shape.getShadow().GetTop();
		rect.Width -= (float)Shape.getShadow().GetRight();
		rect.Height -= (float)Shape.getShadow().GetBottom();
		// A rectangle shorter than the font grows to the font height around its center. For height
		// 10 and a font 16 high, Y moves up by 3 and height becomes 16.
		if (rect.Height < Shape.getFont().Height)
		{
			float single = (Shape.getFont().Height - rect.Height) / 2f;
			rect = new RectangleF(rect.X, rect.Y - single, rect.Width, Shape.getFont().Height);
		}
		GraphicsHelper.DrawTextInBounds(Canvas, Shape, rect, Shape.getLabel(), Shape.getAlignment(), Shape.getFont(), Shape.getColor(), Shape.getStartCap(), Shape.getEndCap());
	}

	private void Rotate(int angle)
	{
		// Translating to the center, rotating, then translating back makes the rotation pivot on
		// the rectangle's center instead of the canvas origin.
		RectangleF area = new System.Drawing.RectangleF(OriginX, OriginY, Shape.getBoundsRect().Width, Shape.getBoundsRect().Height);
		PointF pointF = new System.Drawing.PointF(area.X + area.Width / 2f, area.Y + area.Height / 2f);
		Canvas.TranslateTransform(pointF.X, pointF.Y);
		Canvas.RotateTransform(angle);
		Canvas.TranslateTransform(-pointF.X, -pointF.Y);
	}

	private Matrix CreateRotationMatrix(Shape shape)
	{
		Matrix matrix = new System.Drawing.Drawing2D.Matrix();
		int angle = shape.getAngle();
		// Angles in [45,135) and [225,315) count as sideways. For these, the center coordinates
		// are swapped and a translation of (h/2 - w/2, w/2 - h/2) follows, for example (-30, 30)
		// for width 100 and height 40.
		bool sideways = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
		float centerX;
		float centerY;
		if (sideways)
		{
			centerX = shape.getY() + shape.getHeight() / 2f;
			centerY = shape.getX() + shape.getWidth() / 2f;
		}
		else
		{
			centerX = shape.getX() + shape.getWidth() / 2f;
			centerY = shape.getY() + shape.getHeight() / 2f;
		}
		matrix.RotateAt(angle, new System.Drawing.PointF(centerX, centerY));
		if (sideways)
		{
			matrix.Translate(shape.getHeight() / 2f - shape.getWidth() / 2f, shape.getWidth() / 2f - shape.getHeight() / 2f);
		}
		return matrix;
	}

	internal static Matrix CreateOrientationMatrix(Shape shape)
	{
		float centerX;
		float centerY;
		int angle = shape.getAngle();
		bool sideways = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
		if (sideways)
		{
			centerX = shape.getY() + shape.getHeight() / 2f;
			centerY = shape.getX() + shape.getWidth() / 2f;
		}
		else
		{
			centerX = shape.getX() + shape.getWidth() / 2f;
			centerY = shape.getY() + shape.getHeight() / 2f;
		}
		// Hidden mirrors x about centerX and locked mirrors y about centerY, because -x + 2c maps
		// c onto itself.
		int scaleX = shape.getIsHidden() ? -1 : 1;
		Matrix result = new Matrix(scaleX, 0f, 0f, shape.getIsLocked() ? -1f : 1f, shape.getIsHidden() ? (centerX * 2f) : 0f, shape.getIsLocked() ? (centerY * 2f) : 0f);
		// A single mirror reverses the direction of rotation, so the angle is negated; two mirrors
		// cancel out and keep it.
		if (shape.getIsHidden() ^ shape.getIsLocked())
		{
			angle = -angle;
		}
		result.RotateAt(angle, new System.Drawing.PointF(centerX, centerY));
		if (sideways)
		{
			result.Translate(shape.getHeight() / 2f - shape.getWidth() / 2f, shape.getWidth() / 2f - shape.getHeight() / 2f);
		}
		return result;
	}

	/// <summary>
	/// Mirrors x when hidden and y when locked, offsetting by the bounds width or height so the
	/// span [0, W] maps onto [W, 0].
	/// </summary>
	private Matrix CreateFlipMatrix(Shape shape)
	{
		int num;
		if (shape.getIsHidden())
		{
			num = -1;
		}
		else
		{
			num = 1;
		}
		float height;
		if (shape.getIsHidden())
		{
			height = shape.GetBounds().Width;
		}
		else
		{
			height = 0f;
		}
		float width;
		if (shape.getIsLocked())
		{
			width = shape.GetBounds().Height;
		}
		else
		{
			width = 0f;
		}
		return new Matrix((float)num, 0f, 0f, (float)(shape.getIsLocked() ? -1 : 1), height, width);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only sets the disposed flag, so repeated calls do nothing more. Both Dispose and the
	/// finalizer come here.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!IsDisposed)
		{
			IsDisposed = true;
		}
	}

	~ShapeRenderer4()
	{
		Dispose(true);
	}
	#endregion
}
