/// <summary>
/// A typed list of ParagraphPositioner items that adds no behaviour of its own.
/// </summary>
internal class ItemList : System.Collections.Generic.List<ParagraphPositioner>
{
    public ItemList()
    {
    }
}
