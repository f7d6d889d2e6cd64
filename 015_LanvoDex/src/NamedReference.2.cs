/// <summary>
/// Registers with the writer, then writes its stored name as text and then an end marker, in that
/// order.
/// </summary>
internal class NamedReference : ContentElement
{
	private string name;

	internal NamedReference(DocumentContext A_0, string A_1)
		: base(A_0)
	{
		name = A_1;
	}

	public override void Accept(PdfObjectWriter A_0)
	{
		A_0.RegisterObject(this);
		A_0.WriteText(name);
		A_0.WriteEndMarker();
	}
}
