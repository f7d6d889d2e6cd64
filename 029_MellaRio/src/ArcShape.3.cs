/// <summary>
/// Draws two preset shapes by turning an item's stored adjust tokens into adjust values, pairing
/// them with static vertex, segment, guide and connection tables, and passing the resulting
/// ShapeGeometry to a ShapeRenderer3 together with the item's box, two values read through apvf()
/// and the fill tint. ArcShape takes at most one adjust value, and only from the first token.
/// BorderShape collects up to four values by token code and draws with anti-aliasing, restoring the
/// previous mode afterwards. The static tables are built once per type and shared by all instances,
/// while adjustValues belongs to each instance.
/// </summary>
internal class ArcShape : ShapeRenderer2
{
	internal const int MinIntValue = -2147483648;

	private static readonly System.Drawing.Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly ShapeGuide[] Formulas;

	private static readonly System.Drawing.Point[] ConnectionSites;

	/// <summary>
	/// Replaced on every render before ShapeGeometry is built, so this initial zero array is never
	/// the one passed on.
	/// </summary>
	private int[] adjustValues = new int[1];

	internal ArcShape(Canvas context, float x, float y, ShapeNode node) : base(context, x, y, node) {}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int left = (int)Item.apvh();
		int top = (int)Item.apvj();
		int width = (int)Item.apve();
		int height = (int)Item.apvg();
		var bounds = new System.Drawing.RectangleF(left, top, width, height);
		int val = default;
		var commands = Item.Cursor.Items;
		// Only the first token is inspected: if its Code is 327 its Value becomes the adjust
		// value, otherwise (empty list or another code) the value is 0; later tokens are ignored
		// even when one carries code 327.
		if (commands.Count > 0 && ((PathToken)(commands[0])).Code == 327) val = System.Convert.ToInt32(((PathToken)(commands[0])).Value);
		else val = 0;
		adjustValues = new int[1]
		{
			val
		};
		ShapeGeometry shapePath = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, (TextRect[])null, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
		ShapeRenderer3 instance = new ShapeRenderer3(ShapeKind.CurvedConnector3, left, top, width, height, Item.apvf().afur(), Item.apvf().afuv(), Item.Fill.GetTint(), shapePath);
		instance.afxm((float)Item.Rotation);
		instance.afxp(Item.Highlighted);
		// The last afxm call is the one that receives canvas, item and bounds, so rotation and the
		// two flags are set on the instance before it.
		instance.afxm(Item.Checked);
		instance.afxm(Canvas, Item, bounds);
	}

	static ArcShape()
	{
		Vertices = new System.Drawing.Point[7]
		{
			new System.Drawing.Point(0, 0),
			new System.Drawing.Point(int.MinValue, 0),
			new System.Drawing.Point(-2147483647, 5400),
			new System.Drawing.Point(-2147483647, 10800),
			new System.Drawing.Point(-2147483647, 16200),
			new System.Drawing.Point(-2147483646, 21600),
			new System.Drawing.Point(21600, 21600)
		};
		Segments = new ushort[2]
		{
			8194,
			32768
		};
		Formulas = new ShapeGuide[4]
		{
			new ShapeGuide(8193, 327, 1, 2),
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8193, 1027, 1, 2),
			new ShapeGuide(8192, 327, 21600, 0)
		};
		ConnectionSites = new System.Drawing.Point[0];
	}
}

internal class BorderShape : ShapeRenderer2
{
	internal const int MinIntValue = -2147483648;

	private static readonly System.Drawing.Point[] Vertices;

	private static readonly ushort[] Segments;

	private static readonly System.Drawing.Point[] ConnectionSites;

	private static readonly ShapeGuide[] Formulas;

	private static readonly TextRect[] TextRects;

	/// <summary>
	/// Defaults equal a to d below; the array is only replaced when the item has tokens, so an
	/// instance rendered with none keeps whatever values its previous render stored.
	/// </summary>
	private int[] adjustValues = new int[4]
	{
		-8280,
		24300,
		-1800,
		4050
	};

	internal BorderShape(Canvas context, float x, float y, ShapeNode node) : base(context, x, y, node) {}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		int left = (int)Item.apvh();
		int top = (int)Item.apvj();
		int width = (int)Item.apve();
		int height = (int)Item.apvg();
		var bounds = new System.Drawing.RectangleF(left, top, width, height);
		var smoothingMode = Canvas.SmoothingMode();
		Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
		var commands = Item.Cursor.Items;
		int a = -8280;
		int b = 24300;
		int c = -1800;
		int d = 4050;
		// Tokens with codes 327 to 330 fill a to d in that order and other codes are skipped. When
		// a code repeats, the last value read wins, and a code that never appears keeps its
		// default.
		if (Item.Cursor.Items.Count > 0)
		{
			foreach (PathToken item in commands)
			{
				switch (item.Code)
				{
				case 327:
					a = System.Convert.ToInt32(item.Value);
					break;
				case 328:
					b = System.Convert.ToInt32(item.Value);
					break;
				case 329:
					c = System.Convert.ToInt32(item.Value);
					break;
				case 330:
					d = System.Convert.ToInt32(item.Value);
					break;
				}
			}
			adjustValues = new int[4]
			{
				a,
				b,
				c,
				d
			};
		}
		ShapeGeometry shapePath = new ShapeGeometry(Vertices, Segments, Formulas, adjustValues, TextRects, 21600, 21600, int.MinValue, int.MinValue, ConnectionSites);
		// SetTint changes the item's fill itself, so the white tint persists after this render and
		// is what GetTint hands to the renderer below.
		if (Item.Fill.HasBorder())
		{
			Item.Fill.SetTint(System.Drawing.Color.White);
		}
		ShapeRenderer3 instance = new ShapeRenderer3(ShapeKind.Callout1, left, top, width, height, Item.apvf().afur(), Item.apvf().afuv(), Item.Fill.GetTint(), shapePath);
		instance.afxm((float)Item.Rotation);
		instance.afxm(Canvas, Item, bounds);
		// Runs while anti-aliasing is still on; the caller's smoothing mode is put back only after
		// it.
		base.RenderItem();
		Canvas.SetSmoothingMode(smoothingMode);
	}

	static BorderShape()
	{
		Vertices = new System.Drawing.Point[7]
		{
			new System.Drawing.Point(0, 0),
			new System.Drawing.Point(21600, 0),
			new System.Drawing.Point(21600, 21600),
			new System.Drawing.Point(0, 21600),
			new System.Drawing.Point(0, 0),
			new System.Drawing.Point(int.MinValue, -2147483647),
			new System.Drawing.Point(-2147483646, -2147483645)
		};
		Segments = new ushort[6]
		{
			4,
			24576,
			32784,
			1,
			43520,
			32768
		};
		ConnectionSites = new System.Drawing.Point[5]
		{
			new System.Drawing.Point(10800, 0),
			new System.Drawing.Point(0, 10800),
			new System.Drawing.Point(10800, 21600),
			new System.Drawing.Point(21600, 10800),
			new System.Drawing.Point(int.MinValue, -2147483647)
		};
		Formulas = new ShapeGuide[8]
		{
			new ShapeGuide(8192, 327, 0, 0),
			new ShapeGuide(8192, 328, 0, 0),
			new ShapeGuide(8192, 329, 0, 0),
			new ShapeGuide(8192, 330, 0, 0),
			new ShapeGuide(8192, 331, 0, 0),
			new ShapeGuide(8192, 332, 0, 0),
			new ShapeGuide(8192, 333, 0, 0),
			new ShapeGuide(8192, 334, 0, 0)
		};
		TextRects = new TextRect[1]
		{
			new TextRect(0, 0, 21600, 21600)
		};
	}
}
