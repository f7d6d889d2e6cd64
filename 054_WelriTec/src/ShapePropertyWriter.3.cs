/*
 * Buffers a shape's fill settings and writes them out through a ClipboardDataWriter. SetProperty
 * receives numeric property ids with boxed values, converts most of them to strings and stores
 * them in fields, while counting how many of the calls should force output. WriteProperties later
 * emits the stored values in a fixed order between an opening call and a closing call, but only
 * when that count is positive; WriteLineProperties writes just the filled flag and the fill color.
 * All SetProperty calls, and any assignment to Name, must happen before WriteProperties for their
 * values to appear.
 */
using System.Drawing;
using Spire.CompoundFile.Doc;

internal partial class ShapePropertyWriter
{
    private readonly ClipboardDataWriter writer;
    private readonly spr201 context;
    /// <summary>
    /// Number of SetProperty calls that should trigger output; some ids increment and then
    /// decrement it at once, so they are stored without counting.
    /// </summary>
    private int changedCount;
    /// <summary>
    /// Raw bytes received under id 0x100f, exposed through PictureData rather than written by
    /// WriteProperties.
    /// </summary>
    private byte[] pictureData;
    private string name;
    /// <summary>
    /// SetProperty sets these flags from the fill type but never clears them; WriteProperties uses
    /// them to add an extra field group.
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
    private string sizeType;
    private string shadeColors;
    private string originX;
    private string originY;
    private string shapeOriginX;
    private string shapeOriginY;
    private string shadeType;
    private string recolorAsPicture;
    private string useShapeAnchor;
    private string filled;
    private string hitTestFill;
    private string fillShape;
    private string useRect;
    private string noHitTest;

    /// <summary>
    /// Keeps the shape, the output writer and the context that supplies the name key; nothing is
    /// written until WriteProperties or WriteLineProperties is called.
    /// </summary>
    internal ShapePropertyWriter(ShapeObject2 shape, ClipboardDataWriter writer, spr201 context)
    {
        this.writer = writer;
        this.lrn = shape;
        this.context = context;
    }

    /// <summary>
    /// Dispatches on the property id and unboxes value to the type each case casts to, so a value
    /// of another type throws InvalidCastException. A later call with the same id overwrites the
    /// stored string but adjusts the count again, so a duplicate counts twice.
    /// </summary>
    internal void SetProperty(int id, object value)
    {
        this.changedCount++;
        switch (id)
        {
            // Stores the formatted fill type and also flags the two shade variants that need the
            // extra field group at the end of WriteProperties.
            case 0x180:
                this.fillType = ShapeEnumFormatter.gxc((WelriTec.Fields.Shape.FillType)value);
                switch ((WelriTec.Fields.Shape.FillType)value)
                {
                    case WelriTec.Fields.Shape.FillType.ShadeCenter:
                        this.isShadeCenter = true;
                        break;

                    case WelriTec.Fields.Shape.FillType.ShadeUnscale:
                        this.isShadeUnscale = true;
                        break;
                }
                break;

            case 0x181:
                // The fill color is stored but does not count toward output on its own; it is
                // written by WriteLineProperties, not by WriteProperties.
                this.fillColor = ColorStringConverter.ToColorString((Color)value);
                this.changedCount--;
                break;

            case 0x182:
                this.fillOpacity = ValueConverter.tgc(value);
                break;

            case 0x183:
                this.backColor = ColorStringConverter.ToColorString((Color)value);
                break;

            case 0x184:
                this.backOpacity = ValueConverter.tgc(value);
                break;

            case 0x187:
                this.blipName = (string)value;
                break;

            case 0x18b:
                this.angle = ValueConverter.tgc(value);
                break;

            // Unlike its neighbours, focus is unboxed as int before conversion, so it must arrive
            // as a boxed int.
            case 0x18c:
                this.focus = ValueConverter.tgc((int)value);
                break;

            case 0x18d:
                this.toLeft = ValueConverter.tgc(value);
                break;

            case 0x18e:
                this.toTop = ValueConverter.tgc(value);
                break;

            case 0x18f:
                this.toRight = ValueConverter.tgc(value);
                break;

            case 400:
                this.toBottom = ValueConverter.tgc(value);
                break;

            case 0x191:
                this.rectLeft = ValueConverter.tgc(value);
                break;

            case 0x192:
                this.rectTop = ValueConverter.tgc(value);
                break;

            case 0x193:
                this.rectRight = ValueConverter.tgc(value);
                break;

            case 0x194:
                this.rectBottom = ValueConverter.tgc(value);
                break;

            case 0x195:
                this.sizeType = ShapeEnumFormatter.gxc((WelriTec.Fields.Shape.FillDimensionType)value);
                break;

            case 0x197:
                // Expects an array of ShapeStyle entries, which is converted into a single string.
                this.shadeColors = ValueConverter.tgb((ShapeStyle[])value);
                break;

            case 0x198:
                this.originX = ValueConverter.tgc(value);
                break;

            case 0x199:
                this.originY = ValueConverter.tgc(value);
                break;

            case 410:
                this.shapeOriginX = ValueConverter.tgc(value);
                break;

            case 0x19b:
                this.shapeOriginY = ValueConverter.tgc(value);
                break;

            case 0x19c:
                // The value is unboxed as int, so it must arrive as a boxed int.
                if ((int)value != 0x4000000B)
                {
                    this.shadeType = ClipboardData.b("", 19);
                }
                else
                {
                    this.shadeType = ClipboardData.b("", 19);
                }
                break;

            // These ids are accepted and ignored: the increment above is undone and nothing is
            // stored.
            case 0x19e:
            case 0x19f:
            case 0x1a6:
                this.changedCount--;
                break;

            // Only a true flag is stored and counted; false undoes the increment and leaves any
            // earlier value in place.
            case 0x1b9:
                if ((bool)value)
                {
                    this.recolorAsPicture = ValueConverter.tgb(value);
                }
                else
                {
                    this.changedCount--;
                }
                break;

            case 0x1ba:
                if ((bool)value)
                {
                    this.useShapeAnchor = ValueConverter.tgb(value);
                }
                else
                {
                    this.changedCount--;
                }
                break;

            // From here to 0x1be the flag is stored whatever its value but never counts toward
            // output; for example, calls that set only the fill color and filled leave
            // changedCount at 0, so WriteProperties writes nothing.
            case 0x1bb:
                this.filled = ValueConverter.tgb(value);
                this.changedCount--;
                break;

            case 0x1bc:
                this.hitTestFill = ValueConverter.tgb(value);
                this.changedCount--;
                break;

            case 0x1bd:
                this.fillShape = ValueConverter.tgb((bool)value);
                this.changedCount--;
                break;

            case 0x1be:
                this.useRect = ValueConverter.tgb(value);
                this.changedCount--;
                break;

            case 0x1bf:
                this.noHitTest = ValueConverter.tgb(value);
                break;

            // Any id not listed, including 0x100f, keeps the increment, so an unknown id on its
            // own is enough to make WriteProperties produce output.
            default:
                if (id == 0x100f)
                {
                    this.pictureData = (byte[])value;
                }
                break;
        }
    }

    /// <summary>
    /// Writes the filled flag only for shapes whose type is not Line, then writes the fill color in
    /// every case; changedCount plays no part here.
    /// </summary>
    internal void WriteLineProperties()
    {
        if (this.lrn.eqh() != WelriTec.Fields.Shape.ShapeType.Line)
        {
            this.writer.WriteStringValue(ClipboardData.b("", 16), this.filled);
        }
        this.writer.WriteStringValue(ClipboardData.b("", 16), this.fillColor);
    }

    /// <summary>
    /// Emits the buffered values in a fixed sequence, opened by the first writer call and closed by
    /// the last one, so the two must stay paired if steps are added or removed.
    /// </summary>
    internal void WriteProperties()
    {
        // Zero or a negative count means only non-counting ids were set, so the whole block,
        // including its opening and closing calls, is skipped.
        if (this.changedCount <= 0)
        {
            return;
        }

        this.writer.__nef2d127de37b942baad06145(ClipboardData.b("", 14));
        // The name is written under a key taken from the context rather than from ClipboardData.
        this.writer.WriteStringValue(this.context.__nd4735e3a265e16eee03f5971(), this.name);
        // The blip name is written only when Name has been assigned, so Name must be set before
        // this method runs.
        if (this.name != null)
        {
            this.writer.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 14), this.blipName);
        }

        this.writer.WriteStringValue(ClipboardData.b("", 14), this.fillOpacity);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.backColor);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.backOpacity);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.sizeType);
        // Both origin coordinates go out together as one X/Y pair, as do the shape origin values
        // below.
        this.writer.WriteFormattedPair(ClipboardData.b("", 14), this.originX, this.originY);
        this.writer.WriteFormattedPair(ClipboardData.b("", 14), this.shapeOriginX, this.shapeOriginY);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.recolorAsPicture);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.useShapeAnchor);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.angle);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.shadeColors);

        // The to-edge pair, together with the call after it, is written only when at least one of
        // its two halves was set.
        if (this.toLeft != null || this.toTop != null)
        {
            this.writer.WriteFormattedPair(ClipboardData.b("", 14), this.toLeft, this.toTop);
            this.writer.__ne7f6c011776e8db7cd330b54(ClipboardData.b("", 14), "");
        }

        this.writer.WriteStringValue(ClipboardData.b("", 14), this.shadeType);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.focus);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.fillType);
        this.writer.WriteStringValue(ClipboardData.b("", 14), this.noHitTest);

        // Adds a four-field group only for the shade center or shade unscale fill types; the first
        // three entries are fixed and the fourth is picked below.
        if (this.isShadeCenter || this.isShadeUnscale)
        {
            object[] fields = new object[4];
            fields[0] = ClipboardData.b("", 14);
            fields[1] = ClipboardData.b("", 14);
            fields[2] = ClipboardData.b("", 14);
            // When both flags are set, the shade center entry wins because it is tested first.
            if (this.isShadeCenter)
            {
                fields[3] = ClipboardData.b("", 14);
            }
            else
            {
                fields[3] = ClipboardData.b("", 14);
            }
            this.writer.WriteFields(ClipboardData.b("", 14), fields);
        }

        // Closes the block opened at the start of this method.
        this.writer.__n2c624232cdd221771294dfbb();
    }

    /// <summary>
    /// Bytes stored from id 0x100f, or null if that id was never set.
    /// </summary>
    internal byte[] PictureData
    {
        get { return this.pictureData; }
    }

    /// <summary>
    /// Read by WriteProperties both as a written value and as the condition for writing the blip
    /// name.
    /// </summary>
    internal string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }
}
