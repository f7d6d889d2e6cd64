/*
 * Models a keyword-tagged configuration node that owns a collection of named entries and a list of
 * options, both created empty in the constructor. It also carries a settable scope and an enabled
 * flag. FindByName walks the entries to map a name to its source item.
 */
#region Using Directives
using System;
#endregion

internal class NamedNode : ConfigNode {
    #region Fields (5)

    private string keyword;
    private AttachmentCollection2 entries;
    private NodeList options;
    private ScopeInfo scope;
    private bool isEnabled;

    #endregion Fields

    #region Constructors (1) 

    public NamedNode(int line, int column, string keyword)
        : base(line, column) {
        this.keyword = keyword;
        this.entries = new AttachmentCollection2();
        this.options = new NodeList();
    }

    #endregion Constructors

    #region Properties (5) 

    public AttachmentCollection2 Entries {
        get {
            return this.entries;
        }
    }

    /// <summary>
    /// Returns Source() of the first entry whose Name() matches ignoring case (string.Compare with
    /// ignoreCase true), so "Foo" finds an entry named "FOO". Returns null when the collection is
    /// empty or nothing matches.
    /// </summary>
    public CollectionItem FindByName(string name) {
        AttachmentCollection2.AttachmentEnumerator enumerator = this.entries.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                ResourceEntry entry = enumerator.CurrentAttachment;
                if (string.Compare(entry.Name(), name, true) == 0) {
                    return entry.Source();
                }
            }
        } finally {
            // Disposes the enumerator only if it implements IDisposable. Being in the finally
            // block, this also runs when a match returns early.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null) {
                disposable.Dispose();
            }
        }
        return null;
    }

    public NodeList Options {
        get {
            return this.options;
        }
    }

    public string Keyword {
        get {
            return this.keyword;
        }
    }

    public ScopeInfo Scope {
        get {
            return this.scope;
        }

        set {
            this.scope = value;
        }
    }

    public bool IsEnabled {
        get {
            return this.isEnabled;
        }

        set {
            this.isEnabled = value;
        }
    }

    #endregion Properties
}
