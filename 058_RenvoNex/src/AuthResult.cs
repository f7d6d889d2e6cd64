using System;
using System.Collections.Specialized;

/// <summary>
/// Built from the reply lines of one command; the last line decides Status and Text, and every
/// earlier line lands in Lines.
/// </summary>
internal sealed class AuthResult
{
    private string tag;
    private LogLevel status;
    private string text;
    private StringCollection lines = new StringCollection();

    internal AuthResult()
    {
    }

    /// <summary>
    /// With an empty array, Tag is set but Status keeps its default and Text stays null.
    /// </summary>
    internal AuthResult(string tag, ServerResponse[] lines)
    {
        bool flag = lines == null;
        if (flag)
        {
            throw new ArgumentNullException("lines");
        }
        this.tag = tag;
        bool flag2 = lines.Length < 1;
        if (!flag2)
        {
            ServerResponse last = lines[lines.Length - 1];
            this.text = last.ToString();
            ResponseKind kind = last.Kind();
            if (kind == ResponseKind.Tagged)
            {
                // Skips the tag and its following space; the status word and its space follow, so
                // "A1 OK done" leaves "done" once 3 more are added.
                int start = last.Tag().Length + 1;
                switch (last.Status)
                {
                    case ResponseStatus.Bad:
                        this.status = LogLevel.Bad;
                        start += 4;
                        break;
                    case ResponseStatus.Ok:
                        this.status = LogLevel.Ok;
                        start += 3;
                        break;
                    case ResponseStatus.No:
                        this.status = LogLevel.No;
                        start += 3;
                        break;
                }
                // Any other tagged status leaves start just past the tag, so the status word stays
                // in Text.
                this.text = this.Text.Substring(start);
            }
            else if (kind == ResponseKind.Continuation)
            {
                this.status = LogLevel.Continuation;
                // Drops the leading "+ " of a continuation line.
                this.text = this.Text.Substring(2);
            }
            for (int i = 0; i < lines.Length - 1; i++)
            {
                this.Lines.Add(lines[i].ToString());
            }
        }
    }

    public string Tag
    {
        get { return this.tag; }
    }

    public LogLevel Status
    {
        get { return this.status; }
    }

    public string Text
    {
        get { return this.text; }
    }

    public StringCollection Lines
    {
        get { return this.lines; }
    }
}
