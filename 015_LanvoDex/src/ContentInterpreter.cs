/*
 * Interprets a sequence of named operators against a numeric operand stack, turning relative
 * coordinates into path segments on a CanvasPainter and optionally setting the glyph's advance
 * width. ExecuteOperator maps each name to a code through a lazily built static table and calls
 * one handler per code. Several drawing handlers first drain the whole stack into the operands
 * buffer with StoreOperands, read it bottom to top, pass ShapeFactory segments to the canvas and
 * then clear the stack. Arithmetic, comparison and stack-shuffling handlers instead leave their
 * result on the stack for the next operator, and the two subroutine handlers load bytes into the
 * shared pathBuilder and run them through RunSubroutine. State shared between operators is the
 * operand stack, the matrixValues store, bitCount and the canvas, all of which the constructor
 * prepares by calling Initialize.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal partial class ContentInterpreter : ContentProcessorBase
{
	/// <summary>
	/// Static name-to-code table shared by every instance; it stays null until the first non-null
	/// name reaches ExecuteOperator.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, int> operatorCodes;

	/// <summary>
	/// Stores the font, font data and render target, then calls Initialize. The assignments must
	/// come first because Initialize builds the canvas from renderTarget.
	/// </summary>
	public ContentInterpreter(IContentContext context, FontBase font, FontData fontData, GlyphMetrics target)
		: base(context)
	{
		pathBuilder = new GlyphBounds();
		fontResources = font;
		pageState = fontData;
		renderTarget = target;
		Initialize();
	}

	/// <summary>
	/// Resets per-glyph state: the current point goes to the origin, and a new canvas, a 48-slot
	/// operand buffer, a 32-slot matrixValues store and a zero bitCount are created. The operand
	/// reader wraps the same stack the handlers pop from. Calling it again discards anything drawn
	/// on the previous canvas.
	/// </summary>
	public void Initialize()
	{
		GraphicsState().Path()
			.SetCurrentPoint(new Point2D(0.0, 0.0));
		canvas = new CanvasPainter(renderTarget);
		// Starting size only; StoreOperands enlarges this buffer when the stack holds more values
		// and never shrinks it.
		operands = new double[48];
		matrixValues = new double[32];
		bitCount = 0;
		operandReader = new OperandReader(OperandStack());
	}

	/// <summary>
	/// Runs once per type before first use, so every instance shares one loaded glyph-name table
	/// for DrawGlyphPair.
	/// </summary>
	static ContentInterpreter()
	{
		glyphNames = new GlyphNameTable();
		glyphNames.Load();
	}

	public GlyphMetrics Target()
	{
		return renderTarget;
	}

	/// <summary>
	/// Null names and names missing from the table are ignored without touching the stack.
	/// </summary>
	public override void ExecuteOperator(string name)
	{
		if (name != null)
		{
			if (operatorCodes == null)
			{
				// Capacity 48 matches the 48 entries, codes 0 to 47. Dictionary.Add throws if two
				// decoded names are equal, so each decoded name must be distinct.
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(48);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 0);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 1);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 2);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 3);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 4);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 5);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 6);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 7);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 8);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 9);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 10);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 11);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 12);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 13);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 14);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 15);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 16);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 17);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 18);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 19);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 20);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 21);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 22);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 23);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 24);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 25);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 26);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 27);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 28);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 29);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 30);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 31);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 32);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 33);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 34);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 35);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 36);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 37);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 38);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 39);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 40);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 41);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 42);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 43);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 44);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 45);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 46);
				dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11), 47);
				operatorCodes = dictionary;
			}
			int value;
			// Each code selects exactly one handler; any operands the handler does not consume
			// stay on the stack for the next operator.
			if (operatorCodes.TryGetValue(name, out value))
			{
				switch (value)
				{
				case 0:
					AdvanceCursorByOperand();
					break;
				case 1:
					ShiftTextLine();
					break;
				case 2:
					AppendVerticalSegment();
					break;
				case 3:
					DrawOffsetAndFlush();
					break;
				case 4:
					SetFillEnabled();
					break;
				case 5:
					SetFillDisabled();
					break;
				case 6:
					ApplyLineCap();
					break;
				case 7:
					DrawPageGlyph();
					break;
				case 8:
					NoOperation();
					break;
				case 9:
					EmitPendingPath();
					break;
				case 10:
					ShiftTextLineCounted();
					break;
				case 11:
					ShiftBlockCounted();
					break;
				case 12:
					FinishBitRow();
					break;
				case 13:
					AppendLineSegment();
					break;
				case 14:
					AppendHorizontalSegment();
					break;
				case 15:
					ShiftTextRun();
					break;
				case 16:
					ResetGraphicsAndStroke();
					break;
				case 17:
					ResetGraphicsAndFill();
					break;
				case 18:
					DrawCurveLoop();
					break;
				case 19:
					DrawCurveSequence();
					break;
				case 20:
					DrawFontGlyph();
					break;
				case 21:
					EndPathWithFlag();
					break;
				case 22:
					StrokeCurves();
					break;
				case 23:
					ApplyBooleanFill();
					break;
				case 24:
					DrawDashPath();
					break;
				case 25:
					ApplyPowerOperator();
					break;
				case 26:
					ApplyAbsOperator();
					break;
				case 27:
					ApplyArcOperator();
					break;
				case 28:
					ApplyMaxOperator();
					break;
				case 29:
					ApplyMinOperator();
					break;
				case 30:
					ApplySqrtOperator();
					break;
				case 31:
					DrawEqualityPath();
					break;
				case 32:
					PopOperand();
					break;
				case 33:
					StoreMatrixValue();
					break;
				case 34:
					LoadMatrixValue();
					break;
				case 35:
					DrawBoundedPath();
					break;
				case 36:
					PushRandomNumber();
					break;
				case 37:
					ApplySumOperator();
					break;
				case 38:
					ApplyNegateOperator();
					break;
				case 39:
					DuplicateOperand();
					break;
				case 40:
					SwapOperands();
					break;
				case 41:
					PushIndexedOperand();
					break;
				case 42:
					CopyOperandRange();
					break;
				case 43:
					DrawNegatedCurves();
					break;
				case 44:
					DrawTwoCurves();
					break;
				case 45:
					DrawMirroredCurves();
					break;
				case 46:
					DrawPairedCurves();
					break;
				case 47:
					ClosePath();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Closes any open subpath, composes a glyph pair when at least four operands are present,
	/// treats a single remaining operand as a width, then finishes the canvas.
	/// </summary>
	public void EmitPendingPath()
	{
		BeginPathSegment();
		if (OperandStack().Count() >= 4)
		{
			DrawGlyphPair();
		}
		// Checked after DrawGlyphPair has popped its four values, so a stack of five yields a pair
		// plus a width.
		if (OperandStack().Count() == 1)
		{
			SetAdvanceWidth(OperandStack().Pop());
		}
		canvas.Finish();
	}

	/// <summary>
	/// Pops four values, top first: the accent code, the base code, then the y and x offsets. Stack
	/// order bottom to top is therefore offsetX, offsetY, baseCode, accentCode.
	/// </summary>
	public void DrawGlyphPair()
	{
		int accentCode = (int)OperandStack().Pop();
		int baseCode = (int)OperandStack().Pop();
		double offsetY = OperandStack().Pop();
		double offsetX = OperandStack().Pop();
		// fontResources.Entries() acts as the set of codes being composed right now; if either
		// code is already there, the call returns without drawing, which keeps a glyph from
		// composing itself again.
		if (fontResources.Entries().Contains(accentCode))
		{
			return;
		}
		if (fontResources.Entries().Contains(baseCode))
		{
			return;
		}
		fontResources.Entries().Add(accentCode);
		fontResources.Entries().Add(baseCode);
		// The finally block removes both codes even if glyph lookup or drawing throws, so the set
		// holds only codes whose composition is still running.
		try
		{
			// The cast to ushort keeps only the low 16 bits of the code, so the glyph-name lookup
			// sees values in 0 to 65535.
			FontKey accentKey = new GlyphName(glyphNames.GetName((ushort)accentCode));
			GlyphMetrics accentGlyph = fontResources.FindGlyph(accentKey);
			FontKey baseKey = new GlyphName(glyphNames.GetName((ushort)baseCode));
			GlyphMetrics baseGlyph = fontResources.FindGlyph(baseKey);
			double x = 0.0;
			double y = 0.0;
			// The offset is applied only when the base glyph is found; otherwise the accent is
			// drawn at (0, 0).
			if (baseGlyph != null)
			{
				x = Target().OriginX() + offsetX;
				y = Target().OriginY() + offsetY;
			}
			if (accentGlyph != null)
			{
				// Only the accent outline is placed at (x, y), for example origin (100, 0) plus
				// offset (20, 300) gives (120, 300). The base outline is drawn without an offset.
				canvas.DrawGlyph(accentGlyph.Outline(), x, y);
			}
			if (baseGlyph != null)
			{
				canvas.DrawGlyph(baseGlyph.Outline());
			}
		}
		finally
		{
			fontResources.Entries().Remove(accentCode);
			fontResources.Entries().Remove(baseCode);
		}
	}

	/// <summary>
	/// Pops dy then dx and adds a move from ShapeFactory.CreateMove, after BeginPathSegment has
	/// closed any open subpath. With the stack [w, dx, dy] the leftover w becomes the width.
	/// </summary>
	public void AppendLineSegment()
	{
		BeginPathSegment();
		if (operandReader.HasTwoOperands())
		{
			double dy = OperandStack().Pop();
			double dx = OperandStack().Pop();
			if (OperandStack().Count() == 1)
			{
				SetAdvanceWidth(OperandStack().Pop());
			}
			LineSegment segment = ShapeFactory.CreateMove(this, dx, dy);
			canvas.Add(segment);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 15));
		}
		// The stack is cleared on both the success and the report path, so stray operands never
		// reach the next operator.
		OperandStack().Clear();
	}

	/// <summary>
	/// Same as AppendLineSegment with one operand taken as dx and dy fixed at 0.
	/// </summary>
	public void AppendHorizontalSegment()
	{
		BeginPathSegment();
		if (operandReader.HasOperand())
		{
			double dx = OperandStack().Pop();
			if (OperandStack().Count() == 1)
			{
				SetAdvanceWidth(OperandStack().Pop());
			}
			LineSegment segment = ShapeFactory.CreateMove(this, dx, 0.0);
			canvas.Add(segment);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Adds the operand to the private NominalWidth; for example a nominal 500 and an operand of
	/// -20 give an advance of 480 along x.
	/// </summary>
	private void SetAdvanceWidth(double value)
	{
		double width = pageState.PrivateValues().NominalWidth + value;
		canvas.SetAdvance(width, 0.0);
	}

	/// <summary>
	/// Same as AppendHorizontalSegment, but the operand becomes dy and dx is 0.
	/// </summary>
	public void AppendVerticalSegment()
	{
		BeginPathSegment();
		if (operandReader.HasOperand())
		{
			double dy = OperandStack().Pop();
			if (OperandStack().Count() == 1)
			{
				SetAdvanceWidth(OperandStack().Pop());
			}
			LineSegment segment = ShapeFactory.CreateMove(this, 0.0, dy);
			canvas.Add(segment);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 2));
		}
		OperandStack().Clear();
	}

	public void DrawOffsetAndFlush()
	{
		DrawOffsetSegments(0);
		OperandStack().Clear();
	}

	/// <summary>
	/// Drains the stack and turns consecutive (dx, dy) pairs into lines, leaving the last
	/// trailingCount values unconsumed. Those values are pushed back in their original order, so a
	/// later call can read them.
	/// </summary>
	public void DrawOffsetSegments(int trailingCount)
	{
		int count = StoreOperands();
		int index = 0;
		while (index < count - trailingCount)
		{
			double dx = operands[index++];
			double dy = operands[index++];
			StraightSegment segment = ShapeFactory.CreateLine(this, dx, dy);
			canvas.Add(segment);
		}
		// For trailingCount 2 this pushes operands[count - 2] and then operands[count - 1],
		// restoring their bottom-to-top order.
		for (int remaining = trailingCount; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				OperandStack().Push(operands[count - remaining]);
			}
		}
	}

	public void SetFillEnabled()
	{
		DrawAlternatingLines(true);
		OperandStack().Clear();
	}

	public void SetFillDisabled()
	{
		DrawAlternatingLines(false);
		OperandStack().Clear();
	}

	/// <summary>
	/// Each operand draws one line, and the axis flips after every line. Starting horizontal, [10,
	/// 20, 30] gives (10, 0), (0, 20), (30, 0).
	/// </summary>
	private void DrawAlternatingLines(bool horizontal)
	{
		int count = StoreOperands();
		int index = 0;
		while (index < count)
		{
			double delta = operands[index++];
			StraightSegment segment;
			if (horizontal)
			{
				segment = ShapeFactory.CreateLine(this, delta, 0.0);
			}
			else
			{
				segment = ShapeFactory.CreateLine(this, 0.0, delta);
			}
			canvas.Add(segment);
			horizontal = !horizontal;
		}
	}

	public void ApplyLineCap()
	{
		DrawCurveSegments(0);
		OperandStack().Clear();
	}

	/// <summary>
	/// Reads the drained operands in groups of six as one curve each, leaving the last
	/// trailingCount values back on the stack in their original order.
	/// </summary>
	public void DrawCurveSegments(int trailingCount)
	{
		int count = StoreOperands();
		int index = 0;
		while (index < count - trailingCount)
		{
			double dx1 = operands[index++];
			double dy1 = operands[index++];
			double dx2 = operands[index++];
			double dy2 = operands[index++];
			double dx3 = operands[index++];
			double dy3 = operands[index++];
			CurveSegment segment = ShapeFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(segment);
		}
		for (int remaining = trailingCount; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				OperandStack().Push(operands[count - remaining]);
			}
		}
	}

	/// <summary>
	/// Each curve takes four operands (dx1, dx2, dy2, dx3) with dy3 fixed at 0. When the count is
	/// not a multiple of four, the first operand alone is dy1 for the first curve. With five
	/// operands a..e, the curve is (b, a, c, d, e, 0).
	/// </summary>
	public void DrawCurveSequence()
	{
		int count = StoreOperands();
		int index = 0;
		while (index < count)
		{
			double dy1 = 0.0;
			double dy3 = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				dy1 = operands[index++];
			}
			double dx1 = operands[index++];
			double dx2 = operands[index++];
			double dy2 = operands[index++];
			double dx3 = operands[index++];
			CurveSegment segment = ShapeFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(segment);
		}
		OperandStack().Clear();
	}

	public void StrokeCurves()
	{
		DrawBezierRun(true);
		OperandStack().Clear();
	}

	/// <summary>
	/// Reads the drained operands in groups of four, switching the starting tangent between
	/// horizontal and vertical for each group. When the count leaves a remainder after division by
	/// four, one extra final operand becomes the otherwise zero end coordinate of the last curve.
	/// </summary>
	public void DrawBezierRun(bool horizontalFirst)
	{
		// With exactly six operands the bottom value is dropped. The five popped values are pushed
		// back in pop order, so the former top ends at the bottom.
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
		int count = StoreOperands();
		int index = 0;
		while (index < count)
		{
			bool verticalStart;
			if (horizontalFirst)
			{
				// index / 4 % 2 gives 0 for indices 0 to 3 and 1 for 4 to 7, so the direction
				// alternates per group. With horizontalFirst true the first group starts
				// horizontal.
				verticalStart = !(index / 4 % 2 == 0);
			}
			else
			{
				verticalStart = index / 4 % 2 == 0;
			}
			double dx1;
			double dy1;
			double dx2;
			double dy2;
			double dx3;
			double dy3;
			if (verticalStart)
			{
				dx1 = 0.0;
				dy3 = 0.0;
				dy1 = operands[index++];
				dx2 = operands[index++];
				dy2 = operands[index++];
				dx3 = operands[index++];
				// Taken only when exactly one operand remains after this group. For
				// horizontalFirst and five operands a..e, the curve is (a, 0, b, c, e, d).
				if (index == count - 1 && count % 4 > 0)
				{
					dy3 = operands[index++];
				}
			}
			else
			{
				dy1 = 0.0;
				dx3 = 0.0;
				dx1 = operands[index++];
				dx2 = operands[index++];
				dy2 = operands[index++];
				dy3 = operands[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					dx3 = operands[index++];
				}
			}
			CurveSegment segment = ShapeFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(segment);
		}
	}

	/// <summary>
	/// Curves take all operands except the last two, which then form one line; with eight operands
	/// this gives one curve and one line.
	/// </summary>
	public void ResetGraphicsAndStroke()
	{
		DrawCurveSegments(2);
		DrawOffsetSegments(0);
		OperandStack().Clear();
	}

	/// <summary>
	/// Lines take all operands except the last six, which then form one curve; with eight operands
	/// this gives one line and one curve.
	/// </summary>
	public void ResetGraphicsAndFill()
	{
		DrawOffsetSegments(6);
		DrawCurveSegments(0);
		OperandStack().Clear();
	}

	public void EndPathWithFlag()
	{
		DrawBezierRun(false);
		OperandStack().Clear();
	}

	/// <summary>
	/// Mirrors DrawCurveSequence on the other axis: each curve takes (dy1, dx2, dy2, dy3) with dx3
	/// = 0, and an unmatched leading operand is dx1 of the first curve.
	/// </summary>
	public void DrawCurveLoop()
	{
		int count = StoreOperands();
		int index = 0;
		while (index < count)
		{
			double dx1 = 0.0;
			double dx3 = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				dx1 = operands[index++];
			}
			double dy1 = operands[index++];
			double dx2 = operands[index++];
			double dy2 = operands[index++];
			double dy3 = operands[index++];
			CurveSegment segment = ShapeFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(segment);
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Builds two full curves from twelve values after the check for 13 operands passes.
	/// </summary>
	public void DrawTwoCurves()
	{
		if (operandReader.HasOperands(13))
		{
			// Discards the top value before popping the twelve coordinates, so only the values
			// below it are drawn.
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
			CurveSegment segment = ShapeFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(segment);
			segment = ShapeFactory.CreateCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
			canvas.Add(segment);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Seven operands give two curves. Every y coordinate is 0 except dy2 of the first curve.
	/// </summary>
	public void DrawNegatedCurves()
	{
		if (operandReader.HasOperands(7))
		{
			double dx6 = OperandStack().Pop();
			double dx5 = OperandStack().Pop();
			double dx4 = OperandStack().Pop();
			double dx3 = OperandStack().Pop();
			double dy2 = OperandStack().Pop();
			double dx2 = OperandStack().Pop();
			double dx1 = OperandStack().Pop();
			CurveSegment segment = ShapeFactory.CreateCurve(this, dx1, 0.0, dx2, dy2, dx3, 0.0);
			canvas.Add(segment);
			segment = ShapeFactory.CreateCurve(this, dx4, 0.0, dx5, 0.0, dx6, 0.0);
			canvas.Add(segment);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Nine operands give two curves: the first uses dx1, dy1, dx2, dy2 and dx3; the second uses
	/// dx4, dx5, dy5 and dx6. The remaining y values are 0.
	/// </summary>
	public void DrawMirroredCurves()
	{
		if (operandReader.HasOperands(9))
		{
			double dx6 = OperandStack().Pop();
			double dy5 = OperandStack().Pop();
			double dx5 = OperandStack().Pop();
			double dx4 = OperandStack().Pop();
			double dx3 = OperandStack().Pop();
			double dy2 = OperandStack().Pop();
			double dx2 = OperandStack().Pop();
			double dy1 = OperandStack().Pop();
			double dx1 = OperandStack().Pop();
			CurveSegment segment = ShapeFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, 0.0);
			canvas.Add(segment);
			segment = ShapeFactory.CreateCurve(this, dx4, 0.0, dx5, dy5, dx6, 0.0);
			canvas.Add(segment);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// The top value is popped before the count check, so it is consumed even when the check fails.
	/// </summary>
	public void DrawPairedCurves()
	{
		double last = OperandStack().Pop();
		if (operandReader.HasOperands(10))
		{
			double dx6 = 0.0;
			double dy6 = 0.0;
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
			// The larger total displacement decides which axis gets the final value. With sums dx
			// 50 and dy -20, |50| > |-20|, so dx6 = last and dy6 = 0. A tie goes to dy6.
			if (Math.Abs(sumX) > Math.Abs(sumY))
			{
				dx6 = last;
			}
			else
			{
				dy6 = last;
			}
			CurveSegment segment = ShapeFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			canvas.Add(segment);
			segment = ShapeFactory.CreateCurve(this, dx4, dy4, dx5, dy5, dx6, dy6);
			canvas.Add(segment);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 0));
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Discards operands in pairs after the reader check passes; a single leftover operand becomes
	/// the width. It adds no segments.
	/// </summary>
	public void AdvanceCursorByOperand()
	{
		if (operandReader.HasTwoOperands())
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
			SetAdvanceWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Same behavior as AdvanceCursorByOperand: pairs are discarded and an odd leftover sets the
	/// width.
	/// </summary>
	public void ShiftTextLine()
	{
		if (operandReader.HasTwoOperands())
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
			SetAdvanceWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Like ShiftTextLine, but each discarded pair adds one to bitCount, which persists across
	/// operators until Initialize resets it.
	/// </summary>
	public void ShiftTextLineCounted()
	{
		if (operandReader.HasTwoOperands())
		{
			OperandStack().Pop();
			OperandStack().Pop();
			bitCount++;
			while (OperandStack().Count() >= 2)
			{
				OperandStack().Pop();
				OperandStack().Pop();
				bitCount++;
			}
		}
		if (OperandStack().Count() == 1)
		{
			SetAdvanceWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Same counting as ShiftTextLineCounted: each discarded pair raises bitCount by one and an odd
	/// leftover becomes the width.
	/// </summary>
	public void ShiftTextRun()
	{
		if (operandReader.HasTwoOperands())
		{
			OperandStack().Pop();
			OperandStack().Pop();
			bitCount++;
			while (OperandStack().Count() >= 2)
			{
				OperandStack().Pop();
				OperandStack().Pop();
				bitCount++;
			}
		}
		if (OperandStack().Count() == 1)
		{
			SetAdvanceWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
	}

	/// <summary>
	/// Counts pairs without the reader check. It then pushes the number of bytes needed to hold
	/// bitCount bits, which stays on the cleared stack for the next operator.
	/// </summary>
	public void ShiftBlockCounted()
	{
		while (OperandStack().Count() > 1)
		{
			OperandStack().Pop();
			OperandStack().Pop();
			bitCount++;
		}
		if (OperandStack().Count() == 1)
		{
			SetAdvanceWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
		// Addition binds tighter than the shift, so this is (bitCount + 7) >> 3, rounding up to
		// whole bytes: 10 bits gives 17 >> 3 = 2.
		OperandStack().Push(bitCount + 7 >> 3);
	}

	/// <summary>
	/// Identical to ShiftBlockCounted, including the byte count pushed after clearing.
	/// </summary>
	public void FinishBitRow()
	{
		while (OperandStack().Count() > 1)
		{
			OperandStack().Pop();
			OperandStack().Pop();
			bitCount++;
		}
		if (OperandStack().Count() == 1)
		{
			SetAdvanceWidth(OperandStack().Pop());
		}
		OperandStack().Clear();
		OperandStack().Push(bitCount + 7 >> 3);
	}

	/// <summary>
	/// Only clears the operand stack; nothing is added to the canvas.
	/// </summary>
	public void ClosePath()
	{
		OperandStack().Clear();
	}

	/// <summary>
	/// The math handlers pop their inputs and push one GeometryMath result; when the reader check
	/// fails they only report, leaving the stack as it was.
	/// </summary>
	public void ApplyAbsOperator()
	{
		if (operandReader.HasOperand())
		{
			double value = OperandStack().Pop();
			OperandStack().Push(GeometryMath.Abs(value));
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
		}
	}

	/// <summary>
	/// The value below the top is passed first and the top second, so the stack [a, b] computes
	/// Arc(a, b).
	/// </summary>
	public void ApplyArcOperator()
	{
		if (operandReader.HasTwoOperands())
		{
			double second = OperandStack().Pop();
			double first = OperandStack().Pop();
			double result = GeometryMath.Arc(first, second);
			OperandStack().Push(result);
			return;
		}
		Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 16));
	}

	public void ApplyMaxOperator()
	{
		if (operandReader.HasTwoOperands())
		{
			double second = OperandStack().Pop();
			double first = OperandStack().Pop();
			double result = GeometryMath.Max(first, second);
			OperandStack().Push(result);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 2));
		}
	}

	public void ApplyMinOperator()
	{
		if (operandReader.HasTwoOperands())
		{
			double second = OperandStack().Pop();
			double first = OperandStack().Pop();
			double result = GeometryMath.Min(first, second);
			OperandStack().Push(result);
			return;
		}
		Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 11));
	}

	public void ApplySqrtOperator()
	{
		if (operandReader.HasOperand())
		{
			double value = OperandStack().Pop();
			double result = GeometryMath.Sqrt(value);
			OperandStack().Push(result);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
		}
	}

	/// <summary>
	/// The Random instance is created on first use and reused afterwards.
	/// </summary>
	public void PushRandomNumber()
	{
		if (random == null)
		{
			random = new System.Random();
		}
		double value = 0.0;
		// NextDouble returns values in [0, 1); redrawing on 0 makes every pushed value strictly
		// greater than 0.
		while (value == 0.0)
		{
			value = random.NextDouble();
		}
		OperandStack().Push(value);
	}

	public void ApplySumOperator()
	{
		if (operandReader.HasTwoOperands())
		{
			double second = OperandStack().Pop();
			double first = OperandStack().Pop();
			double result = GeometryMath.Sum(first, second);
			OperandStack().Push(result);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 5));
		}
	}

	public void ApplyNegateOperator()
	{
		if (operandReader.HasOperand())
		{
			double value = OperandStack().Pop();
			double result = GeometryMath.Negate(value);
			OperandStack().Push(result);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 17));
		}
	}

	public void PopOperand()
	{
		OperandStack().Pop();
	}

	/// <summary>
	/// Exchanges the top two values: [a, b] becomes [b, a].
	/// </summary>
	public void SwapOperands()
	{
		double first = OperandStack().Pop();
		double second = OperandStack().Pop();
		OperandStack().Push(first);
		OperandStack().Push(second);
	}

	/// <summary>
	/// Pops an index i and copies the value i places below the top, 0 meaning the top itself. For
	/// [a, b, c] and i = 1, b is pushed, giving [a, b, c, b]. An index outside the stack pushes 0.
	/// </summary>
	public void PushIndexedOperand()
	{
		long index = (long)OperandStack().Pop();
		if (index >= 0L && index < OperandStack().Count())
		{
			int count = StoreOperands();
			// StoreOperands emptied the stack, so every value is pushed back in order before the
			// copy goes on top.
			double value = operands[count - 1 - index];
			for (int i = 0; i < count; i++)
			{
				OperandStack().Push(operands[i]);
			}
			OperandStack().Push(value);
			return;
		}
		OperandStack().Push(0.0);
	}

	/// <summary>
	/// Pops a shift and then a length, and rotates the top length values by shift positions toward
	/// the top. For [a, b, c, d], length 3 and shift 1 give [a, d, b, c]; shift -1 gives [a, c, d,
	/// b].
	/// </summary>
	public void CopyOperandRange()
	{
		long shift = (long)OperandStack().Pop();
		long length = (long)OperandStack().Pop();
		if (length <= 0L || length > OperandStack().Count())
		{
			// An out-of-range length leaves the rest of the stack untouched, but the two popped
			// parameters are gone.
			return;
		}
		// The C# remainder keeps the sign of shift, so -4 with length 3 becomes -1, and negatives
		// go to the second branch.
		shift %= length;
		int count = StoreOperands();
		// Index of the highest value below the rotated block; values from 0 up to it are pushed
		// back unchanged. A lastBelow of -1 means the whole stack rotates.
		long lastBelow = count - 1 - length;
		for (long i = 0L; i <= lastBelow; i++)
		{
			OperandStack().Push(operands[i]);
		}
		if (shift >= 0L)
		{
			// Positive shift: the last shift values are pushed first, then the rest of the block
			// in order.
			for (long i = count - shift; i < count; i++)
			{
				OperandStack().Push(operands[i]);
			}
			for (long i = lastBelow + 1L; i < count - shift; i++)
			{
				OperandStack().Push(operands[i]);
			}
			return;
		}
		// Negative shift: the block's values after its first |shift| are pushed first, then those
		// first |shift| values.
		for (long i = lastBelow + (int)Math.Abs(shift) + 1L; i < count; i++)
		{
			OperandStack().Push(operands[i]);
		}
		for (long i = lastBelow + 1L; i < lastBelow + (int)Math.Abs(shift) + 1L; i++)
		{
			OperandStack().Push(operands[i]);
		}
	}

	public void DuplicateOperand()
	{
		double value = OperandStack().Pop();
		OperandStack().Push(value);
		OperandStack().Push(value);
	}

	/// <summary>
	/// Pops an index and then the value to store. Indices outside 0 to 31 are ignored, but both
	/// values are still consumed.
	/// </summary>
	public void StoreMatrixValue()
	{
		if (operandReader.HasOperand())
		{
			int index = (int)OperandStack().Pop();
			double value = OperandStack().Pop();
			if (index >= 0 && index < matrixValues.Length)
			{
				matrixValues[index] = value;
			}
		}
	}

	/// <summary>
	/// Replaces the index on the stack with the stored value, or with 0 when the index is outside
	/// the store.
	/// </summary>
	public void LoadMatrixValue()
	{
		if (operandReader.HasOperand())
		{
			int index = (int)OperandStack().Pop();
			if (index >= 0 && index < matrixValues.Length)
			{
				OperandStack().Push(matrixValues[index]);
			}
			else
			{
				OperandStack().Push(0.0);
			}
		}
	}

	/// <summary>
	/// Pushes 1 only when both popped values are nonzero, otherwise 0.
	/// </summary>
	public void ApplyBooleanFill()
	{
		if (!operandReader.HasTwoOperands())
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 1));
			return;
		}
		double second = OperandStack().Pop();
		double first = OperandStack().Pop();
		if (first == 0.0)
		{
			OperandStack().Push(0.0);
		}
		else if (second == 0.0)
		{
			OperandStack().Push(0.0);
		}
		else
		{
			OperandStack().Push(1.0);
		}
	}

	/// <summary>
	/// Pushes 1 when either popped value is nonzero, and 0 only when both are 0.
	/// </summary>
	public void DrawDashPath()
	{
		if (!operandReader.HasTwoOperands())
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 18));
			return;
		}
		double second = OperandStack().Pop();
		double first = OperandStack().Pop();
		if (first != 0.0)
		{
			OperandStack().Push(1.0);
		}
		else if (second != 0.0)
		{
			OperandStack().Push(1.0);
		}
		else
		{
			OperandStack().Push(0.0);
		}
	}

	/// <summary>
	/// Pushes 1 for an input of exactly 0 and 0 for any other value.
	/// </summary>
	public void ApplyPowerOperator()
	{
		if (!operandReader.HasOperand())
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 4));
			return;
		}
		double value = OperandStack().Pop();
		if (value == 0.0)
		{
			OperandStack().Push(1.0);
			return;
		}
		OperandStack().Push(0.0);
	}

	/// <summary>
	/// Pushes 1 when the top two values are exactly equal as doubles, else 0.
	/// </summary>
	public void DrawEqualityPath()
	{
		if (operandReader.HasTwoOperands())
		{
			double second = OperandStack().Pop();
			double first = OperandStack().Pop();
			if (first != second)
			{
				OperandStack().Push(0.0);
				return;
			}
			OperandStack().Push(1.0);
		}
		else
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13));
		}
	}

	/// <summary>
	/// Stack order bottom to top is firstChoice, secondChoice, first, second. firstChoice is kept
	/// when first &lt;= second, otherwise secondChoice.
	/// </summary>
	public void DrawBoundedPath()
	{
		if (!operandReader.HasOperands(4))
		{
			Diagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", 14));
			return;
		}
		double second = OperandStack().Pop();
		double first = OperandStack().Pop();
		double secondChoice = OperandStack().Pop();
		double firstChoice = OperandStack().Pop();
		if (first <= second)
		{
			OperandStack().Push(firstChoice);
		}
		else
		{
			OperandStack().Push(secondChoice);
		}
	}

	/// <summary>
	/// Runs a subroutine from the local subroutine table; a missing operand or an index out of
	/// range after biasing makes the call return silently.
	/// </summary>
	public void DrawPageGlyph()
	{
		if (!operandReader.HasOperand())
		{
			return;
		}
		int index = (int)OperandStack().Pop();
		// The popped operand is offset by the table's bias before the range check, so negative
		// operands can still select valid entries.
		index += pageState.LocalIndex().Bias();
		if (index < 0 || index >= pageState.LocalSubroutines().Count())
		{
			return;
		}
		// pathBuilder is one instance shared by both subroutine handlers; the finally block resets
		// it even when the subroutine throws.
		try
		{
			int offset;
			int length;
			pageState.LocalSubroutines().GetRange(index, out offset, out length);
			pathBuilder.Load(pageState.LocalSubroutines().Data(), offset, length);
			RunSubroutine(pathBuilder);
		}
		finally
		{
			pathBuilder.Reset();
		}
	}

	/// <summary>
	/// Same as DrawPageGlyph, but uses the font's global subroutine table and its bias.
	/// </summary>
	public void DrawFontGlyph()
	{
		if (!operandReader.HasOperand())
		{
			return;
		}
		int index = (int)OperandStack().Pop();
		index += fontResources.FontTables().GlobalIndex().Bias();
		if (index < 0 || index >= fontResources.FontTables().GlobalSubroutines().Count())
		{
			return;
		}
		try
		{
			int offset;
			int length;
			fontResources.FontTables().GlobalSubroutines().GetRange(index, out offset, out length);
			pathBuilder.Load(fontResources.FontTables().GlobalSubroutines().Data(), offset, length);
			RunSubroutine(pathBuilder);
		}
		finally
		{
			pathBuilder.Reset();
		}
	}

	public void NoOperation()
	{
	}

	/// <summary>
	/// Empties the operand stack into operands with operands[0] as the bottom value, and returns
	/// the count. The slot index is computed before each Pop, so for [a, b, c] c goes to slot 2,
	/// then b to 1, then a to 0.
	/// </summary>
	private int StoreOperands()
	{
		int count = OperandStack().Count();
		if (count > operands.Length)
		{
			Array.Resize(ref operands, count);
		}
		while (OperandStack().Count() > 0)
		{
			operands[OperandStack().Count() - 1] = OperandStack().Pop();
		}
		return count;
	}

	/// <summary>
	/// Adds a closing segment only when ShapeFactory.CreateClose returns one, so repeated calls
	/// with nothing open add nothing.
	/// </summary>
	public void BeginPathSegment()
	{
		ClosingSegment segment = ShapeFactory.CreateClose(this);
		if (segment != null)
		{
			canvas.Add(segment);
		}
	}
}
