/*
 * Abstract indexed byte reader; GetAt, ValueAt and ᜀ all forward to the subclass's ByteAt.
 */
using System.Runtime.CompilerServices;

internal abstract class ByteSource
{
    internal byte GetAt(int index) { return ByteAt(index); }
    internal byte ValueAt(int index) { return ByteAt(index); }
    internal byte ᜀ(int index) { return ByteAt(index); }

	[SpecialName]
	public abstract byte ByteAt(int index);

	[SpecialName]
	public abstract int Count();
}
