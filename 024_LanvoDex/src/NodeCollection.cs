/*
 * Stores Node2 entries in a flat list by uint index, where each node links to others by index
 * (Child, LeftSibling, RightSibling) to form a tree. FindByName takes entry 0's child as the root
 * and searches its sibling links recursively, with FindNext treating uint.MaxValue, out-of-range
 * and self links as absent. Serialize writes all nodes in order, then pads with blank nodes until
 * the length is a multiple of 512 bytes.
 */
using System.Collections;
using System.IO;
using System.Text;

internal class NodeCollection {
	private readonly ArrayList nodes = new ArrayList();

	internal Node2 this[uint index] {
		get {
			return (Node2)nodes[(int)index];
		}
		set {
			nodes[(int)index] = value;
		}
	}

	internal int Count {
		get {
			return nodes.Count;
		}
	}

	internal void Add(Node2 node) {
		nodes.Add(node);
	}

	internal Node2 FindByName(string name) {
		// Entry 0 must exist, because the indexer throws on an empty list.
		Node2 root = FindNext(this[0u], this[0u].Child);
		if (root == null) {
			return null;
		}
		return FindInTree(root, name);
	}

	private Node2 FindInTree(Node2 node, string name) {
		if (node.Name == name) {
			return node;
		}
		Node2 left = FindNext(node, node.LeftSibling);
		if (left != null) {
			Node2 found = FindInTree(left, name);
			if (found != null) {
				return found;
			}
		}
		Node2 right = FindNext(node, node.RightSibling);
		if (right == null) {
			return null;
		}
		return FindInTree(right, name);
	}

	internal Node2 FindNext(Node2 node, uint index) {
		if (index == uint.MaxValue) {
			return null;
		}
		if (index >= nodes.Count) {
			return null;
		}
		// A link back to the same node counts as absent, so it is not followed again.
		if ((object)node == (object)this[index]) {
			return null;
		}
		return this[index];
	}

	internal MemoryStream Serialize() {
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode);
		for (uint i = 0u; i < nodes.Count; i++) {
			this[i].Write(binaryWriter);
		}
		Node2 emptyNode = new Node2();
		while (memoryStream.Length % 512 != 0L) {
			emptyNode.Write(binaryWriter);
		}
		// The stream's position is left at its end, so a reader must seek to 0 first.
		return memoryStream;
	}
}
