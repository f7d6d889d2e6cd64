using Spire.License;

internal class FontTableReader : FontEncoding2
{
    private OpenTypeFace font;

    internal FontTableReader(OpenTypeFace trueTypeFont)
    {
        font = trueTypeFont;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public long GetTableSize()
    {
        if (font.__nbbb965ab0c80d6538cf2184b().antl() == null)
        { return 0L; }
        return font.__nbbb965ab0c80d6538cf2184b().antl().aiiw();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasNameRecords()
    {
        return font.__nbbb965ab0c80d6538cf2184b().anto().twc(3, 0).Length > 0;
    }
}
