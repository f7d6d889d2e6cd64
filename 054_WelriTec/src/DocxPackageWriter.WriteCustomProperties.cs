/*
 * Writes the custom-properties and app-properties parts of a DOCX package as XML, and maps styles,
 * tab leaders, tab justifications and list formats to the values used in output. Both property
 * writers set the shared namespaceMap and writer fields, build a Properties root element in a new
 * MemoryStream, and hand that stream to archive under a fixed part name. Any later XML writing
 * goes through whichever writer and namespace map were set last. GetListIdentifier and
 * RegisterListName share NumberingTable and nextListId, which together give out list numbers
 * starting just above the document's count of list styles.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.CompoundFile.Doc;
using PropertyType = Spire.CompoundFile.Doc.PropertyType;
using DocumentProperty = WelriTec.DocumentProperty;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Serialize Custom metadata info to package parts.
    /// </summary>
    private void WriteCustomProperties()
    {
        // namespaceMap is a shared field, so this call replaces the map used by any part written
        // earlier; lookups below by EMPTYSTR and GUIDAttribute depend on this map.
        namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[Constants.CustomPropertiesKey];
        MemoryStream stream = new MemoryStream();
        // writer is also shared; from here until it is replaced, every write goes to this stream,
        // which is later passed to the archive rather than disposed here.
        writer = CreateWriter(stream);

        // CustomDocumentProperties data
        CustomDocumentProperties customProperties = document.CustomDocumentProperties;

        // root element
        writer.WriteStartElement(Constants.PropertiesElement, namespaceMap[Constants.EMPTYSTR]);
        // The xmlns prefix declares a namespace prefix named by GUIDAttribute, with its URI taken
        // from the same namespace map as the default namespace.
        writer.WriteAttributeString(Constants.XmlnsPrefix, Constants.GUIDAttribute, null,
                                    namespaceMap[Constants.GUIDAttribute]);
        // index is raised before each written property, so the first one gets pid 2; skipped
        // properties use no pid.
        int index = 1;
        string key = string.Empty;
        if (customProperties != null)
        {
            foreach (string it in customProperties.CustomHash.Keys)
            {
                key = it;
                // Rejected properties are skipped before any element is opened, so they leave no
                // empty property element and do not advance the pid.
                if (!DocumentPropertyWriter2.IsSerializable(customProperties.CustomHash[key]))
                {
                    continue;
                }

                writer.WriteStartElement(Constants.PropertyElement);
                writer.WriteAttributeString(Constants.FormatIdAttribute, Constants.PropertyFormatId);
                string propertyName = string.Empty;
                propertyName = it;
                writer.WriteAttributeString(Constants.NameAttribute, propertyName);
                //PID start from 2.
                index += 1;
                // Example: if a property is rejected between two accepted ones, the two written
                // properties get pids 2 and 3, with no gap.
                writer.WriteAttributeString(Constants.PidAttribute, index.ToString());

                DocumentProperty documentProperty = customProperties[key];
                PropertyType propertyType = documentProperty.PropertyType;
                string outputValue = string.Empty;
                // A type outside these six cases still gets its property element, but with no
                // value child inside it.
                switch (propertyType)
                {
                    case PropertyType.AsciiString:
                    case PropertyType.String:
                        {
                            writer.WriteStartElement(Constants.StringValueElement, namespaceMap[Constants.EMPTYSTR]);
                            // String values are not written raw: they pass through EncodeXmlName
                            // first, so characters that are invalid in an NMTOKEN come out
                            // escaped.
                            writer.WriteString(EncodeXmlName(documentProperty.Text));
                            writer.WriteEndElement();
                            break;
                        }
                    case PropertyType.Int:
                        {
                            writer.WriteStartElement(Constants.IntegerValueElement, namespaceMap[Constants.EMPTYSTR]);
                            writer.WriteString(XmlConvert.ToString(documentProperty.Integer));
                            writer.WriteEndElement();
                            break;
                        }
                    case PropertyType.Bool:
                        {
                            writer.WriteStartElement(Constants.BoolValueElement, namespaceMap[Constants.EMPTYSTR]);
                            writer.WriteString(XmlConvert.ToString(documentProperty.Boolean));
                            writer.WriteEndElement();
                            break;
                        }
                    case PropertyType.Int32:
                        {
                            writer.WriteStartElement(Constants.Int32ValueElement, namespaceMap[Constants.EMPTYSTR]);
                            writer.WriteString(XmlConvert.ToString(documentProperty.Int32));
                            writer.WriteEndElement();
                            break;
                        }
                    case PropertyType.Double:
                        {
                            writer.WriteStartElement(Constants.DoubleValueElement, namespaceMap[Constants.EMPTYSTR]);
                            writer.WriteString(XmlConvert.ToString(documentProperty.Double));
                            writer.WriteEndElement();
                            break;
                        }
                    case PropertyType.DateTime:
                        {
                            writer.WriteStartElement(Constants.DateTimeValueElement, namespaceMap[Constants.EMPTYSTR]);
                            // The Utc mode formats the date as a UTC value rather than keeping the
                            // source value's local offset.
                            outputValue = XmlConvert.ToString(documentProperty.ToDateTime(),
                                XmlDateTimeSerializationMode.Utc);
                            writer.WriteString(outputValue);
                            writer.WriteEndElement();
                            break;
                        }
                }

                // End property
                writer.WriteEndElement();
            }
        }

        // end root element
        writer.WriteEndElement();
        writer.WriteEndDocument();

        // commit content
        archive.AddEntry(Constants.CustomPropertiesPartName, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Null or empty input gives an empty string. Otherwise XmlConvert.EncodeNmToken escapes
    /// characters that are invalid in an NMTOKEN as _xHHHH_ sequences, and then every SpaceTag
    /// occurrence in the result is replaced with UnderLineTag.
    /// </summary>
    private string EncodeXmlName(string value)
    {
        string tempStr = string.Empty;
        if (!string.IsNullOrEmpty(value))
        {
            tempStr = XmlConvert.EncodeNmToken(value);
        }
        else
        {
            tempStr = string.Empty;
        }
        value = tempStr.Replace(Constants.SpaceTag, Constants.UnderLineTag);
        return value;
    }

    /// <summary>
    /// Serialize document info to package parts.
    /// </summary>
    private void WriteBuiltinProperties()
    {
        // Uses the app-properties namespace map and resets the shared writer, following the same
        // pattern as the custom-properties writer.
        namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[Constants.AppPropertiesKey];
        MemoryStream stream = new MemoryStream();
        BuiltinDocumentProperties builtinProperties = document.BuiltinDocumentProperties;
        writer = CreateWriter(stream);

        // root element
        writer.WriteStartElement(Constants.PropertiesElement, namespaceMap[Constants.EMPTYSTR]);
        writer.WriteAttributeString(Constants.XmlnsPrefix, Constants.GUIDAttribute, null,
                                    namespaceMap[Constants.GUIDAttribute]);

        if (builtinProperties != null)
        {
            // Each optional value is written only when it differs from its "unset" marker: null
            // for strings, TimeSpan.MinValue for editing time, and Int32.MinValue for counts, so a
            // count of zero is still written.
            if (null != builtinProperties.Template)
            {
                writer.WriteStartElement(Constants.Template);
                writer.WriteString(builtinProperties.Template);
                writer.WriteEndElement();
            }
            if (builtinProperties.TotalEditingTime != TimeSpan.MinValue)
            {
                writer.WriteStartElement(Constants.TotalTime);
                // The value is written as fractional minutes with the current culture's number
                // format; for example, 90 seconds gives 1.5 under a culture that uses a decimal
                // point.
                writer.WriteString(builtinProperties.TotalEditingTime.TotalMinutes.ToString());
                writer.WriteEndElement();
            }
            if (builtinProperties.PageCount != Int32.MinValue)
            {
                writer.WriteStartElement(Constants.Pages);
                writer.WriteString(builtinProperties.PageCount.ToString());
                writer.WriteEndElement();
            }
            if (builtinProperties.WordCount != Int32.MinValue)
            {
                writer.WriteStartElement(Constants.Words);
                writer.WriteString(builtinProperties.WordCount.ToString());
                writer.WriteEndElement();
            }
            if (builtinProperties.CharCount != Int32.MinValue)
            {
                writer.WriteStartElement(Constants.Characters);
                writer.WriteString(builtinProperties.CharCount.ToString());
                writer.WriteEndElement();
            }
            if (builtinProperties.CharCountWithSpace != Int32.MinValue)
            {
                writer.WriteStartElement(Constants.CharactersWithSpaces);
                writer.WriteString(builtinProperties.CharCountWithSpace.ToString());
                writer.WriteEndElement();
            }
            if (null != builtinProperties.ApplicationName)
            {
                writer.WriteStartElement(Constants.ApplicationName);
                writer.WriteString(builtinProperties.ApplicationName);
                writer.WriteEndElement();
            }
            if (builtinProperties.DocSecurity != Int32.MinValue)
            {
                writer.WriteStartElement(Constants.DocSecurity);
                writer.WriteString(builtinProperties.DocSecurity.ToString());
                writer.WriteEndElement();
            }
            if (builtinProperties.LinesCount != Int32.MinValue)
            {
                writer.WriteStartElement(Constants.Lines);
                writer.WriteString(builtinProperties.LinesCount.ToString());
                writer.WriteEndElement();
            }
            if (builtinProperties.ParagraphCount != Int32.MinValue)
            {
                writer.WriteStartElement(Constants.Paragraphs);
                writer.WriteString(builtinProperties.ParagraphCount.ToString());
                writer.WriteEndElement();
            }
            if (null != builtinProperties.Manager)
            {
                writer.WriteStartElement(Constants.Manager);
                writer.WriteString(builtinProperties.Manager);
                writer.WriteEndElement();
            }
            if (null != builtinProperties.Company)
            {
                writer.WriteStartElement(Constants.Company);
                writer.WriteString(builtinProperties.Company);
                writer.WriteEndElement();
            }
            // AppVersion is written whenever builtinProperties is non-null, no matter which of the
            // other fields were set.
            writer.WriteStartElement(Constants.AppVersion);
            writer.WriteString(GetLargestIndexText() + Constants.AppVersionSuffix);
            writer.WriteEndElement();
        }

        // end root element
        writer.WriteEndElement();
        writer.WriteEndDocument();

        // commit content
        archive.AddEntry(Constants.AppPropertiesPartName, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Evaluates if the style is exportable.
    /// </summary>
    /// <param name="style">The style.</param>
    /// <returns>True if the style is exportable, otherwise false.</returns>
    private bool IsExportableStyle(Style style)
    {
        // Requires a non-null style and a StyleNames holding at least five entries. A name listed
        // there counts only when it is paired with its expected style type.
        String styleName = style.Name;

        if (styleName == StyleNames[0]
            && style.StyleType == StyleType.ParagraphStyle)
        {
            return true;
        }

        if (styleName == StyleNames[1]
            && style.StyleType == StyleType.CharacterStyle)
        {
            return true;
        }

        if ((styleName == StyleNames[2] || styleName == StyleNames[3])
            && style.StyleType == StyleType.TableStyle)
        {
            return true;
        }

        if (styleName == StyleNames[4]
            && style.TypeCode == WelriTec.Core.Biff_Records.WordStyleType.ListStyle)
        {
            return true;
        }

        // Any style that fails the checks above falls through to here; for example, a character
        // style named StyleNames[0] is exportable only if its StyleDocId is zero.
        return style.StyleDocId == 0;
    }

    /// <summary>
    /// Gets the name of a tab leader.
    /// </summary>
    private string GetTabLeaderName(TabLeader leader)
    {
        // Leader values not listed here fall back to LeaderDefault.
        switch (leader)
        {
            case TabLeader.Dotted:
                return Constants.LeaderDotted;
            case TabLeader.Hyphenated:
                return Constants.LeaderHyphenated;
            case TabLeader.Single:
                return Constants.LeaderSingle;
            case TabLeader.Heavy:
                return Constants.LeaderHeavy;
            case TabLeader.MiddleDot:
                return Constants.LeaderMiddleDot;
            default:
                return Constants.LeaderDefault;
        }
    }

    /// <summary>
    /// Gets the name of a tab justification.
    /// </summary>
    private string GetTabJustificationName(TabJustification justification)
    {
        // Justification values not listed here fall back to TabDefault.
        switch (justification)
        {
            case TabJustification.Left:
                return Constants.TabLeft;
            case TabJustification.Centered:
                return Constants.TabCentered;
            case TabJustification.Right:
                return Constants.TabRight;
            case TabJustification.Decimal:
                return Constants.TabDecimal;
            case TabJustification.Bar:
                return Constants.TabBar;
            case TabJustification.List:
                return Constants.TabList;
            default:
                return Constants.TabDefault;
        }
    }

    /// <summary>
    /// Gets the list identifier of a list format.
    /// </summary>
    /// <param name="listFormat">The list format.</param>
    /// <returns></returns>
    internal int GetListIdentifier(ListFormat listFormat)
    {
        // listStyleId becomes the zero-based position of the list style whose name equals
        // CustomStyleName; for styles A, B, C and the name "B" it is 1. If no name matches, it
        // ends at ListStyles.Count. The scan runs only when LFOStyleName is empty or the current
        // list style has a name.
        int listStyleId = 0;
        if (listFormat.LFOStyleName == string.Empty
            || listFormat.CurrentListStyle.Name != string.Empty)
        {
            foreach (ListStyle listStyle in listFormat.Document.ListStyles)
            {
                if (listStyle.Name == listFormat.CustomStyleName)
                {
                    break;
                }
                listStyleId++;
            }
        }

        // With no LFO style name, the result is the one-based position: "B" from the example above
        // gives 2.
        if (listFormat.LFOStyleName == null)
        {
            listStyleId++;
            return listStyleId;
        }

        // The counter is set once per writer, on first use, to ListStyles.Count + 1, which is just
        // above the one-based positions of matched list styles.
        if (nextListId == 0)
        {
            nextListId = listFormat.Document.ListStyles.Count + 1;
        }

        // NumberingTable maps a list style position to the numbers already given out for it, each
        // paired with an LFO style name; an existing pair with the same name is reused instead of
        // being given a new number.
        if (NumberingTable.ContainsKey(listStyleId))
        {
            Dictionary<int, string> dictListStyles = NumberingTable[listStyleId];
            bool isContainSameListStyle = false;
            foreach (int key in dictListStyles.Keys)
            {
                if (dictListStyles[key] == listFormat.LFOStyleName)
                {
                    listStyleId = key;
                    isContainSameListStyle = true;
                    break;
                }
            }

            if (isContainSameListStyle)
            {
                return listStyleId;
            }
            // A new LFO name for a known position still gets a fresh number from the shared
            // counter.
            listStyleId = RegisterListName(listStyleId, listFormat.LFOStyleName);
            return listStyleId;
        }

        // This is the first LFO name for this position, so RegisterListName creates the entry and
        // assigns a number.
        listStyleId = RegisterListName(listStyleId, listFormat.LFOStyleName);
        return listStyleId;
    }

    /// <summary>
    /// Adds the list style number.
    /// </summary>
    /// <param name="levelIndex">The list index.</param>
    /// <param name="listStyleName">Name of the list style.</param>
    /// <returns></returns>
    private int RegisterListName(int levelIndex, string listStyleName)
    {
        // The inner dictionary is created the first time a position is seen. Each call then takes
        // the current nextListId and advances it by one, so numbers are unique across all
        // positions; for example, with three list styles the first two registrations return 4 and
        // 5.
        if (!NumberingTable.ContainsKey(levelIndex))
        {
            NumberingTable.Add(levelIndex, new Dictionary<int, string>());
        }
        NumberingTable[levelIndex].Add(nextListId, listStyleName);

        int lfoListNumber = nextListId;

        nextListId++;

        return lfoListNumber;
    }
}
