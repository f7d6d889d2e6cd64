/*
 * Collects a shape's fill attributes as they arrive by numeric id, stores them as formatted
 * strings, and later writes them through a PropertyWriter. ApplyAttribute must run for each
 * attribute before either write method, since both only read the stored fields. It converts values
 * with EnumConverter, ColorStringConverter and ValueFormatter, and keeps a running propertyCount.
 * WriteShapeProperties emits the stored strings in a fixed order and does nothing when that count
 * is not positive. WriteLineStyle writes thirdToggle and fillColor without checking the count.
 */
using System.Drawing;
using WelriTec.Fields;

internal partial class ShapeSerializer
{
    private readonly PropertyWriter writer;
    private readonly ExportOptions2 options;
    /// <summary>
    /// Net number of ApplyAttribute calls that should make WriteShapeProperties produce output.
    /// Every call adds one, and certain ids take it back. For example, applying only id 385 leaves
    /// it at 0, so nothing is written, while ids 384 and 385 together leave it at 1.
    /// </summary>
    private int propertyCount;
    private byte[] imageData;
    private string description;
    /// <summary>
    /// Set only by id 384 and never cleared, so each flag stays true for the life of this instance
    /// once set.
    /// </summary>
    private bool isShadeCenter;
    private bool isShadeUnscale;
    private string fillType;
    private string fillColor;
    private string fillOpacity;
    private string backColor;
    private string backOpacity;
    private string blipName;
    private string angle;
    private string focus;
    private string toLeft;
    private string toTop;
    private string toRight;
    private string toBottom;
    private string rectLeft;
    private string rectTop;
    private string rectRight;
    private string rectBottom;
    private string dimensionType;
    private string shadeColors;
    private string originX;
    private string originY;
    private string shapeOriginX;
    private string shapeOriginY;
    private string shadeType;
    private string firstToggle;
    private string secondToggle;
    private string thirdToggle;
    private string fourthToggle;
    private string fifthToggle;
    private string sixthToggle;
    private string seventhToggle;

    /// <summary>
    /// The shape is kept in lqy, which WriteLineStyle checks. The writer and options are used only
    /// when writing.
    /// </summary>
    internal ShapeSerializer(ShapeObject2 shape, PropertyWriter propertyWriter, ExportOptions2 exportOptions)
    {
        writer = propertyWriter;
        lqy = shape;
        options = exportOptions;
    }

    internal byte[] ImageData
    {
        get { return imageData; }
    }

    internal string Description
    {
        get { return description; }
        set { description = value; }
    }

    /// <summary>
    /// Each id is routed to one field, and the boxed value is cast to the type that id expects. A
    /// value of the wrong type, or null where a cast to Color, int or bool is made, throws before
    /// any field changes. Ids that match no case still raise propertyCount.
    /// </summary>
    internal void ApplyAttribute(int attributeId, object value)
    {
        int num = 18;
        // The increment happens before the switch, so the cases below that subtract one bring the
        // call's net effect to zero.
        propertyCount++;
        switch (attributeId)
        {
            case 384:
                fillType = EnumConverter.gwo((WelriTec.Fields.Shape.FillType)value);
                if (((WelriTec.Fields.Shape.FillType)value) == WelriTec.Fields.Shape.FillType.ShadeCenter)
                {
                    isShadeCenter = true;
                }
                else if (((WelriTec.Fields.Shape.FillType)value) == WelriTec.Fields.Shape.FillType.ShadeUnscale)
                {
                    isShadeUnscale = true;
                }
                break;
            case 385:
                fillColor = ColorStringConverter.FormatColor((System.Drawing.Color)value);
                // The fill colour is stored but never counts toward propertyCount. On its own it
                // does not trigger WriteShapeProperties, although WriteLineStyle still writes it.
                propertyCount -= 1;
                break;
            case 386:
                fillOpacity = ValueFormatter.FormatNullableInt(value);
                break;
            case 387:
                backColor = ColorStringConverter.FormatColor((System.Drawing.Color)value);
                break;
            case 388:
                backOpacity = ValueFormatter.FormatNullableInt(value);
                break;
            case 389:
            case 390:
            case 392:
            case 393:
            case 394:
            case 406:
            case 413:
            case 416:
            case 417:
            case 418:
            case 419:
            case 420:
            case 421:
            case 423:
            case 424:
            case 425:
            case 426:
            case 427:
            case 428:
            case 429:
            case 430:
            case 431:
            case 432:
            case 433:
            case 434:
            case 435:
            case 436:
            case 437:
            case 438:
            case 439:
            case 440:
                // These ids are accepted without storing anything, but they keep the increment, so
                // they alone can make WriteShapeProperties run.
                break;
            case 391:
                blipName = (string)value;
                break;
            case 395:
                angle = ValueFormatter.FormatNullableInt(value);
                break;
            case 396:
                // Unlike the neighbouring ids, focus is unboxed straight to int, so a null value
                // throws here.
                focus = ValueFormatter.FormatIntWithUnit((int)value);
                break;
            case 397:
                toLeft = ValueFormatter.FormatNullableInt(value);
                break;
            case 398:
                toTop = ValueFormatter.FormatNullableInt(value);
                break;
            case 399:
                toRight = ValueFormatter.FormatNullableInt(value);
                break;
            case 400:
                toBottom = ValueFormatter.FormatNullableInt(value);
                break;
            case 401:
                rectLeft = ValueFormatter.FormatNullableInt(value);
                break;
            case 402:
                rectTop = ValueFormatter.FormatNullableInt(value);
                break;
            case 403:
                rectRight = ValueFormatter.FormatNullableInt(value);
                break;
            case 404:
                rectBottom = ValueFormatter.FormatNullableInt(value);
                break;
            case 405:
                dimensionType = EnumConverter.gwo((WelriTec.Fields.Shape.FillDimensionType)value);
                break;
            case 407:
                shadeColors = ValueFormatter.FormatEntryList((FontEntry[])value);
                break;
            case 408:
                originX = ValueFormatter.FormatNullableInt(value);
                break;
            case 409:
                originY = ValueFormatter.FormatNullableInt(value);
                break;
            case 410:
                shapeOriginX = ValueFormatter.FormatNullableInt(value);
                break;
            case 411:
                shapeOriginY = ValueFormatter.FormatNullableInt(value);
                break;
            case 412:
                if (((int)value) == 1073741835)
                {
                    shadeType = Spire.CompoundFile.Doc.ClipboardData.b("", num);
                }
                else
                {
                    shadeType = Spire.CompoundFile.Doc.ClipboardData.b("", num);
                }
                break;
            case 414:
                propertyCount -= 1;
                break;
            case 415:
                propertyCount -= 1;
                break;
            case 422:
                propertyCount -= 1;
                break;
            case 441:
                // Only a true value is stored and counted. A false value leaves firstToggle
                // unchanged and takes back the increment.
                if ((bool)value)
                {
                    firstToggle = ValueFormatter.FormatBoxedBool(value);
                }
                else
                {
                    propertyCount -= 1;
                }
                break;
            case 442:
                if ((bool)value)
                {
                    secondToggle = ValueFormatter.FormatBoxedBool(value);
                }
                else
                {
                    propertyCount -= 1;
                }
                break;
            case 443:
                // Ids 443 to 446 always store their value but never count. The stored strings are
                // still written by WriteLineStyle or WriteShapeProperties wherever those methods
                // read them.
                thirdToggle = ValueFormatter.FormatBoxedBool(value);
                propertyCount -= 1;
                break;
            case 444:
                fourthToggle = ValueFormatter.FormatBoxedBool(value);
                propertyCount -= 1;
                break;
            case 445:
                fifthToggle = ValueFormatter.FormatBool((bool)value);
                propertyCount -= 1;
                break;
            case 446:
                sixthToggle = ValueFormatter.FormatBoxedBool(value);
                propertyCount -= 1;
                break;
            case 447:
                seventhToggle = ValueFormatter.FormatBoxedBool(value);
                break;
            case 4111:
                // The cast keeps the caller's array reference. Later changes to that array show
                // through ImageData.
                imageData = (byte[])value;
                break;
        }
    }

    /// <summary>
    /// The thirdToggle value is written only when lqy is not a Line. The fill colour is written for
    /// every shape. Both use whatever ApplyAttribute has stored so far, including null.
    /// </summary>
    internal void WriteLineStyle()
    {
        int num = 9;
        if (lqy.ept() != WelriTec.Fields.Shape.ShapeType.Line)
        {
            writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), thirdToggle);
        }
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), fillColor);
    }

    internal void WriteShapeProperties()
    {
        int num = 19;
        // Guard so that a shape whose attributes all net to zero, or that received none, writes
        // nothing at all, not even the opening call below.
        if (propertyCount <= 0)
        {
            return;
        }
        writer.__nef2d127de37b942baad06145(Spire.CompoundFile.Doc.ClipboardData.b("", num));
        // The key for description comes from options rather than from ClipboardData.b.
        writer.igt(options.__nd4735e3a265e16eee03f5971(), description);
        // The blip name is written only alongside a description. Without a description it is
        // skipped even when id 391 supplied one.
        if (description != null)
        {
            writer.__ne7f6c011776e8db7cd330b54(Spire.CompoundFile.Doc.ClipboardData.b("", num), blipName);
        }
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), fillOpacity);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), backColor);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), backOpacity);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), dimensionType);
        // Each origin pair is passed to igv together, so one member of a pair is written in the
        // same call as the other.
        writer.igv(Spire.CompoundFile.Doc.ClipboardData.b("", num), originX, originY);
        writer.igv(Spire.CompoundFile.Doc.ClipboardData.b("", num), shapeOriginX, shapeOriginY);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), firstToggle);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), secondToggle);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), angle);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), shadeColors);
        // The toLeft/toTop pair, followed by an extra call with an empty string, is written when
        // at least one side was supplied. When both are null, both calls are skipped.
        if (toLeft != null || toTop != null)
        {
            writer.igv(Spire.CompoundFile.Doc.ClipboardData.b("", num), toLeft, toTop);
            writer.__ne7f6c011776e8db7cd330b54(Spire.CompoundFile.Doc.ClipboardData.b("", num), "");
        }
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), shadeType);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), focus);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), fillType);
        writer.igt(Spire.CompoundFile.Doc.ClipboardData.b("", num), seventhToggle);
        // This block runs only when id 384 reported ShadeCenter or ShadeUnscale at some point. It
        // builds a four-entry array for igu.
        if (isShadeCenter || isShadeUnscale)
        {
            object[] values = new object[4];
            values[0] = Spire.CompoundFile.Doc.ClipboardData.b("", num);
            values[1] = Spire.CompoundFile.Doc.ClipboardData.b("", num);
            values[2] = Spire.CompoundFile.Doc.ClipboardData.b("", num);
            // If both flags were set by two 384 calls with different values, isShadeCenter decides
            // the last entry.
            values[3] = isShadeCenter ? Spire.CompoundFile.Doc.ClipboardData.b("", num) : Spire.CompoundFile.Doc.ClipboardData.b("", num);
            writer.igu(Spire.CompoundFile.Doc.ClipboardData.b("", num), values);
        }
        writer.__n2c624232cdd221771294dfbb();
    }
}
