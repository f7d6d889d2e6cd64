/*
 * Reads and writes the drawing-group record body in one fixed order: maximum shape id, block
 * count, saved shape count, saved drawing count, then one block per drawing. Paired getter and
 * setter methods expose the three counters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using WelriTec;
using WelriTec.Core.Escher;

internal partial class DrawingGroupContainer : spr᫄
{
	internal int SavedDrawingCount()
	{
		return fbo;
	}

	internal void SavedDrawingCount(int A_0)
	{
		fbo = A_0;
	}

	internal List<spr᳣> DrawingBlocks()
	{
		return fbp;
	}

	internal int SavedShapeCount()
	{
		return fbn;
	}

	internal void SavedShapeCount(int A_0)
	{
		fbn = A_0;
	}

	internal int MaxShapeId()
	{
		return fbm;
	}

	internal void MaxShapeId(int A_0)
	{
		fbm = A_0;
	}

	internal DrawingGroupContainer(Document A_0)
		: base(MSOFBT.msofbtDgg, 0, A_0)
	{
		fbp = new List<spr᳣>();
		fbn = 1;
	}

	protected override void ReadBody(Stream A_0)
	{
		fbm = sprᴘ.ᜁ(A_0);
		// The stored count is one above the list length, so a stored 3 reads two blocks; WriteBody
		// adds the one back.
		int num = sprᴘ.ᜁ(A_0) - 1;
		fbn = sprᴘ.ᜁ(A_0);
		fbo = sprᴘ.ᜁ(A_0);
		for (int i = 0; i < num; i++)
		{
			fbp.Add(new spr᳣(A_0));
		}
	}

	protected override void WriteBody(Stream A_0)
	{
		sprᴘ.ᜁ(A_0, fbm);
		sprᴘ.ᜁ(A_0, fbp.Count + 1);
		sprᴘ.ᜁ(A_0, fbn);
		sprᴘ.ᜁ(A_0, fbo);
		for (int i = 0; i < fbp.Count; i++)
		{
			fbp[i].ᜀ(A_0);
		}
	}

	internal override spr᫄ Clone()
	{
		DrawingGroupContainer container = (DrawingGroupContainer)MemberwiseClone();
		// The clone gets its own list holding the same block objects, so adding or removing blocks
		// leaves the original alone, but editing a block changes both.
		container.fbp = new List<spr᳣>(fbp.Count);
		int num = 0;
		int count = fbp.Count;
		while (num < count)
		{
			container.fbp.Add(fbp[num]);
			num++;
		}
		container.bdj = bdj;
		return container;
	}
}
