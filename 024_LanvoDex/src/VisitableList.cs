/// <summary>
/// Holds an ArrayList of items that exists from construction, and passes itself to the visitor's
/// same-named method so the visitor handles this list type.
/// </summary>
internal class VisitableList : ActionLinkBase
{
    private System.Collections.ArrayList items = new System.Collections.ArrayList();

    public System.Collections.ArrayList Items
    {
        get
        {
            return items;
        }
    }

    public void __n5feceb66ffc86f38d952786c(Visitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this);
    }
}
