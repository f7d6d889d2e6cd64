/*
 * Builds a tree of outline entries as doubly linked sibling lists and writes it out depth first.
 * AddChild appends a node to its parent's list and sets the links. WriteTo writes a node's title,
 * links, child count and destination, then recurses into each child in order.
 */
namespace FenteRa
{
    using LanvoDex.Actions;

    internal class OutlineNode : sprᴰ
    {
        internal string title;
        internal int depth;
        internal tq destination;
        internal OutlineNode parent;
        /// <summary>
        /// previous and next link siblings. firstChild and lastChild bound the child list and are
        /// both null while it is empty.
        /// </summary>
        internal OutlineNode previous;
        internal OutlineNode next;
        internal OutlineNode firstChild;
        internal OutlineNode lastChild;
        internal bool isOpen;

        internal OutlineNode(bea owner, string title, int depth, tq destination, bool isOpen) : base(owner)
        {
            this.title = title;
            this.depth = depth;
            this.destination = destination;
            this.isOpen = isOpen;
        }

        public override void WriteTo(spr᧑ writer)
        {
            // The same key string is passed for every entry written below.
            string str = PdfNamedAction.b("\f~WĖ", 11);
            writer.ᜀ(this);
            writer.ᜉ();
            writer.ᜃ(str, this.title);
            // parent must already be set, as AddChild does, because it is used here without a null
            // check.
            writer.ᜁ(str, this.parent.ᜑ());
            if (this.previous != null)
            {
                writer.ᜁ(str, this.previous.ᜑ());
            }
            if (this.next != null)
            {
                writer.ᜁ(str, this.next.ᜑ());
            }
            if (this.firstChild != null)
            {
                writer.ᜁ(str, this.firstChild.ᜑ());
            }
            if (this.lastChild != null)
            {
                writer.ᜁ(str, this.lastChild.ᜑ());
            }
            // A count is written only for nodes with children, and its sign comes from isOpen.
            if (this.firstChild != null)
            {
                int num2 = GetCount();
                writer.ᜀ(str, num2);
            }
            writer.ᜂ(str);
            this.destination.ᜀ(writer);
            writer.ᜈ();
            writer.ᜂ();
            // Children are written after this node is closed off, each one recursing into its own
            // children.
            for (OutlineNode child = this.firstChild; child != null; child = child.next)
            {
                child.WriteTo(writer);
            }
        }

        internal void AddChild(OutlineNode child)
        {
            // In an empty list firstChild and lastChild are both null, so the child becomes both.
            if (this.firstChild == null)
            {
                this.firstChild = child;
            }
            else
            {
                this.lastChild.next = child;
                child.previous = this.lastChild;
            }
            this.lastChild = child;
            child.parent = this;
        }

        private int GetCount()
        {
            int num = 0;
            for (OutlineNode child = this.firstChild; child != null; child = child.next)
            {
                num++;
            }
            // Three children give 3 when the node is open and -3 when it is closed.
            if (this.isOpen)
            {
                return num;
            }
            return -num;
        }
    }
}
