/*
 * Writes each message as a separator line stamped with the message date, then the message's own
 * output, then a CR LF pair. Both constructors leave stream and path handling to the base class.
 */
using Spire.License;

internal sealed class MboxMessageWriter : MessageWriterBase
{
    public MboxMessageWriter(System.IO.Stream stream, bool option) : base(stream, option)
    {
    }
    public MboxMessageWriter(string path, bool option) : base(path, option)
    {
    }
    public override void __n5feceb66ffc86f38d952786c(MailMessage2 message)
    {
        WriteFromLine(bdl(), message);
        message.__ne7f6c011776e8db7cd330b54(bdl());
        bdl().WriteByte((byte)'\r');
        bdl().WriteByte((byte)'\n');
    }
    private static void WriteFromLine(System.IO.Stream stream, MailMessage2 message)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Invariant culture keeps day and month abbreviations ASCII, so the ASCII encoding below
        // drops nothing; this line ends with a bare LF.
        builder.AppendFormat("From - {0}\n", message.Date().ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture));
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(builder.ToString());
        stream.Write(bytes, 0, bytes.Length);
    }
    static MboxMessageWriter()
    {
        bdm = new byte[] { 70, 114, 111, 109, 32 };
    }
}
