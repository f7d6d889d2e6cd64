/*
 * Builds a GDI+ brush that fills a path from gradient settings: shape, angle, a stop collection
 * and a fill mode. GetBrush widens the path with the pen if one is given and measures its bounds.
 * It then returns a linear brush at Angle, a path brush over the rectangle or circle from
 * GetGradientPath, or a path brush over the path itself for any other shape. Every gradient brush
 * takes its colors from GetColorBlend, which turns the stops into the 0-to-1 blend GDI+ expects.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.ComponentModel.Design;

internal class GradientBrushFactory : IPathFillOptions 
{
	//Fields
	//--------------------------------------------------------------------------------------------

	private GradientShape2 shape;
	/// <summary>
	/// Rotation in degrees; only the linear brush reads it.
	/// </summary>
	private float angle;
	private StopCollection stops;
	/// <summary>
	/// Only read by GetGradientPath, so it affects rectangle and circle shapes only.
	/// </summary>
	private FillMode mode;

	//Properties
	//--------------------------------------------------------------------------------------------

	public GradientShape2 Shape()
	{
		return this.shape;
	}
	public void Shape(GradientShape2 value)
	{
		this.shape = value;
	}

	public float Angle()
	{
		return this.angle;
	}
	public void Angle(float value)
	{
		angle = value;
	}

	internal StopCollection Stops()
	{
		return stops;
	}

	public StopCollectionBase BaseStops()
	{
		return stops;
	}

	public FillMode Mode()
	{
		return mode;
	}
	public void Mode(FillMode value)
	{
		this.mode = value;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="GradientBrushFactory"/> class.
	/// </summary>
	internal GradientBrushFactory()
	{
		shape = GradientShape2.Linear;
		angle = 0.0f;
		stops = new StopCollection();
		mode = FillMode.FromCenter;
	}

	internal Brush GetBrush(GraphicsPath gp, Pen pen, bool fill, float cycleScale)
	{
		RectangleF rect = RectangleF.Empty;
		ColorBlend blend = this.GetColorBlend(cycleScale);
		GraphicsPath defaultGradient;
		if(pen != null)
		{
			// Widen changes gp in place, so the caller's path is left widened.
			gp.Widen(pen);
		}
		rect = ImageUtil.GetBounds(gp);

		// Zero-area bounds cannot carry a gradient, so a solid brush of Color.Empty is returned
		// instead.
		if(rect.Width<=0 || rect.Height<=0)
		{
			return new SolidBrush(Color.Empty);
		}
		if(Shape()==GradientShape2.Linear)
		{
			// The red and green end colors are replaced by the blend on the next line.
			LinearGradientBrush gradient = new LinearGradientBrush(rect, Color.Red, Color.Green, (float)this.Angle());
			gradient.InterpolationColors =blend;

			return gradient;
		}
		else if(Shape()==GradientShape2.Rectangle || Shape()==GradientShape2.Circle)
		{
			// create PathGradientBrush
			defaultGradient = GetGradientPath(rect);
			PathGradientBrush gradient1 = new PathGradientBrush(defaultGradient);
			defaultGradient.Dispose();
			gradient1.InterpolationColors =blend;

			return gradient1;
		}
		else
		{
			PathGradientBrush gradient3 = new PathGradientBrush(gp);
			gradient3.InterpolationColors =blend;
			return gradient3;
		}
	}

	/// <summary>
	/// To get the colorblend.
	/// </summary>
	/// <param name="cycleScale"></param>
	/// <returns></returns>
	private ColorBlend GetColorBlend(float cycleScale)
	{
		int i =0;

		// Sorting a copy leaves the order of the stop collection itself untouched.
		ArrayList sortedStops = new ArrayList();

		for(int num2=0;num2<this.stops.Count;num2++)
		{
			sortedStops.Add(this.stops[num2]);
		}

		sortedStops.Sort(new StopComparer());

		int num = sortedStops.Count;

		ArrayList arrayList = new ArrayList();

		ArrayList arrayList2 = new ArrayList();

		while((i)<(num))
		{
			GradientStop2 stop = (GradientStop2) sortedStops[i];
			Color  stopColor = stop.GetColor();
			Color  pushcolor;

			int alph = stopColor.A;

			// Only RGB is scaled, alpha is kept; a cycleScale above 1 is capped at 255 per channel.
			pushcolor = Color.FromArgb(alph,Math.Min(255,(int)(stopColor.R * cycleScale)),Math.Min(255,(int)(stopColor.G * cycleScale)),Math.Min(255,(int)(stopColor.B * cycleScale)));

			// Stop positions are kept as percentages; for example, 25 becomes 0.25.
			float stopPosition = (float)(stop.GetPosition() /100f);

			arrayList.Add(pushcolor);

			arrayList2.Add(stopPosition);

			// A ColorBlend must start at 0 and end at 1, so the outer stop colors are repeated at
			// the ends; stops at 20 and 80 give positions 0, 0.2, 0.8, 1.
			if(i==0 && 0!=stopPosition)
			{
				arrayList.Insert(0,pushcolor);

				arrayList2.Insert(0,0);
			}

			if(i==num-1 && stopPosition!=1)
			{
				arrayList.Add(pushcolor);

				arrayList2.Add(1);
			}

			i++;
		}

		// A path brush places position 0 at the boundary and 1 at its center, so for non-linear
		// shapes the order is reversed and each position mirrored: colors A, B, C at 0, 0.4, 1
		// become C, B, A at 0, 0.6, 1.
		bool flag = Shape()!=GradientShape2.Linear;

		Color[] positions = new Color[arrayList.Count];
		float [] colors = new float[arrayList2.Count];

		for(int num5 = 0;num5<arrayList.Count;num5++)
		{
			int index = num5;

			if(flag)
			{
				index = (arrayList.Count-1)-num5;
			}

			Color color2 = (Color)arrayList[index];
			float realPosition = (float) Convert.ToDouble (arrayList2[index]) ;

			if(flag)
			{
				realPosition = 1- realPosition ;
			}

			positions[num5] = color2;

			colors[num5] = realPosition;
		}

		ColorBlend blend = new ColorBlend();

		blend.Colors = positions;

		blend.Positions = colors;

		return blend;
	}

	/// <summary>
	/// To create the gradient path.
	/// </summary>
	/// <param name="boundsRect"></param>
	/// <returns></returns>
	private GraphicsPath GetGradientPath(RectangleF boundsRect)
	{
		PointF center = PointF.Empty;
		GraphicsPath defaultGradient = new GraphicsPath();

		if(Mode()==FillMode.FromCenter)
		{
			if(Shape()==GradientShape2.Rectangle)
			{
				defaultGradient.AddRectangle(boundsRect);
				return defaultGradient;
			}

			// Half the diagonal, so the circle passes through all four corners; bounds of 60 by 80
			// give radius 50.
			float radius = (float)Math.Sqrt((double)((boundsRect.Width / 2 * boundsRect.Width / 2) + (boundsRect.Height / 2 * boundsRect.Height / 2)));

			center = new PointF( boundsRect.Left + boundsRect.Width / 2 , boundsRect.Top + boundsRect.Height / 2);

			defaultGradient.AddEllipse((float)(center.X - radius), (float)(center.Y - radius), (float)(2 * radius), (float)(2 * radius));
			return defaultGradient;
		}

		#region setCenterDefault
		if(Mode()==FillMode.FromBottomLeft)
		{
			center = new PointF(boundsRect.Left,boundsRect.Bottom);
		}
		else if(Mode()==FillMode.FromBottomRight)
		{
			center = new PointF(boundsRect.Right,boundsRect.Bottom);
		}
		else if(Mode()==FillMode.FromTopLeft)
		{
			center = new PointF(boundsRect.Left,boundsRect.Top);
		}
		else
		{
			// FromTopRight, along with any other mode, lands here.
			center = new PointF(boundsRect.Right,boundsRect.Top);
		}
		#endregion

		if(Shape()==GradientShape2.Rectangle)
		{
			RectangleF rect = RectangleF.Empty;

			// The bounds are doubled around the chosen corner so that the corner becomes the
			// center point of the path brush.
			rect.X = center.X - boundsRect.Width;

			rect.Y = center.Y - boundsRect.Height;

			rect.Width =  2*boundsRect.Width;

			rect.Height = 2*boundsRect.Height;

			defaultGradient.AddRectangle(rect);
		}
		else
		{
			// The full diagonal reaches the opposite corner; 60 by 80 gives radius 100.
			float radius = (float)Math.Sqrt((double)((boundsRect.Width * boundsRect.Width) + (boundsRect.Height * boundsRect.Height)));

			defaultGradient.AddEllipse((float)(center.X - radius), (float)(center.Y - radius), (float)(2 * radius), (float)(2 * radius));
		}

		return defaultGradient;
	}

	internal bool IsEqual( GradientBrushFactory  g2)
	{
		if(g2 ==null)
		{
			return false;
		}

		// Angles are compared exactly as floats.
		return (this.Shape()==g2.Shape())
		   &&(this.Angle()==g2.Angle())
		   &&(this.Mode() == g2.Mode())
		   &&(this.Stops().IsEqual(g2.Stops()));
	}
}
