/*
 * Filters SOAP traffic through an in-memory buffer, removing certain hexadecimal character
 * references from requests and responses. ChainStream swaps the wire stream for a MemoryStream.
 * After serialization the buffered request is copied out cleaned, and before deserialization the
 * incoming text is copied in cleaned, so ChainStream must run before either stage.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;

internal class MessageTextCleaner : SoapExtension
{
    private Stream originalStream;
    private Stream workingStream;

    public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
    {
        return null;
    }

    public override object GetInitializer(Type serviceType)
    {
        return null;
    }

    public override void Initialize(object initializer)
    {}

    public override void ProcessMessage(SoapMessage message)
    {
        switch (message.Stage)
        {
            case SoapMessageStage.BeforeSerialize:
                break;

            case SoapMessageStage.AfterSerialize:
                this.WriteOutgoing();
                break;

            case SoapMessageStage.BeforeDeserialize:
                this.ReadIncoming();
                break;

            case SoapMessageStage.AfterDeserialize:
                break;

            default:
                throw new ArgumentOutOfRangeException("message", "Unexpected messageImpl stage");
        }
    }

    public override Stream ChainStream(Stream stream)
    {
        this.originalStream = stream;
        this.workingStream = new MemoryStream();
        return this.workingStream;
    }

    /// <summary>
    /// The serializer has just filled workingStream, so it is rewound before its text is copied to
    /// the wire.
    /// </summary>
    private void WriteOutgoing()
    {
        this.workingStream.Position = 0L;
        CopyCleaned(this.workingStream, this.originalStream);
    }

    private void ReadIncoming()
    {
        CopyCleaned(this.originalStream, this.workingStream);
        // The rewind lets the deserializer read the cleaned text from its start.
        this.workingStream.Position = 0L;
    }

    private static void CopyCleaned(Stream source, Stream target)
    {
        StreamReader reader = new StreamReader(source);
        string input = reader.ReadToEnd();
        string hexDigit = "[\\dA-F]";
        // Matches uppercase references without leading zeros for 1-8, B, C, E, F, 10-1F, 7F,
        // 80-84, 86-9F, D800-DFFF, FFFE and FFFF. So &#x1B; is removed, while &#x9;, &#xA;, &#xD;,
        // &#x85; and lowercase &#x1b; stay.
        string pattern = string.Format("&#x([1-8B-CE-F]|[19]{0}|7F|8[0-4]|8[6-9A-F]|D[8-9A-F]{0}{0}|FFF[EF]);", hexDigit);
        input = Regex.Replace(input, pattern, "");
        StreamWriter writer = new StreamWriter(target);
        // WriteLine adds a line break after the cleaned text.
        writer.WriteLine(input);
        writer.Flush();
    }
}
