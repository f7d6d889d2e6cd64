/*
 * Writes graphics-state operators to a ContentStreamWriter and caches the current state in a
 * GraphicsState3, so most setters write nothing when the requested value equals the cached one.
 * SaveState pushes a copy of that state on a stack and RestoreState pops it back, so the two calls
 * must be paired. ResetState must run before any setter, save or transform, because the current
 * state starts as null. The cached matrix also lets TransformRectangle and TransformPoint map
 * coordinates into the space the written output uses.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;

using LanvoDex.Actions;

internal class GraphicsWriter
{
	/// <summary>
	/// Supplies the Resources used to look up extended graphics states by opacity in SetColor.
	/// </summary>
	FontContext2 _basegraphicsState;
	GraphicsState3 _currentState = null;
	/// <summary>
	/// Holds GraphicsState3 copies pushed by SaveState, newest on top.
	/// </summary>
	Stack _stack = new Stack();

	/// <summary>
	/// Blocks construction without a base state, which SetColor needs for resource lookup.
	/// </summary>
	private GraphicsWriter()
	{
	}

	internal GraphicsWriter(FontContext2 baseGraphicsState)
	{
		_basegraphicsState = baseGraphicsState;
	}


	/// <summary>
	/// Discards every cached value and the stack-independent current state; later setters therefore
	/// write their operators again even if the output already holds the same values.
	/// </summary>
	internal void ResetState() 
	{
		_currentState = new GraphicsState3();
	}

	internal void SaveState(ContentStreamWriter os) 
	{

		os.WriteLine(PdfNamedAction.DecryptString("", 18));


		// Duplicate clones the matrix, so later ConcatenateTransform calls on the current state
		// leave the saved copy unchanged.
		_stack.Push( (GraphicsState3)_currentState.Duplicate() );
	
	}
	internal void RestoreState(ContentStreamWriter os) 
	{

		os.WriteLine(PdfNamedAction.DecryptString("", 7));

		// Stack.Pop throws InvalidOperationException when empty, so each restore needs an earlier
		// save.
		_currentState = _stack.Pop() as GraphicsState3;
	}

	internal void ConcatenateTransform(Matrix op, ContentStreamWriter os) 
	{


		os.WriteTransform(op, PdfNamedAction.DecryptString("", 3));
		// Matrix.Multiply prepends by default, so points later mapped through the cached transform
		// pass through op first and then through earlier transforms.
		_currentState.Transform.Multiply( op );
	}



	internal void WriteElements(PathGeometry subpaths, ContentStreamWriter os) 
	{

		ArrayList subpath;
		IEnumerator e ;

		// Each figure writes its start point first, then its elements in order; element types
		// other than the three tested are skipped.
		foreach ( PathFigure2 subpath1 in subpaths.GetItems() )
		{
			os.WriteFormatLine(PdfNamedAction.DecryptString("", 7), PdfStreamWriter.FormatPoint(subpath1.StartPoint));

			e = subpath1.GetItems().GetEnumerator();

			while (e.MoveNext())
			{
				PathElement iSubElement = (PathElement)e.Current;

				if (iSubElement is Polyline)
				{
					Polyline line = iSubElement as Polyline;
					subpath = line.Points;
					int i=0;
					
					// A polyline writes one line per point, in list order.
					while( i < subpath.Count)
					{
						os.WriteFormatLine(PdfNamedAction.DecryptString("", 7), PdfStreamWriter.FormatPoint((PointF)subpath[i]));
						i++;
					}
				}
				else if (iSubElement is ArcSegment)
				{
					ArcSegment bezier = iSubElement as ArcSegment;
					// For each curve only the second to fourth points are written; the first point
					// is left out.
					QuadPoints[] curves = bezier.BuildBezierSegments();

					// The same three-slot array is refilled for each curve.
					PointF[] p1 = new PointF[3];

					foreach (QuadPoints curve in curves)
					{
						p1[0] = curve.GetSecondPoint();
						p1[1] = curve.GetThirdPoint();
						p1[2] = curve.GetFourthPoint();
						os.WriteFormatLine(PdfNamedAction.DecryptString("", 7), PdfStreamWriter.FormatPoints(p1));
					}
				}
				else if (iSubElement is ElementList4)
				{
					ElementList4 rectangle = iSubElement as ElementList4;
					PointF[] p2 = new PointF[3];

					IEnumerator rects = rectangle.Items.GetEnumerator();

					while (rects.MoveNext())
					{
						QuadPoints rect = (QuadPoints)rects.Current;
						p2[0] = rect.GetSecondPoint();
						p2[1] = rect.GetThirdPoint();
						p2[2] = rect.GetFourthPoint();
						os.WriteFormatLine(PdfNamedAction.DecryptString("", 7), PdfStreamWriter.FormatPoints(p2));
					}
				}
			}
		}

		// A single closing line follows all figures, and only when there is at least one; an empty
		// geometry writes nothing.
		if (subpaths.GetItems().Count > 0)
			os.WriteLine(PdfNamedAction.DecryptString("", 7));
	}


	/// <summary>
	/// inTextMode selects whether the fill or stroke slot is compared and updated; a preset equal
	/// to the cached one by == writes nothing.
	/// </summary>
	internal void SetPaint(PdfPreset zalnenor, bool inTextMode, ContentStreamWriter os) 
	{
		string op = "";

		if (inTextMode)
		{
			if (zalnenor == _currentState.FillBrush)
				return;

			_currentState.FillBrush = zalnenor;
		}
		else
		{
			if (zalnenor == _currentState.StrokeBrush)
				return;

			_currentState.StrokeBrush = zalnenor;
		}

		string format = PdfNamedAction.DecryptString("", 1);
		string name = zalnenor.Primary;

		if (inTextMode)
			op = PdfNamedAction.DecryptString("", 1);
		else
			op = PdfNamedAction.DecryptString("", 1);

		os.WriteFormatLine(format, name, op);
	}



	/// <summary>
	/// The cached brush slot is set to PdfPreset.Compact, so a later SetPaint with another preset
	/// writes again, and a repeat of this color is skipped only while the slot still holds Compact.
	/// </summary>
	internal void SetColor(Color op, bool stroke, ContentStreamWriter os) 
	{
		if ( stroke )
		{
			// ToArgb compares the packed value, so a named color and an unnamed one with the same
			// ARGB count as equal.
			if ( _currentState.FillBrush == PdfPreset.Compact && op.ToArgb() == _currentState.FillColor.ToArgb() )
				return;

			_currentState.FillBrush = PdfPreset.Compact;
			_currentState.FillColor = op;
		}

		else
		{
			if ( _currentState.StrokeBrush == PdfPreset.Compact && op.ToArgb() == _currentState.StrokeColor.ToArgb() )
				return;

			_currentState.StrokeBrush = PdfPreset.Compact;
			_currentState.StrokeColor = op;
		}

		if ( op.A <= 255 )
		{
			// For example, alpha 128 gives 128/255 ≈ 0.502, and alpha 255 gives 1.
			float opacity = (float) op.A/255;
			ExtendedGraphicsState extGState = _basegraphicsState.Resources.GetExtendedGraphicsState(opacity, stroke);

			// The lookup result is written only if it differs from the cached extended state.
			ApplyExtendedGraphicsState(extGState, os);
		}

		string format = PdfNamedAction.DecryptString("", 0);
		string color = PdfStreamWriter.FormatColor(op);
		string colorOp;

		if ( stroke )
			colorOp = PdfNamedAction.DecryptString("", 0);
		else
			colorOp = PdfNamedAction.DecryptString("", 0);

		os.WriteFormatLine(format, color, colorOp);
	}


	internal void SetCharacterSpacing(float op, ContentStreamWriter os) 
	{
		if ( op == _currentState.CharacterSpacing )
			return;

		else
		{
			_currentState.CharacterSpacing = op;

			os.WriteFormatLine(PdfNamedAction.DecryptString("", 0), PdfStreamWriter.FormatReal( op));
		}
	}


	internal void SetFont(FontBase3 op, float width, ContentStreamWriter os) 
	{
		// Both font and size must match to skip; changing only the size writes the font line again
		// with the same resource name.
		if (op == _currentState.Font && width == _currentState.FontSize)
			return;

		else
		{
			_currentState.Font = op;
			_currentState.FontSize = width;

			os.WriteFormatLine(PdfNamedAction.DecryptString("", 11), op.ResourceName, PdfStreamWriter.FormatReal(width));
		}
	}

	internal void SetRenderingMode(int op, ContentStreamWriter os) 
	{

		if (op == _currentState.RenderingMode)
			return;

		else
		{
			_currentState.RenderingMode = op;

			os.WriteFormatLine(PdfNamedAction.DecryptString("", 14), op);
		}
	}

	/// <summary>
	/// Not cached: each call writes its line.
	/// </summary>
	internal void SetHorizontalScaling(float op, ContentStreamWriter os) 
	{

		os.WriteFormatLine(PdfNamedAction.DecryptString("", 17), PdfStreamWriter.FormatReal(op));
	}

	internal void SetLineWidth(float op, ContentStreamWriter os) 
	{
		if ( op == _currentState.LineWidth )
			return;

		else
		{
			_currentState.LineWidth = op;

			os.WriteFormatLine(PdfNamedAction.DecryptString("", 12), PdfStreamWriter.FormatReal(op));
		}
	}

	internal void SetLineCap(int op, ContentStreamWriter os) 
	{
		if (op == _currentState.LineCap)
			return;
		else
			_currentState.LineCap = op;
		// Reached only after the cached cap has been updated.
		os.WriteFormatLine(PdfNamedAction.DecryptString("", 6), op);
	}

	internal void SetLineJoin(int op, ContentStreamWriter os) 
	{
		if (op == _currentState.LineJoin)
			return;

		else
			_currentState.LineJoin = op;
		os.WriteFormatLine(PdfNamedAction.DecryptString("", 7), op);
	}

	internal void SetMiterLimit(float op, ContentStreamWriter os) 
	{

		if (op == _currentState.MiterLimit)
			return;

		else
		{
			_currentState.MiterLimit = op;

			os.WriteFormatLine(PdfNamedAction.DecryptString("", 15), PdfStreamWriter.FormatReal(op) );
		}
	}


	/// <summary>
	/// Not cached and does not touch the current state; each call writes.
	/// </summary>
	internal void WriteDashPattern(float[] dashArray, float patternPhase, ContentStreamWriter os) 
	{

		os.WriteFormatLine(PdfNamedAction.DecryptString("", 6), PdfStreamWriter.FormatReals(dashArray), PdfStreamWriter.FormatReal(patternPhase));
	}


	/// <summary>
	/// Cached in the DashPattern property; IsSameAs decides whether a new line is needed.
	/// </summary>
	private void ApplyExtendedGraphicsState(ExtendedGraphicsState extGState, ContentStreamWriter os) 
	{
		if ( extGState.IsSameAs(_currentState.DashPattern) )
			return;

		else
		{
			_currentState.DashPattern = extGState;

			os.WriteFormatLine(PdfNamedAction.DecryptString("", 5), extGState.ResourceName);
		}
	}

	/// <summary>
	/// Maps two opposite corners, then uses Min and Abs so a flipping matrix still gives a positive
	/// size. With the matrix (1,0,0,-1,0,792), the rectangle (10,20,100,50) maps (10,20) to
	/// (10,772) and (110,70) to (110,722), giving X 10, Y 722, W 100, H 50. Under rotation or skew
	/// the result spans only these two corners, not all four.
	/// </summary>
	internal RectangleF TransformRectangle(RectangleF coords)
	{
		PointF[] points = new PointF[2];

		points[0] = new PointF( coords.Left, coords.Top);
		points[1] = new PointF( coords.Right, coords.Bottom);

		_currentState.Transform.TransformPoints( points);

		RectangleF trasformedCoords = new RectangleF();

		trasformedCoords.X = Math.Min( points[0].X, points[1].X );
		trasformedCoords.Y = Math.Min( points[0].Y, points[1].Y );

		trasformedCoords.Width = Math.Abs(points[0].X - points[1].X);
		trasformedCoords.Height = Math.Abs(points[0].Y - points[1].Y);

		return trasformedCoords;
	}

	internal PointF TransformPoint(PointF coords)
	{
		PointF[] points = new PointF[1];

		points[0] = coords;
		_currentState.Transform.TransformPoints( points );

		return points[0];
	}

	/// <summary>
	/// Returns the live object, so changes made through it change the cache that setters compare
	/// against.
	/// </summary>
	internal GraphicsState3 CurrentState
	{
		get
		{
			return _currentState;
		}
	}

	
}

internal class GraphicsState3 
{
	/// <summary>
	/// A new Matrix is the identity.
	/// </summary>
	private Matrix _transMatrix = new Matrix();
	private PdfPreset _strokeMode = PdfPreset.Standard;
	private PdfPreset _fillMode = PdfPreset.Standard;

	private Color _strokeColor = Color.Black;
	private Color _fillColor = Color.Black;
	private float _lineWidth = 0;


	private float _miterLimit = 10f;
	private float _flatness = 1f;
	private int _intent = 0;
	private int _cap = 0;	
	private int _join = 0;

	private FontBase3 _strokeColorSpace;
	private float _fontSize = 0;

	private ExtendedGraphicsState _gstate;



	internal GraphicsState3()
	{
		

	}
	/// <summary>
	/// MemberwiseClone copies fields shallowly; only the matrix is cloned, since
	/// ConcatenateTransform changes it in place, while font and extended-state references stay
	/// shared.
	/// </summary>
	internal GraphicsState3 Duplicate() 
	{

		GraphicsState3 copy = (GraphicsState3) MemberwiseClone();
		copy._transMatrix = (Matrix)_transMatrix.Clone();

		return copy;
	
	
	}

	internal Matrix Transform
	{
		get { return _transMatrix; }
		set { _transMatrix = value; }
	}

	internal PdfPreset FillBrush
	{
		get { return _fillMode; }
		set { _fillMode = value; }
	}

	internal PdfPreset StrokeBrush
	{
		get { return _strokeMode; }
		set { _strokeMode = value; }
	}

	internal Color FillColor
	{
		get { return _strokeColor; }
		set { _strokeColor = value; }
	}

	internal Color StrokeColor
	{
		get { return _fillColor; }
		set { _fillColor = value; }
	}

	internal float CharacterSpacing
	{
		get { return _lineWidth; }
		set { _lineWidth = value; }
	}


	internal FontBase3 Font
	{
		get { return _strokeColorSpace; }
		set { _strokeColorSpace = value; }

	}

	internal float FontSize
	{
		get { return _fontSize; }
		set { _fontSize = value; }

	}


	internal int RenderingMode
	{
		get { return _cap; }
		set { _cap = value; }
	}

	internal float LineWidth
	{
		get { return _flatness; }
		set { _flatness = value; }
	}


	internal int LineCap
	{
		get { return _join; }
		set { _join = value; }
	}


	internal int LineJoin
	{
		get { return _intent; }
		set { _intent = value; }
	}


	internal float MiterLimit
	{
		get { return _miterLimit; }
		set { _miterLimit = value; }
	}

	internal ExtendedGraphicsState DashPattern
	{
		get { return _gstate; }
		set { _gstate = value; }
	}

}
