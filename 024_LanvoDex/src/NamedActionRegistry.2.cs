/*
 * Keeps two fixed sets of action names, primary and secondary, and answers whether a given name
 * belongs to either set. A static constructor builds one shared registry, which GetInstance
 * returns. Each construction first creates both dictionaries and then fills them through
 * RegisterActions, so both sets are complete before any lookup can run. The dictionaries serve
 * only as key sets, since every entry's value is null. Nothing in the class adds or removes names
 * after construction, so lookups see the same contents for the registry's whole lifetime.
 */
using System.Collections.Generic;

internal class NamedActionRegistry
{
    /// <summary>
    /// Set once by the static constructor and never reassigned here, so every GetInstance call
    /// returns the same object.
    /// </summary>
    private static NamedActionRegistry instance;
    /// <summary>
    /// Names checked by ContainsSecondaryAction; every value stored here is null.
    /// </summary>
    private Dictionary<string, object> secondaryActions;
    /// <summary>
    /// Names checked by ContainsPrimaryAction; every value stored here is null.
    /// </summary>
    private Dictionary<string, object> primaryActions;

    /// <summary>
    /// Runs before the type is first used, so instance is already set by the time GetInstance can
    /// return it.
    /// </summary>
    static NamedActionRegistry()
    {
        instance = new NamedActionRegistry();
    }

    /// <summary>
    /// Because this constructor is public, callers may build extra registries. Each one repeats the
    /// full registration and holds its own dictionaries, separate from the shared instance.
    /// </summary>
    public NamedActionRegistry()
    {
        this.primaryActions = new Dictionary<string, object>();
        this.secondaryActions = new Dictionary<string, object>();
        // Must come after both assignments above, because RegisterActions adds into both
        // dictionaries and would throw NullReferenceException if either were still null.
        this.RegisterActions();
    }

    /// <summary>
    /// Matches the exact key under the default ordinal string comparer, so names that differ only
    /// in case count as different. A null name makes ContainsKey throw ArgumentNullException
    /// instead of returning false.
    /// </summary>
    public bool ContainsPrimaryAction(string name)
    {
        return this.primaryActions.ContainsKey(name);
    }

    /// <summary>
    /// Checks only the secondary set, so a name registered only as primary returns false here. A
    /// null name throws just as it does in ContainsPrimaryAction.
    /// </summary>
    public bool ContainsSecondaryAction(string name)
    {
        return this.secondaryActions.ContainsKey(name);
    }

    public static NamedActionRegistry GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Adds 59 names to primaryActions and 4 to secondaryActions, each produced by PdfNamedAction.b
    /// from the same empty string and key. Dictionary.Add throws ArgumentException on a repeated
    /// key, so each call must yield a name not already in its dictionary. Otherwise construction
    /// fails, and with it the static constructor.
    /// </summary>
    private void RegisterActions()
    {
        int stringKey = 11;
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        primaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        // Secondary names go into their own dictionary, so the same name may appear in both sets
        // without causing a duplicate-key exception.
        secondaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        secondaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        secondaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
        secondaryActions.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), null);
    }
}
