/*
 * Returns a check character for non-blank text, else null: the positions of its characters in a
 * lookup string from BarCodeHtmlHelper.DecodeString are summed, and the sum modulo 43 indexes that
 * same string.
 */
using GaldeVik.WebUI;

internal class Code39Encoder : CheckDigitBase
{
    private readonly string text;

    public Code39Encoder(string text)
    {
        this.text = text;
    }

    internal override string Compute()
    {
        if (text != null && text.Trim() != "")
        {
            return ComputeCheckCharacter(text);
        }
        return null;
    }

    private string ComputeCheckCharacter(string value)
    {
        int sum = 0;
        for (int i = 0; i < value.Length; i++)
        {
            // A character absent from the lookup string adds -1 to the sum.
            sum += BarCodeHtmlHelper.DecodeString("", 8).IndexOf(value[i]);
        }
        return BarCodeHtmlHelper.DecodeString("", 8).Substring(sum % 43, 1);
    }
}
