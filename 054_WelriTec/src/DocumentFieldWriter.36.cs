/*
 * Emits shape-outline, text-wrapping and border markup through the shared writer and namespaceMap
 * fields of DocumentFieldWriter. WriteShapeProperties opens one element, adds an attribute for
 * each property key found in the shape's ShapePr, and then closes the element. The Get...Value and
 * Get...Code helpers turn enum members into the strings that are written as attribute values.
 * ApplyTextWrapping and WriteBorders follow the same pattern: each writes an element only when the
 * input asks for one. Every element-writing method pairs StartElementInNamespace with EndElement,
 * so the writer's nesting is back where it started when each call returns.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Writes document content as XML markup.
/// </summary>
internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Procedure write a shape object attributes
    /// </summary>
    /// <param name="shape">The shape object</param>
    private void WriteShapeProperties(ShapeObject shape)
    {
        // Holds the boxed value read for each property key in turn, and is cast to the type
        // expected for that key just before it is written.
        object objValue;
        // The same key is passed to every string lookup in this method; the other methods each use
        // their own fixed key.
        int key = 9;

        // The element is opened before any attribute is added, so every WriteQualifiedAttribute
        // below lands on it; namespaceMap must hold an entry for the looked-up name.
        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);

        // Each property is written only when ShapePr contains its key, so a missing property adds
        // no attribute at all rather than a default value.
        if (shape.ShapePr.HasKey(470))
        {
            // The cast unboxes the stored value; if the value under key 470 is not a Source, the
            // cast throws InvalidCastException and the element is left open.
            objValue = shape.__nd4735e3a265e16eee03f5971(470);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ToXmlValue((Source)objValue));
        }
        if (shape.ShapePr.HasKey(462))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(462);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), GetLineDashingValue((LineDashing)objValue));
        }
        if (shape.ShapePr.HasKey(461))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(461);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), GetShapeLineStyleValue((ShapeLineStyle)objValue));
        }
        if (shape.ShapePr.HasKey(471))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(471);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), GetEnumCodeValue((EffectType)objValue));
        }
        if (shape.ShapePr.HasKey(464))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(464);
            // Keys 464 and 465 are both cast to Level10 and formatted by the same ToXmlValue
            // overload, but each is written under its own attribute call.
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ToXmlValue((Level10)objValue));
        }
        if (shape.ShapePr.HasKey(466))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(466);
            // Keys 466 and 468 share the LineCapStyle conversion, and keys 467 and 469 share the
            // LineEndMode conversion.
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ToXmlValue((LineCapStyle)objValue));
        }
        if (shape.ShapePr.HasKey(467))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(467);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ToXmlValue((LineEndMode)objValue));
        }
        if (shape.ShapePr.HasKey(465))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(465);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ToXmlValue((Level10)objValue));
        }
        if (shape.ShapePr.HasKey(468))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(468);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ToXmlValue((LineCapStyle)objValue));
        }
        if (shape.ShapePr.HasKey(469))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(469);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ToXmlValue((LineEndMode)objValue));
        }
        if (shape.ShapePr.HasKey(449))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(449);
            // No cast is made here: the stored value is written with its own ToString, followed by
            // a fixed suffix, so any stored type produces some text.
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), objValue.ToString() + WelriTec.BookmarkStart.b("", key));
        }
        if (shape.ShapePr.HasKey(450))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(450);
            // The value must be a System.Drawing.Color; its ColorToHex form is written after a
            // fixed prefix.
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key) + ColorToHex((Color)objValue));
        }
        if (shape.ShapePr.HasKey(452))
        {
            objValue = shape.__nd4735e3a265e16eee03f5971(452);
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ToXmlValue((Group2)objValue));
        }

        // Closes the element opened at the top, even when ShapePr held none of the keys above,
        // which leaves an element with no attributes.
        writer.EndElement();
    }
    /// <summary>
    /// Returns the value written for a text box line style
    /// </summary>
    /// <param name="lineStyle">The text box line style</param>
    private string GetTextBoxLineStyleValue(TextBoxLineStyle lineStyle)
    {
        int key = 7;
        string strLineStyle = "";
        // Double, ThickThin, ThinThick and Triple each have a branch, and every other member falls
        // to the default, so the initial empty string is always replaced.
        switch (lineStyle)
        {
            case TextBoxLineStyle.Double:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case TextBoxLineStyle.ThickThin:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case TextBoxLineStyle.ThinThick:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case TextBoxLineStyle.Triple:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
        }

        return strLineStyle;
    }
    /// <summary>
    /// Returns the code written for a text box line style
    /// </summary>
    /// <param name="lineStyle">The text box line style</param>
    private string GetTextBoxLineCode(TextBoxLineStyle lineStyle)
    {
        int key = 16;
        string strLineStyle = "";
        // Handles the same four TextBoxLineStyle members as GetTextBoxLineStyleValue, but looks up
        // its strings with key 16 instead of 7.
        switch (lineStyle)
        {
            case TextBoxLineStyle.Double:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case TextBoxLineStyle.ThickThin:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case TextBoxLineStyle.ThinThick:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case TextBoxLineStyle.Triple:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
        }

        return strLineStyle;
    }
    /// <summary>
    /// Returns the value written for a shape line style
    /// </summary>
    /// <param name="lineStyle">The shape line style</param>
    private string GetShapeLineStyleValue(ShapeLineStyle lineStyle)
    {
        int key = 4;
        string strLineStyle = "";
        // Double, ThickThin, ThinThick and Triple get their own branches, and any other
        // ShapeLineStyle uses the default; WriteShapeProperties calls this for key 461.
        switch (lineStyle)
        {
            case ShapeLineStyle.Double:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case ShapeLineStyle.ThickThin:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case ShapeLineStyle.ThinThick:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case ShapeLineStyle.Triple:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
        }

        return strLineStyle;
    }
    /// <summary>
    /// Returns the value written for an effect type
    /// </summary>
    /// <param name="lineStyle">The effect type</param>
    private string GetEnumCodeValue(EffectType lineStyle)
    {
        int key = 13;
        string strLineStyle = "";
        // Only Center and Outset have branches; every other EffectType member takes the default.
        // WriteShapeProperties calls this for key 471.
        switch (lineStyle)
        {
            case EffectType.Center:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case EffectType.Outset:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
        }

        return strLineStyle;
    }
    /// <summary>
    /// Returns the value written for a line dashing
    /// </summary>
    /// <param name="lineStyle">The line dashing</param>
    private string GetLineDashingValue(LineDashing lineStyle)
    {
        int key = 6;
        string strLineStyle = "";
        // Several members share a branch: Dash with DashGEL, Dot with DotGEL, DashDot with
        // LongDashDotGEL, and DashDotDot with LongDashDotDotGEL. For example, LongDashDotGEL
        // yields the same string as DashDot. LongDashGEL and DashDotGEL each have their own
        // branch, and every other member takes the default.
        switch (lineStyle)
        {
            case LineDashing.Dash:
            case LineDashing.DashGEL:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case LineDashing.Dot:
            case LineDashing.DotGEL:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case LineDashing.DashDot:
            case LineDashing.LongDashDotGEL:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case LineDashing.DashDotDot:
            case LineDashing.LongDashDotDotGEL:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case LineDashing.LongDashGEL:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case LineDashing.DashDotGEL:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                strLineStyle = WelriTec.BookmarkStart.b("", key);
                break;
        }

        return strLineStyle;
    }
    /// <summary>
    /// Procedure write the wraptext attribute
    /// </summary>
    /// <param name="textWrappingStyle">TextWrappingStyle structure object that is written to the xml format file</param>
    /// <param name="textWrappingType">TextWrappingType structure object that is written to the xml format file</param>
    private void ApplyTextWrapping(WelriTec.Documents.TextWrappingStyle textWrappingStyle, TextWrappingType textWrappingType)
    {
        int key = 13;
        // InFrontOfText and Behind return before any element is opened, so these two styles write
        // nothing. Because nothing was started, no EndElement is needed on this path.
        if (textWrappingStyle == WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            return;
        if (textWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
            return;

        writer.StartElementInNamespace(WelriTec.BookmarkStart.b("", key), namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        // The style attribute is always written once the element is open;
        // GetTextWrappingStyleValue never receives InFrontOfText or Behind because of the checks
        // above.
        writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), GetTextWrappingStyleValue(textWrappingStyle));
        // When the type is Both, the type attribute is left out. For example, Square with Left
        // writes two attributes, while Square with Both writes only the style attribute.
        if (textWrappingType != TextWrappingType.Both)
        {
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), GetTextWrappingTypeValue(textWrappingType));
        }
        writer.EndElement();
    }
    /// <summary>
    /// Returns the value written for a text wrapping type
    /// </summary>
    /// <param name="wrappingType">The text wrapping type</param>
    private string GetTextWrappingTypeValue(TextWrappingType wrappingType)
    {
        int key = 1;
        string strWrappingType = "";
        // Left, Right and Largest have branches. Both would go to the default, but
        // ApplyTextWrapping never passes Both, so from there the default is reached only by other
        // members.
        switch (wrappingType)
        {
            case TextWrappingType.Left:
                strWrappingType = WelriTec.BookmarkStart.b("", key);
                break;
            case TextWrappingType.Right:
                strWrappingType = WelriTec.BookmarkStart.b("", key);
                break;
            case TextWrappingType.Largest:
                strWrappingType = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                strWrappingType = WelriTec.BookmarkStart.b("", key);
                break;
        }

        return strWrappingType;
    }
    /// <summary>
    /// Returns the code written for a text wrapping type
    /// </summary>
    /// <param name="wrappingType">The text wrapping type</param>
    private string GetTextWrappingTypeCode(TextWrappingType wrappingType)
    {
        int key = 18;
        string strWrappingType = "";
        // Uses the same cases as GetTextWrappingTypeValue but looks up its strings with key 18.
        switch (wrappingType)
        {
            case TextWrappingType.Left:
                strWrappingType = WelriTec.BookmarkStart.b("", key);
                break;
            case TextWrappingType.Right:
                strWrappingType = WelriTec.BookmarkStart.b("", key);
                break;
            case TextWrappingType.Largest:
                strWrappingType = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                strWrappingType = WelriTec.BookmarkStart.b("", key);
                break;
        }

        return strWrappingType;
    }
    /// <summary>
    /// Returns the value written for a text wrapping style
    /// </summary>
    /// <param name="wrappingStyle">The text wrapping style</param>
    private string GetTextWrappingStyleValue(WelriTec.Documents.TextWrappingStyle wrappingStyle)
    {
        int key = 10;
        string strWrappingStyle = "";
        // TopAndBottom, Square, Tight and Through have branches, and any other style uses the
        // default.
        switch (wrappingStyle)
        {
            case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
                strWrappingStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.TextWrappingStyle.Square:
                strWrappingStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.TextWrappingStyle.Tight:
                strWrappingStyle = WelriTec.BookmarkStart.b("", key);
                break;
            case WelriTec.Documents.TextWrappingStyle.Through:
                strWrappingStyle = WelriTec.BookmarkStart.b("", key);
                break;
            default:
                strWrappingStyle = WelriTec.BookmarkStart.b("", key);
                break;
        }

        return strWrappingStyle;
    }
    /// <summary>
    /// Procedure write a border attributes
    /// </summary>
    /// <param name="borders">The one of table collection borders</param>
    private void WriteBorders(Borders borders)
    {
        int key = 17;

        // Sides are written in a fixed order: top, bottom, right, left. A side whose BorderType is
        // None is skipped entirely, so a Borders object with all four sides None writes nothing.
        if (borders.Top.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            // The element name for each side comes from the lookup here and is passed to
            // WriteBorder, which opens the element under that name.
            WriteBorder(borders.Top, WelriTec.BookmarkStart.b("", key));
        }

        if (borders.Bottom.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            WriteBorder(borders.Bottom, WelriTec.BookmarkStart.b("", key));
        }

        if (borders.Right.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            WriteBorder(borders.Right, WelriTec.BookmarkStart.b("", key));
        }

        if (borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
        {
            WriteBorder(borders.Left, WelriTec.BookmarkStart.b("", key));
        }
    }
    /// <summary>
    /// Procedure write a border structure attributes
    /// </summary>
    /// <param name="border">Border structure object that is written to the xml format file</param>
    /// <param name="name">The border of keyname</param>
    private void WriteBorder(Border border, string name)
    {
        int key = 0;

        // The element takes the caller's name, but its namespace comes from a namespaceMap lookup
        // made inside this method.
        writer.StartElementInNamespace(name, namespaceMap[WelriTec.BookmarkStart.b("", key)]);
        // The border style is converted by ConvertBorderStyle with the second argument false; the
        // same lookup key supplies every attribute name in this method.
        writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), ConvertBorderStyle(border.BorderType, false));
        // The line width is written with its own ToString and is not converted or scaled here.
        writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), border.LineWidth.ToString());
        // The shadow attribute is added only when Shadow is true, so the value written is always
        // bool.ToString's "True"; a border without a shadow has no shadow attribute.
        if (border.Shadow)
        {
            writer.WriteQualifiedAttribute(WelriTec.BookmarkStart.b("", key), border.Shadow.ToString());
        }

        // Closes the border element, so each WriteBorder call leaves the writer at the same depth
        // it started at.
        writer.EndElement();
    }
}
