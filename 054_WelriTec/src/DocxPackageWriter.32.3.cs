/*
 * Serializes a DocPicture into the package writer's output as a fixed sequence of writer calls.
 * Optional sections are emitted only when the picture's properties differ from their neutral
 * values. WritePicture drives the sequence: it resolves the picture's id and a sequence number
 * first, then hands field, aspect-lock and fill-stretch output to helper methods at fixed points,
 * converting measurements to integer units along the way. The writer and namespaceMap fields are
 * shared by every call, so the order of the calls alone sets the output's structure. The Convert*
 * helpers turn line-style enums into lowercase tokens, with a fallback for any unlisted value.
 */
using System;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Core.DataStreamParser.Fib;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Core.Ecma.Graph.DataTypes;
using WelriTec.Core.TextConversion;
using WelriTec.Core.Ecma.Interfaces;
using WelriTec.Core.Ecma.Graph.DataTypes.Types;
using WelriTec.Core.DataParser;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Every optional section below places its closing vcq calls inside the same if as its opening
    /// calls, so skipping a section leaves the surrounding sequence unchanged; any new section
    /// should follow that pattern.
    /// </summary>
    private void WritePicture(DocPicture picture)
    {
        Color chromaKey = default(Color);
        // The resolved id is held until the embeddedobj call further down, after the field,
        // aspect-lock and shape-type output has already been written.
        string text = ResolvePictureId(picture, false, null);
        // The number is taken before any output for this picture and is written as its relid
        // attribute.
        int id = NextSequenceNumber();
        writer.vco(string.Empty, "blip", namespaceMap["t"]);
        writer.vco("relid", id.ToString());
        writer.vco("embeddedobj", "");
        if (picture.AlternativeText != null)
        {
            writer.vco("alt", picture.AlternativeText);
        }
        WriteFieldPicture(picture);
        writer.vcq();
        WriteAspectLock(picture);
        writer.vco(string.Empty, "shapetype", namespaceMap["t"]);
        writer.vco(string.Empty, "spt", namespaceMap["t"]);
        writer.vco("path", namespaceMap["t"]);
        writer.vco(string.Empty, "fill", namespaceMap["t"]);
        writer.vco(string.Empty, "blip", namespaceMap["t"]);
        // When PreferRelative is false, an extra preferrelatived call is made here, and the same
        // test is repeated a few calls later, so both places change together.
        if (!picture.PreferRelative)
        {
            writer.vco(string.Empty, "preferrelatived");
        }
        writer.vco(string.Empty, "preferrelativer", namespaceMap["t"]);
        writer.vco(string.Empty, "relid");
        writer.vco("preferrelativer_w", "");
        writer.vco("preferrelativer_h", "");
        writer.vcq();
        writer.vco(string.Empty, "preferrelativer", namespaceMap["f"]);
        if (!picture.PreferRelative)
        {
            writer.vco(string.Empty, "preferrelatived");
        }
        writer.vco(string.Empty, "shapetype", namespaceMap["t"]);
        writer.vco(string.Empty, "spt");
        writer.vco(string.Empty, "path");
        writer.vcq();
        writer.vcq();
        writer.vcq();
        writer.vco(string.Empty, "fill", namespaceMap["t"]);
        writer.vco(string.Empty, "blip", namespaceMap["t"]);
        writer.vcp(string.Empty, "embeddedobj", namespaceMap["t"], text);
        // Only values in the half-open range from 0 to under 100 are written, so 100 and negative
        // values produce no section. The value is scaled by 1000, so 50 becomes 50000.
        if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
        {
            writer.vco(string.Empty, "image_alpha", namespaceMap["t"]);
            float alpha = picture.AlphaModFix * 1000f;
            writer.vco(string.Empty, alpha.ToString());
            writer.vcq();
        }
        // The section is written when either value is nonzero, and inside it each value appears
        // only if it is nonzero, with a "t" suffix appended, so a Brightness of 0.5 gives "0.5t".
        if (picture.Contrast != 0f || picture.Brightness != 0f)
        {
            writer.vco(string.Empty, "brightness", namespaceMap["t"]);
            if (picture.Brightness != 0f)
            {
                float brightness = picture.Brightness;
                writer.vco(string.Empty, brightness.ToString() + "t");
            }
            if (picture.Contrast != 0f)
            {
                float contrast = picture.Contrast;
                writer.vco(string.Empty, contrast.ToString() + "t");
            }
            writer.vcq();
        }
        chromaKey = picture.ChromaKey;
        // An empty color skips the whole section. Otherwise the same hex string is written twice,
        // once as fillucolor and once as fillucolorextended.
        if (!chromaKey.IsEmpty)
        {
            string color = ColorToHex(picture.ChromaKey);
            writer.vco(string.Empty, "filluseucolors", namespaceMap["t"]);
            writer.vco(string.Empty, "filluseucolor1", namespaceMap["t"]);
            writer.vco(string.Empty, "fillsetucolorgrouped", namespaceMap["t"]);
            writer.vco("fillucolor", color);
            writer.vcq();
            writer.vcq();
            writer.vco(string.Empty, "fillucolors", namespaceMap["t"]);
            writer.vco(string.Empty, "fillucolor1", namespaceMap["t"]);
            writer.vco("fillucolorextended", color);
            writer.vco(string.Empty, "filluseucolorgrouped", namespaceMap["t"]);
            writer.vco(string.Empty, "fillucolorgroupedextended");
            writer.vcq();
            writer.vcq();
            writer.vcq();
            writer.vcq();
        }
        writer.vcq();
        writer.vco(string.Empty, "crop", namespaceMap["t"]);
        // Each crop side is written only when nonzero, after being scaled by 100000 and rounded. A
        // CropFromLeft of 0.25 becomes 25000, and Math.Round by default rounds midpoints to the
        // even neighbour.
        if (picture.CropFromLeft != 0f)
        {
            int cropLeft = (int)Math.Round((double)(picture.CropFromLeft * 100000f));
            writer.vco("cropleft", cropLeft.ToString());
        }
        if (picture.CropFromTop != 0f)
        {
            int cropTop = (int)Math.Round((double)(picture.CropFromTop * 100000f));
            writer.vco("croptop", cropTop.ToString());
        }
        if (picture.CropFromRight != 0f)
        {
            int cropRight = (int)Math.Round((double)(picture.CropFromRight * 100000f));
            writer.vco("cropright", cropRight.ToString());
        }
        if (picture.CropFromBottom != 0f)
        {
            int cropBottom = (int)Math.Round((double)(picture.CropFromBottom * 100000f));
            writer.vco("cropbottom", cropBottom.ToString());
        }
        writer.vcq();
        WriteFillStretch(picture);
        writer.vcq();
        // The Fallback and Choice calls below run for every picture, regardless of which optional
        // sections were written above.
        writer.vco(string.Empty, "Fallback", namespaceMap["t"]);
        writer.vco(string.Empty, "Choice");
        writer.vco(string.Empty, "Fallback", namespaceMap["t"]);
        if (picture.Rotation != 0f)
        {
            // Rotation is scaled by 60000 and rounded, so 90 becomes 5400000. A zero rotation
            // writes no rotation attribute.
            double rotation = Math.Round((double)(picture.Rotation * 60000f));
            writer.vco("rotation", rotation.ToString());
        }
        writer.vco(string.Empty, "shapetype", namespaceMap["t"]);
        writer.vco(string.Empty, "spt");
        writer.vco(string.Empty, "path");
        writer.vcq();
        writer.vco(string.Empty, "nativesize", namespaceMap["t"]);
        // The size is Width times WidthScale taken as a percentage, times 12700, then rounded.
        // Width 100 at scale 50 gives 100 × 0.5 × 12700 = 635000, and height uses the same
        // formula.
        int width = (int)Math.Round((double)(picture.Width * picture.WidthScale / 100f * 12700f));
        writer.vco("width", width.ToString());
        int height = (int)Math.Round((double)(picture.Height * picture.HeightScale / 100f * 12700f));
        writer.vco("height", height.ToString());
        writer.vcq();
        writer.vcq();
        writer.vco(string.Empty, "shapetype", namespaceMap["t"]);
        writer.vco(string.Empty, "spt");
        writer.vco(string.Empty, "path", namespaceMap["t"]);
        writer.vcq();
        writer.vcq();
        // Only the left border is read. The section is written when the borders are not default
        // and that side's style is something other than None.
        if (!picture.Borders.IsDefault && picture.Borders.Left.BorderType != BorderStyle.None)
        {
            writer.vcr("type", namespaceMap["Type"]);
            writer.vco("joinstyle", BorderStyleToken(picture.Borders.Left.BorderType));
            // The line width is multiplied by 12700 without rounding, so 0.5 becomes 6350.
            float weight = picture.Borders.Left.LineWidth * 12700f;
            writer.vco("weight", weight.ToString());
            writer.vcr("start", namespaceMap["start"]);
            writer.vcr("end", namespaceMap["end"]);
            writer.vco("color", ColorToHex(picture.Borders.Left.Color));
            writer.vcq();
            writer.vcq();
            writer.vcq();
        }
        writer.vcq();
        writer.vcq();
        writer.vcq();
        writer.vcq();
    }

    /// <summary>
    /// Reads picture.Fill.Stretch and writes its four values, each scaled by 1000, in the order
    /// ftf, ftd, ftg, fte. Zero values are left out, so an all-zero rectangle produces only the two
    /// fill calls and their closing calls.
    /// </summary>
    private void WriteFillStretch(DocPicture picture)
    {
        FillStretchRect fill = picture.Fill.Stretch;
        writer.vco(string.Empty, "fill", namespaceMap["t"]);
        writer.vco(string.Empty, "fill", namespaceMap["t"]);
        if (fill.ftf != 0f)
        {
            float value = fill.ftf * 1000f;
            writer.vco(string.Empty, value.ToString());
        }
        if (fill.ftd != 0f)
        {
            float value = fill.ftd * 1000f;
            writer.vco(string.Empty, value.ToString());
        }
        if (fill.ftg != 0f)
        {
            float value = fill.ftg * 1000f;
            writer.vco(string.Empty, value.ToString());
        }
        if (fill.fte != 0f)
        {
            float value = fill.fte * 1000f;
            writer.vco(string.Empty, value.ToString());
        }
        writer.vcq();
        writer.vcq();
    }

    /// <summary>
    /// Maps a line cap to its token, and any value other than Round or Flat yields "square".
    /// </summary>
    private string ConvertLineCap(LineCap lineCap)
    {
        switch (lineCap)
        {
        case LineCap.Round:
            return "round";
        case LineCap.Flat:
            return "flat";
        case LineCap.Square:
        default:
            return "square";
        }
    }

    /// <summary>
    /// Maps a line join to its token, and any value other than Bevel or Round yields "miter".
    /// </summary>
    private string ConvertLineJoin(LineJoin lineJoin)
    {
        switch (lineJoin)
        {
        case LineJoin.Bevel:
            return "bevel";
        case LineJoin.Round:
            return "round";
        case LineJoin.Miter:
        default:
            return "miter";
        }
    }

    /// <summary>
    /// Each of the five arrow end kinds has its own token, and every other value, including no
    /// arrow, yields "none".
    /// </summary>
    private string ConvertLineEnd(LineEnd lineEnd)
    {
        switch (lineEnd)
        {
        case LineEnd.ArrowEnd:
            return "arrow";
        case LineEnd.ArrowStealthEnd:
            return "stealth";
        case LineEnd.ArrowDiamondEnd:
            return "diamond";
        case LineEnd.ArrowOvalEnd:
            return "oval";
        case LineEnd.ArrowOpenEnd:
            return "open";
        default:
            return "none";
        }
    }

    /// <summary>
    /// Only NarrowArrow and WideArrow get their own tokens, and everything else is reported as
    /// "medium".
    /// </summary>
    private string ConvertLineEndWidth(LineEndWidth lineEndWidth)
    {
        switch (lineEndWidth)
        {
        case LineEndWidth.NarrowArrow:
            return "narrow";
        case LineEndWidth.WideArrow:
            return "wide";
        case LineEndWidth.MediumWidthArrow:
        default:
            return "medium";
        }
    }

    /// <summary>
    /// Only ShortArrow and LongArrow get their own tokens, and everything else is reported as
    /// "medium".
    /// </summary>
    private string ConvertLineEndLength(LineEndLength lineEndLength)
    {
        switch (lineEndLength)
        {
        case LineEndLength.ShortArrow:
            return "short";
        case LineEndLength.LongArrow:
            return "long";
        case LineEndLength.MediumLenArrow:
        default:
            return "medium";
        }
    }

    /// <summary>
    /// Pattern, Texture and Picture map to their own tokens, and any other line type is written as
    /// "solid".
    /// </summary>
    private string ConvertLineType(LineType lineType)
    {
        switch (lineType)
        {
        case LineType.Pattern:
            return "pattern";
        case LineType.Texture:
            return "texture";
        case LineType.Picture:
            return "picture";
        default:
            return "solid";
        }
    }
}
