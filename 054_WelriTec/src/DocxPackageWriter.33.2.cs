/*
 * Turns a DocPicture into a sequence of calls on the shared writer, with each namespace argument
 * looked up in namespaceMap. WritePicture is the entry point. It resolves the image id, draws a
 * fresh number from NextTableId, and writes alternative text, fields and the aspect-ratio lock. It
 * then writes the image reference and any alpha, brightness/contrast and chroma-key sections,
 * followed by crop, stretch (through WriteFillStretch), rotation, scaled size and the left border.
 * The calls must stay in this exact order because every aext run is matched by the aexs calls that
 * follow it. The ToAttributeValue overloads map enum values to the fixed numeric strings listed in
 * their switches.
 */
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec;
using System;
using System.Drawing;


internal partial class DocxPackageWriter: IDisposable
{
    void WritePicture(DocPicture picture)
    {
        Color chromaKey = new Color();
        string imageId;
        int pictureId;
        string chromaColor;
        int cropLeft, cropTop, cropRight, cropBottom, width, height;
        float alpha, brightness, contrast;
        double rotation;
        float lineWidth;
        imageId = string.Empty;
        // The resolved id is held until the aexs call that receives it as its fourth argument,
        // further down.
        imageId = ResolveImageSource(picture, false, null);
        // The number from NextTableId is only written out as text, right after the first aext
        // call.
        pictureId = NextTableId();
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, pictureId.ToString());
        this.writer.aext((string)null, "");
        // Alternative text is written only when it is non-null, so a null value leaves out this
        // call completely.
        if (picture.AlternativeText != null)
        {
            this.writer.aext((string)null, picture.AlternativeText);
        }
        ExportPictureFields(picture);
        this.writer.aexs();
        WriteAspectRatioLock(picture);
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        // The same PreferRelative test appears again further down, so both sections get or drop
        // their extra call together.
        if (!picture.PreferRelative)
        {
            this.writer.aext((string)null, (string)null);
        }
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null);
        this.writer.aext((string)null, "");
        this.writer.aext((string)null, "");
        this.writer.aexs();
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        if (!picture.PreferRelative)
        {
            this.writer.aext((string)null, (string)null);
        }
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null);
        this.writer.aext((string)null, (string)null);
        this.writer.aexs();
        this.writer.aexs();
        this.writer.aexs();
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        // This aexs overload takes imageId, which ties the resolved image source into the output
        // at this point.
        writer.aexs(null, null, namespaceMap[null], imageId);
        // Alpha is written only for values from 0 up to but not including 100, so 100 or any
        // negative value leaves it out. For example, 40 becomes 40000.
        if (picture.AlphaModFix >= 0f && picture.AlphaModFix < 100f)
        {
            this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
            alpha = picture.AlphaModFix * 1000f;
            this.writer.aext((string)null, alpha.ToString());
            this.writer.aexs();
        }
        // The surrounding section is opened only when at least one of the two values is non-zero.
        // Inside it, each value is written only if it is itself non-zero.
        if (picture.Contrast != 0f || picture.Brightness != 0f)
        {
            this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
            if (picture.Brightness != 0f)
            {
                brightness = picture.Brightness;
                // Brightness is written as its float text with nothing added. For example, 0.5 is
                // written as "0.5".
                this.writer.aext((string)null, brightness.ToString() + (string)null);
            }
            if (picture.Contrast != 0f)
            {
                contrast = picture.Contrast;
                this.writer.aext((string)null, contrast.ToString() + (string)null);
            }
            this.writer.aexs();
        }
        chromaKey = picture.ChromaKey;
        // A default Color is empty, so pictures without a chroma key skip this whole nested block.
        if (!chromaKey.IsEmpty)
        {
            chromaColor = this.ColorToHex(picture.ChromaKey);
            this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
            this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
            this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
            // The same hex string is written twice, once here and again in the second nested group
            // below.
            this.writer.aext((string)null, chromaColor);
            this.writer.aexs();
            this.writer.aexs();
            this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
            this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
            this.writer.aext((string)null, chromaColor);
            this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
            this.writer.aext((string)null, (string)null);
            this.writer.aexs();
            this.writer.aexs();
            this.writer.aexs();
            // The four aexs calls here close the chroma-key block, so the counts on each side must
            // match.
            this.writer.aexs();
        }
        this.writer.aexs();
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        // Each crop side is multiplied by 100000 and rounded, and a side of zero is not written.
        // For example, 0.125 becomes 12500.
        if (picture.CropFromLeft != 0f)
        {
            cropLeft = (int)Math.Round(picture.CropFromLeft * 100000f);
            this.writer.aext((string)null, cropLeft.ToString());
        }
        if (picture.CropFromTop != 0f)
        {
            cropTop = (int)Math.Round(picture.CropFromTop * 100000f);
            this.writer.aext((string)null, cropTop.ToString());
        }
        if (picture.CropFromRight != 0f)
        {
            cropRight = (int)Math.Round(picture.CropFromRight * 100000f);
            this.writer.aext((string)null, cropRight.ToString());
        }
        if (picture.CropFromBottom != 0f)
        {
            cropBottom = (int)Math.Round(picture.CropFromBottom * 100000f);
            this.writer.aext((string)null, cropBottom.ToString());
        }
        this.writer.aexs();
        // The stretch values go between the crop section and the aexs call that follows, so this
        // call cannot move.
        WriteFillStretch(picture);
        this.writer.aexs();
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null);
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        // Rotation is multiplied by 60000 and rounded, and it is written only when non-zero. For
        // example, 90 becomes 5400000.
        if (picture.Rotation != 0f)
        {
            rotation = Math.Round(picture.Rotation * 60000f);
            this.writer.aext((string)null, rotation.ToString());
        }
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null);
        this.writer.aext((string)null, (string)null);
        this.writer.aexs();
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        // Size is scaled by the percentage factor and then multiplied by 12700. For example, Width
        // 100 at WidthScale 50 gives 100*50/100*12700 = 635000. Height is worked out the same way.
        width = (int)Math.Round(picture.Width * picture.WidthScale / 100f * 12700f);
        this.writer.aext((string)null, width.ToString());
        height = (int)Math.Round(picture.Height * picture.HeightScale / 100f * 12700f);
        this.writer.aext((string)null, height.ToString());
        this.writer.aexs();
        this.writer.aexs();
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null);
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aexs();
        this.writer.aexs();
        // Only the left border is consulted. Because IsDefault is tested first, default borders
        // never reach the Left lookup, and a left border of type None writes nothing.
        if (picture.Borders.IsDefault == false && picture.Borders.Left.BorderType != BorderStyle.None)
        {
            this.writer.aexu((string)null, namespaceMap[(string)null]);
            this.writer.aext((string)null, GetLineStyleName(picture.Borders.Left.BorderType));
            // The line width is multiplied by 12700 but not rounded, so 0.5 gives 6350 and
            // fractional widths keep their decimals.
            lineWidth = picture.Borders.Left.LineWidth * 12700f;
            this.writer.aext((string)null, lineWidth.ToString());
            this.writer.aexu((string)null, namespaceMap[(string)null]);
            this.writer.aexu((string)null, namespaceMap[(string)null]);
            this.writer.aext((string)null, (string)ColorToHex(picture.Borders.Left.Color));
            this.writer.aexs();
            this.writer.aexs();
            this.writer.aexs();
        }
        // These four aexs calls close the outer structure opened at the start, so they must match
        // the opening calls above.
        this.writer.aexs();
        this.writer.aexs();
        this.writer.aexs();
        this.writer.aexs();
    }
    /// <summary>
    /// Writes the picture's Fill.Stretch values inside two calls opened here and closed by the two
    /// aexs calls at the end.
    /// </summary>
    void WriteFillStretch(DocPicture picture)
    {
        CropMargins stretch;
        float first, second, third, fourth;
        stretch = picture.Fill.Stretch;
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        this.writer.aext((string)null, (string)null, namespaceMap[(string)null]);
        // The four fields are written in the fixed order agpp, agpn, agpq, agpo, each multiplied
        // by 1000 and left out when zero. For example, 0.25 becomes 250.
        if (stretch.agpp != 0f)
        {
            this.writer.aext((string)null, (first = stretch.agpp * 1000f).ToString());
        }
        if (stretch.agpn != 0f)
        {
            this.writer.aext((string)null, (second = stretch.agpn * 1000f).ToString());
        }
        if (stretch.agpq != 0f)
        {
            this.writer.aext((string)null, (third = stretch.agpq * 1000f).ToString());
        }
        if (stretch.agpo != 0f)
        {
            this.writer.aext((string)null, (fourth = stretch.agpo * 1000f).ToString());
        }
        this.writer.aexs();
        this.writer.aexs();
    }
    /// <summary>
    /// Every BorderType2 value, named cases and default alike, maps to "8".
    /// </summary>
    string ToAttributeValue(BorderType2 value)
    {
        BorderType2 type;
        string result = "";
        type = value;
        switch (type)
        {
            case BorderType2.Left:
                result = 8.ToString();
                break;
            case BorderType2.Center:
                result = 8.ToString();
                break;
            case BorderType2.Right:
                result = 8.ToString();
                break;
            default:
                result = 8.ToString();
                break;
        }
        return result;
    }
    /// <summary>
    /// Square maps to "1", while Circle and any unnamed value map to "2". Shape returns null, so
    /// callers must be able to handle a null string.
    /// </summary>
    string ToAttributeValue(FlipMode value)
    {
        FlipMode mode;
        string result = "";
        mode = value;
        switch (mode)
        {
            case FlipMode.Square:
                result = 1.ToString();
                break;
            case FlipMode.Circle:
                result = 2.ToString();
                break;
            case FlipMode.Shape:
                result = null;
                break;
            default:
                result = 2.ToString();
                break;
        }
        return result;
    }
    /// <summary>
    /// Line maps to "0", while Cross and any unnamed value map to "2". Dash returns null, so
    /// callers must be able to handle a null string.
    /// </summary>
    string ToAttributeValue(ShapeLineFillStyle value)
    {
        ShapeLineFillStyle style;
        string result = "";
        style = value;
        switch (style)
        {
            case ShapeLineFillStyle.Line:
                result = 0.ToString();
                break;
            case ShapeLineFillStyle.Cross:
                result = 2.ToString();
                break;
            case ShapeLineFillStyle.Dash:
                result = null;
                break;
            default:
                result = 2.ToString();
                break;
        }
        return result;
    }
    /// <summary>
    /// Every ImageEffect value, including the default branch, maps to "19".
    /// </summary>
    string ToAttributeValue(ImageEffect value)
    {
        ImageEffect effect;
        string result = "";
        effect = value;
        switch (effect)
        {
            case ImageEffect.TL:
                result = 19.ToString();
                break;
            case ImageEffect.T:
                result = 19.ToString();
                break;
            case ImageEffect.TR:
                result = 19.ToString();
                break;
            case ImageEffect.L:
                result = 19.ToString();
                break;
            case ImageEffect.Center:
                result = 19.ToString();
                break;
            default:
                result = 19.ToString();
                break;
        }
        return result;
    }
    /// <summary>
    /// Every ColorMode value maps to "16", whichever branch is taken.
    /// </summary>
    string ToAttributeValue(ColorMode value)
    {
        ColorMode mode;
        string result = "";
        mode = value;
        switch (mode)
        {
            case ColorMode.Left:
                result = 16.ToString();
                break;
            case ColorMode.Top:
                result = 16.ToString();
                break;
            case ColorMode.Right:
                result = 16.ToString();
                break;
            default:
                result = 16.ToString();
                break;
        }
        return result;
    }
    /// <summary>
    /// Every Alignment2 value, including unnamed ones, maps to "13".
    /// </summary>
    string ToAttributeValue(Alignment2 value)
    {
        Alignment2 alignment;
        string result = "";
        alignment = value;
        switch (alignment)
        {
            case Alignment2.Document:
                result = 13.ToString();
                break;
            case Alignment2.InnerMargin:
                result = 13.ToString();
                break;
            case Alignment2.OuterMargin:
                result = 13.ToString();
                break;
            default:
                result = 13.ToString();
                break;
        }
        return result;
    }
}
