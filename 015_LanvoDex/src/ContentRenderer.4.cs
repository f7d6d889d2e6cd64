/// <summary>
/// Interprets a stream of named operators over a numeric operand stack and turns them into glyph
/// outline segments collected by a PathBuilder. ExecuteOperator maps each operator name to an index
/// through a table built once and cached in SymbolTables, then dispatches to one handler. Path
/// handlers either pop a fixed number of operands or drain the whole stack into operandBuffer
/// through MoveOperands and walk it from bottom to top, producing moves, lines and cubic curves
/// through SegmentFactory. Arithmetic, comparison and stack-rearranging handlers push results back
/// for later operators, and the two subroutine handlers re-enter Process on the shared
/// subroutineBuffer. Several handlers treat a single leftover operand as a width delta, and
/// hintCount accumulates across operators until Initialize resets it.
/// </summary>
internal class ContentRenderer : ContentProcessorBase
{
	public ContentRenderer(GraphicsContext context, GlyphSource source, PageOptions pageOptions, PageResources pageResources) : base(context)
	{
		subroutineBuffer = new ContentBuffer();
		glyphSource = source;
		options = pageOptions;
		resources = pageResources;
		// Initialize holds all per-run setup, so it can be called again later to reset the
		// renderer without building a new one.
		Initialize();
	}
	public void Initialize()
	{
		// The current path starts at the origin, so the first relative move or line is measured
		// from (0, 0).
		State().GetPath().SetStart(new Point2D(0.0, 0.0));
		pathBuilder = new PathBuilder(resources);
		// Receives the stack contents from MoveOperands, bottom operand at index 0, so at most 48
		// operands fit.
		operandBuffer = new double[48];
		// Backing store for ReadLookupTable and WriteLookupTable; indices outside 0 to 31 are
		// ignored on store and read back as 0.
		transientArray = new double[32];
		hintCount = 0;
		// The guard is built over the same Stack() the handlers pop from, so its checks see the
		// live depth.
		operandCheck = new ItemCountGuard(Stack());
	}
	/// <summary>
	/// One buffer shared by both subroutine handlers; each loads it before Process and resets it in
	/// a finally block.
	/// </summary>
	private ContentBuffer subroutineBuffer;
	private double[] operandBuffer;
	private double[] transientArray;
	private int hintCount;
	private GlyphSource glyphSource;
	private PathBuilder pathBuilder;
	private PageOptions options;
	/// <summary>
	/// Shared by every instance and filled once by the static constructor; DrawBlock uses it to
	/// turn numeric codes into names.
	/// </summary>
	private static NumberTable standardNames;
	private ItemCountGuard operandCheck;
	/// <summary>
	/// Created only on the first SetRenderMode call and reused afterwards.
	/// </summary>
	private System.Random random;
	static ContentRenderer()
	{
		standardNames = new NumberTable();
		standardNames.Load();
	}
	/// <summary>
	/// Returns the PageResources given to the constructor; DrawBlock reads its X and Y offsets when
	/// placing a composed glyph.
	/// </summary>
	public PageResources GetDocument()
	{
		return resources;
	}
	private PageResources resources;
	/// <summary>
	/// A null name returns at once, and a name missing from the table also returns without touching
	/// the stack, so its operands remain for the next operator.
	/// </summary>
	public override void ExecuteOperator(string A_0)
	{
		string name;
		int index;
		int messageKey = 9;
		if ((name = A_0) == null)
		{
			return;
		}
		// The table is built lazily on first use and kept in a static slot, so later calls from
		// any instance reuse it.
		if (SymbolTables.ContentRendererOperators == null)
		{
			// The table holds 48 entries whose values 0 to 47 match the case labels of the switch
			// below.
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(48);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 0);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 1);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 2);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 3);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 4);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 5);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 6);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 7);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 8);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 9);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 10);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 11);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 12);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 13);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 14);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 15);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 16);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 17);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 18);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 19);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 20);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 21);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 22);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 23);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 24);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 25);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 26);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 27);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 28);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 29);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 30);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 31);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 32);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 33);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 34);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 35);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 36);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 37);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 38);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 39);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 40);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 41);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 42);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 43);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 44);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 45);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 46);
			dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", messageKey), 47);
			SymbolTables.ContentRendererOperators = dictionary;
		}
		if (!SymbolTables.ContentRendererOperators.TryGetValue(name, out index))
		{
			return;
		}
		// Each case runs exactly one handler and returns; the mapping from index to handler is
		// fixed by this switch.
		switch (index)
		{
		case 0:
			ProcessSpacing();
			return;
		case 1:
			MoveTextPosition();
			return;
		case 2:
			CurveToXY();
			return;
		case 3:
			StrokeDefault();
			return;
		case 4:
			EnableFill();
			return;
		case 5:
			DisableFill();
			return;
		case 6:
			ClearDash();
			return;
		case 7:
			DrawNestedContent();
			return;
		case 8:
			BeginMarkedContent();
			return;
		case 9:
			ProcessOperators();
			return;
		case 10:
			ShowTextLine();
			return;
		case 11:
			ProcessTextMatrix();
			return;
		case 12:
			NextTextLine();
			return;
		case 13:
			CurveToY();
			return;
		case 14:
			CurveToX();
			return;
		case 15:
			SetFontSize();
			return;
		case 16:
			ApplyLineStyleDefault();
			return;
		case 17:
			ApplyLineStyleSix();
			return;
		case 18:
			DrawCubicRelative();
			return;
		case 19:
			AppendCubicCurve();
			return;
		case 20:
			DrawNamedXObject();
			return;
		case 21:
			ResetStrokeState();
			return;
		case 22:
			EnableStroke();
			return;
		case 23:
			SetColorOperands();
			return;
		case 24:
			SetFillColorOperands();
			return;
		case 25:
			SetGrayOperands();
			return;
		case 26:
			SetLineWidthFromOperand();
			return;
		case 27:
			SetTransform();
			return;
		case 28:
			SetTransformFromOperand();
			return;
		case 29:
			SetScaleFromOperand();
			return;
		case 30:
			SetGrayFromOperand();
			return;
		case 31:
			SetRgbOperands();
			return;
		case 32:
			ApplyOperandNoop();
			return;
		case 33:
			ReadLookupTable();
			return;
		case 34:
			WriteLookupTable();
			return;
		case 35:
			SetCmykOperands();
			return;
		case 36:
			SetRenderMode();
			return;
		case 37:
			SetMatrixFromOperands();
			return;
		case 38:
			SetColorFromOperand();
			return;
		case 39:
			ApplyDoubleOperand();
			return;
		case 40:
			ApplyPairOperands();
			return;
		case 41:
			ProcessArrayOperands();
			return;
		case 42:
			ProcessDashArray();
			return;
		case 43:
			ProcessCurveOperands();
			return;
		case 44:
			ProcessPathOperands();
			return;
		case 45:
			ProcessCurveOperandsV();
			return;
		case 46:
			ProcessCurveAbsolute();
			return;
		case 47:
			EndText();
			return;
		}
	}
	/// <summary>
	/// Flushes any pending shape first, then with four or more operands treats the top four as a
	/// composed glyph. Example: stack [w, x, y, base, accent] has five entries, DrawBlock consumes
	/// four and leaves w, which becomes the width. The path is closed in every case.
	/// </summary>
	public void ProcessOperators()
	{
		EnsureGraphicsState();
		if (Stack().Count() >= 4)
		{
			DrawBlock();
		}
		if (Stack().Count() == 1)
		{
			SetWidth(Stack().Pop());
		}
		pathBuilder.Close();
	}
	/// <summary>
	/// Operands are popped top first: accent code, base code, then the Y and X offsets for placing
	/// the accent.
	/// </summary>
	public void DrawBlock()
	{
		int accentCode = (int)Stack().Pop();
		int baseCode = (int)Stack().Pop();
		double offsetY = Stack().Pop();
		double offsetX = Stack().Pop();
		// PendingCodes marks glyphs being composed further up the call chain; if either code is
		// already there nothing is drawn, although all four operands are already consumed.
		if (glyphSource.PendingCodes().Contains(accentCode))
		{
			return;
		}
		if (glyphSource.PendingCodes().Contains(baseCode))
		{
			return;
		}
		glyphSource.PendingCodes().Add(accentCode);
		glyphSource.PendingCodes().Add(baseCode);
		// The finally block removes both codes even when a lookup throws, so they do not block
		// later compositions.
		try
		{
			// Codes are cast to ushort before lookup, so only their low 16 bits select a name.
			ObjectHandle accentHandle = new NamedHandle(standardNames.GetName((ushort)accentCode));
			PageResources accent = glyphSource.FindGlyph(accentHandle);
			ObjectHandle baseHandle = new NamedHandle(standardNames.GetName((ushort)baseCode));
			PageResources baseGlyph = glyphSource.FindGlyph(baseHandle);
			double x = 0.0;
			double y = 0.0;
			// The offset is computed only when the base glyph is found; otherwise any accent is
			// placed at (0, 0).
			if (baseGlyph != null)
			{
				x = GetDocument().GetOffsetX() + offsetX;
				y = GetDocument().GetOffsetY() + offsetY;
			}
			if (accent != null)
			{
				// The accent outline is added at the computed offset, and the base outline that
				// follows is added without one.
				pathBuilder.Add(accent.GetPath(), x, y);
			}
			if (baseGlyph != null)
			{
				pathBuilder.Add(baseGlyph.GetPath());
			}
		}
		finally
		{
			glyphSource.PendingCodes().Remove(accentCode);
			glyphSource.PendingCodes().Remove(baseCode);
		}
	}
	/// <summary>
	/// Needs two operands: the top is dy and the one below is dx for a relative move. A single
	/// remaining operand below them is taken as a width. Too few operands log a warning and no move
	/// is added.
	/// </summary>
	public void CurveToY()
	{
		int messageKey = 5;
		EnsureGraphicsState();
		if (!operandCheck.HasTwoOperands())
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
		}
		else
		{
			double dy = Stack().Pop();
			double dx = Stack().Pop();
			if (Stack().Count() == 1)
			{
				SetWidth(Stack().Pop());
			}
			PathSegment segment = SegmentFactory.MoveTo(this, dx, dy);
			pathBuilder.Add(segment);
		}
		// Cleared on both paths, so nothing left over reaches the next operator.
		Stack().Clear();
	}
	/// <summary>
	/// Horizontal variant: pops one dx and moves by (dx, 0), with the same optional width handling.
	/// </summary>
	public void CurveToX()
	{
		int messageKey = 3;
		EnsureGraphicsState();
		if (!operandCheck.HasOperand())
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
		}
		else
		{
			double dx = Stack().Pop();
			if (Stack().Count() == 1)
			{
				SetWidth(Stack().Pop());
			}
			PathSegment segment = SegmentFactory.MoveTo(this, dx, 0.0);
			pathBuilder.Add(segment);
		}
		Stack().Clear();
	}
	/// <summary>
	/// The operand is a delta from the nominal width: nominal 500 and operand -20 give an advance
	/// of 480, set horizontally with zero vertical advance.
	/// </summary>
	private void SetWidth(double width)
	{
		double advance = options.GetWidths().NominalWidth + width;
		pathBuilder.SetAdvance(advance, 0.0);
	}
	/// <summary>
	/// Vertical variant: pops one dy and moves by (0, dy), with the same optional width handling.
	/// </summary>
	public void CurveToXY()
	{
		int messageKey = 16;
		EnsureGraphicsState();
		if (!operandCheck.HasOperand())
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
		}
		else
		{
			double dy = Stack().Pop();
			if (Stack().Count() == 1)
			{
				SetWidth(Stack().Pop());
			}
			PathSegment segment = SegmentFactory.MoveTo(this, 0.0, dy);
			pathBuilder.Add(segment);
		}
		Stack().Clear();
	}
	/// <summary>
	/// Every operand pair becomes one relative line.
	/// </summary>
	public void StrokeDefault()
	{
		DrawPathSegments(0);
		Stack().Clear();
	}
	/// <summary>
	/// Reads operand pairs as relative line endpoints but stops before the last A_0 operands, then
	/// pushes those back for the caller. Example: eight operands with A_0 = 6 draw one line from
	/// entries 0 and 1 and push back entries 2 to 7.
	/// </summary>
	public void DrawPathSegments(int A_0)
	{
		int count = MoveOperands();
		int index = 0;
		while (index < count - A_0)
		{
			double x = operandBuffer[index++];
			double y = operandBuffer[index++];
			PathShape line = SegmentFactory.LineTo(this, x, y);
			pathBuilder.Add(line);
		}
		if (A_0 <= 0)
		{
			return;
		}
		// Pushing from count - A_0 up to count - 1 restores the held-back operands in their
		// original bottom-to-top order; the bounds check skips slots below zero when fewer than
		// A_0 operands were present.
		for (int remaining = A_0; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				Stack().Push(operandBuffer[count - remaining]);
			}
		}
	}
	/// <summary>
	/// Alternating lines that start horizontal.
	/// </summary>
	public void EnableFill()
	{
		DrawAlternatingLines(true);
		Stack().Clear();
	}
	/// <summary>
	/// Alternating lines that start vertical.
	/// </summary>
	public void DisableFill()
	{
		DrawAlternatingLines(false);
		Stack().Clear();
	}
	/// <summary>
	/// Each operand is one line length, and the direction flips after each line. Example: [10, 20,
	/// 30] starting horizontal gives (10, 0), (0, 20), (30, 0).
	/// </summary>
	private void DrawAlternatingLines(bool horizontal)
	{
		int count = MoveOperands();
		int index = 0;
		while (index < count)
		{
			double delta = operandBuffer[index++];
			PathShape line;
			if (!horizontal)
			{
				line = SegmentFactory.LineTo(this, 0.0, delta);
			}
			else
			{
				line = SegmentFactory.LineTo(this, delta, 0.0);
			}
			pathBuilder.Add(line);
			horizontal = !horizontal;
		}
	}
	/// <summary>
	/// Every group of six operands becomes one relative curve.
	/// </summary>
	public void ClearDash()
	{
		DrawCurveSegments(0);
		Stack().Clear();
	}
	/// <summary>
	/// Same hold-back scheme as DrawPathSegments but in groups of six values per curve: two
	/// control-point deltas and an end-point delta.
	/// </summary>
	public void DrawCurveSegments(int A_0)
	{
		int count = MoveOperands();
		int index = 0;
		while (index < count - A_0)
		{
			double dx1 = operandBuffer[index++];
			double dy1 = operandBuffer[index++];
			double dx2 = operandBuffer[index++];
			double dy2 = operandBuffer[index++];
			double dx3 = operandBuffer[index++];
			double dy3 = operandBuffer[index++];
			CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
			pathBuilder.Add(curve);
		}
		if (A_0 <= 0)
		{
			return;
		}
		for (int remaining = A_0; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				Stack().Push(operandBuffer[count - remaining]);
			}
		}
	}
	/// <summary>
	/// Curves in groups of four that start and end horizontally, so dy1 and dy3 default to 0. When
	/// the count is not a multiple of four, the first operand becomes dy1 of the first curve only.
	/// Example: [a, b, c, d, e] gives dy1 = a, dx1 = b, dx2 = c, dy2 = d, dx3 = e.
	/// </summary>
	public void AppendCubicCurve()
	{
		int count = MoveOperands();
		int index = 0;
		while (index < count)
		{
			double dy1 = 0.0;
			double dy3 = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				dy1 = operandBuffer[index++];
			}
			double dx1 = operandBuffer[index++];
			double dx2 = operandBuffer[index++];
			double dy2 = operandBuffer[index++];
			double dx3 = operandBuffer[index++];
			CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
			pathBuilder.Add(curve);
		}
		Stack().Clear();
	}
	/// <summary>
	/// Alternating curves whose first one starts horizontally.
	/// </summary>
	public void EnableStroke()
	{
		DrawPath(true);
		Stack().Clear();
	}
	/// <summary>
	/// Curves in groups of four whose start direction alternates with the group parity (index / 4).
	/// With A_0 true the first curve starts horizontally, with false vertically. Each curve ends
	/// perpendicular to its start, and the unused end component stays 0 unless an extra trailing
	/// operand supplies it.
	/// </summary>
	public void DrawPath(bool A_0)
	{
		// With exactly six operands the bottom one is dropped before draining, leaving five values
		// for one curve plus its trailing component.
		if (Stack().Count() == 6)
		{
			double[] saved = new double[5];
			for (int i = 0; i < saved.Length; i++)
			{
				saved[i] = Stack().Pop();
			}
			Stack().Pop();
			for (int i = 0; i < saved.Length; i++)
			{
				Stack().Push(saved[i]);
			}
		}
		int count = MoveOperands();
		int index = 0;
		while (index < count)
		{
			double dx1;
			double dy1;
			double dx2;
			double dy2;
			double dx3;
			double dy3;
			bool verticalStart = A_0 ? !(index / 4 % 2 == 0) : index / 4 % 2 == 0;
			if (verticalStart)
			{
				dx1 = 0.0;
				dy3 = 0.0;
				dy1 = operandBuffer[index++];
				dx2 = operandBuffer[index++];
				dy2 = operandBuffer[index++];
				dx3 = operandBuffer[index++];
				// This fires only when a single operand remains after the four just read. Example:
				// with five operands, index is 4 = count - 1, so the fifth value becomes the end
				// component.
				if (index == count - 1 && count % 4 > 0)
				{
					dy3 = operandBuffer[index++];
				}
			}
			else
			{
				dy1 = 0.0;
				dx3 = 0.0;
				dx1 = operandBuffer[index++];
				dx2 = operandBuffer[index++];
				dy2 = operandBuffer[index++];
				dy3 = operandBuffer[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					dx3 = operandBuffer[index++];
				}
			}
			CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
			pathBuilder.Add(curve);
		}
	}
	/// <summary>
	/// All but the last two operands become curves; DrawCurveSegments pushes those two back and
	/// DrawPathSegments turns them into one closing line. Example: eight operands give one curve
	/// from entries 0 to 5 and a line from entries 6 and 7.
	/// </summary>
	public void ApplyLineStyleDefault()
	{
		DrawCurveSegments(2);
		DrawPathSegments(0);
		Stack().Clear();
	}
	/// <summary>
	/// The reverse order: lines from all but the last six operands, then one curve from those six.
	/// </summary>
	public void ApplyLineStyleSix()
	{
		DrawPathSegments(6);
		DrawCurveSegments(0);
		Stack().Clear();
	}
	/// <summary>
	/// Alternating curves whose first one starts vertically.
	/// </summary>
	public void ResetStrokeState()
	{
		DrawPath(false);
		Stack().Clear();
	}
	/// <summary>
	/// Curves in groups of four that start and end vertically, so dx1 and dx3 default to 0; when
	/// the count is not a multiple of four, the first operand becomes dx1 of the first curve.
	/// </summary>
	public void DrawCubicRelative()
	{
		int count = MoveOperands();
		int index = 0;
		while (index < count)
		{
			double dx1 = 0.0;
			double dx3 = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				dx1 = operandBuffer[index++];
			}
			double dy1 = operandBuffer[index++];
			double dx2 = operandBuffer[index++];
			double dy2 = operandBuffer[index++];
			double dy3 = operandBuffer[index++];
			CurveSegment curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
			pathBuilder.Add(curve);
		}
		Stack().Clear();
	}
	/// <summary>
	/// Needs 13 operands: the top one is discarded, and the twelve below it, read bottom to top,
	/// are the full deltas of two consecutive curves. Extra operands underneath are cleared
	/// afterwards.
	/// </summary>
	public void ProcessPathOperands()
	{
		double dx1;
		double dy1;
		double dx2;
		double dy2;
		double dx3;
		double dy3;
		double dx4;
		double dy4;
		double dx5;
		double dy5;
		double dx6;
		double dy6;
		CurveSegment curve;
		int messageKey = 5;
		if (operandCheck.HasOperands(13))
		{
			Stack().Pop();
			dy6 = Stack().Pop();
			dx6 = Stack().Pop();
			dy5 = Stack().Pop();
			dx5 = Stack().Pop();
			dy4 = Stack().Pop();
			dx4 = Stack().Pop();
			dy3 = Stack().Pop();
			dx3 = Stack().Pop();
			dy2 = Stack().Pop();
			dx2 = Stack().Pop();
			dy1 = Stack().Pop();
			dx1 = Stack().Pop();
			curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
			pathBuilder.Add(curve);
			curve = SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6);
			pathBuilder.Add(curve);
		}
		else
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
		}
		Stack().Clear();
	}
	/// <summary>
	/// Needs seven operands, bottom to top dx1, dx2, dy2, dx3, dx4, dx5, dx6. Only dy2 is vertical,
	/// so the pair rises once in the first curve and the second curve stays level.
	/// </summary>
	public void ProcessCurveOperands()
	{
		double dx1;
		double dy1;
		double dx2;
		double dy2;
		double dx3;
		double dy3;
		double dx4;
		double dy4;
		double dx5;
		double dy5;
		double dx6;
		double dy6;
		CurveSegment curve;
		int messageKey = 14;
		if (operandCheck.HasOperands(7))
		{
			dy6 = 0.0;
			dx6 = Stack().Pop();
			dy5 = 0.0;
			dx5 = Stack().Pop();
			dy4 = 0.0;
			dx4 = Stack().Pop();
			dy3 = 0.0;
			dx3 = Stack().Pop();
			dy2 = Stack().Pop();
			dx2 = Stack().Pop();
			dy1 = 0.0;
			dx1 = Stack().Pop();
			curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
			pathBuilder.Add(curve);
			curve = SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6);
			pathBuilder.Add(curve);
		}
		else
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
		}
		Stack().Clear();
	}
	/// <summary>
	/// Needs nine operands, bottom to top dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5, dx6. The first
	/// curve ends level and the second starts level and ends with dy6 = 0.
	/// </summary>
	public void ProcessCurveOperandsV()
	{
		double dx1;
		double dy1;
		double dx2;
		double dy2;
		double dx3;
		double dy3;
		double dx4;
		double dy4;
		double dx5;
		double dy5;
		double dx6;
		double dy6;
		CurveSegment curve;
		int messageKey = 4;
		if (operandCheck.HasOperands(9))
		{
			dy6 = 0.0;
			dx6 = Stack().Pop();
			dy5 = Stack().Pop();
			dx5 = Stack().Pop();
			dy4 = 0.0;
			dx4 = Stack().Pop();
			dy3 = 0.0;
			dx3 = Stack().Pop();
			dy2 = Stack().Pop();
			dx2 = Stack().Pop();
			dy1 = Stack().Pop();
			dx1 = Stack().Pop();
			curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
			pathBuilder.Add(curve);
			curve = SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6);
			pathBuilder.Add(curve);
		}
		else
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
		}
		Stack().Clear();
	}
	/// <summary>
	/// Pops the top operand before the count check, so the check is made on the remaining ten. The
	/// sum of the first five deltas decides which axis that operand moves. Example: sums X = 40 and
	/// Y = -10 give |40| &gt; |10|, so it becomes dx6 with dy6 = 0; equal magnitudes make it dy6.
	/// </summary>
	public void ProcessCurveAbsolute()
	{
		double dx1;
		double dy1;
		double dx2;
		double dy2;
		double dx3;
		double dy3;
		double dx4;
		double dy4;
		double dx5;
		double dy5;
		double dx6;
		double dy6;
		double sumX;
		double sumY;
		CurveSegment curve;
		int messageKey = 9;
		double last = Stack().Pop();
		if (!operandCheck.HasOperands(10))
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
		}
		else
		{
			dy6 = 0.0;
			dx6 = 0.0;
			dy5 = Stack().Pop();
			dx5 = Stack().Pop();
			dy4 = Stack().Pop();
			dx4 = Stack().Pop();
			dy3 = Stack().Pop();
			dx3 = Stack().Pop();
			dy2 = Stack().Pop();
			dx2 = Stack().Pop();
			dy1 = Stack().Pop();
			dx1 = Stack().Pop();
			sumX = dx1 + dx2 + dx3 + dx4 + dx5;
			sumY = dy1 + dy2 + dy3 + dy4 + dy5;
			if (!(System.Math.Abs(sumX) > System.Math.Abs(sumY)))
			{
				dy6 = last;
			}
			else
			{
				dx6 = last;
			}
			curve = SegmentFactory.CurveTo(this, dx1, dy1, dx2, dy2, dx3, dy3);
			pathBuilder.Add(curve);
			curve = SegmentFactory.CurveTo(this, dx4, dy4, dx5, dy5, dx6, dy6);
			pathBuilder.Add(curve);
		}
		Stack().Clear();
	}
	/// <summary>
	/// Discards operands two at a time; with an odd count the single operand left at the bottom
	/// becomes the width. Example: [w, a, b, c, d] drops two pairs and sets the width from w.
	/// </summary>
	public void ProcessSpacing()
	{
		if (operandCheck.HasTwoOperands())
		{
			Stack().Pop();
			Stack().Pop();
			while (Stack().Count() >= 2)
			{
				Stack().Pop();
				Stack().Pop();
			}
		}
		if (Stack().Count() == 1)
		{
			SetWidth(Stack().Pop());
		}
		Stack().Clear();
	}
	/// <summary>
	/// Same pair-discarding and width handling as ProcessSpacing.
	/// </summary>
	public void MoveTextPosition()
	{
		if (operandCheck.HasTwoOperands())
		{
			Stack().Pop();
			Stack().Pop();
			while (Stack().Count() >= 2)
			{
				Stack().Pop();
				Stack().Pop();
			}
		}
		if (Stack().Count() == 1)
		{
			SetWidth(Stack().Pop());
		}
		Stack().Clear();
	}
	/// <summary>
	/// Like ProcessSpacing, but each discarded pair adds one to hintCount.
	/// </summary>
	public void ShowTextLine()
	{
		if (operandCheck.HasTwoOperands())
		{
			Stack().Pop();
			Stack().Pop();
			hintCount = hintCount + 1;
			while (Stack().Count() >= 2)
			{
				Stack().Pop();
				Stack().Pop();
				hintCount = hintCount + 1;
			}
		}
		if (Stack().Count() == 1)
		{
			SetWidth(Stack().Pop());
		}
		Stack().Clear();
	}
	/// <summary>
	/// Same pair counting as ShowTextLine.
	/// </summary>
	public void SetFontSize()
	{
		if (operandCheck.HasTwoOperands())
		{
			Stack().Pop();
			Stack().Pop();
			hintCount = hintCount + 1;
			while (Stack().Count() >= 2)
			{
				Stack().Pop();
				Stack().Pop();
				hintCount = hintCount + 1;
			}
		}
		if (Stack().Count() == 1)
		{
			SetWidth(Stack().Pop());
		}
		Stack().Clear();
	}
	/// <summary>
	/// Counts any remaining pairs into hintCount, then leaves only ceil(hintCount / 8) on the stack
	/// for the next operator. Example: hintCount 9 gives (9 + 7) &gt;&gt; 3 = 2.
	/// </summary>
	public void ProcessTextMatrix()
	{
		while (Stack().Count() > 1)
		{
			Stack().Pop();
			Stack().Pop();
			hintCount = hintCount + 1;
		}
		if (Stack().Count() == 1)
		{
			SetWidth(Stack().Pop());
		}
		Stack().Clear();
		Stack().Push((hintCount + 7) >> 3);
	}
	/// <summary>
	/// Same counting and result as ProcessTextMatrix.
	/// </summary>
	public void NextTextLine()
	{
		while (Stack().Count() > 1)
		{
			Stack().Pop();
			Stack().Pop();
			hintCount = hintCount + 1;
		}
		if (Stack().Count() == 1)
		{
			SetWidth(Stack().Pop());
		}
		Stack().Clear();
		Stack().Push((hintCount + 7) >> 3);
	}
	public void EndText()
	{
		Stack().Clear();
	}
	/// <summary>
	/// Replaces the top operand with MathHelper.Negate of it; with an empty stack it logs a warning
	/// and leaves the stack unchanged.
	/// </summary>
	public void SetLineWidthFromOperand()
	{
		double value;
		int messageKey = 11;
		if (operandCheck.HasOperand())
		{
			value = Stack().Pop();
			Stack().Push(MathHelper.Negate(value));
			return;
		}
		Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
	}
	/// <summary>
	/// The top operand is the second argument and the one below it is the first; the sum replaces
	/// both. The three following handlers use the same operand order for subtraction, division and
	/// multiplication.
	/// </summary>
	public void SetTransform()
	{
		double second;
		double first;
		double result;
		int messageKey = 6;
		if (operandCheck.HasTwoOperands())
		{
			second = Stack().Pop();
			first = Stack().Pop();
			result = MathHelper.Add(first, second);
			Stack().Push(result);
			return;
		}
		Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
	}
	public void SetTransformFromOperand()
	{
		double second;
		double first;
		double result;
		int messageKey = 15;
		if (operandCheck.HasTwoOperands())
		{
			second = Stack().Pop();
			first = Stack().Pop();
			result = MathHelper.Subtract(first, second);
			Stack().Push(result);
			return;
		}
		Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
	}
	public void SetScaleFromOperand()
	{
		double second;
		double first;
		double result;
		int messageKey = 7;
		if (operandCheck.HasTwoOperands())
		{
			second = Stack().Pop();
			first = Stack().Pop();
			result = MathHelper.Divide(first, second);
			Stack().Push(result);
			return;
		}
		Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
	}
	/// <summary>
	/// Replaces the top operand with its square root from MathHelper.
	/// </summary>
	public void SetGrayFromOperand()
	{
		double value;
		double result;
		int messageKey = 3;
		if (operandCheck.HasOperand())
		{
			value = Stack().Pop();
			result = MathHelper.SquareRoot(value);
			Stack().Push(result);
			return;
		}
		Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
	}
	/// <summary>
	/// NextDouble yields values in [0, 1); the loop redraws on 0, so the pushed value lies strictly
	/// between 0 and 1.
	/// </summary>
	public void SetRenderMode()
	{
		if (random == null)
		{
			random = new System.Random();
		}
		double value = 0.0;
		while (value == 0.0)
		{
			value = random.NextDouble();
		}
		Stack().Push(value);
	}
	public void SetMatrixFromOperands()
	{
		double second;
		double first;
		double result;
		int messageKey = 10;
		if (operandCheck.HasTwoOperands())
		{
			second = Stack().Pop();
			first = Stack().Pop();
			result = MathHelper.Multiply(first, second);
			Stack().Push(result);
			return;
		}
		Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
	}
	/// <summary>
	/// Replaces the top operand with its absolute value from MathHelper.
	/// </summary>
	public void SetColorFromOperand()
	{
		double value;
		double result;
		int messageKey = 1;
		if (operandCheck.HasOperand())
		{
			value = Stack().Pop();
			result = MathHelper.Absolute(value);
			Stack().Push(result);
			return;
		}
		Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
	}
	/// <summary>
	/// Discards the top operand.
	/// </summary>
	public void ApplyOperandNoop()
	{
		Stack().Pop();
	}
	/// <summary>
	/// Swaps the top two operands: the old top is pushed first and ends up second.
	/// </summary>
	public void ApplyPairOperands()
	{
		double first = Stack().Pop();
		double second = Stack().Pop();
		Stack().Push(first);
		Stack().Push(second);
	}
	/// <summary>
	/// Copies the entry at the popped depth, where 0 is the top, onto the top of the stack.
	/// Example: [a, b, c] with position 0 pushes c, and with position 2 pushes a. An out-of-range
	/// position pushes 0 instead.
	/// </summary>
	public void ProcessArrayOperands()
	{
		long position = (long)Stack().Pop();
		if (position < 0L || position >= Stack().Count())
		{
			Stack().Push(0.0);
			return;
		}
		int count = MoveOperands();
		double value = operandBuffer[count - 1 - position];
		for (int i = 0; i < count; i++)
		{
			Stack().Push(operandBuffer[i]);
		}
		Stack().Push(value);
	}
	/// <summary>
	/// Pops a shift and then a length, and rotates the top length entries by the shift; an invalid
	/// length returns with both already consumed. Example: [a, b, c, d], length 3, shift 1 gives
	/// [a, d, b, c]; shift -1 gives [a, c, d, b].
	/// </summary>
	public void ProcessDashArray()
	{
		long shift = (long)Stack().Pop();
		long length = (long)Stack().Pop();
		if (length <= 0L || length > Stack().Count())
		{
			return;
		}
		// C# remainder keeps the sign of the dividend, so a negative shift stays negative and
		// takes the second branch.
		shift %= length;
		int count = MoveOperands();
		// last is the index of the topmost entry below the rotated span; entries 0 to last are
		// pushed back unchanged.
		long last = count - 1 - length;
		for (long i = 0L; i <= last; i++)
		{
			Stack().Push(operandBuffer[i]);
		}
		if (shift >= 0L)
		{
			for (long i = count - shift; i < count; i++)
			{
				Stack().Push(operandBuffer[i]);
			}
			for (long i = last + 1L; i < count - shift; i++)
			{
				Stack().Push(operandBuffer[i]);
			}
		}
		else
		{
			long split = last + System.Math.Abs(shift) + 1L;
			for (long i = split; i < count; i++)
			{
				Stack().Push(operandBuffer[i]);
			}
			for (long i = last + 1L; i < split; i++)
			{
				Stack().Push(operandBuffer[i]);
			}
		}
	}
	/// <summary>
	/// Duplicates the top operand.
	/// </summary>
	public void ApplyDoubleOperand()
	{
		double value = Stack().Pop();
		Stack().Push(value);
		Stack().Push(value);
	}
	/// <summary>
	/// Pops an index from the top, then the value below it, and stores the value at that index; an
	/// out-of-range index discards both.
	/// </summary>
	public void ReadLookupTable()
	{
		int index;
		double value;
		if (!operandCheck.HasOperand())
		{
			return;
		}
		index = (int)Stack().Pop();
		value = Stack().Pop();
		if (index < 0 || index >= transientArray.Length)
		{
			return;
		}
		transientArray[index] = value;
	}
	/// <summary>
	/// Replaces the popped index with the stored value, or with 0 when the index is out of range;
	/// an empty stack returns silently.
	/// </summary>
	public void WriteLookupTable()
	{
		int index;
		if (!operandCheck.HasOperand())
		{
			return;
		}
		index = (int)Stack().Pop();
		if (index < 0 || index >= transientArray.Length)
		{
			Stack().Push(0.0);
			return;
		}
		Stack().Push(transientArray[index]);
	}
	/// <summary>
	/// Logical AND: pushes 1 only when both popped operands are nonzero, otherwise 0.
	/// </summary>
	public void SetColorOperands()
	{
		double first;
		double second;
		int messageKey = 1;
		if (!operandCheck.HasTwoOperands())
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
			return;
		}
		first = Stack().Pop();
		second = Stack().Pop();
		if (second == 0.0 || first == 0.0)
		{
			Stack().Push(0.0);
			return;
		}
		Stack().Push(1.0);
	}
	/// <summary>
	/// Logical OR: pushes 1 when either popped operand is nonzero, otherwise 0.
	/// </summary>
	public void SetFillColorOperands()
	{
		double first;
		double second;
		int messageKey = 12;
		if (!operandCheck.HasTwoOperands())
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
			return;
		}
		first = Stack().Pop();
		second = Stack().Pop();
		if (second != 0.0 || first != 0.0)
		{
			Stack().Push(1.0);
			return;
		}
		Stack().Push(0.0);
	}
	/// <summary>
	/// Logical NOT: pushes 1 for a zero operand and 0 for any other value.
	/// </summary>
	public void SetGrayOperands()
	{
		double value;
		int messageKey = 3;
		if (!operandCheck.HasOperand())
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
			return;
		}
		value = Stack().Pop();
		if (value == 0.0)
		{
			Stack().Push(1.0);
			return;
		}
		Stack().Push(0.0);
	}
	/// <summary>
	/// Equality test: pushes 1 when the two popped operands are exactly equal, otherwise 0.
	/// </summary>
	public void SetRgbOperands()
	{
		double first;
		double second;
		int messageKey = 3;
		if (!operandCheck.HasTwoOperands())
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
			return;
		}
		first = Stack().Pop();
		second = Stack().Pop();
		if (second != first)
		{
			Stack().Push(0.0);
			return;
		}
		Stack().Push(1.0);
	}
	/// <summary>
	/// Bottom to top the operands are chosen, otherwise, value, limit; chosen is pushed when value
	/// &lt;= limit, otherwise the other. A NaN comparison fails and selects otherwise.
	/// </summary>
	public void SetCmykOperands()
	{
		double limit;
		double value;
		double otherwise;
		double chosen;
		int messageKey = 6;
		if (!operandCheck.HasOperands(4))
		{
			Log().Warning(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
			return;
		}
		limit = Stack().Pop();
		value = Stack().Pop();
		otherwise = Stack().Pop();
		chosen = Stack().Pop();
		if (!(value <= limit))
		{
			Stack().Push(otherwise);
			return;
		}
		Stack().Push(chosen);
	}
	/// <summary>
	/// The popped number is offset by the local bias before the range check. Example: bias 107 and
	/// operand -107 select subroutine 0. The selected byte range is run through Process, and the
	/// finally block resets the shared buffer even on failure.
	/// </summary>
	public void DrawNestedContent()
	{
		int number;
		int start;
		int end;
		if (!operandCheck.HasOperand())
		{
			return;
		}
		number = (int)Stack().Pop();
		number += options.LocalBias().Value();
		if (number < 0 || number >= options.LocalSubroutines().Count())
		{
			return;
		}
		try
		{
			options.LocalSubroutines().GetRange(number, out start, out end);
			subroutineBuffer.Load(options.LocalSubroutines().GetData(), start, end);
			Process(subroutineBuffer);
		}
		finally
		{
			subroutineBuffer.Reset();
		}
	}
	/// <summary>
	/// Same scheme using the global bias and global subroutines from the glyph source's font data.
	/// </summary>
	public void DrawNamedXObject()
	{
		int number;
		int start;
		int end;
		if (!operandCheck.HasOperand())
		{
			return;
		}
		number = (int)Stack().Pop();
		number += glyphSource.GetFontData().GlobalBias().Value();
		if (number < 0 || number >= glyphSource.GetFontData().GlobalSubroutines().Count())
		{
			return;
		}
		try
		{
			glyphSource.GetFontData().GlobalSubroutines().GetRange(number, out start, out end);
			subroutineBuffer.Load(glyphSource.GetFontData().GlobalSubroutines().GetData(), start, end);
			Process(subroutineBuffer);
		}
		finally
		{
			subroutineBuffer.Reset();
		}
	}
	public void BeginMarkedContent()
	{
	}
	/// <summary>
	/// Drains the stack into operandBuffer with the bottom operand at index 0. The array index is
	/// evaluated before Pop, so with [a, b, c] the top c lands at slot 2, then b at 1 and a at 0.
	/// Returns the original depth and leaves the stack empty.
	/// </summary>
	private int MoveOperands()
	{
		int count = Stack().Count();
		while (Stack().Count() > 0)
		{
			operandBuffer[Stack().Count() - 1] = Stack().Pop();
		}
		return count;
	}
	/// <summary>
	/// Flushes any shape SegmentFactory has pending into the path before a new move or the final
	/// close.
	/// </summary>
	public void EnsureGraphicsState()
	{
		Shape shape = SegmentFactory.CreateShape(this);
		if (shape != null)
		{
			pathBuilder.Add(shape);
		}
	}
}
