/*
 * Lays out a run of glyph points held in a PathShape geometry by shifting them, spreading them and
 * scaling them along one main axis, which is Y when IsDefault is true and X otherwise. Prepare is
 * the lazy entry point. When a boolean attribute of Source is set, it calls ComputeEndPoint to
 * spread the points and store the end point in Anchor4. It then calls ApplyTransform to scale the
 * points about the first point. m_prepared stops Prepare from running twice, and SetPoint clears
 * both m_prepared and the cached Offsets whenever the scale or flip changes. Indices is a flat
 * list read in glyph order, ResolveIndex(i, i) entries per glyph, by BuildPath, FindNextIndex and
 * IndexAt.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Glyph layout along a path.
/// </summary>
internal class PathShape2 : IPathGeometry
{
	#region Fields
	/// <summary>
	/// Tolerance used by AreNearlyEqual.
	/// </summary>
	public const float Epsilon = 1e-05f;

	/// <summary>
	/// Cache for Weights; null means it must be recomputed, and SetPoint resets it.
	/// </summary>
	internal float[] Offsets;
	internal PathMeasure Outline;

	/// <summary>
	/// Keyed by insertion order: each Add uses the table's current Count as the key, so keys run 0,
	/// 1, 2 and so on.
	/// </summary>
	internal static Hashtable ActionTable = new Hashtable();
	internal static Hashtable PairTable = new Hashtable();

	internal int[] Indices;

	/// <summary>
	/// End point found by ComputeEndPoint, then scaled by ApplyTransform; Origin returns it.
	/// </summary>
	internal PointF Anchor4;
	internal PointF Origin2;

	/// <summary>
	/// SetOrigin shifts the stored points only when this flag or m_prepared is set; Prepare and
	/// ApplyTransform clear it.
	/// </summary>
	private bool m_needsMove;
	private bool m_prepared;

	internal TextBuffer Source;

	private static readonly TextBuffer LineTo      = new TextBuffer("l");
	private static readonly TextBuffer CurveV      = new TextBuffer("v");
	private static readonly TextBuffer MoveTo      = new TextBuffer("m");
	private static readonly TextBuffer CurveTo     = new TextBuffer("c");
	public static readonly TextBuffer Print        = new TextBuffer("y");
	public static readonly TextBuffer Find         = new TextBuffer("h");
	public static readonly TextBuffer ZoomIn       = new TextBuffer("re");
	public static readonly TextBuffer ZoomOut      = new TextBuffer("n");
	private static readonly TextBuffer FillStroke  = new TextBuffer("B");
	private static readonly TextBuffer Stroke      = new TextBuffer("S");
	private static readonly TextBuffer CloseStroke = new TextBuffer("s");
	public static readonly TextBuffer Close        = new TextBuffer("f");
	public static readonly TextBuffer Quit         = new TextBuffer("S1");
	public static readonly TextBuffer GoBack       = new TextBuffer("f1");
	public static readonly TextBuffer GoForward    = new TextBuffer("B1");
	private static readonly TextBuffer Shading     = new TextBuffer("sh");
	/// <summary>
	/// Compared by reference in the constructor, so only this exact instance marks IsDefault.
	/// </summary>
	private static readonly TextBuffer DefaultValue = new TextBuffer("");

	/// <summary>
	/// A scale of 1 on both axes makes ApplyTransform a no-op.
	/// </summary>
	internal float ScaleX = 1f;
	internal float ScaleY = 1f;
	internal PathShape Geometry = new PathShape(null, new GlyphEntry[0], new RenderOptions2());
	internal bool IsDefault = true;
	/// <summary>
	/// Prepare passes the negation to ApplyTransform, so glyph transforms are scaled only when this
	/// is false.
	/// </summary>
	internal bool IsFlipped = true;
	internal PointF StartPoint = new PointF();
	#endregion

	#region Constructors
	/// <summary>
	/// Each table numbers its own entries, so interleaving the two does not matter: ActionTable
	/// gets CurveTo 0, FillStroke 1, Stroke 2, LineTo 3, CurveV 4 and MoveTo 5, and PairTable gets
	/// Close 0 and GoForward 1.
	/// </summary>
	static PathShape2()
	{
		ActionTable.Add ( ActionTable.Count, CurveTo );
		ActionTable.Add ( ActionTable.Count, FillStroke );
		ActionTable.Add ( ActionTable.Count, Stroke );
		PairTable.Add ( PairTable.Count, Close );
		PairTable.Add ( PairTable.Count, GoForward );
		ActionTable.Add ( ActionTable.Count, LineTo );
		ActionTable.Add ( ActionTable.Count, CurveV );
		ActionTable.Add ( ActionTable.Count, MoveTo );
	}

	public PathShape2 ( TextBuffer source, int [] indices, PointF origin, RenderOptions2 options )
	{
		Source   = source;
		Origin2  = origin;
		Indices  = indices;
		Geometry = null;
		if ( Source != null )
			Source.FirstChar ();
		// The cast to object forces reference equality, so a different buffer with the same text
		// does not count.
		IsDefault = source.GetAttribute ("") == (object) DefaultValue;
		// With no attribute, Outline measures an empty GraphicsPath instead of staying null.
		if ( source.GetAttribute ("") == null )
			Outline = new PathMeasure ( new GraphicsPath () );
		else
			Outline = (PathMeasure) source.GetAttribute ("");
	}
	#endregion

	#region Implementation

	public virtual PathShape GetGeometry ()
	{
		return Geometry;
	}

	public virtual PointF Anchor ()
	{
		return Origin2;
	}

	/// <summary>
	/// Moves the points to a new origin.
	/// </summary>
	/// <param name="value"></param>
	public virtual void SetOrigin ( PointF value )
	{
		// Exact float comparison; an unchanged origin leaves the points alone.
		if ( value.X == Origin2.X && value.Y == Origin2.Y )
			return;
		if ( m_needsMove || m_prepared )
		{
			float deltaX = value.X - Origin2.X;
			float deltaY = value.Y - Origin2.Y;
			// Points 0 through count, so count + 1 pairs, are read from a flat x,y array. Moving
			// from (0,0) to (5,-2) shifts every point by (5,-2).
			int count = Geometry.Count ();
			float [] points = Geometry.GetPoints ( 0, count + 1, null );
			PointF point = new PointF ();
			for ( int i = 0; i <= count; i++ )
			{
				point.X = points [i*2] + deltaX;
				point.Y = points [i*2 + 1] + deltaY;
				Geometry.SetPoint ( i, point );
			}
		}
		Origin2 = value;
	}

	/// <summary>
	/// Set scaling.
	/// </summary>
	/// <param name="scaleX"></param>
	/// <param name="scaleY"></param>
	/// <param name="flipped"></param>
	public virtual void SetPoint ( float scaleX, float scaleY, bool flipped )
	{
		// Only the main-axis scale is kept. With IsDefault, a call with (2, 3, false) stores
		// ScaleX 1 and ScaleY 3.
		if ( IsDefault )
			scaleX = 1f;
		else
			scaleY = 1f;

		if ((ScaleX == scaleX) && (ScaleY == scaleY))
		{
			if (IsFlipped == flipped)
			{
				return;
			}
		}

		// Invalidating here makes the next Prepare scale again and the next Weights rebuild its
		// offsets.
		m_prepared = false;
		Offsets    = null;

		ScaleX     = scaleX;
		ScaleY     = scaleY;
		IsFlipped  = flipped;
	}

	public virtual PathSegment2 GetSegment ( int index )
	{
		if ( Geometry != null )
			return Geometry.GetSegmentSlice ( index );
		return new PathSegment2 ();
	}

	public virtual GlyphMetrics2 CreateState ()
	{
		return new GlyphMetrics2 ();
	}

	public virtual int Count ()
	{
		if ( Geometry != null )
			return Geometry.Count ();
		return 0;
	}

	public virtual int ResolveIndex ( int start, int end )
	{
		if ( Geometry != null )
			return Geometry.CountCharacters ( start, end );
		return 0;
	}

	/// <summary>
	/// Tests the lowest bit of an integer attribute. 3 gives false, 4 gives true, and a missing
	/// attribute counts as 0, so it gives true.
	/// </summary>
	internal bool IsOpen ()
	{
		Source.FirstChar ();
		int value = 0;
		if ( Source.GetAttribute ("") != null )
			value = (int) Source.GetAttribute ("");
		return (value & 1) == 0;
	}

	public virtual PointF Origin ()
	{
		// Prepare runs first so Anchor4 already reflects spreading and scaling.
		Prepare ();
		return Anchor4;
	}

	public virtual GraphicsPath Path ()
	{
		if ( Geometry == null )
			return new GraphicsPath ();
		return Geometry.Outline ();
	}

	/// <summary>
	/// Offsets of the points along the main axis.
	/// </summary>
	public virtual float [] Weights ()
	{
		// Returns each point's main-axis coordinate minus the first one's; Y values 10, 14 and 20
		// give 0, 4 and 10. While Geometry is null, the cached result is an empty array.
		if ( Offsets != null )
			return Offsets;
		if ( !m_prepared )
			Prepare ();

		Offsets = new float [0];
		if ( Geometry == null )
			return Offsets;

		int count = Geometry.Count ();
		float [] points = Geometry.GetPoints ( 0, count + 1, null );
		Offsets = new float [count + 1];
		int axis = 0;
		if ( IsDefault )
			axis = 1;
		float start = points [axis];
		for ( int i = 0; i < count + 1; i++ )
			Offsets [i] = points [2*i + axis] - start;
		return Offsets;
	}

	public virtual GraphicsPath CreatePath ( int index )
	{
		return new GraphicsPath ();
	}

	public virtual RectangleF Bounds ()
	{
		if ( Geometry != null )
			return Geometry.ComputeLayoutBounds ( Source );
		return new RectangleF ();
	}

	public virtual float GetAngle ( int index )
	{
		return GetRotation ();
	}

	/// <summary>
	/// Combines the visible segments between two indices.
	/// </summary>
	public virtual GraphicsPath BuildPath ( int start, int end )
	{
		// Swapping makes the inclusive range work in either order.
		if ( start > end )
		{
			int temp = start;
			start = end;
			end = temp;
		}
		GraphicsPath path = null;
		int count = Count ();
		int position = 0;
		for ( int i = 0; i < count; i++ )
		{
			// position points at glyph i's first Indices entry, which must lie in [start, end]. It
			// then advances by that glyph's entry count and is clamped to the last entry. The
			// method returns null when no glyph matches.
			int value = Indices [position];
			if ( value >= start && value <= end && Geometry.IsVisible ( i ))
			{
				GraphicsPath segment = Geometry.GetSegmentPath ( i );
				if ( segment != null )
				{
					if ( path == null )
						path = new GraphicsPath ();
					path.AddPath ( segment, false );
				}
			}
			position += ResolveIndex ( i, i );
			if ( position >= Indices.Length )
				position = Indices.Length - 1;
		}
		return path;
	}

	public static bool AreNearlyEqual ( float a, float b )
	{
		// True when the two values differ by less than Epsilon: 1 and 1.000005 match, but 1 and
		// 1.0001 do not.
		return a + Epsilon > b && a - Epsilon < b;
	}

	/// <summary>
	/// Rotation snapped to a quarter turn.
	/// </summary>
	internal virtual int GetRotation ()
	{
		// Normalizes an integer attribute into 0 to 359, then snaps it to a quarter turn: up to 45
		// or above 315 gives 0, up to 135 gives 90, up to 225 gives 180, and anything else gives
		// 270. For example, -100 becomes 260, which gives 270.
		int angle = 0;
		Source.FirstChar ();
		float rotation = 0f;
		if ( Source.GetAttribute ("") != null && IsDefault )
			rotation = (int) Source.GetAttribute ("");
		else if ( Source.GetAttribute ("") != null )
			rotation = (int) Source.GetAttribute ("");

		if ( rotation != 0f )
			angle = (int) rotation;

		while ( angle < 0 )
			angle += 360;
		while ( angle >= 360 )
			angle -= 360;

		if ( angle <= 45 || angle > 315 )
			return 0;
		if ( angle <= 135 )
			return 90;
		if ( angle <= 225 )
			return 180;
		return 270;
	}

	/// <summary>
	/// Linear search: true if the index appears anywhere in Indices.
	/// </summary>
	public virtual bool IsClosed ( int index )
	{
		for ( int i = 0; i < Indices.Length; ++i )
			if ( index == Indices [i] ) return true;
		return false;
	}

	/// <summary>
	/// Merge Paths
	/// </summary>
	/// <param name="path"></param>
	/// <param name="paths"></param>
	/// <param name="sigNum"></param>
	public static void MergePaths ( GraphicsPath path, GraphicsPath[] paths, int sigNum )
	{
		// Each round merges neighbours pairwise: paths[l-1] absorbs paths[l] and moves to slot k,
		// and an odd leftover joins the last pair. The method then recurses on half the count.
		// With 5 paths, slots become {0+1, 2+3+4}, then {all}, and the result is added to path.
		// The input array is modified in place.
		if ( sigNum <= 1 )
		{
			if ( sigNum == 1 )
				path.AddPath ( paths [0], false );
		}
		else
		{
			int k = 0, l = 1;
			// combine paths into the bottom part of massive
			while ( l < sigNum )
			{
				// combine paths into pairs. Each pair from the one path are added 
				paths [l - 1].AddPath ( paths [l], false );
				paths [k++] = paths [l-1];

				paths [l] = null;
				l += 2;
			}    
			if ( ( sigNum & 1 ) == 1 )
				paths [k-1].AddPath ( paths [sigNum - 1], false );

			MergePaths ( path, paths, sigNum/2 );
		} 
	}

	internal virtual void Prepare ()
	{
		if ( m_prepared )
			return;
		Source.FirstChar ();
		bool hasEnd = false;
		// Spreading needs a boolean attribute; three float attributes then supply start, step and
		// gap.
		if ( Source.GetAttribute ("") != null )
			hasEnd = (bool) Source.GetAttribute ("");
		if ( hasEnd )
		{
			Anchor4 = ComputeEndPoint ( (float) Source.GetAttribute (""), (float) Source.GetAttribute (""), (float) Source.GetAttribute ("") );
			m_needsMove = false;
		}
		// Scaling always runs after spreading, so it acts on the spread positions.
		ApplyTransform ( !IsFlipped );
		m_prepared = true;
	}

	/// <summary>
	/// Spreads the points by the spacing and gap and returns the end point.
	/// </summary>
	internal virtual PointF ComputeEndPoint ( float start, float step, float gap )
	{
		// A zero argument turns that adjustment off.
		bool noStart = true, hasGap = false, hasStep = false;
		float offset = 0f, spacing = 0f;
		if ( start != 0f )
		{
			offset = start;
			noStart = false;
		}
		if ( step != 0f )
		{
			spacing = step;
			hasStep = true;
		}
		if ( gap != 0f )
			hasGap = true;

		if ( Geometry == null )
			return new PointF ();

		int count = Geometry.Count ();
		float deltaX, deltaY;
		PointF [] points = new PointF [count + 1];
		PointF previous = Geometry.GetPoint (0);
		float x = previous.X;
		float y = previous.Y;
		PointF last = Geometry.GetPoint ( count - 1 );
		// end is Anchor4 minus the span from the first point to point count-1.
		PointF end = new PointF ( Anchor4.X - (last.X - x), Anchor4.Y - (last.Y - y) );

		try
		{
			// The first pass widens every step along the main axis by spacing, plus offset when
			// start is nonzero. With IsDefault, Y values 0, 10 and 20, start 2 and step 3, each
			// step grows by 5, giving Y values 0, 15 and 30.
			if ( count > 1 && ( hasStep || !noStart ))
			{
				for ( int i = 1; i <= count; i++ )
				{
					PointF current = Geometry.GetPoint ( i );
					deltaX = current.X - previous.X;
					deltaY = current.Y - previous.Y;
					if ( noStart )
					{
						if ( IsDefault )
							deltaY += spacing;
						else
							deltaX += spacing;
					}
					else
					{
						if ( IsDefault )
							deltaY += offset + spacing;
						else
							deltaX += offset + spacing;
					}
					x += deltaX;
					y += deltaY;
					points [i] = new PointF ( x, y );
					previous = current;
				}
				for ( int i = 1; i <= count; i++ )
					Geometry.SetPoint ( i, points [i] );
			}

			// The end point grows by offset plus spacing once, not once per step.
			if ( IsDefault )
				end.Y = end.Y + offset + spacing;
			else
				end.X = end.X + offset + spacing;

			previous = Geometry.GetPoint (0);
			x = previous.X;
			y = previous.Y;

			// The second pass finds runs of segments narrower than 0.01 or empty. The step to the
			// point after each run is split evenly over span + 1 steps, and gap/(span + 1) is
			// added to each step, so each run absorbs one gap in total. Other steps keep their
			// original length.
			if ( count > 1 && hasGap )
			{
				int index = 1;
				while ( index < count )
				{
					PointF current = Geometry.GetPoint ( index );
					bool collapsed = false;
					int first = index;
					PathSegment2 segment = Geometry.GetSegmentSlice ( index );
					while ( segment.GetBounds ().Width < 0.01 || segment.IsEmpty () )
					{
						collapsed = true;
						if ( index == count - 1 )
							break;
						index++;
						current = Geometry.GetPoint ( index );
						segment = Geometry.GetSegmentSlice ( index );
					}

					if ( !collapsed )
					{
						x += current.X - previous.X;
						y += current.Y - previous.Y;
						points [index] = new PointF ( x, y );
					}
					else
					{
						int span = index - first;
						deltaX = (current.X - previous.X) / (span + 1);
						deltaY = (current.Y - previous.Y) / (span + 1);
						if ( IsDefault )
							deltaY += gap / (span + 1);
						else
							deltaX += gap / (span + 1);
						for ( int k = first; k <= index; k++ )
						{
							x += deltaX;
							y += deltaY;
							points [k] = new PointF ( x, y );
						}
					}
					previous = current;
					index++;
				}

				PointF lastPoint = Geometry.GetPoint ( count );
				x += lastPoint.X - previous.X;
				y += lastPoint.Y - previous.Y;
				points [count] = new PointF ( x, y );
				for ( int i = 1; i <= count; i++ )
					Geometry.SetPoint ( i, points [i] );
			}
		}
		catch ( Exception )
		{
		}

		// The result is end plus the new span from the first point to point count-1.
		PointF tail = Geometry.GetPoint ( count - 1 );
		PointF head = Geometry.GetPoint (0);
		return new PointF ( tail.X - head.X + end.X, tail.Y - head.Y + end.Y );
	}

	/// <summary>
	/// Scales the points and, if asked, the glyph transforms.
	/// </summary>
	internal virtual void ApplyTransform ( bool transformGlyphs )
	{
		// A unit scale returns before Anchor4 or m_needsMove change.
		if ( ScaleX == 1f && ScaleY == 1f )
			return;

		Matrix scale = new Matrix ();
		scale.Scale ( ScaleX, ScaleY );
		if ( Geometry == null )
			return;

		int count = Geometry.Count ();
		float [] points = Geometry.GetPoints ( 0, count + 1, null );
		float originX = points [0];
		float originY = points [1];
		PointF point = new PointF ();
		// Scales about the first point: with the first point at (10,10) and ScaleX 2, a point at
		// (14,10) moves to (18,10). Glyph transforms exist only for indices below count; an
		// existing matrix is scaled in place, and a missing one receives the shared scale matrix.
		for ( int i = 0; i <= count; i++ )
		{
			float dx = points [2*i] - originX;
			float dy = points [2*i + 1] - originY;
			point.X = originX + dx * ScaleX;
			point.Y = originY + dy * ScaleY;
			Geometry.SetPoint ( i, point );
			if ( transformGlyphs && i != count )
			{
				Matrix matrix = Geometry.GetTransform ( i );
				if ( matrix == null )
					Geometry.SetTransform ( i, scale );
				else
				{
					matrix.Scale ( ScaleX, ScaleY );
					Geometry.SetTransform ( i, matrix );
				}
			}
		}
		m_needsMove = false;
		// Anchor4 is scaled about the coordinate origin, not about the first point.
		Anchor4 = new PointF ( Anchor4.X * ScaleX, Anchor4.Y * ScaleY );
	}

	public virtual RectangleF GetInflatedBounds ()
	{
		if ( Geometry != null )
		{
			RectangleF bounds = Geometry.GetOutlineBounds ();
			// The base CreatePath returns a new empty path, so this inflation is driven by
			// overrides.
			RectangleF extra = CreatePath (1).GetBounds ();
			bounds.Inflate ( extra.Width, extra.Height );
			return bounds;
		}
		return new RectangleF ();
	}

	public virtual PointF Center ()
	{
		// StartPoint is used whenever Outline is set; otherwise Origin is used, which triggers
		// Prepare.
		if ( Outline != null )
			return StartPoint;
		return Origin ();
	}

	public virtual int FindNextIndex ( int index )
	{
		// Walks Indices forward, ResolveIndex(i, i) entries per glyph, and returns the first glyph
		// that owns index. It returns -1 when the index is not found or Indices runs out.
		int count = Count ();
		int position = 0;
		for ( int i = 0; i < count; i++ )
		{
			int length = ResolveIndex ( i, i );
			for ( int j = 0; j < length; j++ )
			{
				int value = Indices [position++];
				if ( index == value )
					return i;
				if ( position >= Indices.Length )
					return -1;
			}
		}
		return -1;
	}

	public virtual int IndexAt ( int index )
	{
		int count = Count ();
		// Same walk from the end, so the last glyph that owns index is returned.
		int position = Indices.Length - 1;
		for ( int i = count - 1; i >= 0; i-- )
		{
			int length = ResolveIndex ( i, i );
			for ( int j = 0; j < length; j++ )
			{
				int value = Indices [position--];
				if ( index == value )
					return i;
				if ( position < 0 )
					return -1;
			}
		}
		return -1;
	}
	#endregion
}
