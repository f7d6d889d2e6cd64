using System;
using System.Xml;
using LanvoDex.Xmp;

/// <summary>
/// Exposes three fields of the stDim-prefixed structure as typed properties. Each accessor calls
/// AddPrefixedField, so the values are kept in the returned field objects and this class holds no
/// state of its own.
/// </summary>
internal class NamedActionStructure : XmpStructure
{
    public float Opacity
    {
        get
        {
            // The stDim:width field is read and written as a float.
            StructureField structureField = AddPrefixedField("stDim:width");
            return structureField.GetAsFloat();
        }
        set
        {
            StructureField structureField;
            structureField = AddPrefixedField("stDim:width");
            structureField.SetAsFloat(value);
        }
    }

    public string Label
    {
        get
        {
            StructureField structureField;
            structureField = AddPrefixedField("stDim:unit");
            return structureField.GetAsString();
        }
        set
        {
            // Null is rejected before AddPrefixedField is called, so a failed set does not touch
            // the unit field.
            if (value == null)
            {
                throw new ArgumentNullException("unit");
            }
            StructureField structureField;
            structureField = AddPrefixedField("stDim:unit");
            structureField.SetAsString(value);
        }
    }

    public float Rotation
    {
        get
        {
            StructureField structureField;
            // The stDim:height field is read and written as a float.
            structureField = AddPrefixedField("stDim:height");
            return structureField.GetAsFloat();
        }
        set
        {
            StructureField structureField;
            structureField = AddPrefixedField("stDim:height");
            structureField.SetAsFloat(value);
        }
    }

    protected override string NamespaceUri
    {
        get
        {
            // This subclass supplies this namespace together with ElementName to its base.
            return "http://ns.adobe.com/xap/1.0/sType/Dimensions#";
        }
    }

    protected override string ElementName
    {
        get
        {
            return "stDim";
        }
    }

    /// <summary>
    /// All arguments pass unchanged to the base constructor.
    /// </summary>
    internal NamedActionStructure(XmpMetadata metadata, XmlNode node, string schemaNS, string propName, string namespaceURI, bool isArray)
        : base(metadata, node, schemaNS, propName, namespaceURI, isArray)
    {
    }

    /// <summary>
    /// The body is empty, so this subclass does no entity setup.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
