/*
 * Translates between the keyword at the start of a field code and values of the WelriTec.FieldType
 * enum, in both directions. Two lookup tables back it, each built lazily per thread: one from
 * upper-case keyword to type, read by Parse, and one from type to keyword, read by ToStr. Parse
 * cuts an expression down to its first token and upper-cases it before the lookup, because the
 * tables use the default case-sensitive string comparison. No setup call is needed, since the
 * first read of each property on a thread fills that table.
 */
using System;
using System.Collections.Generic;

internal class FieldTypeNames
{
    /// <summary>
    /// Keyword-to-type cache. ThreadStatic gives each thread its own copy, so each thread builds
    /// its own table on first use and no lock is needed. The null initializer is the same as the
    /// default, so threads other than the first also start at null.
    /// </summary>
    [ThreadStatic]
    private static Dictionary<string, WelriTec.FieldType> _types = null;

    /// <summary>
    /// Type-to-keyword cache, kept per thread in the same way as the keyword table.
    /// </summary>
    [ThreadStatic]
    private static Dictionary<WelriTec.FieldType, string> _names = null;

    /// <summary>
    /// Every member is static, so an instance holds no state and creating one has no effect on the
    /// lookups.
    /// </summary>
    internal FieldTypeNames()
    {
    }

    /// <summary>
    /// Returns the keyword-to-type table, filling it on the first access on the current thread.
    /// Keys are upper-case and matched exactly by the default comparer, so a caller must upper-case
    /// a keyword before looking it up, as Parse does.
    /// </summary>
    internal static Dictionary<string, WelriTec.FieldType> dicWord2003
    {
        get
        {
            // Null means the table has not yet been built on this thread, so it is built here.
            if (_types == null)
            {
                _types = new Dictionary<string, WelriTec.FieldType>();
                // Dictionary.Add throws ArgumentException on a repeated key, so each keyword may
                // appear only once. Several keywords may share a value, as "=" and "EQ" both do
                // with FieldFormula.
                _types.Add("=", WelriTec.FieldType.FieldFormula);
                _types.Add("ADVANCE", WelriTec.FieldType.FieldAdvance);
                _types.Add("ASK", WelriTec.FieldType.FieldAsk);
                _types.Add("AUTHOR", WelriTec.FieldType.FieldAuthor);
                _types.Add("AUTONUM", WelriTec.FieldType.FieldAutoNum);
                _types.Add("AUTONUMLGL", WelriTec.FieldType.FieldAutoNumLegal);
                _types.Add("AUTONUMOUT", WelriTec.FieldType.FieldAutoNumOutline);
                _types.Add("AUTOTEXT", WelriTec.FieldType.FieldAutoText);
                _types.Add("AUTOTEXTLIST", WelriTec.FieldType.FieldAutoTextList);
                _types.Add("BARCODE", WelriTec.FieldType.FieldBarCode);
                _types.Add("COMMENTS", WelriTec.FieldType.FieldComments);
                _types.Add("COMPARE", WelriTec.FieldType.FieldCompare);
                _types.Add("CREATEDATE", WelriTec.FieldType.FieldCreateDate);
                _types.Add("DATABASE", WelriTec.FieldType.FieldDatabase);
                _types.Add("DATE", WelriTec.FieldType.FieldDate);
                _types.Add("DOCPROPERTY", WelriTec.FieldType.FieldDocProperty);
                _types.Add("DOCVARIABLE", WelriTec.FieldType.FieldDocVariable);
                _types.Add("EDITTIME", WelriTec.FieldType.FieldEditTime);
                _types.Add("EQ", WelriTec.FieldType.FieldFormula);
                _types.Add("FILENAME", WelriTec.FieldType.FieldFileName);
                _types.Add("FILESIZE", WelriTec.FieldType.FieldFileSize);
                _types.Add("FILLIN", WelriTec.FieldType.FieldFillIn);
                _types.Add("GOTOBUTTON", WelriTec.FieldType.FieldGoToButton);
                _types.Add("HYPERLINK", WelriTec.FieldType.FieldHyperlink);
                _types.Add("IF", WelriTec.FieldType.FieldIf);
                _types.Add("INCLUDETEXT", WelriTec.FieldType.FieldIncludeText);
                _types.Add("INCLUDEPICTURE", WelriTec.FieldType.FieldIncludePicture);
                _types.Add("INDEX", WelriTec.FieldType.FieldIndex);
                _types.Add("INFO", WelriTec.FieldType.FieldInfo);
                _types.Add("KEYWORD", WelriTec.FieldType.FieldKeyWord);
                _types.Add("LASTSAVEDBY", WelriTec.FieldType.FieldLastSavedBy);
                _types.Add("LINK", WelriTec.FieldType.FieldLink);
                _types.Add("LISTNUM", WelriTec.FieldType.FieldListNum);
                _types.Add("MACROBUTTON", WelriTec.FieldType.FieldMacroButton);
                _types.Add("MERGEFIELD", WelriTec.FieldType.FieldMergeField);
                _types.Add("MERGEREC", WelriTec.FieldType.FieldMergeRec);
                _types.Add("MERGESEQ", WelriTec.FieldType.FieldMergeSeq);
                _types.Add("NEXT", WelriTec.FieldType.FieldNext);
                _types.Add("NEXTIF", WelriTec.FieldType.FieldNextIf);
                _types.Add("NOTEREF", WelriTec.FieldType.FieldNoteRef);
                _types.Add("NUMCHARS", WelriTec.FieldType.FieldNumChars);
                _types.Add("NUMPAGES", WelriTec.FieldType.FieldNumPages);
                _types.Add("NUMWORDS", WelriTec.FieldType.FieldNumWords);
                _types.Add("PAGE", WelriTec.FieldType.FieldPage);
                _types.Add("PAGEREF", WelriTec.FieldType.FieldPageRef);
                _types.Add("PRINT", WelriTec.FieldType.FieldPrint);
                _types.Add("PRINTDATE", WelriTec.FieldType.FieldPrintDate);
                _types.Add("PRIVATE", WelriTec.FieldType.FieldPrivate);
                _types.Add("QUOTE", WelriTec.FieldType.FieldQuote);
                _types.Add("REF", WelriTec.FieldType.FieldRef);
                _types.Add("REFDOC", WelriTec.FieldType.FieldRefDoc);
                _types.Add("REVNUM", WelriTec.FieldType.FieldRevisionNum);
                _types.Add("SAVEDATE", WelriTec.FieldType.FieldSaveDate);
                _types.Add("SECTION", WelriTec.FieldType.FieldSection);
                _types.Add("SECTIONPAGES", WelriTec.FieldType.FieldSectionPages);
                _types.Add("SEQ", WelriTec.FieldType.FieldSequence);
                _types.Add("SET", WelriTec.FieldType.FieldSet);
                _types.Add("SKIPIF", WelriTec.FieldType.FieldSkipIf);
                _types.Add("STYLEREF", WelriTec.FieldType.FieldStyleRef);
                _types.Add("SUBJECT", WelriTec.FieldType.FieldSubject);
                _types.Add("SYMBOL", WelriTec.FieldType.FieldSymbol);
                _types.Add("TEMPLATE", WelriTec.FieldType.FieldTemplate);
                _types.Add("TIME", WelriTec.FieldType.FieldTime);
                _types.Add("TITLE", WelriTec.FieldType.FieldTitle);
                _types.Add("TOA", WelriTec.FieldType.FieldTOA);
                // TA and TC are the entry keywords for tables of authorities and contents, and
                // they are separate from the TOA and TOC keywords.
                _types.Add("TA", WelriTec.FieldType.FieldTOAEntry);
                _types.Add("TOC", WelriTec.FieldType.FieldTOC);
                _types.Add("TC", WelriTec.FieldType.FieldTOCEntry);
                _types.Add("USERADDRESS", WelriTec.FieldType.FieldUserAddress);
                _types.Add("USERINITIALS", WelriTec.FieldType.FieldUserInitials);
                _types.Add("USERNAME", WelriTec.FieldType.FieldUserName);
                _types.Add("XE", WelriTec.FieldType.FieldIndexEntry);
                _types.Add("SHAPE", WelriTec.FieldType.FieldShape);
                _types.Add("ADDIN", WelriTec.FieldType.FieldAddin);
                _types.Add("FORMCHECKBOX", WelriTec.FieldType.FieldFormCheckBox);
                _types.Add("FORMDROPDOWN", WelriTec.FieldType.FieldFormDropDown);
                _types.Add("FORMTEXT", WelriTec.FieldType.FieldFormTextInput);
                _types.Add("OCX", WelriTec.FieldType.FieldOCX);
                _types.Add("EMBED", WelriTec.FieldType.FieldEmbed);
                _types.Add("ADDRESSBLOCK", WelriTec.FieldType.FieldAddressBlock);
                _types.Add("BIDIOUTLINE", WelriTec.FieldType.FieldBidiOutline);
                _types.Add("CITATION", WelriTec.FieldType.FieldCitation);
            }
            // The same instance is returned on every call on this thread, so any change a caller
            // makes to it persists for later lookups on that thread.
            return _types;
        }
    }

    /// <summary>
    /// Returns the type-to-keyword table used by ToStr, filling it on the first access on the
    /// current thread. Keys are enum values, so each type may appear once, and Add would throw on a
    /// repeat.
    /// </summary>
    internal static Dictionary<WelriTec.FieldType, string> dicWord2003Invert
    {
        get
        {
            if (_names == null)
            {
                if (_types != null)
                {
                    _types.Clear();
                    _types = null;
                }
                // Each entry pairs a type with the keyword text written for it. A type with no
                // entry here has no keyword form.
                _names = new Dictionary<WelriTec.FieldType, string>();
                _names.Add(WelriTec.FieldType.FieldFormula, "=");
                _names.Add(WelriTec.FieldType.FieldAdvance, "ADVANCE");
                _names.Add(WelriTec.FieldType.FieldAsk, "ASK");
                _names.Add(WelriTec.FieldType.FieldAuthor, "AUTHOR");
                _names.Add(WelriTec.FieldType.FieldAutoNum, "AUTONUM");
                _names.Add(WelriTec.FieldType.FieldAutoNumLegal, "AUTONUMLGL");
                _names.Add(WelriTec.FieldType.FieldAutoNumOutline, "AUTONUMOUT");
                _names.Add(WelriTec.FieldType.FieldAutoText, "AUTOTEXT");
                _names.Add(WelriTec.FieldType.FieldAutoTextList, "AUTOTEXTLIST");
                _names.Add(WelriTec.FieldType.FieldBarCode, "BARCODE");
                _names.Add(WelriTec.FieldType.FieldComments, "COMMENTS");
                _names.Add(WelriTec.FieldType.FieldCompare, "COMPARE");
                _names.Add(WelriTec.FieldType.FieldCreateDate, "CREATEDATE");
                _names.Add(WelriTec.FieldType.FieldDatabase, "DATABASE");
                _names.Add(WelriTec.FieldType.FieldDate, "DATE");
                _names.Add(WelriTec.FieldType.FieldDocProperty, "DOCPROPERTY");
                _names.Add(WelriTec.FieldType.FieldDocVariable, "DOCVARIABLE");
                _names.Add(WelriTec.FieldType.FieldEditTime, "EDITTIME");
                // FieldExpression, which Parse returns for any token that starts with "=", maps
                // back to "EQ". Only FieldFormula maps back to "=".
                _names.Add(WelriTec.FieldType.FieldExpression, "EQ");
                _names.Add(WelriTec.FieldType.FieldFileName, "FILENAME");
                _names.Add(WelriTec.FieldType.FieldFileSize, "FILESIZE");
                _names.Add(WelriTec.FieldType.FieldFillIn, "FILLIN");
                _names.Add(WelriTec.FieldType.FieldGoToButton, "GOTOBUTTON");
                _names.Add(WelriTec.FieldType.FieldHyperlink, "HYPERLINK");
                _names.Add(WelriTec.FieldType.FieldIf, "IF");
                _names.Add(WelriTec.FieldType.FieldIncludeText, "INCLUDETEXT");
                _names.Add(WelriTec.FieldType.FieldIncludePicture, "INCLUDEPICTURE");
                _names.Add(WelriTec.FieldType.FieldIndex, "INDEX");
                _names.Add(WelriTec.FieldType.FieldInfo, "INFO");
                _names.Add(WelriTec.FieldType.FieldKeyWord, "KEYWORD");
                _names.Add(WelriTec.FieldType.FieldLastSavedBy, "LASTSAVEDBY");
                _names.Add(WelriTec.FieldType.FieldLink, "LINK");
                _names.Add(WelriTec.FieldType.FieldListNum, "LISTNUM");
                _names.Add(WelriTec.FieldType.FieldMacroButton, "MACROBUTTON");
                _names.Add(WelriTec.FieldType.FieldMergeField, "MERGEFIELD");
                _names.Add(WelriTec.FieldType.FieldMergeRec, "MERGEREC");
                _names.Add(WelriTec.FieldType.FieldMergeSeq, "MERGESEQ");
                _names.Add(WelriTec.FieldType.FieldNext, "NEXT");
                _names.Add(WelriTec.FieldType.FieldNextIf, "NEXTIF");
                _names.Add(WelriTec.FieldType.FieldNoteRef, "NOTEREF");
                _names.Add(WelriTec.FieldType.FieldNumChars, "NUMCHARS");
                _names.Add(WelriTec.FieldType.FieldNumPages, "NUMPAGES");
                _names.Add(WelriTec.FieldType.FieldNumWords, "NUMWORDS");
                _names.Add(WelriTec.FieldType.FieldPage, "PAGE");
                _names.Add(WelriTec.FieldType.FieldPageRef, "PAGEREF");
                _names.Add(WelriTec.FieldType.FieldPrint, "PRINT");
                _names.Add(WelriTec.FieldType.FieldPrintDate, "PRINTDATE");
                _names.Add(WelriTec.FieldType.FieldPrivate, "PRIVATE");
                _names.Add(WelriTec.FieldType.FieldQuote, "QUOTE");
                _names.Add(WelriTec.FieldType.FieldRef, "REF");
                _names.Add(WelriTec.FieldType.FieldRefDoc, "REFDOC");
                _names.Add(WelriTec.FieldType.FieldRevisionNum, "REVNUM");
                _names.Add(WelriTec.FieldType.FieldSaveDate, "SAVEDATE");
                _names.Add(WelriTec.FieldType.FieldSection, "SECTION");
                _names.Add(WelriTec.FieldType.FieldSectionPages, "SECTIONPAGES");
                _names.Add(WelriTec.FieldType.FieldSequence, "SEQ");
                _names.Add(WelriTec.FieldType.FieldSet, "SET");
                _names.Add(WelriTec.FieldType.FieldSkipIf, "SKIPIF");
                _names.Add(WelriTec.FieldType.FieldStyleRef, "STYLEREF");
                _names.Add(WelriTec.FieldType.FieldSubject, "SUBJECT");
                _names.Add(WelriTec.FieldType.FieldSymbol, "SYMBOL");
                _names.Add(WelriTec.FieldType.FieldTemplate, "TEMPLATE");
                _names.Add(WelriTec.FieldType.FieldTime, "TIME");
                _names.Add(WelriTec.FieldType.FieldTitle, "TITLE");
                _names.Add(WelriTec.FieldType.FieldTOA, "TOA");
                _names.Add(WelriTec.FieldType.FieldTOAEntry, "TA");
                _names.Add(WelriTec.FieldType.FieldTOC, "TOC");
                _names.Add(WelriTec.FieldType.FieldTOCEntry, "TC");
                _names.Add(WelriTec.FieldType.FieldUserAddress, "USERADDRESS");
                _names.Add(WelriTec.FieldType.FieldUserInitials, "USERINITIALS");
                _names.Add(WelriTec.FieldType.FieldUserName, "USERNAME");
                _names.Add(WelriTec.FieldType.FieldIndexEntry, "XE");
                _names.Add(WelriTec.FieldType.FieldShape, "SHAPE");
                _names.Add(WelriTec.FieldType.FieldAddin, "ADDIN");
                _names.Add(WelriTec.FieldType.FieldFormCheckBox, "FORMCHECKBOX");
                _names.Add(WelriTec.FieldType.FieldFormDropDown, "FORMDROPDOWN");
                _names.Add(WelriTec.FieldType.FieldFormTextInput, "FORMTEXT");
                _names.Add(WelriTec.FieldType.FieldOCX, "OCX");
                _names.Add(WelriTec.FieldType.FieldEmbed, "EMBED");
            }
            // Returns the cached table for this thread, built at most once per thread unless the
            // field is reset to null.
            return _names;
        }
    }

    /// <summary>
    /// Returns the type named by the first word of a field-code expression, or FieldUnknown when
    /// that word matches no keyword. Example: "  mergefield Name \* MERGEFORMAT" is trimmed, split
    /// at the space to give the first token "mergefield", upper-cased to "MERGEFIELD", and found as
    /// FieldMergeField.
    /// </summary>
    internal static WelriTec.FieldType Parse(string fieldtypeExpression)
    {
        // The delimiters are space, no-break space (U+00A0) and double quote, so 'HYPERLINK"x"'
        // gives the first token "HYPERLINK". Delimiters in a row produce empty tokens, but only
        // the first token is used.
        char[] splitter = new char[] { ' ', (char)0x0A0, '\"' };
        // TrimStart removes leading whitespace so that the first token is the keyword. Without it,
        // "  PAGE" would split into an empty first token and the result would be FieldUnknown. A
        // null argument throws NullReferenceException here.
        string[] parametersExpression = fieldtypeExpression.TrimStart().Split(splitter);
        if (0 == parametersExpression.Length)
            throw new Exception(string.Format("Parameter \"{0}\" must include parameters", fieldtypeExpression));

        // Upper-casing lets "page" and "Page" match the key "PAGE". ToUpper uses the current
        // culture's casing rules.
        string fieldTypeKeyWord = parametersExpression[0].ToUpper();
        // Any token that starts with "=", such as "=SUM(ABOVE)" or "=2+3", returns FieldExpression
        // before the table is consulted, so the table's "=" entry is never reached from here.
        if (fieldTypeKeyWord.StartsWith("="))
            return WelriTec.FieldType.FieldExpression;

        // Reading dicWord2003 builds the table on the first call on this thread. ContainsKey
        // guards the indexer, which would throw KeyNotFoundException for a missing key.
        if (dicWord2003.ContainsKey(fieldTypeKeyWord))
            return dicWord2003[fieldTypeKeyWord];

        // Reached for an unrecognised word, and also for empty or whitespace-only input. In that
        // case Split yields one empty token, which neither starts with "=" nor is a key.
        return WelriTec.FieldType.FieldUnknown;
    }

    /// <summary>
    /// Returns the keyword text for a type, for example "TC" for FieldTOCEntry and "=" for
    /// FieldFormula. It returns null for any type that has no entry in the inverse table, such as
    /// FieldUnknown, so callers must handle null.
    /// </summary>
    internal static string ToStr(WelriTec.FieldType fieldType)
    {
        // Reading dicWord2003Invert builds the inverse table on the first call on this thread. The
        // ContainsKey check keeps the indexer from throwing KeyNotFoundException.
        if (dicWord2003Invert.ContainsKey(fieldType))
            return dicWord2003Invert[fieldType];

        // Null is the signal that no keyword exists for this type. It is not an empty string, so a
        // caller that concatenates the result without checking would insert nothing.
        return null;
    }
}
