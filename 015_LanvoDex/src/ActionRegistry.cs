/*
 * Keeps one empty Hashtable per name in the static NamedActionKeys list. The static constructor
 * fills that list before any instance exists, and each instance constructor then builds its own
 * Lookup from it.
 */
using System.Collections;
using LanvoDex.Actions;

/// <summary>
/// Holds a table of entries for each of the named keys.
/// </summary>
internal class ActionRegistry
{
    public static ArrayList NamedActionKeys;
    public Hashtable Lookup;
    internal float Margin;
    public float Ratio;
    internal float Padding;
    internal float Offset;

    public ActionRegistry()
    {
        this.Lookup = new Hashtable();
        // Hashtable.Add throws when a key is already present, so the entries in NamedActionKeys
        // must be distinct strings.
        foreach (string keyName in NamedActionKeys)
        {
            this.Lookup.Add(keyName, new Hashtable());
        }
    }

    static ActionRegistry()
    {
        var chance = 15;
        ActionRegistry.NamedActionKeys = new ArrayList(new string[] {
            PdfNamedAction.b(string.Empty, chance),
            PdfNamedAction.b(string.Empty, chance),
            PdfNamedAction.b(string.Empty, chance)
        });
    }
}
