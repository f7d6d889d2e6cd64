/*
 * Interprets a stack-based glyph outline program. RunOperator maps each operator name to a code
 * and dispatches to a handler. The handler pops numeric operands from OperandStack() and either
 * appends moves, lines and curves to the GlyphOutline held in canvas, or pushes computed values
 * back. Path handlers generally drain the stack through CountOperands into the operands scratch
 * array and clear it afterwards, while arithmetic, logic and stack handlers leave their results on
 * the stack for the next operator. An odd leftover operand is sent to SetWidth as the width, and
 * two handlers call RunProgram on a slice of a subroutine table through the shared builder,
 * limited by subroutineDepth.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal partial class ConcreteRenderer : IFilter
{
	/// <summary>
	/// Nesting limit for the two subroutine-call handlers; a call made at depth 10 returns without
	/// running, so a subroutine that calls itself cannot recurse without end.
	/// </summary>
	private const int MaxSubroutineDepth = 10;

	/// <summary>
	/// Current nesting of subroutine calls; it is raised before RunProgram and lowered in a finally
	/// block, so an exception inside a subroutine still leaves it balanced.
	/// </summary>
	private int subroutineDepth;

	/// <summary>
	/// Keeps font as resources (glyph lookup, global subroutines, the composite guard set), tables
	/// as pageInfo (local subroutines, nominal width) and target as options (base offsets), then
	/// prepares per-glyph state through Initialize.
	/// </summary>
	public ConcreteRenderer(ContentContext context, FontCore font, FontTableSet tables, Canvas2 target)
		: base(context)
	{
		builder = new ByteArrayStream();
		resources = font;
		pageInfo = tables;
		options = target;
		Initialize();
	}

	/// <summary>
	/// Resets per-glyph state: the current point returns to the origin, a fresh outline is built
	/// from options, and the 48-slot scratch array, 32-slot value store and pair counter start
	/// empty. Calling it again discards any outline built so far.
	/// </summary>
	public void Initialize()
	{
		State().CurrentPoint().Set(new DoublePoint2(0d, 0d));
		canvas = new GlyphOutline(options);
		operands = new double[48];
		bufferValues = new double[32];
		pathCounter = 0;
		operandReader = new OperandReader(OperandStack());
	}

	/// <summary>
	/// Loads the glyph name table once for the type; TrackLinkedResources uses it to turn character
	/// codes into glyph names.
	/// </summary>
	static ConcreteRenderer()
	{
		glyphNames = new NameTable3();
		glyphNames.Load();
	}

	/// <summary>
	/// Exposes the target passed to the constructor; TrackLinkedResources reads its offsets when
	/// placing a composed accent.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Canvas2 Options()
	{
		return options;
	}

	/// <summary>
	/// A null or unknown name is ignored and leaves the operand stack untouched; each known name
	/// maps to one handler, and what happens to the stack afterwards is up to that handler.
	/// </summary>
	public override void RunOperator(string operatorName)
	{
		string name = operatorName;
		if (name == null)
		{
			return;
		}
		// The name-to-code table is built on first use and stored in the shared static, so every
		// later call and every instance reuses it; each code from 0 to 47 matches one case below.
		if (CharacterMaps.OperatorCodes == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(48);
			table.Add(PdfNamedAction.DecryptString("", 2), 0);
			table.Add(PdfNamedAction.DecryptString("", 2), 1);
			table.Add(PdfNamedAction.DecryptString("", 2), 2);
			table.Add(PdfNamedAction.DecryptString("", 2), 3);
			table.Add(PdfNamedAction.DecryptString("", 2), 4);
			table.Add(PdfNamedAction.DecryptString("", 2), 5);
			table.Add(PdfNamedAction.DecryptString("", 2), 6);
			table.Add(PdfNamedAction.DecryptString("", 2), 7);
			table.Add(PdfNamedAction.DecryptString("", 2), 8);
			table.Add(PdfNamedAction.DecryptString("", 2), 9);
			table.Add(PdfNamedAction.DecryptString("", 2), 10);
			table.Add(PdfNamedAction.DecryptString("", 2), 11);
			table.Add(PdfNamedAction.DecryptString("", 2), 12);
			table.Add(PdfNamedAction.DecryptString("", 2), 13);
			table.Add(PdfNamedAction.DecryptString("", 2), 14);
			table.Add(PdfNamedAction.DecryptString("", 2), 15);
			table.Add(PdfNamedAction.DecryptString("", 2), 16);
			table.Add(PdfNamedAction.DecryptString("", 2), 17);
			table.Add(PdfNamedAction.DecryptString("", 2), 18);
			table.Add(PdfNamedAction.DecryptString("", 2), 19);
			table.Add(PdfNamedAction.DecryptString("", 2), 20);
			table.Add(PdfNamedAction.DecryptString("", 2), 21);
			table.Add(PdfNamedAction.DecryptString("", 2), 22);
			table.Add(PdfNamedAction.DecryptString("", 2), 23);
			table.Add(PdfNamedAction.DecryptString("", 2), 24);
			table.Add(PdfNamedAction.DecryptString("", 2), 25);
			table.Add(PdfNamedAction.DecryptString("", 2), 26);
			table.Add(PdfNamedAction.DecryptString("", 2), 27);
			table.Add(PdfNamedAction.DecryptString("", 2), 28);
			table.Add(PdfNamedAction.DecryptString("", 2), 29);
			table.Add(PdfNamedAction.DecryptString("", 2), 30);
			table.Add(PdfNamedAction.DecryptString("", 2), 31);
			table.Add(PdfNamedAction.DecryptString("", 2), 32);
			table.Add(PdfNamedAction.DecryptString("", 2), 33);
			table.Add(PdfNamedAction.DecryptString("", 2), 34);
			table.Add(PdfNamedAction.DecryptString("", 2), 35);
			table.Add(PdfNamedAction.DecryptString("", 2), 36);
			table.Add(PdfNamedAction.DecryptString("", 2), 37);
			table.Add(PdfNamedAction.DecryptString("", 2), 38);
			table.Add(PdfNamedAction.DecryptString("", 2), 39);
			table.Add(PdfNamedAction.DecryptString("", 2), 40);
			table.Add(PdfNamedAction.DecryptString("", 2), 41);
			table.Add(PdfNamedAction.DecryptString("", 2), 42);
			table.Add(PdfNamedAction.DecryptString("", 2), 43);
			table.Add(PdfNamedAction.DecryptString("", 2), 44);
			table.Add(PdfNamedAction.DecryptString("", 2), 45);
			table.Add(PdfNamedAction.DecryptString("", 2), 46);
			table.Add(PdfNamedAction.DecryptString("", 2), 47);
			CharacterMaps.OperatorCodes = table;
		}
		int code;
		if (!CharacterMaps.OperatorCodes.TryGetValue(name, out code))
		{
			return;
		}
		switch (code)
		{
		case 0:
			ApplyTextLeading();
			return;
		case 1:
			ApplyTextRise();
			return;
		case 2:
			DrawDiagonalPath();
			return;
		case 3:
			ResetClipping();
			return;
		case 4:
			EnableFillMode();
			return;
		case 5:
			DisableFillMode();
			return;
		case 6:
			ClearDashOffset();
			return;
		case 7:
			DrawRenderedPage();
			return;
		case 8:
			ResetTextMatrix();
			return;
		case 9:
			ProcessOperands();
			return;
		case 10:
			AdvanceTextPosition();
			return;
		case 11:
			ApplyWordSpacing();
			return;
		case 12:
			ApplyHorizontalScaling();
			return;
		case 13:
			DrawPointPath();
			return;
		case 14:
			DrawVerticalPath();
			return;
		case 15:
			ApplyCharSpacing();
			return;
		case 16:
			ApplyWidthAndDash();
			return;
		case 17:
			ResetRenderState();
			return;
		case 18:
			DrawQuadCurves();
			return;
		case 19:
			DrawBezierSequence();
			return;
		case 20:
			DrawRenderedPageAt();
			return;
		case 21:
			EndCubicCurves();
			return;
		case 22:
			EnableStrokeMode();
			return;
		case 23:
			DrawWhenNonZero();
			return;
		case 24:
			DrawRectangleIfPositive();
			return;
		case 25:
			DrawFontSize();
			return;
		case 26:
			SetRotation();
			return;
		case 27:
			SetScale();
			return;
		case 28:
			SetSkew();
			return;
		case 29:
			SetShear();
			return;
		case 30:
			SetRotationFromAngle();
			return;
		case 31:
			DrawBlendedRect();
			return;
		case 32:
			PushOperand();
			return;
		case 33:
			SetArrayElement();
			return;
		case 34:
			LoadArrayElement();
			return;
		case 35:
			DrawClippedRect();
			return;
		case 36:
			RandomizeValue();
			return;
		case 37:
			AddOperands();
			return;
		case 38:
			NegateOperand();
			return;
		case 39:
			DuplicateOperand();
			return;
		case 40:
			SwapOperands();
			return;
		case 41:
			ApplyArrayOperands();
			return;
		case 42:
			DrawDecodedImage();
			return;
		case 43:
			DrawSimpleCurve();
			return;
		case 44:
			DrawMatrixPath();
			return;
		case 45:
			DrawSplitCurve();
			return;
		case 46:
			DrawTransformedPath();
			return;
		case 47:
			RestoreState();
			return;
		}
	}

	/// <summary>
	/// Runs the start-of-path step, then composes two glyphs from the top four values if at least
	/// four are present; a single value left over is the width. Example: stack [w, ox, oy, base,
	/// accent] loses its top four to TrackLinkedResources, leaving w for SetWidth, before
	/// canvas.Finish completes the outline.
	/// </summary>
	public void ProcessOperands()
	{
		InitializeRenderer();
		if (OperandStack().Count() >= 4)
		{
			TrackLinkedResources();
		}
		if (OperandStack().Count() == 1)
		{
			SetWidth(OperandStack().Pop());
		}
		canvas.Finish();
	}

	/// <summary>
	/// Pops, in order, the accent code, the base code, the y offset and the x offset. Both codes
	/// stay in the font's Warnings() set while the lookup runs and are removed in finally, so a
	/// glyph that refers back to a code already being composed returns without drawing instead of
	/// nesting again.
	/// </summary>
	public void TrackLinkedResources()
	{
		int accentCode = (int)OperandStack().Pop();
		int baseCode = (int)OperandStack().Pop();
		double offsetY = OperandStack().Pop();
		double offsetX = OperandStack().Pop();
		if (resources.Warnings().Contains(accentCode))
		{
			return;
		}
		if (resources.Warnings().Contains(baseCode))
		{
			return;
		}
		resources.Warnings().Add(accentCode);
		resources.Warnings().Add(baseCode);
		try
		{
			// Codes are cast to ushort before the name lookup, so a value outside 0..65535 wraps
			// around instead of failing.
			ComparableValue accentName = new GlyphName(glyphNames.GetName((ushort)accentCode));
			Canvas2 accentGlyph = resources.FindGlyph(accentName);
			ComparableValue baseName = new GlyphName(glyphNames.GetName((ushort)baseCode));
			Canvas2 baseGlyph = resources.FindGlyph(baseName);
			// The offset is applied only when the base glyph exists; otherwise the accent is
			// placed at the origin.
			double x = 0d;
			double y = 0d;
			if (baseGlyph != null)
			{
				x = Options().OffsetX() + offsetX;
				y = Options().OffsetY() + offsetY;
			}
			if (accentGlyph != null)
			{
				// The accent goes at the computed offset, while the base glyph is added at its own
				// position.
				canvas.Add(accentGlyph.Content(), x, y);
			}
			if (baseGlyph != null)
			{
				canvas.Add(baseGlyph.Content());
			}
		}
		finally
		{
			resources.Warnings().Remove(accentCode);
			resources.Warnings().Remove(baseCode);
		}
	}

	/// <summary>
	/// Expects dx and dy on top, with exactly one value beneath them taken as the width. Missing
	/// operands only log a warning, and the stack is cleared in every case, so leftover values
	/// never reach the next operator.
	/// </summary>
	public void DrawPointPath()
	{
		InitializeRenderer();
		if (operandReader.HasAtLeastTwo())
		{
			double dy = OperandStack().Pop();
			double dx = OperandStack().Pop();
			if (OperandStack().Count() == 1)
			{
				SetWidth(OperandStack().Pop());
			}
			DoublePoint point = CurveFactory.CreatePoint(this, dx, dy);
			canvas.Add(point);
		}
		else
		{
			Log().Warn(PdfNamedAction.DecryptString("", 19));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Same shape as DrawPointPath, but the single operand is the x delta and the y delta is zero.
	/// </summary>
	public void DrawVerticalPath()
	{
		InitializeRenderer();
		if (operandReader.HasData())
		{
			double dx = OperandStack().Pop();
			if (OperandStack().Count() == 1)
			{
				SetWidth(OperandStack().Pop());
			}
			DoublePoint point = CurveFactory.CreatePoint(this, dx, 0d);
			canvas.Add(point);
		}
		else
		{
			Log().Warn(PdfNamedAction.DecryptString("", 9));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// The operand is a difference from the table's nominal width; for example, a nominal width of
	/// 500 and an operand of -20 give 480.
	/// </summary>
	private void SetWidth(double value)
	{
		double width = pageInfo.NameTable().NominalWidth + value;
		canvas.Add(width, 0d);
	}

	/// <summary>
	/// The single operand becomes the y delta, with x fixed at zero.
	/// </summary>
	public void DrawDiagonalPath()
	{
		InitializeRenderer();
		if (operandReader.HasData())
		{
			double dy = OperandStack().Pop();
			if (OperandStack().Count() == 1)
			{
				SetWidth(OperandStack().Pop());
			}
			DoublePoint point = CurveFactory.CreatePoint(this, 0d, dy);
			canvas.Add(point);
		}
		else
		{
			Log().Warn(PdfNamedAction.DecryptString("", 12));
		}
		OperandStack().Clear();
	}

	public void ResetClipping()
	{
		// Draws a line segment for each dx, dy pair on the stack, then discards whatever remains.
		DrawCurveSegments(0);
		OperandStack().Clear();
	}

	/// <summary>
	/// Drains the stack into operands and turns successive pairs into segments, stopping before the
	/// last reserved values. Those are pushed back in their original order for the caller's next
	/// step. Example: ResetRenderState passes 6, so with 10 values the first 4 give two segments
	/// and the last 6 return to the stack for one curve.
	/// </summary>
	public void DrawCurveSegments(int reserved)
	{
		int count = CountOperands();
		int index = 0;
		while (index < count - reserved)
		{
			double dx = operands[index++];
			double dy = operands[index++];
			PathSegment segment = CurveFactory.Create(this, dx, dy);
			canvas.Add(segment);
		}
		for (int remaining = reserved; remaining > 0; remaining--)
		{
			// Skips positions that would fall below the first value when more values are reserved
			// than were present.
			if (count - remaining >= 0)
			{
				OperandStack().Push(operands[count - remaining]);
			}
		}
	}

	/// <summary>
	/// Alternating line segments, starting with a horizontal one.
	/// </summary>
	public void EnableFillMode()
	{
		DrawAlternatingLines(true);
		OperandStack().Clear();
	}

	/// <summary>
	/// Alternating line segments, starting with a vertical one.
	/// </summary>
	public void DisableFillMode()
	{
		DrawAlternatingLines(false);
		OperandStack().Clear();
	}

	/// <summary>
	/// Each operand is a single delta, and the axis flips after every segment. Example: horizontal
	/// true with operands 10, 20, 30 gives (10,0), (0,20), (30,0).
	/// </summary>
	private void DrawAlternatingLines(bool horizontal)
	{
		int count = CountOperands();
		int index = 0;
		while (index < count)
		{
			double delta = operands[index++];
			PathSegment segment;
			if (horizontal)
			{
				segment = CurveFactory.Create(this, delta, 0d);
			}
			else
			{
				segment = CurveFactory.Create(this, 0d, delta);
			}
			canvas.Add(segment);
			horizontal = !horizontal;
		}
	}

	public void ClearDashOffset()
	{
		DrawRectangleSegments(0);
		OperandStack().Clear();
	}

	/// <summary>
	/// Same scheme as DrawCurveSegments, but consumes six values per curve: two control-point
	/// deltas and an end-point delta. The reserved tail lets ApplyWidthAndDash keep the final two
	/// values for a closing line.
	/// </summary>
	public void DrawRectangleSegments(int reserved)
	{
		int count = CountOperands();
		int index = 0;
		while (index < count - reserved)
		{
			double x1 = operands[index++];
			double y1 = operands[index++];
			double x2 = operands[index++];
			double y2 = operands[index++];
			double x3 = operands[index++];
			double y3 = operands[index++];
			TransformMatrix curve = CurveFactory.Create(this, x1, y1, x2, y2, x3, y3);
			canvas.Add(curve);
		}
		for (int remaining = reserved; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				OperandStack().Push(operands[count - remaining]);
			}
		}
	}

	/// <summary>
	/// Builds curves whose first tangent and end point are horizontal: each takes dx1, dx2, dy2 and
	/// dx3, with dy3 zero. When the count is not a multiple of four, the first value is an extra
	/// dy1 for the first curve only. Example: five values a..e give dy1 a, dx1 b, dx2 c, dy2 d, dx3
	/// e.
	/// </summary>
	public void DrawBezierSequence()
	{
		int count = CountOperands();
		int index = 0;
		while (index < count)
		{
			double y1 = 0d;
			double y3 = 0d;
			if (index == 0 && count % 4 > 0)
			{
				y1 = operands[index++];
			}
			double x1 = operands[index++];
			double x2 = operands[index++];
			double y2 = operands[index++];
			double x3 = operands[index++];
			TransformMatrix curve = CurveFactory.Create(this, x1, y1, x2, y2, x3, y3);
			canvas.Add(curve);
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Alternating curves, beginning with a horizontal one.
	/// </summary>
	public void EnableStrokeMode()
	{
		DrawCubicCurves(true);
		OperandStack().Clear();
	}

	/// <summary>
	/// When exactly six values are present, the bottom one is dropped and the five popped values
	/// are pushed back in the order they were popped. Each group of four then alternates between a
	/// vertical start (dy1, dx2, dy2, dx3) and a horizontal start (dx1, dx2, dy2, dy3). A fifth
	/// value left at the end supplies the other end coordinate of the last curve.
	/// </summary>
	public void DrawCubicCurves(bool startHorizontal)
	{
		if (OperandStack().Count() == 6)
		{
			double[] kept = new double[5];
			for (int i = 0; i < kept.Length; i++)
			{
				kept[i] = OperandStack().Pop();
			}
			OperandStack().Pop();
			for (int i = 0; i < kept.Length; i++)
			{
				OperandStack().Push(kept[i]);
			}
		}
		int count = CountOperands();
		int index = 0;
		while (index < count)
		{
			// Example with startHorizontal true: index 0 gives false after the flip, so the first
			// curve starts horizontal, and index 4 gives a vertical start.
			bool verticalFirst = index / 4 % 2 == 0;
			if (startHorizontal)
			{
				verticalFirst = !verticalFirst;
			}
			double x1;
			double y1;
			double x2;
			double y2;
			double x3;
			double y3;
			if (verticalFirst)
			{
				x1 = 0d;
				y3 = 0d;
				y1 = operands[index++];
				x2 = operands[index++];
				y2 = operands[index++];
				x3 = operands[index++];
				// True only when exactly one value remains and the total is not a multiple of
				// four.
				if (index == count - 1 && count % 4 > 0)
				{
					y3 = operands[index++];
				}
			}
			else
			{
				y1 = 0d;
				x3 = 0d;
				x1 = operands[index++];
				x2 = operands[index++];
				y2 = operands[index++];
				y3 = operands[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					x3 = operands[index++];
				}
			}
			TransformMatrix curve = CurveFactory.Create(this, x1, y1, x2, y2, x3, y3);
			canvas.Add(curve);
		}
	}

	/// <summary>
	/// Draws curves from all but the last two values, then one line from the two values that
	/// DrawRectangleSegments pushed back.
	/// </summary>
	public void ApplyWidthAndDash()
	{
		DrawRectangleSegments(2);
		DrawCurveSegments(0);
		OperandStack().Clear();
	}

	/// <summary>
	/// Draws lines from all but the last six values, then one curve from those six.
	/// </summary>
	public void ResetRenderState()
	{
		DrawCurveSegments(6);
		DrawRectangleSegments(0);
		OperandStack().Clear();
	}

	/// <summary>
	/// Alternating curves, beginning with a vertical one.
	/// </summary>
	public void EndCubicCurves()
	{
		DrawCubicCurves(false);
		OperandStack().Clear();
	}

	/// <summary>
	/// Vertical counterpart of DrawBezierSequence: each curve takes dy1, dx2, dy2 and dy3 with dx3
	/// zero, and a count not divisible by four puts an extra dx1 first.
	/// </summary>
	public void DrawQuadCurves()
	{
		int count = CountOperands();
		int index = 0;
		while (index < count)
		{
			double x1 = 0d;
			double x3 = 0d;
			if (index == 0 && count % 4 > 0)
			{
				x1 = operands[index++];
			}
			double y1 = operands[index++];
			double x2 = operands[index++];
			double y2 = operands[index++];
			double y3 = operands[index++];
			TransformMatrix curve = CurveFactory.Create(this, x1, y1, x2, y2, x3, y3);
			canvas.Add(curve);
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Needs 13 values; the top one is discarded, and the remaining twelve, popped in reverse, form
	/// two full curves of six deltas each.
	/// </summary>
	public void DrawMatrixPath()
	{
		if (operandReader.HasAtLeast(13))
		{
			OperandStack().Pop();
			double dy6 = OperandStack().Pop();
			double dx6 = OperandStack().Pop();
			double dy5 = OperandStack().Pop();
			double dx5 = OperandStack().Pop();
			double dy4 = OperandStack().Pop();
			double dx4 = OperandStack().Pop();
			double dy3 = OperandStack().Pop();
			double dx3 = OperandStack().Pop();
			double dy2 = OperandStack().Pop();
			double dx2 = OperandStack().Pop();
			double dy1 = OperandStack().Pop();
			double dx1 = OperandStack().Pop();
			TransformMatrix curve = CurveFactory.Create(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(curve);
			curve = CurveFactory.Create(this, dx4, dy4, dx5, dy5, dx6, dy6);
			canvas.Add(curve);
		}
		else
		{
			Log().Warn(PdfNamedAction.DecryptString("", 3));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Seven values describe two curves that start and end at the same height: only the first
	/// curve's second control point has a y delta, and every other y delta is zero.
	/// </summary>
	public void DrawSimpleCurve()
	{
		if (operandReader.HasAtLeast(7))
		{
			double dy6 = 0d;
			double dx6 = OperandStack().Pop();
			double dy5 = 0d;
			double dx5 = OperandStack().Pop();
			double dy4 = 0d;
			double dx4 = OperandStack().Pop();
			double dy3 = 0d;
			double dx3 = OperandStack().Pop();
			double dy2 = OperandStack().Pop();
			double dx2 = OperandStack().Pop();
			double dy1 = 0d;
			double dx1 = OperandStack().Pop();
			TransformMatrix curve = CurveFactory.Create(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(curve);
			curve = CurveFactory.Create(this, dx4, dy4, dx5, dy5, dx6, dy6);
			canvas.Add(curve);
		}
		else
		{
			Log().Warn(PdfNamedAction.DecryptString("", 4));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Nine values: dx1, dy1, dx2, dy2 and dx3 for the first curve; dx4, dx5, dy5 and dx6 for the
	/// second. The remaining y deltas are zero.
	/// </summary>
	public void DrawSplitCurve()
	{
		if (operandReader.HasAtLeast(9))
		{
			double dy6 = 0d;
			double dx6 = OperandStack().Pop();
			double dy5 = OperandStack().Pop();
			double dx5 = OperandStack().Pop();
			double dy4 = 0d;
			double dx4 = OperandStack().Pop();
			double dy3 = 0d;
			double dx3 = OperandStack().Pop();
			double dy2 = OperandStack().Pop();
			double dx2 = OperandStack().Pop();
			double dy1 = OperandStack().Pop();
			double dx1 = OperandStack().Pop();
			TransformMatrix curve = CurveFactory.Create(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(curve);
			curve = CurveFactory.Create(this, dx4, dy4, dx5, dy5, dx6, dy6);
			canvas.Add(curve);
		}
		else
		{
			Log().Warn(PdfNamedAction.DecryptString("", 18));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// The top value is taken before the count check, and the other ten are five full deltas. The
	/// last value becomes the final x or y delta, depending on which axis moved further overall.
	/// Example: x deltas summing to 30 and y deltas summing to -10 make it dx6, with dy6 zero.
	/// </summary>
	public void DrawTransformedPath()
	{
		double last = OperandStack().Pop();
		if (operandReader.HasAtLeast(10))
		{
			double dy6 = 0d;
			double dx6 = 0d;
			double dy5 = OperandStack().Pop();
			double dx5 = OperandStack().Pop();
			double dy4 = OperandStack().Pop();
			double dx4 = OperandStack().Pop();
			double dy3 = OperandStack().Pop();
			double dx3 = OperandStack().Pop();
			double dy2 = OperandStack().Pop();
			double dx2 = OperandStack().Pop();
			double dy1 = OperandStack().Pop();
			double dx1 = OperandStack().Pop();
			double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
			double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
			if (Math.Abs(sumX) > Math.Abs(sumY))
			{
				dx6 = last;
			}
			else
			{
				dy6 = last;
			}
			TransformMatrix curve = CurveFactory.Create(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(curve);
			curve = CurveFactory.Create(this, dx4, dy4, dx5, dy5, dx6, dy6);
			canvas.Add(curve);
		}
		else
		{
			Log().Warn(PdfNamedAction.DecryptString("", 5));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Discards value pairs, and an odd value left at the bottom is the width; nothing is drawn.
	/// </summary>
	public void ApplyTextLeading()
	{
		if (operandReader.HasAtLeastTwo())
		{
			OperandStack().Pop();
			OperandStack().Pop();
			while (OperandStack().Count() >= 2)
			{
				OperandStack().Pop();
				OperandStack().Pop();
			}
		}
		if (OperandStack().Count() == 1)
		{
			SetWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Same handling as ApplyTextLeading: pairs are discarded, and a lone leftover value is the
	/// width.
	/// </summary>
	public void ApplyTextRise()
	{
		if (operandReader.HasAtLeastTwo())
		{
			OperandStack().Pop();
			OperandStack().Pop();
			while (OperandStack().Count() >= 2)
			{
				OperandStack().Pop();
				OperandStack().Pop();
			}
		}
		if (OperandStack().Count() == 1)
		{
			SetWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Like ApplyTextLeading, but counts each discarded pair in pathCounter, which ApplyWordSpacing
	/// and ApplyHorizontalScaling later turn into a byte count.
	/// </summary>
	public void AdvanceTextPosition()
	{
		if (operandReader.HasAtLeastTwo())
		{
			OperandStack().Pop();
			OperandStack().Pop();
			pathCounter++;
			while (OperandStack().Count() >= 2)
			{
				OperandStack().Pop();
				OperandStack().Pop();
				pathCounter++;
			}
		}
		if (OperandStack().Count() == 1)
		{
			SetWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Same pair counting as AdvanceTextPosition, with a lone leftover value taken as the width.
	/// </summary>
	public void ApplyCharSpacing()
	{
		if (operandReader.HasAtLeastTwo())
		{
			OperandStack().Pop();
			OperandStack().Pop();
			pathCounter++;
			while (OperandStack().Count() >= 2)
			{
				OperandStack().Pop();
				OperandStack().Pop();
				pathCounter++;
			}
		}
		if (OperandStack().Count() == 1)
		{
			SetWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Counts the remaining pairs and takes a single leftover value as the width. It then leaves
	/// only the number of bytes needed for one bit per counted pair; example: 9 counted pairs give
	/// (9 + 7) &gt;&gt; 3 = 2.
	/// </summary>
	public void ApplyWordSpacing()
	{
		while (OperandStack().Count() > 1)
		{
			OperandStack().Pop();
			OperandStack().Pop();
			pathCounter++;
		}
		if (OperandStack().Count() == 1)
		{
			SetWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
		OperandStack().Push((pathCounter + 7) >> 3);
	}

	/// <summary>
	/// Same steps as ApplyWordSpacing, ending with the same rounded-up byte count as the only value
	/// on the stack.
	/// </summary>
	public void ApplyHorizontalScaling()
	{
		while (OperandStack().Count() > 1)
		{
			OperandStack().Pop();
			OperandStack().Pop();
			pathCounter++;
		}
		if (OperandStack().Count() == 1)
		{
			SetWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
		OperandStack().Push((pathCounter + 7) >> 3);
	}

	/// <summary>
	/// Empties the operand stack without drawing.
	/// </summary>
	public void RestoreState()
	{
		OperandStack().Clear();
	}

	/// <summary>
	/// Replaces the top value with its absolute value; with an empty stack, only a warning is
	/// logged.
	/// </summary>
	public void SetRotation()
	{
		if (operandReader.HasData())
		{
			double value = OperandStack().Pop();
			OperandStack().Push(DoubleMath.Abs(value));
			return;
		}
		Log().Warn(PdfNamedAction.DecryptString("", 18));
	}

	/// <summary>
	/// Pops two values and pushes their sum.
	/// </summary>
	public void SetScale()
	{
		if (operandReader.HasAtLeastTwo())
		{
			double right = OperandStack().Pop();
			double left = OperandStack().Pop();
			double result = DoubleMath.Add(left, right);
			OperandStack().Push(result);
			return;
		}
		Log().Warn(PdfNamedAction.DecryptString("", 4));
	}

	/// <summary>
	/// Pushes the second-from-top value minus the top; for example, 7 then 2 gives 5.
	/// </summary>
	public void SetSkew()
	{
		if (operandReader.HasAtLeastTwo())
		{
			double right = OperandStack().Pop();
			double left = OperandStack().Pop();
			double result = DoubleMath.Subtract(left, right);
			OperandStack().Push(result);
			return;
		}
		Log().Warn(PdfNamedAction.DecryptString("", 12));
	}

	/// <summary>
	/// Pushes the second-from-top value divided by the top.
	/// </summary>
	public void SetShear()
	{
		if (operandReader.HasAtLeastTwo())
		{
			double right = OperandStack().Pop();
			double left = OperandStack().Pop();
			double result = DoubleMath.Divide(left, right);
			OperandStack().Push(result);
			return;
		}
		Log().Warn(PdfNamedAction.DecryptString("", 11));
	}

	/// <summary>
	/// Replaces the top value with its negation.
	/// </summary>
	public void SetRotationFromAngle()
	{
		if (operandReader.HasData())
		{
			double value = OperandStack().Pop();
			double result = DoubleMath.Negate(value);
			OperandStack().Push(result);
			return;
		}
		Log().Warn(PdfNamedAction.DecryptString("", 6));
	}

	/// <summary>
	/// Pushes a random value; the loop rejects zero, so the result lies strictly between 0 and 1.
	/// The generator is created on first use and then reused.
	/// </summary>
	public void RandomizeValue()
	{
		if (random == null)
		{
			random = new Random();
		}
		double value = 0d;
		while (value == 0d)
		{
			value = random.NextDouble();
		}
		OperandStack().Push(value);
	}

	/// <summary>
	/// Pushes the product of the top two values.
	/// </summary>
	public void AddOperands()
	{
		if (operandReader.HasAtLeastTwo())
		{
			double right = OperandStack().Pop();
			double left = OperandStack().Pop();
			double result = DoubleMath.Multiply(left, right);
			OperandStack().Push(result);
			return;
		}
		Log().Warn(PdfNamedAction.DecryptString("", 9));
	}

	/// <summary>
	/// Replaces the top value with its square root.
	/// </summary>
	public void NegateOperand()
	{
		if (operandReader.HasData())
		{
			double value = OperandStack().Pop();
			double result = DoubleMath.SquareRoot(value);
			OperandStack().Push(result);
			return;
		}
		Log().Warn(PdfNamedAction.DecryptString("", 8));
	}

	/// <summary>
	/// Drops the top value without pushing anything.
	/// </summary>
	public void PushOperand()
	{
		OperandStack().Pop();
	}

	/// <summary>
	/// Exchanges the top two values.
	/// </summary>
	public void SwapOperands()
	{
		double first = OperandStack().Pop();
		double second = OperandStack().Pop();
		OperandStack().Push(first);
		OperandStack().Push(second);
	}

	/// <summary>
	/// Copies the value that sits position places below the top onto the top. A negative position
	/// counts as 0, and a position at or past the stack depth pushes 0. Example: stack a, b, c with
	/// position 2 becomes a, b, c, a.
	/// </summary>
	public void ApplyArrayOperands()
	{
		long position = (long)OperandStack().Pop();
		if (position < 0L)
		{
			position = 0L;
		}
		if (position >= OperandStack().Count())
		{
			OperandStack().Push(0d);
			return;
		}
		int count = CountOperands();
		double selected = operands[count - 1 - position];
		for (int index = 0; index < count; index++)
		{
			OperandStack().Push(operands[index]);
		}
		OperandStack().Push(selected);
	}

	/// <summary>
	/// Pops a shift and a length. If the length is non-positive or deeper than the stack, it
	/// returns, leaving the stack without those two. Otherwise it rebuilds the stack from operands,
	/// reordering the top values according to the shift. The shift is first reduced modulo the
	/// length and keeps its sign, so length 3 with shift 4 gives 1 and shift -4 gives -1; each sign
	/// has its own branch.
	/// </summary>
	public void DrawDecodedImage()
	{
		long shift = (long)OperandStack().Pop();
		long length = (long)OperandStack().Pop();
		if (length <= 0L || length > OperandStack().Count())
		{
			return;
		}
		shift %= length;
		int count = CountOperands();
		long start = count - 1 - length;
		for (long index = 0L; index < start; index++)
		{
			OperandStack().Push(operands[index]);
		}
		if (shift >= 0L)
		{
			for (long index = count - 1 - shift; index < count; index++)
			{
				OperandStack().Push(operands[index]);
			}
			for (long index = start + 1L; index < count - 1 - shift; index++)
			{
				OperandStack().Push(operands[index]);
			}
		}
		else
		{
			for (long index = start + Math.Abs(shift) + 1L; index < count; index++)
			{
				OperandStack().Push(operands[index]);
			}
			for (long index = start + 1L; index < start + Math.Abs(shift) + 1L; index++)
			{
				OperandStack().Push(operands[index]);
			}
		}
	}

	/// <summary>
	/// Pushes a second copy of the top value.
	/// </summary>
	public void DuplicateOperand()
	{
		double value = OperandStack().Pop();
		OperandStack().Push(value);
		OperandStack().Push(value);
	}

	/// <summary>
	/// Pops an index and then a value, and stores the value in the 32-slot store; an index outside
	/// 0..31 discards the value.
	/// </summary>
	public void SetArrayElement()
	{
		if (operandReader.HasData())
		{
			int index = (int)OperandStack().Pop();
			double value = OperandStack().Pop();
			if (index >= 0 && index < bufferValues.Length)
			{
				bufferValues[index] = value;
			}
		}
	}

	/// <summary>
	/// Replaces an index with its stored value, or with 0 for an index outside the store; slots
	/// never written hold 0 from Initialize.
	/// </summary>
	public void LoadArrayElement()
	{
		if (operandReader.HasData())
		{
			int index = (int)OperandStack().Pop();
			if (index >= 0 && index < bufferValues.Length)
			{
				OperandStack().Push(bufferValues[index]);
			}
			else
			{
				OperandStack().Push(0d);
			}
		}
	}

	/// <summary>
	/// Logical AND: pushes 1 when both values are non-zero, else 0.
	/// </summary>
	public void DrawWhenNonZero()
	{
		if (!operandReader.HasAtLeastTwo())
		{
			Log().Warn(PdfNamedAction.DecryptString("", 2));
			return;
		}
		double first = OperandStack().Pop();
		double second = OperandStack().Pop();
		if (second == 0d || first == 0d)
		{
			OperandStack().Push(0d);
			return;
		}
		OperandStack().Push(1d);
	}

	/// <summary>
	/// Logical OR: pushes 1 when either value is non-zero, else 0.
	/// </summary>
	public void DrawRectangleIfPositive()
	{
		if (!operandReader.HasAtLeastTwo())
		{
			Log().Warn(PdfNamedAction.DecryptString("", 11));
			return;
		}
		double first = OperandStack().Pop();
		double second = OperandStack().Pop();
		if (second != 0d || first != 0d)
		{
			OperandStack().Push(1d);
			return;
		}
		OperandStack().Push(0d);
	}

	/// <summary>
	/// Logical NOT: pushes 1 for zero and 0 for anything else.
	/// </summary>
	public void DrawFontSize()
	{
		if (!operandReader.HasData())
		{
			Log().Warn(PdfNamedAction.DecryptString("", 17));
			return;
		}
		double value = OperandStack().Pop();
		if (value == 0d)
		{
			OperandStack().Push(1d);
			return;
		}
		OperandStack().Push(0d);
	}

	/// <summary>
	/// Equality test: pushes 1 when the top two values are equal, else 0.
	/// </summary>
	public void DrawBlendedRect()
	{
		if (!operandReader.HasAtLeastTwo())
		{
			Log().Warn(PdfNamedAction.DecryptString("", 0));
			return;
		}
		double first = OperandStack().Pop();
		double second = OperandStack().Pop();
		if (second != first)
		{
			OperandStack().Push(0d);
			return;
		}
		OperandStack().Push(1d);
	}

	/// <summary>
	/// Pops right, left, then two candidates, and pushes whenGreater when left is not &lt;= right;
	/// example: left 5, right 3 pushes whenGreater. A NaN in either compared value also selects
	/// whenGreater, because !(left &lt;= right) is then true.
	/// </summary>
	public void DrawClippedRect()
	{
		if (!operandReader.HasAtLeast(4))
		{
			Log().Warn(PdfNamedAction.DecryptString("", 6));
			return;
		}
		double right = OperandStack().Pop();
		double left = OperandStack().Pop();
		double whenGreater = OperandStack().Pop();
		double otherwise = OperandStack().Pop();
		if (!(left <= right))
		{
			OperandStack().Push(whenGreater);
			return;
		}
		OperandStack().Push(otherwise);
	}

	/// <summary>
	/// Calls a local subroutine: the popped number plus the table bias indexes pageInfo's glyph
	/// table. An out-of-range index, or a call beyond MaxSubroutineDepth, returns with the number
	/// consumed. Otherwise the entry's bytes are loaded into builder and run through RunProgram
	/// with the same operand stack and outline. Example: a bias of 100 makes an operand of -100
	/// select entry 0.
	/// </summary>
	public void DrawRenderedPage()
	{
		if (!operandReader.HasData())
		{
			return;
		}
		int index = (int)OperandStack().Pop();
		index += pageInfo.Index().Bias();
		if (index < 0 || index >= pageInfo.GlyphTable().Count() || subroutineDepth >= MaxSubroutineDepth)
		{
			return;
		}
		subroutineDepth++;
		try
		{
			int offset;
			int length;
			pageInfo.GlyphTable().GetBounds(index, out offset, out length);
			builder.Reset(pageInfo.GlyphTable().GetData(), offset, length);
			RunProgram(builder);
		}
		finally
		{
			subroutineDepth--;
			builder.Release();
		}
	}

	/// <summary>
	/// Global-subroutine counterpart of DrawRenderedPage, using the font's global index bias and
	/// global subroutine table.
	/// </summary>
	public void DrawRenderedPageAt()
	{
		if (!operandReader.HasData())
		{
			return;
		}
		int index = (int)OperandStack().Pop();
		index += resources.CharTable().GlobalIndex().Bias();
		if (index < 0 || index >= resources.CharTable().GlobalSubroutines().Count() || subroutineDepth >= MaxSubroutineDepth)
		{
			return;
		}
		subroutineDepth++;
		try
		{
			int offset;
			int length;
			resources.CharTable().GlobalSubroutines().GetBounds(index, out offset, out length);
			builder.Reset(resources.CharTable().GlobalSubroutines().GetData(), offset, length);
			RunProgram(builder);
		}
		finally
		{
			subroutineDepth--;
			builder.Release();
		}
	}

	public void ResetTextMatrix()
	{
	}

	/// <summary>
	/// Empties the stack into operands so that operands[0] holds the bottom value and
	/// operands[count-1] the top, and returns how many there were. Callers then read forwards and
	/// must push back anything they keep.
	/// </summary>
	private int CountOperands()
	{
		int count = OperandStack().Count();
		while (OperandStack().Count() > 0)
		{
			operands[OperandStack().Count() - 1] = OperandStack().Pop();
		}
		return count;
	}

	/// <summary>
	/// Asks CurveFactory for a start-of-path element and adds it only when one is returned, so
	/// handlers can call this unconditionally.
	/// </summary>
	public void InitializeRenderer()
	{
		AnnotationRef start = CurveFactory.Create(this);
		if (start != null)
		{
			canvas.Add(start);
		}
	}
}
