/// <summary>
/// Builds a five-point polygon that fills the bounds with one corner cut off diagonally, the cut
/// spanning 20% of the width and 20% of the height.
/// </summary>
class CutCornerPathBuilder:ShapeRenderer2
	{
	internal CutCornerPathBuilder(Canvas context,float left,float top,ShapeNode node):base(context,left,top,node)
		{
		}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
		{
		float left=bounds.X;

		float top=bounds.Y;

		float width=bounds.Width;

		float height=bounds.Height;

		System.Drawing.PointF[] points=new System.Drawing.PointF[5];

		int orientation=Item.Level;

		// Level picks the cut corner: 1 top-left, 2 bottom-left, 4 top-right, 3 bottom-right. For
		// bounds 100 by 50 at the origin with level 1, the cut runs from (0,10) to (20,0). For any
		// other level all five points stay at (0,0), so the polygon has no area.
		switch(orientation)
			{
			case 1:
				points[0]=new System.Drawing.PointF(left+0.2f*width,top);

				points[1]=new System.Drawing.PointF(left+width,top);

				points[2]=new System.Drawing.PointF(left+width,top+height);

				points[3]=new System.Drawing.PointF(left,top+height);

				points[4]=new System.Drawing.PointF(left,top+0.2f*height);
				break;
			case 2:
				points[0]=new System.Drawing.PointF(left,top);

				points[1]=new System.Drawing.PointF(left+width,top);

				points[2]=new System.Drawing.PointF(left+width,top+height);

				points[3]=new System.Drawing.PointF(left+0.2f*width,top+height);

				points[4]=new System.Drawing.PointF(left,top+0.8f*height);
				break;
			case 4:
				points[0]=new System.Drawing.PointF(left,top);

				points[1]=new System.Drawing.PointF(left+0.8f*width,top);

				points[2]=new System.Drawing.PointF(left+width,top+0.2f*height);

				points[3]=new System.Drawing.PointF(left+width,top+height);

				points[4]=new System.Drawing.PointF(left,top+height);
				break;
			case 3:
				points[0]=new System.Drawing.PointF(left,top);

				points[1]=new System.Drawing.PointF(left+width,top);

				points[2]=new System.Drawing.PointF(left+width,top+0.8f*height);

				points[3]=new System.Drawing.PointF(left+0.8f*width,top+height);

				points[4]=new System.Drawing.PointF(left,top+height);
				break;
			}

		System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();

		path.AddPolygon(points);

		return path;
		}
	}
