/// <summary>
/// Walks a DOM subtree below a root, keeping one current position and returning only nodes that
/// pass Accepts. Each move scans from current along its own route through ancestors, children,
/// siblings or tree order. It makes the first accepted node current and returns it, or returns null
/// and leaves current unchanged. Scans that climb stop before the root. NodeEnumerator calls Load
/// on its source again and again to step through nodes.
/// </summary>
internal class NodeWalker : IDocumentSource {
    DomNode root;
    int whatToShow;
    MatchRule filter;
    bool includeSelf;
    DomNode current;
    bool disposed;
    public NodeWalker(DomNode root, int whatToShow, MatchRule filter, bool includeSelf) {
        if (root == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 9));

        this.root = root;
        this.whatToShow = whatToShow;
        this.filter = filter;
        this.includeSelf = includeSelf;
        current = root;
    }

    public DomNode Root {
        get {
            return root;
        }
        set {
            CheckNotDisposed();
            // A null or rejected node is reported as WrongDocument before current is assigned.
            if (value == null || !Accepts(value)) {
                ErrorReporter3.uki(LanvoDex.General.Paper.Dom.ExceptionCode.WrongDocument);
            }
            current = value;
        }
    }

    public int PageCount {
        get {
            return whatToShow;
        }
    }

    public MatchRule Options {
        get {
            return filter;
        }
    }

    public bool IncludeSelf {
        get {
            return includeSelf;
        }
    }

    /// <summary>
    /// A node must first pass NodeHelper.abph for whatToShow. With no filter that alone accepts it;
    /// otherwise the filter's test must return exactly 1.
    /// </summary>
    bool Accepts(DomNode node) {
        if (!NodeHelper.abph(node, whatToShow)) {
            return false;
        }
        if (filter == null) {
            return true;
        }
        return filter.__n5feceb66ffc86f38d952786c(node) == 1;
    }

    public DomNode Current {
        get {
            CheckNotDisposed();
            return current;
        }
    }

    /// <summary>
    /// Takes the nearest accepted ancestor of current, or null once the next parent would be root
    /// or absent, so root itself is never returned.
    /// </summary>
    public DomNode First() {
        CheckNotDisposed();
        DomNode node = current;
        while (!ReferenceEquals(node, root)) {
            if (node.ParentNode == null || ReferenceEquals(node.ParentNode, root)) {
                return null;
            }
            node = node.ParentNode;
            if (Accepts(node)) {
                current = node;
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Scans from current's first child through earlier siblings until one is accepted; null leaves
    /// current where it was.
    /// </summary>
    public DomNode Last() {
        CheckNotDisposed();
        DomNode node = current.FirstChild;
        while (node != null && !Accepts(node)) {
            node = node.PreviousSibling;
        }
        if (node != null) {
            current = node;
        }
        return node;
    }

    /// <summary>
    /// Scans from current's last child through later siblings until one is accepted.
    /// </summary>
    public DomNode LastChild() {
        CheckNotDisposed();
        DomNode node = current.LastChild;
        while (node != null && !Accepts(node)) {
            node = node.NextSibling;
        }
        if (node != null) {
            current = node;
        }
        return node;
    }

    /// <summary>
    /// The scan starts at current itself, so an accepted current is returned again without moving;
    /// otherwise later siblings are tried.
    /// </summary>
    public DomNode Next() {
        CheckNotDisposed();
        DomNode node = current;
        while (node != null && !Accepts(node)) {
            node = node.NextSibling;
        }
        if (node != null) {
            current = node;
        }
        return node;
    }

    public DomNode Previous() {
        CheckNotDisposed();
        DomNode node = current;
        while (node != null && !Accepts(node)) {
            node = node.PreviousSibling;
        }
        if (node != null) {
            current = node;
        }
        return node;
    }

    /// <summary>
    /// Moves to the next sibling and down its chain of last children, or climbs to the parent when
    /// no sibling follows, stopping below root; the first accepted node reached becomes current.
    /// </summary>
    public DomNode Find() {
        CheckNotDisposed();
        DomNode node = current;
        while (node != null) {
            if (node.NextSibling == null) {
                if (ReferenceEquals(node.ParentNode, root) || node.ParentNode == null) {
                    node = null;
                } else {
                    node = node.ParentNode;
                }
            } else {
                node = node.NextSibling;
                while (node.LastChild != null) {
                    node = node.LastChild;
                }
            }
            if (node == null) {
                break;
            }
            if (Accepts(node)) {
                current = node;
                return node;
            }
        }
        return node;
    }

    /// <summary>
    /// Tries the first child, then the previous sibling, then the previous sibling of the nearest
    /// ancestor that has one, and returns null once the climb reaches root. For example, a
    /// childless current B after sibling A moves to A.
    /// </summary>
    public DomNode Load() {
        CheckNotDisposed();
        DomNode node = current;
        while (node != null) {
            if (node.FirstChild != null) {
                node = node.FirstChild;
            } else if (node.PreviousSibling != null) {
                node = node.PreviousSibling;
            } else {
                while (true) {
                    if (ReferenceEquals(node.ParentNode, root) || node.ParentNode == null) {
                        return null;
                    }
                    if (node.ParentNode.PreviousSibling != null) {
                        node = node.ParentNode.PreviousSibling;
                        break;
                    }
                    node = node.ParentNode;
                }
            }
            if (Accepts(node)) {
                current = node;
                return node;
            }
        }
        return node;
    }

    void CheckNotDisposed() {
        if (disposed) {
            ErrorReporter3.uki(LanvoDex.General.Paper.Dom.ExceptionCode.InvalidExpressionException);
        }
    }

    /// <summary>
    /// After this, every move and the Current getter report through CheckNotDisposed.
    /// </summary>
    void System.IDisposable.Dispose() {
        disposed = true;
        current = null;
    }
}
