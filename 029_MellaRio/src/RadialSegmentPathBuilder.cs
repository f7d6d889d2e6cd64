/// <summary>
/// Traces a four-pointed star inside the bounds. Outer points sit on the bounding ellipse at 0°,
/// 90°, 180° and 270°, and they alternate with inner points at the diagonals on a smaller ellipse
/// of the same aspect ratio.
/// </summary>
class RadialSegmentPathBuilder:ShapeRenderer2
	{
	internal RadialSegmentPathBuilder(Canvas context,float left,float top,ShapeNode node):base(context,left,top,node)
		{
		}

	internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
		{
		float left=bounds.X;

		float top=bounds.Y;

		float width=bounds.Width;

		float height=bounds.Height;

		float inset=0f;

		float ratio;

		// The ratio is the first cursor token divided by 10800. In this branch the inner height
		// works out to height*(1-ratio), so token 5400 with height 100 gives 50. Without tokens
		// the inner height is height*ratio instead, about a quarter of the height.
		if(Item.Cursor.Items.Count>0)
			{
			ratio=System.Convert.ToSingle(((PathToken)Item.Cursor.Items[0]).Value)/10800f;

			inset=height/2f*(1f-ratio);
			}
		else
			{
			ratio=0.24898148f;

			inset=height/2f*ratio;
			}

		float innerHalf=height/2f-inset;

		float innerHeight=height-2f*innerHalf;

		float innerWidth=innerHeight*width/height;

		System.Drawing.Drawing2D.GraphicsPath path=new System.Drawing.Drawing2D.GraphicsPath();

		System.Drawing.PointF[] points=new System.Drawing.PointF[3];

		int index=0;

		while(index<4)
			{
			// Sine is negated because screen y grows downward, so angles turn counterclockwise.
			// Each pass adds two joined lines, and the fourth pass ends at the 360° point, back at
			// the start.
			points[0]=new System.Drawing.PointF((float)(left+width/2f+System.Math.Cos(AngleConverter2.DegreesToRadians(index*90))*width/2),(float)(top+height/2f+-System.Math.Sin(AngleConverter2.DegreesToRadians(index*90))*height/2));

			points[1]=new System.Drawing.PointF((float)(left+width/2f+System.Math.Cos(AngleConverter2.DegreesToRadians(45+index*90))*innerWidth/2),(float)(top+height/2f+-System.Math.Sin(AngleConverter2.DegreesToRadians(45+index*90))*innerHeight/2));

			points[2]=new System.Drawing.PointF((float)(left+width/2f+System.Math.Cos(AngleConverter2.DegreesToRadians((index+1)*90))*width/2),(float)(top+height/2f+-System.Math.Sin(AngleConverter2.DegreesToRadians((index+1)*90))*height/2));

			path.AddLine(points[0],points[1]);

			path.AddLine(points[1],points[2]);

			index++;
			}


		return path;
		}
	}
