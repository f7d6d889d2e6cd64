internal class Token
{
    internal string text;
    internal int position;
    internal int length;

    internal Token()
    {
    }

    internal Token(string aString, int aPosition)
    {
        this.text = aString;
        this.position = aPosition;
    }

    internal bool IsNotErrorValue
    {
        get
        {
            return !(this is Document2);
        }
    }

    internal bool IsErrorValue
    {
        get
        {
            return this is Document2;
        }
    }
}
