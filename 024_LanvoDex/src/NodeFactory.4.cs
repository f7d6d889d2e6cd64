/*
 * Creates a new DefaultNode on each call and reports version 2.
 */
using System;

internal class NodeFactory : FactoryBase {
	protected override EntryListBase __n5feceb66ffc86f38d952786c() {
        return new DefaultNode(); 
	}

	protected override ushort Version() {
        return 2; 
	}
}
