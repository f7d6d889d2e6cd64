/*
 * Picks a new reader for a NamedEntity by reference identity against three DefaultPolicy
 * instances. Any other object, even one equal but not the same instance, throws
 * NotSupportedException.
 */
using System;
using System.Runtime.CompilerServices;

internal class NodeResolver : IMapper {
    public NodeResolver() {
    }

    public ContentReaderBase __n5feceb66ffc86f38d952786c(NamedEntity kind) {
        if (object.ReferenceEquals(kind, DefaultPolicy.muf())) {
            return new DictItem();
        }
        if (object.ReferenceEquals(kind, DefaultPolicy.mug())) {
            return new PageParser();
        }
        if (object.ReferenceEquals(kind, DefaultPolicy.muh())) {
            return new SimpleItem();
        }
        throw new System.NotSupportedException();
    }

}
