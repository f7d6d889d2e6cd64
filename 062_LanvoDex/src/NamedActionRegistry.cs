/*
 * Keeps two fixed sets of action names, built once per instance, and answers membership questions
 * against them. The static constructor fills the shared Instance before first use. Every
 * constructor call runs LoadActionNames, so both dictionaries are filled before HasNamedAction or
 * HasFallbackAction can be called. Every stored value is null, so the dictionaries serve only as
 * sets of keys.
 */
using System.Collections.Generic;
using LanvoDex.Actions;

internal class NamedActionRegistry
{
    /// <summary>
    /// Runs once, before the first access to any static member, so Instance is never null when
    /// read.
    /// </summary>
    static NamedActionRegistry()
    {
        NamedActionRegistry.instance = new NamedActionRegistry();
    }

    /// <summary>
    /// Being public, this constructor also allows separate registries beside Instance, and each one
    /// builds its own dictionaries.
    /// </summary>
    public NamedActionRegistry()
    {
        this.namedActions = new Dictionary<string, object>();
        this.fallbackActions = new Dictionary<string, object>();
        // Must follow the two allocations above, since LoadActionNames adds straight into both
        // fields.
        this.LoadActionNames();
    }

    public static NamedActionRegistry Instance
    {
        get
        {
            return NamedActionRegistry.instance;
        }
    }

    /// <summary>
    /// Fills namedActions with 33 names and fallbackActions with 3. Each name comes from
    /// PdfNamedAction.DecryptString with num as its second argument. Dictionary.Add throws
    /// ArgumentException if two calls yield the same string, so every resulting name must be
    /// distinct within its dictionary.
    /// </summary>
    private void LoadActionNames()
    {
        int num = 13;
        this.namedActions.Add(PdfNamedAction.DecryptString("Ȃ\u0378˒\u0398Α", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ȅ\u0378˒\u0378\u0394", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ȇ\u0378˒\u0392Ε", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ȇ\u0378˒\u0398Α", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ȅ\u0378˒\u0398Β", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ȇ\u0378˒\u0395Ρ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ȇ\u0378˒\u0393Β", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ȅ\u0378˒\u0398Γ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ȇ\u0378˒\u0391Γ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ȅ\u0378˒\u0391Γ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ȇ\u0378˒\u0390Ρ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("σ\u0379˓ϑϒ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("σ\u0378˒Ͽϖ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ψ\u0378˓ΐώ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ψ\u0378˓ήϐ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("È\u0379˓ϑϖ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("È\u0378˓α\u03ce", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Å\u0378˓έύ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Å\u0378˓ήϐ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("\x03bc\u0379ϗΈϗή", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("\x03bc\u0378ϗ\u03cfΐ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ӱ\u0378ѣҚӲђҖ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ӳ\u0378ѣѝҔҋҎ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ӯ\u0378ѢҜҔҐҐ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ӳ\u0378Ѭҁӱ\u04d1Җ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("Ӱ\u0378Ѧҗӳ\u04d1", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ӱ\u0378ѣҘҗҮҘ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ӯ\u0378Ѧҗӳҍҏ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ӳ\u0378ѢҚӱђҚ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ӱ\u0378Ѭҁӱ\u04d1Җ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ӳ\u0378Ѫҍӯƶΐ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ӱ\u0378Ѫҍӯҍҏ", num), null);
        this.namedActions.Add(PdfNamedAction.DecryptString("ҭ\u0378ѢҚёҜḞ", num), null);
        this.fallbackActions.Add(PdfNamedAction.DecryptString("Ъ\u0379\u0530ԎԚԚՖ߳", num), null);
        this.fallbackActions.Add(PdfNamedAction.DecryptString("է\u0379\u053fԍԜԚԀՖ\u07cb\u07cb", num), null);
        this.fallbackActions.Add(PdfNamedAction.DecryptString("Щ\u0379ԾԎԚԚԆՍ\u07cf\u07cc", num), null);
    }

    /// <summary>
    /// Exact, case-sensitive lookup with the default string comparer. A null argument makes
    /// ContainsKey throw ArgumentNullException.
    /// </summary>
    public bool HasNamedAction(string A_0)
    {
        return this.namedActions.ContainsKey(A_0);
    }

    /// <summary>
    /// Same lookup rules as HasNamedAction, but checked against the three fallback names only.
    /// </summary>
    public bool HasFallbackAction(string A_0)
    {
        return this.fallbackActions.ContainsKey(A_0);
    }

    /// <summary>
    /// Assigned once by the static constructor and read through Instance.
    /// </summary>
    private static NamedActionRegistry instance;

    private Dictionary<string, object> fallbackActions;

    private Dictionary<string, object> namedActions;
}
