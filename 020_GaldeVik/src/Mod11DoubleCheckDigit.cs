/*
 * Computes a modulus-11 check string from digits and hyphens. It always produces one weighted
 * check character. For text of ten or more characters it adds a second one, computed over the text
 * with the first appended, so the second depends on the first.
 */
using GaldeVik.WebUI;

/// <summary>
/// 计算一位或两位校验字符
/// </summary>
internal class Mod11DoubleCheckDigit : CheckDigitBase
{
    private readonly string text;

    /// <summary>
    /// 用指定的字符初始化新实例
    ///       
    /// </summary>
    /// <param name="text">要计算校验字符的文本</param>
    public Mod11DoubleCheckDigit(string text)
    {
        this.text = text;
    }

    /// <summary>
    /// 计算校验字符；文本长度不少于10时计算两位.
    /// </summary>
    /// <returns>
    /// 校验字符；文本为空时返回 null.
    /// </returns>
    internal override string Compute()
    {
        if (text != null)
        {
            if (text.Trim() == "")
            {
                return null;
            }

            string first = ComputeCheckDigit(text, true);
            if (text.Length >= 10)
            {
                string second = ComputeCheckDigit(text + first, false);
                return first + second;
            }

            return first;
        }

        return null;
    }

    private string ComputeCheckDigit(string value, bool isFirst)
    {
        checked
        {
            int maxWeight = isFirst ? 10 : 9;
            int[] weights = new int[value.Length];
            for (int i = weights.Length - 1; i >= 0; i--)
            {
                // Weights count from the right, with the rightmost weight 1, and wrap past
                // maxWeight: with maxWeight 10, a position 12th from the right gets weight 2.
                int weight = weights.Length - i;
                while (weight > maxWeight)
                {
                    weight -= maxWeight;
                }

                weights[i] = weight;
            }

            int sum = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                char c = value[i];
                // A hyphen counts as 10; any other non-digit makes int.Parse throw
                // FormatException.
                int digit = (c == '-') ? 10 : int.Parse(c.ToString());
                sum += digit * weights[i];
            }

            int modulus = 11;
            int result = sum % modulus;
            if (result == 10)
            {
                // Remainder 10 has no single digit, so the result comes from
                // BarCodeHtmlHelper.DecodeString; by contrast "124" sums 1*3+2*2+4*1=11, remainder
                // 0, returning "0".
                return BarCodeHtmlHelper.DecodeString("", 17);
            }

            return result.ToString();
        }
    }
}
