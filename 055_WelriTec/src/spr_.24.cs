internal partial class sprᬶ : System.IDisposable
{
    /// <summary>
    /// Nothing is written for null options. Each of the two parts is written only when HasValue
    /// reports it set, with 3 for the restart rule and 4 for the start number, so either can appear
    /// without the other.
    /// </summary>
    private void WriteNoteRestart(WelriTec.FootEndnoteOptions options)
    {
        if (options == null)
        {
            return;
        }
        if (options.HasValue(3))
        {
            switch (options.RestartRule)
            {
                case WelriTec.FootnoteRestartRule.DoNotRestart:
                    WriteOptionElement("", "");
                    break;
                case WelriTec.FootnoteRestartRule.RestartSection:
                    WriteOptionElement("", "");
                    break;
                // A page restart is written only for footnote options; for endnote options this
                // case writes nothing. Rule values outside the three cases also write nothing.
                case WelriTec.FootnoteRestartRule.RestartPage:
                    if (options.OptionsType == WelriTec.FootnoteType.Footnote)
                    {
                        WriteOptionElement("", "");
                    }
                    break;
            }
        }
        if (options.HasValue(4))
        {
            string name = "";
            // The start number is written as its decimal text, so a StartNumber of 5 becomes the
            // value "5".
            int startNumber = options.StartNumber;
            WriteOptionElement(name, startNumber.ToString());
        }
    }

    /// <summary>
    /// Nothing is written for null options or when HasValue(2) is false.
    /// </summary>
    private void WriteNotePosition(WelriTec.FootEndnoteOptions options)
    {
        if (options == null)
        {
            return;
        }
        if (!options.HasValue(2))
        {
            return;
        }
        // Each position counts for only one note type, and a mismatch writes nothing. For example,
        // endnote options set to PrintAtBottomOfPage produce no element.
        switch (options.Position)
        {
            case WelriTec.FootnotePosition.PrintAsEndOfSection:
                if (options.OptionsType == WelriTec.FootnoteType.Endnote)
                {
                    WriteOptionElement("", "");
                }
                break;
            case WelriTec.FootnotePosition.PrintAtBottomOfPage:
                if (options.OptionsType == WelriTec.FootnoteType.Footnote)
                {
                    WriteOptionElement("", "");
                }
                break;
            case WelriTec.FootnotePosition.PrintImmediatelyBeneathText:
                if (options.OptionsType == WelriTec.FootnoteType.Footnote)
                {
                    WriteOptionElement("", "");
                }
                break;
            case WelriTec.FootnotePosition.PrintAsEndOfDocument:
                if (options.OptionsType == WelriTec.FootnoteType.Endnote)
                {
                    WriteOptionElement("", "");
                }
                break;
        }
    }

    /// <summary>
    /// The three nzz calls take the element name and then the value, in this order;
    /// WriteSectionNoteElement makes the same calls.
    /// </summary>
    private void WriteOptionElement(string name, string value)
    {
        nzz.ᜃ(name, odc[""]);
        nzz.ᜀ("", "", odc[""], value);
        nzz.ᜁ();
    }

    /// <summary>
    /// The settings come from the document's EndnoteOptions, not from the section, so
    /// section.Document must not be null. The nzz.ᜃ call here is paired with the nzz.ᜁ at the end,
    /// and the child elements are written between them.
    /// </summary>
    private void WriteEndnoteProperties(WelriTec.Section section)
    {
        nzz.ᜃ("", odc[""]);
        WriteNumberFormat(section, false);
        // A restart element is written only for RestartSection; other rules leave it out. The
        // start number below is written whatever the rule.
        if (section.Document.EndnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartSection)
        {
            WriteSectionNoteElement("", "");
        }
        string str = "";
        int startNumber = section.Document.EndnoteOptions.StartNumber;
        WriteSectionNoteElement(str, startNumber.ToString());
        nzz.ᜁ();
    }

    /// <summary>
    /// This follows the same pattern as WriteEndnoteProperties for the footnote options, with oer()
    /// called between the number format and the restart element.
    /// </summary>
    private void WriteFootnoteProperties(WelriTec.Section section)
    {
        nzz.ᜃ("", odc[""]);
        WriteNumberFormat(section, true);
        oer();
        // RestartPage and RestartSection each write their own element, and any other rule writes
        // none.
        if (section.Document.FootnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartPage)
        {
            WriteSectionNoteElement("", "");
        }
        else if (section.Document.FootnoteOptions.RestartRule == WelriTec.FootnoteRestartRule.RestartSection)
        {
            WriteSectionNoteElement("", "");
        }
        string str = "";
        int startNumber = section.Document.FootnoteOptions.StartNumber;
        WriteSectionNoteElement(str, startNumber.ToString());
        nzz.ᜁ();
    }

    private void WriteSectionNoteElement(string name, string value)
    {
        nzz.ᜃ(name, odc[""]);
        nzz.ᜀ("", "", odc[""], value);
        nzz.ᜁ();
    }

    /// <summary>
    /// The flag picks the footnote or endnote options of the document, and a format outside the
    /// five cases writes no element.
    /// </summary>
    private void WriteNumberFormat(WelriTec.Section section, bool isFootnote)
    {
        WelriTec.FootnoteNumberFormat numberFormat;
        if (isFootnote)
        {
            numberFormat = section.Document.FootnoteOptions.NumberFormat;
        }
        else
        {
            numberFormat = section.Document.EndnoteOptions.NumberFormat;
        }
        switch (numberFormat)
        {
            case WelriTec.FootnoteNumberFormat.Arabic:
                WriteSectionNoteElement("", "");
                break;
            case WelriTec.FootnoteNumberFormat.UpperCaseRoman:
                WriteSectionNoteElement("", "");
                break;
            case WelriTec.FootnoteNumberFormat.LowerCaseRoman:
                WriteSectionNoteElement("", "");
                break;
            case WelriTec.FootnoteNumberFormat.UpperCaseLetter:
                WriteSectionNoteElement("", "");
                break;
            case WelriTec.FootnoteNumberFormat.LowerCaseLetter:
                WriteSectionNoteElement("", "");
                break;
        }
    }

    /// <summary>
    /// Header/footers are grouped by type into a dictionary of key to item, which is created the
    /// first time a type is seen. This relies on odn() returning the same map on each call. Adding
    /// a key that already exists for the same type makes Dictionary.Add throw ArgumentException.
    /// </summary>
    private void AddHeaderFooter(WelriTec.HeaderFooter headerFooter, WelriTec.Documents.HeaderFooterType type, string key)
    {
        System.Collections.Generic.Dictionary<string, WelriTec.HeaderFooter> dictionary;
        if (!odn().ContainsKey(type))
        {
            dictionary = new System.Collections.Generic.Dictionary<string, WelriTec.HeaderFooter>();
            odn().Add(type, dictionary);
        }
        odn()[type].Add(key, headerFooter);
    }
}
