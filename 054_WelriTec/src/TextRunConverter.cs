/// <summary>
/// Copies the text source's text at the given index straight to the context's writer.
/// </summary>
internal class TextRunConverter : TextElementConverter
{
	protected override void Convert(TextConversionContext context, int index)
	{
		TextSource source = context.GetTextSource();
		context.GetWriter().Write(source.GetText(index));
	}
}
