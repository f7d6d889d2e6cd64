/// <summary>
/// 计算模103校验字符
/// </summary>
internal class Mod103CheckCharacter : CheckDigitBase
{
    private readonly string text;

    /// <summary>
    /// 用指定的字符初始化新实例
    /// </summary>
    /// <param name="text">要编码的字符.</param>
    public Mod103CheckCharacter(string text)
    {
        this.text = text;
    }

    /// <summary>
    /// 计算文本的校验字符。
    /// </summary>
    /// <returns>
    /// 校验字符；文本为空时返回 null。
    ///       </returns>
    internal override string Compute()
    {
        if (text != null)
        {
            if (text.Trim() == "")
            {
                return null;
            }

            // Whitespace-only text yields null just like null text; anything else, including
            // surrounding spaces, goes untrimmed to the checksum.
            return ComputeCheckCharacter(text);
        }

        return null;
    }

    /// <summary>
    /// 计算文本的模103校验字符.
    /// </summary>
    /// <param name="value">编码文本</param>
    /// <returns>校验字符</returns>
    private string ComputeCheckCharacter(string value)
    {
        checked
        {
            int[] weights = new int[value.Length];
            for (int i = 0; i < weights.Length; i++)
            {
                // Weights run 1, 1, 2, 3, ...: the first two positions both get weight 1, then
                // position i gets i.
                weights[i] = (i == 0) ? (i + 1) : i;
            }

            int sum = 0;
            for (int i = 0; i < weights.Length; i++)
            {
                sum += value[i] * weights[i];
            }

            // Sums each UTF-16 code times its weight: "AB" gives 65*1+66*1=131, 131 % 103 = 28,
            // returned as the single char with code 28; very long input overflows and throws.
            char c = (char)(sum % 103);
            return c.ToString();
        }
    }
}
