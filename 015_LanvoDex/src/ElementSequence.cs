/*
 * Live list of a node's children that keeps only the parent. ElementAt and Length walk the sibling
 * chain from the first child on every call, so they reflect later changes and cost time linear in
 * the child count.
 */
using System.Collections.Generic;
using System.Reflection;

		[DefaultMemberAttribute("Item")]
		internal partial class ElementSequence : NodeSet
		{
			public ElementSequence(DomNode node)
			{
				parentNode = node;
			}

			public override DomNode ElementAt(int index)
			{
				// A negative index returns null, and so does an index past the last child once the
				// loop runs out.
				if (index < 0)
				{
					return null;
				}
				for (DomNode node = parentNode.FirstChild(); node != null; node = node.NextSibling)
				{
					if (index == 0)
					{
						return node;
					}
					index--;
				}
				return null;
			}

			public override int Length()
			{
				int num = 0;
				for (DomNode node = parentNode.FirstChild(); node != null; node = node.NextSibling)
				{
					num++;
				}
				return num;
			}

			public override IEnumerator<DomNode> GetEnumerator()
			{
				return new ChildNodeEnumerator(parentNode);
			}
		}
