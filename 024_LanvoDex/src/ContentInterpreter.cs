/*
 * Interprets a stream of named operators: ProcessOperator maps each name through a lazily built
 * 48-entry table to one handler, and each handler takes numbers from base.ᜃ() with ᜄ(), turns them
 * into line and curve commands for the shared painter, or computes a value and hands it back
 * through base.ᜃ().ᜀ. Most drawing handlers first gather every pending value into the reusable
 * operands buffer with PopOperands and then walk it in fixed-size groups, and many close with
 * base.ᜃ().ᜅ(). When an operandValidator check fails, several handlers send a message to
 * base.ᜅ().ᜀ instead of drawing. State shared across calls is the operands buffer, the 32
 * registers, pendingCount, painter and pathBuilder.
 */
using System.Collections.Generic;

internal partial class ContentInterpreter : spr‿ {

	/// <summary>
	/// pathBuilder is created here rather than in Initialize, so it survives a later Initialize
	/// call; Initialize must run after the fields are stored because it builds painter from canvas.
	/// </summary>
	public ContentInterpreter(PageContext context, ResourceStore resources, TextStateHolder textState, GraphicsSurface canvas) : base(context) {
		this.pathBuilder = new spr᪺();
		this.resources = resources;
		this.textState = textState;
		this.canvas = canvas;
		this.Initialize();
	}

	/// <summary>
	/// Resets per-run state and can be called again: painter is rebuilt on the current canvas, the
	/// operands buffer returns to 48 slots, the 32 registers and pendingCount go back to zero, and
	/// operandValidator is rebuilt over base.ᜃ(). It first passes the point (0, 0) to
	/// base.ᜂ().ᜀ().ᜀ.
	/// </summary>
	public void Initialize() {
		base.ᜂ().ᜀ().ᜀ(new Point2D(0.0, 0.0));
		this.painter = new Painter(this.canvas);
		this.operands = new double[48];
		this.registers = new double[32];
		this.pendingCount = 0;
		this.operandValidator = new OperandValidator(base.ᜃ());
	}

	/// <summary>
	/// codeMap is filled once per process and shared by all instances; DrawGlyph maps each glyph
	/// code through it.
	/// </summary>
	static ContentInterpreter() {
		ContentInterpreter.codeMap = new CodeTable();
		ContentInterpreter.codeMap.ᜀ();
	}

	[System.Runtime.CompilerServices.SpecialName()]
	public GraphicsSurface Canvas() {
		return this.canvas;
	}

	/// <summary>
	/// A null name, or one missing from the table, is ignored without taking any value.
	/// </summary>
	public override void ProcessOperator(string name) {
		if (name == null) {
			return;
		}
		// The table is built on the first call that finds the shared lookup null and is then
		// reused by every instance; the indices 0 to 47 it stores are the case labels of the
		// switch below.
		if (OperatorLookup.ᢐ == null) {
			Dictionary<string, int> table = new Dictionary<string, int>(48);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 0);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 1);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 2);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 3);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 4);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 5);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 6);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 7);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 8);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 9);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 10);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 11);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 12);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 13);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 14);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 15);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 16);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 17);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 18);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 19);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 20);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 21);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 22);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 23);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 24);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 25);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 26);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 27);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 28);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 29);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 30);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 31);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 32);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 33);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 34);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 35);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 36);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 37);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 38);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 39);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 40);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 41);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 42);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 43);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 44);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 45);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 46);
			table.Add(LanvoDex.Actions.PdfNamedAction.b("", 0), 47);
			OperatorLookup.ᢐ = table;
		}
		int index;
		if (!OperatorLookup.ᢐ.TryGetValue(name, out index)) {
			return;
		}
		// Each index calls exactly one handler; index 8 reaches NoOp, which leaves all values in
		// place.
		switch (index) {
		case 0:
			this.SetColorSpace();
			break;
		case 1:
			this.SetFillColor();
			break;
		case 2:
			this.DrawEllipse();
			break;
		case 3:
			this.StrokeClosedPath();
			break;
		case 4:
			this.FillPath();
			break;
		case 5:
			this.StrokePath();
			break;
		case 6:
			this.ApplyDashPattern();
			break;
		case 7:
			this.DrawForm();
			break;
		case 8:
			this.NoOp();
			break;
		case 9:
			this.ShowTextString();
			break;
		case 10:
			this.SetStrokeColor();
			break;
		case 11:
			this.SetGrayLevel();
			break;
		case 12:
			this.ApplyStateChange();
			break;
		case 13:
			this.DrawArc();
			break;
		case 14:
			this.DrawCurveTo();
			break;
		case 15:
			this.SetLineStyle();
			break;
		case 16:
			this.ClipAndFill();
			break;
		case 17:
			this.ClipAndStroke();
			break;
		case 18:
			this.DrawRectanglePath();
			break;
		case 19:
			this.DrawCubicCurve();
			break;
		case 20:
			this.DrawImage();
			break;
		case 21:
			this.PaintNoOp();
			break;
		case 22:
			this.FillEvenOddPath();
			break;
		case 23:
			this.SetFlatness();
			break;
		case 24:
			this.SetMiterLimit();
			break;
		case 25:
			this.SetLineJoin();
			break;
		case 26:
			this.SetTextRise();
			break;
		case 27:
			this.SetCharSpacing();
			break;
		case 28:
			this.SetWordSpacing();
			break;
		case 29:
			this.SetHorizontalScale();
			break;
		case 30:
			this.SetLeading();
			break;
		case 31:
			this.SetRenderIntent();
			break;
		case 32:
			this.ReadOperand();
			break;
		case 33:
			this.StoreRegister();
			break;
		case 34:
			this.LoadRegister();
			break;
		case 35:
			this.SetStrokeWidth();
			break;
		case 36:
			this.NextRandomOffset();
			break;
		case 37:
			this.SetTextMatrix();
			break;
		case 38:
			this.SetFontSize();
			break;
		case 39:
			this.SetRenderingMode();
			break;
		case 40:
			this.SetDashArray();
			break;
		case 41:
			this.DrawCharacterArray();
			break;
		case 42:
			this.DrawTextRuns();
			break;
		case 43:
			this.DrawBezierV();
			break;
		case 44:
			this.DrawCubicBezier();
			break;
		case 45:
			this.DrawBezierY();
			break;
		case 46:
			this.DrawRect();
			break;
		case 47:
			this.EndTextObject();
			break;
		}
	}

	/// <summary>
	/// After CreateCurrentObject, four or more available values go to DrawGlyph, which takes four;
	/// if exactly one value then remains it becomes an advance-width change. Example: with five
	/// values, DrawGlyph takes four and the fifth feeds SetAdvanceWidth; with three, neither step
	/// runs and all three stay.
	/// </summary>
	public void ShowTextString() {
		this.CreateCurrentObject();
		if (base.ᜃ().ᜇ() >= 4) {
			this.DrawGlyph();
		}
		if (base.ᜃ().ᜇ() == 1) {
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		this.painter.ᜀ();
	}

	/// <summary>
	/// Takes two codes and then a y and an x offset. The int codes stay in resources.ᜋ() while
	/// drawing and are removed in finally even if a lookup throws; a call that finds either code
	/// already present returns without drawing, so a code cannot be drawn again from within its own
	/// drawing.
	/// </summary>
	public void DrawGlyph() {
		int firstCode = (int)base.ᜃ().ᜄ();
		int secondCode = (int)base.ᜃ().ᜄ();
		double offsetY = base.ᜃ().ᜄ();
		double offsetX = base.ᜃ().ᜄ();
		if (this.resources.ᜋ().Contains(firstCode)) {
			return;
		}
		if (this.resources.ᜋ().Contains(secondCode)) {
			return;
		}
		this.resources.ᜋ().Add(firstCode);
		this.resources.ᜋ().Add(secondCode);
		try {
			// The (ushort) cast keeps the low 16 bits before the codeMap lookup: 65537 maps like 1
			// and -1 like 65535, while the guard entries use the uncast ints.
			FontKey firstKey = new GlyphId(ContentInterpreter.codeMap.ᜀ((int)(ushort)firstCode));
			GraphicsSurface first = this.resources.ᜁ(firstKey);
			FontKey secondKey = new GlyphId(ContentInterpreter.codeMap.ᜀ((int)(ushort)secondCode));
			GraphicsSurface second = this.resources.ᜁ(secondKey);
			// The position stays (0, 0) unless the second surface exists; then it is the canvas
			// position plus the offsets, and the first surface is drawn there while the second
			// goes to painter without a position.
			double x = 0.0;
			double y = 0.0;
			if (second != null) {
				x = this.Canvas().ᜈ() + offsetX;
				y = this.Canvas().ᜇ() + offsetY;
			}
			if (first != null) {
				this.painter.ᜀ(first.ᜀ(), x, y);
			}
			if (second != null) {
				this.painter.ᜀ(second.ᜀ());
			}
		} finally {
			this.resources.ᜋ().Remove(firstCode);
			this.resources.ᜋ().Remove(secondCode);
		}
	}

	/// <summary>
	/// When operandValidator.ᜀ() passes, takes dy then dx, uses one leftover value as an
	/// advance-width change, and hands ShapeFactory.ᜂ(this, dx, dy) to painter; otherwise it sends
	/// a message to base.ᜅ(). base.ᜃ().ᜅ() runs on both paths.
	/// </summary>
	public void DrawArc() {
		this.CreateCurrentObject();
		if (this.operandValidator.ᜀ()) {
			double dy = base.ᜃ().ᜄ();
			double dx = base.ᜃ().ᜄ();
			if (base.ᜃ().ᜇ() == 1) {
				this.SetAdvanceWidth(base.ᜃ().ᜄ());
			}
			ShapeCommand move = ShapeFactory.ᜂ(this, dx, dy);
			this.painter.ᜀ(move);
		} else {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Same flow as DrawArc but with one value and operandValidator.ᜁ(): the value becomes dx and
	/// dy is fixed at 0.
	/// </summary>
	public void DrawCurveTo() {
		this.CreateCurrentObject();
		if (this.operandValidator.ᜁ()) {
			double dx = base.ᜃ().ᜄ();
			if (base.ᜃ().ᜇ() == 1) {
				this.SetAdvanceWidth(base.ᜃ().ᜄ());
			}
			ShapeCommand move = ShapeFactory.ᜂ(this, dx, 0.0);
			this.painter.ᜀ(move);
		} else {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Adds delta to the ᜁ field of textState.ᜁ() and passes the sum with a second coordinate of 0.
	/// Example: a base of 500 and a delta of -20 pass (480, 0).
	/// </summary>
	private void SetAdvanceWidth(double delta) {
		double width = this.textState.ᜁ().ᜁ + delta;
		this.painter.ᜀ(width, 0.0);
	}

	/// <summary>
	/// Mirror of DrawCurveTo: its single value becomes dy, with dx fixed at 0.
	/// </summary>
	public void DrawEllipse() {
		this.CreateCurrentObject();
		if (this.operandValidator.ᜁ()) {
			double dy = base.ᜃ().ᜄ();
			if (base.ᜃ().ᜇ() == 1) {
				this.SetAdvanceWidth(base.ᜃ().ᜄ());
			}
			ShapeCommand move = ShapeFactory.ᜂ(this, 0.0, dy);
			this.painter.ᜀ(move);
		} else {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		base.ᜃ().ᜅ();
	}

	public void StrokeClosedPath() {
		this.DrawPolyline(0);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Walks the gathered values in (dx, dy) pairs, one line per pair, while at least two values
	/// remain before the last trailing ones; an odd value left before them is dropped. The last
	/// trailing values are then handed back in buffer order. Example: 14 values with trailing 6
	/// give four lines from 0..7 and hand back 8..13; 4 values with trailing 6 make no line and
	/// hand back all four.
	/// </summary>
	public void DrawPolyline(int trailing) {
		int count = this.PopOperands();
		int index = 0;
		while (index + 2 <= count - trailing) {
			double dx = this.operands[index++];
			double dy = this.operands[index++];
			sprᲁ line = ShapeFactory.ᜀ((PageContext)this, dx, dy);
			this.painter.ᜀ(line);
		}
		if (trailing > 0) {
			for (int remaining = trailing; remaining > 0; remaining--) {
				if (count - remaining >= 0) {
					base.ᜃ().ᜀ(this.operands[count - remaining]);
				}
			}
		}
	}

	/// <summary>
	/// Starts the alternation horizontal; StrokePath below starts it vertical.
	/// </summary>
	public void FillPath() {
		this.DrawAlternatingLines(true);
		base.ᜃ().ᜅ();
	}

	public void StrokePath() {
		this.DrawAlternatingLines(false);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Each value is one line, alternating between (value, 0) and (0, value) from the given start.
	/// Example: values 3, 4, 5 starting horizontal give (3, 0), (0, 4), (5, 0).
	/// </summary>
	private void DrawAlternatingLines(bool horizontal) {
		int count = this.PopOperands();
		int index = 0;
		while (index < count) {
			double delta = this.operands[index++];
			sprᲁ line;
			if (horizontal) {
				line = ShapeFactory.ᜀ((PageContext)this, delta, 0.0);
			} else {
				line = ShapeFactory.ᜀ((PageContext)this, 0.0, delta);
			}
			this.painter.ᜀ(line);
			horizontal = !horizontal;
		}
	}

	public void ApplyDashPattern() {
		this.ClipPath(0);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Same scheme as DrawPolyline with groups of six values per curve segment. Example: 8 values
	/// with trailing 2 give one curve from 0..5 and hand back 6 and 7.
	/// </summary>
	public void ClipPath(int trailing) {
		int count = this.PopOperands();
		int index = 0;
		while (index + 6 <= count - trailing) {
			double x1 = this.operands[index++];
			double y1 = this.operands[index++];
			double x2 = this.operands[index++];
			double y2 = this.operands[index++];
			double x3 = this.operands[index++];
			double y3 = this.operands[index++];
			CurveSegment curve = ShapeFactory.ᜀ((PageContext)this, x1, y1, x2, y2, x3, y3);
			this.painter.ᜀ(curve);
		}
		if (trailing > 0) {
			for (int remaining = trailing; remaining > 0; remaining--) {
				if (count - remaining >= 0) {
					base.ᜃ().ᜀ(this.operands[count - remaining]);
				}
			}
		}
	}

	/// <summary>
	/// Consumes groups of four as x1, x2, y2, x3 with y3 fixed at 0. When the count is not a
	/// multiple of four, the first value becomes y1 of the first curve only. Example: 9 values give
	/// curves from 0..4 and 5..8; 6 values give one curve from 0..4 and drop the last.
	/// </summary>
	public void DrawCubicCurve() {
		int count = this.PopOperands();
		int index = 0;
		while (index < count) {
			double y1 = 0.0;
			double y3 = 0.0;
			if (index == 0 && count % 4 > 0) {
				y1 = this.operands[index++];
			}
			if (index + 4 > count) {
				break;
			}
			double x1 = this.operands[index++];
			double x2 = this.operands[index++];
			double y2 = this.operands[index++];
			double x3 = this.operands[index++];
			CurveSegment curve = ShapeFactory.ᜀ((PageContext)this, x1, y1, x2, y2, x3, y3);
			this.painter.ᜀ(curve);
		}
		base.ᜃ().ᜅ();
	}

	public void FillEvenOddPath() {
		this.DrawPathSegments(true);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// If exactly six values are present, the sixth one obtained is dropped and the first five are
	/// handed back in the order obtained. Segments of four then alternate between a horizontal form
	/// (x1, x2, y2, y3) and a vertical form (y1, x2, y2, x3); horizontalFirst picks the form of the
	/// first segment, and the other coordinates are 0.
	/// </summary>
	public void DrawPathSegments(bool horizontalFirst) {
		if (base.ᜃ().ᜇ() == 6) {
			double[] kept = new double[5];
			for (int position = 0; position < kept.Length; position++) {
				kept[position] = base.ᜃ().ᜄ();
			}
			base.ᜃ().ᜄ();
			for (int position = 0; position < kept.Length; position++) {
				base.ᜃ().ᜀ(kept[position]);
			}
		}
		int count = this.PopOperands();
		int index = 0;
		while (index < count) {
			double x1 = 0.0;
			double y1 = 0.0;
			double x2 = 0.0;
			double y2 = 0.0;
			double x3 = 0.0;
			double y3 = 0.0;
			if (index + 4 > count) {
				break;
			}
			bool vertical;
			if (horizontalFirst) {
				vertical = !(index / 4 % 2 == 0);
			} else {
				vertical = index / 4 % 2 == 0;
			}
			if (vertical) {
				x1 = 0.0;
				y3 = 0.0;
				y1 = this.operands[index++];
				x2 = this.operands[index++];
				y2 = this.operands[index++];
				x3 = this.operands[index++];
				// Fires only when exactly one value is left after a full group and the count is
				// not a multiple of four; that value fills the coordinate left at 0. Example: 5
				// values give one segment using all five; 6 values give one segment from 0..3 and
				// drop 4 and 5.
				if (index == count - 1 && count % 4 > 0) {
					y3 = this.operands[index++];
				}
			} else {
				y1 = 0.0;
				x3 = 0.0;
				x1 = this.operands[index++];
				x2 = this.operands[index++];
				y2 = this.operands[index++];
				y3 = this.operands[index++];
				if (index == count - 1 && count % 4 > 0) {
					x3 = this.operands[index++];
				}
			}
			CurveSegment curve = ShapeFactory.ᜀ((PageContext)this, x1, y1, x2, y2, x3, y3);
			this.painter.ᜀ(curve);
		}
	}

	/// <summary>
	/// ClipPath(2) leaves the last two values for the DrawPolyline(0) that follows, so a run ending
	/// in one pair closes with a line.
	/// </summary>
	public void ClipAndFill() {
		this.ClipPath(2);
		this.DrawPolyline(0);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// The reverse order: lines for all but the last six values, which are handed back and become
	/// one curve in ClipPath(0).
	/// </summary>
	public void ClipAndStroke() {
		this.DrawPolyline(6);
		this.ClipPath(0);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Runs DrawPathSegments starting with the vertical form.
	/// </summary>
	public void PaintNoOp() {
		this.DrawPathSegments(false);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Like DrawCubicCurve with roles swapped: groups of four fill y1, x2, y2, y3 with x3 at 0, and
	/// a leading odd value becomes x1 of the first curve.
	/// </summary>
	public void DrawRectanglePath() {
		int count = this.PopOperands();
		int index = 0;
		while (index < count) {
			double x1 = 0.0;
			double x3 = 0.0;
			if (index == 0 && count % 4 > 0) {
				x1 = this.operands[index++];
			}
			if (index + 4 > count) {
				break;
			}
			double y1 = this.operands[index++];
			double x2 = this.operands[index++];
			double y2 = this.operands[index++];
			double y3 = this.operands[index++];
			CurveSegment curve = ShapeFactory.ᜀ((PageContext)this, x1, y1, x2, y2, x3, y3);
			this.painter.ᜀ(curve);
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Needs operandValidator.ᜀ(13): the first of the thirteen values is discarded and the other
	/// twelve fill n back to a, so a is the last obtained; a to f form the first curve and g, h, i,
	/// l, m, n the second.
	/// </summary>
	public void DrawCubicBezier() {
		if (this.operandValidator.ᜀ(13)) {
			base.ᜃ().ᜄ();
			double n = base.ᜃ().ᜄ();
			double m = base.ᜃ().ᜄ();
			double l = base.ᜃ().ᜄ();
			double i = base.ᜃ().ᜄ();
			double h = base.ᜃ().ᜄ();
			double g = base.ᜃ().ᜄ();
			double f = base.ᜃ().ᜄ();
			double e = base.ᜃ().ᜄ();
			double d = base.ᜃ().ᜄ();
			double c = base.ᜃ().ᜄ();
			double b = base.ᜃ().ᜄ();
			double a = base.ᜃ().ᜄ();
			CurveSegment curve = ShapeFactory.ᜀ((PageContext)this, a, b, c, d, e, f);
			this.painter.ᜀ(curve);
			curve = ShapeFactory.ᜀ((PageContext)this, g, h, i, l, m, n);
			this.painter.ᜀ(curve);
		} else {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Seven values fill m, i, g, e, d, c and a in that order; b, f, h, l and n stay 0, giving
	/// curves (a, 0, c, d, e, 0) and (g, 0, i, 0, m, 0).
	/// </summary>
	public void DrawBezierV() {
		if (this.operandValidator.ᜀ(7)) {
			double n = 0.0;
			double m = base.ᜃ().ᜄ();
			double l = 0.0;
			double i = base.ᜃ().ᜄ();
			double h = 0.0;
			double g = base.ᜃ().ᜄ();
			double f = 0.0;
			double e = base.ᜃ().ᜄ();
			double d = base.ᜃ().ᜄ();
			double c = base.ᜃ().ᜄ();
			double b = 0.0;
			double a = base.ᜃ().ᜄ();
			CurveSegment curve = ShapeFactory.ᜀ((PageContext)this, a, b, c, d, e, f);
			this.painter.ᜀ(curve);
			curve = ShapeFactory.ᜀ((PageContext)this, g, h, i, l, m, n);
			this.painter.ᜀ(curve);
		} else {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 5));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Nine values give curves (a, b, c, d, e, 0) and (g, 0, i, l, m, 0), the last obtained going
	/// to a.
	/// </summary>
	public void DrawBezierY() {
		if (this.operandValidator.ᜀ(9)) {
			double n = 0.0;
			double m = base.ᜃ().ᜄ();
			double l = base.ᜃ().ᜄ();
			double i = base.ᜃ().ᜄ();
			double h = 0.0;
			double g = base.ᜃ().ᜄ();
			double f = 0.0;
			double e = base.ᜃ().ᜄ();
			double d = base.ᜃ().ᜄ();
			double c = base.ᜃ().ᜄ();
			double b = base.ᜃ().ᜄ();
			double a = base.ᜃ().ᜄ();
			CurveSegment curve = ShapeFactory.ᜀ((PageContext)this, a, b, c, d, e, f);
			this.painter.ᜀ(curve);
			curve = ShapeFactory.ᜀ((PageContext)this, g, h, i, l, m, n);
			this.painter.ᜀ(curve);
		} else {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// The value named last is taken before the operandValidator.ᜀ(10) check, so it is consumed on
	/// both paths. Ten more fill l back to a, and last becomes m when the x-sum a+c+e+g+i exceeds
	/// the y-sum b+d+f+h+l in absolute value, otherwise n. Example: x-sum 2 and y-sum 0 put last in
	/// m; equal sums put it in n.
	/// </summary>
	public void DrawRect() {
		double last = base.ᜃ().ᜄ();
		if (this.operandValidator.ᜀ(10)) {
			double n = 0.0;
			double m = 0.0;
			double l = base.ᜃ().ᜄ();
			double i = base.ᜃ().ᜄ();
			double h = base.ᜃ().ᜄ();
			double g = base.ᜃ().ᜄ();
			double f = base.ᜃ().ᜄ();
			double e = base.ᜃ().ᜄ();
			double d = base.ᜃ().ᜄ();
			double c = base.ᜃ().ᜄ();
			double b = base.ᜃ().ᜄ();
			double a = base.ᜃ().ᜄ();
			double sumX = a + c + e + g + i;
			double sumY = b + d + f + h + l;
			if (System.Math.Abs(sumX) > System.Math.Abs(sumY)) {
				m = last;
			} else {
				n = last;
			}
			CurveSegment curve = ShapeFactory.ᜀ((PageContext)this, a, b, c, d, e, f);
			this.painter.ᜀ(curve);
			curve = ShapeFactory.ᜀ((PageContext)this, g, h, i, l, m, n);
			this.painter.ᜀ(curve);
		} else {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// When the check passes, values are discarded two at a time, the first pair unconditionally
	/// and then while at least two remain; a single leftover becomes an advance-width change. If
	/// the check fails no pair is discarded, but a lone value is still used.
	/// </summary>
	public void SetColorSpace() {
		if (this.operandValidator.ᜀ()) {
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			while (base.ᜃ().ᜇ() >= 2) {
				base.ᜃ().ᜄ();
				base.ᜃ().ᜄ();
			}
		}
		if (base.ᜃ().ᜇ() == 1) {
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Same steps as SetColorSpace.
	/// </summary>
	public void SetFillColor() {
		if (this.operandValidator.ᜀ()) {
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			while (base.ᜃ().ᜇ() >= 2) {
				base.ᜃ().ᜄ();
				base.ᜃ().ᜄ();
			}
		}
		if (base.ᜃ().ᜇ() == 1) {
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// As SetColorSpace, but each discarded pair adds one to pendingCount, which carries over into
	/// SetGrayLevel and ApplyStateChange.
	/// </summary>
	public void SetStrokeColor() {
		if (this.operandValidator.ᜀ()) {
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			this.pendingCount++;
			while (base.ᜃ().ᜇ() >= 2) {
				base.ᜃ().ᜄ();
				base.ᜃ().ᜄ();
				this.pendingCount++;
			}
		}
		if (base.ᜃ().ᜇ() == 1) {
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Same steps and counting as SetStrokeColor.
	/// </summary>
	public void SetLineStyle() {
		if (this.operandValidator.ᜀ()) {
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			this.pendingCount++;
			while (base.ᜃ().ᜇ() >= 2) {
				base.ᜃ().ᜄ();
				base.ᜃ().ᜄ();
				this.pendingCount++;
			}
		}
		if (base.ᜃ().ᜇ() == 1) {
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Discards pairs without a check, counting each in pendingCount, then after base.ᜃ().ᜅ() hands
	/// back pendingCount divided by eight rounded up. Example: 9 gives (9+7)&gt;&gt;3 = 2, 8 gives
	/// 1, 0 gives 0. Only Initialize resets pendingCount, so the total grows across calls.
	/// </summary>
	public void SetGrayLevel() {
		while (base.ᜃ().ᜇ() > 1) {
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			this.pendingCount++;
		}
		if (base.ᜃ().ᜇ() == 1) {
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
		base.ᜃ().ᜀ((double)((this.pendingCount + 7) >> 3));
	}

	/// <summary>
	/// Identical to SetGrayLevel.
	/// </summary>
	public void ApplyStateChange() {
		while (base.ᜃ().ᜇ() > 1) {
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			this.pendingCount++;
		}
		if (base.ᜃ().ᜇ() == 1) {
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
		base.ᜃ().ᜀ((double)((this.pendingCount + 7) >> 3));
	}

	public void EndTextObject() {
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Replaces one value with MathHelper2.ᜂ of it; on a failed check it takes no value and sends a
	/// message to base.ᜅ().
	/// </summary>
	public void SetTextRise() {
		if (this.operandValidator.ᜁ()) {
			double value = base.ᜃ().ᜄ();
			base.ᜃ().ᜀ(MathHelper2.ᜂ(value));
			return;
		}
		base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 17));
	}

	/// <summary>
	/// The value obtained first is passed as the second argument to MathHelper2.ᜃ, and the result
	/// is handed back in place of both.
	/// </summary>
	public void SetCharSpacing() {
		if (this.operandValidator.ᜀ()) {
			double second = base.ᜃ().ᜄ();
			double first = base.ᜃ().ᜄ();
			double result = MathHelper2.ᜃ(first, second);
			base.ᜃ().ᜀ(result);
			return;
		}
		base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 18));
	}

	/// <summary>
	/// Same two-value pattern as SetCharSpacing, using MathHelper2.ᜂ.
	/// </summary>
	public void SetWordSpacing() {
		if (this.operandValidator.ᜀ()) {
			double second = base.ᜃ().ᜄ();
			double first = base.ᜃ().ᜄ();
			double result = MathHelper2.ᜂ(first, second);
			base.ᜃ().ᜀ(result);
			return;
		}
		base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 17));
	}

	/// <summary>
	/// Same two-value pattern, using MathHelper2.ᜁ.
	/// </summary>
	public void SetHorizontalScale() {
		if (this.operandValidator.ᜀ()) {
			double second = base.ᜃ().ᜄ();
			double first = base.ᜃ().ᜄ();
			double result = MathHelper2.ᜁ(first, second);
			base.ᜃ().ᜀ(result);
			return;
		}
		base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 9));
	}

	/// <summary>
	/// Single-value pattern like SetTextRise, using MathHelper2.ᜁ.
	/// </summary>
	public void SetLeading() {
		if (this.operandValidator.ᜁ()) {
			double value = base.ᜃ().ᜄ();
			double result = MathHelper2.ᜁ(value);
			base.ᜃ().ᜀ(result);
			return;
		}
		base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1));
	}

	/// <summary>
	/// Random.NextDouble returns values in [0, 1), so the loop retries until nonzero and the value
	/// handed back lies in (0, 1). The generator is created on first use and kept per instance.
	/// </summary>
	public void NextRandomOffset() {
		if (this.random == null) {
			this.random = new System.Random();
		}
		double value = 0.0;
		while (value == 0.0) {
			value = this.random.NextDouble();
		}
		base.ᜃ().ᜀ(value);
	}

	/// <summary>
	/// Same two-value pattern, using MathHelper2.ᜀ.
	/// </summary>
	public void SetTextMatrix() {
		if (this.operandValidator.ᜀ()) {
			double second = base.ᜃ().ᜄ();
			double first = base.ᜃ().ᜄ();
			double result = MathHelper2.ᜀ(first, second);
			base.ᜃ().ᜀ(result);
			return;
		}
		base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 17));
	}

	/// <summary>
	/// Single-value pattern, using MathHelper2.ᜀ.
	/// </summary>
	public void SetFontSize() {
		if (this.operandValidator.ᜁ()) {
			double value = base.ᜃ().ᜄ();
			double result = MathHelper2.ᜀ(value);
			base.ᜃ().ᜀ(result);
			return;
		}
		base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 11));
	}

	public void ReadOperand() {
		base.ᜃ().ᜄ();
	}

	/// <summary>
	/// Takes two values and hands them back in the order obtained.
	/// </summary>
	public void SetDashArray() {
		double top = base.ᜃ().ᜄ();
		double below = base.ᜃ().ᜄ();
		base.ᜃ().ᜀ(top);
		base.ᜃ().ᜀ(below);
	}

	/// <summary>
	/// The first value is a depth, negatives clamped to 0; if it is not below the number of
	/// remaining values, 0 is handed back. Otherwise every value is handed back in buffer order,
	/// followed by a copy of operands[count - 1 - depth]; since PopOperands puts the first value
	/// obtained at the highest index, depth 0 copies that one. Example: three values and depth 1
	/// copy operands[1].
	/// </summary>
	public void DrawCharacterArray() {
		long depth = (long)base.ᜃ().ᜄ();
		if (depth < 0L) {
			depth = 0L;
		}
		if (depth >= base.ᜃ().ᜇ()) {
			base.ᜃ().ᜀ(0.0);
			return;
		}
		int count = this.PopOperands();
		double value = this.operands[count - 1 - depth];
		for (int index = 0; index < count; index++) {
			base.ᜃ().ᜀ(this.operands[index]);
		}
		base.ᜃ().ᜀ(value);
	}

	/// <summary>
	/// Takes a shift and a length; a length of 0 or less, or above the remaining count, returns
	/// with both already taken. Values below the top length entries are handed back unchanged, then
	/// the top entries are rotated by shift modulo length, whose sign follows shift in C#. Example:
	/// five values, length 3, shift 1 hand back indices 0, 1, 4, 2, 3; shift -1 gives 0, 1, 3, 4,
	/// 2.
	/// </summary>
	public void DrawTextRuns() {
		long shift = (long)base.ᜃ().ᜄ();
		long length = (long)base.ᜃ().ᜄ();
		if (length <= 0L || length > base.ᜃ().ᜇ()) {
			return;
		}
		shift %= length;
		int count = this.PopOperands();
		long below = count - 1 - length;
		for (long index = 0L; index <= below; index++) {
			base.ᜃ().ᜀ(this.operands[index]);
		}
		if (shift >= 0L) {
			for (long index = count - shift; index < count; index++) {
				base.ᜃ().ᜀ(this.operands[index]);
			}
			for (long index = below + 1L; index < count - shift; index++) {
				base.ᜃ().ᜀ(this.operands[index]);
			}
		} else {
			for (long index = below + (int)System.Math.Abs(shift) + 1L; index < count; index++) {
				base.ᜃ().ᜀ(this.operands[index]);
			}
			for (long index = below + 1L; index < below + (int)System.Math.Abs(shift) + 1L; index++) {
				base.ᜃ().ᜀ(this.operands[index]);
			}
		}
	}

	/// <summary>
	/// Hands the value it takes back twice, leaving one extra copy.
	/// </summary>
	public void SetRenderingMode() {
		double value = base.ᜃ().ᜄ();
		base.ᜃ().ᜀ(value);
		base.ᜃ().ᜀ(value);
	}

	/// <summary>
	/// Takes a slot then a value; a slot outside 0 to 31 drops the value, with both still taken.
	/// </summary>
	public void StoreRegister() {
		if (this.operandValidator.ᜁ()) {
			int slot = (int)base.ᜃ().ᜄ();
			double value = base.ᜃ().ᜄ();
			if (slot >= 0 && slot < this.registers.Length) {
				this.registers[slot] = value;
			}
		}
	}

	/// <summary>
	/// An out-of-range slot hands back 0, the same as an unset register after Initialize.
	/// </summary>
	public void LoadRegister() {
		if (this.operandValidator.ᜁ()) {
			int slot = (int)base.ᜃ().ᜄ();
			if (slot >= 0 && slot < this.registers.Length) {
				base.ᜃ().ᜀ(this.registers[slot]);
			} else {
				base.ᜃ().ᜀ(0.0);
			}
		}
	}

	/// <summary>
	/// Hands back 1 only when both values are nonzero, else 0; NaN counts as nonzero.
	/// </summary>
	public void SetFlatness() {
		if (!this.operandValidator.ᜀ()) {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 6));
			return;
		}
		double a = base.ᜃ().ᜄ();
		double b = base.ᜃ().ᜄ();
		if (b == 0.0 || a == 0.0) {
			base.ᜃ().ᜀ(0.0);
			return;
		}
		base.ᜃ().ᜀ(1.0);
	}

	/// <summary>
	/// Hands back 1 when either value is nonzero, and 0 only when both are zero.
	/// </summary>
	public void SetMiterLimit() {
		if (!this.operandValidator.ᜀ()) {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 14));
			return;
		}
		double a = base.ᜃ().ᜄ();
		double b = base.ᜃ().ᜄ();
		if (b != 0.0 || a != 0.0) {
			base.ᜃ().ᜀ(1.0);
			return;
		}
		base.ᜃ().ᜀ(0.0);
	}

	/// <summary>
	/// Hands back 1 for a zero value and 0 for anything else.
	/// </summary>
	public void SetLineJoin() {
		if (!this.operandValidator.ᜁ()) {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 1));
			return;
		}
		double a = base.ᜃ().ᜄ();
		if (a == 0.0) {
			base.ᜃ().ᜀ(1.0);
			return;
		}
		base.ᜃ().ᜀ(0.0);
	}

	/// <summary>
	/// Hands back 1 when the two values are equal; two NaNs compare unequal and give 0.
	/// </summary>
	public void SetRenderIntent() {
		if (!this.operandValidator.ᜀ()) {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 7));
			return;
		}
		double a = base.ᜃ().ᜄ();
		double b = base.ᜃ().ᜄ();
		if (b != a) {
			base.ᜃ().ᜀ(0.0);
			return;
		}
		base.ᜃ().ᜀ(1.0);
	}

	/// <summary>
	/// With a, b, c, d in the order obtained, hands back d when b &lt;= a and c otherwise,
	/// including when a or b is NaN. Example: a 1 and b 2 give c.
	/// </summary>
	public void SetStrokeWidth() {
		if (!this.operandValidator.ᜀ(4)) {
			base.ᜅ().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", 0));
			return;
		}
		double a = base.ᜃ().ᜄ();
		double b = base.ᜃ().ᜄ();
		double c = base.ᜃ().ᜄ();
		double d = base.ᜃ().ᜄ();
		if (!(b <= a)) {
			base.ᜃ().ᜀ(c);
			return;
		}
		base.ᜃ().ᜀ(d);
	}

	/// <summary>
	/// Takes an index, adds the offset from textState.ᜀ().ᜀ(), and returns quietly when the sum is
	/// outside the entry count of textState.ᜃ(). Otherwise it loads that entry's offset and length
	/// into pathBuilder and runs this.ᜀ on it; finally calls pathBuilder.ᜁ() even when the run
	/// throws, so the shared builder is reset for the next use.
	/// </summary>
	public void DrawForm() {
		if (!this.operandValidator.ᜁ()) {
			return;
		}
		int index = (int)base.ᜃ().ᜄ();
		index += this.textState.ᜀ().ᜀ();
		if (index < 0 || index >= this.textState.ᜃ().ᜅ()) {
			return;
		}
		try {
			int offset;
			int length;
			this.textState.ᜃ().ᜀ(index, out offset, out length);
			this.pathBuilder.ᜀ(this.textState.ᜃ().ᜀ(), offset, length);
			this.ᜀ(this.pathBuilder);
		} finally {
			this.pathBuilder.ᜁ();
		}
	}

	/// <summary>
	/// Same steps as DrawForm, with the offset and entries taken from resources.ᜍ().
	/// </summary>
	public void DrawImage() {
		if (!this.operandValidator.ᜁ()) {
			return;
		}
		int index = (int)base.ᜃ().ᜄ();
		index += this.resources.ᜍ().ᜅ().ᜀ();
		if (index < 0 || index >= this.resources.ᜍ().ᜈ().ᜅ()) {
			return;
		}
		try {
			int offset;
			int length;
			this.resources.ᜍ().ᜈ().ᜀ(index, out offset, out length);
			this.pathBuilder.ᜀ(this.resources.ᜍ().ᜈ().ᜀ(), offset, length);
			this.ᜀ(this.pathBuilder);
		} finally {
			this.pathBuilder.ᜁ();
		}
	}

	public void NoOp() {
	}

	/// <summary>
	/// Gathers every value: the buffer grows to the count when that is larger and never shrinks, so
	/// entries at or past the returned count hold data from earlier calls. C# evaluates the index
	/// before the right side, so each value lands at the count before it was taken minus one, and
	/// the first value obtained ends at the highest index. The loop relies on each ᜄ() call
	/// lowering ᜇ().
	/// </summary>
	private int PopOperands() {
		int count = base.ᜃ().ᜇ();
		if (count > this.operands.Length) {
			this.operands = new double[count];
		}
		while (base.ᜃ().ᜇ() > 0) {
			this.operands[base.ᜃ().ᜇ() - 1] = base.ᜃ().ᜄ();
		}
		return count;
	}

	/// <summary>
	/// A null result from ShapeFactory.ᜀ is skipped, so painter never receives null here.
	/// </summary>
	public void CreateCurrentObject() {
		ShapeObject shape = ShapeFactory.ᜀ((PageContext)this);
		if (shape != null) {
			this.painter.ᜀ(shape);
		}
	}

}
