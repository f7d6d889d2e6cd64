/*
 * Declares a reader for XML content deserialization: the current tag, node type and attributes,
 * plus calls that read a child element as an object, a string, bytes or an enum value.
 */
using System;
using System.Xml;

namespace WelriTec.Interface
{
    public interface IXDLSContentReader
    {
        string TagName { get; }
        IXDLSAttributeReader AttributeReader { get; }
        XmlReader InnerReader { get; }
        XmlNodeType NodeType { get; }
        string GetAttributeValue(string name);
        bool ParseElementType(Type enumType, out Enum elementType);
        bool ReadChildElement(object value);
        object ReadChildElement(Type type);
        string ReadChildStringContent();
        byte[] ReadChildBinaryElement();
    }
}
