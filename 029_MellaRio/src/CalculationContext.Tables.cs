/*
 * Declares the lookup tables that CalculationContext holds for each engine, plus two EventArgs
 * types: one carries a name and the other carries a sheet and an address whose setters are
 * internal to the assembly.
 */
using System;
using System.Collections;

internal partial class CalculationContext
{
    internal bool isLoaded;
    /// <summary>
    /// Keyed by formula engine. The stored string is prepended as-is to names that lack '!', so it
    /// must already include whatever separator qualified names use.
    /// </summary>
    public Hashtable sheetNames;
    internal Hashtable dependents;
    internal Hashtable precedents;
    internal Hashtable references;
    /// <summary>
    /// When this is non-null, names without '!' are qualified with the engine's sheetNames entry
    /// before dependencies are stored.
    /// </summary>
    public Hashtable sheetCache;
    public Hashtable nameTable;
    /// <summary>
    /// Maps a name prefix to the engine that owns it.
    /// </summary>
    public Hashtable enginesByName;
}

internal class NameEventArgs : EventArgs
{
    #region Fields

    private string name;

    #endregion

    #region Constructors

    public NameEventArgs(string name)
    {
        this.name = name;
    }

    public NameEventArgs()
    {
    }

    #endregion

    #region Properties

    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            this.name = value;
        }
    }

    #endregion
}

internal class ReferenceEventArgs : EventArgs
{
    private string sheet;
    private string address;

    public string Sheet
    {
        get
        {
            return this.sheet;
        }
        internal set
        {
            this.sheet = value;
        }
    }

    public string Address
    {
        get
        {
            return this.address;
        }
        internal set
        {
            this.address = value;
        }
    }
}
