internal partial class sprố : System.IDisposable {
    /// <summary>
    /// Shared output target: each method appends elements at the writer's current position, so the
    /// order of calls decides how elements nest.
    /// </summary>
    private System.Xml.XmlWriter xmlWriter;
    /// <summary>
    /// Emits a self-contained empty element whose only content is one attribute holding value,
    /// closing it right away.
    /// </summary>
    private void WriteValueElement(string name, string value) {
        xmlWriter.WriteStartElement(name, "spbmrk");
        xmlWriter.WriteAttributeString("spbmrk", "spbmrk", "spbmrk", value);
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Children are written between the wrapper's start and end calls, so the format, the optional
    /// restart marker and the start number all nest inside it. Only RestartSection adds a restart
    /// marker here; any other rule adds none.
    /// </summary>
    private void WriteEndnoteProperties(WelriTec.Section section) {
        xmlWriter.WriteStartElement("spbmrk", "spbmrk");
        WriteNumberFormat(section, false);
        if (section.Document.EndnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartSection) {
            WriteAttributeElement("spbmrk", "spbmrk");
        }
        string s = "spbmrk";
        // The number is written as plain text, so a start number of 3 becomes the attribute value
        // "3".
        int startNumber = section.Document.EndnoteOptions.StartNumber;
        WriteAttributeElement(s, startNumber.ToString());
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Same layout as the endnote block, with dqm() written after the format, and two restart rules
    /// each adding a marker; any other rule adds none.
    /// </summary>
    private void WriteFootnoteProperties(WelriTec.Section section) {
        xmlWriter.WriteStartElement("spbmrk", "spbmrk");
        WriteNumberFormat(section, true);
        dqm();
        if (section.Document.FootnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartPage) {
            WriteAttributeElement("spbmrk", "spbmrk");
        } else if (section.Document.FootnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartSection) {
            WriteAttributeElement("spbmrk", "spbmrk");
        }
        string s = "spbmrk";
        int startNumber = section.Document.FootnoteOptions.StartNumber;
        WriteAttributeElement(s, startNumber.ToString());
        xmlWriter.WriteEndElement();
    }
    private void WriteAttributeElement(string name, string value) {
        xmlWriter.WriteStartElement(name, "spbmrk");
        xmlWriter.WriteAttributeString("spbmrk", "spbmrk", "spbmrk", value);
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// The flag picks which option set supplies the format; a value outside the five listed cases
    /// writes nothing, leaving the parent without a format child.
    /// </summary>
    private void WriteNumberFormat(WelriTec.Section section, bool isFootnote) {
        WelriTec.FootEndnoteNumberFormat footEndnoteNumberFormat;
        if (isFootnote) {
            footEndnoteNumberFormat = section.Document.FootnoteOptions.NumberFormat;
        } else {
            footEndnoteNumberFormat = section.Document.EndnoteOptions.NumberFormat;
        }
        switch (footEndnoteNumberFormat) {
            case WelriTec.FootEndnoteNumberFormat.Arabic:
                WriteAttributeElement("spbmrk", "nlr");
                return;
            case WelriTec.FootEndnoteNumberFormat.UpperCaseRoman:
                WriteAttributeElement("spbmrk", "mnf");
                return;
            case WelriTec.FootEndnoteNumberFormat.LowerCaseRoman:
                WriteAttributeElement("spbmrk", "mfmf");
                return;
            case WelriTec.FootEndnoteNumberFormat.UpperCaseLetter:
                WriteAttributeElement("spbmrk", "mjlf");
                return;
            case WelriTec.FootEndnoteNumberFormat.LowerCaseLetter:
                WriteAttributeElement("spbmrk", "mjg");
                return;
        }
    }
    private void AddHeaderFooter(WelriTec.HeaderFooter headerFooter, WelriTec.Documents.HeaderFooterType type, string key) {
        // The inner dictionary for a type is created on first use so the indexer lookup below
        // finds an entry; an inner dictionary made here throws ArgumentException if the same key
        // is added twice for one type.
        if (!ᝌ().ContainsKey(type)) {
            System.Collections.Generic.Dictionary<string, WelriTec.HeaderFooter> dictionary = new System.Collections.Generic.Dictionary<string, WelriTec.HeaderFooter>();
            ᝌ().Add(type, dictionary);
        }
        ᝌ()[type].Add(key, headerFooter);
    }
}
