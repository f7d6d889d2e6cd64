/*
 * Abstract reader whose subclasses fill a caller-supplied ArrayList with items.
 */
using System.Collections;

internal abstract class ListReaderBase
				{
					internal abstract void Read(ArrayList items);
				}
