using System;

// A type-safe collection that only allows Element3 objects to be stored in it.
internal class Element3Collection : System.Collections.CollectionBase {

    public void Add(Element3 element) {
        this.List.Add(element);
    }
    
    public Element3 this[int index] {
        get {return (Element3)this.List[index];}
    }

    /// <summary>
    /// Matches the exact runtime type only; an element of a subclass of the given type does not
    /// count, and an empty collection returns false.
    /// </summary>
    public bool ContainsType(Type type)
    {
        foreach(Element3 element in List)
        {
            if(element.GetType()==type)
                return true;
        }
        return false;
    }

}
