/*
 * A CollectionBase list of Geometry rules, appended to and read back by index.
 */
using System.Collections;
internal class RuleCollection : CollectionBase {
public void AddRule(Geometry rule)
{
base.List.Add((object) rule);
}
public Geometry this[int index] {
get
{
return ((Geometry) (base.List[index]));
}
}
}
