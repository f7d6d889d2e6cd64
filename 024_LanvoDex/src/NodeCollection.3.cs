/*
 * Stores Node items in a CollectionBase list; ContainsType matches exact runtime types only, not
 * subclasses.
 */
using System.Collections;
internal class NodeCollection : CollectionBase {
public void AddNode(Node point)
{
List.Add(point);
}
public Node this[int n] {
get
{
return (Node)List[n];
}
}
public bool ContainsType(System.Type point)
{
foreach (Node node in List)
{
if (node.GetType() == point)
{
return true;
}
}
return false;
}
}
