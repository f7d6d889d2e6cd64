/*
 * Leaf directory entry that keeps the first dot-separated segment of its source's full name. It
 * has no storage, no children and depth 0, and resolves nothing.
 */
using System;
using System.Collections;

internal class QualifiedNameNode : DirectoryEntry2, IResolvable
{
    private string _rootName;

    internal QualifiedNameNode(AttachmentInfo info) : base(info)
    {
        if (info.FullName != null)
        {
            // For "a.b.c" the root is "a"; a name without dots becomes its own root.
            string[] parts = info.FullName.Split(new char[] { '.' });
            if (parts.Length > 0)
            {
                _rootName = parts[0];
            }
        }
    }

    /// <summary>
    /// Resolution always fails here, returning null for any name.
    /// </summary>
    public virtual EntryMetadataBase Resolve(string name)
    {
        return null;
    }

    public override bool IsStorage
    {
        get { return false; }
    }

    public virtual bool HasChildren
    {
        get { return false; }
    }

    public virtual IEnumerator GetChildren()
    {
        return null;
    }

    public virtual int Depth()
    {
        return 0;
    }

    /// <summary>
    /// Null when the info had no full name.
    /// </summary>
    public string RootName
    {
        get { return _rootName; }
    }
}
