/*
 * Copies path canvases while moving each point through a subclass's MapPoint, giving one mapped
 * path per visited path. Map stores the guide subpaths, a new curve sampler and the area, then
 * calls Initialize so a subclass can read them before the visit begins. Paths keep their fill and
 * stroke, and subpaths keep their closed flag. Polylines are mapped point by point and Bezier
 * segments by their four defining points.
 */
using System.Collections;
using System.Drawing;
using System.Linq;

internal abstract class PointMapperBase : DrawingVisitor
{
	#region Fields

	private DrawingSubpath currentSubpath;
	private DrawingPath currentPath;
	private ArrayList results;
	/// <summary>
	/// Guide subpaths passed to Map, which subclasses read in MapPoint.
	/// </summary>
	protected DrawingSubpath[] segments;
	protected CurveSampler curveSampler;
	/// <summary>
	/// The area mapped from; Map assigns it before Initialize runs.
	/// </summary>
	protected RectangleF bounds = RectangleF.Empty;

	#endregion Fields

	#region Constructors

	protected PointMapperBase() { }

	#endregion Constructors

	#region Methods

	protected abstract void Initialize();
	protected abstract PointF MapPoint(PointF point);

	internal DrawingPath[] Map(PathCanvas canvas, RectangleF area, DrawingSubpath[] guides)
	{
		results = new ArrayList();
		segments = guides;
		curveSampler = new CurveSampler();
		bounds = area;

		Initialize();

		canvas.Accept(this);

		return (DrawingPath[])results.ToArray(typeof(DrawingPath));
	}

	public override void VisitPath(DrawingPath path)
	{
		// The copy becomes current so the following subpath visits attach to it, and VisitPathEnd
		// then collects it.
		currentPath = new DrawingPath(path.Fill());
		currentPath.SetStroke(path.Stroke());

		base.OnPathStarted(path);
	}

	/// <summary>
	/// Creates a subpath with the same parameters as given, and adds it to the collection of subpath
	/// </summary>
	public override void VisitSubpath(DrawingSubpath subpath)
	{
		currentSubpath = new DrawingSubpath();
		currentSubpath.SetClosed(subpath.IsClosed());
		currentPath.Add(currentSubpath);

		base.OnVisited(subpath);
	}

	public override void VisitPathEnd(DrawingPath path)
	{
		results.Add(currentPath);
	}

	public override void VisitPolyline(PolylineSegment polyline)
	{
		PolylineSegment mapped = new PolylineSegment();
		for (int i = 0; i < polyline.Points().Count; i++)
			mapped.Points().Add(MapPoint((PointF)polyline.Points()[i]));

		currentSubpath.Add(mapped);

		base.OnVisited(polyline);
	}

	public override void VisitBezier(BezierSegment bezier)
	{
		// Only the end and control points are mapped, so the new segment is the Bezier of the
		// mapped points rather than a point-by-point image of the original curve.
		BezierSegment mapped = new BezierSegment(MapPoint(bezier.Curve().StartPoint()),
			MapPoint(bezier.Curve().FirstControlPoint()),
			MapPoint(bezier.Curve().SecondControlPoint()),
			MapPoint(bezier.Curve().EndPoint()));

		currentSubpath.Add(mapped);

		base.OnBezierVisited(bezier);
	}

	#endregion Methods
}
