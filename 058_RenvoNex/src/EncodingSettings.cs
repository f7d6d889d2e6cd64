/*
 * Keeps one shared text encoding, UTF-8 by default, on a single instance built by the static
 * constructor; callers read or replace it through that instance.
 */
using System.Text;

internal class EncodingSettings : IMailMessage
{
    public static EncodingSettings Instance;
    private System.Text.Encoding encoding = System.Text.Encoding.UTF8;

    private EncodingSettings()
    {
    }

    public System.Text.Encoding Encoding
    {
        get
        {
            return this.encoding;
        }
        set
        {
            this.encoding = value;
        }
    }

    /// <summary>
    /// Returns the same object the Encoding property exposes.
    /// </summary>
    public System.Text.Encoding GetEncoding()
    {
        return this.encoding;
    }

    static EncodingSettings()
    {
        EncodingSettings.Instance = new EncodingSettings();
    }
}
