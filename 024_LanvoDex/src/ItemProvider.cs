/*
 * Keeps a swappable ItemBuffer, made at construction, and each OpenSequence call wraps that
 * buffer's alje result in a new ItemSequence.
 */
using System;

internal class ItemProvider : ContainerBase
{
	private ItemBuffer buffer;

	public ItemProvider()
	{
		buffer = new ItemBuffer();
	}

	public ItemBuffer Buffer()
	{
		return buffer;
	}

	public void Buffer(ItemBuffer A_0)
	{
		buffer = A_0;
	}

	public override IItemSequence OpenSequence()
	{
		return new ItemSequence(buffer.alje());
	}
}
