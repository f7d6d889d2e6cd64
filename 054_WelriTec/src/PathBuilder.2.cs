/// <summary>
/// Builds a stroke workspace path scaled to the host and tracks the state of one figure at a time
/// while its pieces are walked. The constructor sets up the workspace stroke from a source path.
/// Reset starts a new figure and checks the region's outline, which first may insert bridging point
/// paths into the region so that consecutive pieces meet. SetSegments and Initialize record
/// point-path and curve pieces, and whichever runs first after Reset fixes the start piece and the
/// closed flag. BuildForward and BuildReversed then copy curve segments into the frame arrays that
/// Initialize stored.
/// </summary>
internal class PathBuilder
{
	/// <summary>
	/// Points closer than this count as the same, so no join point or bridge is added between them.
	/// </summary>
	private const float Tolerance = 0.1f;

	private readonly PathHost host;

	private readonly GraphicsPath2 workspace;

	private ClipRegion currentFigure;

	private ShapeElement lastSegment;

	/// <summary>
	/// Holds a PointPath when set by SetSegments or the last BezierSegment when set by Initialize,
	/// hence object.
	/// </summary>
	private object pendingOwner;

	private bool started;

	private bool pendingEnd;

	/// <summary>
	/// True when the first piece recorded after Reset came through SetSegments, false when it came
	/// through Initialize.
	/// </summary>
	private bool closed;

	private PointPath startSegment;

	private BezierSegment[] startPoints;

	private BezierSegment[] points;

	private AnimationFrame[] startFrames;

	private AnimationFrame[] endFrames;

	private bool flipped;

	private bool valid;

	private int stage;

	internal PathBuilder(GraphicsPath2 source, PathHost host)
	{
		this.host = host;
		workspace = new GraphicsPath2();
		Workspace().SetCompareOp(source.GetStroke().GetCompareOp());
		Workspace().GetStroke().SetCompareOp(CompareOp.LessOrEqual);
		StrokeStyle stroke = Workspace().GetStroke();
		float width;
		// Width is the host scale but never below 1; for example, scale 0.5 gives 1 and scale 3
		// gives 3.
		if (Host().GetScale() <= 1f)
		{
			width = 1f;
		}
		else
		{
			width = Host().GetScale();
		}
		stroke.SetWidth(width);
		// Only a non-zero dash style gets a pattern rescaled from the source width to the new
		// width.
		if ((int)Workspace().GetStroke().GetDashStyle() != 0)
		{
			Workspace().GetStroke().SetDashPattern(ScaleDashes(source.GetStroke().GetDashPattern(), source.GetStroke().GetWidth(), Workspace().GetStroke().GetWidth()));
		}
	}

	internal void Reset(ClipRegion region)
	{
		// Each call appends another figure to the workspace rather than replacing the previous
		// one.
		currentFigure = new ClipRegion();
		CurrentFigure().SetClosed(region.IsClosed());
		SetFlipped(region.IsClosed());
		((IContentGroup)Workspace()).Add((ShapeElement)CurrentFigure());
		lastSegment = null;
		pendingOwner = null;
		startSegment = null;
		// Clearing started lets the next SetSegments or Initialize call claim the start piece
		// again.
		started = false;
		SetStage(0);
		// CollectPoints can insert bridge paths into region and add join points to its paths, so
		// the region changes before the outline is validated.
		System.Collections.ArrayList outline = CollectPoints(region);
		valid = GeometryHelper2.IsValidOutline(outline);
	}

	internal void BuildForward(BezierSegment[] segments)
	{
		// Stays Empty when segments is empty, so every frame then collapses to a curve at the
		// origin.
		System.Drawing.PointF last = System.Drawing.PointF.Empty;
		// startFrames comes from Initialize, which must run first. Frames past the end of segments
		// repeat the last end point; with 2 segments and 4 frames, frames 2 and 3 collapse onto
		// segment 1's end.
		for (int i = 0; i < startFrames.Length; i++)
		{
			if (segments.Length > i)
			{
				startFrames[i].SetPoints(new CurvePoints(segments[i].GetFirstControl(), segments[i].GetSecondControl(), segments[i].GetEnd()));
				last = segments[i].GetEnd();
			}
			else
			{
				startFrames[i].SetPoints(new CurvePoints(last, last, last));
			}
		}
		if (Stage() == 2 && !IsClosed())
		{
			points = segments;
		}
	}

	internal void BuildReversed(BezierSegment[] segments)
	{
		System.Drawing.PointF last = System.Drawing.PointF.Empty;
		// Filled back to front: with 3 frames, segment 0 goes to frame 2 and segment 2 to frame 0.
		for (int i = 0; i < endFrames.Length; i++)
		{
			if (segments.Length > i)
			{
				endFrames[endFrames.Length - 1 - i].SetPoints(new CurvePoints(segments[i].GetFirstControl(), segments[i].GetSecondControl(), segments[i].GetEnd()));
				last = segments[i].GetEnd();
			}
			else
			{
				endFrames[endFrames.Length - 1 - i].SetPoints(new CurvePoints(last, last, last));
			}
		}
	}

	internal void SetSegments(PointPath start, PointPath last)
	{
		lastSegment = last;
		pendingOwner = start;
		pendingEnd = true;
		// Later calls only update the last piece and pending owner; the start piece is kept.
		if (started)
		{
			return;
		}
		started = true;
		startSegment = start;
		closed = true;
	}

	internal void Initialize(BezierSegment[] segments, AnimationFrame[] frames, AnimationFrame last)
	{
		// Needs a non-empty array, since its final segment becomes the pending owner.
		pendingOwner = segments[segments.Length - 1];
		startPoints = segments;
		startFrames = frames;
		// Only the first call after Reset sets points and endFrames, so those keep the first
		// piece's arrays while startPoints and startFrames follow the latest call.
		if (!started)
		{
			started = true;
			closed = false;
			points = segments;
			endFrames = frames;
		}
		lastSegment = last;
		pendingEnd = false;
	}

	private static System.Collections.ArrayList CollectPoints(ClipRegion region)
	{
		System.Collections.ArrayList outline = new System.Collections.ArrayList();
		// joined is true when the previous item was a PointPath; previous never refers to an
		// inserted bridge.
		bool joined = false;
		ShapeElement previous = null;
		int index = 0;
		while (index < ((IContentGroup)region).Count())
		{
			ShapeElement item = ((IContentGroup)region).GetItem(index);
			if (item is PointPath)
			{
				AppendPath((PointPath)item, region, index, outline, previous, joined);
				joined = true;
			}
			else if (item is AnimationFrame)
			{
				// True means a bridge was inserted at index, pushing this frame to index + 1, so
				// this extra step plus the one below lands on the next original item.
				if (AppendFrame((AnimationFrame)item, region, index, outline, previous, joined))
				{
					index++;
				}
				joined = false;
			}
			previous = item;
			index++;
		}
		return outline;
	}

	private static bool AppendFrame(AnimationFrame frame, ClipRegion region, int index, System.Collections.ArrayList outline, ShapeElement previous, bool joined)
	{
		bool result = false;
		outline.Add(frame.GetPoints().GetFirst());
		outline.Add(frame.GetPoints().GetLast());
		// The first item joins to the region's last item, closing the loop, only when the region
		// is closed and has more than one item.
		if (previous == null)
		{
			if (((IContentGroup)region).Count() == 1)
			{
				return result;
			}
			if (!region.IsClosed())
			{
				return result;
			}
			ShapeElement lastItem = ((IContentGroup)region).GetItem(((IContentGroup)region).Count() - 1);
			if (Connect((ShapeElement)frame, lastItem, false, lastItem is PointPath, region, index))
			{
				result = true;
			}
		}
		else if (Connect((ShapeElement)frame, previous, false, joined, region, index))
		{
			result = true;
		}
		return result;
	}

	private static void AppendPath(PointPath path, ClipRegion region, int index, System.Collections.ArrayList outline, ShapeElement previous, bool joined)
	{
		outline.AddRange(path.Points());
		if (previous != null)
		{
			Connect((ShapeElement)path, previous, true, joined, region, index);
			return;
		}
		// Same wraparound rule as AppendFrame, but joining a path never inserts a bridge.
		if (((IContentGroup)region).Count() == 1)
		{
			return;
		}
		if (!region.IsClosed())
		{
			return;
		}
		ShapeElement lastItem = ((IContentGroup)region).GetItem(((IContentGroup)region).Count() - 1);
		Connect((ShapeElement)path, lastItem, true, lastItem is PointPath, region, index);
	}

	private static bool Connect(ShapeElement current, ShapeElement other, bool fromPath, bool otherIsPath, ClipRegion region, int index)
	{
		// Path pieces are extended in place and report false; a frame may need a separate bridge
		// path, reported as true.
		if (fromPath)
		{
			JoinPath(current, other, otherIsPath);
			return false;
		}
		return JoinFrame(current, other, otherIsPath, region, index);
	}

	private static bool JoinFrame(ShapeElement current, ShapeElement other, bool otherIsPath, ClipRegion region, int index)
	{
		AnimationFrame frame = (AnimationFrame)current;
		// After a path, that path gains the frame's first point at its end instead of getting a
		// bridge.
		if (otherIsPath)
		{
			AppendPoint(other, frame.GetPoints().GetFirst());
			return false;
		}
		AnimationFrame previousFrame = (AnimationFrame)other;
		CurvePoints previousPoints = previousFrame.GetPoints();
		// Ends within Tolerance need nothing; otherwise a two-point path from the previous end to
		// this start is inserted ahead of the current frame, at the front when wrapping around.
		if (GeometryHelper2.AreClose(previousPoints.GetLast(), frame.GetPoints().GetFirst(), Tolerance))
		{
			return false;
		}
		System.Drawing.PointF[] bridge = new System.Drawing.PointF[2];
		bridge[0] = previousFrame.GetPoints().GetLast();
		bridge[1] = frame.GetPoints().GetFirst();
		PointPath path = new PointPath(bridge);
		((IContentGroup)region).Insert(index, (ShapeElement)path);
		return true;
	}

	private static void JoinPath(ShapeElement current, ShapeElement other, bool otherIsPath)
	{
		PointPath path = (PointPath)current;
		// Path after path: the earlier path is extended to this path's first point.
		if (otherIsPath)
		{
			AppendPoint(other, (System.Drawing.PointF)path.Points()[0]);
			return;
		}
		AnimationFrame frame = (AnimationFrame)other;
		CurvePoints framePoints = frame.GetPoints();
		if (GeometryHelper2.AreClose(framePoints.GetLast(), (System.Drawing.PointF)path.Points()[0], Tolerance))
		{
			return;
		}
		// Path after frame: this path is prefixed with the frame's last point so it starts where
		// the frame ended.
		path.Points().Insert(0, frame.GetPoints().GetLast());
	}

	private static void AppendPoint(ShapeElement target, System.Drawing.PointF point)
	{
		PointPath path = (PointPath)target;
		// Needs at least one point in the target path; a point within Tolerance of its end is
		// dropped.
		if (GeometryHelper2.AreClose((System.Drawing.PointF)path.Points()[path.Points().Count - 1], point, Tolerance))
		{
			return;
		}
		path.Points().Add(point);
	}

	private static float[] ScaleDashes(float[] pattern, float sourceWidth, float targetWidth)
	{
		float[] array = new float[pattern.Length];
		for (int i = 0; i < pattern.Length; i++)
		{
			// Multiplies by sourceWidth / targetWidth; a dash of 4 at source width 2 and target
			// width 4 becomes 2.
			array[i] = pattern[i] * sourceWidth / targetWidth;
		}
		return array;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ClipRegion CurrentFigure()
	{
		return currentFigure;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PathHost Host()
	{
		return host;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal GraphicsPath2 Workspace()
	{
		return workspace;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeElement LastSegment()
	{
		return lastSegment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal object PendingOwner()
	{
		return pendingOwner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPendingOwner(object owner)
	{
		pendingOwner = owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasPendingEnd()
	{
		return pendingEnd;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsClosed()
	{
		return closed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PointPath StartSegment()
	{
		return startSegment;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BezierSegment[] StartPoints()
	{
		return startPoints;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BezierSegment[] Points()
	{
		return points;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsFlipped()
	{
		return flipped;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFlipped(bool value)
	{
		flipped = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsValid()
	{
		return valid;
	}

	/// <summary>
	/// BuildForward reads this, replacing points only at stage 2 on an open figure.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int Stage()
	{
		return stage;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetStage(int value)
	{
		stage = value;
	}
}
