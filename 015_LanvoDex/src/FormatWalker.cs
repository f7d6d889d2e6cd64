/*
 * Acts as a formatting container in the flow tree. When applied to a paragraph break, it passes on
 * its horizontal alignment and any nonzero left margin before base processing. When walked, it
 * brackets its children's walk between Enter and Leave calls on the visitor.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class FormatWalker : FlowElement
{
	internal override void ApplyFormat(FlowElement element)
	{
		if (!(element is ParagraphBreak))
		{
			throw new ArgumentException(PdfNamedAction.b("", 1));
		}
		if (this.GetFormat().HasAttribute(Format.FormatAttributeEnum.HorizontalAlignment))
		{
			element.GetFormat().SetAttribute(Format.FormatAttributeEnum.HorizontalAlignment, this.GetFormat().GetAttribute(Format.FormatAttributeEnum.HorizontalAlignment));
		}
		if (this.GetFormat().HasAttribute(Format.FormatAttributeEnum.LeftMargin))
		{
			float leftMargin = (float)this.GetFormat().GetAttribute(Format.FormatAttributeEnum.LeftMargin);
			// A zero margin adds no container, so paragraphs without indentation are not wrapped.
			if (leftMargin != 0f)
			{
				CellContainer container = new CellContainer(leftMargin, false);
				element.ApplyFormat(container);
			}
		}
		base.ApplyFormat(element);
	}

	internal override void Walk(FlowVisitor visitor)
	{
		// Enter and Leave must stay paired around the children, so the visitor sees this format
		// applied to each of them in order.
		visitor.Enter(this.GetFormat());
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				FlowElement child = (FlowElement)enumerator.Current;
				child.Walk(visitor);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		visitor.Leave();
	}
}
