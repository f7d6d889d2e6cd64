/*
 * Abstract base for writers that fill a caller-supplied ArrayList.
 */
using System.Collections;

internal abstract class ArrayWriterBase
{
	internal abstract void Fill(ArrayList items);
}
