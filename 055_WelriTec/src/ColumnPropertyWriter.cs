/*
 * Collects picture properties by numeric id and later writes them as one markup element through
 * the writer passed in. Callers first feed values through SetProperty and the name setters, which
 * only store converted strings, bytes or names in fields. WriteProperties then reads those fields
 * in a fixed order and emits them, and the getters expose the stored image and names. Nothing is
 * written until WriteProperties is called, and calling it again writes the same stored fields
 * again.
 */
using WelriTec.Collections;
using System.Drawing;
internal partial class ColumnPropertyWriter
{
    private readonly StyleSource styleSource;

    private byte[] imageData;



    /// <summary>
    /// Set only through SetSecondaryName, never by any id in SetProperty, and written first in
    /// WriteProperties.
    /// </summary>
    private string secondaryName;

    private string description;

    private string primaryName;

    private string cropTop;

    private string cropBottom;

    private string cropLeft;

    private string cropRight;

    private string chromaKey;

    private string gain;

    private string blackLevel;

    private string gamma;

    private string embossColor;

    private string firstFlag;

    private string secondFlag;

    private string grayscale;

    private string biLevel;

    private string thirdFlag;

    private string recolorTarget;

    /// <summary>
    /// The shape and writer are kept in eri and erh, and styleSource supplies the names used for
    /// the two name entries.
    /// </summary>
    internal ColumnPropertyWriter(ShapeObject2 shape, MarkupWriter writer, StyleSource styleSource)
    {
        this.erh = writer;
        this.eri = shape;
        this.styleSource = styleSource;
    }

    /// <summary>
    /// Each recognised id overwrites its own field, so a repeated id keeps only the last value,
    /// while unknown ids fall to default and are ignored. The casts throw InvalidCastException when
    /// value is not of the expected boxed type, such as a Color for 263 or an int for 268 and 282.
    /// </summary>
    internal void SetProperty(int propertyId, object value)
    {
        switch (propertyId)
        {
            case 256:
                this.cropTop = ValueConverter.ᜁ(value);
                return;
            case 257:
                this.cropBottom = ValueConverter.ᜁ(value);
                return;
            case 258:
                this.cropLeft = ValueConverter.ᜁ(value);
                return;
            case 259:
                this.cropRight = ValueConverter.ᜁ(value);
                return;
            case 263:
                this.chromaKey = ColorBoxer.ᜁ((System.Drawing.Color)value);
                return;
            case 264:
                this.gain = ValueConverter.ᜁ(value);
                return;
            case 265:
                this.blackLevel = ValueConverter.ᜁ(value);
                return;
            case 266:
                this.gamma = ValueConverter.ᜁ(value);
                return;
            case 268:
                {
                    Color color = Color.FromArgb((int)value);
                    // The int is read as ARGB and rebuilt with red and blue swapped and alpha
                    // fixed at 239; for example 0x000000FF (blue 255, red 0) becomes red 255, blue
                    // 0, alpha 239.
                    this.embossColor = ColorBoxer.ᜁ(Color.FromArgb(239, (int)color.B, (int)color.G, (int)color.R));
                    return;
                }
            case 282:
                {
                    Color color2 = Color.FromArgb((int)value);
                    // Same red and blue swap as the emboss color, but the alpha of the input is
                    // kept instead of being replaced.
                    this.recolorTarget = ColorBoxer.ᜁ(Color.FromArgb((int)color2.A, (int)color2.B, (int)color2.G, (int)color2.R));
                    return;
                }
            case 313:
                this.firstFlag = ValueConverter.ᜀ(value);
                return;
            case 316:
                this.secondFlag = ValueConverter.ᜀ(value);
                return;
            case 317:
                this.grayscale = ValueConverter.ᜁ(value, false);
                return;
            case 318:
                this.biLevel = ValueConverter.ᜁ(value, false);
                return;
            case 319:
                this.thirdFlag = ValueConverter.ᜀ(value);
                return;
            case 4102:
                // The array is stored by reference, and GetImage hands back this same reference.
                this.imageData = (byte[])value;
                return;
            case 4103:
                this.description = (string)value;
                return;
            case 4104:
                this.primaryName = (string)value;
                return;
            default:
                return;
        }
    }

    internal void WriteProperties()
    {
        int stringKey = 15;
        // With no image, no primary name and no emboss color, nothing at all is written, even when
        // crop, gain or other values were set.
        if (this.imageData == null && this.primaryName == null && this.embossColor == null)
        {
            return;
        }
        // Every later write sits between this call and the ᜈ call at the end, so any new entry
        // belongs before that final call.
        this.erh.ᜉ(ColumnCollection.b("", stringKey));
        this.erh.WriteNonEmpty(this.styleSource.ᜂ(), this.secondaryName);
        // The primary name is written only alongside image data and only when it differs from the
        // secondary name, so two equal names appear once.
        if (this.imageData != null && this.primaryName != this.secondaryName)
        {
            this.erh.WriteNonEmpty(this.styleSource.ᜃ(), this.primaryName);
        }
        // The description goes through ᜅ rather than WriteNonEmpty, unlike the entries that
        // follow.
        this.erh.ᜅ(ColumnCollection.b("", stringKey), this.description);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.cropTop);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.cropBottom);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.cropLeft);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.cropRight);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.chromaKey);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.gain);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.blackLevel);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.gamma);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.grayscale);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.biLevel);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.embossColor);
        this.erh.WriteNonEmpty(ColumnCollection.b("", stringKey), this.recolorTarget);
        this.erh.ᜈ();
    }

    internal byte[] GetImage()
    {
        return this.imageData;
    }

    internal string GetSecondaryName()
    {
        return this.secondaryName;
    }

    internal void SetSecondaryName(string value)
    {
        this.secondaryName = value;
    }

    internal string GetPrimaryName()
    {
        return this.primaryName;
    }

    internal void SetPrimaryName(string value)
    {
        this.primaryName = value;
    }
}
