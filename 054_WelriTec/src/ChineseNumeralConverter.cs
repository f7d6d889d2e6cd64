/// <summary>
/// Turns numeric strings into Chinese numeral text or into single enumeration symbols, and moves
/// characters between ASCII and full-width forms. ToChineseNumber parses and range-checks the
/// input, strips one leading or trailing sign character, then passes the integer part to
/// FormatIntegerPart and the fractional digits to FormatDigits. Encoding is the only field that is
/// ever reassigned, and FormatIntegerPart reads it to choose a digit and unit table or to emit one
/// enumeration symbol, so it has to be set before converting. The other public To methods use their
/// own fixed tables and ignore Encoding.
/// </summary>
internal class ChineseNumeralConverter {
    private Encoding2 encoding;

    /// <summary>
    /// Read only by FormatIntegerPart; ToChineseNumber reaches it through that call, and the other
    /// public methods never consult it.
    /// </summary>
    internal Encoding2 Encoding {
        get {
            return encoding;
        }
        set {
            encoding = value;
        }
    }

    /// <summary>
    /// Indexed directly by digit value, so entry 0 is zero and entry 9 is nine; FormatDigits always
    /// uses this table for fractional digits, whatever Encoding is.
    /// </summary>
    private readonly char[] simplifiedDigits = new char[] {
        '零',
        '一',
        '二',
        '三',
        '四',
        '五',
        '六',
        '七',
        '八',
        '九'
    };

    /// <summary>
    /// Unit order is ten, hundred, thousand, ten thousand, hundred million; FormatIntegerPart uses
    /// indexes 0 to 2 inside a four-digit group and 3 and 4 at group boundaries.
    /// </summary>
    private readonly char[] simplifiedUnits = new char[] {
        '十',
        '百',
        '千',
        '万',
        '亿'
    };

    private readonly char[] traditionalDigits = new char[] {
        '零',
        '一',
        '二',
        '三',
        '四',
        '五',
        '六',
        '七',
        '八',
        '九'
    };

    /// <summary>
    /// Same layout as simplifiedUnits with the traditional forms for ten thousand and hundred
    /// million; paired with traditionalDigits for TraditionalChinese.
    /// </summary>
    private readonly char[] traditionalUnits = new char[] {
        '十',
        '百',
        '千',
        '萬',
        '億'
    };

    private readonly char[] traditionalFinancialDigits = new char[] {
        '零',
        '壹',
        '貳',
        '參',
        '肆',
        '伍',
        '陸',
        '柒',
        '捌',
        '玖'
    };

    private readonly char[] traditionalFinancialUnits = new char[] {
        '拾',
        '佰',
        '仟',
        '萬',
        '億'
    };

    private readonly char[] simplifiedFinancialDigits = new char[] {
        '零',
        '壹',
        '贰',
        '叁',
        '肆',
        '伍',
        '陆',
        '柒',
        '捌',
        '玖'
    };

    private readonly char[] simplifiedFinancialUnits = new char[] {
        '拾',
        '佰',
        '千',
        '万',
        '亿'
    };

    /// <summary>
    /// Looked up at value minus one, so 1 gives the first branch and 12 the last; both
    /// FormatIntegerPart and ToEarthlyBranch read it.
    /// </summary>
    private readonly char[] earthlyBranches = new char[] {
        '子',
        '丑',
        '寅',
        '卯',
        '辰',
        '巳',
        '午',
        '未',
        '申',
        '酉',
        '戌',
        '亥'
    };

    private readonly char[] heavenlyStems = new char[] {
        '甲',
        '乙',
        '丙',
        '丁',
        '戊',
        '己',
        '庚',
        '辛',
        '壬',
        '癸'
    };

    /// <summary>
    /// Twenty entries for 1 to 20, read only by ToCircledNumber at value minus one.
    /// </summary>
    private readonly char[] circledNumbers = new char[] {
        '①',
        '②',
        '③',
        '④',
        '⑤',
        '⑥',
        '⑦',
        '⑧',
        '⑨',
        '⑩',
        '⑪',
        '⑫',
        '⑬',
        '⑭',
        '⑮',
        '⑯',
        '⑰',
        '⑱',
        '⑲',
        '⑳'
    };

    private readonly char[] parenthesizedIdeographs = new char[] {
        '㈠',
        '㈡',
        '㈢',
        '㈣',
        '㈤',
        '㈥',
        '㈦',
        '㈧',
        '㈨',
        '㈩'
    };

    private readonly char[] parenthesizedNumbers = new char[] {
        '⑴',
        '⑵',
        '⑶',
        '⑷',
        '⑸',
        '⑹',
        '⑺',
        '⑻',
        '⑼',
        '⑽',
        '⑾',
        '⑿',
        '⒀',
        '⒁',
        '⒂',
        '⒃',
        '⒄',
        '⒅',
        '⒆',
        '⒇'
    };

    private readonly char[] periodNumbers = new char[] {
        '⒈',
        '⒉',
        '⒊',
        '⒋',
        '⒌',
        '⒍',
        '⒎',
        '⒏',
        '⒐',
        '⒑',
        '⒒',
        '⒓',
        '⒔',
        '⒕',
        '⒖',
        '⒗',
        '⒘',
        '⒙',
        '⒚',
        '⒛'
    };

    /// <summary>
    /// ToQuarterNotation takes entry remainder minus one for remainders 1 to 3 and the last entry
    /// when the remainder is 0.
    /// </summary>
    private readonly char[] quarterSymbols = new char[] {
        '*',
        '†',
        '‡',
        '§'
    };

    /// <summary>
    /// Like simplifiedDigits but with 〇 for zero; paired with simplifiedUnits in
    /// ChineseWithCircleZero mode.
    /// </summary>
    private readonly char[] circleZeroDigits = new char[] {
        '〇',
        '一',
        '二',
        '三',
        '四',
        '五',
        '六',
        '七',
        '八',
        '九'
    };

    /// <summary>
    /// Nine entries beginning with the form for one; unlike the other digit tables it has no entry
    /// for zero.
    /// </summary>
    private readonly char[] japaneseFinancialDigits = new char[] {
        '壱',
        '弐',
        '参',
        '四',
        '伍',
        '六',
        '七',
        '八',
        '九'
    };

    private readonly char[] japaneseFinancialUnits = new char[] {
        '拾',
        '百',
        '阡',
        '萬'
    };

    /// <summary>
    /// Returns the Chinese reading of a decimal string, for example "12.05" becomes the
    /// FormatIntegerPart text for 12, then 点, then 零五 read digit by digit.
    /// </summary>
    public string ToChineseNumber(string A_0) {
        int key = 14;
        System.Text.StringBuilder result;
        int dotIndex;
        decimal value;
        // Parsing validates the whole string, an empty one included, before any Substring call
        // below, and a FormatException is replaced by an exception whose message comes from
        // BookmarkStart.b.
        try
        {
            value = decimal.Parse(A_0);
        } catch (System.FormatException) {
            throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        } catch (System.Exception ex) {
            throw ex;
        }
        // Magnitudes of 10^16 or more are rejected, which keeps the integer part to at most
        // sixteen digits, so it fits in a long and its highest position is 15.
        if (value <= new decimal(-10000000000000000L)) throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        if (value >= new decimal(10000000000000000L)) throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        result = new System.Text.StringBuilder();
        // The first character, then the last, is compared with strings from BookmarkStart.b; on a
        // match that character is removed, and in two of the four branches 负 is prepended. Only
        // one branch runs, so at most one character is stripped.
        if (WelriTec.BookmarkStart.b("", key) == A_0.Substring(0, 1)) {
            A_0 = A_0.Substring(1);
        } else if (WelriTec.BookmarkStart.b("", key) == A_0.Substring(0, 1)) {
            result.Append('负');
            A_0 = A_0.Substring(1);
        } else if (WelriTec.BookmarkStart.b("", key) == A_0.Substring(A_0.Length - 1, 1)) {
            A_0 = A_0.Substring(0, A_0.Length - 1);
        } else if (WelriTec.BookmarkStart.b("", key) == A_0.Substring(A_0.Length - 1, 1)) {
            result.Append('负');
            A_0 = A_0.Substring(0, A_0.Length - 1);
        }
        if (-1 == (dotIndex = A_0.IndexOf('.'))) {
            result.Append(FormatIntegerPart(A_0));
            return result.ToString();
        }
        // A leading dot, as in ".5", gives 零 as the integer part, so the result reads 零点五.
        if (0 == dotIndex) {
            result.Append('零');
        } else {
            result.Append(FormatIntegerPart(A_0.Substring(0, dotIndex)));
        }
        // A trailing dot, as in "7.", yields only the integer part with no 点.
        if (A_0.Length - 1 == dotIndex) {
            return result.ToString();
        }
        result.Append('点');
        // Fraction digits are read one by one, so "0.50" keeps its trailing zero as 零.
        result.Append(FormatDigits(A_0.Substring(dotIndex + 1)));
        return result.ToString();
    }

    /// <summary>
    /// Builds the integer reading from the digits of long.Parse(A_0): each digit but the last gets
    /// a numeral and a positional unit, the last digit is added alone, and two cleanup passes then
    /// rewrite the text. Enumeration encodings return a single symbol instead.
    /// </summary>
    protected string FormatIntegerPart(string A_0) {
        int key = 8;
        long value;
        char[] digits;
        System.Text.StringBuilder result;
        char[] numerals;
        char[] units;
        int position;
        int index;
        int scan;
        bool doubled;
        int zeroIndex;
        value = long.Parse(A_0);
        // Printing the parsed value back drops leading zeros, so "007" is processed as "7";
        // position is then the power of ten of digits[0].
        digits = value.ToString().ToCharArray();
        result = new System.Text.StringBuilder();
        position = digits.Length - 1;
        // The four enumeration modes emit one symbol for values inside their range and the plain
        // decimal value otherwise, so EarthlyBranch with 13 returns "13"; an encoding not listed
        // returns an empty string.
        switch (Encoding)
        {
            case Encoding2.SimplifiedChinese:
            case Encoding2.SimplifiedChineseFinancial:
            case Encoding2.TraditionalChineseFinancial:
            case Encoding2.TraditionalChinese:
            case Encoding2.ChineseWithCircleZero:
                break;
            case Encoding2.EarthlyBranch:
                if (value < 1L || value > 12L) {
                    result.Append(value);
                } else {
                    result.Append(earthlyBranches[value - 1L]);
                }
                return result.ToString();
            case Encoding2.HeavenlyStem:
                if (value < 1L || value > 10L) {
                    result.Append(value);
                } else {
                    result.Append(heavenlyStems[value - 1L]);
                }
                return result.ToString();
            case Encoding2.NumberWithPeriod:
                if (value < 1L || value > 20L) {
                    result.Append(value);
                } else {
                    result.Append(periodNumbers[value - 1L]);
                }
                return result.ToString();
            case Encoding2.ParenthesizedNumber:
                if (value < 1L || value > 20L) {
                    result.Append(value);
                } else {
                    result.Append(parenthesizedNumbers[value - 1L]);
                }
                return result.ToString();
            default:
                return result.ToString();
        }
        // TraditionalChinese reaches the final else, because every other encoding that gets past
        // the switch is matched first.
        if (Encoding == Encoding2.SimplifiedChinese) {
            numerals = simplifiedDigits;
            units = simplifiedUnits;
        } else if (Encoding == Encoding2.SimplifiedChineseFinancial) {
            numerals = simplifiedFinancialDigits;
            units = simplifiedFinancialUnits;
        } else if (Encoding == Encoding2.TraditionalChineseFinancial) {
            numerals = traditionalFinancialDigits;
            units = traditionalFinancialUnits;
        } else if (Encoding == Encoding2.ChineseWithCircleZero) {
            numerals = circleZeroDigits;
            units = simplifiedUnits;
        } else {
            numerals = traditionalDigits;
            units = traditionalUnits;
        }
        // For "1205" in SimplifiedChinese the loop covers positions 3, 2 and 1 and emits 一千, 二百
        // and 零十; the last digit 5 is appended after the loop.
        for (index = 0; index < digits.Length - 1; index++)
        {
            // In ChineseWithCircleZero mode a 1 or 0 outside the units place gets no numeral and a
            // 0 also gets no unit, so "105" leaves 百五 before cleanup.
            if (Encoding != Encoding2.ChineseWithCircleZero || (digits[index] != '1' && digits[index] != '0'))
            {
                result.Append(numerals[digits[index] - 48]);
            }
            // Positions not divisible by four take ten, hundred or thousand from position % 4 - 1;
            // positions 4 and 12 take the ten-thousand unit and position 8 the hundred-million
            // unit. Position 0 never occurs here because the last digit is handled after the loop.
            if (position % 4 != 0)
            {
                if (Encoding != Encoding2.ChineseWithCircleZero || digits[index] != '0')
                {
                    result.Append(units[position % 4 - 1]);
                }
            }
            else if (position == 4 || position == 12)
            {
                if (Encoding != Encoding2.ChineseWithCircleZero || digits[index] != '0')
                {
                    result.Append(units[3]);
                }
            }
            else if (position == 8)
            {
                if (Encoding != Encoding2.ChineseWithCircleZero || digits[index] != '0')
                {
                    result.Append(units[4]);
                }
            }
            position--;
        }
        // A trailing zero is dropped unless it is the only digit, so "20" ends as 二十 and "0" as
        // the zero numeral.
        if (digits[digits.Length - 1] != '0' || digits.Length == 1)
        {
            result.Append(numerals[digits[digits.Length - 1] - 48]);
        }
        // This pass walks the text in two-character steps, one numeral-unit pair per step. At each
        // step it skips ahead two characters at a time while the character matches the string from
        // BookmarkStart.b, removes the skipped span and puts a single 零 there if text remains;
        // when a match is directly followed by another match, no 零 is inserted, one more character
        // is removed and the walk advances by one.
        index = 0;
        while (index < result.Length)
        {
            scan = index;
            doubled = false;
            while (scan < result.Length - 1 && WelriTec.BookmarkStart.b("", key) == result.ToString().Substring(scan, 1))
            {
                string next = result.ToString().Substring(scan + 1, 1);
                if (WelriTec.BookmarkStart.b("", key) == next)
                {
                    doubled = true;
                    break;
                }
                scan += 2;
            }
            if (scan != index)
            {
                result = result.Remove(index, scan - index);
                if (index <= result.Length - 1 && !doubled)
                {
                    result = result.Insert(index, '零');
                    index++;
                }
            }
            if (doubled)
            {
                result = result.Remove(index, 1);
                index++;
            }
            else
            {
                index += 2;
            }
        }
        // Only the first occurrence of the string from BookmarkStart.b is examined, and either
        // replacement is confined to the two characters starting there.
        zeroIndex = result.ToString().IndexOf(WelriTec.BookmarkStart.b("", key));
        if (-1 != zeroIndex)
        {
            if (result.Length - 2 == zeroIndex || zeroIndex + 2 >= result.Length || WelriTec.BookmarkStart.b("", key) == result.ToString().Substring(zeroIndex + 2, 1))
            {
                result = result.Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), zeroIndex, 2);
            }
            else
            {
                result = result.Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), zeroIndex, 2);
            }
        }
        // When the text begins with the two-character string from BookmarkStart.b, its first
        // character is dropped.
        if (result.Length > 1 && WelriTec.BookmarkStart.b("", key) == result.ToString().Substring(0, 2))
        {
            result = result.Remove(0, 1);
        }
        return result.ToString();
    }

    /// <summary>
    /// Each character must be an ASCII digit because it indexes simplifiedDigits at its code minus
    /// 48, the code of '0'; "305" gives 三零五.
    /// </summary>
    protected string FormatDigits(string A_0) {
        char[] digits;
        System.Text.StringBuilder result;
        int index;
        digits = A_0.ToCharArray();
        result = new System.Text.StringBuilder();
        for (index = 0; index < digits.Length; index++)
        {
            result.Append(simplifiedDigits[digits[index] - 48]);
        }
        return result.ToString();
    }

    /// <summary>
    /// Writes a positive number as one repeated symbol: the remainder mod 4 picks the symbol and
    /// the quotient sets the count. For 6, remainder 2 and quotient 1 give "††"; for 8, remainder 0
    /// gives § with repeat 2 - 1 = 1, so "§§".
    /// </summary>
    public string ToQuarterNotation(string A_0) {
        int key = 3;
        string symbol;
        int repeat, count;
        decimal value;
        System.Text.StringBuilder result;
        int remainder, quotient;
        try
        {
            value = decimal.Parse(A_0);
        } catch (System.FormatException) {
            throw new System.Exception(WelriTec.BookmarkStart.b("", key));
        }
        result = new System.Text.StringBuilder();
        // The decimal is truncated to int before dividing, so 6.9 is treated as 6.
        remainder = (int)value % 4;
        quotient = (int)value / 4;
        if (remainder == 0)
        {
            repeat = quotient - 1;
        }
        else
        {
            repeat = quotient;
        }
        if (remainder == 0)
        {
            symbol = quarterSymbols[3].ToString();
        }
        else
        {
            symbol = quarterSymbols[remainder - 1].ToString();
        }
        // Zero gives quotient 0 and remainder 0, so repeat is -1 and the input string comes back
        // unchanged.
        if (repeat < 0)
        {
            return A_0;
        }
        for (count = 0; count < repeat + 1; count++)
        {
            result.Append(symbol);
        }
        return result.ToString();
    }

	/// <summary>
	/// Values above 0 up to 10 map to the stem at the truncated value minus one, so 2.7 gives the
	/// second stem and 0.5 the first; anything else returns A_0 unchanged.
	/// </summary>
	public string ToHeavenlyStem(string A_0) {
	    int key = 4;
	    decimal value;
		try {
			value = decimal.Parse(A_0);
		} catch (System.FormatException) {
			throw new System.Exception(WelriTec.BookmarkStart.b("", key));
		}
		if (value > new decimal(0) && value <= new decimal(10)) return heavenlyStems[(int)(value - 1m)].ToString();
		return A_0;
	}

	/// <summary>
	/// Same rule as ToHeavenlyStem with an upper bound of 12.
	/// </summary>
	public string ToEarthlyBranch(string A_0) {
	    int key = 17;
		decimal value;
		try {
			value = decimal.Parse(A_0);
		} catch (System.FormatException) {
			throw new System.Exception(WelriTec.BookmarkStart.b("", key));
		}
		if (value > new decimal(0) && value <= new decimal(12)) return earthlyBranches[(int)(value - 1m)].ToString();
		return A_0;
	}

	/// <summary>
	/// Same rule as ToHeavenlyStem with an upper bound of 20.
	/// </summary>
	public string ToCircledNumber(string A_0) {
	    int key = 10;
		decimal value;
		try {
			value = decimal.Parse(A_0);
		} catch (System.FormatException) {
			throw new System.Exception(WelriTec.BookmarkStart.b("", key));
		}
		if (value > new decimal(0) && value <= new decimal(20)) return circledNumbers[(int)(value - 1m)].ToString();
		return A_0;
	}

	/// <summary>
	/// Same rule as ToHeavenlyStem, using the ten parenthesized ideographs.
	/// </summary>
	public string ToParenthesizedIdeograph(string A_0) {
	    int key = 11;
		decimal value;
		try {
			value = decimal.Parse(A_0);
		} catch (System.FormatException) {
			throw new System.Exception(WelriTec.BookmarkStart.b("", key));
		}
		if (value > new decimal(0) && value <= new decimal(10)) return parenthesizedIdeographs[(int)(value - 1m)].ToString();
		return A_0;
	}

	/// <summary>
	/// A space becomes the ideographic space U+3000 and every other character below 127 is shifted
	/// up by 65248 into the Unicode full-width forms block, so 'A' (65) becomes 'Ａ' (65313);
	/// characters from 127 upward are kept.
	/// </summary>
	public string ToFullWidth(string A_0) {
		char[] chars;
		int index;
		chars = A_0.ToCharArray();
		for (index = 0; index < chars.Length; index++)
		{
			if (chars[index] == ' ')
			{
				chars[index] = '\u3000';
			}
			else if (chars[index] < 127)
			{
				chars[index] = (char)(chars[index] + 65248);
			}
		}
		return new string(chars);
	}

	/// <summary>
	/// Undoes ToFullWidth for U+3000 and for codes 65281 to 65374 (U+FF01 to U+FF5E), shifting them
	/// down by 65248 so 'Ａ' becomes 'A'; every other character is kept.
	/// </summary>
	public string ToHalfWidth(string A_0) {
		char[] chars;
		int index;
		chars = A_0.ToCharArray();
		for (index = 0; index < chars.Length; index++)
		{
			if (chars[index] == '\u3000')
			{
				chars[index] = ' ';
			}
			else if (chars[index] > 65280 && chars[index] < 65375)
			{
				chars[index] = (char)(chars[index] - 65248);
			}
		}
		return new string(chars);
	}
}
