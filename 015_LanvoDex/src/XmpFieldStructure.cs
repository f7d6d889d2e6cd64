/*
 * Exposes the fields of one XMP structure node as typed accessors. Each call looks up a simple
 * property or array by a fixed name through the base class and then reads or writes its value, so
 * nothing is cached here. The string setters reject null with ArgumentNullException before
 * touching any property, while the boolean setter has no check. The constructor forwards every
 * argument to the base.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

class XmpFieldStructure : XmpStructure
{
    protected override string Creator()
    {
        return "xmpTPg";
    }

    protected override string Producer()
    {
        return "xmpTPg";
    }

    public string Description()
    {
        XmpValue property = GetSimpleProperty("CyanInk");
        return property.GetString();
    }

    public void Keywords(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("value");
        }
        XmpValue property = GetSimpleProperty("BlackInk");

        property.SetValue(A_0);
    }

    public string Label()
    {
        XmpValue property = GetSimpleProperty("ProcessColorName");

        return property.GetString();
    }

    public void Caption(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("value");
        }
        // Writes ProcessColorName, which is the same property that Label() reads.
        XmpValue property = GetSimpleProperty("ProcessColorName");

        property.SetValue(A_0);
    }

    public string Subject()
    {
        XmpValue property = GetSimpleProperty("ColorType");

        return property.GetString();
    }

    public void Description(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("value");
        }
        XmpValue property = GetSimpleProperty("ColorName");

        property.SetValue(A_0);
    }

    public string Author()
    {
        XmpValue property = GetSimpleProperty("BlackInkName");

        return property.GetString();
    }

    public void Label(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("value");
        }
        XmpValue property = GetSimpleProperty("CyanInkName");

        property.SetValue(A_0);
    }

    public string Keywords()
    {
        XmpValue property = GetSimpleProperty("MagentaInkName");

        return property.GetString();
    }

    public void Author(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("value");
        }
        XmpValue property = GetSimpleProperty("YellowInkName");

        property.SetValue(A_0);
    }

    public bool Enabled()
    {
        // GetBoolean converts the Swatches value, while the Enabled setter below writes the Id
        // property instead.
        XmpValue property = GetSimpleProperty("Swatches");

        return property.GetBoolean();
    }

    public void Enabled(bool A_0)
    {
        // Needs no null check, because bool is a value type.
        XmpValue property = GetSimpleProperty("Id");
        property.SetValue(A_0);
    }

    public string Caption()
    {
        XmpValue property = GetSimpleProperty("SwatchName");

        return property.GetString();
    }

    public void Creator(string A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("value");
        }
        // Stores the string in ModDate. The parameterless Creator() is the protected override that
        // returns the fixed text xmpTPg and does not read this value.
        XmpValue property = GetSimpleProperty("ModDate");

        property.SetValue(A_0);
    }

    public XmpArray Languages()
    {
        XmpArray array = GetArray("Versions", XmpArrayType.Seq);

        return array;
    }

    /// <summary>
    /// All six arguments go straight to the XmpStructure base constructor, and nothing else is set
    /// here.
    /// </summary>
    internal XmpFieldStructure(XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)
        : base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }

    /// <summary>
    /// This empty override adds no initialization step of its own.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
