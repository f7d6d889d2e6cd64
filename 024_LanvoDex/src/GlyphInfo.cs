/// <summary>
/// Holds one glyph's outline as a list of contour items, along with its advance, height, code,
/// state and metrics. Bounds, MinX and MinY are computed lazily on first read and then cached under
/// locks. FillBounds builds the box by scanning one coordinate pair per item. Translate and
/// Transform rewrite item coordinates in place and leave those cached values unchanged.
/// </summary>
internal class GlyphInfo
{
	/// <summary>
	/// Pairs a key, a spacing tag and a raw byte array; the fields are set only by the constructor.
	/// </summary>
	internal class GlyphDescriptor
	{
		private byte[] data;

		private GlyphIdentifier key;

		private FontTagKey spacing;

		/// <summary>
		/// Placeholder with a null key and null data, built by the static constructor and used as
		/// every GlyphInfo's initial Descriptor.
		/// </summary>
		public static GlyphInfo.GlyphDescriptor Empty;

		public GlyphDescriptor(GlyphIdentifier key, FontTagKey spacing, byte[] data)
		{
			this.data = data;
			this.key = key;
			this.spacing = spacing;
		}

		public GlyphIdentifier Key
		{
			get { return key; }
		}

		public FontTagKey Spacing
		{
			get { return spacing; }
		}

		public byte[] Data
		{
			get { return data; }
		}

		static GlyphDescriptor()
		{
			Empty = new GlyphInfo.GlyphDescriptor(null, GlyphId.aewf, null);
		}
	}

	protected ContourList ContourList;

	private LanvoDex.General.Paper.Font.Common.GliphStateEnum state;

	private double advance;

	private double height;

	private int code;

	private BoundingBox bounds;

	private ElementCollection metrics;

	/// <summary>
	/// double.MinValue means the value has not been computed yet; the MinX getter then fills it
	/// from Bounds.
	/// </summary>
	private double minX = double.MinValue;

	private double minY = double.MinValue;

	private object boundsLock = new object();

	private object minXLock = new object();

	private object minYLock = new object();

	private GlyphInfo.GlyphDescriptor descriptor = GlyphInfo.GlyphDescriptor.Empty;

	internal GlyphInfo.GlyphDescriptor Descriptor
	{
		get { return descriptor; }
		set { descriptor = value; }
	}

	public LanvoDex.General.Paper.Font.Common.GliphStateEnum State
	{
		get { return state; }
		set { state = value; }
	}

	public bool IsEmpty
	{
		// Counts the items returned by Contours.uhw(), so a subclass that overrides Contours
		// changes what is tested.
		get { return Contours.uhw().Count == 0; }
	}

	public virtual ContourList Contours
	{
		get { return ContourList; }
	}

	public GlyphInfo()
	{
		State = LanvoDex.General.Paper.Font.Common.GliphStateEnum.Success;
		metrics = new ElementCollection();
		ContourList = new ContourList();
	}

	public double MinX
	{
		get
		{
			// Double-checked lock: the outer test skips locking once a value is cached, and the
			// inner test stops two threads from both computing it. Setting double.MinValue through
			// the setter forces a recompute.
			if (minX == double.MinValue)
			{
				lock (minXLock)
				{
					if (minX == double.MinValue)
					{
						minX = Bounds.lsy;
					}
				}
			}
			return minX;
		}
		set { minX = value; }
	}

	public double MinY
	{
		get
		{
			if (minY == double.MinValue)
			{
				lock (minYLock)
				{
					if (minY == double.MinValue)
					{
						minY = Bounds.ltb;
					}
				}
			}
			return minY;
		}
		set { minY = value; }
	}

	public double Advance
	{
		get { return advance; }
		set { advance = value; }
	}

	public double Height
	{
		get { return height; }
		set { height = value; }
	}

	public int Code
	{
		get { return code; }
		set { code = value; }
	}

	public BoundingBox Bounds
	{
		get
		{
			// Built once on first read; setting Bounds to null makes the next read rebuild it from
			// the current contours.
			if (bounds == null)
			{
				lock (boundsLock)
				{
					if (bounds == null)
					{
						bounds = new BoundingBox();
						FillBounds(bounds);
					}
				}
			}
			return bounds;
		}
		set { bounds = value; }
	}

	public ElementCollection Metrics
	{
		get { return metrics; }
	}

	/// <summary>
	/// Takes one coordinate pair from each Point2D, ArcSegment and CubicCurveSegment item and skips
	/// every other type. It writes min X to lsy, max X to lta, min Y to lsz and max Y to ltb. For
	/// example, points (1,5) and (3,2) give lsy 1, lta 3, lsz 2 and ltb 5.
	/// </summary>
	public void FillBounds(BoundingBox box)
	{
		if (box == null)
		{
			return;
		}
		double num;
		double num2;
		double num3;
		double num4;
		// With no items the box is all zeros rather than the MaxValue/MinValue seeds.
		if (Contours.uhw().Count == 0)
		{
			num = 0.0;
			num2 = 0.0;
			num3 = 0.0;
			num4 = 0.0;
		}
		else
		{
			num3 = double.MinValue;
			num4 = double.MinValue;
			num = double.MaxValue;
			num2 = double.MaxValue;
			foreach (ICloneablePoint item in Contours.uhw())
			{
				// Sentinel for items that yielded no coordinate, so they do not affect the box; if
				// every item is skipped, the box keeps the seed extremes.
				double num5 = -2.147483648E+09;
				double num6 = -2.147483648E+09;
				Point2D point = item as Point2D;
				if (point != null)
				{
					num5 = point.X;
					num6 = point.Y;
				}
				else
				{
					ArcSegment arc = item as ArcSegment;
					if (arc != null)
					{
						num5 = arc.aszh();
						num6 = arc.aszj();
					}
					else
					{
						CubicCurveSegment curve = item as CubicCurveSegment;
						if (curve != null)
						{
							num5 = curve.uik();
							num6 = curve.uil();
						}
					}
				}
				if (num5 != -2.147483648E+09 && num6 != -2.147483648E+09)
				{
					if (num5 < num)
					{
						num = num5;
					}
					if (num5 > num3)
					{
						num3 = num5;
					}
					if (num6 < num2)
					{
						num2 = num6;
					}
					if (num6 > num4)
					{
						num4 = num6;
					}
				}
			}
		}
		box.lsy = num;
		box.lta = num3;
		box.lsz = num2;
		box.ltb = num4;
	}

	/// <summary>
	/// Shifts coordinates in place by (dx, dy); cached Bounds, MinX and MinY are not cleared.
	/// </summary>
	public void Translate(double dx, double dy)
	{
		foreach (ICloneablePoint item in Contours.uhw())
		{
			Point2D point = item as Point2D;
			if (point != null)
			{
				point.X = point.X + dx;
				point.Y = point.Y + dy;
			}
			else
			{
				CloseContourSegment close = item as CloseContourSegment;
				if (close != null)
				{
					close.uiq(close.uip() + dx);
					close.uir(close.uir() + dy);
				}
				else
				{
					CubicCurveSegment curve = item as CubicCurveSegment;
					if (curve != null)
					{
						curve.uif(curve.uie() + dx);
						curve.uih(curve.uig() + dy);
						curve.uij(curve.uii() + dx);
						curve.uii(curve.uif() + dy);
						curve.uie(curve.uik() + dx);
						curve.uig(curve.uil() + dy);
					}
					else
					{
						ArcSegment arc = item as ArcSegment;
						if (arc != null)
						{
							arc.aszi(arc.aszh() + dx);
							arc.aszj(arc.aszj() + dy);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Rewrites each item's coordinates in place, with the same type dispatch as Translate.
	/// </summary>
	public void Transform(AffineMatrix2 matrix)
	{
		foreach (ICloneablePoint item in Contours.uhw())
		{
			double x;
			double y;
			Point2D point = item as Point2D;
			if (point != null)
			{
				ApplyMatrix(point.X, point.Y, matrix, out x, out y);
				point.X = x;
				point.Y = y;
			}
			else
			{
				CloseContourSegment close = item as CloseContourSegment;
				if (close != null)
				{
					ApplyMatrix(close.uip(), close.uir(), matrix, out x, out y);
					close.uiq(x);
					close.uir(y);
				}
				else
				{
					CubicCurveSegment curve = item as CubicCurveSegment;
					if (curve != null)
					{
						ApplyMatrix(curve.uie(), curve.uig(), matrix, out x, out y);
						curve.uif(x);
						curve.uih(y);
						ApplyMatrix(curve.uii(), curve.uif(), matrix, out x, out y);
						curve.uij(x);
						curve.uii(y);
						ApplyMatrix(curve.uik(), curve.uil(), matrix, out x, out y);
						curve.uie(x);
						curve.uig(y);
					}
					else
					{
						ArcSegment arc = item as ArcSegment;
						if (arc != null)
						{
							ApplyMatrix(arc.aszh(), arc.aszj(), matrix, out x, out y);
							arc.aszi(x);
							arc.aszj(y);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Computes x' = x*ujj + y*ujl and y' = x*ujk + y*ujn with no offset term, so (0,0) stays put.
	/// For example, ujj 2, ujl 0, ujk 0 and ujn 3 map (1,1) to (2,3).
	/// </summary>
	private void ApplyMatrix(double x, double y, AffineMatrix2 matrix, out double resultX, out double resultY)
	{
		resultX = x * matrix.ujj() + y * matrix.ujl();
		resultY = x * matrix.ujk() + y * matrix.ujn();
	}
}
