/*
 * Base for filter layers kept in a doubly linked chain, where each node holds a next Filter, a
 * previous Filter and its LayerType. A new node starts unlinked. InsertClone does the linking: it
 * stores a clone as next and points the clone's previous back at this node.
 */
using LanvoDex.General.Render.ViewLayer;

internal abstract class LayerNode : Filter
{
        private Filter next;
        private Filter previous;
        private readonly LayerType kind;
        public abstract object Clone();
        public abstract void Dispose();
        protected LayerNode(LayerType kind)
        {
            this.next = null;
            this.previous = null;
            this.kind = kind;
        }
        public Filter Next
        { get { return this.next; } }
        public Filter Previous
        { get { return this.previous; } }
        protected LayerType Kind
        { get { return this.kind; } }
        public bool HasNext
        { get { return (this.next != null); } }
        public bool HasPrevious
        { get { return (this.previous != null); } }
        /// <summary>
        /// Clone must return a LayerNode, or the cast throws InvalidCastException. Any node that
        /// was next before is replaced here, and its own previous link is left pointing at this
        /// node.
        /// </summary>
        public Filter InsertClone()
        {
            this.next = (LayerNode)this.Clone();
            ((LayerNode)this.next).previous = this;
            return this.Next;
        }
        public Filter GetPrevious()
        { return this.Previous; }
        public event ChangeCallback Changed;
    }
