/*
 * Turns numeric strings into Chinese numeral text, or into single symbols such as stems, branches,
 * circled numbers and footnote marks, and converts text between full-width and half-width forms.
 * ConvertDecimal parses and range-checks its input and strips a sign. It then sends the integer
 * part to ConvertInteger, which picks its digit and unit tables from Style, and the fractional
 * digits to ConvertFractionDigits. The other public converters parse their own input and ignore
 * Style. Style should be set before ConvertDecimal is called, because a style that ConvertInteger
 * does not handle gives an empty integer part.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class ChineseNumberConverter {
    private NumberStyle style;
    /// <summary>
    /// Read only by ConvertInteger. The setter accepts any value without checking it.
    /// </summary>
    internal NumberStyle Style {
        get {
            return style;
        }
        set {
            style = value;
        }
    }
    /// <summary>
    /// Each digit table is indexed by digit value 0 to 9. Each unit table is indexed 0 to 4 for the
    /// tens, hundreds, thousands, ten-thousands and hundred-millions places, matching how
    /// ConvertInteger picks a unit from the place position.
    /// </summary>
    private readonly char[] simplifiedDigits = { '零', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
    private readonly char[] simplifiedUnits = { '十', '百', '千', '万', '亿' };
    private readonly char[] traditionalDigits = { '零', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
    private readonly char[] traditionalUnits = { '十', '百', '千', '萬', '億' };
    private readonly char[] traditionalLegalDigits = { '零', '壹', '貳', '參', '肆', '伍', '陸', '柒', '捌', '玖' };
    private readonly char[] traditionalLegalUnits = { '拾', '佰', '仟', '萬', '億' };
    private readonly char[] simplifiedLegalDigits = { '零', '壹', '贰', '叁', '肆', '伍', '陆', '柒', '捌', '玖' };
    private readonly char[] simplifiedLegalUnits = { '拾', '佰', '千', '万', '亿' };
    /// <summary>
    /// A number n maps to index n - 1, so branches cover 1 to 12 and stems cover 1 to 10.
    /// </summary>
    private readonly char[] earthlyBranches = { '子', '丑', '寅', '卯', '辰', '巳', '午', '未', '申', '酉', '戌', '亥' };
    private readonly char[] heavenlyStems = { '甲', '乙', '丙', '丁', '戊', '己', '庚', '辛', '壬', '癸' };
    private readonly char[] circledNumbers = { '①', '②', '③', '④', '⑤', '⑥', '⑦', '⑧', '⑨', '⑩', '⑪', '⑫', '⑬', '⑭', '⑮', '⑯', '⑰', '⑱', '⑲', '⑳' };
    private readonly char[] parenthesizedIdeographs = { '㈠', '㈡', '㈢', '㈣', '㈤', '㈥', '㈦', '㈧', '㈨', '㈩' };
    private readonly char[] parenthesizedNumbers = { '⑴', '⑵', '⑶', '⑷', '⑸', '⑹', '⑺', '⑻', '⑼', '⑽', '⑾', '⑿', '⒀', '⒁', '⒂', '⒃', '⒄', '⒅', '⒆', '⒇' };
    private readonly char[] numbersWithFullStop = { '⒈', '⒉', '⒊', '⒋', '⒌', '⒍', '⒎', '⒏', '⒐', '⒑', '⒒', '⒓', '⒔', '⒕', '⒖', '⒗', '⒘', '⒙', '⒚', '⒛' };
    private readonly char[] footnoteMarks = { '*', '†', '‡', '§' };
    private readonly char[] ideographicDigits = { '〇', '一', '二', '三', '四', '五', '六', '七', '八', '九' };
    private readonly char[] japaneseLegalDigits = { '壱', '弐', '参', '四', '伍', '六', '七', '八', '九' };
    private readonly char[] japaneseLegalUnits = { '拾', '百', '阡', '萬' };
    public ChineseNumberConverter() {
    }
    /// <summary>
    /// The parse only validates the input and checks its range. The digits that are converted come
    /// from the original text, not from the parsed decimal.
    /// </summary>
    public string ConvertDecimal(string text) {
        decimal number;
        try {
            number = decimal.Parse(text);
        } catch (System.FormatException) {
            // A format error is replaced by a plain Exception with no message, and other parse
            // errors are rethrown.
            throw new Exception("");
        } catch (Exception ex) {
            throw ex;
        }
        // The bound of 10^16 keeps the integer part to at most 16 digits. That fits in a long and
        // keeps place positions within 0 to 15, which the unit selection in ConvertInteger
        // expects.
        if (number <= -10000000000000000M || number >= 10000000000000000M) {
            throw new Exception("");
        }
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        // Each branch strips one sign character from the front or the back of the text. The second
        // and fourth branches also prepend 负.
        if ("" == text.Substring(0, 1)) {
            text = text.Substring(1);
        }
        else if ("" == text.Substring(0, 1)) {
            result.Append('负');
            text = text.Substring(1);
        }
        else if ("" == text.Substring(text.Length - 1, 1)) {
            text = text.Substring(0, text.Length - 1);
        }
        else if ("" == text.Substring(text.Length - 1, 1)) {
            result.Append('负');
            text = text.Substring(0, text.Length - 1);
        }
        // For example, "12.5" gives pointIndex 2, so "12" goes to ConvertInteger and "5" goes to
        // ConvertFractionDigits, producing 点五 after the integer part.
        int pointIndex = text.IndexOf('.');
        if (pointIndex == -1) {
            result.Append(ConvertInteger(text));
            return result.ToString();
        }
        if (pointIndex != 0) {
            result.Append(ConvertInteger(text.Substring(0, pointIndex)));
        }
        else {
            result.Append('零');
        }
        // A trailing point such as "12." adds no 点 and no fraction.
        if (text.Length - 1 != pointIndex) {
            result.Append('点');
            result.Append(ConvertFractionDigits(text.Substring(pointIndex + 1)));
        }
        return result.ToString();
    }
    protected string ConvertInteger(string text) {
        char[] digits = null;
        char[] units = null;
        // Parsing and then formatting again removes leading zeros, so "007" becomes "7" before any
        // digit is read.
        long number = long.Parse(text);
        char[] numberChars = number.ToString().ToCharArray();
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        // position is the place value of the current digit, counting from 0 at the ones digit.
        int position = numberChars.Length - 1;
        switch (Style) {
            case NumberStyle.ChineseCountingThousand:
                digits = simplifiedDigits;
                units = simplifiedUnits;
                break;
            case NumberStyle.ChineseLegalSimplified:
                digits = simplifiedLegalDigits;
                units = simplifiedLegalUnits;
                break;
            case NumberStyle.IdeographLegalTraditional:
                digits = traditionalLegalDigits;
                units = traditionalLegalUnits;
                break;
            case NumberStyle.TaiwaneseCountingThousand:
                digits = traditionalDigits;
                units = traditionalUnits;
                break;
            case NumberStyle.ChineseCounting:
                digits = ideographicDigits;
                units = simplifiedUnits;
                break;
            // The ordinal styles return one symbol when the number is in the table's range, and
            // the plain decimal number otherwise.
            case NumberStyle.IdeographZodiac:
                if (number < 1 || number > 12) {
                    result.Append(number);
                }
                else {
                    result.Append(earthlyBranches[number - 1]);
                }
                return result.ToString();
            case NumberStyle.IdeographTraditional:
                if (number < 1 || number > 10) {
                    result.Append(number);
                }
                else {
                    result.Append(heavenlyStems[number - 1]);
                }
                return result.ToString();
            case NumberStyle.DecimalFullStop:
                if (number < 1 || number > 20) {
                    result.Append(number);
                }
                else {
                    result.Append(numbersWithFullStop[number - 1]);
                }
                return result.ToString();
            case NumberStyle.DecimalEnclosedParen:
                if (number < 1 || number > 20) {
                    result.Append(number);
                }
                else {
                    result.Append(parenthesizedNumbers[number - 1]);
                }
                return result.ToString();
            default:
                return result.ToString();
        }
        // ChineseCounting leaves out the digits 1 and 0 before a unit and leaves out the unit
        // after a zero. For example, "10" gives only 十.
        bool isCounting = Style == NumberStyle.ChineseCounting;
        int index = 0;
        // The loop handles every digit except the last one. Positions that are not multiples of 4
        // take tens, hundreds or thousands. Positions 4 and 12 take the ten-thousands unit and
        // position 8 takes the hundred-millions unit. For example, "12" first gives 一十, and
        // "100000000" starts with 一亿.
        while (index < numberChars.Length - 1) {
            char digit = numberChars[index];
            if (!isCounting || (digit != '1' && digit != '0')) {
                // Subtracting 48, the code of '0', turns the ASCII digit into a table index.
                result.Append(digits[digit - 48]);
            }
            bool skipUnit = isCounting && digit == '0';
            if (position % 4 != 0) {
                if (!skipUnit) {
                    result.Append(units[position % 4 - 1]);
                }
            }
            else if (position == 4 || position == 12) {
                if (!skipUnit) {
                    result.Append(units[3]);
                }
            }
            else if (position == 8) {
                if (!skipUnit) {
                    result.Append(units[4]);
                }
            }
            position--;
            index++;
        }
        // The ones digit gets no unit. A zero there is dropped unless it is the only digit, so "0"
        // still gives 零.
        if (numberChars[numberChars.Length - 1] != '0' || numberChars.Length == 1) {
            result.Append(digits[numberChars[index] - 48]);
        }
        int start = 0;
        while (start < result.Length) {
            int end = start;
            bool found = false;
            while (end < result.Length - 1 && "" == result.ToString().Substring(end, 1)) {
                string next = result.ToString().Substring(end + 1, 1);
                if ("" == next || "" == next) {
                    found = true;
                    break;
                }
                end += 2;
            }
            if (end != start) {
                result.Remove(start, end - start);
                if (start <= result.Length - 1 && !found) {
                    result.Insert(start, '零');
                    start++;
                }
            }
            if (found) {
                result.Remove(start, 1);
                start++;
            }
            else {
                start += 2;
            }
        }
        // Only the first match is rewritten.
        int zeroIndex = result.ToString().IndexOf("");
        if (zeroIndex != -1) {
            if (result.Length - 2 == zeroIndex || zeroIndex + 2 >= result.Length || "" == result.ToString().Substring(zeroIndex + 2, 1)) {
                result.Replace("", "", zeroIndex, 2);
            }
            else {
                result.Replace("", "", zeroIndex, 2);
            }
        }
        if (result.Length > 1 && "" == result.ToString().Substring(0, 2)) {
            result.Remove(0, 1);
        }
        return result.ToString();
    }
    /// <summary>
    /// Always uses simplifiedDigits, whatever Style is set to. Each character must be an ASCII
    /// digit, or the index falls outside the table.
    /// </summary>
    protected string ConvertFractionDigits(string text) {
        char[] chars = text.ToCharArray();
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        for (int i = 0; i < chars.Length; i++) {
            result.Append(simplifiedDigits[chars[i] - 48]);
        }
        return result.ToString();
    }
    /// <summary>
    /// The four marks are used in turn, and each full cycle adds one more copy. For example, 1
    /// gives *, 4 gives §, 5 gives ** and 8 gives §§.
    /// </summary>
    public string ConvertFootnoteMarks(string text) {
        decimal number;
        try {
            number = decimal.Parse(text);
        } catch (System.FormatException) {
            throw new Exception("");
        }
        System.Text.StringBuilder result = new System.Text.StringBuilder();
        // The casts cut off any fraction, so 5.7 is handled as 5.
        int remainder = (int)number % 4;
        int quotient = (int)number / 4;
        int repeatCount;
        if (remainder == 0) {
            repeatCount = quotient - 1;
        }
        else {
            repeatCount = quotient;
        }
        string mark;
        if (remainder == 0) {
            mark = footnoteMarks[3].ToString();
        }
        else {
            mark = footnoteMarks[remainder - 1].ToString();
        }
        // For an input of 0, the remainder is 0 and repeatCount is -1, so the text is returned
        // unchanged.
        if (repeatCount < 0) {
            return text;
        }
        for (int i = 0; i < repeatCount + 1; i++) {
            result.Append(mark);
        }
        return result.ToString();
    }
    /// <summary>
    /// Values from 1 to 10 map to a stem, and other values return the input text. A fraction is
    /// truncated after subtracting 1, so 2.5 gives (int)1.5 = 1, which is 乙.
    /// </summary>
    public string ConvertHeavenlyStem(string text) {
        decimal number;
        try {
            number = decimal.Parse(text);
        } catch (System.FormatException) {
            throw new Exception("");
        }
        if (number > 0) {
            if (number <= 10) {
                return heavenlyStems[(int)(number - 1)].ToString();
            }
        }
        return text;
    }
    /// <summary>
    /// Works like ConvertHeavenlyStem, but over the 12 branches.
    /// </summary>
    public string ConvertEarthlyBranch(string text) {
        decimal number;
        try {
            number = decimal.Parse(text);
        } catch (System.FormatException) {
            throw new Exception("");
        }
        if (number > 0) {
            if (number <= 12) {
                return earthlyBranches[(int)(number - 1)].ToString();
            }
        }
        return text;
    }
    /// <summary>
    /// Maps 1 to 20 to circled numbers, and returns the text for anything else.
    /// </summary>
    public string ConvertCircledNumber(string text) {
        decimal number;
        try {
            number = decimal.Parse(text);
        } catch (System.FormatException) {
            throw new Exception("");
        }
        if (number > 0) {
            if (number <= 20) {
                return circledNumbers[(int)(number - 1)].ToString();
            }
        }
        return text;
    }
    /// <summary>
    /// Uses the parenthesized ideographs for 1 to 10, not the parenthesized numbers that
    /// ConvertInteger uses.
    /// </summary>
    public string ConvertParenthesizedNumber(string text) {
        decimal number;
        try {
            number = decimal.Parse(text);
        } catch (System.FormatException) {
            throw new Exception("");
        }
        if (number > 0) {
            if (number <= 10) {
                return parenthesizedIdeographs[(int)(number - 1)].ToString();
            }
        }
        return text;
    }
    /// <summary>
    /// A space becomes the ideographic space U+3000. Other characters below 127 are shifted by
    /// 65248 (0xFEE0) into the Fullwidth Forms block, so 'A' (65) becomes 65313, which is 'Ａ'.
    /// </summary>
    public string ToFullWidth(string text) {
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++) {
            if (chars[i] == ' ') {
                chars[i] = '\u3000';
            }
            else if (chars[i] < 127) {
                chars[i] = (char)(chars[i] + 65248);
            }
        }
        return new string(chars);
    }
    /// <summary>
    /// This undoes ToFullWidth for U+3000 and for 65281 to 65374, which map back to ASCII 33 to
    /// 126. Any other character is left as it is.
    /// </summary>
    public string ToHalfWidth(string text) {
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++) {
            if (chars[i] == '\u3000') {
                chars[i] = ' ';
            }
            else if (chars[i] > 65280 && chars[i] < 65375) {
                chars[i] = (char)(chars[i] - 65248);
            }
        }
        return new string(chars);
    }
}
