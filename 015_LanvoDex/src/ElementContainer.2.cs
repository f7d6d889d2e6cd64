/// <summary>
/// Owns one ElementList, created at construction and handed out by GetElements.
/// </summary>
internal class ElementContainer
{
public ElementContainer()
{
this.elements = new ElementList();
}

private ElementList elements;

public virtual ElementList GetElements()
{
return this.elements ;
}

}
