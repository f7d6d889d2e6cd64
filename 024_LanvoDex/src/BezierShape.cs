/*
 * Holds the points of a curve together with a TextBuffer of named variables, and reshapes those
 * points from the settings: scale factors set through MoveTo, a pass in ComputeEndPoint that adds
 * offsets and the angle value to one coordinate, and a plain shift in the Origin setter. Reading
 * Anchor or Count runs UpdateAnchor, which may call ComputeEndPoint and then ApplyScale. The
 * isUpdated flag and LengthCache keep those results until MoveTo changes a setting and clears
 * them. Most public members read Curve and return empty values while it is null, and the explicit
 * IPathGeometry2 members forward to the public ones.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.Actions;

internal class BezierShape : IPathGeometry2
{
	#region Member variables	

	public const float Tolerance = 1e-05f;

	/// <summary>
	/// Result of the Count property, built on first read and reset to null by MoveTo so the next
	/// read rebuilds it.
	/// </summary>
	internal float[] LengthCache;
	internal PathWrapper Outline;
	/// <summary>
	/// Both tables are keyed by consecutive integers taken from Count at insertion time, so the key
	/// is the insertion order.
	/// </summary>
	internal static Hashtable ActionTable;
	internal static Hashtable AltActionTable;
	internal int[] Indices;  // index into PathPoints array
	internal PointF anchor, origin;
	private bool isDirty, isUpdated, isCached;

	internal TextBuffer Action;

	private static readonly TextBuffer MoveAction;
	private static readonly TextBuffer ScaleAction;
	private static readonly TextBuffer TranslateAction;
	private static readonly TextBuffer SelectAction;
	public static readonly TextBuffer Rotate;
	public static readonly TextBuffer Flip;
	public static readonly TextBuffer Reset;
	public static readonly TextBuffer Mirror;
	private static readonly TextBuffer CopyAction;
	private static readonly TextBuffer PasteAction;
	private static readonly TextBuffer CutAction;
	public static readonly TextBuffer Print;
	public static readonly TextBuffer Save;
	public static readonly TextBuffer Undo;
	public static readonly TextBuffer Redo;
	private static readonly TextBuffer DeleteAction;
	private static readonly TextBuffer InteractiveMarker;

	/// <summary>
	/// Scale factors applied by ApplyScale; MoveTo forces one of them to 1 depending on
	/// IsInteractive.
	/// </summary>
	internal float ScaleX = 1.0f, ScaleY = 1.0f;

	internal GlyphSource Curve = new GlyphSource(null, new sprᩙ[0], new sprᭀ());
	internal bool IsInteractive = true, IsClosed2 = true;

	internal PointF Location = new PointF();
	#endregion

	#region Constructors and destructors

	static BezierShape()
	{
		ActionTable = new Hashtable();
		AltActionTable = new Hashtable();
		MoveAction = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		ScaleAction = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		TranslateAction = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		SelectAction = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		Rotate = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		Flip = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		Reset = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		Mirror = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		CopyAction = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		PasteAction = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		CutAction = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		Print = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		Save = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		Undo = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		Redo = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		DeleteAction = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		InteractiveMarker = new TextBuffer(PdfNamedAction.DecodeString("", 3));
		// ActionTable ends with keys 0 to 5 (Select, Copy, Paste, Move, Scale, Translate) and
		// AltActionTable with keys 0 and 1 (Print, Redo), because each Add uses the table's
		// current Count as its key.
		ActionTable.Add(ActionTable.Count, SelectAction);
		ActionTable.Add(ActionTable.Count, CopyAction);
		ActionTable.Add(ActionTable.Count, PasteAction);
		AltActionTable.Add(AltActionTable.Count, Print);
		AltActionTable.Add(AltActionTable.Count, Redo);
		ActionTable.Add(ActionTable.Count, MoveAction);
		ActionTable.Add(ActionTable.Count, ScaleAction);
		ActionTable.Add(ActionTable.Count, TranslateAction);
	}

	public BezierShape( TextBuffer tokens, int[] types,
			PointF currentPoint, sprᭀ coordSys)
	{
		this.Action = tokens;
		origin = currentPoint;
		Indices = types;
		// Curve is cleared here, replacing the field initializer, so members that test Curve for
		// null return their empty defaults until Curve is assigned elsewhere.
		Curve = null;
		if (Action != null)
		{
			// Every group of GetVariable lookups in this class is preceded by FirstVariableChar().
			Action.FirstVariableChar();
			// The (object) cast makes this a reference comparison, so IsInteractive is true only
			// when the stored value is the InteractiveMarker instance itself.
			IsInteractive = (Action.GetVariable(PdfNamedAction.DecodeString("?", 18)) == (object)InteractiveMarker);
			// In both branches Outline ends up non-null, which Position relies on.
			Outline = Action.GetVariable(PdfNamedAction.DecodeString("E@0", 18)) == null ?
				new PathWrapper(new GraphicsPath()) : (PathWrapper)Action.GetVariable(PdfNamedAction.DecodeString("E@0", 18));
		}
		else
		{			
			Outline = new PathWrapper(new GraphicsPath());
		}
	}

	#endregion

	#region Instance methods

	public virtual GlyphSource Model
	{
		get { return Curve; }
	}

	GlyphSource IPathGeometry2.Markers()
	{
		return this.Model;
	}

	public virtual PointF Origin
	{
		get { return origin; }
		set
		{
			// Setting the same origin again returns early and leaves isCached unchanged.
			if (value.X == origin.X && value.Y == origin.Y)
				return;
			// Points are shifted only once the curve has been updated; each point gets the same
			// delta, so moving the origin from (0,0) to (3,-2) adds 3 to every X and -2 to every
			// Y.
			if (isDirty || isUpdated)
			{
				float dx = (float)(value.X - origin.X), 
					dy = (float)(value.Y - origin.Y);
				int n = Curve.ᜅ();
				float[] pc = Curve.ᜀ(0, n+1, (float[])null);
				PointF po = new PointF();
				for(int i = 0; i <= n; ++i) {
					po.X = pc[2 * i] + dx;
					po.Y = pc[2 * i + 1] + dy;
					Curve.ᜀ(i, po);
				}
			}
			origin = value;
			isCached = false;
		}
	}

	PointF IPathGeometry2.CenterPoint()
	{
		return this.Origin;
	}

	/// <summary>
	/// Must not change current point
	/// </summary>
	public virtual void MoveTo(float sx, float sy, bool relative)
	{
		// Only one axis can be scaled: with IsInteractive the X factor is forced to 1, otherwise
		// the Y factor is.
		if (IsInteractive)
			sx = 1f;
		else
			sy = 1f;
		// Any change clears isUpdated and LengthCache, so the next read of Anchor or Count
		// reapplies the scale through UpdateAnchor.
		if(sx != ScaleX || sy != ScaleY || relative != IsClosed2)
		{	// something to change
			isUpdated = false;
			LengthCache = null;		// must recreate positions
			isCached = false;
			this.ScaleX = sx;
			this.ScaleY = sy;
			this.IsClosed2 = relative;
		}
	}

	public virtual TextRun GetOutline(int index)
	{
		if(Curve != null) 
			return Curve.ᜆ(index);
		return new TextRun();
	}

	TextRun IPathGeometry2.GetSegment(int index)
	{
		return this.GetOutline(index);
	}

	public virtual sprᰰ ShapeState
	{
		get { return new sprᰰ(); }
	}

	public virtual int EndPoint
	{
		get { return (Curve != null) ? Curve.ᜅ() : 0; }
	}

	int IPathGeometry2.Count()
	{
		return this.EndPoint;
	}

	public virtual int Compare(int first, int second)
	{
		// The lookup methods call this with the same segment index twice and use the result as the
		// number of Indices entries that belong to that segment.
		return (Curve != null) ? Curve.ᜀ(first, second) : 0;
	}

	#region helper methods
	internal bool Markers
	{
		get
		{
			Action.FirstVariableChar();
			int flag = 0;
			if (Action.GetVariable(PdfNamedAction.DecodeString("M", 7)) != null)
				flag = (int)Action.GetVariable(PdfNamedAction.DecodeString("M", 7));
			// True only when bit 0 of the stored integer is clear: a flag of 2 gives true, a flag
			// of 3 gives false, and a missing variable counts as 0.
			return 0 == (flag & 1);
		}
	}
	#endregion

	#region communication with outside

	/// <summary>
	/// Current point
	/// </summary>
	public virtual PointF Anchor
	{
		get
		{
			UpdateAnchor();
			return anchor;
		}
	}

	PointF IPathGeometry2.ᜀ()
	{
		return this.Anchor;
	}

	public virtual GraphicsPath Path
	{
		get { return (Curve != null) ? Curve.ᜃ() : new GraphicsPath(); }
	}

	GraphicsPath IPathGeometry2.ᜄ()
	{
		return this.Path;
	}

	public virtual float[] Count
	{
		get
		{
			// The cache is returned as is until MoveTo clears it; an empty array is cached when
			// Curve is null.
			if (LengthCache != null)
				return LengthCache;
			if (!isUpdated)
				UpdateAnchor();
			LengthCache = new float[0];
			if (Curve == null)
				return LengthCache;
			int n = Curve.ᜅ();
			float[] pc = Curve.ᜀ(0, n + 1, (float[])null);
			LengthCache = new float[n + 1];
			// The points are read as interleaved X,Y pairs; offset 1 selects Y when IsInteractive
			// and 0 selects X, matching the axis the other passes move.
			int offset = IsInteractive ? 1 : 0;
			float first = pc[offset];
			// Each entry is that coordinate minus the first point's: Y values 10, 14, 20 give [0,
			// 4, 10].
			for (int j = 0; j < n + 1; ++j)
				LengthCache[j] = pc[2 * j + offset] - first;
			return LengthCache;
		}
	}

	float[] IPathGeometry2.ᜁ()
	{
		return this.Count;
	}

	public virtual GraphicsPath CountSegments(int index)
	{
		GraphicsPath gp = new GraphicsPath();
		return gp;
	}

	GraphicsPath IPathGeometry2.GetOutline(int index)
	{
		return this.CountSegments(index);
	}

	public virtual RectangleF Bounds
	{
		get
		{
			if (Curve != null)
				return Curve.ᜀ(Action);
			return new RectangleF();
		}
	}

	RectangleF IPathGeometry2.ᜂ()
	{
		return this.Bounds;
	}

	public virtual float GetAngle(int index)
	{
		// The index is ignored; the result is always one of 0, 90, 180 or 270.
		return NormalizeRotation;
	}

	float IPathGeometry2.GetLength(int index)
	{
		return this.GetAngle(index);
	}

	/// <summary>
	/// Returns a graphic path for the pieces whose point indexes
	/// lie between the given start and end indexes.
	/// </summary>
	public virtual GraphicsPath GetRange(int startIndex, int endIdx)
	{
        // Swapping lets callers pass the two bounds in either order.
        if (endIdx < startIndex)
        {
            int iTemp = endIdx;                
            endIdx = startIndex;
            startIndex = iTemp;
        }

		GraphicsPath gp = null;
		int n = EndPoint;
		int ii = 0;
		for (int i = 0; i < n; ++i)
		{
			int idx = Indices[ii];
			if (idx >= startIndex && idx <= endIdx && Curve.ᜁ(i))
			{
				GraphicsPath piece = Curve.ᜃ(i);
				if (piece != null && gp == null)
				{
					gp = new GraphicsPath();
				}
			}
			// ii advances by the number of Indices entries in segment i and is clamped to the last
			// entry so the next read stays in range.
			ii += Compare(i, i);
			if (ii >= Indices.Length)
				ii = Indices.Length - 1;
		}
		return gp;
	}

	public static bool AlmostEquals( float first, float second)
	{
		// The margin equals Tolerance, and both comparisons are strict, so values exactly 1e-05
		// apart are not equal.
		return ( first  + .00001f > second && first - .00001f < second);
	}

	#endregion

	internal virtual int NormalizeRotation
	{
		get
		{
			int angle = 0;
			Action.FirstVariableChar();
			float rotation = 0f;
			// The "O" variable is used only when IsInteractive; otherwise, or when it is missing,
			// the "L" variable is read.
			if (Action.GetVariable(PdfNamedAction.DecodeString("O", 1)) != null && IsInteractive)
				rotation = (int)Action.GetVariable(PdfNamedAction.DecodeString("O", 1));
			else if (Action.GetVariable(PdfNamedAction.DecodeString("L", 1)) != null)
				rotation = (int)Action.GetVariable(PdfNamedAction.DecodeString("L", 1));
			if (rotation != 0f)
				angle = (int)rotation;
			// Wraps the angle into 0..359, so -100 becomes 260.
			while (angle < 0)
				angle += 360;
			while (angle >= 360)
				angle -= 360;
			// Snaps to the nearest quarter turn, with boundaries belonging to the lower quarter:
			// 45 gives 0, 46 gives 90, 260 gives 270.
			if (angle <= 45 || angle > 315)
				return 0;
			if (angle <= 135)
				return 90;
			if (angle <= 225)
				return 180;
			return 270;
		}
	}

	/// <summary>
	/// This method defines whether there is point on given position.
	/// </summary>
	public virtual bool IsClosed(int idx)
	{
		// Linear search: true if idx appears anywhere in Indices, whatever segment holds it.
		int i = 0;
		while (i < Indices.Length)
		{
			if (idx == Indices[i])
				return true;
			++i;
		}
		return false;
	}

	/// <summary>
	/// Combines the pieces pairwise until one is left and adds it to the target path.
	/// </summary>
	public static void MergePaths( GraphicsPath target, GraphicsPath[] pieces, int count)
	{
		// Each pass joins neighbours into the lower slot and halves count; with five pieces the
		// first pass leaves p0+p1 and p2+p3+p4, the odd last piece going into the previous result,
		// and the second pass joins those two.
		while (count > 1)
		{
			int s = 0, d = 1;
			while( d < count)
			{
				pieces[d - 1].AddPath( pieces[d], false);
				// replace the earlier existing piece with the new combined piece
				pieces[s++] = pieces[d - 1];
				// The source pieces passed in are modified, and the array is left with null
				// entries.
				pieces[d] = null; // release memory of source path
				d += 2;
			}
			if ((count & 1) == 1)
				pieces[s - 1].AddPath(pieces[count - 1], false);
			count /= 2;
		}
		// With count 0 nothing is added to the target.
		if (count == 1)
			target.AddPath( pieces[0], false);
	}

	internal virtual void UpdateAnchor()
	{
		// Runs at most once until MoveTo clears isUpdated, which the Anchor getter relies on to
		// avoid reapplying the scale.
		if (isUpdated)
			return;
		Action.FirstVariableChar();
		bool changed = false;
		if (Action.GetVariable(PdfNamedAction.DecodeString("M", 12)) != null)
			changed = (bool)Action.GetVariable(PdfNamedAction.DecodeString("M", 12));
		// The three float variables are passed to ComputeEndPoint only when the boolean variable
		// is set; otherwise anchor keeps its value.
		if (changed)
		{
			anchor = this.ComputeEndPoint((float)Action.GetVariable(PdfNamedAction.DecodeString("8", 12)),
				(float)Action.GetVariable(PdfNamedAction.DecodeString("S", 12)), 
				(float)Action.GetVariable(PdfNamedAction.DecodeString("3", 12)));
            isDirty = false;
		}
		// The piece matrices are scaled too only when IsClosed2 is false.
		this.ApplyScale(!IsClosed2);
		isUpdated = true;
		isCached = false;
	}

	/// <summary>
	/// Shifts the points of the curve by the given offsets and rotation
	/// and returns the new end point.
	/// dx - offset in x
	/// dy - offset in y
	/// angle - rotation
	/// </summary>
	internal virtual PointF ComputeEndPoint( float dx, float dy, float angle)
	{		
		// Zero arguments are treated as absent, so a call with all three at 0 changes no point.
		bool noOffsetX = true, hasAngle = false, hasOffsetY = false;
		float offsetX = 0, offsetY = 0;
		if (dx != 0f)
		{
			offsetX = dx;
			noOffsetX = false;
		}
		if (dy != 0f)
		{
			offsetY = dy;
			hasOffsetY = true;
		}
		if (angle != 0f)
			hasAngle = true;
		if (Curve == null)
			return new PointF();

		int n = Curve.ᜅ();
		float stepX = 0, stepY = 0;
		PointF[] newPos = new PointF[n + 1];
		PointF prev = Curve.ᜄ(0);
		Curve.ᜂ(0);
		float x = prev.X, y = prev.Y;
		PointF last = Curve.ᜄ(n - 1);
		// shift is the anchor minus the span from point 0 to point n-1 before any change, so the
		// returned value equals the anchor plus however much that span changed.
		PointF shift = new PointF(anchor.X - (last.X - x), anchor.Y - (Curve.ᜄ(n - 1).Y - y));

		try
		{
			if (n > 1 && (hasOffsetY || !noOffsetX))
			{
				for (int p = 1; p <= n; ++p)
				{
					PointF next = Curve.ᜄ(p);
					if (p != n)
						Curve.ᜂ(p);
					stepX = next.X - prev.X;
					stepY = next.Y - prev.Y;
					// The sum of both offsets is added to one axis at every step, so it
					// accumulates: with IsInteractive, dx 1 and dy 2, point p moves up by 3p in Y.
					if (IsInteractive)
						stepY += offsetX + offsetY;
					else
						stepX += offsetX + offsetY;
					x += stepX;
					y += stepY;
					newPos[p] = new PointF(x, y);
					prev = next;
				}
				for (int p = 1; p <= n; ++p)
					Curve.ᜀ(p, newPos[p]);
			}

			if (IsInteractive)
				shift.Y = shift.Y + offsetX + offsetY;
			else
				shift.X = shift.X + offsetX + offsetY;

			prev = Curve.ᜄ(0);
			x = prev.X;
			y = prev.Y;
			if (n > 1 && hasAngle)
			{
				int w = 1;
				while (w < n)
				{
					PointF next = Curve.ᜄ(w);
					bool merged = false;
					int firstIdx = w, lastIdx = w;
					TextRun run = Curve.ᜆ(w);
					// Consecutive runs narrower than 0.01 or empty are grouped from firstIdx to
					// lastIdx, stopping at point n-1.
					while (run.Bounds().Width < 0.01 || run.IsEmpty())
					{
						merged = true;
						if (w == n - 1)
							break;
						w++;
						lastIdx++;
						next = Curve.ᜄ(w);
						run = Curve.ᜆ(w);
					}

					if (!merged)
					{
						x += next.X - prev.X;
						y += next.Y - prev.Y;
						newPos[w] = new PointF(x, y);
					}
					else
					{
						// spread tiny segments evenly
						int steps = lastIdx - firstIdx;
						// The distance from the point before the group to the last point in it is
						// split into steps+1 equal increments, one per grouped point, each also
						// gaining angle/(steps+1) on the active axis; a group of points 2 to 4
						// gets three increments of one third.
						stepX = (next.X - prev.X) / (steps + 1);
						stepY = (next.Y - prev.Y) / (steps + 1);
						if (IsInteractive)
							stepY += angle / (steps + 1);
						else
							stepX += angle / (steps + 1);
						for (int k = firstIdx; k <= lastIdx; ++k)
						{
							x += stepX;
							y += stepY;
							newPos[k] = new PointF(x, y);
						}
					}
					prev = next;
					w++;
				}
				// The last point keeps its original offset from the point before it.
				PointF tail = Curve.ᜄ(n);
				x += tail.X - prev.X;
				y += tail.Y - prev.Y;
				newPos[n] = new PointF(x, y);
				for (int k = 1; k <= n; ++k)
					Curve.ᜀ(k, newPos[k]);
			}
		}
		catch(Exception)
		{
			// the end point is computed from the curve as it stands
		}

		float endX = Curve.ᜄ(n - 1).X - Curve.ᜄ(0).X;
		float endY = Curve.ᜄ(n - 1).Y - Curve.ᜄ(0).Y;
		return new PointF(endX + shift.X, endY + shift.Y);
	}

	/// <summary>
	/// Scales the curve points relative to the first point.
	/// </summary>
	/// <param name="toRotate">
	/// When true, the transformation matrices of the pieces are scaled too.
	/// </param>
	internal virtual void ApplyScale(bool toRotate)
	{
		// With both factors at 1 nothing changes, including the anchor.
		if (ScaleX == 1f && ScaleY == 1f)
			return;
		Matrix whole = new Matrix();
		whole.Scale(ScaleX, ScaleY);
		if (Curve == null)
			return;
		int n = Curve.ᜅ();
		float[] pc = Curve.ᜀ(0, n+1, (float[])null);
		// Points are scaled about the first point: with first (2,2), point (4,6), ScaleX 2 and
		// ScaleY 0.5, the point moves to (6,4).
		float fx = pc[0], fy = pc[1];  // from
		PointF to = new PointF();
		for(int i = 0; i <= n; ++i)
		{
			// relative to first point
			float dx1 = pc[2*i] - fx, 
				dy1 = pc[2*i+1] - fy;
			// new position
			to.X = fx + dx1*ScaleX;
			to.Y =  fy + dy1*ScaleY;
			Curve.ᜀ(i, to);
			// The last point has no piece after it, so no matrix is touched for i equal to n.
			if (toRotate && i != n)
			{
				Matrix pieceMatrix = Curve.ᜀ(i);
				if (pieceMatrix == null)
				{
					// A piece without a matrix receives the shared scale matrix.
					Curve.ᜀ(i, whole);
				}
				else
				{
					pieceMatrix.Scale(ScaleX, ScaleY);
					Curve.ᜀ(i, pieceMatrix);
				}
			}
		}
		isDirty = false;
		// The anchor is scaled about the coordinate origin, not about the first point.
		anchor = new PointF(
			(float)(anchor.X * ScaleX), 
			(float)(anchor.Y * ScaleY));
	}

	#endregion

	#region properties
	/// <summary>
	/// Bounds of the curve, inflated by the size of the segment outline.
	/// </summary>
	public virtual RectangleF CenterPoint
	{
		get
		{
			if (Curve != null)
			{
				RectangleF dd1 = Curve.ᜁ();
				RectangleF dd = CountSegments(1).GetBounds();
				// Inflate grows every side, so the rectangle becomes twice the outline's width and
				// height larger.
				dd1.Inflate(dd.Width, dd.Height);
				return dd1;
			}
			
			return new RectangleF();
		}
	}

	RectangleF IPathGeometry2.ᜃ()
	{
		return this.CenterPoint;
	}
	
	public virtual PointF Position
	{
		get
		{
			// As the constructor always sets Outline, Anchor is reached only if Outline is later
			// set to null.
			if(Outline != null)
				return Location;
			return Anchor;
		}
	}

	PointF IPathGeometry2.EndPoint()
	{
		return this.Position;
	}

	/// <summary>
	/// Returns the segment that holds the given point index or -1, 
	/// if index is not to be found
	/// </summary>
	public virtual int GetSegment(int index)
	{
		int n = EndPoint;
		int k = 0;
		// Indices is consumed in segment order, Compare(segment, segment) entries per segment, so
		// the first segment whose entries contain the index is returned.
		for (int segment = 0; segment < n; ++segment)
		{
			int pieces = Compare(segment, segment);
			for (int e = 0; e < pieces; ++e)
			{
				if (Indices[k++] == index)
					return segment;
				// Running out of Indices ends the search with -1 even if segments remain.
				if (k >= Indices.Length)
					return -1;
			}
		}
		return -1;
	}

	int IPathGeometry2.CountSegments(int index)
	{
		return this.GetSegment(index);
	}

	/// <summary>
	/// Returns the last segment that holds the given point index or -1, 
	/// if index is not to be found
	/// </summary>
	public virtual int GetLength(int index)
	{
		// The same walk as GetSegment but from the last entry and the last segment backwards, so a
		// point index shared by two segments gives the later one.
		int k = Indices.Length - 1;
		for (int segment = EndPoint - 1; segment >= 0; --segment)
		{
			int pieces = Compare(segment, segment);
			for (int e = 0; e < pieces; ++e)
			{
				if (Indices[k--] == index)
					return segment;
				if (k < 0)
					return -1;
			}
		}
		return -1;
	}
	#endregion
}
