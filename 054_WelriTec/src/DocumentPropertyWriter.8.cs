/*
 * Serializes a document's built-in and custom properties through a PropertyWriter as nested
 * elements, and also writes hyperlink entries. WriteDocumentProperties writes the built-in section
 * first and the custom section second. Each section is opened with WriteStartElement and closed
 * with WriteEndElement, so every call in between lands inside it. The escapeSpecialSymbols flag is
 * passed down to string values, where it turns ampersands into entities. Custom properties go
 * through IsSerializable twice: once to decide whether their section is opened at all, and again
 * for each entry, so excluded properties are skipped silently.
 */
using System;
using System.Text;
using WelriTec;

internal class DocumentPropertyWriter
{
    private DocumentPropertyWriter()
    {
    }

    /// <summary>
    /// Saves built in and custom document properties in the document.
    /// </summary>
    internal static void WriteDocumentProperties(Document sourceDoc, PropertyWriter writer,
                                              bool escapeSpecialSymbols)
    {
        WriteBuiltInDocumentProperties(sourceDoc.BuiltinDocumentProperties, writer, escapeSpecialSymbols);
        WriteProperties(sourceDoc.CustomDocumentProperties, writer, escapeSpecialSymbols);
    }

    private static void WriteBuiltInDocumentProperties(BuiltinDocumentProperties properties, PropertyWriter writer,
                                                       bool escapeSpecialSymbols)
    {

        // Every value below is written between this start element and the end element at the
        // close. The typed calls cast writer to TypedPropertyWriter, so any other writer type
        // causes an InvalidCastException at the first cast, after the text nodes above have
        // already been written.
        writer.WriteStartElement("customsection260069917");
        WriteInternalNode(writer, "title", properties.Title, escapeSpecialSymbols);
        WriteInternalNode(writer, "subject", properties.Subject, escapeSpecialSymbols);
        WriteInternalNode(writer, "creator", properties.Author, escapeSpecialSymbols);
        WriteInternalNode(writer, "keywords", properties.Keywords, escapeSpecialSymbols);
        WriteInternalNode(writer, "description", properties.Comments, escapeSpecialSymbols);
        WriteInternalNode(writer, "lastModifiedBy", properties.LastAuthor, escapeSpecialSymbols);
        writer.WriteElement("revision", properties.RevisionNumber);
        ((TypedPropertyWriter)writer).WriteValueDateTime("lastPrinted", properties.LastPrinted);
        ((TypedPropertyWriter)writer).WriteValueDateTime("created", properties.CreateDate);
        ((TypedPropertyWriter)writer).WriteValueDateTime("modified", properties.LastSaveDate);
        ((TypedPropertyWriter)writer).WriteValue("pageCount", properties.PageCount);
        ((TypedPropertyWriter)writer).WriteValue("wordCount", properties.WordCount);
        ((TypedPropertyWriter)writer).WriteValue("characterCount", properties.CharCount);
        WriteInternalNode(writer, "category", properties.Category, escapeSpecialSymbols);
        WriteInternalNode(writer, "manager", properties.Manager, escapeSpecialSymbols);
        WriteInternalNode(writer, "company", properties.Company, escapeSpecialSymbols);

        // bytesCount is left out when it is zero or negative, while lines and paragraphs below are
        // written whatever their value.
        if (properties.BytesCount > 0)
        {
            ((TypedPropertyWriter)writer).WriteValue("bytesCount", properties.BytesCount);
        }

        ((TypedPropertyWriter)writer).WriteValue("lines", properties.LinesCount);
        ((TypedPropertyWriter)writer).WriteValue("paragraphs", properties.ParagraphCount);

        writer.WriteEndElement();
    }

    private static void WriteInternalNode(PropertyWriter writer, string nodeName, string propValue, bool escapeSpecialSymbols)
    {
        writer.WriteNode(nodeName, ConvertSpecialSymbolsIfNeeded(propValue, escapeSpecialSymbols));
    }

    /// <summary>
    /// Only '&amp;' is replaced: with escaping on, "A &amp; B" becomes "A &amp;amp; B" and other
    /// characters pass through. With escaping off, the input is returned unchanged.
    /// </summary>
    private static string ConvertSpecialSymbolsIfNeeded(string input, bool escapeSpecialSymbols)
    {
        if (!escapeSpecialSymbols)
            return input;

        return input.Replace("&", "&amp;");
    }

    private static void WriteProperties(CustomDocumentProperties properties, PropertyWriter writer,
                                        bool escapeSpecialSymbols)
    {
        // Checking first means no empty custom section element is written when every custom
        // property is filtered out.
        if (!HasWritableProperties(properties))
            return;

        writer.WriteStartElement("customsection50831708");
        int countOfProperties = properties.Count;
        for (int i = 0; i < countOfProperties; i++)
        {
            DocumentProperty prop = properties[i];
            // This is the same filter HasWritableProperties uses, so only the types WriteProperty
            // has a case for reach it; any other type would hit its InvalidOperationException.
            if (IsSerializable(prop))
            {
                WriteProperty(prop, writer, escapeSpecialSymbols);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Checks whether any property can be written
    /// </summary>
    internal static bool HasWritableProperties(CustomDocumentProperties properties)
    {
        if (properties == null)
            return false;

        int countOfProperties = properties.Count;
        for (int i = 0; i < countOfProperties; i++)
        {
            if (IsSerializable(properties[i]))
                return true;
        }

        return false;
    }

    internal static bool IsSerializable(DocumentProperty prop)
    {
        // Names starting with this prefix are never written, whatever their type; the comparison
        // is case-sensitive.
        if (prop.Name.StartsWith("SPIRE_"))
            return false;

        return IsSimplePropertyType(prop.ValueType);
    }

    private static bool IsSimplePropertyType(PropertyValueType propType)
    {
        // Boolean, Date, Float, Double and String are the five types WriteProperty handles. Int,
        // the array types, clip data, Other and any unlisted value return false.
        switch (propType)
        {
            case PropertyValueType.Boolean:
            case PropertyValueType.Date:
            case PropertyValueType.Float:
            case PropertyValueType.Double:
            case PropertyValueType.String:
                return true;
            case PropertyValueType.Int:
            case PropertyValueType.ByteArray:
            case PropertyValueType.StringArray:
            case PropertyValueType.ObjectArray:
            case PropertyValueType.ClipData:
            case PropertyValueType.Other:
                return false;
        }
        return false;
    }

    private static void WriteProperty(DocumentProperty prop, PropertyWriter writer,
                                     bool escapeSpecialSymbols)
    {

        // The element name is built by CreateConformPropName, and the type attribute and value are
        // written inside it before it is closed.
        writer.WriteStartElement(CreateConformPropName(prop.Name));

        switch (prop.ValueType)
        {
            case PropertyValueType.Boolean:
                writer.WriteProperty("type", "bool");
                writer.WriteProperty(prop.ToBool() ? "true" : "false");
                break;
            case PropertyValueType.Date:
                writer.WriteProperty("type", "filetime");
                writer.WriteProperty(IntFormatter.FormatDateTime(prop.ToDateTime()));
                break;
            case PropertyValueType.Float:
                writer.WriteProperty("type", "number");
                writer.WriteProperty(prop.ToString());
                break;
            case PropertyValueType.Double:
                writer.WriteProperty("type", "float");
                writer.WriteProperty(IntFormatter.FormatDouble(prop.ToDouble()));
                break;
            case PropertyValueType.String:
                writer.WriteProperty("type", "lpwstr");
                // Only strings carry the linkTarget attribute, taken from LinkSource, and only
                // string values go through ampersand escaping.
                writer.WriteAttribute("linkTarget", prop.LinkSource);
                writer.WriteProperty(ConvertSpecialSymbolsIfNeeded(prop.ToString(), escapeSpecialSymbols));
                break;
            default:
                throw new InvalidOperationException();
        }

        writer.WriteEndElement();
    }

    private static string CreateConformPropName(string propName)
    {
        // Every name gets this fixed prefix. Letters, '_' and '-' are copied as they are, while
        // any other character, including digits and spaces, becomes "_x", its code in hex from
        // IntFormatter.FormatHex, then "_". So "Doc 2" becomes the prefix, "Doc", an escape for
        // the space, and an escape for '2'.
        StringBuilder sb = new StringBuilder("spire_");
        for (int i = 0; i < propName.Length; i++)
        {
            char curChar = propName[i];
            if (char.IsLetter(curChar) || curChar == '_' || curChar == '-')
                sb.Append(curChar);
            else
            {
                sb.Append("_x");
                sb.Append(IntFormatter.FormatHex((int)curChar));
                sb.Append('_');
            }

        }
        return sb.ToString();
    }

    internal static void WriteHyperlinks(HyperlinkData hyperlink, PropertyWriter writer, string name)
    {
        // Address and SubAddress are written as separate hyperlink elements under the same name,
        // so a link produces none, one or two elements depending on which parts are non-empty.
        if (ArgumentGuard.IsNotNullOrEmpty(hyperlink.Address))
        {
            writer.WriteElementWithAttributes("hyperlink", new object[] { "name", name, "address", hyperlink.Address });
        }

        if (ArgumentGuard.IsNotNullOrEmpty(hyperlink.SubAddress))
        {
            writer.WriteElementWithAttributes("hyperlink", new object[] { "name", name, "subAddress", hyperlink.SubAddress });
        }
    }
}
