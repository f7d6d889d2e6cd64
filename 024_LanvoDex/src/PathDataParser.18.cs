/*
 * Resolves path geometry and drawing style for content nodes, and converts length strings with
 * units into numeric sizes. ResolveStyle looks up the node's class names in ResourceTable and
 * builds a GraphicsPath2 from the matched definition's children. ApplyStyle then sets that path's
 * fill and pen from the node's inline style declarations and properties. ParseValueList and
 * ParseLength both go through ConvertLengthToPoints, which caches conversions in entryMap keyed by
 * the raw string.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class PathDataParser
{
    internal GraphicsPath2 ResolveStyle(SizeF size, ContentNode node)
    {
        GraphicsPath2 path = null;
        // Tag names whose attributes are rescaled to the node's measured bounds when the
        // definition asks for scaling.
        ArrayList scalableTags = new ArrayList(new string[]
        {
            PdfNamedAction.b("", 15),
            PdfNamedAction.b("", 15),
            PdfNamedAction.b("", 15),
            PdfNamedAction.b("", 15),
            PdfNamedAction.b("", 15)
        });

        if (node.Properties.ContainsKey(PdfNamedAction.b("", 15)))
        {
            // One node property may name several classes; empty pieces between separators are
            // dropped.
            string[] classNames = node.Properties[PdfNamedAction.b("", 15)].ToString().Split(new string[] { PdfNamedAction.b("", 15) }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < classNames.Length; i++)
            {
                string key = NormalizeToken(classNames[i]);
                // Class names with no definition in ResourceTable are skipped without error.
                if (!ResourceTable.ContainsKey(key))
                    continue;

                ContentNode definition = (ContentNode)ResourceTable[key];
                bool scale = false;
                if (definition.Properties.ContainsKey(PdfNamedAction.b("", 15))
                    && definition.Properties[PdfNamedAction.b("", 15)].ToString() == PdfNamedAction.b("", 15))
                {
                    scale = true;
                }

                RectangleF bounds = default(RectangleF);
                if (scale)
                    bounds = MeasureFieldBounds(node, size);

                // The path is rebuilt for each matched class, so when several classes match, only
                // the last one's geometry is returned.
                path = new GraphicsPath2();
                foreach (DictionaryEntry entry in definition.Children)
                {
                    ContentNode child = (ContentNode)entry.Value;
                    // ScaleAttributes takes the child by ref and may replace it, so the dispatch
                    // below reads the rescaled node.
                    if (scale && scalableTags.Contains(child.Name))
                        ScaleAttributes(ref child, bounds);

                    string tag = child.Name;
                    if (tag == null)
                        continue;

                    // Two branches replace the whole path with a newly built one, so any children
                    // added before them are discarded. The other three branches append one
                    // element.
                    if (tag == PdfNamedAction.b("", 15))
                        path.hxz((ContentElement)BuildCurvePath(child, true, size));
                    else if (tag == PdfNamedAction.b("", 15))
                        path.hxz((ContentElement)BuildPath(child, size));
                    else if (tag == PdfNamedAction.b("", 15))
                        path = ParsePath(child, size, true);
                    else if (tag == PdfNamedAction.b("", 15))
                        path = BuildShapePath(child, size, true);
                    else if (tag == PdfNamedAction.b("", 15))
                        path.hxz((ContentElement)BuildBorderPath(child, size, true));
                }
            }
        }

        // A path with no elements (hxy() returns 0) counts as no style, and the method returns
        // null rather than an empty path.
        if (path == null || path.hxy() == 0)
            return null;
        return path;
    }

    internal void ApplyStyle(GraphicsPath2 path, ContentNode node, SizeF size, ContentStream2 stream)
    {
        try
        {
            ElementStyle style = new ElementStyle();
            if (node.Properties.ContainsKey(PdfNamedAction.b("", 10)))
            {
                string styleText = node.Properties[PdfNamedAction.b("", 10)].ToString();
                // The style property is split on several separators into declarations of the form
                // name:value.
                string[] declarations = styleText.Split(new string[]
                {
                    PdfNamedAction.b("", 10),
                    PdfNamedAction.b("", 10),
                    PdfNamedAction.b("", 10),
                    PdfNamedAction.b("", 10)
                }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < declarations.Length; i++)
                {
                    string declaration = declarations[i];
                    string name = declaration.Split(new char[] { ':' })[0].Trim();
                    // A declaration without ':' makes index 1 throw. The outer catch then silently
                    // drops every remaining style step, including the pen.
                    ConvertElement(name, declaration.Split(new char[] { ':' })[1].Trim(), path, node, size, style, stream);
                }
            }

            foreach (DictionaryEntry entry in node.Properties)
            {
                // Every raw property is also sent through ConvertElement after the inline
                // declarations, so a property can override a declaration that set the same thing.
                ConvertElement(entry.Key.ToString().Trim(), entry.Value.ToString().Trim(), path, node, size, style, stream);
            }

            // An xju of exactly 0 removes the fill entirely rather than making it transparent.
            if (style.xju == 0f)
            {
                path.hyi((FillSpec)null);
            }
            else
            {
                object fill = path.hyj();
                if (fill is ContentBox)
                {
                    ContentBox box = (ContentBox)fill;
                    // Only the first ArgbColor component is scaled by xju; the other three are
                    // copied. For example, 200 with xju 0.5 becomes 100.
                    box.xxd(new ArgbColor((int)(box.xxd().ydh() * style.xju), box.xxd().ydi(), box.xxd().ydj(), box.xxd().ydk()));
                }
            }

            if (style.xjn)
            {
                ArgbColor color = style.xjm;
                // The xjt factor is applied only when it is nonzero, so 0 means leave the stroke
                // color unchanged rather than hide it.
                if (style.xjt != 0f)
                    color = new ArgbColor((int)(style.xjm.ydh() * style.xjt), style.xjm.ydi(), style.xjm.ydj(), style.xjm.ydk());

                // Width is xjs times the magnitude of xjv, so a negative factor still gives a
                // positive width. For example, xjs 2 and xjv -1.5 give 3.
                GraphicsPen pen = new GraphicsPen(color, style.xjs * Math.Abs(style.xjv));
                // A dash array is applied only when it has more than one entry.
                if (style.xjq.Length > 1)
                    pen.wgl(style.xjq);
                if (style.xjr != -1f)
                    pen.wgl(style.xjr);

                if (style.xjo != -1)
                {
                    // xjo picks the DashCap: 2 gives Round, 3 gives Triangle, and any other value
                    // gives Flat. The same number is then cast to LineCap for both wgi and wgl.
                    switch (style.xjo)
                    {
                        case 2:
                            pen.wgi(DashCap.Round);
                            break;
                        case 3:
                            pen.wgi(DashCap.Triangle);
                            break;
                        default:
                            pen.wgi(DashCap.Flat);
                            break;
                    }
                    pen.wgi((LineCap)style.xjo);
                    pen.wgl((LineCap)style.xjo);
                }

                if (style.xjp != -1)
                {
                    // xjp values other than 0, 1 or 2 leave the pen's default join in place.
                    switch (style.xjp)
                    {
                        case 0:
                            pen.wgi(LineJoin.Miter);
                            break;
                        case 1:
                            pen.wgi(LineJoin.Round);
                            break;
                        case 2:
                            pen.wgi(LineJoin.Bevel);
                            break;
                    }
                }

                path.hyi(pen);
            }
        }
        catch (Exception)
        {
        }
    }

    internal float[] ParseValueList(string text, GraphicsPath2 path, SizeF size)
    {
        string[] parts = text.Split(new string[] { PdfNamedAction.b("", 15), PdfNamedAction.b("", 15) }, StringSplitOptions.RemoveEmptyEntries);
        // A lone part equal to the sentinel string yields an empty array instead of a parse
        // attempt.
        if (parts.Length == 1 && parts[0] == PdfNamedAction.b("", 15))
            return new float[0];

        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // Each part is converted with an empty attribute and no node. It therefore gets no
            // viewport scaling and a font-size factor of 1.
            values[i] = (float)Convert.ToDecimal(ParseLength(parts[i], "", null));
        }
        return values;
    }

    internal float ParseLength(string value, string attribute, ContentNode node)
    {
        // Passing SizeF.Empty makes the viewport fall back to defaultWidth and defaultHeight.
        return ConvertLengthToPoints(value, attribute, node, SizeF.Empty);
    }

    internal float ConvertLengthToPoints(string value, string attribute, ContentNode node, SizeF size)
    {
        CultureInfo culture = new CultureInfo(PdfNamedAction.b("", 19));
        try
        {
            // Repeated strings return the cached value from entryMap without being parsed again.
            if (entryMap.ContainsKey(value))
                return (float)entryMap[value];

            string unit = "";
            string number = value;
            // If the last two characters, with dots trimmed, don't parse as a number, they become
            // the unit. For example, "12ab" splits into "12" and "ab", while "1.5" keeps no unit
            // because ".5" trims to "5" and parses.
            if (value.Length >= 3)
            {
                string tail = value.Substring(value.Length - 2, 2);
                float parsed;
                if (!float.TryParse(tail.Trim(new char[] { '.' }), out parsed))
                {
                    unit = value.Substring(value.Length - 2, 2);
                    number = value.Substring(0, value.Length - 2);
                }
            }
            // A particular one-character suffix overrides the two-character split, so only that
            // one character is treated as the unit.
            if (value.EndsWith(PdfNamedAction.b("", 19)))
            {
                unit = value.Substring(value.Length - 1, 1);
                number = value.Substring(0, value.Length - 1);
            }

            float result = 0f;
            if (unit == "")
            {
                // A bare number is scaled by 0.75. For example, "8" gives 6.
                result = (float)Convert.ToDecimal(number, culture) * 0.75f;
                entryMap.Add(value, result);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                result = (float)Convert.ToDecimal(number, culture);
                entryMap.Add(value, result);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                float fontSize = 1f;
                // This unit multiplies by the node's own font-size property when it has one,
                // parsed recursively. The check on the attribute name stops the font size from
                // being computed from itself.
                if (attribute != PdfNamedAction.b("", 19) && node != null && node.Properties.Contains(PdfNamedAction.b("", 19)))
                    fontSize = ParseLength(node.Properties[PdfNamedAction.b("", 19)].ToString(), PdfNamedAction.b("", 19), node);
                result = (float)Convert.ToDecimal(number, culture) * fontSize;
                entryMap.Add(value, result);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                result = (float)Convert.ToDecimal(number, culture) / 4.30554f;
                entryMap.Add(value, result);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                // This branch alone leaves its result out of entryMap.
                result = (float)Convert.ToDecimal(number, culture);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                result = (float)Convert.ToDecimal(number, culture) * 0.75f;
                entryMap.Add(value, result);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                result = (float)Convert.ToDecimal(number, culture) * 72f;
                entryMap.Add(value, result);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                result = (float)Convert.ToDecimal(number, culture) * 28.346f;
                entryMap.Add(value, result);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                result = (float)Convert.ToDecimal(number, culture) * 2.8346f;
                entryMap.Add(value, result);
            }
            else if (unit == PdfNamedAction.b("", 19))
            {
                result = (float)Convert.ToDecimal(number, culture) * 12f;
                entryMap.Add(value, result);
            }
            else
            {
                // An unrecognised unit converts the whole string. When letters remain, that throws
                // and the catch returns 0.
                result = (float)Convert.ToDecimal(value, culture);
                entryMap.Add(value, result);
            }

            SizeF viewport = size.IsEmpty ? new SizeF(defaultWidth, defaultHeight) : size;
            // For this suffix, the result is scaled by the viewport dimension tied to the
            // attribute's set. For example, with a 300 by 400 viewport, a diagonal-type value of
            // 10 becomes 10 × 500/√2/100 ≈ 35.36.
            if (value.EndsWith(PdfNamedAction.b("", 19)))
            {
                if (ignoredTags.Contains(attribute))
                    result *= viewport.Width / 100f;
                if (finishedEntries.Contains(attribute))
                    result *= viewport.Height / 100f;
                if (fontSizeTargets.Contains(attribute))
                    result *= (float)(Math.Sqrt((double)(viewport.Width * viewport.Width + viewport.Height * viewport.Height)) / Math.Sqrt(2d)) / 100f;
            }
            return result;
        }
        catch (Exception)
        {
            // Any parse or lookup failure yields 0 rather than propagating.
            return 0f;
        }
    }
}
