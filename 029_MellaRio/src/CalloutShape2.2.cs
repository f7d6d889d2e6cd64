/// <summary>
/// Builds the outline of a curved arrow: a left leg rising from the bottom, an elliptical bend over
/// the top, and a right stem ending in a downward-pointing arrowhead, with every size a fixed
/// fraction of the bounds. The constructor picks a mirroring matrix from element.arua within the
/// current frame (2 flips vertically, 3 flips both axes, 4 flips horizontally) and passes it to the
/// canvas, so one outline serves four orientations; any other value passes no matrix.
/// </summary>
internal class CalloutShape2 : ElementRenderer {
    internal CalloutShape2(Canvas context, float offsetX, float offsetY, DiagramShape shape) : base(context, offsetX, offsetY, shape) {
        switch (element.arua) {
            case 2: {
                // Matrix(1, 0, 0, -1, 0, H) maps y to H - y, mirroring about the frame's
                // horizontal midline; with H of 100 a point at y 30 lands at y 70.
                System.Drawing.Drawing2D.Matrix graphMatrix
                    = new System.Drawing.Drawing2D.Matrix(1f,
                                                          0f,
                                                          0f,
                                                          -1f,
                                                          0f,
                                                          element.CurrentFrame().Height);

                canvas.__n6b86b273ff34fce19d6b804e(graphMatrix);
                graphMatrix.Dispose();

                break;
            }
            case 3: {
                // Negating both axes with offsets W and H maps (x, y) to (W - x, H - y), a half
                // turn inside the frame.
                System.Drawing.Drawing2D.Matrix graphMatrix
                    = new System.Drawing.Drawing2D.Matrix(-1f,
                                                          0f,
                                                          0f,
                                                          -1f,
                                                          element.CurrentFrame().Width,
                                                          element.CurrentFrame().Height);

                canvas.__n6b86b273ff34fce19d6b804e(graphMatrix);
                graphMatrix.Dispose();

                break;
            }
            case 4: {
                // Maps x to W - x and keeps y, mirroring left to right.
                System.Drawing.Drawing2D.Matrix graphMatrix
                    = new System.Drawing.Drawing2D.Matrix(-1f,
                                                          0f,
                                                          0f,
                                                          1f,
                                                          element.CurrentFrame().Width,
                                                          0f);

                canvas.__n6b86b273ff34fce19d6b804e(graphMatrix);
                graphMatrix.Dispose();

                break;
            }
        }
    }

    internal override System.Drawing.Drawing2D.GraphicsPath
        __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        float left = bounds.X;

        float top = bounds.Y;

        float width = bounds.Width;

        float height = bounds.Height;

        // Traced for 100 x 100 bounds at the origin: shaft 28, inner offset 26, arrowhead half
        // width 28, arrowhead depth 28, bend radii 40 and 36, tip at y 66; the later comments use
        // these numbers.
        float shaftWidth = width * 0.28f;
        float innerOffsetY = height * 0.26f;
        float arrowHalfWidth = width * 0.28f;
        float arrowDepth = height * 0.28f;
        float radiusX = width * 0.4f;
        float radiusY = height * 0.36f;
        float arrowTipY = height * 0.66f;

        // arrowHalfWidth is 0 only when width is 0; then the shaft width comes from a quarter of
        // element.Spacing().avgb() and the head gets no depth.
        if (arrowHalfWidth == 0f) {
            shaftWidth = element.Spacing().avgb() / 4f;

            arrowDepth = 0f;
        }

        System.Drawing.Drawing2D.GraphicsPath graphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

        // Centres the shaft under the arrowhead: 28 - 14 = 14, so the right stem spans x 58 to 86
        // while the head spans 44 to 100, both centred on the tip at x 72.
        float stemOffset = arrowHalfWidth - shaftWidth / 2f;

        // Where the straight top of the outer bend ends: 100 - 40 - 14 = 46.
        float arcRight = left + (width - radiusX - stemOffset);

        // Inner bend radii are the outer radii less the band thickness: 40 - 28 = 12 and 36 - 26 =
        // 10.
        float innerRadiusX = radiusX - shaftWidth;

        float innerRadiusY = radiusY - innerOffsetY;

        // Top-left quarter of the outer bend, from (0, 36) up to (40, 0).
        graphicsPath.AddArc(left, top, radiusX * 2f, radiusY * 2f, 180f, 90f);

        graphicsPath.AddLine(left + radiusX, top, arcRight, top);

        // Top-right quarter of the outer bend, from (46, 0) down to (86, 36), the outer edge of
        // the right stem.
        graphicsPath.AddArc(arcRight - radiusX, top, 2f * radiusX, 2f * radiusY, 270f, 90f);

        graphicsPath.AddLine(left + (width - stemOffset), top + radiusY, left + (width - stemOffset), top + (arrowTipY - arrowDepth));

        // Shoulder out to the right edge at y 38, then down to the tip (72, 66) and back up to the
        // left shoulder (44, 38).
        graphicsPath.AddLine(left + (width - stemOffset), top + (arrowTipY - arrowDepth), left + width, top + (arrowTipY - arrowDepth));

        graphicsPath.AddLine(left + width, top + (arrowTipY - arrowDepth), left + (width - arrowHalfWidth), top + arrowTipY);

        graphicsPath.AddLine(left + (width - arrowHalfWidth), top + arrowTipY, left + width - 2f * arrowHalfWidth, top + (arrowTipY - arrowDepth));

        graphicsPath.AddLine(left + width - 2f * arrowHalfWidth,
                             top + (arrowTipY - arrowDepth),
                             left + (width - 2f * arrowHalfWidth) + stemOffset,
                             top + (arrowTipY - arrowDepth));

        // Negative sweep because the outline now runs right to left: from (58, 36) up to (46, 26);
        // GraphicsPath joins the step from (58, 38) with a straight segment.
        graphicsPath.AddArc(arcRight - innerRadiusX,
                            top + innerOffsetY,
                            2f * innerRadiusX,
                            2f * innerRadiusY,
                            0f, -90f);

        // Second inner quarter, from (40, 26) down to (28, 36), the top of the left leg's inner
        // edge.
        graphicsPath.AddArc(left + shaftWidth, top + innerOffsetY,
                            2f * innerRadiusX,
                            2f * innerRadiusY,
                            270f, -90f);

        // The left leg starts at top + radiusY, where the inner arc ends, so the outline stays a
        // single continuous loop.
        graphicsPath.AddLine(left + shaftWidth, top + radiusY, left + shaftWidth, top + height);

        // Bottom of the left leg, then up its outer edge to (0, 36), where CloseFigure meets the
        // first arc's start.
        graphicsPath.AddLine(left + shaftWidth, top + height, left, top + height);

        graphicsPath.AddLine(left, top + height, left, top + radiusY);

        graphicsPath.CloseFigure();

        return graphicsPath;
    }
}
