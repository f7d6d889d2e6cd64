/*
 * A document-fragment node that requires a parent, takes its name from izy(), and returns
 * izy().ajap() as its clone whatever cloneChildren says.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class DocumentFragment2 : Node
	{
		public override string Name => izy().aizt;

		public override NodeType NodeType => NodeType.DocumentFragment;

		protected internal DocumentFragment2(NodeParent parent)
		{
			// A null parent is rejected with ArgumentException before jak runs, so every instance
			// has a parent.
			if (parent == null)
			{
				throw new ArgumentException();
			}
			jak(parent);
		}

		public override Node Clone(bool cloneChildren)
		{
			return izy().ajap();
		}
	}
