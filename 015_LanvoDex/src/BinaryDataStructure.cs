/*
 * Wraps an XMP structure whose properties read or write values through the object that fnf returns
 * for a string key. Floats use GetFloat and SetFloat, text uses GetText and SetText, and the byte
 * array is kept as Base64 text. The constructor passes all six arguments straight to the
 * XmpStructure base, and InitializeEntities adds nothing.
 */
using LanvoDex.Xmp;
using System;

class BinaryDataStructure : XmpStructure
{
    protected override string NamespacePrefix
    {
        get {
            return "";
        }
    }

    protected override string NamespaceUri
    {
        get {
            return "";
        }
    }

    public float Offset
    {
        get {
            return this.fnf("j862329db6").GetFloat();
        }
        set {
            this.fnf("qb2d6e14ee").SetFloat(value);
        }
    }

    public float Scale
    {
        set {
            this.fnf("qb2d6e14ee").SetFloat(value);
        }
    }

    /// <summary>
    /// Read-only, and it reads under the same key that the Scale setter writes.
    /// </summary>
    public float Ratio
    {
        get {
            return this.fnf("qb2d6e14ee").GetFloat();
        }
    }

    public string Title
    {
        get {
            return this.fnf("o508d57330").GetText();
        }
        set {
            if (this.Title == null) {
                throw new ArgumentNullException("w360fdd7c1");
            }
            this.fnf("qb2d6e14ee").SetText(value);
        }
    }

    /// <summary>
    /// Convert.FromBase64String throws FormatException when the stored text is not valid Base64,
    /// and the setter encodes the array with Convert.ToBase64String before storing it as text.
    /// </summary>
    public byte[] Data
    {
        get {
            return System.Convert.FromBase64String(this.fnf("c328c590d9").GetText());
        }
        set {
            if (this.Data == null) {
                throw new ArgumentNullException("qb2d6e14ee");
            }
            this.fnf("qb2d6e14ee").SetText(System.Convert.ToBase64String(value));
        }
    }

    internal BinaryDataStructure(XmpMetadata A_0, System.Xml.XmlNode A_1, string A_2, string A_3, string A_4, bool A_5) : 
            base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }

    protected override void InitializeEntities()
    {
        return;
    }
}
