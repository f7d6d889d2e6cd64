/*
 * Typed view of one XMP structure node, built by the base constructor from metadata, parent node,
 * prefix, name and namespace. Key and value names come from DefinedItems. Every accessor goes
 * through ceb with a DefinedItems entry: floats are read with rxy, strings with rxw, and all
 * setters write with rxx. String setters reject null with ArgumentNullException before writing,
 * while float setters accept any value.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

class IccColorStructure : LanvoDex.Xmp.XmpStructure
{
    #region Mandatory Items
    /// <summary>
    /// Key and value names are looked up in DefinedItems rather than stored, so they follow that
    /// table's contents.
    /// </summary>
    protected override string GetKeyName()
    {

        return DefinedItems[13];

    }

    protected override string GetValueName()
    {

        return DefinedItems[8];

    }
    #endregion
    #region Defined Items
    /// <summary>
    /// The float is read through rxy on the item that ceb returns for the named entry. No default
    /// or range check is applied here.
    /// </summary>
    public float GetFloatValue1()
    {

        return this.ceb(DefinedItems[15]).rxy();
    }

    /// <summary>
    /// Float setters do no validation, so values such as NaN or negatives reach rxx as given.
    /// </summary>
    public void SetFloatValue1(float value)
    {

        this.ceb(DefinedItems[18]).rxx(value);
    }

    public float GetFloatValue2()
    {

        return this.ceb(DefinedItems[17]).rxy();
    }

    public void SetFloatValue2(float value)
    {

        this.ceb(DefinedItems[10]).rxx(value);

    }

    public float GetFloatValue3()
    {

        return this.ceb(DefinedItems[15]).rxy();
    }

    public void SetFloatValue3(float value)
    {

        this.ceb(DefinedItems[8]).rxx(value);

    }

    public float GetFloatValue4()
    {

        return this.ceb(DefinedItems[14]).rxy();
    }

    public void SetFloatValue4(float value)
    {

        this.ceb(DefinedItems[10]).rxx(value);

    }

    public float GetFloatValue5()
    {

        return this.ceb(DefinedItems[14]).rxy();
    }

    public void SetFloatValue5(float value)
    {

        this.ceb(DefinedItems[16]).rxx(value);

    }
    public float GetFloatValue6()
    {

        return this.ceb(DefinedItems[4]).rxy();
    }

    public void SetFloatValue6(float value)
    {

        this.ceb(DefinedItems[2]).rxx(value);

    }
    public float GetFloatValue7()
    {

        return this.ceb(DefinedItems[8]).rxy();
    }

    public void SetFloatValue7(float value)
    {

        this.ceb(DefinedItems[0]).rxx(value);

    }
    public float GetFloatValue8()
    {

        return this.ceb(DefinedItems[13]).rxy();
    }

    public void SetFloatValue8(float value)
    {

        this.ceb(DefinedItems[8]).rxx(value);

    }
    public float GetFloatValue9()
    {

        return this.ceb(DefinedItems[12]).rxy();
    }

    public void SetFloatValue9(float value)
    {

        this.ceb(DefinedItems[4]).rxx(value);

    }
    public float GetFloatValue10()
    {

        return this.ceb(DefinedItems[15]).rxy();
    }

    public void SetFloatValue10(float value)
    {

        this.ceb(DefinedItems[12]).rxx(value);

    }
    public string GetStringValue1()
    {

        return this.ceb(DefinedItems[13]).rxw();
    }

    /// <summary>
    /// Null is rejected up front so rxx never receives null. The exception's parameter name is the
    /// same DefinedItems entry the value is written under.
    /// </summary>
    public void SetStringValue1(string value)
    {

        if (value == null)
        {

            throw new ArgumentNullException(DefinedItems[11]);

        }
        this.ceb(DefinedItems[11]).rxx(value);
    }

    public string GetStringValue2()
    {

        return this.ceb(DefinedItems[16]).rxw();
    }

    public void SetStringValue2(string value)
    {

        if (value == null)
        {

            throw new ArgumentNullException(DefinedItems[8]);

        }

        this.ceb(DefinedItems[8]).rxx(value);
    }

    public string GetStringValue3()
    {

        return this.ceb(DefinedItems[5]).rxw();
    }

    public void SetStringValue3(string value)
    {

        if (value == null)
        {

            throw new ArgumentNullException(DefinedItems[19]);

        }

        this.ceb(DefinedItems[19]).rxx(value);
    }
    #endregion

    /// <summary>
    /// All arguments are forwarded to the base unchanged, including insert.
    /// </summary>
    internal IccColorStructure(LanvoDex.Xmp.XmpMetadata metadata, XmlNode parent, string prefix, string name, string namespaceUri, bool insert)

        : base(metadata, parent, prefix, name, namespaceUri, insert)
    {

    }

    /// <summary>
    /// Empty, so this class sets up no entities of its own.
    /// </summary>
    protected override void InitializeEntities()
    {

    }
}
