/*
 * Exposes one XMP metadata schema as typed properties on top of the XmpSchema base class. Each
 * property builds a node name by passing a short encoded string and an integer key to
 * PdfDocumentActions.DecodeString. It then asks the base class for the matching value node through
 * GetValueNode, or for an array through GetArray as a Bag or an Alt. Text, Uri and date values are
 * read and written through the node's GetString, GetUri, GetDateTime and SetValue calls. The
 * schema's prefix and URI come from the overridden NamespacePrefix and NamespaceUri.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// Instances can only be created through the protected internal constructor below, which ties each
/// schema to one XmpMetadata object.
/// </summary>
internal class BasicXmpSchema : LanvoDex.Xmp.XmpSchema
{
    public override LanvoDex.Xmp.XmpSchemaType SchemaType
    {
        get
        {
            // Fixed tag that lets code holding the base XmpSchema type tell which schema kind it
            // has.
            return LanvoDex.Xmp.XmpSchemaType.BasicSchema;
        }
    }

    protected override string NamespacePrefix
    {
        get
        {
            int key = 1;
            // The prefix is decoded again on every read from a one-character string and key 1; the
            // result is not cached.
            return PdfDocumentActions.DecodeString("\u59f4", key);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            int key = 9;
            // Converts the whole inner XML of the metadata's XML data to text and searches it for
            // the decoded string, so each read of this property scans the full XML.
            if (Xmp.XmlData.InnerXml.ToString().Contains(PdfDocumentActions.DecodeString("\u59fb", key)))
            {
                return PdfDocumentActions.DecodeString("\u59fb", key);
            }
            return PdfDocumentActions.DecodeString("\u59fb", key);
        }
    }

    public XmpArray BagValues
    {
        get
        {
            XmpArray array;
            int key = 14;
            // The decoded name and the Bag kind (an unordered XMP array) are passed to GetArray,
            // and the array it returns is handed back unchanged.
            array = GetArray(PdfDocumentActions.DecodeString("\u59f2", key), XmpArrayType.Bag);
            return array;
        }
    }

    public XmpArray BagEntries
    {
        get
        {
            XmpArray array;
            int key = 9;
            array = GetArray(PdfDocumentActions.DecodeString("\u59f9", key), XmpArrayType.Bag);
            return array;
        }
    }

    public string Note
    {
        get
        {
            XmpValueNode node;
            int key = 0;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f4", key));
            // The node found for the decoded name supplies its content as text through GetString.
            return node.GetString();
        }
        set
        {
            XmpValueNode node;
            int key = 8;
            // Null is rejected before any node lookup, so a failed set leaves the stored node
            // untouched.
            if (value == null)
            {
                throw new System.ArgumentNullException(PdfDocumentActions.DecodeString("\u59f4", key));
            }
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f4", key));
            node.SetValue(value);
        }
    }

    public string Comment
    {
        get
        {
            XmpValueNode node;
            int key = 17;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f0", key));
            return node.GetString();
        }
        set
        {
            XmpValueNode node;
            int key = 16;
            if (value == null)
            {
                throw new System.ArgumentNullException(PdfDocumentActions.DecodeString("\u59f4", key));
            }
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f0", key));
            node.SetValue(value);
        }
    }

    public System.Uri Link
    {
        get
        {
            XmpValueNode node;
            int key = 7;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f9", key));
            // GetUri turns the node's content into a Uri for the caller.
            return node.GetUri();
        }
        set
        {
            XmpValueNode node;
            int key = 12;
            // Casting null to Uri makes this comparison use Uri's equality operator, which is true
            // for a null operand only when the value is null.
            if (value == (System.Uri)null)
            {
                throw new System.ArgumentNullException(PdfDocumentActions.DecodeString("\u59f0", key));
            }
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f0", key));
            node.SetValue(value);
        }
    }

    public string Name
    {
        get
        {
            XmpValueNode node;
            int key = 16;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f0", key));
            return node.GetString();
        }
        set
        {
            XmpValueNode node;
            int key = 6;
            if (value == null)
            {
                throw new System.ArgumentNullException(PdfDocumentActions.DecodeString("\u59f0", key));
            }
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f4", key));
            node.SetValue(value);
        }
    }

    public System.DateTime Created
    {
        get
        {
            XmpValueNode node;
            int key = 0;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f9", key));
            return node.GetDateTime();
        }
        set
        {
            XmpValueNode node;
            int key = 5;
            // DateTime is a value type, so unlike the string and Uri setters there is no null
            // check and every value goes straight to SetValue.
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f4", key));
            node.SetValue(value);
        }
    }

    public System.DateTime Modified
    {
        get
        {
            XmpValueNode node;
            int key = 7;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f0", key));
            return node.GetDateTime();
        }
        set
        {
            XmpValueNode node;
            int key = 10;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f0", key));
            node.SetValue(value);
        }
    }

    public System.DateTime Published
    {
        get
        {
            XmpValueNode node;
            int key = 4;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f8", key));
            return node.GetDateTime();
        }
        set
        {
            XmpValueNode node;
            int key = 11;
            node = GetValueNode(PdfDocumentActions.DecodeString("\u59f0", key));
            node.SetValue(value);
        }
    }

    public XmpArray AltValues
    {
        get
        {
            XmpArray array;
            int key = 12;
            // Alt marks an XMP alternative array, unlike the Bag arrays requested by the other
            // array properties.
            array = GetArray(PdfDocumentActions.DecodeString("\u87bc", key), XmpArrayType.Alt);
            return array;
        }
    }

    public XmpArray BagItems
    {
        get
        {
            XmpArray array;
            int key = 7;
            array = GetArray(PdfDocumentActions.DecodeString("\u59fa", key), XmpArrayType.Bag);
            return array;
        }
    }

    /// <summary>
    /// Hands the owning XmpMetadata to the XmpSchema base constructor; this constructor sets
    /// nothing of its own.
    /// </summary>
    protected internal BasicXmpSchema(LanvoDex.Xmp.XmpMetadata A_0) : base(A_0) { }
}
