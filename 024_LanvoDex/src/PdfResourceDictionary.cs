/// <summary>
/// Builds a tree of AnnotationRecord nodes under a fixed root from a flat sequence of inserts
/// ordered by level, then writes the root dictionary followed by each top-level node. Insert keeps
/// the last inserted node in _current and places each new node relative to it, so inserts must
/// arrive in document order.
/// </summary>
internal class PdfResourceDictionary
{
    private PdfWriterContext _context;
    private AnnotationRecord _root;
    /// <summary>
    /// Holds the most recently inserted node, and Insert compares the next node's level against it.
    /// </summary>
    private AnnotationRecord _current;
    internal PdfResourceDictionary(PdfWriterContext pdfDocument)
    {
        _context = pdfDocument;
        _root = new AnnotationRecord(_context, "Root", -1, null, true);
        _current = _root;
    }

    internal AnnotationRecord Insert(string val, int MaxIndex, DestinationRef objectCollectionIndex, bool useinternalIndex)
    {
        AnnotationRecord next;
        next = new AnnotationRecord(_context, val, MaxIndex, objectCollectionIndex, useinternalIndex);
        if (next.Level > _current.Level)
        {
            _current.AddChild(next);
        }
        else if (next.Level == _current.Level)
        {
            _current.Parent.AddChild(next);
        }
        else
        {
            // Climbs until it reaches a node with a lower level, then attaches the new node there.
            // For levels 1, 2, 2, 1, the second node becomes a child of the first, the third a
            // sibling of the second, and the fourth climbs past the first node to the node above
            // it.
            while (_current.Level >= next.Level)
            {
                _current = _current.Parent;
            }
            _current.AddChild(next);
        }
        _current = next;
        return next;
    }

    internal void WriteEntries(ContentWriter writer)
    {
        writer.BeginObject(_root);
        writer.BeginDictionary();
        writer.WriteEntry("", "");
        if (_root.First != null)
        {
            writer.WriteEntry("", _root.First.GetReference());
        }
        if (_root.Last != null)
        {
            writer.WriteEntry("", _root.Last.GetReference());
        }
        writer.EndDictionary();
        writer.EndObject();

        // Walks the top-level nodes through their Next links, writing each one after the root
        // object.
        AnnotationRecord node = _root.First;
        while (node != null)
        {
            node.WriteData(writer);
            node = node.Next;
        }
    }

    internal bool IsEmpty
    {
        get
        {
            // True when nothing has been attached under the root.
            return (_root.First == null);
        }
    }

    internal string Content
    {
        get
        {
            return _root.GetReference();
        }
    }
}
