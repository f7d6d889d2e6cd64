internal class PdfEntry : ChildNode
{

    [System.Runtime.CompilerServices.SpecialName]
    public override string __n7902699be42c8a8e46fbbb45()
    {
        return "";
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string __ne7f6c011776e8db7cd330b54()
    {
    int num = 2;
    return LanvoDex.Actions.PdfNamedAction.b("", num);
    }

	internal PdfEntry(string name, string value)
		: base(name, value)
	{
	}

	internal PdfEntry(string name, System.Enum value)
		: base(name, value)
	{
	}

	internal PdfEntry(string name)
		: base(name)
	{
	}

	internal PdfEntry(string name, PropertyBase value)
		: base(name, value)
	{
	}
}
