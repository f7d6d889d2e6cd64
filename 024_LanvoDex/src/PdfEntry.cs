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

#if LANVODEX_024_UNNAMED_INTERFACES // no compiled caller (its callers CellFormat/DocumentPartSet/HighlightColorItem/HtmlElement are outside the build); the base ctor ActionInfo(string, IPropertyValue) is under #if
	internal PdfEntry(string name, PropertyBase value)
		: base(name, value)
	{
	}
#endif
}
