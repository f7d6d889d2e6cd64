internal partial class GroupElement : Element {
    /// <summary>
    /// Reads and writes the pci field directly, with no checks on the rectangle.
    /// </summary>
    internal System.Drawing.RectangleF Bounds {
        get {
            return pci;
        }
        set {
            pci = value;
        }
    }

    /// <summary>
    /// The bounds start as RectangleF.Empty until a caller sets Bounds.
    /// </summary>
    internal GroupElement(Host host) : base(host) {
        pci = System.Drawing.RectangleF.Empty;
    }

    /// <summary>
    /// Opens with the visitor's __n5feceb66ffc86f38d952786c call with hlc() and Bounds, passes the
    /// visitor to each child in enumeration order, then ends with __ne7f6c011776e8db7cd330b54. The
    /// finally block disposes a disposable enumerator even when a child throws.
    /// </summary>
    internal override void Accept(Visitor visitor) {
        visitor.__n5feceb66ffc86f38d952786c(hlc(), Bounds);
        System.Collections.IEnumerator enumerator = this.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                Element element = (Element)enumerator.Current;
                element.__n5feceb66ffc86f38d952786c(visitor);
            }
        } finally {
            if (enumerator is System.IDisposable) {
                (enumerator as System.IDisposable).Dispose();
            }
        }
        visitor.__ne7f6c011776e8db7cd330b54();
    }
}
