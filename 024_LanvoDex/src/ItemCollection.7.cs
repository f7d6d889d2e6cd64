/// <summary>
/// Keeps added items in an ArrayList, returned directly by Items, and passes itself to
/// visitor.Visit in Accept.
/// </summary>
internal class ItemCollection : DrawableElement
{
public ItemCollection()
{
abwm=new System.Collections.ArrayList();
}

public void AddItem(Item item)
{
abwm.Add((object)item);
}

public System.Collections.ArrayList Items
{
get
{
return abwm;
}
}

public override void Accept(IVisitor visitor)
{
visitor.Visit(this);
}
}
