using System;

#if !UNCOMPRESSEDFIELDS
#pragma warning disable CS0675
#pragma warning disable CS0679
#endif
internal class MessageEventArgs : EventArgs
{
    private string message;
    private bool handled;
    private string[] tags;
    private EmailValidationException target;
    public MessageEventArgs(string message)
    {
        this.message = message;
    }
    public string Message
    {
        get
        {
            return message;
        }
    }
    public bool Handled
    {
        get
        {
            return handled;
        }
        set
        {
            handled = value;
        }
    }
    internal string[] Tags
    {
        get
        {
            return tags;
        }
        set
        {
            tags = value;
        }
    }
    public EmailValidationException Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }
}
