/*
 * Writes a worksheet's styles and its row-and-cell tree as XML. Small helpers write an attribute
 * or element only when its value differs from a given default. WriteTreeTable opens the table
 * element, adds any extra attributes, and passes each row held in the table to WriteTreeRow.
 * WriteTreeRow writes the row's attributes, then WriteTreeCells enumerates the row's cell records
 * through m_extractor and sends each record, by its type code, to one of the Serialize overloads.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;

internal partial class WorksheetXmlWriter5
{
    #region Private methods
    /// <summary>
    /// Writes one style element with its name and its mapped format index; built-in styles also get
    /// two attributes taken from the style's record.
    /// </summary>
    private void WriteStyle(System.Xml.XmlWriter writer, XlsStyle style, Dictionary<int, int> indexMap)
    {
        const string cIndentLevel = ILevelAttr;
        const string cBuiltIn = BuiltinIdAttr;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (style == null)
            throw new ArgumentNullException("style");

        if (indexMap == null)
            throw new ArgumentNullException("indexMap");

        // Write Style node.
        writer.WriteStartElement(CellStyleElement);
        writer.WriteAttributeString(eName, style.Name);

        // The indexer throws KeyNotFoundException when the style's ExtendedFormatIndex has no
        // entry in indexMap, so the map must cover every style written.
        int index = indexMap[style.ExtendedFormatIndex];
        writer.WriteAttributeString(XFIndex, index.ToString());

        // Built-in styles also store their identifier and level.
        if (style.BuiltIn)
        {
            StyleRecord2 record = style.Record;
            writer.WriteAttributeString(cBuiltIn, record.GetNameLength().ToString());

            // A level of 255 is left out, so only other values produce the level attribute.
            if (record.GetLevel() != 255)
            {
                writer.WriteAttributeString(cIndentLevel, record.GetLevel().ToString());
            }
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element per dictionary pair, holding the key and the value as two attributes. An
    /// empty dictionary writes nothing, while a null one or an empty name throws.
    /// </summary>
    private void WriteDictionary(System.Xml.XmlWriter writer, IDictionary<string, string> dictionary,
            string elementName, string keyAttributeName, string valueAttributeName, INameTransformer transformer)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (dictionary == null)
            throw new ArgumentNullException("dictionary");

        if (string.IsNullOrEmpty(elementName))
            throw new ArgumentOutOfRangeException("elementName");

        if (string.IsNullOrEmpty(keyAttributeName))
            throw new ArgumentOutOfRangeException("keyAttributeName");

        if (string.IsNullOrEmpty(valueAttributeName))
            throw new ArgumentOutOfRangeException("valueAttributeName");

        foreach (KeyValuePair<string, string> pair in dictionary)
        {
            writer.WriteStartElement(elementName);
            writer.WriteAttributeString(keyAttributeName, pair.Key);
            writer.WriteAttributeString(valueAttributeName, pair.Value);
            writer.WriteEndElement();
        }
    }
    #endregion

    #region Internal methods

    /// <summary>
    /// Lowers only the first character, so "Bottom" becomes "bottom". The string must be non-empty,
    /// because inString[0] throws on an empty string.
    /// </summary>
    internal static string ToCamelCase(string inString)
    {
        return char.ToLower(inString[0]) + inString.Remove(0, 1);
    }

    internal static void WriteAttribute(System.Xml.XmlWriter writer, string attributeName, bool value, bool defaultValue)
    {
        // Attributes equal to their default are skipped. With defaultValue false, only true is
        // written, as XmlConvert's "true".
        if (value != defaultValue)
        {
            string attributeValue = XmlConvert.ToString(value);
            writer.WriteAttributeString(attributeName, attributeValue);
        }
    }

    internal static void WriteIntAttribute(System.Xml.XmlWriter writer, string attributeName, int value, int defaultValue)
    {
        if (value != defaultValue)
        {
            string attributeValue = value.ToString();
            writer.WriteAttributeString(attributeName, attributeValue);
        }
    }
    /// <summary>
    /// Passes a null namespace to the five-argument overload.
    /// </summary>
    internal static void WriteAttribute(System.Xml.XmlWriter writer, string attributeName, double value, double defaultValue)
    {
        WriteAttribute(writer, attributeName, value, defaultValue, null);
    }

    internal static void WriteAttribute(System.Xml.XmlWriter writer, string attributeName, double value, double defaultValue, string sNameSpace)
    {
        // The double comparison is exact, so a computed value only slightly off its default is
        // still written.
        if (value != defaultValue)
        {
            string attributeValue = XmlConvert.ToString(value);
            writer.WriteAttributeString(attributeName, sNameSpace, attributeValue);
        }
    }

    internal static void WriteStringAttribute(System.Xml.XmlWriter writer, string attributeName, string value, string defaultValue)
    {
        // String != compares by value, so a value equal to the default text is not written, even
        // when it is a different instance.
        if (value != defaultValue)
        {
            writer.WriteAttributeString(attributeName, value);
        }
    }

    internal static void WriteAttribute(System.Xml.XmlWriter writer, string attributeName, System.Enum value, System.Enum defaultValue)
    {
        // object.Equals compares the boxed enum values. When they differ, the member name is
        // written in camel case through ToCamelCase.
        if (!object.Equals(value, defaultValue))
        {
            writer.WriteAttributeString(attributeName, ToCamelCase(value.ToString()));
        }
    }

    internal static void WriteStringElementIfNeeded(System.Xml.XmlWriter writer, string name, string value, string defaultValue)
    {
        if (value != defaultValue)
        {
            writer.WriteElementString(name, value);
        }
    }

    /// <summary>
    /// Same rule as the three-argument overload, but the element is written with the given prefix
    /// and a null namespace.
    /// </summary>
    private static void WriteStringElementIfNeeded(System.Xml.XmlWriter writer, string name, string value, string defaultValue, string prefix)
    {
        if (value != defaultValue)
        {
            writer.WriteElementString(prefix, name, null, value);
        }
    }

    private static void WriteStringElementIfNeeded(System.Xml.XmlWriter writer, string name, int value, int defaultValue)
    {
        if (value != defaultValue)
        {
            string strValue = value.ToString();
            writer.WriteElementString(name, strValue);
        }
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// styleIndexMap may be null, in which case rows carry no style attributes. saveValues decides
    /// whether each row reports its used cell range.
    /// </summary>
    public void WriteTreeTable(System.Xml.XmlWriter writer, XlsCellRecordCollection table,
            Dictionary<int, int> styleIndexMap, string format, Dictionary<string, string> attributes,
            bool saveValues)
    {
        int firstRow, lastRow;

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (table == null)
            throw new ArgumentNullException("table");

        writer.WriteStartElement(GenericElementNames.Table);

        // Attributes must go on the open table element before any row is written beneath it, so
        // this call has to come before the loop.
        WriteAttributes(writer, attributes);
        firstRow = table.FirstRow;
        lastRow = table.LastRow;
        // The loop counter runs from FirstRow to LastRow inclusive. Each row is looked up and
        // written as row - 1, and rows the table does not contain are skipped.
        for (int row = firstRow; row <= lastRow; row++)
        {
            if (!table.ContainsRow(row - 1))
                continue;
            RecordTableWriter rowStorage = table.Table.GetCells().GetRecord(row - 1);

            this.WriteTreeRow(writer, rowStorage, table,
                    row - 1, styleIndexMap, format, saveValues);
        }
        writer.WriteEndElement();
    }

        #endregion
    #region Private methods

        /// <summary>
        /// A null or empty dictionary adds nothing. Otherwise each pair becomes an attribute of the
        /// element currently open.
        /// </summary>
        private void WriteAttributes(System.Xml.XmlWriter writer, Dictionary<string, string> attributes)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (attributes == null)
            return;
        if (attributes.Count == 0)
            return;
        foreach (KeyValuePair<string, string> pair in attributes)
        {
            writer.WriteAttributeString(pair.Key, pair.Value);
        }

    }

    /// <summary>
    /// Writes one row element: a 1-based index, an optional cell range, style, height and flag
    /// attributes, and then the row's cells.
    /// </summary>
    private void WriteTreeRow(System.Xml.XmlWriter writer, RecordTableWriter rowStorage,
            XlsCellRecordCollection table, int rowIndex,
            Dictionary<int, int> styleIndexMap,
            string format, bool saveValues)
    {
        const string cIndexAttributeName = GenericAttributeNames.Index;
        const string cFormatAttributeName = GenericAttributeNames.Format;
        const string cStyleAttributeName = GenericAttributeNames.Style;
        const string cFormattedAttributeName = GenericAttributeNames.Formatted;

        const string cHeightAttributeName = GenericAttributeNames.Height;
        const string cCollapsedAttributeName = GenericAttributeNames.Collapsed;
        const string cBadFontHeightAttributeName = GenericAttributeNames.BadFontHeight;
        const string cZeroHeightAttributeName = GenericAttributeNames.ZeroHeight;
        const string cOutlineLevelAttributeName = GenericAttributeNames.OutlineLevel;
        const string cSpaceAboveAttributeName = GenericAttributeNames.SpaceAbove;
        const string cSpaceBelowAttributeName = GenericAttributeNames.SpaceBelow;

        string Index;
        if (writer == null)
            throw new ArgumentNullException("writer");

        if (rowStorage == null)
            throw new ArgumentNullException("rowStorage");

        writer.WriteStartElement(GenericElementNames.Row);

        // Write row index and used cell range.
        WriteStringAttribute(writer, cIndexAttributeName, (rowIndex + 1).ToString(), string.Empty);
        // A negative FirstIndex skips the range attribute. For example, FirstIndex 0 and LastIndex
        // 4 give "1", ColonSymbol, "5".
        if (saveValues && rowStorage.FirstIndex >= 0)
        {
            Index = (rowStorage.FirstIndex + 1).ToString() + DefinedNameCollection.ColonSymbol + (rowStorage.LastIndex + 1).ToString();
            WriteStringAttribute(writer, cFormatAttributeName, Index, string.Empty);
        }

        // The style attribute is written only when the row's format index has an entry in the map.
        // A mapped index of 0 counts as a default and is left out.
        if (styleIndexMap != null && styleIndexMap.ContainsKey(rowStorage.GetFormatIndex()))
        {
            WriteIntAttribute(writer, cStyleAttributeName, styleIndexMap[rowStorage.GetFormatIndex()], 0);
            WriteAttribute(writer, cFormattedAttributeName, rowStorage.IsFormatted, false);
        }

        // RowHeight is divided by 20, so 300 gives 15 and is written, while 255 gives 12.75 and is
        // skipped.
        WriteAttribute(writer, cHeightAttributeName, rowStorage.RowHeight / 20.0, 12.75);

        // Sets the bad-font-height flag on the row storage itself when the height differs from the
        // owner's DefaultPrintRowHeight and HasPendingData is set. This must run before that
        // flag's attribute is written below.
        if (rowStorage.RowHeight != table.owner.DefaultPrintRowHeight && rowStorage.HasPendingData)
            rowStorage.HasBadFontHeight = true;

        WriteAttribute(writer, cCollapsedAttributeName, rowStorage.GetCollapsed(), false);
        WriteAttribute(writer, cBadFontHeightAttributeName, rowStorage.HasBadFontHeight, false);
        WriteAttribute(writer, cZeroHeightAttributeName, rowStorage.HasZeroHeight, false);
        WriteIntAttribute(writer, cOutlineLevelAttributeName, rowStorage.OutlineLevel, 0);
        WriteAttribute(writer, cSpaceAboveAttributeName, rowStorage.HasSpaceAbove, false);
        WriteAttribute(writer, cSpaceBelowAttributeName, rowStorage.HasSpaceBelow, false);

        // The cells are written inside the row element, after every row attribute, because
        // attributes cannot follow child content.
        this.WriteTreeCells(writer, rowStorage, table, styleIndexMap, format);

        writer.WriteEndElement();
    }

    private void WriteTreeCells(System.Xml.XmlWriter writer, RecordTableWriter rowStorage,
            XlsCellRecordCollection table, Dictionary<int, int> styleIndexMap,
            string format)
    {

        if (writer == null)
            throw new ArgumentNullException("writer");

        if (rowStorage == null)
            throw new ArgumentNullException("rowStorage");

        if (table == null)
            throw new ArgumentNullException("table");

        // Each record comes from the enumerator built with m_extractor, and its concrete type is
        // chosen by its TypeCode in the switch below.
        RowStorageEnumerator enumerator = rowStorage.GetEnumerator(m_extractor) as RowStorageEnumerator;
        while (enumerator.MoveNext())
        {
            BiffRecordRaw record = enumerator.Current as BiffRecordRaw;
            TBIFFRecord code = record.TypeCode;

            switch (code)
            {
                // Multi-value records are cast to their record class and serialized as a whole by
                // the matching overload.
                case TBIFFRecord.MulRK:
                    this.Serialize(writer, (MulRkRecord)record, styleIndexMap);
                    break;
                case TBIFFRecord.MulBlank:
                    this.Serialize(writer, (MulBlankRecord)record, styleIndexMap);
                    break;
                case TBIFFRecord.Blank:
                    // A Blank record is passed on as its FirstValue and Priority, each raised by
                    // one, together with its ShortValue.
                    ChartBlankRecord blank = (ChartBlankRecord)record;
                    this.Serialize(writer, blank.FirstValue + 1, blank.Priority + 1, blank.ShortValue, styleIndexMap);
                    break;
                default:
                    // Every other record type goes to the general overload, which also gets the
                    // enumerator, the table and the format string.
                    this.Serialize(writer, record, enumerator, table, styleIndexMap, format);
                    break;
            }
        }
    }

    #endregion
}
