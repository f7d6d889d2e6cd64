/*
 * Event arguments holding one read-only string set at construction.
 */
using System;

internal class TextEventArgs : EventArgs
{
    private string text;

    public TextEventArgs(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get { return text; }
    }
}
