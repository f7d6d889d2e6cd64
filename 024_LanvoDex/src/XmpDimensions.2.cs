/*
 * Exposes an XMP dimensions structure as typed accessors over named simple properties. Float
 * fields are read through GetFloat and written as floats, and text fields are read through
 * GetString and written as strings. Every property name, plus the namespace URI and the prefix,
 * comes from PdfNamedAction.Decrypt with an index. Text setters throw ArgumentNullException on
 * null before touching any property, while float setters accept any value. The constructor places
 * the structure under a given XML parent node, and InitializeEntities adds nothing of its own.
 */
using System;
using System.Text;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class XmpDimensions : LanvoDex.Xmp.XmpStructure
{
    /// <summary>
    /// The namespace URI and the prefix together qualify the structure's fields, and both are
    /// resolved again on every call rather than stored.
    /// </summary>
    protected override string NamespaceUri()
    {
        return PdfNamedAction.Decrypt("", 16);
    }

    protected override string Prefix()
    {
        return PdfNamedAction.Decrypt("", 17);
    }
    /// <summary>
    /// Each float getter resolves its property name afresh and returns whatever GetFloat converts
    /// the stored value to.
    /// </summary>
    public float Width()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 5)).GetFloat();
    }
    /// <summary>
    /// Float setters store the value as given with no range check, so a zero or negative width is
    /// written unchanged.
    /// </summary>
    public void Width(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 6)).SetValue(value);
    }
    public float Height()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 10)).GetFloat();
    }
    public void Height(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 9)).SetValue(value);
    }
    public float Top()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 17)).GetFloat();
    }
    public void Top(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 12)).SetValue(value);
    }
    public float Left()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 5)).GetFloat();
    }
    public void Left(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 11)).SetValue(value);
    }
    public float Right()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 8)).GetFloat();
    }
    public void Right(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 10)).SetValue(value);
    }
    public float Bottom()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 14)).GetFloat();
    }
    public void Bottom(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 11)).SetValue(value);
    }
    public float Depth()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 14)).GetFloat();
    }
    public void Depth(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 0)).SetValue(value);
    }
    /// <summary>
    /// Scale, ScaleX and ScaleY are three separate properties, so setting Scale does not change
    /// ScaleX or ScaleY, and setting either of those does not change Scale.
    /// </summary>
    public float Scale()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 9)).GetFloat();
    }
    public void Scale(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 7)).SetValue(value);
    }
    public float ScaleX()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 5)).GetFloat();
    }
    public void ScaleX(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 18)).SetValue(value);
    }
    public float ScaleY()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 19)).GetFloat();
    }
    public void ScaleY(float value)
    {
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 10)).SetValue(value);
    }
    /// <summary>
    /// Unit, Name and Description are the text fields, and their getters return GetString's result
    /// without a null check of their own.
    /// </summary>
    public string Unit()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 12)).GetString();
    }
    public void Unit(string value)
    {
        // Because the null check comes first, a rejected call leaves the stored unit as it was.
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 18));
        }
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 18)).SetValue(value);
    }
    public string Name()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 4)).GetString();
    }
    public void Name(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 17));
        }
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 17)).SetValue(value);
    }
    public string Description()
    {
        return this.GetSimpleProperty(PdfNamedAction.Decrypt("", 6)).GetString();
    }
    public void Description(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(PdfNamedAction.Decrypt("", 8));
        }
        this.GetSimpleProperty(PdfNamedAction.Decrypt("", 8)).SetValue(value);
    }

    /// <summary>
    /// Overrides the base hook with an empty body, so no fields are set up here and each one is
    /// reached only through its accessor.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
    /// <summary>
    /// The parent node, the naming arguments and insideArray all go straight to the base
    /// constructor, which decides where the structure sits.
    /// </summary>
    internal XmpDimensions(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri, bool insideArray) : base(metadata, parent, prefix, localName, namespaceUri, insideArray)
    {
    }
}
