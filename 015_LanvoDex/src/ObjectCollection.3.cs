/*
 * Holds ParsedObject items in the CollectionBase list: AddObject appends them, and the indexer
 * reads or replaces them by position, casting on read.
 */
using System.Collections;

internal class ObjectCollection : CollectionBase
{
  public ParsedObject this[int A_0]
  {
      get
      {
          return (ParsedObject)List[A_0];
      }

      set
      {
          List[A_0] = (object)value;
      }
  }

  public void AddObject(ParsedObject A_0)
  {
      List.Add((object)A_0);
  }
}
