// Written from its callers (the paginator DocumentPaginator.LayoutDocumentPages, which puts the page number a PAGE field
// shows on a new page; twins DocumentLayouter.5 SetFieldValue, PageLayouter.6 SetResultText, out): the field's result text,
// the text the layout labels the field with.
namespace WelriTec.Fields
{
	public partial class Field
	{
		internal void SetResultText(string text)
		{
			Text = text;
		}
	}
}
