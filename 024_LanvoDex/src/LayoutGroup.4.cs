/*
 * Holds a bounds rectangle for a group node and, when visited, wraps the visits of its children
 * between BeginGroup and EndGroup on the visitor.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class LayoutGroup : ContainerNode
{
	internal RectangleF Bounds
	{
		get
		{
			return this.qey;
		}
		set
		{
			this.qey = value;
		}
	}

	internal LayoutGroup(ParentContext context)
		: base(context)
	{
		this.qey = RectangleF.Empty;
	}

	internal override void Accept(NodeVisitor visitor)
	{
		visitor.BeginGroup(this.hwf(), this.Bounds);
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				// Every child must be a ContainerNode, or the cast throws InvalidCastException.
				ContainerNode child = (ContainerNode)enumerator.Current;
				child.Visit(visitor);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}
		visitor.EndGroup();
	}
}
