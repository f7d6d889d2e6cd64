/*
 * Serializes document-level formatting into XML through the shared xmlWriter. One method emits a
 * single element of color attributes from a BorderProperties set. The other writes a nested block
 * of default character and paragraph formatting, then latent styles, then extra element trees
 * chosen by what the document's style collection and table styles contain. Both read from the
 * document held in msg, and each WriteStartElement is closed by a matching WriteEndElement before
 * returning.
 */
using WelriTec;
using System;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Fields.OMath;
using WelriTec.Collections;
using WelriTec.Interface;
using System.Drawing;
using System.Web;
using WelriTec.Tables;
internal partial class DocumentXmlWriter : IDisposable {
    /// <summary>
    /// Writes nothing unless at least one of keys 108, 110 or 111 has a value. Otherwise it emits
    /// one element whose first attribute is always the hex of hdl(), even when only another key is
    /// set.
    /// </summary>
    private void CanWriteStyles(BorderProperties properties) {
        if (!properties.HasValue(108) && !properties.HasValue(111) && !properties.HasValue(110)) {
            return;
        }
        xmlWriter.WriteStartElement("", "");
        string color = ColorToHex(properties.hdl());
        xmlWriter.WriteAttributeString("", "", "", color);
        // When hdj() is empty, an attribute with an empty value is written only if key 111 is
        // present; a non-empty color is written as hex whatever the key.
        if (properties.hdj() == Color.Empty) {
            if (properties.HasKey(111)) {
                xmlWriter.WriteAttributeString("", "", "");
            }
        }
        else {
            xmlWriter.WriteAttributeString("", "", ColorToHex(properties.hdj()));
        }
        // Same rule for hdh(), tied to key 108. Key 110 only gates entry and adds no attribute of
        // its own.
        if (properties.hdh() != Color.Empty) {
            xmlWriter.WriteAttributeString("", "", ColorToHex(properties.hdh()));
        }
        else if (properties.HasKey(108)) {
            xmlWriter.WriteAttributeString("", "", "");
        }
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Prefers LatentStyles, which writes itself. Only when it is null is LatentStyles2010 read
    /// through an XmlReader and copied with WriteNode, without default attributes. If both are null
    /// nothing is written.
    /// </summary>
    private void WriteLatentStyles() {
        if (msg.LatentStyles != null) {
            msg.LatentStyles.WriteTo(xmlWriter);
        }
        else if (msg.LatentStyles2010 != null) {
            XmlReader reader = CreateXmlReader(msg.LatentStyles2010);
            xmlWriter.WriteNode(reader, false);
        }
    }
    private void WriteStylesPart() {
        xmlWriter.WriteStartElement("", "");
        xmlWriter.WriteStartElement("", "");
        // A stored default character format replaces the whole hand-built element below.
        if (msg.DefCharFormat != null) {
            WriteCharacterFormat3(msg.DefCharFormat);
        }
        else {
            xmlWriter.WriteStartElement("", "");
            // The font element is written only if at least one of the four standard font names is
            // non-empty, and each attribute only for a non-empty name.
            if (!string.IsNullOrEmpty(msg.StandardAsciiFont)
                || !string.IsNullOrEmpty(msg.StandardFarEastFont)
                || !string.IsNullOrEmpty(msg.StandardNonFarEastFont)
                || !string.IsNullOrEmpty(msg.StandardBidiFont)) {
                xmlWriter.WriteStartElement("", "");
                if (!string.IsNullOrEmpty(msg.StandardAsciiFont)) {
                    xmlWriter.WriteAttributeString("", "", msg.StandardAsciiFont);
                }
                if (!string.IsNullOrEmpty(msg.StandardFarEastFont)) {
                    xmlWriter.WriteAttributeString("", "", msg.StandardFarEastFont);
                }
                if (!string.IsNullOrEmpty(msg.StandardNonFarEastFont)) {
                    xmlWriter.WriteAttributeString("", "", msg.StandardNonFarEastFont);
                }
                if (!string.IsNullOrEmpty(msg.StandardBidiFont)) {
                    xmlWriter.WriteAttributeString("", "", msg.StandardBidiFont);
                }
                xmlWriter.WriteEndElement();
            }
            // Sizes are written doubled, so 10.5 becomes 21. A size of 0 produces no element. Keys
            // 3 and 62 feed two separate elements.
            float fontSize = GetStyleFontSize(msg, 3);
            if (fontSize != 0) {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteAttributeString("", "", (fontSize * 2).ToString());
                xmlWriter.WriteEndElement();
            }
            fontSize = GetStyleFontSize(msg, 62);
            if (fontSize != 0) {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteAttributeString("", "", (fontSize * 2).ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement("", "");
        // ate, when present, is written as a paragraph inside its own element, with null as
        // WriteParagraph's second argument.
        if (msg.ate != null) {
            xmlWriter.WriteStartElement("", "");
            WriteParagraph(msg.ate, null);
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        WriteLatentStyles();
        // WriteElementTree2 also runs when the collection is empty. WriteSecondTree runs only when
        // HasTableStyle() is false.
        if (msg.Styles.Count == 0 || msg.Styles.FindByName("") == null) {
            WriteElementTree2();
        }
        if (!HasTableStyle()) {
            WriteSecondTree();
        }
        // WriteFirstTree and WriteElementTree each need both of their lookups to return null.
        if (msg.Styles.FindByName("") == null && msg.Styles.FindByName("") == null) {
            WriteFirstTree();
        }
        if (msg.Styles.FindByName("") == null && msg.Styles.FindByName("") == null) {
            WriteElementTree();
        }
    }
}
