/*
 * Calls A_0.ᜀ with this block's spacing, the result of ᜇ() and the flag, renders each enumerated
 * child on A_0, then calls A_0.ᜋ once the children are done.
 */
using System;
using System.Collections;
using LanvoDex;

internal class SpacedContainerNode : Block
{
	private readonly float spacing;

	private readonly bool spacingFlag;

	internal SpacedContainerNode(float A_0, bool A_1)
	{
		this.spacing = A_0;
		this.spacingFlag = A_1;
	}

	internal override void Render(sprᤴ A_0)
	{
		A_0.ᜀ(this.spacing, this.ᜇ(), this.spacingFlag);
		IEnumerator enumerator = this.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				// The cast throws InvalidCastException if any enumerated item is not a Block.
				Block block = (Block)enumerator.Current;
				block.Render(A_0);
			}
		}
		finally
		{
			// The enumerator is disposed only if it implements IDisposable.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		A_0.ᜋ();
	}
}
