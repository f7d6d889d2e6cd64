/*
 * Event arguments carrying one string, fixed at construction; null is stored as given.
 */
using System;

internal class StringEventArgs : EventArgs
{
    private string text;
    public StringEventArgs(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get { return text; }
    }
}
