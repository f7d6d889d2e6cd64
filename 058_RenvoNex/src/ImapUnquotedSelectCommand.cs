/// <summary>
/// Sends the same SELECT line as its base class, but writes the folder name bare, without quotes or
/// escaping.
/// </summary>
internal class ImapUnquotedSelectCommand : ImapSelectCommand
{
    protected override string WriteCommandLine(ImapSession2 client, string folderName)
    {
        string tag = client.GetCommandQueue().pfb();

        client.SendBuffer.sag(tag);
        client.SendBuffer.sag((byte)' ');
        client.SendBuffer.sag(ImapKeywords.SelectKeyword);
        client.SendBuffer.sag((byte)' ');
        client.SendBuffer.sag(RemoveLineBreaks(folderName));
        client.SendBuffer.sag(ImapKeywords.CrlfBytes);

        return tag;
    }

    private static string RemoveLineBreaks(string value)
    {
        if (value == null)
        {
            return value;
        }

        // Only line breaks are removed, keeping the name on one line; null returns unchanged.
        return value.Replace("\r", string.Empty).Replace("\n", string.Empty);
    }
}
