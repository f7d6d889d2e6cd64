/*
 * Serializes one CharacterFormat as a single XML element through the shared xmlWriter, writing
 * child elements in a fixed order. Each child is written only when the format reports that
 * property as set, by HasValue or HasKey on a numeric id. Related properties go to helper writers
 * (WriteToggleProperty, WriteBorder, WriteRunFonts and others), which write into the same open
 * element. The character style name is mapped back through msg.StyleNameIds before it is written.
 * Raw nodes kept in XmlProps are replayed in two passes, so that matching nodes land mid-element
 * and the rest at the end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteCharacterFormat3(CharacterFormat A_0)
    {
        string _CharStyleName = default(string);
        Dictionary<string, string> _CharStyleNameIds = default(Dictionary<string, string>);
        string _R = default(string);
        bool _boolVal = default(bool);
        int _I = default(int);
        int _count = default(int);

        XmlNode _XmlNode = default(XmlNode);

        int _DocumentCount = default(int);

        int _docCount = default(int);

        XmlNode _XmlNode2 = default(XmlNode);

        Dictionary<string, string>.KeyCollection.Enumerator _enumerator = default(Dictionary<string, string>.KeyCollection.Enumerator);

        Color _color = default(Color);

        SubSuperScript _subSuperScript = default(SubSuperScript);

        // Every element and attribute name below comes from ClipboardData.b with this same key.
        int key = 2;

        // Opens the container element; the WriteEndElement at the end of the method closes it, so
        // every branch in between must leave its own children balanced.
        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));

        // A null or empty style name writes no style reference at all.
        if (A_0.CharStyleName != null && A_0.CharStyleName.Length != 0)
        {
            _CharStyleName = A_0.CharStyleName;
            _CharStyleNameIds = msg.StyleNameIds;
            // StyleNameIds maps keys to names, so a name found among the values is swapped for its
            // key. The first key in enumeration order whose value matches wins, and a name that is
            // not a value is written unchanged.
            if (_CharStyleNameIds.ContainsValue(A_0.CharStyleName))
            {
                _enumerator = _CharStyleNameIds.Keys.GetEnumerator();
                try
                {
                    while (_enumerator.MoveNext())
                    {
                        _R = _enumerator.Current;
                        if (_CharStyleNameIds[_R] == A_0.CharStyleName)
                        {
                            _CharStyleName = _R;
                            break;
                        }
                    }
                }
                finally
                {
                    // Disposes the key enumerator even when the loop exits through break.
                    _enumerator.Dispose();
                }
            }

            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            // Removes every occurrence of a fixed substring from the chosen name before writing it
            // as the attribute value.
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), _CharStyleName.Replace(ClipboardData.b("", key), string.Empty));
            xmlWriter.WriteEndElement();
        }

        WriteRunFonts(A_0);

        // Unlike the checks after it, this one uses HasKey rather than HasValue.
        if (A_0.HasKey(99))
        {
            WriteToggleProperty(99, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(4))
        {
            WriteToggleProperty(4, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(59))
        {
            WriteToggleProperty(59, ClipboardData.b("", key), A_0);
        }
        else if (A_0.Bidi && A_0.Bold)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (A_0.HasValue(5))
        {
            WriteToggleProperty(5, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(60))
        {
            WriteToggleProperty(60, ClipboardData.b("", key), A_0);
        }
        else if (A_0.Bidi && A_0.Italic)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (A_0.HasValue(54))
        {
            WriteToggleProperty(54, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(55))
        {
            WriteToggleProperty(55, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(6))
        {
            WriteToggleProperty(6, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(14))
        {
            WriteToggleProperty(14, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(71))
        {
            WriteToggleProperty(71, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(50))
        {
            WriteToggleProperty(50, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(51))
        {
            WriteToggleProperty(51, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(52))
        {
            WriteToggleProperty(52, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(79))
        {
            WriteToggleProperty(79, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(125))
        {
            WriteToggleProperty(125, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(330))
        {
            WriteToggleProperty(330, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(53))
        {
            WriteToggleProperty(53, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(1) || A_0.HasValue(89))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            // Three outcomes: an empty TextColor with key 1 present writes a fixed attribute
            // value, a non-empty color writes its hex form, and any other case writes the element
            // with no attribute.
            if (A_0.TextColor == Color.Empty && A_0.HasKey(1))
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
            }
            else if (A_0.TextColor != Color.Empty)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ColorToHex(A_0.TextColor));
            }
            xmlWriter.WriteEndElement();
        }

        if (A_0.HasValue(18))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            // The spacing is scaled by 20 before rounding, so 1.5 becomes 30.
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), FloatToRoundedString(A_0.CharacterSpacing * 20f));
            xmlWriter.WriteEndElement();
        }

        if (A_0.HasValue(17))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            // The position is scaled by 2, so 3 becomes 6.
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), FloatToRoundedString(A_0.Position * 2f));
            xmlWriter.WriteEndElement();
        }

        // A scale of exactly 100 is skipped even when it is set.
        if (A_0.HasValue(331) && A_0.TextScale != 100)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), FloatToRoundedString(A_0.TextScale));
            xmlWriter.WriteEndElement();
        }

        // First pass over the preserved nodes. Any node whose markup contains the marker string
        // sets _boolVal, but only element nodes are written here, at this point in the order.
        _boolVal = false;
        _I = 0;
        _count = A_0.XmlProps.Count;
        for (; _I < _count; _I++)
        {
            _XmlNode = A_0.XmlProps[_I];
            if (_XmlNode.OuterXml.Contains(ClipboardData.b("", key)))
            {
                _boolVal = true;
                if (_XmlNode.NodeType == XmlNodeType.Element)
                {
                    _XmlNode.WriteTo(xmlWriter);
                }
            }
        }

        // Both font sizes are doubled before rounding, so 11 becomes 22 and 10.5 becomes 21.
        if (A_0.HasValue(3))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), FloatToRoundedString(A_0.FontSize * 2f));
            xmlWriter.WriteEndElement();
        }

        if (A_0.HasValue(62))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), FloatToRoundedString(A_0.FontSizeBidi * 2f));
            xmlWriter.WriteEndElement();
        }

        if (A_0.HasValue(63) && A_0.HighlightColor != Color.Empty)
        {
            _color = A_0.HighlightColor;
            // Only a known named color or exactly ARGB(0,128,128,128) is written as a highlight
            // name. Any other non-empty highlight color produces no element.
            if (_color.IsKnownColor || A_0.HighlightColor == Color.FromArgb(0, 128, 128, 128))
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ColorToName(A_0.HighlightColor));
                xmlWriter.WriteEndElement();
            }
        }

        if (A_0.HasValue(7))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), UnderlineStyleToString(A_0.UnderlineStyle));
            xmlWriter.WriteEndElement();
        }

        // The border is written when it has a visible type, or when it has been changed even back
        // to None.
        if (A_0.Border.BorderType != BorderStyle.None || A_0.Border.IsChanged)
        {
            WriteBorder(A_0.Border, ClipboardData.b("", key), 8);
        }

        // Any one of these four ids is enough to hand the whole format to WriteCharacterFormat.
        if (A_0.HasValue(9) || A_0.HasValue(100) || A_0.HasValue(80) || A_0.HasValue(101))
        {
            WriteCharacterFormat(A_0);
        }

        if (A_0.HasValue(10))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            _subSuperScript = A_0.SubSuperScript;
            // The default branch covers every value other than SuperScript and SubScript.
            switch (_subSuperScript)
            {
                case SubSuperScript.SuperScript:
                    xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
                case SubSuperScript.SubScript:
                    xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
                default:
                    xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key), ClipboardData.b("", key));
                    break;
            }
            xmlWriter.WriteEndElement();
        }

        if (A_0.HasValue(58))
        {
            WriteToggleProperty(58, ClipboardData.b("", key), A_0);
        }

        if (A_0.HasValue(73) || A_0.HasValue(74))
        {
            WriteRunProperties(A_0);
        }

        // These five writers are called on every pass, in this fixed order, with no check made
        // here.
        WriteLigatures(A_0);
        WriteNumberForm(A_0);
        WriteNumberSpacing(A_0);
        WriteStylisticSets(A_0);
        WriteContextualAlternates(A_0);

        // The changed-format record comes after all direct properties and before the leftover
        // preserved nodes.
        if (A_0.IsChangedFormat)
        {
            WriteCharacterFormat2(A_0);
        }

        // Second pass over the preserved nodes. When the first pass matched anything, nodes
        // passing the marker test are skipped so they are not written twice. Every other element
        // node is appended here in list order.
        _DocumentCount = 0;
        _docCount = A_0.XmlProps.Count;
        for (; _DocumentCount < _docCount; _DocumentCount++)
        {
            _XmlNode2 = A_0.XmlProps[_DocumentCount];
            if (_XmlNode2.OuterXml.Contains(ClipboardData.b("", key)) && _boolVal)
            {
                continue;
            }

            // Non-element nodes, such as text or comments, are dropped in both passes.
            if (_XmlNode2.NodeType == XmlNodeType.Element)
            {
                _XmlNode2.WriteTo(xmlWriter);
            }
        }

        // Closes the container opened at the start of the method.
        xmlWriter.WriteEndElement();
    }
}
