/*
 * Draws a group of child elements inside one rectangle. pog passes hqf() and Bounds to A_0 before
 * visiting any child, and calls A_0 again after the last one. Bounds starts out as
 * RectangleF.Empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

internal partial class BoundedElementGroup : spr315
{
	internal RectangleF Bounds
	{
		get
		{
			return pof;
		}
		set
		{
			pof = value;
		}
	}

	internal BoundedElementGroup(spr3873 A_0)
		: base(A_0)
	{
		pof = RectangleF.Empty;
	}

	internal override void pog(spr763 A_0)
	{
		A_0.__n5feceb66ffc86f38d952786c(hqf(), Bounds);
		// The enumerator is disposed in finally, so the closing call is skipped if a child throws.
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				spr315 child = (spr315)enumerator.Current;
				child.__n5feceb66ffc86f38d952786c(A_0);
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
		A_0.__ne7f6c011776e8db7cd330b54();
	}
}
