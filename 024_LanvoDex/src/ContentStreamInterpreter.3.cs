/*
 * Interprets a stack-based drawing program. Each operator name goes through a lazily built table
 * to one handler, which pops numbers from the stack returned by Patterns(), builds relative lines
 * and curves with CurveFactory, and passes them to a CanvasRenderer made for the current glyph.
 * Many handlers first test the stack depth through stackGuard and report through the provider
 * instead of drawing when it is too shallow. Drawing and hint-like handlers end with amyb, while
 * arithmetic and stack-shuffling handlers push results back for the next operator. The storage
 * slots and stemCount persist across operators until InitializeState runs again.
 */
using System;
using System.Collections.Generic;

internal class ContentStreamInterpreter : BaseOperatorHandler
{
	/// <summary>
	/// Receives every segment. It is rebuilt by InitializeState around the glyph given to the
	/// constructor.
	/// </summary>
	private CanvasRenderer renderer;

	private MetafileContext context;

	private GraphicsStateProvider graphicsState;

	/// <summary>
	/// Scratch buffer that PopOperands fills with bottom-of-stack at index 0. Its 48 slots bound
	/// how many values one operator can take at once.
	/// </summary>
	private double[] operands;

	/// <summary>
	/// Slots written by StoreSlotValue and read by LoadSlotValue. Indices outside 0..31 are dropped
	/// on store and read back as 0.
	/// </summary>
	private double[] storage;

	private Random random;

	/// <summary>
	/// Incremented once per value pair by SetTextMatrix, ShowTextRuns, ShowTextWithSpacing and
	/// ShowTextAdjusted. The last two turn it into a byte count.
	/// </summary>
	private int stemCount;

	/// <summary>
	/// Depth checks on the operand stack, taken before a handler pops a fixed number of values.
	/// </summary>
	private PageCountGuard stackGuard;

	/// <summary>
	/// Shared by every instance. It is built once in the static constructor, and RenderPath uses it
	/// to turn a code into a FontTags key.
	/// </summary>
	private static EncodingTable encoding;

	private GlyphInfo glyph;

	/// <summary>
	/// One reusable buffer for DrawResource and DrawResourceSet. Both release it in a finally block
	/// after AddFont returns or throws.
	/// </summary>
	private FontData fontData = new FontData();

	/// <summary>
	/// The glyph must be stored before InitializeState runs, because that method builds the
	/// renderer from it.
	/// </summary>
	public ContentStreamInterpreter(IResourceProvider provider, MetafileContext metafileContext, GraphicsStateProvider stateProvider, GlyphInfo glyphInfo)
		: base(provider)
	{
		context = metafileContext;
		graphicsState = stateProvider;
		glyph = glyphInfo;
		InitializeState();
	}

	/// <summary>
	/// Resets per-glyph state so the interpreter can be reused. The storage slots and stemCount
	/// start fresh, but the random generator is kept.
	/// </summary>
	public void InitializeState()
	{
		Colors().rgr().adjz(new Vector2(0.0, 0.0));
		renderer = new CanvasRenderer(glyph);
		operands = new double[48];
		storage = new double[32];
		stemCount = 0;
		stackGuard = new PageCountGuard(Patterns());
	}

	/// <summary>
	/// Runs once per type, so every instance shares one prepared encoding table.
	/// </summary>
	static ContentStreamInterpreter()
	{
		encoding = new EncodingTable();
		encoding.akso();
	}

	/// <summary>
	/// RenderPath reads MinX and MinY from this glyph to place an accent.
	/// </summary>
	public GlyphInfo Position
	{
		get
		{
			return glyph;
		}
	}

	/// <summary>
	/// A null or unknown name does nothing. The table is built on the first call and cached in the
	/// static ActionLookupTable.auip, so all instances share it.
	/// </summary>
	public override void ExecuteOperator(string name)
	{
		int num;
		if (name != null)
		{
			Dictionary<string, int> dictionary;
			if (ActionLookupTable.auip == null)
			{
				dictionary = new Dictionary<string, int>(48);
				dictionary.Add("Add", 0);
				dictionary.Add("AND", 1);
				dictionary.Add("Atan", 2);
				dictionary.Add("BitsPerSample", 3);
				dictionary.Add("Cos", 4);
				dictionary.Add("cvi", 5);
				dictionary.Add("cvr", 6);
				dictionary.Add("Div", 7);
				dictionary.Add("dup", 8);
				dictionary.Add("Exch", 9);
				dictionary.Add("exten", 10);
				dictionary.Add("false", 11);
				dictionary.Add("for", 12);
				dictionary.Add("get", 13);
				dictionary.Add("Height", 14);
				dictionary.Add("idiv", 15);
				dictionary.Add("index", 16);
				dictionary.Add("__n862cd2d416711b3d55b0257d", 17);
				dictionary.Add("le", 18);
				dictionary.Add("LSCII", 19);
				dictionary.Add("MPW", 20);
				dictionary.Add("mt", 21);
				dictionary.Add("mul", 22);
				dictionary.Add("Mul", 23);
				dictionary.Add("nm", 24);
				dictionary.Add("POP", 25);
				dictionary.Add("put", 26);
				dictionary.Add("Qe", 27);
				dictionary.Add("Qh", 28);
				dictionary.Add("RD", 29);
				dictionary.Add("RDC", 30);
				dictionary.Add("s8", 31);
				dictionary.Add("showp", 32);
				dictionary.Add("Sin", 33);
				dictionary.Add("%Trailer", 34);
				dictionary.Add("true", 35);
				dictionary.Add("u", 36);
				dictionary.Add("uc", 37);
				dictionary.Add("uce", 38);
				dictionary.Add("ueo", 39);
				dictionary.Add("up", 40);
				dictionary.Add("Width", 41);
				dictionary.Add("xor", 42);
				dictionary.Add("XY32", 43);
				dictionary.Add("XYb", 44);
				dictionary.Add("Y8", 45);
				dictionary.Add("YXb", 46);
				dictionary.Add("put", 47);
				ActionLookupTable.auip = dictionary;
			}
			// The integer found here, not the key text, picks the handler. Each case returns at
			// once, so exactly one handler runs.
			if (ActionLookupTable.auip.TryGetValue(name, out num))
			{
				switch (num)
				{
				case 0:
					BeginText();
					return;
				case 1:
					NextTextLine();
					return;
				case 2:
					DrawVerticalLine();
					return;
				case 3:
					ResetClipping();
					return;
				case 4:
					SetEvenOddFill();
					return;
				case 5:
					SetNonZeroFill();
					return;
				case 6:
					ApplyZeroOffset();
					return;
				case 7:
					DrawResource();
					return;
				case 8:
					NoOperation();
					return;
				case 9:
					ProcessOperators();
					return;
				case 10:
					SetTextMatrix();
					return;
				case 11:
					ShowTextWithSpacing();
					return;
				case 12:
					ShowTextAdjusted();
					return;
				case 13:
					DrawLine();
					return;
				case 14:
					DrawHorizontalLine();
					return;
				case 15:
					ShowTextRuns();
					return;
				case 16:
					ClipAndFill();
					return;
				case 17:
					ClipOnlyOperator();
					return;
				case 18:
					DrawQuad();
					return;
				case 19:
					DrawCubicCurve();
					return;
				case 20:
					DrawResourceSet();
					return;
				case 21:
					ApplyFalseCurve();
					return;
				case 22:
					StrokeWithFlag();
					return;
				case 23:
					FillWithOne();
					return;
				case 24:
					FillWhenNonZero();
					return;
				case 25:
					FillWithWeight();
					return;
				case 26:
					ApplyArcAngle();
					return;
				case 27:
					ApplyAngleDifference();
					return;
				case 28:
					ApplyLengthScale();
					return;
				case 29:
					ApplyRotation();
					return;
				case 30:
					ApplyNegativeRotation();
					return;
				case 31:
					ApplyEqualityTest();
					return;
				case 32:
					ReadOperand();
					return;
				case 33:
					StoreSlotValue();
					return;
				case 34:
					LoadSlotValue();
					return;
				case 35:
					DrawBoundedCurve();
					return;
				case 36:
					NextRandomValue();
					return;
				case 37:
					ApplyCosineScale();
					return;
				case 38:
					ApplySineScale();
					return;
				case 39:
					DrawDuplicatedOperand();
					return;
				case 40:
					DrawPairedOperands();
					return;
				case 41:
					ReadStackValues();
					return;
				case 42:
					DrawImageRows();
					return;
				case 43:
					DrawCurveSegmentsAlternate();
					return;
				case 44:
					DrawCurveSegments();
					return;
				case 45:
					DrawCurveSegmentsFromStack();
					return;
				case 46:
					DrawArc();
					return;
				case 47:
					EndText();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Takes the pending shape first. With four or more values on the stack, it draws a composite
	/// from the top four. If exactly one value is left afterward, that value is taken as a width,
	/// so a stack of five values yields a composite plus a width. rmp runs in every case.
	/// </summary>
	public void ProcessOperators()
	{
		BeginNewPath();
		if (Patterns().amya() >= 4)
		{
			RenderPath();
		}
		if (Patterns().amya() == 1)
		{
			AdvanceWidth(Patterns().amyf());
		}
		renderer.rmp();
	}

	/// <summary>
	/// Pops top-first: accentCode, baseCode, accentY, accentX, so the stack holds accentX at the
	/// bottom. The codes are added to the context set for the duration and removed in finally. A
	/// call that finds either code already present returns after popping, without drawing.
	/// </summary>
	public void RenderPath()
	{
		int accentCode = (int)Patterns().amyf();
		int baseCode = (int)Patterns().amyf();
		double accentY = Patterns().amyf();
		double accentX = Patterns().amyf();
		if (context.anba().Contains(accentCode) || context.anba().Contains(baseCode))
		{
			return;
		}
		context.anba().Add(accentCode);
		context.anba().Add(baseCode);
		try
		{
			FontTagKey accentKey = new FontTags(encoding.akso((ushort)accentCode));
			GlyphInfo accentGlyph = context.__n6b51d431df5d7f141cbececc(accentKey);
			FontTagKey baseKey = new FontTags(encoding.akso((ushort)baseCode));
			GlyphInfo baseGlyph = context.__n6b51d431df5d7f141cbececc(baseKey);
			double offsetX = 0.0;
			double offsetY = 0.0;
			// The offset is applied only when the base glyph exists. Example: MinX 10 and accentX
			// 25 place the accent at x 35. The base is always drawn unshifted.
			if (baseGlyph != null)
			{
				offsetX = Position.MinX + accentX;
				offsetY = Position.MinY + accentY;
			}
			if (accentGlyph != null)
			{
				renderer.rmo(accentGlyph.Contours, offsetX, offsetY);
			}
			if (baseGlyph != null)
			{
				renderer.rmo(baseGlyph.Contours);
			}
		}
		finally
		{
			context.anba().Remove(accentCode);
			context.anba().Remove(baseCode);
		}
	}

	/// <summary>
	/// When the guard fails, a message is reported and nothing is popped. Otherwise dy is popped
	/// before dx because it is on top. In both paths amyb runs at the end.
	/// </summary>
	public void DrawLine()
	{
		BeginNewPath();
		if (!stackGuard.HasMultiplePages())
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		else
		{
			double dy = Patterns().amyf();
			double dx = Patterns().amyf();
			// A single value left below the coordinates is treated as a width.
			if (Patterns().amya() == 1)
			{
				AdvanceWidth(Patterns().amyf());
			}
			Dimensions3 point = CurveFactory.odm(this, dx, dy);
			renderer.rmo(point);
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Same flow as DrawLine but with one value, giving a segment of (dx, 0).
	/// </summary>
	public void DrawHorizontalLine()
	{
		BeginNewPath();
		if (!stackGuard.HasPages())
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		else
		{
			double dx = Patterns().amyf();
			if (Patterns().amya() == 1)
			{
				AdvanceWidth(Patterns().amyf());
			}
			Dimensions3 point = CurveFactory.odm(this, dx, 0.0);
			renderer.rmo(point);
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Example: aszz 500 with width -20 gives an advance of 480, passed as (480, 0).
	/// </summary>
	private void AdvanceWidth(double width)
	{
		double advance = graphicsState.anad().aszz + width;
		renderer.rmo(advance, 0.0);
	}

	/// <summary>
	/// Same flow as DrawHorizontalLine, producing (0, dy).
	/// </summary>
	public void DrawVerticalLine()
	{
		BeginNewPath();
		if (!stackGuard.HasPages())
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		else
		{
			double dy = Patterns().amyf();
			if (Patterns().amya() == 1)
			{
				AdvanceWidth(Patterns().amyf());
			}
			Dimensions3 point = CurveFactory.odm(this, 0.0, dy);
			renderer.rmo(point);
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Draws every stacked pair as a relative line.
	/// </summary>
	public void ResetClipping()
	{
		ApplyFixedPoints(0);
		Patterns().amyb();
	}

	/// <summary>
	/// Draws line segments from pairs, bottom pair first, and stops when keep values remain. Those
	/// are pushed back in their original order. Example: count 8, keep 6 draws one line from
	/// operands[0] and [1], then pushes operands[2] through [7] back for a following curve.
	/// </summary>
	public void ApplyFixedPoints(int keep)
	{
		int count = PopOperands();
		int index = 0;
		while (index < count - keep)
		{
			double dx = operands[index++];
			double dy = operands[index++];
			CurveSegment segment = CurveFactory.odo((IResourceProvider)this, dx, dy);
			renderer.rmo(segment);
		}
		for (int remaining = keep; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				// This test skips slots that would fall below zero when fewer than keep values
				// were on the stack.
				Patterns().amyc(operands[count - remaining]);
			}
		}
	}

	/// <summary>
	/// Lines alternate direction, starting with a horizontal one.
	/// </summary>
	public void SetEvenOddFill()
	{
		DrawAlternatingLines(true);
		Patterns().amyb();
	}

	/// <summary>
	/// Lines alternate direction, starting with a vertical one.
	/// </summary>
	public void SetNonZeroFill()
	{
		DrawAlternatingLines(false);
		Patterns().amyb();
	}

	/// <summary>
	/// Each value makes one segment, and the axis flips after each. Example: [10, 20, 30] starting
	/// horizontal draws (10,0), (0,20), (30,0).
	/// </summary>
	private void DrawAlternatingLines(bool horizontal)
	{
		int count = PopOperands();
		int index = 0;
		while (index < count)
		{
			double delta = operands[index++];
			CurveSegment segment;
			if (horizontal)
			{
				segment = CurveFactory.odo((IResourceProvider)this, delta, 0.0);
			}
			else
			{
				segment = CurveFactory.odo((IResourceProvider)this, 0.0, delta);
			}
			renderer.rmo(segment);
			horizontal = !horizontal;
		}
	}

	public void ApplyZeroOffset()
	{
		ApplyStackOffset(0);
		Patterns().amyb();
	}

	/// <summary>
	/// Uses six values per curve until keep values remain, then pushes those back. Example in
	/// ClipAndFill: count 8, keep 2 draws one curve from operands[0..5] and returns [6] and [7] for
	/// the final line.
	/// </summary>
	public void ApplyStackOffset(int keep)
	{
		int count = PopOperands();
		int index = 0;
		while (index < count - keep)
		{
			double dx1 = operands[index++];
			double dy1 = operands[index++];
			double dx2 = operands[index++];
			double dy2 = operands[index++];
			double dx3 = operands[index++];
			double dy3 = operands[index++];
			CurveSegment2 segment = CurveFactory.odo((IResourceProvider)this, dx1, dy1, dx2, dy2, dx3, dy3);
			renderer.rmo(segment);
		}
		for (int remaining = keep; remaining > 0; remaining--)
		{
			if (count - remaining >= 0)
			{
				Patterns().amyc(operands[count - remaining]);
			}
		}
	}

	/// <summary>
	/// Reads groups of four values, and each curve ends with dy3 = 0. When the count is not a
	/// multiple of four, the first value becomes the opening dy1. Example: [a,b,c,d,e] gives dy1=a,
	/// dx1=b, dx2=c, dy2=d, dx3=e.
	/// </summary>
	public void DrawCubicCurve()
	{
		int count = PopOperands();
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
			CurveSegment2 segment = CurveFactory.odo((IResourceProvider)this, dx1, dy1, dx2, dy2, dx3, dy3);
			renderer.rmo(segment);
		}
		Patterns().amyb();
	}

	public void StrokeWithFlag()
	{
		ApplyBoolCurve(true);
		Patterns().amyb();
	}

	/// <summary>
	/// A stack of exactly six values is cut to five: five are popped, the bottom one is discarded,
	/// and the five are pushed back. Unlike its callers, this method does not call amyb.
	/// </summary>
	public void ApplyBoolCurve(bool startVertical)
	{
		if (Patterns().amya() == 6)
		{
			double[] values = new double[5];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = Patterns().amyf();
			}
			Patterns().amyf();
			for (int i = 0; i < values.Length; i++)
			{
				Patterns().amyc(values[i]);
			}
		}
		int count = PopOperands();
		int index = 0;
		while (index < count)
		{
			// The axis flips every four values. With startVertical true, the first curve is
			// horizontal; with false, it is vertical. Example: count 9 with true gives a
			// horizontal curve, then a vertical one that takes the ninth value as dy3.
			bool vertical = startVertical ? !(index / 4 % 2 == 0) : index / 4 % 2 == 0;
			double dx1;
			double dy1;
			double dx2;
			double dy2;
			double dx3;
			double dy3;
			if (vertical)
			{
				dx1 = 0.0;
				dy3 = 0.0;
				dy1 = operands[index++];
				dx2 = operands[index++];
				dy2 = operands[index++];
				dx3 = operands[index++];
				// The extra value is taken only when the curve's four values end one short of the
				// count, that is, on the final curve.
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
			CurveSegment2 segment = CurveFactory.odo((IResourceProvider)this, dx1, dy1, dx2, dy2, dx3, dy3);
			renderer.rmo(segment);
		}
	}

	/// <summary>
	/// The last two values are kept back from the curves and drawn as a closing line.
	/// </summary>
	public void ClipAndFill()
	{
		ApplyStackOffset(2);
		ApplyFixedPoints(0);
		Patterns().amyb();
	}

	/// <summary>
	/// The last six values are kept back from the lines and drawn as a closing curve.
	/// </summary>
	public void ClipOnlyOperator()
	{
		ApplyFixedPoints(6);
		ApplyStackOffset(0);
		Patterns().amyb();
	}

	public void ApplyFalseCurve()
	{
		ApplyBoolCurve(false);
		Patterns().amyb();
	}

	/// <summary>
	/// The vertical mirror of DrawCubicCurve. An optional leading dx1 is followed by groups of dy1,
	/// dx2, dy2, dy3, and dx3 is always 0.
	/// </summary>
	public void DrawQuad()
	{
		int count = PopOperands();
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
			CurveSegment2 segment = CurveFactory.odo((IResourceProvider)this, dx1, dy1, dx2, dy2, dx3, dy3);
			renderer.rmo(segment);
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Needs 13 values. The top one is discarded, and the remaining twelve, bottom to top, are dx1
	/// dy1 through dx6 dy6 for two curves.
	/// </summary>
	public void DrawCurveSegments()
	{
		if (stackGuard.HasPagesAtLeast(13))
		{
			Patterns().amyf();
			double dy6 = Patterns().amyf();
			double dx6 = Patterns().amyf();
			double dy5 = Patterns().amyf();
			double dx5 = Patterns().amyf();
			double dy4 = Patterns().amyf();
			double dx4 = Patterns().amyf();
			double dy3 = Patterns().amyf();
			double dx3 = Patterns().amyf();
			double dy2 = Patterns().amyf();
			double dx2 = Patterns().amyf();
			double dy1 = Patterns().amyf();
			double dx1 = Patterns().amyf();
			CurveSegment2 segment = CurveFactory.odo((IResourceProvider)this, dx1, dy1, dx2, dy2, dx3, dy3);
			renderer.rmo(segment);
			segment = CurveFactory.odo((IResourceProvider)this, dx4, dy4, dx5, dy5, dx6, dy6);
			renderer.rmo(segment);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Needs seven values, bottom to top: dx1, dx2, dy2, dx3, dx4, dx5, dx6. Only dy2 is vertical,
	/// so the second curve stays on one line.
	/// </summary>
	public void DrawCurveSegmentsAlternate()
	{
		if (stackGuard.HasPagesAtLeast(7))
		{
			double dy6 = 0.0;
			double dx6 = Patterns().amyf();
			double dy5 = 0.0;
			double dx5 = Patterns().amyf();
			double dy4 = 0.0;
			double dx4 = Patterns().amyf();
			double dy3 = 0.0;
			double dx3 = Patterns().amyf();
			double dy2 = Patterns().amyf();
			double dx2 = Patterns().amyf();
			double dy1 = 0.0;
			double dx1 = Patterns().amyf();
			CurveSegment2 segment = CurveFactory.odo((IResourceProvider)this, dx1, dy1, dx2, dy2, dx3, dy3);
			renderer.rmo(segment);
			segment = CurveFactory.odo((IResourceProvider)this, dx4, dy4, dx5, dy5, dx6, dy6);
			renderer.rmo(segment);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 1));
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Needs nine values, bottom to top: dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5, dx6. dy3, dy4 and
	/// dy6 are zero.
	/// </summary>
	public void DrawCurveSegmentsFromStack()
	{
		if (stackGuard.HasPagesAtLeast(9))
		{
			double dy6 = 0.0;
			double dx6 = Patterns().amyf();
			double dy5 = Patterns().amyf();
			double dx5 = Patterns().amyf();
			double dy4 = 0.0;
			double dx4 = Patterns().amyf();
			double dy3 = 0.0;
			double dx3 = Patterns().amyf();
			double dy2 = Patterns().amyf();
			double dx2 = Patterns().amyf();
			double dy1 = Patterns().amyf();
			double dx1 = Patterns().amyf();
			CurveSegment2 segment = CurveFactory.odo((IResourceProvider)this, dx1, dy1, dx2, dy2, dx3, dy3);
			renderer.rmo(segment);
			segment = CurveFactory.odo((IResourceProvider)this, dx4, dy4, dx5, dy5, dx6, dy6);
			renderer.rmo(segment);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		Patterns().amyb();
	}

	public void DrawArc()
	{
		// The last value is popped before the guard, so the check requires ten more values beneath
		// it.
		double last = Patterns().amyf();
		if (!stackGuard.HasPagesAtLeast(10))
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		else
		{
			double dy6 = 0.0;
			double dx6 = 0.0;
			double dy5 = Patterns().amyf();
			double dx5 = Patterns().amyf();
			double dy4 = Patterns().amyf();
			double dx4 = Patterns().amyf();
			double dy3 = Patterns().amyf();
			double dx3 = Patterns().amyf();
			double dy2 = Patterns().amyf();
			double dx2 = Patterns().amyf();
			double dy1 = Patterns().amyf();
			double dx1 = Patterns().amyf();
			double sumX = dx1 + dx2 + dx3 + dx4 + dx5;
			double sumY = dy1 + dy2 + dy3 + dy4 + dy5;
			// The final value goes on the axis where the first five deltas moved further. Example:
			// sums x=100 and y=-30 give dx6 = last. A tie puts it on y.
			if (Math.Abs(sumX) > Math.Abs(sumY))
			{
				dx6 = last;
			}
			else
			{
				dy6 = last;
			}
			CurveSegment2 segment = CurveFactory.odo((IResourceProvider)this, dx1, dy1, dx2, dy2, dx3, dy3);
			renderer.rmo(segment);
			segment = CurveFactory.odo((IResourceProvider)this, dx4, dy4, dx5, dy5, dx6, dy6);
			renderer.rmo(segment);
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Discards value pairs without counting them. A single leftover value is a width.
	/// </summary>
	public void BeginText()
	{
		if (stackGuard.HasMultiplePages())
		{
			Patterns().amyf();
			Patterns().amyf();
			while (Patterns().amya() >= 2)
			{
				Patterns().amyf();
				Patterns().amyf();
			}
		}
		if (Patterns().amya() == 1)
		{
			AdvanceWidth(Patterns().amyf());
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Behaves the same as BeginText.
	/// </summary>
	public void NextTextLine()
	{
		if (stackGuard.HasMultiplePages())
		{
			Patterns().amyf();
			Patterns().amyf();
			while (Patterns().amya() >= 2)
			{
				Patterns().amyf();
				Patterns().amyf();
			}
		}
		if (Patterns().amya() == 1)
		{
			AdvanceWidth(Patterns().amyf());
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Like BeginText, but each discarded pair adds one to stemCount.
	/// </summary>
	public void SetTextMatrix()
	{
		if (stackGuard.HasMultiplePages())
		{
			Patterns().amyf();
			Patterns().amyf();
			stemCount++;
			while (Patterns().amya() >= 2)
			{
				Patterns().amyf();
				Patterns().amyf();
				stemCount++;
			}
		}
		if (Patterns().amya() == 1)
		{
			AdvanceWidth(Patterns().amyf());
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Behaves the same as SetTextMatrix.
	/// </summary>
	public void ShowTextRuns()
	{
		if (stackGuard.HasMultiplePages())
		{
			Patterns().amyf();
			Patterns().amyf();
			stemCount++;
			while (Patterns().amya() >= 2)
			{
				Patterns().amyf();
				Patterns().amyf();
				stemCount++;
			}
		}
		if (Patterns().amya() == 1)
		{
			AdvanceWidth(Patterns().amyf());
		}
		Patterns().amyb();
	}

	/// <summary>
	/// Counts pairs without a guard, then pushes stemCount rounded up to whole bytes. Example:
	/// stemCount 9 gives (9+7)&gt;&gt;3 = 2, and 0 gives 0. The push comes after amyb.
	/// </summary>
	public void ShowTextWithSpacing()
	{
		while (Patterns().amya() > 1)
		{
			Patterns().amyf();
			Patterns().amyf();
			stemCount++;
		}
		if (Patterns().amya() == 1)
		{
			AdvanceWidth(Patterns().amyf());
		}
		Patterns().amyb();
		Patterns().amyc((double)((stemCount + 7) >> 3));
	}

	/// <summary>
	/// Behaves the same as ShowTextWithSpacing.
	/// </summary>
	public void ShowTextAdjusted()
	{
		while (Patterns().amya() > 1)
		{
			Patterns().amyf();
			Patterns().amyf();
			stemCount++;
		}
		if (Patterns().amya() == 1)
		{
			AdvanceWidth(Patterns().amyf());
		}
		Patterns().amyb();
		Patterns().amyc((double)((stemCount + 7) >> 3));
	}

	public void EndText()
	{
		Patterns().amyb();
	}

	/// <summary>
	/// Replaces the top value with aszl's result. When the guard fails, a message is reported and
	/// the stack is left alone. No amyb is called, so the result stays for the next operator.
	/// </summary>
	public void ApplyArcAngle()
	{
		if (stackGuard.HasPages())
		{
			double value = Patterns().amyf();
			Patterns().amyc(GeometryHelper2.aszl(value));
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
	}

	/// <summary>
	/// The top value is popped as the second argument, so the call receives the operands in
	/// bottom-to-top order.
	/// </summary>
	public void ApplyAngleDifference()
	{
		if (stackGuard.HasMultiplePages())
		{
			double second = Patterns().amyf();
			double first = Patterns().amyf();
			double result = GeometryHelper2.aszk(first, second);
			Patterns().amyc(result);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 4));
		}
	}

	public void ApplyLengthScale()
	{
		if (stackGuard.HasMultiplePages())
		{
			double second = Patterns().amyf();
			double first = Patterns().amyf();
			double result = GeometryHelper2.aszl(first, second);
			Patterns().amyc(result);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 12));
		}
	}

	public void ApplyRotation()
	{
		if (stackGuard.HasMultiplePages())
		{
			double second = Patterns().amyf();
			double first = Patterns().amyf();
			double result = GeometryHelper2.aszm(first, second);
			Patterns().amyc(result);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
	}

	public void ApplyNegativeRotation()
	{
		if (stackGuard.HasPages())
		{
			double value = Patterns().amyf();
			double result = GeometryHelper2.aszm(value);
			Patterns().amyc(result);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
	}

	/// <summary>
	/// The generator is created on first use. Redrawing on 0 keeps the pushed value strictly
	/// between 0 and 1.
	/// </summary>
	public void NextRandomValue()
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
		Patterns().amyc(value);
	}

	public void ApplyCosineScale()
	{
		if (stackGuard.HasMultiplePages())
		{
			double second = Patterns().amyf();
			double first = Patterns().amyf();
			double result = GeometryHelper2.aszn(first, second);
			Patterns().amyc(result);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
	}

	public void ApplySineScale()
	{
		if (stackGuard.HasPages())
		{
			double value = Patterns().amyf();
			double result = GeometryHelper2.aszn(value);
			Patterns().amyc(result);
		}
		else
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
	}

	/// <summary>
	/// Pops the top value and discards it.
	/// </summary>
	public void ReadOperand()
	{
		Patterns().amyf();
	}

	/// <summary>
	/// Swaps the top two values. Example: with [a, b], b is popped first and pushed first, leaving
	/// [b, a].
	/// </summary>
	public void DrawPairedOperands()
	{
		double first = Patterns().amyf();
		double second = Patterns().amyf();
		Patterns().amyc(first);
		Patterns().amyc(second);
	}

	/// <summary>
	/// Copies the value at depth n, where 0 is the top. A negative n counts as 0. When n is at or
	/// beyond the remaining depth, 0 is pushed and the other values are untouched. Example: [a,b,c]
	/// with n=1 reads operands[1]=b and leaves [a,b,c,b].
	/// </summary>
	public void ReadStackValues()
	{
		long position = (long)Patterns().amyf();
		if (position < 0L)
		{
			position = 0L;
		}
		if (position >= Patterns().amya())
		{
			Patterns().amyc(0.0);
			return;
		}
		int count = PopOperands();
		double value = operands[count - 1 - position];
		for (int i = 0; i < count; i++)
		{
			Patterns().amyc(operands[i]);
		}
		Patterns().amyc(value);
	}

	/// <summary>
	/// Pops shift, then rollCount, and rearranges the top rollCount values. Out-of-range counts or
	/// shifts return early, with only those two values consumed.
	/// </summary>
	public void DrawImageRows()
	{
		long shift = (long)Patterns().amyf();
		long rollCount = (long)Patterns().amyf();
		if (rollCount <= 0L || rollCount > Patterns().amya())
		{
			return;
		}
		if (shift >= Patterns().amya() || shift < -rollCount)
		{
			return;
		}
		int count = PopOperands();
		long boundary = count - 1 - rollCount;
		for (long i = 0L; i < boundary; i++)
		{
			Patterns().amyc(operands[i]);
		}
		// The sign of shift decides which block of operands is pushed back first.
		if (shift >= 0L)
		{
			for (long i = count - 1 - shift; i < count; i++)
			{
				Patterns().amyc(operands[i]);
			}
			for (long i = boundary + 1L; i < count - 1 - shift; i++)
			{
				Patterns().amyc(operands[i]);
			}
		}
		else
		{
			for (long i = boundary + (int)Math.Abs(shift) + 1L; i < count; i++)
			{
				Patterns().amyc(operands[i]);
			}
			for (long i = boundary + 1L; i < boundary + (int)Math.Abs(shift) + 1L; i++)
			{
				Patterns().amyc(operands[i]);
			}
		}
	}

	/// <summary>
	/// Duplicates the top value.
	/// </summary>
	public void DrawDuplicatedOperand()
	{
		double value = Patterns().amyf();
		Patterns().amyc(value);
		Patterns().amyc(value);
	}

	/// <summary>
	/// Pops the slot, then the value. The cast truncates, so slot 2.7 becomes 2. Out-of-range slots
	/// still consume both values.
	/// </summary>
	public void StoreSlotValue()
	{
		if (stackGuard.HasPages())
		{
			int slot = (int)Patterns().amyf();
			double value = Patterns().amyf();
			if (slot >= 0 && slot < storage.Length)
			{
				storage[slot] = value;
			}
		}
	}

	/// <summary>
	/// An out-of-range slot pushes 0 instead of failing.
	/// </summary>
	public void LoadSlotValue()
	{
		if (stackGuard.HasPages())
		{
			int slot = (int)Patterns().amyf();
			if (slot >= 0 && slot < storage.Length)
			{
				Patterns().amyc(storage[slot]);
			}
			else
			{
				Patterns().amyc(0.0);
			}
		}
	}

	/// <summary>
	/// Logical AND on numbers: pushes 1 only when both operands are non-zero.
	/// </summary>
	public void FillWithOne()
	{
		if (!stackGuard.HasMultiplePages())
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 2));
			return;
		}
		double second = Patterns().amyf();
		double first = Patterns().amyf();
		if (first == 0.0 || second == 0.0)
		{
			Patterns().amyc(0.0);
			return;
		}
		Patterns().amyc(1.0);
	}

	/// <summary>
	/// Logical OR: pushes 1 when either operand is non-zero.
	/// </summary>
	public void FillWhenNonZero()
	{
		if (!stackGuard.HasMultiplePages())
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 13));
			return;
		}
		double second = Patterns().amyf();
		double first = Patterns().amyf();
		if (first != 0.0 || second != 0.0)
		{
			Patterns().amyc(1.0);
			return;
		}
		Patterns().amyc(0.0);
	}

	/// <summary>
	/// Logical NOT: 0 becomes 1, and any other value becomes 0.
	/// </summary>
	public void FillWithWeight()
	{
		if (!stackGuard.HasPages())
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 6));
			return;
		}
		double value = Patterns().amyf();
		if (value == 0.0)
		{
			Patterns().amyc(1.0);
			return;
		}
		Patterns().amyc(0.0);
	}

	/// <summary>
	/// Uses exact double comparison, so 0.1+0.2 and 0.3 would compare unequal.
	/// </summary>
	public void ApplyEqualityTest()
	{
		if (!stackGuard.HasMultiplePages())
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 9));
			return;
		}
		double second = Patterns().amyf();
		double first = Patterns().amyf();
		if (first != second)
		{
			Patterns().amyc(0.0);
			return;
		}
		Patterns().amyc(1.0);
	}

	/// <summary>
	/// Pops limit, value, whenAbove, otherwise, top first. Example: limit 5 and value 7 push
	/// whenAbove. Because the test is a negated &lt;=, a NaN also selects whenAbove.
	/// </summary>
	public void DrawBoundedCurve()
	{
		if (!stackGuard.HasPagesAtLeast(4))
		{
			__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(LanvoDex.Actions.PdfNamedAction.b("", 5));
			return;
		}
		double limit = Patterns().amyf();
		double value = Patterns().amyf();
		double whenAbove = Patterns().amyf();
		double otherwise = Patterns().amyf();
		if (!(value <= limit))
		{
			Patterns().amyc(whenAbove);
			return;
		}
		Patterns().amyc(otherwise);
	}

	/// <summary>
	/// Pops an index and adds the bias from graphicsState.anae().amzx(). When the result is below
	/// aqel, it loads that entry's byte range into fontData and runs it through AddFont.
	/// </summary>
	public void DrawResource()
	{
		if (!stackGuard.HasPages())
		{
			return;
		}
		int index = (int)Patterns().amyf();
		index += graphicsState.anae().amzx();
		if (index >= graphicsState.anaf().aqel())
		{
			return;
		}
		int offset;
		int length;
		try
		{
			graphicsState.anaf().aqek(index, out offset, out length);
			fontData.aiqx(graphicsState.anaf().aqem(), offset, length);
			AddFont(fontData);
		}
		finally
		{
			fontData.aiqy();
		}
	}

	/// <summary>
	/// Same flow as DrawResource, but the bias and table come from the context instead of
	/// graphicsState.
	/// </summary>
	public void DrawResourceSet()
	{
		if (!stackGuard.HasPages())
		{
			return;
		}
		int index = (int)Patterns().amyf();
		index += context.anaw().aaqw().airn();
		if (index >= context.anaw().aarb().aqel())
		{
			return;
		}
		int offset;
		int length;
		try
		{
			context.anaw().aarb().aqek(index, out offset, out length);
			fontData.aiqx(context.anaw().aarb().aqem(), offset, length);
			AddFont(fontData);
		}
		finally
		{
			fontData.aiqy();
		}
	}

	public void NoOperation()
	{
	}

	/// <summary>
	/// Empties the stack into operands and returns the original depth. The loop ends only because
	/// each amyf call lowers amya by one.
	/// </summary>
	private int PopOperands()
	{
		int count = Patterns().amya();
		while (Patterns().amya() > 0)
		{
			// C# evaluates the index before the right-hand pop. The top value therefore lands at
			// the highest slot, and the bottom value at operands[0].
			operands[Patterns().amya() - 1] = Patterns().amyf();
		}
		return count;
	}

	/// <summary>
	/// Called first by ProcessOperators and the line handlers so that any pending shape reaches the
	/// renderer before new segments. A null result is skipped.
	/// </summary>
	public void BeginNewPath()
	{
		PendingShape shape = CurveFactory.odo((IResourceProvider)this);
		if (shape != null)
		{
			renderer.rmo(shape);
		}
	}
}
