/*
 * Holds one text encoding, which stays null until the setter assigns it.
 */
using System.Text;

internal sealed class EncodingOptions
{
    private Encoding encoding;

    public Encoding Encoding()
    {
        return encoding;
    }

    public void Encoding(Encoding value)
    {
        encoding = value;
    }
}
