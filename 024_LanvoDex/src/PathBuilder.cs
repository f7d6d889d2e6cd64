/// <summary>
/// Appends path segments to the graphics state held by the document context. Each call updates the
/// state's current point through adjc in untransformed coordinates. It then converts the new point
/// or points with adjd().uik and appends the result to the adje().aqcy() list. Calls must therefore
/// come in the path's own order. ConvertLastPoint reads that list back to reuse the most recent
/// spr983 entry.
/// </summary>
internal class PathBuilder {
	public static spr983 OffsetCurrentPoint(IDocumentContext context, double dx, double dy) {
		spr9506 currentPDFGraphicsState = context.Resources().rfl();
		// The new point is the old current point plus the delta; for example, current (5,7) with
		// dx=2, dy=-1 gives (7,6).
		double x = dx + currentPDFGraphicsState.adjc().akto();
		double y = currentPDFGraphicsState.adjc().aktq() + dy;
		double sx = 0;
		double sy = 0;
		// The current point is stored before conversion, because uik is fed the values read back
		// from adjc().
		currentPDFGraphicsState.adjc(new spr13312(x, y));
		currentPDFGraphicsState.adjd().uik(currentPDFGraphicsState.adjc().akto(), currentPDFGraphicsState.adjc().aktq(), out sx, out sy);
		spr983 ptMove = new spr983(sx, sy);
		currentPDFGraphicsState.adje().aqcy().amxk(ptMove);

		return ptMove;
	}

	public static Interval MoveTo(IDocumentContext context, double px, double py) {
		spr9506 currentPDFGraphicsState = context.Resources().rfl();
		// Absolute position: the previous current point plays no part.
		double x = px;
		double y = py;
		double sx = 0;
		double sy = 0;
		currentPDFGraphicsState.adjc(new spr13312(x, y));

		currentPDFGraphicsState.adjd().uik(currentPDFGraphicsState.adjc().akto(), currentPDFGraphicsState.adjc().aktq(), out sx, out sy);
		Interval ptLine = new Interval(sx, sy);
		currentPDFGraphicsState.adje().aqcy().amxk(ptLine);

		return ptLine;
	}

	public static Interval OffsetCurrentPointF(IDocumentContext context, double dx, double dy) {
		spr9506 currentPDFGraphicsState = context.Resources().rfl();
		double x = dx + currentPDFGraphicsState.adjc().akto();
		double y = currentPDFGraphicsState.adjc().aktq() + dy;
		double sx = 0;
		double sy = 0;
		currentPDFGraphicsState.adjc(new spr13312(x, y));

		currentPDFGraphicsState.adjd().uik(currentPDFGraphicsState.adjc().akto(), currentPDFGraphicsState.adjc().aktq(), out sx, out sy);
		Interval ptLine = new Interval(sx, sy);
		currentPDFGraphicsState.adje().aqcy().amxk(ptLine);

		return ptLine;
	}

	public static BezierCurve AddCurveRelative(IDocumentContext context, double dx1, double dy1, double dx2, double dy2, double dx3, double dy3) {
		spr9506 currentPDFGraphicsState = context.Resources().rfl();
		double cultureNowX = currentPDFGraphicsState.adjc().akto();
		double cultureNowY = currentPDFGraphicsState.adjc().aktq();
		// Each control point is offset from the previous one, not from the start. From current
		// (10,10) with deltas (1,0), (1,0), (1,0), the points are (11,10), (12,10) and (13,10).
		double _arg2x = cultureNowX + dx1;
		double _arg2y = cultureNowY + dy1;
		double _arg3x = _arg2x + dx2;
		double _arg3y = _arg2y + dy2;
		double _arg4x = _arg3x + dx3;
		double _arg4y = _arg3y + dy3;

		// Only the end point becomes the new current point; the two control points are not kept in
		// the state.
		currentPDFGraphicsState.adjc(new spr13312(_arg4x, _arg4y));

		double sx1, sx2, sx3, sy1, sy2, sy3 = 0;

		currentPDFGraphicsState.adjd().uik(_arg2x, _arg2y, out sx1, out sy1);
		currentPDFGraphicsState.adjd().uik(_arg3x, _arg3y, out sx2, out sy2);
		currentPDFGraphicsState.adjd().uik(_arg4x, _arg4y, out sx3, out sy3);

		BezierCurve curPtCombine = new BezierCurve(sx1, sy1, sx2, sy2, sx3, sy3);
		currentPDFGraphicsState.adje().aqcy().amxk(curPtCombine);
		return curPtCombine;
	}

	internal static spr11115 ConvertLastPoint(IDocumentContext context) {
		spr9506 currentPDFGraphicsState = context.Resources().rfl();
		spr11115 closeCmd = null;
		// Walking backwards picks the most recent spr983, skipping any later Interval or
		// BezierCurve entries.
		for (int i = currentPDFGraphicsState.adje().aqcy().Count - 1; i >= 0; i--) {
			if (currentPDFGraphicsState.adje().aqcy().amxk(i) is spr983) {
				spr983 pdfPoint = (spr983)currentPDFGraphicsState.adje().aqcy().amxk(i);
				closeCmd = new spr11115(pdfPoint.aapf(), pdfPoint.aapg());
				currentPDFGraphicsState.adje().aqcy().amxk(closeCmd);
				break;
			}
		}
		// Null when the list holds no spr983; nothing is appended in that case.
		return closeCmd;
	}
}
