/*
 * Abstract base whose subclasses add entries to the ArrayList passed to Collect.
 */
using System.Collections;

internal abstract class ItemCollector
{
	internal abstract void Collect(ArrayList items);
	protected ItemCollector()
	{
	}
}
