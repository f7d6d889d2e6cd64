/*
 * Typed list of CollectionItem built on CollectionBase, with adding and indexed reading.
 */
using System.Collections;

internal class ItemCollection : CollectionBase {
  public void Add(CollectionItem A_0) {
    this.List.Add((object) A_0);
  }

  public CollectionItem this[int A_0] {
    get {
      return (CollectionItem) this.List[A_0];
    }
  }
}
