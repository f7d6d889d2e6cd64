// The content-stream writer under the member names its 062 copy (PdfStreamWriter, joined by alias in RenamedTypes.Front.cs)
// gives its callers (PdfCanvas, pens, brushes): each name forwards to the 015 member in the same slot of the two copies
// (lined up position for position). Where a 062 name is also a 015 member name of another slot
// (WritePoint, WriteCoordinates, WritePointOperator) the callers call the 015 member of their slot instead.
using System.Collections;
using System.Drawing;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal partial class PdfContentWriter
{
    public void SetFontByName(PdfFontBase font, PdfName name, float size) { WriteFontReference(font, name, size); }
    public void SetColorSpace(PdfColorSpaces colorSpace, PdfName name) { WriteColorSpaceName(colorSpace, name); }
    public void SetWordSpacing(float value) { WriteNumberLine(value); }
    public void SetHorizontalScaling(float value) { WriteNumberOperator(value); }
    public void SetLeading(float value) { WriteReal(value); }
    public void SetTextRenderingMode(TextRenderingMode mode) { WriteTextRenderingMode(mode); }
    internal void SetLineWidth(float value) { WriteDashOffset(value); }
    public void NextLine() { WriteOperator(); }
    public void MoveToCoordinates(float x, float y) { WriteCoordinatePair(x, y); }
    public void WriteRawString(PdfString value) { WriteDataObject(value); }
    public void WriteBytesWithFlag(byte[] buffer, bool unicode) { WriteBytesLine(buffer, unicode); }
    public void WriteStringOperation(PdfString value) { WriteDataObjectOperator(value); }
    // Opens the text object (BT) and closes it (ET); ApplyTextState opens it through StrokePath.
    public void StrokePath() { WriteSeparator(); }
    public void CloseAndStrokePath() { WriteNewLine(); }
    public void EndText() { WriteNewLine(); }
    public void WriteTextString(string text) { WriteEscapedString(text); }
    public void CurveToPoints(PointF p1, PointF p2, PointF p3) { WriteCurve(p1, p2, p3); }
    public void CurveTo(float x1, float y1, float x2, float y2, float x3, float y3) { WriteCurveCoordinates(x1, y1, x2, y2, x3, y3); }
    public void WriteCoordinateOperator(float x, float y) { WriteCoordinatePairLine(x, y); }
    public void AppendRectangle(RectangleF rect) { WriteRectangle(rect); }
    public void AppendRectangleCoordinates(float x, float y, float width, float height) { WriteRectangleCoordinates(x, y, width, height); }
    public void ClipPath() { WriteClosePath(); }
    public void SetStrokeAdjust(bool evenOdd) { WriteBoolState(evenOdd); }
    public void SaveState() { WriteStrokeOperator(); }
    public void SetNonStrokeFlag(bool evenOdd) { WriteBoolFlag(evenOdd); }
    public void ClosePath() { WriteSimpleOperator(); }
    public void SetFlatness(bool evenOdd) { WriteBoolOperator(evenOdd); }
    public void SetMiterLimit(bool evenOdd) { WriteBoolOperatorAlt(evenOdd); }
    public void SetLineDashPattern(bool evenOdd) { WriteBoolOperatorLine(evenOdd); }
    public void EndOperator() { WriteClip(); }
    public void SetFillRule() { WriteEvenOddClip(); }
    public void StartLayer() { WriteNewPath(); }
    public void WriteOperandChecked(Transform2 matrix) { WriteTokenOperator(matrix); }
    public void SetLineCap(PdfLineCap cap) { WriteLineCap(cap); }
    public void SetLineJoin(PdfLineJoin join) { WriteLineJoin(join); }
    public void SetMiterLimitValue(float value) { WriteWidth(value); }
    public void SetDashArray(float[] pattern, float phase) { WriteDashPattern(pattern, phase); }
    public void WriteNameChecked(PdfName name) { WriteNameOperator(name); }
    public void WriteStringAsName(string name, bool stroke) { WriteNamedBool(name, stroke); }
    public void SetFillColor(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke) { WriteColor(color, colorSpace, stroke); }
    public void SetStrokeColor(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool setColorSpace) { WriteColorStroke(color, colorSpace, stroke, setColorSpace); }
    public void SetColorWithAlpha(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool setColorSpace, bool autoAdjust) { WriteColorFill(color, colorSpace, stroke, setColorSpace, autoAdjust); }
    public void SetColorWithFlags(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool setColorSpace, bool autoAdjust, bool isGradient) { WriteColorFull(color, colorSpace, stroke, setColorSpace, autoAdjust, isGradient); }
    public void WriteListWithName(IList pattern, PdfName patternName, bool stroke) { WriteListItems(pattern, patternName, stroke); }
    public void WriteNameLine(PdfName name) { WriteNameOperation(name); }
    internal ContentStream GetStream() { return GetWriter(); }
    internal void FlushStream() { Flush(); }
    // The number/point formatters 062 callers reach as PdfStreamWriter.FormatX (GraphicsState, PageCanvasRenderer,
    // IndexedPoint, prat, LanvoDex.Asp.5) are statics of 062's file writer (PdfStreamWriter.2.cs, PdfFileStreamWriter).
    public static string FormatReal(float value) { return PdfFileStreamWriter.FormatReal(value); }
    public static string FormatReals(float[] values) { return PdfFileStreamWriter.FormatReals(values); }
    public static string FormatPoint(PointF point) { return PdfFileStreamWriter.FormatPoint(point); }
    public static string FormatPoints(PointF[] points) { return PdfFileStreamWriter.FormatPoints(points); }
    public static string FormatColor(Color color) { return PdfFileStreamWriter.FormatColor(color); }
    public static string FormatInteger(int value) { return PdfFileStreamWriter.FormatInteger(value); }
    public static string FormatLongDate(System.DateTime value) { return PdfFileStreamWriter.FormatLongDate(value); }
}
