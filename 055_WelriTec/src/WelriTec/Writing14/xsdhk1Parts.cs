/*
 * Serializes document property collections as XML parts of the output package and maps style and
 * tab settings to their WordprocessingML forms. GenerateDocPropCoreStream and GenerateAppStream
 * follow the same pattern. Each looks up the namespace table for its part, writes into a fresh
 * MemoryStream through a new XmlWriter, and hands the flushed stream to m_writer.AppendFile under
 * a fixed part name. Both store their writer and namespace table in the shared fields m_xmlWriter
 * and _namespaces, replacing what the previous call left there, so the two generators must run one
 * after the other, never interleaved. IsBuiltInStyle, GetTabLeader and GetTabJustification are
 * pure lookups with no shared state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records;
using WelriTec.Documents;

namespace WelriTec.Writing14
{
    internal partial class xsdhk1Parts : IDisposable
    {
        /// <summary>
        /// Writes one Property element for each custom document property and stores the result
        /// under XmlParts.CustomSerialized.
        /// </summary>
        private void GenerateDocPropCoreStream()
        {

            PropertyType type;

            System.IO.MemoryStream stripped = new System.IO.MemoryStream();
            // The namespace table is chosen per part, and its entries supply both the root
            // namespace and the value-type prefix namespace used below.
            _namespaces = (m_doc.DocxNameSpace.GetWordDocNamespace())[XmlParts.CorePropsSerialized];
            m_xmlWriter = CreateXmlWriter(stripped);
            CustomDocumentProperties _customProperties = m_doc.CustomDocumentProperties;

            // The root element carries an explicit xmlns declaration for the value-type prefix, so
            // each typed value child can be written in that namespace.
            m_xmlWriter.WriteStartElement(XmlParts.CorePropsSerialized, _namespaces[XmlParts.CorePropsSerialized]);
            m_xmlWriter.WriteAttributeString(XmlParts.Xmlns, XmlParts.VMLPrefix, null, _namespaces[XmlParts.VMLPrefix]);
            // The counter is incremented before it is written, so the first emitted property gets
            // PId 2, the next 3, and so on. Skipped reserved names do not consume an id.
            int idx = 1;
            string currentPropName = String.Empty;
            if (_customProperties != null)
            {
                // Properties are emitted in the enumeration order of CustomHash.Keys, and the same
                // key is then used to fetch the DocumentProperty through the indexer.
                foreach (string p in _customProperties.CustomHash.Keys)
                {
                    currentPropName = p;
                    // The two reserved names are skipped entirely, so no Property element or PId
                    // is produced for them.
                    if (currentPropName == XmlParts.ReservedCustomPropName1) continue;
                    if (currentPropName == XmlParts.ReservedCustomPropName2) continue;
                    m_xmlWriter.WriteStartElement(XmlParts.Property);
                    m_xmlWriter.WriteAttributeString(XmlParts.FmtId, XmlParts.CustomPropFmtId);
                    string pname = p;
                    m_xmlWriter.WriteAttributeString(XmlParts.Name, pname);
                    idx = idx + 1;
                    m_xmlWriter.WriteAttributeString(XmlParts.PId, idx.ToString());
                    DocumentProperty dp = _customProperties[p];
                    type = dp.PropertyType;
                    // The property's type picks the element name of the single value child; the
                    // element is written in the prefix namespace declared on the root.
                    switch (type)
                    {
                        case PropertyType.DateTime:
                            m_xmlWriter.WriteStartElement(XmlParts.VMLDateTime, _namespaces[XmlParts.VMLPrefix]);
                            string val = string.Empty;
                            // DateTime values are converted to UTC before they are serialized, so
                            // the written text is the UTC form no matter what kind the stored
                            // value had.
                            val = XmlConvert.ToString(dp.ToDateTime(), XmlDateTimeSerializationMode.Utc);
                            m_xmlWriter.WriteString(val);
                            m_xmlWriter.WriteEndElement();
                            break;
                        case PropertyType.Int:
                            m_xmlWriter.WriteStartElement(XmlParts.VMLInt, _namespaces[XmlParts.VMLPrefix]);
                            m_xmlWriter.WriteString(XmlConvert.ToString(dp.Integer));
                            m_xmlWriter.WriteEndElement();
                            break;
                        case PropertyType.Bool:
                            m_xmlWriter.WriteStartElement(XmlParts.VMLBool, _namespaces[XmlParts.VMLPrefix]);
                            m_xmlWriter.WriteString(XmlConvert.ToString(dp.Boolean));
                            m_xmlWriter.WriteEndElement();
                            break;
                        case PropertyType.Double:
                            m_xmlWriter.WriteStartElement(XmlParts.VMLDouble, _namespaces[XmlParts.VMLPrefix]);
                            m_xmlWriter.WriteString(XmlConvert.ToString(dp.Double));
                            m_xmlWriter.WriteEndElement();
                            break;
                        case PropertyType.Int32:
                            m_xmlWriter.WriteStartElement(XmlParts.VMLInt32, _namespaces[XmlParts.VMLPrefix]);
                            m_xmlWriter.WriteString(XmlConvert.ToString(dp.Int32));
                            m_xmlWriter.WriteEndElement();
                            break;
                        case PropertyType.String:
                            // String and ASCII string values pass through normalize, so characters
                            // that are invalid in an XML name token are escaped rather than
                            // written raw.
                            m_xmlWriter.WriteStartElement(XmlParts.VML, _namespaces[XmlParts.VMLPrefix]);
                            m_xmlWriter.WriteString(normalize(dp.Text));
                            m_xmlWriter.WriteEndElement();
                            break;
                        case PropertyType.AsciiString:
                            m_xmlWriter.WriteStartElement(XmlParts.VMLAscii, _namespaces[XmlParts.VMLPrefix]);
                            m_xmlWriter.WriteString(normalize(dp.Text));
                            m_xmlWriter.WriteEndElement();
                            break;
                        // An unlisted type still produces its Property element with name and PId,
                        // but with no value child.
                        default:
                            break;
                    }
                    // Closes the Property element opened for this key. The value child, if any,
                    // was already closed inside its case.
                    m_xmlWriter.WriteEndElement();
                }
            }
            // Closes the root. If there are no custom properties, the part is just an empty root
            // element with its namespace declaration.
            m_xmlWriter.WriteEndElement();

            // Flushing is required before AppendFile so that everything buffered in the XmlWriter
            // reaches the MemoryStream.
            m_xmlWriter.Flush();
            m_writer.AppendFile(XmlParts.CustomSerialized, stripped, true, FileAttributes.Archive);
        }

        /// <summary>
        /// Encodes the value as an XML name token.
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Normalized string.</returns>
        private string normalize(string value)
        {
            // A null or empty input skips encoding and yields an empty string. Otherwise
            // XmlConvert.EncodeNmToken escapes each invalid character as _xHHHH_, so "a b" becomes
            // "a_x0020_b". The percent replacement is then applied to the result.
            string retVal = string.Empty;
            if (!string.IsNullOrEmpty(value))
                retVal = System.Xml.XmlConvert.EncodeNmToken(value);
            retVal = retVal.Replace("%", "%25");
            return retVal;
        }

        /// <summary>
        /// Writes the application (extended) properties part from the built-in document properties
        /// and stores it under XmlParts.AppPropsSerialized.
        /// </summary>
        private void GenerateAppStream()
        {
            System.IO.MemoryStream stripped = new System.IO.MemoryStream();
            _namespaces = (m_doc.DocxNameSpace.GetWordDocNamespace())[XmlParts.ExtendPropsSerialized];
            BuiltinDocumentProperties _fileProperties = m_doc.BuiltinDocumentProperties;
            m_xmlWriter = CreateXmlWriter(stripped);

            m_xmlWriter.WriteStartElement(XmlParts.ExtendPropsSerialized, _namespaces[XmlParts.ExtendPropsSerialized]);
            m_xmlWriter.WriteAttributeString(XmlParts.Xmlns, XmlParts.VMLPrefix, null, _namespaces[XmlParts.VMLPrefix]);

            // When the built-in property collection is null, the part contains only the root
            // element.
            if (_fileProperties != null)
            {
                // Reference-type properties are written only when non-null, so an unset value
                // produces no element instead of an empty one.
                if (_fileProperties.Template != null)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Template);
                    m_xmlWriter.WriteString(_fileProperties.Template);
                    m_xmlWriter.WriteEndElement();
                }
                // TimeSpan.MinValue marks an unset editing time. Any other value is written as
                // total minutes, so 1 hour 30 minutes is written as 90.
                if(!(_fileProperties.TotalEditingTime == TimeSpan.MinValue))
				{
					m_xmlWriter.WriteStartElement(XmlParts.TotalTime);
					m_xmlWriter.WriteString(_fileProperties.TotalEditingTime.TotalMinutes.ToString());
					m_xmlWriter.WriteEndElement();
				}
                // int.MinValue marks an unset count. Every count check below uses the same
                // sentinel, so a real zero is still written, as 0.
                if (_fileProperties.PageCount > int.MinValue)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Pages);
                    m_xmlWriter.WriteString(_fileProperties.PageCount.ToString());
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.WordCount > int.MinValue)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Words);
                    m_xmlWriter.WriteString(_fileProperties.WordCount.ToString());
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.CharCount > int.MinValue)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Chars);
                    m_xmlWriter.WriteString(_fileProperties.CharCount.ToString());
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.CharCountWithSpace > int.MinValue)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.CharactersWithSpaces);
                    m_xmlWriter.WriteString(_fileProperties.CharCountWithSpace.ToString());
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.ApplicationName != null)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Application);
                    m_xmlWriter.WriteString(_fileProperties.ApplicationName);
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.DocSecurity > int.MinValue)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.DocSecurity);
                    m_xmlWriter.WriteString(_fileProperties.DocSecurity.ToString());
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.LinesCount > int.MinValue)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Lines);
                    m_xmlWriter.WriteString(_fileProperties.LinesCount.ToString());
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.ParagraphCount > int.MinValue)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Paragraphs);
                    m_xmlWriter.WriteString(_fileProperties.ParagraphCount.ToString());
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.Manager != null)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Manager);
                    m_xmlWriter.WriteString(_fileProperties.Manager);
                    m_xmlWriter.WriteEndElement();
                }
                if (_fileProperties.Company != null)
                {
                    m_xmlWriter.WriteStartElement(XmlParts.Company);
                    m_xmlWriter.WriteString(_fileProperties.Company);
                    m_xmlWriter.WriteEndElement();
                }
                // This element is written whenever the property collection exists, whether or not
                // Company was set. Its text is GetApplicationVersion() followed by one space.
                m_xmlWriter.WriteStartElement(XmlParts.Company);
                m_xmlWriter.WriteString(GetApplicationVersion() + ' ');
                m_xmlWriter.WriteEndElement();
            }
            m_xmlWriter.WriteEndElement();
            m_xmlWriter.Flush();
            // Like the custom part, the stream is appended only after the final end element and
            // flush, so the stored part is complete XML.
            m_writer.AppendFile(XmlParts.AppPropsSerialized, stripped, true, FileAttributes.Archive);

        }

        /// <summary>
        /// Returns true for a style that matches one of the default name and type pairs, or for any
        /// style whose StyleDocId is 0, whatever its name.
        /// </summary>
        private bool IsBuiltInStyle(Style style)
        {
            string name = style.Name;
            // A name alone is not enough. Normal, for example, counts only as a paragraph style,
            // so a character style called Normal falls through to the later checks.
            if (name == BuiltInStyles.Normal && style.StyleType == StyleType.ParagraphStyle)
            {
                return true;
            }
            if (name == BuiltInStyles.DefaultParagraphFont && style.StyleType == StyleType.CharacterStyle)
            {
                return true;
            }
            if ((name == BuiltInStyles.NormalTable || name == BuiltInStyles.TableNormal) &&
               style.StyleType == StyleType.TableStyle)
            {
                return true;
            }
            // This check compares TypeCode against the list style kind, while the earlier ones
            // compare StyleType.
            if (name == BuiltInStyles.NoList && style.TypeCode == WordStyleType.ListStyle)
            {
                return true;
            }
            // A StyleDocId of 0 is enough on its own, so a style with any name and id 0 is
            // reported as built in.
            if (style.StyleDocId == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Maps a tab leader to the leader keyword used in WordprocessingML tab stops. Dotted
        /// becomes "dot" and Single becomes "underscore".
        /// </summary>
        private string GetTabLeader(WelriTec.Documents.TabLeader leader)
        {
            switch (leader)
            {
                case WelriTec.Documents.TabLeader.Dotted:
                    return "dot";
                case WelriTec.Documents.TabLeader.Hyphenated:
                    return "hyphen";
                case WelriTec.Documents.TabLeader.Single:
                    return "underscore";
                case WelriTec.Documents.TabLeader.Heavy:
                    return "heavy";
                case WelriTec.Documents.TabLeader.MiddleDot:
                    return "middleDot";
            }
            // Any leader without a case, including an explicit none value, falls through to
            // "none".
            return "none";
        }

        /// <summary>
        /// Maps a tab alignment to the tab stop value keyword. Centered becomes "center", and the
        /// rest keep their lowercase names.
        /// </summary>
        private string GetTabJustification(WelriTec.Documents.TabJustification tabJustification)
        {
            switch (tabJustification)
            {
                case WelriTec.Documents.TabJustification.Left:
                    return "left";
                case WelriTec.Documents.TabJustification.Centered:
                    return "center";
                case WelriTec.Documents.TabJustification.Right:
                    return "right";
                case WelriTec.Documents.TabJustification.Decimal:
                    return "decimal";
                case WelriTec.Documents.TabJustification.Bar:
                    return "bar";
                case WelriTec.Documents.TabJustification.List:
                    return "list";
            }
            // Any alignment without a case returns "clear", the keyword that removes a tab stop
            // instead of setting one.
            return "clear";
        }
    }
}
