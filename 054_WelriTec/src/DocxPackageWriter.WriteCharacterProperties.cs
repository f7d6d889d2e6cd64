/*
 * Writes the run-properties element for one character format into the package XML. It emits, in a
 * fixed sequence, any revision marks, the style reference, flags keyed by number, color, spacing,
 * size, highlight, underline, border, shading, alignment and locale data. Raw XML nodes stored on
 * the format are copied in two passes, and the first pass decides what the second skips. The
 * element is opened and closed here, so every write in between must stay balanced inside it.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : System.IDisposable
{
    private void WriteCharacterProperties(CharacterFormat dummyCharFormat)
    {
        // These locals are declared up front and filled later; nd and n hold the raw XML nodes
        // visited in the two copy loops.
        string styleId = null;
        Dictionary<string, string> dic = null;
        bool replaceNode;
        XmlNode nd;
        XmlNode n;
        this.writer.WriteStartElement("rPr", this.namespaceMap["w"]);
        // Insert and delete revision marks are written only for a format whose owner is a
        // Paragraph, and they come first in the element.
        if (dummyCharFormat.OwnerBase is Paragraph)
        {
            if (dummyCharFormat.IsInsertRevision)
            {
                // Each revision entry gets its end call right after it is written, so the two
                // entries come out as siblings and not nested.
                WriteRevisionEntry("ins", dummyCharFormat.InsertRevision.Author, dummyCharFormat.InsertRevision.Date);
                this.writer.WriteEndElement();
            }
            if (dummyCharFormat.IsDeleteRevision)
            {
                WriteRevisionEntry("del", dummyCharFormat.DeleteRevision.Author, dummyCharFormat.DeleteRevision.Date);
                this.writer.WriteEndElement();
            }
        }
        if (!string.IsNullOrEmpty(dummyCharFormat.CharStyleName))
        {
            string styleName = null;
            // A resolved CharStyle supplies its StyleId; without one, the stored name is used as
            // it is.
            if (dummyCharFormat.CharStyle == null)
                styleName = dummyCharFormat.CharStyleName;
            else
                styleName = dummyCharFormat.CharStyle.StyleId;

            styleId = styleName;
            dic = this.document.StyleNameIds;
            // The dictionary is searched in reverse: the first key whose value equals the id
            // replaces it. For example, if the dictionary holds "Strong" mapped to "S1" and
            // styleId is "S1", the text written becomes "Strong". An id that is not a value is
            // kept unchanged.
            if (dic.ContainsValue(styleId))
            {
                foreach (string key in dic.Keys)
                {
                    if (dic[key] == styleId)
                    {
                        styleId = key;
                        break;
                    }
                }
            }
            this.writer.WriteStartElement("wStyle", this.namespaceMap["w"]);
            // Every occurrence of "HYPERLINK" is stripped from the written text, so
            // "HYPERLINKChar" becomes "Char".
            this.writer.WriteAttributeString("type", this.namespaceMap["w"], styleId.Replace("HYPERLINK", string.Empty));
            this.writer.WriteEndElement();
        }
        WriteCharacterFormat2(dummyCharFormat);
        // Each HasKey check emits its flag only when the format carries that key, so a property
        // not set explicitly produces no output.
        if (dummyCharFormat.HasKey(268))
            WriteCharacterFlag(268, "webHidden", dummyCharFormat);
        if (dummyCharFormat.HasKey(60))
            WriteCharacterFlag(60, "", dummyCharFormat);
        // If key 250 is absent but the format is both Bidi and Bold, a bare element with no
        // attributes is written instead.
        if (dummyCharFormat.HasKey(250))
        {
            WriteCharacterFlag(250, "i", dummyCharFormat);
        }
        else if (dummyCharFormat.Bidi && dummyCharFormat.Bold)
        {
            this.writer.WriteStartElement("", this.namespaceMap["w"]);
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(70))
            WriteCharacterFlag(70, "", dummyCharFormat);
        // This follows the same pattern as key 250, with Bidi and Italic as the fallback
        // condition.
        if (dummyCharFormat.HasKey(260))
        {
            WriteCharacterFlag(260, "caps", dummyCharFormat);
        }
        else if (dummyCharFormat.Bidi && dummyCharFormat.Italic)
        {
            this.writer.WriteStartElement("", this.namespaceMap["w"]);
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(120))
            WriteCharacterFlag(120, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(110))
            WriteCharacterFlag(110, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(80))
            WriteCharacterFlag(80, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(300))
            WriteCharacterFlag(300, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(90))
            WriteCharacterFlag(90, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(100))
            WriteCharacterFlag(100, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(170))
            WriteCharacterFlag(170, "bCs", dummyCharFormat);
        if (dummyCharFormat.HasKey(180))
            WriteCharacterFlag(180, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(440))
            WriteCharacterFlag(440, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(132))
            WriteCharacterFlag(132, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(330))
            WriteCharacterFlag(330, "", dummyCharFormat);
        if (dummyCharFormat.HasKey(130))
            WriteCharacterFlag(130, "", dummyCharFormat);
        // A theme color takes precedence over a plain text color. A tint is written when present,
        // and a shade only when there is no tint.
        if (!string.IsNullOrEmpty(dummyCharFormat.TextThemeColor.GetThemeColor()))
        {
            this.writer.WriteStartElement("color", this.namespaceMap["w"]);
            this.writer.WriteAttributeString("w", "themeColor", this.namespaceMap["w"], dummyCharFormat.TextThemeColor.GetThemeColor());
            if (!string.IsNullOrEmpty(dummyCharFormat.TextThemeColor.GetThemeTint()))
            {
                this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], dummyCharFormat.TextThemeColor.GetThemeTint());
            }
            else if (!string.IsNullOrEmpty(dummyCharFormat.TextThemeColor.GetThemeShade()))
            {
                this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], dummyCharFormat.TextThemeColor.GetThemeShade());
            }
            this.writer.WriteEndElement();
        }
        else if (dummyCharFormat.HasKey(160) || dummyCharFormat.HasKey(89))
        {
            this.writer.WriteStartElement("color", this.namespaceMap["w"]);
            // An empty TextColor is written as a fixed value only when key 160 is set. With only
            // key 89 and an empty color, the color element has no attribute.
            if (dummyCharFormat.TextColor == Color.Empty && dummyCharFormat.HasKey(160))
            {
                this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], "");
            }
            else if (dummyCharFormat.TextColor != Color.Empty)
            {
                this.writer.WriteAttributeString("w", "val", this.namespaceMap["w"], ColorToHex(dummyCharFormat.TextColor));
            }
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(150))
        {
            this.writer.WriteStartElement("", this.namespaceMap["w"]);
            // Spacing is multiplied by 20 before rounding, so 1.5 becomes 30.
            this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], RoundToIntegerText(dummyCharFormat.CharacterSpacing * 20f));
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(200))
        {
            this.writer.WriteStartElement("", this.namespaceMap["w"]);
            // Position is doubled, so 3 becomes 6.
            this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], RoundToIntegerText(dummyCharFormat.Position * 2f));
            this.writer.WriteEndElement();
        }
        // A scale of 100 is skipped even when the key is set, so the default scale writes nothing.
        if (dummyCharFormat.HasKey(290) && dummyCharFormat.TextScale != 100)
        {
            this.writer.WriteStartElement("", this.namespaceMap["w"]);
            this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], RoundToIntegerText(dummyCharFormat.TextScale));
            this.writer.WriteEndElement();
        }
        replaceNode = false;
        // The count is read once at loop start. Any stored node whose outer XML contains "ins"
        // sets replaceNode, even if it is not an element. Only element nodes are copied out.
        for (int cnt = 0, cnt2 = dummyCharFormat.XmlProps.Count; cnt < cnt2; cnt++)
        {
            nd = dummyCharFormat.XmlProps[cnt];
            if (nd.OuterXml.Contains("ins"))
            {
                replaceNode = true;
                if (nd.NodeType == XmlNodeType.Element)
                    nd.WriteTo(this.writer.Writer);
            }
        }
        if (dummyCharFormat.HasKey(310))
        {
            this.writer.WriteStartElement("", this.namespaceMap["w"]);
            this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], GetTextEffectKey(dummyCharFormat.TextEffect));
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(770))
        {
            this.writer.WriteStartElement("em", this.namespaceMap["w"]);
            this.writer.WriteAttributeString("w", "val", this.namespaceMap["w"], ToAttributeValue(dummyCharFormat.EmphasisVal));
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(220))
        {
            this.writer.WriteStartElement("", this.namespaceMap["w"]);
            this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], RoundToIntegerText(dummyCharFormat.Kerning * 2f));
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(190))
        {
            this.writer.WriteStartElement("sz", this.namespaceMap["w"]);
            // Font size is doubled before conversion, so 10.5 becomes 21 and 12 becomes 24.
            this.writer.WriteAttributeString("w", "val", this.namespaceMap["w"], RoundToIntegerText(dummyCharFormat.FontSize * 2f));
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(350))
        {
            this.writer.WriteStartElement("szCs", this.namespaceMap["w"]);
            this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], RoundToIntegerText(dummyCharFormat.FontSizeBidi * 2f));
            this.writer.WriteEndElement();
        }
        // The highlight is written only when both the key and a non-empty color are present.
        if (dummyCharFormat.HasKey(20) && dummyCharFormat.HighlightColor != Color.Empty)
        {
            this.writer.WriteStartElement("highlight", this.namespaceMap["w"]);
            this.writer.WriteAttributeString("w", "val", this.namespaceMap["w"], ColorToName(dummyCharFormat.HighlightColor));
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(140))
        {
            this.writer.WriteStartElement("", this.namespaceMap["w"]);
            this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], GetUnderlineStyleValue(dummyCharFormat.UnderlineStyle));
            // The underline color attribute needs key 450 and a non-empty color; otherwise only
            // the style attribute is written.
            if (dummyCharFormat.HasKey(450) && dummyCharFormat.UnderlineColor != Color.Empty)
            {
                this.writer.WriteAttributeString("w", "", this.namespaceMap["w"], ColorToHex(dummyCharFormat.UnderlineColor));
            }
            this.writer.WriteEndElement();
        }
        // An IsChanged border is written even when its type is None, so a border that was cleared
        // still produces output.
        if (dummyCharFormat.Border.BorderType != BorderStyle.None || dummyCharFormat.Border.IsChanged)
            WriteBorder(dummyCharFormat.Border, "", 8);
        if (!dummyCharFormat.Shading.IsDefault)
            WriteCharacterColors(dummyCharFormat);
        if (dummyCharFormat.HasKey(210))
        {
            this.writer.WriteStartElement("vertAlign", this.namespaceMap["w"]);
            // Values other than SuperScript and SubScript fall to the default branch and write a
            // fixed value.
            switch (dummyCharFormat.SubSuperScript)
            {
                case SubSuperScript.SuperScript:
                    this.writer.WriteAttributeString("w", "val", this.namespaceMap["w"], "superscript");
                    break;
                case SubSuperScript.SubScript:
                    this.writer.WriteAttributeString("w", "val", this.namespaceMap["w"], "subscript");
                    break;
                default:
                    this.writer.WriteAttributeString("w", "val", this.namespaceMap["w"], "");
                    break;
            }
            this.writer.WriteEndElement();
        }
        if (dummyCharFormat.HasKey(265))
            WriteCharacterFlag(265, "vanish", dummyCharFormat);
        // Either locale key on its own is enough to write the locale block.
        if (dummyCharFormat.HasKey(380) || dummyCharFormat.HasKey(390))
            WriteLocaleIds(dummyCharFormat);
        // These five writers are called with no key check here, and each receives the whole
        // format.
        WriteLigatures(dummyCharFormat);
        WriteNumberForm(dummyCharFormat);
        WriteNumberSpacing(dummyCharFormat);
        WriteStylisticSets(dummyCharFormat);
        WriteCharacterFeatures(dummyCharFormat);
        // The format-change revision is written after all current properties and before the stored
        // raw nodes.
        if (dummyCharFormat.IsChangedFormat)
            WriteCharacterFormatRevision(dummyCharFormat);
        // The second pass copies every element node in order. When the first pass found an "ins"
        // node, any node whose outer XML contains "del" is skipped.
        for (int j2 = 0, cnt2 = dummyCharFormat.XmlProps.Count; j2 < cnt2; j2++)
        {
            n = dummyCharFormat.XmlProps[j2];
            if (n.OuterXml.Contains("del") && replaceNode)
            {
                continue;
            }
            if (n.NodeType == XmlNodeType.Element)
                n.WriteTo(this.writer.Writer);
        }
        // This closes the run-properties element opened at the start of the method.
        this.writer.WriteEndElement();
    }
}
