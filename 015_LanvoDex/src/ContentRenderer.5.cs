/*
 * Interprets a stack-based glyph outline program. ExecuteOperator maps each operator name to a
 * handler, and each handler pops numbers from the inherited OperandStack. A handler then writes
 * move, line and curve segments built by SegmentFactory into a GraphicsWriter, sets the glyph
 * width, or pushes a computed value. Path handlers mostly copy the whole stack into the reusable
 * operands buffer with CollectOperands, walk it from the bottom in fixed-size groups and then
 * clear the stack; arithmetic and stack handlers leave their result on it for later operators.
 * Subroutine operators load a byte range into the shared pathBuilder under a nesting limit, and
 * PaintXObject composes two glyphs looked up through the resources. Initialize must run before any
 * operator because it creates the writer, buffers and reader; the constructor calls it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

/// <summary>
/// The top of OperandStack holds the last operand pushed, so handlers pop their arguments in
/// reverse of written order, the last argument first.
/// </summary>
internal class ContentRenderer : IGlyphSink
{
	/// <summary>
	/// Filled on the first ExecuteOperator call and then shared by every instance; the value for a
	/// name is the case number that the dispatch switch runs.
	/// </summary>
	private static Dictionary<string, int> operatorTable;
	/// <summary>
	/// Created and initialized once in the static constructor and shared by all instances;
	/// PaintXObject uses it to turn a numeric code into a name for the font request.
	/// </summary>
	private static GlyphEncoding encoding;

	private GraphicsWriter graphicsWriter;
	private PathBuilder pathBuilder;
	private FontResources resources;
	private GraphicsState graphicsState;
	/// <summary>
	/// Scratch buffer that CollectOperands fills bottom to top; it starts with 48 slots and is
	/// replaced by a larger array whenever the stack holds more values.
	/// </summary>
	private double[] operands;
	/// <summary>
	/// Thirty-two slots written by StoreIndexedValue and read by LoadIndexedValue; an index outside
	/// 0 to 31 is ignored on store and reads as 0 on load.
	/// </summary>
	private double[] registers;
	private Random random;
	/// <summary>
	/// Counts the operand pairs consumed by SetWordSpacing, SetHorizontalScale, SetTextRise and
	/// MoveToNextLine; the last two turn it into a byte count. Only Initialize resets it.
	/// </summary>
	private int opCounter;
	private OperandReader reader;
	private GlyphOutline textMatrix;
	/// <summary>
	/// Current nesting of subroutine calls, compared with MaxSubroutineDepth, so a subroutine that
	/// calls itself is cut off instead of recursing without end.
	/// </summary>
	private int subroutineDepth;
	private const int MaxSubroutineDepth = 10;

	public ContentRenderer(CharStringContext parent, FontResources resources, GraphicsState graphicsState, GlyphOutline textMatrix) : base(parent)
	{
		pathBuilder = new PathBuilder();
		this.resources = resources;
		this.graphicsState = graphicsState;
		this.textMatrix = textMatrix;
		// Must come after textMatrix is assigned, because Initialize passes that field to the new
		// GraphicsWriter.
		Initialize();
	}

	static ContentRenderer()
	{
		encoding = new GlyphEncoding();
		encoding.Initialize();
	}

	public void Initialize()
	{
		// Puts the current point in PathState back at the origin before any segment of this glyph
		// is written.
		PathState.Current.Set(new Vector2(0d, 0d));
		graphicsWriter = new GraphicsWriter(textMatrix);
		operands = new double[48];
		registers = new double[32];
		opCounter = 0;
		// The reader wraps the same OperandStack that the handlers pop, so its count checks always
		// see the live stack.
		reader = new OperandReader(OperandStack);
	}

	public GlyphOutline CurrentTextMatrix
	{
		get
		{
			return textMatrix;
		}
	}

	public override void ExecuteOperator(string name)
	{
		// A null name is ignored and leaves the stack as it is.
		if (name == null)
		{
			return;
		}
		if (operatorTable == null)
		{
			operatorTable = CreateOperatorTable();
		}
		int index;
		// A name that is not in the table is ignored, so its operands stay on the stack for the
		// next operator.
		if (!operatorTable.TryGetValue(name, out index))
		{
			return;
		}
		switch (index)
		{
			case 0:
				SetTextRender();
				break;
			case 1:
				SetCharacterSpacing();
				break;
			case 2:
				StrokeHorizontalLine();
				break;
			case 3:
				StrokeDashPattern();
				break;
			case 4:
				FillPath();
				break;
			case 5:
				StrokePath();
				break;
			case 6:
				AppendCurves();
				break;
			case 7:
				EmitTransformedPath();
				break;
			case 8:
				NoOp();
				break;
			case 9:
				ProcessPendingOperands();
				break;
			case 10:
				SetWordSpacing();
				break;
			case 11:
				SetTextRise();
				break;
			case 12:
				MoveToNextLine();
				break;
			case 13:
				StrokeDiagonalLine();
				break;
			case 14:
				StrokeVerticalLine();
				break;
			case 15:
				SetHorizontalScale();
				break;
			case 16:
				ApplyLineStyle();
				break;
			case 17:
				ApplyStrokeStyle();
				break;
			case 18:
				DrawCurveSegment();
				break;
			case 19:
				DrawBezierCurve();
				break;
			case 20:
				EmitTransformedGlyph();
				break;
			case 21:
				StrokeFillPath();
				break;
			case 22:
				FillCurrentPath();
				break;
			case 23:
				ApplyComparison();
				break;
			case 24:
				ApplyEqualityCheck();
				break;
			case 25:
				ApplyZeroCheck();
				break;
			case 26:
				ApplyReciprocal();
				break;
			case 27:
				ApplyPower();
				break;
			case 28:
				ApplyAtan2();
				break;
			case 29:
				ApplyMax();
				break;
			case 30:
				ApplyNegate();
				break;
			case 31:
				ApplyNotEqual();
				break;
			case 32:
				DiscardOperand();
				break;
			case 33:
				StoreIndexedValue();
				break;
			case 34:
				LoadIndexedValue();
				break;
			case 35:
				ApplyLessOrEqual();
				break;
			case 36:
				PushRandomValue();
				break;
			case 37:
				ApplySubtract();
				break;
			case 38:
				ApplySquareRoot();
				break;
			case 39:
				DuplicateOperand();
				break;
			case 40:
				SwapOperands();
				break;
			case 41:
				PushOperandsFromArray();
				break;
			case 42:
				PushIndexedOperands();
				break;
			case 43:
				DrawSmoothCurve();
				break;
			case 44:
				DrawDoubleCurve();
				break;
			case 45:
				DrawClosedCurve();
				break;
			case 46:
				DrawAdaptiveCurve();
				break;
			case 47:
				EndPath();
				break;
		}
	}

	private static Dictionary<string, int> CreateOperatorTable()
	{
		string[] names = new string[]
		{
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19),
			PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19), PdfNamedAction.b("", 19)
		};
		// Each name's position in the array becomes its case number in ExecuteOperator, so
		// reordering the array changes which handler a name runs. Every name must differ, because
		// Dictionary.Add throws ArgumentException on a duplicate key.
		Dictionary<string, int> table = new Dictionary<string, int>(names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			table.Add(names[i], i);
		}
		return table;
	}

	public void ProcessPendingOperands()
	{
		// Any open subpath is closed first, before the final operands are read.
		EmitPaintOperation();
		// With four or more operands, the top four describe a two-glyph composite, and a single
		// value left below them is the width. For example, five operands w, x, y, base, accent
		// draw the composite and then set the width from w.
		if (OperandStack.Count >= 4)
		{
			PaintXObject();
		}
		if (OperandStack.Count == 1)
		{
			SetWidth(OperandStack.Pop());
		}
		// Finish runs on every call, even when nothing was drawn.
		graphicsWriter.Finish();
	}

	public void PaintXObject()
	{
		// The values are popped from the top down, so from bottom to top the stack reads offsetX,
		// offsetY, baseCode, accentCode.
		int accentCode = (int)OperandStack.Pop();
		int baseCode = (int)OperandStack.Pop();
		double offsetY = OperandStack.Pop();
		double offsetX = OperandStack.Pop();
		// Records holds the codes whose composition is in progress. If either code is already
		// there, the call returns without drawing, which stops a glyph from being composed from
		// itself through nested calls.
		if (resources.Records.Contains(accentCode) || resources.Records.Contains(baseCode))
		{
			return;
		}
		resources.Records.Add(accentCode);
		resources.Records.Add(baseCode);
		// The finally block removes both codes even if glyph creation throws, so a failure does
		// not block later compositions of the same codes.
		try
		{
			// Each code is truncated to ushort before the encoding lookup, so the encoding only
			// ever sees values from 0 to 65535.
			FontKey accentKey = new FontRequest(encoding.GetName((ushort)accentCode));
			GlyphOutline accent = resources.CreateGlyphRun(accentKey);
			FontKey baseKey = new FontRequest(encoding.GetName((ushort)baseCode));
			GlyphOutline baseGlyph = resources.CreateGlyphRun(baseKey);
			double x = 0d;
			double y = 0d;
			// The accent is placed at the text matrix offset plus (offsetX, offsetY) only when the
			// base glyph resolved; otherwise it is written at (0, 0).
			if (baseGlyph != null)
			{
				x = CurrentTextMatrix.OffsetX + offsetX;
				y = CurrentTextMatrix.OffsetY + offsetY;
			}
			if (accent != null)
			{
				graphicsWriter.Write(accent.Operations, x, y);
			}
			if (baseGlyph != null)
			{
				// The base glyph is written with no position arguments, unlike the accent.
				graphicsWriter.Write(baseGlyph.Operations);
			}
		}
		finally
		{
			resources.Records.Remove(accentCode);
			resources.Records.Remove(baseCode);
		}
	}

	public void StrokeDiagonalLine()
	{
		// Closing first makes each move start a new subpath.
		EmitPaintOperation();
		if (!reader.HasTwoOperands())
		{
			Log.Warn(PdfNamedAction.b("", 15));
		}
		else
		{
			double dy = OperandStack.Pop();
			double dx = OperandStack.Pop();
			// After dx and dy are popped, one value left below them is the width. For example, a
			// stack of 30, 100, 200 sets the width from 30 and moves by (100, 200).
			if (OperandStack.Count == 1)
			{
				SetWidth(OperandStack.Pop());
			}
			PathSegment move = SegmentFactory.CreateMove(this, dx, dy);
			graphicsWriter.Write(move);
		}
		// The stack is cleared on every path, including the warning path and any surplus operands.
		OperandStack.Clear();
	}

	public void StrokeVerticalLine()
	{
		EmitPaintOperation();
		if (!reader.HasOneOperand())
		{
			Log.Warn(PdfNamedAction.b("", 8));
		}
		else
		{
			double dx = OperandStack.Pop();
			if (OperandStack.Count == 1)
			{
				SetWidth(OperandStack.Pop());
			}
			// The single operand is the horizontal distance; the vertical part is fixed at 0.
			PathSegment move = SegmentFactory.CreateMove(this, dx, 0d);
			graphicsWriter.Write(move);
		}
		OperandStack.Clear();
	}

	private void SetWidth(double value)
	{
		// The operand is a delta from the nominal width. For example, a nominal width of 600 and a
		// value of 25 give 625; the second argument is always 0.
		double width = graphicsState.PrivateMetrics.NominalWidth + value;
		graphicsWriter.SetWidth(width, 0d);
	}

	public void StrokeHorizontalLine()
	{
		EmitPaintOperation();
		if (!reader.HasOneOperand())
		{
			Log.Warn(PdfNamedAction.b("", 12));
		}
		else
		{
			double dy = OperandStack.Pop();
			if (OperandStack.Count == 1)
			{
				SetWidth(OperandStack.Pop());
			}
			// The single operand is the vertical distance; the horizontal part is fixed at 0.
			PathSegment move = SegmentFactory.CreateMove(this, 0d, dy);
			graphicsWriter.Write(move);
		}
		OperandStack.Clear();
	}

	public void StrokeDashPattern()
	{
		DrawDashPattern(0);
		OperandStack.Clear();
	}

	public void DrawDashPattern(int remaining)
	{
		int count = CollectOperands();
		int index = 0;
		// One line is drawn per (dx, dy) pair until the last `remaining` operands. For example,
		// with count 10 and remaining 6, the pairs at index 0 and 2 are drawn, the loop stops at
		// index 4, and operands 4 to 9 are pushed back in their original order. If count minus
		// remaining is odd, its last value is neither drawn nor pushed back.
		while (index + 1 < count - remaining)
		{
			double dx = operands[index++];
			double dy = operands[index++];
			LineSegment line = SegmentFactory.CreateLine(this, dx, dy);
			graphicsWriter.Write(line);
		}
		if (remaining <= 0)
		{
			return;
		}
		for (int left = remaining; left > 0; left--)
		{
			// Skips slots below index 0 when remaining is larger than count.
			if (count - left >= 0)
			{
				OperandStack.Push(operands[count - left]);
			}
		}
	}

	public void FillPath()
	{
		EmitAlternatingLines(true);
		OperandStack.Clear();
	}

	public void StrokePath()
	{
		EmitAlternatingLines(false);
		OperandStack.Clear();
	}

	private void EmitAlternatingLines(bool horizontal)
	{
		int count = CollectOperands();
		int index = 0;
		while (index < count)
		{
			// Each operand is one line, and the axis flips after each one. For example, FillPath
			// with 10, 20, 30 draws (10, 0), (0, 20), (30, 0); StrokePath starts with the vertical
			// axis instead.
			double delta = operands[index++];
			LineSegment line;
			if (horizontal)
			{
				line = SegmentFactory.CreateLine(this, delta, 0d);
			}
			else
			{
				line = SegmentFactory.CreateLine(this, 0d, delta);
			}
			graphicsWriter.Write(line);
			horizontal = !horizontal;
		}
	}

	public void AppendCurves()
	{
		EmitCurveSegments(0);
		OperandStack.Clear();
	}

	public void EmitCurveSegments(int remaining)
	{
		int count = CollectOperands();
		int index = 0;
		// Six operands make one curve. For example, with count 8 and remaining 2, a curve is drawn
		// from operands 0 to 5, the loop stops at index 6, and operands 6 and 7 are pushed back.
		while (index + 5 < count - remaining)
		{
			double dx1 = operands[index++];
			double dy1 = operands[index++];
			double dx2 = operands[index++];
			double dy2 = operands[index++];
			double dx3 = operands[index++];
			double dy3 = operands[index++];
			CurveSegment curve = SegmentFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			graphicsWriter.Write(curve);
		}
		if (remaining <= 0)
		{
			return;
		}
		for (int left = remaining; left > 0; left--)
		{
			if (count - left >= 0)
			{
				OperandStack.Push(operands[count - left]);
			}
		}
	}

	public void DrawBezierCurve()
	{
		int count = CollectOperands();
		int index = 0;
		while (index < count)
		{
			double dy1 = 0d;
			double dy3 = 0d;
			// When the count is not a multiple of four, the extra first operand is dy1 of the
			// first curve only; every curve has dy3 of 0. For example, with 5 operands,
			// operands[0] is dy1 and the next four fill dx1, dx2, dy2, dx3.
			if (index == 0 && count % 4 > 0)
			{
				dy1 = operands[index++];
			}
			// A trailing group of fewer than four operands is dropped without a curve.
			if (index + 4 > count)
			{
				break;
			}
			double dx1 = operands[index++];
			double dx2 = operands[index++];
			double dy2 = operands[index++];
			double dx3 = operands[index++];
			CurveSegment curve = SegmentFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			graphicsWriter.Write(curve);
		}
		OperandStack.Clear();
	}

	public void FillCurrentPath()
	{
		EmitCurvePath(true);
		OperandStack.Clear();
	}

	public void EmitCurvePath(bool horizontalFirst)
	{
		// With exactly six operands, the bottom operand is popped off and the other five are
		// pushed back before collection.
		if (OperandStack.Count == 6)
		{
			double[] saved = new double[5];
			for (int i = 0; i < saved.Length; i++)
			{
				saved[i] = OperandStack.Pop();
			}
			OperandStack.Pop();
			for (int i = 0; i < saved.Length; i++)
			{
				OperandStack.Push(saved[i]);
			}
		}
		int count = CollectOperands();
		int index = 0;
		while (index < count)
		{
			if (index + 4 > count)
			{
				break;
			}
			bool vertical;
			if (horizontalFirst)
			{
				// Every group before the tail is exactly four operands long, so index / 4 counts
				// the curves so far. With horizontalFirst, the curves alternate horizontal,
				// vertical, horizontal.
				vertical = !(index / 4 % 2 == 0);
			}
			else
			{
				vertical = index / 4 % 2 == 0;
			}
			double dx1 = 0d;
			double dy1 = 0d;
			double dx2;
			double dy2;
			double dx3 = 0d;
			double dy3 = 0d;
			if (vertical)
			{
				dy1 = operands[index++];
				dx2 = operands[index++];
				dy2 = operands[index++];
				dx3 = operands[index++];
				// The lone fifth value of the last group becomes its final tangent delta. For
				// example, with 9 operands and horizontalFirst, the curve at index 4 is vertical,
				// and operands[8] becomes its dy3 because 9 % 4 is 1.
				if (index == count - 1 && count % 4 > 0)
				{
					dy3 = operands[index++];
				}
			}
			else
			{
				dx1 = operands[index++];
				dx2 = operands[index++];
				dy2 = operands[index++];
				dy3 = operands[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					dx3 = operands[index++];
				}
			}
			CurveSegment curve = SegmentFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			graphicsWriter.Write(curve);
		}
	}

	public void ApplyLineStyle()
	{
		// Curves are drawn from all but the last two operands, which come back on the stack and
		// then form one closing line. For example, 8 operands give one curve and one line.
		EmitCurveSegments(2);
		DrawDashPattern(0);
		OperandStack.Clear();
	}

	public void ApplyStrokeStyle()
	{
		// Lines are drawn from all but the last six operands, which are pushed back and then drawn
		// as one curve.
		DrawDashPattern(6);
		EmitCurveSegments(0);
		OperandStack.Clear();
	}

	public void StrokeFillPath()
	{
		EmitCurvePath(false);
		OperandStack.Clear();
	}

	public void DrawCurveSegment()
	{
		int count = CollectOperands();
		int index = 0;
		while (index < count)
		{
			double dx1 = 0d;
			double dx3 = 0d;
			// This mirrors DrawBezierCurve on the other axis: an optional leading dx1, four
			// operands per curve as dy1, dx2, dy2, dy3, and dx3 always 0.
			if (index == 0 && count % 4 > 0)
			{
				dx1 = operands[index++];
			}
			if (index + 4 > count)
			{
				break;
			}
			double dy1 = operands[index++];
			double dx2 = operands[index++];
			double dy2 = operands[index++];
			double dy3 = operands[index++];
			CurveSegment curve = SegmentFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			graphicsWriter.Write(curve);
		}
		OperandStack.Clear();
	}

	public void DrawDoubleCurve()
	{
		// Needs 13 operands. The top one is discarded, and the twelve below, from the bottom, give
		// two curves of six deltas each.
		if (reader.HasOperands(13))
		{
			OperandStack.Pop();
			double dy6 = OperandStack.Pop();
			double dx6 = OperandStack.Pop();
			double dy5 = OperandStack.Pop();
			double dx5 = OperandStack.Pop();
			double dy4 = OperandStack.Pop();
			double dx4 = OperandStack.Pop();
			double dy3 = OperandStack.Pop();
			double dx3 = OperandStack.Pop();
			double dy2 = OperandStack.Pop();
			double dx2 = OperandStack.Pop();
			double dy1 = OperandStack.Pop();
			double dx1 = OperandStack.Pop();
			CurveSegment curve = SegmentFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			graphicsWriter.Write(curve);
			curve = SegmentFactory.CreateCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
			graphicsWriter.Write(curve);
		}
		else
		{
			Log.Warn(PdfNamedAction.b("", 1));
		}
		OperandStack.Clear();
	}

	public void DrawSmoothCurve()
	{
		// Bottom to top, the seven operands are dx1, dx2, dy2, dx3, dx4, dx5, dx6; every other
		// delta of the two curves is 0.
		if (reader.HasOperands(7))
		{
			double dy6 = 0d;
			double dx6 = OperandStack.Pop();
			double dy5 = 0d;
			double dx5 = OperandStack.Pop();
			double dy4 = 0d;
			double dx4 = OperandStack.Pop();
			double dy3 = 0d;
			double dx3 = OperandStack.Pop();
			double dy2 = OperandStack.Pop();
			double dx2 = OperandStack.Pop();
			double dy1 = 0d;
			double dx1 = OperandStack.Pop();
			CurveSegment curve = SegmentFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			graphicsWriter.Write(curve);
			curve = SegmentFactory.CreateCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
			graphicsWriter.Write(curve);
		}
		else
		{
			Log.Warn(PdfNamedAction.b("", 19));
		}
		OperandStack.Clear();
	}

	public void DrawClosedCurve()
	{
		// Bottom to top, the nine operands are dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5, dx6; dy3,
		// dy4 and dy6 are 0.
		if (reader.HasOperands(9))
		{
			double dy6 = 0d;
			double dx6 = OperandStack.Pop();
			double dy5 = OperandStack.Pop();
			double dx5 = OperandStack.Pop();
			double dy4 = 0d;
			double dx4 = OperandStack.Pop();
			double dy3 = 0d;
			double dx3 = OperandStack.Pop();
			double dy2 = OperandStack.Pop();
			double dx2 = OperandStack.Pop();
			double dy1 = OperandStack.Pop();
			double dx1 = OperandStack.Pop();
			CurveSegment curve = SegmentFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			graphicsWriter.Write(curve);
			curve = SegmentFactory.CreateCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
			graphicsWriter.Write(curve);
		}
		else
		{
			Log.Warn(PdfNamedAction.b("", 19));
		}
		OperandStack.Clear();
	}

	public void DrawAdaptiveCurve()
	{
		// The last operand is popped before the count check, so the check needs ten more below it;
		// when the check fails, the stack is still cleared.
		double last = OperandStack.Pop();
		if (!reader.HasOperands(10))
		{
			Log.Warn(PdfNamedAction.b("", 1));
			OperandStack.Clear();
			return;
		}
		double dy6 = 0d;
		double dx6 = 0d;
		double dy5 = OperandStack.Pop();
		double dx5 = OperandStack.Pop();
		double dy4 = OperandStack.Pop();
		double dx4 = OperandStack.Pop();
		double dy3 = OperandStack.Pop();
		double dx3 = OperandStack.Pop();
		double dy2 = OperandStack.Pop();
		double dx2 = OperandStack.Pop();
		double dy1 = OperandStack.Pop();
		double dx1 = OperandStack.Pop();
		double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
		double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
		// The last operand goes to the axis with the larger summed travel. For example, sums of x
		// 50 and y -20 make dx6 = last and dy6 = 0; on a tie, dy6 gets it.
		if (Math.Abs(sumX) > Math.Abs(sumY))
		{
			dx6 = last;
		}
		else
		{
			dy6 = last;
		}
		CurveSegment curve = SegmentFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
		graphicsWriter.Write(curve);
		curve = SegmentFactory.CreateCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
		graphicsWriter.Write(curve);
		OperandStack.Clear();
	}

	public void SetTextRender()
	{
		if (reader.HasTwoOperands())
		{
			// The pairs are discarded without drawing. An odd value left at the bottom is the
			// width, so five operands pop two pairs and set the width from the first one pushed.
			OperandStack.Pop();
			OperandStack.Pop();
			while (OperandStack.Count >= 2)
			{
				OperandStack.Pop();
				OperandStack.Pop();
			}
		}
		if (OperandStack.Count == 1)
		{
			SetWidth(OperandStack.Pop());
		}
		OperandStack.Clear();
	}

	public void SetCharacterSpacing()
	{
		if (reader.HasTwoOperands())
		{
			OperandStack.Pop();
			OperandStack.Pop();
			while (OperandStack.Count >= 2)
			{
				OperandStack.Pop();
				OperandStack.Pop();
			}
		}
		if (OperandStack.Count == 1)
		{
			SetWidth(OperandStack.Pop());
		}
		OperandStack.Clear();
	}

	public void SetWordSpacing()
	{
		if (reader.HasTwoOperands())
		{
			OperandStack.Pop();
			OperandStack.Pop();
			// Unlike SetTextRender and SetCharacterSpacing, these pair loops add to opCounter,
			// which later feeds the byte count pushed by SetTextRise and MoveToNextLine.
			opCounter++;
			while (OperandStack.Count >= 2)
			{
				OperandStack.Pop();
				OperandStack.Pop();
				opCounter++;
			}
		}
		if (OperandStack.Count == 1)
		{
			SetWidth(OperandStack.Pop());
		}
		OperandStack.Clear();
	}

	public void SetHorizontalScale()
	{
		if (reader.HasTwoOperands())
		{
			OperandStack.Pop();
			OperandStack.Pop();
			opCounter++;
			while (OperandStack.Count >= 2)
			{
				OperandStack.Pop();
				OperandStack.Pop();
				opCounter++;
			}
		}
		if (OperandStack.Count == 1)
		{
			SetWidth(OperandStack.Pop());
		}
		OperandStack.Clear();
	}

	public void SetTextRise()
	{
		while (OperandStack.Count > 1)
		{
			OperandStack.Pop();
			OperandStack.Pop();
			// Pairs are counted without a minimum-count check, and any odd leftover becomes the
			// width.
			opCounter++;
		}
		if (OperandStack.Count == 1)
		{
			SetWidth(OperandStack.Pop());
		}
		OperandStack.Clear();
		// Leaves the number of bytes needed for one bit per counted pair: opCounter 9 gives (16 >>
		// 3) = 2, 8 gives 1, and 0 gives 0.
		OperandStack.Push((double)((opCounter + 7) >> 3));
	}

	public void MoveToNextLine()
	{
		while (OperandStack.Count > 1)
		{
			OperandStack.Pop();
			OperandStack.Pop();
			opCounter++;
		}
		if (OperandStack.Count == 1)
		{
			SetWidth(OperandStack.Pop());
		}
		OperandStack.Clear();
		OperandStack.Push((double)((opCounter + 7) >> 3));
	}

	public void EndPath()
	{
		// Writes nothing and only clears the stack.
		OperandStack.Clear();
	}

	public void ApplyReciprocal()
	{
		if (reader.HasOneOperand())
		{
			double value = OperandStack.Pop();
			OperandStack.Push(MathHelper.Reciprocal(value));
			return;
		}
		Log.Warn(PdfNamedAction.b("", 16));
	}

	public void ApplyPower()
	{
		if (reader.HasTwoOperands())
		{
			// The deeper operand is first and the top one is second, so a stack of 2, 3 calls
			// MathHelper.Power(2, 3); the same order holds for Atan2, Max and Subtract.
			double second = OperandStack.Pop();
			double first = OperandStack.Pop();
			double result = MathHelper.Power(first, second);
			OperandStack.Push(result);
			return;
		}
		Log.Warn(PdfNamedAction.b("", 19));
	}

	public void ApplyAtan2()
	{
		if (reader.HasTwoOperands())
		{
			double second = OperandStack.Pop();
			double first = OperandStack.Pop();
			double result = MathHelper.Atan2(first, second);
			OperandStack.Push(result);
			return;
		}
		Log.Warn(PdfNamedAction.b("", 13));
	}

	public void ApplyMax()
	{
		if (reader.HasTwoOperands())
		{
			double second = OperandStack.Pop();
			double first = OperandStack.Pop();
			double result = MathHelper.Max(first, second);
			OperandStack.Push(result);
			return;
		}
		Log.Warn(PdfNamedAction.b("", 10));
	}

	public void ApplyNegate()
	{
		if (reader.HasOneOperand())
		{
			double value = OperandStack.Pop();
			double result = MathHelper.Negate(value);
			OperandStack.Push(result);
			return;
		}
		Log.Warn(PdfNamedAction.b("", 12));
	}

	public void PushRandomValue()
	{
		if (random == null)
		{
			random = new Random();
		}
		double value = 0d;
		// Random.NextDouble returns a value in [0, 1), so retrying on zero leaves a value strictly
		// between 0 and 1.
		while (value == 0d)
		{
			value = random.NextDouble();
		}
		OperandStack.Push(value);
	}

	public void ApplySubtract()
	{
		if (reader.HasTwoOperands())
		{
			double second = OperandStack.Pop();
			double first = OperandStack.Pop();
			double result = MathHelper.Subtract(first, second);
			OperandStack.Push(result);
			return;
		}
		Log.Warn(PdfNamedAction.b("", 17));
	}

	public void ApplySquareRoot()
	{
		if (reader.HasOneOperand())
		{
			double value = OperandStack.Pop();
			double result = MathHelper.SquareRoot(value);
			OperandStack.Push(result);
			return;
		}
		Log.Warn(PdfNamedAction.b("", 8));
	}

	public void DiscardOperand()
	{
		OperandStack.Pop();
	}

	public void SwapOperands()
	{
		double top = OperandStack.Pop();
		double below = OperandStack.Pop();
		OperandStack.Push(top);
		OperandStack.Push(below);
	}

	public void PushOperandsFromArray()
	{
		// Copies the value `index` places below the new top. For example, a stack a, b, c with
		// index 1 collects [a, b, c], takes operands[3 - 1 - 1] = b, restores a, b, c and pushes
		// b. An index at or beyond the remaining count pushes 0 instead.
		long index = (long)OperandStack.Pop();
		if (index < 0L)
		{
			index = 0L;
		}
		if (index >= OperandStack.Count)
		{
			OperandStack.Push(0d);
			return;
		}
		int count = CollectOperands();
		double value = operands[count - 1 - index];
		for (int i = 0; i < count; i++)
		{
			OperandStack.Push(operands[i]);
		}
		OperandStack.Push(value);
	}

	public void PushIndexedOperands()
	{
		long shift = (long)OperandStack.Pop();
		long size = (long)OperandStack.Pop();
		// The size must be positive and no larger than what is left on the stack, or both popped
		// values are simply lost. The C# % keeps the sign of the shift, so -4 % 3 is -1, and that
		// takes the negative branch.
		if (size <= 0L || size > OperandStack.Count)
		{
			return;
		}
		shift %= size;
		int count = CollectOperands();
		long start = count - 1 - size;
		for (long i = 0L; i < start; i++)
		{
			OperandStack.Push(operands[i]);
		}
		if (shift >= 0L)
		{
			for (long i = count - 1 - shift; i < count; i++)
			{
				OperandStack.Push(operands[i]);
			}
			for (long i = start + 1L; i < count - 1 - shift; i++)
			{
				OperandStack.Push(operands[i]);
			}
		}
		else
		{
			long split = start + (int)Math.Abs(shift) + 1L;
			for (long i = split; i < count; i++)
			{
				OperandStack.Push(operands[i]);
			}
			for (long i = start + 1L; i < split; i++)
			{
				OperandStack.Push(operands[i]);
			}
		}
	}

	public void DuplicateOperand()
	{
		double value = OperandStack.Pop();
		OperandStack.Push(value);
		OperandStack.Push(value);
	}

	public void StoreIndexedValue()
	{
		if (!reader.HasOneOperand())
		{
			return;
		}
		// The index is on top and the value is below it; an out-of-range index discards both.
		int index = (int)OperandStack.Pop();
		double value = OperandStack.Pop();
		if (index < 0 || index >= registers.Length)
		{
			return;
		}
		registers[index] = value;
	}

	public void LoadIndexedValue()
	{
		if (!reader.HasOneOperand())
		{
			return;
		}
		int index = (int)OperandStack.Pop();
		if (index < 0 || index >= registers.Length)
		{
			// An index outside the register array reads as 0 rather than failing.
			OperandStack.Push(0d);
			return;
		}
		OperandStack.Push(registers[index]);
	}

	public void ApplyComparison()
	{
		if (!reader.HasTwoOperands())
		{
			Log.Warn(PdfNamedAction.b("", 13));
			return;
		}
		double second = OperandStack.Pop();
		double first = OperandStack.Pop();
		// Pushes 1 only when both operands are nonzero, otherwise 0.
		if (second == 0d || first == 0d)
		{
			OperandStack.Push(0d);
			return;
		}
		OperandStack.Push(1d);
	}

	public void ApplyEqualityCheck()
	{
		if (!reader.HasTwoOperands())
		{
			Log.Warn(PdfNamedAction.b("", 15));
			return;
		}
		double second = OperandStack.Pop();
		double first = OperandStack.Pop();
		// Pushes 1 when either operand is nonzero and 0 only when both are zero.
		if (first != 0d || second != 0d)
		{
			OperandStack.Push(1d);
			return;
		}
		OperandStack.Push(0d);
	}

	public void ApplyZeroCheck()
	{
		if (!reader.HasOneOperand())
		{
			Log.Warn(PdfNamedAction.b("", 16));
			return;
		}
		double value = OperandStack.Pop();
		// Inverts truth: 0 becomes 1 and any other value becomes 0.
		if (value == 0d)
		{
			OperandStack.Push(1d);
			return;
		}
		OperandStack.Push(0d);
	}

	public void ApplyNotEqual()
	{
		if (!reader.HasTwoOperands())
		{
			Log.Warn(PdfNamedAction.b("", 15));
			return;
		}
		double second = OperandStack.Pop();
		double first = OperandStack.Pop();
		// Pushes 1 when the two operands are equal and 0 when they differ.
		if (first != second)
		{
			OperandStack.Push(0d);
			return;
		}
		OperandStack.Push(1d);
	}

	public void ApplyLessOrEqual()
	{
		if (!reader.HasOperands(4))
		{
			Log.Warn(PdfNamedAction.b("", 6));
			return;
		}
		// Bottom to top, the stack holds chosen, otherwise, first, second. For example, 7, 9, 2, 5
		// pushes 7 because 2 <= 5.
		double second = OperandStack.Pop();
		double first = OperandStack.Pop();
		double otherwise = OperandStack.Pop();
		double chosen = OperandStack.Pop();
		if (!(first <= second))
		{
			OperandStack.Push(otherwise);
			return;
		}
		OperandStack.Push(chosen);
	}

	public void EmitTransformedPath()
	{
		if (!reader.HasOneOperand())
		{
			return;
		}
		int index = (int)OperandStack.Pop();
		// The stored index is biased. For example, an operand of -107 with a bias of 107 selects
		// entry 0.
		index += graphicsState.LocalBias.Value;
		// An out-of-range index or a full nesting depth makes the call a no-op, with only the
		// index consumed.
		if (index < 0 || index >= graphicsState.LocalSubroutines.Count || subroutineDepth >= MaxSubroutineDepth)
		{
			return;
		}
		int offset;
		int length;
		// The depth counter goes up before the subroutine runs and comes down in finally, so it
		// stays balanced even if execution throws; pathBuilder is reset there too.
		subroutineDepth++;
		try
		{
			graphicsState.LocalSubroutines.GetRange(index, out offset, out length);
			pathBuilder.Load(graphicsState.LocalSubroutines.Data, offset, length);
			Execute(pathBuilder);
		}
		finally
		{
			subroutineDepth--;
			pathBuilder.Reset();
		}
	}

	public void EmitTransformedGlyph()
	{
		if (!reader.HasOneOperand())
		{
			return;
		}
		int index = (int)OperandStack.Pop();
		// Same flow as EmitTransformedPath, but the index uses the global bias and the global
		// subroutine table held by the resources encoding.
		index += resources.Encoding.GlobalBias.Value;
		if (index < 0 || index >= resources.Encoding.GlobalSubroutines.Count || subroutineDepth >= MaxSubroutineDepth)
		{
			return;
		}
		int offset;
		int length;
		subroutineDepth++;
		try
		{
			resources.Encoding.GlobalSubroutines.GetRange(index, out offset, out length);
			pathBuilder.Load(resources.Encoding.GlobalSubroutines.Data, offset, length);
			Execute(pathBuilder);
		}
		finally
		{
			subroutineDepth--;
			pathBuilder.Reset();
		}
	}

	/// <summary>
	/// Target of case 8; that operator's operands are left on the stack.
	/// </summary>
	public void NoOp()
	{
	}

	private int CollectOperands()
	{
		// The stack is emptied top-down into matching slots, so operands[0] is the first value
		// pushed. For example, pushes of 1, 2, 3 give [1, 2, 3] with count 3, and the stack ends
		// empty.
		int count = OperandStack.Count;
		if (count > operands.Length)
		{
			operands = new double[count];
		}
		while (OperandStack.Count > 0)
		{
			operands[OperandStack.Count - 1] = OperandStack.Pop();
		}
		return count;
	}

	public void EmitPaintOperation()
	{
		PaintOperation operation = SegmentFactory.CreateClose(this);
		// CreateClose can return null, and then nothing is written.
		if (operation != null)
		{
			graphicsWriter.Write(operation);
		}
	}
}
