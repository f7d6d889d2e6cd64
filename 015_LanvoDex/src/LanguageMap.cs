/*
 * Keeps a set of registered names and, per English language ID, the first name registered for it.
 * Register fills both tables; ContainsName and GetNames read the name set, and GetName reads the
 * language table. Equals treats a string argument as a membership test, and the static IsEqualTo
 * and IsNotEqualTo helpers build on it; other arguments compare by reference.
 */
using System;

internal class LanguageMap
{
    /// <summary>
    /// Keyed by LanguageID; a language keeps its first registered name.
    /// </summary>
    private System.Collections.Hashtable namesByLanguage = new System.Collections.Hashtable();
    /// <summary>
    /// Used as a set: each name is both key and value.
    /// </summary>
    private System.Collections.Hashtable names = new System.Collections.Hashtable();

    public LanguageMap() { }

    public LanguageMap(string name) { Register(name, LanguageMap.LanguageID.English_American); }

    internal enum LanguageID
    {
        //
        // Summary:
        //     The English (American) LCID.
        English_American = 1033,
        //
        // Summary:
        //     The English (British) LCID.
        English_British = 2057,
        //
        // Summary:
        //     The English (Australian) LCID.
        English_Australian = 3081,
        //
        // Summary:
        //     The English (Canadian) LCID.
        English_Canadian = 4105,
        //
        // Summary:
        //     The English (New Zealand) LCID.
        English_NewZealand = 5129
    }

    /// <summary>
    /// Register("A", English_British) then Register("B", English_British) keeps both names in the
    /// set but maps English_British to "A". A null name throws from the Hashtable.
    /// </summary>
    public void Register(string name, LanguageMap.LanguageID language)
    {
        if (!this.names.ContainsKey(name))
        {
            this.names.Add(name, name);
        }
        if (!this.namesByLanguage.ContainsKey(language))
        {
            this.namesByLanguage.Add(language, name);
        }
    }

    public bool ContainsName(string name)
    {
        return this.names.ContainsKey(name);
    }

    public string[] GetNames()
    {
        // Order follows Hashtable enumeration, not registration order.
        string[] result = new string[this.names.Keys.Count];
        int index = 0;
        foreach (string key in this.names.Keys)
        {
            result[index++] = key;
        }
        return result;
    }

    public string GetName()
    {
        // Stays empty when no language is mapped, so an empty map yields string.Empty.
        string result = string.Empty;
        foreach (LanguageMap.LanguageID language in this.namesByLanguage.Keys)
        {
            // Returns whichever of the five known IDs comes first in Hashtable enumeration, which
            // is not a fixed preference; a key outside the five is used only when none of the five
            // is present, since a known key met later still returns at once.
            if (language == LanguageMap.LanguageID.English_American)
            {
                return (string)this.namesByLanguage[LanguageMap.LanguageID.English_American];
            }
            else if (language == LanguageMap.LanguageID.English_British)
            {
                return (string)this.namesByLanguage[LanguageMap.LanguageID.English_British];
            }
            else if (language == LanguageMap.LanguageID.English_Australian)
            {
                return (string)this.namesByLanguage[LanguageMap.LanguageID.English_Australian];
            }
            else if (language == LanguageMap.LanguageID.English_Canadian)
            {
                return (string)this.namesByLanguage[LanguageMap.LanguageID.English_Canadian];
            }
            else if (language == LanguageMap.LanguageID.English_NewZealand)
            {
                return (string)this.namesByLanguage[LanguageMap.LanguageID.English_NewZealand];
            }
            if (result == string.Empty)
            {
                result = (string)this.namesByLanguage[language];
            }
        }
        return result;
    }

    //
    // Summary:
    //     Gets the hash code for this instance.
    //
    // Returns:
    //     The hash code for this instance.
    public override int GetHashCode()
    {
        // Identity hash, while Equals against a string tests name membership.
        return base.GetHashCode();
    }

    public static bool IsEqualTo(LanguageMap map, string name)
    {
        // A null map equals only a null name; a non-null map never equals a null name, since
        // Equals then compares references.
        if (map == null)
        {
            return name == null;
        }
        return map.Equals(name);
    }

    public static bool IsEqualTo(string name, LanguageMap map)
    {
        if (map == null)
        {
            return name == null;
        }
        return map.Equals(name);
    }

    public static bool IsNotEqualTo(LanguageMap map, string name)
    {
        if (map == null)
        {
            return name != null;
        }
        return !map.Equals(name);
    }

    public static bool IsNotEqualTo(string name, LanguageMap map)
    {
        if (map == null)
        {
            return name != null;
        }
        return !map.Equals(name);
    }

    //
    // Summary:
    //     Overridden.
    //
    // Parameters:
    //   obj:
    //     The object to test for equality.
    //
    // Returns:
    //     True if equal.
    public override bool Equals(object obj)
    {
        // A map holding "a" and "b" equals both strings, while "a".Equals(map) stays false.
        string name = obj as string;
        if (name != null)
        {
            return this.ContainsName(name);
        }
        return object.ReferenceEquals(this, obj);
    }
}
