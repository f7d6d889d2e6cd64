// The names the two XML writers use for the built base64 line encoder (015 Base64LineEncoder.2.cs): 015 XmlContentWriter
// (AtEnd/NextLine) and 062 XmlStreamWriter (IsFinished/NextLine) for IsDone/ReadLine.
internal partial class Base64LineEncoder
{
    public bool AtEnd()
    {
        return IsDone;
    }

    public bool IsFinished()
    {
        return IsDone;
    }

    public string NextLine()
    {
        return ReadLine();
    }
}
