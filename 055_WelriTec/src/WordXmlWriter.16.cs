/*
 * Serializes a CharacterFormat into one XML element of run properties on the shared xmlWriter,
 * writing a child element only for the properties the format holds. Most flag-like properties go
 * through WriteToggleProperty with a numeric key, while color, spacing, position, scale and size
 * are written inline with scaled values. Borders, text colors, language, ligatures, number forms,
 * font features and contextual alternates are passed to helper methods. Raw XML nodes kept in
 * format.XmlProps are copied through in two passes: nodes containing one marker string come before
 * the size elements, and the rest come near the end. The children are emitted in a fixed sequence,
 * so moving a block changes their order in the output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// The method opens one element at the top and closes it at the end, so every branch in between
    /// must leave its own start and end calls balanced.
    /// </summary>
    private void WriteRunProperties(CharacterFormat format)
    {
        // The same key is passed to every BookmarkStart.b call in this method.
        int key = 5;

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));

        // A null or empty style name writes no style reference at all.
        if (format.CharStyleName != null && format.CharStyleName.Length != 0)
        {
            string styleId = format.CharStyleName;
            Dictionary<string, string> styleNameIds = document.StyleNameIds;
            // If the format's name appears among the dictionary's values, the first key mapped to
            // it in enumeration order is written instead; for example, an entry {"X1": "Heading"}
            // with CharStyleName "Heading" writes "X1". Otherwise the name is written as given.
            // ContainsValue followed by the loop means a linear scan on every call.
            if (styleNameIds.ContainsValue(format.CharStyleName))
            {
                foreach (string name in styleNameIds.Keys)
                {
                    if (styleNameIds[name] == format.CharStyleName)
                    {
                        styleId = name;
                        break;
                    }
                }
            }
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // One substring is stripped from the id before it becomes the attribute value.
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                           styleId.Replace(BookmarkStart.b("", key), string.Empty));
            xmlWriter.WriteEndElement();
        }

        // Font properties are written before any toggle, so they come first among the children.
        WriteFontProperties(format);

        // This key is tested with HasKey, while the checks that follow use HasValue.
        if (format.HasKey(99))
        {
            WriteToggleProperty((short)99, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(4))
        {
            WriteToggleProperty((short)4, BookmarkStart.b("", key), format);
        }

        // When key 59 has no value of its own but the format is both Bidi and Bold, an empty
        // element with no attributes is written instead.
        if (format.HasValue(59))
        {
            WriteToggleProperty((short)59, BookmarkStart.b("", key), format);
        }
        else if (format.Bidi && format.Bold)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (format.HasValue(5))
        {
            WriteToggleProperty((short)5, BookmarkStart.b("", key), format);
        }

        // Same fallback as above, driven by Bidi together with Italic.
        if (format.HasValue(60))
        {
            WriteToggleProperty((short)60, BookmarkStart.b("", key), format);
        }
        else if (format.Bidi && format.Italic)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (format.HasValue(54))
        {
            WriteToggleProperty((short)54, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(55))
        {
            WriteToggleProperty((short)55, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(6))
        {
            WriteToggleProperty((short)6, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(14))
        {
            WriteToggleProperty((short)14, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(71))
        {
            WriteToggleProperty((short)71, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(50))
        {
            WriteToggleProperty((short)50, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(51))
        {
            WriteToggleProperty((short)51, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(52))
        {
            WriteToggleProperty((short)52, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(79))
        {
            WriteToggleProperty((short)79, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(125))
        {
            WriteToggleProperty((short)125, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(330))
        {
            WriteToggleProperty((short)330, BookmarkStart.b("", key), format);
        }

        if (format.HasValue(53))
        {
            WriteToggleProperty((short)53, BookmarkStart.b("", key), format);
        }

        // Either key opens the element. An empty TextColor with key 1 present writes "none", and a
        // non-empty color is converted by ToRgbString. An empty color reached only through key 89
        // leaves the element without an attribute.
        if (format.HasValue(1) || format.HasValue(89))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            if (format.TextColor == Color.Empty && format.HasKey(1))
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                               BookmarkStart.b("", key), "none");
            }
            else if (format.TextColor != Color.Empty)
            {
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                               BookmarkStart.b("", key), ToRgbString(format.TextColor));
            }
            xmlWriter.WriteEndElement();
        }

        // CharacterSpacing is multiplied by 20 before rounding; for example, 1.5 gives 30.
        if (format.HasValue(18))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                           BookmarkStart.b("", key), ToRoundedString(format.CharacterSpacing * 20f));
            xmlWriter.WriteEndElement();
        }

        // Position is doubled; for example, 3 gives 6.
        if (format.HasValue(17))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                           BookmarkStart.b("", key), ToRoundedString(format.Position * 2f));
            xmlWriter.WriteEndElement();
        }

        // A scale of 100 is skipped even when it is set.
        if (format.HasValue(331) && format.TextScale != 100)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                           BookmarkStart.b("", key), ToRoundedString((float)format.TextScale));
            xmlWriter.WriteEndElement();
        }

        // This is the first pass over XmlProps. Element nodes whose outer XML contains one marker
        // string are written here, ahead of the size elements, and the flag records that such
        // nodes were found.
        bool hasSpecialProps = false;
        for (int i = 0, count = format.XmlProps.Count; i < count; i++)
        {
            XmlNode node = format.XmlProps[i];
            if (node.OuterXml.Contains(BookmarkStart.b("", key)))
            {
                hasSpecialProps = true;
                // A matching node that is not an element still sets the flag but is written in
                // neither pass.
                if (node.NodeType == XmlNodeType.Element)
                {
                    node.WriteTo(xmlWriter);
                }
            }
        }

        // Sizes are doubled; for example, FontSize 10.5 gives 21. FontSizeBidi below is handled
        // the same way.
        if (format.HasValue(3))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                           BookmarkStart.b("", key), ToRoundedString(format.FontSize * 2f));
            xmlWriter.WriteEndElement();
        }

        if (format.HasValue(62))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                           BookmarkStart.b("", key), ToRoundedString(format.FontSizeBidi * 2f));
            xmlWriter.WriteEndElement();
        }

        // Only known colors or the single ARGB value (0,128,128,128) are written through
        // ToColorName; any other highlight color produces no output.
        if (format.HasValue(63) && format.HighlightColor != Color.Empty)
        {
            Color highlight = format.HighlightColor;
            if (highlight.IsKnownColor || format.HighlightColor == Color.FromArgb(0, 128, 128, 128))
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                               BookmarkStart.b("", key), ToColorName(format.HighlightColor));
                xmlWriter.WriteEndElement();
            }
        }

        if (format.HasValue(7))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                           BookmarkStart.b("", key), ToUnderlineStyleName(format.UnderlineStyle));
            xmlWriter.WriteEndElement();
        }

        // A border is written when it has a type or has been changed, so a changed border reset to
        // None is still emitted.
        if (format.Border.BorderType != BorderStyle.None || format.Border.IsChanged)
        {
            WriteBorder(format.Border, BookmarkStart.b("", key), 8);
        }

        // Any of the four keys leads to a single WriteTextColors call that deals with them
        // together.
        if (format.HasValue(9) || format.HasValue(100) || format.HasValue(80) || format.HasValue(101))
        {
            WriteTextColors(format);
        }

        if (format.HasValue(10))
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // Superscript, subscript and every other value each write their own attribute value;
            // the default branch covers a set key 10 that is neither of the two.
            switch (format.SubSuperScript)
            {
                case SubSuperScript.SuperScript:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                                   BookmarkStart.b("", key), BookmarkStart.b("", key));
                    break;
                case SubSuperScript.SubScript:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                                   BookmarkStart.b("", key), BookmarkStart.b("", key));
                    break;
                default:
                    xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key),
                                                   BookmarkStart.b("", key), BookmarkStart.b("", key));
                    break;
            }
            xmlWriter.WriteEndElement();
        }

        if (format.HasValue(58))
        {
            WriteToggleProperty((short)58, BookmarkStart.b("", key), format);
        }

        // Either language key triggers a single WriteCharacterLanguage call.
        if (format.HasValue(73) || format.HasValue(74))
        {
            WriteCharacterLanguage(format);
        }

        // These helpers are called unconditionally; each one decides whether anything is written.
        WriteLigatures(format);
        WriteNumberForm(format);
        WriteNumberSpacing(format);
        WriteFontFeatures(format);
        WriteContextualAlternates(format);

        // Changed-format data is written after all the current properties.
        if (format.IsChangedFormat)
        {
            WriteCharacterFormat(format);
        }

        // This second pass writes the remaining element nodes, skipping the marked ones when the
        // first pass found any, so no node is written twice. When hasSpecialProps is false, no
        // node contains the marker and the skip never applies.
        for (int i = 0, count = format.XmlProps.Count; i < count; i++)
        {
            XmlNode node = format.XmlProps[i];
            if (node.OuterXml.Contains(BookmarkStart.b("", key)) && hasSpecialProps)
            {
                continue;
            }
            if (node.NodeType == XmlNodeType.Element)
            {
                node.WriteTo(xmlWriter);
            }
        }

        // This closes the element opened at the top of the method.
        xmlWriter.WriteEndElement();
    }
}
