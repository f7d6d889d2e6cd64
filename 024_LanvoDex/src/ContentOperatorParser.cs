/*
 * Interprets a stream of numeric operands and named operators. ExecuteOperator maps each name
 * through a lookup table, built on first use, to one of 48 handlers. Each handler pops values from
 * the inherited stack and either turns them into move, line and curve segments appended to
 * pageCanvas, or replaces them with a computed result. Path handlers first move the whole stack
 * into the operands array through CollectOperands, bottom value first. Two handlers load a
 * numbered routine into pathBuffer and run it through Execute, resetting the buffer in a finally
 * block. The widths array serves as 32 storage slots, and textOpCount carries pair counts from one
 * call to the next.
 */
using System;
using System.Collections.Generic;

internal class ContentOperatorParser : OperatorBase
{
	/// <summary>
	/// Built over the stack in InitializeState; its Has, HasSingle and HasPair checks run before a
	/// handler pops, so a short stack is reported or skipped instead of popped.
	/// </summary>
	public OperandValidator operandValidator;

	/// <summary>
	/// Scratch copy of the stack filled by CollectOperands, with the bottom value at index 0; the
	/// stack must hold at most 48 values when it is collected.
	/// </summary>
	public double[] operands;

	/// <summary>
	/// Thirty-two storage slots written by StoreWidths and read by LoadWidths; indices outside 0 to
	/// 31 are ignored by both.
	/// </summary>
	public double[] widths;

	/// <summary>
	/// Stays null until PushRandomValue first needs it.
	/// </summary>
	public Random random;

	/// <summary>
	/// Shared by PaintXObject and PaintShading, which load a routine into it, execute it, and reset
	/// it in a finally block.
	/// </summary>
	public PathBuffer pathBuffer;

	/// <summary>
	/// Its Records collection guards DrawGlyphRun against re-entering a code already being drawn,
	/// and its CharMap supplies the routines used by PaintShading.
	/// </summary>
	public ResourceCache resourceCache;

	/// <summary>
	/// Supplies the base width added by SetAdvanceWidth and the routines and bias used by
	/// PaintXObject.
	/// </summary>
	public PageGeometry pageGeometry;

	public TextMetrics textMetrics;

	/// <summary>
	/// Increased once per operand pair discarded by SetWordSpacing, SetHorizontalScale,
	/// SetTextLeading and SetFontSize, and reset to zero only in InitializeState.
	/// </summary>
	public int textOpCount;

	public PageCanvas pageCanvas;

	/// <summary>
	/// Static, so a single table built in the static constructor serves every instance.
	/// </summary>
	public static GlyphNameTable glyphNames;

	public ContentOperatorParser(IContentContext context, ResourceCache cache, PageGeometry geometry, TextMetrics metrics)
		: base(context)
	{
		pathBuffer = new PathBuffer();
		resourceCache = cache;
		pageGeometry = geometry;
		textMetrics = metrics;
		// Must run after the fields above are set, because the new PageCanvas takes textMetrics.
		InitializeState();
	}

	/// <summary>
	/// Puts the current point at the origin and replaces the canvas, scratch arrays and counter, so
	/// segments appended before a second call are no longer held by this instance. The validator is
	/// rebuilt over the current stack.
	/// </summary>
	public void InitializeState()
	{
		GetState().GetCurrentPoint().Set(new CoordinatePair(0.0, 0.0));
		pageCanvas = new PageCanvas(textMetrics);
		operands = new double[48];
		widths = new double[32];
		textOpCount = 0;
		operandValidator = new OperandValidator(GetStack());
	}

	static ContentOperatorParser()
	{
		glyphNames = new GlyphNameTable();
		glyphNames.Initialize();
	}

	public TextMetrics GetTextMetrics()
	{
		return textMetrics;
	}

	/// <summary>
	/// Looks the operator name up and dispatches to its handler; a null name or a name not in the
	/// table returns with the stack unchanged.
	/// </summary>
	public override void ExecuteOperator(string operatorName)
	{
		int index;
		int stringKey = 15;
		if (operatorName == null)
		{
			return;
		}
		// The table is built once and stored in the static AlignmentKeywordCache.codeLookup, so
		// later instances and calls skip this block.
		if (AlignmentKeywordCache.codeLookup == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(48);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 0);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 1);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 2);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 3);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 4);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 5);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 6);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 7);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 8);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 9);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 10);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 11);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 12);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 13);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 14);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 15);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 16);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 17);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 18);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 19);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 20);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 21);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 22);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 23);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 24);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 25);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 26);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 27);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 28);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 29);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 30);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 31);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 32);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 33);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 34);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 35);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 36);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 37);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 38);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 39);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 40);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 41);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 42);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 43);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 44);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 45);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 46);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("", stringKey), 47);
			AlignmentKeywordCache.codeLookup = dictionary;
		}
		// index selects a case from 0 to 47 in the switch below.
		if (!AlignmentKeywordCache.codeLookup.TryGetValue(operatorName, out index))
		{
			return;
		}
		switch (index)
		{
		case 0:
			SetTextRise();
			return;
		case 1:
			SetCharacterSpacing();
			return;
		case 2:
			SetLineWidth();
			return;
		case 3:
			SaveGraphicsState();
			return;
		case 4:
			ClipNonZero();
			return;
		case 5:
			ClipEvenOdd();
			return;
		case 6:
			FillPath();
			return;
		case 7:
			PaintXObject();
			return;
		case 8:
			EndInlineImage();
			return;
		case 9:
			RunOperatorLoop();
			return;
		case 10:
			SetWordSpacing();
			return;
		case 11:
			SetTextLeading();
			return;
		case 12:
			SetFontSize();
			return;
		case 13:
			SetTextPosition();
			return;
		case 14:
			SetStrokeColor();
			return;
		case 15:
			SetHorizontalScale();
			return;
		case 16:
			SetLineCap();
			return;
		case 17:
			SetLineJoin();
			return;
		case 18:
			AppendQuadCurve();
			return;
		case 19:
			AppendCubicCurve();
			return;
		case 20:
			PaintShading();
			return;
		case 21:
			StrokeClosedPath();
			return;
		case 22:
			StrokePath();
			return;
		case 23:
			ApplyColorSpace();
			return;
		case 24:
			AppendArc();
			return;
		case 25:
			ApplyCharSpacing();
			return;
		case 26:
			ApplyRotation();
			return;
		case 27:
			ApplyTranslation();
			return;
		case 28:
			ApplyScale();
			return;
		case 29:
			ApplySkew();
			return;
		case 30:
			ApplyMatrix();
			return;
		case 31:
			AppendEllipse();
			return;
		case 32:
			ClosePath();
			return;
		case 33:
			StoreWidths();
			return;
		case 34:
			LoadWidths();
			return;
		case 35:
			ApplyCircle();
			return;
		case 36:
			PushRandomValue();
			return;
		case 37:
			ApplyLineCurve();
			return;
		case 38:
			ApplyFlatness();
			return;
		case 39:
			DuplicateOperand();
			return;
		case 40:
			SetLineMatrix();
			return;
		case 41:
			ApplyTextArray();
			return;
		case 42:
			DrawInlineImage();
			return;
		case 43:
			AppendCurveRectangle();
			return;
		case 44:
			AppendCurves();
			return;
		case 45:
			AppendBezierPath();
			return;
		case 46:
			AppendRectangle();
			return;
		case 47:
			SetTextRenderMode();
			return;
		}
	}

	/// <summary>
	/// Starts an object and, if four or more operands are present, draws from the top four. If
	/// exactly one value is left after that, it is taken as an advance width; any other leftover
	/// count stays on the stack. For example, with the stack holding w, dx, dy, b and a from bottom
	/// to top, DrawGlyphRun takes a, b, dy and dx, and w becomes the advance.
	/// </summary>
	public void RunOperatorLoop()
	{
		StartObject();
		if (GetStack().Count() >= 4)
		{
			DrawGlyphRun();
		}
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		pageCanvas.Complete();
	}

	/// <summary>
	/// Pops the accent code, the base code and then the y and x offsets. If either code is already
	/// listed in Records, it returns without drawing, which stops a code from drawing itself again
	/// through a nested call. Both codes are listed for the duration of the draw and removed in the
	/// finally block, even if resolving fails. The doubles are truncated to int and then to ushort
	/// for the name lookup.
	/// </summary>
	public void DrawGlyphRun()
	{
		int accentCode = (int)GetStack().Pop();
		int baseCode = (int)GetStack().Pop();
		double offsetY = GetStack().Pop();
		double offsetX = GetStack().Pop();
		if (resourceCache.Records.Contains(accentCode) || resourceCache.Records.Contains(baseCode))
		{
			return;
		}
		resourceCache.Records.Add(accentCode);
		resourceCache.Records.Add(baseCode);
		try
		{
			ResourceKey accentKey = new GlyphKey(glyphNames.Lookup((ushort)accentCode));
			TextMetrics accentGlyph = resourceCache.Resolve(accentKey);
			ResourceKey baseKey = new GlyphKey(glyphNames.Lookup((ushort)baseCode));
			TextMetrics baseGlyph = resourceCache.Resolve(baseKey);
			// The accent is placed at the metrics offset plus the popped offsets only when the
			// base glyph resolves; otherwise it stays at 0,0. The base outline is appended without
			// an offset.
			double x = 0.0;
			double y = 0.0;
			if (baseGlyph != null)
			{
				x = GetTextMetrics().GetOffsetX() + offsetX;
				y = GetTextMetrics().GetOffsetY() + offsetY;
			}
			if (accentGlyph != null)
			{
				pageCanvas.Append(accentGlyph.GetOutline(), x, y);
			}
			if (baseGlyph != null)
			{
				pageCanvas.Append(baseGlyph.GetOutline());
			}
		}
		finally
		{
			resourceCache.Records.Remove(accentCode);
			resourceCache.Records.Remove(baseCode);
		}
	}

	/// <summary>
	/// Needs two operands. On failure it reports and clears the whole stack. It pops y (top) and
	/// then x. A single value still below them becomes the advance width, and any deeper values are
	/// discarded by the final Clear.
	/// </summary>
	public void SetTextPosition()
	{
		int messageKey = 3;
		StartObject();
		if (!operandValidator.HasPair())
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			GetStack().Clear();
			return;
		}
		double y = GetStack().Pop();
		double x = GetStack().Pop();
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		PathSegment segment = GeometryFactory.CreateMove(this, x, y);
		pageCanvas.Append(segment);
		GetStack().Clear();
	}

	/// <summary>
	/// The one-operand horizontal form of SetTextPosition: the popped value becomes x and y is 0.
	/// </summary>
	public void SetStrokeColor()
	{
		int messageKey = 18;
		StartObject();
		if (!operandValidator.HasSingle())
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			GetStack().Clear();
			return;
		}
		double x = GetStack().Pop();
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		PathSegment segment = GeometryFactory.CreateMove(this, x, 0.0);
		pageCanvas.Append(segment);
		GetStack().Clear();
	}

	/// <summary>
	/// Adds the configured base width to the popped value. For example, a base width of 500 and a
	/// value of 20 give an advance of 520, with 0 vertical.
	/// </summary>
	private void SetAdvanceWidth(double width)
	{
		double x = pageGeometry.Settings().BaseWidth + width;
		pageCanvas.SetAdvance(x, 0.0);
	}

	/// <summary>
	/// The one-operand vertical form of SetTextPosition: the popped value becomes y and x is 0.
	/// </summary>
	public void SetLineWidth()
	{
		int messageKey = 17;
		StartObject();
		if (!operandValidator.HasSingle())
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			GetStack().Clear();
			return;
		}
		double y = GetStack().Pop();
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		PathSegment segment = GeometryFactory.CreateMove(this, 0.0, y);
		pageCanvas.Append(segment);
		GetStack().Clear();
	}

	public void SaveGraphicsState()
	{
		RestoreGraphicsState(0);
		GetStack().Clear();
	}

	/// <summary>
	/// Collects the stack and turns consecutive pairs into lines until only keep values remain. It
	/// then pushes those last keep values back in their original order. For example, with eight
	/// values and keep 6, one line is made from values 0 and 1, and values 2 to 7 return to the
	/// stack. When fewer than keep values exist, the check at the push skips the missing ones, so
	/// all of them return.
	/// </summary>
	public void RestoreGraphicsState(int keep)
	{
		int count = CollectOperands();
		int index = 0;
		while (index < count - keep)
		{
			double x = operands[index++];
			double y = operands[index++];
			LineSegment line = GeometryFactory.CreateLine(this, x, y);
			pageCanvas.Append(line);
		}
		if (keep <= 0)
		{
			return;
		}
		for (int remaining = keep; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				GetStack().Push(operands[count - remaining]);
			}
		}
	}

	public void ClipNonZero()
	{
		AppendAlternatingLines(true);
		GetStack().Clear();
	}

	public void ClipEvenOdd()
	{
		AppendAlternatingLines(false);
		GetStack().Clear();
	}

	/// <summary>
	/// Each collected value becomes one line, alternating between horizontal and vertical, and the
	/// flag picks the first direction. For example, with true and the values 10, 20 and 30, the
	/// lines are (10,0), (0,20) and (30,0).
	/// </summary>
	private void AppendAlternatingLines(bool horizontal)
	{
		int count = CollectOperands();
		int index = 0;
		while (index < count)
		{
			double delta = operands[index++];
			LineSegment line;
			if (horizontal)
			{
				line = GeometryFactory.CreateLine(this, delta, 0.0);
			}
			else
			{
				line = GeometryFactory.CreateLine(this, 0.0, delta);
			}
			pageCanvas.Append(line);
			horizontal = !horizontal;
		}
	}

	public void FillPath()
	{
		ApplyDashPattern(0);
		GetStack().Clear();
	}

	/// <summary>
	/// Each group of six collected values becomes one curve. Like RestoreGraphicsState, it stops
	/// when keep values remain and pushes them back in order.
	/// </summary>
	public void ApplyDashPattern(int keep)
	{
		int count = CollectOperands();
		int index = 0;
		while (index < count - keep)
		{
			double x1 = operands[index++];
			double y1 = operands[index++];
			double x2 = operands[index++];
			double y2 = operands[index++];
			double x3 = operands[index++];
			double y3 = operands[index++];
			ShapeSegment curve = GeometryFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
			pageCanvas.Append(curve);
		}
		if (keep <= 0)
		{
			return;
		}
		for (int remaining = keep; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				GetStack().Push(operands[count - remaining]);
			}
		}
	}

	/// <summary>
	/// Groups of four values form curves with y1 and y3 set to 0. If the count is not a multiple of
	/// four, the first value becomes y1 of the first curve only. For example, with 5, 1, 2, 3 and
	/// 4, that curve is x1=1, y1=5, x2=2, y2=3, x3=4, y3=0.
	/// </summary>
	public void AppendCubicCurve()
	{
		int count = CollectOperands();
		int index = 0;
		while (index < count)
		{
			double y1 = 0.0;
			double y3 = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				y1 = operands[index++];
			}
			double x1 = operands[index++];
			double x2 = operands[index++];
			double y2 = operands[index++];
			double x3 = operands[index++];
			ShapeSegment curve = GeometryFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
			pageCanvas.Append(curve);
		}
		GetStack().Clear();
	}

	public void StrokePath()
	{
		PaintPath(true);
		GetStack().Clear();
	}

	/// <summary>
	/// With exactly six values, the loop pops five, drops the sixth (the bottom one) and pushes the
	/// five back in popped order. For example, a to f from bottom to top becomes f, e, d, c, b.
	/// </summary>
	public void PaintPath(bool horizontalFirst)
	{
		if (GetStack().Count() == 6)
		{
			double[] kept = new double[5];
			for (int i = 0; i < kept.Length; i++)
			{
				kept[i] = GetStack().Pop();
			}
			GetStack().Pop();
			for (int i = 0; i < kept.Length; i++)
			{
				GetStack().Push(kept[i]);
			}
		}
		// Groups of four alternate between starting horizontal and starting vertical, and
		// horizontalFirst true makes the first group horizontal. When exactly one value is left
		// after a group, it becomes that group's final coordinate. For example, with nine values
		// and true, group 0 is horizontal and group 1 is vertical and takes value 8 as y3.
		int count = CollectOperands();
		int index = 0;
		while (index < count)
		{
			double x1;
			double y1;
			double x2;
			double y2;
			double x3;
			double y3;
			bool verticalStart = horizontalFirst ? (index / 4 % 2 != 0) : (index / 4 % 2 == 0);
			if (verticalStart)
			{
				x1 = 0.0;
				y3 = 0.0;
				y1 = operands[index++];
				x2 = operands[index++];
				y2 = operands[index++];
				x3 = operands[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					y3 = operands[index++];
				}
			}
			else
			{
				y1 = 0.0;
				x3 = 0.0;
				x1 = operands[index++];
				x2 = operands[index++];
				y2 = operands[index++];
				y3 = operands[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					x3 = operands[index++];
				}
			}
			ShapeSegment curve = GeometryFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
			pageCanvas.Append(curve);
		}
	}

	/// <summary>
	/// Curves first, keeping the last two values, which RestoreGraphicsState(0) then turns into one
	/// closing line. With eight values, that gives one curve from values 0 to 5 and a line from
	/// values 6 and 7.
	/// </summary>
	public void SetLineCap()
	{
		ApplyDashPattern(2);
		RestoreGraphicsState(0);
		GetStack().Clear();
	}

	/// <summary>
	/// The reverse order: lines until six values remain, then those six form one curve.
	/// </summary>
	public void SetLineJoin()
	{
		RestoreGraphicsState(6);
		ApplyDashPattern(0);
		GetStack().Clear();
	}

	public void StrokeClosedPath()
	{
		PaintPath(false);
		GetStack().Clear();
	}

	/// <summary>
	/// The mirror of AppendCubicCurve. Each group sets y1, x2, y2 and y3, and x1 and x3 default to
	/// 0. An extra leading value becomes x1 of the first curve.
	/// </summary>
	public void AppendQuadCurve()
	{
		int count = CollectOperands();
		int index = 0;
		while (index < count)
		{
			double x1 = 0.0;
			double x3 = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				x1 = operands[index++];
			}
			double y1 = operands[index++];
			double x2 = operands[index++];
			double y2 = operands[index++];
			double y3 = operands[index++];
			ShapeSegment curve = GeometryFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
			pageCanvas.Append(curve);
		}
		GetStack().Clear();
	}

	/// <summary>
	/// Needs 13 values. The top one is discarded, and the twelve below it, read from bottom to top
	/// as x1, y1 up to x6, y6, form two curves.
	/// </summary>
	public void AppendCurves()
	{
		int messageKey = 10;
		if (operandValidator.Has(13))
		{
			GetStack().Pop();
			double y6 = GetStack().Pop();
			double x6 = GetStack().Pop();
			double y5 = GetStack().Pop();
			double x5 = GetStack().Pop();
			double y4 = GetStack().Pop();
			double x4 = GetStack().Pop();
			double y3 = GetStack().Pop();
			double x3 = GetStack().Pop();
			double y2 = GetStack().Pop();
			double x2 = GetStack().Pop();
			double y1 = GetStack().Pop();
			double x1 = GetStack().Pop();
			ShapeSegment curve = GeometryFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
			pageCanvas.Append(curve);
			curve = GeometryFactory.CreateCurve(this, x4, y4, x5, y5, x6, y6);
			pageCanvas.Append(curve);
		}
		else
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
		}
		GetStack().Clear();
	}

	/// <summary>
	/// Needs seven values, read from bottom to top as x1, x2, y2, x3, x4, x5 and x6; every other y
	/// is 0.
	/// </summary>
	public void AppendCurveRectangle()
	{
		int messageKey = 19;
		if (operandValidator.Has(7))
		{
			double y6 = 0.0;
			double x6 = GetStack().Pop();
			double y5 = 0.0;
			double x5 = GetStack().Pop();
			double y4 = 0.0;
			double x4 = GetStack().Pop();
			double y3 = 0.0;
			double x3 = GetStack().Pop();
			double y2 = GetStack().Pop();
			double x2 = GetStack().Pop();
			double y1 = 0.0;
			double x1 = GetStack().Pop();
			ShapeSegment curve = GeometryFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
			pageCanvas.Append(curve);
			curve = GeometryFactory.CreateCurve(this, x4, y4, x5, y5, x6, y6);
			pageCanvas.Append(curve);
		}
		else
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
		}
		GetStack().Clear();
	}

	/// <summary>
	/// Needs nine values, read from bottom to top as x1, y1, x2, y2, x3, x4, x5, y5 and x6; y3, y4
	/// and y6 are 0.
	/// </summary>
	public void AppendBezierPath()
	{
		int messageKey = 5;
		if (operandValidator.Has(9))
		{
			double y6 = 0.0;
			double x6 = GetStack().Pop();
			double y5 = GetStack().Pop();
			double x5 = GetStack().Pop();
			double y4 = 0.0;
			double x4 = GetStack().Pop();
			double y3 = 0.0;
			double x3 = GetStack().Pop();
			double y2 = GetStack().Pop();
			double x2 = GetStack().Pop();
			double y1 = GetStack().Pop();
			double x1 = GetStack().Pop();
			ShapeSegment curve = GeometryFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
			pageCanvas.Append(curve);
			curve = GeometryFactory.CreateCurve(this, x4, y4, x5, y5, x6, y6);
			pageCanvas.Append(curve);
		}
		else
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
		}
		GetStack().Clear();
	}

	public void AppendRectangle()
	{
		int messageKey = 15;
		// The top value is popped before the check, so the ten-value requirement applies to what
		// lies beneath it.
		double last = GetStack().Pop();
		if (!operandValidator.Has(10))
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			GetStack().Clear();
			return;
		}
		double y6 = 0.0;
		double x6 = 0.0;
		double y5 = GetStack().Pop();
		double x5 = GetStack().Pop();
		double y4 = GetStack().Pop();
		double x4 = GetStack().Pop();
		double y3 = GetStack().Pop();
		double x3 = GetStack().Pop();
		double y2 = GetStack().Pop();
		double x2 = GetStack().Pop();
		double y1 = GetStack().Pop();
		double x1 = GetStack().Pop();
		double sumX = x1 + x2 + x3 + x4 + x5;
		double sumY = y1 + y2 + y3 + y4 + y5;
		// The final value goes to x6 when the x sum is larger in magnitude, and to y6 otherwise,
		// ties included. For example, an x sum of 30 and a y sum of -10 put it in x6.
		if (Math.Abs(sumX) > Math.Abs(sumY))
		{
			x6 = last;
		}
		else
		{
			y6 = last;
		}
		ShapeSegment curve = GeometryFactory.CreateCurve(this, x1, y1, x2, y2, x3, y3);
		pageCanvas.Append(curve);
		curve = GeometryFactory.CreateCurve(this, x4, y4, x5, y5, x6, y6);
		pageCanvas.Append(curve);
		GetStack().Clear();
	}

	/// <summary>
	/// Discards values in pairs while at least two remain, without using them. A single value left
	/// over becomes the advance width. For example, five values lose four and the fifth sets the
	/// advance, while four values leave nothing.
	/// </summary>
	public void SetTextRise()
	{
		if (operandValidator.HasPair())
		{
			GetStack().Pop();
			GetStack().Pop();
			while (GetStack().Count() >= 2)
			{
				GetStack().Pop();
				GetStack().Pop();
			}
		}
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		GetStack().Clear();
	}

	public void SetCharacterSpacing()
	{
		if (operandValidator.HasPair())
		{
			GetStack().Pop();
			GetStack().Pop();
			while (GetStack().Count() >= 2)
			{
				GetStack().Pop();
				GetStack().Pop();
			}
		}
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		GetStack().Clear();
	}

	/// <summary>
	/// Same pair discard as SetTextRise, but each discarded pair also adds one to textOpCount.
	/// </summary>
	public void SetWordSpacing()
	{
		if (operandValidator.HasPair())
		{
			GetStack().Pop();
			GetStack().Pop();
			textOpCount++;
			while (GetStack().Count() >= 2)
			{
				GetStack().Pop();
				GetStack().Pop();
				textOpCount++;
			}
		}
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		GetStack().Clear();
	}

	public void SetHorizontalScale()
	{
		if (operandValidator.HasPair())
		{
			GetStack().Pop();
			GetStack().Pop();
			textOpCount++;
			while (GetStack().Count() >= 2)
			{
				GetStack().Pop();
				GetStack().Pop();
				textOpCount++;
			}
		}
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		GetStack().Clear();
	}

	/// <summary>
	/// Discards pairs and counts them without first checking the validator, and an odd leftover
	/// sets the advance. It then leaves the count divided by eight, rounded up, on the stack. For
	/// example, a textOpCount of 9 pushes (9+7)&gt;&gt;3 = 2.
	/// </summary>
	public void SetTextLeading()
	{
		while (GetStack().Count() > 1)
		{
			GetStack().Pop();
			GetStack().Pop();
			textOpCount++;
		}
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		GetStack().Clear();
		GetStack().Push((double)(textOpCount + 7 >> 3));
	}

	public void SetFontSize()
	{
		while (GetStack().Count() > 1)
		{
			GetStack().Pop();
			GetStack().Pop();
			textOpCount++;
		}
		if (GetStack().Count() == 1)
		{
			SetAdvanceWidth(GetStack().Pop());
		}
		GetStack().Clear();
		GetStack().Push((double)(textOpCount + 7 >> 3));
	}

	/// <summary>
	/// Only empties the stack.
	/// </summary>
	public void SetTextRenderMode()
	{
		GetStack().Clear();
	}

	/// <summary>
	/// This and the MathHelper handlers below replace their operands with the single result; on
	/// underflow they report and leave the stack untouched.
	/// </summary>
	public void ApplyRotation()
	{
		int messageKey = 2;
		if (operandValidator.HasSingle())
		{
			double value = GetStack().Pop();
			GetStack().Push(MathHelper.Rotate(value));
			return;
		}
		GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
	}

	public void ApplyTranslation()
	{
		int messageKey = 4;
		if (operandValidator.HasPair())
		{
			double second = GetStack().Pop();
			double first = GetStack().Pop();
			double result = MathHelper.Translate(first, second);
			GetStack().Push(result);
			return;
		}
		GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
	}

	public void ApplyScale()
	{
		int messageKey = 9;
		if (operandValidator.HasPair())
		{
			double second = GetStack().Pop();
			double first = GetStack().Pop();
			double result = MathHelper.Scale(first, second);
			GetStack().Push(result);
			return;
		}
		GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
	}

	public void ApplySkew()
	{
		int messageKey = 6;
		if (operandValidator.HasPair())
		{
			double second = GetStack().Pop();
			double first = GetStack().Pop();
			double result = MathHelper.Skew(first, second);
			GetStack().Push(result);
			return;
		}
		GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
	}

	public void ApplyMatrix()
	{
		int messageKey = 3;
		if (operandValidator.HasSingle())
		{
			double value = GetStack().Pop();
			double result = MathHelper.Transform(value);
			GetStack().Push(result);
			return;
		}
		GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
	}

	/// <summary>
	/// NextDouble returns values in [0,1), and the loop rejects 0, so the pushed value lies
	/// strictly between 0 and 1.
	/// </summary>
	public void PushRandomValue()
	{
		if (random == null)
		{
			random = new Random();
		}
		double value = 0.0;
		while (value == 0.0)
		{
			value = random.NextDouble();
		}
		GetStack().Push(value);
	}

	public void ApplyLineCurve()
	{
		int messageKey = 17;
		if (operandValidator.HasPair())
		{
			double second = GetStack().Pop();
			double first = GetStack().Pop();
			double result = MathHelper.Curve(first, second);
			GetStack().Push(result);
			return;
		}
		GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
	}

	public void ApplyFlatness()
	{
		int messageKey = 9;
		if (operandValidator.HasSingle())
		{
			double value = GetStack().Pop();
			double result = MathHelper.Flatten(value);
			GetStack().Push(result);
			return;
		}
		GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
	}

	public void ClosePath()
	{
		// Drops the top value.
		GetStack().Pop();
	}

	/// <summary>
	/// Swaps the top two values.
	/// </summary>
	public void SetLineMatrix()
	{
		double first = GetStack().Pop();
		double second = GetStack().Pop();
		GetStack().Push(first);
		GetStack().Push(second);
	}

	/// <summary>
	/// Pops n and pushes a copy of the value n places below the new top, with 0 meaning the top
	/// itself. If n is not below the remaining count, it pushes 0 instead. For example, with a, b
	/// and c and n 0, the stack becomes a, b, c, c.
	/// </summary>
	public void ApplyTextArray()
	{
		long position = (long)GetStack().Pop();
		if (position >= GetStack().Count())
		{
			GetStack().Push(0.0);
			return;
		}
		int count = CollectOperands();
		double value = operands[count - 1 - position];
		for (int i = 0; i < count; i++)
		{
			GetStack().Push(operands[i]);
		}
		GetStack().Push(value);
	}

	/// <summary>
	/// Pops a shift and then a span; a span of zero or less returns with both already consumed.
	/// Otherwise the values from index start+1 upward are pushed back rotated. With a non-negative
	/// shift, the last shift+1 of them come first. With a negative shift, the first |shift| of them
	/// move to the end.
	/// </summary>
	public void DrawInlineImage()
	{
		long shift = (long)GetStack().Pop();
		long span = (long)GetStack().Pop();
		if (span <= 0L)
		{
			return;
		}
		int count = CollectOperands();
		long start = count - 1 - span;
		for (long i = 0L; i < start; i++)
		{
			GetStack().Push(operands[i]);
		}
		if (shift >= 0L)
		{
			for (long i = count - 1 - shift; i < count; i++)
			{
				GetStack().Push(operands[i]);
			}
			for (long i = start + 1L; i < count - 1 - shift; i++)
			{
				GetStack().Push(operands[i]);
			}
		}
		else
		{
			for (long i = start + Math.Abs(shift) + 1L; i < count; i++)
			{
				GetStack().Push(operands[i]);
			}
			for (long i = start + 1L; i < start + Math.Abs(shift) + 1L; i++)
			{
				GetStack().Push(operands[i]);
			}
		}
	}

	public void DuplicateOperand()
	{
		double value = GetStack().Pop();
		GetStack().Push(value);
		GetStack().Push(value);
	}

	/// <summary>
	/// Pops a slot index (truncated to int) and then a value; both are consumed even when the index
	/// is out of range and nothing is stored.
	/// </summary>
	public void StoreWidths()
	{
		if (!operandValidator.HasSingle())
		{
			return;
		}
		int index = (int)GetStack().Pop();
		double value = GetStack().Pop();
		if (index < 0 || index >= widths.Length)
		{
			return;
		}
		widths[index] = value;
	}

	/// <summary>
	/// Replaces the index with the slot's value; an out-of-range index is consumed and nothing is
	/// pushed.
	/// </summary>
	public void LoadWidths()
	{
		if (!operandValidator.HasSingle())
		{
			return;
		}
		int index = (int)GetStack().Pop();
		if (index < 0 || index >= widths.Length)
		{
			return;
		}
		GetStack().Push(widths[index]);
	}

	/// <summary>
	/// Pushes 1 only when both popped values are nonzero, and 0 otherwise.
	/// </summary>
	public void ApplyColorSpace()
	{
		int messageKey = 0;
		if (!operandValidator.HasPair())
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			return;
		}
		double first = GetStack().Pop();
		double second = GetStack().Pop();
		if (second == 0.0 || first == 0.0)
		{
			GetStack().Push(0.0);
			return;
		}
		GetStack().Push(1.0);
	}

	/// <summary>
	/// Pushes 1 when either popped value is nonzero, and 0 only when both are zero.
	/// </summary>
	public void AppendArc()
	{
		int messageKey = 6;
		if (!operandValidator.HasPair())
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			return;
		}
		double first = GetStack().Pop();
		double second = GetStack().Pop();
		if (second != 0.0 || first != 0.0)
		{
			GetStack().Push(1.0);
			return;
		}
		GetStack().Push(0.0);
	}

	/// <summary>
	/// Pushes 1 for a zero operand and 0 for any other value.
	/// </summary>
	public void ApplyCharSpacing()
	{
		int messageKey = 12;
		if (!operandValidator.HasSingle())
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			return;
		}
		double value = GetStack().Pop();
		if (value == 0.0)
		{
			GetStack().Push(1.0);
			return;
		}
		GetStack().Push(0.0);
	}

	/// <summary>
	/// Pushes 1 when the two popped values are equal, and 0 otherwise.
	/// </summary>
	public void AppendEllipse()
	{
		int messageKey = 19;
		if (!operandValidator.HasPair())
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			return;
		}
		double first = GetStack().Pop();
		double second = GetStack().Pop();
		if (second != first)
		{
			GetStack().Push(0.0);
			return;
		}
		GetStack().Push(1.0);
	}

	/// <summary>
	/// Reads four values from bottom to top as chosen, otherwise, left and right. It pushes chosen
	/// when left &lt;= right and otherwise in every other case, including a NaN comparison, because
	/// the test is negated.
	/// </summary>
	public void ApplyCircle()
	{
		int messageKey = 4;
		if (!operandValidator.Has(4))
		{
			GetDiagnostics().Report(LanvoDex.Actions.PdfNamedAction.DecodeString("", messageKey));
			return;
		}
		double right = GetStack().Pop();
		double left = GetStack().Pop();
		double otherwise = GetStack().Pop();
		double chosen = GetStack().Pop();
		if (!(left <= right))
		{
			GetStack().Push(otherwise);
			return;
		}
		GetStack().Push(chosen);
	}

	/// <summary>
	/// Pops an index, adds the local bias, and runs the routine at that position through Execute.
	/// An index outside the routine list after biasing is consumed without effect.
	/// </summary>
	public void PaintXObject()
	{
		if (!operandValidator.HasSingle())
		{
			return;
		}
		int index = (int)GetStack().Pop();
		index += pageGeometry.LocalBias().Value();
		if (index < 0 || index >= pageGeometry.LocalRoutines().Count())
		{
			return;
		}
		try
		{
			int start;
			int length;
			pageGeometry.LocalRoutines().Locate(index, out start, out length);
			pathBuffer.Load(pageGeometry.LocalRoutines().Data(), start, length);
			Execute(pathBuffer);
		}
		finally
		{
			pathBuffer.Reset();
		}
	}

	/// <summary>
	/// Same as PaintXObject, but uses the global bias and routine list from resourceCache.CharMap.
	/// </summary>
	public void PaintShading()
	{
		if (!operandValidator.HasSingle())
		{
			return;
		}
		int index = (int)GetStack().Pop();
		index += resourceCache.CharMap.GlobalBias().Value();
		if (index < 0 || index >= resourceCache.CharMap.GlobalRoutines().Count())
		{
			return;
		}
		try
		{
			int start;
			int length;
			resourceCache.CharMap.GlobalRoutines().Locate(index, out start, out length);
			pathBuffer.Load(resourceCache.CharMap.GlobalRoutines().Data(), start, length);
			Execute(pathBuffer);
		}
		finally
		{
			pathBuffer.Reset();
		}
	}

	/// <summary>
	/// Does nothing, and the stack is left as it is.
	/// </summary>
	public void EndInlineImage()
	{
	}

	/// <summary>
	/// Pops from the top and stores each value at the slot equal to the remaining count, so the
	/// bottom value lands at index 0. For example, 1, 2 and 3 from bottom to top give operands[0]=1
	/// and operands[2]=3, leave the stack empty, and return 3.
	/// </summary>
	private int CollectOperands()
	{
		int count = GetStack().Count();
		while (GetStack().Count() > 0)
		{
			operands[GetStack().Count() - 1] = GetStack().Pop();
		}
		return count;
	}

	/// <summary>
	/// Appends a start marker only when GeometryFactory returns one; a null result appends nothing.
	/// </summary>
	public void StartObject()
	{
		ContentObject start = GeometryFactory.CreateStart(this);
		if (start == null)
		{
			return;
		}
		pageCanvas.Append(start);
	}
}
