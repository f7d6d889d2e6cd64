/*
 * Writes an integer in base N, where N is the number of entries in the context's alphabet and each
 * entry acts as one digit; negative numbers get a prefix string from PdfNamedAction.b.
 */
using System.Text;
using LanvoDex.Actions;

/// <summary>
/// Writes numbers with the digits of an alphabet.
/// </summary>
internal class AlphabetEncoder : EncoderBase
{
    public AlphabetEncoder(EncodingContext2 context)
      : base(context)
    {
    }

    public override string Encode(int number)
    {
        if (number == 0)
            return this.Context.Alphabet[0];

        bool negative = false;
        if (number < 0)
        {
            negative = true;
            number *= -1;
        }

        StringBuilder builder = new StringBuilder();
        int count = this.Context.Alphabet.Count;
        while (number != 0)
        {
            // Digits come out least significant first, so each is inserted at the front; with ten
            // one-character entries, 123 yields 3, 2, 1 and builds "123".
            int digit = number % count;
            builder.Insert(0, this.Context.Alphabet[digit]);
            number /= count;
        }

        if (negative)
            builder.Insert(0, PdfNamedAction.b("⸂", 19));

        return builder.ToString();
    }
}
