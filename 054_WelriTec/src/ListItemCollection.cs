/// <summary>
/// AddItem appends a layout and sets its Owner to this list; the inherited Add leaves Owner
/// unchanged.
/// </summary>
internal class ListItemCollection : System.Collections.Generic.List<DocumentLayout>
{
	public void AddItem(DocumentLayout item) {
        Add(item);
        item.Owner = this;
    }
}
