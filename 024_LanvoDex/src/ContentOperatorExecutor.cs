/*
 * Runs a stream of named drawing operators that build glyph outlines. Each name is looked up in
 * OperatorNames and sent to a handler, which pops its numeric operands from the Annotations()
 * stack with the last operand first. Most handlers first ask mOperandReader whether enough values
 * are present, and call Destinations().Warn if not. CurveFactory builds the path pieces and
 * mPlotter collects them. Once DrawPolygon starts mCurveBuilder, move points go into a curve, and
 * mPointCollector gathers values for DrawPolygon modes 12 and 13.
 */
using System;

internal class ContentOperatorExecutor : OperatorBase
{
	private PathPlotter mPlotter;
	private CurveBuilder mCurveBuilder;
	private PointCollector mPointCollector;
	private SubroutineBuffer mSubroutine;
	private FontCore mFont;
	private OperandReader mOperandReader;
	/// <summary>
	/// Shared by all instances and loaded once by the static constructor; DrawTextRun maps
	/// character codes through it after casting them to ushort.
	/// </summary>
	private static ColorTables2 mEncodingTable;
	private Viewport mViewport;

	private static readonly string[] OperatorNames = new string[]
	{
		"", "", "", "", "", "", "", "", "", "", "", "", "",
		"", "", "", "", "", "", "", "", "", "", "", ""
	};

	public ContentOperatorExecutor(IDocumentModel model, FontCore font, Viewport viewport)
		: base(model)
	{
		mSubroutine = new SubroutineBuffer();
		mFont = font;
		mViewport = viewport;
		// The reader wraps the same stack that the handlers pop from, so its counts reflect the
		// operands still waiting.
		mOperandReader = new OperandReader(Annotations());
		Initialize();
	}

	static ContentOperatorExecutor()
	{
		mEncodingTable = new ColorTables2();
		mEncodingTable.Load();
	}

	public Viewport Page
	{
		get { return mViewport; }
	}

	public override void ExecuteOperator(string name)
	{
		if (name == null)
		{
			return;
		}

		// A name's position in the table selects the handler; a name that is not found gives -1,
		// which matches no case, so nothing happens.
		int index = Array.IndexOf(OperatorNames, name);
		switch (index)
		{
			case 0:
				MoveCursor();
				return;
			case 1:
				SetDash();
				return;
			case 2:
				AddVerticalLine();
				return;
			case 3:
				AddCircle();
				return;
			case 4:
				AddEllipse();
				return;
			case 5:
				AddHorizontalLine();
				return;
			case 6:
				AddBezierCurve();
				return;
			case 7:
				AddInlineObject();
				return;
			case 8:
				ApplyFont();
				return;
			case 9:
				EndClip();
				return;
			case 10:
				MoveTextPosition();
				return;
			case 11:
				ClosePath();
				return;
			case 12:
				FillPath();
				return;
			case 13:
				StrokePath();
				return;
			case 14:
				AddQuadraticCurve();
				return;
			case 15:
				AddCubicBezier();
				return;
			case 16:
				Reset();
				return;
			case 17:
				DiscardSixOperands();
				return;
			case 18:
				DiscardSixNumbers();
				return;
			case 19:
				DrawTextRun();
				return;
			case 20:
				DrawBezierCurve();
				return;
			case 21:
				ApplyMatrixScale();
				return;
			case 22:
				DrawPolygon();
				return;
			case 23:
				SetLineWidth();
				return;
			case 24:
				SkipTwoNumbers();
				return;
		}
	}

	/// <summary>
	/// Replaces the plotter, curve builder and point collector with new ones, so any shapes and
	/// points held by the old objects no longer reach later operators.
	/// </summary>
	private void Initialize()
	{
		mPlotter = new PathPlotter(mViewport);
		mCurveBuilder = new CurveBuilder(this);
		mPointCollector = new PointCollector();

		// The MeasureTerm is added only when the font has none yet, so repeated calls leave
		// exactly the first one.
		if (!mFont.Terms().Items().ContainsType(typeof(MeasureTerm)))
		{
			MeasureTerm term = new MeasureTerm(
				mFont.GetFontData().Metrics().ValueA(),
				mFont.GetFontData().Metrics().ValueB(),
				mFont.GetFontData().Metrics().ValueC(),
				mFont.GetFontData().Metrics().ValueD());
			mFont.Terms().Items().Add(term);
		}
	}

	public void ClosePath()
	{
		mPlotter.Clear();
	}

	public void MoveTextPosition()
	{
		// Expects the side bearing below and the width on top; for example, pushing 50 then 600
		// gives offset (50, 0) and scale (600, 0).
		if (mOperandReader.HasTwo())
		{
			double width = Annotations().Pop();
			double sideBearing = Annotations().Pop();
			// Called before recording the origin, so the new outline starts on a fresh plotter.
			Initialize();
			Outline().Points().Add(new Point3(sideBearing, 0d));
			mPlotter.SetOffset(sideBearing, 0d);
			mPlotter.SetScale(width, 0d);
			return;
		}

		Destinations().Warn("");
	}

	public void DrawTextRun()
	{
		// Pops five values without checking the count; in push order they are sideBearing,
		// accentX, accentY, baseChar and accentChar.
		double accentChar = Annotations().Pop();
		double baseChar = Annotations().Pop();
		double accentY = Annotations().Pop();
		double accentX = Annotations().Pop();
		double sideBearing = Annotations().Pop();

		// A code already in the font's entry set makes the call return without drawing anything.
		// This stops a nested glyph lookup from drawing the same codes again.
		if (mFont.GetEntries().Contains(accentChar) || mFont.GetEntries().Contains(baseChar))
		{
			return;
		}

		mFont.GetEntries().Add(accentChar);
		mFont.GetEntries().Add(baseChar);
		try
		{
			ChangeInfo accentCode = new GlyphCode(mEncodingTable.Lookup((ushort)accentChar));
			Viewport accentGlyph = mFont.GetGlyphById(accentCode);
			ChangeInfo baseCode = new GlyphCode(mEncodingTable.Lookup((ushort)baseChar));
			Viewport baseGlyph = mFont.GetGlyphById(baseCode);
			double offsetX = 0d;
			double offsetY = 0d;

			if (baseGlyph != null)
			{
				// The accent offset is only nonzero when the base glyph was found; with OriginX
				// 10, accentX 5 and sideBearing 2, offsetX is 13.
				offsetX = Page.OriginX() + accentX - sideBearing;
				offsetY = Page.OriginY() + accentY;
			}
			if (accentGlyph != null)
			{
				mPlotter.AddTranslatedItems(accentGlyph.Items(), offsetX, offsetY);
			}
			if (baseGlyph != null)
			{
				mPlotter.AddItems(baseGlyph.Items());
			}
		}
		finally
		{
			// Runs even if a lookup throws, so both codes always leave the entry set.
			mFont.GetEntries().Remove(accentChar);
			mFont.GetEntries().Remove(baseChar);
		}
	}

	public void DrawBezierCurve()
	{
		// Same as MoveTextPosition but with a vertical part: push order sideBearingX,
		// sideBearingY, widthX, widthY.
		if (mOperandReader.Has(4))
		{
			double widthY = Annotations().Pop();
			double widthX = Annotations().Pop();
			double sideBearingY = Annotations().Pop();
			double sideBearingX = Annotations().Pop();
			Initialize();
			Outline().Points().Add(new Point3(sideBearingX, sideBearingY));
			mPlotter.SetOffset(sideBearingX, sideBearingY);
			mPlotter.SetScale(widthX, widthY);
			return;
		}

		Destinations().Warn("");
	}

	public void AddInlineObject()
	{
		Point2D point = CurveFactory.CreateClose(this);
		mPlotter.AddShape(point);
	}

	public void AddEllipse()
	{
		if (mOperandReader.HasOne())
		{
			double dx = Annotations().Pop();
			LineSegment line = CurveFactory.CreateLine(this, dx, 0d);
			mPlotter.AddShape(line);
			return;
		}

		Destinations().Warn("");
	}

	public void StrokePath()
	{
		if (!mOperandReader.HasOne())
		{
			Destinations().Warn("");
			return;
		}

		double dx = Annotations().Pop();
		// Between DrawPolygon modes 1 and 0, the point is added to the curve being built instead
		// of becoming a move shape.
		if (mCurveBuilder.IsBuilding())
		{
			mCurveBuilder.AddPoint(dx, 0d);
			return;
		}

		ISizeSource move = CurveFactory.CreateMove(this, dx, 0d);
		mPlotter.AddShape(move);
	}

	public void AddCubicBezier()
	{
		if (mOperandReader.Has(4))
		{
			double dy3 = Annotations().Pop();
			double dy2 = Annotations().Pop();
			double dx2 = Annotations().Pop();
			double dx1 = Annotations().Pop();
			// Four operands fill a six-value curve: the control points are (dx1, 0), (dx2, dy2)
			// and (0, dy3).
			BezierCurve curve = CurveFactory.CreateCurve(this, dx1, 0d, dx2, dy2, 0d, dy3);
			mPlotter.AddShape(curve);
			return;
		}

		Destinations().Warn("");
	}

	public void AddCircle()
	{
		if (mOperandReader.HasTwo())
		{
			double dy = Annotations().Pop();
			double dx = Annotations().Pop();
			LineSegment line = CurveFactory.CreateLine(this, dx, dy);
			mPlotter.AddShape(line);
			return;
		}

		Destinations().Warn("");
	}

	public void FillPath()
	{
		if (!mOperandReader.HasTwo())
		{
			Destinations().Warn("");
			return;
		}

		double dy = Annotations().Pop();
		double dx = Annotations().Pop();
		// Same diversion as StrokePath, but with both offsets taken from the stack.
		if (mCurveBuilder.IsBuilding())
		{
			mCurveBuilder.AddPoint(dx, dy);
			return;
		}

		ISizeSource move = CurveFactory.CreateMove(this, dx, dy);
		mPlotter.AddShape(move);
	}

	public void AddBezierCurve()
	{
		if (mOperandReader.Has(6))
		{
			double dy3 = Annotations().Pop();
			double dx3 = Annotations().Pop();
			double dy2 = Annotations().Pop();
			double dx2 = Annotations().Pop();
			double dy1 = Annotations().Pop();
			double dx1 = Annotations().Pop();
			BezierCurve curve = CurveFactory.CreateCurve(this, dx1, dy1, dx2, dy2, dx3, dy3);
			mPlotter.AddShape(curve);
			return;
		}

		Destinations().Warn("");
	}

	public void AddQuadraticCurve()
	{
		if (mOperandReader.Has(4))
		{
			double dx3 = Annotations().Pop();
			double dy2 = Annotations().Pop();
			double dx2 = Annotations().Pop();
			double dy1 = Annotations().Pop();
			// Four operands give the points (0, dy1), (dx2, dy2) and (dx3, 0).
			BezierCurve curve = CurveFactory.CreateCurve(this, 0d, dy1, dx2, dy2, dx3, 0d);
			mPlotter.AddShape(curve);
			return;
		}

		Destinations().Warn("");
	}

	public void AddHorizontalLine()
	{
		if (mOperandReader.HasOne())
		{
			double dy = Annotations().Pop();
			LineSegment line = CurveFactory.CreateLine(this, 0d, dy);
			mPlotter.AddShape(line);
			return;
		}

		Destinations().Warn("");
	}

	public void AddVerticalLine()
	{
		if (mOperandReader.HasOne())
		{
			double dy = Annotations().Pop();
			ISizeSource move = CurveFactory.CreateMove(this, 0d, dy);
			mPlotter.AddShape(move);
			return;
		}

		Destinations().Warn("");
	}

	public void Reset()
	{
	}

	public void MoveCursor()
	{
		if (mOperandReader.HasTwo())
		{
			double y = Annotations().Pop();
			double x = Annotations().Pop();
			// Takes two operands, y on top; SetDash uses the same order but calls LineTo.
			mPlotter.MoveTo(x, y);
			return;
		}

		Destinations().Warn("");
	}

	public void DiscardSixNumbers()
	{
		// Removes six values without a count check, so the operands must already be on the stack.
		Annotations().Pop();
		Annotations().Pop();
		Annotations().Pop();
		Annotations().Pop();
		Annotations().Pop();
		Annotations().Pop();
	}

	public void SetDash()
	{
		if (mOperandReader.HasTwo())
		{
			double y = Annotations().Pop();
			double x = Annotations().Pop();
			mPlotter.LineTo(x, y);
			return;
		}

		Destinations().Warn("");
	}

	public void DiscardSixOperands()
	{
		Annotations().Pop();
		Annotations().Pop();
		Annotations().Pop();
		Annotations().Pop();
		Annotations().Pop();
		Annotations().Pop();
	}

	public void ApplyMatrixScale()
	{
		if (mOperandReader.HasTwo())
		{
			// The divisor is the top value; pushing 10 then 4 makes dividend 10 and divisor 4, and
			// the quotient is pushed back for later operators.
			double divisor = Annotations().Pop();
			double dividend = Annotations().Pop();
			double result = Arithmetic.Divide(dividend, divisor);
			Annotations().Push(result);
			return;
		}

		Destinations().Warn("");
	}

	public void DrawPolygon()
	{
		if (!mOperandReader.HasTwo())
		{
			return;
		}

		// The mode is on top and the count is below it; for example, pushing five values, then 5,
		// then 12 collects those five values.
		double number = Annotations().Pop();
		int subroutine = (int)number;
		double count = Annotations().Pop();

		// Mode 3 flushes the plotter, 1 starts a curve, 0 ends it and adds every built curve, 2
		// does nothing, and any other mode except 12 or 13 is ignored.
		if (subroutine == 3)
		{
			mPlotter.Flush();
			return;
		}
		if (subroutine == 1)
		{
			mCurveBuilder.Begin();
			return;
		}
		if (subroutine == 2)
		{
			return;
		}
		if (subroutine == 0)
		{
			mCurveBuilder.End();
			BezierCurve[] curves = mCurveBuilder.Curves();
			int i = 0;
			while (i < curves.Length)
			{
				BezierCurve curve = curves[i];
				mPlotter.AddShape(curve);
				i++;
			}
			return;
		}
		if (subroutine != 12 && subroutine != 13)
		{
			return;
		}

		int total = (int)count;
		int index = 0;
		// Stops early if the stack runs out before the count is reached, so fewer values may be
		// collected.
		while (index < total && mOperandReader.HasOne())
		{
			mPointCollector.Append(Annotations().Pop());
			index++;
		}

		// Only mode 13 resets the collector and passes its row and column data to Jitter; mode 12
		// just collects values.
		if (subroutine == 13)
		{
			mPointCollector.Reset();
			mPlotter.Jitter(mPointCollector.RowData, mPointCollector.ColData);
		}
	}

	public void ApplyFont()
	{
		double number = Annotations().Pop();
		// The cast truncates, so 2.7 selects attachment 2; an index outside the Items array is
		// ignored without a warning.
		int index = (int)number;
		if (index >= 0 && index < Attachments().Items.Length)
		{
			try
			{
				mSubroutine.Load(Attachments().Items[index].Data());
				Add(mSubroutine);
			}
			finally
			{
				// The buffer is cleared even if Add throws, so the next call starts with an empty
				// buffer.
				mSubroutine.Clear();
			}
		}
	}

	public void SetLineWidth()
	{
		// Pops the top value and pushes it back, which leaves the stack as it was.
		double value = Annotations().Pop();
		Annotations().Push(value);
	}

	public void EndClip()
	{
	}

	public void SkipTwoNumbers()
	{
		// Drops two operands without checking the count.
		Annotations().Pop();
		Annotations().Pop();
	}
}
