/// <summary>
/// Maps integer ids to TextEntry objects sharing one TextContext, and creates a single TextHolder
/// on first request. Register stores or replaces an entry under its own id. GetEntry returns the
/// stored entry, or creates, stores and returns a new one for an unknown id.
/// </summary>
internal class TextRegistry
{
    private readonly TextContext context = new TextContext();
    private readonly System.Collections.Hashtable entries = new System.Collections.Hashtable();

    private TextHolder holder;

    internal TextContext GetContext()
    {
        return context;
    }
    
    public TextHolder GetHolder()
    {
        if (holder == null)
            holder = new TextHolder();
        return holder;
    }
    
    internal void Register(TextEntry entry)
    {
        entries[entry.GetId()] = entry;
    }
    
    internal TextEntry GetEntry(int id)
    {
        if (entries[id] == null)
        {
            TextEntry entry = new TextEntry(context);
            entry.SetId(id);
            entries[id] = entry;
        }
        return (TextEntry)entries[id];
    }
}
