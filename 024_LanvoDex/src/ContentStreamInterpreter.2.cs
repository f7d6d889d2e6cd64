/*
 * Interprets a glyph's operand-and-operator program and builds its outline. ExecuteOperator sends
 * each operator name to a handler that reads the shared operand stack, usually drains it into
 * operandBuffer, and adds relative move, line or curve segments to the OutlineBuilder. Other
 * handlers do arithmetic, comparisons, stack shuffles, transient storage and biased subroutine
 * calls. An odd leading operand left over by a move, stem or end operator becomes the advance
 * width, and hintCount collects stem pairs so the mask operators can push a byte count.
 * InitializeState must run before interpretation, because it creates the outline, the buffers and
 * the reader that the handlers use.
 */
using System;

internal partial class ContentStreamInterpreter : GlyphCallback
{
	/// <summary>
	/// Keeps the font program for global subroutines and composite lookups, the glyph entry for
	/// local subroutines and the nominal width, and the state whose origin offsets composite
	/// accents. It then resets per-glyph state.
	/// </summary>
	public ContentStreamInterpreter(IRenderContext context,FontProgram fontProgram,GlyphEntry glyphEntry,GlyphState state):base(context)
	{
		subroutine = new FontSubsetInfo();
		font = fontProgram;
		glyph = glyphEntry;
		glyphState = state;
		InitializeState();
	}

	/// <summary>
	/// Starts a fresh glyph: the current point goes back to the origin, the OutlineBuilder and
	/// buffers are replaced, and the stem counter returns to zero. The new OperandReader wraps the
	/// base class's operand stack, so the Has checks in the handlers test that same stack.
	/// </summary>
	public void InitializeState()
	{
		GraphicsState().CurrentPoint().Set(new Vector2D(0.0,0.0));
		outline = new OutlineBuilder(glyphState);
		operandBuffer= new double[48];
		transientArray= new double[32];
		hintCount=0;
		reader = new OperandReader(Operands());
	}

	/// <summary>
	/// The standard encoding table is built and loaded once and shared by all instances;
	/// DrawCachedGlyph uses it to turn character codes into glyph keys.
	/// </summary>
	static ContentStreamInterpreter(){

		standardEncoding = new StandardEncodingTable();
		standardEncoding.Load();
	}

	public GlyphState GetTextState(){

		return glyphState;
	}

	/// <summary>
	/// A name with no case is ignored without a warning. Several names map to handlers with
	/// identical bodies, for example "f" and "W2", "k" and "i1", "Q3" and "j3".
	/// </summary>
	public override void ExecuteOperator(string operatorName)
	{
		switch(operatorName)
		{
			case "s":
				PopOperand();
				break;
			case "c":
				ApplyAbsoluteRange();
				break;
			case "f*":
				ApplyEvenOddClip();
				break;
			case "sh":
				ApplyAbsolute();
				break;
			case "f":
				ShowTextWithSpacing();
				break;
			case "j":
				ApplyEqualityCheck();
				break;
			case "i":
				ApplyTextMatrixPart();
				break;
			case "w":
				ApplyExponential();
				break;
			case "J":
				ConvertPathToWriter();
				break;
			case "gs":
				PushArrayOperands();
				break;
			case "q":
				DrawQuadraticCurve();
				break;
			case "g":
				SetTransformMatrix();
				break;
			case "Q":
				ApplyLessThanCheck();
				break;
			case "n":
				ResetOperands();
				break;
			case "W":
				ApplyBranchCheck();
				break;
			case "W*":
				DrawBezierCurve();
				break;
			case "BT":
				ConcatTextMatrix();
				break;
			case "K":
				ApplyNonZeroClip();
				break;
			case "k":
				ShowTextRise();
				break;
			case "G":
				ClosePath();
				break;
			case "RG":
				ReadOperatorStream();
				break;
			case "f2":
				ProcessNumericArray();
				break;
			case "S":
				GenerateRandomValue();
				break;
			case "W2":
				ShowTextArray();
				break;
			case "W1":
				AppendCubicPath();
				break;
			case "q2":
				ApplyArcCosine();
				break;
			case "Q3":
				SetCharacterSpacing();
				break;
			case "j2":
				SetGrayFill();
				break;
			case "j1":
				ApplyAtan();
				break;
			case "j3":
				SetWordSpacing();
				break;
			case "i1":
				ShowTextLeading();
				break;
			case "i2":
				ApplyTextMatrixFull();
				break;
			case "i3":
				StrokeRectangle();
				break;
			case "A":
				FillRectangle();
				break;
			case "HS":
				DrawCubicSegment();
				break;
			case "g2":
				FillPath();
				break;
			case "g1":
				DuplicateOperand();
				break;
			case "l":
				WriteIndexedValues();
				break;
			case "n1":
				RestoreStateFlag();
				break;
			case "u":
				ApplyArcSine();
				break;
			case "Y":
				ApplyAtan2();
				break;
			case "k3":
				ConvertPathToWriterTable();
				break;
			case "a":
				ApplyArcTangent();
				break;
			case "X":
				StrokeLine();
				break;
			case "n2":
				ApplyArcTangentSingle();
				break;
			case "u1":
				StrokeWithFlag();
				break;
			case "Y1":
				SwapTwoOperands();
				break;
			case "a1":
				ReadIndexedValues();
				break;
		}
	}

	/// <summary>
	/// Ends the glyph. A pending segment is flushed first, four or more operands are taken as a
	/// composite glyph, and a single leftover operand is taken as the width. The outline is
	/// finished either way.
	/// </summary>
	public void ReadOperatorStream(){

		LoadPathSource();

		if (Operands().Count()>=4)
		{
			DrawCachedGlyph();
		}

		if (Operands().Count()==1)
		{
			SetAdvanceWidth(Operands().Pop());
		}

		outline.Finish();
	}

	/// <summary>
	/// Pops from the top in this order: accent code, base code, then the accent's y and x offsets.
	/// The font's Pending set blocks recursion: if either code is already being resolved, nothing
	/// is drawn. Both codes are removed again in the finally block, even if a lookup throws.
	/// </summary>
	public void DrawCachedGlyph(){

		int accentCode=(int)Operands().Pop();
		int baseCode=(int)Operands().Pop();

		double accentY,accentX;
		accentY=Operands().Pop();
		accentX=Operands().Pop();

		if(font.Pending().Contains(accentCode) || font.Pending().Contains(baseCode))
			return;

		font.Pending().Add(accentCode);
		font.Pending().Add(baseCode);
		try
		{
			GlyphLookup accentKey = new GlyphKey(standardEncoding.Lookup((ushort)accentCode));
			GlyphState accent = font.ResolveToken(accentKey);
			GlyphLookup baseKey = new GlyphKey(standardEncoding.Lookup((ushort)baseCode));
			GlyphState baseGlyph = font.ResolveToken(baseKey);
			double offsetX = 0;
			double offsetY = 0;

			// The offset is applied only when the base glyph resolves. Example: origin (10,0) with
			// accent offset (50,200) places the accent at (60,200). Without a base glyph, the
			// accent is added at (0,0).
			if (baseGlyph != null)
			{
				offsetX=GetTextState().OriginX()+accentX;
				offsetY=GetTextState().OriginY()+accentY;
			}
			if (accent != null) outline.Add(accent.Path(),offsetX,offsetY);
			if (baseGlyph != null) outline.Add(baseGlyph.Path());
		}
		finally
		{
			font.Pending().Remove(accentCode);
			font.Pending().Remove(baseCode);
		}
	}

	/// <summary>
	/// Relative move by a dx,dy pair. A third operand below the pair becomes the width. Any pending
	/// segment is flushed before the move is added.
	/// </summary>
	public void StrokeRectangle(){
		double tx,ty;

		LoadPathSource();

		if(reader.HasPair())
		{
			ty=Operands().Pop();
			tx=Operands().Pop();

			if(Operands().Count()==1){
				SetAdvanceWidth(Operands().Pop());
			}

			outline.Add(SegmentFactory.CreateMove(this,tx,ty));
		}
		else
			Warnings().Add("xF");

		Operands().Clear();
	}

	/// <summary>
	/// Horizontal-only relative move. An operand below dx becomes the width.
	/// </summary>
	public void StrokeLine(){
		double tx;

		LoadPathSource();

		if(reader.HasOne())
		{
			tx=Operands().Pop();

			if(Operands().Count()==1){
				SetAdvanceWidth(Operands().Pop());
			}

			outline.Add(SegmentFactory.CreateMove(this,tx,0.0));
		}
		else
			Warnings().Add("xVAR");

		Operands().Clear();
	}

	/// <summary>
	/// The encoded width is relative to the private dictionary's NominalWidthX. Example: nominal
	/// 500 and operand -20 give an advance of 480.
	/// </summary>
	private void SetAdvanceWidth(double width){

		double x=glyph.PrivateDictionary().NominalWidthX+width;
		outline.SetAdvance(x,0.0);
	}

	/// <summary>
	/// Vertical-only relative move. It has the same width rule as StrokeLine.
	/// </summary>
	public void FillPath(){

		double ty;

		LoadPathSource();

		if(reader.HasOne())
		{
			ty=Operands().Pop();

			if(Operands().Count()==1){
				SetAdvanceWidth(Operands().Pop());
			}

			outline.Add(SegmentFactory.CreateMove(this,0.0,ty));
		}
		else
			Warnings().Add("xVAR");

		Operands().Clear();
	}

	public void ClosePath(){

		RenderTextRuns(0);
		Operands().Clear();
	}

	/// <summary>
	/// Adds one relative line per dx,dy pair from the bottom of the stack. The last trailingCount
	/// operands are not drawn; they are pushed back in their original order for the caller's next
	/// handler. Example: 8 operands with trailingCount 6 draw one line and put back operands 2 to
	/// 7.
	/// </summary>
	public void RenderTextRuns(int trailingCount){

		int count;
		int position;
		int remaining;
		double dx,dy;
		CurveSegment rec;

		count=DrainStack();
		position=0;

		while(position<count-trailingCount)
		{
			dx=operandBuffer[position++];
			dy=operandBuffer[position++];
			rec=SegmentFactory.CreateLine(this,dx,dy);
			outline.Add(rec);
		}

		if(trailingCount<=0)
			return;

		remaining=trailingCount;
		while(remaining>0)
		{
			// Guards against a trailingCount larger than the number of operands drained.
			if(count-remaining>=0)
				Operands().Push(operandBuffer[count-remaining]);
			remaining--;
		}
	}

	public void ApplyNonZeroClip(){

		AppendAlternatingLines(true);
		Operands().Clear();
	}

	public void ApplyEvenOddClip(){

		AppendAlternatingLines(false);
		Operands().Clear();
	}

	/// <summary>
	/// Each operand is a single delta, and the axis switches after every one. Starting horizontal,
	/// the operands 10 20 30 give lines (10,0), (0,20), (30,0). ApplyNonZeroClip starts horizontal
	/// and ApplyEvenOddClip starts vertical.
	/// </summary>
	private void AppendAlternatingLines(bool horizontal){
		double delta;
		CurveSegment rec;
		int i,arraySize;

		arraySize=DrainStack();
		i=0;
		while(i< arraySize)
		{
			delta=operandBuffer[i++];
			if(horizontal)
			{
				rec=SegmentFactory.CreateLine(this,delta,0.0);
			}
			else
			{
				rec=SegmentFactory.CreateLine(this,0.0,delta);
			}
			outline.Add(rec);
			horizontal = !horizontal;
		}
	}

	public void SetGrayFill(){

		ShowTextGlyphs(0);

		Operands().Clear();
	}

	/// <summary>
	/// Adds one cubic segment per six operands (three relative control offsets). As in
	/// RenderTextRuns, the last trailingCount operands are pushed back for a following line.
	/// </summary>
	public void ShowTextGlyphs(int trailingCount){

		int count;
		int arrayPointer;
		int remaining;
		double a,b,c,d,e,f;
		CubicSegment rec;

		count=DrainStack();
		arrayPointer=0;

		while(arrayPointer<count-trailingCount)
		{
			a=operandBuffer[arrayPointer++];
			b=operandBuffer[arrayPointer++];
			c=operandBuffer[arrayPointer++];
			d=operandBuffer[arrayPointer++];
			e=operandBuffer[arrayPointer++];
			f=operandBuffer[arrayPointer++];
			rec=SegmentFactory.CreateCurve(this,a,b,c,d,e,f);
			outline.Add(rec);
		}

		if(trailingCount<=0)
			return;

		remaining=trailingCount;
		while(remaining>0)
		{
			if(count-remaining>=0)
				Operands().Push(operandBuffer[count-remaining]);
			remaining--;
		}
	}

	/// <summary>
	/// Draws curves that begin and end horizontally: each group of four is dx1, dx2, dy2, dx3, with
	/// the end dy fixed at 0. When the count is not a multiple of four, the first operand is taken
	/// as the first control point's dy. Example: 5 operands give one curve whose start dy is
	/// operand 0.
	/// </summary>
	public void DrawBezierCurve(){
		double cx1,cy1,cx2,cy2,dx,dy;
		int selfValue,tempValue;
		CubicSegment rec;

		selfValue=DrainStack();
		tempValue=0;

		while(tempValue<selfValue)
		{
			cy1=0.0;
			dy=0.0;
			if(tempValue==0 && (selfValue%4)>0)
				cy1=operandBuffer[tempValue++];

			cx1=operandBuffer[tempValue++];
			cx2=operandBuffer[tempValue++];
			cy2=operandBuffer[tempValue++];
			dx=operandBuffer[tempValue++];

			rec=SegmentFactory.CreateCurve(this,cx1,cy1,cx2,cy2,dx,dy);
			outline.Add(rec);
		}

		Operands().Clear();
	}

	public void FillRectangle(){

		DrawImageOrPattern(true);
		Operands().Clear();
	}

	/// <summary>
	/// Draws curves whose start and end tangents alternate between the axes every group of four
	/// operands. A leftover single operand is read by the last group as the final coordinate on the
	/// other axis. Example: horizontalFirst with 9 operands makes group 0 horizontal-start, and
	/// group 1 vertical-start with operand 8 as its end x.
	/// </summary>
	public void DrawImageOrPattern(bool horizontalFirst){

		double x1=0.0,y1=0.0,cx2=0.0,cy2=0.0,x3=0.0,y3=0.0;
		double[] si;
		int sil,tl,tll;
		bool vertical;
		CubicSegment rec;

		if(Operands().Count()==6)
		{
			si = new double[5];
			tl=0;
			while(tl< si.Length)
			{
				si[tl] = Operands().Pop();
				tl++;
			}

			Operands().Pop();
			tl=0;
			while(tl< si.Length)
			{
				Operands().Push(si[tl]);
				tl++;
			}
		}

		sil=DrainStack();
		tll=0;
		while(tll<sil)
		{
			if(horizontalFirst)
				vertical=(tll/4)%2!=0;
			else
				vertical=(tll/4)%2==0;

			if(vertical)
			{
				x1=0.0;
				y3=0.0;
				y1=operandBuffer[tll++];
				cx2=operandBuffer[tll++];
				cy2=operandBuffer[tll++];
				x3=operandBuffer[tll++];
				// The test holds only after the final full group, because tll has then advanced to
				// sil-1, and sil%4>0 confirms that one operand is left.
				if(tll==sil-1 && (sil%4)>0)
					y3=operandBuffer[tll++];
			}
			else
			{
				y1=0.0;
				x3=0.0;
				x1=operandBuffer[tll++];
				cx2=operandBuffer[tll++];
				cy2=operandBuffer[tll++];
				y3=operandBuffer[tll++];
				if(tll==sil-1 && (sil%4)>0)
					x3=operandBuffer[tll++];
			}
			rec=SegmentFactory.CreateCurve(this,x1,y1,cx2,cy2,x3,y3);
			outline.Add(rec);
		}
	}

	/// <summary>
	/// Curves first, then one closing line taken from the last two operands that ShowTextGlyphs
	/// pushed back.
	/// </summary>
	public void AppendCubicPath(){

		ShowTextGlyphs(2);
		RenderTextRuns(0);

		Operands().Clear();
	}

	/// <summary>
	/// The reverse of AppendCubicPath: lines from all but the last six operands, then one curve
	/// from those six.
	/// </summary>
	public void SetTransformMatrix(){
		RenderTextRuns(6);
		ShowTextGlyphs(0);
		Operands().Clear();
	}

	public void StrokeWithFlag(){

		DrawImageOrPattern(false);
		Operands().Clear();
	}

	/// <summary>
	/// Draws curves that begin and end vertically: each group of four is dy1, dx2, dy2, dy3, with
	/// the end dx fixed at 0. An odd leading operand gives the first control point's dx.
	/// </summary>
	public void DrawCubicSegment(){

		double x0,y0,cx2,cy2,dx,dy;
		int sil,tll;
		CubicSegment rec;

		sil=DrainStack();
		tll=0;
		while(tll<sil)
		{
			x0=0.0;
			dx=0.0;
			if(tll==0 && (sil%4)>0)
				x0=operandBuffer[tll++];

			y0=operandBuffer[tll++];
			cx2=operandBuffer[tll++];
			cy2=operandBuffer[tll++];
			dy=operandBuffer[tll++];

			rec=SegmentFactory.CreateCurve(this,x0,y0,cx2,cy2,dx,dy);
			outline.Add(rec);
		}
		Operands().Clear();
	}

	/// <summary>
	/// Two curves from twelve explicit deltas. The topmost of the thirteen required operands is
	/// popped and not used.
	/// </summary>
	public void ConcatTextMatrix() {
		double x0,y0,cx1,cy1,cx2,cy2;
		double x02,y02,dx1,dy1,dx2,dy2;
		CubicSegment rec;

		if (reader.Has(13)) {
			Operands().Pop();
			dy2 = Operands().Pop();
			dx2 = Operands().Pop();
			dy1 = Operands().Pop();
			dx1 = Operands().Pop();
			y02 = Operands().Pop();
			x02 = Operands().Pop();
			cy2 = Operands().Pop();
			cx2 = Operands().Pop();
			cy1 = Operands().Pop();
			cx1 = Operands().Pop();
			y0 = Operands().Pop();
			x0 = Operands().Pop();
			rec=SegmentFactory.CreateCurve(this,x0,y0,cx1,cy1,cx2,cy2);
			outline.Add(rec);
			rec=SegmentFactory.CreateCurve(this,x02,y02,dx1,dy1,dx2,dy2);
			outline.Add(rec);
		}
		else
			Warnings().Add("x22");

		Operands().Clear();
	}

	/// <summary>
	/// Seven-operand two-curve form. The start, the middle joint and the end all keep dy at 0, so
	/// the pair stays level. The only vertical movement is the first curve's cy1 and its negation
	/// in the second.
	/// </summary>
	public void ApplyTextMatrixPart(){
		double x0,y0,cx1,cy1,cx2,cy2;
		double x02,y02,dx1,dy1,dx2,dy2;
		CubicSegment rec;

		if (reader.Has(7)) {
			dy2 = 0.0;
			dx2 = Operands().Pop();
			dy1 = 0.0;
			dx1 = Operands().Pop();
			y02 = 0.0;
			x02 = Operands().Pop();
			cy2 = 0.0;
			cx2 = Operands().Pop();
			cy1 = Operands().Pop();
			cx1 = Operands().Pop();
			y0 = 0.0;
			x0 = Operands().Pop();
			rec=SegmentFactory.CreateCurve(this,x0,y0,cx1,cy1,cx2,cy2);
			outline.Add(rec);
			rec=SegmentFactory.CreateCurve(this,x02,y02,dx1,dy1,dx2,dy2);
			outline.Add(rec);
		}
		else
			Warnings().Add("x62");

		Operands().Clear();
	}

	/// <summary>
	/// Nine-operand two-curve form with zero dy at the middle joint and at the end. The first curve
	/// has a free start dy, and the second curve's dy1 is taken from the stack instead of being
	/// zeroed.
	/// </summary>
	public void ApplyTextMatrixFull(){
		double x0,y0,cx1,cy1,cx2,cy2;
		double x02,y02,dx1,dy1,dx2,dy2;
		CubicSegment rec;

		if (reader.Has(9)) {
			dy2 = 0.0;
			dx2 = Operands().Pop();
			dy1 = Operands().Pop();
			dx1 = Operands().Pop();
			y02 = 0.0;
			x02 = Operands().Pop();
			cy2 = 0.0;
			cx2 = Operands().Pop();
			cy1 = Operands().Pop();
			cx1 = Operands().Pop();
			y0 = Operands().Pop();
			x0 = Operands().Pop();
			rec=SegmentFactory.CreateCurve(this,x0,y0,cx1,cy1,cx2,cy2);
			outline.Add(rec);
			rec=SegmentFactory.CreateCurve(this,x02,y02,dx1,dy1,dx2,dy2);
			outline.Add(rec);
		}
		else
			Warnings().Add("x512");

		Operands().Clear();
	}

	/// <summary>
	/// The top operand is popped before the count check, so Has(10) tests the ten deltas beneath
	/// it. The sums of the x and y deltas decide where that final value goes: if |sumX| &gt; |sumY|
	/// it becomes the end dx and the end dy is 0, otherwise it becomes the end dy. Example: sums 40
	/// and -15 send it to dx2; a tie sends it to dy2.
	/// </summary>
	public void DrawQuadraticCurve(){

		double x0,y0,cx1,cy1,cx2,cy2;
		double x02,y02,dx1,dy1,dx2,dy2;
		double last,sumX,sumY;
		CubicSegment rec;

		last = Operands().Pop();
		if (reader.Has(10)) {
			dy2 = 0.0;
			dx2 = 0.0;
			dy1 = Operands().Pop();
			dx1 = Operands().Pop();
			y02 = Operands().Pop();
			x02 = Operands().Pop();
			cy2 = Operands().Pop();
			cx2 = Operands().Pop();
			cy1 = Operands().Pop();
			cx1 = Operands().Pop();
			y0 = Operands().Pop();
			x0 = Operands().Pop();
			sumX = x0 + cx1 + cx2 + x02 + dx1;
			sumY = y0 + cy1 + cy2 + y02 + dy1;
			if (!(Math.Abs(sumX) > Math.Abs(sumY)))
				dy2 = last;
			else
				dx2 = last;
			rec=SegmentFactory.CreateCurve(this,x0,y0,cx1,cy1,cx2,cy2);
			outline.Add(rec);
			rec=SegmentFactory.CreateCurve(this,x02,y02,dx1,dy1,dx2,dy2);
			outline.Add(rec);
		}
		else
			Warnings().Add("x513");

		Operands().Clear();
	}

	/// <summary>
	/// Discards stem pairs without counting them. An odd operand left after the pairs becomes the
	/// width.
	/// </summary>
	public void ShowTextArray(){

		if(reader.HasPair())
		{
			Operands().Pop();
			Operands().Pop();
			while(Operands().Count()>=2)
			{
				Operands().Pop();
				Operands().Pop();
			}
		}

		if(Operands().Count()==1)
			SetAdvanceWidth(Operands().Pop());

		Operands().Clear();
	}

	public void ShowTextWithSpacing(){

		if(reader.HasPair())
		{
			Operands().Pop();
			Operands().Pop();
			while(Operands().Count()>=2)
			{
				Operands().Pop();
				Operands().Pop();
			}
		}

		if(Operands().Count()==1)
			SetAdvanceWidth(Operands().Pop());

		Operands().Clear();
	}

	/// <summary>
	/// Like ShowTextArray, but each discarded pair increments hintCount, which later sizes the mask
	/// operators' result.
	/// </summary>
	public void ShowTextLeading(){

		if(reader.HasPair())
		{
			Operands().Pop();
			Operands().Pop();
			hintCount++;
			while(Operands().Count()>=2)
			{
				Operands().Pop();
				Operands().Pop();
				hintCount++;
			}
		}

		if(Operands().Count()==1)
			SetAdvanceWidth(Operands().Pop());

		Operands().Clear();
	}

	public void ShowTextRise(){

		if(reader.HasPair())
		{
			Operands().Pop();
			Operands().Pop();
			hintCount++;
			while(Operands().Count()>=2)
			{
				Operands().Pop();
				Operands().Pop();
				hintCount++;
			}
		}

		if(Operands().Count()==1)
			SetAdvanceWidth(Operands().Pop());

		Operands().Clear();
	}

	/// <summary>
	/// Counts any remaining stem pairs and takes the width if one is left. It then pushes the
	/// number of mask bytes for hintCount, rounded up to whole bytes. Example: 10 stems give
	/// (10+7)&gt;&gt;3 = 2.
	/// </summary>
	public void SetCharacterSpacing(){

		while(Operands().Count()>1)
		{
			Operands().Pop();
			Operands().Pop();
			hintCount++;
		}

		if(Operands().Count()==1)
			SetAdvanceWidth(Operands().Pop());

		Operands().Clear();
		Operands().Push((double)((hintCount+7)>>3));
	}

	public void SetWordSpacing(){

		while(Operands().Count()>1)
		{
			Operands().Pop();
			Operands().Pop();
			hintCount++;
		}

		if(Operands().Count()==1)
			SetAdvanceWidth(Operands().Pop());

		Operands().Clear();
		Operands().Push((double)((hintCount+7)>>3));
	}

	public void RestoreStateFlag(){

		Operands().Clear();
	}

	/// <summary>
	/// Pushes the absolute value of the popped operand.
	/// </summary>
	public void ApplyArcSine(){
		double x;

		if(reader.HasOne())
		{
			x=Operands().Pop();
			Operands().Push(ScalarMath.Abs(x));
			return;
		}
		Warnings().Add("gRAD");
	}

	/// <summary>
	/// The second operand from the top is the left-hand side, so the stack 7 3 produces 7+3.
	/// ApplyArcCosine, ApplyArcTangent and ApplyAtan use the same order for b-a, b/a and b*a.
	/// </summary>
	public void ApplyAtan2(){
		double a,b,c;

		if(reader.HasPair())
		{
			a=Operands().Pop();
			b=Operands().Pop();
			c=ScalarMath.Add(b,a);
			Operands().Push(c);
			return;
		}
		Warnings().Add("gLOG");
	}

	public void ApplyArcCosine(){
		double a,b,c;

		if(reader.HasPair())
		{
			a=Operands().Pop();
			b=Operands().Pop();
			c=ScalarMath.Subtract(b,a);
			Operands().Push(c);
			return;
		}
		Warnings().Add("gLN");
	}

	public void ApplyArcTangent(){
		double a,b,c;

		if(reader.HasPair())
		{
			a=Operands().Pop();
			b=Operands().Pop();
			c=ScalarMath.Divide(b,a);
			Operands().Push(c);
			return;
		}
		Warnings().Add("gMAS2D");
	}

	public void ApplyArcTangentSingle(){

		if(reader.HasOne())
		{
			double x=Operands().Pop();
			x=ScalarMath.Negate(x);
			Operands().Push(x);
			return;
		}
		Warnings().Add("gNEG");
	}

	/// <summary>
	/// The Random instance is created on first use and kept for later calls. The loop rejects 0.0,
	/// so the pushed value lies strictly between 0 and 1.
	/// </summary>
	public void GenerateRandomValue(){
		double value;

		if(random==null)
			random=new Random();

		value=0.0;
		while(value==0.0)
			value=random.NextDouble();

		Operands().Push(value);
	}

	public void ApplyAtan(){
		double a,b,c;

		if(reader.HasPair())
		{
			a=Operands().Pop();
			b=Operands().Pop();
			c=ScalarMath.Multiply(b,a);
			Operands().Push(c);
			return;
		}
		Warnings().Add("gSQRT");
	}

	/// <summary>
	/// Pushes the square root of the popped operand.
	/// </summary>
	public void ApplyAbsolute(){
		double y,x;

		if(reader.HasOne())
		{
			y=Operands().Pop();
			x=ScalarMath.Sqrt(y);
			Operands().Push(x);
			return;
		}
		Warnings().Add("gATAN2");
	}

	public void PopOperand(){

		Operands().Pop();
	}

	public void SwapTwoOperands(){

		double a=Operands().Pop();
		double b=Operands().Pop();
		Operands().Push(a);
		Operands().Push(b);
	}

	/// <summary>
	/// Pops an index counted from the top of the remaining stack, restores the stack unchanged, and
	/// pushes a copy of that element. Negative indexes are treated as 0, and an index at or past
	/// the depth pushes 0.0. Example: with stack a b c, index 0 copies c and index 2 copies a.
	/// </summary>
	public void PushArrayOperands(){

		long index;
		int count,k;
		double value;

		index=(long)Operands().Pop();
		if(index<0)
			index=0;
		if(index>=Operands().Count())
		{
			Operands().Push(0.0);
			return;
		}

		count=DrainStack();
		value=operandBuffer[count-1-index];
		k=0;
		while(k<count)
		{
			Operands().Push(operandBuffer[k]);
			k++;
		}
		Operands().Push(value);
	}

	/// <summary>
	/// Pops shift and then size, and reorders the top size operands by shift. If size is not
	/// positive, size exceeds the depth, or |shift| is not below size, it returns with both control
	/// operands already consumed.
	/// </summary>
	public void ProcessNumericArray(){

		long shift,size,start,split,k;
		int count;

		shift=(long)Operands().Pop();
		size=(long)Operands().Pop();
		if(size<=0 || size>Operands().Count())
			return;
		if(shift>=size || -shift>size)
			return;

		count=DrainStack();
		start=count-1-size;

		for(k=0;k<start;k++)
			Operands().Push(operandBuffer[k]);

		if(shift>=0)
		{
			for(k=count-1-shift;k<count;k++)
				Operands().Push(operandBuffer[k]);
			for(k=start+1;k<count-1-shift;k++)
				Operands().Push(operandBuffer[k]);
		}
		else
		{
			split=start+Math.Abs(shift)+1;
			for(k=split;k<count;k++)
				Operands().Push(operandBuffer[k]);
			for(k=start+1;k<split;k++)
				Operands().Push(operandBuffer[k]);
		}
	}

	public void DuplicateOperand(){
		double a;

		a=Operands().Pop();
		Operands().Push(a);
		Operands().Push(a);
	}

	/// <summary>
	/// Stores the value below the index into transientArray. Indexes outside 0 to 31 are ignored,
	/// but both operands are still popped.
	/// </summary>
	public void ReadIndexedValues(){

		int k;
		double a;

		if(reader.HasOne())
		{
			k = (int)Operands().Pop();
			a = Operands().Pop();
			if(k>=0 && k<transientArray.Length)
				transientArray[k]=a;
		}
	}

	/// <summary>
	/// Pushes the stored transient value, or 0.0 for an index outside the array. Slots never
	/// written read as 0.0, because the array is freshly allocated per glyph.
	/// </summary>
	public void WriteIndexedValues(){

		int k;

		if(reader.HasOne())
		{
			k = (int)Operands().Pop();
			if(k>=0 && k<transientArray.Length)
				Operands().Push(transientArray[k]);
			else
				Operands().Push(0.0);
		}
	}

	/// <summary>
	/// Logical AND: pushes 1.0 only when both operands are non-zero.
	/// </summary>
	public void ApplyLessThanCheck(){

		double x1;
		double y1;

		if(reader.HasPair())
		{
			x1=Operands().Pop();
			y1=Operands().Pop();
			if((y1==0) || (x1==0))
				Operands().Push(0.0);
			else
				Operands().Push(1.0);
			return;
		}
		Warnings().Add("gLT");
	}

	/// <summary>
	/// Logical OR: pushes 1.0 when either operand is non-zero.
	/// </summary>
	public void ApplyAbsoluteRange(){

		double x1;
		double y1;

		if(reader.HasPair())
		{
			x1=Operands().Pop();
			y1=Operands().Pop();
			if((y1!=0) || (x1!=0))
				Operands().Push(1.0);
			else
				Operands().Push(0.0);
			return;
		}
		Warnings().Add("gGT");
	}

	/// <summary>
	/// Logical NOT: 0 becomes 1.0 and any other value becomes 0.0.
	/// </summary>
	public void ApplyExponential(){

		double x1;

		if(reader.HasOne())
		{
			x1=Operands().Pop();
			if(x1==0)
				Operands().Push(1.0);
			else
				Operands().Push(0.0);
			return;
		}
		Warnings().Add("gNOT");
	}

	public void ApplyEqualityCheck(){

		double x1,y1;

		if(reader.HasPair())
		{
			x1=Operands().Pop();
			y1=Operands().Pop();
			if(x1==y1)
				Operands().Push(1.0);
			else
				Operands().Push(0.0);
			return;
		}
		Warnings().Add("gEQUAL");
	}

	/// <summary>
	/// Pops the top two as x1 and y1, then two choices. It pushes the upper choice (second) when y1
	/// &gt; x1, otherwise the lower one (first). Example: stack 5 9 3 4 leaves 9, because 3 is not
	/// greater than 4.
	/// </summary>
	public void ApplyBranchCheck(){

		double x1,y1,first,second;

		if(reader.Has(4))
		{
			x1=Operands().Pop();
			y1=Operands().Pop();
			second=Operands().Pop();
			first=Operands().Pop();
			if(!(y1<=x1))
				Operands().Push(second);
			else
				Operands().Push(first);
			return;
		}
		Warnings().Add("gLE");
	}

	/// <summary>
	/// Calls a local subroutine. The popped number is offset by the glyph's local bias before the
	/// range check, and an index outside the table is skipped without a warning. The shared
	/// subroutine holder is reset in finally, even when execution throws.
	/// </summary>
	public void ConvertPathToWriter(){
		int index,start,end;

		if(!reader.HasOne())
			return;

		index=(int)Operands().Pop();
		index+=glyph.LocalBias().Value();
		if(index<0 || index>=glyph.LocalSubroutines().Count())
			return;

		try
		{
			glyph.LocalSubroutines().GetRange(index,out start,out end);
			subroutine.Load(glyph.LocalSubroutines().Data(),start,end);
			ExecuteSubroutine(subroutine);
		}
		finally
		{
			subroutine.Reset();
		}
	}

	/// <summary>
	/// Same as ConvertPathToWriter, but it uses the font mapper's global subroutines and global
	/// bias.
	/// </summary>
	public void ConvertPathToWriterTable(){
		int index,start,end;

		if(!reader.HasOne())
			return;

		index=(int)Operands().Pop();
		index+=font.Mapper().GlobalBias().Value();
		if(index<0 || index>=font.Mapper().GlobalSubroutines().Count())
			return;

		try
		{
			font.Mapper().GlobalSubroutines().GetRange(index,out start,out end);
			subroutine.Load(font.Mapper().GlobalSubroutines().Data(),start,end);
			ExecuteSubroutine(subroutine);
		}
		finally
		{
			subroutine.Reset();
		}
	}

	/// <summary>
	/// Bound to "n", so that operator has no effect and leaves its operands on the stack.
	/// </summary>
	public void ResetOperands(){
	}

	/// <summary>
	/// Copies the whole stack into operandBuffer in bottom-to-top order and leaves the stack empty.
	/// The element index is computed before each Pop, so the top value lands at count-1. Returns
	/// the original depth.
	/// </summary>
	private int DrainStack(){

		int cs;

		cs=Operands().Count();
		while(Operands().Count()>0)
		{
			operandBuffer[Operands().Count()-1] = Operands().Pop();
		}
		return cs;
	}

	/// <summary>
	/// Adds any segment that SegmentFactory is still holding to the outline before a new move or
	/// the end of the glyph.
	/// </summary>
	public void LoadPathSource(){

		PathCommand a;

		a=SegmentFactory.TakePending(this);
		if(a!=null)
			outline.Add(a);
	}
}
