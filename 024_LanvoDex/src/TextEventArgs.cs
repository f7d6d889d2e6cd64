using System;

// ReSharper disable once CheckNamespace
internal class TextEventArgs : EventArgs
{
    // Fields
    private string text;

    // Methods
    public TextEventArgs(string text)
    {
        this.text = text;
    }

    public string Text
    {
        get { return this.text; }
    }
}
