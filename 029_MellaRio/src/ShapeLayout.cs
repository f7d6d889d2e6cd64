using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class AdjustedOutlineShape : ElementRenderer
{
	/// <summary>
	/// Its value equals int.MinValue, which the geometry call below passes directly.
	/// </summary>
	internal const int NoLimit = -2147483648;

	private static readonly ShapeGuide[] formulas;

	private static readonly PointPair[] textRectangles;

	/// <summary>
	/// These defaults are used when the element has no adjustments; the same three numbers fill any
	/// slot that a property does not supply.
	/// </summary>
	private int[] adjustValues = new int[3]
	{
		13000,
		19400,
		7200
	};

	private static readonly Point[] vertices;

	private static readonly ushort[] segmentInfo;

	private static readonly Point[] connectionPoints;

	internal AdjustedOutlineShape(Canvas context, float x, float y, DiagramShape shape)
		: base(context, x, y, shape)
	{
	}

	/// <summary>
	/// Renders the shape's outline from the shared tables and the current adjustments, then the
	/// text, with antialiasing on only for this call.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c()
	{
		int x = (int)element.X();
		int y = (int)element.Y();
		int width = (int)element.Width();
		int height = (int)element.Height();
		RectangleF bounds = new RectangleF(x, y, width, height);
		// The previous mode is saved and restored on the last line, so the caller's canvas state
		// is unchanged.
		var smoothingMode = canvas.__nb17ef6d19c7a5b1ee83b907c();
		canvas.SetSmoothingMode(SmoothingMode.AntiAlias);
		int adjust1 = 0;
		int adjust2 = 0;
		int adjust3 = 0;
		// With no properties, adjustValues keeps its current contents, because the field is only
		// overwritten below.
		if (element.arum.aedg.Count > 0)
		{
			int count = element.arum.aedg.Count;
			ShapeProperty first = (ShapeProperty)element.arum.aedg[0];
			// Property ids 327, 328 and 329 choose which slot a value fills. For example, a single
			// property with id 328 and value 15000 gives {13000, 15000, 7200}.
			switch (count)
			{
			case 1:
				if (first.vpv() == 327)
				{
					adjust1 = Convert.ToInt32(first.vpu());
					adjust2 = 19400;
					adjust3 = 7200;
				}
				else if (first.vpv() == 328)
				{
					adjust1 = 13000;
					adjust2 = Convert.ToInt32(first.vpu());
					adjust3 = 7200;
				}
				else
				{
					adjust1 = 13000;
					adjust2 = 19400;
					adjust3 = Convert.ToInt32(first.vpu());
				}
				break;
			// A pair outside 327/328, 327/329 and 328/329 leaves all three values at 0.
			case 2:
			{
				ShapeProperty second = (ShapeProperty)element.arum.aedg[1];
				if (first.vpv() == 327)
				{
					if (second.vpv() == 328)
					{
						adjust1 = Convert.ToInt32(first.vpu());
						adjust2 = Convert.ToInt32(second.vpu());
						adjust3 = 7200;
					}
					else if (second.vpv() == 329)
					{
						adjust1 = Convert.ToInt32(first.vpu());
						adjust2 = 19400;
						adjust3 = Convert.ToInt32(second.vpu());
					}
				}
				else if (first.vpv() == 328 && second.vpv() == 329)
				{
					adjust1 = 13000;
					adjust2 = Convert.ToInt32(first.vpu());
					adjust3 = Convert.ToInt32(second.vpu());
				}
				break;
			}
			// Three properties are taken in order, whatever their ids.
			case 3:
				adjust1 = Convert.ToInt32(first.vpu());
				adjust2 = Convert.ToInt32(((ShapeProperty)element.arum.aedg[1]).vpu());
				adjust3 = Convert.ToInt32(((ShapeProperty)element.arum.aedg[2]).vpu());
				break;
			// Four or more properties fall back to the defaults.
			default:
				adjust1 = 13000;
				adjust2 = 19400;
				adjust3 = 7200;
				break;
			}
			this.adjustValues = new int[3] { adjust1, adjust2, adjust3 };
		}
		// The tables are interpreted in a 21600 by 21600 coordinate space.
		ShapeGeometry geometry = new ShapeGeometry(vertices, segmentInfo, formulas, adjustValues, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);
		if (element.Handles().vpr())
		{
			// When vpr() is true, vpp is set to white and then read back into the renderer below.
			element.Handles().vpp(Color.White);
		}
		ShapeRenderer6 renderer = new ShapeRenderer6((ShapeKind6)104, x, y, width, height, element.Spacing().avfx(), element.Spacing().avgb(), element.Handles().vpp(), geometry);
		renderer.AssignAngle((float)element.Angle());
		renderer.Render(canvas, element, bounds);
		// The base text pass runs after the outline, while antialiasing is still on.
		base.RenderShape();
		canvas.SetSmoothingMode(smoothingMode);
	}

	/// <summary>
	/// Runs once per type, so every instance shares the same geometry tables.
	/// </summary>
	static AdjustedOutlineShape()
	{
		vertices = new Point[]
		{
			new Point(0, -21600),
			new Point(-2147483643, 21600),
			new Point(0, 0),
			new Point(-2147483639, 21600),
			new Point(-2147483640, 21600),
			new Point(-2147483642, -21600),
			new Point(-2147483634, 21600),
			new Point(-2147483640, 21600),
			new Point(-2147483642, 0),
			new Point(0, 0),
			new Point(0, -21600),
			new Point(-2147483643, 21600),
			new Point(-2147483633, -2147483636),
			new Point(-2147483637, -2147483646),
			new Point(-2147483631, -2147483646),
			new Point(-2147483629, 0),
			new Point(-2147483630, -2147483646),
			new Point(-2147483632, -2147483646),
			new Point(-2147483642, -21600),
			new Point(-2147483634, 21600),
			new Point(-2147483632, -2147483646),
			new Point(-2147483633, -2147483636)
		};
		segmentInfo = new ushort[]
		{
			41732, 1, 42244, 1, 24576, 32770, 41732, 4, 42244, 24576,
			32768
		};
		connectionPoints = new Point[]
		{
			new Point(-2147483629, 0),
			new Point(-2147483631, -2147483646),
			new Point(-2147483626, 0),
			new Point(-2147483633, 21600),
			new Point(-2147483630, -2147483646)
		};
		formulas = new ShapeGuide[]
		{
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(8192, 329, 0, 0),
			new ShapeGuide(32768, 21600, 0, 328),
			new ShapeGuide(8192, 329, 0, 0),
			new ShapeGuide(24576, 327, 1027, 0),
			new ShapeGuide(57344, 328, 328, 1031),
			new ShapeGuide(8192, 327, 21600, 0),
			new ShapeGuide(24576, 1033, 1030, 0),
			new ShapeGuide(8193, 1029, 1, 2),
			new ShapeGuide(40975, 1028, 21600, 1033),
			new ShapeGuide(24576, 1034, 1033, 0),
			new ShapeGuide(24591, 1030, 1029, 21600),
			new ShapeGuide(32768, 21600, 0, 1036),
			new ShapeGuide(24576, 1029, 1030, 0),
			new ShapeGuide(8193, 1038, 1, 2),
			new ShapeGuide(24576, 1035, 1030, 0),
			new ShapeGuide(40960, 1035, 0, 1027),
			new ShapeGuide(24576, 1040, 1027, 0),
			new ShapeGuide(24576, 1039, 1033, 0),
			new ShapeGuide(8193, 327, 2, 7),
			new ShapeGuide(40960, 328, 0, 1044),
			new ShapeGuide(8193, 1030, 1, 2)
		};
		textRectangles = new PointPair[]
		{
			new PointPair(-2147483628, 2900, -2147483627, 18700)
		};
	}
}
