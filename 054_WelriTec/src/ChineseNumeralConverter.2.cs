/*
 * Converts numeric strings into Chinese numeral text and into several symbol sequences, and
 * switches text between half-width and full-width forms. ToChineseDecimal parses and range-checks
 * the input. It then hands the integer part to ConvertIntegerPart and the fractional digits to
 * ConvertDigits. The integer conversion reads the NumeralUnit stored through SetPosition to choose
 * a digit table and a unit table, so that value has to be set before converting. The single-symbol
 * methods index fixed character tables by the parsed value and return the input unchanged when the
 * value falls outside the table. The width methods shift character codes by a fixed offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using WelriTec;

/// <summary>
/// 为数据作中文转换
/// </summary>
class ChineseNumeralConverter
{
    #region 成员变量
    /// <summary>
    /// Selected unit for ConvertIntegerPart, which branches on it through GetPosition;
    /// ToChineseDecimal output depends on it, while the symbol methods below ignore it.
    /// </summary>
    private NumeralUnit numeralUnit;

    /// <summary>
    /// 转换成中文的数字苏州格式
    /// </summary>
    private readonly char[] Sz = new char[10] { '零', '一', '二', '三', '四', '五', '六', '七', '八', '九' };

    /// <summary>
    /// 转换成中文的数位苏州格式
    /// </summary>
    private readonly char[] Wsz = new char[5] { '十', '百', '千', '万', '亿' };

    /// <summary>
    /// 转换成中文的数字首都格式
    /// </summary>
    private readonly char[] Sd = new char[10] { '零', '一', '二','三','四','五','六','七','八','九' };
    /// <summary>
    /// 转换成中文的数位首都格式
    /// </summary>
    private readonly char[] Wsd = new char[5] { '十', '百', '千', '萬', '億' };

    /// <summary>
    /// 转换成中文的大写数字台湾格式
    /// </summary>
    private readonly char[] Bts = new char[10] { '零','壹','貳','參','肆', '伍','陸','柒', '捌', '玖' };
    /// <summary>
    /// 转换成中文的大写数位台湾格式
    /// </summary>
    private readonly char[] Wbts = new char[5] { '拾', '佰', '仟', '萬', '億' };

    /// <summary>
    /// 转换成中文的大写数字珠海格式
    /// </summary>
    private readonly char[] Bzh= new char[10] {'零', '壹', '贰','叁', '肆', '伍', '陆','柒', '捌', '玖'};
    /// <summary>
    /// 转换成中文的大写数位珠海格式
    /// </summary>
    private readonly char[] Wbzh = new char[5] { '拾', '佰', '千', '万', '亿' };

    /// <summary>
    /// 转换成中文的地支数字
    /// </summary>
    private readonly char[] Dzs = new char[12] { '子', '丑', '寅', '卯', '辰', '巳', '午', '未', '申', '酉', '戌', '亥' };
    /// <summary>
    /// 转换成中文的天干数字
    /// </summary>
    private readonly char[] Gys = new char[10] { '甲', '乙', '丙', '丁', '戊', '己', '庚', '辛', '壬', '癸' };
    /// <summary>
    /// 转换成中文的圆圈数字
    /// </summary>
    private readonly char[] Zhs = new char[20] { '①', '②', '③', '④', '⑤', '⑥', '⑦', '⑧', '⑨', '⑩', '⑪', '⑫', '⑬', '⑭', '⑮', '⑯', '⑰', '⑱', '⑲', '⑳' };
    /// <summary>
    /// 转换成中文的带半括号数字
    /// </summary>
    private readonly char[] Zhb = new char[10] { '㈠', '㈡', '㈢', '㈣', '㈤', '㈥', '㈦', '㈧', '㈨', '㈩' };
    /// <summary>
    /// 转换成中文的带圆括号数字
    /// </summary>
    private readonly char[] Zyh = new char[20] { '⑴', '⑵', '⑶', '⑷', '⑸', '⑹', '⑺', '⑻', '⑼', '⑽', '⑾', '⑿', '⒀', '⒁', '⒂', '⒃', '⒄', '⒅', '⒆', '⒇' };
    /// <summary>
    /// 转换成中文的带有小数点的数字
    /// </summary>
    private readonly char[] Zhx = new char[20] { '⒈', '⒉', '⒊', '⒋', '⒌', '⒍', '⒎', '⒏', '⒐', '⒑', '⒒', '⒓', '⒔', '⒕', '⒖', '⒗', '⒘', '⒙', '⒚', '⒛' };
    /// <summary>
    /// 转换成中文的*+、数字
    /// </summary>
    private readonly char[] Zyh1 = new char[4] { '*', '†', '‡', '§' };

    #region 另外格式
    /// <summary>
    /// Digit table used only for ChineseCountingThousand, where it is paired with the Wsz units;
    /// its zero is 〇 rather than 零.
    /// </summary>
    readonly char[] Y = { '〇', '一', '二', '三', '四', '五', '六', '七', '八', '九', };
    readonly char[] W = { '壱', '弐', '参', '四', '伍', '六', '七', '八', '九', };
    readonly char[] U = { '拾', '百', '阡', '萬', };
    #endregion
    #endregion

    /// <summary>
    /// Returns the unit stored by SetPosition; ConvertIntegerPart calls it at each branch decision.
    /// </summary>
    internal NumeralUnit GetPosition()
    {
        return numeralUnit;
    }

    /// <summary>
    /// Stores the unit for later ToChineseDecimal calls; nothing is converted here.
    /// </summary>
    internal void SetPosition(NumeralUnit value)
    {
        numeralUnit = value;
    }

    #region 公共方法
    /// <summary>
    /// 数据转换为中文数字
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public string ToChineseDecimal(string num)
    {
        decimal dnum;
        StringBuilder builder;
        int dindex;

        // A format error becomes a plain Exception with a Chinese message, and any other parse
        // failure is thrown again.
        try
        {
            dnum = decimal.Parse(num);
        }
        catch (FormatException)
        {
            throw new Exception("不是一个合法的数字。");
        }
        catch (Exception ex1)
        {
            throw ex1;
        }

        // Magnitudes of 1e16 or more are rejected, so the integer part has at most 16 digits and
        // the unit positions in ConvertIntegerPart stay within 0 to 15.
        if (dnum <= -1e16m)
        {
            throw new Exception("不是一个合法的数字");
        }
        else if (dnum >= 1e16m)
        {
            throw new Exception("不是一个合法的数字");
        }

        builder = new StringBuilder();
        // A leading 午 is dropped, and a leading 点 is dropped after writing 负 first. Only when
        // neither prefix matches are a trailing 年 and 下 checked the same way. Substring(0, 1)
        // needs a non-empty string, which the successful parse above ensures.
        if ("午" == num.Substring(0, 1))
        {
            num = num.Substring(1);
        }
        else if ("点" == num.Substring(0, 1))
        {
            builder.Append('负');
            num = num.Substring(1);
        }
        else if ("年" == num.Substring(num.Length - 1, 1))
        {
            num = num.Substring(0, num.Length - 1);
        }
        else if ("下" == num.Substring(num.Length - 1, 1))
        {
            builder.Append('负');
            num = num.Substring(0, num.Length - 1);
        }

        // Splits at the first '.': for "12.05" the integer part "12" goes to ConvertIntegerPart
        // and "05" becomes 点 followed by 零五. A leading dot such as ".5" writes 零 for the integer
        // part, and a trailing dot such as "3." writes no 点.
        if ((dindex = num.IndexOf('.')) != -1)
        {
            if (dindex != 0)
            {
                builder.Append(this.ConvertIntegerPart(num.Substring(0, dindex)));
            }
            else
            {
                builder.Append('零');
            }
            if (dindex != num.Length - 1)
            {
                builder.Append('点');
                builder.Append(this.ConvertDigits(num.Substring(dindex + 1)));
            }
        }
        else
        {
            builder.Append(this.ConvertIntegerPart(num));
        }
        return builder.ToString();
    }

    protected string ConvertIntegerPart(string numStr)
    {
        // key is only passed to BookmarkStart.b when comparing characters in the cleanup passes
        // below.
        int key = 7;
        // Passing the text through long drops leading zeros, so "007" is converted as "7".
        long num = long.Parse(numStr);
        char[] chars = num.ToString().ToCharArray();
        StringBuilder builder = new StringBuilder();
        // num3 is the power of ten of the digit at index, counting down from the highest position.
        int num3 = chars.Length - 1;
        char[] lsNums;
        char[] lsUnit;

        // Units that spell out place values fall through to the table selection below. The symbol
        // units return at once, with a table character for values in range or the plain number
        // otherwise, and any other unit returns an empty string.
        switch (this.GetPosition())
        {
            case NumeralUnit.ChineseCounting:
            case NumeralUnit.ChineseLegalSimplified:
            case NumeralUnit.IdeographLegalTraditional:
            case NumeralUnit.TaiwaneseCounting:
            case NumeralUnit.ChineseCountingThousand:
                break;

            case NumeralUnit.IdeographZodiac:
                if (num < 1 || num > 12)
                {
                    builder.Append(num);
                }
                else
                {
                    // num - 1 maps 1 to the first table entry; for example, 5 gives 辰.
                    builder.Append(this.Dzs[num - 1]);
                }
                return builder.ToString();

            case NumeralUnit.IdeographTraditional:
                if (num < 1 || num > 10)
                {
                    builder.Append(num);
                }
                else
                {
                    builder.Append(this.Gys[num - 1]);
                }
                return builder.ToString();

            case NumeralUnit.DecimalFullStop:
                if (num < 1 || num > 20)
                {
                    builder.Append(num);
                }
                else
                {
                    builder.Append(this.Zhx[num - 1]);
                }
                return builder.ToString();

            case NumeralUnit.DecimalEnclosedParen:
                if (num < 1 || num > 20)
                {
                    builder.Append(num);
                }
                else
                {
                    builder.Append(this.Zyh[num - 1]);
                }
                return builder.ToString();

            default:
                return builder.ToString();
        }

        // TaiwaneseCounting reaches the final else and so uses Sd with Wsd.
        if (this.GetPosition() == NumeralUnit.ChineseCounting)
        {
            lsNums = this.Sz;
            lsUnit = this.Wsz;
        }
        else if (this.GetPosition() == NumeralUnit.ChineseLegalSimplified)
        {
            lsNums = this.Bzh;
            lsUnit = this.Wbzh;
        }
        else if (this.GetPosition() == NumeralUnit.IdeographLegalTraditional)
        {
            lsNums = this.Bts;
            lsUnit = this.Wbts;
        }
        else if (this.GetPosition() == NumeralUnit.ChineseCountingThousand)
        {
            lsNums = this.Y;
            lsUnit = this.Wsz;
        }
        else
        {
            lsNums = this.Sd;
            lsUnit = this.Wsd;
        }

        // In thousand mode the digits 0 and 1 are not written and a 0 also drops its unit, so 1205
        // becomes 千二百五.
        bool thousand = this.GetPosition() == NumeralUnit.ChineseCountingThousand;
        int index = 0;
        // The loop covers every digit but the last. Within each group of four, num3 % 4 picks 十, 百
        // or 千 for positions 1 to 3, positions 4 and 12 take lsUnit[3], and position 8 takes
        // lsUnit[4]. For 305 in ChineseCounting this yields 三百零十 before the last digit is handled.
        while (index < chars.Length - 1)
        {
            if (!thousand || (chars[index] != '1' && chars[index] != '0'))
            {
                builder.Append(lsNums[chars[index] - 48]);
            }

            bool skipUnit = thousand && chars[index] == '0';
            if (num3 % 4 != 0)
            {
                if (!skipUnit)
                {
                    builder.Append(lsUnit[num3 % 4 - 1]);
                }
            }
            else if (num3 == 4 || num3 == 12)
            {
                if (!skipUnit)
                {
                    builder.Append(lsUnit[3]);
                }
            }
            else if (num3 == 8)
            {
                if (!skipUnit)
                {
                    builder.Append(lsUnit[4]);
                }
            }
            num3--;
            index++;
        }

        // The units digit is written only when it is nonzero or is the sole digit, so 30 ends in 十
        // while 0 still yields a zero character. After the loop, index equals chars.Length - 1.
        if (chars[chars.Length - 1] != '0' || chars.Length == 1)
        {
            builder.Append(lsNums[chars[index] - 48]);
        }

        // 合并连续的零
        index = 0;
        // Scans the built text in steps of two, matching digit-unit pairs. At each index, a run of
        // characters equal to the BookmarkStart.b value is skipped two at a time, ending early
        // with found set when the following character also matches. A skipped run is removed, and
        // when text remains and found is false, one 零 is inserted in its place; when found is true
        // a single character is removed and the scan moves on by one.
        while (index < builder.Length)
        {
            int start = index;
            bool found = false;
            while (start < builder.Length - 1 && BookmarkStart.b("", key) == builder.ToString().Substring(start, 1))
            {
                string next = builder.ToString().Substring(start + 1, 1);
                if (BookmarkStart.b("", key) == next || BookmarkStart.b("", key) == next)
                {
                    found = true;
                    break;
                }
                start += 2;
            }

            if (start != index)
            {
                builder.Remove(index, start - index);
                if (index <= builder.Length - 1 && !found)
                {
                    builder.Insert(index, '零');
                    index++;
                }
            }

            if (found)
            {
                builder.Remove(index, 1);
                index++;
            }
            else
            {
                index += 2;
            }
        }

        // Finds the first occurrence of the BookmarkStart.b value and replaces within the two
        // characters starting there.
        int pos = builder.ToString().IndexOf(BookmarkStart.b("", key));
        if (pos != -1)
        {
            if (pos == builder.Length - 2 || pos + 2 >= builder.Length || BookmarkStart.b("", key) == builder.ToString().Substring(pos + 2, 1))
            {
                builder.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key), pos, 2);
            }
            else
            {
                builder.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key), pos, 2);
            }
        }

        // When the first two characters match the BookmarkStart.b value, the leading character is
        // removed.
        if (builder.Length > 1 && BookmarkStart.b("", key) == builder.ToString().Substring(0, 2))
        {
            builder.Remove(0, 1);
        }
        return builder.ToString();
    }
#region 将小数部分数字转换为中文数字
    /// <summary>
    /// Maps each character to Sz by subtracting the code of '0' (48), so "05" becomes 零五. It uses
    /// Sz whatever unit is selected and keeps trailing zeros.
    /// </summary>
    protected string ConvertDigits(string num)
    {
        char[] chars = num.ToCharArray();
        StringBuilder builder = new StringBuilder();
        for (int num3 = 0; num3 < chars.Length; num3++)
        {
            builder.Append(this.Sz[chars[num3] - 48]);
        }
        return builder.ToString();
    }
#endregion
    public string ToFootnoteSymbols(string num)
    {
        decimal d;
        try
        {
            d = decimal.Parse(num);
        }
        catch (FormatException)
        {
            throw new Exception("不是一个合法的数字。");
        }
        StringBuilder builder = new StringBuilder();
        // The value cycles through *, †, ‡ and §, and the repeat count grows every four. For 6, i
        // = 2 and j = 1, so † is written twice; for 4, i = 0, j = 1 and count is 0, so one § is
        // written. The cast truncates fractions, and 0 or negative values return the input
        // unchanged.
        int i = (int)d % 4;
        int j = (int)d / 4;
        if (i < 0)
        {
            return num;
        }
        int count = i == 0 ? j - 1 : j;
        string cs = i == 0 ? this.Zyh1[3].ToString() : this.Zyh1[i - 1].ToString();
        if (count < 0)
        {
            return num;
        }
        for (int n = 0; n < count + 1; n++)
        {
            builder.Append(cs);
        }
        return builder.ToString();
    }
    #endregion

    #region 测试和转换数据
    /// <summary>
    /// 获得天干数字
    /// </summary>
    /// <returns></returns>
    public string ToHeavenlyStem(string num)
    {
        decimal dnum;
        try
        {
            dnum = decimal.Parse(num);
        }
        catch (FormatException)
        {
            throw new Exception("不是一个合法的数字。");
        }
        // Only values from 1 to 10 map to a stem. The cast truncates, so 2.5 uses index 1 and
        // gives 乙, while anything else returns the input text as given.
        if (dnum > new decimal(0))
        {
            if (dnum <= 10)
            {
                return this.Gys[(int)(dnum - 1m)].ToString();
            }
            return num;
        }
        return num;
    }

    /// <summary>
    /// 获得地支数字
    /// </summary>
    /// <returns></returns>
    public string ToEarthlyBranch(string num)
    {
        decimal i;
        try
        {
            i = decimal.Parse(num);
        }
        catch (FormatException)
        {
            throw new Exception("不是合法的数字");
        }
        // Values from 1 to 12 map to a branch, for example 12 gives 亥; others return the input
        // unchanged.
        if (i > new decimal(0))
        {
            if (i <= 12)
            {
                return this.Dzs[(int)(i - 1m)].ToString();
            }
        }
        return num;
    }

    public string ToCircledNumber(string num)
    {
        decimal dnum;
        try
        {
            dnum = decimal.Parse(num);
        }
        catch (FormatException)
        {
            throw new Exception("不是合法的数字");
        }
        // Values from 1 to 20 index Zhs after truncation, so 1 gives ①; others return the input
        // unchanged.
        if (dnum >new decimal(0))
        {
            if (dnum <= 20)
            {
                return this.Zhs[(int)(dnum - 1m)].ToString();
            }
            return num;
        }
        return num;
    }
    public string ToParenthesizedNumber(string num)
    {
        decimal dnum;
        try
        {
            dnum = decimal.Parse(num);
        }
        catch (FormatException )
        {
            throw new Exception("不是合法的数字");
        }
        // Values from 1 to 10 index Zhb after truncation, so 10 gives ㈩; others return the input
        // unchanged.
        if (dnum>new decimal(0))
        {
            if (dnum <= 10)
            {
                return this.Zhb[(int)(dnum - 1m)].ToString();
            }
            return num;
        }
        return num;
    }
    #endregion

    #region 数据半角全角转换
    /// <summary>
    /// 文本半角转全角处理
    /// </summary>
    /// <param name="str">字符串</param>
    /// <returns>字符串</returns>
    public string ToFullWidth(string str)
    {
        char[] items = str.ToCharArray();
        for (int i = 0; i < items.Length; i++)
        {
            // A space becomes the ideographic space U+3000 (12288), and every other code below 127
            // moves up by 65248, so 'A' (65) becomes 'Ａ' (65313).
            if (items[i] == ' ')
            {
                items[i] = (char)12288;
            }
            else if (items[i] < 127)
            {
                items[i] = (char)(items[i] + 65248);
            }
        }
        return new string(items);
    }

    /// <summary>
    /// 文本全角转半角处理
    /// </summary>
    /// <param name="str">字符串</param>
    /// <returns>字符串</returns>
    public string ToHalfWidth(string str)
    {
        char[] items = str.ToCharArray();
        for (int i = 0; i < items.Length; i++)
        {
            // Reverses ToFullWidth for U+3000 and for the full-width range 65281 to 65374, which
            // maps back to 33 to 126; all other characters are kept.
            if (items[i] == 12288)
            {
                items[i] = ' ';
            }
            else if (items[i] > 65280 && items[i] < 65375)
            {
                items[i] = (char)(items[i] - 65248);
            }
        }
        return new string(items);
    }
    #endregion
}
