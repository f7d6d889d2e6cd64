/*
 * Writes an integer as a positional numeral: the rule's symbols are the digits and their count is
 * the radix. Zero yields the first symbol directly, because the digit loop would emit nothing for
 * it.
 */
using System.Text;
using LanvoDex.Actions;

internal class EncoderBase : CounterStyle3
{
    public EncoderBase(CounterStyle2 styleSheet)
        : base (styleSheet)
    {
    }

    public override string Format(int num)
    {
        if (num == 0)
        {
            return GetRule().Symbols[0];
        }

        var negative = false;
        if (num < 0)
        {
            negative = true;
            num *= -1;
        }

        var result = new StringBuilder();
        var radix = GetRule().Symbols.Count;

        // Digits come out least significant first and are inserted at the front. With symbols a,
        // b, c and input 5, the first step gives 5 % 3 = 2, which is c, leaving 1; the next gives
        // b, so the result is "bc".
        while (num != 0)
        {
            var digit = num % radix;
            result.Insert(0, GetRule().Symbols[digit]);
            num /= radix;
        }

        if (negative)
        {
            result.Insert(0, PdfNamedAction.b("⨆", 10));
        }

        return result.ToString();
    }
}
