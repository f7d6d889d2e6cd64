/*
 * Collects the fill options of one shape, turning each value into text as it arrives, and later
 * emits them through the RTF writer. ApplyOption has to run for every option before WriteOptions
 * and WriteOutlineColor, because those two only read the stored strings. pendingCount tracks how
 * many stored options WriteOptions will emit, so a shape whose options are all written elsewhere
 * or ignored gets no fill output. The picture context decides whether the fill image is referenced
 * by shape name or registered through the exporter from the stored image bytes.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System.Drawing;

internal class ShapeOptionWriter
{

    private readonly Utf8RtfWriter writer;

    private readonly ShapeBase shape;

    private readonly IPicturePartContext document;

    /// <summary>
    /// It is incremented for every id passed to ApplyOption, unknown ones included, and decremented
    /// for ids that WriteOptions does not emit. WriteOptions writes nothing while it is zero or
    /// less.
    /// </summary>
    private int pendingCount;

    /// <summary>
    /// Raw image data from option 4111, handed to the exporter when the exporter has options.
    /// </summary>
    private byte[] imageBytes;

    /// <summary>
    /// Set only through SetShapeName, and written as the picture reference when the exporter has no
    /// options.
    /// </summary>
    private string shapeName;

    /// <summary>
    /// These two flags pick the last argument of the element that WriteOptions appends at the end.
    /// If repeated calls set both, gradientFill wins.
    /// </summary>
    private bool gradientFill;

    private bool patternFill;

    private string fillType;

    private string fillColor;

    private string fillOpacity;

    private string fillBackColor;

    private string fillBackOpacity;

    private string fillImageName;

    private string fillAngle;

    private string fillFocus;

    private string fillToLeft;

    private string fillToTop;

    private string fillToRight;

    private string fillToBottom;

    private string fillRectLeft;

    private string fillRectTop;

    private string fillRectRight;

    private string fillRectBottom;

    private string fillSizeType;

    private string fillShadeColors;

    private string fillOriginX;

    private string fillOriginY;

    private string fillShapeOriginX;

    private string fillShapeOriginY;

    private string fillShadeType;

    private string flag441;

    private string flag442;

    private string filled;

    private string flag444;

    private string flag445;

    private string flag446;

    private string flag447;

    internal ShapeOptionWriter(ShapeBase shape, Utf8RtfWriter writer, IPicturePartContext document)
    {
        this.writer = writer;
        this.shape = shape;
        this.document = document;
    }

    /// <summary>
    /// Each id fills one stored string, and value must already have the type its case casts to, or
    /// the cast throws. For example, applying 385 and then 386 leaves pendingCount at 1, because
    /// the color goes out through WriteOutlineColor.
    /// </summary>
    internal void ApplyOption(int optionId, object value)
    {
        int key = 1;
        ++pendingCount;
        switch (optionId)
        {
            case 384:
                fillType = ShapeEnumConverter.FillTypeToName((WelriTec.Fields.Shape.FillType)value);
                // Besides naming the fill type, the two shade types raise the flags that add the
                // closing element in WriteOptions.
                if ((WelriTec.Fields.Shape.FillType)value == WelriTec.Fields.Shape.FillType.ShadeCenter)
                {
                    gradientFill = true;
                }
                else if ((WelriTec.Fields.Shape.FillType)value == WelriTec.Fields.Shape.FillType.ShadeUnscale)
                {
                    patternFill = true;
                }
                return;
            // The fill color is emitted by WriteOutlineColor, not WriteOptions, so it is taken
            // back out of the count.
            case 385:
                fillColor = CssColorCodec.ToCssString((Color)value);
                --pendingCount;
                return;
            case 386:
                fillOpacity = PropertyFormatter.FormatNullableInt(value);
                return;
            case 387:
                fillBackColor = CssColorCodec.ToCssString((Color)value);
                return;
            case 388:
                fillBackOpacity = PropertyFormatter.FormatNullableInt(value);
                return;
            case 391:
                fillImageName = (string)value;
                return;
            case 395:
                fillAngle = PropertyFormatter.FormatNullableInt(value);
                return;
            case 396:
                fillFocus = PropertyFormatter.FormatIntValue((int)value);
                return;
            case 397:
                fillToLeft = PropertyFormatter.FormatNullableInt(value);
                return;
            case 398:
                fillToTop = PropertyFormatter.FormatNullableInt(value);
                return;
            case 399:
                fillToRight = PropertyFormatter.FormatNullableInt(value);
                return;
            case 400:
                fillToBottom = PropertyFormatter.FormatNullableInt(value);
                return;
            case 401:
                fillRectLeft = PropertyFormatter.FormatNullableInt(value);
                return;
            case 402:
                fillRectTop = PropertyFormatter.FormatNullableInt(value);
                return;
            case 403:
                fillRectRight = PropertyFormatter.FormatNullableInt(value);
                return;
            case 404:
                fillRectBottom = PropertyFormatter.FormatNullableInt(value);
                return;
            case 405:
                fillSizeType = ShapeEnumConverter.FillDimensionTypeToName((WelriTec.Fields.Shape.FillDimensionType)value);
                return;
            case 407:
                fillShadeColors = PropertyFormatter.FormatGradientStops((BorderStyle4[])value);
                return;
            case 408:
                fillOriginX = PropertyFormatter.FormatNullableInt(value);
                return;
            case 409:
                fillOriginY = PropertyFormatter.FormatNullableInt(value);
                return;
            case 410:
                fillShapeOriginX = PropertyFormatter.FormatNullableInt(value);
                return;
            case 411:
                fillShapeOriginY = PropertyFormatter.FormatNullableInt(value);
                return;
            case 412:
                if ((int)value != 1073741835)
                {
                    fillShadeType = BookmarkStart.b("", key);
                }
                else
                {
                    fillShadeType = BookmarkStart.b("", key);
                }
                return;
            // Ids 414, 415 and 422 are accepted and counted back out without storing anything.
            case 414:
                --pendingCount;
                return;
            case 415:
                --pendingCount;
                return;
            case 422:
                --pendingCount;
                return;
            // A false value for 441 or 442 is dropped and uncounted; only true is stored and
            // emitted.
            case 441:
                if (!(bool)value)
                {
                    --pendingCount;
                    return;
                }
                flag441 = PropertyFormatter.FormatNullableBool(value);
                return;
            case 442:
                if (!(bool)value)
                {
                    --pendingCount;
                    return;
                }
                flag442 = PropertyFormatter.FormatNullableBool(value);
                return;
            // Ids 443 to 446 are stored but uncounted, since WriteOptions does not emit them;
            // filled is written by WriteOutlineColor.
            case 443:
                filled = PropertyFormatter.FormatNullableBool(value);
                --pendingCount;
                return;
            case 444:
                flag444 = PropertyFormatter.FormatNullableBool(value);
                --pendingCount;
                return;
            case 445:
                flag445 = PropertyFormatter.FormatBoolValue((bool)value);
                --pendingCount;
                return;
            case 446:
                flag446 = PropertyFormatter.FormatNullableBool(value);
                --pendingCount;
                return;
            case 447:
                flag447 = PropertyFormatter.FormatNullableBool(value);
                return;
            default:
                // Unknown ids still count toward pendingCount, and only 4111 keeps its value.
                if (optionId == 4111)
                {
                    imageBytes = (byte[])value;
                }
                return;
        }
    }

    /// <summary>
    /// Line shapes skip the filled value, while the fill color is written for every shape type.
    /// </summary>
    internal void WriteOutlineColor()
    {
        int key = 19;
        if (shape.ShapeType != ShapeType.Line)
        {
            writer.WriteNonEmptyText(BookmarkStart.b("", key), filled);
        }

        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillColor);
    }

    internal void WriteOptions()
    {
        int key = 14;
        // Nothing is written when no counted option remains, for example when only 385 and 443
        // were applied.
        if (pendingCount <= 0)
        {
            return;
        }

        writer.WriteText(BookmarkStart.b("", key));
        // Without exporter options the picture is referenced by shapeName. With them, the stored
        // image bytes and this shape go to AddShapeImage, and the reference it returns is written
        // instead.
        if ((document as EmbeddedObjectExporter).Options == null)
        {
            writer.WriteNonEmptyText(document.PictureExtension, shapeName);
        }
        else
        {
            writer.WriteNonEmptyText(document.PictureExtension, (document as EmbeddedObjectExporter).AddShapeImage(GetImageBytes(), shape as ShapeObject));
        }

        if (shapeName != null)
        {
            writer.WriteAttribute(BookmarkStart.b("", key), fillImageName);
        }

        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillOpacity);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillBackColor);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillBackOpacity);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillSizeType);
        // The X and Y origins are each written as one comma-pair attribute, first for the fill and
        // then for the shape.
        writer.WriteCommaPair(BookmarkStart.b("", key), fillOriginX, fillOriginY);
        writer.WriteCommaPair(BookmarkStart.b("", key), fillShapeOriginX, fillShapeOriginY);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), flag441);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), flag442);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillAngle);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillShadeColors);

        // The fill-to pair and an empty companion attribute are written only when left or top was
        // set. Right and bottom are stored but not written here.
        if (fillToLeft != null || fillToTop != null)
        {
            writer.WriteCommaPair(BookmarkStart.b("", key), fillToLeft, fillToTop);
            writer.WriteAttribute(BookmarkStart.b("", key), "");
        }

        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillShadeType);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillFocus);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), fillType);
        writer.WriteNonEmptyText(BookmarkStart.b("", key), flag447);

        // The closing element takes four arguments, and only the last one depends on which shade
        // type was applied.
        if (gradientFill || patternFill)
        {
            string name = BookmarkStart.b("", key);
            object[] args = new object[4];
            args[0] = BookmarkStart.b("", key);
            args[1] = BookmarkStart.b("", key);
            args[2] = BookmarkStart.b("", key);
            if (gradientFill)
            {
                args[3] = BookmarkStart.b("", key);
            }
            else
            {
                args[3] = BookmarkStart.b("", key);
            }

            writer.WriteElement(name, args);
        }

        // Runs only when the early return was not taken, so output is ended only for shapes that
        // wrote options.
        writer.EndLine();
    }

    /// <summary>
    /// Returns null until option 4111 has been applied.
    /// </summary>
    internal byte[] GetImageBytes()
    {
        return imageBytes;
    }

    internal string GetShapeName()
    {
        return shapeName;
    }

    internal void SetShapeName(string name)
    {
        shapeName = name;
    }
}
