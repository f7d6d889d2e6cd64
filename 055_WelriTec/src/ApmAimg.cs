/*
 * Provides geometry helpers and holders used while reading documents, plus streams that walk the
 * chunks of a subdocument. BezierCache keeps two polygons with per-vertex lists that are created
 * when first asked for. BezierMath evaluates a cubic Bezier's point, curvature and approximate
 * length. ShapeLayout and PageSetup2 hold values read from a shape or a document, and PageSetup2
 * creates its sub-objects on first access. SubdocumentStream moves a chunk iterator through a
 * position table, counting parts or header kinds as boundaries pass, and FootnoteStream adapts it
 * to footnotes, reporting the end of the document once the last reference is reached.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Core;
using WelriTec.Documents;

/// <summary>
/// Every array index passed to the getters must lie in [0, Count) of the matching polygon, counted
/// when the cache was built.
/// </summary>
internal class BezierCache
{
	private readonly Polygon firstSource;

	private readonly Polygon secondSource;

	private readonly ArrayList[] firstSourceLists;

	private readonly ArrayList[] secondSourceLists;

	private readonly ArrayList[] firstSourceCache;

	private readonly ArrayList[] secondSourceCache;

	private PointF startPoint;

	private PointF endPoint;

	private int startIndex;

	private int endIndex;

	private int steps;

	private int marker;

	private PointF midPoint;

	private bool isClosed;

	internal Polygon FirstSource => firstSource;

	internal Polygon SecondSource => secondSource;

	internal PointF StartPoint
	{
		get
		{
			return startPoint;
		}
		set
		{
			startPoint = value;
		}
	}

	internal PointF EndPoint
	{
		get
		{
			return endPoint;
		}
		set
		{
			endPoint = value;
		}
	}

	internal PointF MidPoint
	{
		get
		{
			return midPoint;
		}
		set
		{
			midPoint = value;
		}
	}

	internal bool IsClosed
	{
		get
		{
			return isClosed;
		}
		set
		{
			isClosed = value;
		}
	}

	internal int StartIndex
	{
		get
		{
			return startIndex;
		}
		set
		{
			startIndex = value;
		}
	}

	internal int EndIndex
	{
		get
		{
			return endIndex;
		}
		set
		{
			endIndex = value;
		}
	}

	internal int Steps
	{
		get
		{
			return steps;
		}
		set
		{
			steps = value;
		}
	}

	internal int Marker
	{
		get
		{
			return marker;
		}
		set
		{
			marker = value;
		}
	}

	internal BezierCache(Polygon A_0, Polygon A_1)
	{
		firstSource = A_0;
		secondSource = A_1;
		// The arrays are fixed at the polygons' counts at construction, so vertices added to a
		// polygon later have no slot and their index throws.
		firstSourceLists = new ArrayList[A_0.Count];
		secondSourceLists = new ArrayList[A_1.Count];
		firstSourceCache = new ArrayList[A_0.Count];
		secondSourceCache = new ArrayList[A_1.Count];
	}

	/// <summary>
	/// The list is created once per index; later calls return the same instance, so every caller
	/// adds to one shared list.
	/// </summary>
	internal ArrayList GetFirstSourceLists(int A_0)
	{
		if (firstSourceLists[A_0] == null)
		{
			firstSourceLists[A_0] = new ArrayList();
		}
		return firstSourceLists[A_0];
	}

	internal ArrayList GetSecondSourceLists(int A_0)
	{
		if (secondSourceLists[A_0] == null)
		{
			secondSourceLists[A_0] = new ArrayList();
		}
		return secondSourceLists[A_0];
	}

	internal ArrayList GetFirstSourceCache(int A_0)
	{
		if (firstSourceCache[A_0] == null)
		{
			firstSourceCache[A_0] = new ArrayList();
		}
		return firstSourceCache[A_0];
	}

	internal ArrayList GetSecondSourceCache(int A_0)
	{
		if (secondSourceCache[A_0] == null)
		{
			secondSourceCache[A_0] = new ArrayList();
		}
		return secondSourceCache[A_0];
	}
}
internal class BezierMath
{
	/// <summary>
	/// Computes |x'y'' - x''y'| / (x'^2 + y'^2)^1.5 from the cubic's first and second derivatives.
	/// For a straight-line curve the cross term is 0, so the result is 0. Where both derivative
	/// parts are 0, the double division gives NaN or infinity rather than throwing.
	/// </summary>
	internal static double CurvatureAt(CubicBezier curve, float t)
	{
		double u = 1f - t;
		double u2 = Math.Pow(u, 2.0);
		double t2 = Math.Pow(t, 2.0);
		double dx = -3f * curve.Start.X * u2 + 3f * curve.Control1.X * u * (1f - 3f * t) + 3f * curve.Control2.X * t * (2f - 3f * t) + 3f * curve.End.X * t2;
		double dy = -3f * curve.Start.Y * u2 + 3f * curve.Control1.Y * u * (1f - 3f * t) + 3f * curve.Control2.Y * t * (2f - 3f * t) + 3f * curve.End.Y * t2;
		double ddx = 6f * curve.Start.X * u - 6f * curve.Control1.X * (2f - 3f * t) + 6f * curve.Control2.X * (1f - 3f * t) + 6f * curve.End.X * t;
		double ddy = 6f * curve.Start.Y * u - 6f * curve.Control1.Y * (2f - 3f * t) + 6f * curve.Control2.Y * (1f - 3f * t) + 6f * curve.End.Y * t;
		double dxSquared = Math.Pow(dx, 2.0);
		double dySquared = Math.Pow(dy, 2.0);
		double result = Math.Abs((dx * ddy - ddx * dy) / Math.Pow(dxSquared + dySquared, 1.5));
		return result;
	}

	/// <summary>
	/// Approximates length by summing the chords between 11 points at t = 0, 0.1, …, 1. With
	/// control points (0,0), (1,0), (2,0), (3,0) every chord is 0.3 long, giving 3. For bent curves
	/// the sum falls short of the true length.
	/// </summary>
	internal static double ArcLength(CubicBezier curve)
	{
		double length = 0.0;
		PointF current = PointAt(curve, 0f);
		for (int i = 1; i <= 10; i++)
		{
			float t = i / 10f;
			PointF previous = current;
			current = PointAt(curve, t);
			length += Math.Sqrt(Math.Pow(previous.X - current.X, 2.0) + Math.Pow(previous.Y - current.Y, 2.0));
		}
		return length;
	}

	/// <summary>
	/// Uses the Bernstein form, so t = 0 returns Start and t = 1 returns End; the sums are taken in
	/// double and cast back to float.
	/// </summary>
	internal static PointF PointAt(CubicBezier curve, float t)
	{
		float u = 1f - t;
		double u2 = Math.Pow(u, 2.0);
		double u3 = Math.Pow(u, 3.0);
		double t2 = Math.Pow(t, 2.0);
		double t3 = Math.Pow(t, 3.0);
		PointF start = curve.Start;
		return new PointF((float)(start.X * u3 + 3f * t * u2 * curve.Control1.X + 3.0 * t2 * u * curve.Control2.X + t3 * curve.End.X), (float)(curve.Start.Y * u3 + 3f * t * u2 * curve.Control1.Y + 3.0 * t2 * u * curve.Control2.Y + t3 * curve.End.Y));
	}
}
/// <summary>
/// Copies values from the shape once in the constructor; later changes to the shape are not
/// reflected.
/// </summary>
internal class ShapeLayout
{
	private float offsetX;

	private float offsetY;

	private float rotation;

	private PointF origin;

	private float scaleX;

	private float scaleY;

	private float skewX;

	private float skewY;

	private float depth;

	private PointF center;

	internal float OffsetX
	{
		get
		{
			return offsetX;
		}
		set
		{
			offsetX = value;
		}
	}

	internal float OffsetY
	{
		get
		{
			return offsetY;
		}
		set
		{
			offsetY = value;
		}
	}

	internal float Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			rotation = value;
		}
	}

	internal PointF Origin
	{
		get
		{
			return origin;
		}
		set
		{
			origin = value;
		}
	}

	internal float ScaleX
	{
		get
		{
			return scaleX;
		}
		set
		{
			scaleX = value;
		}
	}

	internal float ScaleY
	{
		get
		{
			return scaleY;
		}
		set
		{
			scaleY = value;
		}
	}

	internal float SkewX
	{
		get
		{
			return skewX;
		}
		set
		{
			skewX = value;
		}
	}

	internal float SkewY
	{
		get
		{
			return skewY;
		}
		set
		{
			skewY = value;
		}
	}

	internal float Depth
	{
		get
		{
			return depth;
		}
		set
		{
			depth = value;
		}
	}

	internal PointF Center
	{
		get
		{
			return center;
		}
		set
		{
			center = value;
		}
	}

	internal ShapeLayout(PathShape A_0)
	{
		ShapeObject3 shapeObject = A_0.GetShapeObject();
		offsetX = (float)ShapeUnits.ConvertLength(shapeObject.DistanceTop);
		offsetY = (float)ShapeUnits.ConvertLength(shapeObject.DistanceBottom);
		rotation = (float)ShapeUnits.ConvertFixed(shapeObject.Offset);
		SizeF size = A_0.GetSize();
		// Half the size plus size times the converted factor: if width is 100 and ConvertFixed
		// returns 0.25, X is 50 + 25 = 75.
		origin = new PointF(size.Width / 2f + (float)(size.Width * ShapeUnits.ConvertFixed(shapeObject.ScaleX)), size.Height / 2f + (float)(size.Height * ShapeUnits.ConvertFixed(shapeObject.ScaleY)));
		scaleX = (float)ShapeUnits.ConvertLength(shapeObject.DistanceLeft);
		scaleY = (float)ShapeUnits.ConvertLength(shapeObject.DistanceRight);
		skewX = (float)ShapeUnits.ConvertLength(shapeObject.Rotation);
		// WrapDistance is negated before conversion, so its sign is reversed in SkewY.
		skewY = (float)ShapeUnits.ConvertFixed(0f - shapeObject.WrapDistance);
		depth = (float)ShapeUnits.ConvertFixed(shapeObject.WrapPadding);
		center = new PointF(size.Width / 2f, size.Height / 2f);
	}
}
/// <summary>
/// The margins, borders and section properties are each built on first access and then reused.
/// </summary>
internal class PageSetup2 : OwnerHolder
{
	private MarginsF margins;

	private Borders borders;

	private int columns;

	private SectionProperties properties;

	private bool isHidden;

	private Document sourceDocument;

	internal Document SourceDocument => sourceDocument;

	internal MarginsF Margins
	{
		get
		{
			if (margins == null)
			{
				margins = new MarginsF();
			}
			return margins;
		}
	}

	internal Borders BorderSet
	{
		get
		{
			if (borders == null)
			{
				borders = new Borders();
			}
			return borders;
		}
	}

	internal int Columns
	{
		get
		{
			return columns;
		}
		set
		{
			columns = value;
		}
	}

	internal bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	internal SectionProperties Properties
	{
		get
		{
			if (properties == null)
			{
				// The properties are bound to the document given to the constructor.
				properties = new SectionProperties(sourceDocument);
			}
			return properties;
		}
	}

	public PageSetup2(Document A_0)
		: base(A_0, A_0)
	{
		sourceDocument = A_0;
	}
}
/// <summary>
/// Negative sentinels, so none can be mistaken for a valid index of zero or more.
/// </summary>
internal sealed class MarkerValues
{
	public const int NotFound = -1;

	public const int Pending = -2;

	public const int Closed = -3;

	public const int Unbound = -4;
}
[CLSCompliant(false)]
internal abstract class SubdocumentStream : ChunkIterator, ISubdocumentStream
{
	protected int partStep = 1;

	protected HeaderType headerType = HeaderType.InvalidValue;

	protected int index = -1;

	private bool isNewPart;

	private SubdocumentContext context;

	WordSubdocument ISubdocumentStream.Subdocument => subdocument;

	public HeaderType HeaderKind => headerType;

	HeaderType ISubdocumentStream.HeaderKind => HeaderKind;

	public int Index => index;

	public PositionTable Table => table;

	internal bool IsNewPart => isNewPart;

	/// <summary>
	/// Buffers are assigned before Begin because Begin calls Restart, which reads the first chunk.
	/// Overrides reached from Restart run before a derived constructor's body.
	/// </summary>
	public SubdocumentStream(SubdocumentContext A_0)
		: base(A_0.storage)
	{
		context = A_0;
		textBuffer = A_0.GetTextBuffer();
		chunkBuffer = A_0.GetChunkBuffer();
		context.SyncStream();
		Begin();
	}

	public override ChunkFormatting GetProperties()
	{
		int position = ResolvePosition(Table.GetStart(), 1);
		return wordReader.GetFormatting().GetParagraphTable().GetProperties(subdocument, position);
	}

	/// <summary>
	/// The reader is taken from the context first because RewindToStart overrides may use it. The
	/// stream is then rewound to part 0 and the first chunk is read.
	/// </summary>
	public virtual void Restart()
	{
		wordReader = context.wordReader;
		RewindToStart();
		ReadChunk();
		UpdateChunkType();
	}

	public virtual void SeekToIndex(int A_0)
	{
		index = A_0;
		PositionStream();
	}

	void ISubdocumentStream.SeekToIndex(int A_0)
	{
		SeekToIndex(A_0);
	}

	protected virtual void RewindToStart()
	{
		SeekToIndex(0);
	}

	/// <summary>
	/// Clamps the base limit to the table's end so a chunk never runs past this subdocument.
	/// </summary>
	protected override long GetChunkLimit(long A_0)
	{
		long limit = base.GetChunkLimit(A_0);
		return Math.Min(limit, Table.GetEnd());
	}

	protected override void Begin()
	{
		Restart();
	}

	protected virtual void PositionStream()
	{
		storage.GetStream().Position = Table.GetPosition(index);
	}

	/// <summary>
	/// IsNewPart is cleared on every advance, so it is true only for the chunk read right after a
	/// boundary. Header-footer streams step HeaderKind instead of Index. For example, at index 2 a
	/// boundary at A_0 gives index 3 with IsNewPart true.
	/// </summary>
	protected override void Advance(long A_0)
	{
		isNewPart = false;
		base.Advance(A_0);
		if (subdocument == WordSubdocument.HeaderFooter)
		{
			if ((Table as HeaderTable).IsHeaderBoundary(A_0, headerType))
			{
				headerType = (HeaderType)((int)headerType + 1);
			}
		}
		else if (Table.IsBoundary(A_0))
		{
			index++;
			isNewPart = true;
		}
		ReadChunk();
		UpdateChunkType();
	}

	/// <summary>
	/// The context is synced before the base closes the iterator.
	/// </summary>
	public override void Close()
	{
		context.SyncStream();
		base.Close();
	}
}
[CLSCompliant(false)]
internal class FootnoteStream : SubdocumentStream
{
	protected int savedPosition = -1;

	public FootnoteStream(SubdocumentContext A_0)
		: base(A_0)
	{
		SelectFootnoteSubdocument();
	}

	/// <summary>
	/// Returns true only when the current chunk ends on a footnote reference and the stream has
	/// moved since the last such check. The position is recorded each time, so a second call at the
	/// same place returns false. Since savedPosition starts at -1, the first call at a chunk end
	/// returns true.
	/// </summary>
	public bool AdvanceChunk()
	{
		bool result = false;
		if (IsAtChunkEnd())
		{
			result = storage.GetStream().Position != savedPosition;
			savedPosition = (int)storage.GetStream().Position;
		}
		return result;
	}

	protected override void RewindToStart()
	{
		CreateChunkReader();
		base.RewindToStart();
	}

	/// <summary>
	/// Looks at the position just past the current chunk's text. Position 0 is excluded even if the
	/// reference table contains it.
	/// </summary>
	protected virtual bool IsAtChunkEnd()
	{
		int position = ResolvePosition(Table.GetCurrent(), chunkText.Length);
		if (wordReader.GetFootnotes().GetReferences().GetTable()
			.Contains(position))
		{
			return position != 0;
		}
		return false;
	}

	protected virtual void SelectFootnoteSubdocument()
	{
		subdocument = WordSubdocument.Footnote;
	}

	/// <summary>
	/// The table is rebuilt before the base rewind so that PositionStream seeks with the new table.
	/// </summary>
	protected virtual void CreateChunkReader()
	{
		table = new FootnoteTable(wordReader.GetFootnotes());
	}

	/// <summary>
	/// True when the reference count equals index + 1. With 3 references and index 2, NextChunkType
	/// reports DocumentEnd.
	/// </summary>
	protected virtual bool IsNextPart()
	{
		if (wordReader.GetFootnotes().GetReferences().GetTable()
			.GetCount() != index + 1)
		{
			return false;
		}
		return true;
	}

	public override WordChunkType NextChunkType()
	{
		if (IsNextPart())
		{
			return WordChunkType.DocumentEnd;
		}
		return base.NextChunkType();
	}
}
