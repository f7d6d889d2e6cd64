/*
 * Holds a hyperlink's address, target frame and new-window flag, together with an item list
 * supplied by the caller.
 */
using System;

internal class HyperlinkInfo2
{
    private string address;
    private string frame;
    private bool newWindow;
    /// <summary>
    /// The constructor replaces this initial list with its argument, so items is whatever the
    /// caller passed, null included, and it is the caller's own list.
    /// </summary>
    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();

    internal HyperlinkInfo2(System.String address, System.Collections.ArrayList items, System.String frame)
    {
        this.address = address;
        this.items = items;
        this.frame = frame;
    }

    internal System.String GetAddress()
    {
        return this.address;
    }

    internal void SetAddress(System.String value)
    {
        this.address = value;
    }

    internal System.String GetPlainAddress()
    {
        // Decodes entities first and then drops everything from the first '?', so "page.htm?x=1"
        // gives "page.htm" when there is nothing to decode.
        return HtmlEntityDecoder.Decode(this.address).Split(new char[] { '?' })[0];
    }

    internal System.String GetFrame()
    {
        return this.frame;
    }

    internal void SetFrame(System.String value)
    {
        this.frame = value;
    }

    internal System.Collections.ArrayList GetItems()
    {
        return this.items;
    }

    internal System.Boolean IsRelative()
    {
        // An address counts as relative unless it starts with the fixed prefix; a null address
        // throws here.
        return !this.address.StartsWith(WelriTec.BookmarkStart.b("", 1));
    }

    internal System.Boolean GetNewWindow()
    {
        return this.newWindow;
    }

    internal void SetNewWindow(System.Boolean value)
    {
        this.newWindow = value;
    }
}
