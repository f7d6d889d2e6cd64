/*
 * Turns an integer into a list label. It writes the number in positional form, where the digits
 * are the strings in listStyleType.Values and the base is their count.
 */
using System.Text;
using LanvoDex.Actions;

internal class NumberLabelConverter : LineList
{
    #region · Create By Listing Style ·

    public NumberLabelConverter(ConverterContext listStyleType)
        : base(listStyleType)
    {
    }

    public override string Create(int value)
    {
        var mode = false;
        // Zero would skip the loop and give an empty string, so it returns the first symbol
        // instead.
        if (value == 0)
        {
            return listStyleType.Values[0];
        }

        if (value >= 0)
        {
            mode = false;
        }
        else
        {
            mode = true;
            value *= -1;
        }

        var valueArray = new StringBuilder();
        var count = listStyleType.Values.Count;
        // Digits come out least significant first and are inserted at the front. For example, with
        // ten values, 123 gives Values[1]+Values[2]+Values[3].
        while (value != 0)
        {
            var t = value%count;
            valueArray.Insert(0, listStyleType.Values[t]);
            value /= count;
        }

        // mode records that the input was negative; the magnitude was converted above, and the
        // extra leading text is added only now.
        if (mode)
        {
            valueArray.Insert(0, PdfNamedAction.DecryptString("", 11));
        }

        return valueArray.ToString();
    }

    #endregion
}
