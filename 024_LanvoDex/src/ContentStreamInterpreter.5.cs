/*
 * Runs a content stream one operator at a time. ProcessOperator looks the operator string up in a
 * dictionary that is built once and shared, then dispatches the index to one handler. Path
 * handlers read numbers either after an operandReader check or by draining them into operandBuffer
 * with CopyOperandsToBuffer, then build segments or curves with sprἚ and pass each one to
 * renderer. Arithmetic and comparison handlers read values through ᜃ().ᜄ() and write one result
 * back through ᜃ().ᜀ. registerBuffer and opCount keep state between operators, and Initialize must
 * run before any handler.
 */
using System;
using System.Collections.Generic;

internal partial class ContentStreamInterpreter : sprὫ
{
	/// <summary>
	/// The fields are assigned before Initialize runs, because Initialize builds renderer from
	/// origin.
	/// </summary>
	public ContentStreamInterpreter(IPageContext context, sprᭀ resourceSet, IGraphicsState state, Point2D startPoint)
		: base(context)
	{
		pathBuilder = new PathBuilder();
		resources = resourceSet;
		graphicsState = state;
		origin = startPoint;
		Initialize();
	}

	public void Initialize()
	{
		ᜂ().ᜀ().ᜀ(new sprᤢ(0.0, 0.0));
		renderer = new TextRenderer(origin);
		// CopyOperandsToBuffer writes to this array at the pending count minus one, so the
		// handlers rely on at most 48 pending operands.
		operandBuffer = new double[48];
		// Holds 32 registers, indices 0 to 31, for StoreRegisterValue and LoadRegisterValue; the
		// array starts zeroed.
		registerBuffer = new double[32];
		// opCount grows across calls to SetWordSpacing, SetCharacterSpacing, SetHorizontalScale
		// and SetTextRise, and only Initialize sets it back to zero.
		opCount = 0;
		// operandReader is built over the same ᜃ() that the handlers read from, and its boolean
		// results guard those reads.
		operandReader = new OperandReader(ᜃ());
	}

	/// <summary>
	/// glyphTable is static, so it is filled once with glyphTable.ᜀ() and shared by every instance;
	/// ShowPositionedText looks glyph codes up in it.
	/// </summary>
	static ContentStreamInterpreter()
	{
		glyphTable = new GlyphTable();
		glyphTable.ᜀ();
	}

	public Point2D Origin
	{
		get
		{
			return origin;
		}
	}

	/// <summary>
	/// Null and unknown operators return with no effect. The table is stored in OperatorTable.ច on
	/// the first call, and its values 0 to 47 match the case labels below, so a new operator needs
	/// both an entry and a case.
	/// </summary>
	public override void ProcessOperator(string op)
	{
		int stringKey = 6;
		int index;
		if (op == null)
		{
			return;
		}
		if (OperatorTable.ច == null)
		{
			// The capacity of 48 matches the number of entries added below.
			Dictionary<string, int> dictionary = new Dictionary<string, int>(48);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 0);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 1);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 2);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 3);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 4);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 5);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 6);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 7);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 8);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 9);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 10);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 11);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 12);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 13);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 14);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 15);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 16);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 17);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 18);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 19);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 20);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 21);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 22);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 23);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 24);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 25);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 26);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 27);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 28);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 29);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 30);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 31);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 32);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 33);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 34);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 35);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 36);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 37);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 38);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 39);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 40);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 41);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 42);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 43);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 44);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 45);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 46);
			dictionary.Add(LanvoDex.Actions.PdfResetAction.b("", stringKey), 47);
			OperatorTable.ច = dictionary;
		}
		// TryGetValue lets an unrecognised operator return quietly instead of throwing.
		if (!OperatorTable.ច.TryGetValue(op, out index))
		{
			return;
		}
		switch (index)
		{
		case 0:
			SetColorSpace();
			return;
		case 1:
			SetLeading();
			return;
		case 2:
			AppendVerticalLine();
			return;
		case 3:
			StrokePath();
			return;
		case 4:
			FillPath();
			return;
		case 5:
			StrokePathClosed();
			return;
		case 6:
			ClipRectangle();
			return;
		case 7:
			ApplyGraphicsState();
			return;
		case 8:
			BeginPage();
			return;
		case 9:
			RunNextOperator();
			return;
		case 10:
			SetWordSpacing();
			return;
		case 11:
			SetHorizontalScale();
			return;
		case 12:
			SetTextRise();
			return;
		case 13:
			AppendArcSegment();
			return;
		case 14:
			AppendHorizontalLine();
			return;
		case 15:
			SetCharacterSpacing();
			return;
		case 16:
			BeginTextObject();
			return;
		case 17:
			EndTextObject();
			return;
		case 18:
			AppendEllipse();
			return;
		case 19:
			AppendCubicCurve();
			return;
		case 20:
			ApplyResourceState();
			return;
		case 21:
			SetTextRenderingMode();
			return;
		case 22:
			StrokeClosedPath();
			return;
		case 23:
			PushNonZeroFlag();
			return;
		case 24:
			PushZeroFlag();
			return;
		case 25:
			PushIsZero();
			return;
		case 26:
			ApplyAngleTransform();
			return;
		case 27:
			ApplyTrigTransform();
			return;
		case 28:
			ApplySineTransform();
			return;
		case 29:
			ApplyCosineTransform();
			return;
		case 30:
			ApplyTangentTransform();
			return;
		case 31:
			PushInequalityFlag();
			return;
		case 32:
			RestoreGraphicsState();
			return;
		case 33:
			StoreRegisterValue();
			return;
		case 34:
			LoadRegisterValue();
			return;
		case 35:
			PushLessOrEqualFlag();
			return;
		case 36:
			PushRandomValue();
			return;
		case 37:
			ApplyRatioTransform();
			return;
		case 38:
			ApplyRadiansTransform();
			return;
		case 39:
			DuplicateTopOperand();
			return;
		case 40:
			RestoreFromStack();
			return;
		case 41:
			PushArrayOperands();
			return;
		case 42:
			ShowEncodedText();
			return;
		case 43:
			AppendSmoothCurve();
			return;
		case 44:
			AppendCurveSequence();
			return;
		case 45:
			AppendOpenCurve();
			return;
		case 46:
			AppendCurveWithControl();
			return;
		case 47:
			EndPage();
			return;
		}
	}

	/// <summary>
	/// After InitializeCurrentElement, four or more pending values go to ShowPositionedText. The
	/// count is read again afterwards, so whatever it leaves decides whether a single value reaches
	/// ApplyWidth. renderer.ᜀ() runs in every case.
	/// </summary>
	public void RunNextOperator()
	{
		InitializeCurrentElement();
		if (ᜃ().ᜇ() >= 4)
		{
			ShowPositionedText();
		}
		if (ᜃ().ᜇ() == 1)
		{
			ApplyWidth(ᜃ().ᜄ());
		}
		renderer.ᜀ();
	}

	/// <summary>
	/// Reads firstCode, secondCode, offsetY and offsetX, in that order. resources.ᜋ() holds the
	/// codes currently being drawn: if either code is already in it, the call returns, which blocks
	/// re-entry with the same code.
	/// </summary>
	public void ShowPositionedText()
	{
		int firstCode = (int)ᜃ().ᜄ();
		int secondCode = (int)ᜃ().ᜄ();
		double offsetY = ᜃ().ᜄ();
		double offsetX = ᜃ().ᜄ();
		if (resources.ᜋ().Contains(firstCode) || resources.ᜋ().Contains(secondCode))
		{
			return;
		}
		resources.ᜋ().Add(firstCode);
		resources.ᜋ().Add(secondCode);
		// Both codes were added before this try, so the finally removes them even if a lookup or a
		// draw throws.
		try
		{
			// The cast to ushort wraps codes outside 0 to 65535; for example 65537 becomes 1.
			GlyphCode firstGlyph = new sprᴙ(glyphTable.ᜀ((ushort)firstCode));
			Point2D firstEntry = resources.ᜀ(firstGlyph);
			GlyphCode secondGlyph = new sprᴙ(glyphTable.ᜀ((ushort)secondCode));
			Point2D secondEntry = resources.ᜀ(secondGlyph);
			// x and y stay at 0 unless secondEntry was found. In that case they are Origin plus
			// the offsets: Origin.ᜈ() of 10 with offsetX 3 gives x 13.
			double x = 0.0;
			double y = 0.0;
			if (secondEntry != null)
			{
				x = Origin.ᜈ() + offsetX;
				y = Origin.ᜇ() + offsetY;
			}
			if (firstEntry != null)
			{
				renderer.ᜀ(firstEntry.ᜀ(), x, y);
			}
			if (secondEntry != null)
			{
				renderer.ᜀ(secondEntry.ᜀ());
			}
		}
		finally
		{
			resources.ᜋ().Remove(firstCode);
			resources.ᜋ().Remove(secondCode);
		}
	}

	/// <summary>
	/// When operandReader.ᜀ() succeeds, reads dy and then dx, sends a single leftover value to
	/// ApplyWidth, and passes the segment for (dx, dy) to renderer. Otherwise it calls ᜅ().ᜀ with a
	/// PdfResetAction.b value. ᜃ().ᜅ() runs on both paths.
	/// </summary>
	public void AppendArcSegment()
	{
		// Runs first, so any pending element reaches renderer before the new segment does.
		InitializeCurrentElement();
		if (operandReader.ᜀ())
		{
			double dy = ᜃ().ᜄ();
			double dx = ᜃ().ᜄ();
			if (ᜃ().ᜇ() == 1)
			{
				ApplyWidth(ᜃ().ᜄ());
			}
			sprᲁ segment = sprἚ.ᜂ(this, dx, dy);
			renderer.ᜀ(segment);
		}
		else
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 14));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Follows the same flow as AppendArcSegment, but the check is operandReader.ᜁ() and the
	/// segment is (dx, 0).
	/// </summary>
	public void AppendHorizontalLine()
	{
		InitializeCurrentElement();
		if (operandReader.ᜁ())
		{
			double dx = ᜃ().ᜄ();
			if (ᜃ().ᜇ() == 1)
			{
				ApplyWidth(ᜃ().ᜄ());
			}
			sprᲁ segment = sprἚ.ᜂ(this, dx, 0.0);
			renderer.ᜀ(segment);
		}
		else
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 15));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Adds value to graphicsState.ᜁ().ᜁ and passes the sum to renderer with 0.0; for example 500
	/// and -50 give 450.
	/// </summary>
	private void ApplyWidth(double value)
	{
		double width = graphicsState.ᜁ().ᜁ + value;
		renderer.ᜀ(width, 0.0);
	}

	/// <summary>
	/// Follows the same flow as AppendHorizontalLine, with the segment (0, dy).
	/// </summary>
	public void AppendVerticalLine()
	{
		InitializeCurrentElement();
		if (operandReader.ᜁ())
		{
			double dy = ᜃ().ᜄ();
			if (ᜃ().ᜇ() == 1)
			{
				ApplyWidth(ᜃ().ᜄ());
			}
			sprᲁ segment = sprἚ.ᜂ(this, 0.0, dy);
			renderer.ᜀ(segment);
		}
		else
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 3));
		}
		ᜃ().ᜅ();
	}

	public void StrokePath()
	{
		DrawLineSegments(0);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Drains all pending values into operandBuffer and turns pairs into segments up to count -
	/// trailingCount, so that difference is expected to be even. The last trailingCount values are
	/// then written back in their original order for the next call. Example: 8 values with
	/// trailingCount 6 give one segment from buffer[0] and buffer[1], and buffer[2] to buffer[7] go
	/// back.
	/// </summary>
	public void DrawLineSegments(int trailingCount)
	{
		int count = CopyOperandsToBuffer();
		int index = 0;
		while (index < count - trailingCount)
		{
			double dx = operandBuffer[index++];
			double dy = operandBuffer[index++];
			PathSegment segment = sprἚ.ᜀ((IPageContext)this, dx, dy);
			renderer.ᜀ(segment);
		}
		if (trailingCount <= 0)
		{
			return;
		}
		for (int remaining = trailingCount; remaining > 0; remaining--)
		{
			// Skips positions that would fall below zero when trailingCount exceeds count.
			if (count - remaining >= 0)
			{
				ᜃ().ᜀ(operandBuffer[count - remaining]);
			}
		}
	}

	public void FillPath()
	{
		AppendAlternatingLines(true);
		ᜃ().ᜅ();
	}

	public void StrokePathClosed()
	{
		AppendAlternatingLines(false);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Each value becomes one segment, and the axis alternates. Starting horizontal, the values 5,
	/// 7, 9 give (5,0), (0,7), (9,0). FillPath starts on x and StrokePathClosed starts on y.
	/// </summary>
	private void AppendAlternatingLines(bool horizontal)
	{
		int count = CopyOperandsToBuffer();
		int index = 0;
		while (index < count)
		{
			double delta = operandBuffer[index++];
			PathSegment segment;
			if (horizontal)
			{
				segment = sprἚ.ᜀ((IPageContext)this, delta, 0.0);
			}
			else
			{
				segment = sprἚ.ᜀ((IPageContext)this, 0.0, delta);
			}
			renderer.ᜀ(segment);
			horizontal = !horizontal;
		}
	}

	public void ClipRectangle()
	{
		AppendBezierSegments(0);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Drains and writes back like DrawLineSegments, but reads six values per curve. Example: 8
	/// values with trailingCount 2 give one curve, and buffer[6] and buffer[7] are written back.
	/// </summary>
	public void AppendBezierSegments(int trailingCount)
	{
		int count = CopyOperandsToBuffer();
		int index = 0;
		while (index < count - trailingCount)
		{
			double x1 = operandBuffer[index++];
			double y1 = operandBuffer[index++];
			double x2 = operandBuffer[index++];
			double y2 = operandBuffer[index++];
			double x3 = operandBuffer[index++];
			double y3 = operandBuffer[index++];
			sprỺ curve = sprἚ.ᜀ((IPageContext)this, x1, y1, x2, y2, x3, y3);
			renderer.ᜀ(curve);
		}
		if (trailingCount <= 0)
		{
			return;
		}
		for (int remaining = trailingCount; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				ᜃ().ᜀ(operandBuffer[count - remaining]);
			}
		}
	}

	/// <summary>
	/// Each group of four values gives a curve (x1, y1, x2, y2, x3, 0). When count is not a
	/// multiple of four, the first value becomes y1 of the first curve; for example a b c d e give
	/// (b, a, c, d, e, 0).
	/// </summary>
	public void AppendCubicCurve()
	{
		int count = CopyOperandsToBuffer();
		int index = 0;
		while (index < count)
		{
			double y1 = 0.0;
			double y3 = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				y1 = operandBuffer[index++];
			}
			double x1 = operandBuffer[index++];
			double x2 = operandBuffer[index++];
			double y2 = operandBuffer[index++];
			double x3 = operandBuffer[index++];
			sprỺ curve = sprἚ.ᜀ((IPageContext)this, x1, y1, x2, y2, x3, y3);
			renderer.ᜀ(curve);
		}
		ᜃ().ᜅ();
	}

	public void StrokeClosedPath()
	{
		DrawEllipticArc(true);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// If exactly six values are pending, it reads five, reads and discards a sixth, then writes
	/// the five back in the order they were read. Each group of four values gives one curve, and
	/// the orientation alternates by index / 4 % 2.
	/// </summary>
	public void DrawEllipticArc(bool horizontalFirst)
	{
		double x1 = 0.0;
		double y1 = 0.0;
		double x2 = 0.0;
		double y2 = 0.0;
		double x3 = 0.0;
		double y3 = 0.0;
		if (ᜃ().ᜇ() == 6)
		{
			double[] saved = new double[5];
			for (int i = 0; i < saved.Length; i++)
			{
				saved[i] = ᜃ().ᜄ();
			}
			ᜃ().ᜄ();
			for (int i = 0; i < saved.Length; i++)
			{
				ᜃ().ᜀ(saved[i]);
			}
		}
		int count = CopyOperandsToBuffer();
		int index = 0;
		while (index < count)
		{
			// Horizontal groups give (x1, 0, x2, y2, 0, y3) and vertical groups give (0, y1, x2,
			// y2, x3, 0). With horizontalFirst true, group 0 is horizontal.
			bool vertical = horizontalFirst ? index / 4 % 2 != 0 : index / 4 % 2 == 0;
			if (vertical)
			{
				x1 = 0.0;
				y3 = 0.0;
				y1 = operandBuffer[index++];
				x2 = operandBuffer[index++];
				y2 = operandBuffer[index++];
				x3 = operandBuffer[index++];
				// A fifth value at the end of the final group fills the coordinate that would
				// otherwise be zero. With horizontalFirst true, a b c d e give the curve (a, 0, b,
				// c, e, d).
				if (index == count - 1 && count % 4 > 0)
				{
					y3 = operandBuffer[index++];
				}
			}
			else
			{
				y1 = 0.0;
				x3 = 0.0;
				x1 = operandBuffer[index++];
				x2 = operandBuffer[index++];
				y2 = operandBuffer[index++];
				y3 = operandBuffer[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					x3 = operandBuffer[index++];
				}
			}
			sprỺ curve = sprἚ.ᜀ((IPageContext)this, x1, y1, x2, y2, x3, y3);
			renderer.ᜀ(curve);
		}
	}

	/// <summary>
	/// The two values kept back by AppendBezierSegments feed DrawLineSegments; for example 8 values
	/// give one curve and then one line.
	/// </summary>
	public void BeginTextObject()
	{
		AppendBezierSegments(2);
		DrawLineSegments(0);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// DrawLineSegments keeps the last six values back for a single curve; for example 10 values
	/// give two lines and then one curve.
	/// </summary>
	public void EndTextObject()
	{
		DrawLineSegments(6);
		AppendBezierSegments(0);
		ᜃ().ᜅ();
	}

	public void SetTextRenderingMode()
	{
		// Uses the same grouping as StrokeClosedPath, but group 0 is vertical.
		DrawEllipticArc(false);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Mirrors AppendCubicCurve with the axes swapped, giving (x1, y1, x2, y2, 0, y3). An extra
	/// leading value becomes x1, so a b c d give (0, a, b, c, 0, d).
	/// </summary>
	public void AppendEllipse()
	{
		int count = CopyOperandsToBuffer();
		int index = 0;
		while (index < count)
		{
			double x1 = 0.0;
			double x3 = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				x1 = operandBuffer[index++];
			}
			double y1 = operandBuffer[index++];
			double x2 = operandBuffer[index++];
			double y2 = operandBuffer[index++];
			double y3 = operandBuffer[index++];
			sprỺ curve = sprἚ.ᜀ((IPageContext)this, x1, y1, x2, y2, x3, y3);
			renderer.ᜀ(curve);
		}
		ᜃ().ᜅ();
	}

	public void AppendCurveSequence()
	{
		// Requires operandReader.ᜀ(13). The first value read is discarded, and the next twelve
		// fill the two curves, read from y6 down to x1.
		if (operandReader.ᜀ(13))
		{
			ᜃ().ᜄ();
			double y6 = ᜃ().ᜄ();
			double x6 = ᜃ().ᜄ();
			double y5 = ᜃ().ᜄ();
			double x5 = ᜃ().ᜄ();
			double y4 = ᜃ().ᜄ();
			double x4 = ᜃ().ᜄ();
			double y3 = ᜃ().ᜄ();
			double x3 = ᜃ().ᜄ();
			double y2 = ᜃ().ᜄ();
			double x2 = ᜃ().ᜄ();
			double y1 = ᜃ().ᜄ();
			double x1 = ᜃ().ᜄ();
			sprỺ curve = sprἚ.ᜀ((IPageContext)this, x1, y1, x2, y2, x3, y3);
			renderer.ᜀ(curve);
			curve = sprἚ.ᜀ((IPageContext)this, x4, y4, x5, y5, x6, y6);
			renderer.ᜀ(curve);
		}
		else
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 12));
		}
		ᜃ().ᜅ();
	}

	public void AppendSmoothCurve()
	{
		// The seven values give the curves (x1, 0, x2, y2, x3, 0) and (x4, 0, x5, 0, x6, 0).
		if (operandReader.ᜀ(7))
		{
			double y6 = 0.0;
			double x6 = ᜃ().ᜄ();
			double y5 = 0.0;
			double x5 = ᜃ().ᜄ();
			double y4 = 0.0;
			double x4 = ᜃ().ᜄ();
			double y3 = 0.0;
			double x3 = ᜃ().ᜄ();
			double y2 = ᜃ().ᜄ();
			double x2 = ᜃ().ᜄ();
			double y1 = 0.0;
			double x1 = ᜃ().ᜄ();
			sprỺ curve = sprἚ.ᜀ((IPageContext)this, x1, y1, x2, y2, x3, y3);
			renderer.ᜀ(curve);
			curve = sprἚ.ᜀ((IPageContext)this, x4, y4, x5, y5, x6, y6);
			renderer.ᜀ(curve);
		}
		else
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 8));
		}
		ᜃ().ᜅ();
	}

	public void AppendOpenCurve()
	{
		// The nine values give the curves (x1, y1, x2, y2, x3, 0) and (x4, 0, x5, y5, x6, 0).
		if (operandReader.ᜀ(9))
		{
			double y6 = 0.0;
			double x6 = ᜃ().ᜄ();
			double y5 = ᜃ().ᜄ();
			double x5 = ᜃ().ᜄ();
			double y4 = 0.0;
			double x4 = ᜃ().ᜄ();
			double y3 = 0.0;
			double x3 = ᜃ().ᜄ();
			double y2 = ᜃ().ᜄ();
			double x2 = ᜃ().ᜄ();
			double y1 = ᜃ().ᜄ();
			double x1 = ᜃ().ᜄ();
			sprỺ curve = sprἚ.ᜀ((IPageContext)this, x1, y1, x2, y2, x3, y3);
			renderer.ᜀ(curve);
			curve = sprἚ.ᜀ((IPageContext)this, x4, y4, x5, y5, x6, y6);
			renderer.ᜀ(curve);
		}
		else
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 5));
		}
		ᜃ().ᜅ();
	}

	public void AppendCurveWithControl()
	{
		// lastDelta is read before the operandReader.ᜀ(10) check, so it is taken even when the
		// else branch runs.
		double lastDelta = ᜃ().ᜄ();
		if (operandReader.ᜀ(10))
		{
			double y6 = 0.0;
			double x6 = 0.0;
			double y5 = ᜃ().ᜄ();
			double x5 = ᜃ().ᜄ();
			double y4 = ᜃ().ᜄ();
			double x4 = ᜃ().ᜄ();
			double y3 = ᜃ().ᜄ();
			double x3 = ᜃ().ᜄ();
			double y2 = ᜃ().ᜄ();
			double x2 = ᜃ().ᜄ();
			double y1 = ᜃ().ᜄ();
			double x1 = ᜃ().ᜄ();
			double sumX = x1 + x2 + x3 + x4 + x5;
			double sumY = y1 + y2 + y3 + y4 + y5;
			// lastDelta goes on the axis with the larger summed travel: sums of 30 on x and -10 on
			// y put it in x6, and a tie puts it in y6.
			if (Math.Abs(sumX) > Math.Abs(sumY))
			{
				x6 = lastDelta;
			}
			else
			{
				y6 = lastDelta;
			}
			sprỺ curve = sprἚ.ᜀ((IPageContext)this, x1, y1, x2, y2, x3, y3);
			renderer.ᜀ(curve);
			curve = sprἚ.ᜀ((IPageContext)this, x4, y4, x5, y5, x6, y6);
			renderer.ᜀ(curve);
		}
		else
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 1));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// After operandReader.ᜀ() succeeds, values are read in pairs while ᜃ().ᜇ() is at least 2, so
	/// an odd count leaves one value for ApplyWidth.
	/// </summary>
	public void SetColorSpace()
	{
		if (operandReader.ᜀ())
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			while (ᜃ().ᜇ() >= 2)
			{
				ᜃ().ᜄ();
				ᜃ().ᜄ();
			}
		}
		if (ᜃ().ᜇ() == 1)
		{
			ApplyWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Handles operands exactly as SetColorSpace does.
	/// </summary>
	public void SetLeading()
	{
		if (operandReader.ᜀ())
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			while (ᜃ().ᜇ() >= 2)
			{
				ᜃ().ᜄ();
				ᜃ().ᜄ();
			}
		}
		if (ᜃ().ᜇ() == 1)
		{
			ApplyWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Works like SetColorSpace, but adds one to opCount for each pair read.
	/// </summary>
	public void SetWordSpacing()
	{
		if (operandReader.ᜀ())
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			opCount++;
			while (ᜃ().ᜇ() >= 2)
			{
				ᜃ().ᜄ();
				ᜃ().ᜄ();
				opCount++;
			}
		}
		if (ᜃ().ᜇ() == 1)
		{
			ApplyWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Works the same as SetWordSpacing, including the opCount increments.
	/// </summary>
	public void SetCharacterSpacing()
	{
		if (operandReader.ᜀ())
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			opCount++;
			while (ᜃ().ᜇ() >= 2)
			{
				ᜃ().ᜄ();
				ᜃ().ᜄ();
				opCount++;
			}
		}
		if (ᜃ().ᜇ() == 1)
		{
			ApplyWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Reads pairs while more than one value remains, counting each pair in opCount, and sends a
	/// single leftover value to ApplyWidth.
	/// </summary>
	public void SetHorizontalScale()
	{
		while (ᜃ().ᜇ() > 1)
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			opCount++;
		}
		if (ᜃ().ᜇ() == 1)
		{
			ApplyWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
		// (opCount + 7) >> 3 is the running pair total divided by 8 and rounded up: 9 gives 2, 8
		// gives 1 and 0 gives 0.
		ᜃ().ᜀ((double)((opCount + 7) >> 3));
	}

	/// <summary>
	/// Has the same body as SetHorizontalScale and shares the same opCount.
	/// </summary>
	public void SetTextRise()
	{
		while (ᜃ().ᜇ() > 1)
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			opCount++;
		}
		if (ᜃ().ᜇ() == 1)
		{
			ApplyWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
		ᜃ().ᜀ((double)((opCount + 7) >> 3));
	}

	public void EndPage()
	{
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Reads one value and writes MathFunctions.ᜂ(value) back. If operandReader.ᜁ() fails, it calls
	/// ᜅ().ᜀ instead.
	/// </summary>
	public void ApplyAngleTransform()
	{
		if (operandReader.ᜁ())
		{
			double value = ᜃ().ᜄ();
			ᜃ().ᜀ(MathFunctions.ᜂ(value));
			return;
		}
		ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 18));
	}

	/// <summary>
	/// The values are read in reverse of argument order, so second is read before first. The other
	/// two-operand transforms below follow the same pattern.
	/// </summary>
	public void ApplyTrigTransform()
	{
		if (operandReader.ᜀ())
		{
			double second = ᜃ().ᜄ();
			double first = ᜃ().ᜄ();
			double result = MathFunctions.ᜃ(first, second);
			ᜃ().ᜀ(result);
			return;
		}
		ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 1));
	}

	public void ApplySineTransform()
	{
		if (operandReader.ᜀ())
		{
			double second = ᜃ().ᜄ();
			double first = ᜃ().ᜄ();
			double result = MathFunctions.ᜂ(first, second);
			ᜃ().ᜀ(result);
			return;
		}
		ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 11));
	}

	public void ApplyCosineTransform()
	{
		if (operandReader.ᜀ())
		{
			double second = ᜃ().ᜄ();
			double first = ᜃ().ᜄ();
			double result = MathFunctions.ᜁ(first, second);
			ᜃ().ᜀ(result);
			return;
		}
		ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 7));
	}

	public void ApplyTangentTransform()
	{
		if (operandReader.ᜁ())
		{
			double value = ᜃ().ᜄ();
			double result = MathFunctions.ᜁ(value);
			ᜃ().ᜀ(result);
			return;
		}
		ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 11));
	}

	/// <summary>
	/// eja is created on first use and then reused. NextDouble returns values in [0, 1), and the
	/// loop retries on exactly 0, so the value written is in (0, 1).
	/// </summary>
	public void PushRandomValue()
	{
		if (eja == null)
		{
			eja = new Random();
		}
		double value = 0.0;
		while (value == 0.0)
		{
			value = eja.NextDouble();
		}
		ᜃ().ᜀ(value);
	}

	public void ApplyRatioTransform()
	{
		if (operandReader.ᜀ())
		{
			double second = ᜃ().ᜄ();
			double first = ᜃ().ᜄ();
			double result = MathFunctions.ᜀ(first, second);
			ᜃ().ᜀ(result);
			return;
		}
		ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 10));
	}

	public void ApplyRadiansTransform()
	{
		if (operandReader.ᜁ())
		{
			double value = ᜃ().ᜄ();
			double result = MathFunctions.ᜀ(value);
			ᜃ().ᜀ(result);
			return;
		}
		ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 11));
	}

	/// <summary>
	/// Reads one value and discards it.
	/// </summary>
	public void RestoreGraphicsState()
	{
		ᜃ().ᜄ();
	}

	/// <summary>
	/// Reads two values and writes them back in the order they were read.
	/// </summary>
	public void RestoreFromStack()
	{
		double first = ᜃ().ᜄ();
		double second = ᜃ().ᜄ();
		ᜃ().ᜀ(first);
		ᜃ().ᜀ(second);
	}

	/// <summary>
	/// Reads a position and writes 0.0 if it is negative or not below the remaining count.
	/// Otherwise it writes every buffered value back unchanged and then appends the value at count
	/// - 1 - position. Example: 4, 5, 6 with position 1 give 4, 5, 6, 5. The cast truncates, so 1.9
	/// acts as 1.
	/// </summary>
	public void PushArrayOperands()
	{
		long position = (long)ᜃ().ᜄ();
		if (position < 0L || position >= ᜃ().ᜇ())
		{
			ᜃ().ᜀ(0.0);
			return;
		}
		int count = CopyOperandsToBuffer();
		double value = operandBuffer[count - 1 - position];
		for (int i = 0; i < count; i++)
		{
			ᜃ().ᜀ(operandBuffer[i]);
		}
		ᜃ().ᜀ(value);
	}

	/// <summary>
	/// Reads shift and then groupSize, and returns if groupSize is not positive. Values up to
	/// lastBelow go back unchanged, and the top groupSize values are rotated. Example: a b c d e
	/// with groupSize 3 give lastBelow 1; shift 1 writes a b e c d, and shift -1 writes a b d e c.
	/// </summary>
	public void ShowEncodedText()
	{
		long shift = (long)ᜃ().ᜄ();
		long groupSize = (long)ᜃ().ᜄ();
		if (groupSize <= 0L)
		{
			return;
		}
		int count = CopyOperandsToBuffer();
		long lastBelow = count - 1 - groupSize;
		for (long i = 0L; i <= lastBelow; i++)
		{
			ᜃ().ᜀ(operandBuffer[i]);
		}
		if (shift >= 0L)
		{
			for (long i = count - shift; i < count; i++)
			{
				ᜃ().ᜀ(operandBuffer[i]);
			}
			for (long i = lastBelow + 1L; i < count - shift; i++)
			{
				ᜃ().ᜀ(operandBuffer[i]);
			}
			return;
		}
		long split = lastBelow + (int)Math.Abs(shift) + 1L;
		for (long i = split; i < count; i++)
		{
			ᜃ().ᜀ(operandBuffer[i]);
		}
		for (long i = lastBelow + 1L; i < split; i++)
		{
			ᜃ().ᜀ(operandBuffer[i]);
		}
	}

	public void DuplicateTopOperand()
	{
		double value = ᜃ().ᜄ();
		ᜃ().ᜀ(value);
		ᜃ().ᜀ(value);
	}

	/// <summary>
	/// Reads the register index before the value. An index outside 0 to 31 drops both values
	/// without storing. The cast truncates, so 2.7 selects register 2.
	/// </summary>
	public void StoreRegisterValue()
	{
		if (!operandReader.ᜁ())
		{
			return;
		}
		int register = (int)ᜃ().ᜄ();
		double value = ᜃ().ᜄ();
		if (register < 0 || register >= registerBuffer.Length)
		{
			return;
		}
		registerBuffer[register] = value;
	}

	/// <summary>
	/// An index outside 0 to 31 writes 0.0, and so does a register that was never stored.
	/// </summary>
	public void LoadRegisterValue()
	{
		if (!operandReader.ᜁ())
		{
			return;
		}
		int register = (int)ᜃ().ᜄ();
		if (register < 0 || register >= registerBuffer.Length)
		{
			ᜃ().ᜀ(0.0);
			return;
		}
		ᜃ().ᜀ(registerBuffer[register]);
	}

	/// <summary>
	/// Writes 1.0 only when both values are non-zero; NaN is not equal to 0.0, so it counts as
	/// non-zero.
	/// </summary>
	public void PushNonZeroFlag()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 2));
			return;
		}
		double second = ᜃ().ᜄ();
		double first = ᜃ().ᜄ();
		if (first == 0.0 || second == 0.0)
		{
			ᜃ().ᜀ(0.0);
			return;
		}
		ᜃ().ᜀ(1.0);
	}

	/// <summary>
	/// Writes 1.0 when either value is non-zero, and 0.0 only when both are zero.
	/// </summary>
	public void PushZeroFlag()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 14));
			return;
		}
		double second = ᜃ().ᜄ();
		double first = ᜃ().ᜄ();
		if (first != 0.0 || second != 0.0)
		{
			ᜃ().ᜀ(1.0);
			return;
		}
		ᜃ().ᜀ(0.0);
	}

	/// <summary>
	/// Writes 1.0 for 0.0 and for -0.0, because they compare equal, and 0.0 for anything else.
	/// </summary>
	public void PushIsZero()
	{
		if (!operandReader.ᜁ())
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 10));
			return;
		}
		double value = ᜃ().ᜄ();
		if (value == 0.0)
		{
			ᜃ().ᜀ(1.0);
			return;
		}
		ᜃ().ᜀ(0.0);
	}

	/// <summary>
	/// Writes 1.0 when the two values are equal and 0.0 when they differ. NaN never equals itself,
	/// so a NaN operand gives 0.0.
	/// </summary>
	public void PushInequalityFlag()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 14));
			return;
		}
		double second = ᜃ().ᜄ();
		double first = ᜃ().ᜄ();
		if (first != second)
		{
			ᜃ().ᜀ(0.0);
			return;
		}
		ᜃ().ᜀ(1.0);
	}

	/// <summary>
	/// Requires operandReader.ᜀ(4) and reads limit, value, otherwise and chosen in that order. The
	/// negated test sends NaN comparisons to otherwise.
	/// </summary>
	public void PushLessOrEqualFlag()
	{
		if (!operandReader.ᜀ(4))
		{
			ᜅ().ᜀ(LanvoDex.Actions.PdfResetAction.b("", 13));
			return;
		}
		double limit = ᜃ().ᜄ();
		double value = ᜃ().ᜄ();
		double otherwise = ᜃ().ᜄ();
		double chosen = ᜃ().ᜄ();
		if (!(value <= limit))
		{
			ᜃ().ᜀ(otherwise);
			return;
		}
		ᜃ().ᜀ(chosen);
	}

	/// <summary>
	/// Reads an index, adds graphicsState.ᜀ().ᜀ() to it, and returns unless the result is below
	/// graphicsState.ᜃ().ᜅ(). For example, 3 plus 100 selects entry 103. The offset and length of
	/// that entry load a slice into pathBuilder, which is passed to ᜀ.
	/// </summary>
	public void ApplyGraphicsState()
	{
		if (!operandReader.ᜁ())
		{
			return;
		}
		int value = (int)ᜃ().ᜄ();
		value += graphicsState.ᜀ().ᜀ();
		if (value >= graphicsState.ᜃ().ᜅ())
		{
			return;
		}
		try
		{
			int offset;
			int length;
			graphicsState.ᜃ().ᜀ(value, out offset, out length);
			pathBuilder.ᜀ(graphicsState.ᜃ().ᜀ(), offset, length);
			ᜀ(pathBuilder);
		}
		finally
		{
			pathBuilder.ᜁ();
		}
	}

	/// <summary>
	/// Follows the same steps as ApplyGraphicsState, but takes the added value and the entries from
	/// resources.ᜍ().
	/// </summary>
	public void ApplyResourceState()
	{
		if (!operandReader.ᜁ())
		{
			return;
		}
		int value = (int)ᜃ().ᜄ();
		value += resources.ᜍ().ᜅ().ᜀ();
		if (value >= resources.ᜍ().ᜈ().ᜅ())
		{
			return;
		}
		try
		{
			int offset;
			int length;
			resources.ᜍ().ᜈ().ᜀ(value, out offset, out length);
			pathBuilder.ᜀ(resources.ᜍ().ᜈ().ᜀ(), offset, length);
			ᜀ(pathBuilder);
		}
		finally
		{
			pathBuilder.ᜁ();
		}
	}

	public void BeginPage()
	{
	}

	/// <summary>
	/// Returns the count read before draining. C# evaluates the array index before calling ᜃ().ᜄ(),
	/// so each value is stored at the count seen just before it is read, and the callers treat
	/// operandBuffer[0] as the first operand of a group.
	/// </summary>
	private int CopyOperandsToBuffer()
	{
		int result = ᜃ().ᜇ();
		while (ᜃ().ᜇ() > 0)
		{
			operandBuffer[ᜃ().ᜇ() - 1] = ᜃ().ᜄ();
		}
		return result;
	}

	/// <summary>
	/// Passes the element from sprἚ.ᜀ(this) to renderer only when it is not null.
	/// </summary>
	public void InitializeCurrentElement()
	{
		PaintElement element = sprἚ.ᜀ((IPageContext)this);
		if (element != null)
		{
			renderer.ᜀ(element);
		}
	}
}
