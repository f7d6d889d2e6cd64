/*
 * Two codes filed under a shared name. HasName is false for a default pair.
 */
using System;

struct KerningPair
{
    public string Name;
    public int First, Second;
    public bool HasName { get { return !String.IsNullOrEmpty(Name); } }
}
