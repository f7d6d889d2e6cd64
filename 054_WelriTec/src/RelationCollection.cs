/*
 * Keeps each relation in two lookup tables, one keyed by id and one by target, and every Add
 * writes to both. AddWithGeneratedId first normalizes the target: local external paths are
 * escaped, and internal ones are resolved against basePath. It then returns the id of any relation
 * already stored under that target, or else issues the next numbered id. Enumeration yields
 * relations from the id table.
 */
using System.Collections;
using WelriTec;

internal class RelationCollection : IEnumerable
{
    private readonly LookupTable relationsById;
    private readonly string basePath;
    private readonly LookupTable relationsByTarget;
    /// <summary>
    /// Counter for generated ids; only AddWithGeneratedId advances it, and only when it creates a
    /// new relation.
    /// </summary>
    private int nextId = 1;

    public RelationCollection(string basePath)
    {
        this.basePath = basePath;
        relationsById = new LookupTable(true);
        relationsByTarget = new LookupTable(false);
    }

    public int Count
    {
        get { return relationsById.Count; }
    }

    public string BasePath
    {
        get { return basePath; }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return relationsById.GetValueList().GetEnumerator();
    }

    public string AddWithGeneratedId(string type, string target, bool external)
    {
        // External targets that are local paths get a prefix and are URI-escaped, while other
        // external targets stay as given.
        if (external)
        {
            if (FileHelper.IsLocalPath(target))
            {
                target = BookmarkStart.b("", 0) + target;
                target = FileHelper.EscapeUri(target);
            }
        }
        else
        {
            target = PathHelper.ResolvePath(basePath, target);
        }

        // The lookup uses the normalized target, so repeated calls for one target reuse its id and
        // consume no number.
        Relation existing = (Relation)relationsByTarget[target];
        if (existing != null)
        {
            return existing.Id;
        }

        string id = string.Format(BookmarkStart.b("", 0), nextId);
        nextId++;
        Add(id, type, target, external);
        return id;
    }

    /// <summary>
    /// Stores the target exactly as passed, without the normalization AddWithGeneratedId applies.
    /// </summary>
    public void Add(string id, string type, string target, bool external)
    {
        Relation relation = new Relation(id, type, target, external);
        relationsById[id] = relation;
        relationsByTarget[target] = relation;
    }

    public Relation FindById(string id)
    {
        return (Relation)relationsById[id];
    }

    /// <summary>
    /// Scans every relation and compares the stored target exactly, so a target that was resolved
    /// or escaped on add matches only in that stored form.
    /// </summary>
    public Relation FindByTarget(string target)
    {
        foreach (Relation relation in relationsById.GetValueList())
        {
            if (relation.Target == target)
            {
                return relation;
            }
        }
        return null;
    }
}
