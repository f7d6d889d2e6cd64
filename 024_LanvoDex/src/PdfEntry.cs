internal class PdfEntry : ActionInfo
{

    [System.Runtime.CompilerServices.SpecialName]
    public override string Title
    {
        get { return ""; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string Name
    {
    get {
    int num = 2;
    return LanvoDex.Actions.PdfNamedAction.b("", num);
    }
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
