/*
 * Turns a sequence of operator names into path geometry and value changes. ProcessOperator maps
 * each name to an integer code through a shared table that is built on the first call, then
 * dispatches to a handler. Handlers read numbers through ᜃ(), hand any leftovers back through
 * ᜃ().ᜀ, and build lines and curves with the sprᦲ factory methods, which they append to
 * pathCanvas. ProcessNestedContent and ProcessNestedResource feed a byte range back into the base
 * ᜀ method through ResultBuffer. The scratch buffer, the slot array and pendingCount persist
 * between operators until InitializeState runs again.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class PdfContentProcessor : sprᮤ
{
	/// <summary>
	/// Shared by every instance; the static constructor creates it and calls ᜀ() once, before any
	/// instance can use it in ShowGlyphs.
	/// </summary>
	private static sprᩏ glyphEncoder;
	private gc pathCanvas;
	private sprᵿ ResultBuffer;
	private sprᵵ resources;
	private spr᩿ pageContext;
	/// <summary>
	/// Scratch space of 48 entries that MoveOperandsToBuffer fills and that ShowArray, CurveTo and
	/// the other bulk handlers read back; it is reused by every handler.
	/// </summary>
	private double[] operandBuffer;
	/// <summary>
	/// 32 entries read and written only by StoreSlot and LoadSlot; indexes outside 0..31 are
	/// ignored on store and give 0.0 on load.
	/// </summary>
	private double[] slots;
	/// <summary>
	/// Created on the first ApplyRandomOperator call and kept afterwards; InitializeState does not
	/// reset it.
	/// </summary>
	private Random randomSource;
	/// <summary>
	/// Grows by one for each value pair discarded in ShowTextNextLine, ShowTextLine,
	/// ShowTextWithWordSpacing and ApplyMoveTextLine. It is reset to zero only by InitializeState.
	/// </summary>
	private int pendingCount;
	private sprṫ operandReader;
	private sprែ baseTransform;

	/// <summary>
	/// The three arguments must be stored before InitializeState runs, because InitializeState
	/// builds pathCanvas from baseTransform.
	/// </summary>
	public PdfContentProcessor(sprṕ A_0, sprᵵ A_1, spr᩿ A_2, sprែ A_3)
		: base(A_0)
	{
		ResultBuffer = new sprᵿ();
		resources = A_1;
		pageContext = A_2;
		baseTransform = A_3;
		InitializeState();
	}

	static PdfContentProcessor()
	{
		glyphEncoder = new sprᩏ();
		glyphEncoder.ᜀ();
	}

	/// <summary>
	/// Also usable as a reset: it replaces pathCanvas, both arrays and operandReader and clears
	/// pendingCount. operandReader is built over ᜃ(), so its checks look at the same values the
	/// handlers read.
	/// </summary>
	public void InitializeState()
	{
		ᜂ().ᜀ().ᜀ(new qi(0.0, 0.0));
		pathCanvas = new gc(baseTransform);
		operandBuffer = new double[48];
		slots = new double[32];
		pendingCount = 0;
		operandReader = new sprṫ(ᜃ());
	}

	public sprែ Transform()
	{
		return baseTransform;
	}

	/// <summary>
	/// A null name and a name missing from the table both return without any effect. Each handler
	/// decides for itself whether to call ᜃ().ᜅ() afterwards; for example, the arithmetic handlers
	/// and NoOperation do not.
	/// </summary>
	public override void ProcessOperator(string A_0)
	{
		string name = A_0;
		if (name == null)
		{
			return;
		}
		int stringKey = 4;
		// The table is built once, when the static OperatorCodes is still null, and later calls
		// reuse it; the code values 0..47 must match the case labels below.
		if (OperatorTable.OperatorCodes == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(48);
			dictionary.Add(PdfNamedAction.b("ত", stringKey), 0);
			dictionary.Add(PdfNamedAction.b("শ", stringKey), 1);
			dictionary.Add(PdfNamedAction.b("ষ", stringKey), 2);
			dictionary.Add(PdfNamedAction.b("স", stringKey), 3);
			dictionary.Add(PdfNamedAction.b("হ", stringKey), 4);
			dictionary.Add(PdfNamedAction.b("়", stringKey), 5);
			dictionary.Add(PdfNamedAction.b("ଅ", stringKey), 6);
			dictionary.Add(PdfNamedAction.b("ଆ", stringKey), 7);
			dictionary.Add(PdfNamedAction.b("ଇ", stringKey), 8);
			dictionary.Add(PdfNamedAction.b("ଈ", stringKey), 9);
			dictionary.Add(PdfNamedAction.b("ଉ", stringKey), 10);
			dictionary.Add(PdfNamedAction.b("ଊ", stringKey), 11);
			dictionary.Add(PdfNamedAction.b("ଋ", stringKey), 12);
			dictionary.Add(PdfNamedAction.b("ଌ", stringKey), 13);
			dictionary.Add(PdfNamedAction.b("଍", stringKey), 14);
			dictionary.Add(PdfNamedAction.b("଎", stringKey), 15);
			dictionary.Add(PdfNamedAction.b("ଏ", stringKey), 16);
			dictionary.Add(PdfNamedAction.b("ଐ", stringKey), 17);
			dictionary.Add(PdfNamedAction.b("଑", stringKey), 18);
			dictionary.Add(PdfNamedAction.b("଒", stringKey), 19);
			dictionary.Add(PdfNamedAction.b("ଓ", stringKey), 20);
			dictionary.Add(PdfNamedAction.b("ଔ", stringKey), 21);
			dictionary.Add(PdfNamedAction.b("କ", stringKey), 22);
			dictionary.Add(PdfNamedAction.b("খ", stringKey), 23);
			dictionary.Add(PdfNamedAction.b("গ", stringKey), 24);
			dictionary.Add(PdfNamedAction.b("ঘ", stringKey), 25);
			dictionary.Add(PdfNamedAction.b("ঙ", stringKey), 26);
			dictionary.Add(PdfNamedAction.b("চ", stringKey), 27);
			dictionary.Add(PdfNamedAction.b("ছ", stringKey), 28);
			dictionary.Add(PdfNamedAction.b("জ", stringKey), 29);
			dictionary.Add(PdfNamedAction.b("ঝ", stringKey), 30);
			dictionary.Add(PdfNamedAction.b("ঞ", stringKey), 31);
			dictionary.Add(PdfNamedAction.b("ট", stringKey), 32);
			dictionary.Add(PdfNamedAction.b("ঠ", stringKey), 33);
			dictionary.Add(PdfNamedAction.b("ড", stringKey), 34);
			dictionary.Add(PdfNamedAction.b("ঢ", stringKey), 35);
			dictionary.Add(PdfNamedAction.b("ণ", stringKey), 36);
			dictionary.Add(PdfNamedAction.b("ত", stringKey), 37);
			dictionary.Add(PdfNamedAction.b("থ", stringKey), 38);
			dictionary.Add(PdfNamedAction.b("দ", stringKey), 39);
			dictionary.Add(PdfNamedAction.b("ধ", stringKey), 40);
			dictionary.Add(PdfNamedAction.b("ন", stringKey), 41);
			dictionary.Add(PdfNamedAction.b("঩", stringKey), 42);
			dictionary.Add(PdfNamedAction.b("প", stringKey), 43);
			dictionary.Add(PdfNamedAction.b("ফ", stringKey), 44);
			dictionary.Add(PdfNamedAction.b("ব", stringKey), 45);
			dictionary.Add(PdfNamedAction.b("ভ", stringKey), 46);
			dictionary.Add(PdfNamedAction.b("ম", stringKey), 47);
			OperatorTable.OperatorCodes = dictionary;
		}
		int code;
		if (!OperatorTable.OperatorCodes.TryGetValue(name, out code))
		{
			return;
		}
		switch (code)
		{
		case 0:
			PopTwoOperands();
			break;
		case 1:
			ShowTextWithSpacing();
			break;
		case 2:
			VerticalLineTo();
			break;
		case 3:
			ApplyFlatness();
			break;
		case 4:
			FillOperator();
			break;
		case 5:
			StrokePath();
			break;
		case 6:
			ApplyDashPhase();
			break;
		case 7:
			ProcessNestedContent();
			break;
		case 8:
			NoOperation();
			break;
		case 9:
			ApplyCloseSubpath();
			break;
		case 10:
			ShowTextNextLine();
			break;
		case 11:
			ShowTextWithWordSpacing();
			break;
		case 12:
			ApplyMoveTextLine();
			break;
		case 13:
			LineTo();
			break;
		case 14:
			ApplyLineWidth();
			break;
		case 15:
			ShowTextLine();
			break;
		case 16:
			ApplyLineCapOperator();
			break;
		case 17:
			ApplyLineJoinOperator();
			break;
		case 18:
			CurveToFinal();
			break;
		case 19:
			ApplyTextMatrix();
			break;
		case 20:
			ProcessNestedResource();
			break;
		case 21:
			ApplyStrokeFlagOperator();
			break;
		case 22:
			ApplyClipOperator();
			break;
		case 23:
			ApplyEqualsOperator();
			break;
		case 24:
			ApplyNotEqualsOperator();
			break;
		case 25:
			ApplyNotOperator();
			break;
		case 26:
			ApplyUnaryMath();
			break;
		case 27:
			ApplyAddOperator();
			break;
		case 28:
			ApplySubtractOperator();
			break;
		case 29:
			ApplyCurveOperator();
			break;
		case 30:
			ApplyNegateOperator();
			break;
		case 31:
			ApplyGreaterOperator();
			break;
		case 32:
			DiscardOperand();
			break;
		case 33:
			StoreSlot();
			break;
		case 34:
			LoadSlot();
			break;
		case 35:
			ApplyConditionalOperator();
			break;
		case 36:
			ApplyRandomOperator();
			break;
		case 37:
			ApplyDivideOperator();
			break;
		case 38:
			ApplyAbsOperator();
			break;
		case 39:
			DuplicateOperand();
			break;
		case 40:
			SwapOperands();
			break;
		case 41:
			ApplyIndexOperator();
			break;
		case 42:
			RollOperands();
			break;
		case 43:
			ConcatMatrixPair();
			break;
		case 44:
			ConcatCurves();
			break;
		case 45:
			ConcatMatrixFromStack();
			break;
		case 46:
			ApplyRectangle();
			break;
		case 47:
			EndText();
			break;
		}
	}

	/// <summary>
	/// When four or more values are available, ShowGlyphs takes four of them. Then, if exactly one
	/// value is left, it becomes an advance width before pathCanvas.ᜀ() runs.
	/// </summary>
	public void ApplyCloseSubpath()
	{
		EnsureStateLoaded();
		if (ᜃ().ᜇ() >= 4)
		{
			ShowGlyphs();
		}
		if (ᜃ().ᜇ() == 1)
		{
			SetAdvanceWidth(ᜃ().ᜄ());
		}
		pathCanvas.ᜀ();
	}

	/// <summary>
	/// The four values are read in this order: accent code, base code, Y offset, X offset. Codes
	/// already held in resources.ᜋ() stop the method at once, and the finally block removes both
	/// codes again. A nested call with the same codes therefore returns without drawing. Each code
	/// is cut to its low 16 bits before encoding, so 65601 becomes 65.
	/// </summary>
	public void ShowGlyphs()
	{
		int accentCode = (int)ᜃ().ᜄ();
		int baseCode = (int)ᜃ().ᜄ();
		double offsetY = ᜃ().ᜄ();
		double offsetX = ᜃ().ᜄ();
		if (resources.ᜋ().Contains(accentCode) || resources.ᜋ().Contains(baseCode))
		{
			return;
		}
		resources.ᜋ().Add(accentCode);
		resources.ᜋ().Add(baseCode);
		try
		{
			sprᤜ accentName = new hc(glyphEncoder.ᜀ((int)(ushort)accentCode));
			sprែ accentGlyph = resources.ᜁ(accentName);
			sprᤜ baseName = new hc(glyphEncoder.ᜀ((int)(ushort)baseCode));
			sprែ baseGlyph = resources.ᜁ(baseName);
			double x = 0.0;
			double y = 0.0;
			// The accent is offset from the transform position only when the base glyph resolves;
			// otherwise it is placed at 0,0.
			if (baseGlyph != null)
			{
				x = Transform().ᜈ() + offsetX;
				y = Transform().ᜇ() + offsetY;
			}
			if (accentGlyph != null)
			{
				pathCanvas.ᜀ(accentGlyph.ᜀ(), x, y);
			}
			if (baseGlyph != null)
			{
				pathCanvas.ᜀ(baseGlyph.ᜀ());
			}
		}
		finally
		{
			resources.ᜋ().Remove(accentCode);
			resources.ᜋ().Remove(baseCode);
		}
	}

	/// <summary>
	/// The Y delta is read before the X delta. A single value left after them is taken as the
	/// advance width. ᜃ().ᜅ() runs on both branches.
	/// </summary>
	public void LineTo()
	{
		EnsureStateLoaded();
		if (operandReader.ᜀ())
		{
			double dy = ᜃ().ᜄ();
			double dx = ᜃ().ᜄ();
			if (ᜃ().ᜇ() == 1)
			{
				SetAdvanceWidth(ᜃ().ᜄ());
			}
			kn move = sprᦲ.ᜂ(this, dx, dy);
			pathCanvas.ᜀ(move);
		}
		else
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 5));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Builds the segment with only an X component; the matching Y-only form is VerticalLineTo.
	/// </summary>
	public void ApplyLineWidth()
	{
		EnsureStateLoaded();
		if (operandReader.ᜁ())
		{
			double dx = ᜃ().ᜄ();
			if (ᜃ().ᜇ() == 1)
			{
				SetAdvanceWidth(ᜃ().ᜄ());
			}
			kn move = sprᦲ.ᜂ(this, dx, 0.0);
			pathCanvas.ᜀ(move);
		}
		else
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 16));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// The value is added to pageContext.ᜁ().ᜁ; with 500 there and an argument of -20, pathCanvas
	/// receives 480 and 0.0.
	/// </summary>
	private void SetAdvanceWidth(double A_0)
	{
		double width = pageContext.ᜁ().ᜁ + A_0;
		pathCanvas.ᜀ(width, 0.0);
	}

	public void VerticalLineTo()
	{
		EnsureStateLoaded();
		if (operandReader.ᜁ())
		{
			double dy = ᜃ().ᜄ();
			if (ᜃ().ᜇ() == 1)
			{
				SetAdvanceWidth(ᜃ().ᜄ());
			}
			kn move = sprᦲ.ᜂ(this, 0.0, dy);
			pathCanvas.ᜀ(move);
		}
		else
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 19));
		}
		ᜃ().ᜅ();
	}

	public void ApplyFlatness()
	{
		ShowArray(0);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Pairs of values become line segments until A_0 values remain, and those are handed back in
	/// buffer order. With 8 values and A_0 = 2, pairs (0,1), (2,3) and (4,5) become lines and
	/// entries 6 and 7 are handed back.
	/// </summary>
	public void ShowArray(int A_0)
	{
		int count = MoveOperandsToBuffer();
		int index = 0;
		while (index < count - A_0)
		{
			double dx = operandBuffer[index++];
			double dy = operandBuffer[index++];
			sprὪ line = sprᦲ.ᜀ((sprṕ)this, dx, dy);
			pathCanvas.ᜀ(line);
		}
		for (int remaining = A_0; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				ᜃ().ᜀ(operandBuffer[count - remaining]);
			}
		}
	}

	public void FillOperator()
	{
		LineToAlternating(true);
		ᜃ().ᜅ();
	}

	public void StrokePath()
	{
		LineToAlternating(false);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Each value makes one segment, switching axis every time, with A_0 choosing the first axis:
	/// 10, 20, 30 with true give (10,0), (0,20), (30,0). FillOperator starts with X and StrokePath
	/// with Y.
	/// </summary>
	private void LineToAlternating(bool A_0)
	{
		int count = MoveOperandsToBuffer();
		int index = 0;
		while (index < count)
		{
			double delta = operandBuffer[index++];
			sprὪ line;
			if (A_0)
			{
				line = sprᦲ.ᜀ((sprṕ)this, delta, 0.0);
			}
			else
			{
				line = sprᦲ.ᜀ((sprṕ)this, 0.0, delta);
			}
			pathCanvas.ᜀ(line);
			A_0 = !A_0;
		}
	}

	public void ApplyDashPhase()
	{
		CurveTo(0);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Works like ShowArray but takes six values per curve; A_0 values at the end are handed back
	/// for the next step.
	/// </summary>
	public void CurveTo(int A_0)
	{
		int count = MoveOperandsToBuffer();
		int index = 0;
		while (index < count - A_0)
		{
			double x1 = operandBuffer[index++];
			double y1 = operandBuffer[index++];
			double x2 = operandBuffer[index++];
			double y2 = operandBuffer[index++];
			double x3 = operandBuffer[index++];
			double y3 = operandBuffer[index++];
			spr᰷ curve = sprᦲ.ᜀ((sprṕ)this, x1, y1, x2, y2, x3, y3);
			pathCanvas.ᜀ(curve);
		}
		for (int remaining = A_0; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				ᜃ().ᜀ(operandBuffer[count - remaining]);
			}
		}
	}

	/// <summary>
	/// When the count is not a multiple of four, the first value fills the second curve argument.
	/// Each group of four then fills arguments one, three, four and five, and the sixth is 0. Five
	/// values v0..v4 give (v1, v0, v2, v3, v4, 0).
	/// </summary>
	public void ApplyTextMatrix()
	{
		int count = MoveOperandsToBuffer();
		int index = 0;
		while (index < count)
		{
			double a = 0.0;
			double f = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				a = operandBuffer[index++];
			}
			double b = operandBuffer[index++];
			double c = operandBuffer[index++];
			double d = operandBuffer[index++];
			double e = operandBuffer[index++];
			spr᰷ curve = sprᦲ.ᜀ((sprṕ)this, b, a, c, d, e, f);
			pathCanvas.ᜀ(curve);
		}
		ᜃ().ᜅ();
	}

	public void ApplyClipOperator()
	{
		ApplyClipRule(true);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// With exactly six values, five are read, the sixth is dropped, and the five are handed back
	/// in the order they were read. The loop alternates groups of four between two layouts, based
	/// on index / 4 % 2, and A_0 decides which layout the first group uses. A value left over after
	/// the last group fills f in one layout and e in the other. With five values and A_0 true this
	/// gives (v0, 0, v1, v2, v4, v3).
	/// </summary>
	public void ApplyClipRule(bool A_0)
	{
		if (ᜃ().ᜇ() == 6)
		{
			double[] kept = new double[5];
			for (int i = 0; i < kept.Length; i++)
			{
				kept[i] = ᜃ().ᜄ();
			}
			ᜃ().ᜄ();
			for (int i = 0; i < kept.Length; i++)
			{
				ᜃ().ᜀ(kept[i]);
			}
		}
		int count = MoveOperandsToBuffer();
		int index = 0;
		while (index < count)
		{
			double a;
			double b;
			double c;
			double d;
			double e;
			double f;
			bool verticalStart = A_0 ? (index / 4 % 2 != 0) : (index / 4 % 2 == 0);
			if (verticalStart)
			{
				a = 0.0;
				f = 0.0;
				b = operandBuffer[index++];
				c = operandBuffer[index++];
				d = operandBuffer[index++];
				e = operandBuffer[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					f = operandBuffer[index++];
				}
			}
			else
			{
				b = 0.0;
				e = 0.0;
				a = operandBuffer[index++];
				c = operandBuffer[index++];
				d = operandBuffer[index++];
				f = operandBuffer[index++];
				if (index == count - 1 && count % 4 > 0)
				{
					e = operandBuffer[index++];
				}
			}
			spr᰷ curve = sprᦲ.ᜀ((sprṕ)this, a, b, c, d, e, f);
			pathCanvas.ᜀ(curve);
		}
	}

	/// <summary>
	/// Six-value curves use all but the last two values, then those two become one line. With 8
	/// values that is one curve and one line.
	/// </summary>
	public void ApplyLineCapOperator()
	{
		CurveTo(2);
		ShowArray(0);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Lines use all but the last six values, which then form one curve. With 10 values that is
	/// lines (0,1) and (2,3), then a curve from entries 4..9.
	/// </summary>
	public void ApplyLineJoinOperator()
	{
		ShowArray(6);
		CurveTo(0);
		ᜃ().ᜅ();
	}

	public void ApplyStrokeFlagOperator()
	{
		ApplyClipRule(false);
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Mirrors ApplyTextMatrix with other argument positions: a leading odd value goes first and
	/// each group fills arguments two, three, four and six. With five values this gives (v0, v1,
	/// v2, v3, 0, v4).
	/// </summary>
	public void CurveToFinal()
	{
		int count = MoveOperandsToBuffer();
		int index = 0;
		while (index < count)
		{
			double b = 0.0;
			double e = 0.0;
			if (index == 0 && count % 4 > 0)
			{
				b = operandBuffer[index++];
			}
			double a = operandBuffer[index++];
			double c = operandBuffer[index++];
			double d = operandBuffer[index++];
			double f = operandBuffer[index++];
			spr᰷ curve = sprᦲ.ᜀ((sprṕ)this, b, a, c, d, e, f);
			pathCanvas.ᜀ(curve);
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Of the 13 values required, the first one read is dropped and the other twelve are read from
	/// n back to a, giving curves (a..f) and (g, h, i, l, m, n).
	/// </summary>
	public void ConcatCurves()
	{
		if (operandReader.ᜀ(13))
		{
			ᜃ().ᜄ();
			double n = ᜃ().ᜄ();
			double m = ᜃ().ᜄ();
			double l = ᜃ().ᜄ();
			double i = ᜃ().ᜄ();
			double h = ᜃ().ᜄ();
			double g = ᜃ().ᜄ();
			double f = ᜃ().ᜄ();
			double e = ᜃ().ᜄ();
			double d = ᜃ().ᜄ();
			double c = ᜃ().ᜄ();
			double b = ᜃ().ᜄ();
			double a = ᜃ().ᜄ();
			spr᰷ curve = sprᦲ.ᜀ((sprṕ)this, a, b, c, d, e, f);
			pathCanvas.ᜀ(curve);
			curve = sprᦲ.ᜀ((sprṕ)this, g, h, i, l, m, n);
			pathCanvas.ᜀ(curve);
		}
		else
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 15));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Seven values fill a, c, d, e, g, i and m. The rest are 0, giving (a, 0, c, d, e, 0) and (g,
	/// 0, i, 0, m, 0).
	/// </summary>
	public void ConcatMatrixPair()
	{
		if (operandReader.ᜀ(7))
		{
			double n = 0.0;
			double m = ᜃ().ᜄ();
			double l = 0.0;
			double i = ᜃ().ᜄ();
			double h = 0.0;
			double g = ᜃ().ᜄ();
			double f = 0.0;
			double e = ᜃ().ᜄ();
			double d = ᜃ().ᜄ();
			double c = ᜃ().ᜄ();
			double b = 0.0;
			double a = ᜃ().ᜄ();
			spr᰷ curve = sprᦲ.ᜀ((sprṕ)this, a, b, c, d, e, f);
			pathCanvas.ᜀ(curve);
			curve = sprᦲ.ᜀ((sprṕ)this, g, h, i, l, m, n);
			pathCanvas.ᜀ(curve);
		}
		else
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 19));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Nine values fill all of the first curve except f, and g, i, l and m of the second curve.
	/// </summary>
	public void ConcatMatrixFromStack()
	{
		if (operandReader.ᜀ(9))
		{
			double n = 0.0;
			double m = ᜃ().ᜄ();
			double l = ᜃ().ᜄ();
			double i = ᜃ().ᜄ();
			double h = 0.0;
			double g = ᜃ().ᜄ();
			double f = 0.0;
			double e = ᜃ().ᜄ();
			double d = ᜃ().ᜄ();
			double c = ᜃ().ᜄ();
			double b = ᜃ().ᜄ();
			double a = ᜃ().ᜄ();
			spr᰷ curve = sprᦲ.ᜀ((sprṕ)this, a, b, c, d, e, f);
			pathCanvas.ᜀ(curve);
			curve = sprᦲ.ᜀ((sprṕ)this, g, h, i, l, m, n);
			pathCanvas.ᜀ(curve);
		}
		else
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 6));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// One value is read before the check, so it is used up even when fewer than ten remain. It
	/// becomes the fifth argument of the second curve when the X sum has the larger magnitude, and
	/// the sixth otherwise. Ties go to the sixth. With the X values each 10 (sum 50) and the Y
	/// values each 1 (sum 5), m gets it.
	/// </summary>
	public void ApplyRectangle()
	{
		double last = ᜃ().ᜄ();
		if (operandReader.ᜀ(10))
		{
			double n = 0.0;
			double m = 0.0;
			double l = ᜃ().ᜄ();
			double i = ᜃ().ᜄ();
			double h = ᜃ().ᜄ();
			double g = ᜃ().ᜄ();
			double f = ᜃ().ᜄ();
			double e = ᜃ().ᜄ();
			double d = ᜃ().ᜄ();
			double c = ᜃ().ᜄ();
			double b = ᜃ().ᜄ();
			double a = ᜃ().ᜄ();
			double sumX = a + c + e + g + i;
			double sumY = b + d + f + h + l;
			if (Math.Abs(sumX) > Math.Abs(sumY))
			{
				m = last;
			}
			else
			{
				n = last;
			}
			spr᰷ curve = sprᦲ.ᜀ((sprṕ)this, a, b, c, d, e, f);
			pathCanvas.ᜀ(curve);
			curve = sprᦲ.ᜀ((sprṕ)this, g, h, i, l, m, n);
			pathCanvas.ᜀ(curve);
		}
		else
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 16));
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// After the check, values are dropped two at a time while at least two remain, and a single
	/// leftover becomes the advance width.
	/// </summary>
	public void PopTwoOperands()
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
			SetAdvanceWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
	}

	public void ShowTextWithSpacing()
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
			SetAdvanceWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Works like ShowTextWithSpacing, but each dropped pair also adds one to pendingCount.
	/// </summary>
	public void ShowTextNextLine()
	{
		if (operandReader.ᜀ())
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			pendingCount++;
			while (ᜃ().ᜇ() >= 2)
			{
				ᜃ().ᜄ();
				ᜃ().ᜄ();
				pendingCount++;
			}
		}
		if (ᜃ().ᜇ() == 1)
		{
			SetAdvanceWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
	}

	public void ShowTextLine()
	{
		if (operandReader.ᜀ())
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			pendingCount++;
			while (ᜃ().ᜇ() >= 2)
			{
				ᜃ().ᜄ();
				ᜃ().ᜄ();
				pendingCount++;
			}
		}
		if (ᜃ().ᜇ() == 1)
		{
			SetAdvanceWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
	}

	/// <summary>
	/// There is no operandReader check; pairs are dropped while more than one value remains. The
	/// value handed back is pendingCount divided by 8 and rounded up, because + binds tighter than
	/// &gt;&gt;. A count of 9 gives 2, 8 gives 1 and 0 gives 0.
	/// </summary>
	public void ShowTextWithWordSpacing()
	{
		while (ᜃ().ᜇ() > 1)
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			pendingCount++;
		}
		if (ᜃ().ᜇ() == 1)
		{
			SetAdvanceWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
		ᜃ().ᜀ((double)(pendingCount + 7 >> 3));
	}

	public void ApplyMoveTextLine()
	{
		while (ᜃ().ᜇ() > 1)
		{
			ᜃ().ᜄ();
			ᜃ().ᜄ();
			pendingCount++;
		}
		if (ᜃ().ᜇ() == 1)
		{
			SetAdvanceWidth(ᜃ().ᜄ());
		}
		ᜃ().ᜅ();
		ᜃ().ᜀ((double)(pendingCount + 7 >> 3));
	}

	public void EndText()
	{
		ᜃ().ᜅ();
	}

	/// <summary>
	/// Passes the single value through sprង.ᜂ; when the check fails, a message goes to ᜅ() and
	/// nothing is read.
	/// </summary>
	public void ApplyUnaryMath()
	{
		if (!operandReader.ᜁ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 9));
			return;
		}
		double value = ᜃ().ᜄ();
		ᜃ().ᜀ(sprង.ᜂ(value));
	}

	public void ApplyAddOperator()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 12));
			return;
		}
		// The first value read is the right operand; sprង.ᜃ receives the later value first.
		double right = ᜃ().ᜄ();
		double left = ᜃ().ᜄ();
		double result = sprង.ᜃ(left, right);
		ᜃ().ᜀ(result);
	}

	public void ApplySubtractOperator()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 11));
			return;
		}
		double right = ᜃ().ᜄ();
		double left = ᜃ().ᜄ();
		double result = sprង.ᜂ(left, right);
		ᜃ().ᜀ(result);
	}

	public void ApplyCurveOperator()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 12));
			return;
		}
		double right = ᜃ().ᜄ();
		double left = ᜃ().ᜄ();
		double result = sprង.ᜁ(left, right);
		ᜃ().ᜀ(result);
	}

	public void ApplyNegateOperator()
	{
		if (operandReader.ᜁ())
		{
			double value = ᜃ().ᜄ();
			double result = sprង.ᜁ(value);
			ᜃ().ᜀ(result);
			return;
		}
		ᜅ().ᜀ(PdfNamedAction.b("", 12));
	}

	/// <summary>
	/// NextDouble yields values in [0, 1), and the loop retries on zero, so the result lies
	/// strictly between 0 and 1.
	/// </summary>
	public void ApplyRandomOperator()
	{
		if (randomSource == null)
		{
			randomSource = new Random();
		}
		double value = 0.0;
		while (value == 0.0)
		{
			value = randomSource.NextDouble();
		}
		ᜃ().ᜀ(value);
	}

	public void ApplyDivideOperator()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 14));
			return;
		}
		double right = ᜃ().ᜄ();
		double left = ᜃ().ᜄ();
		double result = sprង.ᜀ(left, right);
		ᜃ().ᜀ(result);
	}

	public void ApplyAbsOperator()
	{
		if (operandReader.ᜁ())
		{
			double value = ᜃ().ᜄ();
			double result = sprង.ᜀ(value);
			ᜃ().ᜀ(result);
			return;
		}
		ᜅ().ᜀ(PdfNamedAction.b("", 0));
	}

	public void DiscardOperand()
	{
		ᜃ().ᜄ();
	}

	public void SwapOperands()
	{
		double first = ᜃ().ᜄ();
		double second = ᜃ().ᜄ();
		ᜃ().ᜀ(first);
		ᜃ().ᜀ(second);
	}

	/// <summary>
	/// The index is read first and truncated toward zero. If it is not below the remaining count,
	/// 0.0 is handed back. Otherwise every value is handed back in buffer order, followed by a copy
	/// of entry count-1-position; with 4 values and index 1 that is entry 2.
	/// </summary>
	public void ApplyIndexOperator()
	{
		long position = (long)ᜃ().ᜄ();
		if (position >= ᜃ().ᜇ())
		{
			ᜃ().ᜀ(0.0);
			return;
		}
		int count = MoveOperandsToBuffer();
		double selected = operandBuffer[count - 1 - position];
		for (int i = 0; i < count; i++)
		{
			ᜃ().ᜀ(operandBuffer[i]);
		}
		ᜃ().ᜀ(selected);
	}

	/// <summary>
	/// The shift is read before the size, and a size of zero or less stops after both are read.
	/// Entries before count-1-size are handed back unchanged. A non-negative shift then hands back
	/// the last shift+1 entries ahead of the rest of the range, and a negative shift starts that
	/// range past its first |shift| entries.
	/// </summary>
	public void RollOperands()
	{
		long shift = (long)ᜃ().ᜄ();
		long size = (long)ᜃ().ᜄ();
		if (size <= 0L)
		{
			return;
		}
		int count = MoveOperandsToBuffer();
		long fixedEnd = count - 1 - size;
		for (long i = 0L; i < fixedEnd; i++)
		{
			ᜃ().ᜀ(operandBuffer[i]);
		}
		if (shift >= 0L)
		{
			for (long i = count - 1 - shift; i < count; i++)
			{
				ᜃ().ᜀ(operandBuffer[i]);
			}
			for (long i = fixedEnd + 1L; i < count - 1 - shift; i++)
			{
				ᜃ().ᜀ(operandBuffer[i]);
			}
		}
		else
		{
			for (long i = fixedEnd + (int)Math.Abs(shift) + 1L; i < count; i++)
			{
				ᜃ().ᜀ(operandBuffer[i]);
			}
			for (long i = fixedEnd + 1L; i < fixedEnd + (int)Math.Abs(shift) + 1L; i++)
			{
				ᜃ().ᜀ(operandBuffer[i]);
			}
		}
	}

	public void DuplicateOperand()
	{
		double value = ᜃ().ᜄ();
		ᜃ().ᜀ(value);
		ᜃ().ᜀ(value);
	}

	/// <summary>
	/// The slot index is read before the value. An out-of-range index still uses up both values and
	/// stores nothing.
	/// </summary>
	public void StoreSlot()
	{
		if (!operandReader.ᜁ())
		{
			return;
		}
		int slot = (int)ᜃ().ᜄ();
		double value = ᜃ().ᜄ();
		if (slot < 0 || slot >= slots.Length)
		{
			return;
		}
		slots[slot] = value;
	}

	public void LoadSlot()
	{
		if (!operandReader.ᜁ())
		{
			return;
		}
		int slot = (int)ᜃ().ᜄ();
		if (slot < 0 || slot >= slots.Length)
		{
			ᜃ().ᜀ(0.0);
			return;
		}
		ᜃ().ᜀ(slots[slot]);
	}

	/// <summary>
	/// Produces 1.0 only when both values are nonzero.
	/// </summary>
	public void ApplyEqualsOperator()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 2));
			return;
		}
		double right = ᜃ().ᜄ();
		double left = ᜃ().ᜄ();
		if (left == 0.0 || right == 0.0)
		{
			ᜃ().ᜀ(0.0);
			return;
		}
		ᜃ().ᜀ(1.0);
	}

	/// <summary>
	/// Produces 1.0 when either value is nonzero.
	/// </summary>
	public void ApplyNotEqualsOperator()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 12));
			return;
		}
		double right = ᜃ().ᜄ();
		double left = ᜃ().ᜄ();
		if (left != 0.0 || right != 0.0)
		{
			ᜃ().ᜀ(1.0);
			return;
		}
		ᜃ().ᜀ(0.0);
	}

	public void ApplyNotOperator()
	{
		if (!operandReader.ᜁ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 14));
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
	/// Produces 1.0 only when the two values are exactly equal.
	/// </summary>
	public void ApplyGreaterOperator()
	{
		if (!operandReader.ᜀ())
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 9));
			return;
		}
		double right = ᜃ().ᜄ();
		double left = ᜃ().ᜄ();
		if (left != right)
		{
			ᜃ().ᜀ(0.0);
			return;
		}
		ᜃ().ᜀ(1.0);
	}

	/// <summary>
	/// Of the four values, the last two read are the candidates. When first &lt;= second, the last
	/// one read is handed back; with first 2 and second 3 that is chosen. A NaN comparison fails,
	/// so otherwise is handed back.
	/// </summary>
	public void ApplyConditionalOperator()
	{
		if (!operandReader.ᜀ(4))
		{
			ᜅ().ᜀ(PdfNamedAction.b("", 1));
			return;
		}
		double second = ᜃ().ᜄ();
		double first = ᜃ().ᜄ();
		double otherwise = ᜃ().ᜄ();
		double chosen = ᜃ().ᜄ();
		if (!(first <= second))
		{
			ᜃ().ᜀ(otherwise);
			return;
		}
		ᜃ().ᜀ(chosen);
	}

	/// <summary>
	/// The read index is shifted by pageContext.ᜀ().ᜀ(), so 3 with a bias of 107 gives 110, and
	/// indexes at or past the upper bound are ignored. The chosen byte range is processed through
	/// the base ᜀ, and ResultBuffer.ᜁ() runs in finally even if that throws.
	/// </summary>
	public void ProcessNestedContent()
	{
		if (!operandReader.ᜁ())
		{
			return;
		}
		int index = (int)ᜃ().ᜄ();
		index += pageContext.ᜀ().ᜀ();
		if (index >= pageContext.ᜃ().ᜅ())
		{
			return;
		}
		try
		{
			int offset;
			int length;
			pageContext.ᜃ().ᜀ(index, out offset, out length);
			ResultBuffer.ᜀ(pageContext.ᜃ().ᜀ(), offset, length);
			ᜀ(ResultBuffer);
		}
		finally
		{
			ResultBuffer.ᜁ();
		}
	}

	/// <summary>
	/// Same flow as ProcessNestedContent, but the bias, bound and data come from resources.ᜍ().
	/// </summary>
	public void ProcessNestedResource()
	{
		if (!operandReader.ᜁ())
		{
			return;
		}
		int index = (int)ᜃ().ᜄ();
		index += resources.ᜍ().ᜅ().ᜀ();
		if (index >= resources.ᜍ().ᜈ().ᜅ())
		{
			return;
		}
		try
		{
			int offset;
			int length;
			resources.ᜍ().ᜈ().ᜀ(index, out offset, out length);
			ResultBuffer.ᜀ(resources.ᜍ().ᜈ().ᜀ(), offset, length);
			ᜀ(ResultBuffer);
		}
		finally
		{
			ResultBuffer.ᜁ();
		}
	}

	/// <summary>
	/// Code 8 maps here; it has no effect, not even the ᜃ().ᜅ() call most drawing handlers make.
	/// </summary>
	public void NoOperation()
	{
	}

	/// <summary>
	/// C# evaluates the array index before the right-hand side, so each value is written at
	/// ᜃ().ᜇ()-1 as measured before ᜄ() runs. The buffer is filled from the end down to index 0,
	/// and the starting count is returned.
	/// </summary>
	private int MoveOperandsToBuffer()
	{
		int count = ᜃ().ᜇ();
		while (ᜃ().ᜇ() > 0)
		{
			operandBuffer[ᜃ().ᜇ() - 1] = ᜃ().ᜄ();
		}
		return count;
	}

	/// <summary>
	/// pathCanvas is updated only when sprᦲ.ᜀ returns a non-null state.
	/// </summary>
	public void EnsureStateLoaded()
	{
		sprᶩ state = sprᦲ.ᜀ((sprṕ)this);
		if (state != null)
		{
			pathCanvas.ᜀ(state);
		}
	}
}
