/// <summary>
/// Content element that writes its stored string as ASCII, wrapped in the writer's begin-element
/// and end-element calls.
/// </summary>
internal class TextElement2 : ContentElement2
{
	private string text;

	internal TextElement2(PageContext context, string text)
		: base(context)
	{
		this.text = text;
	}

	public override void WriteTo(PdfWriter writer)
	{
		writer.BeginElement(this);
		writer.WriteAscii(text);
		writer.EndElement();
	}
}
