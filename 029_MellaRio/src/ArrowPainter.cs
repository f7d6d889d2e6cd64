/// <summary>
/// Draws a rectangular frame plus a straight line whose ends come from four adjustment values, and
/// draws the shape's text in that frame. The constructor multiplies a mirroring matrix onto the
/// canvas, chosen by orientation. CreatePath builds the frame and the line as separate figures of
/// one path. Render repeats the same endpoint and offset arithmetic to place the text box, so the
/// two must change together or the text will drift away from the frame.
/// </summary>
class ArrowPainter:ShapeBase
	{
	internal ArrowPainter(Canvas context,float left,float top,ShapeStyle style):base(context,left,top,style)
		{
		System.Drawing.Drawing2D.Matrix flip;
		// Each matrix mirrors one or both axes and adds a translation of the bounds' size, so the
		// bounds map back onto themselves. Value 3 mirrors both axes, 2 only the vertical axis and
		// 4 only the horizontal axis. Any other value leaves the transform unchanged.
		switch(ShapeContext.Orientation)
			{
			case 3:
				flip=new System.Drawing.Drawing2D.Matrix(-1,0,0,-1,ShapeContext.GetBounds().Width,ShapeContext.GetBounds().Height);

				Canvas.MultiplyTransform(flip);
				flip.Dispose();
				break;
			case 2:
				flip=new System.Drawing.Drawing2D.Matrix(1,0,0,-1,0,ShapeContext.GetBounds().Height);

				Canvas.MultiplyTransform(flip);
				flip.Dispose();
				break;
			case 4:
				flip=new System.Drawing.Drawing2D.Matrix(-1,0,0,1,ShapeContext.GetBounds().Width,0);

				Canvas.MultiplyTransform(flip);
				flip.Dispose();
				break;
			}
		}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
		{
		System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();

		float left=bounds.X;

		float top=bounds.Y;

		float width=bounds.Width;

		float height=bounds.Height;

		float startY=0f;

		float startX=0f;

		float endY=0f;

		float endX=0f;

		// Adjustment values are fractions scaled by 100000, so 50000 puts a coordinate at half the
		// shape's height or width. Once any value exists, the first four are read as startY,
		// startX, endY and endX. The fallback constants put both X values left of the frame and
		// the end Y below it. Both branches scale by GetHeight and GetWidth rather than by the
		// bounds.
		if(ShapeContext.Adjustments==null||ShapeContext.Adjustments.Values.Count<=0)
			{
			startY=0.1875f*ShapeContext.GetHeight();

			startX=-0.08333f*ShapeContext.GetWidth();

			endY=1.125f*ShapeContext.GetHeight();

			endX=-0.38333f*ShapeContext.GetWidth();
			}
		else
			{
			startY=System.Convert.ToSingle(ShapeContext.Adjustments.Values[0])/100000f*ShapeContext.GetHeight();

			startX=System.Convert.ToSingle(ShapeContext.Adjustments.Values[1])/100000f*ShapeContext.GetWidth();

			endY=System.Convert.ToSingle(ShapeContext.Adjustments.Values[2])/100000f*ShapeContext.GetHeight();

			endX=System.Convert.ToSingle(ShapeContext.Adjustments.Values[3])/100000f*ShapeContext.GetWidth();
			}

		float x1=startX;

		float x2=endX;

		float y1=startY;

		float y2=endY;

		float minX=x1>x2?x2:x1;

		float maxX=x1<x2?x2:x1;

		float minY=y1>y2?y2:y1;

		float maxY=y1<y2?y2:y1;

		float offsetX=0f;

		float overflowX=0f;

		float offsetY=0f;

		float overflowY=0f;

		// A line reaching left of or above the frame sets offsetX or offsetY, which pushes both
		// frame and line right or down by that amount. With the defaults and width 120, startX is
		// -10 and endX is -46, so offsetX is 46. The line then runs from left+36 to left+0, and
		// the frame starts at left+46.
		if(minX<0f)
			{
			offsetX=-minX;
			}

		if(maxX>width)
			{
			overflowX=maxX-width;
			}

		if(maxY>height)
			{
			overflowY=maxY-height;
			}

		if(minY<0f)
			{
			offsetY=-minY;
			}

		// Mirroring maps x to width-x, so whatever overflowed the right edge now overflows the
		// left edge. That is why overflowX replaces the left offset here. The vertical flip does
		// the same with overflowY.
		if(ShapeContext.IsFlipHorizontal())
			{
			x1=-x1+width;

			x2=-x2+width;

			offsetX=overflowX;
			}

		if(ShapeContext.IsFlipVertical())
			{
			y1=-y1+height;

			y2=-y2+height;

			offsetY=overflowY;
			}

		System.Drawing.RectangleF frame=new System.Drawing.RectangleF(left+offsetX,top+offsetY,width,height);

		path.AddRectangle(frame);

		path.AddLine(left+x1+offsetX,top+y1+offsetY,left+x2+offsetX,top+y2+offsetY);

		return path;
		}

	internal override void Render()
		{
		float left=ShapeContext.GetLeft();

		float top=ShapeContext.GetTop();

		float width=ShapeContext.GetWidth();

		float height=ShapeContext.GetHeight();

		float startY=0f;

		float startX=0f;

		float endY=0f;

		float endX=0f;

		if(ShapeContext.Adjustments==null||ShapeContext.Adjustments.Values.Count<=0)
			{
			startY=0.1875f*ShapeContext.GetHeight();

			startX=-0.08333f*ShapeContext.GetWidth();

			endY=1.125f*ShapeContext.GetHeight();

			endX=-0.38333f*ShapeContext.GetWidth();
			}
		else
			{
			startY=System.Convert.ToSingle(ShapeContext.Adjustments.Values[0])/100000f*ShapeContext.GetHeight();

			startX=System.Convert.ToSingle(ShapeContext.Adjustments.Values[1])/100000f*ShapeContext.GetWidth();

			endY=System.Convert.ToSingle(ShapeContext.Adjustments.Values[2])/100000f*ShapeContext.GetHeight();

			endX=System.Convert.ToSingle(ShapeContext.Adjustments.Values[3])/100000f*ShapeContext.GetWidth();
			}

		float minX=startX>endX?endX:startX;

		float maxX=startX<endX?endX:startX;

		float minY=startY>endY?endY:startY;

		float maxY=startY<endY?endY:startY;

		float offsetX=0f;

		float overflowX=0f;

		float offsetY=0f;

		float overflowY=0f;

		if(minX<0f)
			{
			offsetX=-minX;
			}

		if(maxX>width)
			{
			overflowX=maxX-width;
			}

		if(maxY>height)
			{
			overflowY=maxY-height;
			}

		if(minY<0f)
			{
			offsetY=-minY;
			}

		// Render needs no mirrored endpoints, only the same offsets, so the text box lands on the
		// frame CreatePath drew.
		if(ShapeContext.IsFlipHorizontal())
			{
			offsetX=overflowX;
			}

		if(ShapeContext.IsFlipVertical())
			{
			offsetY=overflowY;
			}

		System.Drawing.RectangleF textBounds=new System.Drawing.RectangleF(left+offsetX,top+offsetY,width,height);

		// Shrinking by half the line weight keeps text inside the stroke. The indent then moves
		// the left edge for left positions and narrows the box for right positions.
		if(!ShapeContext.GetLine().IsNone())
			{
			textBounds.Inflate(-(ShapeContext.GetLine().GetWeight()/2f),-(ShapeContext.GetLine().GetWeight()/2f));
			}

		float indent=BrushFactory2.GetTextIndent(ShapeContext.GetFont());

		if(ShapeContext.GetTextPosition()==ShapeKind2.Left||ShapeContext.GetTextPosition()==ShapeKind2.LeftCenter)
				textBounds.X+=indent;
			else if(ShapeContext.GetTextPosition()==ShapeKind2.Right||ShapeContext.GetTextPosition()==ShapeKind2.RightCenter)
				textBounds.Width-=indent;

		BrushFactory2.DrawText(Canvas,ShapeContext,textBounds,ShapeContext.GetText(),ShapeContext.GetTextColor(),ShapeContext.GetFont(),ShapeContext.GetTextAlignment(),ShapeContext.GetTextPosition(),ShapeContext.GetLineAlignment());
		}
	}
