/*
 * Turns decoded EMF+ drawing records into render nodes and styled paths. Records refer to pens,
 * fonts, string formats, paths and regions by numeric id, and the builder resolves those ids
 * through the context's object table. The constructor fixes one scale factor from the context's
 * sizes, and only text fonts use it. Images and strings become GraphicItemNode trees built from a
 * transform, a path made from a rectangle, and child elements. Every shape method builds its
 * geometry through PathFactory or PathBuilder and then attaches pen and brush through
 * ApplyPenAndBrush.
 */
#region Using Directives

using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

#endregion

internal   class EmfPlusRecordBuilder {
      /// <summary>
      /// Equals int.MaxValue, the same value GetPen treats as "no pen".
      /// </summary>
      public const int NoLimit = 0x7FFFFFFF;
      readonly RenderContext4 context;
      /// <summary>
      /// Set once by the constructor and applied only to fonts in CreateDrawStringRecords.
      /// </summary>
      readonly float scale = 1;

      /// <summary>
      /// With ybl.Width 720 and aidf().Width 960, the asis branch gives 720*96/72/960 = 1, and the
      /// other branch gives 720/960 = 0.75. Both divide by the aidf() width, so a zero width gives
      /// an infinite or undefined scale.
      /// </summary>
      public EmfPlusRecordBuilder(RenderContext4 context) {
            this.context = context;
            RectangleF rectangleF = this.context.agof().aidf();
            if (this.context.agoh().asis)
                  this.scale = this.context.agoj().ybl.Width*96/72/(this.context.agof().aidf().Width);
            else
                  this.scale = this.context.agoj().ybl.Width/rectangleF.Width;
      }
      public ObjectTable Objects { get { return this.context.agom(); } }

      /// <summary>
      /// The source rectangle is converted into the given unit first, so both the transform and the
      /// path built from it use the converted values. The node's children are the image element,
      /// then the transform mapping the source rectangle onto destRect, then the path of the source
      /// rectangle.
      /// </summary>
      public GraphicItemNode CreateImageRecords(ImageResource2 image, int attributesId, RectangleF sourceRect, EmfPlusUnitType unit,
            RectangleF destRect)
      {
            sourceRect = this.context.agop().agnr(sourceRect, unit);
            GraphicItemNode node = new GraphicItemNode();
            node.ihh((ChartElement) image.vww());
            node.Render(TransformMatrix.akov(sourceRect, destRect));
            node.Render(ActionSource.ihs(sourceRect));
            return node;
      }

      /// <summary>
      /// Matches CreateImageRecords, except that the transform maps the source rectangle onto the
      /// destination points instead of a rectangle.
      /// </summary>
      public GraphicItemNode CreateImagePointRecords(ImageResource2 image, int attributesId, RectangleF sourceRect, EmfPlusUnitType unit, PointF[] destPoints) {
            sourceRect = this.context.agop().agnr(sourceRect, unit);
            GraphicItemNode node = new GraphicItemNode();
            node.ihh((ChartElement) image.vww());
            node.Render(TransformMatrix.akov(sourceRect, destPoints));
            node.Render(ActionSource.ihs(sourceRect));
            return node;
      }

      public GraphicItemNode CreateDrawStringRecords(string text, RectangleF layoutRect, int formatId, BrushSource brushSource, int fontId) {
            int stringKey = 18;
            // An unknown font id yields null, and the caller gets no node for the record.
            CachedFont font = (CachedFont) this.Objects.asii(fontId);
            if (font == null)
                  return (GraphicItemNode) null;
            // When the font cannot handle the text, up to three fallbacks are looked up with the
            // font's yib() and yhv() values. The first fallback that handles the text replaces the
            // font; if none does, the original font is kept.
            if (!font.yht().wfc(text)) {
                  CachedFont fallback = FontMetricsFactory.wjl().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", stringKey), font.yib(), font.yhv(), PdfNamedAction.b("", stringKey));
                  if (fallback != null && fallback.yht().wfc(text))
                        font = fallback;
                  else {
                        fallback = FontMetricsFactory.wjl().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", stringKey), font.yib(), font.yhv(), PdfNamedAction.b("", stringKey));
                        if (fallback != null && fallback.yht().wfc(text))
                              font = fallback;
                        else {
                              fallback = FontMetricsFactory.wjl().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", stringKey), font.yib(), font.yhv(), PdfNamedAction.b("", stringKey));
                              if (fallback != null && fallback.yht().wfc(text))
                                    font = fallback;
                        }
                  }
            }
            // The builder's scale is applied only when it differs from 1 and the font's yhu() is
            // false.
            if (this.scale != 1f && !font.yhu())
                  font.yhs(this.scale);
            TextFormat format = (TextFormat) this.Objects.asii(formatId);
            // A missing format id falls back to a default TextFormat instead of failing the
            // record.
            if (format == null)
                  format = new TextFormat();
            Brush2 brush = brushSource.apoy();
            string recordName = MetafileNames.nxm(GdiEmfPlusRecordType.EmfPlusDrawString);
            if (format.akei())
                  this.context.agof(PdfNamedAction.b("", stringKey), recordName);
            DrawStringArgs args = new DrawStringArgs(text, format, brush, font, layoutRect.IsEmpty);
            RectangleF layoutArea = layoutRect;
            // An empty layout rectangle, or a format whose akel() is true, lays text out in an
            // unbounded area that starts at the rectangle's location.
            if (layoutRect.IsEmpty || format.akel())
                  layoutArea = new RectangleF(layoutRect.Location, new SizeF(float.MaxValue, float.MaxValue));
            // When akej() is true, width and height are swapped so that layout runs along the
            // rotated axis. A 100×20 area becomes 20×100.
            if (format.akej())
                  layoutArea = new RectangleF(layoutArea.Location, new SizeF(layoutArea.Height, layoutArea.Width));
            LayoutBuilder builder = new LayoutBuilder();
            builder.aejb((IRenderOperation) args, (ILayoutArea) new LayoutRectangle(layoutArea));
            GraphicItemNode result = builder.aejb();
            // The laid-out node gets an identity transform if it has none. It is then rotated 90
            // degrees about the layout location and shifted right by the layout width, or by
            // font.yif() when the width is not positive. A width of 100 shifts by 100 after the
            // rotation.
            if (format.akej()) {
                  if (TransformMatrix.akox(result.Transform(), (TransformMatrix) null))
                        result.Render(new TransformMatrix());
                  result.Transform().akov(90f, layoutRect.Location);
                  TransformMatrix transform = result.Transform();
                  float offset = layoutRect.Width > 0f ? layoutRect.Width : font.yif();
                  transform.akov(offset, 0f, MatrixOrder.Append);
            }
            // Unless akec() is true, a non-empty layout rectangle wraps the result in a parent
            // node whose first child is the rectangle's path, followed by the laid-out text.
            if (!format.akec() && !layoutRect.IsEmpty) {
                  GraphicItemNode clipped = new GraphicItemNode();
                  clipped.Render(ActionSource.ihs(layoutRect));
                  clipped.ihh((ChartElement) result);
                  result = clipped;
            }
            return result;
      }

      public GraphicItemNode CreateDriverStringRecords(string text, CachedFont font, PointF[] positions, BrushSource brushSource,
            EmfPlusDriverStringOptions options, TransformMatrix matrix)
      {
            // A zero akon() on the matrix, or text rejected by StreamUtil.aawx, produces no node.
            if (matrix.akon() == 0.0)
                  return (GraphicItemNode) null;
            if (!StreamUtil.aawx(text))
                  return (GraphicItemNode) null;
            Brush2 brush = brushSource.apoy();
            // For vertical text the matrix is rotated 90 degrees, and every position is moved left
            // by font.yid() before the general mapping below.
            if ((options & EmfPlusDriverStringOptions.Vertical) != 0) {
                  matrix.akov(90f);
                  new TransformMatrix(1f, 0f, 0f, 1f, -font.yid(), 0f).akov(positions);
            }
            // The positions are rewritten in place through matrix.akow(), while the matrix itself
            // becomes the node's transform.
            matrix.akow().akov(positions);
            ArrayList arrayList = new ArrayList();
            // With realized advance only positions[0] is read, and each later glyph follows the
            // previous one by font.yia(code). A start of (10,5) with advances 6 and 7 gives
            // (10,5), (16,5) and (23,5).
            if ((options & EmfPlusDriverStringOptions.RealizedAdvance) != 0) {
                  PointF current = positions[0];
                  foreach (int code in new CharEnumerable(text)) {
                        arrayList.Add((object) current);
                        float advance = font.yia(code);
                        current = new PointF(current.X + advance, current.Y);
                  }
            } else {
                  // Otherwise there is one position per code, except that codes for which aeqs()
                  // is true use two. For the codes a, X and b, where X uses two, the positions
                  // read are 0, 1 and 3.
                  int index = 0;
                  foreach (int code in new CharEnumerable(text)) {
                        arrayList.Add((object) positions[index]);
                        index += CharacterConverter.aeqs(code) ? 2 : 1;
                  }
            }
            GraphicItemNode node = new GraphicItemNode();
            node.Render(matrix);
            int num = 0;
            // The text is enumerated a third time in the same order, so the n-th code is paired
            // with the n-th position collected above.
            foreach (int code in new CharEnumerable(text)) {
                  PointF position = (PointF) arrayList[num++];
                  AnnotationItem item = new AnnotationItem(font, brush, position,
                        CharacterConverter.aeqr(code), 0f);
                  node.ihh((ChartElement) item);
            }
            return node;
      }

      public ActionSource CreatePathFromPoints(PointF[] points, int offset, int segmentCount, float tension, int penId) {
            ActionSource path = PathFactory.aabo(points, offset, segmentCount, tension);
            this.ApplyPenAndBrush(path, penId, (BrushSource) null);
            return path;
      }

      public ActionSource CreateCurvePath(PointF[] points, float tension, int penId, BrushSource brushSource) {
            ActionSource path = PathFactory.aabo(points, tension);
            this.ApplyPenAndBrush(path, penId, brushSource);
            return path;
      }

      public ActionSource CreatePolygonPath(PointF[] points, int penId, BrushSource brushSource) {
            ActionSource path = PathFactory.aabn(points);
            this.ApplyPenAndBrush(path, penId, brushSource);
            return path;
      }

      public ActionSource CreateRectanglePath(RectangleF rectangle, float startAngle, float sweepAngle, int penId,
            BrushSource brushSource)
      {
            ActionSource path = PathFactory.aabn(rectangle, startAngle, sweepAngle);
            this.ApplyPenAndBrush(path, penId, brushSource);
            return path;
      }

      public ActionSource CreateRectangleCurvePath(RectangleF rectangle, float startAngle, float sweepAngle, int penId,
            BrushSource brushSource)
      {
            ActionSource path = PathFactory.aabo(rectangle, startAngle, sweepAngle);
            this.ApplyPenAndBrush(path, penId, brushSource);
            return path;
      }

      public ActionSource CreateRectanglePolygonPath(RectangleF rectangle, int penId, BrushSource brushSource) {
            ActionSource path = PathFactory.aabn(rectangle);
            this.ApplyPenAndBrush(path, penId, brushSource);
            return path;
      }

      /// <summary>
      /// Pen and brush are applied to the result of ihv(), not to the table entry itself. An
      /// unknown id returns null.
      /// </summary>
      public ActionSource CreateCachedPath(int objectId, int penId, BrushSource brushSource)
      {
            ActionSource path = (ActionSource) this.Objects.asii(objectId);
            if (path == null)
                  return (ActionSource) null;
            path = path.ihv();
            this.ApplyPenAndBrush(path, penId, brushSource);
            return path;
      }

      /// <summary>
      /// Regions receive only a brush, never a pen.
      /// </summary>
      public ActionSource CreateCachedRegion(int objectId, BrushSource brushSource) {
            System.Drawing.Region region = (System.Drawing.Region) this.Objects.asii(objectId);
            if (region == null)
                  return (ActionSource) null;
            ActionSource path = RegionConverter.aijc(region);
            path.ihq(this.GetBrush(brushSource));
            return path;
      }

      public ActionSource CreateClosedPath(PointF[] points, bool closed, int penId, BrushSource brushSource) {
            ActionSource path = PathFactory.aabn(points, closed);
            this.ApplyPenAndBrush(path, penId, brushSource);
            return path;
      }

      /// <summary>
      /// Each rectangle becomes a separate child of one path, which is styled once. An empty array
      /// still yields a styled, empty path.
      /// </summary>
      public ActionSource CreateRectanglesPath(RectangleF[] rectangles, int penId, BrushSource brushSource) {
            ActionSource path = new ActionSource();
            foreach (RectangleF rectangle in rectangles)
                  path.ihh((ChartElement) PathBuilder.ntl(rectangle));
            this.ApplyPenAndBrush(path, penId, brushSource);
            return path;
      }

      /// <summary>
      /// Pen and brush are both attached through ihq, and a null from either lookup is passed
      /// through as it is.
      /// </summary>
      void ApplyPenAndBrush(ActionSource path, int penId, BrushSource brushSource) {
            if (path == null)
                  return;
            path.ihq(this.GetPen(penId));
            path.ihq(this.GetBrush(brushSource));
      }

      Brush2 GetBrush(BrushSource brushSource) {
            if (brushSource == null)
                  return (Brush2) null;
            return brushSource.apoy();
      }

      /// <summary>
      /// Any other id is looked up in the object table. A non-null entry that is not a Pen2 makes
      /// the cast throw InvalidCastException.
      /// </summary>
      Pen2 GetPen(int penId) {
            if (penId == int.MaxValue)
                  return (Pen2) null;
            return (Pen2) this.Objects.asii(penId);
      }
}
