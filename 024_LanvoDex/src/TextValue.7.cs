internal partial class TextValue : spr2759
{
    public TextValue()
    {
    }

    public TextValue(string text)
    {
        this.qqf = text;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetText()
    {
        for (; ; )
        {
            // Null is replaced once and stored, so callers never receive null and later calls
            // return the same empty string.
            if (this.qqf == null)
            {
                this.qqf = string.Empty;

            }
            break;
        }
        for (; ; )
        {
            return this.qqf;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetText(string text)
    {
        for (; ; ) { this.qqf = text; return; }
    }

    protected override ArgbPixel CreateObject(spr1643 context)
    {
        // The text goes through GetText first, so spr2389.adun receives an empty string rather
        // than null.
        for (; ; ) { return spr2389.adun(this.GetText()); }
    }

    public override spr335 Clone()
    {
        for (; ; )
        {
            TextValue copy = new TextValue();
            // Because the copy reads the text through GetText, a null text is copied as an empty
            // string.
            copy.SetText(this.GetText());
            this.__n5feceb66ffc86f38d952786c(copy);
            return copy;
        }
    }
}
