using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{

#if WELRITEC_DOCXPACKAGEWRITER_61_3_STYLEFONTSIZE_COPY // repeat of the built .60.2 GetStyleFontSize (same body)
    private float GetStyleFontSize(Document m_document, short keyFontsize)
    {
        Style style;
        float styleFontSize = 0f;

        style = m_document.Styles.FindByName("Normal");

        if (style != null && style.CharacterFormat.HasValue(keyFontsize))
        {
            styleFontSize = style.CharacterFormat.FontSize;
        }

        return styleFontSize;
    }
#endif

    private string GetListPatternText(ListLevel level)
    {
        string ret;

        switch (level.PatternType)
        {
            default:
            case WelriTec.Documents.ListPatternType.Arabic:
                ret = "decimal";
                break;

            case WelriTec.Documents.ListPatternType.UpRoman:
                ret = "upper-roman";
                break;

            case WelriTec.Documents.ListPatternType.LowRoman:
                ret = "lower-roman";
                break;

            case WelriTec.Documents.ListPatternType.UpLetter:
                ret = "upper-alpha";
                break;

            case WelriTec.Documents.ListPatternType.LowLetter:
                ret = "lower-alpha";
                break;

            case WelriTec.Documents.ListPatternType.Ordinal:
            case WelriTec.Documents.ListPatternType.CardinalText:
            case WelriTec.Documents.ListPatternType.OrdinalText:
            case WelriTec.Documents.ListPatternType.JapaneseCounting:
            case WelriTec.Documents.ListPatternType.JapaneseLegal:
            case WelriTec.Documents.ListPatternType.JapaneseDigitalTenThousand:
            case WelriTec.Documents.ListPatternType.DecimalEnclosedCircleChinese:
            case WelriTec.Documents.ListPatternType.DecimalFullWidth:
            case WelriTec.Documents.ListPatternType.DecimalHalfWidth:
            case WelriTec.Documents.ListPatternType.AiueoFullWidth:
            case WelriTec.Documents.ListPatternType.DecimalEnclosedCircle:
            case WelriTec.Documents.ListPatternType.DecimalEnclosedFullstop:
            case WelriTec.Documents.ListPatternType.Chicago:
            case WelriTec.Documents.ListPatternType.IdeographEnclosedCircle:
            case WelriTec.Documents.ListPatternType.IdeographTraditional:
            case WelriTec.Documents.ListPatternType.IdeographZodiac:
            case WelriTec.Documents.ListPatternType.IdeographZodiacTraditional:
            case WelriTec.Documents.ListPatternType.TaiwaneseCounting:
            case WelriTec.Documents.ListPatternType.IdeographLegalTraditional:
            case WelriTec.Documents.ListPatternType.TaiwaneseCountingThousand:
            case WelriTec.Documents.ListPatternType.TaiwaneseDigital:
            case WelriTec.Documents.ListPatternType.ChineseCounting:
            case WelriTec.Documents.ListPatternType.ChineseLegalSimplified:
            case WelriTec.Documents.ListPatternType.ChineseCountingThousand:
                ret = "decimal";
                break;
            case WelriTec.Documents.ListPatternType.KoreanDigital:
            case WelriTec.Documents.ListPatternType.KoreanCounting:
            case WelriTec.Documents.ListPatternType.KoreanLegal:
            case WelriTec.Documents.ListPatternType.KoreanDigital2:
            case WelriTec.Documents.ListPatternType.Hebrew1:
            case WelriTec.Documents.ListPatternType.ArabicAlpha:
            case WelriTec.Documents.ListPatternType.Hebrew2:
            case WelriTec.Documents.ListPatternType.ArabicAbjad:
                ret = "decimal";
                break;
            case WelriTec.Documents.ListPatternType.LeadingZero:
                ret = "decimal-leading-zero";
                break;
            case WelriTec.Documents.ListPatternType.Bullet:
                ret = "disc";
                break;
            case WelriTec.Documents.ListPatternType.Special:
                ret = "none";
                break;
        }
        return ret;
    }

#if WELRITEC_DOCXPACKAGEWRITER_61_3_REPEATS // MapToControlChar..NextSequenceNumber, NormalizeNewlines, AddToContainerCollection: repeats of the built .62 MapControlChar/FormatCount/ReplaceSpecialTokens/FormatPageNumber/NextOrdinal/NextPosition/NormalizeLineBreaks/AddToCollection, reached only by out .26.3/.27.3/.32.3/.38.3/.42.3/.59.3
    private char MapToControlChar(int character)
    {
        switch (character)
        {
            case 1:
                return '\0';
            case 2:
                return '\u0001';
            case 3:
                return '\u0002';
            case 4:
                return '\u0003';
            case 5:
                return '\u0004';
            case 6:
                return '\u0005';
            case 7:
                return '\u0006';
            case 8:
                return '\u0007';
            default:
                return '\b';
        }
    }

    private string FormatDocumentValues()
    {
        if (adit == null)
        {
            return "0";
        }

        int latenStyleCount = adit.Settings.GetCompatibilityMode();
        int j = adit.GetWordVersion();

        if (j >= latenStyleCount)
        {
            return j.ToString(CultureInfo.InvariantCulture);
        }
        return latenStyleCount.ToString(CultureInfo.InvariantCulture);
    }

    private string ReplaceSpecialSequences(string text)
    {
        string result = text;
        result = result.Replace("", "");
        result = result.Replace("", "");
        result = result.Replace("", "");
        result = result.Replace("", "");
        result = result.Replace("", "");
        result = result.Replace("", "");
        result = result.Replace("", "");
        result = result.Replace("", "");
        result = result.Replace("", "");
        return result;
    }

    private string GetPageNumberFormat(PageNumberStyle style)
    {
        switch (style)
        {
            case PageNumberStyle.RomanUpper:
                return "";
            case PageNumberStyle.RomanLower:
                return "";
            case PageNumberStyle.LetterUpper:
                return "";
            case PageNumberStyle.LetterLower:
                return "";
            default:
                return "";
        }
    }

    private int NextSequenceIndex()
    {
        return ++relationshipIndex;
    }

    private int NextSequenceNumber()
    {
        return ++tableCounter;
    }

#endif
    private int NextSequenceCount()
    {
        return ++nextListId;
    }

#if WELRITEC_DOCXPACKAGEWRITER_61_3_REPEATS
    private string NormalizeNewlines(string text)
    {
        text = text.Replace(Environment.NewLine, '\r'.ToString());
        text = text.Replace('\n', '\r');
        text = text.Replace('\u0007'.ToString(), string.Empty);
        text = text.Replace('\b'.ToString(), string.Empty);
        return text;
    }

#endif
    DocumentObject GetOwnerContainer(DocumentObject child)
    {
        DocumentObject parent = child;
        while (parent.Owner != null)
        {
            parent = parent.Owner;

            if (parent is Section || parent is HeaderFooter || parent is Comment || parent is Footnote)
            {
                return parent;
            }
        }
        return parent;
    }

    bool IsInNonBodyContainer(DocumentObject child)
    {
        for (DocumentObject parent = child.Owner; parent != null; parent = parent.Owner)
        {
            if (parent is HeaderFooter)
            {
                return true;
            }
            if (parent is Footnote || parent is TextBox)
            {
                return true;
            }
        }
        return false;
    }

#if WELRITEC_DOCXPACKAGEWRITER_61_3_REPEATS
    private void AddToContainerCollection(ParagraphBase paragraph, String prefix, DictionaryEntry dictionaryEntry)
    {
        DocumentObject ancestor = GetOwnerContainer(paragraph);
        if (ancestor is HeaderFooter)
        {
            HeaderFooter header = (HeaderFooter)ancestor;
            AddToHeaderFooterMap(prefix, header, dictionaryEntry);
        }
        else if (ancestor is Comment)
        {
            GetEntryTableB().Add(prefix, dictionaryEntry);
        }
        else if (ancestor is Footnote)
        {
            Footnote note = (Footnote)ancestor;
            if (note.FootnoteType == FootnoteType.Footnote)
                GetEntryTableC().Add(prefix, dictionaryEntry);
            else
                GetEntryTableD().Add(prefix, dictionaryEntry);
        }
        else
        {
            GetEntryTableA().Add(prefix, dictionaryEntry);
        }
    }
#endif
}
