/*
 * Writes an element by applying its transparency and bounds on the writer, writing every child,
 * then restoring the writer.
 */
using System.Drawing;

internal partial class LayoutElement : LayoutBase
{
	internal RectangleF GetBounds()
	{
		return pdn;
	}

	internal void SetBounds(RectangleF A_0)
	{
		pdn = A_0;
	}

	internal LayoutElement(LayoutContext2 A_0) : base(A_0)
	{
		pdn = RectangleF.Empty;
	}

	internal override void WriteChildren(ElementWriter A_0)
	{
		A_0.SetTransparency(hnb(), GetBounds());

		foreach (LayoutBase i in this)
		{
			i.WriteChildren(A_0);
		}

		// Undoes the SetTransparency call, so the state does not carry over past these children.
		A_0.Restore();
	}
}
