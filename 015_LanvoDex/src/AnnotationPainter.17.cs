using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

internal partial class AnnotationPainter
{
    /// <summary>
    /// Method to apply a single style attribute to the shape style and the path.
    /// </summary>
    /// <param name="name">
    /// Name of the attribute.
    /// </param>
    /// <param name="value">
    /// Value of the attribute.
    /// </param>
    /// <param name="path">
    /// Path whose fill mode is set.
    /// </param>
    /// <param name="node">
    /// Element that holds the attribute.
    /// </param>
    /// <param name="size">
    /// Size of the container.
    /// </param>
    /// <param name="style">
    /// Shape style that gets updated.
    /// </param>
    /// <param name="element">
    /// Drawing element of the shape.
    /// </param>
    private void ParseElement(string name, string value, GraphicsPath2 path, SvgElementNode node, SizeF size,
        ShapeStyle style, DrawingElement element)
    {
        try
        {
            path.SetFillMode(FillMode.Winding);

            switch (name)
            {
                case "attribute1":
                    if (value != "")
                        RenderElement(path, node, value, size, element);
                    break;
                case "attribute2":
                    style.Opacity = (float)Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                    break;
                case "attribute3":
                    if (value == WRResources.Winding)
                        path.SetFillMode(FillMode.Winding);
                    else if (value == WRResources.Alternate)
                        path.SetFillMode(FillMode.Alternate);
                    break;
                case "attribute4":
                    break;
                case "attribute5":
                    if (value != "")
                    {
                        style.HasStroke = true;
                        style.StrokeColor = ColorValue.FromColor(ParseColor(value));
                    }
                    else
                    {
                        style.HasStroke = false;
                    }
                    break;
                case "attribute6":
                    style.DashPattern = ParseFloatList(value, path, size);
                    break;
                case "attribute7":
                    style.MiterLimit = (float)Math.Truncate((double)ConvertToPoints(value, "", node));
                    break;
                case "attribute8":
                    style.LineCap = ParseTriState(value);
                    break;
                case "attribute9":
                    style.LineJoin = ParseFlagValue(value);
                    break;
                case "attribute10":
                    style.StrokeWidth = ConvertToPoints(value, "", node);
                    break;
                case "attribute11":
                    style.DashOffset = ConvertToPoints(value, "", node);
                    break;
            }

            if (node.Styles.ContainsKey("") && node.Styles[""].ToString().Contains(""))
            {
                Hashtable transforms = ParseTransformList(node.Styles[""].ToString(), size);
                float scale = 1f;
                int count = transforms.Count - 1;
                while (count >= 0)
                {
                    PathCommand2 command = (PathCommand2)transforms[count];
                    string commandName = command.Data;
                    float[] arguments = command.Arguments;
                    if (commandName == "")
                    {
                        float factor = arguments[0];
                        if (arguments[1] < factor)
                            factor = arguments[1];
                        if (scale == 1f)
                            scale = factor;
                        else
                            scale *= factor;
                    }
                    count--;
                }
                style.StrokeScale = scale;
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Method to keep only the position and size attributes, scaled to the bounds.
    /// </summary>
    /// <param name="node">
    /// Element whose attributes are filtered. Gets updated as a reference parameter.
    /// </param>
    /// <param name="bounds">
    /// Bounds used to scale the values.
    /// </param>
    private void FilterAttributes(ref SvgElementNode node, RectangleF bounds)
    {
        ArrayList widthKeys = new ArrayList(new string[] { "", "", "", "" });
        ArrayList heightKeys = new ArrayList(new string[] { "", "", "" });
        Hashtable filtered = new Hashtable();

        foreach (DictionaryEntry item in node.Styles)
        {
            string key = item.Key.ToString();
            if (widthKeys.Contains(key) || heightKeys.Contains(key))
            {
                float value = (float)Convert.ToDecimal(item.Value.ToString(), CultureInfo.InvariantCulture);
                if (widthKeys.Contains(key))
                    value *= bounds.Width;
                if (heightKeys.Contains(key))
                    value *= bounds.Height;
                filtered.Add(key, value);
            }
        }

        node.Styles = filtered;
    }

    /// <summary>
    /// Method to build a circle outline from the attributes of the element.
    /// </summary>
    /// <param name="node">
    /// Element that holds the attributes.
    /// </param>
    /// <param name="flag">
    /// Unused flag.
    /// </param>
    /// <param name="size">
    /// Size of the container.
    /// </param>
    /// <returns>
    /// A path made of Bezier segments.
    /// </returns>
    private PathSegment3 ConvertPathData(SvgElementNode node, bool flag, SizeF size)
    {
        float first = 0f;
        float second = 0f;
        float third = 0f;

        foreach (DictionaryEntry item in node.Styles)
        {
            switch (item.Key.ToString())
            {
                case "attribute1":
                    first = ConvertToPoints(node.Styles[""].ToString(), "", node);
                    break;
                case "attribute2":
                    second = Span(ConvertToPoints(node.Styles[""].ToString(), "", node), size.Height);
                    break;
                case "attribute3":
                    third = ConvertToPoints(node.Styles[""].ToString(), "", node);
                    break;
            }
        }

        ArrayList curves = ArcGeometry.CreateCircleCurves(third, first, second);
        PathSegment3 result = new PathSegment3();
        for (int index = 0; index < curves.Count; index++)
        {
            float[] dbl = (float[])curves[index];
            BezierSegment2 segment = default(BezierSegment2);
            segment.SetStartPoint(new PointF(dbl[0], dbl[1]));
            segment.SetFirstControlPoint(new PointF(dbl[2], dbl[3]));
            segment.SetSecondControlPoint(new PointF(dbl[4], dbl[5]));
            segment.SetEndPoint(new PointF(dbl[6], dbl[7]));
            result.Add(new BezierSegment(segment));
        }
        return result;
    }

    /// <summary>
    /// Method to build an ellipse outline from the attributes of the element.
    /// </summary>
    /// <param name="node">
    /// Element that holds the attributes.
    /// </param>
    /// <param name="size">
    /// Size of the container.
    /// </param>
    /// <returns>
    /// A path made of Bezier segments.
    /// </returns>
    private PathSegment3 BuildRectanglePath(SvgElementNode node, SizeF size)
    {
        node.MergeDefaults();
        float centerX = 0f;
        float centerY = 0f;
        float radiusX = 0f;
        float radiusY = 0f;

        foreach (DictionaryEntry item in node.Styles)
        {
            switch (item.Key.ToString())
            {
                case "attribute1":
                    centerX = ConvertToPoints(node.Styles[""].ToString(), "", node);
                    break;
                case "attribute2":
                    radiusX = ConvertToPoints(node.Styles[""].ToString(), "", node);
                    break;
                case "attribute3":
                    centerY = Span(ConvertToPoints(node.Styles[""].ToString(), "", node), size.Height);
                    break;
                case "attribute4":
                    radiusY = ConvertToPoints(node.Styles[""].ToString(), "", node);
                    break;
            }
        }

        float x = centerX - radiusX;
        float y = centerY - radiusY;
        float width = radiusX * 2f;
        float height = radiusY * 2f;
        ArrayList curves = ArcGeometry.CreateEllipseCurves(x, y, width, height);
        PathSegment3 result = new PathSegment3();
        for (int index = 0; index < curves.Count; index++)
        {
            float[] dbl = (float[])curves[index];
            BezierSegment2 segment = default(BezierSegment2);
            segment.SetStartPoint(new PointF(dbl[0], dbl[1]));
            segment.SetFirstControlPoint(new PointF(dbl[2], dbl[3]));
            segment.SetSecondControlPoint(new PointF(dbl[4], dbl[5]));
            segment.SetEndPoint(new PointF(dbl[6], dbl[7]));
            result.Add(new BezierSegment(segment));
        }
        return result;
    }
}
