using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System.Drawing;

internal class ShapeOptionWriter
{

    private readonly DocumentWriter3 writer;

    private readonly ShapeBase shape;

    private readonly IDocumentModel document;

    private int pendingCount;

    private byte[] imageBytes;

    private string shapeName;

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

    internal ShapeOptionWriter(ShapeBase shape, DocumentWriter3 writer, IDocumentModel document)
    {
        this.writer = writer;
        this.shape = shape;
        this.document = document;
    }

    internal void ApplyOption(int optionId, object value)
    {
        int key = 1;
        ++pendingCount;
        switch (optionId)
        {
            case 384:
                fillType = EnumFormatter.Format((EnumOptionValue)value);
                if ((EnumOptionValue)value == EnumOptionValue.Gradient)
                {
                    gradientFill = true;
                }
                else if ((EnumOptionValue)value == EnumOptionValue.Pattern)
                {
                    patternFill = true;
                }
                return;
            case 385:
                fillColor = CssColorCodec.ToCssString((Color)value);
                --pendingCount;
                return;
            case 386:
                fillOpacity = StringEncoder.Encode(value);
                return;
            case 387:
                fillBackColor = CssColorCodec.ToCssString((Color)value);
                return;
            case 388:
                fillBackOpacity = StringEncoder.Encode(value);
                return;
            case 391:
                fillImageName = (string)value;
                return;
            case 395:
                fillAngle = StringEncoder.Encode(value);
                return;
            case 396:
                fillFocus = StringEncoder.Encode((int)value);
                return;
            case 397:
                fillToLeft = StringEncoder.Encode(value);
                return;
            case 398:
                fillToTop = StringEncoder.Encode(value);
                return;
            case 399:
                fillToRight = StringEncoder.Encode(value);
                return;
            case 400:
                fillToBottom = StringEncoder.Encode(value);
                return;
            case 401:
                fillRectLeft = StringEncoder.Encode(value);
                return;
            case 402:
                fillRectTop = StringEncoder.Encode(value);
                return;
            case 403:
                fillRectRight = StringEncoder.Encode(value);
                return;
            case 404:
                fillRectBottom = StringEncoder.Encode(value);
                return;
            case 405:
                fillSizeType = EnumFormatter.Format((LineStyleValue)value);
                return;
            case 407:
                fillShadeColors = StringEncoder.EncodeOption((BorderStyle2[])value);
                return;
            case 408:
                fillOriginX = StringEncoder.Encode(value);
                return;
            case 409:
                fillOriginY = StringEncoder.Encode(value);
                return;
            case 410:
                fillShapeOriginX = StringEncoder.Encode(value);
                return;
            case 411:
                fillShapeOriginY = StringEncoder.Encode(value);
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
            case 414:
                --pendingCount;
                return;
            case 415:
                --pendingCount;
                return;
            case 422:
                --pendingCount;
                return;
            case 441:
                if (!(bool)value)
                {
                    --pendingCount;
                    return;
                }
                flag441 = StringEncoder.EncodeOption(value);
                return;
            case 442:
                if (!(bool)value)
                {
                    --pendingCount;
                    return;
                }
                flag442 = StringEncoder.EncodeOption(value);
                return;
            case 443:
                filled = StringEncoder.EncodeOption(value);
                --pendingCount;
                return;
            case 444:
                flag444 = StringEncoder.EncodeOption(value);
                --pendingCount;
                return;
            case 445:
                flag445 = StringEncoder.EncodeOption((bool)value);
                --pendingCount;
                return;
            case 446:
                flag446 = StringEncoder.EncodeOption(value);
                --pendingCount;
                return;
            case 447:
                flag447 = StringEncoder.EncodeOption(value);
                return;
            default:
                if (optionId == 4111)
                {
                    imageBytes = (byte[])value;
                }
                return;
        }
    }

    internal void WriteOutlineColor()
    {
        int key = 19;
        if (shape.ShapeType != ShapeType.Line)
        {
            writer.WriteOptionalAttribute(BookmarkStart.b("", key), filled);
        }

        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillColor);
    }

    internal void WriteOptions()
    {
        int key = 14;
        if (pendingCount <= 0)
        {
            return;
        }

        writer.WriteStartElement(BookmarkStart.b("", key));
        if ((document as IShapeExtension).GetImageRelation() == null)
        {
            writer.WriteOptionalAttribute(document.GetRelationAttributeName(), shapeName);
        }
        else
        {
            writer.WriteOptionalAttribute(document.GetRelationAttributeName(), (document as IShapeExtension).AddImageRelation(GetImageBytes(), shape as ShapeObject));
        }

        if (shapeName != null)
        {
            writer.WriteAttribute(BookmarkStart.b("", key), fillImageName);
        }

        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillOpacity);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillBackColor);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillBackOpacity);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillSizeType);
        writer.WritePairAttribute(BookmarkStart.b("", key), fillOriginX, fillOriginY);
        writer.WritePairAttribute(BookmarkStart.b("", key), fillShapeOriginX, fillShapeOriginY);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), flag441);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), flag442);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillAngle);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillShadeColors);

        if (fillToLeft != null || fillToTop != null)
        {
            writer.WritePairAttribute(BookmarkStart.b("", key), fillToLeft, fillToTop);
            writer.WriteAttribute(BookmarkStart.b("", key), "");
        }

        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillShadeType);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillFocus);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), fillType);
        writer.WriteOptionalAttribute(BookmarkStart.b("", key), flag447);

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

            writer.WriteFormattedAttribute(name, args);
        }

        writer.WriteEndElement();
    }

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
