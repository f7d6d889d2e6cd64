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

#if MELLARIO_UNSETTLED_DOCUMENT2 // read by nothing; the error token Document2 they test for is declared nowhere (no class derives from Token)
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
#endif
}
