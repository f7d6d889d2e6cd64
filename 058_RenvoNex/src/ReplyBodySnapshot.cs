/*
 * Captures the text returned by abui() and the lang value of an ItemRef at construction and
 * exposes them read-only. A null ItemRef throws ArgumentNullException.
 */
using System;

internal sealed class ReplyBodySnapshot
{
    private string bodyText;
    private string language;

    internal ReplyBodySnapshot(ItemRef replyBody)
    {
        if (replyBody == null)
        {
            throw new ArgumentNullException("replyBody");
        }
        this.bodyText = replyBody.abui();
        this.language = replyBody.lang;
    }

    public string BodyText
    {
        get
        {
            return this.bodyText;
        }
    }

    public string Language
    {
        get
        {
            return this.language;
        }
    }
}
