/*
 * Collects attribute values from an XML stream, checks the document for table styles, and sets up
 * a hex digit table. ReadXmlValues rewinds the stream and reads it node by node. For elements
 * whose local name is in a cached table of nine names, it picks out attributes that match a prefix
 * and local name, and keeps them in document order. IsTableStyleOrMissing looks up a fixed series
 * of style names in the document's style collection. The static constructor fills HexDigits once
 * per type.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using System;
using System.Collections.Generic;using System.IO;
using System.Xml;

internal partial class DocumentFieldWriter : IDisposable
    {
        private List<string> ReadXmlValues(Stream A_0)
        {
            string text = null;
            string str2 = null;
            // The stream is rewound first, so reading always starts at the beginning, whatever an
            // earlier reader left behind.
            A_0.Position = 0L;
            XmlReader reader = DocumentIoHelpers.CreateXmlReader(A_0);
            List<string> list = new List<string>();
            bool flag = false;
            // Each pass handles the single node that Read moves to, and the loop stops once the
            // reader reports EOF.
            do
            {
                flag = false;
                reader.Read();
                // Resetting these for every node stops a value captured on an earlier element from
                // being added again on later nodes.
                text = string.Empty;
                str2 = string.Empty;
                string localName;
                if ((reader.NodeType == XmlNodeType.Element) && ((localName = reader.LocalName) != null))
                {
                    // The name-to-case table is built on first use and cached in
                    // LookupTables.ahqb, so later calls skip building it. The nine element names
                    // map to cases 0 through 8.
                    if (LookupTables.ahqb == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                        dictionary.Add(BookmarkStart.b("", 8), 0);
                        dictionary.Add(BookmarkStart.b("", 8), 1);
                        dictionary.Add(BookmarkStart.b("", 8), 2);
                        dictionary.Add(BookmarkStart.b("", 8), 3);
                        dictionary.Add(BookmarkStart.b("", 8), 4);
                        dictionary.Add(BookmarkStart.b("", 8), 5);
                        dictionary.Add(BookmarkStart.b("", 8), 6);
                        dictionary.Add(BookmarkStart.b("", 8), 7);
                        dictionary.Add(BookmarkStart.b("", 8), 8);
                        LookupTables.ahqb = dictionary;
                    }
                    int num;
                    if (LookupTables.ahqb.TryGetValue(localName, out num))
                    {
                        switch (num)
                        {
                            // For cases 0–6, every attribute is scanned. An attribute with the
                            // matching prefix fills text or str2 depending on its local name, and
                            // if a name repeats, the last value wins.
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            {
                                int attributeCount = 0;
                                int num4 = reader.AttributeCount;
                                while (attributeCount < num4)
                                {
                                    // Moving onto an attribute does not upset the outer loop,
                                    // because the next Read advances past the element.
                                    reader.MoveToAttribute(attributeCount);
                                    if (reader.Prefix == BookmarkStart.b("", 8))
                                    {
                                        if (reader.LocalName == BookmarkStart.b("", 8))
                                        {
                                            text = reader.Value;
                                        }
                                        else if (reader.LocalName == BookmarkStart.b("", 8))
                                        {
                                            str2 = reader.Value;
                                        }
                                    }
                                    attributeCount++;
                                }
                                break;
                            }
                            // Case 7 only ever fills text and never str2.
                            case 7:
                            {
                                int num3 = 0;
                                int num6 = reader.AttributeCount;
                                while (num3 < num6)
                                {
                                    reader.MoveToAttribute(num3);
                                    if ((reader.Prefix == BookmarkStart.b("", 8)) && (reader.LocalName == BookmarkStart.b("", 8)))
                                    {
                                        text = reader.Value;
                                    }
                                    num3++;
                                }
                                break;
                            }
                            // Case 8 can yield several values. Each non-empty match among four
                            // attribute names goes straight into the list, and flag is set so the
                            // last one is not added a second time at the common step below.
                            case 8:
                            {
                                int num2 = 0;
                                int num5 = reader.AttributeCount;
                                while (num2 < num5)
                                {
                                    reader.MoveToAttribute(num2);
                                    if (reader.Prefix == BookmarkStart.b("", 8))
                                    {
                                        if ((reader.LocalName == BookmarkStart.b("", 8)) || (reader.LocalName == BookmarkStart.b("", 8)) || (reader.LocalName == BookmarkStart.b("", 8)) || (reader.LocalName == BookmarkStart.b("", 8)))
                                        {
                                            text = reader.Value;
                                            if (!string.IsNullOrEmpty(text))
                                            {
                                                list.Add(text);
                                            }
                                        }
                                    }
                                    num2++;
                                }
                                flag = true;
                                break;
                            }
                        }
                    }
                }
                // For example, an element from cases 0–6 carrying both attributes with the values
                // "a" and "b" adds "a" and then "b". Duplicates across elements are kept, and if
                // nothing matches, the list is empty.
                if (((text != null) && (text != string.Empty)) && !flag)
                {
                    list.Add(text);
                }
                if ((str2 != null) && (str2 != string.Empty))
                {
                    list.Add(str2);
                }
            }
            while (!reader.EOF);
            return list;
        }

        /// <summary>
        /// Tries four style names in a fixed order and returns true at the first one that exists
        /// and has StyleType.TableStyle. It returns false when none exist or none are table styles.
        /// </summary>
        private bool IsTableStyleOrMissing()
        {
            Style style;
            if (((style = this.document.Styles.FindByName(BookmarkStart.b("", 2))) != null) && (style.StyleType == StyleType.TableStyle))
            {
                return true;
            }
            if (((style = this.document.Styles.FindByName(BookmarkStart.b("", 2))) != null) && (style.StyleType == StyleType.TableStyle))
            {
                return true;
            }
            if (((style = this.document.Styles.FindByName(BookmarkStart.b("", 2))) != null) && (style.StyleType == StyleType.TableStyle))
            {
                return true;
            }
            if (((style = this.document.Styles.FindByName(BookmarkStart.b("", 2))) != null) && (style.StyleType == StyleType.TableStyle))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// HexDigits holds upper-case hex digits indexed by value, so index 10 gives 'A' and index
        /// 15 gives 'F'.
        /// </summary>
        static DocumentFieldWriter()
        {
            HexDigits = new char[] { 
                '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'
             };
        }
    }
