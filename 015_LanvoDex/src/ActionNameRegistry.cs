/*
 * Keeps two fixed sets of action names, known and restricted, filled once when the type is first
 * used and shared through one instance returned by GetInstance. Callers only ask whether a name is
 * in either set; the two sets are checked separately, so a name can be in one, both or neither.
 */
using System.Collections.Generic;

internal class ActionNameRegistry
{
    private static ActionNameRegistry instance;

    /// <summary>
    /// Used as a set: each value added is null and only the keys are ever read.
    /// </summary>
    private Dictionary <string, object> restrictedActions;
    private Dictionary <string, object> knownActions;

    /// <summary>
    /// Runs before any static member is reached, so GetInstance returns the filled shared instance.
    /// </summary>
    static ActionNameRegistry()
    {
        instance = new ActionNameRegistry();
    }

    /// <summary>
    /// Both dictionaries must exist before RegisterActions adds to them. A public constructor also
    /// lets callers build separate instances, each with its own freshly filled sets.
    /// </summary>
    public ActionNameRegistry()
    {
        knownActions = new Dictionary <string, object>();
        restrictedActions = new Dictionary <string, object>();

        RegisterActions();
    }

    public static ActionNameRegistry GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Adds names only here, so the sets never change after construction and concurrent reads need
    /// no locking.
    /// </summary>
    private void RegisterActions()
    {
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        knownActions.Add("", null);
        restrictedActions.Add("", null);
        restrictedActions.Add("", null);
        restrictedActions.Add("", null);
        restrictedActions.Add("", null);
    }

    /// <summary>
    /// Matching uses the default string comparer, so it is exact and case-sensitive; a null name
    /// makes ContainsKey throw instead of returning false.
    /// </summary>
    public bool IsKnownAction(string A_0)
    {
        return knownActions.ContainsKey(A_0);
    }

    /// <summary>
    /// Same exact-match lookup as IsKnownAction, against the separate restricted set.
    /// </summary>
    public bool IsRestrictedAction(string A_0)
    {
        return restrictedActions.ContainsKey(A_0);
    }
}
