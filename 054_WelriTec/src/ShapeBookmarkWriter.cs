/*
 * Collects the picture settings of one shape, passed in as numeric property ids with boxed values,
 * into string fields, then writes them as a single line through a Utf8RtfWriter. Callers feed
 * properties through ApplyShapeProperty and may set Name and OriginalName before WriteBookmark
 * reads that state; values applied later only appear if WriteBookmark runs again. The image entry
 * comes from EmbeddedObjectExporter.AddShapeImage when the context has options and the shape holds
 * an image; otherwise the current and original names decide it. The tag string for every entry
 * comes from BookmarkStart.b.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ShapeBookmarkWriter
{
    private readonly Utf8RtfWriter _writer;
    private readonly WelriTec.Fields.Shape.ShapeBase _shape;
    private readonly IPicturePartContext _model;
    /// <summary>
    /// Set only by property 0x1006; together with _name and _embossColor it decides whether
    /// WriteBookmark writes anything at all.
    /// </summary>
    private byte[] _imageData;
    private string _originalName;
    private string _title;
    private string _name;
    private string _cropTop;
    private string _cropBottom;
    private string _cropLeft;
    private string _cropRight;
    private string _chromaKey;
    private string _gain;
    private string _blackLevel;
    private string _gamma;
    private string _embossColor;
    private string _pictureFlag1;
    private string _pictureFlag2;
    private string _grayscale;
    private string _biLevel;
    private string _pictureFlag3;
    private string _recolorTarget;

    internal ShapeBookmarkWriter(WelriTec.Fields.Shape.ShapeBase shape, Utf8RtfWriter writer, IPicturePartContext model)
    {
        this._writer = writer;
        this._shape = shape;
        this._model = model;
    }

    internal void ApplyShapeProperty(int property, object value)
    {
        // Ids outside the listed cases reach default and are ignored. A boxed value of the wrong
        // type for its case makes the cast throw InvalidCastException.
        switch (property)
        {
            case 0x100:
                this._cropTop = PropertyFormatter.FormatNullableInt(value);
                return;

            case 0x101:
                this._cropBottom = PropertyFormatter.FormatNullableInt(value);
                return;

            case 0x102:
                this._cropLeft = PropertyFormatter.FormatNullableInt(value);
                return;

            case 0x103:
                this._cropRight = PropertyFormatter.FormatNullableInt(value);
                return;

            case 0x107:
                this._chromaKey = CssColorCodec.ToCssString((Color) value);
                return;

            case 0x108:
                this._gain = PropertyFormatter.FormatNullableInt(value);
                return;

            case 0x109:
                this._blackLevel = PropertyFormatter.FormatNullableInt(value);
                return;

            case 0x10a:
                this._gamma = PropertyFormatter.FormatNullableInt(value);
                return;

            case 0x10c:
            {
                // The int is read as ARGB, then rebuilt with red and blue swapped and alpha fixed
                // at 239. Example: input 0x000000FF, which is blue in ARGB terms, becomes a color
                // with red 255.
                Color emboss = Color.FromArgb((int) value);
                this._embossColor = CssColorCodec.ToCssString(Color.FromArgb(239, emboss.B, emboss.G, emboss.R));
                return;
            }

            case 0x11a:
            {
                Color recolor = Color.FromArgb((int) value);
                // Uses the same red and blue swap as the emboss color, but keeps the input alpha.
                this._recolorTarget = CssColorCodec.ToCssString(Color.FromArgb(recolor.A, recolor.B, recolor.G, recolor.R));
                return;
            }

            case 0x139:
                this._pictureFlag1 = PropertyFormatter.FormatNullableBool(value);
                return;

            case 0x13c:
                this._pictureFlag2 = PropertyFormatter.FormatNullableBool(value);
                return;

            case 0x13d:
                this._grayscale = PropertyFormatter.FormatChangedBool(value, false);
                return;

            case 0x13e:
                this._biLevel = PropertyFormatter.FormatChangedBool(value, false);
                return;

            case 0x13f:
                this._pictureFlag3 = PropertyFormatter.FormatNullableBool(value);
                return;

            case 0x1006:
                this._imageData = (byte[]) value;
                return;

            case 0x1007:
                this._title = (string) value;
                return;

            case 0x1008:
                this._name = (string) value;
                return;

            default:
                break;
        }
    }

    internal void WriteBookmark()
    {
        // Nothing is written unless image data, a name or an emboss color was supplied; crop
        // values, a title or other settings alone are not enough.
        if ((this._imageData == null) && (this._name == null) && (this._embossColor == null))
        {
            return;
        }
        this._writer.WriteText(BookmarkStart.b("", 18));
        EmbeddedObjectExporter extension = this._model as EmbeddedObjectExporter;
        // Image shapes, or shapes that report HasImage, hand the image bytes to the exporter and
        // write the name AddShapeImage returns instead of the names kept here.
        if ((extension.Options != null) && (((this._shape as ShapeObject).ShapeType == ShapeType.Image) || (this._shape as ShapeObject).HasImage))
        {
            this._writer.WriteNonEmptyText(this._model.PictureExtension, extension.AddShapeImage(this.ImageData, this._shape as ShapeObject));
        }
        else
        {
            // A renamed image writes its new name under the picture prefix, in addition to the
            // extension entry that follows.
            if ((this._imageData != null) && (this._name != this._originalName))
            {
                this._writer.WriteNonEmptyText(this._model.PicturePrefix, this._name);
            }
            // An unchanged name without image data writes an empty extension value; every other
            // combination writes the original name.
            if ((this._imageData == null) && (this._name == this._originalName))
            {
                this._writer.WriteNonEmptyText(this._model.PictureExtension, "");
            }
            else
            {
                this._writer.WriteNonEmptyText(this._model.PictureExtension, this._originalName);
            }
        }
        // The title goes through WriteAttribute and the rest through WriteNonEmptyText, in this
        // fixed order, and EndLine closes the single output line.
        this._writer.WriteAttribute(BookmarkStart.b("", 18), this._title);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._cropTop);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._cropBottom);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._cropLeft);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._cropRight);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._chromaKey);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._gain);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._blackLevel);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._gamma);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._grayscale);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._biLevel);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._embossColor);
        this._writer.WriteNonEmptyText(BookmarkStart.b("", 18), this._recolorTarget);
        this._writer.EndLine();
    }

    internal byte[] ImageData
    {
        get { return this._imageData; }
    }

    internal string OriginalName
    {
        get { return this._originalName; }
        set { this._originalName = value; }
    }

    internal string Name
    {
        get { return this._name; }
        set { this._name = value; }
    }
}
