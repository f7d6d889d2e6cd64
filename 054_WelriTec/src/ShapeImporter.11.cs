/*
 * Turns the attributes of the element under the reader's cursor into a PropertyMap and stores it
 * on a ShapeSource. ApplyShapeAttributes starts from the attributes of the shape's named style, if
 * one resolves, and walks the attributes one at a time. Border, margin and padding readers get
 * first claim on each attribute; the rest are looked up in a shared name table and dispatched by
 * index. Some values, such as stroke type, dash style, arrow widths, gradient and fill type, are
 * held in locals until the loop ends. ApplyInsets, ApplyArrowWidth and ApplyFill then turn them
 * into entries in a fixed order before the map is assigned.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Windows.Forms;

internal class ShapeImporter
{
    /// <summary>
    /// Maps attribute names to the switch indexes in ApplyShapeAttributes. It is built lazily on
    /// the first named attribute and then shared by every later call.
    /// </summary>
    private static Dictionary<string, int> attributeKeys;

    /// <summary>
    /// All members are static, so the private constructor only blocks instances.
    /// </summary>
    private ShapeImporter() { }

    /// <summary>
    /// Needs the reader's cursor to sit on the shape's element. Attribute order matters only where
    /// a later attribute writes the same key, since the map keeps the last value. Derived values
    /// are applied after the loop, so they do not depend on attribute order.
    /// </summary>
    internal static void ApplyShapeAttributes(DocumentReader reader, ShapeSource shape)
    {
        string strokeType = null;
        string dashStyleName = null;
        // Empty rather than null so ApplyArrowWidth can treat "absent" and "blank" alike with
        // HasText.
        string startArrowWidth = "";
        string endArrowWidth = "";
        string gradientName = null;
        string fillType = null;
        // Stays None unless case 6 sets it. It is still written to key 913 after the loop, so a
        // missing attribute can replace a value inherited from the style.
        WelriTec.ShapeVerticalAlignment verticalAlignment = WelriTec.ShapeVerticalAlignment.None;
        BookmarkCursor cursor = reader.GetCurrentCursor();
        PropertyMap props = new PropertyMap();

        // A shape with a style name inherits that style's attributes when the style resolves to a
        // ShapeSource with attributes. Otherwise the map starts empty.
        if (StringHelper.HasText(shape.GetStyleName()))
        {
            object style = reader.GetStyleRegistry().FindStyle(shape.GetStyleName(), WelriTec.BookmarkStart.b("", 15));
            ShapeSource parentShape = style as ShapeSource;
            if (parentShape != null && parentShape.GetAttributes() != null)
            {
                props = (PropertyMap)parentShape.GetAttributes().Clone();
            }
        }

        // Default for key 4097, set before the loop so case 3 can overwrite it when the element
        // carries that attribute.
        props.SetAttr(4097, WelriTec.Documents.TextWrappingStyle.Square);
        // These three are read up front because case 3 passes them to GetTextWrappingStyle, which
        // keeps its result independent of where they sit among the attributes.
        string runThrough = cursor.GetAttribute(WelriTec.BookmarkStart.b("", 15), "");
        string wrapContour = cursor.GetAttribute(WelriTec.BookmarkStart.b("", 15), "");
        string wrappedParagraphs = cursor.GetAttribute(WelriTec.BookmarkStart.b("", 15), WelriTec.BookmarkStart.b("", 15));

        while (cursor.MoveToNextAttribute())
        {
            // Each reader returns true when it consumed the attribute. The first match wins, so
            // borders, then margins, then padding get priority over the named switch cases.
            if (DocumentReader.ReadTextSpacing(cursor, shape.GetBorders()))
            {
                continue;
            }
            if (DocumentReader.ReadCharacterBorders(cursor, shape.GetMargins()))
            {
                continue;
            }
            if (DocumentReader.ReadCharacterBorders(cursor, shape.GetPadding()))
            {
                continue;
            }

            string name = cursor.GetName();
            if (name == null)
            {
                continue;
            }
            // The table is filled once. Index N here must match case N in the switch below, so
            // adding or reordering names means renumbering the cases too.
            if (attributeKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(37);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 0);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 1);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 2);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 3);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 4);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 5);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 6);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 7);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 8);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 9);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 10);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 11);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 12);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 13);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 14);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 15);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 16);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 17);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 18);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 19);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 20);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 21);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 22);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 23);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 24);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 25);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 26);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 27);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 28);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 29);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 30);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 31);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 32);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 33);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 34);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 35);
                keys.Add(WelriTec.BookmarkStart.b("", 15), 36);
                attributeKeys = keys;
            }
            int index;
            // Names not in the table are skipped without error.
            if (!attributeKeys.TryGetValue(name, out index))
            {
                continue;
            }

            switch (index)
            {
                case 0:
                case 1:
                    // Stores true only when the value equals one specific string. Any other value,
                    // including an empty one, stores false.
                    props.SetAttr(190, cursor.GetValue() == WelriTec.BookmarkStart.b("", 15));
                    break;
                case 2:
                    // Normalizes the clip string with several replacements, then splits it on
                    // single spaces. It expects at least four tokens, read in top, right, bottom,
                    // left order, and fewer tokens would throw on the array index.
                    string clip = cursor.GetValue().Replace(WelriTec.BookmarkStart.b("", 15), "").Replace(WelriTec.BookmarkStart.b("", 15), "").Replace(WelriTec.BookmarkStart.b("", 15), "").Replace(WelriTec.BookmarkStart.b("", 15), WelriTec.BookmarkStart.b("", 15)).Replace(WelriTec.BookmarkStart.b("", 15), WelriTec.BookmarkStart.b("", 15));
                    string[] parts = clip.Trim(new char[] { ' ' }).Split(new char[] { ' ' });
                    shape.SetClipTop(ValueConverter.ToPoints(parts[0]));
                    shape.SetClipRight(ValueConverter.ToPoints(parts[1]));
                    shape.SetClipBottom(ValueConverter.ToPoints(parts[2]));
                    shape.SetClipLeft(ValueConverter.ToPoints(parts[3]));
                    break;
                case 3:
                    // A single value drives both key 4097 and key 4098.
                    props.SetAttr(4097, AlignmentFormatter.GetTextWrappingStyle(cursor.GetValue(), runThrough, wrapContour, wrappedParagraphs));
                    props.SetAttr(4098, AlignmentFormatter.GetWrapSide(cursor.GetValue()));
                    break;
                case 4:
                    props.SetAttr(911, AlignmentFormatter.GetHorizontalPosition(cursor.GetValue()));
                    break;
                case 5:
                    props.SetAttr(912, AlignmentFormatter.GetHorizontalOrigin(cursor.GetValue()));
                    break;
                case 6:
                    verticalAlignment = AlignmentFormatter.GetVerticalAlignment(cursor.GetValue());
                    // Drops any inherited 913 entry. The final value is decided after the loop,
                    // once the vertical origin (914) is known.
                    props.Remove(913);
                    break;
                case 7:
                    props.SetAttr(914, AlignmentFormatter.GetVerticalOrigin(cursor.GetValue()));
                    break;
                case 8:
                    props.SetAttr(459, ValueConverter.ToEmus(cursor.GetValue()));
                    break;
                case 9:
                    props.SetAttr(448, ValueConverter.ParseColor(cursor.GetValue()));
                    break;
                case 10:
                    props.SetAttr(449, ValueConverter.ParseOpacity(cursor.GetValue()));
                    break;
                case 11:
                    props.SetAttr(513, ValueConverter.ParseColor(cursor.GetValue()));
                    break;
                case 12:
                    // Only two specific values change 574. Any other value leaves the inherited or
                    // unset entry as it was.
                    if (cursor.GetValue() == WelriTec.BookmarkStart.b("", 15))
                    {
                        props.SetAttr(574, true);
                    }
                    else if (cursor.GetValue() == WelriTec.BookmarkStart.b("", 15))
                    {
                        props.SetAttr(574, false);
                    }
                    break;
                case 13:
                    props.SetAttr(516, ValueConverter.ParseOpacity(cursor.GetValue()));
                    break;
                case 14:
                    props.SetAttr(517, ValueConverter.ToEmus(cursor.GetValue()));
                    break;
                case 15:
                    props.SetAttr(518, ValueConverter.ToEmus(cursor.GetValue()));
                    break;
                case 16:
                    props.SetAttr(954, cursor.GetValue() == WelriTec.BookmarkStart.b("", 15));
                    break;
                case 17:
                    // Kept for use after the loop. It feeds GetLineDashing and the hasStroke flag
                    // passed to ApplyInsets, as well as setting 508 for two specific values.
                    strokeType = cursor.GetValue();
                    if (strokeType != null)
                    {
                        if (strokeType == WelriTec.BookmarkStart.b("", 15))
                        {
                            props.SetAttr(508, false);
                        }
                        else if (strokeType == WelriTec.BookmarkStart.b("", 15))
                        {
                            props.SetAttr(508, true);
                        }
                    }
                    break;
                case 18:
                    // Only the name is stored here. It is resolved to a ListLevelInfo through the
                    // style registry after the loop.
                    dashStyleName = ValueConverter.DecodeStyleName(cursor.GetValue());
                    break;
                case 19:
                    // The last argument selects the start end (true) or the end end (false) of the
                    // line.
                    AlignmentFormatter.ApplyArrowHead(reader, cursor.GetValue(), props, true);
                    break;
                case 20:
                    AlignmentFormatter.ApplyArrowHead(reader, cursor.GetValue(), props, false);
                    break;
                case 21:
                    // Only fills 385 when nothing set it yet, whether from the style or from case
                    // 22 earlier in the attribute order. Case 22 always overwrites.
                    if (props.GetAttr(385) == null)
                    {
                        props.SetAttr(385, ValueConverter.ParseColor(cursor.GetValue()));
                    }
                    break;
                case 22:
                    props.SetAttr(385, ValueConverter.ParseColor(cursor.GetValue()));
                    break;
                case 23:
                    props.SetAttr(647, ValueConverter.ParseColor(cursor.GetValue()));
                    break;
                case 24:
                    // Resolved to a GradientStyle after the loop and handed to ApplyFill together
                    // with fillType.
                    gradientName = cursor.GetValue();
                    break;
                case 25:
                    fillType = cursor.GetValue();
                    break;
                case 26:
                    // Cases 26 and 27 both write 386 with different parsers, so whichever
                    // attribute comes later wins. ApplyFill may overwrite 386 again from the
                    // gradient.
                    props.SetAttr(386, ValueConverter.ParseTransparency(cursor.GetValue()));
                    break;
                case 27:
                    props.SetAttr(386, ValueConverter.ParseOpacity(cursor.GetValue()));
                    break;
                case 28:
                    props.SetAttr(265, ValueConverter.ParseBrightness(cursor.GetValue()));
                    break;
                case 29:
                    props.SetAttr(264, ValueConverter.ParseContrast(cursor.GetValue()));
                    break;
                case 30:
                    // The two accepted values set different keys (317 or 318). Neither clears the
                    // other, so an inherited flag on the other key survives.
                    if (cursor.GetValue() == WelriTec.BookmarkStart.b("", 15))
                    {
                        props.SetAttr(317, true);
                    }
                    else if (cursor.GetValue() == WelriTec.BookmarkStart.b("", 15))
                    {
                        props.SetAttr(318, true);
                    }
                    break;
                case 31:
                    startArrowWidth = cursor.GetValue();
                    break;
                case 32:
                    endArrowWidth = cursor.GetValue();
                    break;
                case 33:
                    // One specific value selects None, and every other value, including empty,
                    // selects Square.
                    if (cursor.GetValue() == WelriTec.BookmarkStart.b("", 15))
                    {
                        props.SetAttr(133, WelriTec.TextBoxWrapMode.None);
                    }
                    else
                    {
                        props.SetAttr(133, WelriTec.TextBoxWrapMode.Square);
                    }
                    break;
            }
        }

        object verticalOrigin = props.GetAttr(914);
        // Example: with 914 set to Line, key 913 keeps whatever it had after case 6 removed it.
        // With 914 unset or any other origin, 913 becomes verticalAlignment, which is None when
        // case 6 never ran.
        if (verticalOrigin == null || (WelriTec.RelativeVerticalPosition)verticalOrigin != WelriTec.RelativeVerticalPosition.Line)
        {
            props.SetAttr(913, verticalAlignment);
        }

        // A null or unknown dash style name yields null here, and GetLineDashing then works from
        // strokeType alone.
        ListLevelInfo dashStyle = reader.GetStyleRegistry().FindStyle(dashStyleName, null, false, false) as ListLevelInfo;
        WelriTec.LineDashing dashing = AlignmentFormatter.GetLineDashing(strokeType, dashStyle);
        // Solid is not written, so an inherited non-solid 462 entry is left in place when the
        // result is Solid.
        if (dashing != WelriTec.LineDashing.Solid)
        {
            props.SetAttr(462, dashing);
        }
        if (dashStyle != null)
        {
            // One specific dot style gives a Round cap, any other non-empty dot style gives Flat,
            // and an empty dot style leaves 471 untouched.
            if (dashStyle.GetDotStyle() == WelriTec.BookmarkStart.b("", 15))
            {
                props.SetAttr(471, WelriTec.Core.DataStreamParser.Escher.LineCap.Round);
            }
            else if (StringHelper.HasText(dashStyle.GetDotStyle()))
            {
                props.SetAttr(471, WelriTec.Core.DataStreamParser.Escher.LineCap.Flat);
            }
        }

        // hasStroke is true whenever strokeType differs from one specific string. That includes
        // null, so a shape with no stroke-type attribute counts as stroked.
        ApplyInsets(props, shape, strokeType != WelriTec.BookmarkStart.b("", 15));
        ApplyArrowWidth(startArrowWidth, props, true);
        ApplyArrowWidth(endArrowWidth, props, false);
        // Gradient lookup happens even when fillType is null. ApplyFill then returns before using
        // it.
        GradientStyle gradient = reader.GetStyleRegistry().FindStyle(gradientName, null, false, false) as GradientStyle;
        ApplyFill(props, fillType, gradient);

        if (props.Count > 0)
        {
            shape.SetAttributes(props);
        }
    }

    /// <summary>
    /// A null fillType changes nothing. One specific value turns key 443 off and stops there. Any
    /// other value turns 443 on and stores the fill type computed from the value and gradient.
    /// </summary>
    private static void ApplyFill(PropertyMap props, string fillType, GradientStyle gradient)
    {
        if (fillType == null)
        {
            return;
        }
        if (fillType == WelriTec.BookmarkStart.b("", 13))
        {
            props.SetAttr(443, false);
            return;
        }

        props.SetAttr(443, true);
        props.SetAttr(384, AlignmentFormatter.GetFillType(fillType, gradient));
        // Gradient details are copied only past this check and only when a GradientStyle resolved.
        // Each is written only when its text is non-empty, so blank gradient fields leave earlier
        // entries, such as 385 from the shape's own colour, intact.
        if (fillType != WelriTec.BookmarkStart.b("", 13) || gradient == null)
        {
            return;
        }

        if (StringHelper.HasText(gradient.GetStartColor()))
        {
            props.SetAttr(385, ValueConverter.ParseColor(gradient.GetStartColor()));
        }
        if (StringHelper.HasText(gradient.GetEndColor()))
        {
            props.SetAttr(387, ValueConverter.ParseColor(gradient.GetEndColor()));
        }
        if (StringHelper.HasText(gradient.GetStartIntensity()))
        {
            props.SetAttr(386, ValueConverter.ParseOpacity(gradient.GetStartIntensity()));
        }
        if (StringHelper.HasText(gradient.GetEndIntensity()))
        {
            props.SetAttr(388, ValueConverter.ParseOpacity(gradient.GetEndIntensity()));
        }
        if (StringHelper.HasText(gradient.GetCenterX()))
        {
            props.SetAttr(397, ValueConverter.ParsePercentage(gradient.GetCenterX()));
        }
        if (StringHelper.HasText(gradient.GetCenterY()))
        {
            props.SetAttr(398, ValueConverter.ParsePercentage(gradient.GetCenterY()));
        }
        if (StringHelper.HasText(gradient.GetAngle()))
        {
            // The parsed angle is divided by ten before storing. Example: a parse result of 900 is
            // stored as 90.
            props.SetAttr(395, ValueConverter.ParseAngle(gradient.GetAngle()) / 10);
        }
        if (gradient.GetStyle() == WelriTec.BookmarkStart.b("", 13))
        {
            props.SetAttr(396, -1);
        }
        if (gradient.GetStyle() == WelriTec.BookmarkStart.b("", 13))
        {
            props.SetAttr(396, 100);
        }
    }

    /// <summary>
    /// A blank value does nothing. Otherwise the parsed width picks the width enum, and some values
    /// also force an open arrow head. Start and end use separate keys (466/464 versus 468/465).
    /// </summary>
    private static void ApplyArrowWidth(string value, PropertyMap props, bool isStart)
    {
        if (!StringHelper.HasText(value))
        {
            return;
        }

        int width = ValueConverter.ParseArrowWidth(value);
        int widthKey = isStart ? 466 : 468;
        int arrowKey = isStart ? 464 : 465;
        // Example: a value parsing to 315 on the start end sets 464 to Open and 466 to Medium.
        // 140, 210 and 350 set only the width, and any unlisted number leaves both keys unchanged.
        switch (width)
        {
            case 140:
                props.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Narrow);
                break;
            case 210:
                props.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Medium);
                break;
            case 245:
                props.SetAttr(arrowKey, WelriTec.Fields.Shape.ArrowType.Open);
                props.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Narrow);
                break;
            case 315:
                props.SetAttr(arrowKey, WelriTec.Fields.Shape.ArrowType.Open);
                props.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Medium);
                break;
            case 350:
                props.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Wide);
                break;
            case 420:
                props.SetAttr(arrowKey, WelriTec.Fields.Shape.ArrowType.Open);
                props.SetAttr(widthKey, WelriTec.StrokeArrowWidth.Wide);
                break;
        }
    }

    /// <summary>
    /// Each side is processed independently. An inset is written for a side when that side has a
    /// border whose style is non-zero, when hasStroke is true, or when that side's padding is
    /// non-zero.
    /// </summary>
    private static void ApplyInsets(PropertyMap props, FormatBase format, bool hasStroke)
    {
        CoordinateValue borders = format.GetBorders();
        SizeValue padding = format.GetPadding();
        format.GetMargins();

        // Example: no top border, hasStroke false and top padding 0 leaves the top inset
        // untouched. Top padding of 5 with no border writes GetInset(null, 5, 0) instead, so
        // GetInset must accept a null border.
        if ((borders.GetTop() != null && (int)borders.GetTop().GetStyle() != 0) || hasStroke || padding.GetTop() != 0d)
        {
            InsetHelper.SetValue(props.GetInsets().Top, BorderSource.GetInset(borders.GetTop(), padding.GetTop(), 0));
        }
        if ((borders.GetBottom() != null && (int)borders.GetBottom().GetStyle() != 0) || hasStroke || padding.GetBottom() != 0d)
        {
            InsetHelper.SetValue(props.GetInsets().Bottom, BorderSource.GetInset(borders.GetBottom(), padding.GetBottom(), 0));
        }
        if ((borders.GetLeft() != null && (int)borders.GetLeft().GetStyle() != 0) || hasStroke || padding.GetLeft() != 0d)
        {
            InsetHelper.SetValue(props.GetInsets().Left, BorderSource.GetInset(borders.GetLeft(), padding.GetLeft(), 0));
        }
        if ((borders.GetRight() != null && (int)borders.GetRight().GetStyle() != 0) || hasStroke || padding.GetRight() != 0d)
        {
            InsetHelper.SetValue(props.GetInsets().Right, BorderSource.GetInset(borders.GetRight(), padding.GetRight(), 0));
        }
    }
}
