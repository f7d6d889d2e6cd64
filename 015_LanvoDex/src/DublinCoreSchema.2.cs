/*
 * An XMP schema over a parent XmpMetadata whose properties each look up an entry by a key from
 * PdfNamedAction.b and convert it. Format and Source become Uri, Description becomes bool,
 * Contribitor is a Bag array from GetArray and Rights is alternative text from GetAltText. The Uri
 * setters reject null before the lookup, while the bool setter accepts any value. Contribitor and
 * Rights have only getters, so callers change them through the XmpArray or XmpText they return.
 * Each access repeats its lookup, since the class keeps no fields to cache anything.
 */
using System;
using System.Xml.XPath;
using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class DublinCoreSchema : XmpSchema
{
    #region Properties

    public override XmpSchemaType SchemaKind
    {
        get { return XmpSchemaType.RightsManagementSchema; }
        
    }

    protected override string NamespaceUri
    {
        get { return PdfNamedAction.b("dc", 2); }
    }

    protected override string NamespacePrefix
    {
        get { return PdfNamedAction.b("http://purl.org/dc/elements/1.1/", 6); }
    }

    public Uri Format
    {
        get
        {
            XmpPropertyNode entity = GetEntity(PdfNamedAction.b("format", 8));
            return entity.ToUri();
        }
        set
        {
            // Null is refused before GetEntity runs, so no node is touched when the assignment
            // fails.
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("format", 15));
            XmpPropertyNode entity = GetEntity(PdfNamedAction.b("format", 15));
            entity.SetValue(value);
        }
       
    }

    public bool Description
    {
        get
        {
            XmpPropertyNode entity = GetEntity(PdfNamedAction.b("description", 3));
            // Read through ToBool, so whatever text is stored is turned into a bool by the node's
            // own conversion.
            return entity.ToBool();
        }
        set
        {                
            // A bool can't be null, so this setter has no argument check, unlike the Uri setters.
            XmpPropertyNode entity = GetEntity(PdfNamedAction.b("description", 9));
            entity.SetValue(value);
        }
    }

    public XmpArray Contribitor
    {
        get
        {
            // Bag is the XMP kind for unordered collections. With no setter, contributors are
            // changed through the returned array.
            XmpArray array = GetArray(PdfNamedAction.b("contributor", 8), XmpArrayType.Bag);
            return array;
        }
    }

    public XmpText Rights
    {
        get
        {
            XmpText textEntity = GetAltText(PdfNamedAction.b("rights", 4));
            return textEntity;
        }
    }

    public Uri Source
    {
        get
        {
            XmpPropertyNode entity = GetEntity(PdfNamedAction.b("source", 3));
            return entity.ToUri();
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(PdfNamedAction.b("source", 14));
            XmpPropertyNode entity = GetEntity(PdfNamedAction.b("source", 14));
            entity.SetValue(value);
        }

    }

    #endregion

    #region Constructors

    protected internal DublinCoreSchema(XmpMetadata parent)
        : base(parent)
    {
    }

    #endregion
}
