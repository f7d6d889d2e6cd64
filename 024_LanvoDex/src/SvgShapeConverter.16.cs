/*
 * Builds LineShape drawing objects from ConfigNode trees and converts length strings to numbers.
 * ResolveStyle follows a node's reference attribute into LookupTable and assembles a shape from
 * the referenced definition's children. ApplyStyle sends inline style declarations and then plain
 * attributes through ApplyShapeStyles, and turns the collected ShapeOptions into fill opacity and
 * a Pen2. ResolveLength and ParseFloatList are thin entry points into ConvertLength, which stores
 * most results in the shared ContextTable keyed by the raw string, so a repeated string is parsed
 * only once.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using LanvoDex.Actions;

internal partial class SvgShapeConverter
{
    /// <summary>
    /// 根据引用的定义节点生成图形组
    /// </summary>
    internal LineShape ResolveStyle(SizeF size, ConfigNode node)
    {
        LineShape shape = null;
        // Children whose names are in this list are the only ones rescaled to the measured bounds
        // when the definition asks for it.
        ArrayList scalableNames = new ArrayList(new string[] { PdfNamedAction.b("", 15), PdfNamedAction.b("", 15), PdfNamedAction.b("", 15), PdfNamedAction.b("", 15), PdfNamedAction.b("", 15) });

        if (node.Attributes.ContainsKey(PdfNamedAction.b("", 15)))
        {
            // The attribute may name several references, so empty pieces from repeated separators
            // are dropped.
            string[] references = node.Attributes[PdfNamedAction.b("", 15)].ToString().Split(new string[] { PdfNamedAction.b("", 15) }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string reference in references)
            {
                string id = UnescapeName(reference);
                // References that don't resolve to a LookupTable entry are skipped silently rather
                // than failing the whole lookup.
                if (!LookupTable.ContainsKey(id))
                {
                    continue;
                }

                ConfigNode definition = (ConfigNode)LookupTable[id];
                bool useBounds = false;
                // The definition opts into bound-relative coordinates only when this attribute has
                // exactly the expected value; any other value keeps useBounds false.
                if (definition.Attributes.ContainsKey(PdfNamedAction.b("", 15)) && definition.Attributes[PdfNamedAction.b("", 15)].ToString() == PdfNamedAction.b("", 15))
                {
                    useBounds = true;
                }

                RectangleF bounds = new RectangleF();
                if (useBounds)
                {
                    // Bounds are measured on the referencing node, not the definition, so the same
                    // definition scales differently for each user.
                    bounds = MeasureNode(node, size);
                }

                // A fresh shape is made for every resolved reference, so when several resolve,
                // only the last one's content reaches the caller.
                shape = new LineShape();
                foreach (DictionaryEntry entry in definition.Children)
                {
                    ConfigNode child = (ConfigNode)entry.Value;
                    if (useBounds && scalableNames.Contains(child.Name))
                    {
                        // Passed by ref because ScaleNumericAttributes may hand back a different
                        // node, which the name dispatch below then uses.
                        ScaleNumericAttributes(ref child, bounds);
                    }

                    string childName = child.Name;
                    if (childName == PdfNamedAction.b("", 15))
                    {
                        shape.Add3(ParseGeometry(child, true, size));
                    }
                    else if (childName == PdfNamedAction.b("", 15))
                    {
                        shape.Add3(BuildBoundedGeometry(child, size));
                    }
                    else if (childName == PdfNamedAction.b("", 15))
                    {
                        // This branch replaces the whole shape instead of appending, so children
                        // added earlier from this definition are discarded.
                        shape = BuildGeometry(child, size, true);
                    }
                    else if (childName == PdfNamedAction.b("", 15))
                    {
                        // Same as above: the content group replaces, rather than joins, what was
                        // built so far.
                        shape = BuildContentGroup(child, size, true);
                    }
                    else if (childName == PdfNamedAction.b("", 15))
                    {
                        shape.Add3(BuildBorderPath(child, size, true));
                    }
                }
            }
        }

        // An unresolved reference and a definition with no recognised children both end here and
        // yield null, never an empty shape.
        if (shape == null || shape.Count() == 0)
        {
            return null;
        }
        return shape;
    }

    /// <summary>
    /// 应用填充与描边样式
    /// </summary>
    internal void ApplyStyle(LineShape shape, ConfigNode node, SizeF size, LayoutElement2 layout)
    {
        try
        {
            ShapeOptions options = new ShapeOptions();

            if (node.Attributes.ContainsKey(PdfNamedAction.b("", 18)))
            {
                string style = node.Attributes[PdfNamedAction.b("", 18)].ToString();
                // The inline style attribute is split into declarations on any of several
                // separators; each is then split at ':' into key and value.
                string[] declarations = style.Split(new string[] { PdfNamedAction.b("", 18), PdfNamedAction.b("", 18), PdfNamedAction.b("", 18), PdfNamedAction.b("", 18) }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string declaration in declarations)
                {
                    string key = declaration.Split(new char[] { ':' })[0].Trim();
                    // A declaration with no ':' makes index 1 throw; the outer catch then silently
                    // skips all remaining styling, including the pen.
                    ApplyShapeStyles(key, declaration.Split(new char[] { ':' })[1].Trim(), shape, node, size, options, layout);
                }
            }

            // Plain attributes are processed after the inline style, so for a key both supply, the
            // attribute is applied last.
            foreach (DictionaryEntry attribute in node.Attributes)
            {
                ApplyShapeStyles(attribute.Key.ToString().Trim(), attribute.Value.ToString().Trim(), shape, node, size, options, layout);
            }

            // Zero fill opacity removes the fill entirely instead of making it transparent.
            if (options.FillOpacity == 0f)
            {
                shape.SetFill(null);
            }
            else
            {
                object fill = shape.GetFill();
                if (fill is ChildInfo)
                {
                    ChildInfo solidFill = (ChildInfo)fill;
                    // Only a ChildInfo fill has its alpha scaled; for example alpha 255 with
                    // FillOpacity 0.5 becomes (int)127.5 = 127, and other fill types are left as
                    // they are.
                    solidFill.SetColor(new ArgbColor((int)(solidFill.GetColor().GetAlpha() * options.FillOpacity), solidFill.GetColor().GetRed(), solidFill.GetColor().GetGreen(), solidFill.GetColor().GetBlue()));
                }
            }

            if (!options.HasStroke)
            {
                // Without a stroke the shape keeps whatever pen it already had.
                return;
            }

            ArgbColor color = options.StrokeColor;
            if (options.OffsetY != 0f)
            {
                // A nonzero OffsetY scales the stroke alpha the same way fill opacity does; zero
                // leaves the colour unchanged rather than hiding the stroke.
                color = new ArgbColor((int)(options.StrokeColor.GetAlpha() * options.OffsetY), options.StrokeColor.GetRed(), options.StrokeColor.GetGreen(), options.StrokeColor.GetBlue());
            }

            // Width is OffsetX times the absolute ScaleY, so a negative ScaleY does not give a
            // negative width.
            Pen2 pen = new Pen2(color, options.OffsetX * Math.Abs(options.ScaleY));
            if (options.DashArray.Length > 1)
            {
                pen.SetDashPattern(options.DashArray);
            }
            // -1 marks an unset miter limit, so the pen's default is kept.
            if (options.MiterLimit != -1f)
            {
                pen.SetMiterLimit(options.MiterLimit);
            }

            if (options.StartIndex != -1)
            {
                // The same index picks the dash cap and is cast straight to LineCap, so 0 to 3 map
                // to Flat, Square, Round and Triangle.
                switch (options.StartIndex)
                {
                    case 2:
                        pen.SetDashCap(DashCap.Round);
                        break;
                    case 3:
                        pen.SetDashCap(DashCap.Triangle);
                        break;
                    default:
                        pen.SetDashCap(DashCap.Flat);
                        break;
                }
                pen.SetStartCap((LineCap)options.StartIndex);
                pen.SetEndCap((LineCap)options.StartIndex);
            }

            if (options.EndIndex != -1)
            {
                // Only 0, 1 and 2 set a join; any other value leaves the pen's default join.
                switch (options.EndIndex)
                {
                    case 0:
                        pen.SetLineJoin(LineJoin.Miter);
                        break;
                    case 1:
                        pen.SetLineJoin(LineJoin.Round);
                        break;
                    case 2:
                        pen.SetLineJoin(LineJoin.Bevel);
                        break;
                }
            }

            shape.SetPen(pen);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// 解析数值列表
    /// </summary>
    internal float[] ParseFloatList(string text, LineShape shape, SizeF size)
    {
        string[] parts = text.Split(new string[] { PdfNamedAction.b("", 19), PdfNamedAction.b("", 19) }, StringSplitOptions.RemoveEmptyEntries);
        // A single part equal to this marker string means no list at all and gives an empty array.
        if (parts.Length == 1 && parts[0] == PdfNamedAction.b("", 19))
        {
            return new float[0];
        }

        float[] values = new float[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // Each entry goes through ResolveLength with an empty attribute name and no node, so
            // the relative-unit factor always stays 1.
            values[i] = (float)Convert.ToDecimal(ResolveLength(parts[i], "", null));
        }
        return values;
    }

    /// <summary>
    /// 解析长度值
    /// </summary>
    internal float ResolveLength(string value, string attributeName, ConfigNode node)
    {
        // Passing SizeF.Empty makes ConvertLength fall back to Scale and Margin as the reference
        // size.
        return ConvertLength(value, attributeName, node, SizeF.Empty);
    }

    /// <summary>
    /// 将带单位或百分比的长度值换算为点
    /// </summary>
    internal float ConvertLength(string value, string attributeName, ConfigNode node, SizeF viewport)
    {
        // Numbers are parsed with this fixed culture, so the decimal separator does not depend on
        // the machine's locale.
        CultureInfo culture = new CultureInfo(PdfNamedAction.b("", 2));
        float result;
        try
        {
            if (ContextTable.ContainsKey(value))
            {
                result = (float)ContextTable[value];
            }
            else
            {
                string unit = "";
                string number = value;

                // If the last two characters, with dots trimmed, don't parse as a number they are
                // taken as the unit: "12.5" keeps no unit because ".5" parses, while "10ab" gives
                // unit "ab" and number "10".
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

                // A value ending in this single-character suffix overrides any two-character unit
                // found above, and the same suffix selects the scaling step further down.
                if (value.EndsWith(PdfNamedAction.b("", 2)))
                {
                    unit = value.Substring(value.Length - 1, 1);
                    number = value.Substring(0, value.Length - 1);
                }

                float length = 0f;
                if (unit == "")
                {
                    // A bare number is scaled by 0.75, so "8" becomes 6.
                    length = (float)Convert.ToDecimal(number, culture) * 0.75f;
                    ContextTable.Add(value, length);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    length = (float)Convert.ToDecimal(number, culture);
                    ContextTable.Add(value, length);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    float factor = 1f;
                    // The factor comes from another attribute of the node, resolved recursively;
                    // skipping it when attributeName is that attribute stops the recursion. With
                    // number 2 and that attribute "12", the factor is 12 * 0.75 = 9 and the result
                    // is 18.
                    if (attributeName != PdfNamedAction.b("", 2) && node != null && node.Attributes.Contains(PdfNamedAction.b("", 2)))
                    {
                        factor = ResolveLength(node.Attributes[PdfNamedAction.b("", 2)].ToString(), PdfNamedAction.b("", 2), node);
                    }
                    length = (float)Convert.ToDecimal(number, culture) * factor;
                    ContextTable.Add(value, length);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    length = (float)Convert.ToDecimal(number, culture) / 4.30554f;
                    ContextTable.Add(value, length);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    // This branch alone is not stored in ContextTable, so it is recomputed on
                    // every call.
                    length = (float)Convert.ToDecimal(number, culture);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    length = (float)Convert.ToDecimal(number, culture) * 0.75f;
                    ContextTable.Add(value, length);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    length = (float)Convert.ToDecimal(number, culture) * 72f;
                    ContextTable.Add(value, length);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    length = (float)Convert.ToDecimal(number, culture) * 28.346f;
                    ContextTable.Add(value, length);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    length = (float)Convert.ToDecimal(number, culture) * 2.8346f;
                    ContextTable.Add(value, length);
                }
                else if (unit == PdfNamedAction.b("", 2))
                {
                    length = (float)Convert.ToDecimal(number, culture) * 12f;
                    ContextTable.Add(value, length);
                }
                else
                {
                    // An unrecognised unit reparses the whole string, so "10ab" throws and the
                    // catch returns 0.
                    length = (float)Convert.ToDecimal(value, culture);
                    ContextTable.Add(value, length);
                }

                SizeF reference = viewport.IsEmpty ? new SizeF(Scale, Margin) : viewport;
                if (value.EndsWith(PdfNamedAction.b("", 2)))
                {
                    if (ListItems.Contains(attributeName))
                    {
                        // For attributes in ListItems, a 200 by 100 reference turns 50 into 50 *
                        // 200 / 100 = 100.
                        length *= reference.Width / 100f;
                    }
                    if (ErrorList.Contains(attributeName))
                    {
                        length *= reference.Height / 100f;
                    }
                    if (WarningList.Contains(attributeName))
                    {
                        // Uses the diagonal divided by sqrt 2; for 200 by 100 that is 223.6 /
                        // 1.414 = 158.1, so the value is multiplied by 1.581.
                        length *= (float)(Math.Sqrt(reference.Width * reference.Width + reference.Height * reference.Height) / Math.Sqrt(2d)) / 100f;
                    }
                }

                result = length;
            }
        }
        catch (Exception)
        {
            // Any parse or lookup failure yields 0 rather than propagating.
            result = 0f;
        }
        return result;
    }
}
