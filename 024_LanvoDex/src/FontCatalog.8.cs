/*
 * Extracts the text carried by the operand of a PDF text-showing operator. The operand may be a
 * literal string in parentheses, a hex string in angle brackets, or an array in square brackets
 * that mixes strings with numbers. All three methods run the same scanning loop over the array
 * form. ExtractFontText joins every decoded piece into one string, ParseSegments keeps each piece
 * as a FontEntry flagged hex or literal, and AdjustTextSpacing also turns the numbers into padding
 * and into totals returned through its out parameters. Literal pieces go through
 * TranslateNameEscapes and hex pieces through DecodeHexEscapes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal partial class FontCatalog
{
    /// <summary>
    /// The operand must keep its delimiters, because the first character picks the form and the
    /// outer two characters are cut off. A null operand, or one shorter than two characters, gives
    /// an empty string. operatorName is not read.
    /// </summary>
    public string ExtractFontText(ContentStreamRenderer renderer, string operatorName, string operand)
    {
        var strSrcEncoding = string.Empty;
        string strSrcText = operand;
        // Substring(1, Length - 2) below needs at least two characters, so shorter input stops
        // here.
        if (null == strSrcText || strSrcText.Length < 2)
        {
            return strSrcEncoding;
        }
        char chPPDFInstructionChar = strSrcText[0];
        int iLeftParenthesesIndex;
        int iRightParenthesesIndex;
        int iLeftLarkIndex;
        int iRightLarkIndex;
        int iInnerParenthesesIndex;
        string strSubInstructionstr;
        bool bIsInsideInstructionString;
        float fGap;

        if ('(' == chPPDFInstructionChar)
        {
            // For example "(Hi)" becomes "Hi" before escape translation, with renderer.Visible
            // passed through.
            strSrcText = strSrcText.Substring(1, strSrcText.Length - 2);
            strSrcEncoding = TranslateNameEscapes(strSrcText, renderer.Visible);
        }
        else if ('<' == chPPDFInstructionChar)
        {
            var strHex = strSrcText.Substring(1, strSrcText.Length - 2);
            strSrcEncoding = DecodeHexEscapes(strHex);
        }
        else if ('[' == chPPDFInstructionChar)
        {
            strSrcText = strSrcText.Substring(1, strSrcText.Length - 2);
            // Each pass finds the next string element, decodes it and drops everything up to its
            // closing delimiter, so numbers between elements are skipped. Example: the inner text
            // "(A) -250 (B)" yields A, leaves " -250 (B)", then yields B, giving "AB".
            while (strSrcText.Length > 0)
            {
                bIsInsideInstructionString = false;
                iLeftParenthesesIndex = strSrcText.IndexOf('(');
                iLeftLarkIndex = strSrcText.IndexOf('<');
                iRightParenthesesIndex = strSrcText.IndexOf(')');

                // A hex element is taken when there is no '(' or a '<' comes before the first '('.
                // Its end is the first '>'. With neither opener present, the loop ends.
                if (iLeftParenthesesIndex < 0 || (iLeftLarkIndex >= 0 && iLeftLarkIndex < iLeftParenthesesIndex))
                {
                    iLeftParenthesesIndex = strSrcText.IndexOf('<');
                    iRightParenthesesIndex = strSrcText.IndexOf('>');
                    if (iLeftParenthesesIndex < 0)
                    {
                        break;
                    }
                    bIsInsideInstructionString = true;
                }
                else if (iRightParenthesesIndex > 0)
                {
                    // A ')' preceded by a backslash is escaped, so the end moves to the next ')'.
                    // The scan stops early when the text between this ')' and the next '<' parses
                    // as a float, which is read as a string end followed by an adjustment. It also
                    // stops when no later ')' exists.
                    while ('\\' == strSrcText[iRightParenthesesIndex - 1])
                    {
                        iRightLarkIndex = strSrcText.IndexOf('<', iRightParenthesesIndex);
                        if (iRightLarkIndex >= 0 && float.TryParse(strSrcText.Substring(iRightParenthesesIndex + 1, iRightLarkIndex - iRightParenthesesIndex - 1), out fGap))
                        {
                            break;
                        }
                        if (strSrcText.IndexOf(')', iRightParenthesesIndex + 1) < 0)
                        {
                            break;
                        }
                        iRightParenthesesIndex = strSrcText.IndexOf(')', iRightParenthesesIndex + 1);
                    }
                }

                // A missing closer (index -1), or a closer at or before the opener, abandons the
                // rest, and only the text decoded so far is returned.
                if (iRightParenthesesIndex <= iLeftParenthesesIndex)
                {
                    break;
                }

                strSubInstructionstr = strSrcText.Substring(iLeftParenthesesIndex + 1, iRightParenthesesIndex - iLeftParenthesesIndex - 1);
                iInnerParenthesesIndex = strSubInstructionstr.IndexOf('(');
                // An unescaped '(' inside the slice means nested parentheses, so the end is pushed
                // to the next ')', or to the last character if none is left. Example: "(a(b)c)"
                // first gives "a(b", which is then widened to "a(b)c". Only one level is widened
                // this way.
                if (0 == iInnerParenthesesIndex || (0 < iInnerParenthesesIndex && '\\' != strSubInstructionstr[iInnerParenthesesIndex - 1]))
                {
                    iRightParenthesesIndex = strSrcText.IndexOf(')', iRightParenthesesIndex + 1);
                    if (iRightParenthesesIndex < 0)
                    {
                        iRightParenthesesIndex = strSrcText.Length - 1;
                    }
                    strSubInstructionstr = strSrcText.Substring(iLeftParenthesesIndex + 1, iRightParenthesesIndex - iLeftParenthesesIndex - 1);
                }

                if (bIsInsideInstructionString)
                {
                    strSrcEncoding += DecodeHexEscapes(strSubInstructionstr);
                }
                else
                {
                    strSrcEncoding += TranslateNameEscapes(strSubInstructionstr, renderer.Visible);
                }
                // Only the text after the closing delimiter is kept for the next pass.
                strSrcText = strSrcText.Substring(iRightParenthesesIndex + 1, strSrcText.Length - iRightParenthesesIndex - 1);
            }
        }
        return strSrcEncoding;
    }

    /// <summary>
    /// Parses the operand exactly as ExtractFontText does, but returns one FontEntry per string
    /// element: the first argument is true for hex and false for literal, so element boundaries
    /// survive. The list is empty for a null or short operand, or for an array with no string in
    /// it.
    /// </summary>
    public System.Collections.Generic.List<FontEntry> ParseSegments(ContentStreamRenderer renderer, string operatorName, string operand)
    {
        List<FontEntry> resultList = new List<FontEntry>();

        string encodedText2 = string.Empty;

        string srcText = operand;
        if (null == srcText || srcText.Length < 2)
        {
            return resultList;
        }
        char ch = srcText[0];
        int startIndexLeft;
        int startIndexRight;
        int startIndexLeftLark;
        int startIndexRightLark;
        int innerIndexLeft;
        string processString;
        bool insideString;
        float gapValue;

        if ('(' == ch)
        {
            srcText = srcText.Substring(1, srcText.Length - 2);
            encodedText2 = TranslateNameEscapes(srcText, renderer.Visible);
            resultList.Add(new FontEntry(false, encodedText2));
            // Resetting after each Add keeps every entry limited to its own element, so the += in
            // the array loop always starts from empty.
            encodedText2 = "";
        }
        else if ('<' == ch)
        {
            var strHex = srcText.Substring(1, srcText.Length - 2);
            encodedText2 = DecodeHexEscapes(strHex);
            resultList.Add(new FontEntry(true, encodedText2));
            encodedText2 = "";
        }
        else if ('[' == ch)
        {
            srcText = srcText.Substring(1, srcText.Length - 2);
            while (srcText.Length > 0)
            {
                insideString = false;
                startIndexLeft = srcText.IndexOf('(');
                startIndexLeftLark = srcText.IndexOf('<');
                startIndexRight = srcText.IndexOf(')');

                if (startIndexLeft < 0 || (startIndexLeftLark >= 0 && startIndexLeftLark < startIndexLeft))
                {
                    startIndexLeft = srcText.IndexOf('<');
                    startIndexRight = srcText.IndexOf('>');
                    if (startIndexLeft < 0)
                    {
                        break;
                    }
                    insideString = true;
                }
                else if (startIndexRight > 0)
                {
                    // This is the same escaped-')' scan as in ExtractFontText, with the same float
                    // test against the next '<'.
                    while ('\\' == srcText[startIndexRight - 1])
                    {
                        startIndexRightLark = srcText.IndexOf('<', startIndexRight);
                        if (startIndexRightLark >= 0 && float.TryParse(srcText.Substring(startIndexRight + 1, startIndexRightLark - startIndexRight - 1), out gapValue))
                        {
                            break;
                        }
                        if (srcText.IndexOf(')', startIndexRight + 1) < 0)
                        {
                            break;
                        }
                        startIndexRight = srcText.IndexOf(')', startIndexRight + 1);
                    }
                }

                if (startIndexRight <= startIndexLeft)
                {
                    break;
                }

                processString = srcText.Substring(startIndexLeft + 1, startIndexRight - startIndexLeft - 1);
                innerIndexLeft = processString.IndexOf('(');
                if (0 == innerIndexLeft || (0 < innerIndexLeft && '\\' != processString[innerIndexLeft - 1]))
                {
                    startIndexRight = srcText.IndexOf(')', startIndexRight + 1);
                    if (startIndexRight < 0)
                    {
                        startIndexRight = srcText.Length - 1;
                    }
                    processString = srcText.Substring(startIndexLeft + 1, startIndexRight - startIndexLeft - 1);
                }

                if (!insideString)
                {
                    encodedText2 += TranslateNameEscapes(processString, renderer.Visible);
                    resultList.Add(new FontEntry(false, encodedText2));
                    // Each element becomes its own entry at once, so an array of three strings
                    // gives three entries in source order.
                    encodedText2 = "";
                }
                else
                {
                    encodedText2 += DecodeHexEscapes(processString);
                    resultList.Add(new FontEntry(true, encodedText2));
                    encodedText2 = "";
                }
                srcText = srcText.Substring(startIndexRight + 1, srcText.Length - startIndexRight - 1);
            }
        }

        return resultList;
    }

    /// <summary>
    /// Decodes like ExtractFontText, but passes false instead of renderer.Visible to
    /// TranslateNameEscapes. For arrays it also uses the numbers: values before literal elements
    /// add up into glyphOffset as -value/1000, and values before hex elements add up into
    /// textOffset when prefixText is set. Both out values are zeroed before any return path.
    /// </summary>
    public string AdjustTextSpacing(string operatorName, string operand, out float glyphOffset, out float textOffset)
    {
        var strSrcEncoding = string.Empty;
        string text2 = operand;
        string spaceText = "";

        if (null != CurrentFont && null != CurrentFont.Encoding && 1 == CurrentFont.Encoding.Type)
        {
            spaceText = "";
        }

        glyphOffset = 0f;
        textOffset = 0f;
        int replacedLength = 0;
        // gap is the value getEnglishHankakuCharCumulatedWidth returns for ' ', falling back to
        // 0.4 when it is not positive. Adjustments divided by 1000 are compared against it.
        float gap = this.getEnglishHankakuCharCumulatedWidth(' ');
        if (gap <= 0f)
        {
            gap = 0.4f;
        }

        if (null == text2 || text2.Length < 2)
        {
            return strSrcEncoding;
        }

        char ch = text2[0];
        if ('(' == ch)
        {
            text2 = text2.Substring(1, text2.Length - 2);
            strSrcEncoding = TranslateNameEscapes(text2, false);
        }
        else if ('<' == ch)
        {
            string strHex = text2.Substring(1, text2.Length - 2);
            strSrcEncoding = DecodeHexEscapes(strHex);

            // With no CurrentFont, a font that is not symbolic and a non-empty CharCodeMap, the
            // decoded characters are read in pairs as two-byte codes and mapped. Unmapped codes
            // are dropped and a trailing odd character is ignored.
            if (null == CurrentFont && !IsSymbolic && null != CharCodeMap && CharCodeMap.Count > 0)
            {
                int charCode = -1;
                string mappedText = string.Empty;
                // Zero or one character cannot form a pair, so the decoded text is returned
                // unmapped.
                if (strSrcEncoding.Length <= 1)
                {
                    return strSrcEncoding;
                }
                for (int index = 0; index + 1 < strSrcEncoding.Length; index += 2)
                {
                    // Each character is written as two hex digits and the pair is parsed together.
                    // Example: chars 0x00 and 0x41 give "0041", which is 65 and is looked up as
                    // key 65.0.
                    charCode = int.Parse(string.Concat(Convert.ToString((int)strSrcEncoding[index], 16).PadLeft(2, '0'), Convert.ToString((int)strSrcEncoding[index + 1], 16).PadLeft(2, '0')), NumberStyles.HexNumber);
                    if (CharCodeMap.ContainsKey((double)charCode))
                    {
                        mappedText += CharCodeMap[(double)charCode];
                    }
                }
                return mappedText;
            }

            if (null != CharCodeMap && CharCodeMap.Count > 0 && EncodedName == "")
            {
                PdfObject fontObject = documentContext.GetValue("");
                if (fontObject is PdfName)
                {
                    string encodingName = (fontObject as PdfName).GetName();
                    if (encodingName == "" || encodingName == "")
                    {
                        strSrcEncoding = this.ParseOperand(strSrcEncoding, "", false);
                    }
                }
            }
        }
        else if ('[' == ch)
        {
            // prefixText holds the text between '[' and the first '<' only when at least one
            // character lies there, as in "[-120<0041>]", which gives "-120". Later it serves only
            // as the switch for textOffset.
            int larkIndex = text2.IndexOf('<');
            string prefixText = "";
            string segmentText = string.Empty;
            if (larkIndex - 1 > 0)
            {
                prefixText = text2.Substring(1, larkIndex - 1);
            }
            // The inner text is trimmed, so leading whitespace does not hide an element that
            // starts the array in the openIndex <= 0 test below.
            text2 = text2.Substring(1, text2.Length - 2).Trim();

            while (text2.Length > 0)
            {
                float hexAdjust = 0f;
                bool isHexSegment = false;
                int openIndex = text2.IndexOf('(');
                larkIndex = text2.IndexOf('<');
                int closeIndex = text2.IndexOf(')');

                if (openIndex < 0 || (larkIndex >= 0 && larkIndex < openIndex))
                {
                    openIndex = text2.IndexOf('<');
                    closeIndex = text2.IndexOf('>');
                    if (openIndex < 0)
                    {
                        break;
                    }
                    isHexSegment = true;
                }
                else if (closeIndex > 0)
                {
                    while ('\\' == text2[closeIndex - 1])
                    {
                        int nextLarkIndex = text2.IndexOf('<', closeIndex);
                        float gapValue;
                        if (nextLarkIndex >= 0 && float.TryParse(text2.Substring(closeIndex + 1, nextLarkIndex - closeIndex - 1), out gapValue))
                        {
                            break;
                        }
                        if (text2.IndexOf(')', closeIndex + 1) < 0)
                        {
                            break;
                        }
                        closeIndex = text2.IndexOf(')', closeIndex + 1);
                    }
                }

                if (closeIndex <= openIndex)
                {
                    break;
                }

                segmentText = text2.Substring(openIndex + 1, closeIndex - openIndex - 1);
                int innerIndex = segmentText.IndexOf('(');
                if (0 == innerIndex || (0 < innerIndex && '\\' != segmentText[innerIndex - 1]))
                {
                    closeIndex = text2.IndexOf(')', closeIndex + 1);
                    if (closeIndex < 0)
                    {
                        closeIndex = text2.Length - 1;
                    }
                    segmentText = text2.Substring(openIndex + 1, closeIndex - openIndex - 1);
                }

                if (!isHexSegment)
                {
                    if (!IsSymbolic)
                    {
                        int numberEndIndex = text2.IndexOf("");
                        string leadingNumberText = text2.Substring(0, numberEndIndex);
                        float leadingValue = 0f;
                        float.TryParse(leadingNumberText, out leadingValue);
                        if (leadingValue / 1000f >= gap)
                        {
                            strSrcEncoding += spaceText;
                        }
                    }

                    float adjustValue;
                    // The text before '(' is the adjustment. When '(' comes first, or that text is
                    // not a float in the invariant culture, the element is appended without
                    // padding or offset.
                    if (openIndex <= 0)
                    {
                        strSrcEncoding += TranslateNameEscapes(segmentText, false);
                    }
                    else if (!float.TryParse(text2.Substring(0, openIndex), NumberStyles.Float, CultureInfo.InvariantCulture, out adjustValue))
                    {
                        strSrcEncoding += TranslateNameEscapes(segmentText, false);
                    }
                    else
                    {
                        string padding = "";
                        if (!CharCodeMap.ContainsKey(32d))
                        {
                            // The count of spaceText copies is round(-adjust/1000/gap), so
                            // positive adjustments add none. Example: -800 with gap 0.4 gives 2.
                            // Math.Round's default rounds halves to even, so 2.5 gives 2.
                            int padCount = (int)Math.Round((double)(-adjustValue / 1000f / gap), 0);
                            for (int padIndex = 0; padIndex < padCount; padIndex++)
                            {
                                padding += spaceText;
                            }
                        }
                        strSrcEncoding = string.Concat(strSrcEncoding, padding, TranslateNameEscapes(segmentText, false));
                        // The offsets add up across elements. Example: adjustments -800 and -200
                        // leave glyphOffset at 1.0.
                        glyphOffset = glyphOffset + -(adjustValue / 1000f);
                    }
                }
                else
                {
                    // A number before '<' is the adjustment for this hex element. Quotes are
                    // stripped first, and text that is not a number makes Convert.ToSingle throw.
                    if (larkIndex > 0)
                    {
                        Convert.ToSingle(text2.Substring(0, larkIndex));
                        hexAdjust = Convert.ToSingle(text2.Substring(0, larkIndex).Replace("\"", "").Replace("\"", ""));
                    }

                    // An adjustment of 980 or more inserts the decoded element replacedLength
                    // characters before the end instead of appending it. replacedLength grows by
                    // each such element's length. Example: text "AB" with element "C" gives
                    // replacedLength 1 and the result "ACB".
                    if (0.98 <= hexAdjust / 1000f)
                    {
                        replacedLength += DecodeHexEscapes(segmentText).Length;
                        // When the two characters just before the insertion point are char 0 and
                        // char 1, they are removed and the element takes their place.
                        if (strSrcEncoding.Length - replacedLength - 2 >= 0
                            && strSrcEncoding[strSrcEncoding.Length - replacedLength - 2] == 0
                            && strSrcEncoding[strSrcEncoding.Length - replacedLength - 1] == 1)
                        {
                            strSrcEncoding = string.Concat(strSrcEncoding.Substring(0, strSrcEncoding.Length - replacedLength - 2), DecodeHexEscapes(segmentText), strSrcEncoding.Substring(strSrcEncoding.Length - replacedLength));
                        }
                        else if (strSrcEncoding.Length - replacedLength < 0)
                        {
                            strSrcEncoding += DecodeHexEscapes(segmentText);
                        }
                        else
                        {
                            strSrcEncoding = string.Concat(strSrcEncoding.Substring(0, strSrcEncoding.Length - replacedLength), DecodeHexEscapes(segmentText), strSrcEncoding.Substring(strSrcEncoding.Length - replacedLength));
                        }
                    }
                    else
                    {
                        strSrcEncoding += DecodeHexEscapes(segmentText);
                    }

                    if (prefixText != "")
                    {
                        // openIndex here is the '<' position, so this is the number before the hex
                        // element. Example: "-300<...>" adds 0.3 to textOffset.
                        string leadingText = text2.Substring(0, openIndex);
                        if (!string.IsNullOrEmpty(leadingText))
                        {
                            textOffset = textOffset + -(Convert.ToSingle(leadingText) / 1000f);
                        }
                    }
                }

                // Only the text after the closer is kept, so the next pass starts at the following
                // number or element.
                text2 = text2.Substring(closeIndex + 1, text2.Length - closeIndex - 1);
            }
        }

        return strSrcEncoding;
    }
}
