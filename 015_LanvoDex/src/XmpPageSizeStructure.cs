/*
 * Presents a page-size XMP structure as typed properties: two floats at the h and w dimensions
 * under MaxPageSize, its unit as text, and a byte array kept as Base64 text under PlateNames. Each
 * accessor resolves its path through the base GetValue on every call, so this class caches
 * nothing, and the constructor passes all its arguments straight to XmpStructure.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpPageSizeStructure : XmpStructure
{
    protected override string NamespaceUri
    {
        get { return "Job"; }
    }

    protected override string DisplayName
    {
        get { return "name"; }
    }

    public float FirstValue
    {
        get
        {
            var property = GetValue("xmpTPg:MaxPageSize/stDim:h");
            return property.GetFloat();
        }
        set
        {
            var property = GetValue("xmpTPg:MaxPageSize/stDim:h");
            property.SetFloat(value);
        }
    }

    public float SecondValue
    {
        get
        {
            var property = GetValue("xmpTPg:MaxPageSize/stDim:w");
            return property.GetFloat();
        }
        set
        {
            var property = GetValue("xmpTPg:MaxPageSize/stDim:w");
            property.SetFloat(value);
        }
    }

    public string TextValue
    {
        get
        {
            var property = GetValue("xmpTPg:MaxPageSize/stDim:unit");
            return property.GetText();
        }
        set
        {
            if (TextValue == null) throw new ArgumentNullException("MaxPageSize\\Unit");
            var property = GetValue("xmpTPg:MaxPageSize/stDim:unit");
            property.SetText(value);
        }
    }

    public byte[] BinaryValue
    {
        get
        {
            var property = GetValue("xapTPg:PlateNames");

            // The stored text is Base64-decoded on each read; text that isn't valid Base64 makes
            // Convert.FromBase64String throw FormatException.
            return Convert.FromBase64String(property.GetText());
        }
        set
        {
            if (BinaryValue == null) throw new ArgumentNullException("PalateNames");
            var property = GetValue("xapTPg:PlateNames");
            // Bytes are stored as Base64 text, so {1, 2, 3} is written as "AQID".
            property.SetText(Convert.ToBase64String(value));
        }
    }
    #region ctor
    internal XmpPageSizeStructure(XmpMetadata meta, XmlNode node, string nameSpace, string preferredPrefix, string typeNamespace, bool isParentArray)
        : base(meta, node, nameSpace, preferredPrefix, typeNamespace, isParentArray)
    {
    }

    #endregion

    #region object members

    protected override void InitializeEntities()
    {
    }

    #endregion
}
