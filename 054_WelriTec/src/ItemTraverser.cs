/// <summary>
/// Seeking fetches the indexed label; non-null text ends a bookmark of that name, and one
/// decoded-string match first turns loading off.
/// </summary>
internal class ItemTraverser : PageIterator
{
	protected override void OnSeek(DocumentContext5 context, int index)
	{
		DocumentPart documentPart = context.tfg();
		LabelText labelText = (LabelText)documentPart.accs().dlr(index);
		int num = 19;
		if (labelText.Text == null)
		{
			return;
		}
		if (labelText.Text == WelriTec.BookmarkStart.DecryptString("", num))
		{
			context.SetLoading(false);
		}
		context.Context2().WriteBookmarkEnd(labelText.Text);
	}
}
