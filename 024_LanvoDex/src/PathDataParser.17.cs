internal partial class PathDataParser {
    /// <summary>
    /// Applies one styling attribute, given as a name and value, to the path and the style object,
    /// then derives a stroke scale from the node's stored transform property. Any exception is
    /// swallowed, so a value that fails to parse leaves the style with whatever was set before the
    /// failure.
    /// </summary>
    private void ConvertElement(string name, string value, GraphicsPath2 path, ContentNode node, System.Drawing.SizeF size, ElementStyle style, ContentStream2 stream) {
        try {
            // The fill mode is reset to Winding before dispatching, so it stays Winding unless the
            // fill-rule branch below matches the value that selects Alternate.
            path.SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
            if (name != null) {
                // Branches are compared in order and only the first matching name is handled. This
                // one passes any value other than the compared string on to the gradient reader.
                if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    if (value != LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                        this.ReadGradientDefinition(path, node, value, size, stream);
                    }
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    // The value is parsed as a decimal using the invariant culture, so "0.5" gives
                    // 0.5. A value such as "0,5" throws, and the catch below swallows it.
                    style.Opacity = (float)System.Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    // This branch sets the fill mode only for the two recognised values. Any other
                    // value keeps the Winding mode set above.
                    if (value == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                        path.SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                    } else if (value == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                        path.SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                    }
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    // Any value other than the compared string turns stroking on and takes its
                    // colour from the parsed value. That one value turns stroking off.
                    if (value != LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                        style.IsStroked = true;
                        style.StrokeColor = ArgbColor.FromColor(ParseColor(value));
                    } else {
                        style.IsStroked = false;
                    }
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    // The value is parsed as a list of numbers, using the path and the size, to
                    // form the dash pattern.
                    style.DashPattern = this.ParseValueList(value, path, size);
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    // The parsed length is truncated toward zero before it is stored, so 4.7
                    // becomes 4.
                    style.MiterLimit = (float)System.Math.Truncate(this.ParseLength(value, LanvoDex.Actions.PdfNamedAction.b("", 9), node));
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    style.LineCap = ParseSelection(value);
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    style.LineJoin = ParseMode(value);
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    style.DashOffset = this.ParseLength(value, LanvoDex.Actions.PdfNamedAction.b("", 9), node);
                } else if (name == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                    style.StrokeWidth = this.ParseLength(value, LanvoDex.Actions.PdfNamedAction.b("", 9), node);
                }
            }
            // The transform list is parsed only when the property exists and its text contains the
            // compared marker string.
            if (node.Properties.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", 9))
                && node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString().Contains(LanvoDex.Actions.PdfNamedAction.b("", 9))) {
                // The parsed entries are read with integer keys from 0 to Count - 1, so the parser
                // must store them under those keys.
                System.Collections.Hashtable points = ParseTransformList(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString(), size);
                float lineWidth = 1;
                int index = points.Count - 1;
                // Entries are walked from the last one to the first. Each entry whose name matches
                // contributes the smaller of its first two values as a factor.
                while (index >= 0) {
                    NamedValues point = (NamedValues)points[index];
                    string key = point.Name;
                    float[] values = point.Values;
                    if (key == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                        // Every matching entry needs at least two values. With fewer, an index
                        // exception is thrown and caught, and StrokeScale is not set.
                        float factor = values[0];
                        if (values[1] < factor) {
                            factor = values[1];
                        }
                        // Starting from 1, both branches give the product of the factors. For
                        // example, entries (2,3) and (0.5,4) give 0.5 first and then 0.5 × 2 = 1.
                        if (lineWidth == 1) {
                            lineWidth = factor;
                        } else {
                            lineWidth *= factor;
                        }
                    }
                    index--;
                }
                // If no entry matched, StrokeScale is set to 1.
                style.StrokeScale = lineWidth;
            }
        } catch (System.Exception) {
        }
    }
    /// <summary>
    /// Replaces the node's properties with only the listed keys, each converted to a number and
    /// multiplied by the bounds size. All other properties are dropped.
    /// </summary>
    private void ScaleAttributes(ref ContentNode node, System.Drawing.RectangleF bounds) {
        // Keys in the first list are scaled by the width and keys in the second list by the
        // height. A key in both lists is scaled by both.
        var whiteList = new System.Collections.ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1) });
        var heightList = new System.Collections.ArrayList(new string[] { LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1), LanvoDex.Actions.PdfNamedAction.b("", 1) });
        var coordinates = new System.Collections.Hashtable();
        foreach (System.Collections.DictionaryEntry entry in node.Properties) {
            string key = entry.Key.ToString();
            if (!whiteList.Contains(key) && !heightList.Contains(key)) {
                continue;
            }
            // Each kept value must be numeric in the invariant culture. For example, 0.5 with a
            // width of 200 becomes 100. A non-numeric value throws here.
            float itemValue = (float)System.Convert.ToDecimal(entry.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
            if (whiteList.Contains(key)) {
                itemValue *= bounds.Width;
            }
            if (heightList.Contains(key)) {
                itemValue *= bounds.Height;
            }
            coordinates.Add(key, itemValue);
        }
        // The new table replaces the node's table. Because the node is passed by ref, the caller's
        // variable refers to the updated node.
        node.Properties = coordinates;
    }
    /// <summary>
    /// Builds a circle as a chain of cubic Bézier segments from three properties read from the
    /// node. A property that is absent leaves its value at 0.
    /// </summary>
    private CurvePath BuildCurvePath(ContentNode node, bool flag, System.Drawing.SizeF size) {
        float centerX = 0f;
        float centerY = 0f;
        float radius = 0f;
        foreach (System.Collections.DictionaryEntry entry in node.Properties) {
            string key = entry.Key.ToString();
            if (key == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                centerX = this.ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 13)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 13), node);
            } else if (key == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                // The parsed vertical coordinate is passed through Difference together with the
                // page height before it is used as the centre.
                centerY = this.Difference(this.ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 13)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 13), node), size.Height);
            } else if (key == LanvoDex.Actions.PdfNamedAction.b("", 13)) {
                radius = this.ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 13)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 13), node);
            }
        }
        // Each element of the returned list is an array of eight floats: the start point, the two
        // control points and the end point, as x and y pairs.
        System.Collections.ArrayList args = ArcGeometry.CreateCircle(radius, centerX, centerY);
        var graphic = new CurvePath();
        int index = 0;
        // Each segment is wrapped and appended in list order, so the curve path follows the order
        // that CreateCircle produces.
        while (index < args.Count) {
            float[] coordinates = (float[])args[index];
            BezierCurve segment = new BezierCurve();
            segment.SetStartPoint(new System.Drawing.PointF(coordinates[0], coordinates[1]));
            segment.SetFirstControlPoint(new System.Drawing.PointF(coordinates[2], coordinates[3]));
            segment.SetSecondControlPoint(new System.Drawing.PointF(coordinates[4], coordinates[5]));
            segment.SetEndPoint(new System.Drawing.PointF(coordinates[6], coordinates[7]));
            var bezier = new ArcSegment(segment);
            graphic.AddElement(bezier);
            index++;
        }
        return graphic;
    }
    /// <summary>
    /// Builds an ellipse as Bézier segments from the centre and the two radii read from the node.
    /// The node's links are merged first, so linked values are in place before the properties are
    /// read.
    /// </summary>
    private CurvePath BuildPath(ContentNode node, System.Drawing.SizeF size) {
        node.MergeLinks();
        float centerX = 0f;
        float centerY = 0f;
        float radiusX = 0f;
        float radiusY = 0f;
        foreach (System.Collections.DictionaryEntry entry in node.Properties) {
            string key = entry.Key.ToString();
            if (key == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                centerX = this.ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 9), node);
            } else if (key == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                radiusX = this.ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 9), node);
            } else if (key == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                centerY = this.Difference(this.ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 9), node), size.Height);
            } else if (key == LanvoDex.Actions.PdfNamedAction.b("", 9)) {
                radiusY = this.ParseLength(node.Properties[LanvoDex.Actions.PdfNamedAction.b("", 9)].ToString(), LanvoDex.Actions.PdfNamedAction.b("", 9), node);
            }
        }
        // The centre and radii are turned into a bounding rectangle. For example, centre x 50 with
        // radius x 20 gives a left edge of 30 and a width of 40.
        float differWidth = centerX - radiusX;
        float differHeight = centerY - radiusY;
        float rectWidth = radiusX * 2;
        float rectHeight = radiusY * 2;
        // The same eight-float segment layout as in the circle builder is expected here, and it is
        // consumed the same way below.
        System.Collections.ArrayList args = ArcGeometry.CreateEllipse(differWidth, differHeight, rectWidth, rectHeight);
        CurvePath graphic = new CurvePath();
        int index = 0;
        while (index < args.Count) {
            float[] coordinates = (float[])args[index];
            BezierCurve segment = new BezierCurve();
            segment.SetStartPoint(new System.Drawing.PointF(coordinates[0], coordinates[1]));
            segment.SetFirstControlPoint(new System.Drawing.PointF(coordinates[2], coordinates[3]));
            segment.SetSecondControlPoint(new System.Drawing.PointF(coordinates[4], coordinates[5]));
            segment.SetEndPoint(new System.Drawing.PointF(coordinates[6], coordinates[7]));
            var bezier = new ArcSegment(segment);
            graphic.AddElement(bezier);
            index++;
        }
        return graphic;
    }
}
