/*
 * Renders one diagram element. The constructor multiplies a rotation, flip or combined transform
 * into the canvas, chosen from the element's tool kind, angle and flags. Render then fills the
 * shape, strokes its outline and draws its text, in that order. Fill and outline both trace the
 * geometry from CreatePath, which is empty here, so derived renderers supply the real shape;
 * BuildCapsulePath is one outline they can build on. RenderShape resets the canvas transform
 * before placing text, so labels sit unrotated inside the bounds minus stroke, font offset and
 * margins.
 */
using System;

internal class ElementRenderer : IDisposable
{
	protected const float FullTurnUnits = 21600;
	protected Canvas canvas;
	protected bool disposed;
	
	/// <summary>
	/// Where the element is drawn; rotations turn about the center of this point plus the element's
	/// size. initialX and initialY keep the constructor's values.
	/// </summary>
	protected float originX,
	originY;
	
	protected DiagramShape element;
	protected float rotationOffset = 0;
	protected float initialX,
	initialY;
	
    internal ElementRenderer()
    {
    }
	
	/// <summary>
	/// The transform chosen here is multiplied into the canvas before Render runs, and each path
	/// applies at most one transform.
	/// </summary>
	internal ElementRenderer(Canvas context, float x, float y, DiagramShape shape)
	{
		canvas = context;
		element = shape;
		originX = x;
		originY = y;
		
		initialX = originX;
		initialY = originY;
		rotationOffset = 0;
		
		ShapeKind5 kind = element.Tool();
		switch (kind)
		{
		case ShapeKind5.NotPrimitive:
			// Non-primitive shapes at 270 degrees turn 180 instead.
			if (element.Angle() == 270)
			{
				RotateAroundCenter(180);
				return;
			}
			
			RotateAroundCenter(shape.Angle());
			return;
		case ShapeKind5.Line:
		case ShapeKind5.StraightConnector1:
			// A line no taller than its stroke is rotated about its center, one no wider than its
			// stroke is only mirrored, and any other line gets CreateRotationMatrix.
			if (element.Height() <= element.Spacing().Thickness())
			{
				RotateAroundCenter(element.Angle());
				return;
			}
			
			if (element.Width() <= element.Spacing().Thickness())
			{
				System.Drawing.Drawing2D.Matrix flip = CreateFlipMatrix(element);
				canvas.MultiplyTransform(flip);
				flip.Dispose();
				return;
			}
			
			System.Drawing.Drawing2D.Matrix rotation = CreateRotationMatrix(element);
			canvas.MultiplyTransform(rotation);
			rotation.Dispose();
			return;
		case ShapeKind5.BentConnector2:
		case ShapeKind5.BentConnector3:
		case ShapeKind5.BentConnector4:
		case ShapeKind5.BentConnector5:
		case ShapeKind5.CurvedConnector2:
		case ShapeKind5.CurvedConnector3:
		case ShapeKind5.CurvedConnector4:
		case ShapeKind5.CurvedConnector5:
			System.Drawing.Drawing2D.Matrix transform = CreateTransformMatrix(element);
			canvas.MultiplyTransform(transform);
			transform.Dispose();
			return;
		// Ribbon and Ribbon2 get opposite handling: Ribbon adds 180 degrees when not locked,
		// Ribbon2 when locked. The 180 is added to the rotation only; the shape keeps its angle.
		case ShapeKind5.Ribbon:
			if (element.Locked())
			{
				if (element.Angle() > 0)
				{
					RotateAroundCenter(element.Angle());
				}
				
				return;
			}
			
			RotateAroundCenter(element.Angle() + 180);
			return;
		case ShapeKind5.Ribbon2:
			if (element.Locked())
			{
				RotateAroundCenter(element.Angle() + 180);
				return;
			}
			
			if (element.Angle() > 0)
			{
				RotateAroundCenter(element.Angle());
			}
			
			return;
		}
		
		// Other kinds: no transform when unrotated; Marked or Flagged ones turn about their drawn
		// center, the rest about the center taken from the shape's own X and Y.
		if (element.Angle() <= 0)
		{
			return;
		}
		
		if (element.Marked || element.Flagged)
		{
			RotateAroundCenter(shape.Angle());
			return;
		}
		
		System.Drawing.Drawing2D.Matrix shapeRotation = CreateRotationMatrix(element);
		canvas.MultiplyTransform(shapeRotation);
		shapeRotation.Dispose();
	}
	
	/// <summary>
	/// Two semicircles on the short side, joined by lines because successive arcs in one figure are
	/// connected and CloseFigure links the last back to the first. Example: 40 by 100 bounds give
	/// diameter 40, a top arc in (x, y, 40, 40) and a bottom arc moved to y+60. Square bounds, or
	/// an exception while adding arcs, give an ellipse instead.
	/// </summary>
	internal System.Drawing.Drawing2D.GraphicsPath BuildCapsulePath(System.Drawing.RectangleF bounds)
	{
		float diameter;
		System.Drawing.RectangleF arcBounds;
		
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		
		try
		{
			if (bounds.Width < bounds.Height)
			{
				diameter = bounds.Width;
				System.Drawing.SizeF widthSize = new System.Drawing.SizeF(diameter, diameter);
				arcBounds = new System.Drawing.RectangleF(bounds.Location, widthSize);
				path.AddArc(arcBounds, 180, 180);
				
				arcBounds.Y = bounds.Bottom - diameter;
				path.AddArc(arcBounds, 0, 180);
			}
			else
			if (bounds.Width > bounds.Height)
			{
				diameter = bounds.Height;
				System.Drawing.SizeF heightSize = new System.Drawing.SizeF(diameter, diameter);
				arcBounds = new System.Drawing.RectangleF(bounds.Location, heightSize);
				path.AddArc(arcBounds, 90, 180);
				
				arcBounds.X = bounds.Right - diameter;
				path.AddArc(arcBounds, 270, 180);
			}
			else
			{
				path.AddEllipse(bounds);
			}
		}
		catch
		{
			path.AddEllipse(bounds);
		}
		finally
		{
			path.CloseFigure();
		}
		
		return path;
	}
	
	/// <summary>
	/// Empty here, so fill and outline draw nothing unless a derived renderer overrides it.
	/// </summary>
	internal virtual System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
	{
		return new System.Drawing.Drawing2D.GraphicsPath();
	}
	
	/// <summary>
	/// Fill goes first so the stroke lies on top, then text over both.
	/// </summary>
	internal virtual void Render()
	{
		if (!element.Handles().IsEmpty())
		{
			FillShape(canvas, originX, originY, element.Bounds().Width, element.Bounds().Height);
		}
		
		if (!element.Spacing().IsEmpty())
		{
			DrawOutline(canvas, originX, originY, element.Bounds().Width, element.Bounds().Height);
		}
		
		RenderShape();
	}
	
	internal virtual void DrawOutline(Canvas context, float x, float y, float width, float height)
	{
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, y, width, height);
		System.Drawing.Drawing2D.GraphicsPath path = CreatePath(bounds);
		System.Drawing.Pen pen = ChartPainter3.CreateLinePen(element.Spacing());
		System.Drawing.Drawing2D.SmoothingMode previousMode = context.SmoothingMode();
		
		// Only strokes thicker than 2 get smoothing; the second call wins, so HighQuality is used.
		if (element.Spacing().Thickness() > 2)
		{
			context.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
			context.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
		}
		
		context.DrawPath(pen, path);
		context.SetSmoothingMode(previousMode);
		pen.Dispose();
		path.Dispose();
	}
	
	internal virtual void FillShape(Canvas context, float x, float y, float width, float height)
	{
		System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(x, y, width, height);
		System.Drawing.Drawing2D.GraphicsPath path = CreatePath(bounds);
		
		{
			System.Drawing.Brush brush = ChartPainter3.CreatePathBrush(element.Handles(), path);
			System.Drawing.Drawing2D.SmoothingMode previousMode = context.SmoothingMode();
			
			// The fill's smoothing follows the outline thickness, not the fill settings.
			if (element.Spacing().Thickness() > 2)
			{
				context.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
				context.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.HighQuality);
			}
			
			context.FillPath(brush, path);
			
			context.SetSmoothingMode(previousMode);
			if (!(brush is System.Drawing.TextureBrush) && !(brush is System.Drawing.Drawing2D.HatchBrush))
			{
				brush.Dispose();
			}
		}
		path.Dispose();
	}
	
	internal virtual void RenderShape()
	{
		{
			// Clearing the transform drops the constructor's rotation or flip, so text is laid out
			// unrotated on element.Bounds().
			canvas.ResetTransform();
			
			System.Drawing.RectangleF area = element.Bounds();
			
			if (!element.Spacing().IsEmpty())
			{
				// Half the stroke width comes off each side, keeping text inside the stroke's
				// inner edge.
				area.Inflate(-(element.Spacing().Thickness() / 2), -(element.Spacing().Thickness() / 2));
			}
			
			float offset = ChartPainter3.GetFontScale(element.Font());
			
			if (element.Alignment() == ShapeKind2.VerticalFarEast || element.Alignment() == ShapeKind2.Vertical90)
			{
				area.X += offset;
			}
			else if (element.Alignment() == ShapeKind2.None || element.Alignment() == ShapeKind2.Vertical270)
			{
				area.Width -= offset;
			}
			
			area.X += (float)element.Selection().MarginLeft();
			area.Y += (float)element.Selection().MarginTop();
			area.Width -= (float)element.Selection().MarginRight();
			area.Height -= (float)element.Selection().MarginBottom();
			
			// A box shorter than one text line grows to the font height around its old middle:
			// height 10 with a 16 high font moves Y up 3 and sets height 16.
			if (area.Height < element.Font().Height)
			{
				float shift = (element.Font().Height - area.Height) / 2;
				area = new System.Drawing.RectangleF(area.X, area.Y - shift, area.Width, element.Font().Height);
			}
			
			ChartPainter3.DrawAxisLabel(canvas, element, area, element.Text(), element.Weight(), element.Font(), element.Color(), element.Alignment(), element.Anchor());
		}
	}
	
	private void RotateAroundCenter(int angle)
	{
		System.Drawing.RectangleF area = new System.Drawing.RectangleF(originX, originY, element.Bounds().Width, element.Bounds().Height);
		System.Drawing.PointF center = new System.Drawing.PointF(area.X + area.Width / 2, area.Y + area.Height / 2);
		canvas.TranslateTransform(center.X, center.Y);
		canvas.RotateTransform(angle);
		canvas.TranslateTransform(- center.X, - center.Y);
	}
	
	private System.Drawing.Drawing2D.Matrix CreateRotationMatrix(DiagramShape shape)
	{
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
		int angle = shape.Angle();
		float centerX = 0, centerY = 0;
		
		// Sideways angles swap the center's X and Y sources, and the translate by half the size
		// difference re-centers the result. Example: X 10, Y 20, width 100, height 40 at 90
		// degrees gives center (40, 60) and a translate of (-30, 30).
		bool sideways = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
		
		if (sideways)
		{
			centerX = shape.Y() + shape.Height() / 2;
			centerY = shape.X() + shape.Width() / 2;
		}
		else
		{
			centerX = shape.X() + shape.Width() / 2;
			centerY = shape.Y() + shape.Height() / 2;
		}
		
		matrix.RotateAt(angle, new System.Drawing.PointF(centerX, centerY));
		
		if (sideways)
		{
			matrix.Translate(shape.Height() / 2 - shape.Width() / 2, shape.Width() / 2 - shape.Height() / 2);
		}
		
		return matrix;
	}
	
	internal static System.Drawing.Drawing2D.Matrix CreateTransformMatrix(DiagramShape shape)
	{
		System.Drawing.Drawing2D.Matrix matrix;
		
		float centerX = 0, centerY = 0;
		bool sideways = (shape.Angle() >= 45 && shape.Angle() < 135) || (shape.Angle() >= 225 && shape.Angle() < 315);
		
		if (sideways)
		{
			centerX = shape.Y() + shape.Height() / 2;
			centerY = shape.X() + shape.Width() / 2;
		}
		else
		{
			centerX = shape.X() + shape.Width() / 2;
			centerY = shape.Y() + shape.Height() / 2;
		}
		
		// Hidden mirrors x about centerX (x becomes 2·centerX − x) and Locked mirrors y about
		// centerY; a single mirror reverses the turning sense, so the angle is negated exactly
		// when one of them applies.
		matrix = new System.Drawing.Drawing2D.Matrix((shape.Hidden() ? -1 : 1), 0, 0, (shape.Locked() ? -1 : 1), (shape.Hidden() ? centerX * 2 : 0), (shape.Locked() ? centerY * 2 : 0));
		
		matrix.RotateAt((shape.Hidden() ^ shape.Locked()) ? -shape.Angle() : shape.Angle(), new System.Drawing.PointF(centerX, centerY));
		
		if (sideways)
		{
			matrix.Translate(shape.Height() / 2 - shape.Width() / 2, shape.Width() / 2 - shape.Height() / 2);
		}
		
		return matrix;
	}
	
	private System.Drawing.Drawing2D.Matrix CreateFlipMatrix(DiagramShape shape)
	{
		System.Drawing.Drawing2D.Matrix matrix;
		
		int scaleX;
		
		if (!shape.Hidden())
		{
			scaleX = 1;
		}
		else
		{
			scaleX = -1;
		}
		
		// The mirror offsets are the current frame's full width and height instead of twice a
		// center, and no rotation follows.
		matrix =
			new System.Drawing.Drawing2D.Matrix(
				scaleX, 0, 0, (shape.Locked() ? -1 : 1),
				(shape.Hidden() ? shape.CurrentFrame().Width : 0),
				(shape.Locked() ? shape.CurrentFrame().Height : 0));
		
		return matrix;
	}
	
	public void Dispose()
	{
		Dispose(true);
		
		GC.SuppressFinalize(this);
	}
	
	/// <summary>
	/// Only sets the flag; derived classes can override this to release their own resources.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposed)
		disposed = true;
	}
	
	~ElementRenderer()
	{
		Dispose(true);
	}
}
