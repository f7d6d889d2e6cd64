/*
 * Serializes a CharacterFormat's run properties as one enclosing element, opened at the start of
 * WriteCharacterProperties and closed at its end, with child elements written in between.
 * Properties are visited in a fixed order and are mostly gated on format.HasKey, so keys that were
 * never set produce no output; bidi bold and italic, theme colors, borders, shading and revisions
 * have their own conditions. Simple keyed values go through WriteCharacterProperty, measured
 * values are scaled before FormatRoundedNumber, and fonts, borders, shading, locales, typography
 * features and revisions are passed to helper methods. Element nodes kept in format.XmlProps are
 * copied in two passes: nodes containing one marker string come mid-sequence, and all others come
 * last.
 */
using System.Collections.Generic;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class DocumentFieldWriter : System.IDisposable {
        #region CharacterFormat

        /// <summary>
        /// Every aeyw call in this method is followed by a no-argument aeyt call, and the aeyw at
        /// the top is matched by the final aeyt, so these calls must stay paired. The order of the
        /// blocks below is the order of the emitted children, so moving a block reorders the
        /// output.
        /// </summary>
        private void WriteCharacterProperties(CharacterFormat format)
        {
            // Passed unchanged to every BookmarkStart.b call in this method.
            int stringKey = 15;
            // Opened before anything else and matched by the aeyt at the very end, so every child
            // written below lands inside this element.
            writer.aeyw("font-family", namespaceMap["font-family"]);
            // Insert and delete revision marks are written only for formats owned by a Paragraph;
            // any other owner skips both even when the flags are set. When both flags are true,
            // both are written, insert first.
            if (format.OwnerBase is Paragraph)
            {
                if (format.IsInsertRevision)
                {
                    WriteRevision("font-family", format.InsertRevision.Author, format.InsertRevision.DateTime);
                    writer.aeyt();
                }
                if (format.IsDeleteRevision)
                {
                    WriteRevision("font-family", format.DeleteRevision.Author, format.DeleteRevision.DateTime);
                    writer.aeyt();
                }
            }

            // A style reference is written only when a character style name is set; null and empty
            // names produce nothing.
            if (!string.IsNullOrEmpty(format.CharStyleName))
            {
                string name;
                // The resolved style's StyleId wins over the stored name whenever the style object
                // is available.
                if (null != format.CharStyle)
                {
                    name = format.CharStyle.StyleId;
                }
                else
                {
                    name = format.CharStyleName;
                }
                // Reverse lookup: if the chosen name appears as a value in StyleNameIds, it is
                // replaced by the first key, in dictionary enumeration order, that maps to it. For
                // example, with an entry K mapped to V and a name of V, the name becomes K; if no
                // value matches, the name is kept.
                Dictionary<string, string> styleIds = document.StyleNameIds;
                if (styleIds.ContainsValue(name))
                {
                    foreach (string key in styleIds.Keys)
                    {
                        if (styleIds[key] == name)
                        {
                            name = key;
                            break;
                        }
                    }
                }
                writer.aeyw(WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)]);
                // The written value is the name with every occurrence of the BookmarkStart.b
                // string removed.
                writer.aeys(WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], name.Replace(WelriTec.BookmarkStart.b("", stringKey), string.Empty));
                writer.aeyt();
            }

            // Fonts are exported unconditionally here, before any keyed property.
            ExportRunFonts(format);

            // Each keyed block emits output only when the format holds that key, so values that
            // were never set produce nothing.
            if (format.HasKey(268))
            {
                WriteCharacterProperty(268, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            if (format.HasKey(60))
            {
                WriteCharacterProperty(60, "font-family", format);
            }
            if (format.HasKey(250))
            {
                WriteCharacterProperty(250, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            else if (format.Bidi && format.Bold)
            {
                // Reached only when key 250 is absent and both Bidi and Bold are true; the element
                // is written with no values.
                writer.aeyw("font-weight", namespaceMap["font-weight"]);
                writer.aeyt();
            }
            if (format.HasKey(70))
            {
                WriteCharacterProperty(70, "font-family", format);
            }
            if (format.HasKey(260))
            {
                WriteCharacterProperty(260, "text-effect", format);
            }
            else if (format.Bidi && format.Italic)
            {
                // Reached only when key 260 is absent and both Bidi and Italic are true; the
                // element is written with no values.
                writer.aeyw("font-style", namespaceMap["font-style"]);
                writer.aeyt();
            }
            if (format.HasKey(120))
            {
                WriteCharacterProperty(120, "font-family", format);
            }
            if (format.HasKey(110))
            {
                WriteCharacterProperty(110, "font-family", format);
            }
            if (format.HasKey(80))
            {
                WriteCharacterProperty(80, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            if (format.HasKey(300))
            {
                WriteCharacterProperty(300, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            if (format.HasKey(90))
            {
                WriteCharacterProperty(90, "font-family", format);
            }
            if (format.HasKey(100))
            {
                WriteCharacterProperty(100, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            if (format.HasKey(170))
            {
                WriteCharacterProperty(170, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            if (format.HasKey(180))
            {
                WriteCharacterProperty(180, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            if (format.HasKey(440))
            {
                WriteCharacterProperty(440, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            if (format.HasKey(132))
            {
                WriteCharacterProperty(132, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            if (format.HasKey(330))
            {
                WriteCharacterProperty(330, "font-family", format);
            }
            if (format.HasKey(130))
            {
                WriteCharacterProperty(130, WelriTec.BookmarkStart.b("", stringKey), format);
            }

            // A theme color takes precedence. When hqk returns text, the color element carries it
            // plus at most one of hql or hqn, with hql preferred, and the TextColor branch below
            // is skipped.
            if (!string.IsNullOrEmpty(format.TextThemeColor.hqk()))
            {
                writer.aeyw("color", namespaceMap["color"]);
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], format.TextThemeColor.hqk());
                if (!string.IsNullOrEmpty(format.TextThemeColor.hql()))
                {
                    writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], format.TextThemeColor.hql());
                }
                else if (!string.IsNullOrEmpty(format.TextThemeColor.hqn()))
                {
                    writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], format.TextThemeColor.hqn());
                }
                writer.aeyt();
            }
            else if (format.HasKey(160) || format.HasKey(89))
            {
                // Reached when no theme color is set but key 160 or 89 is. An empty TextColor with
                // key 160 writes a fixed value, and a non-empty TextColor writes its hex form. An
                // empty TextColor with only key 89 leaves the element with no values.
                writer.aeyw("color", namespaceMap["color"]);
                if (format.TextColor == System.Drawing.Color.Empty && format.HasKey(160))
                {
                    writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], WelriTec.BookmarkStart.b("", stringKey));
                }
                else if (format.TextColor != System.Drawing.Color.Empty)
                {
                    writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], ColorToHex(format.TextColor));
                }
                writer.aeyt();
            }

            if (format.HasKey(150))
            {
                writer.aeyw("letter-spacing", namespaceMap["letter-spacing"]);
                // CharacterSpacing is multiplied by 20 before rounding, so 1.5 becomes 30 and
                // -0.25 becomes -5.
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], FormatRoundedNumber(format.CharacterSpacing * 20f));
                writer.aeyt();
            }
            if (format.HasKey(200))
            {
                writer.aeyw(WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)]);
                // Position is doubled before rounding, so 3 becomes 6.
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], FormatRoundedNumber(format.Position * 2f));
                writer.aeyt();
            }
            // Text scale is skipped when it equals 100, even if the key is set; a scale of 90 is
            // written as 90.
            if (format.HasKey(290) && format.TextScale != 100)
            {
                writer.aeyw("font-size", namespaceMap["font-size"]);
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], FormatRoundedNumber(format.TextScale));
                writer.aeyt();
            }

            // First pass over XmlProps: element nodes whose OuterXml contains the BookmarkStart.b
            // string are copied here, between the scale and text-effect entries. The flag is set
            // on any match, even a non-element node, and tells the second pass to skip these nodes
            // so that none is written twice.
            bool hasMatchingProperty = false;
            int propertyCount = format.XmlProps.Count;
            for (int i = 0; i < propertyCount; i++)
            {
                System.Xml.XmlNode node = format.XmlProps[i];
                if (node.OuterXml.Contains(WelriTec.BookmarkStart.b("", stringKey)))
                {
                    hasMatchingProperty = true;
                    if (node.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        node.WriteTo(writer.aeyr());
                    }
                }
            }

            if (format.HasKey(310))
            {
                writer.aeyw("text-decoration", namespaceMap["text-decoration"]);
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], FormatTextEffect(format.TextEffect));
                writer.aeyt();
            }
            if (format.HasKey(770))
            {
                writer.aeyw("text-decoration", namespaceMap["text-decoration"]);
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], ToXmlValue(format.EmphasisVal));
                writer.aeyt();
            }
            if (format.HasKey(220))
            {
                writer.aeyw("font-size", namespaceMap["font-size"]);
                // Kerning is doubled before rounding, the same scaling used for FontSize and
                // FontSizeBidi below.
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], FormatRoundedNumber(format.Kerning * 2f));
                writer.aeyt();
            }
            if (format.HasKey(190))
            {
                writer.aeyw("font-size", namespaceMap["font-size"]);
                // FontSize is doubled, so 10.5 becomes 21 and 12 becomes 24.
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], FormatRoundedNumber(format.FontSize * 2f));
                writer.aeyt();
            }
            if (format.HasKey(350))
            {
                writer.aeyw(WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)]);
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], FormatRoundedNumber(format.FontSizeBidi * 2f));
                writer.aeyt();
            }

            // Highlight is written only when the key is set and the color is not Color.Empty;
            // GetColorName supplies the value instead of a hex code.
            if (format.HasKey(20) && format.HighlightColor != System.Drawing.Color.Empty)
            {
                writer.aeyw("background-color", namespaceMap["background-color"]);
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], GetColorName(format.HighlightColor));
                writer.aeyt();
            }
            if (format.HasKey(140))
            {
                writer.aeyw("text-decoration", namespaceMap["text-decoration"]);
                writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], GetUnderlineStyleName(format.UnderlineStyle));
                // The underline color is added inside the same element only when key 450 is set
                // and the color is not empty.
                if (format.HasKey(450) && format.UnderlineColor != System.Drawing.Color.Empty)
                {
                    writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], ColorToHex(format.UnderlineColor));
                }
                writer.aeyt();
            }

            // A border is written when it has been changed or when its type is anything but None,
            // so an unchanged None border is omitted.
            if (format.Border.IsChanged || (format.Border.BorderType != BorderStyle.None))
            {
                WriteBorder(format.Border, "border", 8);
            }

            // Shading is written only when it is not the default.
            if (format.Shading.IsDefault == false)
            {
                WriteCharacterColors(format);
            }

            if (format.HasKey(210))
            {
                writer.aeyw("vertical-align", namespaceMap["vertical-align"]);
                // SuperScript and SubScript map to super and sub; any other value writes a fixed
                // value.
                switch (format.SubSuperScript)
                {
                    case SubSuperScript.SuperScript:
                        writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], "super");
                        break;
                    case SubSuperScript.SubScript:
                        writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], "sub");
                        break;
                    default:
                        writer.aeyt(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), namespaceMap[WelriTec.BookmarkStart.b("", stringKey)], WelriTec.BookmarkStart.b("", stringKey));
                        break;
                }
                writer.aeyt();
            }

            if (format.HasKey(265))
            {
                WriteCharacterProperty(265, WelriTec.BookmarkStart.b("", stringKey), format);
            }
            // Locales are written if either key 380 or 390 is present; WriteCharacterLocales
            // receives the whole format.
            if (format.HasKey(380) || format.HasKey(390))
            {
                WriteCharacterLocales(format);
            }

            // These typography helpers are called for every format, with no key check in this
            // method.
            WriteLigatures(format);
            WriteNumberForm(format);
            WriteNumberSpacing(format);
            WriteStylisticSets(format);
            WriteCharacterFeatures(format);

            // Revision details for changed formatting follow all the property elements and precede
            // the remaining raw nodes.
            if (format.IsChangedFormat)
            {
                WriteCharacterRevision(format);
            }

            // Second pass: the remaining element nodes are copied in their stored order after all
            // known properties. Non-element nodes are not written in either pass.
            int remainingCount = format.XmlProps.Count;
            for (int i = 0; i < remainingCount; i++)
            {
                System.Xml.XmlNode node = format.XmlProps[i];
                // Skips nodes already written by the first pass. When the flag is false no node
                // matched, so nothing is skipped.
                if (hasMatchingProperty && node.OuterXml.Contains(WelriTec.BookmarkStart.b("", stringKey)))
                {
                    continue;
                }
                if (node.NodeType == System.Xml.XmlNodeType.Element)
                {
                    node.WriteTo(writer.aeyr());
                }
            }

            // Closes the element opened by the aeyw call at the top of the method.
            writer.aeyt();
        }
        #endregion CharacterFormat
}
