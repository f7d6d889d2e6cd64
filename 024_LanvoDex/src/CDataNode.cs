/*
 * A DOM node of type NodeType.CDATA whose Name is TheParentNode's Value and which copies itself
 * through TheParentNode.CreateCDataSection.
 */
using LanvoDex.General.Paper.Dom;

    internal class CDataNode : DomNode2
	{
		internal CDataNode(string value, DomDocument nodeA):base(value,nodeA)
		{
		}

		public override string Name 
		{
			get
			{
				return this.TheParentNode.Value;
			}
		}

		public override NodeType NodeType
		{
			get
			{
				return NodeType.CDATA;
			}
		}

		public override DomNode CreateNode(bool deep)
		{
			// The deep flag is not used; the copy carries only this node's Value.
			return TheParentNode.CreateCDataSection(this.Value);
		}
	}
