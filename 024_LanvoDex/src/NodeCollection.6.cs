/*
 * Presents a parent's children as a collection by walking its FirstChild/NextSibling chain.
 * Nothing is cached, so the indexer and Count each walk the chain on every call and always reflect
 * the current children.
 */
using System.Collections.Generic;

internal class NodeCollection:
NodeCollectionBase {

	#region Constructors

	public NodeCollection(ActionBase parent) {
		this.parent = parent;
	}

	#endregion

	#region Members

	public override ActionBase this[int index] {
		get {
			// Out-of-range indexes, negative or past the last child, give null rather than an
			// exception; index 2 returns the third child.
			if (index < 0) {
				return null;
			}

			ActionBase node = parent.FirstChild;
			while (node != null) {
				if (index == 0) {
					return node;
				}
				node = node.NextSibling;
				index--;
			}
			return null;
		}
	}

	public override int Count {
		get {
			int count = 0;
			ActionBase node = parent.FirstChild;
			while (node != null) {
				count++;
				node = node.NextSibling;
			}
			return count;
		}
	}

	public override IEnumerator<ActionBase> GetEnumerator() {
		return new NodeEnumerator(parent);
	}

	#endregion

	private ActionBase parent;
}
