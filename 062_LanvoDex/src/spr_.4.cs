using System;
using System.Collections;
using LanvoDex.General.Paper.Font.Common;

#if LANVODEX_062_GLYPH_COPY
// Out: another copy of the glyph outline 015 GlyphPage (the one the compiled fonts build; same fields and members under
// 062 names); Glyph is an alias of GlyphPage (RenamedTypes.PdfCore.cs), the 062 names forwarded in GlyphPage.CallerNames.cs. GlyphNameMap below stays.
internal class Glyph
{
	internal class GlyphDescriptor
	{
		private byte[] data;

		private ChainLink header;

		private EquatableKey font;

		public static GlyphDescriptor Empty;

		public GlyphDescriptor(ChainLink A_0, EquatableKey A_1, byte[] A_2)
		{
			data = A_2;
			header = A_0;
			font = A_1;
		}

		public ChainLink Header()
		{
			return header;
		}

		public EquatableKey Font()
		{
			return font;
		}

		public byte[] Data()
		{
			return data;
		}

		static GlyphDescriptor()
		{
			Empty = new GlyphDescriptor(null, IntBox.Zero, null);
		}
	}

	protected StateHolder Paths;

	private double minX = double.MinValue;

	private double minY = double.MinValue;

	private double advance;

	private double ascent;

	private int flags;

	private BoundingBox bounds;

	private object boundsLock = new object();

	private object minXLock = new object();

	private object minYLock = new object();

	private TokenRuleCollectionList metrics;

	private GliphStateEnum state;

	private GlyphDescriptor descriptor = GlyphDescriptor.Empty;

	internal GlyphDescriptor Descriptor()
	{
		return descriptor;
	}

	internal void Descriptor(GlyphDescriptor A_0)
	{
		descriptor = A_0;
	}

	public GliphStateEnum State()
	{
		return state;
	}

	public void State(GliphStateEnum A_0)
	{
		state = A_0;
	}

	public bool IsEmpty()
	{
		return Contours().Store.Count == 0;
	}

	public Glyph()
	{
		State(GliphStateEnum.Success);
		metrics = new TokenRuleCollectionList();
		Paths = new StateHolder();
	}

	public virtual StateHolder Contours()
	{
		return Paths;
	}

	public double MinX()
	{
		if (minX == double.MinValue)
		{
			lock (minXLock)
			{
				if (minX == double.MinValue)
				{
					minX = Bounds().XMin;
				}
			}
		}
		return minX;
	}

	public void MinX(double A_0)
	{
		minX = A_0;
	}

	public double MinY()
	{
		if (minY == double.MinValue)
		{
			lock (minYLock)
			{
				if (minY == double.MinValue)
				{
					minY = Bounds().YMax;
				}
			}
		}
		return minY;
	}

	public void MinY(double A_0)
	{
		minY = A_0;
	}

	public double Advance()
	{
		return advance;
	}

	public void Advance(double A_0)
	{
		advance = A_0;
	}

	public double Ascent()
	{
		return ascent;
	}

	public void Ascent(double A_0)
	{
		ascent = A_0;
	}

	public int Flags()
	{
		return flags;
	}

	public void Flags(int A_0)
	{
		flags = A_0;
	}

	public BoundingBox Bounds()
	{
		if (bounds == null)
		{
			lock (boundsLock)
			{
				if (bounds == null)
				{
					bounds = new BoundingBox();
					ComputeBounds(bounds);
				}
			}
		}
		return bounds;
	}

	public void Bounds(BoundingBox A_0)
	{
		bounds = A_0;
	}

	public TokenRuleCollectionList Metrics()
	{
		return metrics;
	}

	public void ComputeBounds(BoundingBox A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		if (Contours().Store.Count == 0)
		{
			A_0.XMin = (A_0.XMax = (A_0.YMin = (A_0.YMax = 0.0)));
		}
		else
		{
			double num = double.MinValue;
			double num2 = double.MinValue;
			double num3 = double.MaxValue;
			double num4 = double.MaxValue;
			foreach (ICloneableSink item in Contours().Store)
			{
				if (item is MovablePoint)
				{
					MovablePoint movablePoint = (MovablePoint)item;
					double num5 = movablePoint.X;
					double num6 = movablePoint.Y;
					if (num5 != int.MinValue && num6 != int.MinValue)
					{
						if (num5 < num3)
						{
							num3 = num5;
						}
						if (num5 > num)
						{
							num = num5;
						}
						if (num6 < num4)
						{
							num4 = num6;
						}
						if (num6 > num2)
						{
							num2 = num6;
						}
					}
					continue;
				}
				if (item is Vector2)
				{
					Vector2 vertex = (Vector2)item;
					double num5 = vertex.X;
					double num6 = vertex.Y;
					if (num5 != int.MinValue && num6 != int.MinValue)
					{
						if (num5 < num3)
						{
							num3 = num5;
						}
						if (num5 > num)
						{
							num = num5;
						}
						if (num6 < num4)
						{
							num4 = num6;
						}
						if (num6 > num2)
						{
							num2 = num6;
						}
					}
					continue;
				}
				if (item is BezierSink)
				{
					BezierSink affineMatrix = (BezierSink)item;
					double num5 = affineMatrix.X3;
					double num6 = affineMatrix.Y3;
					if (num5 != int.MinValue && num6 != int.MinValue)
					{
						if (num5 < num3)
						{
							num3 = num5;
						}
						if (num5 > num)
						{
							num = num5;
						}
						if (num6 < num4)
						{
							num4 = num6;
						}
						if (num6 > num2)
						{
							num2 = num6;
						}
					}
				}
			}
			A_0.XMin = num3;
			A_0.XMax = num;
			A_0.YMin = num4;
			A_0.YMax = num2;
		}
	}

	public void Translate(double A_0, double A_1)
	{
		foreach (ICloneableSink item in Contours().Store)
		{
			if (item is MovablePoint)
			{
				MovablePoint movablePoint = (MovablePoint)item;
				movablePoint.X = movablePoint.X + A_0;
				movablePoint.Y = movablePoint.Y + A_1;
				continue;
			}
			if (item is Vector2)
			{
				Vector2 vertex = (Vector2)item;
				vertex.X = vertex.X + A_0;
				vertex.Y = vertex.Y + A_1;
				continue;
			}
			if (item is BezierSink)
			{
				BezierSink affineMatrix = (BezierSink)item;
				affineMatrix.X1 = affineMatrix.X1 + A_0;
				affineMatrix.Y1 = affineMatrix.Y1 + A_1;
				affineMatrix.X2 = affineMatrix.X2 + A_0;
				affineMatrix.Y2 = affineMatrix.Y2 + A_1;
				affineMatrix.X3 = affineMatrix.X3 + A_0;
				affineMatrix.Y3 = affineMatrix.Y3 + A_1;
				continue;
			}
			if (!(item is ControlPoint))
			{
				continue;
			}
			ControlPoint controlPoint = (ControlPoint)item;
			controlPoint.StartX = controlPoint.StartX + A_0;
			controlPoint.StartY = controlPoint.StartY + A_1;
		}
	}

	public void Transform(TransformMatrix2 A_0)
	{
		double x;
		double y;
		foreach (ICloneableSink item in Contours().Store)
		{
			if (item is MovablePoint)
			{
				MovablePoint movablePoint = (MovablePoint)item;
				TransformCoordinates(movablePoint.X, movablePoint.Y, A_0, out x, out y);
				movablePoint.X = x;
				movablePoint.Y = y;
				continue;
			}
			if (item is ControlPoint)
			{
				ControlPoint controlPoint = (ControlPoint)item;
				TransformCoordinates(controlPoint.StartX, controlPoint.StartY, A_0, out x, out y);
				controlPoint.StartX = x;
				controlPoint.StartY = y;
				continue;
			}
			if (item is BezierSink)
			{
				BezierSink affineMatrix = (BezierSink)item;
				TransformCoordinates(affineMatrix.X1, affineMatrix.Y1, A_0, out x, out y);
				affineMatrix.X1 = x;
				affineMatrix.Y1 = y;
				TransformCoordinates(affineMatrix.X2, affineMatrix.Y2, A_0, out x, out y);
				affineMatrix.X2 = x;
				affineMatrix.Y2 = y;
				TransformCoordinates(affineMatrix.X3, affineMatrix.Y3, A_0, out x, out y);
				affineMatrix.X3 = x;
				affineMatrix.Y3 = y;
				continue;
			}
			if (!(item is Vector2))
			{
				continue;
			}
			Vector2 vertex = (Vector2)item;
			TransformCoordinates(vertex.X, vertex.Y, A_0, out x, out y);
			vertex.X = x;
			vertex.Y = y;
		}
	}

	private void TransformCoordinates(double A_0, double A_1, TransformMatrix2 A_2, out double A_3, out double A_4)
	{
		A_3 = A_0 * A_2.A + A_1 * A_2.B;
		A_4 = A_0 * A_2.C + A_1 * A_2.D;
	}
}
#endif
internal abstract class GlyphNameMap
{
	protected const int NotDefCode = 0;

	public const string NotDefName = ".notdef";

	private Hashtable codesByName;

	private Hashtable namesByCode;

	public GlyphNameMap()
	{
		codesByName = new Hashtable();
		namesByCode = new Hashtable();
	}

	public int GetCode(string A_0)
	{
		if (codesByName.ContainsKey(A_0))
		{
			return ((int[])codesByName[A_0])[0];
		}
		return 0;
	}

	public int[] GetCodes(string A_0)
	{
		if (codesByName.ContainsKey(A_0))
		{
			return (int[])codesByName[A_0];
		}
		int[] array = new int[1];
		return array;
	}

	public string GetName(int A_0)
	{
		int num = 18;
		if (namesByCode.ContainsKey(A_0))
		{
			return (string)((ArrayList)namesByCode[A_0])[0];
		}
		return LanvoDex.Actions.PdfNamedAction.DecryptString("", num);
	}

	public string[] GetNames(int A_0)
	{
		int num = 10;
		if (namesByCode.ContainsKey(A_0))
		{
			return (string[])((ArrayList)namesByCode[A_0]).ToArray(typeof(string));
		}
		return new string[1] { LanvoDex.Actions.PdfNamedAction.DecryptString("", num) };
	}

	internal void Map(string A_0, params int[] A_1)
	{
		codesByName[A_0] = A_1;
		int[] array = A_1;
		for (int i = 0; i < array.Length; i++)
		{
			int code = array[i];
			if (!namesByCode.ContainsKey(code))
			{
				namesByCode.Add(code, new ArrayList());
			}
			((ArrayList)namesByCode[code]).Add(A_0);
		}
	}

	internal int[] GetAllCodes()
	{
		ArrayList arrayList = new ArrayList();
		foreach (int key in namesByCode.Keys)
		{
			arrayList.Add(key);
		}
		return (int[])arrayList.ToArray(typeof(int));
	}
}
