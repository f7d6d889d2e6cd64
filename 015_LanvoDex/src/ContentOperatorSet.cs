/*
 * Interprets a sequence of operator names, each handler working on numeric values held by
 * base.ᜃ(). Most handlers turn those values into relative line and Bézier segments built by sprᴄ
 * and added to _canvas, and usually finish by calling base.ᜃ().ᜅ(). Other handlers compute a value
 * from the ones they take and push the result back. A few reorder the values or store them in a
 * 32-slot table. ApplyXObject and ApplyFormXObject load a byte range into the shared Matrix2 and
 * pass it back to this.ᜀ for a nested run. DrawGlyphs combines two glyphs looked up by code.
 * InitializeState must run before dispatch; the constructor calls it.
 */
using LanvoDex.Actions;
using System;
using System.Collections.Generic;

internal class ContentOperatorSet : ContentOperatorBase
{
	/// <summary>
	/// Matrix2 is created once here and reused by every nested run. The rest of the per-run state
	/// comes from InitializeState, so the instance can take operators as soon as construction
	/// returns.
	/// </summary>
	public ContentOperatorSet(PdfCanvasContext context, spr᪰ resources, PdfFontSource fontSource, PdfPageResources pageResources) : base(context)
	{
		this.Matrix2 = new GraphicsStateStack();
		this._resources = resources;
		this._fontSource = fontSource;
		this._pageResources = pageResources;
		this.InitializeState();
	}

	/// <summary>
	/// Rebuilds the per-run state: a new _canvas over _pageResources, a 48-slot _operands buffer, a
	/// zeroed 32-slot _matrixTable, _opCount reset to zero, and a fresh _operandReader over
	/// base.ᜃ(). Calling it again replaces the _canvas reference, so later segments go to the new
	/// object.
	/// </summary>
	public void InitializeState()
	{
		base.ᜂ().ᜀ().ᜀ(new sprῲ(0.0, 0.0));
		this._canvas = new spr᫈(this._pageResources);
		// PopOperands writes at position ᜇ()-1, so the number of values present when a handler
		// collects them must stay at or below 48.
		this._operands = new double[48];
		// ReadMatrixEntries and WriteMatrixEntries check indices against this length, so only
		// slots 0 to 31 are reachable.
		this._matrixTable = new double[32];
		// _opCount accumulates across operators and is reset only here. ApplyFontFamily,
		// ApplyMiterLimit, ApplyTextSpacing and ApplyTextRise add to it.
		this._opCount = 0;
		this._operandReader = new OperatorReader(base.ᜃ());
	}

	/// <summary>
	/// Runs once per process, before any instance exists, so the shared _nameTable is filled before
	/// DrawGlyphs first looks a code up in it.
	/// </summary>
	static ContentOperatorSet()
	{
		ContentOperatorSet._nameTable = new OperatorNameTable();
		ContentOperatorSet._nameTable.ᜀ();
	}

	public PdfPageResources Resources()
	{
		return this._pageResources;
	}

	/// <summary>
	/// Dispatches one operator name to exactly one handler. A null name, or a name absent from the
	/// table, returns without touching any values. The name-to-index dictionary is built on first
	/// use into the static spr᷐.ᡴ and is then shared by all instances.
	/// </summary>
	public override void ᜀ(string operatorName)
	{
		string text = operatorName;
		if (text != null)
		{
			if (spr᷐.ᡴ == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(48);
				dictionary.Add(PdfNamedAction.b("", 10), 0);
				dictionary.Add(PdfNamedAction.b("", 10), 1);
				dictionary.Add(PdfNamedAction.b("", 10), 2);
				dictionary.Add(PdfNamedAction.b("", 10), 3);
				dictionary.Add(PdfNamedAction.b("", 10), 4);
				dictionary.Add(PdfNamedAction.b("", 10), 5);
				dictionary.Add(PdfNamedAction.b("", 10), 6);
				dictionary.Add(PdfNamedAction.b("", 10), 7);
				dictionary.Add(PdfNamedAction.b("", 10), 8);
				dictionary.Add(PdfNamedAction.b("", 10), 9);
				dictionary.Add(PdfNamedAction.b("", 10), 10);
				dictionary.Add(PdfNamedAction.b("", 10), 11);
				dictionary.Add(PdfNamedAction.b("", 10), 12);
				dictionary.Add(PdfNamedAction.b("", 10), 13);
				dictionary.Add(PdfNamedAction.b("", 10), 14);
				dictionary.Add(PdfNamedAction.b("", 10), 15);
				dictionary.Add(PdfNamedAction.b("", 10), 16);
				dictionary.Add(PdfNamedAction.b("", 10), 17);
				dictionary.Add(PdfNamedAction.b("", 10), 18);
				dictionary.Add(PdfNamedAction.b("", 10), 19);
				dictionary.Add(PdfNamedAction.b("", 10), 20);
				dictionary.Add(PdfNamedAction.b("", 10), 21);
				dictionary.Add(PdfNamedAction.b("", 10), 22);
				dictionary.Add(PdfNamedAction.b("", 10), 23);
				dictionary.Add(PdfNamedAction.b("", 10), 24);
				dictionary.Add(PdfNamedAction.b("", 10), 25);
				dictionary.Add(PdfNamedAction.b("", 10), 26);
				dictionary.Add(PdfNamedAction.b("", 10), 27);
				dictionary.Add(PdfNamedAction.b("", 10), 28);
				dictionary.Add(PdfNamedAction.b("", 10), 29);
				dictionary.Add(PdfNamedAction.b("", 10), 30);
				dictionary.Add(PdfNamedAction.b("", 10), 31);
				dictionary.Add(PdfNamedAction.b("", 10), 32);
				dictionary.Add(PdfNamedAction.b("", 10), 33);
				dictionary.Add(PdfNamedAction.b("", 10), 34);
				dictionary.Add(PdfNamedAction.b("", 10), 35);
				dictionary.Add(PdfNamedAction.b("", 10), 36);
				dictionary.Add(PdfNamedAction.b("", 10), 37);
				dictionary.Add(PdfNamedAction.b("", 10), 38);
				dictionary.Add(PdfNamedAction.b("", 10), 39);
				dictionary.Add(PdfNamedAction.b("", 10), 40);
				dictionary.Add(PdfNamedAction.b("", 10), 41);
				dictionary.Add(PdfNamedAction.b("", 10), 42);
				dictionary.Add(PdfNamedAction.b("", 10), 43);
				dictionary.Add(PdfNamedAction.b("", 10), 44);
				dictionary.Add(PdfNamedAction.b("", 10), 45);
				dictionary.Add(PdfNamedAction.b("", 10), 46);
				dictionary.Add(PdfNamedAction.b("", 10), 47);
				spr᷐.ᡴ = dictionary;
			}
			int num2;
			// Each known name maps to an index from 0 to 47. The switch calls the handler for that
			// index and returns.
			if (spr᷐.ᡴ.TryGetValue(text, out num2))
			{
				switch (num2)
				{
				case 0:
					this.ApplyGraphicsState();
					return;
				case 1:
					this.ApplyFontSize();
					return;
				case 2:
					this.ApplyCurveTo();
					return;
				case 3:
					this.ClosePath();
					return;
				case 4:
					this.SetStrokeTrue();
					return;
				case 5:
					this.SetStrokeFalse();
					return;
				case 6:
					this.FillPath();
					return;
				case 7:
					this.ApplyXObject();
					return;
				case 8:
					this.ApplyMarkedContent();
					return;
				case 9:
					this.ReadOperand();
					return;
				case 10:
					this.ApplyFontFamily();
					return;
				case 11:
					this.ApplyTextSpacing();
					return;
				case 12:
					this.ApplyTextRise();
					return;
				case 13:
					this.ApplyTextMatrix();
					return;
				case 14:
					this.ApplyLineJoin();
					return;
				case 15:
					this.ApplyMiterLimit();
					return;
				case 16:
					this.ApplyDashPattern();
					return;
				case 17:
					this.ApplyLineWidth();
					return;
				case 18:
					this.ApplyRectangle();
					return;
				case 19:
					this.ApplyCubicCurve();
					return;
				case 20:
					this.ApplyFormXObject();
					return;
				case 21:
					this.ApplyClipFlag();
					return;
				case 22:
					this.FillPathEvenOdd();
					return;
				case 23:
					this.ApplyStrokeAlpha();
					return;
				case 24:
					this.ApplyFillAlpha();
					return;
				case 25:
					this.ApplyBlendMode();
					return;
				case 26:
					this.ApplyGrayColor();
					return;
				case 27:
					this.ApplyHsbColor();
					return;
				case 28:
					this.ApplyLabColor();
					return;
				case 29:
					this.ApplyCalibratedColor();
					return;
				case 30:
					this.ApplyRandomGray();
					return;
				case 31:
					this.ApplySmaskOperation();
					return;
				case 32:
					this.SaveState();
					return;
				case 33:
					this.ReadMatrixEntries();
					return;
				case 34:
					this.WriteMatrixEntries();
					return;
				case 35:
					this.ApplyConditional();
					return;
				case 36:
					this.ApplyRandomValue();
					return;
				case 37:
					this.ApplyHsvColor();
					return;
				case 38:
					this.ApplyIndexedColor();
					return;
				case 39:
					this.DuplicateOperand();
					return;
				case 40:
					this.SwapOperands();
					return;
				case 41:
					this.ApplyArrayOperands();
					return;
				case 42:
					this.ApplyDeviceNumbers();
					return;
				case 43:
					this.ApplyCmykColor();
					return;
				case 44:
					this.ApplyFlex();
					return;
				case 45:
					this.ApplyRgbColor();
					return;
				case 46:
					this.ApplyTransform();
					return;
				case 47:
					this.EndText();
					return;
				}
			}
		}
	}

	/// <summary>
	/// EnsureOperandStack runs first, so any segment it yields lands before a glyph pair or width.
	/// With four or more values, DrawGlyphs takes the top four. The count is checked again after
	/// that, so with five values the bottom one reaches SetAdvanceWidth. The call finishes with
	/// _canvas.ᜀ() and no arguments.
	/// </summary>
	public void ReadOperand()
	{
		this.EnsureOperandStack();
		if (base.ᜃ().ᜇ() >= 4)
		{
			this.DrawGlyphs();
		}
		if (base.ᜃ().ᜇ() == 1)
		{
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		this._canvas.ᜀ();
	}

	public void DrawGlyphs()
	{
		// The four values are taken top first: the accent code, then the base code, then the y
		// offset, then the x offset.
		int accentCode = (int)base.ᜃ().ᜄ();
		int baseCode = (int)base.ᜃ().ᜄ();
		double offsetY = base.ᜃ().ᜄ();
		double offsetX = base.ᜃ().ᜄ();
		// The set from _resources.ᜋ() holds codes whose composition is in progress. If either code
		// is already present, the call returns, so a glyph cannot be composed from itself through
		// nested calls.
		if (this._resources.ᜋ().Contains(accentCode) || this._resources.ᜋ().Contains(baseCode))
		{
			return;
		}
		this._resources.ᜋ().Add(accentCode);
		this._resources.ᜋ().Add(baseCode);
		// The finally block removes both codes even when a lookup or a draw throws, which keeps
		// the set matched to the calls still in progress.
		try
		{
			PdfGlyphRun accentName = new spr⃔(ContentOperatorSet._nameTable.ᜀ((ushort)accentCode));
			PdfPageResources accentGlyph = this._resources.ᜁ(accentName);
			PdfGlyphRun baseName = new spr⃔(ContentOperatorSet._nameTable.ᜀ((ushort)baseCode));
			PdfPageResources baseGlyph = this._resources.ᜁ(baseName);
			double accentX = 0.0;
			double accentY = 0.0;
			// The offsets are added to Resources().ᜈ() and Resources().ᜇ() only when the base
			// glyph is found. Otherwise the accent is drawn at (0, 0).
			if (baseGlyph != null)
			{
				accentX = this.Resources().ᜈ() + offsetX;
				accentY = this.Resources().ᜇ() + offsetY;
			}
			if (accentGlyph != null)
			{
				this._canvas.ᜀ(accentGlyph.ᜀ(), accentX, accentY);
			}
			if (baseGlyph != null)
			{
				this._canvas.ᜀ(baseGlyph.ᜀ());
			}
		}
		finally
		{
			this._resources.ᜋ().Remove(accentCode);
			this._resources.ᜋ().Remove(baseCode);
		}
	}

	/// <summary>
	/// Runs only when _operandReader.ᜀ() succeeds. It takes y, then x, from the top and passes a
	/// single value still left to SetAdvanceWidth. It then adds the segment sprᴄ.ᜂ builds for (x,
	/// y). On failure it reports through base.ᜅ(). ᜅ() on the values runs in both cases.
	/// </summary>
	public void ApplyTextMatrix()
	{
		this.EnsureOperandStack();
		if (this._operandReader.ᜀ())
		{
			double offsetY = base.ᜃ().ᜄ();
			double offsetX = base.ᜃ().ᜄ();
			if (base.ᜃ().ᜇ() == 1)
			{
				this.SetAdvanceWidth(base.ᜃ().ᜄ());
			}
			PdfCurveSegment segment = sprᴄ.ᜂ(this, offsetX, offsetY);
			this._canvas.ᜀ(segment);
		}
		else
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 5));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Follows the same pattern as ApplyTextMatrix, but it is gated by _operandReader.ᜁ(). One
	/// value becomes x and y is fixed at 0.
	/// </summary>
	public void ApplyLineJoin()
	{
		this.EnsureOperandStack();
		if (this._operandReader.ᜁ())
		{
			double offsetX = base.ᜃ().ᜄ();
			if (base.ᜃ().ᜇ() == 1)
			{
				this.SetAdvanceWidth(base.ᜃ().ᜄ());
			}
			PdfCurveSegment segment = sprᴄ.ᜂ(this, offsetX, 0.0);
			this._canvas.ᜀ(segment);
		}
		else
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 15));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Adds the value to field ᜁ of _fontSource.ᜁ() and passes the sum, with 0, to _canvas.ᜀ. For
	/// example, a field of 500 and a value of -20 give 480.
	/// </summary>
	private void SetAdvanceWidth(double value)
	{
		double num2 = this._fontSource.ᜁ().ᜁ + value;
		this._canvas.ᜀ(num2, 0.0);
	}

	/// <summary>
	/// Mirror of ApplyLineJoin: the single value becomes y and x is 0.
	/// </summary>
	public void ApplyCurveTo()
	{
		this.EnsureOperandStack();
		if (this._operandReader.ᜁ())
		{
			double offsetY = base.ᜃ().ᜄ();
			if (base.ᜃ().ᜇ() == 1)
			{
				this.SetAdvanceWidth(base.ᜃ().ᜄ());
			}
			PdfCurveSegment segment = sprᴄ.ᜂ(this, 0.0, offsetY);
			this._canvas.ᜀ(segment);
		}
		else
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 11));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Uses every value as (dx, dy) pairs, keeping nothing back for a later step.
	/// </summary>
	public void ClosePath()
	{
		this.ApplyLineSegments(0);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Copies all values into _operands and makes one line segment from each pair among the first
	/// count-minus-remaining values. It then pushes the last remaining values back in their
	/// original order for the next step. For example, 8 values with remaining 6 give one line from
	/// _operands[0] and [1], then push _operands[2] through [7] back. The values before the kept
	/// ones must come in pairs.
	/// </summary>
	public void ApplyLineSegments(int remaining)
	{
		int num = this.PopOperands();
		int num2 = 0;
		while (num2 < num - remaining)
		{
			double c = this._operands[num2++];
			double d = this._operands[num2++];
			sprἓ line = sprᴄ.ᜀ((PdfCanvasContext)this, c, d);
			this._canvas.ᜀ(line);
		}
		if (remaining > 0)
		{
			for (int left = remaining; left > 0; left--)
			{
				// Skips positions below zero when fewer values than remaining were present.
				if (num - left >= 0)
				{
					base.ᜃ().ᜀ(this._operands[num - left]);
				}
			}
		}
	}

	public void SetStrokeTrue()
	{
		this.ApplyAlternatingLines(true);
		base.ᜃ().ᜅ();
	}

	public void SetStrokeFalse()
	{
		this.ApplyAlternatingLines(false);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Each value becomes a segment along one axis, and the axis switches after every value. Values
	/// 10, 20, 30 with horizontal true give (10,0), (0,20), (30,0).
	/// </summary>
	private void ApplyAlternatingLines(bool horizontal)
	{
		int num = this.PopOperands();
		int num2 = 0;
		while (num2 < num)
		{
			double delta = this._operands[num2++];
			sprἓ line;
			if (horizontal)
			{
				line = sprᴄ.ᜀ((PdfCanvasContext)this, delta, 0.0);
			}
			else
			{
				line = sprᴄ.ᜀ((PdfCanvasContext)this, 0.0, delta);
			}
			this._canvas.ᜀ(line);
			horizontal = !horizontal;
		}
	}

	public void FillPath()
	{
		this.ApplyCurveSegments(0);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Same layout as ApplyLineSegments, but in groups of six: dx1, dy1, dx2, dy2, dx3, dy3 for one
	/// Bézier segment. For example, 8 values with remaining 2 give one curve from _operands[0] to
	/// [5] and push [6] and [7] back.
	/// </summary>
	public void ApplyCurveSegments(int remaining)
	{
		int num = this.PopOperands();
		int num2 = 0;
		while (num2 < num - remaining)
		{
			double dx1 = this._operands[num2++];
			double dy1 = this._operands[num2++];
			double dx2 = this._operands[num2++];
			double dy2 = this._operands[num2++];
			double dx3 = this._operands[num2++];
			double dy3 = this._operands[num2++];
			PdfBezierSegment segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
			this._canvas.ᜀ(segment);
		}
		if (remaining > 0)
		{
			for (int left = remaining; left > 0; left--)
			{
				if (num - left >= 0)
				{
					base.ᜃ().ᜀ(this._operands[num - left]);
				}
			}
		}
	}

	/// <summary>
	/// Builds one curve from each group of four values (dx1, dx2, dy2, dx3), with dy1 and dy3 set
	/// to zero. When the count is not a multiple of four, the extra leading value becomes dy1 of
	/// the first curve only. For example, 5 values give dy1=[0], dx1=[1], dx2=[2], dy2=[3],
	/// dx3=[4].
	/// </summary>
	public void ApplyCubicCurve()
	{
		int num = this.PopOperands();
		int num2 = 0;
		while (num2 < num)
		{
			double dy1 = 0.0;
			double dy3 = 0.0;
			if (num2 == 0 && num % 4 > 0)
			{
				dy1 = this._operands[num2++];
			}
			double dx1 = this._operands[num2++];
			double dx2 = this._operands[num2++];
			double dy2 = this._operands[num2++];
			double dx3 = this._operands[num2++];
			PdfBezierSegment segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
			this._canvas.ᜀ(segment);
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// The first group of four is read in the horizontal-start form.
	/// </summary>
	public void FillPathEvenOdd()
	{
		this.ApplyAlternatingCurves(true);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Builds curves from groups of four whose form switches between groups. The horizontal form
	/// reads dx1, dx2, dy2, dy3; the vertical form reads dy1, dx2, dy2, dx3. One value left after
	/// the final group becomes its dx3 or dy3. For example, 9 values with horizontalFirst true give
	/// a horizontal curve from [0] to [3], then a vertical curve from [4] to [7] with dy3=[8].
	/// </summary>
	public void ApplyAlternatingCurves(bool horizontalFirst)
	{
		// With exactly six values, five are read, one more ᜄ() result is dropped, and the five
		// read are pushed back with ᜀ, leaving five for the loop.
		if (base.ᜃ().ᜇ() == 6)
		{
			double[] saved = new double[5];
			for (int i = 0; i < saved.Length; i++)
			{
				saved[i] = base.ᜃ().ᜄ();
			}
			base.ᜃ().ᜄ();
			for (int j = 0; j < saved.Length; j++)
			{
				base.ᜃ().ᜀ(saved[j]);
			}
		}
		int num = this.PopOperands();
		int num2 = 0;
		while (num2 < num)
		{
			bool vertical;
			if (horizontalFirst)
			{
				vertical = !(num2 / 4 % 2 == 0);
			}
			else
			{
				vertical = num2 / 4 % 2 == 0;
			}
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
				dy1 = this._operands[num2++];
				dx2 = this._operands[num2++];
				dy2 = this._operands[num2++];
				dx3 = this._operands[num2++];
				if (num2 == num - 1 && num % 4 > 0)
				{
					dy3 = this._operands[num2++];
				}
			}
			else
			{
				dy1 = 0.0;
				dx3 = 0.0;
				dx1 = this._operands[num2++];
				dx2 = this._operands[num2++];
				dy2 = this._operands[num2++];
				dy3 = this._operands[num2++];
				if (num2 == num - 1 && num % 4 > 0)
				{
					dx3 = this._operands[num2++];
				}
			}
			PdfBezierSegment segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
			this._canvas.ᜀ(segment);
		}
	}

	/// <summary>
	/// Makes curves first while keeping the last two values, which then form one final line. For
	/// example, 14 values give two curves and then a line from the 13th and 14th values.
	/// </summary>
	public void ApplyDashPattern()
	{
		this.ApplyCurveSegments(2);
		this.ApplyLineSegments(0);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// The reverse of ApplyDashPattern: lines from all but the last six values, then one curve from
	/// those six. For example, 10 values give two lines and one curve.
	/// </summary>
	public void ApplyLineWidth()
	{
		this.ApplyLineSegments(6);
		this.ApplyCurveSegments(0);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Passes false, so the first group of four is read in the vertical form.
	/// </summary>
	public void ApplyClipFlag()
	{
		this.ApplyAlternatingCurves(false);
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// ApplyCubicCurve with the axes swapped: each group of four is dy1, dx2, dy2, dy3, with dx1
	/// and dx3 set to zero. A leading extra value becomes dx1 of the first curve.
	/// </summary>
	public void ApplyRectangle()
	{
		int num = this.PopOperands();
		int num2 = 0;
		while (num2 < num)
		{
			double dx1 = 0.0;
			double dx3 = 0.0;
			if (num2 == 0 && num % 4 > 0)
			{
				dx1 = this._operands[num2++];
			}
			double dy1 = this._operands[num2++];
			double dx2 = this._operands[num2++];
			double dy2 = this._operands[num2++];
			double dy3 = this._operands[num2++];
			PdfBezierSegment segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
			this._canvas.ᜀ(segment);
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Needs _operandReader.ᜀ(13) to succeed. The topmost of the thirteen values is dropped. The
	/// remaining twelve, read from the top down, fill the second curve and then the first, so the
	/// lowest six values form the first curve.
	/// </summary>
	public void ApplyFlex()
	{
		if (this._operandReader.ᜀ(13))
		{
			base.ᜃ().ᜄ();
			double dy6 = base.ᜃ().ᜄ();
			double dx6 = base.ᜃ().ᜄ();
			double dy5 = base.ᜃ().ᜄ();
			double dx5 = base.ᜃ().ᜄ();
			double dy4 = base.ᜃ().ᜄ();
			double dx4 = base.ᜃ().ᜄ();
			double dy3 = base.ᜃ().ᜄ();
			double dx3 = base.ᜃ().ᜄ();
			double dy2 = base.ᜃ().ᜄ();
			double dx2 = base.ᜃ().ᜄ();
			double dy1 = base.ᜃ().ᜄ();
			double dx1 = base.ᜃ().ᜄ();
			PdfBezierSegment segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
			this._canvas.ᜀ(segment);
			segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx4, dy4, dx5, dy5, dx6, dy6);
			this._canvas.ᜀ(segment);
		}
		else
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 2));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Seven values, bottom to top dx1, dx2, dy2, dx3, dx4, dx5, dx6, give two curves. dy2 of the
	/// first curve is their only vertical offset.
	/// </summary>
	public void ApplyCmykColor()
	{
		if (this._operandReader.ᜀ(7))
		{
			double dy6 = 0.0;
			double dx6 = base.ᜃ().ᜄ();
			double dy5 = 0.0;
			double dx5 = base.ᜃ().ᜄ();
			double dy4 = 0.0;
			double dx4 = base.ᜃ().ᜄ();
			double dy3 = 0.0;
			double dx3 = base.ᜃ().ᜄ();
			double dy2 = base.ᜃ().ᜄ();
			double dx2 = base.ᜃ().ᜄ();
			double dy1 = 0.0;
			double dx1 = base.ᜃ().ᜄ();
			PdfBezierSegment segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
			this._canvas.ᜀ(segment);
			segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx4, dy4, dx5, dy5, dx6, dy6);
			this._canvas.ᜀ(segment);
		}
		else
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 16));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Nine values, bottom to top dx1, dy1, dx2, dy2, dx3, dx4, dx5, dy5, dx6, give two curves.
	/// dy3, dy4 and dy6 are zero.
	/// </summary>
	public void ApplyRgbColor()
	{
		if (this._operandReader.ᜀ(9))
		{
			double dy6 = 0.0;
			double dx6 = base.ᜃ().ᜄ();
			double dy5 = base.ᜃ().ᜄ();
			double dx5 = base.ᜃ().ᜄ();
			double dy4 = 0.0;
			double dx4 = base.ᜃ().ᜄ();
			double dy3 = 0.0;
			double dx3 = base.ᜃ().ᜄ();
			double dy2 = base.ᜃ().ᜄ();
			double dx2 = base.ᜃ().ᜄ();
			double dy1 = base.ᜃ().ᜄ();
			double dx1 = base.ᜃ().ᜄ();
			PdfBezierSegment segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
			this._canvas.ᜀ(segment);
			segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx4, dy4, dx5, dy5, dx6, dy6);
			this._canvas.ᜀ(segment);
		}
		else
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 15));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// The final value is taken before the count check, so it is used up even when the check fails.
	/// It becomes dx6 when the summed x offsets outweigh the summed y offsets in magnitude. For
	/// example, sums of 30 and -10 put it in dx6, and sums of 5 and -10 put it in dy6.
	/// </summary>
	public void ApplyTransform()
	{
		double last = base.ᜃ().ᜄ();
		if (this._operandReader.ᜀ(10))
		{
			double dy6 = 0.0;
			double dx6 = 0.0;
			double dy5 = base.ᜃ().ᜄ();
			double dx5 = base.ᜃ().ᜄ();
			double dy4 = base.ᜃ().ᜄ();
			double dx4 = base.ᜃ().ᜄ();
			double dy3 = base.ᜃ().ᜄ();
			double dx3 = base.ᜃ().ᜄ();
			double dy2 = base.ᜃ().ᜄ();
			double dx2 = base.ᜃ().ᜄ();
			double dy1 = base.ᜃ().ᜄ();
			double dx1 = base.ᜃ().ᜄ();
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
			PdfBezierSegment segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx1, dy1, dx2, dy2, dx3, dy3);
			this._canvas.ᜀ(segment);
			segment = sprᴄ.ᜀ((PdfCanvasContext)this, dx4, dy4, dx5, dy5, dx6, dy6);
			this._canvas.ᜀ(segment);
		}
		else
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 0));
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// When _operandReader.ᜀ() succeeds, drops values two at a time while at least two remain. A
	/// single value then left, or present from the start, goes to SetAdvanceWidth. No segment is
	/// added.
	/// </summary>
	public void ApplyGraphicsState()
	{
		if (this._operandReader.ᜀ())
		{
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			while (base.ᜃ().ᜇ() >= 2)
			{
				base.ᜃ().ᜄ();
				base.ᜃ().ᜄ();
			}
		}
		if (base.ᜃ().ᜇ() == 1)
		{
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Same steps as ApplyGraphicsState.
	/// </summary>
	public void ApplyFontSize()
	{
		if (this._operandReader.ᜀ())
		{
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			while (base.ᜃ().ᜇ() >= 2)
			{
				base.ᜃ().ᜄ();
				base.ᜃ().ᜄ();
			}
		}
		if (base.ᜃ().ᜇ() == 1)
		{
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Like ApplyGraphicsState, but it counts each dropped pair in _opCount. For example, 5 values
	/// add 2 and send the last one to SetAdvanceWidth.
	/// </summary>
	public void ApplyFontFamily()
	{
		if (this._operandReader.ᜀ())
		{
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			this._opCount++;
			while (base.ᜃ().ᜇ() >= 2)
			{
				base.ᜃ().ᜄ();
				base.ᜃ().ᜄ();
				this._opCount++;
			}
		}
		if (base.ᜃ().ᜇ() == 1)
		{
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
	}

	public void ApplyMiterLimit()
	{
		if (this._operandReader.ᜀ())
		{
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			this._opCount++;
			while (base.ᜃ().ᜇ() >= 2)
			{
				base.ᜃ().ᜄ();
				base.ᜃ().ᜄ();
				this._opCount++;
			}
		}
		if (base.ᜃ().ᜇ() == 1)
		{
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Counts pairs without a reader check, then pushes _opCount divided by 8 and rounded up, after
	/// the ᜅ() call. For example, an _opCount of 10 gives 17 &gt;&gt; 3 = 2.
	/// </summary>
	public void ApplyTextSpacing()
	{
		while (base.ᜃ().ᜇ() > 1)
		{
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			this._opCount++;
		}
		if (base.ᜃ().ᜇ() == 1)
		{
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
		base.ᜃ().ᜀ((double)(this._opCount + 7 >> 3));
	}

	/// <summary>
	/// Same steps as ApplyTextSpacing.
	/// </summary>
	public void ApplyTextRise()
	{
		while (base.ᜃ().ᜇ() > 1)
		{
			base.ᜃ().ᜄ();
			base.ᜃ().ᜄ();
			this._opCount++;
		}
		if (base.ᜃ().ᜇ() == 1)
		{
			this.SetAdvanceWidth(base.ᜃ().ᜄ());
		}
		base.ᜃ().ᜅ();
		base.ᜃ().ᜀ((double)(this._opCount + 7 >> 3));
	}

	/// <summary>
	/// Only calls ᜅ() on base.ᜃ(); no segment or width is produced.
	/// </summary>
	public void EndText()
	{
		base.ᜃ().ᜅ();
	}

	/// <summary>
	/// Replaces one value with PdfMath.ᜂ of it. On a failed check it reports through base.ᜅ() and
	/// changes nothing.
	/// </summary>
	public void ApplyGrayColor()
	{
		if (this._operandReader.ᜁ())
		{
			double value = base.ᜃ().ᜄ();
			base.ᜃ().ᜀ(PdfMath.ᜂ(value));
			return;
		}
		base.ᜅ().ᜀ(PdfNamedAction.b("", 15));
	}

	/// <summary>
	/// The top value is the second argument: with a then b pushed, the result is PdfMath.ᜃ(a, b).
	/// The same order holds in the other two-value handlers below.
	/// </summary>
	public void ApplyHsbColor()
	{
		if (this._operandReader.ᜀ())
		{
			double value = base.ᜃ().ᜄ();
			double v = base.ᜃ().ᜄ();
			double value2 = PdfMath.ᜃ(v, value);
			base.ᜃ().ᜀ(value2);
			return;
		}
		base.ᜅ().ᜀ(PdfNamedAction.b("", 3));
	}

	public void ApplyLabColor()
	{
		if (this._operandReader.ᜀ())
		{
			double value = base.ᜃ().ᜄ();
			double v = base.ᜃ().ᜄ();
			double value2 = PdfMath.ᜂ(v, value);
			base.ᜃ().ᜀ(value2);
			return;
		}
		base.ᜅ().ᜀ(PdfNamedAction.b("", 17));
	}

	public void ApplyCalibratedColor()
	{
		if (this._operandReader.ᜀ())
		{
			double value = base.ᜃ().ᜄ();
			double v = base.ᜃ().ᜄ();
			double value2 = PdfMath.ᜁ(v, value);
			base.ᜃ().ᜀ(value2);
			return;
		}
		base.ᜅ().ᜀ(PdfNamedAction.b("", 17));
	}

	public void ApplyRandomGray()
	{
		if (this._operandReader.ᜁ())
		{
			double value = base.ᜃ().ᜄ();
			double value2 = PdfMath.ᜁ(value);
			base.ᜃ().ᜀ(value2);
			return;
		}
		base.ᜅ().ᜀ(PdfNamedAction.b("", 15));
	}

	/// <summary>
	/// Creates the Random on first use and retries until NextDouble is non-zero, so the pushed
	/// value lies strictly between 0 and 1.
	/// </summary>
	public void ApplyRandomValue()
	{
		if (this._random == null)
		{
			this._random = new Random();
		}
		double value = 0.0;
		while (value == 0.0)
		{
			value = this._random.NextDouble();
		}
		base.ᜃ().ᜀ(value);
	}

	public void ApplyHsvColor()
	{
		if (this._operandReader.ᜀ())
		{
			double value = base.ᜃ().ᜄ();
			double right = base.ᜃ().ᜄ();
			double value2 = PdfMath.ᜀ(right, value);
			base.ᜃ().ᜀ(value2);
			return;
		}
		base.ᜅ().ᜀ(PdfNamedAction.b("", 10));
	}

	public void ApplyIndexedColor()
	{
		if (this._operandReader.ᜁ())
		{
			double value = base.ᜃ().ᜄ();
			double value2 = PdfMath.ᜀ(value);
			base.ᜃ().ᜀ(value2);
			return;
		}
		base.ᜅ().ᜀ(PdfNamedAction.b("", 12));
	}

	/// <summary>
	/// Calls ᜄ() once and drops the result; nothing is stored.
	/// </summary>
	public void SaveState()
	{
		base.ᜃ().ᜄ();
	}

	/// <summary>
	/// Pushes the two taken values back so that the former top ends up second: a b becomes b a.
	/// </summary>
	public void SwapOperands()
	{
		double value = base.ᜃ().ᜄ();
		double value2 = base.ᜃ().ᜄ();
		base.ᜃ().ᜀ(value);
		base.ᜃ().ᜀ(value2);
	}

	/// <summary>
	/// Index 0 copies the top value onto the top, and index n copies the value n places below it.
	/// For example, with 1 2 3, index 0 pushes 3 and index 2 pushes 1. An index at or past the
	/// count pushes 0 instead.
	/// </summary>
	public void ApplyArrayOperands()
	{
		long index = (long)base.ᜃ().ᜄ();
		if (index >= base.ᜃ().ᜇ())
		{
			base.ᜃ().ᜀ(0.0);
			return;
		}
		int num = this.PopOperands();
		double value = this._operands[num - 1 - index];
		for (int i = 0; i < num; i++)
		{
			base.ᜃ().ᜀ(this._operands[i]);
		}
		base.ᜃ().ᜀ(value);
	}

	public void ApplyDeviceNumbers()
	{
		long shift = (long)base.ᜃ().ᜄ();
		long count = (long)base.ᜃ().ᜄ();
		// A count of zero or less returns after both values are taken, leaving the rest unchanged.
		if (count <= 0L)
		{
			return;
		}
		int num = this.PopOperands();
		long start = num - 1 - count;
		for (long i = 0L; i < start; i++)
		{
			base.ᜃ().ᜀ(this._operands[i]);
		}
		if (shift >= 0L)
		{
			for (long j = num - 1 - shift; j < num; j++)
			{
				base.ᜃ().ᜀ(this._operands[j]);
			}
			for (long k = start + 1L; k < num - 1 - shift; k++)
			{
				base.ᜃ().ᜀ(this._operands[k]);
			}
		}
		else
		{
			for (long j = start + (int)Math.Abs(shift) + 1L; j < num; j++)
			{
				base.ᜃ().ᜀ(this._operands[j]);
			}
			for (long k = start + 1L; k < start + (int)Math.Abs(shift) + 1L; k++)
			{
				base.ᜃ().ᜀ(this._operands[k]);
			}
		}
	}

	/// <summary>
	/// Takes one value and pushes it twice, leaving a copy on top.
	/// </summary>
	public void DuplicateOperand()
	{
		double value = base.ᜃ().ᜄ();
		base.ᜃ().ᜀ(value);
		base.ᜃ().ᜀ(value);
	}

	/// <summary>
	/// Takes an index from the top and a value below it, and stores the value only when the index
	/// is 0 to 31. Otherwise both are dropped.
	/// </summary>
	public void ReadMatrixEntries()
	{
		if (this._operandReader.ᜁ())
		{
			int num = (int)base.ᜃ().ᜄ();
			double value = base.ᜃ().ᜄ();
			if (num >= 0 && num < this._matrixTable.Length)
			{
				this._matrixTable[num] = value;
			}
		}
	}

	/// <summary>
	/// Pushes the stored slot for the index taken, or 0 when the index is outside 0 to 31.
	/// </summary>
	public void WriteMatrixEntries()
	{
		if (this._operandReader.ᜁ())
		{
			int num = (int)base.ᜃ().ᜄ();
			if (num >= 0 && num < this._matrixTable.Length)
			{
				base.ᜃ().ᜀ(this._matrixTable[num]);
			}
			else
			{
				base.ᜃ().ᜀ(0.0);
			}
		}
	}

	/// <summary>
	/// Pushes 1 only when both values are non-zero, otherwise 0.
	/// </summary>
	public void ApplyStrokeAlpha()
	{
		if (!this._operandReader.ᜀ())
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 19));
			return;
		}
		double num = base.ᜃ().ᜄ();
		double num2 = base.ᜃ().ᜄ();
		if (num == 0.0 || num2 == 0.0)
		{
			base.ᜃ().ᜀ(0.0);
			return;
		}
		base.ᜃ().ᜀ(1.0);
	}

	/// <summary>
	/// Pushes 1 when either value is non-zero, and 0 only when both are zero.
	/// </summary>
	public void ApplyFillAlpha()
	{
		if (!this._operandReader.ᜀ())
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 1));
			return;
		}
		double num = base.ᜃ().ᜄ();
		double num2 = base.ᜃ().ᜄ();
		if (num2 != 0.0 || num != 0.0)
		{
			base.ᜃ().ᜀ(1.0);
			return;
		}
		base.ᜃ().ᜀ(0.0);
	}

	/// <summary>
	/// Pushes 1 for a zero value and 0 for any other.
	/// </summary>
	public void ApplyBlendMode()
	{
		if (!this._operandReader.ᜁ())
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 10));
			return;
		}
		double num = base.ᜃ().ᜄ();
		if (num == 0.0)
		{
			base.ᜃ().ᜀ(1.0);
			return;
		}
		base.ᜃ().ᜀ(0.0);
	}

	/// <summary>
	/// Pushes 1 when the two values are equal and 0 otherwise.
	/// </summary>
	public void ApplySmaskOperation()
	{
		if (!this._operandReader.ᜀ())
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 8));
			return;
		}
		double num = base.ᜃ().ᜄ();
		double num2 = base.ᜃ().ᜄ();
		if (num2 != num)
		{
			base.ᜃ().ᜀ(0.0);
			return;
		}
		base.ᜃ().ᜀ(1.0);
	}

	/// <summary>
	/// With s1, s2, v1, v2 pushed bottom to top, pushes s1 when v1 &lt;= v2 and s2 otherwise.
	/// </summary>
	public void ApplyConditional()
	{
		if (!this._operandReader.ᜀ(4))
		{
			base.ᜅ().ᜀ(PdfNamedAction.b("", 4));
			return;
		}
		double num = base.ᜃ().ᜄ();
		double num2 = base.ᜃ().ᜄ();
		double value = base.ᜃ().ᜄ();
		double value2 = base.ᜃ().ᜄ();
		if (!(num2 <= num))
		{
			base.ᜃ().ᜀ(value);
			return;
		}
		base.ᜃ().ᜀ(value2);
	}

	/// <summary>
	/// Adds _fontSource.ᜀ().ᜀ() to the value taken. For example, 100 plus -3 selects entry 97. An
	/// index at or past _fontSource.ᜃ().ᜅ() returns with nothing else done. Otherwise the entry's
	/// offset and length select the range that Matrix2 loads. Matrix2 is passed to this.ᜀ, and its
	/// ᜁ() runs in finally even if the nested run throws.
	/// </summary>
	public void ApplyXObject()
	{
		if (!this._operandReader.ᜁ())
		{
			return;
		}
		int index = (int)base.ᜃ().ᜄ();
		index += this._fontSource.ᜀ().ᜀ();
		if (index >= this._fontSource.ᜃ().ᜅ())
		{
			return;
		}
		try
		{
			int offset;
			int length;
			this._fontSource.ᜃ().ᜀ(index, out offset, out length);
			this.Matrix2.ᜀ(this._fontSource.ᜃ().ᜀ(), offset, length);
			this.ᜀ(this.Matrix2);
		}
		finally
		{
			this.Matrix2.ᜁ();
		}
	}

	/// <summary>
	/// Same steps as ApplyXObject, but the offset and the table both come from _resources.ᜍ().
	/// </summary>
	public void ApplyFormXObject()
	{
		if (!this._operandReader.ᜁ())
		{
			return;
		}
		int index = (int)base.ᜃ().ᜄ();
		index += this._resources.ᜍ().ᜅ().ᜀ();
		if (index >= this._resources.ᜍ().ᜈ().ᜅ())
		{
			return;
		}
		try
		{
			int offset;
			int length;
			this._resources.ᜍ().ᜈ().ᜀ(index, out offset, out length);
			this.Matrix2.ᜀ(this._resources.ᜍ().ᜈ().ᜀ(), offset, length);
			this.ᜀ(this.Matrix2);
		}
		finally
		{
			this.Matrix2.ᜁ();
		}
	}

	/// <summary>
	/// Does nothing and leaves the values as they are.
	/// </summary>
	public void ApplyMarkedContent()
	{
	}

	/// <summary>
	/// Moves every value into _operands, bottom value at index 0 and top at index count-1, and
	/// returns the count. For example, 4 5 6 become [4, 5, 6] and it returns 3.
	/// </summary>
	private int PopOperands()
	{
		int result = base.ᜃ().ᜇ();
		while (base.ᜃ().ᜇ() > 0)
		{
			this._operands[base.ᜃ().ᜇ() - 1] = base.ᜃ().ᜄ();
		}
		return result;
	}

	/// <summary>
	/// ReadOperand, ApplyTextMatrix, ApplyLineJoin and ApplyCurveTo call this first, so the
	/// drawable from sprᴄ.ᜀ(this), when non-null, reaches _canvas before their own output.
	/// </summary>
	public void EnsureOperandStack()
	{
		PdfDrawable blockCTM = sprᴄ.ᜀ((PdfCanvasContext)this);
		if (blockCTM != null)
		{
			this._canvas.ᜀ(blockCTM);
		}
	}

	/// <summary>
	/// Receives the segments, glyphs and widths produced here. InitializeState replaces it.
	/// </summary>
	public spr᫈ _canvas;

	public spr᪰ _resources;

	public PdfFontSource _fontSource;

	/// <summary>
	/// One object reused by both nested-run handlers, which each call its ᜁ() after use.
	/// </summary>
	public GraphicsStateStack Matrix2;

	public PdfPageResources _pageResources;

	public Random _random;

	/// <summary>
	/// Bound to base.ᜃ() in InitializeState. Its ᜀ(), ᜁ() and ᜀ(n) calls decide whether a handler
	/// reads its values.
	/// </summary>
	public OperatorReader _operandReader;

	public int _opCount;

	public double[] _operands;

	public double[] _matrixTable;

	/// <summary>
	/// Shared by all instances and filled once by the static constructor.
	/// </summary>
	public static OperatorNameTable _nameTable;
}
