/*
 * Holds ContentPart2 elements in a CollectionBase, giving typed add and read-only indexed access.
 */
using System.Collections;

internal class ElementCollection : CollectionBase {
	public void AddElement(ContentPart2 element) {
		List.Add(element);
	}

	public ContentPart2 this[int index] {
		get {
			return (ContentPart2)List[index];
		}
	}
}
