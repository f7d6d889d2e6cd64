/*
 * Holds one pseudo-element type per node in a doubly linked chain that LinkNext builds, the next
 * and sibling accessors walk, and Clone copies forward. Equality is structural and forward-only:
 * types are compared pairwise along next links from the given nodes, and previous links play no
 * part. ToString renders the same forward walk as text.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class PseudoElementNode
    {
        private readonly PseudoElementType elementType;
        /// <summary>
        /// Only LinkNext sets these, writing next on one node and previous on the other, so the two
        /// links mirror each other.
        /// </summary>
        private PseudoElementNode next;
        private PseudoElementNode previous;

        public PseudoElementNode(PseudoElementType elementType)
        {
            this.elementType = elementType;
        }

        [SpecialName]
        public PseudoElementNode NextNode()
        {
            return this.next;
        }

        [SpecialName]
        internal PseudoElementNode GetFirstSibling()
        {
            PseudoElementNode node = this;
            // Comparing against null through IsDifferentNode acts as a plain null test: it is
            // false for null and true for any node, with no structural comparison.
            while (IsDifferentNode(node.previous, null))
            {
                node = node.previous;
            }
            return node;
        }

        [SpecialName]
        internal PseudoElementNode GetLastSibling()
        {
            PseudoElementNode node = this;
            while (IsDifferentNode(node.next, null))
            {
                node = node.next;
            }
            return node;
        }

        public bool HasNext()
        {
            return IsDifferentNode(this.next, null);
        }

        [SpecialName]
        public PseudoElementType ElementType()
        {
            return this.elementType;
        }

        internal PseudoElementNode LinkNext(PseudoElementNode node)
        {
            this.next = node;
            node.previous = this;
            return this.next;
        }

        internal bool IsStructurallyEqual(PseudoElementNode other)
        {
            if (ElementType() != other.ElementType())
            {
                return false;
            }
            // When only one side continues, the result is true only if this side continues and the
            // other ends; for example A->B against A gives true, but A against A->B gives false.
            if (this.HasNext() != other.HasNext())
            {
                return !other.HasNext();
            }
            if (this.HasNext())
            {
                return this.NextNode().IsStructurallyEqual(other.NextNode());
            }
            return true;
        }

        [SpecialName]
        public static bool IsSameNode(PseudoElementNode left, PseudoElementNode right)
        {
            if (object.ReferenceEquals(left, right))
            {
                return true;
            }
            if (object.ReferenceEquals(null, left))
            {
                return false;
            }
            if (object.ReferenceEquals(null, right))
            {
                return false;
            }
            // Both are non-null and distinct, so types are compared from these nodes forward;
            // earlier nodes are not examined.
            return AreStructurallyEqual(left, right);
        }

        [SpecialName]
        public static bool IsDifferentNode(PseudoElementNode left, PseudoElementNode right)
        {
            return !IsSameNode(left, right);
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(null, obj))
            {
                return false;
            }
            PseudoElementNode other = (obj as PseudoElementNode);
            // True only when the cast failed, so an object of another type is never equal.
            if (IsSameNode(other, null))
            {
                return false;
            }
            return AreStructurallyEqual(other, this);
        }

        internal PseudoElementNode Clone()
        {
            // Copies this node and every node after it, but none before it, so the clone heads its
            // own chain.
            PseudoElementNode clone = new PseudoElementNode(ElementType());

            if (this.HasNext())
            {
                clone.LinkNext(this.NextNode().Clone());
            }
            return clone;
        }

        private static bool AreStructurallyEqual(PseudoElementNode left, PseudoElementNode right)
        {
            if (left.HasNext() != right.HasNext())
            {
                return false;
            }
            if (left.ElementType() != right.ElementType())
            {
                return false;
            }
            if (left.HasNext())
            {
                return AreStructurallyEqual(left.NextNode(), right.NextNode());
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Each node contributes the lookup prefix plus its type's CSS text, and the rest of
            // the chain is appended recursively.
            string str = LanvoDex.Actions.PdfNamedAction.b("", 6) +
                                         CssConverterRegistry.GetConverter<PseudoElementType>().ToCss(this.ElementType());
            if (this.HasNext())
            {
                str += this.next.ToString();
            }
            return str;
        }
    }
