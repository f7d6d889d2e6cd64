/*
 * A collection of VCardPhone items that adds nothing to Collection.
 */
using System.Collections.ObjectModel;

internal sealed class ElementCollection : Collection<VCardPhone> {
	public ElementCollection() {
	}
}
