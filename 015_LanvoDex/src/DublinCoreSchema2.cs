/*
 * Exposes a Dublin Core XMP schema as typed properties over string keys. fmn supplies scalar
 * properties that are read and written as text, fmp supplies array properties of the requested
 * XmpArrayType (Bag or Seq), and fmr supplies structure nodes. Text setters throw
 * ArgumentNullException for a null value before anything is written. CreateEntity extends base
 * creation by writing one scalar text value.
 */
using System;
using LanvoDex.Xmp;

using System.Linq;

class DublinCoreSchema2 : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get {
            return XmpSchemaType.DublinCoreSchema;
        }
    }

    protected override string SchemaPrefix
    {
        get {
            return "" + "";
        }
    }

    protected override string SchemaNamespaceUri
    {
        get {
            return "";
        }
    }

    /// <summary>
    /// BagArray and CreatorList request the identical key with the identical array type.
    /// </summary>
    public XmpArrayProperty2 BagArray
    {
        get {
            XmpArrayProperty2 result = this.fmp("qb2d6e14ee", XmpArrayType.Bag);
            return result;
        }
    }

    public string Creator
    {
        get {
            XmpScalarProperty result = this.fmn("o508d57330");
            return result.GetText();
        }
        set {
            if (value == null) {
                throw new ArgumentNullException("e1ccd4aadc");
            }
            this.fmn("o508d57330").SetText(value);
        }
    }

    /// <summary>
    /// Write-only: there is no getter for the value it stores.
    /// </summary>
    public string CreatorValue
    {
        set {
            if (value == null) {
                throw new ArgumentNullException("c3f8a48d3e");
            }
            this.fmn("j862329db6").SetText(value);
        }
    }

    /// <summary>
    /// Picks the array type for one key from the schema's current XML. When XmlData.InnerXml
    /// contains the searched substring the key is requested as a Bag, otherwise as a Seq, so the
    /// result depends on what the XML already holds at the time of the call.
    /// </summary>
    public XmpArrayProperty2 GetOrCreateArray
    {
        get {
            XmpArrayProperty2 result;
            if (this.XmlData.InnerXml.Contains(""))
            {
                result = this.fmp("qb2d6e14ee", XmpArrayType.Bag);
            }
            else
            {
                result = this.fmp("qb2d6e14ee", XmpArrayType.Seq);
            }
            return result;
        }
    }

    public XmpArrayProperty2 SeqArray
    {
        get {
            XmpArrayProperty2 result = this.fmp("r78adc40943", XmpArrayType.Seq);
            return result;
        }
    }

    /// <summary>
    /// Returns a structure node, through fmr, under the same key that BagArray requests as a Bag
    /// array.
    /// </summary>
    public XmpStructureNode GetStructure
    {
        get {
            XmpStructureNode result = this.fmr("qb2d6e14ee");
            return result;
        }
    }

    /// <summary>
    /// Read-only: it returns the text of the scalar under its key and has no setter.
    /// </summary>
    public string Description
    {
        get {
            XmpScalarProperty result = this.fmn("qb2d6e14ee");
            return result.GetText();
        }
    }

    public XmpArrayProperty2 SubjectBag
    {
        get {
            XmpArrayProperty2 result = this.fmp("k6ec8fab522", XmpArrayType.Bag);
            return result;
        }
    }

    public XmpArrayProperty2 RightsBag
    {
        get {
            XmpArrayProperty2 result = this.fmp("v0fd1be4a09", XmpArrayType.Bag);
            return result;
        }
    }

    public XmpStructureNode RightsStructure
    {
        get {
            XmpStructureNode result = this.fmr("suaf22cd071");
            return result;
        }
    }

    public string Identifier
    {
        get {
            XmpScalarProperty result = this.fmn("k6ec8fab522");
            return result.GetText();
        }
        set {
            if (value == null) {
                throw new ArgumentNullException("ifa8dc86069");
            }
            this.fmn("sa9087eb934").SetText(value);
        }
    }

    public XmpStructureNode IdentifierStructure
    {
        get {
            XmpStructureNode result = this.fmr("nb4ff7d6370");
            return result;
        }
    }

    public XmpArrayProperty2 CreatorList
    {
        get {
            XmpArrayProperty2 result = this.fmp("qb2d6e14ee", XmpArrayType.Bag);
            return result;
        }
    }

    public XmpArrayProperty2 PublisherBag
    {
        get {
            XmpArrayProperty2 result = this.fmp("if8e722d46", XmpArrayType.Bag);
            return result;
        }
    }
    protected internal DublinCoreSchema2(XmpMetadata A_0) : 
            base(A_0)
    {
    }

    /// <summary>
    /// Base creation runs first, and the extra scalar text is written only after it.
    /// </summary>
    protected override void CreateEntity()
    {
        base.CreateEntity();
        this.fmn(("" + "")).SetText("");
    }
}
