// RTF font-table entry ({\fonttbl} item): control word, font number, name, code page; plain names as 055 RtfDocumentReader.14, short names as 054 RtfDocumentReader .ParseTokens/.ProcessText/.ApplyListProperty/.ApplySectionSetting.
internal class FontDefinition
{
    private string controlWord;

    private int fontId;

    private string name;

    private int codePage;

    public string GetControlWord()
    {
        return controlWord;
    }

    public void SetControlWord(string A_0)
    {
        controlWord = A_0;
    }

    public int GetFontId()
    {
        return fontId;
    }

    public void SetFontId(int A_0)
    {
        fontId = A_0;
    }

    public string GetName()
    {
        return name;
    }

    public void SetName(string A_0)
    {
        name = A_0;
    }

    public int GetCodePage()
    {
        return codePage;
    }

    public void SetCodePage(int A_0)
    {
        codePage = A_0;
    }

    // The key the reader files the entry under (the font's control word, split again by SplitFontList).
    public string GetId()
    {
        return controlWord;
    }

    public void wnq(string A_0)
    {
        SetControlWord(A_0);
    }

    public void wnq(int A_0)
    {
        SetCodePage(A_0);
    }

    public string wnq()
    {
        return GetName();
    }

    public void wnr(int A_0)
    {
        SetFontId(A_0);
    }

    public void wnr(string A_0)
    {
        SetName(A_0);
    }

    public int wnr()
    {
        return GetFontId();
    }

    public int wnp()
    {
        return GetCodePage();
    }
}
