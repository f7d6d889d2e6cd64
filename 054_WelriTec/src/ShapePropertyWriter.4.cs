/*
 * Gathers a shape's fill settings one numbered property at a time and later writes them out
 * through a DocumentWriter. ApplyProperty turns each value into a string field, with colors going
 * through ColorFormatter, enums through FillConverter and the rest through PropertyConverter. It
 * also keeps a running count of the properties that should make the fill block appear.
 * WriteShapeProperties then emits the stored strings in a fixed order, and WriteLineProperties
 * writes the filled flag and the fill color on their own. All ApplyProperty calls and any PageLink
 * assignment must come before either write method, because both only read the stored fields.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System.Drawing;

internal class ShapePropertyWriter
{
    private readonly DocumentWriter writer;
    private readonly ShapeBase shape;
    private readonly sprṖ context;
    /// <summary>
    /// Each ApplyProperty call adds one, and some branches take it back; WriteShapeProperties
    /// writes nothing unless the result is above zero.
    /// </summary>
    private int propertyCount;
    /// <summary>
    /// Raw bytes from property id 4111, handed to the package when the picture entry is written.
    /// </summary>
    private byte[] pictureData;
    /// <summary>
    /// Set only through PageLink; when it is non-null it also causes fillBlipName to be written.
    /// </summary>
    private string pageLink;
    /// <summary>
    /// Set by fill type ShadeCenter or ShadeUnscale; either one adds a four-value entry at the end
    /// of WriteShapeProperties.
    /// </summary>
    private bool isShadeCenter;
    private bool isShadeUnscale;
    private string fillType;
    private string fillColor;
    private string fillOpacity;
    private string fillBackColor;
    private string fillBackOpacity;
    private string fillBlipName;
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
    private string shadeColors;
    private string originX;
    private string originY;
    private string shapeOriginX;
    private string shapeOriginY;
    private string shadeType;
    private string recolor;
    private string rotateWithShape;
    private string filled;
    private string fillAlignShape;
    private string fillUseRect;
    private string fillHitTest;
    private string fillDetectBounds;

    internal ShapePropertyWriter(ShapeBase shape, DocumentWriter writer, sprṖ context)
    {
        this.writer = writer;
        this.shape = shape;
        this.context = context;
    }

    /// <summary>
    /// Stores one property by id, casting value to the type that id expects, so a value of another
    /// type throws InvalidCastException. For the count, ids 385 and 443 alone give 1 - 1 + 1 - 1 =
    /// 0, and WriteShapeProperties writes nothing; adding id 386 raises it to 1.
    /// </summary>
    internal void ApplyProperty(int propertyId, object value)
    {
        // Every call counts first; branches that should not trigger the fill block undo it, while
        // the ids listed near the end and unknown ids keep the increment.
        ++this.propertyCount;
        switch (propertyId)
        {
            case 384:
                this.fillType = FillConverter.ᜀ((FillType) value);
                // The flags are only ever set, never cleared, so a later id 384 call with another
                // fill type leaves an earlier flag in place.
                if ((FillType) value == FillType.ShadeCenter)
                    this.isShadeCenter = true;
                else if ((FillType) value == FillType.ShadeUnscale)
                    this.isShadeUnscale = true;
                return;
            case 385:
                this.fillColor = ColorFormatter.ᜁ((Color) value);
                // Fill color is stored but not counted, and WriteLineProperties writes it whatever
                // the count is.
                --this.propertyCount;
                return;
            case 386:
                this.fillOpacity = PropertyConverter.ᜁ(value);
                return;
            case 387:
                this.fillBackColor = ColorFormatter.ᜁ((Color) value);
                return;
            case 388:
                this.fillBackOpacity = PropertyConverter.ᜁ(value);
                return;
            case 391:
                this.fillBlipName = (string) value;
                return;
            case 395:
                this.fillAngle = PropertyConverter.ᜁ(value);
                return;
            case 396:
                // Focus is cast to int before conversion, unlike the neighbouring ids that pass
                // the raw object.
                this.fillFocus = PropertyConverter.ᜁ((int) value);
                return;
            case 397:
                this.fillToLeft = PropertyConverter.ᜁ(value);
                return;
            case 398:
                this.fillToTop = PropertyConverter.ᜁ(value);
                return;
            case 399:
                this.fillToRight = PropertyConverter.ᜁ(value);
                return;
            case 400:
                this.fillToBottom = PropertyConverter.ᜁ(value);
                return;
            case 401:
                this.fillRectLeft = PropertyConverter.ᜁ(value);
                return;
            case 402:
                this.fillRectTop = PropertyConverter.ᜁ(value);
                return;
            case 403:
                this.fillRectRight = PropertyConverter.ᜁ(value);
                return;
            case 404:
                this.fillRectBottom = PropertyConverter.ᜁ(value);
                return;
            case 405:
                this.fillSizeType = FillConverter.ᜀ((FillDimensionType) value);
                return;
            case 407:
                // Gradient colors arrive as an EffectItem array and are flattened into a single
                // string.
                this.shadeColors = PropertyConverter.ᜀ((EffectItem[]) value);
                return;
            case 408:
                this.originX = PropertyConverter.ᜁ(value);
                return;
            case 409:
                this.originY = PropertyConverter.ᜁ(value);
                return;
            case 410:
                this.shapeOriginX = PropertyConverter.ᜁ(value);
                return;
            case 411:
                this.shapeOriginY = PropertyConverter.ᜁ(value);
                return;
            case 412:
                if ((int) value == 1073741835)
                    this.shadeType = BookmarkStart.b("", 7);
                else
                    this.shadeType = BookmarkStart.b("", 7);
                return;
            case 414:
            case 415:
            case 422:
                // These ids are accepted but neither stored nor counted.
                --this.propertyCount;
                return;
            case 441:
                // Recolor and rotate-with-shape are stored only when true; false leaves the field
                // null and removes the call from the count.
                if ((bool) value)
                    this.recolor = PropertyConverter.ᜀ(value);
                else
                    --this.propertyCount;
                return;
            case 442:
                if ((bool) value)
                    this.rotateWithShape = PropertyConverter.ᜀ(value);
                else
                    --this.propertyCount;
                return;
            case 443:
                this.filled = PropertyConverter.ᜀ(value);
                // Ids 443 to 446 are stored but not counted, so on their own they never make
                // WriteShapeProperties write; the value from 443 is still used by
                // WriteLineProperties.
                --this.propertyCount;
                return;
            case 444:
                this.fillAlignShape = PropertyConverter.ᜀ(value);
                --this.propertyCount;
                return;
            case 445:
                this.fillUseRect = PropertyConverter.ᜀ((bool) value);
                --this.propertyCount;
                return;
            case 446:
                this.fillHitTest = PropertyConverter.ᜀ(value);
                --this.propertyCount;
                return;
            case 447:
                this.fillDetectBounds = PropertyConverter.ᜀ(value);
                return;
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
                // These ids are accepted and counted, but nothing is stored.
                return;
            default:
                // Any other id still counts; only 4111 is kept, as the picture bytes.
                if (propertyId == 4111)
                    this.pictureData = (byte[]) value;
                return;
        }
    }

    /// <summary>
    /// Writes the filled flag for every shape type except Line, then the fill color, without
    /// looking at propertyCount.
    /// </summary>
    internal void WriteLineProperties()
    {
        if (this.shape.ShapeType != ShapeType.Line)
            this.writer.ᜃ(BookmarkStart.b("", 0), this.filled);
        this.writer.ᜃ(BookmarkStart.b("", 0), this.fillColor);
    }

    internal void WriteShapeProperties()
    {
        // No counted property means no fill block at all, even if uncounted fields such as
        // fillColor or filled hold values.
        if (this.propertyCount <= 0)
            return;
        // The ᜊ call here and the ᜐ call at the end bracket every entry written in between.
        this.writer.ᜊ(BookmarkStart.b("", 8));
        // The context is used as a DocumentPackage and package is dereferenced on the next line,
        // so this path needs the context to be one.
        DocumentPackage package = this.context as DocumentPackage;
        // When package.ᜁ() returns null the picture entry falls back to pageLink; otherwise the
        // package builds it from PictureData and the shape as a ShapeObject.
        if (package.ᜁ() == null)
            this.writer.ᜃ(this.context.ᜂ(), this.pageLink);
        else
            this.writer.ᜃ(this.context.ᜂ(), package.ᜀ(this.PictureData, this.shape as ShapeObject));
        // The blip name goes out only together with a page link.
        if (this.pageLink != null)
            this.writer.ᜇ(BookmarkStart.b("", 8), this.fillBlipName);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.fillOpacity);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.fillBackColor);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.fillBackOpacity);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.fillSizeType);
        // Each coordinate pair is passed as two values in one ᜂ call.
        this.writer.ᜂ(BookmarkStart.b("", 8), this.originX, this.originY);
        this.writer.ᜂ(BookmarkStart.b("", 8), this.shapeOriginX, this.shapeOriginY);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.recolor);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.rotateWithShape);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.fillAngle);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.shadeColors);
        // The to-point pair is written when either half is set, followed by an entry whose value
        // is an empty string.
        if (this.fillToLeft != null || this.fillToTop != null)
        {
            this.writer.ᜂ(BookmarkStart.b("", 8), this.fillToLeft, this.fillToTop);
            this.writer.ᜇ(BookmarkStart.b("", 8), "");
        }
        this.writer.ᜃ(BookmarkStart.b("", 8), this.shadeType);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.fillFocus);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.fillType);
        this.writer.ᜃ(BookmarkStart.b("", 8), this.fillDetectBounds);
        // If fill type ShadeCenter was applied, isShadeCenter is true and values[3] takes the
        // first choice below; when both flags are set, that first choice wins.
        if (this.isShadeCenter || this.isShadeUnscale)
        {
            object[] values = new object[4];
            values[0] = BookmarkStart.b("", 8);
            values[1] = BookmarkStart.b("", 8);
            values[2] = BookmarkStart.b("", 8);
            if (this.isShadeCenter)
                values[3] = BookmarkStart.b("", 8);
            else
                values[3] = BookmarkStart.b("", 8);
            this.writer.ᜀ(BookmarkStart.b("", 8), values);
        }
        this.writer.ᜐ();
    }

    /// <summary>
    /// Returns the id 4111 bytes, or null until that id has been applied.
    /// </summary>
    internal byte[] PictureData
    {
        get
        {
            return this.pictureData;
        }
    }

    /// <summary>
    /// Must be set before WriteShapeProperties for it to affect the picture entry and the blip
    /// name.
    /// </summary>
    internal string PageLink
    {
        get
        {
            return this.pageLink;
        }
        set
        {
            this.pageLink = value;
        }
    }
}
