// The DOM event target of the Get*-method DOM: DomNode2 (the node base) derives from it and holds the listener methods;
// DomEventArgs keeps its target/current target under this type and EventPathBuilder casts the walked nodes to it.
// Held by no folder; its members are the three DomNode2 implements (the W3C EventTarget's).
internal interface DispatchedNode
{
    void AddEventListener(string type, IEventListener listener, bool useCapture);

    bool DispatchEvent(DomEvent evt);

    void RemoveEventListener(string type, IEventListener listener, bool useCapture);
}
