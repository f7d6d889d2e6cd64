/*
 * An element with rectangular bounds that, when visited, opens a group on the visitor with hwt()
 * and its bounds, passes the visitor to each child in order, then closes the group with pdfOpQ.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class PositionedElement : ElementBase
{
	internal PositionedElement(ListAttributes docParent)
		: base(docParent)
	{
		qff = RectangleF.Empty;
	}

	internal override void Accept(IListVisitor job)
	{
		job.pdfOpG(hwt(), GetBounds());

		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementBase child = (ElementBase)enumerator.Current;
				child.pdfEval(job);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
				disposable.Dispose();
		}
		job.pdfOpQ();
	}

	internal RectangleF GetBounds()
	{
		return qff;
	}

	internal void SetBounds(RectangleF Param)
	{
		qff = Param;
	}
}
