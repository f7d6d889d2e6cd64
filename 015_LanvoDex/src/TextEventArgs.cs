/*
 * Event arguments holding one string, given at construction and read through Text.
 */
using System;

internal class TextEventArgs : EventArgs
{
    private string text;

    public string Text
    {
        get { return this.text; }
    }

    public TextEventArgs(string text)
    {
        this.text = text;
    }
}
