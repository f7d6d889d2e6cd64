/*
 * Turns a shape's line settings, its text-wrapping settings and its borders into string values and
 * passes them to writer under fixed names. Each Convert method maps an enum value to a fixed
 * string, and any value it does not list falls back to a default. WriteShapeProperties,
 * ApplyTextWrapping and WriteBorder share one call order on writer: first a name with its
 * namespaceMap entry, then name and value pairs, then writer.ᜁ(). Any path that makes the first
 * call also reaches ᜁ, so an early exit must come before the first call.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Each property is read only when its numeric key is in ShapePr, so a shape with no line
    /// settings gives only the first call and ᜁ. Unboxing needs the stored object to be the target
    /// enum or its exact underlying type; any other type throws InvalidCastException. The checks
    /// run in a fixed order, and that order sets the order of the values passed to writer.
    /// </summary>
    private void WriteShapeProperties(ShapeObject A_0)
    {
        // One local is reused for every key, and each branch reads it only after assigning it.
        object shapeAttribute;
        writer.ᜃ("w:Fill", namespaceMap["w:Fill"]);
        if (A_0.ShapePr.HasKey(470))
        {
            shapeAttribute = A_0.GetShapeAttribute(470);
            writer.ᜂ("JoinStyle", ConvertLineJoin((WelriTec.Core.DataStreamParser.Escher.LineJoin)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(462))
        {
            shapeAttribute = A_0.GetShapeAttribute(462);
            writer.ᜂ("DashStyle", ConvertLineDashing((LineDashing)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(461))
        {
            shapeAttribute = A_0.GetShapeAttribute(461);
            writer.ᜂ("On", ConvertShapeLineStyle((ShapeLineStyle)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(471))
        {
            shapeAttribute = A_0.GetShapeAttribute(471);
            writer.ᜂ("EndCap", ConvertStrokeEndCap((StrokeEndCap)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(464))
        {
            shapeAttribute = A_0.GetShapeAttribute(464);
            writer.ᜂ("StartArrow", ConvertLineEnd((WelriTec.Core.DataStreamParser.Escher.LineEnd)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(466))
        {
            shapeAttribute = A_0.GetShapeAttribute(466);
            writer.ᜂ("EndArrowWidth", ConvertLineEndWidth((WelriTec.Core.DataStreamParser.Escher.LineEndWidth)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(467))
        {
            shapeAttribute = A_0.GetShapeAttribute(467);
            writer.ᜂ("StartArrowLength", ConvertLineEndLength((WelriTec.Core.DataStreamParser.Escher.LineEndLength)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(465))
        {
            shapeAttribute = A_0.GetShapeAttribute(465);
            writer.ᜂ("EndArrow", ConvertLineEnd((WelriTec.Core.DataStreamParser.Escher.LineEnd)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(468))
        {
            shapeAttribute = A_0.GetShapeAttribute(468);
            writer.ᜂ("StartArrowWidth", ConvertLineEndWidth((WelriTec.Core.DataStreamParser.Escher.LineEndWidth)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(469))
        {
            shapeAttribute = A_0.GetShapeAttribute(469);
            writer.ᜂ("EndArrowLength", ConvertLineEndLength((WelriTec.Core.DataStreamParser.Escher.LineEndLength)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(449))
        {
            shapeAttribute = A_0.GetShapeAttribute(449);
            // The boxed value's own ToString is used with the current culture, so a stored 2
            // becomes "2pt".
            writer.ᜂ("Weight", shapeAttribute.ToString() + "pt");
        }
        if (A_0.ShapePr.HasKey(450))
        {
            shapeAttribute = A_0.GetShapeAttribute(450);
            writer.ᜂ("Color", "#" + ColorToRgbString((Color)shapeAttribute));
        }
        if (A_0.ShapePr.HasKey(452))
        {
            shapeAttribute = A_0.GetShapeAttribute(452);
            writer.ᜂ("Style", ConvertLineType((WelriTec.Core.DataStreamParser.Escher.LineType)shapeAttribute));
        }
        // This runs whether or not any key was present, which keeps the first call on writer
        // matched to this one.
        writer.ᜁ();
    }

    /// <summary>
    /// Any value not listed, including undefined numeric values, returns "Single", the same string
    /// as the explicit Single case.
    /// </summary>
    private string ConvertTextBoxLineStyle(WelriTec.Documents.TextBoxLineStyle A_0)
    {
        switch (A_0)
        {
            case WelriTec.Documents.TextBoxLineStyle.Double:
                return "Double";
            case WelriTec.Documents.TextBoxLineStyle.ThickThin:
                return "ThickThin";
            case WelriTec.Documents.TextBoxLineStyle.ThinThick:
                return "ThinThick";
            case WelriTec.Documents.TextBoxLineStyle.Triple:
                return "Triple";
            case WelriTec.Documents.TextBoxLineStyle.Single:
                return "Single";
        }
        return "Single";
    }

    private string ConvertShapeLineStyle(WelriTec.Documents.ShapeLineStyle A_0)
    {
        switch (A_0)
        {
            case WelriTec.Documents.ShapeLineStyle.Double:
                return "Double";
            case WelriTec.Documents.ShapeLineStyle.ThickThin:
                return "ThickThin";
            case WelriTec.Documents.ShapeLineStyle.ThinThick:
                return "ThinThick";
            case WelriTec.Documents.ShapeLineStyle.Triple:
                return "Triple";
            case WelriTec.Documents.ShapeLineStyle.Single:
                return "Single";
        }
        return "Single";
    }

    /// <summary>
    /// Returns the same string as ConvertTextBoxLineStyle for every input, including the "Single"
    /// fallback.
    /// </summary>
    private string ConvertTextBoxLineStyleValue(WelriTec.Documents.TextBoxLineStyle A_0)
    {
        switch (A_0)
        {
            case WelriTec.Documents.TextBoxLineStyle.Double:
                return "Double";
            case WelriTec.Documents.TextBoxLineStyle.ThickThin:
                return "ThickThin";
            case WelriTec.Documents.TextBoxLineStyle.ThinThick:
                return "ThinThick";
            case WelriTec.Documents.TextBoxLineStyle.Triple:
                return "Triple";
            case WelriTec.Documents.TextBoxLineStyle.Single:
                return "Single";
        }
        return "Single";
    }

    /// <summary>
    /// Flat breaks out of the switch, so Flat and any unlisted value share the "Flat" return.
    /// </summary>
    private string ConvertStrokeEndCap(StrokeEndCap A_0)
    {
        switch (A_0)
        {
            case StrokeEndCap.Flat:
                break;
            case StrokeEndCap.Round:
                return "Round";
            case StrokeEndCap.Square:
                return "Square";
        }
        return "Flat";
    }

    /// <summary>
    /// The string is chosen by case rather than by name, so an enum name and its output can differ:
    /// Dot gives "LongDash" and LongDashGEL gives "ShortDot". Any value not listed gives "Solid".
    /// </summary>
    private string ConvertLineDashing(LineDashing A_0)
    {
        switch (A_0)
        {
            case LineDashing.Dash:
                return "Dash";
            case LineDashing.Dot:
                return "LongDash";
            case LineDashing.DashDot:
                return "DashDot";
            case LineDashing.DashDotDot:
                return "LongDashDotDot";
            case LineDashing.Solid:
                return "Solid";
            case LineDashing.DotGEL:
                return "LongDash";
            case LineDashing.DashGEL:
                return "Dash";
            case LineDashing.LongDashGEL:
                return "ShortDot";
            case LineDashing.DashDotGEL:
                return "ShortDashDot";
            case LineDashing.LongDashDotGEL:
                return "DashDot";
            case LineDashing.LongDashDotDotGEL:
                return "LongDashDotDot";
        }
        return "Solid";
    }

    /// <summary>
    /// The two styles turned away at the start produce nothing, not even the first call, so ᜁ is
    /// never reached unmatched.
    /// </summary>
    private void ApplyTextWrapping(TextWrappingStyle A_0, TextWrappingType A_1)
    {
        if (A_0 == TextWrappingStyle.InFrontOfText || A_0 == TextWrappingStyle.Behind)
        {
            return;
        }
        writer.ᜃ("w10:WrapType", namespaceMap["w10:WrapType"]);
        writer.ᜂ("Side", ConvertTextWrappingStyle(A_0));
        // Both is left out, so only Left, Right, Largest or undefined values add a Type entry. An
        // undefined value gives "Both" through the converter's default branch.
        if (A_1 != TextWrappingType.Both)
        {
            writer.ᜂ("Type", ConvertTextWrappingType(A_1));
        }
        writer.ᜁ();
    }

    /// <summary>
    /// Inline, InFrontOfText and any unlisted value all give "Both". TopAndBottom gives the spaced
    /// string "Top and Bottom".
    /// </summary>
    private string ConvertTextWrappingStyle(TextWrappingStyle A_0)
    {
        switch (A_0)
        {
            case TextWrappingStyle.Inline:
                return "Both";
            case TextWrappingStyle.Square:
                return "Square";
            case TextWrappingStyle.Tight:
                return "Tight";
            case TextWrappingStyle.Through:
                return "Through";
            case TextWrappingStyle.TopAndBottom:
                return "Top and Bottom";
            case TextWrappingStyle.InFrontOfText:
                return "Both";
        }
        return "Both";
    }

    /// <summary>
    /// Largest breaks to the final return, while the default branch catches undefined values and
    /// returns "Both".
    /// </summary>
    private string ConvertTextWrappingType(TextWrappingType A_0)
    {
        switch (A_0)
        {
            case TextWrappingType.Both:
                return "Both";
            case TextWrappingType.Left:
                return "Left";
            case TextWrappingType.Right:
                return "Right";
            case TextWrappingType.Largest:
                break;
            default:
                return "Both";
        }
        return "Largest";
    }

    /// <summary>
    /// Gives the same string as ConvertTextWrappingType for every input.
    /// </summary>
    private string ConvertTextWrappingSide(TextWrappingType A_0)
    {
        switch (A_0)
        {
            case TextWrappingType.Both:
                return "Both";
            case TextWrappingType.Left:
                return "Left";
            case TextWrappingType.Right:
                return "Right";
            case TextWrappingType.Largest:
                break;
            default:
                return "Both";
        }
        return "Largest";
    }

    /// <summary>
    /// The sides are checked in the order Top, Bottom, Right, Left, and that sets the order of any
    /// output. A side whose BorderType is None is skipped, so four None sides produce no calls.
    /// </summary>
    private void WriteBorders(WelriTec.Documents.Borders A_0)
    {
        if (BorderStyle.None != A_0.Top.BorderType)
        {
            WriteBorder(A_0.Top, "w10:Top");
        }
        if (BorderStyle.None != A_0.Bottom.BorderType)
        {
            WriteBorder(A_0.Bottom, "w10:Bottom");
        }
        if (BorderStyle.None != A_0.Right.BorderType)
        {
            WriteBorder(A_0.Right, "w10:Right");
        }
        if (BorderStyle.None != A_0.Left.BorderType)
        {
            WriteBorder(A_0.Left, "w10:Left");
        }
    }

    /// <summary>
    /// The name passed in is also the key looked up in namespaceMap, so each side's name needs an
    /// entry there.
    /// </summary>
    private void WriteBorder(WelriTec.Formatting.Border A_0, string A_1)
    {
        writer.ᜃ(A_1, namespaceMap[A_1]);
        writer.ᜂ("Type", FormatBorderStyle(A_0.BorderType, false));
        writer.ᜂ("Width", A_0.LineWidth.ToString());
        // Shadow is only passed when it is true, so the value given is always the bool's ToString,
        // "True". A false shadow is left out rather than passed as "False".
        if (A_0.Shadow)
        {
            bool shadow = A_0.Shadow;
            writer.ᜂ("Shadow", shadow.ToString());
        }
        writer.ᜁ();
    }
}
