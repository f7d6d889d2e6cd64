/*
 * Places a text label to the right of a chart area, vertically centred in the given height, and
 * bundles it with an optional existing element into one PdfAnnotation together with the combined
 * size.
 */
using System;
using System.Drawing;

internal class ChartLayoutResult {

 private readonly PdfAnnotation plane;
 private readonly SizeF size;
 internal ChartLayoutResult(PdfAnnotation resultPlane, SizeF resultSize) {
  plane=resultPlane;
  size=resultSize;
 }

 internal static ChartLayoutResult Create(string text, TextProperties textProperties, ShapeProperties shapeProperties, ChartArea2 area, PdfElement2 element, float height, float width, RenderContext3 context) {

  ChartLabelProvider labelProvider=ChartDrawing.ajae(text);
  PositionedShape shape=PositionedShape.Create(labelProvider, textProperties, shapeProperties, context.ahnc().oya().owx(), context.ahnc().oya().owz(), width, context, (ChartDataSeries)context.ahnc().oyl(), false);
  float textHeight=ChartDrawing.aizx(textProperties, context, false);
  // The label starts a quarter of the height past the right edge of area's adrw() rectangle; for
  // example, X 10, Width 100 and height 40 give 120.
  float offsetX=area.adrw().X+area.adrw().Width+height/4.0f;
  // This centres the text line in the band, so height 40 and text height 12 give 14.
  float offsetY=(height-textHeight)/2.0f;
  shape.Graphic().Root().aliq(offsetX, offsetY);
  PdfAnnotation annotation=new PdfAnnotation();
  if ( element!=null ) {
   annotation.__n454f63ac30c8322997ef025e(element);

  }
  annotation.__n454f63ac30c8322997ef025e((PdfElement2)shape.Graphic());
  // The height never shrinks below the requested band, and the width counts from origin through
  // offsetX to the shape's far edge.
  float resultHeight=Math.Max(shape.Extent().Height, height);
  SizeF resultSize=new SizeF(shape.Extent().Width+offsetX, resultHeight);
  return new ChartLayoutResult(annotation, resultSize);
 }

 internal PdfAnnotation Plane() {
  return plane;
 }

 internal SizeF Size() {
  return size;
 }
}
