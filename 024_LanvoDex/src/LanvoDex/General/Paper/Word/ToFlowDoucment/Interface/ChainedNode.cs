/*
 * Base of a parent chain of nodes sharing an OffsetSink: Evaluate passes each element up to the
 * parent until a node overrides it, and a node with no parent answers false. Static helpers set a
 * sink's offset and build a default style.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Interface
{
	internal abstract class ChainedNode
	{
		internal ChainedNode(ChainedNode parent, OffsetSink context)
		{
			this.Parent = parent;
			this.Context = context;
		}

		internal static void AlignBottom(ElementEnumerator element, OffsetSink sink)
		{
			// Only Y is kept, so the sink receives the vertical position of the bounds'
			// bottom-right corner after the element's transform.
			PointF pointF = element.GetTransform().TransformPoint(new PointF(element.GetBounds().Right, element.GetBounds().Bottom));
			sink.SetOffset(pointF.Y);
		}

		internal virtual bool Evaluate(ElementEnumerator element)
		{
			if (this.Parent != null)
			{
				return this.Parent.Evaluate(element);
			}
			return false;
		}

		internal static FormatNode CreateDefaultStyle()
		{
			RootStyle style = new RootStyle(new FormatAttributes());
			FormatAttributes attributes = new FormatAttributes();
			attributes.SetAttribute(FormatAttributeEnum.FontSize, 1f);
			style.AddChild(new TextRunNode("", SuperscriptStateEnum.Regular, attributes, 0));
			return style;
		}

		protected readonly ChainedNode Parent;

		protected readonly OffsetSink Context;
	}
}
