using WelriTec;

internal partial class DocxPackageWriter : System.IDisposable {
    private string FormatListPattern(WelriTec.Documents.ListPatternType patternType) {
        string name = string.Empty;
        WelriTec.Documents.ListPatternType pattern = patternType;
        switch (pattern) {
            case WelriTec.Documents.ListPatternType.Arabic:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.OrdinalText:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.CardinalText:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.UpLetter:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.KoreanLegal:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.DecimalEnclosedCircle:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.IdeographDigital:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.ChineseCounting:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.ChineseLegalSimplified:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.Bullet:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.Iroha:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.IrohaFullWidth:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.IdeographTraditional:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.Aiueo:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.KoreanCounting:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.Ordinal:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.AiueoFullWidth:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.LeadingZero:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.IdeographZodiac:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.JapaneseCounting:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.ChineseCountingThousand:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.Special:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.LowLetter:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.KoreanDigital2:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.TaiwaneseDigital:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.IdeographZodiacTraditional:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.TaiwaneseCounting:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.KoreanDigital:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.Hebrew1:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.IdeographLegalTraditional:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.UpRoman:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.LowRoman:
                name = BookmarkStart.b("", 2);
                break;
            case WelriTec.Documents.ListPatternType.JapaneseLegal:
                name = BookmarkStart.b("", 2);
                break;
            default:
                name = BookmarkStart.b("", 2);
                break;
        }
        return name;
    }
    private char MapControlChar(int code) {
        int value = code;
        switch (value) {
            case 1:
                return '\0';
            case 2:
                return '\x0001';
            case 3:
                return '\x0002';
            case 4:
                return '\x0003';
            case 5:
                return '\x0004';
            case 6:
                return '\x0005';
            case 7:
                return '\x0006';
            case 8:
                return '\a';
        }
        return '\b';
    }
    private string FormatCount() {
        if (document != null) {
            int settingsCount;
            int documentCount;
            settingsCount = document.Settings.zjz();
            documentCount = document.bob();
            if (documentCount >= settingsCount) {
                return documentCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return settingsCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
        return BookmarkStart.b("", 0);
    }
    private string ReplaceSpecialTokens(string text) {
        string result;
        result = text;
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        result = result.Replace(BookmarkStart.b("", 15), BookmarkStart.b("", 15));
        return result;
    }
    private string FormatPageNumber(WelriTec.Documents.PageNumberStyle numberStyle) {
        WelriTec.Documents.PageNumberStyle style = numberStyle;
        switch (style) {
            case WelriTec.Documents.PageNumberStyle.RomanUpper:
                return BookmarkStart.b("", 3);
            case WelriTec.Documents.PageNumberStyle.LetterLower:
                return BookmarkStart.b("", 3);
            case WelriTec.Documents.PageNumberStyle.LetterUpper:
                return BookmarkStart.b("", 3);
            case WelriTec.Documents.PageNumberStyle.RomanLower:
                return BookmarkStart.b("", 3);
        }
        return BookmarkStart.b("", 3);
    }
    private int NextSequence() {
        return idCounter = idCounter + 1;
    }
    private int NextOrdinal() {
        return relationshipIndex = relationshipIndex + 1;
    }
    private int NextPosition() {
        return tableCounter = tableCounter + 1;
    }
#if WELRITEC_DOCXPACKAGEWRITER_62_REPEATS // NextRevision, FindContainer, IsFloatingContent: repeats of .61.3 NextSequenceCount/GetOwnerContainer/IsInNonBodyContainer (same bodies), which the built callers name; NextRevision reached only by out .34
    private int NextRevision() {
        return nextListId = nextListId + 1;
    }
#endif
    private string NormalizeLineBreaks(string text) {
        text = text.Replace(System.Environment.NewLine, '\r'.ToString());
        text = text.Replace('\n', '\r');
        text = text.Replace('\a'.ToString(), string.Empty);
        text = text.Replace('\b'.ToString(), string.Empty);
        return text;
    }
#if WELRITEC_DOCXPACKAGEWRITER_62_REPEATS
    private WelriTec.DocumentObject FindContainer(WelriTec.DocumentObject item) {
        WelriTec.DocumentObject current = item;
        while (current.Owner != null) {
            current = current.Owner;
            if (current is WelriTec.Section) {
                return current;
            }
            if (current is WelriTec.HeaderFooter) {
                return current;
            }
            if (current is WelriTec.Fields.Comment) {
                return current;
            }
            if (current is WelriTec.Fields.Footnote) {
                return current;
            }
        }
        return current;
    }
    private bool IsFloatingContent(WelriTec.DocumentObject item) {
        WelriTec.DocumentObject current = item;
        while (current.Owner != null) {
            current = current.Owner;
            if (current is WelriTec.Fields.TextBox) {
                return true;
            }
            if (current is WelriTec.Fields.Footnote) {
                return true;
            }
            if (current is WelriTec.HeaderFooter) {
                return true;
            }
        }
        return false;
    }
#endif
    private void AddToCollection(WelriTec.Fields.ParagraphBase item, string key, System.Collections.DictionaryEntry entry) {
        WelriTec.DocumentObject container = GetOwnerContainer(item);
        if (container is WelriTec.HeaderFooter) {
            WelriTec.HeaderFooter headerFooter = container as WelriTec.HeaderFooter;
            AddToHeaderFooterMap(key, headerFooter, entry);
        }
        else if (container is WelriTec.Fields.Footnote) {
            WelriTec.Fields.Footnote footnote = container as WelriTec.Fields.Footnote;
            if (footnote.FootnoteType == WelriTec.FootnoteType.Footnote) {
                GetEntryTableC().Add(key, entry);
            }
            else {
                GetEntryTableD().Add(key, entry);
            }
        }
        else if (container is WelriTec.Fields.Comment) {
            GetEntryTableB().Add(key, entry);
        }
        else {
            GetEntryTableA().Add(key, entry);
        }
    }
    private WelriTec.Fields.ParagraphBase FindTocParagraph(WelriTec.Fields.ParagraphBase item) {
        int depth = 0;
        WelriTec.Interface.IDocumentObject sibling = item.PreviousSibling;
        while (sibling != null) {
            WelriTec.Fields.Field field = sibling as WelriTec.Fields.Field;
            WelriTec.Fields.TableOfContent toc = sibling as WelriTec.Fields.TableOfContent;
            WelriTec.Fields.FieldMark mark = sibling as WelriTec.Fields.FieldMark;
            if (field != null || toc != null) {
                if (depth == 0) {
                    if (toc != null) {
                        return toc.TOCField;
                    }
                    return field;
                }
                depth--;
            }
            if (mark != null && mark.Type == WelriTec.Documents.FieldMarkType.FieldEnd) {
                depth++;
            }
            sibling = sibling.PreviousSibling;
        }
        return null;
    }
}
