internal partial class NodeEnumerator : System.Collections.Generic.IEnumerator<DomNode> {
    IDocumentSource source;
    DomNode currentNode;
    public NodeEnumerator(IDocumentSource source) {
        if (source == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 18));

        this.source = source;
    }

    /// <summary>
    /// Disposes the source and drops this enumerator's reference to it.
    /// </summary>
    public void Dispose() {
        source.Dispose();
        source = null;
    }

    /// <summary>
    /// Each step asks the source to Load its next accepted node, and a null result ends the
    /// enumeration.
    /// </summary>
    public bool MoveNext() {
        currentNode = source.Load();
        return !(currentNode == null);
    }

    public void Reset() {
        // Assigning Root to itself sends the source's position back to its root, passing through
        // the setter's checks.
        source.Root = source.Root;
    }

    DomNode System.Collections.Generic.IEnumerator<DomNode>.Current {
        get {
            return source.Current;
        }
    }

    object System.Collections.IEnumerator.Current {
        get {
            return __n6b86b273ff34fce19d6b804e();
        }
    }
}
