/*
 * Pairs a sprិ owner with a cm value in one struct.
 */
using LanvoDex.Actions;

internal struct EncodedItem
{
	public sprិ Owner;

	public cm Value;

	internal EncodedItem(sprិ owner, cm value)
	{
		this.Owner = owner;
		this.Value = value;
	}
}
