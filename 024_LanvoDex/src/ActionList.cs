/*
 * Builds one PDF object from a list of string entries and a child ActionTree built on the same
 * writer context. Callers add entries with AddEntry before WriteTo runs. The object's dictionary
 * holds the entry count, the entries and a nested dictionary filled by the child tree, whose own
 * resources are written once this object is closed.
 */
using System;
using LanvoDex;

internal class ActionList : PdfObject
{
    private ActionTree childTree;
    private AnnotationList entries;

    internal ActionList(PdfWriterContext args0)
        : base(args0)
    {
        entries = new AnnotationList();
        childTree = new ActionTree(args0);
    }

    internal void AddEntry(string value)
    {
        entries.Add(value);
    }

    public override void WriteTo(ContentWriter value)
    {
        value.BeginObject(this);
        value.BeginDictionary();
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 3), LanvoDex.Actions.PdfNamedAction.b("", 3));
        // The count is read at write time, so it always matches the entries written on the next
        // lines.
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 3), entries.Count);
        value.WriteKey(LanvoDex.Actions.PdfNamedAction.b("", 3));
        entries.WriteTo(value);
        value.WriteKey(LanvoDex.Actions.PdfNamedAction.b("", 3));
        value.BeginDictionary();
        childTree.WriteAllResources(value);
        value.EndDictionary();
        value.EndDictionary();
        value.EndObject();
        // This runs after EndObject, so the child tree's resources come after this object in the
        // output instead of inside its dictionary.
        childTree.WriteResources(value);
    }

    internal int GetEntryCount()
    {
        return entries.Count;
    }

    public ActionTree GetChildTree()
    {
        return childTree;
    }
}
