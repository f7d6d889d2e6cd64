/*
 * A CollectionBase list typed to ConfigNode, with every member delegating to the base List.
 * NodeEnumerator walks the list through its ordinary enumerator and casts each element to
 * ConfigNode.
 */
using System.Collections;

internal class NodeList : CollectionBase {
    public NodeList() {
    }

    public NodeList(ConfigNode[] nodes) {
        this.AddRange(nodes);
    }

    public NodeList(NodeList nodes) {
        this.AddRange(nodes);
    }

    public virtual void AddRange(ConfigNode[] nodes) {
        ConfigNode[] array = nodes;
        for (int i = 0; i < array.Length; i++) {
            ConfigNode item = array[i];
            // Going through List rather than InnerList runs CollectionBase's validation hooks, so
            // a null node raises ArgumentNullException from the default OnValidate.
            base.List.Add(item);
        }
    }

    public virtual void AddRange(NodeList nodes) {
        // Nodes are appended in enumeration order after existing ones; changing the source list
        // mid-loop makes the underlying enumerator throw InvalidOperationException.
        NodeList.NodeEnumerator enumerator = nodes.GetNodeEnumerator();
        while (enumerator.MoveNext()) {
            ConfigNode node = enumerator.CurrentNode;
            base.List.Add(node);
        }
    }

    public virtual void Add(ConfigNode node) {
        base.List.Add(node);
    }

    public virtual bool Contains(ConfigNode node) {
        return base.List.Contains(node);
    }

    public virtual int IndexOf(ConfigNode node) {
        return base.List.IndexOf(node);
    }

    public virtual void Insert(int index, ConfigNode node) {
        base.List.Insert(index, node);
    }

    public virtual ConfigNode this[int index] {
        get {
            return (ConfigNode)base.List[index];
        }
        set {
            base.List[index] = value;
        }
    }

    public virtual void Remove(ConfigNode node) {
        base.List.Remove(node);
    }

    /// <summary>
    /// Each call returns a fresh enumerator positioned before the first node, so MoveNext must come
    /// before CurrentNode.
    /// </summary>
    public virtual NodeList.NodeEnumerator GetNodeEnumerator() {
        return new NodeList.NodeEnumerator(this);
    }

    internal class NodeEnumerator : IEnumerator {
        private IEnumerator inner;

        internal NodeEnumerator(NodeList list) {
            this.inner = list.GetEnumerator();
        }

        public ConfigNode CurrentNode {
            get {
                // Reading before MoveNext or after it returns false throws
                // InvalidOperationException from the inner enumerator.
                return (ConfigNode)inner.Current;
            }
        }

        object IEnumerator.Current {
            get {
                return (ConfigNode)inner.Current;
            }
        }

        public bool MoveNext() {
            return inner.MoveNext();
        }

        public void Reset() {
            inner.Reset();
        }
    }
}
