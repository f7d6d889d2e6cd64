/// <summary>
/// Wraps a List of Element2 that outside code can read by index, count and enumeration, while only
/// the same assembly can Add. GetItem passes the index straight to the list, so an out-of-range
/// index throws ArgumentOutOfRangeException.
/// </summary>
internal class ItemCollection2 : System.Collections.Generic.IEnumerable<Element2>
{
      private System.Collections.Generic.List<Element2> items;
      public ItemCollection2()
      {
            this.items = new System.Collections.Generic.List<Element2>();
      }
      public Element2 GetItem(int index)
      {
            return this.items[index];
      }
      [System.Runtime.CompilerServices.SpecialName]
      public int Count()
      {
            return this.items.Count;
      }
      internal void Add(Element2 item)
      {
            this.items.Add(item);
      }
      public System.Collections.Generic.IEnumerator<Element2> GetEnumerator()
      {
            return (System.Collections.Generic.IEnumerator<Element2>)this.items.GetEnumerator();
      }
      System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
      {
            return this.GetEnumerator();
      }
}
