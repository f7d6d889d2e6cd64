/*
 * Copies the status, tag type and message of one IMAP response line and, for a successful line,
 * pulls the assigned UID out of its APPENDUID response code.
 */
using RenvoNex.Implementation.Imap;
using System.Text.RegularExpressions;

internal struct ImapAppendResult
{
    private ImapStatusCode status;

    private CommandTagType commandTag;

    private string uid;

    private string text;

    internal ImapAppendResult( ImapResponseLine line )
    {
        this.status = line.Status();
        this.commandTag = line.TagType();
        this.text = line.Message();
        this.uid = string.Empty;
        if (line.Status() == ImapStatusCode.Ok)
        {
            if (line.Message() != null)
            {
                // Takes the second number inside the brackets: for "[APPENDUID 38505 3955] done"
                // Uid becomes "3955"; it stays empty if the line is not Ok, has no message or
                // lacks the code.
                Match match = Regex.Match( line.Message(), "\\[APPENDUID \\d* (?<uid>\\d*)\\]" );
                if (match.Success)
                {
                    this.uid = match.Groups["uid"].Value;
                }
            }
        }
    }

    internal CommandTagType CommandTag()
    {
        return this.commandTag;
    }

    internal ImapStatusCode Status()
    {
        return this.status;
    }

    internal string Uid()
    {
        return this.uid;
    }

    internal string Text()
    {
        return this.text;
    }
}
