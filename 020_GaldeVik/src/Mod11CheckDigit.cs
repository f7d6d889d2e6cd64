/// <summary>
/// 计算模11校验位.
/// </summary>
internal class Mod11CheckDigit : CheckDigitBase
{
    private readonly string text;

    /// <summary>
    /// 用指定的文本初始化新实例.
    ///       </summary>
    /// <param name="text">要计算校验位的文本。</param>
    public Mod11CheckDigit(string text)
    {
        this.text = text;
    }

    /// <summary>
    /// 计算文本的校验位.
    /// </summary>
    /// <returns>
    /// 校验位；文本为空时返回 null.
    /// </returns>
    internal override string Compute()
    {
        if (text != null)
        {
            if (text.Trim() == "")
            {
                return null;
            }

            // Null or whitespace-only text returns null; otherwise the untrimmed text goes to the
            // checksum.
            return ComputeCheckDigit(text);
        }

        return null;
    }

    /// <summary>
    /// 计算模11校验位。
    /// </summary>
    /// <returns>
    /// 校验位.
    ///       </returns>
    /// <param name="value">没有校验码文本.</param>
    private string ComputeCheckDigit(string value)
    {
        string text = value;
        checked
        {
            // Only the first eight characters are weighted, so text shorter than eight throws
            // IndexOutOfRangeException and characters beyond eight are ignored.
            int[] array = new int[8]
            {
                8,
                6,
                4,
                2,
                3,
                5,
                9,
                7
            };
            int sum = 0;
            int index = 0;
            while (index < array.Length)
            {
                // Subtracting 48 turns '0'..'9' into 0..9; other characters give out-of-range
                // values without any error.
                sum += (unchecked(text[index]) - 48) * array[index];
                index++;
            }

            int quotient = sum / 11;
            int digit = sum - quotient * 11;
            // Result is 11 minus the remainder, so remainder 1 maps to 0 and remainder 0 to 5; for
            // example "12345678" sums to 204, 204 % 11 = 6, digit 5.
            digit = 11 - digit;
            if (digit == 10)
            {
                digit = 0;
            }

            if (digit == 11)
            {
                digit = 5;
            }

            return digit.ToString();
        }
    }
}
