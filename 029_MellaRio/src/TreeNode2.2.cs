/*
 * Builds a tree of nodes that each carry a level and a mark. Child insertion sets the parent link,
 * which is what IsRoot checks. CopyFrom and CloneChildren deep-copy a subtree; a copy's parent is
 * set only when it is inserted under a node.
 */
using System.Collections;

internal class TreeNode2 {
	private TreeNode2 parent;
	private int level;
	private bool isMarked;
	internal ArrayList Children;

	internal int Level {
		get {
			return level;
		}
		set {
			level = value;
		}
	}

	internal bool IsMarked {
		get {
			return isMarked;
		}
		set {
			isMarked = value;
		}
	}

	internal ArrayList ChildList {
		get {
			return Children;
		}
		set {
			Children = value;
		}
	}

	internal void InsertChild(int index, TreeNode2 child) {
		if (Children == null) {
			Children = new ArrayList();
		}
		child.parent = this;
		Children.Insert(index, child);
	}

	internal void CopyFrom(TreeNode2 source) {
		level = source.level;
		isMarked = source.isMarked;
		CloneChildren(source);
	}

	internal void CloneChildren(TreeNode2 source) {
		if (source.Children != null) {
			if (source.Children.Count != 0) {
				Children = new ArrayList();
				int index = 0;
				foreach (TreeNode2 child in source.Children) {
					TreeNode2 copy = new TreeNode2();
					copy.CopyFrom(child);
					InsertChild(index++, copy);
				}
			}
		}
	}

	internal bool HasChildren() {
		return Children != null && Children.Count != 0;
	}

	internal bool IsRoot {
		get {
			return parent == null;
		}
	}

	/// <summary>
	/// Each original child is followed by count - 1 marked copies with levels 1 to count - 1, each
	/// holding a deep copy of its children. The stride skips the inserted copies. Example: children
	/// A and B with count 3 become A, A1, A2, B, B1, B2.
	/// </summary>
	internal void Expand(int count) {
		for (int i = 0; i < Children.Count; i += count) {
			TreeNode2 original = (TreeNode2)Children[i];
			original.level = 0;
			original.isMarked = true;
			for (int j = 1; j < count; j++) {
				TreeNode2 copy = new TreeNode2();
				copy.level = j;
				copy.isMarked = true;
				InsertChild(i + j, copy);
				copy.CloneChildren(original);
			}
		}
	}
}
