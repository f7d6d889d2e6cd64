/*
 * An ArrayList whose Clone copies each element through ICloneable instead of copying references.
 */
using System;
using System.Collections;

namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	public class DeepCloneArrayList : System.Collections.ArrayList
	{
		public override object Clone()
		{
			DeepCloneArrayList deepCloneArrayList = new DeepCloneArrayList();
			for (int i = 0; i < base.Count; i++)
			{
				// Every element must implement ICloneable and be non-null, or this cast or call
				// throws.
				deepCloneArrayList.Add(((ICloneable)this[i]).Clone());
			}
			return deepCloneArrayList;
		}
	}
}
