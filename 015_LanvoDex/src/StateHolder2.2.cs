/// <summary>
/// Holds a root object collection that the constructor creates empty and that can be replaced
/// later.
/// </summary>
internal class StateHolder2
{
	private PdfObjectCollection root;

	public StateHolder2()
	{
		this.Root(new PdfObjectCollection());
	}

	public PdfObjectCollection Root()
	{
		return this.root;
	}

	public void Root(PdfObjectCollection value)
	{
		this.root = value;
	}
}
