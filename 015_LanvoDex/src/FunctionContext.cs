/*
 * Keeps a table of named numeric variables that formula entries are evaluated into and read from.
 * Initialize clears the table, seeds it from its two arguments, then evaluates three lists in a
 * fixed order: the entries fetched from Factory, then the base entries, then the derived entries.
 * Each result is written before the next entry is measured, so later entries measured against this
 * context can read values stored by earlier ones.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

/// <summary>
///     Holds the variables and named entries used when evaluating formulas.
/// </summary>
internal class FunctionContext : EvaluationContext
{
    #region Fields

    private ArrayList _entries;

    private readonly ArrayList _baseEntries = new ArrayList();

    private readonly Hashtable _variables = new Hashtable();

    private readonly ArrayList _derivedEntries = new ArrayList();

    /// <summary>
    /// Defaults to an EntryTable; replacing it changes how AddBaseEntry and AddDerivedEntry build
    /// references and which entries Initialize fetches, so set it before adding entries.
    /// </summary>
    private IMetaProvider _factory = new EntryTable();

    #endregion

    #region Constructors and Destructors

    public FunctionContext()
    {
    }

    #endregion

    #region Properties

    internal ArrayList BaseEntries
    {
        get { return this._baseEntries; }
    }

    internal ArrayList DerivedEntries
    {
        get { return this._derivedEntries; }
    }

    public IMetaProvider Factory
    {
        get { return this._factory; }
        set { this._factory = value; }
    }

    #endregion

    #region Methods

    public double GetValue(string name)
    {
        object value = this._variables[name];
        // A missing name gives null from the Hashtable, so an unknown variable throws instead of
        // reading as zero; a stored value must be a boxed double for the cast to succeed.
        if (value == null)
        {
            throw new ArgumentOutOfRangeException(name, string.Format(PdfNamedAction.b("", 15), name));
        }
        return (double) value;
    }

    internal void AddBaseEntry(string name, string formula)
    {
        NamedReference entry = this.Factory.GetReference(formula, name);
        this._baseEntries.Add(entry);
    }

    internal void AddDerivedEntry(string name, string formula)
    {
        NamedReference entry = this.Factory.GetReference(formula, name);
        this._derivedEntries.Add(entry);
    }

    internal void Initialize(double first, double second)
    {
        this._variables.Clear();
        this._variables[PdfNamedAction.b("", 13)] = first;
        this._variables[PdfNamedAction.b("", 13)] = second;
        this._entries = this.Factory.GetReferences();
        this.EvaluateEntries(this._entries);
        this.EvaluateEntries(this._baseEntries);
        this.EvaluateEntries(this._derivedEntries);
    }

    private void EvaluateEntries(ArrayList entries)
    {
        // Each result is stored under the entry's name and overwrites any earlier value with that
        // name, so on duplicates the later entry or list wins.
        foreach (NamedReference entry in entries)
        {
            this._variables[entry.Name] = entry.Target.Measure(this);
        }
    }

    #endregion
}
