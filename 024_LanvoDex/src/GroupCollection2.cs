/*
 * A CollectionBase list of NodeCollection items, appended to and read back by index.
 */
using System.Collections;
internal class GroupCollection2 : CollectionBase {
public void AddNodeCollection(NodeCollection point)
{
List.Add(point);
}
public NodeCollection this[int n] {
get
{
return (NodeCollection)List[n];
}
}
}
