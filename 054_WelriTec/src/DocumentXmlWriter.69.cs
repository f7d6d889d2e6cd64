internal partial class DocumentXmlWriter : System.IDisposable {
    /// <summary>
    /// Writes a single element carrying the run's font attributes, and writes nothing at all when
    /// HasFontProperties reports none of the tracked keys. Each of the four font slots pairs a
    /// theme value (keys 225 to 228) with an explicit font name (keys 68, 69, 70 and 61), and the
    /// theme string decides which of the two may appear.
    /// </summary>
    private void WriteRunFonts(WelriTec.Formatting.CharacterFormat format)
    {
        WelriTec.Documents.IdctHint hint;
        int key = 2;
        // HasFontProperties also returns false for a null format, so a null argument returns here
        // before any element is started.
        if (!HasFontProperties(format))
        {
            return;
        }
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // A theme attribute needs both a non-empty string and its key set; an empty theme string
        // with key 225 set writes nothing for this slot.
        if (!string.IsNullOrEmpty(format.AsciiTheme) && format.HasValue(225))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), format.AsciiTheme);
        }
        if (!string.IsNullOrEmpty(format.EastAsiaTheme) && format.HasValue(226))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), format.EastAsiaTheme);
        }
        if (!string.IsNullOrEmpty(format.HAnsiTheme) && format.HasValue(227))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), format.HAnsiTheme);
        }
        if (!string.IsNullOrEmpty(format.CsTheme) && format.HasValue(228))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), format.CsTheme);
        }
        // The font name is considered only when the matching theme string is null or empty. So if
        // AsciiTheme is non-empty but key 225 is unset, neither the theme nor FontNameAscii is
        // written, even with key 68 set.
        if (string.IsNullOrEmpty(format.AsciiTheme) && !string.IsNullOrEmpty(format.FontNameAscii) && format.HasValue(68))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), format.FontNameAscii);
        }
        if (string.IsNullOrEmpty(format.EastAsiaTheme) && !string.IsNullOrEmpty(format.FontNameFarEast) && format.HasValue(69))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), format.FontNameFarEast);
        }
        if (string.IsNullOrEmpty(format.HAnsiTheme) && !string.IsNullOrEmpty(format.FontNameNonFarEast) && format.HasValue(70))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), format.FontNameNonFarEast);
        }
        // The bidi font name is the complex-script slot: it yields to CsTheme and is gated by key
        // 61, not by the 68 to 70 run used for the other names.
        if (string.IsNullOrEmpty(format.CsTheme) && !string.IsNullOrEmpty(format.FontNameBidi) && format.HasValue(61))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), format.FontNameBidi);
        }
        // Only the three listed hint values produce an attribute; any other IdctHint value skips
        // it, and the element is still closed below.
        if (format.HasValue(72))
        {
            hint = format.IdctHintValue;
            switch (hint)
            {
                case WelriTec.Documents.IdctHint.Default:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                    break;
                case WelriTec.Documents.IdctHint.EastAsia:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                    break;
                case WelriTec.Documents.IdctHint.ComplexScript:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                    break;
            }
        }
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Returns true for a non-null format with any of the nine keys set. A set key does not promise
    /// an attribute, since the writer also requires a non-empty string, so the element may be
    /// written with no attributes.
    /// </summary>
    private bool HasFontProperties(WelriTec.Formatting.CharacterFormat format)
    {
        if ((format != null) && ((format.HasValue(225))
                    || (format.HasValue(226))
                    || (format.HasValue(227))
                    || (format.HasValue(228))
                    || (format.HasValue(72))
                    || (format.HasValue(61))
                    || (format.HasValue(68))
                    || (format.HasValue(69))
                    || (format.HasValue(70))))
        {
            return true;
        }
        return false;
    }
}
