/*
 * Keeps name/value pairs in insertion order in a list that is created on first use. Set either
 * replaces an existing entry in place, keeping its position, or appends a new one. Lookups go
 * through List.FindIndex with small matcher objects that capture the search key and supply the
 * predicate. The index-based readers share that same list.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css;

internal class NameValueStore
{
    private List<NameValueStore.NameValuePair> pairs;

    private List<NameValueStore.NameValuePair> Pairs() => pairs ?? (pairs = new List<NameValueStore.NameValuePair>());

    public void Set(string name, string value)
    {
        int num = IndexOfPair(name, name);
        // FindIndex returns -1 when no entry matches, so a new pair is appended at the end.
        if (-1 == num)
        {
            Pairs().Add(new NameValueStore.NameValuePair(name, value));
            return;
        }
        // The found entry is replaced with a new pair object, not changed, and its index stays the
        // same.
        this.Pairs()[num] = new NameValueStore.NameValuePair(name, value);
    }

    /// <summary>
    /// Returns the index of the first entry that matches, which is what counts if there are
    /// duplicates.
    /// </summary>
    private int IndexOfPair(string name, string value)
    {
        NameValueStore.PairMatcher matcher = new NameValueStore.PairMatcher();
        matcher.name = name;
        matcher.value = value;
        return this.Pairs().FindIndex(new Predicate<NameValueStore.NameValuePair>(matcher.MatchesPair));
    }

    private int IndexOfName(string name)
    {
        NameValueStore.NameMatcher matcher = new NameValueStore.NameMatcher();
        matcher.name = name;
        return this.Pairs().FindIndex(new Predicate<NameValueStore.NameValuePair>(matcher.MatchesName));
    }

    /// <summary>
    /// ValueAt and NameAt throw for an index outside 0 to Count()-1. Both are read from the same
    /// list position.
    /// </summary>
    public string ValueAt(int index)
    {
        return this.Pairs()[index].Value();
    }

    public string NameAt(int index)
    {
        return this.Pairs()[index].Name();
    }

    public int Count()
    {
        return this.Pairs().Count;
    }

    public bool ContainsName(string name)
    {
        return -1 != this.IndexOfName(name);
    }

    public bool ContainsPair(string name, string value)
    {
        return -1 != this.IndexOfPair(name, value);
    }

    /// <summary>
    /// Immutable pair: its fields are set only in the constructor, which is why Set stores a new
    /// pair instead of editing one.
    /// </summary>
    private class NameValuePair
    {
        private string name;
        private string value;

        public NameValuePair(string name, string value)
        {
            this.value = value;
            this.name = name;
        }

        public string Name()
        {
            return this.name;
        }

        public string Value()
        {
            return this.value;
        }
    }

    private sealed class PairMatcher
    {
        public string name;
        public string value;

        /// <summary>
        /// Uses string ==, which compares by ordinal and treats two nulls as equal. The value is
        /// checked before the name.
        /// </summary>
        public bool MatchesPair(NameValueStore.NameValuePair pair)
        {
            if (pair.Value() == this.value)
            {
                return pair.Name() == this.name;
            }
            return false;
        }
    }

    /// <summary>
    /// Holds the search key for the predicate that IndexOfName passes to FindIndex.
    /// </summary>
    private sealed class NameMatcher
    {
        public string name;

        public NameMatcher()
        {
        }

        public bool MatchesName(NameValueStore.NameValuePair pair)
        {
            return pair.Value() == this.name;
        }
    }
}
