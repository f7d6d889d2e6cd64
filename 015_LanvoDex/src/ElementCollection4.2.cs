// A type-safe collection that only allows Element4 objects to be stored in it.
internal class ElementCollection4 : System.Collections.CollectionBase {

    public void Add(Element4 element) {
        this.List.Add(element);
    }
    
    /// <summary>
    /// Casts on read, so an index outside 0..Count-1 throws ArgumentOutOfRangeException from the
    /// underlying list.
    /// </summary>
    public Element4 this[int index] {
        get {return (Element4)this.List[index];}
    }
}
