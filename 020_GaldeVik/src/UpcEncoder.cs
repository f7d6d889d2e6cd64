/*
 * Turns a digit string into a module string: start guard, one seven-module pattern per digit, then
 * end guard. The static constructor prepares the guards and patterns once through sprួ.ᜀ.
 * ᜀ(string) then concatenates them, appending any add-on digits to the data before the per-digit
 * loop so they are encoded between the same guards.
 */
using System.Text;

/// <summary>
/// UPC 编码器
/// </summary>
internal class UpcEncoder : sprᡄ
{
    private static readonly string startGuard;

    private static readonly string endGuard;

    private static readonly string[] digitPatterns;

    /// <summary>
    /// 用指定的数据初始化<see cref="T:UpcEncoder" />。
    /// </summary>
    /// <param name="data">数据类的新实例。</param>
    internal UpcEncoder(sprb data)
        : base(data)
    {
    }

    static UpcEncoder()
    {
        string text = "101";
        string text2 = "010101";
        string[] array = new string[10]
        {
            "0001101",
            "0011001",
            "0010011",
            "0111101",
            "0100011",
            "0110001",
            "0101111",
            "0111011",
            "0110111",
            "0001011"
        };
        startGuard = sprួ.ᜀ(text);
        endGuard = sprួ.ᜀ(text2);
        // digitPatterns[n] holds the converted pattern for digit n, in the same order as the
        // source array.
        digitPatterns = new string[10];
        checked
        {
            int index = 0;
            while (index < array.Length)
            {
                string pattern = array[index];
                digitPatterns[index] = sprួ.ᜀ(pattern);
                index++;
            }
        }
    }

    /// <summary>
    /// 编码数据字符串；如有附加码，则附加到数据之后一起编码。
    /// </summary>
    /// <param name="data">要编码的字符.</param>
    /// <returns>
    /// 二进制编码的条码  
    /// </returns>
    internal override string ᜀ(string data)
    {
        string text = sprᤗ.ᜀ(data, sprᤗ.xb);
        ᜇ(text);
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(startGuard);
        if (ᜪ() == sprᜮ.ᜁ)
        {
            // The add-on is looked up only when ᜪ() equals sprᜮ.ᜁ; a null add-on or null add-on
            // text leaves the data unchanged.
            f addon = new jr().ᜁ(nl().ᜱ(), text);
            if (addon != null)
            {
                string addonText = addon.ᜀ();
                if (addonText != null)
                {
                    ᜆ(addonText);
                    text += addonText;
                }
            }
        }

        for (int i = 0; i < text.Length; i++)
        {
            // int.Parse throws FormatException for a non-digit character, so the data must hold
            // digits only.
            int digit = int.Parse(text[i].ToString());
            if (digit >= 0 && digit <= 9)
            {
                stringBuilder.Append(digitPatterns[digit]);
            }
        }

        stringBuilder.Append(endGuard);
        return stringBuilder.ToString();
    }
}
