/*
 * Block node that accepts only paragraph children. It copies its horizontal alignment onto each
 * child and adds a spacer to the child for a non-zero left margin. Rendering wraps the children
 * between DrawPath and Close.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class FormattedBlock : LayoutNode2
{
	internal override void Add(LayoutNode2 node)
	{
		// Any other node type throws before any attribute is copied.
		if (!(node is ParagraphElement))
		{
			throw new ArgumentException(PdfNamedAction.DecodeString("", 8));
		}
		if (Attributes().Contains(FormatAttributeEnum.HorizontalAlignment))
		{
			node.Attributes().Set(FormatAttributeEnum.HorizontalAlignment, Attributes()[FormatAttributeEnum.HorizontalAlignment]);
		}
		if (Attributes().Contains(FormatAttributeEnum.LeftMargin))
		{
			float leftMargin = (float)Attributes()[FormatAttributeEnum.LeftMargin];
			// A zero margin adds no spacer.
			if (leftMargin != 0f)
			{
				SpacerNode item = new SpacerNode(leftMargin, false);
				node.Add(item);
			}
		}
		base.Add(node);
	}

	internal override void Render(IDrawingCommands commands)
	{
		commands.DrawPath(base.Attributes());
		foreach (LayoutNode2 current in this)
		{
			current.Render(commands);
		}
		// Close runs only after every child has rendered.
		commands.Close();
	}
}
