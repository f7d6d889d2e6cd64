/*
 * Reads a footnote or endnote number-format attribute from the current XML element and stores the
 * matching FootnoteNumberFormat on one of four option objects. The attribute value is matched
 * against a fixed set of format names, and the two flags then pick the target: the last section's
 * footnote or endnote options, or the document-wide ones. Values that are null, empty or not in
 * the set leave every option untouched. Section-level calls write to document.LastSection, so the
 * section being parsed must already be the last one in the document before its note settings are
 * read.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Collections;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Loads the footnote or endnote number format.
    /// </summary>
    private void ReadNumberFormat(XmlReader reader, bool isFootnote, bool isSectionLevel)
    {
        // _val holds the raw attribute string and stays null when the attribute is absent.
        string _val = null;
        // The attribute's local name comes from ColumnCollection.b("", 2). The attributeDefaults
        // entry under that same key is passed as the second argument, which XmlReader.GetAttribute
        // treats as the namespace URI, not as a fallback value. Reading an attribute this way does
        // not move the reader, so the caller still controls advancing past the element.
        _val = reader.GetAttribute(ColumnCollection.b("", 2), attributeDefaults[ColumnCollection.b("", 2)]);
        // A missing attribute gives null and is skipped just like an empty one, so an element
        // without a format keeps whatever format the target options already hold.
        if (!string.IsNullOrEmpty(_val))
        {
            // Matching is ordinal and case-sensitive, so "Decimal" or "upper-roman" matches no
            // case. With no default branch, unrecognised names are ignored silently rather than
            // reported or mapped to Arabic.
            switch (_val)
            {
            // Each case repeats the same four-way choice, checked in this order: both flags true
            // writes the last section's footnote options, only isFootnote writes the document
            // footnote options, only isSectionLevel writes the last section's endnote options, and
            // neither writes the document endnote options. For example, isFootnote false with
            // isSectionLevel true and the value "decimal" sets
            // LastSection.EndnoteOptions.NumberFormat to Arabic. Adding a format needs a new case
            // with all four branches.
            case "decimal":
                // Arabic 1, 2, 3, ...
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.Arabic;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.Arabic;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.Arabic;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.Arabic;
                break;
            // From here on, each case differs from the decimal case only in the enum member it
            // assigns. Any change to how the target is selected must therefore be repeated in
            // every case.
            case "upperRoman":
                // Uppercase Roman numerals (I, II, III, IV...)
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.UpperCaseRoman;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.UpperCaseRoman;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.UpperCaseRoman;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.UpperCaseRoman;
                break;
            case "lowerRoman":
                // Lowercase Roman numerals (i, ii, iii, iv...)
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.LowerCaseRoman;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.LowerCaseRoman;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.LowerCaseRoman;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.LowerCaseRoman;
                break;
            case "upperLetter":
                // Uppercase letters (A, B, C...)
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.UpperCaseLetter;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.UpperCaseLetter;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.UpperCaseLetter;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.UpperCaseLetter;
                break;
            case "lowerLetter":
                // Lowercase letters (a, b, c...)
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.LowerCaseLetter;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.LowerCaseLetter;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.LowerCaseLetter;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.LowerCaseLetter;
                break;
            case "arabicAbjad":
                // Arabic Abjad style
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.ArabicAbjad;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.ArabicAbjad;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.ArabicAbjad;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.ArabicAbjad;
                break;
            // The digit suffix in "hebrew1" and "hebrew2" is part of the attribute value. It maps
            // one-to-one onto the enum member with the same suffix.
            case "hebrew1":
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.Hebrew1;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.Hebrew1;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.Hebrew1;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.Hebrew1;
                break;
            // This is a separate name from "hebrew1", with its own enum member, not a variant
            // resolved at run time.
            case "hebrew2":
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.Hebrew2;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.Hebrew2;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.Hebrew2;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.Hebrew2;
                break;
            case "arabicAlpha":
                // Arabic Alpha
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.ArabicAlpha;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.ArabicAlpha;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.ArabicAlpha;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.ArabicAlpha;
                break;
            case "chicago":
                // Symbols (Asterisk, Dagger, Double Dagger, Section Mark, etc.)
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.Chicago;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.Chicago;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.Chicago;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.Chicago;
                break;
            // This value and the ideograph values below map onto enum members with identical
            // names.
            case "chineseCountingThousand":
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.ChineseCountingThousand;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.ChineseCountingThousand;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.ChineseCountingThousand;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.ChineseCountingThousand;
                break;
            case "chineseLegalSimplified":
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.ChineseLegalSimplified;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.ChineseLegalSimplified;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.ChineseLegalSimplified;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.ChineseLegalSimplified;
                break;
            case "ideographTraditional":
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographTraditional;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographTraditional;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographTraditional;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographTraditional;
                break;
            case "ideographZodiac":
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographZodiac;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographZodiac;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographZodiac;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographZodiac;
                break;
            // This case is distinct from "decimalEnclosedCircle" below, which maps to a different
            // enum member.
            case "ideographEnclosedCircle":
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographEnclosedCircle;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographEnclosedCircle;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographEnclosedCircle;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.IdeographEnclosedCircle;
                break;
            // The attribute value "decimalEnclosedCircle" maps to DecimalEnclosedCircleChinese,
            // whose name does not match the string. Trace this mapping by the string, not by the
            // enum name.
            case "decimalEnclosedCircle":
                // Arabic numbers surrounded by a circle
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.DecimalEnclosedCircleChinese;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.DecimalEnclosedCircleChinese;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.DecimalEnclosedCircleChinese;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.DecimalEnclosedCircleChinese;
                break;
            // This is the last recognised name. Any other value the attribute may hold reaches no
            // case and changes no option.
            case "decimalFullWidth":
                // Arabic numbers represented as full-width characters
                if (isFootnote && isSectionLevel)
                    document.LastSection.FootnoteOptions.NumberFormat = FootnoteNumberFormat.DecimalFullWidth;
                else if (isFootnote)
                    document.FootnoteOptions.NumberFormat = FootnoteNumberFormat.DecimalFullWidth;
                else if (isSectionLevel)
                    document.LastSection.EndnoteOptions.NumberFormat = FootnoteNumberFormat.DecimalFullWidth;
                else
                    document.EndnoteOptions.NumberFormat = FootnoteNumberFormat.DecimalFullWidth;
                break;
            }
        }
    }
}
