/*
 * Declares a single abstract method that subclasses implement to write a Folder to a Stream.
 */
using System.IO;

internal abstract class ContentWriterBase
{
	public abstract void __n5feceb66ffc86f38d952786c(System.IO.Stream A_0, Folder A_1);
}
