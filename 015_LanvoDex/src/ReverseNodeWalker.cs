/// <summary>
/// Steps through the siblings of a fixed start node, with Ascend moving toward earlier ones and
/// Descend toward later ones, both sharing one current position. A node is returned only if it
/// passes NodeHelper.abph for whatToShow and, when a filter is set, the filter's test returns 1.
/// Close, also reached through Dispose, clears the position and makes later moves report
/// InvalidExpressionException.
/// </summary>
internal class ReverseNodeWalker : NodeIterator {
    DomNode startNode;
    int whatToShow;
    MatchRule filter;
    bool includeSelf;
    DomNode current;
    bool closed;
    public ReverseNodeWalker(DomNode startNode, int whatToShow, MatchRule filter, bool includeSelf) {
        if (startNode == null)
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 17));

        this.startNode = startNode;
        this.whatToShow = whatToShow;
        this.filter = filter;
        this.includeSelf = includeSelf;
    }

    public DomNode StartNode {
        get {
            return startNode;
        }
    }

    public int WhatToShow {
        get {
            return whatToShow;
        }
    }

    public MatchRule Filter {
        get {
            return filter;
        }
    }

    public bool IncludeSelf {
        get {
            return includeSelf;
        }
    }

    public DomNode Ascend() {
        CheckOpen();
        // The first move examines startNode itself, and later ones start beside the last node
        // returned; a failed scan leaves current unchanged.
        DomNode node = current != null ? current.PreviousSibling : startNode;
        while (node != null) {
            if (NodeHelper.abph(node, whatToShow)) {
                if (filter == null || filter.__n5feceb66ffc86f38d952786c(node) == 1) {
                    current = node;
                    return node;
                }
            }
            node = node.PreviousSibling;
        }
        return node;
    }

    public DomNode Descend() {
        CheckOpen();
        // For example, with siblings A, B, C, start B and all accepted, Descend gives B, then C,
        // then null, and Ascend then gives B.
        DomNode node = current != null ? current.NextSibling : startNode;
        while (node != null) {
            if (NodeHelper.abph(node, whatToShow)) {
                if (filter == null || filter.__n5feceb66ffc86f38d952786c(node) == 1) {
                    current = node;
                    return node;
                }
            }
            node = node.NextSibling;
        }
        return node;
    }

    public void Close() {
        closed = true;
        current = null;
    }

    void CheckOpen() {
        if (closed) {
            ErrorReporter3.uki(LanvoDex.General.Paper.Dom.ExceptionCode.InvalidExpressionException);
        }
    }

    void System.IDisposable.Dispose() {
        Close();
    }
}
