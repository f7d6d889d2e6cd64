/*
 * Keeps a set of names plus one name per language, answers membership checks, and picks a display
 * name that prefers any English variant. Register fills both tables and ResolveName reads the
 * per-language table. Equals and the operators compare against a string by set membership.
 */
using System;
using System.Collections;

internal class NameCollection
{
    internal enum LanguageID
    {
        English_American = 1033,
        English_British = 2057,
        English_Australian = 3081,
        English_Canadian = 4105,
        English_NewZealand = 5129,
    }

    private Hashtable namesByLanguage = new Hashtable();

    private Hashtable names = new Hashtable();

    public NameCollection()
    {
    }

    public NameCollection(string A_0)
    {
        Register(A_0, LanguageID.English_American);
    }

    public void Register(string A_0, LanguageID A_1)
    {
        // The first name registered for a language wins. A later call for the same language adds
        // nothing, not even to the name set.
        if (!namesByLanguage.ContainsKey(A_1))
        {
            if (!names.ContainsKey(A_0))
            {
                names.Add(A_0, A_0);
            }
            namesByLanguage.Add(A_1, A_0);
        }
    }

    public bool ContainsName(string A_0)
    {
        return names.ContainsKey(A_0);
    }

    public string[] GetKnownNames()
    {
        string[] array = new string[names.Keys.Count];
        int num = 0;
        foreach (string key in names.Keys)
        {
            array[num++] = key;
        }
        return array;
    }

    public string ResolveName()
    {
        string result = string.Empty;
        foreach (LanguageID key in namesByLanguage.Keys)
        {
            // Without an English entry, the result is whichever value the Hashtable enumerates
            // first, since its key order is unspecified. With no entries at all, the result is
            // empty.
            if (result == string.Empty)
            {
                result = (string)namesByLanguage[key];
            }
            switch (key)
            {
                case LanguageID.English_American:
                case LanguageID.English_British:
                case LanguageID.English_Australian:
                case LanguageID.English_Canadian:
                case LanguageID.English_NewZealand:
                    // Any English variant ends the search, so when both 1033 and 2057 are present,
                    // the one enumerated first is returned.
                    return (string)namesByLanguage[key];
            }
        }
        return result;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public static bool operator ==(NameCollection A_0, string A_1)
    {
        if (ReferenceEquals(A_0, null))
        {
            return A_1 == null;
        }
        return A_0.Equals(A_1);
    }

    public static bool operator ==(string A_0, NameCollection A_1)
    {
        if (ReferenceEquals(A_1, null))
        {
            return A_0 == null;
        }
        return A_1.Equals(A_0);
    }

    public static bool operator !=(NameCollection A_0, string A_1)
    {
        if (ReferenceEquals(A_0, null))
        {
            return A_1 != null;
        }
        return !A_0.Equals(A_1);
    }

    public static bool operator !=(string A_0, NameCollection A_1)
    {
        if (ReferenceEquals(A_1, null))
        {
            return A_0 != null;
        }
        return !A_1.Equals(A_0);
    }

    public override bool Equals(object A_0)
    {
        // A string compares equal when it matches any registered name, not only the resolved one.
        // Any other object must be this same instance to compare equal.
        if (A_0 is string name)
        {
            return this.ContainsName(name);
        }
        return object.ReferenceEquals(this, A_0);
    }
}
