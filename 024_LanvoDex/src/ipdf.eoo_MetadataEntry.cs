internal partial class MetadataEntry : ActionBase
{
	public MetadataEntry(ActionOwner owner) : base(owner)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string Author()
	{
		return this.plg;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Author(string value)
	{
		this.plg = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string Subject()
	{
		return this.plh;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Subject(string value)
	{
		this.plh = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string Keywords()
	{
		return this.pli;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Keywords(string value)
	{
		this.pli = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string Creator()
	{
		return this.plj;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Creator(string value)
	{
		this.plj = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public System.DateTime CreationDate()
	{
		return this.pll;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void CreationDate(System.DateTime value)
	{
		this.pll = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public System.DateTime ModificationDate()
	{
		return this.plm;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void ModificationDate(System.DateTime value)
	{
		this.plm = value;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal string Producer()
	{
		return this.plk;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void Producer(string value)
	{
		this.plk = value;
	}
	public override void WriteTo(ActionWriter writer)
	{
		const int stringKey = 15;

		writer.agqs(this);
		writer.aaex();
		if (mzx.anwv() != null)
		{
			mzx.anwv().__n5feceb66ffc86f38d952786c(this);
			writer.aaes(mzx.anwv());
		}
		writer.aaer(LanvoDex.Actions.PdfNamedAction.b("", stringKey), plg);
		writer.aaer(LanvoDex.Actions.PdfNamedAction.b("", stringKey), plh);
		writer.aaer(LanvoDex.Actions.PdfNamedAction.b("", stringKey), pli);
		writer.aaer(LanvoDex.Actions.PdfNamedAction.b("", stringKey), plj);
		writer.aaer(LanvoDex.Actions.PdfNamedAction.b("", stringKey), plk);
		writer.aaet(LanvoDex.Actions.PdfNamedAction.b("", stringKey), pll);
		writer.aaet(LanvoDex.Actions.PdfNamedAction.b("", stringKey), plm);
		writer.aaey();
		writer.agqt();
	}
}
