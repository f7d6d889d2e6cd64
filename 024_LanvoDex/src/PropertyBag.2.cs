/*
 * Stores named values in a dictionary; Set, Get and ContainsKey each first check the name against
 * a KeyIndex2 with ahbb and pass NotFound to DomException.Throw when that check fails.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Dom;

internal class PropertyBag {
    private KeyIndex2 registry;
    private Dictionary<string, object> values;
    internal PropertyBag() {
        this.registry = new KeyIndex2();
        this.values = new Dictionary<string, object>();
    }

    public void Set(string name, object value) {
        if (!Registry().ahbb(name))
            DomException.Throw(ExceptionCode.NotFound);
        // ContainsKey ignores value and returns true whenever its own registry check passes.
        if (!ContainsKey(name, value))
            DomException.Throw(ExceptionCode.NotSupported);
        this.values[name] = value;
    }

    public object Get(string name) {
        if (!Registry().ahbb(name))
            DomException.Throw(ExceptionCode.NotFound);
        // A name that is registered but was never Set is absent from values, so the indexer throws
        // KeyNotFoundException.
        return this.values[name];
    }

    public bool ContainsKey(string name, object value) {
        if (!Registry().ahbb(name))
            DomException.Throw(ExceptionCode.NotFound);
        return true;
    }

    [SpecialName]
    public KeyIndex2 Registry() {
        return registry;
    }
}
